namespace TalsaNix
{
    /// <summary>
    /// The campaign being edited (Table_Campaign) with its subscriber list binds: Table_SubscriberListBind as stored,
    /// Table_Campaign_SubscriberList with the list name for the campaign's list grid.
    /// </summary>
    public class C_DataSetCampaign : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableCampaign;

        private global::System.Data.DataColumn dataColumnCamp_GUIN;

        private global::System.Data.DataTable dataTableSubscriberListBind;

        private global::System.Data.DataColumn dataColumnSubsLB_Campaign_GUIN;

        private global::System.Data.DataColumn dataColumnSubsLB_SubscriberList_GUIN;

        private global::System.Data.DataTable dataTableCampaignSubscriberList;

        private global::System.Data.DataColumn dataColumnSubsLB_ID1;

        private global::System.Data.DataColumn dataColumnSubsLB_Campaign_GUIN1;

        private global::System.Data.DataColumn dataColumnSubsLB_SubscriberList_GUIN1;

        private global::System.Data.DataColumn dataColumnSubsL_GUIN1;

        private global::System.Data.DataColumn dataColumnSubsL_Name1;

        public C_DataSetCampaign()
        {
            this.Init();
        }

        public C_DataSetCampaign(global::System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.Init();
        }

        private void Init()
        {
            try
            {
                this.BeginInit();
                this.InitializeComponent();
                global::System.Data.DataRelation[] relations = new global::System.Data.DataRelation[this.Relations.Count];
                this.Relations.CopyTo(relations, 0);
                this.Relations.Clear();
                foreach (global::System.Data.DataTable table in this.Tables)
                {
                    global::System.Data.Constraint[] constraints = new global::System.Data.Constraint[table.Constraints.Count];
                    table.BeginInit();
                    try
                    {
                        table.Constraints.CopyTo(constraints, 0);
                        table.EndInit();
                    }
                    catch (global::System.Exception)
                    {
                        table.Constraints.Clear();
                        table.Constraints.AddRange(constraints);
                        table.EndInit();
                    }
                }
                this.Relations.AddRange(relations);
                this.EndInit();
                return;
            }
            catch (global::System.Exception)
            {
                throw;
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.Bindable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataTableCollection Tables
        {
            get
            {
                return base.Tables;
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.Bindable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataRelationCollection Relations
        {
            get
            {
                return base.Relations;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataTableCampaign = new global::System.Data.DataTable();
            this.dataColumnCamp_GUIN = new global::System.Data.DataColumn();
            this.dataTableSubscriberListBind = new global::System.Data.DataTable();
            this.dataColumnSubsLB_Campaign_GUIN = new global::System.Data.DataColumn();
            this.dataColumnSubsLB_SubscriberList_GUIN = new global::System.Data.DataColumn();
            this.dataTableCampaignSubscriberList = new global::System.Data.DataTable();
            this.dataColumnSubsLB_ID1 = new global::System.Data.DataColumn();
            this.dataColumnSubsLB_Campaign_GUIN1 = new global::System.Data.DataColumn();
            this.dataColumnSubsLB_SubscriberList_GUIN1 = new global::System.Data.DataColumn();
            this.dataColumnSubsL_GUIN1 = new global::System.Data.DataColumn();
            this.dataColumnSubsL_Name1 = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableCampaign)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableSubscriberListBind)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableCampaignSubscriberList)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_Campaign
            // 
            this.dataTableCampaign.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnCamp_GUIN});
            this.dataTableCampaign.TableName = "Table_Campaign";
            // 
            // Table_Campaign_Camp_GUIN
            // 
            this.dataColumnCamp_GUIN.AllowDBNull = false;
            this.dataColumnCamp_GUIN.ColumnName = "Camp_GUIN";
            this.dataColumnCamp_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberListBind
            // 
            this.dataTableSubscriberListBind.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubsLB_Campaign_GUIN,
            this.dataColumnSubsLB_SubscriberList_GUIN});
            this.dataTableSubscriberListBind.TableName = "Table_SubscriberListBind";
            // 
            // Table_SubscriberListBind_SubsLB_Campaign_GUIN
            // 
            this.dataColumnSubsLB_Campaign_GUIN.ColumnName = "SubsLB_Campaign_GUIN";
            this.dataColumnSubsLB_Campaign_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberListBind_SubsLB_SubscriberList_GUIN
            // 
            this.dataColumnSubsLB_SubscriberList_GUIN.ColumnName = "SubsLB_SubscriberList_GUIN";
            this.dataColumnSubsLB_SubscriberList_GUIN.DataType = typeof(long);
            // 
            // Table_Campaign_SubscriberList
            // 
            this.dataTableCampaignSubscriberList.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubsLB_ID1,
            this.dataColumnSubsLB_Campaign_GUIN1,
            this.dataColumnSubsLB_SubscriberList_GUIN1,
            this.dataColumnSubsL_GUIN1,
            this.dataColumnSubsL_Name1});
            this.dataTableCampaignSubscriberList.TableName = "Table_Campaign_SubscriberList";
            // 
            // Table_Campaign_SubscriberList_SubsLB_ID
            // 
            this.dataColumnSubsLB_ID1.ColumnName = "SubsLB_ID";
            this.dataColumnSubsLB_ID1.DataType = typeof(int);
            // 
            // Table_Campaign_SubscriberList_SubsLB_Campaign_GUIN
            // 
            this.dataColumnSubsLB_Campaign_GUIN1.ColumnName = "SubsLB_Campaign_GUIN";
            this.dataColumnSubsLB_Campaign_GUIN1.DataType = typeof(long);
            // 
            // Table_Campaign_SubscriberList_SubsLB_SubscriberList_GUIN
            // 
            this.dataColumnSubsLB_SubscriberList_GUIN1.ColumnName = "SubsLB_SubscriberList_GUIN";
            this.dataColumnSubsLB_SubscriberList_GUIN1.DataType = typeof(long);
            // 
            // Table_Campaign_SubscriberList_SubsL_GUIN
            // 
            this.dataColumnSubsL_GUIN1.ColumnName = "SubsL_GUIN";
            this.dataColumnSubsL_GUIN1.DataType = typeof(long);
            // 
            // Table_Campaign_SubscriberList_SubsL_Name
            // 
            this.dataColumnSubsL_Name1.ColumnName = "SubsL_Name";
            // 
            // C_DataSetCampaign
            // 
            this.DataSetName = "DataSetCampaign";
            this.Relations.AddRange(new global::System.Data.DataRelation[] {
            new global::System.Data.DataRelation("RelationCampaign_SubscriberListBind", "Table_Campaign", "Table_SubscriberListBind", new string[] {
                        "Camp_GUIN"}, new string[] {
                        "SubsLB_Campaign_GUIN"}, false),
            new global::System.Data.DataRelation("RelationCampaign_SubscriberList", "Table_Campaign", "Table_Campaign_SubscriberList", new string[] {
                        "Camp_GUIN"}, new string[] {
                        "SubsLB_Campaign_GUIN"}, false)});
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableCampaign,
            this.dataTableSubscriberListBind,
            this.dataTableCampaignSubscriberList});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableCampaign)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableSubscriberListBind)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableCampaignSubscriberList)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

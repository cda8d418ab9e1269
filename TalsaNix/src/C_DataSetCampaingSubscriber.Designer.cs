namespace TalsaNix
{
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public class C_DataSetCampaingSubscriber : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableCampaign;

        private global::System.Data.DataColumn dataColumnCamp_ID;

        private global::System.Data.DataColumn dataColumnCamp_GUIN;

        private global::System.Data.DataTable dataTableSubscriberList;

        private global::System.Data.DataColumn dataColumnSubsL_GUIN;

        private global::System.Data.DataColumn dataColumnSubsL_ID;

        private global::System.Data.DataTable dataTableSubscriber;

        private global::System.Data.DataColumn dataColumnSubs_GUIN;

        private global::System.Data.DataColumn dataColumnSubs_ID;

        private global::System.Data.DataTable dataTableSubscriberBind;

        private global::System.Data.DataTable dataTableSubscriberListBind;

        private global::System.Data.DataColumn dataColumnSubsB_ID;

        private global::System.Data.DataColumn dataColumnSubsLB_ID;

        private global::System.Data.DataColumn dataColumnSubsB_SubscriberList_GUIN;

        private global::System.Data.DataColumn dataColumnSubsB_Subscriber_GUIN;

        private global::System.Data.DataColumn dataColumnSubsLB_Campaign_GUIN;

        private global::System.Data.DataColumn dataColumnSubsLB_SubscriberList_GUIN;

        public C_DataSetCampaingSubscriber()
        {
            this.Init();
        }

        public C_DataSetCampaingSubscriber(global::System.ComponentModel.IContainer container)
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
        public global::System.Data.DataTableCollection Tables
        {
            get
            {
                return base.Tables;
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.Bindable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::System.Data.DataRelationCollection Relations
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
            dataTableCampaign = new global::System.Data.DataTable();
            this.dataColumnCamp_ID = new global::System.Data.DataColumn();
            this.dataColumnCamp_GUIN = new global::System.Data.DataColumn();
            dataTableSubscriberList = new global::System.Data.DataTable();
            this.dataColumnSubsL_GUIN = new global::System.Data.DataColumn();
            this.dataColumnSubsL_ID = new global::System.Data.DataColumn();
            dataTableSubscriber = new global::System.Data.DataTable();
            this.dataColumnSubs_GUIN = new global::System.Data.DataColumn();
            this.dataColumnSubs_ID = new global::System.Data.DataColumn();
            dataTableSubscriberBind = new global::System.Data.DataTable();
            this.dataColumnSubsB_ID = new global::System.Data.DataColumn();
            this.dataColumnSubsB_SubscriberList_GUIN = new global::System.Data.DataColumn();
            this.dataColumnSubsB_Subscriber_GUIN = new global::System.Data.DataColumn();
            dataTableSubscriberListBind = new global::System.Data.DataTable();
            this.dataColumnSubsLB_ID = new global::System.Data.DataColumn();
            this.dataColumnSubsLB_Campaign_GUIN = new global::System.Data.DataColumn();
            this.dataColumnSubsLB_SubscriberList_GUIN = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableCampaign)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriberList)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriber)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriberBind)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriberListBind)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_Campaign
            // 
            dataTableCampaign.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnCamp_ID,
            this.dataColumnCamp_GUIN});
            dataTableCampaign.Constraints.AddRange(new global::System.Data.Constraint[] {
            new global::System.Data.UniqueConstraint("ConstraintCamp_GUIN", new string[] {
                        "Camp_GUIN"}, false)});
            dataTableCampaign.PrimaryKey = new global::System.Data.DataColumn[] {
        this.dataColumnCamp_ID};
            dataTableCampaign.TableName = "Table_Campaign";
            // 
            // Table_Campaign_Camp_ID
            // 
            this.dataColumnCamp_ID.AllowDBNull = true;
            this.dataColumnCamp_ID.AutoIncrement = false;
            this.dataColumnCamp_ID.ColumnName = "Camp_ID";
            this.dataColumnCamp_ID.DataType = typeof(int);
            // 
            // Table_Campaign_Camp_GUIN
            // 
            this.dataColumnCamp_GUIN.AllowDBNull = false;
            this.dataColumnCamp_GUIN.ColumnName = "Camp_GUIN";
            this.dataColumnCamp_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberList
            // 
            dataTableSubscriberList.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubsL_GUIN,
            this.dataColumnSubsL_ID});
            dataTableSubscriberList.Constraints.AddRange(new global::System.Data.Constraint[] {
            new global::System.Data.UniqueConstraint("ConstraintSubsL_GUIN", new string[] {
                        "SubsL_GUIN"}, false),
            new global::System.Data.ForeignKeyConstraint("RelationSubscriberListBind_SubscriberList", "Table_SubscriberListBind", new string[] {
                        "SubsLB_SubscriberList_GUIN"}, new string[] {
                        "SubsL_GUIN"}, global::System.Data.AcceptRejectRule.None, global::System.Data.Rule.Cascade, global::System.Data.Rule.Cascade)});
            dataTableSubscriberList.PrimaryKey = new global::System.Data.DataColumn[] {
        this.dataColumnSubsL_ID};
            dataTableSubscriberList.TableName = "Table_SubscriberList";
            // 
            // Table_SubscriberList_SubsL_GUIN
            // 
            this.dataColumnSubsL_GUIN.AllowDBNull = false;
            this.dataColumnSubsL_GUIN.ColumnName = "SubsL_GUIN";
            this.dataColumnSubsL_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberList_SubsL_ID
            // 
            this.dataColumnSubsL_ID.AllowDBNull = true;
            this.dataColumnSubsL_ID.AutoIncrement = false;
            this.dataColumnSubsL_ID.ColumnName = "SubsL_ID";
            this.dataColumnSubsL_ID.DataType = typeof(int);
            // 
            // Table_Subscriber
            // 
            dataTableSubscriber.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubs_GUIN,
            this.dataColumnSubs_ID});
            dataTableSubscriber.Constraints.AddRange(new global::System.Data.Constraint[] {
            new global::System.Data.UniqueConstraint("Constraint1", new string[] {
                        "Subs_GUIN"}, true),
            new global::System.Data.ForeignKeyConstraint("RelationSubscriberBind_Subscriber", "Table_SubscriberBind", new string[] {
                        "SubsB_Subscriber_GUIN"}, new string[] {
                        "Subs_GUIN"}, global::System.Data.AcceptRejectRule.None, global::System.Data.Rule.Cascade, global::System.Data.Rule.Cascade)});
            dataTableSubscriber.PrimaryKey = new global::System.Data.DataColumn[] {
        this.dataColumnSubs_GUIN};
            dataTableSubscriber.TableName = "Table_Subscriber";
            // 
            // Table_Subscriber_Subs_GUIN
            // 
            this.dataColumnSubs_GUIN.AllowDBNull = false;
            this.dataColumnSubs_GUIN.ColumnName = "Subs_GUIN";
            this.dataColumnSubs_GUIN.DataType = typeof(long);
            // 
            // Table_Subscriber_Subs_ID
            // 
            this.dataColumnSubs_ID.AllowDBNull = true;
            this.dataColumnSubs_ID.AutoIncrement = false;
            this.dataColumnSubs_ID.ColumnName = "Subs_ID";
            this.dataColumnSubs_ID.DataType = typeof(int);
            // 
            // Table_SubscriberBind
            // 
            dataTableSubscriberBind.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubsB_ID,
            this.dataColumnSubsB_SubscriberList_GUIN,
            this.dataColumnSubsB_Subscriber_GUIN});
            dataTableSubscriberBind.Constraints.AddRange(new global::System.Data.Constraint[] {
            new global::System.Data.UniqueConstraint("ConstraintSubsB_Subscriber_GUIN", new string[] {
                        "SubsB_Subscriber_GUIN"}, false),
            new global::System.Data.ForeignKeyConstraint("RelationSubscriberList_SubscriberBind", "Table_SubscriberList", new string[] {
                        "SubsL_GUIN"}, new string[] {
                        "SubsB_SubscriberList_GUIN"}, global::System.Data.AcceptRejectRule.None, global::System.Data.Rule.Cascade, global::System.Data.Rule.Cascade)});
            dataTableSubscriberBind.PrimaryKey = new global::System.Data.DataColumn[] {
        this.dataColumnSubsB_ID};
            dataTableSubscriberBind.TableName = "Table_SubscriberBind";
            // 
            // Table_SubscriberBind_SubsB_ID
            // 
            this.dataColumnSubsB_ID.AllowDBNull = true;
            this.dataColumnSubsB_ID.AutoIncrement = false;
            this.dataColumnSubsB_ID.ColumnName = "SubsB_ID";
            this.dataColumnSubsB_ID.DataType = typeof(int);
            // 
            // Table_SubscriberBind_SubsB_SubscriberList_GUIN
            // 
            this.dataColumnSubsB_SubscriberList_GUIN.AllowDBNull = false;
            this.dataColumnSubsB_SubscriberList_GUIN.ColumnName = "SubsB_SubscriberList_GUIN";
            this.dataColumnSubsB_SubscriberList_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberBind_SubsB_Subscriber_GUIN
            // 
            this.dataColumnSubsB_Subscriber_GUIN.AllowDBNull = false;
            this.dataColumnSubsB_Subscriber_GUIN.ColumnName = "SubsB_Subscriber_GUIN";
            this.dataColumnSubsB_Subscriber_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberListBind
            // 
            dataTableSubscriberListBind.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubsLB_ID,
            this.dataColumnSubsLB_Campaign_GUIN,
            this.dataColumnSubsLB_SubscriberList_GUIN});
            dataTableSubscriberListBind.Constraints.AddRange(new global::System.Data.Constraint[] {
            new global::System.Data.UniqueConstraint("ConstraintSubsLB_SubscriberList_GUIN", new string[] {
                        "SubsLB_SubscriberList_GUIN"}, false),
            new global::System.Data.ForeignKeyConstraint("RelationCampaign_SubscriberlListBind", "Table_Campaign", new string[] {
                        "Camp_GUIN"}, new string[] {
                        "SubsLB_Campaign_GUIN"}, global::System.Data.AcceptRejectRule.None, global::System.Data.Rule.Cascade, global::System.Data.Rule.Cascade)});
            dataTableSubscriberListBind.PrimaryKey = new global::System.Data.DataColumn[] {
        this.dataColumnSubsLB_ID};
            dataTableSubscriberListBind.TableName = "Table_SubscriberListBind";
            // 
            // Table_SubscriberListBind_SubsLB_ID
            // 
            this.dataColumnSubsLB_ID.AllowDBNull = true;
            this.dataColumnSubsLB_ID.AutoIncrement = false;
            this.dataColumnSubsLB_ID.ColumnName = "SubsLB_ID";
            this.dataColumnSubsLB_ID.DataType = typeof(int);
            // 
            // Table_SubscriberListBind_SubsLB_Campaign_GUIN
            // 
            this.dataColumnSubsLB_Campaign_GUIN.AllowDBNull = false;
            this.dataColumnSubsLB_Campaign_GUIN.ColumnName = "SubsLB_Campaign_GUIN";
            this.dataColumnSubsLB_Campaign_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberListBind_SubsLB_SubscriberList_GUIN
            // 
            this.dataColumnSubsLB_SubscriberList_GUIN.AllowDBNull = false;
            this.dataColumnSubsLB_SubscriberList_GUIN.ColumnName = "SubsLB_SubscriberList_GUIN";
            this.dataColumnSubsLB_SubscriberList_GUIN.DataType = typeof(long);
            // 
            // DataSetCampaingSubscriber
            // 
            Relations.AddRange(new global::System.Data.DataRelation[] {
            new global::System.Data.DataRelation("RelationCampaign_SubscriberlListBind", "Table_Campaign", "Table_SubscriberListBind", new string[] {
                        "Camp_GUIN"}, new string[] {
                        "SubsLB_Campaign_GUIN"}, false),
            new global::System.Data.DataRelation("RelationSubscriberListBind_SubscriberList", "Table_SubscriberListBind", "Table_SubscriberList", new string[] {
                        "SubsLB_SubscriberList_GUIN"}, new string[] {
                        "SubsL_GUIN"}, false),
            new global::System.Data.DataRelation("RelationSubscriberList_SubscriberBind", "Table_SubscriberList", "Table_SubscriberBind", new string[] {
                        "SubsL_GUIN"}, new string[] {
                        "SubsB_SubscriberList_GUIN"}, false),
            new global::System.Data.DataRelation("RelationSubscriberBind_Subscriber", "Table_SubscriberBind", "Table_Subscriber", new string[] {
                        "SubsB_Subscriber_GUIN"}, new string[] {
                        "Subs_GUIN"}, false)});
            Tables.AddRange(new global::System.Data.DataTable[] {
            dataTableCampaign,
            dataTableSubscriberList,
            dataTableSubscriber,
            dataTableSubscriberBind,
            dataTableSubscriberListBind});
            ((global::System.ComponentModel.ISupportInitialize)(dataTableCampaign)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriberList)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriber)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriberBind)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(dataTableSubscriberListBind)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

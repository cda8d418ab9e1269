/*
 * Defines the schema of an in-memory data set with three tables: a campaign table, the
 * campaign-to-list bind rows as stored, and a second bind table that also carries each list's GUIN
 * and name. Construction always runs Init. Init builds the tables, columns and two relations in
 * InitializeComponent, then puts every table through BeginInit and EndInit with its constraints
 * saved, and re-adds the relations afterwards. Both relations join Camp_GUIN to
 * SubsLB_Campaign_GUIN by name, so bind rows filled into either child table are reached from their
 * campaign row through the relation.
 */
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

        /// <summary>
        /// Key of Table_Campaign and the parent column of both relations. Because the column
        /// disallows DBNull, adding a campaign row with no value here throws.
        /// </summary>
        private global::System.Data.DataColumn dataColumnCamp_GUIN;

        private global::System.Data.DataColumn dataColumnCamp_ID;

        /// <summary>
        /// Columns given no DataType, such as Camp_Name, Camp_Subject and Camp_BodyHtml, hold
        /// strings, which is the DataColumn default.
        /// </summary>
        private global::System.Data.DataColumn dataColumnCamp_Name;

        private global::System.Data.DataColumn dataColumnCamp_GroupId;

        private global::System.Data.DataColumn dataColumnCamp_DateCreated;

        private global::System.Data.DataColumn dataColumnCamp_DateModified;

        private global::System.Data.DataColumn dataColumnCamp_DateLastRun;

        private global::System.Data.DataColumn dataColumnCamp_DateSchedule;

        private global::System.Data.DataColumn dataColumnCamp_Subject;

        private global::System.Data.DataColumn dataColumnCamp_FromName;

        private global::System.Data.DataColumn dataColumnCamp_FromEmail;

        private global::System.Data.DataColumn dataColumnCamp_TestEmail;

        private global::System.Data.DataColumn dataColumnCamp_BodyHtml;

        /// <summary>
        /// Camp_Mime holds a byte array, not text. Camp_PlainTextOnly further down is typed short,
        /// not bool, so a value read from it unboxes only as short.
        /// </summary>
        private global::System.Data.DataColumn dataColumnCamp_Mime;

        private global::System.Data.DataColumn dataColumnCamp_EmailFilter;

        private global::System.Data.DataColumn dataColumnCamp_PlainTextOnly;

        private global::System.Data.DataColumn dataColumnCamp_Scripts;

        private global::System.Data.DataTable dataTableSubscriberListBind;

        private global::System.Data.DataColumn dataColumnSubsLB_Campaign_GUIN;

        private global::System.Data.DataColumn dataColumnSubsLB_SubscriberList_GUIN;

        private global::System.Data.DataTable dataTableCampaignSubscriberList;

        /// <summary>
        /// Fields ending in 1 belong to Table_Campaign_SubscriberList. Two of them reuse column
        /// names from Table_SubscriberListBind, which is allowed because column names only need to
        /// be unique within one table.
        /// </summary>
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
            // The data set is added to the container before Init, so disposing the container also
            // disposes this data set.
            container.Add(this);
            this.Init();
        }

        private void Init()
        {
            try
            {
                this.BeginInit();
                this.InitializeComponent();
                // The relations are saved and cleared here, and re-added only after every table
                // has finished its own EndInit, so they are built against tables whose constraints
                // are already in place.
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
                        // If a table's EndInit throws, the constraints captured before it are put
                        // back and EndInit runs again; a second failure leaves through the outer
                        // catch, which rethrows it unchanged.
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

        /// <summary>
        /// Hides the base property from the property grid and from designer code generation but
        /// returns the same collection object; Relations below does the same.
        /// </summary>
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

        /// <summary>
        /// Builds the schema while the tables and the set are between BeginInit and EndInit. The
        /// relations name their tables and columns as strings and are resolved at the set's
        /// EndInit, which is why they can be added before the tables. The parent and child key
        /// columns are both long; a relation requires matching types, so changing one GUIN type
        /// means changing the other.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTableCampaign = new global::System.Data.DataTable();
            this.dataColumnCamp_GUIN = new global::System.Data.DataColumn();
            this.dataColumnCamp_ID = new global::System.Data.DataColumn();
            this.dataColumnCamp_Name = new global::System.Data.DataColumn();
            this.dataColumnCamp_GroupId = new global::System.Data.DataColumn();
            this.dataColumnCamp_DateCreated = new global::System.Data.DataColumn();
            this.dataColumnCamp_DateModified = new global::System.Data.DataColumn();
            this.dataColumnCamp_DateLastRun = new global::System.Data.DataColumn();
            this.dataColumnCamp_DateSchedule = new global::System.Data.DataColumn();
            this.dataColumnCamp_Subject = new global::System.Data.DataColumn();
            this.dataColumnCamp_FromName = new global::System.Data.DataColumn();
            this.dataColumnCamp_FromEmail = new global::System.Data.DataColumn();
            this.dataColumnCamp_TestEmail = new global::System.Data.DataColumn();
            this.dataColumnCamp_BodyHtml = new global::System.Data.DataColumn();
            this.dataColumnCamp_Mime = new global::System.Data.DataColumn();
            this.dataColumnCamp_EmailFilter = new global::System.Data.DataColumn();
            this.dataColumnCamp_PlainTextOnly = new global::System.Data.DataColumn();
            this.dataColumnCamp_Scripts = new global::System.Data.DataColumn();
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
            this.dataColumnCamp_GUIN,
            this.dataColumnCamp_ID,
            this.dataColumnCamp_Name,
            this.dataColumnCamp_GroupId,
            this.dataColumnCamp_DateCreated,
            this.dataColumnCamp_DateModified,
            this.dataColumnCamp_DateLastRun,
            this.dataColumnCamp_DateSchedule,
            this.dataColumnCamp_Subject,
            this.dataColumnCamp_FromName,
            this.dataColumnCamp_FromEmail,
            this.dataColumnCamp_TestEmail,
            this.dataColumnCamp_BodyHtml,
            this.dataColumnCamp_Mime,
            this.dataColumnCamp_EmailFilter,
            this.dataColumnCamp_PlainTextOnly,
            this.dataColumnCamp_Scripts});
            this.dataTableCampaign.TableName = "Table_Campaign";
            // 
            // Table_Campaign_Camp_GUIN
            // 
            this.dataColumnCamp_GUIN.AllowDBNull = false;
            this.dataColumnCamp_GUIN.ColumnName = "Camp_GUIN";
            this.dataColumnCamp_GUIN.DataType = typeof(long);
            // 
            // Table_Campaign_Camp_ID
            // 
            this.dataColumnCamp_ID.ColumnName = "Camp_ID";
            this.dataColumnCamp_ID.DataType = typeof(int);
            // 
            // Table_Campaign_Camp_Name
            // 
            this.dataColumnCamp_Name.ColumnName = "Camp_Name";
            // 
            // Table_Campaign_Camp_GroupId
            // 
            this.dataColumnCamp_GroupId.ColumnName = "Camp_GroupId";
            this.dataColumnCamp_GroupId.DataType = typeof(int);
            // 
            // Table_Campaign_Camp_DateCreated
            // 
            this.dataColumnCamp_DateCreated.ColumnName = "Camp_DateCreated";
            this.dataColumnCamp_DateCreated.DataType = typeof(global::System.DateTime);
            // 
            // Table_Campaign_Camp_DateModified
            // 
            this.dataColumnCamp_DateModified.ColumnName = "Camp_DateModified";
            this.dataColumnCamp_DateModified.DataType = typeof(global::System.DateTime);
            // 
            // Table_Campaign_Camp_DateLastRun
            // 
            this.dataColumnCamp_DateLastRun.ColumnName = "Camp_DateLastRun";
            this.dataColumnCamp_DateLastRun.DataType = typeof(global::System.DateTime);
            // 
            // Table_Campaign_Camp_DateSchedule
            // 
            this.dataColumnCamp_DateSchedule.ColumnName = "Camp_DateSchedule";
            this.dataColumnCamp_DateSchedule.DataType = typeof(global::System.DateTime);
            // 
            // Table_Campaign_Camp_Subject
            // 
            this.dataColumnCamp_Subject.ColumnName = "Camp_Subject";
            // 
            // Table_Campaign_Camp_FromName
            // 
            this.dataColumnCamp_FromName.ColumnName = "Camp_FromName";
            // 
            // Table_Campaign_Camp_FromEmail
            // 
            this.dataColumnCamp_FromEmail.ColumnName = "Camp_FromEmail";
            // 
            // Table_Campaign_Camp_TestEmail
            // 
            this.dataColumnCamp_TestEmail.ColumnName = "Camp_TestEmail";
            // 
            // Table_Campaign_Camp_BodyHtml
            // 
            this.dataColumnCamp_BodyHtml.ColumnName = "Camp_BodyHtml";
            // 
            // Table_Campaign_Camp_Mime
            // 
            this.dataColumnCamp_Mime.ColumnName = "Camp_Mime";
            this.dataColumnCamp_Mime.DataType = typeof(byte[]);
            // 
            // Table_Campaign_Camp_EmailFilter
            // 
            this.dataColumnCamp_EmailFilter.ColumnName = "Camp_EmailFilter";
            // 
            // Table_Campaign_Camp_PlainTextOnly
            // 
            this.dataColumnCamp_PlainTextOnly.ColumnName = "Camp_PlainTextOnly";
            this.dataColumnCamp_PlainTextOnly.DataType = typeof(short);
            // 
            // Table_Campaign_Camp_Scripts
            // 
            this.dataColumnCamp_Scripts.ColumnName = "Camp_Scripts";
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

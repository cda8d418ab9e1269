/*
 * Holds one table of campaign groups, keyed by a long CampG_GUIN that may not be null, with an int
 * ID and string Name and Smtp columns. Construction always runs Init, which builds the schema in
 * InitializeComponent and then puts the table through BeginInit and EndInit with its constraints
 * saved for one retry. No relations are declared, so the relation copy in Init works on an empty
 * array.
 */
namespace TalsaNix
{
    /// <summary>
    /// Campaign groups (Table_CampaignGroup); the columns the windows bind and read are declared here,
    /// so a grid bound before the fill shows them; the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetCampaignGroup : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableCampaignGroup;

        /// <summary>
        /// Key column of the group table; adding a row without a value here throws because DBNull
        /// is not allowed.
        /// </summary>
        private global::System.Data.DataColumn dataColumnCampG_GUIN;

        private global::System.Data.DataColumn dataColumnCampG_ID;

        private global::System.Data.DataColumn dataColumnCampG_Name;

        /// <summary>
        /// With no DataType set, CampG_Smtp holds a string.
        /// </summary>
        private global::System.Data.DataColumn dataColumnCampG_Smtp;

        public C_DataSetCampaignGroup()
        {
            this.Init();
        }

        public C_DataSetCampaignGroup(global::System.ComponentModel.IContainer container)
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
                global::System.Data.DataRelation[] relations = new global::System.Data.DataRelation[this.Relations.Count];
                this.Relations.CopyTo(relations, 0);
                this.Relations.Clear();
                foreach (global::System.Data.DataTable table in this.Tables)
                {
                    // The array is sized before BeginInit so that it can hold the table's
                    // constraints as they stood before EndInit, for the restore in the catch
                    // below.
                    global::System.Data.Constraint[] constraints = new global::System.Data.Constraint[table.Constraints.Count];
                    table.BeginInit();
                    try
                    {
                        table.Constraints.CopyTo(constraints, 0);
                        table.EndInit();
                    }
                    catch (global::System.Exception)
                    {
                        // If EndInit throws, the saved constraints are restored and EndInit is
                        // called again; a second failure rethrows to the caller.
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
        /// Hides the base collection from the property grid and from designer code generation but
        /// returns the same object.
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
        /// The columns handed to AddRange get their names and types in the steps that follow, and
        /// all of this is completed when the table's EndInit runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTableCampaignGroup = new global::System.Data.DataTable();
            this.dataColumnCampG_GUIN = new global::System.Data.DataColumn();
            this.dataColumnCampG_ID = new global::System.Data.DataColumn();
            this.dataColumnCampG_Name = new global::System.Data.DataColumn();
            this.dataColumnCampG_Smtp = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableCampaignGroup)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_CampaignGroup
            // 
            this.dataTableCampaignGroup.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnCampG_GUIN,
            this.dataColumnCampG_ID,
            this.dataColumnCampG_Name,
            this.dataColumnCampG_Smtp});
            this.dataTableCampaignGroup.TableName = "Table_CampaignGroup";
            // 
            // Table_CampaignGroup_CampG_GUIN
            // 
            this.dataColumnCampG_GUIN.AllowDBNull = false;
            this.dataColumnCampG_GUIN.ColumnName = "CampG_GUIN";
            this.dataColumnCampG_GUIN.DataType = typeof(long);
            // 
            // Table_CampaignGroup_CampG_ID
            // 
            this.dataColumnCampG_ID.ColumnName = "CampG_ID";
            this.dataColumnCampG_ID.DataType = typeof(int);
            // 
            // Table_CampaignGroup_CampG_Name
            // 
            this.dataColumnCampG_Name.ColumnName = "CampG_Name";
            // 
            // Table_CampaignGroup_CampG_Smtp
            // 
            this.dataColumnCampG_Smtp.ColumnName = "CampG_Smtp";
            // 
            // C_DataSetCampaignGroup
            // 
            this.DataSetName = "DataSetCampaignGroup";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableCampaignGroup});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableCampaignGroup)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

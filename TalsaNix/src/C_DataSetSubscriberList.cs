/*
 * Defines a single table of subscriber lists, keyed by a long SubsL_GUIN that may not be null,
 * with a bool SubsL_Select, an int ID and a string Name. Construction always runs Init, which
 * builds the schema in InitializeComponent and then puts the table through BeginInit and EndInit
 * with its constraints saved for one retry. There are no relations, so Init copies and re-adds an
 * empty array.
 */
namespace TalsaNix
{
    /// <summary>
    /// Subscriber lists (Table_SubscriberList) with SubsL_Select, the tick that marks a list chosen for a
    /// campaign or subscriber; the columns the windows bind and read are declared here,
    /// so a grid bound before the fill shows them; the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetSubscriberList : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableSubscriberList;

        /// <summary>
        /// Key column of the list table; adding a row without a value here throws because DBNull is
        /// not allowed.
        /// </summary>
        private global::System.Data.DataColumn dataColumnSubsL_GUIN;

        /// <summary>
        /// SubsL_Select allows DBNull and has no default value, so a row filled by a query without
        /// this column holds DBNull rather than false, and casting that value straight to bool
        /// throws.
        /// </summary>
        private global::System.Data.DataColumn dataColumnSubsL_Select;

        private global::System.Data.DataColumn dataColumnSubsL_ID;

        private global::System.Data.DataColumn dataColumnSubsL_Name;

        public C_DataSetSubscriberList()
        {
            this.Init();
        }

        public C_DataSetSubscriberList(global::System.ComponentModel.IContainer container)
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
                // The relations are saved and cleared before each table's EndInit and re-added
                // after it.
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
                        // If a table's EndInit throws, its earlier constraints are restored and
                        // EndInit is called again; a second failure propagates out of Init.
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
        /// Hides Tables from the property grid and from designer code generation while returning
        /// the base collection itself.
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
        /// Column order in the AddRange call sets each column's ordinal, so code that reads columns
        /// by index depends on this order: GUIN, Select, ID, Name.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTableSubscriberList = new global::System.Data.DataTable();
            this.dataColumnSubsL_GUIN = new global::System.Data.DataColumn();
            this.dataColumnSubsL_Select = new global::System.Data.DataColumn();
            this.dataColumnSubsL_ID = new global::System.Data.DataColumn();
            this.dataColumnSubsL_Name = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableSubscriberList)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_SubscriberList
            // 
            this.dataTableSubscriberList.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubsL_GUIN,
            this.dataColumnSubsL_Select,
            this.dataColumnSubsL_ID,
            this.dataColumnSubsL_Name});
            this.dataTableSubscriberList.TableName = "Table_SubscriberList";
            // 
            // Table_SubscriberList_SubsL_GUIN
            // 
            this.dataColumnSubsL_GUIN.AllowDBNull = false;
            this.dataColumnSubsL_GUIN.ColumnName = "SubsL_GUIN";
            this.dataColumnSubsL_GUIN.DataType = typeof(long);
            // 
            // Table_SubscriberList_SubsL_Select
            // 
            this.dataColumnSubsL_Select.ColumnName = "SubsL_Select";
            this.dataColumnSubsL_Select.DataType = typeof(bool);
            // 
            // Table_SubscriberList_SubsL_ID
            // 
            this.dataColumnSubsL_ID.ColumnName = "SubsL_ID";
            this.dataColumnSubsL_ID.DataType = typeof(int);
            // 
            // Table_SubscriberList_SubsL_Name
            // 
            this.dataColumnSubsL_Name.ColumnName = "SubsL_Name";
            // 
            // C_DataSetSubscriberList
            // 
            this.DataSetName = "DataSetSubscriberList";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableSubscriberList});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableSubscriberList)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

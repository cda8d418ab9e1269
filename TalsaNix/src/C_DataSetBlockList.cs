/*
 * A typed DataSet holding one table, Table_BlockList, built in code the same way as
 * C_DataSetAccount. Block_GUIN is a non-null long, Block_Address is a string and Block_Domain is a
 * bool, so filled domain values must convert to Boolean. Init runs InitializeComponent inside
 * BeginInit/EndInit. It ends each table's initialization without relations and restores the
 * table's constraints if that step throws.
 */
namespace TalsaNix
{
    /// <summary>
    /// Blocked addresses and domains (Table_BlockList); the columns the windows bind and read are declared here,
    /// so a grid bound before the fill shows them; the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetBlockList : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableBlockList;

        private global::System.Data.DataColumn dataColumnBlock_GUIN;

        private global::System.Data.DataColumn dataColumnBlock_Address;

        private global::System.Data.DataColumn dataColumnBlock_Domain;

        public C_DataSetBlockList()
        {
            this.Init();
        }

        /// <summary>
        /// Adding to the container first means that disposing the container also disposes this set.
        /// </summary>
        public C_DataSetBlockList(global::System.ComponentModel.IContainer container)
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
                // The relations are detached while the tables finish initializing and are
                // reattached afterwards. Here the array is empty, because none are defined.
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
                        // After a failed EndInit, the copied constraints replace the current ones
                        // before the second attempt.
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
        /// Bindable for data binding but not shown in the property grid or written by the designer.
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

        /// <summary>
        /// components is disposed only during an explicit Dispose and only when it has been
        /// assigned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Types must be set before rows are filled: Block_Domain as bool and Block_GUIN as
        /// non-null long. Block_Address keeps the default string type.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTableBlockList = new global::System.Data.DataTable();
            this.dataColumnBlock_GUIN = new global::System.Data.DataColumn();
            this.dataColumnBlock_Address = new global::System.Data.DataColumn();
            this.dataColumnBlock_Domain = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableBlockList)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_BlockList
            // 
            this.dataTableBlockList.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnBlock_GUIN,
            this.dataColumnBlock_Address,
            this.dataColumnBlock_Domain});
            this.dataTableBlockList.TableName = "Table_BlockList";
            // 
            // Table_BlockList_Block_GUIN
            // 
            this.dataColumnBlock_GUIN.AllowDBNull = false;
            this.dataColumnBlock_GUIN.ColumnName = "Block_GUIN";
            this.dataColumnBlock_GUIN.DataType = typeof(long);
            // 
            // Table_BlockList_Block_Address
            // 
            this.dataColumnBlock_Address.ColumnName = "Block_Address";
            // 
            // Table_BlockList_Block_Domain
            // 
            this.dataColumnBlock_Domain.ColumnName = "Block_Domain";
            this.dataColumnBlock_Domain.DataType = typeof(bool);
            // 
            // C_DataSetBlockList
            // 
            this.DataSetName = "DataSetBlockList";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableBlockList});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableBlockList)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

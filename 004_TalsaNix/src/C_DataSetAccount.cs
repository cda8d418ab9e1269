namespace TalsaNix
{
    /// <summary>
    /// Mail accounts (Table_Pop) for reading replies and bounces; the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetAccount : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTablePop;

        private global::System.Data.DataColumn dataColumnPop_GUIN;

        public C_DataSetAccount()
        {
            this.Init();
        }

        public C_DataSetAccount(global::System.ComponentModel.IContainer container)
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
            this.dataTablePop = new global::System.Data.DataTable();
            this.dataColumnPop_GUIN = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTablePop)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_Pop
            // 
            this.dataTablePop.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnPop_GUIN});
            this.dataTablePop.TableName = "Table_Pop";
            // 
            // Table_Pop_Pop_GUIN
            // 
            this.dataColumnPop_GUIN.AllowDBNull = false;
            this.dataColumnPop_GUIN.ColumnName = "Pop_GUIN";
            this.dataColumnPop_GUIN.DataType = typeof(long);
            // 
            // C_DataSetAccount
            // 
            this.DataSetName = "DataSetAccount";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTablePop});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTablePop)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

/*
 * Declares the schema of a typed data set with one table, Table_Template, whose single column
 * Eml_GUIN is a required 64-bit integer. Either constructor runs Init. Init has
 * InitializeComponent build the table, then finishes initializing the data set and its table. The
 * Tables and Relations properties return the base collections unchanged. Their attributes keep
 * those collections out of the designer's property grid and out of designer serialization.
 */
namespace TalsaNix
{
    /// <summary>
    /// Email templates (Table_Template); the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetTemplate : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        /// <summary>
        /// This is the only table. InitializeComponent registers it in Tables under the name
        /// Table_Template, and Init's loop finishes its initialization.
        /// </summary>
        private global::System.Data.DataTable dataTableTemplate;

        /// <summary>
        /// AllowDBNull is false on this column, so a row that arrives without an Eml_GUIN value is
        /// rejected while constraints are enforced.
        /// </summary>
        private global::System.Data.DataColumn dataColumnEml_GUIN;

        public C_DataSetTemplate()
        {
            this.Init();
        }

        public C_DataSetTemplate(global::System.ComponentModel.IContainer container)
        {
            // Joining the container before the schema is built means that disposing the container
            // later also disposes this data set.
            container.Add(this);
            this.Init();
        }

        private void Init()
        {
            try
            {
                this.BeginInit();
                this.InitializeComponent();
                // Relations are taken off and set aside while each table finishes its init, then
                // added back at the end. No relation is therefore in place while a table's init is
                // still open.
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
                        // If a table's EndInit throws, the constraints copied before it are put
                        // back and EndInit is tried once more. A second failure leaves through the
                        // outer catch, which rethrows it.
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
        /// Returns base.Tables as is. The attributes only hide the collection from the property
        /// grid and keep it out of designer serialization, while still marking it bindable.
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

        private void InitializeComponent()
        {
            this.dataTableTemplate = new global::System.Data.DataTable();
            this.dataColumnEml_GUIN = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableTemplate)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_Template
            // 
            this.dataTableTemplate.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnEml_GUIN});
            this.dataTableTemplate.TableName = "Table_Template";
            // 
            // Table_Template_Eml_GUIN
            // 
            this.dataColumnEml_GUIN.AllowDBNull = false;
            this.dataColumnEml_GUIN.ColumnName = "Eml_GUIN";
            this.dataColumnEml_GUIN.DataType = typeof(long);
            // 
            // C_DataSetTemplate
            // 
            this.DataSetName = "dsTemplate";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableTemplate});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableTemplate)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

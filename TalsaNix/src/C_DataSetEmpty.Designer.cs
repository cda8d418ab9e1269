namespace TalsaNix
{
    /// <summary>
    /// Represents an empty dataset.
    /// </summary>
    public class C_DataSetEmpty : System.Data.DataSet
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see href="C_DataSetEmpty"></see> class.
        /// </summary>
        public C_DataSetEmpty()
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see href="C_DataSetEmpty"></see> class in a container.
        /// </summary>
        public C_DataSetEmpty(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            Init();
        }

        private void Init()
        {
            try
            {
                BeginInit();

                this.InitializeComponent();

                System.Data.DataRelation[] dr = new System.Data.DataRelation[Relations.Count];
                Relations.CopyTo(dr, 0);
                Relations.Clear();

                foreach (System.Data.DataTable table in Tables)
                {
                    System.Data.Constraint[] cs = new System.Data.Constraint[table.Constraints.Count];
                    table.BeginInit();

                    try
                    {
                        table.Constraints.CopyTo(cs, 0);
                        table.EndInit();
                    }
                    catch
                    {
                        table.Constraints.Clear();
                        table.Constraints.AddRange(cs);
                        table.EndInit();
                    }
                }

                Relations.AddRange(dr);

                EndInit();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the collection of tables contained in the dataset.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.Bindable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(
            global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new System.Data.DataTableCollection Tables => base.Tables;

        /// <summary>
        /// Gets the collection of relations contained in the dataset.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.Bindable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(
            global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new System.Data.DataRelationCollection Relations => base.Relations;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
} // TalsaNix

/*
 * Defines a subscriber table that declares only its long key Subs_GUIN, which may not be null.
 * Construction always runs Init, which builds the schema in InitializeComponent and then puts the
 * table through BeginInit and EndInit with its constraints saved, so that a failed EndInit can be
 * retried once. With no relations declared, the saving and re-adding of relations in Init handles
 * an empty array.
 */
namespace TalsaNix
{
    /// <summary>
    /// Subscribers (Table_Subscriber); the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetSubscriber : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableSubscriber;

        /// <summary>
        /// The only declared column; any other column the fill brings is added at run time, and a
        /// row lacking this value is refused.
        /// </summary>
        private global::System.Data.DataColumn dataColumnSubs_GUIN;

        public C_DataSetSubscriber()
        {
            this.Init();
        }

        public C_DataSetSubscriber(global::System.ComponentModel.IContainer container)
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
                // The relations are copied out and cleared so that they can be added back after
                // every table's EndInit.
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
                        // The constraints captured before EndInit are restored and EndInit is
                        // tried once more; if it fails again, the outer catch rethrows the
                        // exception unchanged.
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
        /// Hides the base Tables from the property grid and from designer serialization but returns
        /// the same collection.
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
            // Disposes the components container only when called from Dispose rather than from a
            // finalizer, and only if it was set; the base set is always disposed.
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table and the set are placed between BeginInit and EndInit so that the column and
        /// table additions are completed together when EndInit runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTableSubscriber = new global::System.Data.DataTable();
            this.dataColumnSubs_GUIN = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableSubscriber)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_Subscriber
            // 
            this.dataTableSubscriber.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnSubs_GUIN});
            this.dataTableSubscriber.TableName = "Table_Subscriber";
            // 
            // Table_Subscriber_Subs_GUIN
            // 
            this.dataColumnSubs_GUIN.AllowDBNull = false;
            this.dataColumnSubs_GUIN.ColumnName = "Subs_GUIN";
            this.dataColumnSubs_GUIN.DataType = typeof(long);
            // 
            // C_DataSetSubscriber
            // 
            this.DataSetName = "DataSetSubscriber";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableSubscriber});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableSubscriber)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

/*
 * Declares the schema of a typed data set with one table, Table_User, built by the same steps as
 * the template data set. Each constructor runs Init. Init lets InitializeComponent add the seven
 * columns, then completes initialization of the data set and its table with relations set aside.
 * User_GUIN is a required long, and User_Active and User_Admin hold booleans. The remaining
 * declared columns keep the DataColumn default type, string.
 */
namespace TalsaNix
{
    /// <summary>
    /// Program users (Table_User); the columns the windows bind and read are declared here,
    /// so a grid bound before the fill shows them; the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetUser : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTableUser;

        private global::System.Data.DataColumn dataColumnUser_GUIN;

        private global::System.Data.DataColumn dataColumnUser_Login;

        private global::System.Data.DataColumn dataColumnUser_Name;

        private global::System.Data.DataColumn dataColumnUser_Password;

        private global::System.Data.DataColumn dataColumnUser_Active;

        private global::System.Data.DataColumn dataColumnUser_Admin;

        private global::System.Data.DataColumn dataColumnUser_Rights;

        public C_DataSetUser()
        {
            this.Init();
        }

        public C_DataSetUser(global::System.ComponentModel.IContainer container)
        {
            // From here on the container owns this data set and disposes it together with itself.
            container.Add(this);
            this.Init();
        }

        private void Init()
        {
            try
            {
                this.BeginInit();
                this.InitializeComponent();
                // Relations are detached so each table can end its init without them. They are
                // reattached only after every table is done.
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
                        // A table whose EndInit fails gets its saved constraints back and one more
                        // attempt. Any exception after that propagates through the rethrow below.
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
        /// Returns the base collection unchanged. Browsable(false) and the hidden serialization
        /// setting only keep it out of the property grid and out of designer code.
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
        /// Columns are created and added to the table first, and their names and types are set
        /// afterwards. Only User_GUIN refuses null. The other six columns may hold DBNull, so code
        /// reading User_Active or User_Admin must allow for a missing value before converting to
        /// bool.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTableUser = new global::System.Data.DataTable();
            this.dataColumnUser_GUIN = new global::System.Data.DataColumn();
            this.dataColumnUser_Login = new global::System.Data.DataColumn();
            this.dataColumnUser_Name = new global::System.Data.DataColumn();
            this.dataColumnUser_Password = new global::System.Data.DataColumn();
            this.dataColumnUser_Active = new global::System.Data.DataColumn();
            this.dataColumnUser_Admin = new global::System.Data.DataColumn();
            this.dataColumnUser_Rights = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableUser)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_User
            // 
            this.dataTableUser.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnUser_GUIN,
            this.dataColumnUser_Login,
            this.dataColumnUser_Name,
            this.dataColumnUser_Password,
            this.dataColumnUser_Active,
            this.dataColumnUser_Admin,
            this.dataColumnUser_Rights});
            this.dataTableUser.TableName = "Table_User";
            // 
            // Table_User_User_GUIN
            // 
            this.dataColumnUser_GUIN.AllowDBNull = false;
            this.dataColumnUser_GUIN.ColumnName = "User_GUIN";
            this.dataColumnUser_GUIN.DataType = typeof(long);
            // 
            // Table_User_User_Login
            // 
            this.dataColumnUser_Login.ColumnName = "User_Login";
            // 
            // Table_User_User_Name
            // 
            this.dataColumnUser_Name.ColumnName = "User_Name";
            // 
            // Table_User_User_Password
            // 
            this.dataColumnUser_Password.ColumnName = "User_Password";
            // 
            // Table_User_User_Active
            // 
            this.dataColumnUser_Active.ColumnName = "User_Active";
            this.dataColumnUser_Active.DataType = typeof(bool);
            // 
            // Table_User_User_Admin
            // 
            this.dataColumnUser_Admin.ColumnName = "User_Admin";
            this.dataColumnUser_Admin.DataType = typeof(bool);
            // 
            // Table_User_User_Rights
            // 
            this.dataColumnUser_Rights.ColumnName = "User_Rights";
            // 
            // C_DataSetUser
            // 
            this.DataSetName = "DataSetUser";
            this.Tables.AddRange(new global::System.Data.DataTable[] {
            this.dataTableUser});
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTableUser)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}

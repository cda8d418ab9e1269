/*
 * A typed DataSet holding one table, Table_Pop, whose columns and types are set in code. Both
 * constructors call Init, which runs InitializeComponent inside BeginInit/EndInit. For each table,
 * Init copies the constraints before ending initialization and puts them back if EndInit throws.
 * Relations are taken out for that phase and added back before the DataSet's own EndInit. The
 * container constructor registers the set first, so disposing the container also disposes it.
 */
namespace TalsaNix
{
    /// <summary>
    /// Mail accounts (Table_Pop) for reading replies and bounces; the columns the windows bind and read are declared here,
    /// so a grid bound before the fill shows them; the other columns come from the query that fills it.
    /// </summary>
    public class C_DataSetAccount : global::System.Data.DataSet
    {
        private global::System.ComponentModel.IContainer components;

        private global::System.Data.DataTable dataTablePop;

        private global::System.Data.DataColumn dataColumnPop_GUIN;

        private global::System.Data.DataColumn dataColumnPop_AccountName;

        private global::System.Data.DataColumn dataColumnPop_ServerType;

        private global::System.Data.DataColumn dataColumnPop_Server;

        private global::System.Data.DataColumn dataColumnPop_Port;

        private global::System.Data.DataColumn dataColumnPop_UseSsl;

        private global::System.Data.DataColumn dataColumnPop_LoginName;

        private global::System.Data.DataColumn dataColumnPop_Password;

        private global::System.Data.DataColumn dataColumnPop_AuthenticationMethod;

        private global::System.Data.DataColumn dataColumnPop_Description;

        private global::System.Data.DataColumn dataColumnPop_Enabled;

        private global::System.Data.DataColumn dataColumnPop_Email;

        private global::System.Data.DataColumn dataColumnPop_RememberPassword;

        private global::System.Data.DataColumn dataColumnPop_EncryptionType;

        private global::System.Data.DataColumn dataColumnPop_Folder;

        private global::System.Data.DataColumn dataColumnPop_FolderFriendly;

        private global::System.Data.DataColumn dataColumnPop_DeleteMessage;

        private global::System.Data.DataColumn dataColumnPop_ReturnConditions;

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
                // The relations are copied out and cleared so that ending each table's
                // initialization does not check them. This set defines no relations, so the array
                // is empty.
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
                        // If EndInit fails, the saved constraints are restored and EndInit is run
                        // again. A failure on that second attempt reaches the outer catch and is
                        // rethrown.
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
        /// Hidden from the property grid and from designer code generation, while staying bindable
        /// for data binding.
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
        /// components is disposed only when it has been set and the call comes from Dispose, not
        /// from a finalizer.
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
        /// Pop_GUIN must be a non-null long, and Pop_Port is an int. Pop_UseSsl, Pop_Enabled,
        /// Pop_RememberPassword and Pop_DeleteMessage are held as short, so the filled values must
        /// convert to Int16. Columns given no type default to string.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataTablePop = new global::System.Data.DataTable();
            this.dataColumnPop_GUIN = new global::System.Data.DataColumn();
            this.dataColumnPop_AccountName = new global::System.Data.DataColumn();
            this.dataColumnPop_ServerType = new global::System.Data.DataColumn();
            this.dataColumnPop_Server = new global::System.Data.DataColumn();
            this.dataColumnPop_Port = new global::System.Data.DataColumn();
            this.dataColumnPop_UseSsl = new global::System.Data.DataColumn();
            this.dataColumnPop_LoginName = new global::System.Data.DataColumn();
            this.dataColumnPop_Password = new global::System.Data.DataColumn();
            this.dataColumnPop_AuthenticationMethod = new global::System.Data.DataColumn();
            this.dataColumnPop_Description = new global::System.Data.DataColumn();
            this.dataColumnPop_Enabled = new global::System.Data.DataColumn();
            this.dataColumnPop_Email = new global::System.Data.DataColumn();
            this.dataColumnPop_RememberPassword = new global::System.Data.DataColumn();
            this.dataColumnPop_EncryptionType = new global::System.Data.DataColumn();
            this.dataColumnPop_Folder = new global::System.Data.DataColumn();
            this.dataColumnPop_FolderFriendly = new global::System.Data.DataColumn();
            this.dataColumnPop_DeleteMessage = new global::System.Data.DataColumn();
            this.dataColumnPop_ReturnConditions = new global::System.Data.DataColumn();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataTablePop)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Table_Pop
            // 
            this.dataTablePop.Columns.AddRange(new global::System.Data.DataColumn[] {
            this.dataColumnPop_GUIN,
            this.dataColumnPop_AccountName,
            this.dataColumnPop_ServerType,
            this.dataColumnPop_Server,
            this.dataColumnPop_Port,
            this.dataColumnPop_UseSsl,
            this.dataColumnPop_LoginName,
            this.dataColumnPop_Password,
            this.dataColumnPop_AuthenticationMethod,
            this.dataColumnPop_Description,
            this.dataColumnPop_Enabled,
            this.dataColumnPop_Email,
            this.dataColumnPop_RememberPassword,
            this.dataColumnPop_EncryptionType,
            this.dataColumnPop_Folder,
            this.dataColumnPop_FolderFriendly,
            this.dataColumnPop_DeleteMessage,
            this.dataColumnPop_ReturnConditions});
            this.dataTablePop.TableName = "Table_Pop";
            // 
            // Table_Pop_Pop_GUIN
            // 
            this.dataColumnPop_GUIN.AllowDBNull = false;
            this.dataColumnPop_GUIN.ColumnName = "Pop_GUIN";
            this.dataColumnPop_GUIN.DataType = typeof(long);
            // 
            // Table_Pop_Pop_AccountName
            // 
            this.dataColumnPop_AccountName.ColumnName = "Pop_AccountName";
            // 
            // Table_Pop_Pop_ServerType
            // 
            this.dataColumnPop_ServerType.ColumnName = "Pop_ServerType";
            // 
            // Table_Pop_Pop_Server
            // 
            this.dataColumnPop_Server.ColumnName = "Pop_Server";
            // 
            // Table_Pop_Pop_Port
            // 
            this.dataColumnPop_Port.ColumnName = "Pop_Port";
            this.dataColumnPop_Port.DataType = typeof(int);
            // 
            // Table_Pop_Pop_UseSsl
            // 
            this.dataColumnPop_UseSsl.ColumnName = "Pop_UseSsl";
            this.dataColumnPop_UseSsl.DataType = typeof(short);
            // 
            // Table_Pop_Pop_LoginName
            // 
            this.dataColumnPop_LoginName.ColumnName = "Pop_LoginName";
            // 
            // Table_Pop_Pop_Password
            // 
            this.dataColumnPop_Password.ColumnName = "Pop_Password";
            // 
            // Table_Pop_Pop_AuthenticationMethod
            // 
            this.dataColumnPop_AuthenticationMethod.ColumnName = "Pop_AuthenticationMethod";
            // 
            // Table_Pop_Pop_Description
            // 
            this.dataColumnPop_Description.ColumnName = "Pop_Description";
            // 
            // Table_Pop_Pop_Enabled
            // 
            this.dataColumnPop_Enabled.ColumnName = "Pop_Enabled";
            this.dataColumnPop_Enabled.DataType = typeof(short);
            // 
            // Table_Pop_Pop_Email
            // 
            this.dataColumnPop_Email.ColumnName = "Pop_Email";
            // 
            // Table_Pop_Pop_RememberPassword
            // 
            this.dataColumnPop_RememberPassword.ColumnName = "Pop_RememberPassword";
            this.dataColumnPop_RememberPassword.DataType = typeof(short);
            // 
            // Table_Pop_Pop_EncryptionType
            // 
            this.dataColumnPop_EncryptionType.ColumnName = "Pop_EncryptionType";
            // 
            // Table_Pop_Pop_Folder
            // 
            this.dataColumnPop_Folder.ColumnName = "Pop_Folder";
            // 
            // Table_Pop_Pop_FolderFriendly
            // 
            this.dataColumnPop_FolderFriendly.ColumnName = "Pop_FolderFriendly";
            // 
            // Table_Pop_Pop_DeleteMessage
            // 
            this.dataColumnPop_DeleteMessage.ColumnName = "Pop_DeleteMessage";
            this.dataColumnPop_DeleteMessage.DataType = typeof(short);
            // 
            // Table_Pop_Pop_ReturnConditions
            // 
            this.dataColumnPop_ReturnConditions.ColumnName = "Pop_ReturnConditions";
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

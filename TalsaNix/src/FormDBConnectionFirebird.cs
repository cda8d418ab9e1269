/*
 * Edits a program login and a database connection string in one dialog, for either Firebird or SQL
 * Server. The caller assigns ConnectionString or ConnectionStringMsSql, and that setter parses the
 * string into the server, database, user and password boxes. It also remembers the whole string
 * and which server type it came from. On reading, the remembered string is parsed again and only
 * those four keys are replaced from the boxes. The server group stays disabled until the settings
 * check box is ticked, and the test button checks the string exactly as a caller would get it.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Login of the server editions: the program user (name, password, remember) and, when
    /// "change server settings" is ticked, the database server, database and server login. C_Data
    /// puts the current connection string in and reads the user, the password and, when
    /// SaveServerSetings is set, the new connection string back.
    /// </summary>
    public class FormDBConnectionFirebird : I_Form
    {
        /// <summary>
        /// The string last given to either setter and the base both getters rebuild from; it is
        /// empty until one setter has run.
        /// </summary>
        private string _connectionString = "";
        /// <summary>
        /// Set by whichever setter ran last, so the most recent assignment decides which form
        /// ConnectionString returns.
        /// </summary>
        private bool _isMsSql = false;
        private bool _isRemoteServer = true;

        public FormDBConnectionFirebird()
        {
            InitializeComponent();
            // The designer leaves the check box unticked and raises no CheckedChanged for that
            // default, so this call disables the server group at start.
            checkBoxServerSettings_CheckedChanged(checkBoxServerSettings, EventArgs.Empty);
            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// A local (embedded) server has no server name to enter.
        /// </summary>
        public bool IsRemoteServer
        {
            get { return _isRemoteServer; }
            set
            {
                _isRemoteServer = value;
                // Only the server box follows this flag; while the group box is disabled, the box
                // stays unusable whatever the flag is.
                textBoxServer.Enabled = value;
            }
        }

        /// <summary>
        /// True when the user changed the server settings, so the connection string is to be saved.
        /// </summary>
        public bool SaveServerSetings
        {
            get { return checkBoxServerSettings.Checked; }
        }

        /// <summary>
        /// The Firebird connection string with the entered server, database file and server login;
        /// the other keys of the string set are kept. After ConnectionStringMsSql was set, this
        /// gives the SQL Server string, so the caller reads one property for both servers.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if (_isMsSql)
                {
                    return ConnectionStringMsSql;
                }
                FbConnectionStringBuilder fbCS = new FbConnectionStringBuilder(_connectionString);
                // Server and database are trimmed, but user and password are taken as typed, so
                // leading or trailing spaces stay part of them.
                fbCS.DataSource = textBoxServer.Text.Trim();
                fbCS.Database = textBoxDatabase.Text.Trim();
                fbCS.UserID = textBoxServerUser.Text;
                fbCS.Password = textBoxServerPassword.Text;
                return fbCS.ConnectionString;
            }
            set
            {
                FbConnectionStringBuilder fbCS = new FbConnectionStringBuilder(value);
                // The builder parses first, so an unparsable value throws before the stored string
                // or the mode is changed.
                _connectionString = value;
                _isMsSql = false;
                textBoxServer.Text = fbCS.DataSource;
                textBoxDatabase.Text = fbCS.Database;
                textBoxServerUser.Text = fbCS.UserID;
                textBoxServerPassword.Text = fbCS.Password;
            }
        }

        /// <summary>
        /// Without a server user, the SQL Server string uses integrated security.
        /// </summary>
        public string ConnectionStringMsSql
        {
            get
            {
                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(_connectionString);
                sqlCS.DataSource = textBoxServer.Text.Trim();
                sqlCS.InitialCatalog = textBoxDatabase.Text.Trim();
                // An empty user box gives integrated security with no credentials; a user "app"
                // gives SQL authentication with the typed user and password.
                sqlCS.IntegratedSecurity = string.IsNullOrEmpty(textBoxServerUser.Text);
                // Both keys are dropped first so credentials inherited from the stored string
                // never remain in an integrated-security string.
                sqlCS.Remove("User ID");
                sqlCS.Remove("Password");
                if (!sqlCS.IntegratedSecurity)
                {
                    sqlCS.UserID = textBoxServerUser.Text;
                    sqlCS.Password = textBoxServerPassword.Text;
                }
                return sqlCS.ConnectionString;
            }
            set
            {
                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(value);
                _connectionString = value;
                // Marks SQL Server mode, so ConnectionString now forwards to the getter above.
                _isMsSql = true;
                textBoxServer.Text = sqlCS.DataSource;
                textBoxDatabase.Text = sqlCS.InitialCatalog;
                textBoxServerUser.Text = sqlCS.UserID;
                textBoxServerPassword.Text = sqlCS.Password;
            }
        }

        private void checkBoxServerSettings_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxServer.Enabled = checkBoxServerSettings.Checked;
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The test uses the same getter a caller reads, so it checks whichever server form
                // the last setter chose.
                if (C_Data.TestConnection(ConnectionString, true))
                {
                    I_MessageBox.Show(this, Resources.ConnectionOk, Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // The warning shows the database text untrimmed, as typed.
                    I_MessageBox.Show(this, string.Format(Resources.ConnectionError, textBoxDatabase.Text), Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            finally
            {
                // The cursor is restored even when the test throws.
                this.Cursor = Cursors.Default;
            }
        }

        private void InitializeComponent()
        {
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.checkBoxRememberPassword = new System.Windows.Forms.CheckBox();
            this.checkBoxServerSettings = new System.Windows.Forms.CheckBox();
            this.groupBoxServer = new System.Windows.Forms.GroupBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.labelServerUser = new System.Windows.Forms.Label();
            this.textBoxServerUser = new System.Windows.Forms.TextBox();
            this.labelServerPassword = new System.Windows.Forms.Label();
            this.textBoxServerPassword = new System.Windows.Forms.TextBox();
            this.buttonTest = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxServer.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(12, 15);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Text = "User name:";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(130, 12);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(250, 20);
            this.textBoxUserName.TabIndex = 0;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 45);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(130, 42);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(250, 20);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // checkBoxRememberPassword
            // 
            this.checkBoxRememberPassword.AutoSize = true;
            this.checkBoxRememberPassword.Location = new System.Drawing.Point(130, 70);
            this.checkBoxRememberPassword.Name = "checkBoxRememberPassword";
            this.checkBoxRememberPassword.TabIndex = 2;
            this.checkBoxRememberPassword.Text = "Remember password";
            // 
            // checkBoxServerSettings
            // 
            this.checkBoxServerSettings.AutoSize = true;
            this.checkBoxServerSettings.Location = new System.Drawing.Point(12, 100);
            this.checkBoxServerSettings.Name = "checkBoxServerSettings";
            this.checkBoxServerSettings.TabIndex = 3;
            this.checkBoxServerSettings.Text = "Change server settings";
            this.checkBoxServerSettings.CheckedChanged += new System.EventHandler(this.checkBoxServerSettings_CheckedChanged);
            // 
            // groupBoxServer
            // 
            this.groupBoxServer.Controls.Add(this.labelServer);
            this.groupBoxServer.Controls.Add(this.textBoxServer);
            this.groupBoxServer.Controls.Add(this.labelDatabase);
            this.groupBoxServer.Controls.Add(this.textBoxDatabase);
            this.groupBoxServer.Controls.Add(this.labelServerUser);
            this.groupBoxServer.Controls.Add(this.textBoxServerUser);
            this.groupBoxServer.Controls.Add(this.labelServerPassword);
            this.groupBoxServer.Controls.Add(this.textBoxServerPassword);
            this.groupBoxServer.Controls.Add(this.buttonTest);
            this.groupBoxServer.Location = new System.Drawing.Point(12, 125);
            this.groupBoxServer.Name = "groupBoxServer";
            this.groupBoxServer.Size = new System.Drawing.Size(370, 170);
            this.groupBoxServer.TabIndex = 4;
            this.groupBoxServer.TabStop = false;
            this.groupBoxServer.Text = "Database server";
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(10, 25);
            this.labelServer.Name = "labelServer";
            this.labelServer.Text = "Server:";
            // 
            // textBoxServer
            // 
            this.textBoxServer.Location = new System.Drawing.Point(118, 22);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new System.Drawing.Size(240, 20);
            this.textBoxServer.TabIndex = 0;
            // 
            // labelDatabase
            // 
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(10, 55);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Text = "Database:";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Location = new System.Drawing.Point(118, 52);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(240, 20);
            this.textBoxDatabase.TabIndex = 1;
            // 
            // labelServerUser
            // 
            this.labelServerUser.AutoSize = true;
            this.labelServerUser.Location = new System.Drawing.Point(10, 85);
            this.labelServerUser.Name = "labelServerUser";
            this.labelServerUser.Text = "Server user:";
            // 
            // textBoxServerUser
            // 
            this.textBoxServerUser.Location = new System.Drawing.Point(118, 82);
            this.textBoxServerUser.Name = "textBoxServerUser";
            this.textBoxServerUser.Size = new System.Drawing.Size(240, 20);
            this.textBoxServerUser.TabIndex = 2;
            // 
            // labelServerPassword
            // 
            this.labelServerPassword.AutoSize = true;
            this.labelServerPassword.Location = new System.Drawing.Point(10, 115);
            this.labelServerPassword.Name = "labelServerPassword";
            this.labelServerPassword.Text = "Server password:";
            // 
            // textBoxServerPassword
            // 
            this.textBoxServerPassword.Location = new System.Drawing.Point(118, 112);
            this.textBoxServerPassword.Name = "textBoxServerPassword";
            this.textBoxServerPassword.Size = new System.Drawing.Size(240, 20);
            this.textBoxServerPassword.TabIndex = 3;
            this.textBoxServerPassword.UseSystemPasswordChar = true;
            // 
            // buttonTest
            // 
            this.buttonTest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTest.Location = new System.Drawing.Point(248, 138);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(110, 25);
            this.buttonTest.TabIndex = 4;
            this.buttonTest.Text = "Test connection";
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Location = new System.Drawing.Point(226, 305);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(307, 305);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormDBConnectionFirebird
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(394, 342);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.checkBoxRememberPassword);
            this.Controls.Add(this.checkBoxServerSettings);
            this.Controls.Add(this.groupBoxServer);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDBConnectionFirebird";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login";
            this.groupBoxServer.ResumeLayout(false);
            this.groupBoxServer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelUserName;
        /// <summary>
        /// The public user, password and remember controls are read by the caller directly after
        /// the dialog closes.
        /// </summary>
        public TextBox textBoxUserName;
        private Label labelPassword;
        public TextBox textBoxPassword;
        public CheckBox checkBoxRememberPassword;
        private CheckBox checkBoxServerSettings;
        private GroupBox groupBoxServer;
        private Label labelServer;
        private TextBox textBoxServer;
        private Label labelDatabase;
        private TextBox textBoxDatabase;
        private Label labelServerUser;
        private TextBox textBoxServerUser;
        private Label labelServerPassword;
        private TextBox textBoxServerPassword;
        private Button buttonTest;
        private Button buttonOK;
        private Button buttonCancel;
    }
}

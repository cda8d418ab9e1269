/*
 * Collects Firebird connection settings and turns them into a connection string. The
 * ConnectionString setter splits a given string into the four boxes and keeps the whole string in
 * _connectionString. The getter starts again from that stored string and overwrites only server,
 * database, user and password. An empty server box switches the result to embedded, unpooled
 * access passed through C_Data.SetClientLibrary. The test button and the create-database link both
 * read the getter, and their errors go to C_Exception.ShowException.
 */
using System;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Login to a Firebird database: server, database file, user and password. FormImport reads
    /// addresses from it; the link creates a new database at the entered path.
    /// </summary>
    public class FormLoginFirebird : I_Form
    {
        /// <summary>
        /// The constructor feeds this through the setter, so the boxes start with localhost as
        /// server and SYSDBA as user.
        /// </summary>
        private string _connectionString = "datasource=localhost;charset=utf8;Dialect=3;User=SYSDBA";

        public FormLoginFirebird()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because the setter writes into the text boxes
            // created there.
            ConnectionString = _connectionString;
            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// Setting fills the boxes; the other keys of the given string (character set, dialect,
        /// client library) are kept and come back with the entered values.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Built from the last string given to the setter, not an empty one, so keys the
                // form has no box for are carried into the result.
                FbConnectionStringBuilder fbCS = new FbConnectionStringBuilder(_connectionString);
                // Server and database are trimmed, while user and password are taken exactly as
                // typed.
                fbCS.DataSource = textBoxServer.Text.Trim();
                fbCS.Database = textBoxDatabase.Text.Trim();
                fbCS.UserID = textBoxUserName.Text;
                fbCS.Password = textBoxPassword.Text;
                if (fbCS.DataSource == "")
                {
                    // With no server the file is opened by the embedded engine, as C_Data opens
                    // the program's own, and without the pool (FbConnection.ClearAllPools
                    // deadlocks under Mono once a pool exists).
                    fbCS.ServerType = FbServerType.Embedded;
                    fbCS.Pooling = false;
                    // Only on this embedded path is the string handed to C_Data.SetClientLibrary,
                    // and its result is returned instead of the builder's own string.
                    return C_Data.SetClientLibrary(fbCS.ConnectionString);
                }
                return fbCS.ConnectionString;
            }
            set
            {
                // Parsing comes first, so a string the builder rejects throws before anything is
                // stored or shown.
                FbConnectionStringBuilder fbCS = new FbConnectionStringBuilder(value);
                _connectionString = value;
                textBoxServer.Text = fbCS.DataSource;
                textBoxDatabase.Text = fbCS.Database;
                textBoxUserName.Text = fbCS.UserID;
                textBoxPassword.Text = fbCS.Password;
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Firebird (*.fdb)|*.fdb|*.*|*.*";
                // The dialog opens on the path already typed, and the box changes only when the
                // dialog returns OK.
                openFileDialog.FileName = textBoxDatabase.Text;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxDatabase.Text = openFileDialog.FileName;
                }
            }
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Reading the getter here means the test uses exactly the string OK would give,
                // embedded mode included; the using block closes the connection again at once.
                using (FbConnection connection = new FbConnection(ConnectionString))
                {
                    connection.Open();
                }
                I_MessageBox.Show(this, Resources.ConnectionOk, Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                // Runs whether the open succeeded or threw, so the wait cursor never stays.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// C_Data asks through FormCreateDatabase before it creates the database file.
        /// </summary>
        private void linkLabelCreateDatabase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Gets the current entries as built by the getter, together with this form; any
                // failure is shown rather than passed on.
                C_Data.CreateFirebirdDatabase(ConnectionString, this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void InitializeComponent()
        {
            this.labelServer = new System.Windows.Forms.Label();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.linkLabelCreateDatabase = new System.Windows.Forms.LinkLabel();
            this.buttonTest = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(12, 15);
            this.labelServer.Name = "labelServer";
            this.labelServer.Text = "Server:";
            // 
            // textBoxServer
            // 
            this.textBoxServer.Location = new System.Drawing.Point(120, 12);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new System.Drawing.Size(250, 20);
            this.textBoxServer.TabIndex = 0;
            // 
            // labelDatabase
            // 
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(12, 45);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Text = "Database file:";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Location = new System.Drawing.Point(120, 42);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(220, 20);
            this.textBoxDatabase.TabIndex = 1;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowse.Location = new System.Drawing.Point(345, 41);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(25, 22);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(12, 75);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Text = "User name:";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(120, 72);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(250, 20);
            this.textBoxUserName.TabIndex = 3;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 105);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(120, 102);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(250, 20);
            this.textBoxPassword.TabIndex = 4;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // linkLabelCreateDatabase
            // 
            this.linkLabelCreateDatabase.AutoSize = true;
            this.linkLabelCreateDatabase.Location = new System.Drawing.Point(117, 130);
            this.linkLabelCreateDatabase.Name = "linkLabelCreateDatabase";
            this.linkLabelCreateDatabase.TabIndex = 5;
            this.linkLabelCreateDatabase.TabStop = true;
            this.linkLabelCreateDatabase.Text = "Create a new database";
            this.linkLabelCreateDatabase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCreateDatabase_LinkClicked);
            // 
            // buttonTest
            // 
            this.buttonTest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTest.Location = new System.Drawing.Point(12, 160);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(110, 25);
            this.buttonTest.TabIndex = 6;
            this.buttonTest.Text = "Test connection";
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Location = new System.Drawing.Point(214, 160);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(295, 160);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormLoginFirebird
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 197);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.textBoxServer);
            this.Controls.Add(this.labelDatabase);
            this.Controls.Add(this.textBoxDatabase);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.linkLabelCreateDatabase);
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLoginFirebird";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Firebird";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelServer;
        private TextBox textBoxServer;
        private Label labelDatabase;
        private TextBox textBoxDatabase;
        private Button buttonBrowse;
        private Label labelUserName;
        private TextBox textBoxUserName;
        private Label labelPassword;
        private TextBox textBoxPassword;
        /// <summary>
        /// Public, unlike the other controls, so code outside the form can reach the link.
        /// </summary>
        public LinkLabel linkLabelCreateDatabase;
        private Button buttonTest;
        private Button buttonOK;
        private Button buttonCancel;
    }
}

/*
 * Collects SQL Server connection settings and builds a fresh connection string from them on each
 * read of ConnectionString. The constructor selects Windows authentication, and the CheckedChanged
 * handler disables the user and password boxes while it is selected. The test button opens a
 * connection with the built string and reports either success or the error.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Login to a Microsoft SQL Server database that FormImport reads addresses from. The result
    /// is the ConnectionString built from the server, database and authentication entered.
    /// </summary>
    public class FormLoginMsSql : I_Form
    {
        public FormLoginMsSql()
        {
            InitializeComponent();
            // The button starts unchecked, so this raises CheckedChanged, and the user and
            // password boxes start disabled.
            radioButtonWindows.Checked = true;
            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// Windows authentication uses integrated security and leaves the user and password out.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // A new builder each time, so only the four boxes and the radio choice reach the
                // string, with server and database trimmed.
                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder();
                sqlCS.DataSource = textBoxServer.Text.Trim();
                sqlCS.InitialCatalog = textBoxDatabase.Text.Trim();
                sqlCS.IntegratedSecurity = radioButtonWindows.Checked;
                // Under Windows authentication any text left in the user and password boxes is
                // ignored.
                if (!radioButtonWindows.Checked)
                {
                    sqlCS.UserID = textBoxUserName.Text;
                    sqlCS.Password = textBoxPassword.Text;
                }
                return sqlCS.ConnectionString;
            }
        }

        private void radioButtonWindows_CheckedChanged(object sender, EventArgs e)
        {
            // Only this button has a handler; checking the other radio button unchecks this one,
            // which still fires it and enables the boxes.
            textBoxUserName.Enabled = !radioButtonWindows.Checked;
            textBoxPassword.Enabled = !radioButtonWindows.Checked;
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString))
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

        private void InitializeComponent()
        {
            this.labelServer = new System.Windows.Forms.Label();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.radioButtonWindows = new System.Windows.Forms.RadioButton();
            this.radioButtonSqlServer = new System.Windows.Forms.RadioButton();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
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
            this.textBoxServer.Size = new System.Drawing.Size(220, 20);
            this.textBoxServer.TabIndex = 0;
            this.textBoxServer.Text = ".\\SQLEXPRESS";
            // 
            // labelDatabase
            // 
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(12, 45);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Text = "Database:";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Location = new System.Drawing.Point(120, 42);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(220, 20);
            this.textBoxDatabase.TabIndex = 1;
            // 
            // radioButtonWindows
            // 
            this.radioButtonWindows.AutoSize = true;
            this.radioButtonWindows.Location = new System.Drawing.Point(120, 72);
            this.radioButtonWindows.Name = "radioButtonWindows";
            this.radioButtonWindows.TabIndex = 2;
            this.radioButtonWindows.Text = "Windows authentication";
            this.radioButtonWindows.CheckedChanged += new System.EventHandler(this.radioButtonWindows_CheckedChanged);
            // 
            // radioButtonSqlServer
            // 
            this.radioButtonSqlServer.AutoSize = true;
            this.radioButtonSqlServer.Location = new System.Drawing.Point(120, 95);
            this.radioButtonSqlServer.Name = "radioButtonSqlServer";
            this.radioButtonSqlServer.TabIndex = 3;
            this.radioButtonSqlServer.Text = "SQL Server authentication";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(12, 125);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Text = "User name:";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(120, 122);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(220, 20);
            this.textBoxUserName.TabIndex = 4;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 155);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(120, 152);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(220, 20);
            this.textBoxPassword.TabIndex = 5;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttonTest
            // 
            this.buttonTest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTest.Location = new System.Drawing.Point(12, 190);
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
            this.buttonOK.Location = new System.Drawing.Point(184, 190);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(265, 190);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormLoginMsSql
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(354, 227);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.textBoxServer);
            this.Controls.Add(this.labelDatabase);
            this.Controls.Add(this.textBoxDatabase);
            this.Controls.Add(this.radioButtonWindows);
            this.Controls.Add(this.radioButtonSqlServer);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLoginMsSql";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Microsoft SQL Server";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelServer;
        private TextBox textBoxServer;
        private Label labelDatabase;
        private TextBox textBoxDatabase;
        private RadioButton radioButtonWindows;
        private RadioButton radioButtonSqlServer;
        private Label labelUserName;
        private TextBox textBoxUserName;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Button buttonTest;
        private Button buttonOK;
        private Button buttonCancel;
    }
}

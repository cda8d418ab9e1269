/*
 * Loads the current row of bindingSourceAccount into the boxes on first show, and writes the boxes
 * back into that same row, still in edit, before a test or a save. Test and Save both go through
 * ApplyToFolder, which turns the row into the C_Folder and account the reader uses. Save also
 * fetches the IMAP folder id, then commits the row with EndEdit and writes the settings. Cancel
 * rolls back with CancelEdit, including anything a test wrote. The port box follows server type
 * and encryption only when the user picks them.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Edits the current incoming mail account (Table_Pop) of the main form's bindingSourceAccount:
    /// a new one after FormSetting's AddNew (Insert) or the selected one (Edit). Save writes the
    /// accounts through FormSetting.SavePop3Settings; Cancel drops the edit.
    /// </summary>
    public class FormSettingPop3Imap : I_Form
    {
        public FormSettingPop3Imap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the binding source has no current item or it is not a DataRowView; every read
        /// and write of the form goes to this one row.
        /// </summary>
        private DataRowView CurrentRow
        {
            get { return Program.FormMain.bindingSourceAccount.Current as DataRowView; }
        }

        private void FormSettingPop3Imap_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                DataRowView row = CurrentRow;
                textBoxAccountName.Text = C_Functions.GetFieldValueString(row, "Pop_AccountName");
                textBoxDescription.Text = C_Functions.GetFieldValueString(row, "Pop_Description");
                textBoxEmail.Text = C_Functions.GetFieldValueString(row, "Pop_Email");
                string serverType = C_Functions.GetFieldValueString(row, "Pop_ServerType");
                SelectItem(comboBoxServerType, serverType);
                textBoxServer.Text = C_Functions.GetFieldValueString(row, "Pop_Server");
                string encryption = C_Functions.GetFieldValueString(row, "Pop_EncryptionType");
                SelectItem(comboBoxEncryption, encryption);
                // A stored port of 0 or less keeps the box's current value, which is 110 as the
                // box is built.
                int port = C_Functions.GetFieldValueInteger(row, "Pop_Port");
                if (port > 0)
                {
                    numericUpDownPort.Value = port;
                }
                textBoxLoginName.Text = C_Functions.GetFieldValueString(row, "Pop_LoginName");
                textBoxPassword.Text = C_Functions.GetFieldValueString(row, "Pop_Password");
                checkBoxRememberPassword.Checked = C_Functions.GetFieldValueBoolean(row, "Pop_RememberPassword", true);
                string authentication = C_Functions.GetFieldValueString(row, "Pop_AuthenticationMethod");
                SelectItem(comboBoxAuthentication, authentication);
                textBoxFolder.Text = C_Functions.GetFieldValueString(row, "Pop_Folder");
                checkBoxDeleteMessage.Checked = C_Functions.GetFieldValueBoolean(row, "Pop_DeleteMessage", false);
                checkBoxEnabled.Checked = C_Functions.GetFieldValueBoolean(row, "Pop_Enabled", true);

                I_FormUtils.SetColorLineOnControl(this, panelCenter);
                textBoxAccountName.Focus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Selects the item written as the stored enum name (any case); an empty or unknown value
        /// selects the first item, the default.
        /// </summary>
        private static void SelectItem(ComboBox comboBox, string value)
        {
            // The loop does not stop at a match, so the last equal item wins; e.g. stored "imap"
            // against {"POP3", "IMAP"} ends at index 1.
            comboBox.SelectedIndex = 0;
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                if (string.Equals((string)comboBox.Items[i], value, StringComparison.OrdinalIgnoreCase))
                {
                    comboBox.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// The standard port of the chosen protocol and encryption: POP3 110/995, IMAP 143/993.
        /// </summary>
        private void comboBoxServerTypeOrEncryption_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted is raised only for a user's choice, not for the
            // SelectedIndex set by SelectItem, so loading a row never overwrites its stored port.
            // TLS counts as not SSL here: IMAP with TLS gives 143, POP3 with SSL gives 995.
            bool ssl = (string)comboBoxEncryption.SelectedItem == "SSL";
            if ((string)comboBoxServerType.SelectedItem == "IMAP")
            {
                numericUpDownPort.Value = ssl ? 993 : 143;
            }
            else
            {
                numericUpDownPort.Value = ssl ? 995 : 110;
            }
        }

        /// <summary>
        /// Writes the boxes into the row, still in edit, so a test reads what is entered.
        /// </summary>
        private void ApplyToRow()
        {
            DataRowView row = CurrentRow;
            row["Pop_AccountName"] = textBoxAccountName.Text;
            row["Pop_Description"] = textBoxDescription.Text;
            // Only the address and the server are trimmed; names, password and folder are stored
            // as typed.
            row["Pop_Email"] = textBoxEmail.Text.Trim();
            row["Pop_ServerType"] = comboBoxServerType.SelectedItem;
            row["Pop_Server"] = textBoxServer.Text.Trim();
            row["Pop_Port"] = (int)numericUpDownPort.Value;
            row["Pop_EncryptionType"] = comboBoxEncryption.SelectedItem;
            // SSL and TLS both store 1 and only None stores 0; the chosen name itself goes to
            // Pop_EncryptionType.
            row["Pop_UseSsl"] = (string)comboBoxEncryption.SelectedItem == "None" ? 0 : 1;
            row["Pop_LoginName"] = textBoxLoginName.Text;
            row["Pop_Password"] = textBoxPassword.Text;
            row["Pop_RememberPassword"] = checkBoxRememberPassword.Checked ? 1 : 0;
            row["Pop_AuthenticationMethod"] = comboBoxAuthentication.SelectedItem;
            // An empty folder box is saved as INBOX; a box holding only spaces is kept as it is.
            row["Pop_Folder"] = string.IsNullOrEmpty(textBoxFolder.Text) ? "INBOX" : textBoxFolder.Text;
            row["Pop_DeleteMessage"] = checkBoxDeleteMessage.Checked ? 1 : 0;
            row["Pop_Enabled"] = checkBoxEnabled.Checked ? 1 : 0;
        }

        // The account as the boxes give it, written to the row and read from it as the reader reads it.
        private EasyEmailClient.C_Folder ApplyToFolder()
        {
            ApplyToRow();
            // The folder is built with fixed arguments and then filled from the row by
            // LoadFromRow, which must run after ApplyToRow so it reads the values just entered.
            var folder = new EasyEmailClient.C_Folder(new EasyEmailClient.C_Account(), null, 0, 0, "inbox", "inbox", '/', (new string[] { }));
            SoldeDex.C_FolderTable.LoadFromRow(folder, CurrentRow.Row);
            return folder;
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            try
            {
                // The cursor is restored in finally whether the test succeeds or throws; a failure
                // is shown but leaves the row as written.
                this.Cursor = Cursors.WaitCursor;
                SoldeDex.C_EmailRead.TestConnection(ApplyToFolder().Account, true);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Each IMAP folder of a mailbox gets its own id, its UID validity as C_Folders reads
                // it, so the reader keeps the folders' messages apart; POP3 reads its inbox under 0.
                var folder = ApplyToFolder();
                // Set to 0 first so a POP3 account, or one switched from IMAP, never keeps an old
                // folder id.
                CurrentRow["Pop_FolderId"] = 0;
                if (folder.Account.ServerTypeIncoming == EasyEmailClient.C_Email.AccountType.IMAP)
                {
                    // The client is disposed when the block ends. If the connection or the status
                    // call fails, the catch shows the error and the form stays open with the row
                    // still in edit.
                    using (LumiSoft.Net.IMAP.Client.IMAP_Client client = new EasyEmailClient.C_Email().ConnectClientIMAP(folder.Account, true))
                    {
                        CurrentRow["Pop_FolderId"] = client.FolderStatus(folder.FullPath)[0].FolderUid;
                    }
                }
                // The folder id must be in the row before EndEdit commits it; SavePop3Settings
                // then writes the accounts, and only after that does the form close.
                Program.FormMain.bindingSourceAccount.EndEdit();
                FormSetting.SavePop3Settings();
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // This also discards what ApplyToRow wrote for an earlier Test, since those writes
            // belong to the same edit.
            Program.FormMain.bindingSourceAccount.CancelEdit();
            I_FormUtils.CloseForm(this);
        }

        private void FormSettingPop3Imap_Resize(object sender, EventArgs e)
        {
            // Runs on every resize so the panel, anchored to nothing, keeps the place
            // I_FormUtils.PanelHorizontalCenter gives it.
            I_FormUtils.PanelHorizontalCenter(this, panelCenter);
        }

        /// <summary>
        /// One label and its box on a row of the panel.
        /// </summary>
        private void AddRow(string text, Control control, int top, int width = 320)
        {
            Label label = new Label();
            label.AutoSize = true;
            // Labels sit 3 pixels lower than their box so the text lines up with it; every box
            // starts at x 150.
            label.Location = new System.Drawing.Point(10, top + 3);
            label.Text = text;
            control.Location = new System.Drawing.Point(150, top);
            control.Width = width;
            // The count is taken before both Adds, so tab order follows call order: the first row
            // gets 0 and the second gets 2, since each row adds a label and a box.
            control.TabIndex = panelCenter.Controls.Count;
            panelCenter.Controls.Add(label);
            panelCenter.Controls.Add(control);
        }

        private void InitializeComponent()
        {
            this.panelCenter = new System.Windows.Forms.Panel();
            this.textBoxAccountName = new System.Windows.Forms.TextBox();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.comboBoxServerType = new System.Windows.Forms.ComboBox();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.comboBoxEncryption = new System.Windows.Forms.ComboBox();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.textBoxLoginName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.comboBoxAuthentication = new System.Windows.Forms.ComboBox();
            this.textBoxFolder = new System.Windows.Forms.TextBox();
            this.checkBoxRememberPassword = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteMessage = new System.Windows.Forms.CheckBox();
            this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
            this.buttonTest = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panelCenter.Location = new System.Drawing.Point(50, 10);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(480, 440);
            // 
            // boxes
            // 
            this.comboBoxServerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxServerType.Items.AddRange(new object[] { "POP3", "IMAP" });
            this.comboBoxServerType.SelectionChangeCommitted += new System.EventHandler(this.comboBoxServerTypeOrEncryption_SelectionChangeCommitted);
            this.comboBoxEncryption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEncryption.Items.AddRange(new object[] { "None", "SSL", "TLS" });
            this.comboBoxEncryption.SelectionChangeCommitted += new System.EventHandler(this.comboBoxServerTypeOrEncryption_SelectionChangeCommitted);
            this.numericUpDownPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownPort.Value = new decimal(new int[] { 110, 0, 0, 0 });
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.comboBoxAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAuthentication.Items.AddRange(new object[] { "TEXT", "APOP" });
            this.checkBoxRememberPassword.AutoSize = true;
            this.checkBoxRememberPassword.Text = "Remember password";
            this.checkBoxDeleteMessage.AutoSize = true;
            this.checkBoxDeleteMessage.Text = "Delete messages on the server after reading";
            this.checkBoxEnabled.AutoSize = true;
            this.checkBoxEnabled.Text = "Read this account";
            AddRow("Account name:", this.textBoxAccountName, 10);
            AddRow("Description:", this.textBoxDescription, 38);
            AddRow("E-mail address:", this.textBoxEmail, 66);
            AddRow("Server type:", this.comboBoxServerType, 94);
            AddRow("Server:", this.textBoxServer, 122);
            AddRow("Encryption:", this.comboBoxEncryption, 150);
            AddRow("Port:", this.numericUpDownPort, 178, 80);
            AddRow("Login name:", this.textBoxLoginName, 206);
            AddRow("Password:", this.textBoxPassword, 234);
            AddRow("", this.checkBoxRememberPassword, 260);
            AddRow("Authentication:", this.comboBoxAuthentication, 286, 120);
            AddRow("Folder:", this.textBoxFolder, 314);
            AddRow("", this.checkBoxDeleteMessage, 340);
            AddRow("", this.checkBoxEnabled, 364);
            // 
            // buttonTest
            // 
            this.buttonTest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTest.Location = new System.Drawing.Point(10, 398);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(110, 30);
            this.buttonTest.Text = "Test connection";
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(280, 398);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(92, 30);
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(378, 398);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(92, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            this.panelCenter.Controls.Add(this.buttonTest);
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.buttonCancel);
            // 
            // FormSettingPop3Imap
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(580, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormSettingPop3Imap";
            this.Text = "Incoming mail server";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormSettingPop3Imap_ShowFormFirst_IForm);
            this.Resize += new System.EventHandler(this.FormSettingPop3Imap_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private TextBox textBoxAccountName;
        private TextBox textBoxDescription;
        private TextBox textBoxEmail;
        private ComboBox comboBoxServerType;
        private TextBox textBoxServer;
        private ComboBox comboBoxEncryption;
        private NumericUpDown numericUpDownPort;
        private TextBox textBoxLoginName;
        private TextBox textBoxPassword;
        private ComboBox comboBoxAuthentication;
        private TextBox textBoxFolder;
        private CheckBox checkBoxRememberPassword;
        private CheckBox checkBoxDeleteMessage;
        private CheckBox checkBoxEnabled;
        private Button buttonTest;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

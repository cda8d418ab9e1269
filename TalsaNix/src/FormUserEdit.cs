/*
 * Loads the current row of the shared bindingSourceUser into text boxes, two check boxes and a
 * checked list of rights, and writes them back on Save. The password is decrypted for display and
 * encrypted again on save. Rights are read from and written to the row as XML through
 * C_UserRights. Save ends the edit and calls the main form's SaveUser before closing, while Cancel
 * throws away every pending change in the user data set. Each index of checkedListBoxRights is
 * paired with one C_UserRights property, in the same order for loading and saving.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C_AesEncryption = SoldeDex.C_AesEncryption;

namespace TalsaNix
{
    /// <summary>
    /// Edits the current user of the main form's bindingSourceUser: login, name, password, active,
    /// administrator and the rights of C_UserRights. The password is kept encrypted and the rights
    /// as XML, as C_DataModulUser reads them at login.
    /// </summary>
    public class FormUserEdit : I_Form
    {
        public FormUserEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when the binding source has no current item or the item is not a
        /// DataRowView.
        /// </summary>
        private DataRowView CurrentRow
        {
            get { return Program.FormMain.bindingSourceUser.Current as DataRowView; }
        }

        private void FormUserEdit_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                DataRowView row = CurrentRow;
                textBoxLogin.Text = C_Functions.GetFieldValueString(row, "User_Login");
                textBoxName.Text = C_Functions.GetFieldValueString(row, "User_Name");
                // The stored value is encrypted, so the box shows the decrypted text. It is masked
                // by UseSystemPasswordChar.
                textBoxPassword.Text = C_AesEncryption.Decrypt(C_Functions.GetFieldValueString(row, "User_Password"));
                checkBoxActive.Checked = C_Functions.GetFieldValueBoolean(row, "User_Active", true);
                checkBoxAdmin.Checked = C_Functions.GetFieldValueBoolean(row, "User_Admin", false);

                // The index order here must match the item list in InitializeComponent and the
                // order in buttonSave_Click. For example, index 8 is "Change server settings" and
                // maps to ChangingServerSettings, so inserting an item shifts every later right.
                C_UserRights rights = C_UserRights.FromXml(C_Functions.GetFieldValueString(row, "User_Rights"));
                checkedListBoxRights.SetItemChecked(0, rights.LoginEnabled);
                checkedListBoxRights.SetItemChecked(1, rights.AddressEditEnabled);
                checkedListBoxRights.SetItemChecked(2, rights.AddressImportEnabled);
                checkedListBoxRights.SetItemChecked(3, rights.AddressExportEnabled);
                checkedListBoxRights.SetItemChecked(4, rights.BlockListEditEnabled);
                checkedListBoxRights.SetItemChecked(5, rights.CampaignEditEnabled);
                checkedListBoxRights.SetItemChecked(6, rights.CampaignSendingEnabled);
                checkedListBoxRights.SetItemChecked(7, rights.SettingsEditEnabled);
                checkedListBoxRights.SetItemChecked(8, rights.ChangingServerSettings);
                checkedListBoxRights.SetItemChecked(9, rights.SetUsersEnabled);

                I_FormUtils.SetColorLineOnControl(this, panelCenter);
                textBoxLogin.Focus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // A fresh C_UserRights is filled from the ten list items, so the saved XML holds
                // exactly what the list shows.
                C_UserRights rights = new C_UserRights();
                rights.LoginEnabled = checkedListBoxRights.GetItemChecked(0);
                rights.AddressEditEnabled = checkedListBoxRights.GetItemChecked(1);
                rights.AddressImportEnabled = checkedListBoxRights.GetItemChecked(2);
                rights.AddressExportEnabled = checkedListBoxRights.GetItemChecked(3);
                rights.BlockListEditEnabled = checkedListBoxRights.GetItemChecked(4);
                rights.CampaignEditEnabled = checkedListBoxRights.GetItemChecked(5);
                rights.CampaignSendingEnabled = checkedListBoxRights.GetItemChecked(6);
                rights.SettingsEditEnabled = checkedListBoxRights.GetItemChecked(7);
                rights.ChangingServerSettings = checkedListBoxRights.GetItemChecked(8);
                rights.SetUsersEnabled = checkedListBoxRights.GetItemChecked(9);

                DataRowView row = CurrentRow;
                // Only the login is trimmed; the name is stored as typed.
                row["User_Login"] = textBoxLogin.Text.Trim();
                row["User_Name"] = textBoxName.Text;
                // When Encrypt returns null, the column gets DBNull instead.
                row["User_Password"] = (object)C_AesEncryption.Encrypt(textBoxPassword.Text) ?? DBNull.Value;
                // Both flags are stored as 1 or 0, not as booleans.
                row["User_Active"] = checkBoxActive.Checked ? 1 : 0;
                row["User_Admin"] = checkBoxAdmin.Checked ? 1 : 0;
                row["User_Rights"] = rights.ToXml();
                // EndEdit commits the field values to the row before SaveUser runs. If saving
                // throws, the message is shown and the form stays open, with the changed row still
                // pending in the data set.
                Program.FormMain.bindingSourceUser.EndEdit();

                Program.FormMain.SaveUser();
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Whatever was not saved is dropped: a row added for Insert, also one a refused save kept.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // CancelEdit drops an uncommitted edit. RejectChanges then returns every table of
            // c_DataSetUser to its last accepted state, which removes added rows and undoes edits
            // that were not accepted.
            Program.FormMain.bindingSourceUser.CancelEdit();
            Program.FormMain.c_DataSetUser.RejectChanges();
            I_FormUtils.CloseForm(this);
        }

        private void FormUserEdit_Resize(object sender, EventArgs e)
        {
            // Keeps panelCenter horizontally centred whenever the form is resized.
            I_FormUtils.PanelHorizontalCenter(this, panelCenter);
        }

        /// <summary>
        /// Save is the AcceptButton and Cancel the CancelButton, so Enter saves and Escape cancels.
        /// The rights items are added here in the index order that the load and save code relies
        /// on.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCenter = new System.Windows.Forms.Panel();
            this.labelLogin = new System.Windows.Forms.Label();
            this.textBoxLogin = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.checkBoxAdmin = new System.Windows.Forms.CheckBox();
            this.labelRights = new System.Windows.Forms.Label();
            this.checkedListBoxRights = new System.Windows.Forms.CheckedListBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panelCenter.Controls.Add(this.labelLogin);
            this.panelCenter.Controls.Add(this.textBoxLogin);
            this.panelCenter.Controls.Add(this.labelName);
            this.panelCenter.Controls.Add(this.textBoxName);
            this.panelCenter.Controls.Add(this.labelPassword);
            this.panelCenter.Controls.Add(this.textBoxPassword);
            this.panelCenter.Controls.Add(this.checkBoxActive);
            this.panelCenter.Controls.Add(this.checkBoxAdmin);
            this.panelCenter.Controls.Add(this.labelRights);
            this.panelCenter.Controls.Add(this.checkedListBoxRights);
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(60, 20);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(480, 370);
            // 
            // labelLogin
            // 
            this.labelLogin.AutoSize = true;
            this.labelLogin.Location = new System.Drawing.Point(10, 13);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Text = "Login:";
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Location = new System.Drawing.Point(130, 10);
            this.textBoxLogin.MaxLength = 50;
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new System.Drawing.Size(340, 20);
            this.textBoxLogin.TabIndex = 0;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(10, 43);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(130, 40);
            this.textBoxName.MaxLength = 100;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(340, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(10, 73);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(130, 70);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(340, 20);
            this.textBoxPassword.TabIndex = 2;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(130, 100);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.TabIndex = 3;
            this.checkBoxActive.Text = "Active";
            // 
            // checkBoxAdmin
            // 
            this.checkBoxAdmin.AutoSize = true;
            this.checkBoxAdmin.Location = new System.Drawing.Point(250, 100);
            this.checkBoxAdmin.Name = "checkBoxAdmin";
            this.checkBoxAdmin.TabIndex = 4;
            this.checkBoxAdmin.Text = "Administrator";
            // 
            // labelRights
            // 
            this.labelRights.AutoSize = true;
            this.labelRights.Location = new System.Drawing.Point(10, 130);
            this.labelRights.Name = "labelRights";
            this.labelRights.Text = "Rights:";
            // 
            // checkedListBoxRights
            // 
            this.checkedListBoxRights.CheckOnClick = true;
            this.checkedListBoxRights.Items.AddRange(new object[] {
            "Login",
            "Edit addresses",
            "Import addresses",
            "Export addresses",
            "Edit the block list",
            "Edit campaigns",
            "Send campaigns",
            "Edit settings",
            "Change server settings",
            "Manage users"});
            this.checkedListBoxRights.Location = new System.Drawing.Point(130, 130);
            this.checkedListBoxRights.Name = "checkedListBoxRights";
            this.checkedListBoxRights.Size = new System.Drawing.Size(340, 184);
            this.checkedListBoxRights.TabIndex = 5;
            // 
            // buttonSave
            // 
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(280, 328);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(92, 30);
            this.buttonSave.TabIndex = 6;
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(378, 328);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(92, 30);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormUserEdit
            // 
            this.AcceptButton = this.buttonSave;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(600, 420);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormUserEdit";
            this.Text = "User";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormUserEdit_ShowFormFirst_IForm);
            this.Resize += new System.EventHandler(this.FormUserEdit_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelLogin;
        private TextBox textBoxLogin;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private CheckBox checkBoxActive;
        private CheckBox checkBoxAdmin;
        private Label labelRights;
        private CheckedListBox checkedListBoxRights;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

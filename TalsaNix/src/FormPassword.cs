/*
 * Lets the logged-in user replace the encrypted password stored for them in Table_User. Save reads
 * the stored value for Program.Options.UserRights.UserGuin, decrypts it and checks it against the
 * typed current password. It then requires the new password and its confirmation to match before
 * writing the encrypted new value. After the write it updates C_Data.LoginPassword and, when
 * RememberPassword is on, the remembered DefaultPassword. The form closes only when Save returns
 * true, and any exception is shown instead.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using TalsaNix.Properties;
using C_AesEncryption = SoldeDex.C_AesEncryption;

namespace TalsaNix
{
    /// <summary>
    /// Changes the password of the logged-in user in Table_User. The current password must match
    /// first, compared without regard to case as at login (C_DataModulUser.GetRights).
    /// </summary>
    public class FormPassword : I_Form
    {
        public FormPassword()
        {
            InitializeComponent();
        }

        private void FormPassword_ShowFormFirst_IForm(I_Form form)
        {
            I_FormUtils.SetColorLineOnControl(this, panelCenter);
            textBoxOldPassword.Focus();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (Save())
                {
                    I_FormUtils.CloseForm(this);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// A remembered login password is replaced too, so the next start logs in with the new one.
        /// </summary>
        private bool Save()
        {
            long userGuin = Program.Options.UserRights.UserGuin;
            DbConnection connection = Program.DataModul.DbConnection;
            // The shared connection is opened only if it is closed, and it is left open
            // afterwards.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            string currentPassword;
            using (DbCommand command = C_DataModul.CreateDbCommand("Select User_Password From Table_User Where User_Guin = @Guin", connection))
            {
                command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Guin", userGuin));
                object value = command.ExecuteScalar();
                // A missing row or a NULL column passes null to Decrypt.
                currentPassword = C_AesEncryption.Decrypt(value == null || value == DBNull.Value ? null : value.ToString());
            }

            // Example: stored "Secret" and typed "sECRET" both become "secret" and pass. An empty
            // box becomes null, so it matches only when the stored password decrypts to null.
            string pass1 = currentPassword == null ? null : currentPassword.ToLower();
            string pass2 = string.IsNullOrEmpty(textBoxOldPassword.Text) ? null : textBoxOldPassword.Text.ToLower();
            if (pass1 != pass2)
            {
                I_MessageBox.Show(this, Resources.PasswordWrong, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxOldPassword.Focus();
                return false;
            }
            // Unlike the current password, this check is case-sensitive; two empty boxes also
            // pass.
            if (textBoxNewPassword.Text != textBoxConfirmPassword.Text)
            {
                I_MessageBox.Show(this, Resources.PasswordNotConfirmed, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxConfirmPassword.Focus();
                return false;
            }

            using (DbCommand command = C_DataModul.CreateDbCommand("Update Table_User Set User_Password = @Password Where User_Guin = @Guin", connection))
            {
                // A null result from Encrypt is written as DBNull.
                command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Password", (object)C_AesEncryption.Encrypt(textBoxNewPassword.Text) ?? DBNull.Value));
                command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Guin", userGuin));
                command.ExecuteNonQuery();
            }

            // Set only after the update ran without throwing, so the in-memory login password
            // follows the database.
            C_Data.LoginPassword = textBoxNewPassword.Text;
            if (C_Functions.GetUserValueBoolean("RememberPassword"))
            {
                C_Functions.SetUserValue("DefaultPassword", C_AesEncryption.Encrypt(textBoxNewPassword.Text));
            }
            return true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormPassword_Resize(object sender, EventArgs e)
        {
            // Keeps the panel horizontally centred whenever the form changes size.
            I_FormUtils.PanelHorizontalCenter(this, panelCenter);
        }

        private void InitializeComponent()
        {
            this.panelCenter = new System.Windows.Forms.Panel();
            this.labelOldPassword = new System.Windows.Forms.Label();
            this.textBoxOldPassword = new System.Windows.Forms.TextBox();
            this.labelNewPassword = new System.Windows.Forms.Label();
            this.textBoxNewPassword = new System.Windows.Forms.TextBox();
            this.labelConfirmPassword = new System.Windows.Forms.Label();
            this.textBoxConfirmPassword = new System.Windows.Forms.TextBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panelCenter.Controls.Add(this.labelOldPassword);
            this.panelCenter.Controls.Add(this.textBoxOldPassword);
            this.panelCenter.Controls.Add(this.labelNewPassword);
            this.panelCenter.Controls.Add(this.textBoxNewPassword);
            this.panelCenter.Controls.Add(this.labelConfirmPassword);
            this.panelCenter.Controls.Add(this.textBoxConfirmPassword);
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(100, 100);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(400, 160);
            // 
            // labelOldPassword
            // 
            this.labelOldPassword.AutoSize = true;
            this.labelOldPassword.Location = new System.Drawing.Point(10, 13);
            this.labelOldPassword.Name = "labelOldPassword";
            this.labelOldPassword.Text = "Current password:";
            // 
            // textBoxOldPassword
            // 
            this.textBoxOldPassword.Location = new System.Drawing.Point(150, 10);
            this.textBoxOldPassword.Name = "textBoxOldPassword";
            this.textBoxOldPassword.Size = new System.Drawing.Size(240, 20);
            this.textBoxOldPassword.TabIndex = 0;
            this.textBoxOldPassword.UseSystemPasswordChar = true;
            // 
            // labelNewPassword
            // 
            this.labelNewPassword.AutoSize = true;
            this.labelNewPassword.Location = new System.Drawing.Point(10, 43);
            this.labelNewPassword.Name = "labelNewPassword";
            this.labelNewPassword.Text = "New password:";
            // 
            // textBoxNewPassword
            // 
            this.textBoxNewPassword.Location = new System.Drawing.Point(150, 40);
            this.textBoxNewPassword.Name = "textBoxNewPassword";
            this.textBoxNewPassword.Size = new System.Drawing.Size(240, 20);
            this.textBoxNewPassword.TabIndex = 1;
            this.textBoxNewPassword.UseSystemPasswordChar = true;
            // 
            // labelConfirmPassword
            // 
            this.labelConfirmPassword.AutoSize = true;
            this.labelConfirmPassword.Location = new System.Drawing.Point(10, 73);
            this.labelConfirmPassword.Name = "labelConfirmPassword";
            this.labelConfirmPassword.Text = "Confirm new password:";
            // 
            // textBoxConfirmPassword
            // 
            this.textBoxConfirmPassword.Location = new System.Drawing.Point(150, 70);
            this.textBoxConfirmPassword.Name = "textBoxConfirmPassword";
            this.textBoxConfirmPassword.Size = new System.Drawing.Size(240, 20);
            this.textBoxConfirmPassword.TabIndex = 2;
            this.textBoxConfirmPassword.UseSystemPasswordChar = true;
            // 
            // buttonSave
            // 
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(200, 110);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(92, 30);
            this.buttonSave.TabIndex = 3;
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(298, 110);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(92, 30);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormPassword
            // 
            this.AcceptButton = this.buttonSave;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormPassword";
            this.Text = "Password";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormPassword_ShowFormFirst_IForm);
            this.Resize += new System.EventHandler(this.FormPassword_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelOldPassword;
        private TextBox textBoxOldPassword;
        private Label labelNewPassword;
        private TextBox textBoxNewPassword;
        private Label labelConfirmPassword;
        private TextBox textBoxConfirmPassword;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

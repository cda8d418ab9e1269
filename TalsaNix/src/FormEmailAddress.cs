/*
 * Collects one e-mail address in a modal dialog. OK closes it only after the address passes
 * I_Functions.isEmailAddress.
 */
using System;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Asks for the e-mail address that FormSetting puts into the List-Unsubscribe header.
    /// </summary>
    public class FormEmailAddress : I_Form
    {
        public FormEmailAddress()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// The dialog closes with OK only for a valid address; the address is kept trimmed.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The check runs on the untrimmed text; on failure the dialog stays open with focus
            // back in the box.
            if (!I_Functions.isEmailAddress(textBoxEmail.Text))
            {
                I_MessageBox.Show(this, Resources.WrongEmailFormat, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxEmail.Focus();
                return;
            }
            // Trimming comes after validation, so a caller reading textBoxEmail gets the trimmed
            // address.
            textBoxEmail.Text = textBoxEmail.Text.Trim();
            // The OK button sets no DialogResult of its own, so this line is the only way the
            // dialog ends with OK.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.labelEmail = new System.Windows.Forms.Label();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new System.Drawing.Point(12, 15);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Text = "E-mail address:";
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.Location = new System.Drawing.Point(12, 35);
            this.textBoxEmail.MaxLength = 255;
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Size = new System.Drawing.Size(300, 20);
            this.textBoxEmail.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Location = new System.Drawing.Point(156, 70);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(237, 70);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormEmailAddress
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(324, 107);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.textBoxEmail);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEmailAddress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "E-mail address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelEmail;
        public TextBox textBoxEmail;
        private Button buttonOK;
        private Button buttonCancel;
    }
}

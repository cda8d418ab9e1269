/*
 * Dialog that asks for a profile name. OK closes the dialog only when the trimmed text is not
 * empty, and it leaves the trimmed name in the public textBoxSmtpName for the opener to read.
 * Cancel and Escape close it with Cancel through the designer's CancelButton.
 */
using System;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Asks for the name under which FormSetting saves a new SMTP server profile.
    /// </summary>
    public class FormSmtpName : I_Form
    {
        public FormSmtpName()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// An empty name would save the profile under no name, so OK is refused until one is typed.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxSmtpName.Text.Trim()))
            {
                textBoxSmtpName.Focus();
                return;
            }
            textBoxSmtpName.Text = textBoxSmtpName.Text.Trim();
            // Setting DialogResult closes the modal dialog. The OK button has no DialogResult of
            // its own, so pressing Enter still goes through this check.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.labelSmtpName = new System.Windows.Forms.Label();
            this.textBoxSmtpName = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSmtpName
            // 
            this.labelSmtpName.AutoSize = true;
            this.labelSmtpName.Location = new System.Drawing.Point(12, 15);
            this.labelSmtpName.Name = "labelSmtpName";
            this.labelSmtpName.Text = "SMTP server name:";
            // 
            // textBoxSmtpName
            // 
            this.textBoxSmtpName.Location = new System.Drawing.Point(12, 35);
            this.textBoxSmtpName.MaxLength = 100;
            this.textBoxSmtpName.Name = "textBoxSmtpName";
            this.textBoxSmtpName.Size = new System.Drawing.Size(300, 20);
            this.textBoxSmtpName.TabIndex = 0;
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
            // FormSmtpName
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(324, 107);
            this.Controls.Add(this.labelSmtpName);
            this.Controls.Add(this.textBoxSmtpName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSmtpName";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New SMTP server";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelSmtpName;
        public TextBox textBoxSmtpName;
        private Button buttonOK;
        private Button buttonCancel;
    }
}

/*
 * Modal notice that an operation was refused for lack of rights. ShowFormDialog builds the form,
 * replaces the default text only when a message is given, shows it modally and disposes it when it
 * closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>Tells the user that his rights do not allow what was asked.</summary>
    public class FormUserRestriction : Form
    {
        private Label labelMessage;
        private Button buttonOK;

        public FormUserRestriction()
        {
            InitializeComponent();
        }

        /// <summary>A null message shows the general text about missing rights.</summary>
        public static void ShowFormDialog(string message = null)
        {
            using (FormUserRestriction form = new FormUserRestriction())
            {
                if (message != null)
                {
                    form.labelMessage.Text = message;
                }
                // Enter, Escape and the OK button all close the dialog, because OK is both the
                // accept and the cancel button.
                form.ShowDialog();
            }
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Font = new Font("Microsoft Sans Serif", 10F);
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(380, 70);
            this.labelMessage.Text = "Your user rights do not allow this operation. Ask the administrator to grant them.";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(315, 100);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(85, 26);
            this.buttonOK.Text = "OK";
            // 
            // FormUserRestriction
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(420, 140);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserRestriction";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Application.ProductName;
            this.ResumeLayout(false);
        }
    }
}

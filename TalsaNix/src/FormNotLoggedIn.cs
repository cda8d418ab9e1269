/*
 * A fixed dialog with one message and an OK button that is both accept and cancel button, so
 * Enter, Escape and a click all close it with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>Shown when the start ends without a logged-in user, before the program closes.</summary>
    public class FormNotLoggedIn : Form
    {
        private Label labelMessage;
        private Button buttonOK;

        public FormNotLoggedIn()
        {
            InitializeComponent();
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
            this.labelMessage.Text = "You are not logged in to the database. The program will close.";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(315, 100);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(85, 26);
            this.buttonOK.Text = "OK";
            // 
            // FormNotLoggedIn
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(420, 140);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormNotLoggedIn";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Application.ProductName;
            this.ResumeLayout(false);
        }
    }
}

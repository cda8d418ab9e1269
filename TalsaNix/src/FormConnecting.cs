/*
 * Plain status window with no control box, icon or taskbar entry; labelText is public so the shown
 * text can be changed from outside.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>Small window shown while a database connection is tried or the database is upgraded.</summary>
    public class FormConnecting : Form
    {
        public Label labelText;

        public FormConnecting()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelText = new Label();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.Dock = DockStyle.Fill;
            this.labelText.Font = new Font("Microsoft Sans Serif", 10F);
            this.labelText.Name = "labelText";
            this.labelText.Text = "Connecting to the database...";
            this.labelText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FormConnecting
            // 
            this.BackColor = Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.labelText);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(360, 80);
            this.Name = "FormConnecting";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Application.ProductName;
            this.ResumeLayout(false);
        }
    }
}

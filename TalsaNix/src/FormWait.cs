/*
 * A centred wait window with no control box: a text fills the form above a marquee bar that stays
 * hidden until the caller sets it visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Small window shown while the program starts, connects, backs up or upgrades the database;
    /// the caller puts its text into labelText and shows progressBarWait for long work.
    /// </summary>
    public class FormWait : Form
    {
        public Label labelText;
        public ProgressBar progressBarWait;

        public FormWait()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelText = new Label();
            this.progressBarWait = new ProgressBar();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.Font = new Font("Microsoft Sans Serif", 10F);
            this.labelText.Dock = DockStyle.Fill;
            this.labelText.Name = "labelText";
            this.labelText.Text = "Please wait...";
            this.labelText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressBarWait
            // 
            this.progressBarWait.Dock = DockStyle.Bottom;
            this.progressBarWait.Name = "progressBarWait";
            this.progressBarWait.Size = new Size(348, 16);
            this.progressBarWait.Style = ProgressBarStyle.Marquee;
            this.progressBarWait.Visible = false;
            // 
            // FormWait
            // 
            this.BackColor = Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.progressBarWait);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(380, 100);
            this.Name = "FormWait";
            this.Padding = new Padding(16, 8, 16, 12);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Application.ProductName;
            this.ResumeLayout(false);
        }
    }
}

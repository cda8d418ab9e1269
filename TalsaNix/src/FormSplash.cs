/*
 * Borderless start window that shows Application.ProductName and ProductVersion. The timer starts
 * only once the form is shown, so the 2000 ms Interval counts from the first display. Its tick
 * stops the timer before closing, so it cannot fire again. A click on the form or on either label
 * goes to one shared handler that closes the window at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>Start picture with the program's name and version; it closes itself after a moment or on a click.</summary>
    public class FormSplash : Form
    {
        private Label labelName;
        private Label labelVersion;
        private Timer timerClose;

        public FormSplash()
        {
            InitializeComponent();
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            this.timerClose.Stop();
            this.Close();
        }

        private void FormSplash_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.timerClose.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is created without the components container, so it is disposed here by
                // hand.
                this.timerClose.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelName = new Label();
            this.labelVersion = new Label();
            this.timerClose = new Timer();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Bold);
            this.labelName.ForeColor = Color.White;
            this.labelName.Location = new Point(24, 60);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(372, 48);
            this.labelName.Text = Application.ProductName;
            this.labelName.Click += new EventHandler(this.FormSplash_Click);
            // 
            // labelVersion
            // 
            this.labelVersion.ForeColor = Color.White;
            this.labelVersion.Location = new Point(28, 112);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(368, 20);
            this.labelVersion.Text = Application.ProductVersion;
            this.labelVersion.Click += new EventHandler(this.FormSplash_Click);
            // 
            // timerClose
            // 
            this.timerClose.Interval = 2000;
            this.timerClose.Tick += new EventHandler(this.timerClose_Tick);
            // 
            // FormSplash
            // 
            this.BackColor = Color.FromArgb(0, 81, 101);
            this.ClientSize = new Size(420, 200);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelVersion);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Click += new EventHandler(this.FormSplash_Click);
            this.ResumeLayout(false);
        }
    }
}

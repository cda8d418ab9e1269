/*
 * A borderless light-grey form filled by a centred "Loading..." label, with the wait cursor over
 * the whole form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>Overlay that I_FormUtils puts over the whole main window while a window loads.</summary>
    public class FormLoadWait : I_Form
    {
        private Label labelText;

        public FormLoadWait()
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
            this.labelText.Font = new Font("Microsoft Sans Serif", 14F);
            this.labelText.ForeColor = Color.DimGray;
            this.labelText.Name = "labelText";
            this.labelText.Text = "Loading...";
            this.labelText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FormLoadWait
            // 
            this.BackColor = Color.WhiteSmoke;
            this.ClientSize = new Size(400, 300);
            this.Controls.Add(this.labelText);
            this.Cursor = Cursors.WaitCursor;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormLoadWait";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}

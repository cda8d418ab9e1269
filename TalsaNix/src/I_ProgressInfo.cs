/*
 * Draws a three-pixel line in ColorLine along the bottom edge, beneath the label and marquee bar.
 * The five-pixel bottom padding keeps the docked bar above that line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Progress of the background work (sending, reading, import, upgrade) in the main window's
    /// header: a text over a progress bar, underlined in the header's colour.
    /// </summary>
    public class I_ProgressInfo : UserControl
    {
        private Color _colorLine = Color.Teal;
        public Label LabelInfo;
        public ProgressBar ProgressBar;

        public I_ProgressInfo()
        {
            InitializeComponent();
        }

        public Color ColorLine
        {
            get { return _colorLine; }
            // Invalidate makes the new colour appear on the next paint, not only after a resize.
            set { _colorLine = value; this.Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(_colorLine))
            {
                e.Graphics.FillRectangle(brush, 0, this.Height - 3, this.Width, 3);
            }
        }

        private void InitializeComponent()
        {
            this.LabelInfo = new Label();
            this.ProgressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // LabelInfo
            // 
            this.LabelInfo.AutoEllipsis = true;
            this.LabelInfo.BackColor = Color.Transparent;
            this.LabelInfo.Dock = DockStyle.Fill;
            this.LabelInfo.Name = "LabelInfo";
            this.LabelInfo.TextAlign = ContentAlignment.BottomLeft;
            // 
            // ProgressBar
            // 
            this.ProgressBar.Dock = DockStyle.Bottom;
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new Size(240, 12);
            this.ProgressBar.Style = ProgressBarStyle.Marquee;
            // 
            // I_ProgressInfo
            // 
            this.Controls.Add(this.LabelInfo);
            this.Controls.Add(this.ProgressBar);
            this.Name = "I_ProgressInfo";
            this.Padding = new Padding(0, 0, 0, 5);
            this.Size = new Size(240, 44);
            this.ResumeLayout(false);
        }
    }
}

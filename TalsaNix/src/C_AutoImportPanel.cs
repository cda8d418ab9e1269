/*
 * Shows one automatic import result as read-only text. A single docked multiline text box fills
 * the control, and assigning the counter object rewrites the box with that object's ToString
 * output.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Shows the counters of one automatic import run (times, sources, records, commands,
    /// subscriptions, errors and the address limit).
    /// </summary>
    public class C_AutoImportPanel : UserControl
    {
        private TextBox textBoxResult;
        private C_AutoReader.C_AutoReaderCounter _autoReaderCounter;

        public C_AutoImportPanel()
        {
            this.textBoxResult = new TextBox();
            // Layout is suspended while the text box is set up and docked, then resumed with one
            // layout pass at the end.
            this.SuspendLayout();
            this.textBoxResult.BackColor = Color.White;
            this.textBoxResult.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxResult.Dock = DockStyle.Fill;
            this.textBoxResult.Multiline = true;
            this.textBoxResult.Name = "textBoxResult";
            this.textBoxResult.ReadOnly = true;
            this.textBoxResult.ScrollBars = ScrollBars.Vertical;
            this.textBoxResult.TabStop = false;
            this.Controls.Add(this.textBoxResult);
            this.Name = "C_AutoImportPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public C_AutoReader.C_AutoReaderCounter AutoReaderCouner
        {
            get { return _autoReaderCounter; }
            set
            {
                _autoReaderCounter = value;
                // Null clears the box. Assigning the same counter object again refreshes the text
                // from its current ToString result.
                textBoxResult.Text = value == null ? "" : value.ToString();
            }
        }
    }
}

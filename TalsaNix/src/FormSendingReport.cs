/*
 * Shows a fixed-size dialog of label pairs, with the description on the left and the value on the
 * right, closed by its single OK button. The value labels and the time rows are public so the
 * caller can set their text and visibility. The counts start at "0"; the time rows start hidden
 * and empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// The report shown when a campaign has been sent: the counts of messages, sent messages and
    /// errors, and after a normal end also the start, end and total time. FormMain fills the
    /// labels; the time labels stay hidden unless it shows them.
    /// </summary>
    public class FormSendingReport : I_Form
    {
        private Label labelCaption;
        private Label labelMessagesDesc;
        public Label labelMessagesCount;
        private Label labelSentDesc;
        public Label labelSentCount;
        private Label labelErrorDesc;
        public Label labelErrorCount;
        public Label labelStartDesc;
        public Label labelTimeStart;
        public Label labelEndDesc;
        public Label labelTimeEnd;
        public Label labelTimeDesc;
        public Label labelTimeTotal;
        private Button buttonOK;

        public FormSendingReport()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// The report is a window of its own, not a screen on the stack of I_FormUtils.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Every label is 20 pixels high; visible defaults to true, so only the time rows pass
        /// false.
        /// </summary>
        private static void SetLabel(Label label, string name, string text, int left, int top, int width, bool visible = true)
        {
            label.Location = new Point(left, top);
            label.Name = name;
            label.Size = new Size(width, 20);
            label.Text = text;
            label.Visible = visible;
        }

        /// <summary>
        /// OK is both AcceptButton and CancelButton, so Enter and Esc close the dialog too.
        /// StartPosition is Manual, so the window opens at whatever Location the caller sets.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelCaption = new Label();
            this.labelMessagesDesc = new Label();
            this.labelMessagesCount = new Label();
            this.labelSentDesc = new Label();
            this.labelSentCount = new Label();
            this.labelErrorDesc = new Label();
            this.labelErrorCount = new Label();
            this.labelStartDesc = new Label();
            this.labelTimeStart = new Label();
            this.labelEndDesc = new Label();
            this.labelTimeEnd = new Label();
            this.labelTimeDesc = new Label();
            this.labelTimeTotal = new Label();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            SetLabel(this.labelCaption, "labelCaption", "Sending finished", 20, 15, 340);
            // 
            // counts and times
            // 
            SetLabel(this.labelMessagesDesc, "labelMessagesDesc", "Messages:", 20, 50, 130);
            SetLabel(this.labelMessagesCount, "labelMessagesCount", "0", 160, 50, 200);
            SetLabel(this.labelSentDesc, "labelSentDesc", "Sent:", 20, 75, 130);
            SetLabel(this.labelSentCount, "labelSentCount", "0", 160, 75, 200);
            SetLabel(this.labelErrorDesc, "labelErrorDesc", "Errors:", 20, 100, 130);
            SetLabel(this.labelErrorCount, "labelErrorCount", "0", 160, 100, 200);
            SetLabel(this.labelStartDesc, "labelStartDesc", "Start:", 20, 135, 130, false);
            SetLabel(this.labelTimeStart, "labelTimeStart", "", 160, 135, 200, false);
            SetLabel(this.labelEndDesc, "labelEndDesc", "End:", 20, 160, 130, false);
            SetLabel(this.labelTimeEnd, "labelTimeEnd", "", 160, 160, 200, false);
            SetLabel(this.labelTimeDesc, "labelTimeDesc", "Total time:", 20, 185, 130, false);
            SetLabel(this.labelTimeTotal, "labelTimeTotal", "", 160, 185, 200, false);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Image = Properties.Resources.OKW20;
            this.buttonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonOK.Location = new Point(260, 222);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // FormSendingReport
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(380, 270);
            this.Controls.AddRange(new Control[] { this.labelCaption, this.labelMessagesDesc, this.labelMessagesCount,
                this.labelSentDesc, this.labelSentCount, this.labelErrorDesc, this.labelErrorCount, this.labelStartDesc,
                this.labelTimeStart, this.labelEndDesc, this.labelTimeEnd, this.labelTimeDesc, this.labelTimeTotal, this.buttonOK });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSendingReport";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Sending report";
            this.ResumeLayout(false);
        }
    }
}

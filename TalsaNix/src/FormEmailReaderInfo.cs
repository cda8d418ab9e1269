/*
 * The caller sets EmailReaderCounter before showing this fixed dialog, and the setter writes the
 * counter's text into a read-only box. The single OK button is both the accept and the cancel
 * button, so Enter and Esc both close it with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Shows the result of one email reading: times and counts of the read, processed and
    /// stored messages, commands, subscriptions, deletions and errors.
    /// </summary>
    public class FormEmailReaderInfo : I_Form
    {
        private Label labelCaption;
        private TextBox textBoxInfo;
        private Button buttonOK;

        private C_EmailReader.C_EmailReaderCounter _emailReaderCounter;

        public FormEmailReaderInfo()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        public C_EmailReader.C_EmailReaderCounter EmailReaderCounter
        {
            get { return _emailReaderCounter; }
            set
            {
                _emailReaderCounter = value;
                // A null counter empties the box; any other counter replaces the shown text with
                // its ToString result.
                textBoxInfo.Text = value == null ? "" : value.ToString();
            }
        }

        private void InitializeComponent()
        {
            this.labelCaption = new Label();
            this.textBoxInfo = new TextBox();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.labelCaption.Location = new Point(20, 15);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new Size(380, 22);
            this.labelCaption.Text = "Email reading finished";
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.BackColor = Color.White;
            this.textBoxInfo.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxInfo.Location = new Point(20, 45);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.ScrollBars = ScrollBars.Vertical;
            this.textBoxInfo.Size = new Size(380, 200);
            this.textBoxInfo.TabStop = false;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Image = Properties.Resources.OKW20;
            this.buttonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonOK.Location = new Point(300, 258);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.Text = "OK";
            // 
            // FormEmailReaderInfo
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(420, 305);
            this.Controls.Add(this.labelCaption);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEmailReaderInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Read email";
            this.ResumeLayout(false);
        }
    }
}

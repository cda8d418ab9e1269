/*
 * Offers three choices about reading email plus an auto-import check box, read by the caller after
 * the dialog closes. The radio buttons decide EmailReaderMode. The date picker is enabled only
 * with the date option. StartDate gives the picked day for that option and the form's creation
 * moment otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Asks before reading email: whether the automatic import runs first and from when the read
    /// messages are processed for commands (only the messages read now, those read since a date,
    /// or no reading at all).
    /// </summary>
    public class FormEmailReader : I_Form
    {
        public enum TEmailReaderMode { ReadEmailsFromNow, ReadEmailsFromDate, DontRead }

        private Label labelCaption;
        private RadioButton radioButtonFromNow;
        private RadioButton radioButtonFromDate;
        private RadioButton radioButtonDontRead;
        private DateTimePicker dateTimePickerStart;
        public CheckBox checkBoxAutoImport;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// The moment the form was made, before anything is read: messages read from now on are
        /// stored with a later read date.
        /// </summary>
        private DateTime _createdTime = DateTime.Now;

        public FormEmailReader()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        public TEmailReaderMode EmailReaderMode
        {
            get
            {
                // DontRead is tested first and FromNow is the fallback; the designer ticks
                // FromNow, so one option is always chosen.
                if (radioButtonDontRead.Checked)
                {
                    return TEmailReaderMode.DontRead;
                }
                if (radioButtonFromDate.Checked)
                {
                    return TEmailReaderMode.ReadEmailsFromDate;
                }
                return TEmailReaderMode.ReadEmailsFromNow;
            }
        }

        /// <summary>
        /// The read date from which stored messages are processed for commands.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                if (EmailReaderMode == TEmailReaderMode.ReadEmailsFromDate)
                {
                    // Date drops the time of day, so picking a day yields its midnight and
                    // messages read at any hour of that day count.
                    return dateTimePickerStart.Value.Date;
                }
                // DontRead also lands here and gets the creation time.
                return _createdTime;
            }
        }

        private void radioButtonFromDate_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both ticking and unticking, so choosing another option
            // disables the picker again.
            dateTimePickerStart.Enabled = radioButtonFromDate.Checked;
        }

        private void InitializeComponent()
        {
            this.labelCaption = new Label();
            this.radioButtonFromNow = new RadioButton();
            this.radioButtonFromDate = new RadioButton();
            this.radioButtonDontRead = new RadioButton();
            this.dateTimePickerStart = new DateTimePicker();
            this.checkBoxAutoImport = new CheckBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.labelCaption.Location = new Point(20, 15);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new Size(380, 22);
            this.labelCaption.Text = "Read email";
            // 
            // checkBoxAutoImport
            // 
            this.checkBoxAutoImport.Checked = true;
            this.checkBoxAutoImport.Location = new Point(24, 45);
            this.checkBoxAutoImport.Name = "checkBoxAutoImport";
            this.checkBoxAutoImport.Size = new Size(370, 22);
            this.checkBoxAutoImport.Text = "Run the automatic import first";
            // 
            // radioButtonFromNow
            // 
            this.radioButtonFromNow.Checked = true;
            this.radioButtonFromNow.Location = new Point(24, 80);
            this.radioButtonFromNow.Name = "radioButtonFromNow";
            this.radioButtonFromNow.Size = new Size(370, 22);
            this.radioButtonFromNow.Text = "Process the messages read now";
            // 
            // radioButtonFromDate
            // 
            this.radioButtonFromDate.Location = new Point(24, 106);
            this.radioButtonFromDate.Name = "radioButtonFromDate";
            this.radioButtonFromDate.Size = new Size(220, 22);
            this.radioButtonFromDate.Text = "Process the messages read since";
            this.radioButtonFromDate.CheckedChanged += new EventHandler(this.radioButtonFromDate_CheckedChanged);
            // 
            // dateTimePickerStart
            // 
            this.dateTimePickerStart.Enabled = false;
            this.dateTimePickerStart.Format = DateTimePickerFormat.Short;
            this.dateTimePickerStart.Location = new Point(250, 106);
            this.dateTimePickerStart.Name = "dateTimePickerStart";
            this.dateTimePickerStart.Size = new Size(144, 22);
            this.dateTimePickerStart.Value = DateTime.Today;
            // 
            // radioButtonDontRead
            // 
            this.radioButtonDontRead.Location = new Point(24, 132);
            this.radioButtonDontRead.Name = "radioButtonDontRead";
            this.radioButtonDontRead.Size = new Size(370, 22);
            this.radioButtonDontRead.Text = "Do not read email";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Image = Properties.Resources.OKW20;
            this.buttonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonOK.Location = new Point(194, 172);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Image = Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new Point(300, 172);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 30);
            this.buttonCancel.Text = "Cancel";
            // 
            // FormEmailReader
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(420, 220);
            this.Controls.Add(this.labelCaption);
            this.Controls.Add(this.checkBoxAutoImport);
            this.Controls.Add(this.radioButtonFromNow);
            this.Controls.Add(this.radioButtonFromDate);
            this.Controls.Add(this.dateTimePickerStart);
            this.Controls.Add(this.radioButtonDontRead);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEmailReader";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Read email";
            this.ResumeLayout(false);
        }
    }
}

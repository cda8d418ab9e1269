/*
 * Loads a chosen .eml file with MimeKit and shows a text report in a read-only monospace box. The
 * report runs the message through C_MailKit_Reader.IsReturnedMessage and
 * C_MailKit_Reader.HeaderToStr. It lists the returned verdict, the returned address and whether
 * the body is needed, then all headers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MimeKit;

namespace TalsaNix
{
    /// <summary>
    /// Analyses one saved message (.eml) the way the email reader does: whether it is a returned
    /// message (bounce), which address came back, and its headers.
    /// </summary>
    public class FormEmailAnalyser : I_Form
    {
        private Label labelFile;
        private TextBox textBoxFile;
        private Button buttonOpen;
        private TextBox textBoxResult;
        private Button buttonClose;
        private OpenFileDialog openFileDialog;

        public FormEmailAnalyser()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The file name is shown before analysis, so if Analyse throws, the new name
                    // sits next to the previous report.
                    textBoxFile.Text = openFileDialog.FileName;
                    textBoxResult.Text = Analyse(openFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // Any load or parse failure goes to C_Exception.ShowException, and the form stays
                // open.
                C_Exception.ShowException(ex, true);
            }
        }

        private static string Analyse(string fileName)
        {
            MimeMessage message = MimeMessage.Load(fileName);
            bool processMessageBody;
            string returnBackEmail;
            bool isReturned = C_MailKit_Reader.IsReturnedMessage(message, out processMessageBody, out returnBackEmail);

            // Lines end with CRLF so the multiline TextBox breaks them; a null returned address
            // prints as nothing after its label.
            return "Returned message: " + (isReturned ? "yes" : "no") + "\r\n"
                + "Returned address: " + returnBackEmail + "\r\n"
                + "Message body needed: " + (processMessageBody ? "yes" : "no") + "\r\n\r\n"
                + C_MailKit_Reader.HeaderToStr(message.Headers);
        }

        private void InitializeComponent()
        {
            this.labelFile = new Label();
            this.textBoxFile = new TextBox();
            this.buttonOpen = new Button();
            this.textBoxResult = new TextBox();
            this.buttonClose = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // labelFile
            // 
            this.labelFile.Location = new Point(20, 18);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new Size(70, 20);
            this.labelFile.Text = "Message:";
            // 
            // textBoxFile
            // 
            this.textBoxFile.Location = new Point(95, 15);
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.ReadOnly = true;
            this.textBoxFile.Size = new Size(400, 22);
            // 
            // buttonOpen
            // 
            this.buttonOpen.FlatStyle = FlatStyle.Flat;
            this.buttonOpen.Location = new Point(505, 11);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new Size(95, 30);
            this.buttonOpen.Text = "Open...";
            this.buttonOpen.Click += new EventHandler(this.buttonOpen_Click);
            // 
            // textBoxResult
            // 
            this.textBoxResult.BackColor = Color.White;
            this.textBoxResult.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.textBoxResult.Location = new Point(20, 50);
            this.textBoxResult.Multiline = true;
            this.textBoxResult.Name = "textBoxResult";
            this.textBoxResult.ReadOnly = true;
            this.textBoxResult.ScrollBars = ScrollBars.Both;
            this.textBoxResult.Size = new Size(580, 330);
            this.textBoxResult.WordWrap = false;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.FlatStyle = FlatStyle.Flat;
            this.buttonClose.Image = Properties.Resources.CancelW20;
            this.buttonClose.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonClose.Location = new Point(500, 392);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(100, 30);
            this.buttonClose.Text = "Close";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Email (*.eml)|*.eml|All files (*.*)|*.*";
            // 
            // FormEmailAnalyser
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(620, 440);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.textBoxFile);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.textBoxResult);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEmailAnalyser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Email analyser";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Displays a fixed-size dialog around a public C_AutoImportPanel that the caller fills; OK and
 * Escape both close it with DialogResult OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Shows the result of an automatic import run in its panel.
    /// </summary>
    public class FormAutoImportResult : I_Form
    {
        private Label labelCaption;
        public C_AutoImportPanel c_AutoImportPanel;
        private Button buttonOK;

        public FormAutoImportResult()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        private void InitializeComponent()
        {
            this.labelCaption = new Label();
            this.c_AutoImportPanel = new C_AutoImportPanel();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.labelCaption.Location = new Point(20, 15);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new Size(380, 22);
            this.labelCaption.Text = "Automatic import finished";
            // 
            // c_AutoImportPanel
            // 
            this.c_AutoImportPanel.Location = new Point(20, 45);
            this.c_AutoImportPanel.Name = "c_AutoImportPanel";
            this.c_AutoImportPanel.Size = new Size(380, 250);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Image = Properties.Resources.OKW20;
            this.buttonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonOK.Location = new Point(300, 308);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.Text = "OK";
            // 
            // FormAutoImportResult
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(420, 355);
            this.Controls.Add(this.labelCaption);
            this.Controls.Add(this.c_AutoImportPanel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoImportResult";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Automatic import";
            this.ResumeLayout(false);
        }
    }
}

/*
 * Derives from Form rather than I_Form. ShowFormDialog builds a fresh modal instance for each call
 * and disposes it after closing. The message defaults to the higher-edition text set in
 * InitializeComponent, and a message passed by the caller replaces it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Tells that the running edition does not allow what was asked (a function of a higher
    /// edition, or the free edition's daily limit), with a link to buy the full edition.
    /// </summary>
    public class FormLimitations : Form
    {
        private Label labelMessage;
        private LinkLabel linkLabelPurchase;
        private Button buttonOK;

        public FormLimitations()
        {
            InitializeComponent();
        }

        /// <summary>A null message shows that the function needs a higher edition.</summary>
        public static void ShowFormDialog(IWin32Window owner, string message)
        {
            // The using block disposes the form as soon as ShowDialog returns.
            using (FormLimitations form = new FormLimitations())
            {
                if (message != null)
                {
                    form.labelMessage.Text = message;
                }
                form.ShowDialog(owner);
            }
        }

        private void linkLabelPurchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the purchase address with the system's default handler. Any failure to
                // start it is swallowed, so the dialog simply stays open.
                Process.Start(Properties.Resources.UrlPurchase);
            }
            catch
            {
            }
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.linkLabelPurchase = new LinkLabel();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Font = new Font("Microsoft Sans Serif", 10F);
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(380, 80);
            this.labelMessage.Text = Properties.Resources.FunctionalityIsEnabledInProEd;
            // 
            // linkLabelPurchase
            // 
            this.linkLabelPurchase.AutoSize = true;
            this.linkLabelPurchase.Location = new Point(20, 116);
            this.linkLabelPurchase.Name = "linkLabelPurchase";
            this.linkLabelPurchase.Text = "Purchase the full edition";
            this.linkLabelPurchase.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelPurchase_LinkClicked);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(315, 110);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(85, 26);
            this.buttonOK.Text = "OK";
            // 
            // FormLimitations
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(420, 150);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.linkLabelPurchase);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLimitations";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Application.ProductName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * A modal dialog that passes a licence number to the stat value's client for activation. The typed
 * number, trimmed, is handed to UsClientPublic.Activate together with the stat value. An
 * activation refusal is shown as a warning and the dialog stays open for another try. The optional
 * link opens PurchaseUrl.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using C_UsLib;

namespace C_UsLibPublic
{
    /// <summary>
    /// Sends a licence number to the maker's licence server for activation and shows its answer.
    /// </summary>
    public class FormActivation : Form
    {
        private C_AppInfo.TStatValue _statValue;
        private Label labelLicenseNumber;
        private TextBox textBoxLicenseNumber;
        private LinkLabel linkLabelPurchase;
        private Button buttonActivate;
        private Button buttonClose;

        /// <summary>
        /// showPurchase only hides or shows the purchase link; the rest of the form is the same.
        /// </summary>
        public FormActivation(C_AppInfo.TStatValue statValue, bool showPurchase)
        {
            _statValue = statValue;
            InitializeComponent();
            linkLabelPurchase.Visible = showPurchase;
        }

        private void InitializeComponent()
        {
            this.labelLicenseNumber = new Label();
            this.textBoxLicenseNumber = new TextBox();
            this.linkLabelPurchase = new LinkLabel();
            this.buttonActivate = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            this.labelLicenseNumber.Location = new Point(12, 15);
            this.labelLicenseNumber.Size = new Size(100, 20);
            this.labelLicenseNumber.Text = "Licence number:";
            this.textBoxLicenseNumber.Location = new Point(118, 12);
            this.textBoxLicenseNumber.Size = new Size(254, 20);
            this.linkLabelPurchase.Location = new Point(12, 48);
            this.linkLabelPurchase.Size = new Size(130, 20);
            this.linkLabelPurchase.Text = "Purchase a licence";
            this.linkLabelPurchase.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelPurchase_LinkClicked);
            this.buttonActivate.Location = new Point(156, 44);
            this.buttonActivate.Size = new Size(105, 26);
            this.buttonActivate.Text = "Activate";
            this.buttonActivate.Click += new EventHandler(this.buttonActivate_Click);
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(267, 44);
            this.buttonClose.Size = new Size(105, 26);
            this.buttonClose.Text = "Close";
            this.AcceptButton = this.buttonActivate;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(384, 82);
            this.Controls.Add(this.labelLicenseNumber);
            this.Controls.Add(this.textBoxLicenseNumber);
            this.Controls.Add(this.linkLabelPurchase);
            this.Controls.Add(this.buttonActivate);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Licence activation";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the form on return. Only Close or Escape gives a result (Cancel), because
        /// Activate has no DialogResult.
        /// </summary>
        public static DialogResult ShowDialog(C_AppInfo.TStatValue statValue, bool showPurchase)
        {
            using (FormActivation form = new FormActivation(statValue, showPurchase))
            {
                return form.ShowDialog();
            }
        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            try
            {
                // Only C_ActivationException is caught here; any other exception from Activate
                // reaches the caller.
                _statValue.UsClientPublic.Activate(_statValue, textBoxLicenseNumber.Text.Trim());
            }
            catch (C_ActivationException ex)
            {
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void linkLabelPurchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start hands the address to the shell; a failure is shown in a message
                // box instead of being thrown.
                Process.Start(_statValue.PurchaseUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
        }
    }
}

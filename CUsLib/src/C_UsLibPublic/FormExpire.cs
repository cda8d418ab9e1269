/*
 * A licence-ending warning dialog, shown by ShowModal only when the licence is near its end or
 * already over. The text is chosen from the sign of ValidDays. Purchase opens PurchaseUrl,
 * Activate opens FormActivation without a purchase link, and Continue closes with OK.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using C_UsLib;

namespace C_UsLibPublic
{
    /// <summary>
    /// Tells the user that the licence ends within some days or has ended, with the way to purchase
    /// and to activate a licence.
    /// </summary>
    public class FormExpire : Form
    {
        private C_AppInfo.TStatValue _statValue;
        private Label labelText;
        private Button buttonPurchase;
        private Button buttonActivate;
        private Button buttonOk;

        public FormExpire(C_AppInfo.TStatValue statValue)
        {
            _statValue = statValue;
            InitializeComponent();
            // Positive means days still left. Zero or negative means the licence is over, e.g. -3
            // reads "3 day(s) ago" and 0 reads "0 day(s) ago".
            long validDays = statValue.ValidDays;
            if (validDays > 0)
            {
                labelText.Text = string.Format("{0}: the licence ends in {1} day(s), on {2:d}.", statValue.ApplicationName, validDays, statValue.ValidTo);
            }
            else
            {
                labelText.Text = string.Format("{0}: the licence has ended ({1} day(s) ago).", statValue.ApplicationName, -validDays);
            }
        }

        private void InitializeComponent()
        {
            this.labelText = new Label();
            this.buttonPurchase = new Button();
            this.buttonActivate = new Button();
            this.buttonOk = new Button();
            this.SuspendLayout();
            this.labelText.Location = new Point(12, 12);
            this.labelText.Size = new Size(360, 60);
            this.buttonPurchase.Location = new Point(12, 84);
            this.buttonPurchase.Size = new Size(110, 26);
            this.buttonPurchase.Text = "Purchase";
            this.buttonPurchase.Click += new EventHandler(this.buttonPurchase_Click);
            this.buttonActivate.Location = new Point(137, 84);
            this.buttonActivate.Size = new Size(110, 26);
            this.buttonActivate.Text = "Activate";
            this.buttonActivate.Click += new EventHandler(this.buttonActivate_Click);
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(262, 84);
            this.buttonOk.Size = new Size(110, 26);
            this.buttonOk.Text = "Continue";
            this.AcceptButton = this.buttonOk;
            this.ClientSize = new Size(384, 122);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonPurchase);
            this.Controls.Add(this.buttonActivate);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Licence";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shown only when the licence ends within the days given or has ended; otherwise nothing is
        /// shown and the result is None.
        /// </summary>
        public static DialogResult ShowModal(C_AppInfo.TStatValue statValue, int days)
        {
            // Skipped for a null stat value, or for a valid licence with no end date (MinValue) or
            // more days left than the threshold. E.g. with days 14, ValidDays 20 returns None and
            // ValidDays 10 shows the form; an invalid licence is always shown.
            if (statValue == null || (statValue.Valid && (statValue.ValidTo == DateTime.MinValue || statValue.ValidDays > days)))
            {
                return DialogResult.None;
            }
            using (FormExpire form = new FormExpire(statValue))
            {
                return form.ShowDialog();
            }
        }

        private void buttonPurchase_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(_statValue.PurchaseUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            // The activation result is ignored, and this form's text is not refreshed afterwards.
            FormActivation.ShowDialog(_statValue, false);
        }
    }
}

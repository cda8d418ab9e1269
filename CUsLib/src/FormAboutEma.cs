/*
 * An About dialog that shows the program name, version and licence state. The licence line comes
 * either from the stat value's short info string or from a trial or unlicensed text. An optional
 * timer closes the dialog by itself, and the optional link opens PurchaseUrl.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using C_UsLib;

/// <summary>
/// The program's About window: name, version and licence; it closes itself after the given
/// milliseconds when they are more than 0.
/// </summary>
public class FormAboutEma : Form
{
    private C_AppInfo.TStatValue _statValue;
    private Label labelApplication;
    private Label labelLicense;
    private LinkLabel linkLabelPurchase;
    private Button buttonOk;
    private Timer timerClose;

    public FormAboutEma(C_AppInfo.TStatValue statValue, bool showPurchase, int closeAfter, string caption)
    {
        _statValue = statValue;
        InitializeComponent();
        this.Text = caption;
        // The "\r\n" puts the version on a second line under the caption.
        labelApplication.Text = caption + "\r\n" + "Version " + statValue.ApplicationVersion;
        // Without a licence string, a valid state is shown as a trial with its remaining days, and
        // an invalid one as not licensed.
        if (string.IsNullOrEmpty(statValue.Lic))
        {
            labelLicense.Text = statValue.Valid ? string.Format("Trial: {0} day(s) left", statValue.ValidDays) : "Not licensed";
        }
        else
        {
            labelLicense.Text = statValue.ToInfoStringShort();
        }
        linkLabelPurchase.Visible = showPurchase;
        // closeAfter is in milliseconds; 0 or less leaves the dialog open until OK.
        if (closeAfter > 0)
        {
            timerClose.Interval = closeAfter;
            timerClose.Enabled = true;
        }
    }

    private void InitializeComponent()
    {
        this.labelApplication = new Label();
        this.labelLicense = new Label();
        this.linkLabelPurchase = new LinkLabel();
        this.buttonOk = new Button();
        this.timerClose = new Timer();
        this.SuspendLayout();
        this.labelApplication.Font = new Font(this.Font, FontStyle.Bold);
        this.labelApplication.Location = new Point(12, 12);
        this.labelApplication.Size = new Size(360, 40);
        this.labelLicense.Location = new Point(12, 58);
        this.labelLicense.Size = new Size(360, 40);
        this.linkLabelPurchase.Location = new Point(12, 110);
        this.linkLabelPurchase.Size = new Size(150, 20);
        this.linkLabelPurchase.Text = "Purchase a licence";
        this.linkLabelPurchase.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelPurchase_LinkClicked);
        this.buttonOk.DialogResult = DialogResult.OK;
        this.buttonOk.Location = new Point(287, 106);
        this.buttonOk.Size = new Size(85, 26);
        this.buttonOk.Text = "OK";
        this.timerClose.Tick += new EventHandler(this.timerClose_Tick);
        this.AcceptButton = this.buttonOk;
        this.ClientSize = new Size(384, 144);
        this.Controls.Add(this.labelApplication);
        this.Controls.Add(this.labelLicense);
        this.Controls.Add(this.linkLabelPurchase);
        this.Controls.Add(this.buttonOk);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Shown modal to owner, and disposed as soon as it closes.
    /// </summary>
    public static DialogResult ShowDialog(IWin32Window owner, C_AppInfo.TStatValue statValue, bool showPurchase, int closeAfter, string caption)
    {
        using (FormAboutEma form = new FormAboutEma(statValue, showPurchase, closeAfter, caption))
        {
            return form.ShowDialog(owner);
        }
    }

    /// <summary>
    /// Stopped before Close so that the tick cannot fire a second time. Closing this way returns
    /// Cancel, not OK.
    /// </summary>
    private void timerClose_Tick(object sender, EventArgs e)
    {
        timerClose.Enabled = false;
        this.Close();
    }

    /// <summary>
    /// Same handling as the other forms: a failed start is shown in a message box, not thrown.
    /// </summary>
    private void linkLabelPurchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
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
}

/*
 * Hosts a C_WebBrowser under a toolbar that drives it, and feeds the browser's events back into
 * that toolbar. When the form is first shown it loads the resource address. Each navigation then
 * goes through Navigating, which swaps Refresh for Stop and shows the target in the status label,
 * and Navigated, which copies the document address into the address box. DocumentCompleted, once
 * the browser is idle, writes the final address and swaps Stop back for Refresh. Failures in these
 * handlers go to C_Exception.ShowException, except in the status-text handler, which drops them.
 */
using C_UsLibPublic;
using TalsaNix.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Small browser window for the statistics site, with back, forward, refresh or stop, home and
    /// bookmark buttons and an editable address box.
    /// </summary>
    public class FormStatistics : I_Form
    {
        /// <summary>
        /// Holds the tooltip component created in InitializeComponent, and Dispose releases it.
        /// </summary>
        private IContainer components = null;

        private Button buttonStop;

        private Button buttonRefresh;

        private Button buttonBookmark;

        private Button buttonForward;

        private Button buttonBack;

        private ToolTip toolTip;

        private Button buttonGoHome;

        private TextBox textBoxURL;

        private Label labelBrowserState;

        /// <summary>
        /// Public, so code outside the form can reach the browser control directly.
        /// </summary>
        public C_WebBrowser webBrowser;

        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// Starts false, so the getter reports Refresh mode until the first Navigating sets it to
        /// true.
        /// </summary>
        private bool _StopButtonView = false;

        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelBrowser;

        /// <summary>
        /// Stop and Refresh share one slot, and exactly one of them is visible: Stop while a page
        /// loads, Refresh otherwise.
        /// </summary>
        public bool StopButtonView
        {
            get
            {
                return _StopButtonView;
            }
            set
            {
                _StopButtonView = value;
                // Visible is only assigned when it differs. For example, setting true while Stop
                // is hidden and Refresh is shown makes Stop visible and hides Refresh. Setting the
                // same value again changes neither control.
                if (value != buttonStop.Visible)
                {
                    buttonStop.Visible = value;
                }
                if (!value != buttonRefresh.Visible)
                {
                    buttonRefresh.Visible = !value;
                }
                // Repaints both buttons at once so the swap shows even while the UI thread is busy
                // with navigation.
                buttonStop.Update();
                buttonRefresh.Update();
            }
        }

        /// <summary>
        /// InitializeComponent must run before the StatusTextChanged subscription, because
        /// webBrowser is null until it has been created there.
        /// </summary>
        public FormStatistics()
        {
            try
            {
                InitializeComponent();
                I_FormUtils.SetColorLineOnControl(this, null);
                webBrowser.StatusTextChanged += webBrowser_StatusTextChanged;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void webBrowser_StatusTextChanged(object sender, EventArgs e)
        {
            try
            {
                // Errors are ignored rather than shown because this event fires repeatedly during
                // a load. Otherwise each status change could raise its own error dialog.
                labelBrowserState.Text = webBrowser.StatusText;
                labelBrowserState.Update();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Going back raises the same Navigating, Navigated and DocumentCompleted sequence as any
        /// other load, so the buttons and the address box update through those handlers.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            try
            {
                webBrowser.GoBack();
                BrowserFocus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Gives keyboard focus back to the page after a toolbar action. The toolbar buttons have
        /// TabStop turned off, so they don't keep focus in the tab order.
        /// </summary>
        private void BrowserFocus()
        {
            try
            {
                webBrowser.Focus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonForward_Click(object sender, EventArgs e)
        {
            try
            {
                webBrowser.GoForward();
                BrowserFocus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Refresh loads whatever is in the address box. An address that was typed but not
                // submitted is loaded in place of the current page.
                webBrowser.Navigate(textBoxURL.Text);
                BrowserFocus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            try
            {
                webBrowser.Stop();
                // The button pair is reset here instead of waiting for DocumentCompleted to do it.
                StopButtonView = false;
                BrowserFocus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Loads the same resource address that the first show uses. Unlike Back, Forward and Home,
        /// it leaves focus where it is.
        /// </summary>
        private void buttonBookmark_Click(object sender, EventArgs e)
        {
            try
            {
                webBrowser.Navigate(Resources.URL_GoogleAnalytics);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Runs when the form is first shown. The constructor itself never navigates, so this is
        /// where the first page is loaded.
        /// </summary>
        private void FormStatistics_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                webBrowser.Url = new Uri(Resources.URL_GoogleAnalytics);
                BrowserFocus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Uses an address written in the code rather than the resource used by Bookmark and the
        /// first show.
        /// </summary>
        private void buttonGoHome_Click(object sender, EventArgs e)
        {
            try
            {
                webBrowser.Navigate("https://www.google.com/analytics/");
                BrowserFocus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Navigates to the typed text on Return, and both suppress flags stop the text box from
        /// processing the key any further.
        /// </summary>
        private void textBoxURL_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Pressing Enter in an empty box is ignored and the key is processed normally.
                if (e.KeyCode == Keys.Return && !string.IsNullOrEmpty(textBoxURL.Text))
                {
                    // Stops the text box from handling the Return key itself once it has been used
                    // to navigate.
                    e.SuppressKeyPress = true;
                    webBrowser.Navigate(textBoxURL.Text);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                // Navigating fires before the request is sent, so Stop becomes visible as soon as
                // a load begins.
                StopButtonView = true;
                // Shows the target address while loading until StatusTextChanged replaces it.
                labelBrowserState.Text = e.Url.ToString();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // DocumentCompleted fires once per frame. Only when the browser is no longer busy
                // is the whole page done, so the address and the Refresh button update once per
                // load.
                if (!webBrowser.IsBusy)
                {
                    // AbsoluteUri gives the normalized form of the address, which may differ from
                    // what the user typed.
                    textBoxURL.Text = webBrowser.Url.AbsoluteUri;
                    StopButtonView = false;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void webBrowser_LocationChanged(object sender, EventArgs e)
        {
        }

        private void FormStatistics_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// buttonCancel is also the form's CancelButton, so pressing Escape reaches this handler as
        /// well and closes the form through I_FormUtils.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                // Keeps the address box in step with redirects and followed links.
                // DocumentCompleted sets it again from Url.AbsoluteUri when loading ends.
                textBoxURL.Text = webBrowser.Document.Url.ToString();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// components holds only the tooltip. The buttons, panels and browser are children in
        /// Controls and are disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control and applies its size, position and text from the form's resource
        /// file through ApplyResources. Layout is suspended while this happens and resumed at the
        /// end. It wires the toolbar Click handlers and the browser's navigation events. It turns
        /// ScriptErrorsSuppressed on so page script errors raise no dialogs. It hooks
        /// ShowFormFirst_IForm, which performs the first navigation. StatusTextChanged is not wired
        /// here; the constructor subscribes it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TalsaNix.FormStatistics));
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonBookmark = new System.Windows.Forms.Button();
            this.buttonForward = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.webBrowser = new C_WebBrowser();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonGoHome = new System.Windows.Forms.Button();
            this.textBoxURL = new System.Windows.Forms.TextBox();
            this.labelBrowserState = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelBrowser = new System.Windows.Forms.Panel();
            this.panelTop.SuspendLayout();
            this.panelBrowser.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonStop
            // 
            this.buttonStop.BackColor = System.Drawing.Color.DarkGray;
            this.buttonStop.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonStop, "buttonStop");
            this.buttonStop.ForeColor = System.Drawing.Color.White;
            this.buttonStop.Image = global::TalsaNix.Properties.Resources.WB_StopW26;
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.TabStop = false;
            this.toolTip.SetToolTip(this.buttonStop, resources.GetString("buttonStop.ToolTip"));
            this.buttonStop.UseVisualStyleBackColor = false;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.BackColor = System.Drawing.Color.DarkGray;
            resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
            this.buttonRefresh.ForeColor = System.Drawing.Color.White;
            this.buttonRefresh.Image = global::TalsaNix.Properties.Resources.WB_RefreshW26;
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.TabStop = false;
            this.toolTip.SetToolTip(this.buttonRefresh, resources.GetString("buttonRefresh.ToolTip"));
            this.buttonRefresh.UseVisualStyleBackColor = false;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonBookmark
            // 
            resources.ApplyResources(this.buttonBookmark, "buttonBookmark");
            this.buttonBookmark.BackColor = System.Drawing.Color.DarkGray;
            this.buttonBookmark.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonBookmark.ForeColor = System.Drawing.Color.White;
            this.buttonBookmark.Image = global::TalsaNix.Properties.Resources.WB_BookmarkW26;
            this.buttonBookmark.Name = "buttonBookmark";
            this.buttonBookmark.TabStop = false;
            this.buttonBookmark.UseVisualStyleBackColor = false;
            this.buttonBookmark.Click += new System.EventHandler(this.buttonBookmark_Click);
            // 
            // buttonForward
            // 
            this.buttonForward.BackColor = System.Drawing.Color.DarkGray;
            this.buttonForward.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonForward, "buttonForward");
            this.buttonForward.ForeColor = System.Drawing.Color.White;
            this.buttonForward.Image = global::TalsaNix.Properties.Resources.WB_ForwardW26;
            this.buttonForward.Name = "buttonForward";
            this.buttonForward.TabStop = false;
            this.toolTip.SetToolTip(this.buttonForward, resources.GetString("buttonForward.ToolTip"));
            this.buttonForward.UseVisualStyleBackColor = false;
            this.buttonForward.Click += new System.EventHandler(this.buttonForward_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.BackColor = System.Drawing.Color.DarkGray;
            this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.ForeColor = System.Drawing.Color.White;
            this.buttonBack.Image = global::TalsaNix.Properties.Resources.WB_BackW26;
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.TabStop = false;
            this.toolTip.SetToolTip(this.buttonBack, resources.GetString("buttonBack.ToolTip"));
            this.buttonBack.UseVisualStyleBackColor = false;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // webBrowser
            // 
            this.webBrowser.CausesValidation = false;
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            this.webBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.webBrowser_Navigated);
            this.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser_Navigating);
            this.webBrowser.LocationChanged += new System.EventHandler(this.webBrowser_LocationChanged);
            // 
            // buttonGoHome
            // 
            this.buttonGoHome.BackColor = System.Drawing.Color.DarkGray;
            this.buttonGoHome.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonGoHome, "buttonGoHome");
            this.buttonGoHome.ForeColor = System.Drawing.Color.White;
            this.buttonGoHome.Image = global::TalsaNix.Properties.Resources.WB_HomeW26;
            this.buttonGoHome.Name = "buttonGoHome";
            this.buttonGoHome.TabStop = false;
            this.buttonGoHome.UseVisualStyleBackColor = false;
            this.buttonGoHome.Click += new System.EventHandler(this.buttonGoHome_Click);
            // 
            // textBoxURL
            // 
            resources.ApplyResources(this.textBoxURL, "textBoxURL");
            this.textBoxURL.Name = "textBoxURL";
            this.textBoxURL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxURL_KeyDown);
            // 
            // labelBrowserState
            // 
            resources.ApplyResources(this.labelBrowserState, "labelBrowserState");
            this.labelBrowserState.ForeColor = System.Drawing.Color.DimGray;
            this.labelBrowserState.Name = "labelBrowserState";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabStop = false;
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.buttonBack);
            this.panelTop.Controls.Add(this.buttonGoHome);
            this.panelTop.Controls.Add(this.textBoxURL);
            this.panelTop.Controls.Add(this.buttonBookmark);
            this.panelTop.Controls.Add(this.buttonForward);
            this.panelTop.Controls.Add(this.buttonRefresh);
            this.panelTop.Controls.Add(this.buttonStop);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // panelBrowser
            // 
            this.panelBrowser.Controls.Add(this.webBrowser);
            resources.ApplyResources(this.panelBrowser, "panelBrowser");
            this.panelBrowser.Name = "panelBrowser";
            // 
            // FormStatistics
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelBrowser);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.labelBrowserState);
            this.Controls.Add(this.buttonCancel);
            this.Name = "FormStatistics";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormStatistics_ShowFormFirst_IForm);
            this.Load += new System.EventHandler(this.FormStatistics_Load);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelBrowser.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

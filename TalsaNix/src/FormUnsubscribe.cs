/*
 * Builds an HTML unsubscribe anchor from several inputs: a way (the user's own URL or a fixed
 * hosted page), a keyword row from the word table, the link text and, for the hosted way, a
 * mailbox address. Each input control's change event calls BuildUnsubscribeLink, which rewrites
 * the preview box and the shared _unsubscribeUrl field together. The constructor restores saved
 * user values and binds the account and word tables to two combos. Insert persists the choices
 * only when a keyword is selected. The caller reads UnsubscribeUrl after the dialog closes, and
 * some links open other forms or pages, closing this one first.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Two-page wizard: page 0 picks the unsubscribe way and its target, page 1 picks the keyword
    /// and link text and shows the preview. UnsubscribeUrl holds the last URL built, for the caller
    /// to read once the dialog closes.
    /// </summary>
    public class FormUnsubscribe : I_Form
    {
        /// <summary>
        /// Holds the href, query string included, of the most recent preview. BuildUnsubscribeLink
        /// is its only writer and the UnsubscribeUrl property its only reader.
        /// </summary>
        private string _unsubscribeUrl;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Button buttonInsert;
        private Button buttonCancel;
        private Label labelUnsubscribeUrl;
        private Label label3;
        private Label labelUnsubscribeWay;
        private Label label6;
        public TextBox textBoxPreview;
        public TextBox textBoxUnsubscribeText;
        public TextBox textBoxUnsubscribeUrl;
        public ComboBox comboBoxUnsubscribeWay;
        public ComboBox comboBoxUnsubscribeWord;
        private Label labelEmailSentTo;
        public ComboBox comboBoxEmailSendTo;
        private LinkLabel linkLabelWord;
        /// <summary>
        /// Page 0 holds the way, URL and mailbox controls, and page 1 holds the keyword, link text
        /// and preview; the wizard buttons follow its SelectedIndex.
        /// </summary>
        private EasyEmailClient.C_TabControl c_TabControlUnsubscribe;
        private TabPage tabPageUnsubscribeParameters;
        private TabPage tabPageUnsubscribeType;
        private Button buttonPrev;
        private Button buttonNext;
        private LinkLabel labelUnsubscribeEmailDescription;
        private LinkLabel linkLabel1;
        private Label labelUnsubscribeModeTitle;
        private Label label2;
        private Label label4;
        private LinkLabel linkLabelDescriptionOwn;
        private LinkLabel linkLabelDescriprionEvraLia;
        private LinkLabel linkLabelExamples;

        /// <summary>
        /// The order matters because each value set below raises a change event that rebuilds the
        /// preview. The early builds therefore run before the word combo is bound and produce a
        /// link without UnsubscribeWord; the last assignments bring the preview up to date.
        /// </summary>
        public FormUnsubscribe()
        {
            try
            {
                InitializeComponent();

                I_FormUtils.SetColorLineOnControl(this, null);

                // Setting SelectedIndex on an empty list would throw, so the count check keeps the
                // constructor going when the resource items are missing.
                if (comboBoxUnsubscribeWay.Items.Count > 0) comboBoxUnsubscribeWay.SelectedIndex = 0;

                // The URL box's TextChanged is wired to the link-text handler, so this assignment
                // also rebuilds the preview.
                textBoxUnsubscribeUrl.Text = C_Functions.GetUserValueString("UnsubscribeUrl",
                    Properties.Resources.URL_UnsubscribeExample);

                try
                {
                    // Restores the saved way; the empty catch leaves index 0 in place when the
                    // stored value is outside the list. Setting the index raises the way handler,
                    // which resets the URL box and rebuilds the preview.
                    comboBoxUnsubscribeWay.SelectedIndex = C_Functions.GetUserValueInteger("UnsubscribeType", 0);
                }
                catch
                {
                }
                // Called directly so the Prev/Next/Insert buttons match the first page before any
                // tab change happens.
                c_TabControlUnsubscribe_SelectedIndexChanged(this, new EventArgs());
                // Only used inside the try below; if the account table cannot be read, the combo
                // stays unbound and still accepts typed text.
                DataTable dataTablePop;

                try
                {
                    // A copy is bound, so editing the combo can never change the account table
                    // itself.
                    dataTablePop =
                        Program.FormMain.c_DataSetAccount.Tables["table_Pop"].Copy();

                    // Connexion du datasource
                    comboBoxEmailSendTo.DisplayMember = "Pop_LoginName";
                    comboBoxEmailSendTo.ValueMember = "Pop_LoginName";
                    // Display and value members are both the login name, so the combo's Text is a
                    // login after a pick. Because its style is not DropDownList, any typed address
                    // is also kept as Text.
                    comboBoxEmailSendTo.DataSource = new BindingSource(dataTablePop, null);
                    // Clears the automatic first-row selection so the saved address set next is
                    // shown instead.
                    comboBoxEmailSendTo.SelectedIndex = -1;
                }
                catch
                {
                }

                // Set after binding so that a saved address that is not an account login still
                // appears; TextChanged then rebuilds the preview with this mailbox.
                comboBoxEmailSendTo.Text = C_Functions.GetUserValueString("UnsubscribeEmailTo",
                    Properties.Resources.UnsubscribeEmailToExample);

                DataTable dataTableWord;

                try
                {
                    // This table is bound as returned, with no Copy call here, unlike the account
                    // table above.
                    dataTableWord = Program.FormMain.GetTableWord();

                    // Connexion du datasource
                    comboBoxUnsubscribeWord.DisplayMember = "Word_SubjectFormat";
                    comboBoxUnsubscribeWord.ValueMember = "Word_SubjectFormat";
                    comboBoxUnsubscribeWord.DataSource = new BindingSource(dataTableWord, null);
                    // Clears the automatic first-row pick so that only the saved word, set below,
                    // can select a row.
                    comboBoxUnsubscribeWord.SelectedIndex = -1;
                }
                catch
                {
                }

                // Selecting by value only works if the saved word is in the word table; if it is
                // not, the selection stays empty and Insert refuses to close.
                comboBoxUnsubscribeWord.SelectedValue = C_Functions.GetUserValueString("UnsubscribeWord", Properties.Resources.WordDefaultUnsubscribe);

                // Link text starts as the default word on every open; the TextChanged handler
                // rebuilds the preview with it.
                textBoxUnsubscribeText.Text = Properties.Resources.WordDefaultUnsubscribe;
            }
            catch (Exception exception)
            {
                // Reports the error and lets the form open with whatever was initialised before
                // the throw.
                C_Exception.ShowException(exception, true);
            }
        }

        /// <summary>
        /// Not recomputed on read: it returns what the last BuildUnsubscribeLink call stored, so it
        /// still holds a value after Cancel.
        /// </summary>
        public string UnsubscribeUrl
        {
            get
            {
                return _unsubscribeUrl;
            }
        }

        /// <summary>
        /// Wired to the way combo's SelectedIndexChanged. It first restores the index-0 layout:
        /// mailbox controls hidden and URL box editable.
        /// </summary>
        private void comboBoxUnsubscribeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelEmailSentTo.Visible = false;
            comboBoxEmailSendTo.Visible = false;
            textBoxUnsubscribeUrl.ReadOnly = false;
            labelUnsubscribeEmailDescription.Visible = false;

            textBoxUnsubscribeUrl.Text = C_Functions.GetUserValueString("UnsubscribeUrl",
                Properties.Resources.URL_UnsubscribeExample);

            // Index 1 locks the URL box to the fixed page and shows the mailbox picker; for every
            // other index the saved own URL is reloaded first, so switching back discards the
            // fixed URL.
            if (comboBoxUnsubscribeWay.SelectedIndex == 1)
            {
                textBoxUnsubscribeUrl.ReadOnly = true;
                textBoxUnsubscribeUrl.Text = Properties.Resources.URL_EvraLiaUnsubscribe;
                labelEmailSentTo.Visible = true;
                comboBoxEmailSendTo.Visible = true;
                labelUnsubscribeEmailDescription.Visible = true;
            }

            // Rebuilt after the URL text is final, so the query is appended to the right base URL.
            textBoxPreview.Text = BuildUnsubscribeLink();
        }

        private void textBoxUnsubscribeText_TextChanged(object sender, EventArgs e)
        {
            textBoxPreview.Text = BuildUnsubscribeLink();
        }

        /// <summary>
        /// Public and side-effecting: it returns the anchor string and also replaces
        /// _unsubscribeUrl, so every handler that calls it keeps the preview and the property in
        /// step.
        /// </summary>
        public string BuildUnsubscribeLink()
        {
            // An empty link text is replaced with the default word before building. Writing to the
            // text box raises TextChanged, which calls this method again; the second call sees
            // non-empty text and does not loop further.
            if (string.IsNullOrEmpty(textBoxUnsubscribeText.Text)) textBoxUnsubscribeText.Text = Properties.Resources.WordDefaultUnsubscribe;

            // Placeholder {0} is the visible link text, {1} the href; the argument order in the
            // Format call below must match this, since swapping it would show the URL as text.
            string strPattern = "<a href=\"{1}\">{0}</a>";

            // Rebuilt from the text box on every call, so UnsubscribeUrl always reflects the last
            // preview, including its query string.
            _unsubscribeUrl = textBoxUnsubscribeUrl.Text;

            // Stays null when no row is selected; GetUnsubscribeWord may return an empty string,
            // and both cases take the no-keyword branch below.
            string unsubscribeWord = null;

            // The keyword is only read when a row is selected; with no selection the link has no
            // UnsubscribeWord parameter.
            if (comboBoxUnsubscribeWord.SelectedValue != null)
            {
                unsubscribeWord = GetUnsubscribeWord();
            }

            // Way index 1 points to the fixed hosted page and identifies the recipient by
            // [[Address_Guid]]; any other index uses the user's own URL with [[Address_Email]].
            // Both tokens are left as written here and are expected to be replaced per recipient
            // at send time.
            if (comboBoxUnsubscribeWay.SelectedIndex == 1)
            {
                // Example for this branch: with no keyword, the fixed URL F becomes
                // F?UnsubscribeEmail=[[Address_Guid]].
                if (string.IsNullOrEmpty(unsubscribeWord))
                {
                    _unsubscribeUrl = _unsubscribeUrl
                                      + "?UnsubscribeEmail=[[Address_Guid]]";
                }
                else
                {
                    _unsubscribeUrl = _unsubscribeUrl
                                      + string.Format("?UnsubscribeEmail=[[Address_Guid]]&UnsubscribeWord={0}",
                                          unsubscribeWord);
                }
            }
            else
            {
                // Example: with URL box U and keyword STOP, the else branch gives
                // U?UnsubscribeEmail=[[Address_Email]]&UnsubscribeWord=STOP.
                if (string.IsNullOrEmpty(unsubscribeWord))
                {
                    _unsubscribeUrl = _unsubscribeUrl
                                      + "?UnsubscribeEmail=[[Address_Email]]";
                }
                else
                {
                    _unsubscribeUrl = _unsubscribeUrl
                                      + string.Format("?UnsubscribeEmail=[[Address_Email]]&UnsubscribeWord={0}",
                                          unsubscribeWord);
                }
            }

            // EmailTo is always appended after the query built above, so it relies on a '?'
            // already being present; the mailbox text goes in unencoded.
            if (comboBoxUnsubscribeWay.SelectedIndex == 1)
            {
                // Example: way 1, no keyword, mailbox m gives
                // F?UnsubscribeEmail=[[Address_Guid]]&EmailTo=m, where F is the fixed URL. An
                // empty mailbox leaves a trailing EmailTo= with no value.
                _unsubscribeUrl = _unsubscribeUrl + "&EmailTo=" + comboBoxEmailSendTo.Text;
            }

            // Example: link text Quit with the URL from the previous example yields <a
            // href="U?UnsubscribeEmail=[[Address_Email]]&UnsubscribeWord=STOP">Quit</a>.
            string unsubscribeLink = string.Format(strPattern,
                textBoxUnsubscribeText.Text,
                _unsubscribeUrl);

            return unsubscribeLink;
        }

        /// <summary>
        /// Also runs on Enter, since this button is the form's AcceptButton.
        /// </summary>
        private void buttonInsert_Click(object sender, EventArgs e)
        {
            // The button has no DialogResult of its own (under Mono the dialog closed on it before this
            // check), so OK is set here when a keyword is selected; None keeps the dialog open.
            if (comboBoxUnsubscribeWord.SelectedValue != null)
            {
                DialogResult = DialogResult.OK;

                // All five values are saved whichever way is selected, so the mailbox is stored
                // even when the own-URL way hides it.
                C_Functions.SetUserValue("UnsubscribeEmailTo", comboBoxEmailSendTo.Text);
                C_Functions.SetUserValue("UnsubscribeText", textBoxUnsubscribeText.Text);
                C_Functions.SetUserValue("UnsubscribeUrl", textBoxUnsubscribeUrl.Text);
                // SelectedValue is the Word_SubjectFormat column of the chosen row; the
                // constructor restores the selection from this value.
                C_Functions.SetUserValue("UnsubscribeWord", comboBoxUnsubscribeWord.SelectedValue.ToString());
                // Saves the index so the constructor can restore the same way next time.
                C_Functions.SetUserValue("UnsubscribeType", comboBoxUnsubscribeWay.SelectedIndex);
            }
            else
            {
                DialogResult = DialogResult.None;

                I_MessageBox.Show(this, Properties.Resources.SpecialWordRequired);
            }
        }

        private void comboBoxUnsubscribeFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            textBoxPreview.Text = BuildUnsubscribeLink();
        }

        /// <summary>
        /// Fires on selection changes as well as SelectedIndexChanged, so one pick can rebuild the
        /// preview twice with the same inputs.
        /// </summary>
        private void comboBoxUnsubscribeWord_TextChanged(object sender, EventArgs e)
        {
            textBoxPreview.Text = BuildUnsubscribeLink();
        }

        /// <summary>
        /// Returns an empty string when the selected item is not a DataRowView, for example when
        /// nothing is bound.
        /// </summary>
        private string GetUnsubscribeWord()
        {
            string unsubscribeWord = "";

            DataRowView drv = comboBoxUnsubscribeWord.SelectedItem as DataRowView;

            if (drv != null)
            {
                // The keyword has its accents removed before it goes into the query string.
                unsubscribeWord = C_Functions.RemoveAccentChars(C_Functions.GetFieldValueString(drv, "WORD_SubjectFormat"));
            }

            return unsubscribeWord;
        }

        /// <summary>
        /// Wired to the mailbox combo's TextChanged, so both typing and picking a login rebuild the
        /// preview.
        /// </summary>
        private void textBoxEmailSendTo_TextChanged(object sender, EventArgs e)
        {
            textBoxPreview.Text = BuildUnsubscribeLink();
        }

        private void label2_Click(object sender, EventArgs e)
        {
        }

        private void labelEmailSentTo_Click(object sender, EventArgs e)
        {
        }

        private void labelUnsubscribeWay_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to linkLabelWord; it opens the word settings but, unlike linkLabel1, keeps this
        /// dialog open.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowWordsSettings();
        }

        /// <summary>
        /// Shows the word settings through I_FormUtils; any exception is reported rather than
        /// thrown to the link handlers.
        /// </summary>
        private void ShowWordsSettings()
        {
            try
            {
                I_FormUtils.ShowSettingForm(this, settingGroup.WordSetting);
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        /// <summary>
        /// Opens the web page generator form in browse mode, owned by this dialog; errors are
        /// reported here.
        /// </summary>
        private void ShowPageGenerator()
        {
            try
            {
                I_FormUtils.ShowForm(formTypeIndex.WebPageGener, formOpenState.Browse, this);
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        /// <summary>
        /// Also called directly by the constructor, since setting SelectedIndex at design time does
        /// not raise the event after wiring.
        /// </summary>
        private void c_TabControlUnsubscribe_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (c_TabControlUnsubscribe.SelectedIndex)
            {
                // Page 0 offers only Next, page 1 offers Prev and Insert; any other index shows
                // both navigation buttons.
                case 0:
                    buttonPrev.Visible = false;
                    buttonNext.Visible = true;
                    buttonInsert.Visible = false;

                    break;

                case 1:
                    buttonPrev.Visible = true;
                    buttonNext.Visible = false;
                    buttonInsert.Visible = true;

                    break;

                default:
                    buttonPrev.Visible = true;
                    buttonNext.Visible = true;
                    buttonInsert.Visible = false;

                    break;
            }
        }

        private void FormUnsubscribe_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Stops at page 0, so Prev cannot move before the first page.
        /// </summary>
        private void buttonPrev_Click(object sender, EventArgs e)
        {
            if (c_TabControlUnsubscribe.SelectedIndex > 0)
                c_TabControlUnsubscribe.SelectedIndex--;
        }

        /// <summary>
        /// With two pages, Count - 1 is 1, so Next only moves from page 0 to page 1.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            if (c_TabControlUnsubscribe.SelectedIndex < (c_TabControlUnsubscribe.TabPages.Count - 1))
                c_TabControlUnsubscribe.SelectedIndex++;
        }

        private void textBoxUnsubscribeUrl_Leave(object sender, EventArgs e)
        {
            // Only the own-URL way saves the box on leave, so the read-only fixed URL never
            // overwrites the user's saved URL.
            if (comboBoxUnsubscribeWay.SelectedIndex == 0)
            {
                C_Functions.SetUserValue("UnsubscribeUrl", textBoxUnsubscribeUrl.Text);
            }
        }

        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Returns only after the settings form is done, because Close comes next.
                ShowWordsSettings();
                // Closes this dialog after the settings form returns, so the word list here is
                // never shown out of date.
                Close();
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        /// <summary>
        /// Opens the page generator, then closes this dialog.
        /// </summary>
        private void linkLabelDescriptionOwn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                ShowPageGenerator();
                Close();
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        /// <summary>
        /// Opens the AutoImport settings group, then closes this dialog.
        /// </summary>
        private void labelUnsubscribeEmailDescription_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                I_FormUtils.ShowSettingForm(this, settingGroup.AutoImport);
                Close();
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        private void linkLabelDescriprionEvraLia_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Hands the resource string to Process.Start; a failure is shown through
                // C_Exception instead of closing the dialog.
                System.Diagnostics.Process.Start(Properties.Resources.UrlAutoImport);
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        private void linkLabelExamples_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Same pattern as the link above, with the demonstration URL resource.
                System.Diagnostics.Process.Start(Properties.Resources.UrlDemoUnsubscription);
            }
            catch (Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
        }

        /// <summary>
        /// Selecting a keyword row adds or removes the UnsubscribeWord parameter in the preview.
        /// </summary>
        private void comboBoxUnsubscribeWord_SelectedIndexChanged(object sender, EventArgs e)
        {
            textBoxPreview.Text = BuildUnsubscribeLink();
        }

        /// <summary>
        /// Disposes the designer container, which also owns the tab control, before the base form
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUnsubscribe));
            this.textBoxUnsubscribeText = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonInsert = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelUnsubscribeUrl = new System.Windows.Forms.Label();
            this.textBoxUnsubscribeUrl = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxUnsubscribeWay = new System.Windows.Forms.ComboBox();
            this.labelUnsubscribeWay = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxPreview = new System.Windows.Forms.TextBox();
            this.comboBoxUnsubscribeWord = new System.Windows.Forms.ComboBox();
            this.labelEmailSentTo = new System.Windows.Forms.Label();
            this.comboBoxEmailSendTo = new System.Windows.Forms.ComboBox();
            this.linkLabelWord = new System.Windows.Forms.LinkLabel();
            this.c_TabControlUnsubscribe = new EasyEmailClient.C_TabControl(this.components);
            this.tabPageUnsubscribeType = new System.Windows.Forms.TabPage();
            this.linkLabelExamples = new System.Windows.Forms.LinkLabel();
            this.linkLabelDescriprionEvraLia = new System.Windows.Forms.LinkLabel();
            this.linkLabelDescriptionOwn = new System.Windows.Forms.LinkLabel();
            this.labelUnsubscribeModeTitle = new System.Windows.Forms.Label();
            this.labelUnsubscribeEmailDescription = new System.Windows.Forms.LinkLabel();
            this.tabPageUnsubscribeParameters = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.c_TabControlUnsubscribe.SuspendLayout();
            this.tabPageUnsubscribeType.SuspendLayout();
            this.tabPageUnsubscribeParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxUnsubscribeText
            // 
            resources.ApplyResources(this.textBoxUnsubscribeText, "textBoxUnsubscribeText");
            this.textBoxUnsubscribeText.Name = "textBoxUnsubscribeText";
            this.textBoxUnsubscribeText.TextChanged += new System.EventHandler(this.textBoxUnsubscribeText_TextChanged);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonInsert
            // 
            resources.ApplyResources(this.buttonInsert, "buttonInsert");
            this.buttonInsert.AutoEllipsis = true;
            this.buttonInsert.BackColor = System.Drawing.Color.DarkGray;
            this.buttonInsert.ForeColor = System.Drawing.Color.Black;
            this.buttonInsert.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonInsert.Name = "buttonInsert";
            this.buttonInsert.UseVisualStyleBackColor = false;
            this.buttonInsert.Click += new System.EventHandler(this.buttonInsert_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.DarkGray;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // labelUnsubscribeUrl
            // 
            this.labelUnsubscribeUrl.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelUnsubscribeUrl, "labelUnsubscribeUrl");
            this.labelUnsubscribeUrl.Name = "labelUnsubscribeUrl";
            this.labelUnsubscribeUrl.Click += new System.EventHandler(this.label2_Click);
            // 
            // textBoxUnsubscribeUrl
            // 
            resources.ApplyResources(this.textBoxUnsubscribeUrl, "textBoxUnsubscribeUrl");
            this.textBoxUnsubscribeUrl.Name = "textBoxUnsubscribeUrl";
            this.textBoxUnsubscribeUrl.TextChanged += new System.EventHandler(this.textBoxUnsubscribeText_TextChanged);
            this.textBoxUnsubscribeUrl.Leave += new System.EventHandler(this.textBoxUnsubscribeUrl_Leave);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // comboBoxUnsubscribeWay
            // 
            resources.ApplyResources(this.comboBoxUnsubscribeWay, "comboBoxUnsubscribeWay");
            this.comboBoxUnsubscribeWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUnsubscribeWay.FormattingEnabled = true;
            this.comboBoxUnsubscribeWay.Items.AddRange(new object[] {
            resources.GetString("comboBoxUnsubscribeWay.Items"),
            resources.GetString("comboBoxUnsubscribeWay.Items1")});
            this.comboBoxUnsubscribeWay.Name = "comboBoxUnsubscribeWay";
            this.comboBoxUnsubscribeWay.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnsubscribeType_SelectedIndexChanged);
            // 
            // labelUnsubscribeWay
            // 
            this.labelUnsubscribeWay.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelUnsubscribeWay, "labelUnsubscribeWay");
            this.labelUnsubscribeWay.Name = "labelUnsubscribeWay";
            this.labelUnsubscribeWay.Click += new System.EventHandler(this.labelUnsubscribeWay_Click);
            // 
            // label6
            // 
            this.label6.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // textBoxPreview
            // 
            resources.ApplyResources(this.textBoxPreview, "textBoxPreview");
            this.textBoxPreview.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPreview.ForeColor = System.Drawing.Color.Black;
            this.textBoxPreview.Name = "textBoxPreview";
            this.textBoxPreview.ReadOnly = true;
            // 
            // comboBoxUnsubscribeWord
            // 
            resources.ApplyResources(this.comboBoxUnsubscribeWord, "comboBoxUnsubscribeWord");
            this.comboBoxUnsubscribeWord.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUnsubscribeWord.Name = "comboBoxUnsubscribeWord";
            this.comboBoxUnsubscribeWord.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnsubscribeWord_SelectedIndexChanged);
            this.comboBoxUnsubscribeWord.TextChanged += new System.EventHandler(this.comboBoxUnsubscribeWord_TextChanged);
            // 
            // labelEmailSentTo
            // 
            this.labelEmailSentTo.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelEmailSentTo, "labelEmailSentTo");
            this.labelEmailSentTo.Name = "labelEmailSentTo";
            this.labelEmailSentTo.Click += new System.EventHandler(this.labelEmailSentTo_Click);
            // 
            // comboBoxEmailSendTo
            // 
            resources.ApplyResources(this.comboBoxEmailSendTo, "comboBoxEmailSendTo");
            this.comboBoxEmailSendTo.Name = "comboBoxEmailSendTo";
            this.comboBoxEmailSendTo.TextChanged += new System.EventHandler(this.textBoxEmailSendTo_TextChanged);
            // 
            // linkLabelWord
            // 
            resources.ApplyResources(this.linkLabelWord, "linkLabelWord");
            this.linkLabelWord.Name = "linkLabelWord";
            this.linkLabelWord.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // c_TabControlUnsubscribe
            // 
            resources.ApplyResources(this.c_TabControlUnsubscribe, "c_TabControlUnsubscribe");
            this.c_TabControlUnsubscribe.Controls.Add(this.tabPageUnsubscribeType);
            this.c_TabControlUnsubscribe.Controls.Add(this.tabPageUnsubscribeParameters);
            this.c_TabControlUnsubscribe.EnableTabCaptions = true;
            this.c_TabControlUnsubscribe.Name = "c_TabControlUnsubscribe";
            this.c_TabControlUnsubscribe.OrderIndexOfSelectedPage = 1;
            this.c_TabControlUnsubscribe.SelectedIndex = 0;
            this.c_TabControlUnsubscribe.SelectedIndexChanged += new System.EventHandler(this.c_TabControlUnsubscribe_SelectedIndexChanged);
            // 
            // tabPageUnsubscribeType
            // 
            this.tabPageUnsubscribeType.Controls.Add(this.linkLabelExamples);
            this.tabPageUnsubscribeType.Controls.Add(this.linkLabelDescriprionEvraLia);
            this.tabPageUnsubscribeType.Controls.Add(this.linkLabelDescriptionOwn);
            this.tabPageUnsubscribeType.Controls.Add(this.labelUnsubscribeModeTitle);
            this.tabPageUnsubscribeType.Controls.Add(this.labelUnsubscribeEmailDescription);
            this.tabPageUnsubscribeType.Controls.Add(this.comboBoxEmailSendTo);
            this.tabPageUnsubscribeType.Controls.Add(this.labelEmailSentTo);
            this.tabPageUnsubscribeType.Controls.Add(this.labelUnsubscribeUrl);
            this.tabPageUnsubscribeType.Controls.Add(this.textBoxUnsubscribeUrl);
            this.tabPageUnsubscribeType.Controls.Add(this.labelUnsubscribeWay);
            this.tabPageUnsubscribeType.Controls.Add(this.comboBoxUnsubscribeWay);
            resources.ApplyResources(this.tabPageUnsubscribeType, "tabPageUnsubscribeType");
            this.tabPageUnsubscribeType.Name = "tabPageUnsubscribeType";
            this.tabPageUnsubscribeType.UseVisualStyleBackColor = true;
            // 
            // linkLabelExamples
            // 
            this.linkLabelExamples.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.linkLabelExamples, "linkLabelExamples");
            this.linkLabelExamples.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.linkLabelExamples.Name = "linkLabelExamples";
            this.linkLabelExamples.TabStop = true;
            this.linkLabelExamples.UseCompatibleTextRendering = true;
            this.linkLabelExamples.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelExamples_LinkClicked);
            // 
            // linkLabelDescriprionEvraLia
            // 
            resources.ApplyResources(this.linkLabelDescriprionEvraLia, "linkLabelDescriprionEvraLia");
            this.linkLabelDescriprionEvraLia.ForeColor = System.Drawing.Color.Gray;
            this.linkLabelDescriprionEvraLia.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.linkLabelDescriprionEvraLia.Name = "linkLabelDescriprionEvraLia";
            this.linkLabelDescriprionEvraLia.TabStop = true;
            this.linkLabelDescriprionEvraLia.UseCompatibleTextRendering = true;
            this.linkLabelDescriprionEvraLia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDescriprionEvraLia_LinkClicked);
            // 
            // linkLabelDescriptionOwn
            // 
            resources.ApplyResources(this.linkLabelDescriptionOwn, "linkLabelDescriptionOwn");
            this.linkLabelDescriptionOwn.ForeColor = System.Drawing.Color.Gray;
            this.linkLabelDescriptionOwn.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.linkLabelDescriptionOwn.Name = "linkLabelDescriptionOwn";
            this.linkLabelDescriptionOwn.TabStop = true;
            this.linkLabelDescriptionOwn.UseCompatibleTextRendering = true;
            this.linkLabelDescriptionOwn.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDescriptionOwn_LinkClicked);
            // 
            // labelUnsubscribeModeTitle
            // 
            resources.ApplyResources(this.labelUnsubscribeModeTitle, "labelUnsubscribeModeTitle");
            this.labelUnsubscribeModeTitle.ForeColor = System.Drawing.Color.DimGray;
            this.labelUnsubscribeModeTitle.Name = "labelUnsubscribeModeTitle";
            // 
            // labelUnsubscribeEmailDescription
            // 
            this.labelUnsubscribeEmailDescription.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.labelUnsubscribeEmailDescription, "labelUnsubscribeEmailDescription");
            this.labelUnsubscribeEmailDescription.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelUnsubscribeEmailDescription.Name = "labelUnsubscribeEmailDescription";
            this.labelUnsubscribeEmailDescription.TabStop = true;
            this.labelUnsubscribeEmailDescription.UseCompatibleTextRendering = true;
            this.labelUnsubscribeEmailDescription.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelUnsubscribeEmailDescription_LinkClicked);
            // 
            // tabPageUnsubscribeParameters
            // 
            this.tabPageUnsubscribeParameters.Controls.Add(this.label4);
            this.tabPageUnsubscribeParameters.Controls.Add(this.label2);
            this.tabPageUnsubscribeParameters.Controls.Add(this.linkLabel1);
            this.tabPageUnsubscribeParameters.Controls.Add(this.linkLabelWord);
            this.tabPageUnsubscribeParameters.Controls.Add(this.textBoxPreview);
            this.tabPageUnsubscribeParameters.Controls.Add(this.textBoxUnsubscribeText);
            this.tabPageUnsubscribeParameters.Controls.Add(this.comboBoxUnsubscribeWord);
            this.tabPageUnsubscribeParameters.Controls.Add(this.label1);
            this.tabPageUnsubscribeParameters.Controls.Add(this.label6);
            resources.ApplyResources(this.tabPageUnsubscribeParameters, "tabPageUnsubscribeParameters");
            this.tabPageUnsubscribeParameters.Name = "tabPageUnsubscribeParameters";
            this.tabPageUnsubscribeParameters.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.ForeColor = System.Drawing.Color.Gray;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.UseCompatibleTextRendering = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked_1);
            // 
            // buttonPrev
            // 
            resources.ApplyResources(this.buttonPrev, "buttonPrev");
            this.buttonPrev.BackColor = System.Drawing.Color.DarkGray;
            this.buttonPrev.ForeColor = System.Drawing.Color.Black;
            this.buttonPrev.Image = global::TalsaNix.Properties.Resources.DBPriorW26;
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.UseVisualStyleBackColor = false;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.BackColor = System.Drawing.Color.DarkGray;
            this.buttonNext.ForeColor = System.Drawing.Color.Black;
            this.buttonNext.Image = global::TalsaNix.Properties.Resources.DBNextW26;
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // FormUnsubscribe
            // 
            this.AcceptButton = this.buttonInsert;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonPrev);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonInsert);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.c_TabControlUnsubscribe);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUnsubscribe";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormUnsubscribe_Load);
            this.c_TabControlUnsubscribe.ResumeLayout(false);
            this.tabPageUnsubscribeType.ResumeLayout(false);
            this.tabPageUnsubscribeType.PerformLayout();
            this.tabPageUnsubscribeParameters.ResumeLayout(false);
            this.tabPageUnsubscribeParameters.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Code généré par le Concepteur Windows Form
    }
}

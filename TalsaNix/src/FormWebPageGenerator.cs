/*
 * Builds a subscribe or unsubscribe PHP page for the user as a tabbed wizard. Changing the
 * language, page type or content type reloads a template file from the AppData\Web folder into
 * PageTemplate. Leaving the first tab copies each setting's value from that template into the text
 * boxes through LoadValue. Create page writes the boxes back into a copy of the template through
 * InsertValue, saves the result, copies the helper scripts and captcha folder next to it, and
 * writes a recoloured stylesheet. _pageResult is shared by the script and stylesheet steps, and
 * the folder chosen at save time (_targetDir) feeds the file copies, the file tree and the
 * optional mailer zip download and extraction.
 */
namespace TalsaNix
{
	using EasyEmailClient;
	using Ionic.Zip;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Windows.Forms;
    using SoldeDex;

    /// <summary>
    /// The tab pages are added in InitializeComponent in the order selection, page texts and
    /// colours, emails, mail sending, instructions. Navigation and button visibility work by tab
    /// index, so that order matters.
    /// </summary>
    public class FormWebPageGenerator : I_Form
	{
        /// <summary>
        /// Chooses the prefix LoadValue puts before a setting name: "$" for php templates and "_"
        /// for aspx templates.
        /// </summary>
        enum FileExtType
        {
            php,
            aspx
        }

		private IContainer components;
		/// <summary>
		/// Template text as read from disk. InsertValue never edits it, so every
		/// SaveTextToResultPage starts again from an untouched copy.
		/// </summary>
		private string _pageTemplate = string.Empty;
		/// <summary>
		/// Working buffer. It holds the generated script after SaveTextToResultPage, and
		/// SaveCSSFile then overwrites it with the stylesheet text.
		/// </summary>
		private string _pageResult = string.Empty;
		/// <summary>
		/// Holds the culture's two-letter code only until the language combo's handler replaces it
		/// with the selected value. It is the first part of every template and output file name.
		/// </summary>
		private string language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		/// <summary>
		/// Value "1", "2" or "3" from the content type combo. Only subscribe template names use it.
		/// </summary>
		private string contentTypeNo = "1";
		/// <summary>
		/// Ends with a backslash, so file and folder names are appended to it directly.
		/// </summary>
		private string _sourcePath = Application.StartupPath + "\\AppData\\Web\\";
		private string _cssFileName = "emasubscribe.css";
		/// <summary>
		/// Name suggested in the save dialog, built in LoadPageTemplate.
		/// </summary>
		private string _outputFile = "";
		/// <summary>
		/// Null while no template has been loaded.
		/// </summary>
		private string _selectedFileName;
		private bool _PageTypeSubscribe = true;
		/// <summary>
		/// Set by the email mode combo and read when the instruction tab is entered, to show or
		/// hide the mailer download panel.
		/// </summary>
		private bool _phpMailerRequired;
		/// <summary>
		/// Folder of the last saved script. It stays null until the first successful save, and the
		/// helper copies, the file tree and zip extraction all use it.
		/// </summary>
		private string _targetDir;
		private string _tempFilePath;
		/// <summary>
		/// Full path of the file picked in the tree, built from _targetDir plus the node path. It
		/// is null when the selection cannot be edited.
		/// </summary>
		private string _editFilePath;
        private FileExtType _pageExtType;

		private SaveFileDialog saveFileDialog;
		private C_TabControl TabControlWPGenerator;
		private TabPage tabPageSubscribe;
		private Label labelContentType;
		private ComboBox comboBoxContentType;
		private TabPage tabPageUnsubscribe;
		private ColorDialog colorDialog1;
		private TabPage tabPageEmail;
		private GroupBox groupBox1;
		private ComboBox comboBoxWebPageType;
		private Label label7;
		private ComboBox comboBoxLanguage;
		private Label label5;
		private GroupBox groupBoxColor;
		private Label labelColorFont;
		private Label labelColorBack;
		private Button buttonFontColor;
		private Panel panelFontColor;
		private Button buttonBackGroundColor;
		private Panel panelBackgroudColor;
		private GroupBox groupBoxResult;
		private TextBox textBox_resultIncorrectEmail;
		private Label label_resultIncorrectEmail;
		private TextBox textBox_resultEmptyEmail;
		private TextBox textBox_resultSuccess;
		private Label label_resulSuccess;
		private Label label_resultEmptyEmail;
		private GroupBox groupBoxPage;
		private TextBox textBox_SubmitText;
		private Label label_SubmitText;
		private TextBox textBox_pageDescription;
		private Label label_pageDescription;
		private TextBox textBox_pageLogoURL;
		private TextBox textBox_pageTitle;
		private Label label2;
		private Label label4;
		private GroupBox groupBoxBack;
		private Label label_backURL;
		private Label label_backText;
		private TextBox textBox_backURL;
		private TextBox textBox_backText;
		private GroupBox groupBoxConfirmation;
		private TextBox textBox_unsubscribeURL;
		private Label label_unsubscribeURL;
		private TextBox textBox_confirmationMessageBody;
		private Label label_confirmationMessageBody;
		private TextBox textBox_confirmationSubject;
		private TextBox textBox_confirmationFromAddress;
		private Label label_confirmationFromAddress;
		private Label label_confirmationSubject;
		private GroupBox groupBoxIncomingEmail;
		private TextBox textBox_recipientSubject;
		private TextBox textBox_recipientAddress;
		private Label label_recipientAddress;
		private Label label_recipientSubject;
		private Button buttonNext;
		private Button buttonCreatePage;
		private Button buttonClose;
		private Button buttonBack;
		private Label label1;
		private Label label3;
		private Label label6;
		private CheckBox checkBoxAppendUnsURL;
		private Label labelURLExample2;
		private Label labelURLExample;
		private TabPage tabPageInstruction;
		private Label label8;
		private Button buttonOpenFolder;
		private TextBox textBoxBackColor;
		private TextBox textBoxFontColor;
		private TabPage tabPageSmtp;
		private Label labelSmtpType;
		private ComboBox comboBoxEmailMode;
		private GroupBox groupBoxSmtp;
		private CheckBox checkBoxSmtpAuthentication;
		private Label label15;
		private Label label10;
		private Label label11;
		private TextBox textBoxSmtpServer;
		private ComboBox comboBoxSmtpSecure;
		private Label label12;
		private Panel panelSmtpAuthentication;
		private TextBox textBoxSmtpPassword;
		private Label labelSmtpPassword;
		private TextBox textBoxSmtpUserName;
		private Label labelSmtpUserName;
		private ComboBox comboBoxSmtpPort;
		private Panel panelPhpMailer;
		private LinkLabel linkLabel1;
		private Button buttonPhpMailer;
		private ProgressBar progressBar1;
		private Label labelDownloaded;
		private TextBox textBoxTargetFolder;
		private Label label13;
		private LinkLabel linkLabel2;
		private TreeView treeViewFiles;
		private CheckBox checkBoxListFiles;
		private Panel panelButtons;
		private TextBox textBox_EmailFrom;
		private Button buttonEdit;
		private Panel panelPreview;
		private Label labelEmailFrom;
		private LinkLabel linkLabel3;
		private Panel panelDemo;
		private LinkLabel linkLabelDemoUnsubscribe;

        /// <summary>
        /// Builds the controls and then binds every combo to a Dictionary through a BindingSource,
        /// so each item is a KeyValuePair with the shown text as Key and the code value as Value.
        /// </summary>
        public FormWebPageGenerator()
		{
			try
			{
				this.InitializeComponent();
				I_FormUtils.SetColorLineOnControl(this, null);
				I_FormUtils.SetColorLineOnControl(this, this.tabPageUnsubscribe);
				I_FormUtils.SetColorLineOnControl(this, this.tabPageInstruction);
				I_FormUtils.SetColorLineOnControl(this, this.groupBoxColor);
				I_FormUtils.SetColorLineOnControl(this, this.panelPhpMailer);
				I_FormUtils.SetColorLineOnControl(this, this.panelButtons);
				I_FormUtils.SetColorLineOnControl(this, this.panelPreview);
				// Called directly because the first tab is already selected and no
				// SelectedIndexChanged occurs for it. Without this call Back and Create page would
				// start visible.
				this.SetNavigationButtonsState();

				Dictionary<string, string> ddSource = new Dictionary<string, string>();
				ddSource.Add(TalsaNix.Properties.Resources.LanguageEnglish, "en");
				ddSource.Add(TalsaNix.Properties.Resources.LanguageCzech, "cz");
				ddSource.Add(TalsaNix.Properties.Resources.LanguageSlovak, "sk");
				this.comboBoxLanguage.DisplayMember = "Key";
				this.comboBoxLanguage.ValueMember = "Value";
				// Assigning DataSource raises SelectedIndexChanged, which already loads a
				// template. The culture-based language is replaced by the selected combo value at
				// that point.
				this.comboBoxLanguage.DataSource = new BindingSource(ddSource, null);
				this.comboBoxLanguage.SelectedText = this.language;

				// The page type combo is bound after the language combo. The template loaded when
				// it is bound therefore already uses the chosen language code, while the earlier
				// language event found no page type selected and loaded nothing.
				this.comboBoxWebPageType.Items.Clear();
				Dictionary<string, string> webPageTypeSourceitems = new Dictionary<string, string>();
				webPageTypeSourceitems.Add(TalsaNix.Properties.Resources.PageTypeUnsubscribeUserPHP, "Unsubscribe.PHP");
				webPageTypeSourceitems.Add(TalsaNix.Properties.Resources.PageTypeSubscribeUserPHP, "Subscribe.PHP");
				this.comboBoxWebPageType.DisplayMember = "Key";
				this.comboBoxWebPageType.ValueMember = "Value";
				this.comboBoxWebPageType.DataSource = new BindingSource(webPageTypeSourceitems, null);

				// These values become contentTypeNo. Selecting one reloads the template, for
				// example "en3_Subscribe.PHP" for content type 3.
				Dictionary<string, string> ddContentType = new Dictionary<string, string>();
				ddContentType.Add(TalsaNix.Properties.Resources.PageTypeContent1, "1");
				ddContentType.Add(TalsaNix.Properties.Resources.PageTypeContent2, "2");
				ddContentType.Add(TalsaNix.Properties.Resources.PageTypeContent3, "3");
				this.comboBoxContentType.DisplayMember = "Key";
				this.comboBoxContentType.ValueMember = "Value";
				this.comboBoxContentType.DataSource = new BindingSource(ddContentType, null);

				// "mail" or "smtp" is written to the smtpMode setting, and "smtp" also shows the
				// SMTP group and the mailer download panel.
				Dictionary<string, string> ddEmailMode = new Dictionary<string, string>();
				ddEmailMode.Add(TalsaNix.Properties.Resources.SmtpMailFunction, "mail");
				ddEmailMode.Add(TalsaNix.Properties.Resources.SmtpServer, "smtp");
				this.comboBoxEmailMode.DisplayMember = "Key";
				this.comboBoxEmailMode.ValueMember = "Value";
				this.comboBoxEmailMode.DataSource = new BindingSource(ddEmailMode, null);

				// The no-security entry maps to an empty value, which is written as "" for
				// smtpSecure.
				Dictionary<string, string> ddSmtpSecure = new Dictionary<string, string>();
				ddSmtpSecure.Add(TalsaNix.Properties.Resources.SmtpSecureNone, "");
				ddSmtpSecure.Add("SSL", "ssl");
				ddSmtpSecure.Add("TLS", "tls");
				this.comboBoxSmtpSecure.DisplayMember = "Key";
				this.comboBoxSmtpSecure.ValueMember = "Value";
				this.comboBoxSmtpSecure.DataSource = new BindingSource(ddSmtpSecure, null);

				// The colour text boxes start from the panels' designer colours. Their TextChanged
				// handlers write back to the panels, so each box and its panel stay in step.
				this.textBoxFontColor.Text = ColorTranslator.ToHtml(this.panelFontColor.BackColor);
				this.textBoxBackColor.Text = ColorTranslator.ToHtml(this.panelBackgroudColor.BackColor);
			}
			catch (Exception ex)
			{
				// A failure here is shown to the user and the form still opens, with the remaining
				// combos left unbound.
				C_Exception.ShowException(ex, true);
			}
		}

		#region PageTemplate
		/// <summary>
		/// The getter returns the normalised text. Writing PageTemplate = string.Empty also passes
		/// the empty string through the line-ending conversion.
		/// </summary>
		public string PageTemplate
		{
			get { return this._pageTemplate; }
			set 
			{
                this._pageTemplate = value;
                // Line endings are normalised on every assignment, so the index searches in
                // LoadValue and InsertValue always work on CRLF text.
                this._pageTemplate = C_Functions.ReplaceCrLf(this._pageTemplate, "\r\n");
            }
		}
		#endregion

		#region PageTypeSubscribe
		/// <summary>
		/// Besides storing the flag, the setter shows the content type choice and the unsubscribe
		/// URL controls only for subscribe pages.
		/// </summary>
		public bool PageTypeSubscribe
		{
			get { return this._PageTypeSubscribe; }
			set 
			{
				this._PageTypeSubscribe = value;
				this.comboBoxContentType.Visible = value;
				this.labelContentType.Visible = value;
				this.textBox_unsubscribeURL.Visible = value;
				this.label_unsubscribeURL.Visible = value;
				this.checkBoxAppendUnsURL.Visible = value;
				this.labelURLExample.Visible = value;
				this.labelURLExample2.Visible = value;
			}
		}
        #endregion

        #region PageExtType
        /// <summary>
        /// Set by LoadPageTemplate from the template's file extension and read only by LoadValue.
        /// </summary>
        private FileExtType PageExtType
        {
            get { return this._pageExtType; }
            set { this._pageExtType = value; }
        }
        #endregion

        /// <summary>
        /// Fires while the combo is being bound in the constructor as well as on user changes.
        /// </summary>
        private void comboBoxWebPageType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			LoadPageTemplate();
		}

		/// <summary>
		/// Load page template from AppData - Web folder
		/// </summary>
		private void LoadPageTemplate()
		{
			try
			{
				// The template and file name are cleared first. If the read below throws, the form
				// keeps no stale template and Next is disabled in the catch.
				PageTemplate = string.Empty;
				_selectedFileName = null;
				if (this.comboBoxWebPageType.SelectedItem != null)
				{
                    // Subscribe pages are chosen by combo index, not by value. With the entries
                    // added in the constructor, index 0 is the unsubscribe page and index 1 the
                    // subscribe page, so reordering those entries changes this test.
                    PageTypeSubscribe = new int[] { 1, 3 }.Contains(this.comboBoxWebPageType.SelectedIndex);

					// The cast works because the combo is bound to a Dictionary, so each item is a
					// KeyValuePair. Value holds the template suffix, such as "Subscribe.PHP".
					KeyValuePair<string, string> selectedItem = (KeyValuePair<string, string>)this.comboBoxWebPageType.SelectedItem;
					if (PageTypeSubscribe)
					{
						// Subscribe templates also carry the content type number. Example:
						// language "en", content "2", value "Subscribe.PHP" gives the source file
						// "en2_Subscribe.PHP". Unsubscribe templates give "en_Unsubscribe.PHP".
						_selectedFileName = language + contentTypeNo + "_" + selectedItem.Value;
                    }
					else
					{
						_selectedFileName = language + "_" + selectedItem.Value;
					}

					// The suggested output name never includes the content type and is
					// lower-cased. Example: "en_subscribe.php".
					_outputFile = language + "_" + selectedItem.Value;
					_outputFile = _outputFile.ToLower();

					// If no template exists for the chosen combination, ReadAllText throws into
					// the catch below, which shows the error and disables Next.
					PageTemplate = System.IO.File.ReadAllText(_sourcePath + _selectedFileName);

					// PageExtType decides which prefix LoadValue searches for, so it must be set
					// before LoadTextFromTemplate runs.
					if (Path.GetExtension(_selectedFileName).ToLower()==".aspx")
					{
						this.PageExtType = FileExtType.aspx;
					}
					else
					{
						this.PageExtType = FileExtType.php;
					}

					buttonNext.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
				this.buttonNext.Enabled = false;
			}
		}

		/// <summary>
		/// The combo value, such as "cz", becomes the prefix of the template file name, and the
		/// template reloads at once.
		/// </summary>
		private void comboBoxLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			KeyValuePair<string, string> selectedItem = (KeyValuePair<string, string>)this.comboBoxLanguage.SelectedItem;
			language = selectedItem.Value;
			LoadPageTemplate();
		}

		/// <summary>
		/// Find active control
		/// https://stackoverflow.com/questions/178225/how-to-determine-the-control-view-that-has-focus-in-c-sharp-application
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public static Control FindFocusedControl(Control control)
		{
			// Descends through nested containers by ActiveControl until a control that is not a
			// ContainerControl is reached.
			var container = control as ContainerControl;
			while (container != null)
			{
				control = container.ActiveControl;
				container = control as ContainerControl;
			}
			// If a container has no active control, control becomes null and the loop ends, so
			// callers can receive null.
			return control;
		}

		/// <summary>
		/// The dialog opens on the panel's current colour. Only OK changes the panel, the hex text
		/// and the stored custom colours.
		/// </summary>
		private void SetBackgroundColor()
		{
			this.colorDialog1.Color = this.panelBackgroudColor.BackColor;
			if (this.colorDialog1.ShowDialog() == DialogResult.OK)
			{
				this.panelBackgroudColor.BackColor = this.colorDialog1.Color;
				this.textBoxBackColor.Text = ColorTranslator.ToHtml(this.colorDialog1.Color);
				// Saving after every confirmed choice keeps the dialog's custom swatches for later
				// sessions, where LoadCustomColors restores them.
				SaveCustomColors();
			}
			// Focus returns to Next whether or not the dialog was confirmed.
			this.buttonNext.Focus();
		}

		/// <summary>
		/// Works the same way as SetBackgroundColor, but for the font colour panel and text box.
		/// </summary>
		private void SetFontColor()
		{
			this.colorDialog1.Color = this.panelFontColor.BackColor;
			if (this.colorDialog1.ShowDialog() == DialogResult.OK)
			{
				this.panelFontColor.BackColor = this.colorDialog1.Color;
				this.textBoxFontColor.Text = ColorTranslator.ToHtml(this.colorDialog1.Color);
				SaveCustomColors();
			}
			this.buttonNext.Focus();
		}

		private void SaveCustomColors()
		{
			// Custom colours are stored as comma-separated integers. LoadCustomColors parses them
			// back in the same order.
			string[] colors = Array.ConvertAll(this.colorDialog1.CustomColors, element => element.ToString());
			Program.Options.Settings.SetValue("ColorCustom", string.Join(",", colors));
		}

		/// <summary>
		/// Reverses SaveCustomColors. Int32.Parse throws on any entry that is not a number, and
		/// nothing in this method catches it.
		/// </summary>
		private void LoadCustomColors()
		{
			string value = Program.Options.Settings.GetValue("ColorCustom");
			if (!string.IsNullOrEmpty(value))
			{
				this.colorDialog1.CustomColors = value.Split(',').Select(n => Int32.Parse(n)).ToArray(); ;
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Runs when the form is first shown, so the colour dialog opens with the saved custom
		/// swatches.
		/// </summary>
		private void FormWebPageGenerator_ShowFormFirst_IForm(I_Form form)
		{
			LoadCustomColors();
		}

		private void FormWebPageGenerator_FormClosed(object sender, FormClosedEventArgs e)
		{

		}

		/// <summary>
		/// InitializeComponent also wires the font colour panel's Click to this handler, so
		/// clicking the swatch opens the same dialog.
		/// </summary>
		private void buttonFontColor_Click(object sender, EventArgs e)
		{
			SetFontColor();
		}

		private void buttonBackGroundColor_Click(object sender, EventArgs e)
		{
			SetBackgroundColor();
		}

		/// <summary>
		/// The new content type number takes effect only for subscribe pages, but the template is
		/// reloaded in every case.
		/// </summary>
		private void comboBoxContentType_SelectedIndexChanged(object sender, EventArgs e)
		{
			KeyValuePair<string, string> selectedItem = (KeyValuePair<string, string>)this.comboBoxContentType.SelectedItem;
			contentTypeNo = selectedItem.Value;
			LoadPageTemplate();
		}

		/// <summary>
		/// LoadValue returns "" for a setting it cannot find, so a box whose setting is missing
		/// from the template is cleared rather than keeping older text.
		/// </summary>
		private void LoadTextFromTemplate()
		{
			this.textBox_pageTitle.Text = LoadValue("pageTitle");
			this.textBox_pageLogoURL.Text = LoadValue("pageLogoURL");
			this.textBox_backText.Text = LoadValue("backText");
			this.textBox_backURL.Text = LoadValue("backURL");
			this.textBox_SubmitText.Text = LoadValue("pageSubmitText");
			this.textBox_pageDescription.Text = LoadValue("pageDescription");
			this.textBox_resultSuccess.Text = LoadValue("resultSuccess");
			this.textBox_resultEmptyEmail.Text = LoadValue("resultEmptyEmail");
			this.textBox_resultIncorrectEmail.Text = LoadValue("resultIncorrectEmail");
			// Setting this box raises its TextChanged, which copies the address into the
			// confirmation sender and SMTP user name. The later loads of confirmationFromAddress
			// and smtpUsername then replace those copies with the template's own values.
			this.textBox_EmailFrom.Text=LoadValue("emailFrom");
			this.textBox_recipientAddress.Text = LoadValue("recipientAddress");
			this.textBox_recipientSubject.Text = LoadValue("recipientSubject");
			this.textBox_confirmationFromAddress.Text = LoadValue("confirmationFromAddress");
			this.textBox_confirmationSubject.Text = LoadValue("confirmationSubject");
			// The body is shown as written in the template. Escape sequences such as \r\n stay as
			// literal text in the box.
			this.textBox_confirmationMessageBody.Text = LoadValue("confirmationMessageBody");
			// Setting the URL raises its TextChanged, which ticks or clears the append box to
			// match the loaded value.
			this.textBox_unsubscribeURL.Text = LoadValue("unsubscribeURL");

			// SMTP
			this.comboBoxEmailMode.SelectedText = LoadValue("smtpMode");
			this.textBoxSmtpServer.Text = LoadValue("smtpHost");
			// The port combo has no DropDownList style, so any text is accepted here.
			// SaveTextToResultPage parses it back to a number.
			this.comboBoxSmtpPort.Text = LoadValue("smtpPort");
			this.comboBoxSmtpSecure.Text = LoadValue("smtpSecure");
			string authentication = LoadValue("smtpAuth");
			if (authentication != null) 
			{
				authentication = authentication.ToLower();
			}
			// Only the text "true", in any case, turns authentication on. A missing value gives ""
			// and leaves it off.
			this.checkBoxSmtpAuthentication.Checked = authentication=="true";
			this.textBoxSmtpUserName.Text = LoadValue("smtpUsername");
			this.textBoxSmtpPassword.Text = LoadValue("smtpPassword");
		}

		/// <summary>
		/// Save all settings to PageResult
		/// </summary>
		private void SaveTextToResultPage()
		{
			// Settings are replaced one at a time in the order below, each call editing the text
			// left by the previous one.
			_pageResult = _pageTemplate;

			InsertValue("pageTitle", this.textBox_pageTitle.Text);
			InsertValue("pageLogoURL", this.textBox_pageLogoURL.Text);
			InsertValue("backText", this.textBox_backText.Text);
			InsertValue("backURL", this.textBox_backURL.Text);
			InsertValue("pageSubmitText", this.textBox_SubmitText.Text);
			InsertValue("pageDescription", this.textBox_pageDescription.Text);
			InsertValue("resultSuccess", this.textBox_resultSuccess.Text);
			InsertValue("resultEmptyEmail", this.textBox_resultEmptyEmail.Text);
			InsertValue("resultIncorrectEmail", this.textBox_resultIncorrectEmail.Text);
			InsertValue("emailFrom", this.textBox_EmailFrom.Text);
			InsertValue("recipientAddress", this.textBox_recipientAddress.Text);
			InsertValue("recipientSubject", this.textBox_recipientSubject.Text);
			InsertValue("confirmationFromAddress", this.textBox_confirmationFromAddress.Text);
			InsertValue("confirmationSubject", this.textBox_confirmationSubject.Text);
			// Line breaks in the body are written as literal \r\n escape sequences, so the value
			// stays on one line inside its quoted string in the script.
			string body = this.textBox_confirmationMessageBody.Text;
			body = body.Replace("\r\n", "\\r\\n");
			InsertValue("confirmationMessageBody", body);

			// When the box is unchecked, an empty quoted string is written. Example:
			// $unsubscribeURL = "";
			if (this.checkBoxAppendUnsURL.Checked)
			{
				InsertValue("unsubscribeURL", this.textBox_unsubscribeURL.Text);
			}
			else
			{
				InsertValue("unsubscribeURL", "");
			}

			// SMTP
			InsertValue("smtpMode", this.comboBoxEmailMode.SelectedValue.ToString());
			InsertValue("smtpHost", this.textBoxSmtpServer.Text);
			// TryParse overwrites porNo, so non-numeric port text is written as 0.
			int porNo = 21;
			Int32.TryParse(this.comboBoxSmtpPort.Text, out porNo);
			// The port is passed as an int, so it is written without quotes. Example: port text
			// "587" gives $smtpPort = 587;
			InsertValue("smtpPort", porNo);
			// The no-security entry has the value "", which is written as an empty quoted string.
			InsertValue("smtpSecure", this.comboBoxSmtpSecure.SelectedValue.ToString());
			// With authentication off, null leaves the template's existing smtpAuth, user name and
			// password values untouched.
			if (this.checkBoxSmtpAuthentication.Checked)
			{
				// A bool is written unquoted and in lower case. Example: $smtpAuth = true;
				InsertValue("smtpAuth", true);
			}
			else
			{
				InsertValue("smtpAuth", null);
			}
			if (this.checkBoxSmtpAuthentication.Checked)
			{
				InsertValue("smtpUsername", this.textBoxSmtpUserName.Text);
				InsertValue("smtpPassword", this.textBoxSmtpPassword.Text);
			}
			else
			{
				InsertValue("smtpUsername", null);
				InsertValue("smtpPassword", null);
			}
		}

		/// <summary>
		/// Overwrites the value of one setting in _pageResult. It finds the first case-insensitive
		/// occurrence of var, then the next "=", then the next ";", and replaces everything between
		/// them with a space and the new value. Strings are trimmed and wrapped in double quotes.
		/// Booleans are written in lower case. Example: with "$pageTitle = \"Old\";" and value "
		/// New ", the result is "$pageTitle = \"New\";".
		/// </summary>
		private void InsertValue(string var, object value)
		{
			// A null value leaves valueType null, so nothing is replaced and the template's own
			// value stays in place. SaveTextToResultPage relies on this for the SMTP fields it
			// passes as null.
			Type valueType=null;
			if (value != null)
			{
				valueType = value.GetType();
			}
			
			if (value != null && valueType == typeof(string))
			{
				value = "\""+value.ToString().Trim()+"\"";
			}

			int search_start = 0;
			int search_stop = 0;
			try
			{
				if (valueType != null)
				{
					// The search is a plain substring match with no "$" or "_" prefix. A setting
					// whose name contains another setting's name earlier in the file would match
					// the wrong line, so the order of declarations in the templates matters.
					search_start = _pageResult.IndexOf(var, StringComparison.CurrentCultureIgnoreCase);

					if (search_start >= 0)
					{
						// The "=" search starts just past the first character of the match, so the
						// first "=" after the name is taken as that setting's assignment.
						search_start = _pageResult.IndexOf("=", search_start + 1, StringComparison.CurrentCultureIgnoreCase);
						if (search_start >= 0)
						{
							// When no ";" follows, search_stop is -1 and Remove gets a negative
							// count and throws. The empty catch then leaves _pageResult as it was
							// before this setting.
							search_stop = _pageResult.IndexOf(";", search_start + 1, StringComparison.CurrentCultureIgnoreCase);

							// Only the text between "=" and ";" is removed, and both of those
							// characters stay. Example: "$smtpPort = 25;" becomes "$smtpPort =;"
							// and then "$smtpPort = 587;" after the insert.
							_pageResult = _pageResult.Remove(search_start + 1, search_stop - search_start - 1);
							if (valueType == typeof(Boolean))
							{
								// Boolean.ToString gives "True" or "False", which is lower-cased
								// for the script.
								_pageResult = _pageResult.Insert(search_start + 1, " " + value.ToString().ToLower());
							}
							else
							{
								_pageResult = _pageResult.Insert(search_start + 1, " " + value.ToString());
							}
						}
					}
				}
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Find var value in PageTemplate html text
		/// </summary>
		/// <param name="var">Name of html element</param>
		/// <returns></returns>
		private string LoadValue(string var)
		{
			string result = "";

            // Unlike InsertValue, this search includes the prefix, so "pageTitle" is looked up as
            // "$pageTitle" in php templates.
            if (this.PageExtType == FileExtType.php)
			{
				var = "$"+var;
			}
			else
			{
				var = "_"+var;
			}


			int search_start=0;
			int search_stop=0;
			search_start = _pageTemplate.IndexOf(var,  StringComparison.CurrentCultureIgnoreCase);
			
			// A match at index 0 is treated like -1 and gives "".
			if (search_start>0)
			{
				search_start = _pageTemplate.IndexOf("=", search_start + 1, StringComparison.CurrentCultureIgnoreCase);
				if (search_start > 0)
				{
					search_stop = _pageTemplate.IndexOf(";", search_start + 1, StringComparison.CurrentCultureIgnoreCase);
					// At least two characters must lie between "=" and ";". Example: "$a = 1;"
					// yields "1", but "$a =1;" has a single character in that span and yields "".
					if (search_stop-1 > search_start+1)
					{
						result = _pageTemplate.Substring(search_start + 1, search_stop - search_start - 1);
						// Spaces and double quotes are trimmed from both ends only. Example: `
						// "Hello";` gives Hello, while single quotes or inner quotes are kept.
						result = result.Trim(' ', '"');
					}
				}
			}
			return result;
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			I_FormUtils.CloseForm(this);
		}

		/// <summary>
		/// Creating the page runs in a fixed order. The script is saved first because that sets
		/// _targetDir, and the helper files are copied only after it succeeds. The stylesheet comes
		/// after the script because SaveCSSFile reuses _pageResult. NextPage then moves to the
		/// instruction page.
		/// </summary>
		private void buttonCreatePage_Click(object sender, EventArgs e)
		{
			if (SaveScriptFile())
			{
				// CopyFile and CopyFolder show their own errors and do not stop this sequence, so
				// a failed copy still lets the following steps run.
				CopyFile(_sourcePath + "email_functions.php", _targetDir + "\\email_functions.php");
				CopyFile(_sourcePath + "inc_captcha.php", _targetDir + "\\inc_captcha.php");
				CopyFolder(_sourcePath + "captcha", _targetDir+ "\\captcha");

				// SaveCSSFile rethrows its errors. An exception there leaves this handler, and the
				// tree refresh and the move to the instruction tab do not happen.
				SaveCSSFile();

				ListDirectory();

				// Create page is shown only on the second-to-last tab, so this moves to the
				// instruction tab.
				NextPage();
			}
		}

		/// <summary>
		/// An existing target file is overwritten. Errors are shown to the user and not reported to
		/// the caller.
		/// </summary>
		public void CopyFile(string sourcePath, string targetPath)
		{
			try
			{
				File.Copy(sourcePath, targetPath, true);
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		/// <summary>
		/// The folder tree is created first so that every file copy has an existing target folder.
		/// All matching files, at any depth, are copied and overwrite existing ones.
		/// </summary>
		public void CopyFolder(string sourcePath, string targetPath, string mask = "*.*")
		{
			try
			{
				Directory.CreateDirectory(targetPath);
				foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
				{
					// The target path is built by text replacement of the source prefix. Example:
					// source "...\Web\captcha" and subfolder "...\Web\captcha\a" give
					// "<target>\a".
					Directory.CreateDirectory(dirPath.Replace(sourcePath, targetPath));
				}

				//Copy all the files & Replaces any files with the same name
				foreach (string newPath in Directory.GetFiles(sourcePath, mask, SearchOption.AllDirectories))
				{
					File.Copy(newPath, newPath.Replace(sourcePath, targetPath), true);
				}
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		/// <summary>
		/// Save generated script page to selected folder
		/// </summary>
		private bool SaveScriptFile()
		{
			// Returns false when the dialog is cancelled or the write fails.
			// buttonCreatePage_Click then does nothing more.
			bool result = true;
			this.saveFileDialog.FileName = "";
			// The suggested name is the lower-cased output name, for example "en_subscribe.php".
			this.saveFileDialog.FileName = _outputFile;
			if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// The template is filled only after the dialog is confirmed, so cancelling
					// leaves _pageResult untouched.
					SaveTextToResultPage();
					// Encoding.UTF8 makes WriteAllText write a byte order mark at the start of the
					// file.
					System.IO.File.WriteAllText(this.saveFileDialog.FileName, this._pageResult, Encoding.UTF8);
					// Reached only after a successful write, so _targetDir always names a folder
					// that received a script.
					_targetDir = System.IO.Path.GetDirectoryName(this.saveFileDialog.FileName);
				}
				catch (Exception ex)
				{
					C_Exception.ShowException(ex, true);
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Save CSS file (emasubscribe.css) to selected folder with custom style texts
		/// </summary>
		private void SaveCSSFile()
		{
			// Each block below finds a selector, then the named property after it, then the next
			// ";", and replaces the whole "property: value;" text with a new one.
			int search_position = 0;
			int search_end = 0;
			// ToHtml gives a name for named colours and a hex code otherwise. Example: the default
			// font colour White gives "White", and FromArgb(187, 0, 0) gives "#BB0000".
			string font_color = ColorTranslator.ToHtml(this.panelFontColor.BackColor);
			string back_color = ColorTranslator.ToHtml(this.panelBackgroudColor.BackColor);

			try
			{
				// The stylesheet is read from the template folder, so every run starts from the
				// unchanged file.
				_pageResult = System.IO.File.ReadAllText(_sourcePath + _cssFileName);

				search_position = _pageResult.IndexOf("#backToMainPage a {", StringComparison.CurrentCultureIgnoreCase);
				if (search_position >=0)
				{
					// The property search is not limited to the selector's block. The first
					// "color:" after the selector is the one replaced.
					search_position = _pageResult.IndexOf("color:", search_position, StringComparison.CurrentCultureIgnoreCase);
					if (search_position >= 0)
					{
						search_end = _pageResult.IndexOf(";", search_position, StringComparison.CurrentCultureIgnoreCase);
						// When no ";" is found, search_end is -1 and the test fails, because 0 is
						// not greater than a non-negative position. The text is then left
						// unchanged.
						if (search_end + 1 > search_position)
						{
							_pageResult = _pageResult.Remove(search_position, search_end + 1 - search_position);
							_pageResult = _pageResult.Insert(search_position, "color: "+ font_color+";");
						}
					}
				}

				// The font colour goes to the back link and the description text. The background
				// colour goes to borders and the description background.
				search_position = _pageResult.IndexOf(".description {", StringComparison.CurrentCultureIgnoreCase);
				if (search_position >= 0)
				{
					search_position = _pageResult.IndexOf("color:", search_position, StringComparison.CurrentCultureIgnoreCase);
					if (search_position >= 0)
					{
						search_end = _pageResult.IndexOf(";", search_position, StringComparison.CurrentCultureIgnoreCase);
						if (search_end + 1 > search_position)
						{
							_pageResult = _pageResult.Remove(search_position, search_end + 1 - search_position);
							_pageResult = _pageResult.Insert(search_position, "color: " + font_color + ";");
						}
					}
				}

				// The body border takes the background colour.
				search_position = _pageResult.IndexOf("body {", StringComparison.CurrentCultureIgnoreCase);
				if (search_position >= 0)
				{
					search_position = _pageResult.IndexOf("border-color:", search_position, StringComparison.CurrentCultureIgnoreCase);
					if (search_position >= 0)
					{
						search_end = _pageResult.IndexOf(";", search_position, StringComparison.CurrentCultureIgnoreCase);
						if (search_end + 1 > search_position)
						{
							_pageResult = _pageResult.Remove(search_position, search_end + 1 - search_position);
							_pageResult = _pageResult.Insert(search_position, "border-color: " + back_color + ";");

						}
					}
				}

				// This second search for ".description {" restarts at the selector, because
				// search_position was moved past it by the font colour edit above.
				search_position = _pageResult.IndexOf(".description {", StringComparison.CurrentCultureIgnoreCase);
				if (search_position >= 0)
				{
					search_position = _pageResult.IndexOf("background-color:", search_position, StringComparison.CurrentCultureIgnoreCase);
					if (search_position >= 0)
					{
						search_end = _pageResult.IndexOf(";", search_position, StringComparison.CurrentCultureIgnoreCase);
						if (search_end + 1 > search_position)
						{
							_pageResult = _pageResult.Remove(search_position, search_end + 1 - search_position);
							_pageResult = _pageResult.Insert(search_position, "background-color: " + back_color + ";");
						}
					}

					// These searches continue from the previous match inside ".description {", so
					// the properties must appear in the order background-color, border-color,
					// border.
					search_position = _pageResult.IndexOf("border-color:", search_position, StringComparison.CurrentCultureIgnoreCase);
					if (search_position >= 0)
					{
						search_end = _pageResult.IndexOf(";", search_position, StringComparison.CurrentCultureIgnoreCase);
						if (search_end + 1 > search_position)
						{
							_pageResult = _pageResult.Remove(search_position, search_end + 1 - search_position);
							_pageResult = _pageResult.Insert(search_position, "border-color: " + back_color + ";");
						}
					}

					search_position = _pageResult.IndexOf("border: 1px solid", search_position, StringComparison.CurrentCultureIgnoreCase);
					if (search_position >= 0)
					{
						search_end = _pageResult.IndexOf(";", search_position, StringComparison.CurrentCultureIgnoreCase);
						if (search_end + 1 > search_position)
						{
							_pageResult = _pageResult.Remove(search_position, search_end + 1 - search_position);
							_pageResult = _pageResult.Insert(search_position, "border: 1px solid " + back_color + ";");
						}
					}

				}

				// The folder comes from the save dialog, so this must run after SaveScriptFile has
				// accepted a file name.
				System.IO.File.WriteAllText(System.IO.Path.GetDirectoryName(this.saveFileDialog.FileName) + "\\" + _cssFileName, this._pageResult, Encoding.UTF8);
			}
			catch (Exception)
			{
				
				// The error is passed on to buttonCreatePage_Click.
				throw;
			}		
		}

		private void buttonBack_Click(object sender, EventArgs e)
		{
			// On the first tab the index is left at 0.
			this.TabControlWPGenerator.SelectedIndex = this.TabControlWPGenerator.SelectedIndex > 0 ? this.TabControlWPGenerator.SelectedIndex - 1 : this.TabControlWPGenerator.SelectedIndex;
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			// Template values are loaded into the text boxes only when leaving the first tab.
			// Going back and forward again reloads them and discards edits.
			if (this.TabControlWPGenerator.SelectedIndex == 0)
			{
				LoadTextFromTemplate();
			}

			NextPage();
		}

		private void NextPage()
		{
			// NextPage stays on the last tab instead of moving past TabCount.
			this.TabControlWPGenerator.SelectedIndex = this.TabControlWPGenerator.SelectedIndex + 1 < this.TabControlWPGenerator.TabCount ? this.TabControlWPGenerator.SelectedIndex + 1 : this.TabControlWPGenerator.SelectedIndex;
		}

		/// <summary>
		/// With the five tabs in this form, tab 0 shows only Next, tab 3 shows Back and Create
		/// page, tab 4 shows only Back, and tabs 1 and 2 show Back and Next.
		/// </summary>
		private void SetNavigationButtonsState()
		{
			if (this.TabControlWPGenerator.SelectedIndex == 0)
			{
				this.buttonBack.Visible = false;
				this.buttonNext.Visible = true;
				this.buttonCreatePage.Visible = false;
			}
			else if (this.TabControlWPGenerator.SelectedIndex == this.TabControlWPGenerator.TabCount - 2)
			{
				this.buttonBack.Visible = true;
				this.buttonNext.Visible = false;
				this.buttonCreatePage.Visible = true;
			}
			else if (this.TabControlWPGenerator.SelectedIndex == this.TabControlWPGenerator.TabCount - 1)
			{
				this.buttonBack.Visible = true;
				this.buttonNext.Visible = false;
				this.buttonCreatePage.Visible = false;
			}
			else
			{
				this.buttonBack.Visible = true;
				this.buttonNext.Visible = true;
				this.buttonCreatePage.Visible = false;
			}
		}

		private void TabControlWPGenerator_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetNavigationButtonsState();
		}

		/// <summary>
		/// Also runs when LoadTextFromTemplate fills the box, so the checkbox follows the template
		/// value until the user changes it.
		/// </summary>
		private void textBox_unsubscribeURL_TextChanged(object sender, EventArgs e)
		{
			// A non-empty URL ticks the append box automatically and shows a sample link with the
			// subscriber address as a query parameter.
			if (!string.IsNullOrEmpty(this.textBox_unsubscribeURL.Text))
			{
				this.checkBoxAppendUnsURL.Checked = true;
				this.labelURLExample2.Text = this.textBox_unsubscribeURL.Text + "?UnsubscribeEmail=AnySubscriber@domainxyz.com";
			}
			else
			{
				this.checkBoxAppendUnsURL.Checked = false;
				this.labelURLExample2.Text = "";
			}
		}

		/// <summary>
		/// Opens Explorer on the folder of the file last chosen in the save dialog.
		/// </summary>
		private void buttonOpenFolder_Click(object sender, EventArgs e)
		{
			Process.Start("explorer.exe", System.IO.Path.GetDirectoryName(this.saveFileDialog.FileName));
		}

		private void textBoxFontColor_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Partial or invalid colour text while typing is ignored, and the panel keeps its
				// last valid colour.
				this.panelFontColor.BackColor = ColorTranslator.FromHtml(this.textBoxFontColor.Text);
			}
			catch (Exception)
			{		

			}
		}

		/// <summary>
		/// Works the same way as textBoxFontColor_TextChanged, but for the background panel.
		/// </summary>
		private void textBoxBackColor_TextChanged(object sender, EventArgs e)
		{
			try
			{
				this.panelBackgroudColor.BackColor = ColorTranslator.FromHtml(this.textBoxBackColor.Text);
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Also fires when the combo is bound in the constructor, so the SMTP group's visibility
		/// matches the first entry from the start.
		/// </summary>
		private void comboBoxEmailMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Only the "smtp" mode needs the downloaded mailer library. The instruction page
				// shows the download panel based on this flag.
				if (((KeyValuePair<string, string>)this.comboBoxEmailMode.SelectedItem).Value.ToLower() == "smtp")
				{
					this._phpMailerRequired = true;
					this.groupBoxSmtp.Visible = true;
				}
				else
				{
					this._phpMailerRequired = false;
					this.groupBoxSmtp.Visible = false;
				}
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		private void checkBoxSmtpAuthentication_CheckedChanged(object sender, EventArgs e)
		{
			// The user name and password boxes are shown only while authentication is ticked.
			this.panelSmtpAuthentication.Visible = this.checkBoxSmtpAuthentication.Checked;
		}

		private void buttonPhpMailer_Click(object sender, EventArgs e)
		{
			DownloadAndUnzipMailer();
		}

		private void DownloadAndUnzipMailer()
		{
			try
			{
				// An existing extracted folder is replaced only if the user confirms. Answering No
				// ends without downloading.
				if (Directory.Exists(this._targetDir+ "\\PHPMailer-master"))
				{
					if (I_MessageBox.Show(this, TalsaNix.Properties.Resources.PhpMailerExists, TalsaNix.Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo) == DialogResult.No)
					{
						return;
					}
				}

				// The download is asynchronous. Progress and extraction happen in the handlers
				// below, and extraction needs _targetDir from an earlier save.
				WebClient webClient = new C_WebClient(20000, 2);
				// Every download uses the same temporary file path, and its folder is created when
				// it is missing.
				this._tempFilePath = Path.GetTempPath()+@"\UtilStudio\SenderMatic\PHPMailer_zip_file\PHPMailer.zip";
				var tmpDir= Path.GetDirectoryName(this._tempFilePath);
				if (!Directory.Exists(tmpDir))
				{
					Directory.CreateDirectory(tmpDir);
				}

				webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
				webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
				// The third argument is the user token. It comes back as UserState in
				// webClient_DownloadFileCompleted, which opens the zip from it.
				webClient.DownloadFileAsync(new System.Uri(TalsaNix.Properties.Resources.UrlPhpMailerDownload), this._tempFilePath, this._tempFilePath);
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		/// <summary>
		/// Runs when the asynchronous download ends. If the zip cannot be read, for example after a
		/// failed download, the error is shown and nothing is extracted.
		/// </summary>
		private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			try
			{
				// UserState carries the temporary zip path passed to DownloadFileAsync.
				using (ZipFile archive = ZipFile.Read(e.UserState.ToString()))
				{
					archive.ExtractAll(this._targetDir, ExtractExistingFileAction.OverwriteSilently);

					if (e.UserState != null)
					{
						// Any top-level folder whose name starts with "PHPMailer-", other than
						// "PHPMailer-master" itself, is moved to "PHPMailer-master", replacing an
						// existing folder of that name. Example: "PHPMailer-main" becomes
						// "PHPMailer-master".
						var dirList = Directory.GetDirectories(this._targetDir);
						foreach (var folder in dirList)
						{
							if (Path.GetFileName(folder).StartsWith("PHPMailer-", StringComparison.CurrentCultureIgnoreCase)
								&& !string.Equals(Path.GetFileName(folder), "PHPMailer-master", StringComparison.CurrentCultureIgnoreCase))
							{
								//move contents of folder to prev folder
								var targetFolder = this._targetDir + @"\PHPMailer-master\";
								try
								{
									// Delete errors are ignored, for example when the folder does
									// not exist yet. MoveTo then throws into the outer catch if
									// the folder is still there.
									Directory.Delete(targetFolder, true);
								}
								catch
								{ }
								DirectoryInfo di = new DirectoryInfo(folder);
								di.MoveTo(targetFolder);
							}
						}
					}
				}

				// The tree is refreshed so it shows the extracted files.
				ListDirectory();
				this.labelDownloaded.Visible = true;
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		/// <summary>
		/// Shows _targetDir and fills the tree with its contents. Any failure, such as no folder
		/// having been saved yet, is ignored and leaves the tree as it was.
		/// </summary>
		private void ListDirectory()
		{
			try
			{
				this.textBoxTargetFolder.Text = this._targetDir;
				C_Functions.ListDirectory(this.treeViewFiles, this._targetDir);
				// Blanking the root text makes node paths relative to _targetDir, which
				// treeViewFiles_AfterSelect relies on.
				this.treeViewFiles.Nodes[0].Text = "";
				foreach (TreeNode node in treeViewFiles.Nodes)
				{
					node.Expand();
				}
			}
			catch
			{				
			}
		}
		
		private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			this.progressBar1.Visible = true;
			// ProgressPercentage runs from 0 to 100, matching the progress bar's range.
			this.progressBar1.Value = e.ProgressPercentage;
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(TalsaNix.Properties.Resources.Url_PhpMailer);
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		private void tabPageInstruction_Enter(object sender, EventArgs e)
		{
			// The mailer panel's visibility is set each time the instruction tab is entered, using
			// the mode selected on the SMTP tab.
			this.panelPhpMailer.Visible = this._phpMailerRequired;
		}

		private void textBoxTargetFolder_TextChanged(object sender, EventArgs e)
		{

		}

		private void checkBoxListFiles_CheckedChanged(object sender, EventArgs e)
		{
			this.panelPreview.Visible = this.checkBoxListFiles.Checked;
		}

		private void treeViewFiles_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Edit is reset first, so a node that cannot be edited leaves no earlier path behind.
			this.buttonEdit.Enabled = false;
			this._editFilePath = null;
			// Only files at the root or one level down can be edited, and not anything under the
			// PHPMailer folder. The root node text is set to "" in ListDirectory, so FullPath
			// starts with the separator. Example: _targetDir + "\\email_functions.php".
			if (e.Node.Level < 2 && e.Node.FullPath.IndexOf("PHPMailer")<=0)
			{
				this._editFilePath = this._targetDir + e.Node.FullPath;
				this.buttonEdit.Enabled = true;
			}
		}

		private void buttonEdit_Click(object sender, EventArgs e)
		{
			// Opens the file picked in the tree in a modal text editor, styled like this form's
			// button panel.
			FormTextEditor formTextEditor = new FormTextEditor();
			I_FormUtils.SetColorLineOnControl(formTextEditor, formTextEditor.panelButtons);
			formTextEditor.LoadFile(this._editFilePath);
			formTextEditor.ShowDialog(this);
		}

		private void textBox_EmailFrom_TextChanged(object sender, EventArgs e)
		{
			// The sender address is copied into the confirmation sender and SMTP user name on
			// every change, overwriting anything typed there.
			this.textBox_confirmationFromAddress.Text = this.textBox_EmailFrom.Text;
			// The SMTP user name box receives the same address even while it is hidden.
			this.textBoxSmtpUserName.Text = this.textBox_EmailFrom.Text;
		}

		private void FormWebPageGenerator_Load(object sender, EventArgs e)
		{
			// The demo link is shown only when its address responds while the form loads.
			this.linkLabelDemoUnsubscribe.Visible = C_Functions.UrlExists(TalsaNix.Properties.Resources.UrlDemoUnsubscription);
		}

		private void linkLabelDemoUnsubscribe_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(TalsaNix.Properties.Resources.UrlDemoUnsubscription);
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex, true);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components holds the designer-created parts, including the tab control, and is
			// disposed only when disposing is true.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout. Control texts and positions come from the form's resource file through
		/// ApplyResources, and the event handlers used above are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWebPageGenerator));
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.TabControlWPGenerator = new EasyEmailClient.C_TabControl(this.components);
			this.tabPageSubscribe = new System.Windows.Forms.TabPage();
			this.panelDemo = new System.Windows.Forms.Panel();
			this.linkLabelDemoUnsubscribe = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboBoxWebPageType = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.comboBoxContentType = new System.Windows.Forms.ComboBox();
			this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
			this.labelContentType = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tabPageUnsubscribe = new System.Windows.Forms.TabPage();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBoxColor = new System.Windows.Forms.GroupBox();
			this.textBoxBackColor = new System.Windows.Forms.TextBox();
			this.textBoxFontColor = new System.Windows.Forms.TextBox();
			this.labelColorFont = new System.Windows.Forms.Label();
			this.labelColorBack = new System.Windows.Forms.Label();
			this.buttonFontColor = new System.Windows.Forms.Button();
			this.panelFontColor = new System.Windows.Forms.Panel();
			this.buttonBackGroundColor = new System.Windows.Forms.Button();
			this.panelBackgroudColor = new System.Windows.Forms.Panel();
			this.groupBoxResult = new System.Windows.Forms.GroupBox();
			this.textBox_resultIncorrectEmail = new System.Windows.Forms.TextBox();
			this.label_resultIncorrectEmail = new System.Windows.Forms.Label();
			this.textBox_resultEmptyEmail = new System.Windows.Forms.TextBox();
			this.textBox_resultSuccess = new System.Windows.Forms.TextBox();
			this.label_resulSuccess = new System.Windows.Forms.Label();
			this.label_resultEmptyEmail = new System.Windows.Forms.Label();
			this.groupBoxPage = new System.Windows.Forms.GroupBox();
			this.textBox_SubmitText = new System.Windows.Forms.TextBox();
			this.label_SubmitText = new System.Windows.Forms.Label();
			this.textBox_pageDescription = new System.Windows.Forms.TextBox();
			this.label_pageDescription = new System.Windows.Forms.Label();
			this.textBox_pageLogoURL = new System.Windows.Forms.TextBox();
			this.textBox_pageTitle = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBoxBack = new System.Windows.Forms.GroupBox();
			this.label_backURL = new System.Windows.Forms.Label();
			this.label_backText = new System.Windows.Forms.Label();
			this.textBox_backURL = new System.Windows.Forms.TextBox();
			this.textBox_backText = new System.Windows.Forms.TextBox();
			this.tabPageEmail = new System.Windows.Forms.TabPage();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBoxConfirmation = new System.Windows.Forms.GroupBox();
			this.labelURLExample2 = new System.Windows.Forms.Label();
			this.labelURLExample = new System.Windows.Forms.Label();
			this.checkBoxAppendUnsURL = new System.Windows.Forms.CheckBox();
			this.textBox_unsubscribeURL = new System.Windows.Forms.TextBox();
			this.label_unsubscribeURL = new System.Windows.Forms.Label();
			this.textBox_confirmationMessageBody = new System.Windows.Forms.TextBox();
			this.label_confirmationMessageBody = new System.Windows.Forms.Label();
			this.textBox_confirmationSubject = new System.Windows.Forms.TextBox();
			this.textBox_confirmationFromAddress = new System.Windows.Forms.TextBox();
			this.label_confirmationFromAddress = new System.Windows.Forms.Label();
			this.label_confirmationSubject = new System.Windows.Forms.Label();
			this.groupBoxIncomingEmail = new System.Windows.Forms.GroupBox();
			this.labelEmailFrom = new System.Windows.Forms.Label();
			this.textBox_EmailFrom = new System.Windows.Forms.TextBox();
			this.textBox_recipientSubject = new System.Windows.Forms.TextBox();
			this.textBox_recipientAddress = new System.Windows.Forms.TextBox();
			this.label_recipientAddress = new System.Windows.Forms.Label();
			this.label_recipientSubject = new System.Windows.Forms.Label();
			this.tabPageSmtp = new System.Windows.Forms.TabPage();
			this.linkLabel3 = new System.Windows.Forms.LinkLabel();
			this.labelSmtpType = new System.Windows.Forms.Label();
			this.comboBoxEmailMode = new System.Windows.Forms.ComboBox();
			this.groupBoxSmtp = new System.Windows.Forms.GroupBox();
			this.comboBoxSmtpPort = new System.Windows.Forms.ComboBox();
			this.comboBoxSmtpSecure = new System.Windows.Forms.ComboBox();
			this.label12 = new System.Windows.Forms.Label();
			this.panelSmtpAuthentication = new System.Windows.Forms.Panel();
			this.textBoxSmtpPassword = new System.Windows.Forms.TextBox();
			this.labelSmtpPassword = new System.Windows.Forms.Label();
			this.textBoxSmtpUserName = new System.Windows.Forms.TextBox();
			this.labelSmtpUserName = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.checkBoxSmtpAuthentication = new System.Windows.Forms.CheckBox();
			this.textBoxSmtpServer = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.tabPageInstruction = new System.Windows.Forms.TabPage();
			this.checkBoxListFiles = new System.Windows.Forms.CheckBox();
			this.textBoxTargetFolder = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.panelPhpMailer = new System.Windows.Forms.Panel();
			this.labelDownloaded = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.buttonPhpMailer = new System.Windows.Forms.Button();
			this.buttonOpenFolder = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.panelPreview = new System.Windows.Forms.Panel();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.treeViewFiles = new System.Windows.Forms.TreeView();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonCreatePage = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonBack = new System.Windows.Forms.Button();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.TabControlWPGenerator.SuspendLayout();
			this.tabPageSubscribe.SuspendLayout();
			this.panelDemo.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPageUnsubscribe.SuspendLayout();
			this.groupBoxColor.SuspendLayout();
			this.groupBoxResult.SuspendLayout();
			this.groupBoxPage.SuspendLayout();
			this.groupBoxBack.SuspendLayout();
			this.tabPageEmail.SuspendLayout();
			this.groupBoxConfirmation.SuspendLayout();
			this.groupBoxIncomingEmail.SuspendLayout();
			this.tabPageSmtp.SuspendLayout();
			this.groupBoxSmtp.SuspendLayout();
			this.panelSmtpAuthentication.SuspendLayout();
			this.tabPageInstruction.SuspendLayout();
			this.panelPhpMailer.SuspendLayout();
			this.panelPreview.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// TabControlWPGenerator
			// 
			resources.ApplyResources(this.TabControlWPGenerator, "TabControlWPGenerator");
			this.TabControlWPGenerator.Controls.Add(this.tabPageSubscribe);
			this.TabControlWPGenerator.Controls.Add(this.tabPageUnsubscribe);
			this.TabControlWPGenerator.Controls.Add(this.tabPageEmail);
			this.TabControlWPGenerator.Controls.Add(this.tabPageSmtp);
			this.TabControlWPGenerator.Controls.Add(this.tabPageInstruction);
			this.TabControlWPGenerator.EnableTabCaptions = true;
			this.TabControlWPGenerator.Name = "TabControlWPGenerator";
			this.TabControlWPGenerator.OrderIndexOfSelectedPage = 4;
			this.TabControlWPGenerator.SelectedIndex = 0;
			this.TabControlWPGenerator.SelectedIndexChanged += new System.EventHandler(this.TabControlWPGenerator_SelectedIndexChanged);
			// 
			// tabPageSubscribe
			// 
			resources.ApplyResources(this.tabPageSubscribe, "tabPageSubscribe");
			this.tabPageSubscribe.BackColor = System.Drawing.Color.WhiteSmoke;
			this.tabPageSubscribe.Controls.Add(this.panelDemo);
			this.tabPageSubscribe.Controls.Add(this.label1);
			this.tabPageSubscribe.Controls.Add(this.groupBox1);
			this.tabPageSubscribe.Name = "tabPageSubscribe";
			// 
			// panelDemo
			// 
			resources.ApplyResources(this.panelDemo, "panelDemo");
			this.panelDemo.Controls.Add(this.linkLabelDemoUnsubscribe);
			this.panelDemo.Name = "panelDemo";
			// 
			// linkLabelDemoUnsubscribe
			// 
			resources.ApplyResources(this.linkLabelDemoUnsubscribe, "linkLabelDemoUnsubscribe");
			this.linkLabelDemoUnsubscribe.LinkColor = System.Drawing.Color.FromArgb(192, 0, 0);
			this.linkLabelDemoUnsubscribe.Name = "linkLabelDemoUnsubscribe";
			this.linkLabelDemoUnsubscribe.TabStop = true;
			this.linkLabelDemoUnsubscribe.UseCompatibleTextRendering = true;
			this.linkLabelDemoUnsubscribe.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDemoUnsubscribe_LinkClicked);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Name = "label1";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.comboBoxWebPageType);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.comboBoxContentType);
			this.groupBox1.Controls.Add(this.comboBoxLanguage);
			this.groupBox1.Controls.Add(this.labelContentType);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.ForeColor = System.Drawing.Color.Black;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// comboBoxWebPageType
			// 
			resources.ApplyResources(this.comboBoxWebPageType, "comboBoxWebPageType");
			this.comboBoxWebPageType.BackColor = System.Drawing.Color.White;
			this.comboBoxWebPageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWebPageType.ForeColor = System.Drawing.Color.Black;
			this.comboBoxWebPageType.FormattingEnabled = true;
			this.comboBoxWebPageType.Name = "comboBoxWebPageType";
			this.comboBoxWebPageType.SelectedIndexChanged += new System.EventHandler(this.comboBoxWebPageType_SelectedIndexChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.ForeColor = System.Drawing.Color.Black;
			this.label7.Name = "label7";
			// 
			// comboBoxContentType
			// 
			resources.ApplyResources(this.comboBoxContentType, "comboBoxContentType");
			this.comboBoxContentType.BackColor = System.Drawing.Color.White;
			this.comboBoxContentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxContentType.ForeColor = System.Drawing.Color.Black;
			this.comboBoxContentType.FormattingEnabled = true;
			this.comboBoxContentType.Name = "comboBoxContentType";
			this.comboBoxContentType.SelectedIndexChanged += new System.EventHandler(this.comboBoxContentType_SelectedIndexChanged);
			// 
			// comboBoxLanguage
			// 
			resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
			this.comboBoxLanguage.BackColor = System.Drawing.Color.White;
			this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLanguage.ForeColor = System.Drawing.Color.Black;
			this.comboBoxLanguage.FormattingEnabled = true;
			this.comboBoxLanguage.Name = "comboBoxLanguage";
			this.comboBoxLanguage.SelectedIndexChanged += new System.EventHandler(this.comboBoxLanguage_SelectedIndexChanged);
			// 
			// labelContentType
			// 
			resources.ApplyResources(this.labelContentType, "labelContentType");
			this.labelContentType.ForeColor = System.Drawing.Color.Black;
			this.labelContentType.Name = "labelContentType";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.ForeColor = System.Drawing.Color.Black;
			this.label5.Name = "label5";
			// 
			// tabPageUnsubscribe
			// 
			resources.ApplyResources(this.tabPageUnsubscribe, "tabPageUnsubscribe");
			this.tabPageUnsubscribe.BackColor = System.Drawing.Color.WhiteSmoke;
			this.tabPageUnsubscribe.Controls.Add(this.label3);
			this.tabPageUnsubscribe.Controls.Add(this.groupBoxColor);
			this.tabPageUnsubscribe.Controls.Add(this.groupBoxResult);
			this.tabPageUnsubscribe.Controls.Add(this.groupBoxPage);
			this.tabPageUnsubscribe.Controls.Add(this.groupBoxBack);
			this.tabPageUnsubscribe.ForeColor = System.Drawing.Color.Black;
			this.tabPageUnsubscribe.Name = "tabPageUnsubscribe";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.ForeColor = System.Drawing.Color.Black;
			this.label3.Name = "label3";
			// 
			// groupBoxColor
			// 
			resources.ApplyResources(this.groupBoxColor, "groupBoxColor");
			this.groupBoxColor.Controls.Add(this.textBoxBackColor);
			this.groupBoxColor.Controls.Add(this.textBoxFontColor);
			this.groupBoxColor.Controls.Add(this.labelColorFont);
			this.groupBoxColor.Controls.Add(this.labelColorBack);
			this.groupBoxColor.Controls.Add(this.buttonFontColor);
			this.groupBoxColor.Controls.Add(this.panelFontColor);
			this.groupBoxColor.Controls.Add(this.buttonBackGroundColor);
			this.groupBoxColor.Controls.Add(this.panelBackgroudColor);
			this.groupBoxColor.ForeColor = System.Drawing.Color.Black;
			this.groupBoxColor.Name = "groupBoxColor";
			this.groupBoxColor.TabStop = false;
			// 
			// textBoxBackColor
			// 
			resources.ApplyResources(this.textBoxBackColor, "textBoxBackColor");
			this.textBoxBackColor.Name = "textBoxBackColor";
			this.textBoxBackColor.TextChanged += new System.EventHandler(this.textBoxBackColor_TextChanged);
			// 
			// textBoxFontColor
			// 
			resources.ApplyResources(this.textBoxFontColor, "textBoxFontColor");
			this.textBoxFontColor.Name = "textBoxFontColor";
			this.textBoxFontColor.TextChanged += new System.EventHandler(this.textBoxFontColor_TextChanged);
			// 
			// labelColorFont
			// 
			resources.ApplyResources(this.labelColorFont, "labelColorFont");
			this.labelColorFont.ForeColor = System.Drawing.Color.Black;
			this.labelColorFont.Name = "labelColorFont";
			// 
			// labelColorBack
			// 
			resources.ApplyResources(this.labelColorBack, "labelColorBack");
			this.labelColorBack.ForeColor = System.Drawing.Color.Black;
			this.labelColorBack.Name = "labelColorBack";
			// 
			// buttonFontColor
			// 
			resources.ApplyResources(this.buttonFontColor, "buttonFontColor");
			this.buttonFontColor.BackColor = System.Drawing.Color.DarkGray;
			this.buttonFontColor.ForeColor = System.Drawing.Color.Black;
			this.buttonFontColor.Image = TalsaNix.Properties.Resources.PaletaW26;
			this.buttonFontColor.Name = "buttonFontColor";
			this.buttonFontColor.TabStop = false;
			this.buttonFontColor.UseVisualStyleBackColor = false;
			this.buttonFontColor.Click += new System.EventHandler(this.buttonFontColor_Click);
			// 
			// panelFontColor
			// 
			resources.ApplyResources(this.panelFontColor, "panelFontColor");
			this.panelFontColor.BackColor = System.Drawing.Color.White;
			this.panelFontColor.Name = "panelFontColor";
			this.panelFontColor.Click += new System.EventHandler(this.buttonFontColor_Click);
			// 
			// buttonBackGroundColor
			// 
			resources.ApplyResources(this.buttonBackGroundColor, "buttonBackGroundColor");
			this.buttonBackGroundColor.BackColor = System.Drawing.Color.DarkGray;
			this.buttonBackGroundColor.ForeColor = System.Drawing.Color.Black;
			this.buttonBackGroundColor.Image = TalsaNix.Properties.Resources.PaletaW26;
			this.buttonBackGroundColor.Name = "buttonBackGroundColor";
			this.buttonBackGroundColor.TabStop = false;
			this.buttonBackGroundColor.UseVisualStyleBackColor = false;
			this.buttonBackGroundColor.Click += new System.EventHandler(this.buttonBackGroundColor_Click);
			// 
			// panelBackgroudColor
			// 
			resources.ApplyResources(this.panelBackgroudColor, "panelBackgroudColor");
			this.panelBackgroudColor.BackColor = System.Drawing.Color.FromArgb(187, 0, 0);
			this.panelBackgroudColor.Name = "panelBackgroudColor";
			this.panelBackgroudColor.Click += new System.EventHandler(this.buttonBackGroundColor_Click);
			// 
			// groupBoxResult
			// 
			resources.ApplyResources(this.groupBoxResult, "groupBoxResult");
			this.groupBoxResult.Controls.Add(this.textBox_resultIncorrectEmail);
			this.groupBoxResult.Controls.Add(this.label_resultIncorrectEmail);
			this.groupBoxResult.Controls.Add(this.textBox_resultEmptyEmail);
			this.groupBoxResult.Controls.Add(this.textBox_resultSuccess);
			this.groupBoxResult.Controls.Add(this.label_resulSuccess);
			this.groupBoxResult.Controls.Add(this.label_resultEmptyEmail);
			this.groupBoxResult.ForeColor = System.Drawing.Color.Black;
			this.groupBoxResult.Name = "groupBoxResult";
			this.groupBoxResult.TabStop = false;
			// 
			// textBox_resultIncorrectEmail
			// 
			resources.ApplyResources(this.textBox_resultIncorrectEmail, "textBox_resultIncorrectEmail");
			this.textBox_resultIncorrectEmail.Name = "textBox_resultIncorrectEmail";
			// 
			// label_resultIncorrectEmail
			// 
			resources.ApplyResources(this.label_resultIncorrectEmail, "label_resultIncorrectEmail");
			this.label_resultIncorrectEmail.ForeColor = System.Drawing.Color.Black;
			this.label_resultIncorrectEmail.Name = "label_resultIncorrectEmail";
			// 
			// textBox_resultEmptyEmail
			// 
			resources.ApplyResources(this.textBox_resultEmptyEmail, "textBox_resultEmptyEmail");
			this.textBox_resultEmptyEmail.Name = "textBox_resultEmptyEmail";
			// 
			// textBox_resultSuccess
			// 
			resources.ApplyResources(this.textBox_resultSuccess, "textBox_resultSuccess");
			this.textBox_resultSuccess.Name = "textBox_resultSuccess";
			// 
			// label_resulSuccess
			// 
			resources.ApplyResources(this.label_resulSuccess, "label_resulSuccess");
			this.label_resulSuccess.ForeColor = System.Drawing.Color.Black;
			this.label_resulSuccess.Name = "label_resulSuccess";
			// 
			// label_resultEmptyEmail
			// 
			resources.ApplyResources(this.label_resultEmptyEmail, "label_resultEmptyEmail");
			this.label_resultEmptyEmail.ForeColor = System.Drawing.Color.Black;
			this.label_resultEmptyEmail.Name = "label_resultEmptyEmail";
			// 
			// groupBoxPage
			// 
			resources.ApplyResources(this.groupBoxPage, "groupBoxPage");
			this.groupBoxPage.Controls.Add(this.textBox_SubmitText);
			this.groupBoxPage.Controls.Add(this.label_SubmitText);
			this.groupBoxPage.Controls.Add(this.textBox_pageDescription);
			this.groupBoxPage.Controls.Add(this.label_pageDescription);
			this.groupBoxPage.Controls.Add(this.textBox_pageLogoURL);
			this.groupBoxPage.Controls.Add(this.textBox_pageTitle);
			this.groupBoxPage.Controls.Add(this.label2);
			this.groupBoxPage.Controls.Add(this.label4);
			this.groupBoxPage.ForeColor = System.Drawing.Color.Black;
			this.groupBoxPage.Name = "groupBoxPage";
			this.groupBoxPage.TabStop = false;
			// 
			// textBox_SubmitText
			// 
			resources.ApplyResources(this.textBox_SubmitText, "textBox_SubmitText");
			this.textBox_SubmitText.Name = "textBox_SubmitText";
			// 
			// label_SubmitText
			// 
			resources.ApplyResources(this.label_SubmitText, "label_SubmitText");
			this.label_SubmitText.ForeColor = System.Drawing.Color.Black;
			this.label_SubmitText.Name = "label_SubmitText";
			// 
			// textBox_pageDescription
			// 
			resources.ApplyResources(this.textBox_pageDescription, "textBox_pageDescription");
			this.textBox_pageDescription.Name = "textBox_pageDescription";
			// 
			// label_pageDescription
			// 
			resources.ApplyResources(this.label_pageDescription, "label_pageDescription");
			this.label_pageDescription.ForeColor = System.Drawing.Color.Black;
			this.label_pageDescription.Name = "label_pageDescription";
			// 
			// textBox_pageLogoURL
			// 
			resources.ApplyResources(this.textBox_pageLogoURL, "textBox_pageLogoURL");
			this.textBox_pageLogoURL.Name = "textBox_pageLogoURL";
			// 
			// textBox_pageTitle
			// 
			resources.ApplyResources(this.textBox_pageTitle, "textBox_pageTitle");
			this.textBox_pageTitle.Name = "textBox_pageTitle";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Name = "label2";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.ForeColor = System.Drawing.Color.Black;
			this.label4.Name = "label4";
			// 
			// groupBoxBack
			// 
			resources.ApplyResources(this.groupBoxBack, "groupBoxBack");
			this.groupBoxBack.Controls.Add(this.label_backURL);
			this.groupBoxBack.Controls.Add(this.label_backText);
			this.groupBoxBack.Controls.Add(this.textBox_backURL);
			this.groupBoxBack.Controls.Add(this.textBox_backText);
			this.groupBoxBack.ForeColor = System.Drawing.Color.Black;
			this.groupBoxBack.Name = "groupBoxBack";
			this.groupBoxBack.TabStop = false;
			// 
			// label_backURL
			// 
			resources.ApplyResources(this.label_backURL, "label_backURL");
			this.label_backURL.ForeColor = System.Drawing.Color.Black;
			this.label_backURL.Name = "label_backURL";
			// 
			// label_backText
			// 
			resources.ApplyResources(this.label_backText, "label_backText");
			this.label_backText.ForeColor = System.Drawing.Color.Black;
			this.label_backText.Name = "label_backText";
			// 
			// textBox_backURL
			// 
			resources.ApplyResources(this.textBox_backURL, "textBox_backURL");
			this.textBox_backURL.Name = "textBox_backURL";
			// 
			// textBox_backText
			// 
			resources.ApplyResources(this.textBox_backText, "textBox_backText");
			this.textBox_backText.Name = "textBox_backText";
			// 
			// tabPageEmail
			// 
			resources.ApplyResources(this.tabPageEmail, "tabPageEmail");
			this.tabPageEmail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.tabPageEmail.Controls.Add(this.label6);
			this.tabPageEmail.Controls.Add(this.groupBoxConfirmation);
			this.tabPageEmail.Controls.Add(this.groupBoxIncomingEmail);
			this.tabPageEmail.Name = "tabPageEmail";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.ForeColor = System.Drawing.Color.Black;
			this.label6.Name = "label6";
			// 
			// groupBoxConfirmation
			// 
			resources.ApplyResources(this.groupBoxConfirmation, "groupBoxConfirmation");
			this.groupBoxConfirmation.Controls.Add(this.labelURLExample2);
			this.groupBoxConfirmation.Controls.Add(this.labelURLExample);
			this.groupBoxConfirmation.Controls.Add(this.checkBoxAppendUnsURL);
			this.groupBoxConfirmation.Controls.Add(this.textBox_unsubscribeURL);
			this.groupBoxConfirmation.Controls.Add(this.label_unsubscribeURL);
			this.groupBoxConfirmation.Controls.Add(this.textBox_confirmationMessageBody);
			this.groupBoxConfirmation.Controls.Add(this.label_confirmationMessageBody);
			this.groupBoxConfirmation.Controls.Add(this.textBox_confirmationSubject);
			this.groupBoxConfirmation.Controls.Add(this.textBox_confirmationFromAddress);
			this.groupBoxConfirmation.Controls.Add(this.label_confirmationFromAddress);
			this.groupBoxConfirmation.Controls.Add(this.label_confirmationSubject);
			this.groupBoxConfirmation.ForeColor = System.Drawing.Color.Black;
			this.groupBoxConfirmation.Name = "groupBoxConfirmation";
			this.groupBoxConfirmation.TabStop = false;
			// 
			// labelURLExample2
			// 
			resources.ApplyResources(this.labelURLExample2, "labelURLExample2");
			this.labelURLExample2.ForeColor = System.Drawing.Color.Black;
			this.labelURLExample2.Name = "labelURLExample2";
			// 
			// labelURLExample
			// 
			resources.ApplyResources(this.labelURLExample, "labelURLExample");
			this.labelURLExample.ForeColor = System.Drawing.Color.Black;
			this.labelURLExample.Name = "labelURLExample";
			// 
			// checkBoxAppendUnsURL
			// 
			resources.ApplyResources(this.checkBoxAppendUnsURL, "checkBoxAppendUnsURL");
			this.checkBoxAppendUnsURL.Name = "checkBoxAppendUnsURL";
			this.checkBoxAppendUnsURL.UseVisualStyleBackColor = true;
			// 
			// textBox_unsubscribeURL
			// 
			resources.ApplyResources(this.textBox_unsubscribeURL, "textBox_unsubscribeURL");
			this.textBox_unsubscribeURL.Name = "textBox_unsubscribeURL";
			this.textBox_unsubscribeURL.TextChanged += new System.EventHandler(this.textBox_unsubscribeURL_TextChanged);
			// 
			// label_unsubscribeURL
			// 
			resources.ApplyResources(this.label_unsubscribeURL, "label_unsubscribeURL");
			this.label_unsubscribeURL.ForeColor = System.Drawing.Color.Black;
			this.label_unsubscribeURL.Name = "label_unsubscribeURL";
			// 
			// textBox_confirmationMessageBody
			// 
			resources.ApplyResources(this.textBox_confirmationMessageBody, "textBox_confirmationMessageBody");
			this.textBox_confirmationMessageBody.Name = "textBox_confirmationMessageBody";
			// 
			// label_confirmationMessageBody
			// 
			resources.ApplyResources(this.label_confirmationMessageBody, "label_confirmationMessageBody");
			this.label_confirmationMessageBody.ForeColor = System.Drawing.Color.Black;
			this.label_confirmationMessageBody.Name = "label_confirmationMessageBody";
			// 
			// textBox_confirmationSubject
			// 
			resources.ApplyResources(this.textBox_confirmationSubject, "textBox_confirmationSubject");
			this.textBox_confirmationSubject.Name = "textBox_confirmationSubject";
			// 
			// textBox_confirmationFromAddress
			// 
			resources.ApplyResources(this.textBox_confirmationFromAddress, "textBox_confirmationFromAddress");
			this.textBox_confirmationFromAddress.Name = "textBox_confirmationFromAddress";
			// 
			// label_confirmationFromAddress
			// 
			resources.ApplyResources(this.label_confirmationFromAddress, "label_confirmationFromAddress");
			this.label_confirmationFromAddress.ForeColor = System.Drawing.Color.Black;
			this.label_confirmationFromAddress.Name = "label_confirmationFromAddress";
			// 
			// label_confirmationSubject
			// 
			resources.ApplyResources(this.label_confirmationSubject, "label_confirmationSubject");
			this.label_confirmationSubject.ForeColor = System.Drawing.Color.Black;
			this.label_confirmationSubject.Name = "label_confirmationSubject";
			// 
			// groupBoxIncomingEmail
			// 
			resources.ApplyResources(this.groupBoxIncomingEmail, "groupBoxIncomingEmail");
			this.groupBoxIncomingEmail.Controls.Add(this.labelEmailFrom);
			this.groupBoxIncomingEmail.Controls.Add(this.textBox_EmailFrom);
			this.groupBoxIncomingEmail.Controls.Add(this.textBox_recipientSubject);
			this.groupBoxIncomingEmail.Controls.Add(this.textBox_recipientAddress);
			this.groupBoxIncomingEmail.Controls.Add(this.label_recipientAddress);
			this.groupBoxIncomingEmail.Controls.Add(this.label_recipientSubject);
			this.groupBoxIncomingEmail.ForeColor = System.Drawing.Color.Black;
			this.groupBoxIncomingEmail.Name = "groupBoxIncomingEmail";
			this.groupBoxIncomingEmail.TabStop = false;
			// 
			// labelEmailFrom
			// 
			resources.ApplyResources(this.labelEmailFrom, "labelEmailFrom");
			this.labelEmailFrom.Name = "labelEmailFrom";
			// 
			// textBox_EmailFrom
			// 
			resources.ApplyResources(this.textBox_EmailFrom, "textBox_EmailFrom");
			this.textBox_EmailFrom.Name = "textBox_EmailFrom";
			this.textBox_EmailFrom.TextChanged += new System.EventHandler(this.textBox_EmailFrom_TextChanged);
			// 
			// textBox_recipientSubject
			// 
			resources.ApplyResources(this.textBox_recipientSubject, "textBox_recipientSubject");
			this.textBox_recipientSubject.Name = "textBox_recipientSubject";
			// 
			// textBox_recipientAddress
			// 
			resources.ApplyResources(this.textBox_recipientAddress, "textBox_recipientAddress");
			this.textBox_recipientAddress.Name = "textBox_recipientAddress";
			// 
			// label_recipientAddress
			// 
			resources.ApplyResources(this.label_recipientAddress, "label_recipientAddress");
			this.label_recipientAddress.ForeColor = System.Drawing.Color.Black;
			this.label_recipientAddress.Name = "label_recipientAddress";
			// 
			// label_recipientSubject
			// 
			resources.ApplyResources(this.label_recipientSubject, "label_recipientSubject");
			this.label_recipientSubject.ForeColor = System.Drawing.Color.Black;
			this.label_recipientSubject.Name = "label_recipientSubject";
			// 
			// tabPageSmtp
			// 
			resources.ApplyResources(this.tabPageSmtp, "tabPageSmtp");
			this.tabPageSmtp.BackColor = System.Drawing.Color.WhiteSmoke;
			this.tabPageSmtp.Controls.Add(this.linkLabel3);
			this.tabPageSmtp.Controls.Add(this.labelSmtpType);
			this.tabPageSmtp.Controls.Add(this.comboBoxEmailMode);
			this.tabPageSmtp.Controls.Add(this.groupBoxSmtp);
			this.tabPageSmtp.Controls.Add(this.label10);
			this.tabPageSmtp.Name = "tabPageSmtp";
			// 
			// linkLabel3
			// 
			resources.ApplyResources(this.linkLabel3, "linkLabel3");
			this.linkLabel3.ForeColor = System.Drawing.Color.FromArgb(0, 81, 101);
			this.linkLabel3.Name = "linkLabel3";
			// 
			// labelSmtpType
			// 
			resources.ApplyResources(this.labelSmtpType, "labelSmtpType");
			this.labelSmtpType.Name = "labelSmtpType";
			// 
			// comboBoxEmailMode
			// 
			resources.ApplyResources(this.comboBoxEmailMode, "comboBoxEmailMode");
			this.comboBoxEmailMode.BackColor = System.Drawing.Color.White;
			this.comboBoxEmailMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEmailMode.ForeColor = System.Drawing.Color.Black;
			this.comboBoxEmailMode.FormattingEnabled = true;
			this.comboBoxEmailMode.Name = "comboBoxEmailMode";
			this.comboBoxEmailMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxEmailMode_SelectedIndexChanged);
			// 
			// groupBoxSmtp
			// 
			resources.ApplyResources(this.groupBoxSmtp, "groupBoxSmtp");
			this.groupBoxSmtp.Controls.Add(this.comboBoxSmtpPort);
			this.groupBoxSmtp.Controls.Add(this.comboBoxSmtpSecure);
			this.groupBoxSmtp.Controls.Add(this.label12);
			this.groupBoxSmtp.Controls.Add(this.panelSmtpAuthentication);
			this.groupBoxSmtp.Controls.Add(this.label11);
			this.groupBoxSmtp.Controls.Add(this.checkBoxSmtpAuthentication);
			this.groupBoxSmtp.Controls.Add(this.textBoxSmtpServer);
			this.groupBoxSmtp.Controls.Add(this.label15);
			this.groupBoxSmtp.ForeColor = System.Drawing.Color.Black;
			this.groupBoxSmtp.Name = "groupBoxSmtp";
			this.groupBoxSmtp.TabStop = false;
			// 
			// comboBoxSmtpPort
			// 
			resources.ApplyResources(this.comboBoxSmtpPort, "comboBoxSmtpPort");
			this.comboBoxSmtpPort.BackColor = System.Drawing.Color.White;
			this.comboBoxSmtpPort.ForeColor = System.Drawing.Color.Black;
			this.comboBoxSmtpPort.FormattingEnabled = true;
			this.comboBoxSmtpPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxSmtpPort.Items"),
            resources.GetString("comboBoxSmtpPort.Items1"),
            resources.GetString("comboBoxSmtpPort.Items2")});
			this.comboBoxSmtpPort.Name = "comboBoxSmtpPort";
			// 
			// comboBoxSmtpSecure
			// 
			resources.ApplyResources(this.comboBoxSmtpSecure, "comboBoxSmtpSecure");
			this.comboBoxSmtpSecure.BackColor = System.Drawing.Color.White;
			this.comboBoxSmtpSecure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSmtpSecure.ForeColor = System.Drawing.Color.Black;
			this.comboBoxSmtpSecure.FormattingEnabled = true;
			this.comboBoxSmtpSecure.Items.AddRange(new object[] {
            resources.GetString("comboBoxSmtpSecure.Items"),
            resources.GetString("comboBoxSmtpSecure.Items1"),
            resources.GetString("comboBoxSmtpSecure.Items2")});
			this.comboBoxSmtpSecure.Name = "comboBoxSmtpSecure";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.ForeColor = System.Drawing.Color.Black;
			this.label12.Name = "label12";
			// 
			// panelSmtpAuthentication
			// 
			resources.ApplyResources(this.panelSmtpAuthentication, "panelSmtpAuthentication");
			this.panelSmtpAuthentication.Controls.Add(this.textBoxSmtpPassword);
			this.panelSmtpAuthentication.Controls.Add(this.labelSmtpPassword);
			this.panelSmtpAuthentication.Controls.Add(this.textBoxSmtpUserName);
			this.panelSmtpAuthentication.Controls.Add(this.labelSmtpUserName);
			this.panelSmtpAuthentication.Name = "panelSmtpAuthentication";
			// 
			// textBoxSmtpPassword
			// 
			resources.ApplyResources(this.textBoxSmtpPassword, "textBoxSmtpPassword");
			this.textBoxSmtpPassword.Name = "textBoxSmtpPassword";
			// 
			// labelSmtpPassword
			// 
			resources.ApplyResources(this.labelSmtpPassword, "labelSmtpPassword");
			this.labelSmtpPassword.ForeColor = System.Drawing.Color.Black;
			this.labelSmtpPassword.Name = "labelSmtpPassword";
			// 
			// textBoxSmtpUserName
			// 
			resources.ApplyResources(this.textBoxSmtpUserName, "textBoxSmtpUserName");
			this.textBoxSmtpUserName.Name = "textBoxSmtpUserName";
			// 
			// labelSmtpUserName
			// 
			resources.ApplyResources(this.labelSmtpUserName, "labelSmtpUserName");
			this.labelSmtpUserName.ForeColor = System.Drawing.Color.Black;
			this.labelSmtpUserName.Name = "labelSmtpUserName";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.ForeColor = System.Drawing.Color.Black;
			this.label11.Name = "label11";
			// 
			// checkBoxSmtpAuthentication
			// 
			resources.ApplyResources(this.checkBoxSmtpAuthentication, "checkBoxSmtpAuthentication");
			this.checkBoxSmtpAuthentication.Name = "checkBoxSmtpAuthentication";
			this.checkBoxSmtpAuthentication.UseVisualStyleBackColor = true;
			this.checkBoxSmtpAuthentication.CheckedChanged += new System.EventHandler(this.checkBoxSmtpAuthentication_CheckedChanged);
			// 
			// textBoxSmtpServer
			// 
			resources.ApplyResources(this.textBoxSmtpServer, "textBoxSmtpServer");
			this.textBoxSmtpServer.Name = "textBoxSmtpServer";
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.ForeColor = System.Drawing.Color.Black;
			this.label15.Name = "label15";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.ForeColor = System.Drawing.Color.Black;
			this.label10.Name = "label10";
			// 
			// tabPageInstruction
			// 
			resources.ApplyResources(this.tabPageInstruction, "tabPageInstruction");
			this.tabPageInstruction.BackColor = System.Drawing.Color.WhiteSmoke;
			this.tabPageInstruction.Controls.Add(this.checkBoxListFiles);
			this.tabPageInstruction.Controls.Add(this.textBoxTargetFolder);
			this.tabPageInstruction.Controls.Add(this.label13);
			this.tabPageInstruction.Controls.Add(this.linkLabel2);
			this.tabPageInstruction.Controls.Add(this.panelPhpMailer);
			this.tabPageInstruction.Controls.Add(this.buttonOpenFolder);
			this.tabPageInstruction.Controls.Add(this.label8);
			this.tabPageInstruction.Controls.Add(this.panelPreview);
			this.tabPageInstruction.Name = "tabPageInstruction";
			this.tabPageInstruction.Enter += new System.EventHandler(this.tabPageInstruction_Enter);
			// 
			// checkBoxListFiles
			// 
			resources.ApplyResources(this.checkBoxListFiles, "checkBoxListFiles");
			this.checkBoxListFiles.Name = "checkBoxListFiles";
			this.checkBoxListFiles.UseVisualStyleBackColor = true;
			this.checkBoxListFiles.CheckedChanged += new System.EventHandler(this.checkBoxListFiles_CheckedChanged);
			// 
			// textBoxTargetFolder
			// 
			resources.ApplyResources(this.textBoxTargetFolder, "textBoxTargetFolder");
			this.textBoxTargetFolder.BackColor = System.Drawing.Color.WhiteSmoke;
			this.textBoxTargetFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxTargetFolder.Name = "textBoxTargetFolder";
			this.textBoxTargetFolder.ReadOnly = true;
			this.textBoxTargetFolder.TextChanged += new System.EventHandler(this.textBoxTargetFolder_TextChanged);
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// linkLabel2
			// 
			resources.ApplyResources(this.linkLabel2, "linkLabel2");
			this.linkLabel2.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
			this.linkLabel2.Name = "linkLabel2";
			// 
			// panelPhpMailer
			// 
			resources.ApplyResources(this.panelPhpMailer, "panelPhpMailer");
			this.panelPhpMailer.BackColor = System.Drawing.Color.FromArgb(252, 252, 252);
			this.panelPhpMailer.Controls.Add(this.labelDownloaded);
			this.panelPhpMailer.Controls.Add(this.progressBar1);
			this.panelPhpMailer.Controls.Add(this.linkLabel1);
			this.panelPhpMailer.Controls.Add(this.buttonPhpMailer);
			this.panelPhpMailer.Name = "panelPhpMailer";
			// 
			// labelDownloaded
			// 
			resources.ApplyResources(this.labelDownloaded, "labelDownloaded");
			this.labelDownloaded.Name = "labelDownloaded";
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// linkLabel1
			// 
			resources.ApplyResources(this.linkLabel1, "linkLabel1");
			this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(192, 0, 0);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabStop = true;
			this.linkLabel1.UseCompatibleTextRendering = true;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// buttonPhpMailer
			// 
			resources.ApplyResources(this.buttonPhpMailer, "buttonPhpMailer");
			this.buttonPhpMailer.BackColor = System.Drawing.Color.DarkGray;
			this.buttonPhpMailer.ForeColor = System.Drawing.Color.White;
			this.buttonPhpMailer.Name = "buttonPhpMailer";
			this.buttonPhpMailer.UseVisualStyleBackColor = false;
			this.buttonPhpMailer.Click += new System.EventHandler(this.buttonPhpMailer_Click);
			// 
			// buttonOpenFolder
			// 
			resources.ApplyResources(this.buttonOpenFolder, "buttonOpenFolder");
			this.buttonOpenFolder.BackColor = System.Drawing.Color.DarkGray;
			this.buttonOpenFolder.FlatAppearance.BorderSize = 0;
			this.buttonOpenFolder.ForeColor = System.Drawing.Color.White;
			this.buttonOpenFolder.Image = TalsaNix.Properties.Resources.Start20;
			this.buttonOpenFolder.Name = "buttonOpenFolder";
			this.buttonOpenFolder.UseVisualStyleBackColor = false;
			this.buttonOpenFolder.Click += new System.EventHandler(this.buttonOpenFolder_Click);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Name = "label8";
			// 
			// panelPreview
			// 
			resources.ApplyResources(this.panelPreview, "panelPreview");
			this.panelPreview.Controls.Add(this.buttonEdit);
			this.panelPreview.Controls.Add(this.treeViewFiles);
			this.panelPreview.Name = "panelPreview";
			// 
			// buttonEdit
			// 
			resources.ApplyResources(this.buttonEdit, "buttonEdit");
			this.buttonEdit.BackColor = System.Drawing.Color.DarkGray;
			this.buttonEdit.ForeColor = System.Drawing.Color.White;
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.UseVisualStyleBackColor = false;
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// treeViewFiles
			// 
			resources.ApplyResources(this.treeViewFiles, "treeViewFiles");
			this.treeViewFiles.BackColor = System.Drawing.Color.WhiteSmoke;
			this.treeViewFiles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeViewFiles.ForeColor = System.Drawing.Color.Gray;
			this.treeViewFiles.Name = "treeViewFiles";
			this.treeViewFiles.ShowRootLines = false;
			this.treeViewFiles.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFiles_AfterSelect);
			// 
			// colorDialog1
			// 
			this.colorDialog1.SolidColorOnly = true;
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.BackColor = System.Drawing.Color.DarkGray;
			this.buttonNext.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonNext.ForeColor = System.Drawing.Color.White;
			this.buttonNext.Image = TalsaNix.Properties.Resources.DBNextW26;
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.UseVisualStyleBackColor = false;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonCreatePage
			// 
			resources.ApplyResources(this.buttonCreatePage, "buttonCreatePage");
			this.buttonCreatePage.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
			this.buttonCreatePage.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCreatePage.ForeColor = System.Drawing.Color.White;
			this.buttonCreatePage.Name = "buttonCreatePage";
			this.buttonCreatePage.UseVisualStyleBackColor = false;
			this.buttonCreatePage.Click += new System.EventHandler(this.buttonCreatePage_Click);
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.BackColor = System.Drawing.Color.DarkGray;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.ForeColor = System.Drawing.Color.White;
			this.buttonClose.Image = TalsaNix.Properties.Resources.CancelW20;
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = false;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonBack
			// 
			resources.ApplyResources(this.buttonBack, "buttonBack");
			this.buttonBack.BackColor = System.Drawing.Color.DarkGray;
			this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonBack.ForeColor = System.Drawing.Color.White;
			this.buttonBack.Image = TalsaNix.Properties.Resources.DBPriorW26;
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.UseVisualStyleBackColor = false;
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// panelButtons
			// 
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Controls.Add(this.buttonClose);
			this.panelButtons.Controls.Add(this.buttonNext);
			this.panelButtons.Controls.Add(this.buttonCreatePage);
			this.panelButtons.Controls.Add(this.buttonBack);
			this.panelButtons.Name = "panelButtons";
			// 
			// FormWebPageGenerator
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.buttonClose;
			this.Controls.Add(this.TabControlWPGenerator);
			this.Controls.Add(this.panelButtons);
			this.Name = "FormWebPageGenerator";
			this.ShowFormFirst_IForm += new I_Form.ShowFormFirstFormHandler(this.FormWebPageGenerator_ShowFormFirst_IForm);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormWebPageGenerator_FormClosed);
			this.Load += new System.EventHandler(this.FormWebPageGenerator_Load);
			this.TabControlWPGenerator.ResumeLayout(false);
			this.tabPageSubscribe.ResumeLayout(false);
			this.tabPageSubscribe.PerformLayout();
			this.panelDemo.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabPageUnsubscribe.ResumeLayout(false);
			this.tabPageUnsubscribe.PerformLayout();
			this.groupBoxColor.ResumeLayout(false);
			this.groupBoxColor.PerformLayout();
			this.groupBoxResult.ResumeLayout(false);
			this.groupBoxResult.PerformLayout();
			this.groupBoxPage.ResumeLayout(false);
			this.groupBoxPage.PerformLayout();
			this.groupBoxBack.ResumeLayout(false);
			this.groupBoxBack.PerformLayout();
			this.tabPageEmail.ResumeLayout(false);
			this.tabPageEmail.PerformLayout();
			this.groupBoxConfirmation.ResumeLayout(false);
			this.groupBoxConfirmation.PerformLayout();
			this.groupBoxIncomingEmail.ResumeLayout(false);
			this.groupBoxIncomingEmail.PerformLayout();
			this.tabPageSmtp.ResumeLayout(false);
			this.tabPageSmtp.PerformLayout();
			this.groupBoxSmtp.ResumeLayout(false);
			this.groupBoxSmtp.PerformLayout();
			this.panelSmtpAuthentication.ResumeLayout(false);
			this.panelSmtpAuthentication.PerformLayout();
			this.tabPageInstruction.ResumeLayout(false);
			this.tabPageInstruction.PerformLayout();
			this.panelPhpMailer.ResumeLayout(false);
			this.panelPhpMailer.PerformLayout();
			this.panelPreview.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

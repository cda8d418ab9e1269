/*
 * Settings window that fills its drop-downs from resource-labelled dictionaries and, when the
 * program started in the OK state, binds its grids and fields to Program.Options, the main form's
 * account binding source and several database tables. The constructor runs three independent try
 * blocks, so a failure in one is shown and the later ones still run. SelectedSettingGroup picks
 * the tab page and outlines the matching left-panel button. VisibleTabsByAfterStartState hides
 * most of those buttons after a failed start. DataBindSmtp moves the SMTP fields onto one
 * C_SmtpOptions entry, and BindSmtpServerList refills the server combo from c_Options.
 */
using EasyEmailClient;
using FirebirdSql.Data.FirebirdClient;
using HtmlEditorClassLibrary;
using Microsoft.VisualBasic.Devices;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;


using UsFilterLib;

namespace TalsaNix
{
    public partial class FormSetting : I_Form
    {
        /// <summary>
        /// Shared options object taken from Program.Options in the constructor. Every binding here
        /// uses OnPropertyChanged, so an edit reaches this object as soon as the control's value
        /// changes, not only when focus leaves the control.
        /// </summary>
        C_Options c_Options;

        /// <summary>
        /// Rows of Table_Word. The table is created empty, wrapped in _bindingSourceWord and bound
        /// to the grid before it is filled.
        /// </summary>
        private DataTable _tabWord;

        private BindingSource _bindingSourceWord;

        /// <summary>
        /// Wraps Table_SubscriberList plus one extra blank row added in DataBind. It is the item
        /// source of the ColumnSubscriberList drop-down, so that column can offer an empty choice.
        /// </summary>
        private BindingSource _bindingSourceSubscriberList;

        private DataRowView _selectedWordRowView;

        /// <summary>
        /// Maps the localized command text shown in the word grid to the one-letter code stored in
        /// the row: "U" for unsubscribe, "S" for subscribe.
        /// </summary>
        private Dictionary<string, string> _commands;

        private Keys _lastKey;

        /// <summary>
        /// Language value read at construction. An empty stored value becomes "auto", so it always
        /// matches a value in the language combo.
        /// </summary>
        string originalLanguage;

        /// <summary>
        /// Set to true only in the finally of the constructor's set-up block, so it stays false
        /// while the language combo's data source and selected value are assigned. It becomes true
        /// even when that block throws.
        /// </summary>
        private bool _enableChangeLanguage;

        string _smtpUserName;

        /// <summary>
        /// Auto-import data module built over Program.DataModul in the constructor. DataBind binds
        /// the auto-import grid to its BindingSourceAutoImport before calling Load, so the loaded
        /// rows appear in the grid.
        /// </summary>
        C_DataModulAutoImport _dataModulAutoImport;

        /// <summary>
        /// Its Version.Major selects which HTML editor versions the constructor offers in
        /// comboBoxHtmlEditor.
        /// </summary>
        private C_WebBrowser c_webBrowser;

        private bool _restartIsRequired = false;

        private bool _enableChanges = false;

        /// <summary>
        /// Created anew on each BindSmtpServerList call over c_Options.SmtpOptionsList, and used as
        /// the server combo's data source.
        /// </summary>
        private BindingSource _bindingSourceSmtpList;

        private string _currentSmtpName;

        private System.ComponentModel.IContainer components;
        private C_TabControl c_NBTabControlSettings;
        private TabPage tabPageSMTPSetting;
        private TabPage tabPagePopImapSetting;
        private Button buttonIncServerDelete;
        private Button buttonIncServerAdd;
        private TabPage tabPageTestSetting;
        private TabPage tabPageUserSetting;
        private Button buttonSetOfUsers;
        private Button buttonPassword;
        private TabPage tabPageAdvancedSetting;
        private Button buttonSpamControlSetting;
        private CheckBox checkBoxShowCloseDialog;
        private CheckBox checkBoxSavePositions;
        private Panel panelBottom;
        private Button buttonSave;
        private Button buttonCancel;
        private FlowLayoutPanel panelLeftButtons;
        private Button buttonUserSetting;
        private Button buttonPopImapSetting;
        private Button buttonSMTPSetting;
        private I_DataGridView dataGridViewAccount;
        private TabPage tabPageWordSetting;
        private I_DataGridView i_DataGridViewWord;
        private Button buttonAddWord;
        private LinkLabel labelWordCaption;
        private Button buttonUnlock;
        private GroupBox groupBoxSMTP;
        private Panel panelOutgoingAuthentication;
        private TextBox textBoxSMTPLogin;
        private Label labelSMTPLogin;
        private TextBox textBoxSMTPPassword;
        private Label labelSMTPPassword;
        private CheckBox checkBoxOutgoingAuthentication;
        private Label label2;
        private CheckBox checkBoxOutgoingSsl;
        private Label label1;
        private Label labelSMTPPort;
        private Label labelServerName;
        private TextBox textBoxSMTPServerName;
        private GroupBox groupBoxSending;
        private NumericUpDown numericUpDownInterval;
        private RadioButton radioButtonSynchronous;
        private RadioButton radioButtonAsynchronous;
        private Label labelInterval;
        private TabPage tabPageToolsSetting;
        private Button buttonPageGenerator;
        private Button buttonWebGenerator;
        private TabPage tabPageBackupRestoreSetting;
        private Label label8;
        private SaveFileDialog saveFileDialog;
        private Button buttonBackupRestoreSetting;
        private OpenFileDialog openFileDialog;
        private Button buttonAdvancedSettings;
        private TabPage tabPageBasicSetting;
        private Button buttonBasicSetting;
        private Button buttonEditWord;
        private Label labelIncomingServer;
        private DataGridViewTextBoxColumn Account;
        private DataGridViewTextBoxColumn Description;
        private DataGridViewTextBoxColumn Pop_Server;
        private DataGridViewTextBoxColumn LoginName;
        private Panel panelThreadsCount;
        private Label label3;
        private NumericUpDown numericUpDownThreadsCount;
        private Button buttonLog;
        private ComboBox comboBoxLanguage;
        private Label labelLanguage;
        private Button buttonSpamControl;
        private TabPage tabPageLicenseSetting;
        private Button buttonLicense;
        private GroupBox groupBoxPurchase;
        private Button buttonPurchaseLicense;
        private GroupBox groupBoxLicenseActivation;
        private Button buttonLicenseActivation;
        private GroupBox groupBoxAboutApp;
        private Button buttonAboutApp;
        private Button buttonCheckForUpdate;
        private Panel panelBackup1;
        private Button buttonFolder;
        private GroupBox groupBoxAutoBackup;
        private NumericUpDown numericUpDownBackupLimit;
        private CheckBox checkBoxBackupLimit;
        private CheckBox checkBoxBackupDay;
        private CheckBox checkBoxAutoBackupQuestion;
        private CheckBox checkBoxAutoBackup;
        private Label labelBackupWait;
        private Button buttonRestore;
        private Button buttonBackup;
        private Button buttonBackupBrowse;
        private TextBox textBoxBackupPath;
        private Label label9;
        private Panel panelBackup2;
        private Button buttonBackup2;
        private Button buttonRestore2;
        private Label labelWait;
        private GroupBox groupBoxEmail;
        private TextBox textBoxToEmail;
        private Label labelToEmail;
        private Button buttonScripts;
        private Button buttonTestEmail;
        private ComboBox comboBoxSMTPPort;
        private Button buttonDeleteWord;
        private Button buttonIncServerTest;
        private Button buttonIncServerEdit;
        private GroupBox groupBoxHiddenFeatures;
        private Button buttonCreateDb;
        private Button buttonImportFactory;
        private Button buttonExportTemplates;
        private Button buttonImportFromXml;
        private Label label5;
        private NumericUpDown numericUpDownGroupInterval;
        private Label label4;
        private NumericUpDown numericUpDownGroupSize;
        private Label label7;
        private Label label6;
        private LinkLabel linkLabelSMTP;
        private Button buttonTurboSmtp;
        private LinkLabel linkLabel1;
        private Panel panelButtons;
        private TextBox textBoxBackupOutput;
        private C_TabControl c_TabControlSmtp;
        private TabPage tabPageSmtp;
        private Panel panelSmtp;
        private TabPage tabPageSmtpMode;
        private Panel panelSendingSettings;
        private TabPage tabPageEmailHeader;
        private Panel panelHeader;
        private GroupBox groupBoxFrom;
        private Label labelFromName;
        private TextBox textBoxFromName;
        private TextBox textBoxEmailFrom;
        private Label labelEmailFrom;
        private TextBox textBoxMailerName;
        private ComboBox comboBoxMailerMode;
        private Label labelMailerName;
        private Label labelMailerMode;
        private GroupBox groupBoxEmailHeader;
        private LinkLabel linkLabelListUnsubscribe;
        private CheckBox checkBoxListUnsubscribe;
        private GroupBox groupBoxHeaderExtensions;
        private DataGridView dataGridViewHeader;
        private Button buttonAutoImport;
        private TabPage tabPageAutoImport;
        private Button buttonAutoImpordEdit;
        private Button buttonAutoImpordTest;
        private Label label10;
        private Button buttonAutoImpordDelete;
        private I_DataGridView i_DataGridViewAutoImport;
        private Button buttonAutoImpordAdd;
        private LinkLabel labelAutoImport;
        private Label label11;
        private LinkLabel linkLabelPop;
        public Button buttonWordSetting;
        private DataGridViewTextBoxColumn ColumnSubject;
        private DataGridViewComboBoxColumn ColumnWordCommand;
        private DataGridViewComboBoxColumn ColumnSubscriberList;
        private DataGridViewTextBoxColumn ColumnWordSubsLGuid;
        private DataGridViewTextBoxColumn ColumnUnlocked;
        private DataGridViewComboBoxColumn ColumnImportSource;
        private DataGridViewTextBoxColumn ColumnImpUri;
        private DataGridViewCheckBoxColumn ColumnImportEnabled;
        private DataGridViewCheckBoxColumn ColumnErrorBreak;
        private DataGridViewTextBoxColumn ColumnEmail;
        private LinkLabel linkLabelSmtpNotWork;
        private LinkLabel linkLabelWarning465;
        private ComboBox comboBoxHtmlEditor;
        private CheckBox checkBoxHtmlCompatibilityAuto;
        private GroupBox groupBoxHtmlMode;
        private Label labelHtmlEmulation;
        private Label label13;
        private Button buttonInsertUnsubEmail;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn ColumnValue;
        private Panel panelSmtpList;
        private Label label12;
        private ComboBox comboBoxSmtpServerList;
        private Button buttonDeleteSmtp;
        private Button buttonAddSmtp;
        private Panel panelSmtpListInner;
        private Label labelSslMode;
        private ComboBox comboBoxSslOption;

        /// <summary>
        /// Starts as BasicSetting. The property setter replaces NullSetting with a group chosen
        /// from the start state.
        /// </summary>
        private settingGroup _selectedSettingGroup = settingGroup.BasicSetting;

        private string _textWordBegin = "";
        private string _textWordEnd = "";

        /// <summary>
        /// The constructor catches each stage on its own. If InitializeComponent throws, the error
        /// is shown and the later blocks still run.
        /// </summary>
        public FormSetting()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                C_Exception.ShowException(e, true);
            }

            // Reads the stored language, builds the lookup combos and sets the backup dialog
            // filter. An exception here skips the rest of the block but still reaches the finally.
            try
            {
                //
                // Get original language
                //
                originalLanguage = C_Functions.GetUserValueString("Language", "auto");
                // GetUserValueString already defaults to "auto". This check also covers a stored
                // value that exists but is empty, so SelectedValue below always has an entry to
                // match.
                if (string.IsNullOrEmpty(originalLanguage))
                {
                    originalLanguage = "auto";
                }

                // Keys are the localized display texts and values are culture codes.
                // Dictionary.Add throws on a duplicate key, so two resources with equal text would
                // end the block at that point.
                Dictionary<string, string> languages = new System.Collections.Generic.Dictionary<string, string>();
                languages.Add(Properties.Resources.LanguageAuto,  "auto");
                languages.Add(Properties.Resources.LanguageCzech, "cs-CZ");
                languages.Add(Properties.Resources.LanguageEn, "en-US");
                languages.Add(Properties.Resources.LanguageSk, "sk-SK");

                comboBoxLanguage.DisplayMember = "Key";
                comboBoxLanguage.ValueMember = "Value";
                // A BindingSource over a dictionary lists KeyValuePair items, which is why
                // DisplayMember "Key" and ValueMember "Value" resolve. SelectedValue is assigned
                // after DataSource because before that there are no items to match.
                comboBoxLanguage.DataSource = new System.Windows.Forms.BindingSource(languages, null);
                comboBoxLanguage.SelectedValue = originalLanguage;

                // Built here, before DataBind runs, because DataBind binds the auto-import grid to
                // this module's binding source.
                _dataModulAutoImport = new C_DataModulAutoImport(Program.DataModul);

                Dictionary<string, string> mailerModes = new System.Collections.Generic.Dictionary<string, string>();
                mailerModes.Add(Properties.Resources.MailerNone, "none");
                mailerModes.Add(Properties.Resources.MailerDefault, "default");
                mailerModes.Add(Properties.Resources.MailerUser, "user");
                mailerModes.Add(Properties.Resources.MailerRandom, "random");

                comboBoxMailerMode.DisplayMember = "Key";
                comboBoxMailerMode.ValueMember = "Value";
                comboBoxMailerMode.DataSource = new System.Windows.Forms.BindingSource(mailerModes, null);

                // The import-source column of the auto-import grid shows Key text and stores the
                // Value of each entry returned by BindImportSource.
                ColumnImportSource.DisplayMember = "Key";
                ColumnImportSource.ValueMember = "Value";
                ColumnImportSource.DataSource = C_DataModulAutoImport.BindImportSource();

                c_webBrowser = new C_WebBrowser();
                // Only the versions available for the installed browser's major version are
                // listed. The first of them is preselected further down.
                var avalableVersions = C_WebBrowser.GetAvailableVersions(c_webBrowser.Version.Major);

                comboBoxHtmlEditor.ValueMember = "Value";
                comboBoxHtmlEditor.DisplayMember = "Key";
                comboBoxHtmlEditor.DataSource = new System.Windows.Forms.BindingSource(avalableVersions, null);

                // The backup save dialog gets a filter matching the database engine. MsSqlCompact
                // and any other type keep the filter set by the designer.
                switch (C_Data.DatabaseType)
                {
                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                        saveFileDialog.Filter = Properties.Resources.BackupFilterMsSql;
                        break;
                    case C_DataModul.DatabaseTypeEnum.Firebird:
                        saveFileDialog.Filter = Properties.Resources.BackupFilterFirebird;
                        break;
                    case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                        break;
                    default:
                        break;
                }


                // Setting SelectedIndex to 0 throws when the version list is empty. The empty
                // catch then leaves the combo with no selection and lets the block continue.
                try
                {
                    comboBoxHtmlEditor.SelectedIndex = 0;
                }
                catch
                {
                }

                // Maps localized labels to MailKit SecureSocketOptions values. DataBindSmtp later
                // binds this combo's SelectedValue to the selected server's SslOption, so the enum
                // value itself is what gets stored.
                Dictionary<string, MailKit.Security.SecureSocketOptions> sslOptions = new System.Collections.Generic.Dictionary<string, MailKit.Security.SecureSocketOptions>();
                sslOptions.Add(Properties.Resources.SslOptionAuto, MailKit.Security.SecureSocketOptions.Auto);
                sslOptions.Add(Properties.Resources.SslOptionOnConnect, MailKit.Security.SecureSocketOptions.SslOnConnect);
                sslOptions.Add(Properties.Resources.SslOptionStartTls, MailKit.Security.SecureSocketOptions.StartTls);
                sslOptions.Add(Properties.Resources.SslOptionStartTlsIfAvailable, MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);

                comboBoxSslOption.DisplayMember = "Key";
                comboBoxSslOption.ValueMember = "Value";
                comboBoxSslOption.DataSource = new System.Windows.Forms.BindingSource(sslOptions, null);
            }
            catch (Exception e)
            {
                C_Exception.ShowException(e, true);
            }
            finally
            {
                // Runs whether or not the block above threw, so the flag is always set once
                // construction reaches this point.
                _enableChangeLanguage = true;
            }

            // Draws the separator lines, takes the options object and binds data. Errors here are
            // reported separately from the two blocks above.
            try
            {
                //
                // Set line on controls
                //
                I_FormUtils.SetColorLineOnControl(this, panelBottom);
                // Each call draws a colour line on one panel or tab page of this form, one call
                // per container listed.
                I_FormUtils.SetColorLineOnControl(this, tabPagePopImapSetting);
                I_FormUtils.SetColorLineOnControl(this, tabPageAutoImport);
                I_FormUtils.SetColorLineOnControl(this, tabPageWordSetting);
                I_FormUtils.SetColorLineOnControl(this, tabPageUserSetting);
                I_FormUtils.SetColorLineOnControl(this, tabPageAdvancedSetting);
                I_FormUtils.SetColorLineOnControl(this, panelBackup1);
                I_FormUtils.SetColorLineOnControl(this, panelBackup2);
                I_FormUtils.SetColorLineOnControl(this, tabPageToolsSetting);
                I_FormUtils.SetColorLineOnControl(this, tabPageLicenseSetting);
                I_FormUtils.SetColorLineOnControl(this, tabPageSMTPSetting);
                I_FormUtils.SetColorLineOnControl(this, panelButtons);
                I_FormUtils.SetColorLineOnControl(this, panelSmtp);
                I_FormUtils.SetColorLineOnControl(this, groupBoxHeaderExtensions);
                I_FormUtils.SetColorLineOnControl(this, panelSmtpListInner);

                //
                // Bind data
                //
                c_Options = Program.Options;


                // Only a normal start binds data and selects the basic page. Otherwise c_Options
                // is still assigned, but no control is bound to it and the grids stay empty.
                if (Program.AfterStartStateActual == Program.AfterStartState.OK)
                {
                    DataBind();
                    SelectedSettingGroup = settingGroup.BasicSetting;
                }

                // Called for every state. It returns at once for OK, so only a failed start
                // changes which buttons are visible.
                VisibleTabsByAfterStartState(Program.AfterStartStateActual);
            }
            catch (Exception e)
            {
                C_Exception.ShowException(e, true);
            }
        }

        /// <summary>
        /// After a failed start, hides every navigation button except basic settings and save.
        /// Backup/restore stays visible only when the database upgrade failed; BadConnection, for
        /// example, leaves it hidden.
        /// </summary>
        private void VisibleTabsByAfterStartState(Program.AfterStartState state)
        {
            if (state == Program.AfterStartState.OK) return;

            panelBackup1.Visible = false;
            // The second backup panel takes the first panel's place, and the wait label goes 10
            // pixels below it. For example, with Top 20 and Height 80 the label's Top becomes 110.
            panelBackup2.Top = panelBackup1.Top;
            panelBackup2.Visible = true;
            labelBackupWait.Top = panelBackup2.Top + panelBackup2.Height + 10;

            buttonScripts.Visible = false;
            buttonBasicSetting.Visible = true;
            buttonSMTPSetting.Visible = false;
            buttonPopImapSetting.Visible = false;
            buttonAutoImport.Visible = false;
            buttonWordSetting.Visible = false;
            buttonUserSetting.Visible = false;
            buttonLog.Visible = false;
            buttonWebGenerator.Visible = false;
            buttonSpamControl.Visible = false;
            // BadUpgradeDatabase keeps backup/restore reachable, matching the BackupRestoreSetting
            // page that SelectedSettingGroup picks for that state.
            buttonBackupRestoreSetting.Visible = state == Program.AfterStartState.BadUpgradeDatabase;
            buttonSave.Visible = true;
         
        }

        /// <summary>
        /// Selects a tab page of the settings tab control and gives only the matching left-panel
        /// button a 1-pixel border. Callers can pass NullSetting to let the start state decide.
        /// </summary>
        public settingGroup SelectedSettingGroup
        {
            get 
            { 
                return _selectedSettingGroup; 
            }
            set
            {
                // NullSetting resolves to Licence for BadConnection, BackupRestoreSetting for
                // BadUpgradeDatabase and BasicSetting otherwise. Each of these pages has a button
                // VisibleTabsByAfterStartState leaves visible in that state.
                if (value  == settingGroup.NullSetting)
                {
                    switch (Program.AfterStartStateActual)
                    {
                        case Program.AfterStartState.BadConnection:
                            value = settingGroup.Licence;
                            break;
                        case Program.AfterStartState.BadUpgradeDatabase:
                            value = settingGroup.BackupRestoreSetting;
                            break;
                        default:
                            value = settingGroup.BasicSetting;
                            break;
                    }
                }
            
                _selectedSettingGroup = value;

                // Fallback outline for any group value the switch below does not list. In that
                // case the selected tab page is left unchanged.
                Button outlinedButton = buttonSMTPSetting;

                switch (_selectedSettingGroup)
                {
                    case settingGroup.SMTPSetting:
                        outlinedButton = buttonSMTPSetting;
                        c_NBTabControlSettings.SelectedTab = tabPageSMTPSetting;
                        // DoEvents handles the pending messages from the tab change before
                        // SwitchToTab is called on this form.
                        Application.DoEvents();
                        this.SwitchToTab();
                        break;
                    case settingGroup.PopImapSetting:
                        outlinedButton = buttonPopImapSetting;
                        c_NBTabControlSettings.SelectedTab = tabPagePopImapSetting;
                        break;
                    case settingGroup.AutoImport:
                        outlinedButton = buttonAutoImport;
                        c_NBTabControlSettings.SelectedTab = tabPageAutoImport;
                        break;
                    case settingGroup.UserSetting:
                        outlinedButton = buttonUserSetting;
                        c_NBTabControlSettings.SelectedTab = tabPageUserSetting;
                        break;
                    case settingGroup.WordSetting:
                        outlinedButton = buttonWordSetting;
                        c_NBTabControlSettings.SelectedTab = tabPageWordSetting;
                        break;
                    // ToolsSetting and Tools show the same tab page but outline different buttons,
                    // the web generator and the spam control button respectively.
                    case settingGroup.ToolsSetting:
                        outlinedButton = buttonWebGenerator;
                        c_NBTabControlSettings.SelectedTab = tabPageToolsSetting;
                        break;

                    case settingGroup.BasicSetting:
                        outlinedButton = buttonBasicSetting;
                        c_NBTabControlSettings.SelectedTab = tabPageBasicSetting;
                        break;

                    case settingGroup.BackupRestoreSetting:
                        outlinedButton = buttonBackupRestoreSetting;
                        c_NBTabControlSettings.SelectedTab = tabPageBackupRestoreSetting;
                        break;

                    case settingGroup.Tools:
                        outlinedButton = buttonSpamControl;
                        c_NBTabControlSettings.SelectedTab = tabPageToolsSetting;
                        break;
                    case settingGroup.Licence:
                        outlinedButton = buttonLicense;
                        c_NBTabControlSettings.SelectedTab = tabPageLicenseSetting;
                        break;

                }

                // Only Button children are touched. The chosen button gets a 1-pixel flat border
                // and every other button gets 0, so exactly one stays outlined when it is among
                // them.
                foreach (Control control in panelLeftButtons.Controls)
                    if (control is Button)
                    {
                        if ((control as Button) == outlinedButton)
                        {
                            ((Button)control).FlatAppearance.BorderSize = 1;
                        }
                        else
                            ((Button)control).FlatAppearance.BorderSize = 0;
                    }
            }
        }

        /// <summary>
        /// Attaches controls to options and data. The order matters: grids get their binding
        /// sources before the tables are filled, and event handlers are attached before the fills
        /// that move positions. Any failure is shown and leaves the later bindings undone, except
        /// the auto-import part, which has its own catch.
        /// </summary>
        private void DataBind()
        {
            try
            {
                // Formatting is off and updates are written on every change, so each keystroke is
                // stored in TestEmailAddress.
                textBoxToEmail.DataBindings.Add("Text", c_Options, "TestEmailAddress", false, DataSourceUpdateMode.OnPropertyChanged);
                // At first the header grid shows the default SMTP options' header extensions.
                // DataBindSmtp swaps it to the selected server's list.
                dataGridViewHeader.AutoGenerateColumns = true;
                dataGridViewHeader.DataSource = c_Options.SmtpOptions.HeaderExtensions;

                ShowHideThreadsCountPanel();


                //
                // accounts
                //
                dataGridViewAccount.AutoGenerateColumns = false;
                dataGridViewAccount.DataSource = Program.FormMain.bindingSourceAccount;

                // Removing first keeps the handler attached once even if DataBind runs again.
                // Removing a handler that was never attached has no effect.
                Program.FormMain.bindingSourceAccount.PositionChanged -= bindingSourceAccount_PositionChanged;
                Program.FormMain.bindingSourceAccount.PositionChanged += bindingSourceAccount_PositionChanged;

                // Called after the handler is attached, so any position change the fill causes
                // also updates the account buttons.
                Program.FormMain.FillAccounts();

                //
                // word
                //

                _commands = new Dictionary<string, string>();
                _commands.Add(Properties.Resources.WordCommandUnsubscribe, "U");
                _commands.Add(Properties.Resources.WordCommandSubscribe, "S");
                ColumnWordCommand.DisplayMember = "Key";
                ColumnWordCommand.ValueMember = "Value";
                ColumnWordCommand.DataSource = new BindingSource(_commands, null);

                ////Subscriber list
                DataTable tabSubscriberList = new DataTable("Table_SubscriberList");
                // Loads every subscriber list row into a new table before it is wrapped for the
                // drop-down.
                Program.DataModul.Fill(tabSubscriberList, "Select * From Table_SubscriberList");

                _bindingSourceSubscriberList = new BindingSource(tabSubscriberList, null);
                _bindingSourceSubscriberList.AddingNew += bindingSourceSubscriberList_AddingNew;
                // Adds one blank row as its own entry in the list drop-down. The handler adds and fills
                // the row itself: through AddNew the list would be handed that row again and refuse it.
                bindingSourceSubscriberList_AddingNew(_bindingSourceSubscriberList, new System.ComponentModel.AddingNewEventArgs()); // pro @
                // Commits the added blank row so it appears as a normal item of the list and not
                // as a pending new row.
                _bindingSourceSubscriberList.EndEdit();

                // Rows show SubsL_Name and store SubsL_Guin in the word row's list column.
                ColumnSubscriberList.DisplayMember = "SubsL_Name";
                ColumnSubscriberList.ValueMember = "SubsL_Guin";
                ColumnSubscriberList.DataSource = _bindingSourceSubscriberList;

                // Created empty and filled only after the grid is bound, so the grid and the
                // PositionChanged handler see the rows through _bindingSourceWord.
                _tabWord = new DataTable("Table_Word");

                _bindingSourceWord = new BindingSource(_tabWord, null);
                _bindingSourceWord.PositionChanged += _bindingSourceWord_PositionChanged;

                _bindingSourceWord.AddingNew += _bindingSourceWord_AddingNew;

                i_DataGridViewWord.AutoGenerateColumns = false;
                i_DataGridViewWord.DataSource = _bindingSourceWord;

                Program.DataModul.Fill(_tabWord, "Select * From Table_Word");

                // A stored "BackupPath" value wins. Otherwise the default file is in the Backup
                // folder under C_Data.DataPath, with .FBK for Firebird and .BAK for other engines.
                textBoxBackupPath.Text = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticFbBackup.FBK");

                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                    textBoxBackupPath.Text = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticFbBackup.FBK");
                else textBoxBackupPath.Text = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticBackup.BAK");

                //
                // bind SMTP server configurations
                //
                BindSmtpServerList();

                // Called after the SMTP server list is bound and before the auto-import grid is
                // loaded.
                LoadBackupSettings();


                //
                // Autoimport connection
                //
                try
                {
                    // This inner try reports an auto-import failure by itself, and everything
                    // bound above stays in place.
                    i_DataGridViewAutoImport.AutoGenerateColumns = false;
                    i_DataGridViewAutoImport.DataSource = _dataModulAutoImport.BindingSourceAutoImport;

                    // Loads all Table_ImportSet rows into the module, whose binding source is
                    // already the grid's data source.
                    _dataModulAutoImport.Load("Select * From Table_ImportSet");
                }
                catch (Exception ex) { C_Exception.ShowException(ex, true); }

            }
            catch (Exception ex) { C_Exception.ShowException(ex, true); }
        }

        /// <summary>
        /// Moves every SMTP-related control onto one C_SmtpOptions object. Clearing comes first
        /// because WinForms throws when a second binding is added for a control property that is
        /// already bound.
        /// </summary>
        private void DataBindSmtp(C_SmtpOptions smtpOptions)
        {
            #region clear bindings
            textBoxSMTPServerName.DataBindings.Clear();
            comboBoxSMTPPort.DataBindings.Clear();
            textBoxSMTPLogin.DataBindings.Clear();
            textBoxSMTPPassword.DataBindings.Clear();
            checkBoxOutgoingAuthentication.DataBindings.Clear();
            checkBoxOutgoingSsl.DataBindings.Clear();
            checkBoxListUnsubscribe.DataBindings.Clear();
            radioButtonAsynchronous.DataBindings.Clear();
            numericUpDownInterval.DataBindings.Clear();
            numericUpDownThreadsCount.DataBindings.Clear();
            numericUpDownGroupSize.DataBindings.Clear();
            numericUpDownGroupInterval.DataBindings.Clear();
            textBoxEmailFrom.DataBindings.Clear();
            textBoxFromName.DataBindings.Clear();
            comboBoxMailerMode.DataBindings.Clear();
            textBoxMailerName.DataBindings.Clear();
            comboBoxSslOption.DataBindings.Clear();
            #endregion
            #region bind new
            textBoxSMTPServerName.DataBindings.Add("Text", smtpOptions, "Host", false, DataSourceUpdateMode.OnPropertyChanged);
            // Only the combo's Text is bound, so a typed port and a picked list entry both reach
            // Port through the same binding.
            comboBoxSMTPPort.DataBindings.Add("Text", smtpOptions, "Port", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxSMTPLogin.DataBindings.Add("Text", smtpOptions, "UserName", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxSMTPPassword.DataBindings.Add("Text", smtpOptions, "Password", false, DataSourceUpdateMode.OnPropertyChanged);
            checkBoxOutgoingAuthentication.DataBindings.Add("Checked", smtpOptions, "RequireAuthentication", false, DataSourceUpdateMode.OnPropertyChanged);
            checkBoxOutgoingSsl.DataBindings.Add("Checked", smtpOptions, "EnableSsl", false, DataSourceUpdateMode.OnPropertyChanged);
            checkBoxListUnsubscribe.DataBindings.Add("Checked", smtpOptions, "ListUnsubscribe", false, DataSourceUpdateMode.OnPropertyChanged);
            // Only the asynchronous radio button is bound. The synchronous button is its pair in
            // the group and shows the other state.
            radioButtonAsynchronous.DataBindings.Add("Checked", smtpOptions, "Asynchronously", false, DataSourceUpdateMode.OnPropertyChanged);
            numericUpDownInterval.DataBindings.Add("Value", smtpOptions, "MessageSendInterval", false, DataSourceUpdateMode.OnPropertyChanged);
            numericUpDownThreadsCount.DataBindings.Add("Value", smtpOptions, "ThreadsCount", false, DataSourceUpdateMode.OnPropertyChanged);
            numericUpDownGroupSize.DataBindings.Add("Value", smtpOptions, "GroupSize", false, DataSourceUpdateMode.OnPropertyChanged);
            numericUpDownGroupInterval.DataBindings.Add("Value", smtpOptions, "GroupInterval", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxEmailFrom.DataBindings.Add("Text", smtpOptions, "EmailFrom", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxFromName.DataBindings.Add("Text", smtpOptions, "NameFrom", false, DataSourceUpdateMode.OnPropertyChanged);
            // SelectedValue binds the stored codes "none", "default", "user" or "random", and the
            // combo shows their localized labels.
            comboBoxMailerMode.DataBindings.Add("SelectedValue", smtpOptions, "MailerMode", false, DataSourceUpdateMode.OnPropertyChanged);
            textBoxMailerName.DataBindings.Add("Text", smtpOptions, "MailerName", false, DataSourceUpdateMode.OnPropertyChanged);
            comboBoxSslOption.DataBindings.Add("SelectedValue", smtpOptions, "SslOption", false, DataSourceUpdateMode.OnPropertyChanged);
            #endregion

            dataGridViewHeader.DataSource = null;
            dataGridViewHeader.DataSource = smtpOptions.HeaderExtensions;

            // The four numeric fields are shown each time a server is bound.
            numericUpDownInterval.Visible = true;
            numericUpDownThreadsCount.Visible = true;
            numericUpDownGroupSize.Visible = true;
            numericUpDownGroupInterval.Visible = true;

        }

        /// <summary>
        /// Refreshes c_Options' server list and rebinds the combo with a new binding source.
        /// Selecting index 0 picks the first server. On an empty list that assignment throws, and
        /// the empty catch leaves the combo without a selection.
        /// </summary>
        private void BindSmtpServerList()
        {
            try
            {
                c_Options.GetSmtpServerList();
                _bindingSourceSmtpList = new BindingSource(c_Options.SmtpOptionsList, null);
                comboBoxSmtpServerList.DisplayMember = "Key";
                comboBoxSmtpServerList.ValueMember = "Value";
                comboBoxSmtpServerList.DataSource = _bindingSourceSmtpList;
                comboBoxSmtpServerList.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Keeps the incoming-server delete, edit and test buttons in step with the shared account
        /// binding source. They are enabled while it has a current row and disabled when it has
        /// none.
        /// </summary>
        private void bindingSourceAccount_PositionChanged(object sender, EventArgs e)
        {
            try
            {
                if (Program.FormMain.bindingSourceAccount.Current != null)
                {
                    buttonIncServerDelete.Enabled = true;
                    buttonIncServerEdit.Enabled = true;
                    buttonIncServerTest.Enabled = true;
                }
                else
                {
                    // With no current row the bindings are refreshed so the grid redraws its empty
                    // state before the buttons are disabled.
                    // Under Mono the refresh raises PositionChanged again, so this handler is off meanwhile.
                    Program.FormMain.bindingSourceAccount.PositionChanged -= bindingSourceAccount_PositionChanged;
                    Program.FormMain.bindingSourceAccount.ResetBindings(false);
                    Program.FormMain.bindingSourceAccount.PositionChanged += bindingSourceAccount_PositionChanged;
                    buttonIncServerDelete.Enabled = false;
                    buttonIncServerEdit.Enabled = false;
                    buttonIncServerTest.Enabled = false;
                    // Processes pending messages so the redrawn empty grid and the disabled
                    // buttons show at once.
                    Application.DoEvents();
                }
            }
            catch { }
        }
    }

}

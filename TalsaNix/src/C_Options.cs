/*
 * Holds the application's options as a designer component: SMTP server configurations, the test
 * email address, antispam mode and path, auto-backup settings and the address field mapping.
 * LoadOptions is the entry point. It rebuilds the SMTP dictionaries from stored "SmtpServer"
 * settings and loads the requested or default SMTP options. It then reads the test address and
 * antispam mode, sets the antispam path from the startup folder, and loads auto-backup and the
 * field mapping. SaveOptions writes each entry of SmtpOptionsList back through the same C_Settings
 * instance, along with the test address and antispam values. Most load and save steps swallow
 * exceptions, so a failure leaves the earlier or default values in place.
 */
using C_EmailEditor;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TalsaNix
{
    /// <summary>
    /// Deriving from Component lets the class be dropped on a form and disposed with that form's
    /// container.
    /// </summary>
    public class C_Options : Component, INotifyPropertyChanged
    {
        private C_UserRights _userRights;

        private C_SmtpOptions _smtpOptions = new C_SmtpOptions();

        /// <summary>
        /// Keyed by display name: the localized default label for the "*" entry, otherwise the
        /// stored setting name.
        /// </summary>
        private Dictionary<string, C_SmtpOptions> _smtpOptionsList = new Dictionary<string, C_SmtpOptions>();

        /// <summary>
        /// Maps the same display names as SmtpOptionsList to the stored setting key, which is "*"
        /// for the default server.
        /// </summary>
        private Dictionary<string, string> _smtpServerList = new Dictionary<string, string>();

        private string _testEmailAddress;

        private C_Settings _settings = new C_Settings();

        private C_AutoBackup _autoBackup;

        private C_FieldMapping.C_FieldsAttributes _fieldsMap = new C_FieldMapping.C_FieldsAttributes();

        /// <summary>
        /// Initial value only; LoadOptions replaces it with a full path under the startup folder.
        /// </summary>
        private string _antispamPath = "Spamassassin";

        private string _antispamMode = "LOCAL";

        private IContainer components;

        public C_Options()
        {
            InitializeComponent();
        }

        public C_Options(IContainer container)
        {
            // Registering with the container makes the container dispose this component along with
            // itself.
            container.Add(this);
            InitializeComponent();
        }
        public C_AutoBackup AutoBackup { get => _autoBackup; set => _autoBackup = value; }
        public C_FieldMapping.C_FieldsAttributes FieldsMap { get => _fieldsMap; set => _fieldsMap = value; }

        public C_FieldMapping.C_FieldsAttributes LoadFieldMapping()
        {
            // Replaces the current map with whatever LoadFieldsMapping returns for
            // "Table_Address_Fields" and hands the same object back to the caller.
            this._fieldsMap = C_FieldMapping.LoadFieldsMapping("Table_Address_Fields");
            return this._fieldsMap;
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, C_SmtpOptions> SmtpOptionsList { get => _smtpOptionsList; set => _smtpOptionsList = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, string> SmtpServerList { get => _smtpServerList; set => _smtpServerList = value; }

        public void LoadAutobackup()
        {
            try
            {
                // With no stored value a fresh C_AutoBackup is created. If deserialization does
                // not yield a C_AutoBackup, the existing _autoBackup is kept as it was, which may
                // be null. Any exception is ignored.
                object _autobackupString = C_Functions.GetUserValueString("AutoBackup", null);
                if (_autobackupString != null)
                {
                    C_AutoBackup loadedAutoBackup = C_Serialization.Deserialize(_autobackupString.ToString(), typeof(C_AutoBackup)) as C_AutoBackup;
                    if(loadedAutoBackup != null)
                    {
                        _autoBackup = loadedAutoBackup;
                    }
                }
                else
                {
                    _autoBackup = new C_AutoBackup();
                }
            }
            catch
            {

            }
        }
        public void SaveAutobackup()
        {
            try
            {
                // Serialization or storage errors are swallowed, so a failed save gives no
                // feedback.
                C_Functions.SetUserValue("AutoBackup", C_Serialization.Serialize(_autoBackup));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Read-only, because every load and save in this class goes through this single C_Settings
        /// instance.
        /// </summary>
        public C_Settings Settings { get => _settings; }

        public C_SmtpOptions SmtpOptions { get => _smtpOptions; set => _smtpOptions = value; }

        public C_UserRights UserRights { get => _userRights; set => _userRights = value; }
        [Bindable(true)]
        [Browsable(true)]
        public string TestEmailAddress { get => _testEmailAddress; set => _testEmailAddress = value; }
        [Bindable(true)]
        [Browsable(true)]
        public string AntispamMode { get => _antispamMode; set => _antispamMode = value; }
        [Bindable(true)]
        [Browsable(true)]
        public string AntispamPath { get => _antispamPath; set => _antispamPath = value; }

        public void LoadOptions(string smtpSettingName = null)
        {
            try
            {
                // Run in its own try so that a failure to build the server lists does not stop the
                // current SMTP options from loading.
                GetSmtpServerList();
            }
            catch
            {
            }
            try

            {
                // A null or empty name selects the default entry, which is stored under the key
                // "*".
                if (String.IsNullOrEmpty(smtpSettingName))
                {
                    SmtpOptions.LoadFromXml(_settings.GetValue("SmtpServer", "*"));
                }
                else
                {
                    SmtpOptions.LoadFromXml(_settings.GetValue("SmtpServer", smtpSettingName));
                    if (SmtpOptions == null)
                    {
                        SmtpOptions.LoadFromXml(_settings.GetValue("SmtpServer", "*"));
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the original error in a localized message and shows it. Loading then
                // continues with the remaining options.
                C_Exception.ShowException(new Exception(Properties.Resources.SmtpOptionsIncorrect, ex), true);
            }

            _testEmailAddress = _settings.GetValue("TestEmailAddress");

            // Always rebuilt from the startup folder, so the AntispamPath value written by
            // SaveOptions is not read back here.
            _antispamPath = Application.StartupPath + "\\SpamAssassin\\spamassassin.exe";
            _antispamMode = _settings.GetValue("AntispamMode");

            // Auto-backup and field mapping load last and do not depend on the SMTP steps above.
            LoadAutobackup();
            LoadFieldMapping();
        }


        public void SaveOptions()
        {
            // Each entry is stored under its SmtpOptionsName, or under "*" when it is flagged as
            // the default.
            foreach (KeyValuePair<string, C_SmtpOptions> option in SmtpOptionsList)
            {
                string _key = option.Value.SmtpOptionsName;
                if (option.Value.IsDefault)
                {
                    _key = "*";
                }
                _settings.SetValue("SmtpServer", _key, option.Value.ToXmlString(), 0);
            }
            _settings.SetValue("TestEmailAddress", TestEmailAddress, 0);
            _settings.SetValue("AntispamPath", this.AntispamPath, 0);
            _settings.SetValue("AntispamMode", this.AntispamMode, 0);
        }

        /// <summary>
        /// Rebuilds both dictionaries from the stored rows. For example, a row named "*" becomes
        /// the entry labelled with the SmtpServerDefault resource and has IsDefault set. A row
        /// named "Office" is added under "Office" only when the application type is Desktop or
        /// Template.
        /// </summary>
        public void GetSmtpServerList()
        {
            // Cleared first so that both lists reflect only what is currently stored.
            _smtpOptionsList.Clear();
            _smtpServerList.Clear();
            try
            {
                DataTable _smtpTable = _settings.GetValues("SmtpServer", null);
                foreach (DataRow _smtpRow in _smtpTable.Rows)
                {
                    // A per-row try, so bad XML or a duplicate display name skips only that row.
                    try
                    {
                        string key = C_Functions.GetFieldValueString(_smtpRow, "Set_Name");
                        string _value = C_Functions.GetFieldValueString(_smtpRow, "Set_Value");
                        C_SmtpOptions _smtpOptions = new C_SmtpOptions();
                        _smtpOptions.LoadFromXml(_value);
                        string _key = key;
                        if (key == "*")
                        {
                            _smtpOptions.IsDefault = true;
                            _key = Properties.Resources.SmtpServerDefault;
                        }
                        else
                        {
                            // Non-default servers are listed only in Desktop or Template mode.
                            // Other application types see just the default entry.
                            if (C_Data.ApplicationType != C_Data.ApplicationTypeEnum.Desktop && C_Data.ApplicationType != C_Data.ApplicationTypeEnum.Template)
                            {
                                continue;
                            }
                        }
                        _smtpOptionsList.Add(_key, _smtpOptions);
                        _smtpServerList.Add(_key, key);
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
            finally
            {
                // Always attempts to add a blank default entry. If a stored "*" row was already
                // loaded, Add throws on the duplicate key and the exception is ignored. The blank
                // entry therefore appears only when no stored default was loaded.
                try
                {
                    string key = "*";
                    string _key = key;
                    C_SmtpOptions _smtpOptions = new C_SmtpOptions();
                    if (key == "*")
                    {
                        _smtpOptions.IsDefault = true;
                        _key = Properties.Resources.SmtpServerDefault;
                    }
                    _smtpOptionsList.Add(_key, _smtpOptions);
                    _smtpServerList.Add(_key, key);
                }
                catch
                {

                }
            }
        }
        #region PropertyChanged implementation
        /// <summary>
        /// Event thrown on change of property values
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Prepare the eventargs for the Changed event
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The null check keeps raising the event from throwing when nothing has subscribed.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(
                   propertyName));
        }


        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}

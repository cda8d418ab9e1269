/*
 * FormMain is the application's main window. It owns the database module, plus the data modules
 * and binding sources that other windows bind to. It also drives the two long jobs: reading
 * incoming mail (ReadEmails, ReadAutoImport) and sending one campaign (RunCampaign, then
 * runCampaign_OnSentMessage and SendingFinished). The constructor builds the database module and
 * the C_UsLib client, FormMain_Load opens the connection and binds the scripts, and BindData
 * checks the schema, waits while an upgrade raises its start and stop events, then creates the
 * data modules and fills the accounts. Lup turns the licence code into an edition stored in
 * C_Data.ApplicationType, which later decides quotas, scheduling and which labels show. BusyMode
 * is the shared guard: IsBusy refuses a second read or send, and both jobs reset it to None in
 * their finally blocks.
 */
using C_EmailEditor;
using C_UsLib;
using EasyEmailClassLibrary;
using EasyEmailClient;
using FirebirdSql.Data.FirebirdClient;
using MimeKit;
using SenderMaticPublic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using UsLibMetro;
using Application = System.Windows.Forms.Application;
using Label = System.Windows.Forms.Label;

namespace TalsaNix
{

    public partial class FormMain : I_Form
    {
        /// <summary>
        /// When true, FormMain_Load shows labelDebug with debugEmail in its text; nothing else in
        /// this class reads the flag.
        /// </summary>
        public static bool isDebug = false;
        /// <summary>
        /// Only read by FormMain_Load, which puts "Debug: " in front of it for the debug label.
        /// </summary>
        public static string debugEmail = "tester@mail.example";
        /// <summary>
        /// Created by LoadModule with the edition codes and the purchase address; if it has no
        /// Instance, LoadModule ends the message loop.
        /// </summary>
        private C_UsLib.C_UsLibClientPublic _usLibClientPublic = null;

        #region class variables

        /// <summary>
        /// Script rows read through the settings connection, bound to bindingSourceScript and
        /// sorted by Set_Name; SaveScript writes its changes back through _dataModulScript.
        /// </summary>
        private DataTable _tableScript = null;
        private DataTable _tableTemplate = null;
        /// <summary>
        /// Filled by DataBindEmbeddedScript, which also adds a unique Set_Name constraint;
        /// RunCampaign reads it through TableEmbeddedScript when it prepares a campaign's scripts.
        /// </summary>
        private DataTable _tableEmbeddedScript = null;
        /// <summary>
        /// Built in BindDataModul from C_Data.ConnectionString. The other data modules and _log are
        /// created from it or its DbConnection, so it stays null when its constructor fails, and
        /// BindData then skips all of its work.
        /// </summary>
        private C_DataModul _dataModul = null;
        public C_DataModul DataModul => _dataModul;
        private C_DataModulSubscriber _dataModulSubscriber = null;
        private C_DataModulCampaign _dataModulCampaign = null;
        private C_DataModulAccount _dataModulAccount = null;
        private C_DataModulScript _dataModulScript = null;
        private C_DataModulEmbeddedScript _dataModulEmbeddedScript = null;
        private C_DataModulComputer _dataModulComputer = null;
        /// <summary>
        /// Created empty when the form is constructed, before any connection exists, and bound to
        /// bindingSourceSubscriber in BindData.
        /// </summary>
        private DataTable _tabSubscriber = C_DataModulSubscriber.CreateSubscriberDataTable(true);
        /// <summary>
        /// Never changed in this class, so Sent and Start events always update the running window.
        /// </summary>
        private bool _showSendingReport = true;
        /// <summary>
        /// Backing field for SelectedCampaignGroupId; nothing in this class besides that property
        /// reads or writes it.
        /// </summary>
        private string _selectedCampaignGroupId;
        /// <summary>
        /// Key of the current row of bindingSourceCampaignView, or 0 when that row is missing or
        /// has no key.
        /// </summary>
        private long _selectedCampaignGuin;
        private DataRowView _selectedUserRow;
        /// <summary>
        /// Stays true until Lup's one-time expiry and About dialogs have been dealt with; it is
        /// protected, so derived forms can see it.
        /// </summary>
        protected bool first = true;
        private C_UsLibPublic.C_Adwords adwords = new C_UsLibPublic.C_Adwords();
        /// <summary>
        /// Starts as None, so the first read or send is allowed.
        /// </summary>
        private BusyModeEnum _busyMode;

        /// <summary>
        /// None lets a read or send start. EmailReader and EmailSender make IsBusy return true and
        /// tell the user which job holds the window.
        /// </summary>
        public enum BusyModeEnum
        {
            None,
            EmailReader,
            EmailSender
        }

        /// <summary>
        /// Set by the upgrade start handler and cleared by the upgrade stop handler. BindData loops
        /// while it is true, and FormClosing and the incoming-mail tile refuse to go on.
        /// </summary>
        private bool _upgradeInProgress = false;

        /// <summary>
        /// A new sender is made for each run in RunCampaign, and the cancel button of the running
        /// window calls CancelAsyn on whichever instance is current.
        /// </summary>
        private C_RunCampaign runCampaign = null;

        /// <summary>
        /// Made fresh in each RunCampaign; runCampaign_OnSentMessage fills its counters and
        /// SendingFinished hides it.
        /// </summary>
        private FormCampaignRunning _formCampaignRunning = null;

        /// <summary>
        /// Stored by Lup. GetStatValue writes the diagnostic text into its ApplicationDetails, and
        /// ShowWebPage reads its Code, Type and details.
        /// </summary>
        protected C_AppInfo.TStatValue _statValue = null;
        /// <summary>
        /// When false, FormClosing lets the close go ahead at once, without closing child forms,
        /// asking the user or running the automatic backup.
        /// </summary>
        private bool _questionOnClose = true;

        /// <summary>
        /// The previous KeyDown event, kept to detect the Ctrl two-key chords.
        /// </summary>
        private KeyEventArgs _lastKeyArg = null;
        /// <summary>
        /// The previous key pressed while both Ctrl and Alt were down, kept for the Ctrl+Alt chord.
        /// </summary>
        private Keys _lastKey;

        /// <summary>
        /// One report window is reused across runs and made again only after it has been disposed.
        /// </summary>
        private FormSendingReport formSendingReport = null;
        /// <summary>
        /// Copied from the RunCampaign argument when a send starts, so that SendingFinished knows
        /// whether the run was interactive or scheduled.
        /// </summary>
        private C_RunCampaign.RunCampaignModeEnum _runCampaignMode = C_RunCampaign.RunCampaignModeEnum.Normal;

        /// <summary>
        /// Cache of query results for GetStatValue, in the order its switch expects. Once filled it
        /// is never refreshed.
        /// </summary>
        private List<string> counts = new List<string>();

        /// <summary>
        /// Created together with _dataModul in BindDataModul and stays null if that fails, which is
        /// why most calls to it sit inside their own try.
        /// </summary>
        private C_Log _log = null;

        /// <summary>
        /// Backing field for OpenFormsText; the property's setter also updates the header.
        /// </summary>
        private string _openFormsText;
        /// <summary>
        /// Backing field for MetroPanelVisible.
        /// </summary>
        private bool _metroPanelVisible;

        #endregion class variables
        #region constructor, data binding

        /// <summary>
        /// InitializeComponent must run first, because the OpenFormsText setter below writes to
        /// labelOpenAgend and the header buttons.
        /// </summary>
        public FormMain()
        {
            this.InitializeComponent();
            try
            {
                // Errors from binding and module loading are ignored at construction.
                // BindDataModul reports its own errors.
                this.BindDataModul();
                // LoadModule can call Application.ExitThread when the C_UsLib client has no
                // instance, but construction still finishes.
                LoadModule();
            }
            catch
            {
            }
            try
            {

                // Stores this window in the static I_FormUtils.topForm before any form is shown
                // through that helper.
                I_FormUtils.topForm = this;

                EasyEmailClassLibrary.C_IeSettings.IENavigationSound(false);

                // Setting the empty title runs the setter. The back and help buttons show only if
                // panelTopButtons is already visible, and the header colour is set to match.
                this.OpenFormsText = "";

            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// If the C_DataModul constructor throws, neither _dataModul nor _log is set. If only C_Log
        /// throws, _dataModul is set and _log stays null.
        /// </summary>
        public void BindDataModul()
        {
            try
            {
                _dataModul = new C_DataModul(C_Data.ConnectionString);
                this._log = new C_Log(this._dataModul);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        public DataTable TableEmbeddedScript
        {
            get
            {
                return _tableEmbeddedScript;
            }
            set
            {
                _tableEmbeddedScript = value;
            }
        }

        /// <summary>
        /// The steps run in a fixed order. The version check comes first and may start an upgrade
        /// or close the form. Then comes the wait for the upgrade, then the subscriber, campaign
        /// and account modules, the account fill and the subscriber binding. The saved window
        /// layout is applied last.
        /// </summary>
        public bool BindData()
        {
            bool ret = false;
            try
            {
                // Setting up the data modules and accounts requires the connection created in
                // BindDataModul. The return value reflects only the version check.
                if (_dataModul != null && _dataModul.DbConnection != null)
                {
                    try
                    {
                        // CheckDBVersion may run DoUpgrade, drop and recreate the database, or
                        // close this form. An exception here only makes ret false, and the steps
                        // below still run.
                        CheckDBVersion();
                        ret = true;
                    }
                    catch (Exception ex)
                    {
                        ret = false;
                        C_Exception.ShowException(ex, true);
                    }
                    string savedWaitText = null;
                    try
                    {
                        // The wait form's current text is saved so that it can be restored once
                        // the upgrade ends.
                        if (UpgradeInProgress)
                        {
                            // The shared wait window is made again if it was never created or was
                            // disposed, so the upgrade text has somewhere to appear.
                            if (Program.FormWait == null || Program.FormWait.IsDisposed)
                            {
                                Program.FormWait = new FormWait();
                            }
                            // The current label text is kept so that it can be restored after the
                            // wait loop.
                            savedWaitText = Program.FormWait.labelText.Text;
                            Program.FormWait.labelText.Text = Properties.Resources.UpgradeDBIsRunning;
                            Program.FormWait.progressBarWait.Visible = true;
                            Program.FormWait.Visible = true;
                        }
                    }
                    catch { }
                    // DoEvents keeps the message loop running, so the upgrade's start, step and
                    // stop events can update the UI. UpgradeInProgress is cleared only by the stop
                    // handler.
                    while (UpgradeInProgress)
                    {
                        Application.DoEvents();
                    }
                    try
                    {
                        // If nothing was saved, for example because no upgrade was running, the
                        // label text is left as it is.
                        if (!string.IsNullOrEmpty(savedWaitText))
                        {
                            Program.FormWait.labelText.Text = savedWaitText;
                        }
                        // The progress bar is hidden whether or not an upgrade ran. The empty
                        // catch covers a wait window that does not exist.
                        Program.FormWait.progressBarWait.Visible = false;
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Subscribers and campaigns share the main connection, while the account
                        // module is given the whole data module.
                        _dataModulSubscriber = new C_DataModulSubscriber(_dataModul.DbConnection);
                        _dataModulCampaign = new C_DataModulCampaign(_dataModul.DbConnection);
                        _dataModulAccount = new C_DataModulAccount(_dataModul);
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                    // This runs even if creating the modules above failed; FillAccounts then
                    // reports its own exception.
                    FillAccounts();
                    this.bindingSourceSubscriber.DataSource = this._tabSubscriber;
                    // The saved window size and position are applied after the data is bound.
                    LoadConfiguration();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            return ret;
        }

        public C_UsLib.C_UsLibClientPublic UsLibClientPublic
        {
            get
            {
                return _usLibClientPublic;
            }
        }
        /// <summary>
        /// Writes the static edition in C_Data. CheckScheduler, the quota in RunCampaign,
        /// ShowLicense and SetToSchedulingMode all read it later.
        /// </summary>
        protected void SetAppMode(C_Data.ApplicationTypeEnum appMode)
        {
            C_Data.ApplicationType = appMode;
        }

        /// <summary>
        /// Builds a one-line diagnostic string into _statValue.ApplicationDetails and returns
        /// _statValue. When _statValue is null, nothing is built and null is returned. Every
        /// failure is swallowed, so the text may be partial.
        /// </summary>
        public C_UsLib.C_AppInfo.TStatValue GetStatValue()
        {
            try
            {
                if (this._statValue != null)
                {

                    string statValue = "";
                    string serverName = "";
                    // Counts are read only through an open main connection; otherwise the text
                    // begins with "No connected".
                    if (_dataModul != null && _dataModul.DbConnection != null && _dataModul.DbConnection.State == ConnectionState.Open)
                    {


                        // The counts are queried only once per form instance. Later calls reuse
                        // the cached list, so the numbers show the state at the first call, not
                        // the current one.
                        if (counts.Count <= 0)
                        {
                            // The queries run on a separate connection from CloneDbConnection,
                            // which is opened here and closed in the finally below, so the shared
                            // connection is not used for them.
                            DbConnection cnClone = C_DataModul.CloneDbConnection(_dataModul.DbConnection, 20);
                            try
                            {
                                cnClone.Open();

                                string sql1 = "";
                                string sql2 = "";
                                // For a database type other than these two, sql1 stays empty. Any
                                // error from running it is swallowed by the inner catch, so sql2
                                // still runs.
                                switch (C_Data.DatabaseType)
                                {

                                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                                        sql1 = @"SELECT SERVERPROPERTY('productversion') CNT
UNION ALL
SELECT MAX(VerDB_VersionDB) CNT FROM Table_VersionDB
";
                                        break;
                                    case C_DataModul.DatabaseTypeEnum.Firebird:
                                        sql1 = @"SELECT MAX(VerDB_VersionDB) CNT FROM Table_VersionDB";
                                        break;
                                    default:

                                        break;

                                }

                                // Twelve counts come back in a fixed order. Rows with
                                // SentM_SentType 'F' are counted first and labelled Sent; all
                                // other rows, null included, are labelled Test.
                                sql2 = @"
SELECT COUNT(*) CNT FROM Table_Campaign
UNION ALL
SELECT COUNT(*) CNT FROM Table_Subscriber
UNION ALL
SELECT COUNT(*) CNT FROM Table_SubscriberList
UNION ALL
SELECT COUNT(*) CNT FROM Table_BlockList
UNION ALL
SELECT COUNT(*) CNT FROM Table_Pop
UNION ALL
SELECT COUNT(*) CNT FROM Table_SentMessage Where SentM_SentType = 'F'
UNION ALL
SELECT COUNT(*) CNT FROM Table_SentMessage Where SentM_SentType Is Null OR SentM_SentType <> 'F'
UNION ALL
SELECT COUNT(*) CNT FROM Table_IncomingEmail
UNION ALL
SELECT COUNT(*) CNT FROM Table_Template
UNION ALL
SELECT COUNT(*) CNT FROM Table_Imported
UNION ALL
SELECT COUNT(*) CNT FROM Table_unsubscribe
UNION ALL
SELECT COUNT(*) CNT FROM Table_Log
";
                                // One command object runs both queries, and only its text changes
                                // between them.
                                using (DbCommand cmd = C_DataModul.CreateDbCommand(sql1, cnClone))
                                {
                                    // If the version query fails, nothing is added for it, the
                                    // later entries shift down, and they get the wrong labels.
                                    try
                                    {
                                        using (DbDataReader reader = cmd.ExecuteReader())
                                        {
                                            while (reader.Read())
                                            {
                                                counts.Add(reader[0].ToString());
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    // The second query reuses the same command and connection, so
                                    // it still runs after the first query failed.
                                    cmd.CommandText = sql2;
                                    using (DbDataReader reader = cmd.ExecuteReader())
                                    {
                                        while (reader.Read())
                                        {
                                            counts.Add(reader[0].ToString());
                                        }
                                    }
                                    // ServerVersion is read while the clone is still open; the
                                    // Firebird branch below puts it at index 0.
                                    serverName = cnClone.ServerVersion;
                                }

                            }
                            catch
                            {
                            }
                            finally
                            {
                                try
                                {
                                    if (cnClone != null && cnClone.State == ConnectionState.Open)
                                    {
                                        cnClone.Close();
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // Firebird's first query returns only the data version, while the SQL
                            // Server query returns product version then data version. Inserting
                            // the connection's ServerVersion at index 0 makes both layouts match
                            // the switch below: 0=server, 1=data version, 2..13=the twelve counts
                            // of sql2 in order.
                            if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                            {
                                counts.Insert(0, serverName);
                            }
                        }

                        // The list index decides the label, so the row order in sql1 and sql2 must
                        // not change. For example, on Firebird the list is [ServerVersion,
                        // maxVersion, campaigns, subscribers, ...], which gives "Srv=...,
                        // DataV=..., Camp=..., Addr=...". Rows beyond index 13 are ignored.
                        for (int i = 0; i < counts.Count; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    statValue += string.Format("Srv={0}", counts[i]);
                                    break;
                                case 1:
                                    statValue += string.Format(", DataV={0}", counts[i]);
                                    break;
                                case 2:
                                    statValue += string.Format(", Camp={0}", counts[i]);
                                    break;
                                case 3:
                                    statValue += string.Format(", Addr={0}", counts[i]);
                                    break;
                                case 4:
                                    statValue += string.Format(", List={0}", counts[i]);
                                    break;
                                case 5:
                                    statValue += string.Format(", Block={0}", counts[i]);
                                    break;
                                case 6:
                                    statValue += string.Format(", Pop={0}", counts[i]);
                                    break;
                                case 7:
                                    statValue += string.Format(", Sent={0}", counts[i]);
                                    break;
                                case 8:
                                    statValue += string.Format(", Test={0}", counts[i]);
                                    break;
                                case 9:
                                    statValue += string.Format(", In={0}", counts[i]);
                                    break;
                                case 10:
                                    statValue += string.Format(", Templ={0}", counts[i]);
                                    break;
                                case 11:
                                    statValue += string.Format(", Aim={0}", counts[i]);
                                    break;
                                case 12:
                                    statValue += string.Format(", Un={0}", counts[i]);
                                    break;
                                case 13:
                                    statValue += string.Format(", Log={0}", counts[i]);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Later items keep their leading commas, so the text then reads like "No
                        // connected, L=..., P=...".
                        statValue += "No connected";
                    }
                    try
                    {
                        // ReadAutoImport writes this value after each auto-import. It is added
                        // only when present.
                        string autoImport = C_Functions.GetUserValueString("AutoImport", "");
                        if (!string.IsNullOrEmpty(autoImport))
                        {
                            statValue += ", AI=" + autoImport;
                        }
                    }
                    catch { }
                    try
                    {
                        // The stored language is added even when it is empty, which gives ", L=".
                        statValue += ", L=" + C_Functions.GetUserValueString("Language", "");
                    }
                    catch { }
                    string portName = "";
                    try
                    {
                        if (Program.Options != null)
                        {
                            // Port and SSL flag are combined, so port 587 with SSL on gives
                            // "587,S(True)". Without Options the part after "P=" stays empty.
                            portName = Program.Options.SmtpOptions.Port.ToString();
                            portName += ",S(" + Program.Options.SmtpOptions.EnableSsl.ToString() + ")";
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        statValue += ", P=" + portName;
                    }
                    catch { }
                    try
                    {
                        // While this append works, ApplicationDetails contains "Es=".
                        // ShowWebPage's case-insensitive search for "es=" then finds it and leaves
                        // out its "i" marker.
                        statValue += ", Es=" + C_Exception.SendingAgreement;
                    }
                    catch { }
                    // HTML-encoding covers only what has been built so far. The history and
                    // unknown-design values appended below stay unencoded.
                    try
                    {
                        // For example, an ampersand in the language value becomes "&amp;" in the
                        // stored details.
                        statValue = HttpUtility.HtmlEncode(statValue);
                    }
                    catch { }
                    try
                    {
                        statValue += ", History= " + C_Functions.GetUserValueString("ServerHistory", "");
                    }
                    catch
                    {
                    }
                    try
                    {
                        string unkn = C_Functions.GetUserValueString("UnknownDesignObject", null);
                        if (!string.IsNullOrEmpty(unkn))
                        {
                            statValue += ", " + unkn;
                        }
                    }
                    catch
                    {
                    }
                    // The last recorded exception text goes after the statistics.
                    string ex = C_Exception.GetLastException();
                    // The final text has the form "Server=<current server version>, <statistics>,
                    // <last exception>".
                    string programDetail = string.Format("Server={0}, {1}, {2}", C_Data.ServerVersionCurrent, statValue, ex);
                    _statValue.ApplicationDetails = programDetail;
                }
            }
            catch
            {
            }
            return _statValue;
        }

        /// <summary>
        /// Takes the licence stat value and applies it in order. The expiry dialog runs once, then
        /// the edition is set from the licence code, followed by the licence panel, the random
        /// timer and the adwords object. Finally, while first is still set, the About dialog runs.
        /// </summary>
        public void Lup(C_UsLib.C_AppInfo.TStatValue statValue)
        {
            this._statValue = statValue;
            // "first" controls the one-time expiry dialog. It stays true if the dialog returns
            // anything but OK, and the About dialog at the end then runs and clears it.
            if (first)
            {
                // The dialog is given the stat value and 14. Only an OK result clears the
                // first-run flag here.
                DialogResult dr = C_UsLibPublic.FormExpire.ShowModal(statValue, 14);
                first = dr != DialogResult.OK;

            }
            if (this._statValue != null)
            {
                if (_statValue.Valid)
                {
                    // The licence code chooses the edition, and unknown codes fall back to Free.
                    // An invalid licence is also Free, while a missing stat value is Trial.
                    switch (_statValue.Code.ToUpper())
                    {
                        // The code was upper-cased, so a stored "smt" or "Smp" still matches these
                        // cases.
                        case "SMT":
                            SetAppMode(C_Data.ApplicationTypeEnum.Trial);
                            break;
                        case "SMP":
                            SetAppMode(C_Data.ApplicationTypeEnum.Professional);
                            break;
                        case "SMW":
                            SetAppMode(C_Data.ApplicationTypeEnum.ProfessionalWeb);
                            break;
                        case "SMN":
                            SetAppMode(C_Data.ApplicationTypeEnum.Enterprise);
                            break;
                        case "SME":
                            SetAppMode(C_Data.ApplicationTypeEnum.EnterpriseWeb);
                            break;
                        case "SMG":
                            SetAppMode(C_Data.ApplicationTypeEnum.NGO);
                            break;
                        default:
                            SetAppMode(C_Data.ApplicationTypeEnum.Free);
                            break;
                    }
                    // ShowLicense prints C_Data.ApplicationType in its name label, so the edition
                    // must be set before it runs.
                    ShowLicense(_statValue);
                }
                else
                {
                    SetAppMode(C_Data.ApplicationTypeEnum.Free);
                    ShowLicense(_statValue);
                }
                // A new Random is made on each call. Its Next excludes the upper bound, so the
                // longest interval is 899999 ms.
                Random rand = new Random();
                // The timer interval is random between 4 and 15 minutes (240000–900000 ms), so the
                // first tick varies from run to run.
                timerAdwords.Interval = rand.Next(240000, 900000);
                timerAdwords.Enabled = true;
                try
                {
                    // The adwords object gets the same stat value. A failure there is ignored, and
                    // the timer keeps running.
                    adwords.StatValue = _statValue;
                    adwords.Enabled = true;
                }
                catch { }
            }
            else
            {
                // Without a stat value the edition is Trial, and ShowLicense, the timer and the
                // adwords object are all left alone.
                SetAppMode(C_Data.ApplicationTypeEnum.Trial);
            }
            if (first)
            {
                first = false;
                // The About dialog reads _statValue.ApplicationName, so this path expects a
                // non-null stat value.
                if (_statValue == null)
                {
                    GetStatValue();
                }
                FormAboutEma.ShowDialog(this, _statValue, true, 3000, _statValue.ApplicationName + " - " + C_Data.ApplicationType.ToString());
            }
        }

        public void LBad()
        {
        }

        public bool QuestionOnClose
        {
            get
            {
                return _questionOnClose;
            }
            set
            {
                _questionOnClose = value;
            }
        }

        /// <summary>
        /// Every edition takes the same steps. The computer is registered, and if it turns out to
        /// be the scheduler, scheduling mode starts without a confirmation.
        /// </summary>
        public void CheckScheduler()
        {
            switch (C_Data.ApplicationType)
            {
                case C_Data.ApplicationTypeEnum.Trial:
                case C_Data.ApplicationTypeEnum.Professional:
                case C_Data.ApplicationTypeEnum.ProfessionalWeb:
                    try
                    {
                        _dataModulComputer = new C_DataModulComputer(_dataModul);
                        // The returned row is given to the scheduler component before IsScheduler
                        // is read, so the check is made against this computer's registration.
                        this.c_EmaScheduler.CurrentComputerRow = _dataModulComputer.RegisterComputer(_dataModul, true, C_DataModulComputer.SaveModeEnum.None);
                        if (c_EmaScheduler.IsScheduler)
                        {
                            SetToSchedulingMode(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                    break;
                case C_Data.ApplicationTypeEnum.Enterprise:
                case C_Data.ApplicationTypeEnum.EnterpriseWeb:
                case C_Data.ApplicationTypeEnum.NGO:
                default:
                    try
                    {
                        _dataModulComputer = new C_DataModulComputer(_dataModul);
                        this.c_EmaScheduler.CurrentComputerRow = _dataModulComputer.RegisterComputer(_dataModul, true, C_DataModulComputer.SaveModeEnum.None);
                        if (c_EmaScheduler.IsScheduler)
                        {
                            SetToSchedulingMode(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Has no field of its own and reads and writes the scheduler component. ReadEmails and
        /// ReadAutoImport use it to decide whether dialogs may appear, and SetToSchedulingMode and
        /// SetToNormalMode change it.
        /// </summary>
        public bool SchedulingMode
        {
            get
            {
                return this.c_EmaScheduler.SchedulingEnabled;
            }
            set
            {
                this.c_EmaScheduler.SchedulingEnabled = value;
            }
        }

        /// <summary>
        /// Starts as Teal. The tile and link handlers set it to a tile's back colour before opening
        /// a form.
        /// </summary>
        Color _colorLine = Color.Teal;
        public Color ColorLine
        {
            get
            {
                return _colorLine;
            }
            set
            {
                _colorLine = value;
            }
        }

        /// <summary>
        /// When showCL is true, the header, the back button and the progress line take ColorLine,
        /// and the button's fore and back colours become equal. When false, the header and the
        /// progress line take panelMain's colour, and the back button keeps its colours.
        /// </summary>
        private void ShowTopHeaderColorLine(bool showCL)
        {
            if (showCL)
            {
                panelTopHeader.BackColor = ColorLine;
                buttonTopBack.BackColor = ColorLine;
                buttonTopBack.ForeColor = ColorLine;
                panelTopHeader.BackColor = ColorLine;
                ProgressInfo.ColorLine = ColorLine;
            }
            else
            {
                panelTopHeader.BackColor = panelMain.BackColor;
                ProgressInfo.ColorLine = panelMain.BackColor;
            }
        }

        /// <summary>
        /// Written only by the upgrade start and stop handlers in this class; callers read it to
        /// refuse or delay work.
        /// </summary>
        public bool UpgradeInProgress
        {
            set
            {
                _upgradeInProgress = value;
            }

            get
            {
                return _upgradeInProgress;
            }
        }

        /// <summary>
        /// The account dataset is cleared before it is filled with a null filter, so removed
        /// accounts do not linger. ReadEmails calls this just before it checks for accounts.
        /// </summary>
        public void FillAccounts()
        {
            try
            {
                c_DataSetAccount.Clear();
                _dataModulAccount.Fill(c_DataSetAccount, null);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// See BusyModeEnum. RunCampaign sets it through Program.FormMain, and ReadEmails sets it
        /// on this instance.
        /// </summary>
        public BusyModeEnum BusyMode
        {
            get
            {
                return _busyMode;
            }
            set
            {
                _busyMode = value;
            }
        }

        /// <summary>
        /// Shows the splash window modally and disposes it once it closes.
        /// </summary>
        private void SplashForm()
        {
            FormSplash form = new FormSplash();
            form.ShowDialog();
            form.Dispose();
        }

        /// <summary>
        /// Loads last saved form configuration from user application settings.
        /// </summary> 
        private void LoadConfiguration()
        {
            SettingUtils.LoadSizeAndPostion(this);
        }

        /// <summary>
        /// Saves actual configuration of the form to local user application settings.
        /// </summary>
        private void SaveConfiguration()
        {
            SettingUtils.SaveSizeAndPostion(this);
        }

        /// <summary>
        /// Kept current by bindingSourceUser_PositionChanged. It is null when the user list has no
        /// current row.
        /// </summary>
        public DataRowView SelectedUserRow
        {
            get
            {
                return _selectedUserRow;
            }
        }

        public string SelectedCampaignGroupId
        {
            get
            {
                return _selectedCampaignGroupId;
            }
            set
            {
                _selectedCampaignGroupId = value;
            }
        }

        /// <summary>
        /// Maintained by bindingSourceCampaignView_CurrentChanged; 0 means no campaign.
        /// </summary>
        public long SelectedCampaignGuin
        {
            get
            {
                return _selectedCampaignGuin;
            }
        }



        /// <summary>
        /// FormClosed follows only a close that FormClosing did not cancel, so the layout is saved
        /// and the temp folder removed once, on the real close.
        /// </summary>
        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveConfiguration();
            this.DeleteTempFolders();
        }

        /// <summary>
        /// The folder is a fixed subfolder of Path.GetTempPath() followed by
        /// Application.ProductName. It is deleted with everything under it.
        /// </summary>
        public void DeleteTempFolders()
        {
            try
            {
                // The temporary folder is removed on close. Failures are ignored because files may
                // still be locked.
                C_Functions.DeleteDirRecursively(Path.GetTempPath() + "EvraLia\\" + Application.ProductName + "\\");
            }
            catch
            {
            }
        }

        /// <summary>
        /// The setter always recomputes the header, even for an unchanged value. The constructor
        /// sets it to empty so that the header starts in a matching state.
        /// </summary>
        public string OpenFormsText
        {
            set
            {
                _openFormsText = value;
                labelOpenAgend.Text = value;
                // The back and help buttons appear when the top navigation is visible or a form
                // title is set. The header colour line follows the back button.
                buttonTopBack.Visible = panelTopButtons.Visible || !string.IsNullOrEmpty(value);
                this.buttonTopHelp.Visible = this.buttonTopBack.Visible;
                ShowTopHeaderColorLine(this.buttonTopBack.Visible);
            }

            get
            {
                return _openFormsText;
            }
        }

        /// <summary>
        /// The tile panel and the bottom panel are always shown or hidden together.
        /// </summary>
        public bool MetroPanelVisible
        {
            set
            {
                _metroPanelVisible = value;
                flowLayoutPanelMetro.Visible = _metroPanelVisible;
                this.panelBottom.Visible = _metroPanelVisible;
            }
            get
            {
                return _metroPanelVisible;
            }
        }


        /// <summary>
        /// Nav sections keep every top button except the current one. The current button and its
        /// spacer panel are hidden. Any other form type hides the whole button row.
        /// </summary>
        public void ShowPanelTopButtons(formTypeIndex aktualFormType)
        {
            Button buttonTopSelected = null;
            switch (aktualFormType)
            {
                // Noname selects no button, so all buttons and all four spacer panels show.
                case formTypeIndex.Noname:
                case formTypeIndex.Campaign:
                case formTypeIndex.Address:
                case formTypeIndex.BlockList:
                case formTypeIndex.Statistics:

                    // All four spacers are shown first, so a spacer hidden for the previous
                    // section comes back before the current section's spacer is hidden.
                    panelTopCampaignLeft.Visible = true;
                    panelTopAddressListLeft.Visible = true;
                    panelTopStatisticsLeft.Visible = true;
                    panelTopBlockListLeft.Visible = true;
                    if (aktualFormType == formTypeIndex.Campaign)
                    {
                        buttonTopSelected = buttonTopCampaign;
                        panelTopCampaignLeft.Visible = false;
                    }
                    if (aktualFormType == formTypeIndex.Address)
                    {
                        buttonTopSelected = buttonTopAddressList;
                        panelTopAddressListLeft.Visible = false;
                    }
                    if (aktualFormType == formTypeIndex.BlockList)
                    {
                        buttonTopSelected = buttonTopBlockList;
                        panelTopBlockListLeft.Visible = false;
                    }
                    if (aktualFormType == formTypeIndex.Statistics)
                    {
                        buttonTopSelected = buttonTopStatistics;
                        panelTopStatisticsLeft.Visible = false;
                    }
                    // Only Button controls are changed in this loop; the spacer panels follow the
                    // flags set above.
                    foreach (Control item in panelTopButtons.Controls)
                    {
                        if (item is Button button && button != buttonTopSelected)
                        {
                            item.Visible = true;
                        }
                    }
                    if (buttonTopSelected != null)
                    {
                        buttonTopSelected.Visible = false;
                    }
                    panelTopButtons.Visible = true;
                    break;
                default:
                    panelTopButtons.Visible = false;
                    break;
            }
            // A hidden button row is also disabled so that it cannot take input.
            panelTopButtons.Enabled = panelTopButtons.Visible;
        }

        /// <summary>
        /// The tile handlers share a pattern. CheckAvailability must pass, and then ColorLine is
        /// set before the form is shown. ShowTopHeaderColorLine uses the new colour the next time
        /// OpenFormsText is set.
        /// </summary>
        private void c_MetroButtonCampaign_Click(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonCampaign.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.Campaign);
            }
        }

        private void c_MetroButtonBlockList_Click(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonBlockList.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.BlockList);
            }
        }

        /// <summary>
        /// Opens the same help page as the header help button.
        /// </summary>
        private void c_MetroButtonHelp_Click(object sender, EventArgs e)
        {
            ShowWebHelp();
        }

        /// <summary>
        /// Opens the help address from the resources with the system's default handler.
        /// </summary>
        private static void ShowWebHelp()
        {
            System.Diagnostics.Process.Start(Properties.Resources.URL_TalsaNixHelpPage);
        }

        /// <summary>
        /// Closes the top child form through I_FormUtils, passing true.
        /// </summary>
        private void buttonTopBack_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseActualForm(true);
        }

        /// <summary>
        /// Settings open without CheckAvailability. The rights check is skipped when Options or
        /// UserRights is null. If the check throws, the error is shown and the settings still open.
        /// </summary>
        private void c_MetroButtonSettings_Click(object sender, EventArgs e)
        {
            try
            {
                if (Program.Options != null && Program.Options.UserRights != null)
                {
                    if (!Program.Options.UserRights.SettingsEditEnabled)
                    {
                        FormUserRestriction.ShowFormDialog();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            this.ColorLine = c_MetroButtonSettings.BackColor;
            I_FormUtils.ShowForm(formTypeIndex.Setting);
        }

        private void c_MetroButtonAddressList_Click(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonAddressList.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.Address);
            }
        }

        /// <summary>
        /// The colour is set before the upgrade check, so it changes even when reading is refused.
        /// Both the date dialog and the info dialog are shown.
        /// </summary>
        private void c_MetroButtonIncomingData_Click(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonIncomingData.BackColor;
                if (UpgradeIsRunning())
                {
                    return;
                }
                this.ReadEmails(true, true);
            }
        }

        private void c_MetroButtonStatistics_Click(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonStatistics.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.Statistics);
            }
        }

        /// <summary>
        /// The checks run in order: a running upgrade, then a Windows shutdown with fewer than two
        /// open forms, then the no-question flag, then open child forms, then the close question.
        /// Only after all of them does the automatic backup run.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Closing is refused while a database upgrade is running.
                e.Cancel = false;
                if (UpgradeIsRunning())
                {
                    e.Cancel = true;
                    return;
                }
                // On Windows shutdown with fewer than two open child forms, the close goes through
                // at once, with no prompt and no backup.
                if (e.CloseReason == CloseReason.WindowsShutDown)
                {
                    if (I_FormUtils.openFormsOrder.Count < 2)
                    {
                        return;
                    }
                }
                if (_questionOnClose == false)
                {
                    return;
                }
                // While a child form is open, closing the main window closes the top child instead
                // and cancels this close. Outside a shutdown, the child is closed; during a
                // shutdown the close is still cancelled.
                if (I_FormUtils.openFormsOrder.Count > 0)
                {
                    if (e.CloseReason != CloseReason.WindowsShutDown)
                    {
                        I_FormUtils.CloseActualForm(true);
                    }
                    e.Cancel = true;
                }
                else if (C_Functions.GetUserValueBoolean("ShowCloseDialog", true) && I_MessageBox.Show(this, I_Functions.getResourceString("CloseApplicationDialog"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    // Reached when the ShowCloseDialog user value is on, which is the default, and
                    // the user answers No.
                    e.Cancel = true;
                }
                // The automatic backup runs only when the close is really going ahead, the option
                // is enabled, and the connection is open.
                if (e.Cancel == false)
                {

                    //Auto bakup
                    try
                    {
                        if (_dataModul != null && _dataModul.DbConnection != null)
                        {
                            if (Program.Options != null && Program.Options.AutoBackup != null)
                            {
                                if (Program.Options.AutoBackup.Enabled)
                                {
                                    if (_dataModul.DbConnection.State == ConnectionState.Open)
                                    {
                                        // Without the question option the answer counts as Yes, so
                                        // the backup runs without asking.
                                        DialogResult dlResult = DialogResult.Yes;
                                        if (Program.Options.AutoBackup.ShowQuestion)
                                        {
                                            dlResult = I_MessageBox.Show(this, TalsaNix.Properties.Resources.AutoBackup, Properties.Resources.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                        }
                                        if (dlResult == DialogResult.Yes)
                                        {
                                            // deleteCount is never used. Old backups are limited
                                            // by the BackupLimit passed to BackupDatabaseAuto.
                                            if (Program.Options.AutoBackup.DeleteOld)
                                            {
                                                int deleteCount = Program.Options.AutoBackup.BackupLimit;
                                            }
                                            // This wait window is separate from Program.FormWait
                                            // and is shown only for the backup.
                                            var waitForm = new FormWait();
                                            waitForm.Text = "";
                                            waitForm.labelText.Text = Properties.Resources.AutoBackupProgress;

                                            try
                                            {
                                                waitForm.Show();
                                                // DoEvents lets the wait window paint before the
                                                // backup call starts.
                                                System.Windows.Forms.Application.DoEvents();
                                                // The BackupPath user value falls back to
                                                // C_Data.DefaultBackupPath.
                                                string pathRoot = C_Functions.GetUserValueString("BackupPath", C_Data.DefaultBackupPath);
                                                if (pathRoot != null)
                                                {
                                                    // The stored backup path includes a file name, so
                                                    // only its directory is passed on.
                                                    pathRoot = Path.GetDirectoryName(pathRoot);
                                                }
                                                // The file name pattern, the one-per-day option and
                                                // the backup limit are passed on as stored in the
                                                // options.
                                                C_DataModul.BackupDatabaseAuto(_dataModul.DbConnection, pathRoot, "SenderMaticFbBackup_{0}.FBK", Program.Options.AutoBackup.OnePerDay, Program.Options.AutoBackup.BackupLimit);
                                            }
                                            catch
                                            {
                                                // The rethrow sends the error to the outer catch,
                                                // after the finally has hidden and disposed the wait
                                                // window.
                                                throw;
                                            }
                                            finally
                                            {
                                                try
                                                {
                                                    waitForm.Visible = false;
                                                    waitForm.Dispose();
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed backup is shown, but e.Cancel stays false, so the window still
                        // closes.
                        C_Exception.ShowException(ex, true);
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        internal void bindingSourceCampaign_AddingNew(object sender, AddingNewEventArgs e)
        {
            // In each AddingNew handler the row is created here and given a random GUIN before it
            // is returned. This means the grid never holds a new row without its key. The windows call
            // the handler rather than BindingSource.AddNew: Mono's AddNew hands the returned row to the
            // DataView a second time, which refuses it.
            DataView newCampaignView = (DataView)bindingSourceCampaign.List;
            DataRowView NewRow = newCampaignView.AddNew();
            NewRow["Camp_GUIN"] = C_Functions.GetRandomId();
            // Both dates start at the same local time.
            NewRow["Camp_DateCreated"] = DateTime.Now;
            NewRow["Camp_DateModified"] = DateTime.Now;
            e.NewObject = NewRow;
            // Moving to the new row makes bound controls edit it at once.
            bindingSourceCampaign.Position = bindingSourceCampaign.List.IndexOf(NewRow);
        }

        /// <summary>
        /// Subscriber lists get only a key, and their other columns keep the table's defaults.
        /// </summary>
        internal void bindingSourceSubscriberList_AddingNew(object sender, AddingNewEventArgs e)
        {
            DataView newView = (DataView)bindingSourceSubscriberList.List;
            DataRowView NewRow = newView.AddNew();
            NewRow["SubsL_GUIN"] = C_Functions.GetRandomId();
            e.NewObject = NewRow;
            bindingSourceSubscriberList.Position = bindingSourceSubscriberList.List.IndexOf(NewRow);
        }

        internal void bindingSourceSubscriber_AddingNew(object sender, AddingNewEventArgs e)
        {
            DataView newView = (DataView)bindingSourceSubscriber.List;
            DataRowView NewRow = newView.AddNew();
            NewRow["Subs_GUIN"] = C_Functions.GetRandomId();
            // A new subscriber starts with a return count of 0.
            NewRow["Subs_ReturnCount"] = 0;
            e.NewObject = NewRow;
            bindingSourceSubscriber.Position = bindingSourceSubscriber.List.IndexOf(NewRow);
        }



        /// <summary>
        /// Unlike the other data module properties this one is settable, so another account module
        /// can replace the one made in BindData.
        /// </summary>
        public C_DataModulAccount DataModulAccount
        {
            get
            {
                return _dataModulAccount;
            }
            set
            {
                _dataModulAccount = value;
            }
        }



        public C_DataModulCampaign DataModulCampaign
        {
            get
            {
                return _dataModulCampaign;
            }
        }

        public C_DataModulSubscriber DataModulSubscriber
        {
            get
            {
                return _dataModulSubscriber;
            }
        }

        public C_DataModulScript DataModulScript
        {
            get
            {
                return _dataModulScript;
            }
        }

        /// <summary>
        /// The setter only replaces the field. bindingSourceSubscriber keeps the table it was given
        /// in BindData.
        /// </summary>
        public DataTable TabSubscriber
        {
            get
            {
                return _tabSubscriber;
            }
            set
            {
                _tabSubscriber = value;
            }
        }


        /// <summary>
        /// Browsable and Bindable make the table show in the designer's property grid and offer it
        /// for data binding.
        /// </summary>
        [Browsable(true), Bindable(true)]
        public DataTable TableTemplate
        {
            get
            {
                return _tableTemplate;
            }
            set
            {
                _tableTemplate = value;
            }
        }


        /// <summary>
        /// Campaign groups get only a key.
        /// </summary>
        internal void bindingSourceCampaignGroup_AddingNew(object sender, AddingNewEventArgs e)
        {
            DataView newView = (DataView)bindingSourceCampaignGroup.List;
            DataRowView NewRow = newView.AddNew();
            NewRow["CampG_GUIN"] = C_Functions.GetRandomId();
            e.NewObject = NewRow;
            bindingSourceCampaignGroup.Position = bindingSourceCampaignGroup.List.IndexOf(NewRow);
        }

        private void bindingSourceCampaign_CurrentChanged(object sender, EventArgs e)
        {
            // Mono's chained BindingSource keeps the list it took first (stale once the campaign
            // table is filled again or a row is added); setting its DataMember takes it anew.
            bindingSourceCampaignSubscriberList.DataMember = "";
            bindingSourceCampaignSubscriberList.DataMember = "RelationCampaign_SubscriberList";
        }

        /// <summary>
        /// Passes the end of a resize on to the form currently open in the main window.
        /// </summary>
        private void FormMain_ResizeEnd(object sender, EventArgs e)
        {
            I_FormUtils.ResizeEndActualForm();
        }

        internal void bindingSourceAccount_AddingNew(object sender, AddingNewEventArgs e)
        {
            DataView newView = (DataView)bindingSourceAccount.List;
            DataRowView NewRow = newView.AddNew();
            // New mail accounts default to the INBOX folder, keep messages on the server, and use
            // text authentication.
            NewRow["Pop_GUIN"] = C_Functions.GetRandomId();
            NewRow["Pop_Folder"] = "INBOX";
            NewRow["Pop_FolderFriendly"] = "Inbox";
            NewRow["Pop_DeleteMessage"] = false;
            // New accounts also start with the password remembered and "Inbox" as the folder name
            // shown to the user.
            NewRow["Pop_RememberPassword"] = true;
            NewRow["Pop_AuthenticationMethod"] = "TEXT";
            e.NewObject = NewRow;
            bindingSourceAccount.Position = bindingSourceAccount.List.IndexOf(NewRow);
        }

        /// <summary>
        /// Clicking the progress line opens its detail form.
        /// </summary>
        private void i_ProgressInfo1_Click(object sender, EventArgs e)
        {
            I_FormUtils.ProgressInfoShowDetailForm();
        }

        private void labelAbout_Click(object sender, EventArgs e)
        {
            I_FormUtils.ShowForm(formTypeIndex.About);
        }

        /// <summary>
        /// ReadEmails and RunCampaign both read this before starting. An unknown enum value counts
        /// as not busy and shows nothing.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                // Reading IsBusy has a side effect. When a reader or sender is running, it shows a
                // message box telling the user which one is active.
                bool ret = true;
                switch (BusyMode)
                {
                    case BusyModeEnum.None:
                        ret = false;
                        break;
                    case BusyModeEnum.EmailReader:
                        I_MessageBox.Show(this, Properties.Resources.ReaderIsRunning);
                        break;
                    case BusyModeEnum.EmailSender:
                        I_MessageBox.Show(this, Properties.Resources.SenderIsRunning);
                        break;
                    default:
                        ret = false;
                        break;
                }
                return ret;
            }
        }


        /// <summary>
        /// The method returns false when the user stops after auto-import or is sent to the word
        /// settings. Otherwise it returns true, including when busy or when no accounts exist, so a
        /// send goes ahead.
        /// </summary>
        public bool ReadEmails(bool showDateDialog, bool showInfoDialog)
        {
            bool ret = true;
            if (!IsBusy)
            {

                BusyMode = BusyModeEnum.EmailReader;
                try
                {
                    // The dialog is created even when it is not shown, because its StartDate is
                    // passed to C_EmailReader below.
                    FormEmailReader formStartRead = new FormEmailReader();
                    // Without the dialog, reading starts from now and auto-import is on.
                    FormEmailReader.TEmailReaderMode readMode = FormEmailReader.TEmailReaderMode.ReadEmailsFromNow;
                    DialogResult dResult = DialogResult.OK;
                    bool autoImport = true;
                    if (showDateDialog)
                    {
                        dResult = formStartRead.ShowDialog();
                        readMode = formStartRead.EmailReaderMode;
                        autoImport = formStartRead.checkBoxAutoImport.Checked;
                    }
                    // Cancelling the dialog skips everything, and the method still returns true.
                    if (dResult == DialogResult.OK)
                    {
                        // Taken before auto-import, so the reader's start time also covers the
                        // auto-import step.
                        DateTime readStart = DateTime.Now;
                        ProgressInfo.LabelInfo.Text = Properties.Resources.RunningAutoImport;
                        ProgressInfo.ProgressBar.Style = ProgressBarStyle.Marquee;
                        ProgressInfo.Visible = true;
                        ProgressInfo.BringToFront();
                        // The same word table is given to both the auto-import and the reader.
                        DataTable tableWord = GetTableWord();
                        // After auto-import, an interactive run asks whether to continue reading.
                        // Scheduled runs and runs without the dialog stop here and log a break.
                        if (autoImport && ReadAutoImport(tableWord, showInfoDialog))
                        {
                            DialogResult answer = DialogResult.No;
                            if (showDateDialog && !SchedulingMode)
                            {
                                answer = I_MessageBox.Show(this, Properties.Resources.ContinueReadingEmail, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo);
                            }
                            if (answer != DialogResult.Yes)
                            {
                                try
                                {
                                    _log.Add("Break", LogProcess.AutoImport.ToString(), Properties.Resources.SendingBreak);
                                }
                                catch
                                {
                                }
                                return false;
                            }
                        }
                        // DontRead stops after auto-import, and the accounts are not read.
                        if (readMode != FormEmailReader.TEmailReaderMode.DontRead)
                        {
                            ProgressInfo.LabelInfo.Text = Properties.Resources.EmailReaderProgress;
                            ProgressInfo.Visible = true;
                            // Accounts are refilled, so accounts edited since the last fill are
                            // included.
                            Program.FormMain.FillAccounts();
                            // With no account rows nothing is read, and true is returned.
                            if (c_DataSetAccount != null && c_DataSetAccount.Tables.Count > 0 && c_DataSetAccount.Tables[0].Rows.Count > 0)
                            {
                                _log.Add(Properties.Resources.Start, LogProcess.EmailAnalyzer.ToString(), Properties.Resources.EmailAnalyzerStart);
                                C_EmailReader emailReader = new C_EmailReader(Program.FormMain.DataModulAccount.Folders, C_Data.ConnectionString, formStartRead.StartDate, true, true, tableWord);
                                emailReader.EmailReadCounter.StartTime = readStart;
                                // DoEvents keeps the UI responsive while the reader works in the
                                // background. Its busy flag ends the loop.
                                while (emailReader.IsBusy)
                                {
                                    Application.DoEvents();
                                }
                                emailReader.EmailReadCounter.EndTime = DateTime.Now;
                                ProgressInfo.Visible = false;
                                try
                                {
                                    _log.Add(Properties.Resources.End, LogProcess.EmailAnalyzer.ToString(), Properties.Resources.EmailAnalyzerEnd + "\r\n\r\n" + emailReader.EmailReadCounter.ToString());
                                }
                                catch
                                {
                                }
                                // The info dialog shows the reader's counters after the loop has
                                // ended.
                                if (showInfoDialog)
                                {
                                    FormEmailReaderInfo formReaderInfo = new FormEmailReaderInfo();
                                    formReaderInfo.EmailReaderCounter = emailReader.EmailReadCounter;
                                    formReaderInfo.ShowDialog();
                                }
                            }
                            else
                            {
                                ret = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A missing word sequence is recognised by its message text. In scheduling
                    // mode it is ignored so the campaign can still run.
                    if (ex.Message == Properties.Resources.WordNoSequence)
                    {
                        if (!SchedulingMode)
                        {
                            // Yes returns false and opens the word settings. No leaves ret at
                            // true.
                            if (I_MessageBox.Show(this, Properties.Resources.WordNoSequence, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            {
                                ret = false;
                                I_FormUtils.ShowSettingForm(this, settingGroup.WordSetting);
                            }
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        // Other errors are shown, and the method still returns true.
                        C_Exception.ShowException(ex, true);
                    }
                }
                finally
                {
                    // The busy mode is always reset, including on the early return above.
                    ProgressInfo.Visible = false;
                    BusyMode = BusyModeEnum.None;
                }
            }
            return ret;
        }



        /// <summary>
        /// Returns all rows of Table_Word. Clear on the new table has nothing to remove, and Fill
        /// returns the table that is used.
        /// </summary>
        public DataTable GetTableWord()
        {
            DataTable tabWord = new DataTable("Table_Word");
            string sqlCommand = "Select * From Table_Word ";
            tabWord.Clear();
            tabWord = _dataModul.Fill(tabWord, sqlCommand);
            return tabWord;
        }


        /// <summary>
        /// The returned flag comes from ReadAsync. Missing-message counts from TestCount are turned
        /// into autorun exceptions so that they are logged with the rest.
        /// </summary>
        private bool ReadAutoImport(DataTable tableWord, bool showInfoDialog)
        {
            bool ret = true;
            bool wordSequenceEmpty = true;
            Dictionary<string, int> messageEmpty = null;
            try
            {

                List<Exception> exs = new List<Exception>();
                // The auto-reader is given the main data module, the word table and the current
                // scheduling flag.
                C_AutoReader autoReader = new C_AutoReader(_dataModul, tableWord, SchedulingMode);
                try
                {
                    // TestCount gets the accounts' Table_Pop and returns counts by key. If it
                    // fails, messageEmpty stays null.
                    messageEmpty = autoReader.TestCount(c_DataSetAccount.Tables["Table_Pop"]);
                }
                catch
                {
                }
                // ReadAsync adds the errors it meets to exs. Through its out arguments it returns
                // the result and whether the word sequence was empty.
                autoReader.ReadAsync(exs, out ret, out wordSequenceEmpty, true);
                try
                {
                    // messageEmpty stays null if TestCount failed. The empty catch then skips this
                    // loop.
                    foreach (var item in messageEmpty)
                    {
                        // Each entry becomes one message, with the count as the first format
                        // argument and the key as the second.
                        exs.Add(new C_AutoReader.C_AutorunException(string.Format(Properties.Resources.AutoImportEmailMissing, item.Value, item.Key)));
                    }
                }
                catch
                {
                }
                try
                {
                    // Each error is logged on its own, so one failing log entry does not stop the
                    // rest.
                    foreach (Exception item in exs)
                    {
                        try
                        {
                            _log.Add(item);
                        }
                        catch
                        {
                        }
                    }
                    if (!wordSequenceEmpty)
                    {
                        _log.Add(LogProcess.Message.ToString(), LogProcess.AutoImport.ToString(), autoReader.AutoReaderCounter.ToString());
                    }
                }
                catch
                {
                }
                try
                {
                    // These statistics are what GetStatValue later shows after "AI=".
                    C_Functions.SetUserValue("AutoImport", autoReader.AutoReaderCounter.Statistics);
                }
                catch
                {
                }
                ProgressInfo.Visible = false;
                // An empty word sequence means auto-import did nothing, so no counters are logged
                // and no result dialog is shown.
                if (!wordSequenceEmpty)
                {
                    if (showInfoDialog && !SchedulingMode)
                    {
                        try
                        {
                            if (exs.Count > 0)
                            {
                                // Only autorun errors, including the missing-message ones built
                                // above, are shown to the user; other exceptions are only logged.
                                foreach (Exception item in exs)
                                {
                                    if (item is C_AutoReader.C_AutorunException)
                                    {
                                        C_Exception.ShowException(item, true);
                                    }
                                }
                            }
                        }
                        catch { }
                        FormAutoImportResult autoImportResult = new FormAutoImportResult();
                        // The result panel gets the counter through its AutoReaderCouner property.
                        autoImportResult.c_AutoImportPanel.AutoReaderCouner = autoReader.AutoReaderCounter;
                        autoImportResult.ShowDialog(this);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Scheduling mode never shows dialogs. Errors are saved and logged instead.
                    if (!SchedulingMode)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                    else
                    {
                        C_Exception.ExceptionSave(ex, true);
                        _log.Add(ex);
                    }
                }
                catch
                {
                }
            }
            // If the C_AutoReader constructor throws, ret keeps its starting value of true.
            return ret;
        }

        /// <summary>
        /// Opens the word settings, then closes the link window that raised the event. DoEvents
        /// lets the close take effect.
        /// </summary>
        private void formMessageLink_OnClickLink(object sender, EventArgs e)
        {
            try
            {
                I_FormUtils.ShowSettingForm(this, settingGroup.WordSetting);
                FormMessageLink formMessageLink = sender as FormMessageLink;
                if (formMessageLink != null)
                {
                    formMessageLink.Close();
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// The wait window is shown while the connection opens and the scripts are bound. It is
        /// hidden in the finally whatever happens.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                if (Program.FormWait == null || Program.FormWait.IsDisposed)
                {
                    Program.FormWait = new FormWait();
                }
                Program.FormWait.Visible = true;
                Program.FormWait.Update();
                try
                {
                    // An open failure is shown, but binding goes on. The script binders check the
                    // connection of Program.Options.Settings, not this one.
                    _dataModul.Open();
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
                DataBindScript();
                DataBindEmbeddedScript();
                if (isDebug)
                {
                    labelDebug.Visible = isDebug;
                    labelDebug.Text = "Debug: " + debugEmail;
                }
            }
            finally
            {
                try
                {
                    Program.FormWait.Visible = false;
                }
                catch
                {
                }
            }
        }



        /// <summary>
        /// Binds only when the settings connection is open; otherwise _dataModulScript and
        /// _tableScript keep their old values.
        /// </summary>
        public void DataBindScript()
        {
            try
            {
                if (Program.Options != null && Program.Options.Settings != null && Program.Options.Settings.DbConnection != null && Program.Options.Settings.DbConnection.State == ConnectionState.Open)
                {
                    _dataModulScript = new C_DataModulScript(Program.Options.Settings);
                    _tableScript = _dataModulScript.GetScript();
                    bindingSourceScript.DataSource = _tableScript;
                    // The binding source lists the table's default view, so this sort orders the
                    // rows shown by name.
                    _tableScript.DefaultView.Sort = "Set_Name";
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        internal void bindingSourceScript_AddingNew(object sender, AddingNewEventArgs e)
        {
            try
            {
                DataView dataView = (DataView)bindingSourceScript.List;
                DataRowView newRow = dataView.AddNew();
                // A new script is named "New script" and has an empty value.
                // typeof(string).ToString() stores "System.String" as its type.
                newRow["Set_GUIN"] = C_Functions.GetRandomId();
                newRow["Set_GroupName"] = _dataModulScript.GroupName;
                newRow["Set_Name"] = "New script";
                newRow["Set_Value"] = "";
                newRow["Set_DataType"] = typeof(string).ToString();
                e.NewObject = newRow;
                bindingSourceScript.Position = bindingSourceScript.List.IndexOf(newRow);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        public int SaveScript()
        {
            int ret = 0;
            try
            {
                // EndEdit commits the row being edited so that Update sees it. On error, 0 is
                // returned.
                bindingSourceScript.EndEdit();
                ret = _dataModulScript.Update(_tableScript);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            return ret;
        }

        private void bindingSourceEmbeddedScript_AddingNew(object sender, AddingNewEventArgs e)
        {
            try
            {
                DataView dataView = (DataView)bindingSourceEmbeddedScript.List;
                DataRowView newRow = dataView.AddNew();
                newRow["Set_GUIN"] = C_Functions.GetRandomId();
                newRow["Set_GroupName"] = C_DataModulEmbeddedScript.GroupName;
                // The name comes from I_EmbeddedScripts, and the value is its default script code.
                newRow["Set_Name"] = I_EmbeddedScripts.GetNewEmbeddedScriptName();
                newRow["Set_Value"] = I_EmbeddedScripts.csScriptDefaultCode;
                newRow["Set_DataType"] = typeof(string).ToString();
                e.NewObject = newRow;
                bindingSourceEmbeddedScript.Position = bindingSourceEmbeddedScript.List.IndexOf(newRow);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        public void DataBindEmbeddedScript()
        {
            try
            {
                if (Program.Options != null && Program.Options.Settings != null && Program.Options.Settings.DbConnection != null && Program.Options.Settings.DbConnection.State == ConnectionState.Open)
                {
                    _dataModulEmbeddedScript = new C_DataModulEmbeddedScript(Program.Options.Settings);
                    _tableEmbeddedScript = _dataModulEmbeddedScript.GetScript();
                    bindingSourceEmbeddedScript.DataSource = _tableEmbeddedScript;
                    _tableEmbeddedScript.DefaultView.Sort = "Set_Name";
                    // The unique constraint on Set_Name makes a duplicate embedded script name
                    // throw at edit time, before it reaches the database.
                    UniqueConstraint constraint = new UniqueConstraint(new DataColumn[] { _tableEmbeddedScript.Columns["Set_Name"] });
                    // If rows already share a name, adding the constraint throws. The catch shows
                    // the error, and the table stays bound without the constraint.
                    _tableEmbeddedScript.Constraints.Add(constraint);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        public int SaveEmbeddedScript()
        {
            int ret = 0;
            try
            {
                bindingSourceEmbeddedScript.EndEdit();
                // If Update throws, AcceptChanges is skipped, and the changes stay pending for the
                // next save.
                ret = _dataModulEmbeddedScript.Update(_tableEmbeddedScript);
                // AcceptChanges runs after Update, so the same rows are not sent again on the next
                // save.
                _tableEmbeddedScript.AcceptChanges();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            return ret;
        }


        public void CheckDBVersion()
        {
            // The state is read before the setting patch, so the patch cannot change which case
            // runs below.
            I_Upgrade.dbVersionState state = i_UpgradeDB.DBVersionCheck();
            try
            {
                // Databases at or below this version get the SmtpServer setting moved into its own
                // group with name "*", which matches the "*" key used for the default SMTP
                // options. The threshold is higher for SQL Server.
                Version minimalCurVerFix = new Version("0.0.0.4");
                if (Program.DataModul.DbConnection is SqlConnection)
                {
                    minimalCurVerFix = new Version("0.0.0.16");
                }
                if (i_UpgradeDB.DBVersionCurrent <= minimalCurVerFix)
                {
                    DbConnection connection = null;
                    try
                    {
                        if (Program.DataModul.DbConnection is SqlConnection)
                        {
                            // The patch uses its own connection built from the connection string,
                            // leaving the main connection as it is.
                            connection = new SqlConnection(C_Data.ConnectionString);
                        }
                        if (Program.DataModul.DbConnection is FbConnection)
                        {
                            connection = new FbConnection(C_Data.ConnectionString);
                        }
                        // If the connection is neither SQL Server nor Firebird, connection stays
                        // null. The empty catch then skips the patch.
                        connection.Open();
                        using (DbCommand cmd = C_DataModul.CreateDbCommand("Update Table_Setting set Set_GroupName = 'SmtpServer', Set_Name = '*' Where Set_Name = 'SmtpServer'", connection))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            connection.Close();
                            connection.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {

            }
            switch (state)
            {
                case I_Upgrade.dbVersionState.older:
                    // The upgrade's start and stop events set and clear UpgradeInProgress, which
                    // BindData waits on.
                    i_UpgradeDB.DoUpgrade();
                    break;
                case I_Upgrade.dbVersionState.latter:
                    // A database newer than this client hides the wait window, warns the user,
                    // starts the update check and closes without the close question.
                    Program.FormWait.Visible = false;

                    I_MessageBox.Show(this, Properties.Resources.UpgradeDBClient, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Program.CheckForUpdate();
                    this.CloseWithoutQuestion();
                    break;
                case I_Upgrade.dbVersionState.locked:
                    // A locked database closes the window the same way, but without the update
                    // check.
                    Program.FormWait.Visible = false;

                    I_MessageBox.Show(this, Properties.Resources.UpgradeDBLock, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.CloseWithoutQuestion();
                    break;
                case I_Upgrade.dbVersionState.unknown:
                    // Answering No leaves the database as it is, and the method ends.
                    if (I_MessageBox.Show(this, Properties.Resources.DatabaseCorrupted, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        DbConnection cnOperation = null;
                        try
                        {
                            if (Program.DataModul.DbConnection is SqlConnection)
                            {
                                cnOperation = new SqlConnection(C_Data.ConnectionString);
                            }
                            if (Program.DataModul.DbConnection is FbConnection)
                            {
                                cnOperation = new FbConnection(C_Data.ConnectionString);
                            }
                        }
                        catch
                        {
                        }
                        // DropDatabase is called with whatever cnOperation ended up as, which may
                        // be null if no provider matched.
                        C_DataModul.DropDatabase(cnOperation, C_Data.DatabaseName);
                        bool autocreate = false;
                        try
                        {
                            // The main connection is closed before CheckDatabase, and any failure
                            // here is ignored.
                            Program.DataModul.DbConnection.Close();
                        }
                        catch
                        {
                        }
                        // CheckDatabase reports through autocreate whether it created a new
                        // database. Only a new database gets the schema upgrade.
                        C_Data.CheckDatabase(out autocreate);
                        if (autocreate)
                            i_UpgradeDB.DoUpgrade();
                    }
                    break;
                case I_Upgrade.dbVersionState.equal:
                    break;
            }
        }

        /// <summary>
        /// Only SQL Server gets a continuous bar, which OnStepUpgrade fills up to 100; the other
        /// types show a marquee.
        /// </summary>
        private void i_UpgradeDB_OnStartUpgrade()
        {
            try
            {
                ProgressInfo.LabelInfo.Text = Properties.Resources.UpgradeDBIsRunning;
                switch (C_Data.DatabaseType)
                {
                    case C_DataModul.DatabaseTypeEnum.Firebird:
                    case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                        ProgressInfo.ProgressBar.Style = ProgressBarStyle.Marquee;
                        break;
                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                        ProgressInfo.ProgressBar.Style = ProgressBarStyle.Continuous;
                        break;
                    default:
                        ProgressInfo.ProgressBar.Style = ProgressBarStyle.Marquee;
                        break;
                }
                ProgressInfo.ProgressBar.Maximum = 100;
                ProgressInfo.Visible = true;
                ProgressInfo.BringToFront();
                // The flag is set last. If anything above throws, it stays false, and BindData
                // does not wait.
                UpgradeInProgress = true;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void i_UpgradeDB_OnStepUpgrade(int progressPercentage)
        {
            // The value must lie between 0 and the Maximum of 100 set at start, because
            // ProgressBar rejects values outside its range.
            ProgressInfo.ProgressBar.Value = progressPercentage;
        }

        private void i_UpgradeDB_OnStopUpgrade(string updateResult)
        {
            try
            {
                if (this != null)
                {
                    try
                    {
                        this.Focus();
                    }
                    catch { }
                }
                // The label goes back to the reader text, so the next use of the progress line
                // starts from that text.
                ProgressInfo.LabelInfo.Text = Properties.Resources.EmailReaderProgress;
                ProgressInfo.Visible = false;
                // Cleared before the result is checked, so BindData's wait loop ends even when the
                // upgrade failed.
                UpgradeInProgress = false;
            }
            catch
            {
            }
            // A non-empty result is an error text. It is shown, the user is told the upgrade
            // failed, and Program's after-start state becomes BadUpgradeDatabase.
            if (!string.IsNullOrEmpty(updateResult))
            {
                C_Exception.ShowException(new UpgradeException(updateResult), true);
                I_MessageBox.Show(this, Properties.Resources.UpgradeDBFailure);
                Program.AfterStartStateActual = Program.AfterStartState.BadUpgradeDatabase;
            }
        }

        /// <summary>
        /// Shows the upgrade message when an upgrade is running and returns the flag, so callers
        /// simply stop on true.
        /// </summary>
        private bool UpgradeIsRunning()
        {
            if (UpgradeInProgress)
            {
                I_MessageBox.Show(TalsaNix.Properties.Resources.UpgradeDBIsRunning, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return UpgradeInProgress;
        }

        /// <summary>
        /// Clearing the flag first makes FormClosing skip child forms, the close question and the
        /// backup.
        /// </summary>
        private void CloseWithoutQuestion()
        {
            _questionOnClose = false;
            this.Close();
        }

        /// <summary>
        /// Writes the user dataset through C_DataModulUser and returns its result. Errors go to the
        /// caller.
        /// </summary>
        public int SaveUser()
        {
            int ret = 0;
            try
            {
                ret = C_DataModulUser.Update(c_DataSetUser);
            }
            catch
            {
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Keeps SelectedUserRow in step with the user list. A current item that is not a
        /// DataRowView also gives null.
        /// </summary>
        internal void bindingSourceUser_PositionChanged(object sender, EventArgs e)
        {
            try
            {
                if (bindingSourceUser.Current != null)
                {
                    _selectedUserRow = bindingSourceUser.Current as DataRowView;
                }
                else
                {
                    _selectedUserRow = null;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        internal void bindingSourceUser_AddingNew(object sender, AddingNewEventArgs e)
        {
            DataView newView = (DataView)bindingSourceUser.List;
            DataRowView NewRow = newView.AddNew();
            // New users start active and without admin rights.
            NewRow["User_GUIN"] = C_Functions.GetRandomId();
            NewRow["User_Active"] = true;
            NewRow["User_Admin"] = false;
            e.NewObject = NewRow;
            bindingSourceUser.Position = bindingSourceUser.List.IndexOf(NewRow);
        }

        private void bindingSourceCampaignView_CurrentChanged(object sender, EventArgs e)
        {
            try
            {
                DataRowView dataRowView = bindingSourceCampaignView.Current as DataRowView;
                // A null or DBNull key selects 0, meaning no campaign.
                if (dataRowView != null && dataRowView["Camp_GUIN"] != System.DBNull.Value)
                {
                    _selectedCampaignGuin = C_Functions.GetFieldValueLong(dataRowView, "Camp_GUIN");
                }
                else
                {
                    _selectedCampaignGuin = 0;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void i_UpgradeDB_OnStopUpgrade()
        {

        }

        /// <summary>
        /// Shows the current time in a message box each time this event fires.
        /// </summary>
        private void c_SchedulerSend_OnSchedule(object sender, EventArgs e)
        {
            I_MessageBox.Show(this, "Scheduler " + DateTime.Now.ToString());
        }

        /// <summary>
        /// Double-clicking the tray icon leaves scheduling mode.
        /// </summary>
        private void notifyIconEma_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            SetToNormalMode();
        }

        private void SetToNormalMode()
        {
            try
            {
                // Leaving scheduling mode reverses the registration and removes the start-up
                // entry.
                this._dataModulComputer.RegisterComputer(this._dataModul, false, C_DataModulComputer.SaveModeEnum.DisableScheduling);
                // If the registration above throws, the start-up entry, window and tray steps are
                // all skipped and the error is swallowed. The wait window is still hidden.
                C_Functions.SetWindowsStartUp(false);
                Program.FormMain.Visible = true;
                notifyIconEma.Visible = false;
                this.SchedulingMode = false;
            }
            catch
            {
            }
            finally
            {
                Program.FormWait.Visible = false;
            }
        }

        /// <summary>
        /// Asks for confirmation, unlike the automatic start from CheckScheduler.
        /// </summary>
        private void c_MetroButtonScheduler_Click(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonScheduler.BackColor;
                SetToSchedulingMode(false);
            }
        }

        /// <summary>
        /// autostart skips the confirmation, which is used when this computer is already the
        /// registered scheduler. Free edition never enters scheduling mode.
        /// </summary>
        private void SetToSchedulingMode(bool autostart)
        {
            try
            {
                if (autostart || I_MessageBox.Show(this, Properties.Resources.SchedulingModeConfirm, Properties.Resources.WarningTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // The Free check comes after the confirmation, so the user confirms first and
                    // only then sees the limitation.
                    if (C_Data.ApplicationType == C_Data.ApplicationTypeEnum.Free)
                    {
                        FormLimitations.ShowFormDialog(this, Properties.Resources.FunctionalityIsEnabledInProEd);
                        return;
                    }
                    // The computer is registered as scheduler and added to Windows start-up before
                    // the window hides to the tray.
                    this._dataModulComputer.RegisterComputer(this._dataModul, false, C_DataModulComputer.SaveModeEnum.EnableScheduling);
                    C_Functions.SetWindowsStartUp(true);
                    this.SchedulingMode = true;
                    notifyIconEma.Visible = true;
                    this.Visible = false;
                    // The tray balloon is shown with a timeout of 1000 ms.
                    notifyIconEma.ShowBalloonTip(1000);
                    this.c_EmaScheduler.ShowScheduledTasks = true;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void contextMenuStripNotifyIcon_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void setToNormalModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetToNormalMode();
        }

        /// <summary>
        /// A scheduler instance hides as soon as the window is shown, and then the automatic update
        /// runs with true. Errors in either step are ignored.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            try
            {
                // A scheduler instance hides itself as soon as it is shown.
                if (Program.FormMain.c_EmaScheduler.IsScheduler)
                {
                    this.Visible = false;
                }
            }
            catch
            {
            }
            try
            {
                this.c_UpdateProgram.AutoUpdate(true);
            }
            catch
            {
            }

        }

        /// <summary>
        /// A run follows a fixed path. The busy check and start log come first. Then the campaign
        /// row is read with its group's SMTP setting, the options are loaded, and the unsubscribe
        /// and script checks run. After the start dialog come the rights check, the quota, the
        /// incoming-mail read and the send, and the last-run time is stored at the end. The finally
        /// resets the cursor, the progress line and the busy mode, including after every early
        /// return.
        /// </summary>
        public void RunCampaign(C_RunCampaign.RunCampaignModeEnum runCampaignMode, long campaignGuin)
        {
            // When busy, a message is shown and nothing else happens, for scheduled runs as well.
            if (!Program.FormMain.IsBusy)
            {
                try
                {
                    DateTime dateTimeStart = DateTime.Now;
                    this.Cursor = Cursors.WaitCursor;
                    this.Update();

                    try
                    {
                        _log.Add("Start", LogProcess.Send.ToString(), TalsaNix.Properties.Resources.SendingStarted);
                    }
                    catch
                    {

                    }

                    // The left join adds the campaign group's campg_smtp column to the campaign's
                    // own columns.
                    string sqlCommandSmtp = "Select Table_Campaign.*, table_campaigngroup.campg_smtp From Table_Campaign left join table_campaigngroup on camp_groupid = campg_id Where Camp_Guin = '" + campaignGuin + "'";
                    DataTable tabCampaign = new DataTable("Table_Campaign");
                    tabCampaign = _dataModul.Fill(tabCampaign, sqlCommandSmtp);
                    // The binding source gives the dialogs a Current row to work on.
                    BindingSource bindCurrentCampaign = new BindingSource(tabCampaign, null);
                    if (tabCampaign != null && tabCampaign.Rows.Count > 0)
                    {
                        DataRow row = tabCampaign.Rows[0];
                        // "*" selects the default SMTP settings group. Only the Enterprise,
                        // EnterpriseWeb and NGO editions use the SMTP group stored on the campaign
                        // group, and an empty value falls back to "*".
                        string smtpGross = "*";
                        switch (C_Data.ApplicationType)
                        {
                            case C_Data.ApplicationTypeEnum.Enterprise:
                            case C_Data.ApplicationTypeEnum.EnterpriseWeb:
                            case C_Data.ApplicationTypeEnum.NGO:
                                smtpGross = C_Functions.GetFieldValueString(row, "CampG_Smtp");
                                break;
                        }
                        if (string.IsNullOrEmpty(smtpGross))
                        {
                            smtpGross = "*";
                        }
                        // The options are loaded for the chosen SMTP group before SmtpOptions,
                        // TestEmailAddress and UserRights are read below.
                        Program.Options.LoadOptions(smtpGross);
                        this._runCampaignMode = runCampaignMode;
                        _formCampaignRunning = new FormCampaignRunning();
                        _formCampaignRunning.progressBar.Visible = false;
                        _formCampaignRunning.OnCancelClick += this._formCampaignRunning_OnCancelClick;
                        DataView view = bindCurrentCampaign.List as DataView;
                        if (view != null)
                        {
                            // The user's campaign edit right decides whether rows may be added or
                            // deleted through this view.
                            view.AllowDelete = Program.Options.UserRights.CampaignEditEnabled;
                            view.AllowNew = Program.Options.UserRights.CampaignEditEnabled;
                        }

                        if (tabCampaign != null && tabCampaign.Rows.Count > 0)
                        {
                            DataRowView campaignRow = bindCurrentCampaign.Current as DataRowView;
                            if (runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal)
                            {
                                // CheckUnsubscriptionLink returning true aborts the run.
                                if (CheckUnsubscriptionLink(campaignRow))
                                {
                                    return;
                                }
                            }
                            List<Exception> exs = null;
                            // The script names listed in Camp_Scripts are looked up in the
                            // embedded script table.
                            exs = I_EmbeddedScripts.EmbeddedScriptsPrepare(I_EmbeddedScripts.GetListOfEmbeddedScriptsInString(campaignRow["Camp_Scripts"].ToString()), Program.FormMain.TableEmbeddedScript);
                            // The first script preparation error is shown and the run stops, so a
                            // campaign with a failing embedded script is never sent.
                            if (exs.Count > 0)
                            {
                                I_MessageBox.Show(this, exs[0].Message, Properties.Resources.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            {
                                if (campaignRow != null)
                                {
                                    DialogResult result = DialogResult.OK;
                                    bool keyCheckAddresses = true;
                                    // The start window is built in every mode. In Scheduled mode
                                    // it is never shown, and its block size is read with the value
                                    // it starts with.
                                    FormCampaignStart formSendMessageStart = new FormCampaignStart(bindCurrentCampaign);
                                    // Only Normal mode shows the start dialog. Scheduled runs keep
                                    // result = OK, which makes them real sends with address
                                    // checking on.
                                    if (runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal)
                                    {
                                        result = formSendMessageStart.ShowDialog();
                                        if (result == DialogResult.OK)
                                        {
                                            keyCheckAddresses = formSendMessageStart.checkBoxCheckAddresses.Checked;
                                        }
                                        else
                                        {
                                            keyCheckAddresses = false;
                                        }
                                    }
                                    // Any other result, such as Cancel, ends the run without
                                    // sending.
                                    if (result == DialogResult.OK || result == DialogResult.Yes)
                                    {
                                        // The sending right is checked only for real sends; test
                                        // sends go ahead without it.
                                        if (result == DialogResult.OK && !Program.Options.UserRights.CampaignSendingEnabled)
                                        {
                                            FormUserRestriction.ShowFormDialog();
                                            return;
                                        }
                                        // The sender uses the SMTP options just loaded for the
                                        // campaign's group.
                                        runCampaign = new C_RunCampaign(C_Data.ConnectionString, Program.Options.SmtpOptions);
                                        runCampaign.OnSentMessage += this.runCampaign_OnSentMessage;
                                        runCampaign.TestEmail = Program.Options.TestEmailAddress;
                                        int messagesCountMaximum = int.MaxValue;
                                        // In a real send the test address is cleared. A block size
                                        // of 0 means no limit (int.MaxValue).
                                        if (result == DialogResult.OK)
                                        {
                                            runCampaign.TestEmail = null;
                                            if (formSendMessageStart.numericUpDownBlockSize.Value > 0)
                                            {
                                                messagesCountMaximum = (int)formSendMessageStart.numericUpDownBlockSize.Value;
                                            }
                                        }
                                        else if (runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal)
                                        {
                                            // For a test send, the limit comes from the test
                                            // maximum, and the campaign's own test address, when
                                            // set, replaces the one from the options.
                                            messagesCountMaximum = (int)formSendMessageStart.numericUpDownTestMaximum.Value;
                                            if (campaignRow["Camp_TestEmail"] != System.DBNull.Value)
                                            {
                                                runCampaign.TestEmail = (string)campaignRow["Camp_TestEmail"];
                                            }
                                        }
                                        // The internet time, not the local clock, decides which
                                        // day's sends are counted.
                                        C_Data.GetInternetTime();
                                        DateTime timeNow = C_Data.InternetTime;

                                        switch (C_Data.ApplicationType)
                                        {
                                            case C_Data.ApplicationTypeEnum.Free:
                                            case C_Data.ApplicationTypeEnum.Trial:
                                                try
                                                {
                                                    // A Yes result is a test send, which is not counted
                                                    // against the daily quota. Only real sends (OK) are
                                                    // limited here.
                                                    if (result == DialogResult.Yes)
                                                    {
                                                        break;
                                                    }
                                                    // If the quota query below throws, the catch also
                                                    // keeps this value of 1, so a failed check still
                                                    // allows at most one message.
                                                    messagesCountMaximum = 1;
                                                    // The date is written as yyyyMMdd here and as
                                                    // yyyy-MM-dd in the Firebird form below.
                                                    sqlCommandSmtp = string.Format("Select Count(SentM_Id) From Table_SentMessage Where SentM_SentType='F' AND Cast(SentM_Time as Date) = '{0}'", timeNow.ToString("yyyyMMdd"));
                                                    // Firebird needs an ISO date string cast to Date.
                                                    // The other SQL form compares against a yyyyMMdd
                                                    // literal.
                                                    if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                                                    {
                                                        sqlCommandSmtp = string.Format("Select Count(SentM_Id) From Table_SentMessage Where SentM_SentType='F' AND Cast(SentM_Time as Date) = Cast('{0}' as Date)", timeNow.ToString("yyyy-MM-dd"));
                                                    }
                                                    using (DbCommand cmd = C_DataModul.CreateDbCommand(sqlCommandSmtp, this._dataModul.DbConnection))
                                                    {
                                                        object nSentFrvl = cmd.ExecuteScalar();
                                                        long nSentFreeValue = Int64.MaxValue;
                                                        if (nSentFrvl != null)
                                                        {
                                                            // COUNT comes back as Int64 or Int32 depending on
                                                            // the provider, so both are unboxed here.
                                                            if (nSentFrvl is Int64)
                                                            {
                                                                nSentFreeValue = (Int64)nSentFrvl;
                                                            }
                                                            if (nSentFrvl is Int32)
                                                            {
                                                                nSentFreeValue = (Int32)nSentFrvl;
                                                            }
                                                        }
                                                        // The remaining daily quota for Free and Trial
                                                        // equals the edition limit minus the full ('F')
                                                        // messages already sent on the internet-time date.
                                                        // For example, a limit of 100 with 40 sent today
                                                        // leaves 60. A result of zero or below stops the run
                                                        // with the limit dialog.
                                                        messagesCountMaximum = C_Data.C_Limitations.MaxEmailsPerDay - (int)nSentFreeValue;
                                                        if (messagesCountMaximum <= 0)
                                                        {
                                                            string messageFrvl = Properties.Resources.FreewareLimitExceed;
                                                            try
                                                            {
                                                                messageFrvl = string.Format(Properties.Resources.FreewareLimitExceed, C_Data.C_Limitations.MaxEmailsPerDay);
                                                            }
                                                            catch { }
                                                            FormLimitations.ShowFormDialog(Program.FormMain, messageFrvl);
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            // Interactive runs are told how many messages are
                                                            // left for today.
                                                            if (runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal)
                                                            {
                                                                try
                                                                {
                                                                    FormLimitations.ShowFormDialog(Program.FormMain, string.Format(Properties.Resources.FreeLimit, messagesCountMaximum));
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                        if (result == DialogResult.OK)
                                                        {
                                                            // The user's block size can lower the quota but
                                                            // never raise it. For example, with a quota of 60
                                                            // and a block size of 20, 20 messages are sent. With
                                                            // a block size of 80, 60 are sent.
                                                            if (formSendMessageStart.numericUpDownBlockSize.Value > 0 && formSendMessageStart.numericUpDownBlockSize.Value < messagesCountMaximum)
                                                            {
                                                                messagesCountMaximum = (int)formSendMessageStart.numericUpDownBlockSize.Value;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    messagesCountMaximum = 1;
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                        // Without address checking, the send goes ahead directly.
                                        bool dResult = true;
                                        // Incoming mail, such as bounces and auto-import, is
                                        // processed first so that the send uses current address
                                        // data. If ReadEmails returns false, nothing is sent.
                                        if (keyCheckAddresses)
                                        {
                                            // Only Normal mode shows the reader's date dialog. The
                                            // info dialog is never shown from here.
                                            dResult = ReadEmails(runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal, false);
                                        }
                                        if (dResult)
                                        {
                                            // The busy mode is set only after ReadEmails has
                                            // returned, because ReadEmails checks IsBusy itself
                                            // and would refuse to run.
                                            Program.FormMain.BusyMode = BusyModeEnum.EmailSender;
                                            Program.FormMain.ProgressInfo.LabelInfo.Text = Properties.Resources.EmailSenderProgress;
                                            Program.FormMain.ProgressInfo.ProgressBar.Style = ProgressBarStyle.Blocks;
                                            Program.FormMain.ProgressInfo.Visible = true;
                                            ProgressInfo.BringToFront();
                                            try
                                            {
                                                // The running window first shows the preparing text;
                                                // the Start event later switches it to the sending
                                                // text.
                                                _formCampaignRunning.Show(this);
                                                _formCampaignRunning.labelTitle.Text = Properties.Resources.RunPreparingData;
                                                _formCampaignRunning.Update();
                                            }
                                            catch
                                            {
                                            }
                                            // Progress and the end of the run are reported through
                                            // runCampaign_OnSentMessage.
                                            runCampaign.Run(campaignGuin, true, this._runCampaignMode, dateTimeStart, messagesCountMaximum);
                                            try
                                            {
                                                // Any edit left open on the campaign row by the
                                                // start dialog is discarded.
                                                bindCurrentCampaign.CancelEdit();
                                            }
                                            catch
                                            {
                                            }
                                            {

                                                DbConnection conn = null;
                                                try
                                                {
                                                    conn = C_DataModul.CreateDbConnection(C_Data.ConnectionString);
                                                    conn.Open();
                                                    Dictionary<string, object> pairs = new Dictionary<string, object>();
                                                    // The last-run time comes from the server clock. It
                                                    // is written on a separate connection so that a
                                                    // failure here is only logged and does not affect
                                                    // the finished send.
                                                    pairs.Add("Camp_DateLastRun", _dataModul.GetServerTime());
                                                    _dataModul.UpdateFields(conn, "Table_Campaign", "Camp_Guin", campaignGuin.ToString(), pairs);
                                                }
                                                catch (Exception ex)
                                                {
                                                    try
                                                    {
                                                        this._log.Add(ex);
                                                        C_Exception.ExceptionSave(ex, true);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                finally
                                                {
                                                    try
                                                    {
                                                        // The connection is closed and disposed whether or
                                                        // not the update worked.
                                                        conn.Close();
                                                        conn.Dispose();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }


                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
                finally
                {
                    Program.FormMain.ProgressInfo.Visible = false;
                    this.Cursor = Cursors.Default;
                    Program.FormMain.BusyMode = BusyModeEnum.None;
                }
            }
        }

        public bool CheckUnsubscriptionLink(DataRowView currentCampaign)
        {
            // Always false, so a Normal run is never stopped at this check.
            return false;
        }

        /// <summary>
        /// Asks the current sender to stop. Nothing happens when no run has started.
        /// </summary>
        private void _formCampaignRunning_OnCancelClick(object sender, EventArgs e)
        {
            if (runCampaign != null)
            {
                runCampaign.CancelAsyn();
            }
        }

        private void readEmail_OnHeaderData(EasyEmailClient.C_Email.EmailMessageEventArgs args)
        {

        }

        private void runCampaign_OnSentMessage(object sender, C_RunCampaign.C_SentMessageEventArg arg)
        {
            try
            {
                // The maximum is set before the value, so the value never exceeds it.
                this.ProgressInfo.ProgressBar.Maximum = arg.RecordsCount;
                this.ProgressInfo.ProgressBar.Value = arg.RecordsPosition;
                this.ProgressInfo.ProgressBar.Update();
                // The running window is updated only on Sent and Start events.
                if ((arg.EventType == C_RunCampaign.SendEventType.Sent || arg.EventType == C_RunCampaign.SendEventType.Start) && _showSendingReport)
                {
                    if (arg.EventType == C_RunCampaign.SendEventType.Start)
                    {
                        // Start hides the window's own bar and switches it to the sending title.
                        this._formCampaignRunning.progressBar.Style = ProgressBarStyle.Continuous;
                        this._formCampaignRunning.progressBar.Visible = false;
                        this._formCampaignRunning.labelTitle.Text = Properties.Resources.RunSendingEmails;
                    }

                    _formCampaignRunning.progressBar.Maximum = arg.RecordsCount;
                    _formCampaignRunning.progressBar.Value = arg.RecordsPosition;
                    _formCampaignRunning.labelMessagesCount.Text = arg.RecordsCount.ToString();
                    _formCampaignRunning.labelSentCount.Text = arg.RecordsPosition.ToString();
                    _formCampaignRunning.labelDuplicated.Text = arg.RunCampaignCount.Duplicate.ToString();
                    _formCampaignRunning.labelErrorCount.Text = arg.RunCampaignCount.ErrorCount.ToString();
                    // If the window was closed or hidden, it is shown again, centred on this form.
                    if (!_formCampaignRunning.Visible)
                    {
                        _formCampaignRunning.StartPosition = FormStartPosition.CenterParent;
                        _formCampaignRunning.Show(this);
                        _formCampaignRunning.Update();
                    }
                }
                // A Sent event finishes the run only when nothing is left in the queue and either
                // every record has been processed or the run was cancelled. LastMessageSent and
                // Abort always finish it.
                if (arg.EventType == C_RunCampaign.SendEventType.Sent && (arg.EnquedCount <= 0 && (arg.RecordsCount <= arg.RecordsPosition || arg.Cancel)))
                {
                    // Reached, for example, with 50 records, position 50 and an empty queue. At
                    // position 49 only a set Cancel gets here.
                    SendingFinished(arg);
                }
                // A Sent event is never LastMessageSent or Abort, so each event calls
                // SendingFinished at most once.
                if (arg.EventType == C_RunCampaign.SendEventType.LastMessageSent || arg.EventType == C_RunCampaign.SendEventType.Abort)
                {
                    SendingFinished(arg);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends a run. A normal end is logged, the running window and the progress line are hidden,
        /// and the cursor is reset. Then either the user is told there was nothing to send, or the
        /// report is filled.
        /// </summary>
        private void SendingFinished(C_RunCampaign.C_SentMessageEventArg arg)
        {
            bool showStatistics = false;
            try
            {
                if (arg.EventType == C_RunCampaign.SendEventType.LastMessageSent)
                {
                    // Only a normal end is logged here. The format gets the record count, the
                    // position and the error count, in that order.
                    _log.Add("End", LogProcess.Send.ToString(), string.Format(Properties.Resources.SendingDone, arg.RecordsCount, arg.RecordsPosition, arg.RunCampaignCount.ErrorCount));
                }
            }
            catch
            {
            }
            _formCampaignRunning.Visible = false;
            Program.FormMain.ProgressInfo.Visible = false;
            this.Cursor = Cursors.Default;
            // When there were zero records, no report is shown. Only an interactive, non-aborted
            // run tells the user there was nothing to send.
            if (arg.RecordsCount <= 0)
            {
                if (this._runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal && arg.EventType != C_RunCampaign.SendEventType.Abort)
                {
                    I_MessageBox.Show(this, Properties.Resources.NoMessages, Properties.Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                // One report window is reused until it is disposed.
                if (formSendingReport == null || formSendingReport.IsDisposed)
                {
                    formSendingReport = new FormSendingReport();
                }
                // Timing labels are filled only on normal completion. An abort shows counts
                // without times.
                if (arg.EventType == C_RunCampaign.SendEventType.LastMessageSent)
                {
                    showStatistics = true;
                    formSendingReport.labelTimeStart.Text = arg.DateTimeStart.ToString();
                    formSendingReport.labelTimeEnd.Text = arg.DateTimeEnd.ToString();
                    // The hh\:mm\:ss format shows only the hours part of the TimeSpan, so 1 h 5
                    // min 9 s prints "01:05:09".
                    formSendingReport.labelTimeTotal.Text = (arg.DateTimeEnd - arg.DateTimeStart).ToString(@"hh\:mm\:ss");
                    formSendingReport.labelTimeStart.Visible = showStatistics;
                    formSendingReport.labelTimeEnd.Visible = showStatistics;
                    formSendingReport.labelTimeTotal.Visible = showStatistics;
                    formSendingReport.labelStartDesc.Visible = showStatistics;
                    formSendingReport.labelEndDesc.Visible = showStatistics;
                    formSendingReport.labelTimeDesc.Visible = showStatistics;
                }
                formSendingReport.labelMessagesCount.Text = arg.RecordsCount.ToString();
                formSendingReport.labelSentCount.Text = arg.RecordsPosition.ToString();
                formSendingReport.labelErrorCount.Text = arg.RunCampaignCount.ErrorCount.ToString();
                formSendingReport.TopMost = true;
                // Centres the report over this window. A window at Left 100 and Width 1000 with a
                // report 400 wide gives Left 100 + 500 - 200 = 400.
                formSendingReport.Left = this.Left + this.Width / 2 - formSendingReport.Width / 2;
                formSendingReport.Top = this.Top + this.Height / 2 - formSendingReport.Height / 2;
                // Scheduled runs fill the report but keep it hidden.
                formSendingReport.Visible = this._runCampaignMode == C_RunCampaign.RunCampaignModeEnum.Normal;
            }
        }

        private void c_EmaScheduler_OnScheduledTime(object sender, C_EmaScheduler.C_ScheduledArgs args)
        {
            // The task is marked ended after RunCampaign returns, even if the run was refused as
            // busy.
            Program.FormMain.RunCampaign(C_RunCampaign.RunCampaignModeEnum.Scheduled, args.ScheduledItem.CampaignGuin);
            args.EmaScheduler.EndTask(_dataModul, args.ScheduledItem);
        }

        /// <summary>
        /// Holds a window only while the scheduled-campaigns window is open.
        /// </summary>
        private FormScheduler _formScheduler;

        private void showHideScheduledCampaignsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click flips ShowScheduledTasks, whether the window is being opened or closed.
            c_EmaScheduler.ShowScheduledTasks = !c_EmaScheduler.ShowScheduledTasks;
            // The scheduled campaigns window is a dialog of its own, as the main window may be in
            // the tray; a second click closes it.
            if (_formScheduler != null)
            {
                I_FormUtils.CloseForm(_formScheduler);
                return;
            }
            _formScheduler = (FormScheduler)I_FormUtils.CreateForm(formTypeIndex.Scheduler);
            I_FormUtils.ShowModalForm(formTypeIndex.Scheduler, FormBorderStyle.Sizable, FormStartPosition.CenterScreen, _formScheduler);
            // Cleared once ShowModalForm returns, so the next click opens a new window.
            _formScheduler = null;
        }

        /// <summary>
        /// Goes through FormClosing, so the usual checks and the close question apply.
        /// </summary>
        private void closeTalsaNixToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonTopHelp_Click_1(object sender, EventArgs e)
        {
            ShowWebHelp();
        }

        private void panelTopButtons_Paint(object sender, PaintEventArgs e)
        {
        }

        private void panelTopHeader_Paint(object sender, PaintEventArgs e)
        {
        }

        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Two-key chords: Ctrl+E then Ctrl+A opens the analyser. Ctrl+Y followed by Ctrl+H,
            // Ctrl+1 or Ctrl+2 resizes the window to 1920x1080, 1280x720 or 854x480.
            bool lastControl = _lastKeyArg != null && _lastKeyArg.Control;
            // A chord needs the previous key event to have had Ctrl down. Every key event replaces
            // the stored one.
            if (e.Control && e.KeyCode == Keys.A && lastControl && _lastKeyArg.KeyCode == Keys.E)
            {
                FormEmailAnalyser formEmailAnalyser = new FormEmailAnalyser();
                formEmailAnalyser.ShowDialog();
            }
            if (e.Control && e.KeyCode == Keys.H && lastControl && _lastKeyArg.KeyCode == Keys.Y)
            {
                this.Width = 1920;
                this.Height = 1080;
            }
            if (e.Control && e.KeyCode == Keys.D1 && lastControl && _lastKeyArg.KeyCode == Keys.Y)
            {
                this.Width = 1280;
                this.Height = 720;
            }
            if (e.Control && e.KeyCode == Keys.D2 && lastControl && _lastKeyArg.KeyCode == Keys.Y)
            {
                this.Width = 854;
                this.Height = 480;
            }
            // Ctrl+Alt+D followed by Ctrl+Alt+V shows the database version. _lastKey changes only
            // while Ctrl+Alt is held, so other keys in between do not break the chord.
            if (e.Control && e.Alt)
            {
                if (e.KeyCode == Keys.V && _lastKey == Keys.D)
                {
                    DbConnection connection = null;
                    try
                    {
                        connection = C_DataModul.CreateDbConnection(C_Data.ConnectionString);
                        connection.Open();
                        // The version row is found by matching C_DataModul.VersionGuid against the
                        // upper-cased VerDb_Guid column.
                        using (DbCommand cmd = C_DataModul.CreateDbCommand("Select VERDB_VERSIONDB From Table_VersionDb where Upper(VerDb_Guid) = '" + C_DataModul.VersionGuid + "' ", connection))
                        {
                            object value = cmd.ExecuteScalar();
                            string version = "";
                            if (value != null)
                            {
                                version = value.ToString();
                            }
                            // If no row matches, the version part of the message is empty.
                            MessageBox.Show(Properties.Resources.DatabaseVersion + version);
                        }
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                    finally
                    {
                        try
                        {
                            connection.Close();
                        }
                        catch
                        {
                        }
                    }
                }
                _lastKey = e.KeyCode;
            }
            // Every key is stored, so any other key pressed between the two Ctrl presses breaks a
            // Ctrl chord.
            _lastKeyArg = e;
        }

        /// <summary>
        /// Raised by the updater to quit. The close question is turned off so that FormClosing lets
        /// the close through.
        /// </summary>
        private void c_UpdateProgram_OnExitApplication(object sender, EventArgs e)
        {
            try
            {
                _questionOnClose = false;
                if (!this.IsDisposed)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// A required update starts the same automatic update as FormMain_Shown.
        /// </summary>
        private void c_UpdateProgram_OnUpdateRequired(object sender, EventArgs e)
        {
            try
            {
                c_UpdateProgram.AutoUpdate(true);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// The name label shows "ProductName - edition". The licence details appear, and the
        /// purchase link hides, only when Lic is non-empty.
        /// </summary>
        public void ShowLicense(C_AppInfo.TStatValue statValue)
        {
            try
            {
                this.panelLicenceDetail.Visible = false;
                this.labelApplicationName.Text = Application.ProductName + " - " + C_Data.ApplicationType;
                if (statValue != null)
                {
                    this.labelVersion.Text = statValue.ApplicationVersion.ToString();
                    this.labelLicenseType.Text = statValue.Name;
                    if (!string.IsNullOrEmpty(statValue.Lic))
                    {
                        this.labelLicense.Text = statValue.Lic;
                        if (statValue.LicenseOwner != null)
                        {
                            // Commas and spaces at both ends are trimmed, so ", Owner ," becomes
                            // "Owner".
                            this.labelLicenseOwner.Text = statValue.LicenseOwner.Trim(',', ' ');
                        }
                        this.panelLicenceDetail.Visible = true;
                        this.linkLabelPurchase.Visible = false;
                    }
                    this.panelLicense.Visible = true;
                }
                else
                {
                    this.panelLicense.Visible = false;
                }

                // The current-user labels show only for Enterprise, EnterpriseWeb and NGO.
                switch (C_Data.ApplicationType)
                {
                    case C_Data.ApplicationTypeEnum.Enterprise:
                    case C_Data.ApplicationTypeEnum.EnterpriseWeb:
                    case C_Data.ApplicationTypeEnum.NGO:
                        this.labelCurrentUserDesc.Visible = true;
                        this.labelCurrentUser.Visible = true;
                        break;
                    default:
                        this.labelCurrentUser.Visible = false;
                        this.labelCurrentUserDesc.Visible = false;
                        break;
                }
            }
            catch
            {
            }
        }

        public void LoadModule()
        {
            // The built-in purchase address ends with the current culture's two-letter language
            // code, such as "de" for German.
            string u = @"http://www.evralia.com/?Command=Order&AppCode=EM&Product=SM&Lang=" + Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
            string uj = Properties.Resources.UrlPurchase;
            // The resource purchase address replaces the built-in one only when it can be reached.
            if (UrlExists(uj))
            {
                u = uj;
            }
            // The codes passed here are the same ones Lup maps to editions. Without a library
            // instance the app exits its message loop.
            _usLibClientPublic = new C_UsLib.C_UsLibClientPublic(this, "SMT,SMP,SMW,SMN,SME,SMG", u);
            if (_usLibClientPublic == null || _usLibClientPublic.Instance == null)
                Application.ExitThread();
        }

        /// <summary>
        /// Opens the licence page of the settings with the settings colour on the header.
        /// </summary>
        private void linkLabelAboutLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.ColorLine = c_MetroButtonSettings.BackColor;
                I_FormUtils.ShowSettingForm(this, settingGroup.Licence);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void flowLayoutPanelMetro_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The hand cursor marks the licence panel as clickable; MouseLeave puts the arrow back.
        /// </summary>
        private void panelLicense_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void panelLicense_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void panelLicense_Click(object sender, EventArgs e)
        {
            try
            {
                this.ColorLine = c_MetroButtonSettings.BackColor;
                I_FormUtils.ShowSettingForm(this, settingGroup.Licence);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void labelLicenceNumber_Click(object sender, EventArgs e)
        {

        }

        private void labelLicenceOwner_Click(object sender, EventArgs e)
        {

        }

        private void labelCurrentUser_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the purchase address from the resources. Failures are ignored.
        /// </summary>
        private void linkLabelPurchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Properties.Resources.UrlPurchase);
            }
            catch
            {
            }
        }

        private void labelTypeOfLicence_Click(object sender, EventArgs e)
        {

        }

        private void labelCurrentUserDesc_Click(object sender, EventArgs e)
        {

        }




        /// <summary>
        /// Opens the contact address from the resources. Failures are ignored.
        /// </summary>
        private void linkLabelContact_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Properties.Resources.UrlContact);
            }
            catch
            {
            }
        }




        /// <summary>
        /// Returns null if formatting with the resource pattern fails.
        /// </summary>
        public static string CreateCampaignName()
        {
            string ret = null;
            try
            {
                // The name is stamped to the second, so two campaigns created in the same second
                // get the same name.
                ret = string.Format(Properties.Resources.CampaigNameFormat, DateTime.Now.ToString("yyMMddHHmmss"));
            }
            catch
            {
            }
            return ret;
        }

        private void c_MetroButtonCampaign_SizeChanged(object sender, EventArgs e)
        {

        }

        private void FormMain_VisibleChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The press release page is opened through ShowWebPage. If it cannot be fetched, the user
        /// sees a message instead.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (!ShowWebPage(Properties.Resources.URL_PressRelease, null))
                {
                    I_MessageBox.Show(this, Properties.Resources.NoPressRelease);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Passes both arguments on to C_Functions.UrlExists.
        /// </summary>
        public bool UrlExists(string url, string parameter = null)
        {
            return C_Functions.UrlExists(url, parameter);
        }
        public bool ShowWebPage(string url, string parameter)
        {
            bool ret = false;
            try
            {
                var webClient = new SoldeDex.C_WebClient(20000, 2);
                // The page is downloaded first as a reachability check. If it fails, the method
                // returns false and the browser is not opened.
                string result = webClient.DownloadString(url);
                string s = "";
                // Without a stat value, the code sent is "SMT".
                string appCode = "SMT";
                try
                {
                    if (Program.DataModul == null || Program.DataModul.DbConnection.State != ConnectionState.Open)
                    {
                        s += "c";
                    }
                }
                catch
                {
                }
                // The s flag collects markers: "c" when the database is not open, then the licence
                // type, then "i" when the stat details have no "es=" entry or no stat value
                // exists.
                if (_statValue != null)
                {
                    try
                    {
                        appCode = _statValue.Code;
                        s += _statValue.Type;
                        if (_statValue.ApplicationDetails.IndexOf("es=", StringComparison.CurrentCultureIgnoreCase) < 0)
                        {
                            s += "i";
                        }
                    }
                    catch
                    {
                        s += "i";
                    }
                }
                else
                {
                    s += "i";
                }
                // For example, with no stat value and an open database the query sends app=SMT and
                // s=i; with a closed database, s becomes "ci".
                url += string.Format("?lang={0}&app={1}&ver={2}&s={3}", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, appCode, this.ProductVersion, s);
                if (!string.IsNullOrEmpty(parameter))
                {
                    // An optional parameter is added as t.
                    url += string.Format("&t={0}", parameter);
                }
                System.Diagnostics.Process.Start(url);
                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Opens an address from the resources; failures are shown.
        /// </summary>
        private void linkLabelSenderMatic_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Properties.Resources.UrlFacebook);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void labelLicenseType_Click(object sender, EventArgs e)
        {

        }

        private void panelLicense_Paint(object sender, PaintEventArgs e)
        {

        }

        private void bindingSourceAccount_CurrentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each of the three metro lines opens the settings in Browse state at its own group (SMTP,
        /// POP/IMAP or word), with the settings colour on the header.
        /// </summary>
        private void c_MetroLineOutgoing_OnClickButton(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonSettings.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.Setting, formOpenState.Browse, this, settingGroup.SMTPSetting);
            }
        }

        private void c_MetroLineIncomming_OnClickButton(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonSettings.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.Setting, formOpenState.Browse, this, settingGroup.PopImapSetting);
            }
        }

        private void c_MetroLineWord_OnClickButton(object sender, EventArgs e)
        {
            if (I_FormUtils.CheckAvailability())
            {
                this.ColorLine = c_MetroButtonSettings.BackColor;
                I_FormUtils.ShowForm(formTypeIndex.Setting, formOpenState.Browse, this, settingGroup.WordSetting);
            }
        }

        private void c_MetroLineAddress_Load(object sender, EventArgs e)
        {

        }

        private void c_MetroLineOutgoing_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Block list entries get only a key.
        /// </summary>
        internal void bindingSourceBlockList_AddingNew(object sender, AddingNewEventArgs e)
        {
            DataView newView = (DataView)bindingSourceBlockList.List;
            DataRowView NewRow = newView.AddNew();
            NewRow["Block_GUIN"] = C_Functions.GetRandomId();
            e.NewObject = NewRow;
            bindingSourceBlockList.Position = bindingSourceBlockList.List.IndexOf(NewRow);
        }
        #endregion
    }
}

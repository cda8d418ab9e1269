/*
 * Runs an email campaign from start to finish. Run loads the block list, the campaign's subscriber
 * lists and the campaign row, and picks the SMTP settings. It then counts and streams the matching
 * subscribers, passing each one to SendTable. SendTable fills the shared _variables list from the
 * campaign and subscriber rows, builds a personalized copy of the stored MIME template through
 * CreateMessage, and hands it to the bulk sender, which sends asynchronously. Each completion
 * comes back through _smtpClient_SendCompleted, which writes a Table_SentMessage row and raises
 * OnSentMessage with the running totals in _runCampaignCount. A single _cancel flag, read by the
 * reader loop, the wait loops and the completion handler, lets a listener or CancelAsyn stop the
 * run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net.Mail;
using System.Text;
using C_AesEncryption = SoldeDex.C_AesEncryption;

namespace SenderMaticPublic {
    /// <summary>
    /// One instance holds the state of one run at a time. Run resets its counters, but
    /// _blockedDomains and _blockedEmails are only appended to and are never cleared between runs.
    /// </summary>
    public class C_RunCampaign {
        private TalsaNix.C_DataModul _dataModul;
        /// <summary>
        /// Holds the reader over the subscriber query while Run's loop is active, and stays
        /// assigned after the using block disposes it.
        /// </summary>
        private DbDataReader _dataReaderSubscriber;
        private TalsaNix.C_Log _log;
        /// <summary>
        /// A random id created once per Run and stored on every sent-message record, so all records
        /// written by one run share it.
        /// </summary>
        private long _seriesGuin;
        private TalsaNix.C_SmtpOptions _smtpOptions;
        /// <summary>
        /// Total row count returned by the counting query in Run. It is also published as the Count
        /// variable by SetStandardVariables.
        /// </summary>
        private int _recordCount;
        /// <summary>
        /// Number of subscriber rows handed to SendTable so far in this run. SendTable increments
        /// it before building each message, so the Position variable is 1 for the first subscriber.
        /// </summary>
        private int _recordPosition;
        /// <summary>
        /// Incremented once per completion callback and once per failed row or subscriber, so it
        /// counts messages finished, not only messages delivered.
        /// </summary>
        private int _messagesSent;
        private TalsaNix.C_SentMessage.SentTypeEnum _sentType;
        /// <summary>
        /// Shared stop flag. CancelAsyn, a listener that sets Cancel on an event argument, a failed
        /// sent-record insert and setup errors in Run all set it. The reader loop and the interval
        /// waits check it.
        /// </summary>
        private bool _cancel;
        private SendModeEnum _sendMode;
        private bool _messageIsSending;
        private int _enqueued;
        /// <summary>
        /// Address of the previous subscriber. SendTable skips a subscriber only when its address
        /// equals this one, so only back-to-back duplicates in the query order are caught.
        /// </summary>
        private string _lastSentEmail;
        private TalsaNix.C_BulkMailSender _bulkMailsender;
        /// <summary>
        /// Counts messages since the last group pause. SendTable resets it to zero once it reaches
        /// the SMTP GroupSize.
        /// </summary>
        private int _groupPosition;
        /// <summary>
        /// Adapter used once per Run to load the Table_Subscriber schema into _tableSend.
        /// </summary>
        private DbDataAdapter _dbDataAdapterSend;
        private long _lastSubscriberGuin;
        /// <summary>
        /// Send mode for the current row, set in Run's loop and handed to each C_SentMessage that
        /// SendTable builds.
        /// </summary>
        private TalsaNix.C_SentMessage.TMessageSendMode _messageSendMode;
        /// <summary>
        /// Filled only when the constructor that takes a connection string runs and the main form
        /// returns a value. When it is null, the unsubscribe rewrite leaves out the hid parameter.
        /// </summary>
        private C_UsLib.C_AppInfo.TStatValue statValue;
        /// <summary>
        /// Placeholder syntax: a variable is written as start tag + name + optional parameters +
        /// end tag. For example, with the formatting parameter below, "[[Date format=*{0:yyyy}*]]"
        /// is replaced by the year.
        /// </summary>
        public string _startTag = "[[";
        public string _endTag = "]]";
        public int _maxTagLen = 255;
        /// <summary>
        /// GetParameter finds a parameter as name + _paramEqual + _paramQuote and reads up to the
        /// next _paramQuote inside the tag.
        /// </summary>
        public string _paramQuote = "*";
        public string _paramEqual = "=";
        /// <summary>
        /// Copied from Run's checkIsSent argument. The SQL builders use the same flag to leave out
        /// subscribers already recorded as sent.
        /// </summary>
        private bool _checkIsSent = true;
        private Encoding _encoding = Encoding.UTF8;
        /// <summary>
        /// While this is non-empty, Run marks the run as a Test and SendTable sends every message
        /// to this address instead of the subscriber's. Set TestEmail to null or empty for a Final
        /// run to real recipients.
        /// </summary>
        private string _testEmail = "testmail@testmail.com";
        /// <summary>
        /// Starts as the caller's limit, is lowered to the counted row total, and loses one for
        /// each blocked address found while sending. Its value when the row query is built caps how
        /// many rows the query fetches.
        /// </summary>
        private int _maxMessageCount = int.MaxValue;
        /// <summary>
        /// Stored in SentM_ComputerName of each sent record.
        /// </summary>
        private string _computerName = Environment.MachineName;
        /// <summary>
        /// Replaced with a new counter in Run once the row count is known. Event arguments hold a
        /// reference to this object, not a copy.
        /// </summary>
        private C_RunCampaignCount _runCampaignCount = new C_RunCampaignCount(0);
        /// <summary>
        /// Has Table_Subscriber's columns and no rows until Run fills it. Run clears it and adds
        /// exactly one row before each SendTable call.
        /// </summary>
        private DataTable _tableSend = new DataTable();
        /// <summary>
        /// Keyed by variable name. SetStandardVariables, SetVariablesFromTable and SetVariable
        /// write into it, and InsertVariables reads every entry when replacing placeholders.
        /// </summary>
        private SortedList<string, C_Variable> _variables = new SortedList<string, C_Variable>();
        /// <summary>
        /// Cleared by SendTable before each subscriber, so attachments added for one subscriber do
        /// not carry over to the next.
        /// </summary>
        private List<string> _dynamicAttachments = new List<string>();
        /// <summary>
        /// Lowercased domain names from block-list rows flagged as domains. Run compares them with
        /// the host part of each subscriber address.
        /// </summary>
        private List<string> _blockedDomains = new List<string>();
        /// <summary>
        /// Normalized addresses from block-list rows not flagged as domains.
        /// </summary>
        private List<string> _blockedEmails = new List<string>();

        /// <summary>
        /// Creates no data module, log or bulk sender, so this instance serves placeholder work
        /// such as InsertVariables and CreateMessage without a sender. Run and SendTable rely on
        /// the fields that only the other constructor sets.
        /// </summary>
        public C_RunCampaign() {
            SetStandardVariables(true);
            Init(false);
        }

        /// <summary>
        /// Init runs first so the stat value is fetched before anything else. Any failure during
        /// setup is shown to the user rather than thrown, which can leave later fields null.
        /// </summary>
        public C_RunCampaign(string connectionString, TalsaNix.C_SmtpOptions smtpOptions) {
            Init(true);
            try {
                _dataModul = new TalsaNix.C_DataModul(connectionString);
                _log = new TalsaNix.C_Log(_dataModul);
                _smtpOptions = smtpOptions;
                _bulkMailsender = new TalsaNix.C_BulkMailSender(_smtpOptions);
                // Completions from the bulk sender are forwarded to _smtpClient_SendCompleted,
                // which records each message and raises OnSentMessage.
                _bulkMailsender.OnMessageSent += new SendCompletedEventHandler(_bulkMailsender_OnMessageSent);
                SetStandardVariables(true);
            } catch (Exception ex) {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Exceptions are swallowed, so when the main form cannot supply a stat value, statValue
        /// simply stays null.
        /// </summary>
        private void Init(bool statValueIsRequired) {
            try {
                if (statValueIsRequired) {
                    statValue = TalsaNix.Program.FormMain.GetStatValue();
                }
            } catch {
            }
        }

        /// <summary>
        /// Passes the bulk sender's completion straight to the shared completion handler.
        /// </summary>
        private void _bulkMailsender_OnMessageSent(object sender, AsyncCompletedEventArgs e) {
            _smtpClient_SendCompleted(sender, e);
        }

        public List<string> DynamicAttachments {
            get {
                return _dynamicAttachments;
            }
            set {
                _dynamicAttachments = value;
            }
        }

        public C_RunCampaignCount RunCampaignCount {
            get {
                return _runCampaignCount;
            }
            set {
                _runCampaignCount = value;
            }
        }

        /// <summary>
        /// Raised with a C_SentMessageEventArg for Start, each Sent, Abort and LastMessageSent.
        /// Setting Cancel on the argument during Start or Sent stops the run.
        /// </summary>
        public event SentMessageDelegate OnSentMessage;

        /// <summary>
        /// Sets the shared flag read by Run's loop and the wait loops, and also tells the bulk
        /// sender to cancel. If the bulk sender was never created, the resulting exception is
        /// shown, not thrown.
        /// </summary>
        public void CancelAsyn() {
            try {
                _cancel = true;
                _bulkMailsender.Cancel = true;
            } catch (Exception ex) {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        public SendModeEnum SendMode {
            get {
                return _sendMode;
            }
            set {
                _sendMode = value;
            }
        }

        /// <summary>
        /// Reads and writes the SMTP options directly. SendTable treats the value as milliseconds
        /// to wait after each message.
        /// </summary>
        public int SendInterval {
            get {
                return _smtpOptions.MessageSendInterval;
            }
            set {
                _smtpOptions.MessageSendInterval = value;
            }
        }

        /// <summary>
        /// Runs once per finished asynchronous send. UserState carries the C_SentMessage that
        /// SendTable queued.
        /// </summary>
        private void _smtpClient_SendCompleted(object sender, AsyncCompletedEventArgs e) {
            TalsaNix.C_SentMessage sentMessage = e.UserState as TalsaNix.C_SentMessage;
            try {
                // Counted for every completion, failed ones included, so SentCount minus
                // ErrorCount gives the successful sends.
                _runCampaignCount.SentCount++;
                if (e.Error != null) {
                    _runCampaignCount.ErrorCount++;
                    _log.Add(e.Error);
                }
                // The sent record is written only when the state object is a C_SentMessage.
                if (sentMessage != null) {
                    DbConnection connection = _dataModul.DbConnection;
                    try {
                        // The connection is opened here and again just before execution, because
                        // the shared connection may have been closed in the meantime.
                        if (connection.State != ConnectionState.Open) {
                            connection.Open();
                        }
                        string sql = "Insert INTO Table_SentMessage " +
                                     " (SentM_Guin, SentM_Serie_GuiN, SentM_Campaign_Guin, SentM_Subscriber_Guin, SentM_Email, SentM_Time, SentM_ComputerName, SentM_SentType, SentM_ErrorMessage) " +
                                     " VALUES (" +
                                     " @SentM_Guin, @SentM_Serie_Guin, @SentM_Campaign_Guin, @SentM_Subscriber_Guin, @SentM_Email, @SentM_Time, @SentM_ComputerName, @SentM_SentType, @SentM_ErrorMessage " +
                                     ") ";
                        using (DbCommand command = TalsaNix.C_DataModul.CreateDbCommand(sql, connection)) {
                            AddParameter(command, "SentM_Guin", C_Functions.GetRandomId());
                            AddParameter(command, "SentM_Serie_Guin", sentMessage.SeriesGuin);
                            AddParameter(command, "SentM_Campaign_Guin", sentMessage.CampaignGuin);
                            AddParameter(command, "SentM_Subscriber_Guin", sentMessage.SubscriberGuin);
                            AddParameter(command, "SentM_Email", sentMessage.EmailTo);
                            AddParameter(command, "SentM_Time", sentMessage.SendingTime);
                            AddParameter(command, "SentM_ComputerName", _computerName);
                            // Only the first letter of the enum name is stored, in upper case:
                            // Test gives "T" and Final gives "F". The delete of old test records
                            // and the already-sent filter in the SQL builders compare against
                            // these same letters.
                            AddParameter(command, "SentM_SentType", sentMessage.SentType.ToString().Substring(0, 1).ToUpper());
                            if (e.Error != null) {
                                // A failed send is stored with its error text. CreateSendSqlFormat
                                // treats only rows with a null or empty error message as sent, so
                                // failed recipients are tried again on the next run with
                                // checkIsSent.
                                AddParameter(command, "SentM_ErrorMessage", e.Error.ToString());
                            } else {
                                AddParameter(command, "SentM_ErrorMessage", DBNull.Value);
                            }
                            if (connection.State != ConnectionState.Open) {
                                connection.Open();
                            }
                            command.ExecuteNonQuery();
                        }
                    } catch (Exception ex) {
                        _log.Add(ex);
                        sentMessage.Canceled = true;
                    }
                }
                _messagesSent++;
                if (OnSentMessage != null) {
                    C_SentMessageEventArg eventArg = new C_SentMessageEventArg(e.Error, _runCampaignCount, _enqueued, SendEventType.Sent);
                    // The listener gets Abort instead of Sent when this message was queued in
                    // Cancel mode or its record failed to save.
                    if (sentMessage.MessageSendMode == TalsaNix.C_SentMessage.TMessageSendMode.Cancel | sentMessage.Canceled) {
                        eventArg = new C_SentMessageEventArg(e.Error, _runCampaignCount, _enqueued, SendEventType.Abort);
                    }
                    OnSentMessage(this, eventArg);
                    // The listener can stop the run by setting Cancel on the argument. A failed
                    // record insert stops it as well.
                    if (eventArg.Cancel || sentMessage.Canceled) {
                        _cancel = true;
                    }
                }
                if (e.Cancelled) {
                    _log.Add("Message", "MessageSendAbort", TalsaNix.Properties.Resources.UserAbort);
                }
            } catch {
            } finally {
                // Cleared even when the handler fails, so the flag never stays set after a
                // completion.
                _messageIsSending = false;
            }
        }

        /// <summary>
        /// The parameter name is the column name with "@" in front, matching the placeholders in
        /// the insert statement. A null value becomes DBNull.Value, which ADO.NET needs to write
        /// SQL NULL.
        /// </summary>
        private static void AddParameter(DbCommand dbCommand, string paramName, object paramValue) {
            DbParameter parameter = dbCommand.CreateParameter();
            parameter.ParameterName = "@" + paramName;
            parameter.SourceColumn = paramName;
            if (paramValue == null) {
                paramValue = DBNull.Value;
            }
            parameter.Value = paramValue;
            dbCommand.Parameters.Add(parameter);
        }

        /// <summary>
        /// Sends one campaign. The order of steps is: load the block list, find the bound
        /// subscriber lists, load the campaign row and pick SMTP settings, check the sender
        /// address, load the MIME template, delete old test records, count the recipients, raise
        /// Start, stream the subscribers and send each one, then wait for the async sends and raise
        /// LastMessageSent. Most failures are logged or shown, and Run ends without throwing.
        /// </summary>
        public void Run(long campaignGuin, bool checkIsSent, RunCampaignModeEnum runCampaignMode, DateTime dateTimeStart, int maxMessageCount = int.MaxValue) {
            _cancel = false;
            _messagesSent = 0;
            _maxMessageCount = maxMessageCount;
            _recordPosition = 0;
            _recordCount = 0;
            _groupPosition = 0;
            _checkIsSent = checkIsSent;
            _lastSentEmail = null;
            // Overwritten with dateTimeStart at the start of the try block. It is reported as
            // DateTimeStart on the LastMessageSent event.
            DateTime startTime = DateTime.Now;
            string subscriberListGuins = "";
            bool storeCheckDate = true;
            DataTable tableCampaign = new DataTable("Table_Campaign");
            DataTable tableSubscriberLists = new DataTable("Table_CampaingSubscribeLists");
            // Defaults to an empty template, so a campaign without stored MIME still gets a blank
            // message that CreateMessage fills.
            byte[] mimeBytes = new byte[0];
            MimeKit.MimeMessage mimeMessage = new MimeKit.MimeMessage();
            try {
                startTime = dateTimeStart;
                if (_dataModul.DbConnection.State != ConnectionState.Open) {
                    _dataModul.DbConnection.Open();
                }

                // load blocked addresses and domains
                try {
                    // If a block-list row fails, it is logged and skipped. If the whole load
                    // fails, the run stops before any event is raised.
                    DataTable tableBlockList = new DataTable();
                    string sqlBlockList = "select block_address, Block_Domain from Table_BlockList";
                    _dataModul.Fill(tableBlockList, sqlBlockList, null, 0, int.MaxValue);
                    if (tableBlockList != null) {
                        foreach (DataRow rowBlock in tableBlockList.Rows) {
                            bool isDomain = false;
                            try {
                                try {
                                    // A null or non-boolean Block_Domain value makes the row an
                                    // address entry, not a domain entry.
                                    isDomain = rowBlock["Block_Domain"] != DBNull.Value && Convert.ToBoolean(rowBlock["Block_Domain"]);
                                } catch {
                                }
                                string blockAddress = Global_FunLib.GetFieldValueString(rowBlock, "Block_Address");
                                if (blockAddress != null) {
                                    blockAddress = blockAddress.ToLower();
                                }
                                if (isDomain) {
                                    try {
                                        _blockedDomains.Add(blockAddress);
                                    } catch (Exception ex) {
                                        try {
                                            _log.Add(ex);
                                        } catch {
                                        }
                                    }
                                } else {
                                    try {
                                        // Address entries are parsed, so the stored form is the
                                        // parsed Address. A value that does not parse is logged
                                        // and left out of the list.
                                        MailAddress mailAddress = C_Functions.MailAddress(blockAddress, null, null, true);
                                        _blockedEmails.Add(mailAddress.Address);
                                    } catch (Exception ex) {
                                        try {
                                            _log.Add(ex);
                                        } catch {
                                        }
                                    }
                                }
                            } catch (Exception ex) {
                                try {
                                    _log.Add(ex);
                                } catch {
                                }
                            }
                        }
                    }
                } catch (Exception ex) {
                    C_Exception.ShowException(ex, true);
                    return;
                }

                // Reads the subscriber lists bound to this campaign. If there are none, the user
                // sees a message and Run returns without raising any event.
                _dataModul.Fill(tableSubscriberLists, "SELECT SubsLB_SubscriberList_GUIN FROM Table_SubscriberListBind WHERE SubsLB_Campaign_GUIN = '" + campaignGuin.ToString() + "' ", null, 0, int.MaxValue);
                foreach (DataRow rowList in tableSubscriberLists.Rows) {
                    // Builds a quoted list for SQL IN clauses. Two lists 7 and 9 give ",'7','9'",
                    // and removing the leading comma below leaves "'7','9'".
                    subscriberListGuins = subscriberListGuins + ",'" + rowList["SubsLB_SubscriberList_GUIN"].ToString() + "'";
                }
                if (subscriberListGuins.Length == 0) {
                    TalsaNix.I_MessageBox.Show(TalsaNix.Properties.Resources.AddressListIsRequired, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }
                subscriberListGuins = subscriberListGuins.Remove(0, 1);
                Encoding encoding = Encoding.UTF8;
                _seriesGuin = C_Functions.GetRandomId();
                // The run is a Test whenever TestEmail is non-empty. The sent type decides the
                // letter stored on each record and whether old test records are deleted.
                _sentType = TalsaNix.C_SentMessage.SentTypeEnum.Test;
                if (string.IsNullOrEmpty(_testEmail)) {
                    _sentType = TalsaNix.C_SentMessage.SentTypeEnum.Final;
                }
                try {
                    // Sets Word_Unlocked to 0 on every row of Table_Word. Errors here are ignored
                    // and the run continues.
                    using (DbCommand command = TalsaNix.C_DataModul.CreateDbCommand("Update Table_Word Set Word_Unlocked = 0", _dataModul.DbConnection)) {
                        command.ExecuteNonQuery();
                    }
                } catch {
                }
                // Joined with the campaign group so that CampG_Smtp can choose the SMTP entry.
                string sqlCampaign = "Select * From Table_Campaign LEFT OUTER JOIN Table_CampaignGroup ON Table_Campaign.Camp_GroupId = Table_CampaignGroup.CampG_ID Where Camp_Guin='" + campaignGuin.ToString() + "'";
                _dataModul.Fill(tableCampaign, sqlCampaign, null, 0, int.MaxValue);
                if (tableCampaign != null && tableCampaign.Rows.Count > 0) {
                    DataRow rowCampaign = tableCampaign.Rows[0];
                    // "*" names the default SMTP entry. Only the Professional, Enterprise and
                    // Server application types may switch to the group's entry, and an empty group
                    // value falls back to "*".
                    string smtpName = "*";
                    TalsaNix.C_Data.ApplicationTypeEnum applicationType;
                    try {
                        applicationType = TalsaNix.C_Data.ApplicationType;
                        if (applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Professional ||
                            applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Enterprise ||
                            applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Server) {
                            smtpName = C_Functions.GetFieldValueString(rowCampaign, "CampG_Smtp");
                        }
                        if (string.IsNullOrEmpty(smtpName)) {
                            smtpName = "*";
                        }
                        // The settings are stored as XML under the SmtpServer section, keyed by
                        // entry name. A missing entry throws, which cancels the run.
                        string smtpSettings = TalsaNix.Program.Options.Settings.GetValue("SmtpServer", smtpName);
                        if (string.IsNullOrEmpty(smtpSettings)) {
                            throw new Exception(string.Format(TalsaNix.Properties.Resources.SmtpSettingsNotFound, smtpName));
                        }
                        // Loaded into the program-wide SMTP options, which later supply the
                        // outgoing address compared below.
                        TalsaNix.Program.Options.SmtpOptions.LoadFromXml(smtpSettings);
                    } catch (Exception ex) {
                        _cancel = true;
                        try {
                            _log.Add(ex);
                        } catch {
                        }
                        // In Scheduled mode the error is only logged, so no dialog blocks an
                        // unattended run.
                        if (runCampaignMode == RunCampaignModeEnum.Normal) {
                            C_Exception.ShowException(ex, true);
                        }
                    }
                    string subject = Global_FunLib.GetFieldValueString(rowCampaign, "Camp_Subject");
                    string emailFilter = Global_FunLib.GetFieldValueString(rowCampaign, "Camp_EmailFilter");
                    // Turns the campaign's stored filter into a SQL condition whose column names
                    // carry the "SF." prefix. A null result becomes an empty filter.
                    emailFilter = new UsFilterLib.C_FilterPanel { FieldNamePrefix = "SF." }.GetSql(emailFilter);
                    if (emailFilter == null) {
                        emailFilter = "";
                    }
                    MailAddress emailFrom = null;
                    // First tries the sender with its display name encoded in UTF-8. If that
                    // fails, it retries with the bare address.
                    try {
                        emailFrom = C_Functions.MailAddress(Global_FunLib.GetFieldValueString(rowCampaign, "Camp_FromEmail"), Global_FunLib.GetFieldValueString(rowCampaign, "Camp_FromName"), encoding, true);
                    } catch {
                        emailFrom = C_Functions.MailAddress(Global_FunLib.GetFieldValueString(rowCampaign, "Camp_FromEmail"), null, null, true);
                    }
                    try {
                        MailAddress outgoingAddress = null;
                        try {
                            // If the configured outgoing address does not parse, the run is
                            // canceled, so the comparison below runs only with a valid address.
                            outgoingAddress = C_Functions.MailAddress(TalsaNix.Program.Options.SmtpOptions.EmailFrom, null, null, true);
                        } catch (Exception ex) {
                            _cancel = true;
                            C_Exception.ShowException(new Exception(TalsaNix.Properties.Resources.WrongOutgoingEmailAddress, ex), true);
                        }
                        // The addresses are compared after lowercasing. A mismatch is always
                        // logged. In Normal mode the user must answer Yes to continue, and in
                        // Scheduled mode sending goes on.
                        if (!_cancel && emailFrom.Address.ToLower() != outgoingAddress.Address.ToLower()) {
                            string warning = TalsaNix.Properties.Resources.EmailDifference;
                            try {
                                warning = string.Format(warning, emailFrom.Address, outgoingAddress.Address);
                            } catch {
                            }
                            try {
                                _log.Add("Warning", "Send", warning);
                            } catch {
                            }
                            if (runCampaignMode == RunCampaignModeEnum.Normal) {
                                if (TalsaNix.I_MessageBox.Show(warning + " \r\n\r\n" + TalsaNix.Properties.Resources.EmailDifferenceQuestion, TalsaNix.Properties.Resources.Warning, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Yes) {
                                    _cancel = true;
                                }
                            }
                        }
                    } catch (Exception ex) {
                        C_Exception.ShowException(ex, true);
                    }
                    // Any cancel raised during setup ends the run here with a single Abort event.
                    if (_cancel) {
                        C_SentMessageEventArg abortArg = new C_SentMessageEventArg(null, _runCampaignCount, 0, SendEventType.Abort);
                        OnSentMessage?.Invoke(this, abortArg);
                        return;
                    }
                    // Camp_Mime holds the campaign's message as raw MIME bytes. Each recipient
                    // gets a copy made from this template.
                    if (rowCampaign["Camp_Mime"] != DBNull.Value) {
                        mimeBytes = (byte[])rowCampaign["Camp_Mime"];
                    }
                    if (mimeBytes.Length != 0) {
                        using (MemoryStream mimeStream = new MemoryStream(mimeBytes)) {
                            mimeMessage = MimeKit.MimeMessage.Load(mimeStream);
                        }
                    }
                    // The command is first built as a delete of the campaign's earlier test
                    // records, which runs only for Test runs so the already-sent check does not
                    // skip test recipients. The same command object is then reused for the count
                    // query.
                    using (DbCommand command = TalsaNix.C_DataModul.CreateDbCommand("Delete From Table_SentMessage Where " + " SentM_Campaign_GUIN='" + campaignGuin.ToString() + "' " + " AND SentM_SentType='T' ", _dataModul.DbConnection)) {
                        if (_sentType == TalsaNix.C_SentMessage.SentTypeEnum.Test) {
                            try {
                                command.CommandTimeout = 300;
                                command.ExecuteNonQuery();
                            } catch (Exception ex) {
                                C_Exception.ShowException(ex, true);
                            }
                        }
                        try {
                            // Counting query built from the same inputs as the row query later in
                            // Run. The last two flags are passed the other way round there.
                            string sqlCount = TalsaNix.Program.DataModul.ServerDifference.RunCampaignSql(campaignGuin, subscriberListGuins, checkIsSent, _sentType, 0, int.MaxValue, emailFilter, true, false);
                            if (_dataModul.DbConnection.State != ConnectionState.Open) {
                                _dataModul.DbConnection.Open();
                            }
                            command.CommandText = sqlCount;
                            command.CommandTimeout = TalsaNix.C_DataModul.ConnectionTimeout;
                            object count = command.ExecuteScalar();
                            if (count != null) {
                                try {
                                    try {
                                        // ExecuteScalar may box the count as long or as int
                                        // depending on the provider. Unboxing to the wrong type
                                        // throws, so the long cast is tried first and the int cast
                                        // is the fallback.
                                        _recordCount = (int)(long)count;
                                    } catch {
                                        _recordCount = (int)count;
                                    }
                                    // The limit becomes the smaller of the two. For example, the
                                    // default int.MaxValue with 250 counted rows becomes 250,
                                    // while a caller limit of 100 stays 100.
                                    if (_maxMessageCount > _recordCount) {
                                        _maxMessageCount = _recordCount;
                                    }
                                } catch {
                                }
                            }
                        } catch (Exception ex) {
                            _log.Add(ex);
                            C_Exception.ShowException(ex, true);
                        }
                    }
                    // Any counter assigned through RunCampaignCount before Run is replaced here.
                    // MaxCount now holds the capped total.
                    _runCampaignCount = new C_RunCampaignCount(_maxMessageCount);
                    if (OnSentMessage != null) {
                        C_SentMessageEventArg startArg = new C_SentMessageEventArg(null, _runCampaignCount, 0, SendEventType.Start);
                        // When there is nothing to send and a listener is attached, only
                        // LastMessageSent is raised and Start is skipped. Without a listener, Run
                        // continues to the row query.
                        if (_maxMessageCount <= 0) {
                            startArg = new C_SentMessageEventArg(null, _runCampaignCount, 0, SendEventType.LastMessageSent);
                            OnSentMessage(this, startArg);
                            return;
                        }
                        OnSentMessage(this, startArg);
                        // An abort event is raised here when the listener cancels Start, and
                        // the run ends without sending.
                        if (startArg.Cancel) {
                            C_SentMessageEventArg abortArg = new C_SentMessageEventArg(null, _runCampaignCount, _enqueued, SendEventType.Abort);
                            OnSentMessage(this, abortArg);
                            return;
                        }
                    }
                    // Ends up equal to _maxMessageCount and is passed as the row limit of the send
                    // query.
                    int maxCount = int.MaxValue;
                    if (maxCount > _maxMessageCount) {
                        maxCount = _maxMessageCount;
                    }
                    // The condition 0 = 1 returns no rows, so the fill only copies
                    // Table_Subscriber's columns into _tableSend.
                    _dbDataAdapterSend = TalsaNix.C_DataModul.CreateDataAdapter("Select * From Table_Subscriber where 0 = 1", _dataModul.DbConnection, false, null);
                    _dbDataAdapterSend.Fill(_tableSend);
                    int startPosition = 0;
                    string sqlSend = TalsaNix.Program.DataModul.ServerDifference.RunCampaignSql(campaignGuin, subscriberListGuins, checkIsSent, _sentType, startPosition, maxCount, emailFilter, false, true);
                    try {
                        // Cleared here because the setup checks above have already returned on
                        // every cancel.
                        _cancel = false;
                        // The reader runs on a cloned connection, which leaves
                        // _dataModul.DbConnection free for the inserts that completion callbacks
                        // make while rows are still being read.
                        using (DbConnection connection = TalsaNix.C_DataModul.CloneDbConnection(_dataModul.DbConnection, -1)) {
                            if (connection.State != ConnectionState.Open) {
                                connection.Open();
                            }
                            using (DbCommand command = TalsaNix.C_DataModul.CreateDbCommand(sqlSend, connection)) {
                                // The streaming query is given four times the normal timeout.
                                command.CommandTimeout = TalsaNix.C_DataModul.ConnectionTimeout * 4;
                                using (DbDataReader reader = _dataReaderSubscriber = command.ExecuteReader()) {
                                    while (_dataReaderSubscriber.Read()) {
                                        // A cancel seen at the start of a row raises Abort and
                                        // leaves the loop. Run still waits for queued sends and
                                        // then raises LastMessageSent too.
                                        if (_cancel) {
                                            C_SentMessageEventArg abortArg = new C_SentMessageEventArg(null, _runCampaignCount, _enqueued, SendEventType.Abort);
                                            OnSentMessage?.Invoke(this, abortArg);
                                            break;
                                        }
                                        try {
                                            try {
                                                // Compares the rows already handed to SendTable with
                                                // the counted total, before SendTable increments the
                                                // position for the current row.
                                                if (_recordPosition == _recordCount) {
                                                    _messageSendMode = TalsaNix.C_SentMessage.TMessageSendMode.Last;
                                                } else {
                                                    _messageSendMode = TalsaNix.C_SentMessage.TMessageSendMode.None;
                                                }
                                            } catch {
                                            }
                                            if (_cancel) {
                                                continue;
                                            }
                                            // _tableSend always holds exactly one row. Values are
                                            // copied by column name, so a schema column missing
                                            // from the reader throws, and the row is counted as an
                                            // error below.
                                            _tableSend.Clear();
                                            DataRow rowSend = _tableSend.NewRow();
                                            rowSend.BeginEdit();
                                            foreach (DataColumn column in _tableSend.Columns) {
                                                string columnName = column.ColumnName;
                                                rowSend[columnName] = _dataReaderSubscriber[columnName];
                                            }
                                            rowSend.EndEdit();
                                            _tableSend.Rows.Add(rowSend);
                                            try {
                                                if (_cancel) {
                                                    _messageSendMode = TalsaNix.C_SentMessage.TMessageSendMode.Cancel;
                                                }
                                                string subscriberEmail = Global_FunLib.GetFieldValueString(_tableSend.Rows[0], "Subs_Email");
                                                if (subscriberEmail != null) {
                                                    subscriberEmail = subscriberEmail.ToLower();
                                                }
                                                MailAddress subscriberAddress = C_Functions.MailAddress(subscriberEmail, null, null, true);
                                                // A blocked address is skipped without a send. It
                                                // lowers the expected total by one and is counted as
                                                // an error but not as sent. This repeats the
                                                // block-list filter inside the SQL, using the lists
                                                // loaded above.
                                                if (_blockedEmails.IndexOf(subscriberAddress.Address) >= 0 | _blockedDomains.IndexOf(subscriberAddress.Host) >= 0) {
                                                    _maxMessageCount--;
                                                    _runCampaignCount.ErrorCount++;
                                                    _log.Add(new Exception(string.Format(TalsaNix.Properties.Resources.BlockedEmail, subscriberEmail)));
                                                    continue;
                                                }
                                            } catch (Exception ex) {
                                                try {
                                                    _log.Add(ex);
                                                } catch {
                                                }
                                                // An address that fails to parse is logged here and
                                                // then rethrown, so the outer handler also counts it
                                                // as both sent and failed.
                                                throw;
                                            }
                                            applicationType = TalsaNix.C_Data.ApplicationType;
                                            // For the Free and Trial application types, an
                                            // encrypted date is read from the user settings. If
                                            // that date is later than today, the limitations
                                            // dialog is shown and Run returns at once, with no
                                            // wait for queued sends and no LastMessageSent event.
                                            if (applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Free ||
                                                applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Trial) {
                                                DateTime lastSendDate = DateTime.MinValue;
                                                try {
                                                    string storedValue = C_Functions.GetUserValueString("TempData", C_AesEncryption.Encrypt(C_Serialization.Serialize(DateTime.MinValue)));
                                                    if (!string.IsNullOrEmpty(storedValue)) {
                                                        lastSendDate = (DateTime)C_Serialization.Deserialize(C_AesEncryption.Decrypt(storedValue), typeof(DateTime));
                                                    }
                                                } catch {
                                                }
                                                if (lastSendDate.Date > DateTime.Now.Date) {
                                                    TalsaNix.FormLimitations.ShowFormDialog(TalsaNix.Program.FormMain, null);
                                                    return;
                                                }
                                                // storeCheckDate is always true, so the current time
                                                // is stored before every send in these modes.
                                                if (storeCheckDate) {
                                                    C_Functions.SetUserValue("TempData", C_AesEncryption.Encrypt(C_Serialization.Serialize(DateTime.Now)));
                                                }
                                            }
                                            // Passes the one-row table with a recordCount of 1.
                                            // Positions are kept in the fields, not in the
                                            // arguments.
                                            SendTable(emailFrom, subject, mimeMessage, rowCampaign, _tableSend, 1, _recordPosition, encoding, _messageSendMode);
                                        } catch (Exception ex) {
                                            try {
                                                // A failed row counts as finished, sent and failed,
                                                // so the totals still add up for the progress
                                                // display.
                                                _messagesSent++;
                                                _runCampaignCount.SentCount++;
                                                _runCampaignCount.ErrorCount++;
                                                _log.Add(ex);
                                            } catch {
                                            }
                                        }
                                    }
                                }
                            }
                            // Pumps Windows messages until the bulk sender has no sends in
                            // progress, which keeps the UI responsive. LastMessageSent therefore
                            // comes after all completions.
                            while (_bulkMailsender.IsBusy > 0) {
                                System.Windows.Forms.Application.DoEvents();
                            }
                            // The only event that carries start and end times.
                            C_SentMessageEventArg lastArg = new C_SentMessageEventArg(null, _runCampaignCount, _enqueued, SendEventType.LastMessageSent);
                            lastArg.DateTimeStart = startTime;
                            lastArg.DateTimeEnd = DateTime.Now;
                            OnSentMessage?.Invoke(this, lastArg);
                            try {
                                if (connection != null) {
                                    connection.Close();
                                }
                            } catch {
                            }
                        }
                    } catch (Exception ex) {
                        _log.Add(ex);
                        // Errors from the sending phase are always logged, and shown in a dialog
                        // only in Normal mode.
                        if (runCampaignMode == RunCampaignModeEnum.Normal) {
                            C_Exception.ShowException(ex, true);
                        }
                    }
                } else if (OnSentMessage != null) {
                    C_SentMessageEventArg abortArg = new C_SentMessageEventArg(null, _runCampaignCount, _enqueued, SendEventType.Abort);
                    OnSentMessage(this, abortArg);
                }
            } catch (Exception ex) {
                C_Exception.ShowException(ex, true);
            } finally {
                try {
                    tableCampaign.Dispose();
                    tableCampaign = null;
                } catch {
                }
                try {
                    mimeBytes = null;
                } catch {
                }
                // Runs on every exit path, including the early returns.
                GC.Collect();
            }
        }

        /// <summary>
        /// Builds the query with no already-sent check and with the Final sent type.
        /// </summary>
        public static string CreateSendSqlFormat(long campaignGuin) {
            return CreateSendSqlFormat(campaignGuin, false, TalsaNix.C_SentMessage.SentTypeEnum.Final);
        }

        /// <summary>
        /// Returns a SQL format string, not finished SQL. The final string.Format puts the table
        /// list in place of {1} and writes "{0}" back, so a caller can later fill in the column
        /// list. For campaign 5 the result starts "Select {0} from  Table_SubscriberListBind, ..."
        /// and filters on SubsLB_Campaign_Guin='5'.
        /// </summary>
        public static string CreateSendSqlFormat(long campaignGuin, bool checkIsSent, TalsaNix.C_SentMessage.SentTypeEnum sentType) {
            string tables = " Table_SubscriberListBind, Table_Subscriber, Table_SubscriberBind";
            string sql = "Select {0} from {1}, ";
            sql += " Table_SubscriberList LEFT OUTER JOIN Table_Pop ON SubsL_Pop_Guin = Pop_Guin ";
            sql += " Where ";
            sql = sql + " SubsLB_Campaign_Guin='" + campaignGuin.ToString() + "' AND SubsLB_SubscriberList_GuiN=SubsB_SubscriberList_Guin ";
            sql += " AND SubsB_Subscriber_GuiN = Subs_Guin ";
            sql += " AND SubsLB_SubscriberList_Guin = SubsL_Guin ";
            sql = sql + " AND SubsLB_Campaign_Guin = '" + campaignGuin.ToString() + "' ";
            // Leaves out blocked subscribers. A domain entry matches any address ending in "@"
            // plus that domain, using the server-specific string concatenation operator. An
            // address entry needs an exact match, and a null or 0 Block_Domain counts as an
            // address entry.
            sql += " AND Subs_Email Not IN ( ";
            sql += " Select Subs_Email from Table_Subscriber, Table_BlockList ";
            sql = sql + " Where (Block_Domain = 1 AND Subs_email LIKE '%@' " + TalsaNix.Program.DataModul.ServerDifference.PlusOperator + " block_address) ";
            sql += " OR ((Block_Domain is null Or Block_Domain = 0) AND Subs_Email = Block_Address) ";
            sql += " ) ";
            // With checkIsSent, subscribers that already have an error-free record of the same
            // sent type for this campaign are left out. The type letter is built the same way as
            // in the completion handler.
            if (checkIsSent) {
                sql += " AND NOT Subs_Guin IN( ";
                sql += " Select SentM_Subscriber_GUIN From Table_SentMessage Where ";
                sql = sql + " SentM_Campaign_GUIN='" + campaignGuin.ToString() + "' ";
                sql = sql + " AND SentM_SentType='" + sentType.ToString().Substring(0, 1).ToUpper() + "' ";
                sql += " AND (SentM_ErrorMessage is null OR SentM_ErrorMessage = '') ";
                sql += " ) ";
            }
            return string.Format(sql, "{0}", tables);
        }

        /// <summary>
        /// Sends one message for each row of tabSubscriber. The recordCount and recordPosition
        /// arguments are not used to number messages; the fields _recordPosition, _groupPosition
        /// and _messageSendMode are used instead. Each message is queued asynchronously, followed
        /// by optional pauses that keep the UI message loop running.
        /// </summary>
        public void SendTable(MailAddress emailFrom, string subject, MimeKit.MimeMessage mimeMessageScr, DataRow rowCampaign, DataTable tabSubscriber, int recordCount, int recordPosition, Encoding encoding, TalsaNix.C_SentMessage.TMessageSendMode messageSendMode) {
            bool plainTextOnly = false;
            try {
                // A missing column or a value that cannot be converted leaves plainTextOnly false.
                object plainTextValue = rowCampaign["Camp_PlainTextOnly"];
                if (plainTextValue != DBNull.Value && plainTextValue != null) {
                    plainTextOnly = Convert.ToBoolean(plainTextValue);
                }
            } catch {
            }
            // Embedded scripts read the campaign row, the subscriber row and this instance through
            // static members, which are set before any text is processed.
            TalsaNix.I_EmbeddedScripts.DataRowCampaign = rowCampaign;
            foreach (DataRow rowSubscriber in tabSubscriber.Rows) {
                try {
                    DynamicAttachments.Clear();
                    _recordPosition++;
                    _groupPosition++;
                    // Passing false keeps the earlier variables. Refreshing DateTime, Count and
                    // Position and then loading both rows overwrites every column-based variable
                    // for this subscriber.
                    SetStandardVariables(false);
                    TalsaNix.I_EmbeddedScripts.RunCampaign = this;
                    TalsaNix.I_EmbeddedScripts.DataRowSubscriber = rowSubscriber;
                    SetVariablesFromTable(rowCampaign, rowSubscriber);
                    string subscriberEmail = Global_FunLib.GetFieldValueString(rowSubscriber, "Subs_Email");
                    string emailTo = subscriberEmail;
                    // With no test address, a subscriber is skipped and counted as a Duplicate
                    // only when its address equals the previous one, ignoring case. For example,
                    // rows a@x, A@X, b@y send two messages. In debug mode the recipient is
                    // replaced by the debug address.
                    if (string.IsNullOrEmpty(TestEmail)) {
                        if (string.Equals(subscriberEmail, _lastSentEmail, StringComparison.CurrentCultureIgnoreCase)) {
                            _runCampaignCount.Duplicate++;
                            continue;
                        }
                        _lastSentEmail = subscriberEmail;
                        if (TalsaNix.FormMain.isDebug) {
                            subscriberEmail = TalsaNix.FormMain.debugEmail;
                        }
                        emailTo = subscriberEmail;
                    } else {
                        // In test mode every message goes to the test address and no duplicate
                        // check is made.
                        emailTo = TestEmail;
                    }
                    // A fresh id for every message. CreateMessage uses it to build the Message-ID
                    // header.
                    Guid messageId = Guid.NewGuid();
                    MimeKit.MimeMessage message = CreateMessage(mimeMessageScr, emailFrom, emailTo, subject, encoding, plainTextOnly, messageId);
                    long campaignGuin = C_Functions.GetFieldValueLong(rowCampaign, "Camp_Guin");
                    long subscriberGuin = C_Functions.GetFieldValueLong(rowSubscriber, "Subs_Guin");
                    TalsaNix.C_SentMessage sentMessage = new TalsaNix.C_SentMessage(campaignGuin, subscriberGuin, _seriesGuin, rowSubscriber, _sentType, _recordCount, _recordPosition, _maxMessageCount, message, _cancel, _messageSendMode);
                    _messageIsSending = true;
                    // Returns before delivery. The result arrives later through the completion
                    // handler, which writes the sent record.
                    _bulkMailsender.SendAsync(sentMessage);
                    sentMessage = null;
                    // Waits SendInterval milliseconds between messages, pumping UI messages. A
                    // cancel ends the wait early.
                    if (!_cancel && SendInterval > 0) {
                        DateTime intervalStart = DateTime.Now;
                        while (DateTime.Now < intervalStart.AddMilliseconds(SendInterval)) {
                            System.Windows.Forms.Application.DoEvents();
                            if (_cancel) {
                                break;
                            }
                        }
                    }
                    // After GroupSize messages, an extra GroupInterval pause runs, but only when
                    // GroupSize is above 1. With GroupSize 50 and GroupInterval 60000, the 50th
                    // message is followed by a one-minute wait. The counter resets in both cases.
                    if (!_cancel && _groupPosition >= _smtpOptions.GroupSize) {
                        if (_smtpOptions.GroupInterval > 0 && _smtpOptions.GroupSize > 1) {
                            DateTime groupStart = DateTime.Now;
                            while (DateTime.Now < groupStart.AddMilliseconds(_smtpOptions.GroupInterval)) {
                                System.Windows.Forms.Application.DoEvents();
                                if (_cancel) {
                                    break;
                                }
                            }
                        }
                        _groupPosition = 0;
                    }
                } catch (Exception ex) {
                    try {
                        recordPosition++;
                        _messagesSent++;
                        _runCampaignCount.ErrorCount++;
                        _log.Add(ex);
                        if (OnSentMessage != null) {
                            C_SentMessageEventArg eventArg = new C_SentMessageEventArg(ex, _runCampaignCount, _enqueued, SendEventType.Sent);
                            OnSentMessage(this, eventArg);
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// Takes the sender, recipient and subject from the message itself. From must parse as a
        /// single address.
        /// </summary>
        public MimeKit.MimeMessage CreateMessage(MimeKit.MimeMessage mimeMessage, bool plainTextOnly, Encoding encoding, Guid messageId) {
            MailAddress emailFrom = null;
            string emailTo = null;
            string subject = null;
            emailFrom = C_Functions.MailAddress(mimeMessage.From.ToString(), null, null, true);
            emailTo = mimeMessage.To.ToString();
            subject = mimeMessage.Subject;
            return CreateMessage(mimeMessage, emailFrom, emailTo, subject, encoding, plainTextOnly, messageId);
        }

        /// <summary>
        /// Builds one personalized message. It copies the template, sets the date, ids, headers,
        /// sender and recipient, prunes parts, fills placeholders, cleans the HTML, runs embedded
        /// scripts, adds the advertisement for some application types, and rebuilds the body. A
        /// script error throws, so the caller counts the recipient as failed.
        /// </summary>
        public MimeKit.MimeMessage CreateMessage(MimeKit.MimeMessage mimeMessageSrc, MailAddress emailFrom, string emailToMessage, string subject, Encoding encoding, bool plainTextOnly, Guid messageId) {
            MimeKit.MimeMessage message = new MimeKit.MimeMessage();
            // The template is written out and loaded again as a separate object, so changes here
            // never touch mimeMessageSrc. An empty serialization leaves the blank message.
            using (MemoryStream stream = new MemoryStream()) {
                mimeMessageSrc.WriteTo(stream);
                if (stream.Length > 0L) {
                    stream.Position = 0L;
                    message = MimeKit.MimeMessage.Load(stream);
                }
            }
            message.Date = new DateTimeOffset(DateTime.Now);
            // Format "N" gives 32 hex digits with no braces or hyphens. The result is "<" + those
            // digits + "@" + sender host + ">".
            string messageIdText = "<" + messageId.ToString("N").Replace("{", "").Replace("}", "") + "@" + emailFrom.Host + ">";
            message.MessageId = messageIdText;
            message.Headers["X-Message-ID"] = messageIdText;
            // The standard headers from the SMTP options are applied after X-Mailer is removed.
            message.Headers.Remove("X-Mailer");
            TalsaNix.C_SmtpOptions.SetStandardHeader(_smtpOptions, message);
            // Each extension header replaces any existing header with the same name, so configured
            // values win over those in the template.
            foreach (TalsaNix.C_SmtpOptions.NameValue header in _smtpOptions.HeaderExtensions) {
                try {
                    message.Headers.Remove(header.Name);
                } catch {
                }
                message.Headers.Add(header.Name, header.Value);
            }
            message.From.Clear();
            message.From.Add(MimeKit.InternetAddress.Parse(emailFrom.ToString()));
            message.To.Clear();
            message.To.Add(MimeKit.InternetAddress.Parse(emailToMessage));
            // Placeholders are filled before embedded scripts run, so scripts already see the
            // substituted values.
            subject = InsertVariables(subject);
            message = SoldeDex.C_MimeAttachment.DeleteUnusedParts(message, plainTextOnly);
            string bodyText = InsertVariables(message.TextBody);
            string bodyHtml = InsertVariables(message.HtmlBody);
            // Cleans up the stored design: removes element ids that start with "Design_", the
            // contentedit attribute on body, and comments marked as removed.
            bodyHtml = UsEmailDesigner.C_HtmlStyles.RemoveId(bodyHtml, "Design_");
            bodyHtml = HtmlEditorClassLibrary.C_HtmlEditor.RemoveHtmlAttribute(bodyHtml, "body", "contentedit");
            bodyHtml = UsEmailDesigner.C_HtmlStyles.RemoveComments(bodyHtml, "<!--[[removed]]", "[[removed]]-->");
            // Embedded scripts run on the subject, the HTML and the text. The result is kept only
            // when that run has no errors; otherwise its exceptions are collected.
            List<Exception> scriptExceptions = new List<Exception>();
            Exception scriptException = null;
            TalsaNix.EScriptResult scriptResult = InsertEmbeddedSriptsResults(subject);
            if (scriptResult.withoutErrors) {
                subject = scriptResult.stringResult;
            } else {
                scriptExceptions.AddRange(scriptResult.exceptionListOfSripts);
            }
            scriptResult = InsertEmbeddedSriptsResults(bodyHtml);
            if (scriptResult.withoutErrors) {
                bodyHtml = scriptResult.stringResult;
            } else {
                scriptExceptions.AddRange(scriptResult.exceptionListOfSripts);
            }
            scriptResult = InsertEmbeddedSriptsResults(bodyText);
            if (scriptResult.withoutErrors) {
                bodyText = scriptResult.stringResult;
            } else {
                scriptExceptions.AddRange(scriptResult.exceptionListOfSripts);
            }
            // Every script error is logged with the recipient address. Then the first one is
            // thrown, and SendTable's handler counts that recipient as failed.
            if (scriptExceptions.Count > 0) {
                foreach (Exception ex in scriptExceptions) {
                    scriptException = new Exception(string.Format(TalsaNix.Properties.Resources.EmbScriptErrorOnAddress, emailToMessage) + Environment.NewLine + ex.Message);
                    _log.Add(scriptException);
                }
                throw scriptExceptions[0];
            }
            TalsaNix.C_Data.ApplicationTypeEnum applicationType = TalsaNix.C_Data.ApplicationType;
            // For the Free, Trial and NGO application types, an advertisement is added to each
            // non-blank body. The HTML advertisement goes before the end of the body.
            if (applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Free ||
                applicationType == TalsaNix.C_Data.ApplicationTypeEnum.Trial ||
                applicationType == TalsaNix.C_Data.ApplicationTypeEnum.NGO) {
                if (!string.IsNullOrWhiteSpace(bodyText)) {
                    bodyText = TalsaNix.C_HtmlAd.InsertAdToPlain(bodyText);
                }
                if (!string.IsNullOrWhiteSpace(bodyHtml)) {
                    bodyHtml = TalsaNix.C_HtmlAd.InsertAdToHtml(bodyHtml, TalsaNix.C_HtmlAd.ModeEnum.BeforeEndOfBody);
                }
            }
            message.Subject = subject;
            // In plain-text mode no HTML body is passed, so the rebuilt message has only the text
            // part.
            if (plainTextOnly) {
                BuildMessage(message, bodyText, null);
            } else {
                BuildMessage(message, bodyText, bodyHtml);
            }
            return message;
        }

        /// <summary>
        /// Rebuilds the body with MimeKit's BodyBuilder from the new text and HTML, copying the
        /// attachments. Inline parts found up to three multipart levels deep are kept as linked
        /// resources. An error while walking the parts is ignored, and the body built so far is
        /// still used.
        /// </summary>
        private static void BuildMessage(MimeKit.MimeMessage mimeMessage, string bodyText, string bodyHtml) {
            MimeKit.BodyBuilder builder = new MimeKit.BodyBuilder();
            if (!string.IsNullOrEmpty(bodyText)) {
                builder.TextBody = bodyText;
            }
            if (!string.IsNullOrEmpty(bodyHtml)) {
                builder.HtmlBody = bodyHtml;
            }
            foreach (MimeKit.MimeEntity attachment in mimeMessage.Attachments) {
                builder.Attachments.Add(attachment);
            }
            MimeKit.Multipart multipart = mimeMessage.Body as MimeKit.Multipart;
            if (multipart != null) {
                try {
                    foreach (MimeKit.MimeEntity part in multipart) {
                        MimeKit.Multipart subMultipart = part as MimeKit.Multipart;
                        if (subMultipart != null) {
                            foreach (MimeKit.MimeEntity subPart in subMultipart) {
                                MimeKit.Multipart innerMultipart = subPart as MimeKit.Multipart;
                                if (innerMultipart != null) {
                                    foreach (MimeKit.MimeEntity innerPart in innerMultipart) {
                                        CheckEmbedddedImage(bodyText, bodyHtml, builder, innerPart);
                                    }
                                    continue;
                                }
                                CheckEmbedddedImage(bodyText, bodyHtml, builder, subPart);
                            }
                        }
                    }
                } catch {
                }
                // The body is replaced only when the existing body is a multipart.
                mimeMessage.Body = builder.ToMessageBody();
            }
        }

        /// <summary>
        /// An inline part is marked either by a content-disposition parameter on its content type
        /// or by its Content-Disposition header. It is kept only when its Content-ID appears in the
        /// HTML or the text, ignoring case, so images that are no longer referenced are dropped.
        /// </summary>
        private static void CheckEmbedddedImage(string bodyText, string bodyHtml, MimeKit.BodyBuilder builder, MimeKit.MimeEntity imageItem) {
            if ((imageItem.ContentType != null && imageItem.ContentType.Parameters["content-disposition"] == "inline") | (imageItem.ContentDisposition != null && imageItem.ContentDisposition.Disposition == "inline")) {
                bool isUsed = false;
                try {
                    string contentId = imageItem.ContentId;
                    if (!string.IsNullOrEmpty(contentId)) {
                        if (bodyHtml != null && bodyHtml.IndexOf(contentId, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                            isUsed = true;
                        }
                        if (bodyText != null && bodyText.IndexOf(contentId, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                            isUsed = true;
                        }
                    }
                } catch {
                }
                if (isUsed) {
                    builder.LinkedResources.Add(imageItem);
                }
            }
        }

        /// <summary>
        /// Adds unsubscribe URLs found in the bodies to the List-Unsubscribe header, HTML first.
        /// URLs are stripped of quotes, wrapped in angle brackets and joined with commas after any
        /// existing value. With no existing header and two URLs u1 and u2, ",&lt;u1&gt;,
        /// &lt;u2&gt;" is trimmed to "&lt;u1&gt;, &lt;u2&gt;". Any error leaves the header
        /// unchanged.
        /// </summary>
        public static void AddUnsubscribeToHead(MailMessage mailMessage, string bodyPlainText, string bodyHtml) {
            try {
                List<string> unsubscribeUrls = new List<string>();
                AddUnsubscriptionUrl(bodyHtml, unsubscribeUrls);
                AddUnsubscriptionUrl(bodyPlainText, unsubscribeUrls);
                string headerUrls = null;
                foreach (string url in unsubscribeUrls) {
                    headerUrls += string.Format("<{0}>, ", url.Trim(new char[] { '"', '\'' }));
                }
                if (!string.IsNullOrEmpty(headerUrls)) {
                    headerUrls = headerUrls.Trim(new char[] { ',', ' ' });
                    string headerValue = mailMessage.Headers.Get("List-Unsubscribe") + "," + headerUrls;
                    headerValue = headerValue.Trim(new char[] { ',', ' ' });
                    mailMessage.Headers["List-Unsubscribe"] = headerValue;
                }
            } catch {
            }
        }

        /// <summary>
        /// Looks only at the first marker in the text, preferring "UnsubscribeWord=" over
        /// "Unsubscribe=". A marker at position 0 is ignored. Searching backwards from the marker,
        /// the nearer of "href=" and "src=" is chosen, and C_HtmlUrl works out where the URL starts
        /// and ends. A URL already in the list is not added again.
        /// </summary>
        public static void AddUnsubscriptionUrl(string source, List<string> unsubscribeUrl) {
            int pos = -1;
            if (source != null) {
                pos = source.IndexOf("UnsubscribeWord=", StringComparison.CurrentCultureIgnoreCase);
                if (pos < 0) {
                    pos = source.IndexOf("Unsubscribe=", StringComparison.CurrentCultureIgnoreCase);
                }
                if (pos > 0) {
                    List<string> startTags = new List<string>();
                    startTags.Add("href=");
                    startTags.Add("src=");
                    string selectedStartTag = null;
                    int maxStartTagPos = -1;
                    foreach (string startTag in startTags) {
                        int tempStartPos = source.LastIndexOf(startTag, pos, StringComparison.CurrentCultureIgnoreCase);
                        if (tempStartPos > maxStartTagPos) {
                            maxStartTagPos = tempStartPos;
                            selectedStartTag = startTag;
                        }
                    }
                    int urlStartPos = -1;
                    int urlEndPos = -1;
                    if (new SoldeDex.C_HtmlUrl().GetUrlPos(source, selectedStartTag, out urlStartPos, out urlEndPos, maxStartTagPos)) {
                        string url = source.Substring(urlStartPos, urlEndPos - urlStartPos);
                        if (!string.IsNullOrEmpty(url) && !unsubscribeUrl.Contains(url)) {
                            unsubscribeUrl.Add(url);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Campaign columns are loaded first and subscriber columns second, so a subscriber value
        /// wins when two columns map to the same variable name. A column that fails is skipped.
        /// </summary>
        public void SetVariablesFromTable(DataRow rowCampaign, DataRow rowSubscriber) {
            foreach (DataColumn column in rowCampaign.Table.Columns) {
                try {
                    string variableName = C_Variable.GetVariableName(column.ColumnName);
                    _variables[variableName] = new C_Variable(variableName, rowCampaign[column.ColumnName]);
                } catch {
                }
            }
            foreach (DataColumn column in rowSubscriber.Table.Columns) {
                try {
                    string variableName = C_Variable.GetVariableName(column.ColumnName);
                    _variables[variableName] = new C_Variable(variableName, rowSubscriber[column.ColumnName]);
                } catch {
                }
            }
        }

        public string TestEmail {
            get {
                return _testEmail;
            }
            set {
                _testEmail = value;
            }
        }

        /// <summary>
        /// Uses the instance's shared variable list.
        /// </summary>
        public string InsertVariables(string sourceText) {
            return InsertVariables(sourceText, _variables);
        }

        /// <summary>
        /// First rewrites unsubscribe links, then replaces each variable's placeholders, at most
        /// 200 per variable. A format parameter inside a tag overrides the variable's format for
        /// that tag and for its later tags in this call. A null value becomes empty text. Example:
        /// Address_Name = "Ann" turns "Hi [[Address_Name]]!" into "Hi Ann!".
        /// </summary>
        public string InsertVariables(string sourceText, SortedList<string, C_Variable> variables) {
            string result = sourceText;
            if (sourceText != null) {
                result = InsertEvraLiaUnsubscribe(result);
                foreach (C_Variable variable in variables.Values) {
                    try {
                        int maxLoops = 200;
                        string format = variable.Format;
                        int posStart = FindPlaceholder(result, variable.Name, 0);
                        while (posStart >= 0 && maxLoops > 0) {
                            maxLoops--;
                            // If no end tag follows, posStart does not move and the loop runs
                            // until the 200-pass limit ends it.
                            int posEnd = result.IndexOf(_endTag, posStart + _startTag.Length, StringComparison.CurrentCultureIgnoreCase);
                            if (posEnd > posStart) {
                                format = GetParameter("format", result, posStart, posEnd, format);
                                result = result.Remove(posStart, posEnd - posStart + _endTag.Length);
                                string value = "";
                                if (variable.Value != null) {
                                    // A format that string.Format rejects throws, and the catch
                                    // below skips the remaining placeholders of this variable
                                    // only.
                                    value = string.Format(format, variable.Value);
                                }
                                result = result.Insert(posStart, value);
                                // The search continues after the inserted value, so a value that
                                // contains its own placeholder is not expanded again.
                                posStart = FindPlaceholder(result, variable.Name, posStart + value.Length);
                            }
                        }
                    } catch {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A match counts only when the name is not followed by a letter, digit or underscore, so
        /// "[[Date" inside "[[DateTime]]" is skipped. Matching ignores case. Returns -1 when
        /// nothing matches.
        /// </summary>
        private int FindPlaceholder(string text, string name, int startIndex) {
            int pos = text.IndexOf(_startTag + name, startIndex, StringComparison.CurrentCultureIgnoreCase);
            while (pos >= 0) {
                int next = pos + _startTag.Length + name.Length;
                if (next >= text.Length || !(char.IsLetterOrDigit(text[next]) || text[next] == '_')) {
                    return pos;
                }
                pos = text.IndexOf(_startTag + name, pos + 1, StringComparison.CurrentCultureIgnoreCase);
            }
            return pos;
        }

        /// <summary>
        /// Hands the text to the embedded-script runner. The returned result says whether all
        /// scripts ran without errors.
        /// </summary>
        public TalsaNix.EScriptResult InsertEmbeddedSriptsResults(string sourceText) {
            return TalsaNix.I_EmbeddedScripts.InsertScriptResults(sourceText);
        }

        /// <summary>
        /// Rewrites every link that starts with the unsubscribe URL from the resources followed by
        /// "?". The URL runs up to the next "&gt;" and is stripped of surrounding quotes. Its query
        /// is decoded, language and hid values are added, known keys are renamed to short names,
        /// and the keys u, w, to, la, lic and hid are joined, filled with variables and scripts,
        /// and encrypted to hex. The link then becomes "?unsubscribe=" + hex + the remaining plain
        /// pairs, HTML-encoded.
        /// </summary>
        private string InsertEvraLiaUnsubscribe(string result) {
            string unsubscribeUrl = TalsaNix.Properties.Resources.URL_EvraLiaUnsubscribe + "?";
            int searchPos = 0;
            int posStart = result.IndexOf(unsubscribeUrl, StringComparison.CurrentCultureIgnoreCase);
            while (posStart >= 0) {
                // A link with no ">" after it ends the search, so the rest of the text is left
                // unchanged.
                int posEnd = result.IndexOf(">", posStart + unsubscribeUrl.Length);
                if (posEnd < 0) {
                    break;
                }
                if (posEnd > posStart) {
                    string url = result.Substring(posStart, posEnd - posStart);
                    if (url != null) {
                        url = url.Trim(new char[] { '"' });
                    }
                    if (url != null) {
                        url = url.Trim(new char[] { '\'' });
                    }
                    // The end position is recalculated from the trimmed URL, so the quotes around
                    // the link stay in the text.
                    posEnd = posStart + url.Length;
                    Uri uri = null;
                    try {
                        uri = new Uri(url);
                        NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.HtmlDecode(uri.Query)));
                        parameters.Add("la", System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
                        if (statValue != null) {
                            parameters.Add("hid", statValue.Hid);
                        }
                        RenameParameter(parameters, "unsubscribeEmail", "u");
                        RenameParameter(parameters, "UnsubscribeWord", "w");
                        RenameParameter(parameters, "EmailTo", "to");
                        string encryptedQuery = "";
                        string plainQuery = "";
                        foreach (string key in parameters.Keys) {
                            try {
                                string keyLower = key.ToLower();
                                if (keyLower == "u" || keyLower == "w" || keyLower == "to" || keyLower == "la" || keyLower == "lic" || keyLower == "hid") {
                                    encryptedQuery += string.Format("&{0}={1}", key, parameters[key]);
                                } else {
                                    plainQuery += string.Format("&{0}={1}", key, parameters[key]);
                                }
                            } catch {
                            }
                        }
                        if (encryptedQuery != null) {
                            encryptedQuery = encryptedQuery.Trim(new char[] { '&' });
                        }
                        encryptedQuery = InsertVariables(encryptedQuery);
                        encryptedQuery = InsertEmbeddedSriptsResults(encryptedQuery).stringResult;
                        plainQuery = InsertVariables(plainQuery);
                        plainQuery = InsertEmbeddedSriptsResults(plainQuery).stringResult;
                        string encryptedHex = SoldeDex.C_AesEncryption.EncryptToHexStr(encryptedQuery);
                        // The plain part still starts with "&", so "?UnsubscribeWord=x&y=1"
                        // becomes "?unsubscribe=" + hex + "&y=1".
                        string query = "?unsubscribe=" + encryptedHex + plainQuery;
                        Uri newUri = new Uri(uri.Scheme + "://" + uri.Host + uri.AbsolutePath + query);
                        string newUrl = System.Web.HttpUtility.HtmlEncode(newUri.AbsoluteUri);
                        result = result.Remove(posStart, url.Length);
                        result = result.Insert(posStart, newUrl);
                        // The next search starts after the inserted URL, so the rewritten link is
                        // not processed again.
                        searchPos = posStart + newUrl.Length;
                    } catch {
                        searchPos = posStart + 1;
                    }
                }
                // If the rewrite threw, searchPos is moved just past the occurrence, so the same
                // occurrence is not found again and the loop ends.
                posStart = result.IndexOf(unsubscribeUrl, searchPos, StringComparison.CurrentCultureIgnoreCase);
            }
            return result;
        }

        /// <summary>
        /// Moves a value to a new key. If toName already exists, NameValueCollection.Add appends
        /// the value to it. A missing fromName leaves the collection unchanged.
        /// </summary>
        private static void RenameParameter(NameValueCollection parList, string fromName, string toName) {
            try {
                string value = parList.Get(fromName);
                if (value != null) {
                    parList.Add(toName, value);
                    parList.Remove(fromName);
                }
            } catch {
            }
        }

        /// <summary>
        /// Searches only between the start and end tag. The value starts right after name + "=" +
        /// quote, and the closing quote is searched from one character later. For "[[Date
        /// format=*{0:yyyy}*]]" the result is "{0:yyyy}". Line breaks are removed, and defaultValue
        /// is returned when the parameter is missing or the search fails.
        /// </summary>
        public string GetParameter(string paramName, string sourceText, int posStartTag, int posEndTag, string defaultValue) {
            string result = defaultValue;
            try {
                string paramStart = paramName + _paramEqual + _paramQuote;
                int posParam = sourceText.IndexOf(paramStart, posStartTag, posEndTag - posStartTag, StringComparison.CurrentCultureIgnoreCase);
                if (posParam >= 0) {
                    int posValueSearch = posParam + paramStart.Length + 1;
                    int posQuoteEnd = sourceText.IndexOf(_paramQuote, posValueSearch, posEndTag - posValueSearch, StringComparison.CurrentCultureIgnoreCase);
                    if (posQuoteEnd > posParam) {
                        result = sourceText.Substring(posParam + paramStart.Length, posQuoteEnd - posParam - paramStart.Length);
                        if (result != null) {
                            result = result.Replace("\r", "").Replace("\n", "");
                        }
                    }
                }
            } catch {
            }
            return result;
        }

        /// <summary>
        /// Replacing the list affects every later InsertVariables call and every SetVariable call
        /// on this instance.
        /// </summary>
        public SortedList<string, C_Variable> Variables {
            get {
                return _variables;
            }
            set {
                _variables = value;
            }
        }

        /// <summary>
        /// Overwrites any variable with the same name, using the default "{0}" format.
        /// </summary>
        public void SetVariable(string variableName, object value) {
            _variables[variableName] = new C_Variable(variableName, value);
        }

        public void SetVariable(string variableName, object value, string format) {
            _variables[variableName] = new C_Variable(variableName, value, format);
        }

        /// <summary>
        /// Returns null when the name is not present, because the missing-key exception is
        /// swallowed.
        /// </summary>
        public object GetVariable(string variableName) {
            object value = null;
            try {
                value = Variables[variableName].Value;
            } catch {
            }
            return value;
        }

        /// <summary>
        /// Count and Position take the field values at the time of the call, which is why SendTable
        /// calls this for every subscriber. Date and Time use the current culture's short date and
        /// short time formats.
        /// </summary>
        public void SetStandardVariables(bool clear) {
            if (clear) {
                _variables.Clear();
            }
            SetVariable("DateTime", DateTime.Now);
            SetVariable("Date", DateTime.Now, "{0:d}");
            SetVariable("Time", DateTime.Now, "{0:t}");
            SetVariable("Count", _recordCount);
            SetVariable("Position", _recordPosition);
        }

        /// <summary>
        /// Passed to OnSentMessage listeners. It keeps a reference to the run's live counter, so
        /// its counts keep changing as later sends complete.
        /// </summary>
        public class C_SentMessageEventArg {
            private SendEventType _eventType;
            private bool _cancel;
            private Exception _exception;
            private int _enquedCount;
            private C_RunCampaignCount _runCampaignCount = new C_RunCampaignCount(0);
            private DateTime _dateTimeStart = DateTime.MinValue;
            private DateTime _dateTimeEnd = DateTime.MinValue;

            public C_SentMessageEventArg(Exception exception, C_RunCampaignCount runCampaignCount, int enquedCount, SendEventType eventType = SendEventType.Sent) {
                _runCampaignCount = runCampaignCount;
                _exception = exception;
                _eventType = eventType;
            }

            public C_RunCampaignCount RunCampaignCount {
                get {
                    return _runCampaignCount;
                }
                set {
                    _runCampaignCount = value;
                }
            }

            public int EnquedCount {
                get {
                    return _enquedCount;
                }
                set {
                    _enquedCount = value;
                }
            }

            /// <summary>
            /// Returns the counter's MaxCount, which is the capped number of rows to send.
            /// </summary>
            public int RecordsCount {
                get {
                    return _runCampaignCount.MaxCount;
                }
            }

            /// <summary>
            /// Counts completed and failed messages, not rows read.
            /// </summary>
            public int RecordsPosition {
                get {
                    return _runCampaignCount.SentCount;
                }
            }

            public Exception Exception {
                get {
                    return _exception;
                }
            }

            public SendEventType EventType {
                get {
                    return _eventType;
                }
            }

            /// <summary>
            /// Run and the completion handler check this after raising Start or Sent, and a true
            /// value stops the run.
            /// </summary>
            public bool Cancel {
                get {
                    return _cancel;
                }
                set {
                    _cancel = value;
                }
            }

            public DateTime DateTimeStart {
                get {
                    return _dateTimeStart;
                }
                set {
                    _dateTimeStart = value;
                }
            }

            public DateTime DateTimeEnd {
                get {
                    return _dateTimeEnd;
                }
                set {
                    _dateTimeEnd = value;
                }
            }
        }

        /// <summary>
        /// A named value with a composite format string that defaults to "{0}".
        /// </summary>
        public class C_Variable {
            private string _name;
            private object _value;
            private string _format = "{0}";

            public C_Variable(string name, object value) {
                _name = name;
                _value = value;
            }

            public C_Variable(string name, object value, string format) : this(name, value) {
                _format = format;
            }

            /// <summary>
            /// The first prefix found anywhere in the name decides the result, and that many
            /// characters are then cut from the front. Examples: "Subs_Email" gives
            /// "Address_Email", "CampG_Smtp" gives "CampaignGroup_Smtp", "Pop_Host" gives
            /// "Incoming_Host". A name without a known prefix is returned unchanged.
            /// </summary>
            public static string GetVariableName(string originalFieldName) {
                string prefixAddressList = "SubsL_";
                if (originalFieldName.IndexOf(prefixAddressList, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                    return "AddressList_" + originalFieldName.Substring(prefixAddressList.Length);
                }
                string prefixCampaign = "Camp_";
                if (originalFieldName.IndexOf(prefixCampaign, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                    return "Campaign_" + originalFieldName.Substring(prefixCampaign.Length);
                }
                string prefixCampaignGroup = "CampG_";
                if (originalFieldName.IndexOf(prefixCampaignGroup, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                    return "CampaignGroup_" + originalFieldName.Substring(prefixCampaignGroup.Length);
                }
                string prefixIncoming = "Pop_";
                if (originalFieldName.IndexOf(prefixIncoming, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                    return "Incoming_" + originalFieldName.Substring(prefixIncoming.Length);
                }
                string prefixAddress = "Subs_";
                if (originalFieldName.IndexOf(prefixAddress, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                    return "Address_" + originalFieldName.Substring(prefixAddress.Length);
                }
                return originalFieldName;
            }

            public string Name {
                get {
                    return _name;
                }
            }

            public object Value {
                get {
                    return _value;
                }
                set {
                    _value = value;
                }
            }

            public string Format {
                get {
                    return _format;
                }
                set {
                    _format = value;
                }
            }

            /// <summary>
            /// Declared without override, so it runs only when called through a C_Variable
            /// reference. object.ToString is used otherwise.
            /// </summary>
            public string ToString() {
                return ToString(Format);
            }

            /// <summary>
            /// Falls back to plain "{0}" formatting when the given format throws.
            /// </summary>
            public string ToString(string format) {
                string result = string.Format("{0}", Value);
                try {
                    result = string.Format(format, Value);
                } catch {
                }
                return result;
            }
        }

        /// <summary>
        /// Run totals. MaxCount is the expected number of messages. SentCount counts completions
        /// and failed rows. ErrorCount counts failures and blocked addresses. Duplicate counts
        /// consecutive repeated addresses that were skipped.
        /// </summary>
        public class C_RunCampaignCount {
            private int _maxCount;
            private int _sentCount;
            private int _errorCount;
            private int _duplicate;

            public int Duplicate {
                get {
                    return _duplicate;
                }
                set {
                    _duplicate = value;
                }
            }

            public int MaxCount {
                get {
                    return _maxCount;
                }
                set {
                    _maxCount = value;
                }
            }

            public int SentCount {
                get {
                    return _sentCount;
                }
                set {
                    _sentCount = value;
                }
            }

            public int ErrorCount {
                get {
                    return _errorCount;
                }
                set {
                    _errorCount = value;
                }
            }

            public C_RunCampaignCount(int maxCount) {
                _maxCount = maxCount;
            }
        }

        /// <summary>
        /// In Normal mode errors and questions are shown in dialogs. In Scheduled mode most of them
        /// are only logged.
        /// </summary>
        public enum RunCampaignModeEnum {
            Normal = 0,
            Scheduled = 1,
        }

        /// <summary>
        /// A run raises Start, then Sent for each message, and ends with LastMessageSent or Abort.
        /// A cancel during the read loop gives Abort followed by LastMessageSent.
        /// </summary>
        public enum SendEventType {
            Start = 0,
            Sent = 1,
            Abort = 2,
            Exception = 3,
            LastMessageSent = 4,
        }

        public enum SendModeEnum {
            Asynchronous = 0,
            Synchronous = 1,
        }

        /// <summary>
        /// Signature of the OnSentMessage event.
        /// </summary>
        public delegate void SentMessageDelegate(object sender, C_SentMessageEventArg arg);
    }
}

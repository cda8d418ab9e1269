/*
 * Runs a keyword-driven import that subscribes or unsubscribes email addresses from records
 * fetched per enabled import source. Sources are either a central web service queried by login or
 * a tab-separated text list at a URI. Read does the work on a cloned database connection: it
 * matches each record's words against the word table, applies the word's S or U command, and
 * writes processed records to Table_Imported so they are skipped later. ReadAsync runs Read on a
 * BackgroundWorker and can pump messages until the completion handler clears the busy flag.
 * C_AutoReaderCounter collects the statistics of one run and rates web-service usage against paid
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Net.Mail;
using System.Threading;
using System.ComponentModel;
using FirebirdSql.Data.FirebirdClient;
using System.Security.Cryptography;
using System.Linq;
using System.Security.Policy;

namespace TalsaNix
{
    /// <summary>
    /// Automatic import email addresses from various sources.
    /// </summary>
    public class C_AutoReader
    {
        #region SubClasses
        /// <summary>
        /// Marks import problems that the run itself detected, as opposed to exceptions thrown by
        /// the database, the network or parsing.
        /// </summary>
        public class C_AutorunException : Exception
        {
            /// <summary>
            /// Only the message is kept; there is no inner exception.
            /// </summary>
            public C_AutorunException(string message) : base(message) { }
        }

        /// <summary>
        /// The counter for the automatic email recipient import so that it contains just counted
        /// values of the last batch run.
        /// </summary>
        public class C_AutoReaderCounter
        {
            /// <summary>
            /// Read raises these counters while it works. Clear resets them, but it leaves
            /// StartTime, EndTime, Statistics and FreeLimitExceeded untouched.
            /// </summary>
            int _inputSourcesProcessed = 0;
            int _processedRecords = 0;
            int _subscribersDetectedCount = 0;
            int _subscribersNotFound = 0;
            int _unsubscribedCount = 0;
            int _subscribedCount = 0;
            int _sequencesDetected = 0;
            int _errorCount = 0;
            int _ignored = 0;
            int _wordNotFound = 0;
            /// <summary>
            /// Record limit used by GetMessage when a service info row has no positive
            /// User_PaidLimit.
            /// </summary>
            int _freeLimit = 250;
            bool _freeLimitExceeded = false;
            DateTime _startTime = DateTime.Now;
            DateTime _endTime = DateTime.Now;
            /// <summary>
            /// Read appends one entry per source here, made of the lowercased source type and then
            /// ",&lt;row count&gt;;" once rows arrive, for example "web,12;txt,40;".
            /// </summary>
            string _statistics = "";
            /// <summary>
            /// Read copies each web-service info table into this set, named "Service_Info_" plus
            /// the login, so that GetMessage can read that account's paid limit.
            /// </summary>
            DataSet _dsInfo = new DataSet();
            /// <summary>
            /// Rows read per web-service login, keyed by the lowercased login. Only the first count
            /// for a login is kept, because a second Add with the same key throws and Read ignores
            /// that.
            /// </summary>
            Dictionary<string, int> _webServiceRecCount = new Dictionary<string, int>();


            public Dictionary<string, int> WebServiceRecCount
            {
                get { return _webServiceRecCount; }
                set { _webServiceRecCount = value; }
            }
            public DataSet DsInfo { get => _dsInfo; set => _dsInfo = value; }
            /// <summary>
            /// Read-only; no member shown here changes the limit after construction.
            /// </summary>
            public int FreeLimit
            {
                get { return _freeLimit; }
            }
            public bool FreeLimitExceeded
            {
                get { return _freeLimitExceeded; }
                set { _freeLimitExceeded = value; }
            }

            public string Statistics
            {
                get { return _statistics; }
                set { _statistics = value; }
            }

            public DateTime StartTime
            {
                get { return _startTime; }
                set { _startTime = value; }
            }
            public DateTime EndTime
            {
                get { return _endTime; }
                set { _endTime = value; }
            }
            public TimeSpan TotalTime
            {
                // Negative if EndTime has not yet been set after StartTime was changed.
                get { return _endTime.Subtract(_startTime); }
            }
            public int WordNotFound {
                get => _wordNotFound;
                set => _wordNotFound = value;
            }
            public int Ignored {
                get => _ignored;
                set => _ignored = value;
            }
            public int SubscribersDetectedCount {
                get => _subscribersDetectedCount;
                set => _subscribersDetectedCount = value;
            }
            public int SubscribersNotFound {
                get => _subscribersNotFound;
                set => _subscribersNotFound = value;
            }
            public int InputSourcesProcessed {
                get => _inputSourcesProcessed;
                set => _inputSourcesProcessed = value;
            }
            public int SequencesDetected {
                get => _sequencesDetected;
                set => _sequencesDetected = value;
            }
            public int ErrorCount {
                get => _errorCount;
                set => _errorCount = value;
            }
            public int SubscribedCount {
                get => _subscribedCount;
                set => _subscribedCount = value;
            }
            public int UnsubscribedCount {
                get => _unsubscribedCount;
                set => _unsubscribedCount = value;
            }

            public int ProcessedRecords {
                get => _processedRecords;
                set => _processedRecords = value;
            }

            /// <summary>
            /// Replacing the dictionary, rather than clearing it, means a caller that still holds
            /// the old instance keeps the old counts.
            /// </summary>
            public void Clear()
            {
                try
                {
                    _errorCount = 0;
                    _processedRecords = 0;
                    _subscribedCount = 0;
                    _unsubscribedCount = 0;
                     _ignored = 0;
                     _inputSourcesProcessed = 0;
                     _sequencesDetected = 0;
                     _subscribersDetectedCount = 0;
                     _subscribersNotFound = 0;
                     _wordNotFound = 0;
                    _dsInfo.Clear();
                    _webServiceRecCount = new Dictionary<string, int> ();
                }
                catch
                {
                }
            }
            /// <summary>
            /// Ordered by severity. GetMessage relies on the numeric order to decide whether Exceed
            /// may still be reached.
            /// </summary>
            public enum TLimits
            {
                Ok,
                Warning,
                Exceed,
            }
            /// <summary>
            /// Rates every DsInfo table whose name starts with "Service_Info_" and has rows, and
            /// returns the highest level reached across all accounts. A table that fails to parse
            /// is skipped.
            /// </summary>
            public TLimits GetMessage()
            {
                TLimits limit = TLimits.Ok;
                try
                {
                    string serviceInfoName = "Service_Info_";
                    foreach (DataTable tableInfo in this.DsInfo.Tables)
                    {
                        try
                        {
                            // The prefix test ignores case. Only the first row of each info table
                            // is read.
                            if (tableInfo.TableName.StartsWith(serviceInfoName, StringComparison.CurrentCultureIgnoreCase) && tableInfo.Rows.Count>0)
                            {
                                // Parse all info
                                DataRow dr = tableInfo.Rows[0];
                                // The suffix after the prefix is lowercased so that it matches the
                                // lowercased login keys of WebServiceRecCount.
                                string account = tableInfo.TableName.Substring (serviceInfoName.Length).ToLower();
                                int limitValue = C_Functions.GetFieldValueInteger(dr, "User_PaidLimit");
                                // A zero, a negative value or a missing paid limit falls back to
                                // the free limit of 250.
                                if (limitValue<=0)
                                {
                                    limitValue = FreeLimit;
                                }
                                DateTime paidUntilDT = DateTime.MinValue;
                                DateTime paidFromDT = DateTime.MinValue;

                                try
                                {
                                    // Both paid dates must match the outer class's "yyyy-MM-dd
                                    // HH:mm:ss" format. A date that is missing or malformed stays
                                    // DateTime.MinValue.
                                    paidUntilDT = DateTime.ParseExact(C_Functions.GetFieldValueString(dr, "User_PaidTo"), _dateTimeFormatService, null);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    paidFromDT = DateTime.ParseExact(C_Functions.GetFieldValueString(dr, "User_PaidFrom"), _dateTimeFormatService, null);
                                }
                                catch
                                {
                                }
                                int readingFromAccount = 0;
                                try
                                {
                                    // An account with no entry in WebServiceRecCount counts as
                                    // zero records read.
                                    readingFromAccount = WebServiceRecCount[account];
                                }
                                catch
                                {
                                }

                                // Warning requires strictly more than 75% of the limit. With a
                                // limit of 250, 188 records give a Warning, while 187 stay Ok
                                // because the threshold is 187.5.
                                if (limit == TLimits.Ok && readingFromAccount>limitValue*0.75)
                                {
                                    limit = TLimits.Warning;
                                }

                                // Exceed is tested after Warning, so a single account can go from
                                // Ok straight to Exceed. Once Exceed is set, later tables cannot
                                // lower it. With a limit of 250, reading 250 or more records gives
                                // Exceed.
                                if ((int)limit <= (int)TLimits.Warning)
                                {
                                    if (readingFromAccount >= limitValue)
                                    {
                                        limit = TLimits.Exceed;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
                return limit;
            }

            /// <summary>
            /// Fills the AutoImportResult resource with 14 arguments, indexed 0 to 13: the times,
            /// the duration, the counters in their listed order, and finally the limit text. Any
            /// formatting failure returns an empty string.
            /// </summary>
            public override string ToString()
            {
                string result = "";
                try
                {
                    string limitMessage = "";
                    switch (GetMessage()) 
                    {
                        case TLimits.Warning:
                            limitMessage = Properties.Resources.AutoImportLimitWarning;
                            break;
                        case TLimits.Exceed:
                            limitMessage = Properties.Resources.AutoImportLimitExceeed;
                            break;
                        default:
                            limitMessage = "Ok";
                            break;
                    }
                    result = string.Format(Properties.Resources.AutoImportResult, new object[] { _startTime, _endTime, TotalTime, _inputSourcesProcessed, _processedRecords, _sequencesDetected, _wordNotFound, _subscribedCount, _unsubscribedCount, _subscribersDetectedCount, _subscribersNotFound, _ignored, _errorCount, limitMessage });
                }
                catch
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Class to transfor data to the background worker
        /// </summary>
        public class C_AutoImportData
        {
            /// <summary>
            /// Carries one run's input and output across the BackgroundWorker boundary. DoWork
            /// fills it, and the completion handler and ReadAsync read it back.
            /// </summary>
            List<Exception> _exceptions = new List<Exception>();
            /// <summary>
            /// The flags start from the same defaults that Read and DoWork use (break on error,
            /// empty, success) until DoWork overwrites them.
            /// </summary>
            bool _breakOnError = true;
            bool _isEmpty = true;
            bool _result = true;

            /// <summary>
            /// Stays null until DoWork assigns the reader's counter after Read returns.
            /// </summary>
            C_AutoReaderCounter _autoReaderCounter;

            /// <summary>
            /// Both cultures are captured on the thread that creates the instance, which is the
            /// caller of ReadAsync. DoWork then applies them to the worker thread so that resource
            /// strings and date parsing follow the caller's culture.
            /// </summary>
            System.Globalization.CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo _cultureUI = System.Threading.Thread.CurrentThread.CurrentUICulture;


            public C_AutoReaderCounter AutoReaderCounter {
                get => _autoReaderCounter;
                set => _autoReaderCounter = value;
            }
            public System.Globalization.CultureInfo Culture {
                get => _culture;
                set => _culture = value;
            }
            public System.Globalization.CultureInfo CultureUI {
                get => _cultureUI;
                set => _cultureUI = value;
            }
            public bool IsEmpty { get => _isEmpty; set => _isEmpty = value; }
            public List<Exception> Exceptions { get => _exceptions; set => _exceptions = value; }
            public bool BreakOnError { get => _breakOnError; set => _breakOnError = value; }
            public bool Result { get => _result; set => _result = value; }
        }
        #endregion

        #region Events
        /// <summary>
        /// After auto reader completed.
        /// </summary>
        public event RunWorkerCompletedEventHandler OnAutoReaderCompleted;

        #endregion

        #region Declarations
        /// <summary>
        /// Replaced in the completion handler by the counter that DoWork stores in
        /// C_AutoImportData. In practice this is the same instance, because DoWork stores the
        /// reader's own counter.
        /// </summary>
        private C_AutoReaderCounter _autoReaderCounter = new C_AutoReaderCounter();
        C_DataModul _dataModul;
        C_DataModulAutoImport _dataModulAutoImport;
        /// <summary>
        /// A private copy of the caller's word table, with WORD_SUBJECTFORMAT lowercased and
        /// stripped of accents.
        /// </summary>
        DataTable _tableWord;
        DataTable _tableImportSet;
        DataTable _tableSource;
        C_DataModulSubscriber _dataModulSubscriber;
        /// <summary>
        /// A clone of the data module's connection, used by the worker for subscriber queries,
        /// Table_Imported inserts and settings. Read closes it after each run and the finalizer
        /// disposes it.
        /// </summary>
        DbConnection _dbConnection;

        BackgroundWorker _backgroundWorker = new BackgroundWorker();
        C_Log _log;

        /// <summary>
        /// Stored by the constructor; no other member shown here reads it.
        /// </summary>
        bool _schedulingMode;
        bool _isBusy;
        /// <summary>
        /// Format of the timestamps that are encrypted into the AutoImportWebService settings, for
        /// example 20240131235959.
        /// </summary>
        string _dateTimeFormat = "yyyyMMddHHmmss";
        /// <summary>
        /// Static so that the nested counter class can use it to parse the service's paid dates.
        /// </summary>
        static string _dateTimeFormatService = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// The most recent completed run's data. ReadAsync copies its results, so without waiting
        /// it reports the previous run.
        /// </summary>
        C_AutoImportData _autoImportDataResult = null;
        C_Settings _settings;
        #endregion

        #region The constructor of the class
        /// <summary>
        /// A null word table is accepted here, but Read then has no words to match. Any failure
        /// during setup is shown through C_Exception and leaves the reader partly built.
        /// </summary>
        public C_AutoReader(C_DataModul dataModul, DataTable tableWord, bool schedulingMode)
        {
            try
            {
                _dataModul = dataModul;
                if (tableWord != null)
                {
                    // Working on a copy keeps the caller's table unchanged by the normalisation
                    // below and by the CaseSensitive change in Read.
                    _tableWord = tableWord.Copy();
                    // The locale decides how DataTable.Select compares strings when Read looks up
                    // words.
                    _tableWord.Locale = new System.Globalization.CultureInfo("sk-SK");
                    if (_tableWord.Columns.Contains("WORD_SUBJECTFORMAT"))
                    {
                        foreach (DataRow drWord in _tableWord.Rows)
                        {
                            string s = C_Functions.GetFieldValueString(drWord, "WORD_SUBJECTFORMAT");
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                // Normalised once here so that Read can compare these values
                                // against record words that are lowercased and stripped of accents
                                // the same way.
                                drWord["WORD_SUBJECTFORMAT"] = C_Functions.RemoveAccentChars (s.ToLower ());
                            }
                        }
                    }
                }
                _schedulingMode = schedulingMode;
                _log = new C_Log(dataModul);
                // The worker needs its own connection so that it does not share the caller's
                // connection across threads.
                _dbConnection = C_DataModul.CloneDbConnection(dataModul.DbConnection);
                _dataModulAutoImport = new C_DataModulAutoImport(dataModul);
                // Subscriber operations use the cloned connection, while auto-import loading goes
                // through the original data module.
                _dataModulSubscriber = new C_DataModulSubscriber(_dbConnection);


                _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
                _backgroundWorker.ProgressChanged += _backgroundWorker_ProgressChanged;
                _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
        }
        ~C_AutoReader()
        {
            try
            {
                // Closing a connection from a finalizer can throw; errors are ignored so that
                // finalization never fails.
                _dbConnection.Close();
                _dbConnection.Dispose();
            }
            catch
            {
            }
        }
        #endregion

        #region Methods

        #region Private
        private void _backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on a worker thread. e.Result is set before anything else so that the completion
        /// handler receives the data even if Read throws.
        /// </summary>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            C_AutoImportData autoImportData = e.Argument as C_AutoImportData;
            e.Result = autoImportData;
            bool breakOnError = true;
            bool isEmpty = true;
            try
            {
                if (autoImportData != null)
                {
                    // Applies the caller's cultures to this thread. Without this, the worker's
                    // default culture would be used for Convert.ToDateTime and resource lookup.
                    System.Threading.Thread.CurrentThread.CurrentCulture = autoImportData.Culture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = autoImportData.CultureUI;
                    // Read's counter is attached afterwards so that the completion handler can
                    // take it over.
                    autoImportData.Result = Read(autoImportData.Exceptions, out breakOnError, out isEmpty);
                    autoImportData.AutoReaderCounter = AutoReaderCounter;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Nested try, because autoImportData may be null when the argument was of
                    // another type.
                    autoImportData.Exceptions.Add(ex);
                }
                catch
                {
                }
            }
            finally              // Get the result from the automatic import run
            {
                try
                {
                    // Set in finally so that the flags reach the caller even after an exception.
                    // They keep their true defaults when Read never ran.
                    autoImportData.BreakOnError = breakOnError;
                    autoImportData.IsEmpty = isEmpty;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// With a WinForms synchronization context this handler runs on the thread that started the
        /// worker, which is why ReadAsync must pump messages with DoEvents while it waits.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                _autoImportDataResult = e.Result as C_AutoImportData;
                if (_autoImportDataResult != null)
                {
                    // Skipped when the worker result is missing, which leaves the previous counter
                    // in place.
                    _autoReaderCounter = _autoImportDataResult.AutoReaderCounter;
                }
                if (OnAutoReaderCompleted != null)
                {
                    OnAutoReaderCompleted(sender, e);
                }
            }
            catch 
            {
                throw;
            }
            finally
            {
                try
                {
                    // Clearing the flag in finally ends ReadAsync's wait loop, even when a
                    // subscriber of OnAutoReaderCompleted throws.
                    _isBusy = false;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Test how many emails will be reading from the account
        /// </summary>
        public Dictionary<string, int> TestCount(DataTable tablePop)
        {
            // Reports, per login, how many records the service holds for accounts that have no
            // matching enabled import set. Any failure returns the entries collected so far.
            Dictionary<string, int> dictionaryCount = new Dictionary<string, int>();
            try
            {
                string accounts = "";
                foreach (DataRow dr in tablePop.Rows)
                {
                    // Builds a comma-separated login list. Trim then removes the trailing comma,
                    // so two logins a and b give "a,b".
                    accounts = accounts + C_Functions.GetFieldValueString(dr, "Pop_LoginName") + ",";
                }
                accounts = accounts.Trim(',');
                // An empty table, or one whose logins are all blank, makes no service call and
                // returns an empty dictionary.
                if (!string.IsNullOrEmpty(accounts))
                {
                    DataTable table = _dataModulAutoImport.GetCountTable(accounts);
                    DataTable tableImport = LoadTableImportSet();
                    foreach (DataRow dr in table.Rows)
                    {
                        int count = C_Functions.GetFieldValueInteger(dr, "count");
                        if (count > 0)
                        {
                            string email = C_Functions.GetFieldValueString(dr, "email");
                            if (!string.IsNullOrEmpty (email))
                            {
                                email = email.ToLower();

                                // Quotes are doubled so that a login containing an apostrophe
                                // cannot break the Select filter expression.
                                DataRow[] drs = tableImport.Select(string.Format("IMP_Login = '{0}'", email.Replace("'", "''")));
                                if (drs.Length == 0)
                                {
                                    // Dictionary.Add throws when the count table repeats an email,
                                    // and the outer catch then ends the scan early.
                                    dictionaryCount.Add(email, count);
                                }
                                else
                                {
                                    // A matched import set that is not enabled is treated like a
                                    // missing one. LoadTableImportSet only loads rows with
                                    // IMP_ENABLED = 1.
                                    if (!C_Functions.GetFieldValueBoolean(drs[0], "IMP_Enabled", false))
                                    {
                                        dictionaryCount.Add(email, count);
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch
            {
            }
            return dictionaryCount;
        }

        /// <summary>
        /// Start the automatic import.
        /// </summary>
        /// <param name="breakOnError">Return true/false if there is an imminent stop of the application.</param>
        public bool ReadAsync(List<Exception> exceptions, out bool breakOnError, out bool isEmpty, bool waitForCompleted = true)
        {
            // The out parameters start as true, and failure, too, reports break-on-error and empty
            // until a run's result overwrites them.
            bool result = true;
            breakOnError = true;
            isEmpty = true;
            try
            {
                if (_backgroundWorker != null && _backgroundWorker.IsBusy)
                {
                    // A second call while the worker runs returns false. The finally still copies
                    // the previous run's exceptions and flags into the out parameters.
                    result = false;
                    exceptions.Add(new Exception("Automatic import is already running."));
                    return result;
                }
                else
                {
                    // Set before RunWorkerAsync so that the wait loop below cannot see a false
                    // value before the worker starts.
                    _isBusy = true;
                    // A new data object per run keeps its exception list apart from the caller's
                    // list. The finally merges them.
                    C_AutoImportData autoImportData = new C_AutoImportData();
                    _backgroundWorker.RunWorkerAsync(autoImportData);
                    if (waitForCompleted)              // From server side
                    {
                        // Busy-wait with message pumping until the completion handler clears
                        // _isBusy. Without DoEvents, the completion event queued to this thread
                        // would never run and the loop would not end.
                        while (_isBusy)
                        {
                            Application.DoEvents();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }
            finally              // Get the result from the automatic import run
            {
                // When waitForCompleted is false, this still holds the previous run's result or
                // null, so the values copied here do not belong to the run just started.
                if (_autoImportDataResult != null)
                {
                    result = _autoImportDataResult.Result;
                    exceptions.AddRange(_autoImportDataResult.Exceptions);
                    breakOnError = _autoImportDataResult.BreakOnError;
                    isEmpty = _autoImportDataResult.IsEmpty;
                }
            }
            return result;
        }
        /// <summary>
        /// Synchronous import. It returns false as soon as any source, record or word fails, but
        /// keeps processing the remaining sources and records. Errors go into the given list, which
        /// also sets ErrorCount at the end.
        /// </summary>
        public bool Read(List<Exception> exceptions, out bool breakOnError, out bool isEmpty)
        {
            bool result = true;
            breakOnError = true;
            isEmpty = true;
            // Counted across all web sources of this call, not reset per source.
            int serviceAccountCount = 0;
            // Sticky: one source with IMP_ERRORBREAK set makes the whole run report breakOnError =
            // true.
            bool errorBreak = false;  // Some importig source requires full imported batch
            AutoReaderCounter.StartTime = DateTime.Now;
            try
            {
                // One series GUID per run, written to SIM_SERIEGUID, groups all records imported
                // in this call.
                Guid serieGuid = Guid.NewGuid();
                _tableWord.CaseSensitive = false;
                _tableImportSet = LoadTableImportSet();
                // With no enabled import set, isEmpty stays true and the method returns true
                // without touching any source.
                if (_tableImportSet != null && _tableImportSet.Rows.Count > 0)
                {
                    isEmpty = false;
                    if (_tableWord == null || _tableWord.Rows.Count <= 0)   // There are no words so do not read anything
                    {
                        exceptions.Add(new C_AutorunException(Properties.Resources.WordsEmpty));
                        // This early return skips the code after finally, so breakOnError stays
                        // true even though the finally block still records times and closes
                        // connections.
                        return false;
                    }
                    foreach (DataRow drA in _tableImportSet.Rows)
                    {
                        try
                        {
                            // Next source (also the first one)
                            isEmpty = false;
                            AutoReaderCounter.InputSourcesProcessed += 1;
                            // Get the transfer data
                            if (C_Functions.GetFieldValueBoolean(drA, "IMP_ERRORBREAK", false))
                            {
                                errorBreak = true;
                            }
                            // An IMP_TYPE that is neither "web" nor "txt" leaves _tableSource
                            // null, which is reported below as a wrong data source.
                            string type = Global_FunLib.GetFieldValueString(drA, "IMP_TYPE");
                            if (type != null)
                            {
                                type = type.ToLower();
                            }
                            AutoReaderCounter.Statistics += type;
                            string login = Global_FunLib.GetFieldValueString(drA, "IMP_LOGIN");
                            string password = Global_FunLib.GetFieldValueString(drA, "IMP_PASSWORD");
                            string uri = Global_FunLib.GetFieldValueString(drA, "IMP_URI");
                            // The code page number comes straight from IMP_CODEPAGE. An
                            // unsupported value throws, and that source fails through the exInner
                            // handler.
                            Encoding encoding = Encoding.GetEncoding(C_Functions.GetFieldValueInteger(drA, "IMP_CODEPAGE"));
                            _tableSource = null;

                            // Select records depending on the type
                            switch (type)
                            {
                                case "web":
                                    {
                                        try
                                        {
                                            {
                                                // The settings store is opened lazily on the
                                                // worker's connection and kept for later web
                                                // sources. The finally closes its connection.
                                                if (_settings == null)
                                                {
                                                    _settings = new C_Settings();
                                                    _settings.DbConnection = _dbConnection;
                                                    _settings.Open();
                                                }

                                                // Each setting row holds a login in Set_Name and an
                                                // encrypted "yyyyMMddHHmmss" timestamp of that
                                                // login's last use.
                                                DataTable tableAutoImport = _settings.GetValues("AutoImportWebService", null);
                                                foreach (DataRow dr in tableAutoImport.Rows)
                                                {
                                                    try
                                                    {
                                                        string readLogin = C_Functions.GetFieldValueString(dr, "Set_Name");
                                                        string readLoginDate = null;
                                                        try
                                                        {
                                                            // If decryption fails, the value stays null,
                                                            // ParseExact then throws, and that setting row is
                                                            // skipped.
                                                            readLoginDate = C_Encrypt256.DecryptRJ256(C_Functions.GetFieldValueString(dr, "Set_Value"));
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        DateTime readLoginDate2 = DateTime.ParseExact(readLoginDate, _dateTimeFormat, null);
                                                        // Only other logins are counted; the current login's
                                                        // own timestamp never blocks it. The comparison
                                                        // ignores case through ToLower.
                                                        if (readLogin.ToLower() != login.ToLower())
                                                        {
                                                            if (readLoginDate2 > DateTime.Now)
                                                            {
                                                                // A future timestamp is clamped to now, so it still
                                                                // counts as recent.
                                                                readLoginDate2 = DateTime.Now;
                                                            }
                                                            // Counts other logins used within the last 24 hours.
                                                            // For example, an entry 23 hours old counts, while
                                                            // one 25 hours old does not.
                                                            if (readLoginDate2 > DateTime.Now.AddDays(-1))
                                                            {
                                                                serviceAccountCount += 1;
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception exRead)
                                        {
                                            _log.Add(exRead);
                                        }
                                        // Allows at most one other recently used login. Two or
                                        // more refuse this source, and the null _tableSource then
                                        // also adds a WrongDataSource error.
                                        if (serviceAccountCount <= 1)
                                        {
                                            // Remember login datetime
                                            try
                                            {
                                                // Stored before fetching the list, so the login
                                                // counts as recently used even if the fetch then
                                                // fails.
                                                _settings.SetValue("AutoImportWebService", login, C_Encrypt256.EncryptRJ256(DateTime.Now.ToString(_dateTimeFormat)));
                                            }
                                            catch (Exception exRemember)
                                            {
                                                _log.Add(exRemember);
                                            }
                                            string res = _dataModulAutoImport.GetList(login, password);     // The list from the central importing service
                                            // Turns a reply starting with "!" into an exception;
                                            // Read does not use that exception any further.
                                            Exception exceptionError = CatchException(res);
                                            if (!string.IsNullOrEmpty(res))
                                            {
                                                DataSet ds = new DataSet();
                                                // The main table becomes _tableSource, while any
                                                // extra tables collected in ds carry account
                                                // information for GetMessage.
                                                _tableSource = _dataModulAutoImport.DataTableFromTxt(res, encoding, ds, "\t");
                                                try
                                                {
                                                    foreach (DataTable dt in ds.Tables)
                                                    {
                                                        // Renamed so that GetMessage can find the login
                                                        // after the "Service_Info_" prefix; the login's case
                                                        // is kept here and GetMessage lowercases it.
                                                        dt.TableName = "Service_Info_" + login;
                                                        AutoReaderCounter.DsInfo.Tables.Add(dt.Copy());
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            // Runs on the parsed table, which is null when the
                                            // reply was empty.
                                            C_DataModulAutoImport.TableCorrection(_tableSource);
                                        }
                                        else
                                        {
                                            result = false;
                                            exceptions.Add(new C_AutorunException(Properties.Resources.ErrorTooManyAccounts));
                                        }
                                        break;
                                    }
                                case "txt":
                                    {
                                        // A text source reads the list from the URI with the
                                        // source's encoding and has no account info tables.
                                        _tableSource = _dataModulAutoImport.DataTableFromTxt(_dataModulAutoImport.GetList(uri, encoding), encoding, null, "\t");
                                        break;
                                    }
                            }
                            if (_tableSource != null)
                            {

                                // Info to the table
                                try
                                {
                                    // A table named service_info holds account data rather than
                                    // records, so its rows are neither counted nor imported.
                                    if (_tableSource != null && _tableSource.TableName.ToLower() == "service_info")
                                    {
                                        continue;
                                    }
                                    // Counted before the AddressId check, so rows of a source that
                                    // is then rejected still appear in ProcessedRecords and
                                    // Statistics.
                                    AutoReaderCounter.ProcessedRecords += _tableSource.Rows.Count;
                                    AutoReaderCounter.Statistics += "," + _tableSource.Rows.Count + ";";
                                    // Counter for each email
                                    if (type == "web")
                                    {
                                        try
                                        {
                                            // Only web sources feed the per-login counts used by
                                            // GetMessage. A repeated login keeps its first count
                                            // because the duplicate Add is ignored.
                                            AutoReaderCounter.WebServiceRecCount.Add(login.ToLower(), _tableSource.Rows.Count);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // AddressId is the only column checked. The other columns used
                                // below (RecordId, Word, Data, Date) read as empty when they are
                                // absent.
                                if (!_tableSource.Columns.Contains("AddressId"))
                                {
                                    result = false;
                                    try
                                    {
                                        exceptions.Add(new Exception(string.Format(Properties.Resources.UnknownDataFormat, (uri + " " + login).Trim(), "AddressId")));
                                    }
                                    catch
                                    {
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                result = false;
                                try
                                {
                                    exceptions.Add(new Exception(string.Format(Properties.Resources.WrongDataSource, (uri + " " + login).Trim())));
                                }
                                catch
                                {
                                }
                                continue;
                            }
                            // The connection may have been closed by a previous run's finally, so
                            // it is reopened on demand.
                            if (_dbConnection.State != ConnectionState.Open)
                            {
                                _dbConnection.Open();
                            }
                            // Finds a subscriber's email by GUID in either the subscriber table or
                            // sent messages. ExecuteScalar takes the first value the union
                            // returns.
                            using (DbCommand dbSelSub = C_DataModul.CreateDbCommand(@"
Select Subs_Email from Table_Subscriber Where Subs_Guid = @Subs_Guid
Union
select SENTM_Email AS Subs_Email FROM table_sentmessage Where SENTM_SubscriberGuiD = @Subs_Guid", _dbConnection))
                            {
                                dbSelSub.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@Subs_Guid", null));

                                // Search for rows and add the subscriber
                                using (DbCommand dbImported = C_DataModul.CreateDbCommand(@"Select Sim_Guid From Table_Imported Where Sim_Guid = @Sim_Guid", _dbConnection))
                                {
                                    // Both commands are prepared once per source and reused for
                                    // every row by changing only the parameter value.
                                    dbImported.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@Sim_Guid", null));
                                    foreach (DataRow drImport in _tableSource.Rows)
                                    {
                                        try
                                        {
                                            string addressId = C_Functions.GetFieldValueString(drImport, "AddressId");

                                            // if in table_imported already exists then continue
                                            string recordId = C_Functions.GetFieldValueString(drImport, "RecordId");
                                            bool finded = false;
                                            // Rows without a RecordId are never treated as already
                                            // imported, so they are processed again on every run.
                                            if (!string.IsNullOrEmpty(recordId))
                                            {
                                                dbImported.Parameters["@Sim_Guid"].Value = recordId;
                                                C_DataModul.FillNullParameters(dbImported);
                                                object objRes = dbImported.ExecuteScalar();

                                                // Any row found means this record was handled in an
                                                // earlier run, and it only raises Ignored.
                                                if (objRes != null)
                                                {
                                                    finded = true;
                                                }
                                            }
                                            if (!finded)
                                            {
                                                bool wordOk = true;
                                                string word = C_Functions.GetFieldValueString(drImport, "Word");
                                                List<DataRow> listOfFoundedWord = new List<DataRow>();
                                                // Word might be a sequence of word, so split it first by [,;], 
                                                if (!string.IsNullOrEmpty(word))
                                                {
                                                    char[] delimiterChars = { ',', ';' };
                                                    // Splits a Word value on commas and semicolons.
                                                    // Empty pieces are dropped, so "stop;;end" gives two
                                                    // words.
                                                    string[] words = word.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                                    for (int i = 0; i < words.Length; i++)
                                                    {
                                                        words[i] = C_Functions.RemoveAccentChars(words[i]);
                                                    }
                                                    foreach (string itemWord in words)
                                                    {
                                                        try
                                                        {
                                                            // Each word is lowercased after accent removal to
                                                            // match the constructor's normalisation of
                                                            // WORD_SUBJECTFORMAT. Apostrophes are doubled for
                                                            // the filter expression.
                                                            DataRow[] drsWord = _tableWord.Select(string.Format("WORD_SUBJECTFORMAT = '{0}'", itemWord.ToLower().Replace("'", "''")));
                                                            if (drsWord.Length > 0)
                                                            {
                                                                listOfFoundedWord.AddRange(drsWord);
                                                            }
                                                            else
                                                            {
                                                                // One unknown word rejects the whole row even if the
                                                                // others matched. For "stop,xyz" with only stop
                                                                // known, WordNotFound counts one and no command
                                                                // runs.
                                                                wordOk = false;
                                                                result = WordNotFound(exceptions, result, itemWord);
                                                            }
                                                        }
                                                        catch(Exception)
                                                        {
                                                        }
                                                    }
                                                }
                                                // An empty Word value leaves the list empty, which
                                                // is reported through WordNotFound with an empty
                                                // word.
                                                if (wordOk)
                                                {
                                                    if (listOfFoundedWord!=null &&listOfFoundedWord.Count > 0)
                                                    {
                                                        AutoReaderCounter.SequencesDetected += 1;
                                                        string data = C_Functions.GetFieldValueString(drImport, "Data");
                                                        string strDate = C_Functions.GetFieldValueString(drImport, "Date");
                                                        DateTime dateTime = DateTime.Now;
                                                        if (!string.IsNullOrEmpty(strDate))
                                                        {
                                                            try
                                                            {
                                                                // Parsed with the worker thread's culture, which
                                                                // DoWork set to the caller's. A bad date is reported
                                                                // and the run time of this row is kept.
                                                                dateTime = Convert.ToDateTime(strDate);
                                                            }
                                                            catch (Exception exConv)
                                                            {
                                                                exceptions.Add(exConv);
                                                            }
                                                        }
                                                        // Not reset between matched words, so each command
                                                        // uses the last nonzero list seen up to that word in
                                                        // this row. It stays 0 when no word names a list.
                                                        long list_Guin = 0;     // mailing list
                                                        foreach (DataRow drWordActivated in listOfFoundedWord)
                                                        {
                                                            try
                                                            {
                                                                string wordRecognized = C_Functions.GetFieldValueString(drWordActivated, "Word_Word");
                                                                string command = C_Functions.GetFieldValueString(drWordActivated, "Word_Command");
                                                                // A missing command defaults to unsubscribe, and any
                                                                // command other than "S" is also handled as
                                                                // unsubscribe.
                                                                if (string.IsNullOrEmpty(command))
                                                                {
                                                                    command = "U";
                                                                }
                                                                else
                                                                {
                                                                    command = command.ToUpper();
                                                                }
                                                                long subscriberList_Guin = C_Functions.GetFieldValueLong(drWordActivated, "Word_SubscriberList_Guin");
                                                                if (subscriberList_Guin != 0)
                                                                {
                                                                    try
                                                                    {
                                                                        list_Guin = subscriberList_Guin;
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }
                                                                if (command == "S")
                                                                {
                                                                    // Subscribe
                                                                    try
                                                                    {
                                                                        // Reuses the login variable for the subscriber's
                                                                        // address, which the source-level code above has
                                                                        // already finished using.
                                                                        login = C_Functions.GetEmailAddress(addressId, true);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        exceptions.Add(new Exception(ex.Message));
                                                                    }
                                                                    // Subscribing needs both an address and a Data
                                                                    // value. If either is empty, the row is neither
                                                                    // counted nor remembered.
                                                                    if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(data))
                                                                    {
                                                                        int subscribedID = 0;
                                                                        try
                                                                        {
                                                                            subscribedID = _dataModulSubscriber.SubscribeEmail(_dbConnection, list_Guin, login, data, "", "");
                                                                        }
                                                                        catch (Exception exSubscribe)
                                                                        {
                                                                            exceptions.Add(new Exception(exSubscribe.Message));
                                                                        }
                                                                        // Only a positive ID from SubscribeEmail marks the
                                                                        // record as imported.
                                                                        if (subscribedID > 0)
                                                                        {
                                                                            RememberImport(serieGuid, addressId, recordId, word, dateTime, command);
                                                                            AutoReaderCounter.SubscribedCount += 1;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Unsubscribe
                                                                    object unsubscribeMail = null;
                                                                    try
                                                                    {
                                                                        Guid addressIdGuid = Guid.Empty;
                                                                        try
                                                                        {
                                                                            // AddressId can be a subscriber GUID or a plain
                                                                            // email address. Text that does not parse as a GUID
                                                                            // takes the email branch.
                                                                            addressIdGuid = new Guid(addressId);
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                        if (addressIdGuid != System.Guid.Empty)
                                                                        {
                                                                            dbSelSub.Parameters["@Subs_Guid"].Value = addressId;
                                                                            C_DataModul.FillNullParameters(dbSelSub);
                                                                            try
                                                                            {
                                                                                // A database error here is caught by the enclosing
                                                                                // empty catch, so it ends up as "subscriber not
                                                                                // found" rather than as an exception in the list.
                                                                                unsubscribeMail = dbSelSub.ExecuteScalar();
                                                                            }
                                                                            catch
                                                                            {
                                                                                throw;
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            try
                                                                            {
                                                                                // Only the address part of the parsed mail address
                                                                                // is kept, without any display name.
                                                                                unsubscribeMail = C_Functions.MailAddress(addressId).Address;
                                                                            }
                                                                            catch
                                                                            {
                                                                            }
                                                                        }
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                    if (unsubscribeMail != null)             // Some subscriber find
                                                                    {
                                                                        string email = unsubscribeMail.ToString();
                                                                        AutoReaderCounter.SubscribersDetectedCount += 1;
                                                                        // The email and list are recorded for unsubscription
                                                                        // before the import is remembered. If RememberImport
                                                                        // throws, the unsubscription stays but the counters
                                                                        // below are not raised.
                                                                        _dataModulSubscriber.AddToUnsubscribeTable(_dbConnection, email, list_Guin);
                                                                        RememberImport(serieGuid, addressId, recordId, word, dateTime, command);
                                                                        AutoReaderCounter.UnsubscribedCount += 1;
                                                                    }
                                                                    else
                                                                    {
                                                                        try
                                                                        {
                                                                            AutoReaderCounter.SubscribersNotFound += 1;
                                                                            // Raised for an unknown GUID, for an address that
                                                                            // cannot be parsed and for a lookup error alike.
                                                                            exceptions.Add(new Exception(string.Format(Properties.Resources.SubscriberGuidNotFound, addressId)));
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception exX)
                                                            {
                                                                exceptions.Add(exX);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        result = WordNotFound(exceptions, result, word);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                AutoReaderCounter.Ignored += 1;
                                            }
                                        }
                                        catch (Exception exRcpt)
                                        {
                                            exceptions.Add(exRcpt);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exInner)
                        {
                            exceptions.Add(exInner);
                        }
                    }
                }
            }
            catch (Exception exOuter)
            {
                exceptions.Add(exOuter);
            }
            finally
            {
                // The count includes any exceptions the caller already had in the list before this
                // call.
                AutoReaderCounter.ErrorCount = exceptions.Count;
                AutoReaderCounter.EndTime = DateTime.Now;
                try
                {
                    // The settings connection is closed even if the settings object was opened
                    // during an earlier run.
                    if (_settings!= null )
                    {
                        _settings.DbConnection.Close();
                    }
                }
                catch
                {
                }
                try
                {
                    // The worker's connection is closed after each run and disposed when the
                    // reader is destroyed.
                    _dbConnection.Close();
                }
                catch
                {
                }
            }
            // Reached only when no early return was taken. It reports whether any processed source
            // asked for its batch to be treated as a whole.
            if (errorBreak)
            {
                breakOnError = true;
            }
            else
            {
                breakOnError = false;
            }
            return result;
        }

        /// <summary>
        /// Counts the missing word and adds a localised message. The returned false is meant to
        /// replace the caller's result.
        /// </summary>
        private bool WordNotFound(List<Exception> exceptions, bool result, string word)
        {
            AutoReaderCounter.WordNotFound += 1;
            try 
            { 
                result = false;
                try
                {
                    exceptions.Add(new Exception(string.Format(Properties.Resources.WordNotFound, word)));
                }
                catch
                {
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Records a processed row in Table_Imported. A unique-key violation is ignored silently,
        /// which happens when the same RecordId is remembered again, for example for a second
        /// matched word in one row.
        /// </summary>
        private void RememberImport(Guid serieGuid, string addressId, string recordId, string word, DateTime date, string command)
        {
            try
            {
                SaveImportValue(serieGuid, addressId, recordId, word, date, command);
            }
            catch (FbException ex)          // KeyViolation?
            {
                try
                {
                    // Other Firebird errors are logged and saved but not rethrown. Exceptions of
                    // other types reach the caller's per-word handler.
                    if (ex.Message.IndexOf("Unique key", StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        _log.Add(ex);
                        C_Exception.ExceptionSave(ex);
                        return;
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Load all import setting from the Table_ImportSet into DataTable.
        /// </summary>
        public DataTable LoadTableImportSet()
        {
            // Only enabled import sets are loaded, so a disabled source is never read.
            return _dataModulAutoImport.Load("Select * From Table_ImportSet Where IMP_ENABLED = 1");
        }

        #endregion

        #region Public
        /// <summary>
        /// Awaits of finishing the autoimport proccess.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; }
        }

        /// <summary>
        /// Get the counted values of the last batch run.
        /// </summary>
        public C_AutoReaderCounter AutoReaderCounter
        {
            get { return _autoReaderCounter; }
        }
        #endregion

        #endregion
        #region Others

        /// <summary>
        /// Inserts one Table_Imported row: the record id, the command as SIM_TYPE, the address id
        /// as SIM_SUBSCRIBER, the original Word text as SIM_DATA, the record date and the run's
        /// series GUID.
        /// </summary>
        private void SaveImportValue(Guid serieGuid, string subscriber, string recordId, string data, DateTime date, string command)
        {
            try
            {
                if (string.IsNullOrEmpty(recordId))     // Create a guid for this record
                {
                    // A record without an id gets a fresh 32-digit hex GUID, so such rows can
                    // never match an earlier import and are never skipped.
                    recordId = Guid.NewGuid().ToString("N");
                }
                using (DbCommand dbInsert = C_DataModul.CreateDbCommand(@"Insert Into table_Imported (SIM_GUID, SIM_TYPE, SIM_SUBSCRIBER, SIM_DATA, SIM_DATE, SIM_SERIEGUID) 
VALUES (@SIM_GUID, @SIM_TYPE, @SIM_SUBSCRIBER, @SIM_DATA, @SIM_DATE, @SIM_SERIEGUID)", _dbConnection))
                {
                    dbInsert.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@SIM_Guid", recordId));
                    dbInsert.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@SIM_Type", command));
                    dbInsert.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@SIM_Subscriber", subscriber));
                    dbInsert.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@SIM_Data", data));
                    dbInsert.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@SIM_Date", date));
                    dbInsert.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@SIM_SerieGuid", serieGuid.ToString("N")));
                    // Run before executing so that null parameter values are handled by
                    // C_DataModul in one place.
                    C_DataModul.FillNullParameters(dbInsert);
                    dbInsert.ExecuteNonQuery();
                }
            }
            catch
            {
                // Rethrows unchanged, so RememberImport can inspect the Firebird error itself.
                throw;
            }
        }

        /// <summary>
        /// Catch the exception from GetList
        /// </summary>
        /// <param name="res"></param>
        private Exception CatchException(string res)
        {
            // Returns null unless the text starts with "!"; in that case the message is the text
            // with its first four characters dropped.
            Exception ex = null;
            if (res != null && res.StartsWith("!"))
            {
                // A reply shorter than four characters makes Substring throw here.
                ex = new Exception(res.Substring(4));
            }
            return ex;
        }

        /// <summary>
        /// Queries the unsubscribe service for an address: it requests an access code, signs that
        /// code and asks for the list as CSV.
        /// </summary>
        public object ReadTest(string emailAddress, DateTime fromDate)
        {
            object res = null;
            string url = "www.service.example/service/service.svc";

            ServiceReferenceUnsubscribe.ServiceClient client = new ServiceReferenceUnsubscribe.ServiceClient("ServiceReferenceUnsubscribe", url);

            MailAddress ma = C_Functions.MailAddress(emailAddress);
            // Throws on an invalid address, because this part is outside the try block.
            object accessCode = client.GetAccessCode(ma.Address, false);
            Guid codeGuid = Guid.Empty;
            try
            {
                // The access code must be text that parses as a GUID. Otherwise the catch below
                // ends the method.
                codeGuid = new Guid(accessCode.ToString());
                // Guid to string
                string guidStr = codeGuid.ToString("N");
                // Guid as string and the shared secret as bytes
                string secret = "YOUR_SHARED_SECRET";
                // The signature is an HMAC-MD5 of the GUID's "N" form, keyed with the ASCII bytes
                // of the shared secret.
                HMACMD5 hMACMD5 = new HMACMD5();
                hMACMD5.Key = Encoding.ASCII.GetBytes(secret);
                hMACMD5.ComputeHash(Encoding.ASCII.GetBytes(guidStr));
                string accessCode2 = "";
                foreach (byte b in hMACMD5.Hash)
                {
                    // "X02" writes each byte as two uppercase hex digits, so the 16-byte MD5 hash
                    // gives a 32-character code.
                    accessCode2 += b.ToString("X02");
                }

                // Get the list of unsubscribed emails
                client.GetList(guidStr, null, accessCode2, fromDate, "csv", -1);
            }
            catch
            {
            }
            // Only res is returned, and nothing in this method assigns it after null.
            return res;
        }
        #endregion
    }
}

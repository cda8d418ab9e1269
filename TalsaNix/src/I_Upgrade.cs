/*
 * Runs a database schema upgrade for the client on a BackgroundWorker and reports start, progress
 * and result through three events. DBVersionCheck must run first, because it loads the starting
 * version into _DBVersionCurrent and sets StepCount. DoUpgrade raises OnStartUpgrade on the
 * calling thread, then starts the worker. On the worker, UpgradeSequence picks a Firebird or SQL
 * Server path, backs up and applies pending scripts, and returns an error text that is empty on
 * success. The worker events then turn that text into OnStepUpgrade(100) and OnStopUpgrade.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Data.Common;
using System.Text.RegularExpressions;
using FirebirdSql.Data.FirebirdClient;
using QuavoNex;

namespace TalsaNix
{
    /// <summary>
    /// A Component, so it can be added to a designer container, which then disposes it.
    /// </summary>
    public class I_Upgrade : Component
    {
        /// <summary>
        /// Raised on the thread that calls DoUpgrade, before the worker starts.
        /// </summary>
        public delegate void OnStartUpgradeHandler();

        /// <summary>
        /// Receives the percentage computed in StepUpgrade, or 100 when the worker completes.
        /// </summary>
        public delegate void OnStepUpgradeHandler(int progressPercentage);

        /// <summary>
        /// Receives the text from UpgradeSequence. An empty string means the upgrade succeeded.
        /// </summary>
        public delegate void OnStopUpgradeHandler(string updateResult);

        /// <summary>
        /// Null until DBVersionLoad runs. UpgradeSequence reads it as the version the scripts are
        /// compared against.
        /// </summary>
        public System.Version _DBVersionCurrent;

        private IContainer components;

        /// <summary>
        /// A single worker per instance, so DoUpgrade can run only one upgrade at a time.
        /// </summary>
        private readonly BackgroundWorker upgradeBackWorker = new BackgroundWorker();

        // Progress
        private int stepCurrentNo;

        /// <summary>
        /// Denominator for the progress percentage. DBVersionLoad sets it, and StepUpgrade replaces
        /// 0 with 100.
        /// </summary>
        private int _StepCount;

        /// <summary>
        /// Starts as equal and changes only when DBVersionCheck finishes with a loaded version.
        /// </summary>
        private dbVersionState _CheckedDBVersionState = dbVersionState.equal;

        /// <summary>
        /// Ordered by the database version relative to what the client requires. locked and unknown
        /// mean no comparison result could be used.
        /// </summary>
        public enum dbVersionState
        {
            older,
            equal,
            latter,
            locked,
            unknown
        }

        /// <summary>
        /// Carries the connection string and the cultures to the worker thread, so the worker
        /// formats messages the same way as the thread that started it.
        /// </summary>
        public class C_DbUpgradeArg
        {
            /// <summary>
            /// Field initializers run in the constructor, so these hold the culture of the thread
            /// that creates the argument, which is the DoUpgrade caller.
            /// </summary>
            private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
            private readonly CultureInfo _cultureUI = Thread.CurrentThread.CurrentUICulture;

            public C_DbUpgradeArg(string connectionString)
            {
                ConnectionString = connectionString;
            }

            /// <summary>
            ///     Culture for database messages
            /// </summary>
            public CultureInfo Culture => _culture;

            /// <summary>
            ///     UICulture for database messages
            /// </summary>
            public CultureInfo CultureUI => _cultureUI;

            /// <summary>
            ///     Connection string
            /// </summary>
            public string ConnectionString { get; }
        }

        /// <summary>
        /// Both constructors wire the worker events once, so the handlers are attached exactly once
        /// per instance.
        /// </summary>
        public I_Upgrade()
        {
            InitializeComponent();
            InitializeBackgroundWorker();
        }

        /// <summary>
        /// Registering with the container lets the container dispose this component along with the
        /// form that owns it.
        /// </summary>
        public I_Upgrade(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            InitializeBackgroundWorker();
        }

        /// <summary>
        /// Cancellation stays off because UpgradeSequence never checks for it. A half-applied
        /// script sequence is handled by restoring the backup instead.
        /// </summary>
        private void InitializeBackgroundWorker()
        {
            upgradeBackWorker.WorkerReportsProgress = true;
            upgradeBackWorker.WorkerSupportsCancellation = false;
            upgradeBackWorker.ProgressChanged += UpgradeBackWorker_ProgressChanged;
            upgradeBackWorker.RunWorkerCompleted += UpgradeBackWorker_RunWorkerCompleted;
            upgradeBackWorker.DoWork += UpgradeBackWorker_DoWork;
        }

        /// <summary>
        /// Bracket-quotes an identifier by doubling any closing bracket, so "a]b" becomes "[a]]b]"
        /// and null becomes "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        ///     Executes database upgrade script with backup
        /// </summary>
        private string UpgradeSequence(string connectionString)
        {
            // Runs on the worker thread. Every failure is turned into the returned text; it is not
            // thrown. An empty return means success.
            var retVal = "";

            DbConnection connection = null;
            try
            {
                // Overrides the cultures set from C_DbUpgradeArg in DoWork. The resource messages
                // built below use Program.CurrentCulture.
                Thread.CurrentThread.CurrentCulture = Program.CurrentCulture;
                Thread.CurrentThread.CurrentUICulture = Program.CurrentCulture;

                // The connection type follows the configured database type, and the type checks
                // further down choose the upgrade path.
                switch (C_Data.DatabaseType)
                {
                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                        connection = new System.Data.SqlClient.SqlConnection(connectionString);
                        break;
                    case C_DataModul.DatabaseTypeEnum.Firebird:
                        connection = new FbConnection(connectionString);
                        break;
                    case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                        // No connection is created for this type, so connection stays null and
                        // CreateCommand below throws; the outer catch returns its message as the
                        // result.
                        break;
                }

                // Matches a line break followed by GO in any case. Replacing it with a semicolon
                // lets a multi-batch script run in a single ExecuteNonQuery.
                var re = new Regex(@"\r?\nGO",
                    RegexOptions.IgnoreCase);

                UpgradeLock();
                // This is the version captured by DBVersionCheck. It is not re-read while scripts
                // run, so every script is compared against the starting version.
                var verInDb = DBVersionCurrent;
                var verRequired = C_Database.VersionRequiredByClient;
                var verUpdatoTo = new System.Version(0, 0, 0, 0);

                // With no connection created, this throws a NullReferenceException, which the
                // outer catch reports as the result.
                using (var command = connection.CreateCommand())
                {
                    // The file name embeds the starting version and a timestamp, so repeated
                    // attempts do not overwrite an earlier backup.
                    var backupPath = C_Data.DataPathUpgradeBackup + $"SenderMatic-v{verInDb}-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.FBK";

                    // The Firebird upgrade is delegated entirely to C_Data and C_DataModul. No
                    // scripts from C_Database run on this path.
                    if (connection is FbConnection)
                    {
                        try
                        {
                            C_Data.UpdateDatabaseIfRequired(connection);
                            C_DataModul.ImportFactorySettingsIfNeeded(connection);
                        }
                        catch(Exception ex)
                        {
                            retVal = ex.Message;
                            // When InnerException is null, the dereference throws, and the empty
                            // catch keeps the message without it.
                            try
                            {
                                retVal = ex.Message + "\r\n\r\n" + ex.InnerException.Message;
                            }
                            catch { }

                            // Rethrowing sends the combined text to the outer catch, which sets it
                            // as the result after the finally has run.
                            throw new Exception(retVal);
                        }
                        finally
                        {
                            UpgradeUnLock();
                        }
                    }
                    if (connection is System.Data.SqlClient.SqlConnection)
                    {
                        // An empty backup folder setting skips the directory creation.
                        if (!String.IsNullOrEmpty(C_Data.DataPathUpgradeBackup))
                        {
                            if (!Directory.Exists(C_Data.DataPathUpgradeBackup))
                            {
                                Directory.CreateDirectory(C_Data.DataPathUpgradeBackup);
                            }
                        }

                        // For SQL Server the backup target is a bare timestamped file name passed
                        // to the server in the BACKUP statement.
                        backupPath = String.Format("TalsaNix-v{0}-{1:yyyy-MM-dd_HH-mm-ss}.BAK", verInDb,
                            DateTime.Now);

                        try
                        {
                            // The database name goes through QuoteName. The path is embedded in a
                            // quoted string literal.
                            var cmtxt = "BACKUP DATABASE " + QuoteName(C_Data.DatabaseName) + " TO DISK = '" + backupPath + "'";

                            command.CommandText = cmtxt;
                            command.CommandType = CommandType.Text;
                            if (command.Connection.State != ConnectionState.Open)
                            {
                                command.Connection.Open();
                            }
                            // Backup and restore can take minutes, so the timeout is raised to 600
                            // seconds from the provider default.
                            command.CommandTimeout = 600;
                            command.ExecuteNonQuery();
                        }
                        catch(Exception ex)
                        {
                            // If the backup fails, the method returns before any script runs, so
                            // the database stays untouched.
                            return ex.Message;
                        }

                        try
                        {
                            // These session options are the ones SQL Server requires for
                            // operations such as indexed views and computed-column indexes. They
                            // are set on this connection before the scripts run.
                            var cmtxt =
                                @"SET QUOTED_IDENTIFIER ON SET ARITHABORT ON SET NUMERIC_ROUNDABORT OFF SET CONCAT_NULL_YIELDS_NULL ON SET ANSI_NULLS ON SET ANSI_PADDING ON SET ANSI_WARNINGS ON ";

                            command.CommandText = cmtxt;
                            command.ExecuteNonQuery();

                            // The array has two columns, a key and the script text, so Length / 2
                            // is the row count. Rows are applied in array order.
                            for (var i = 0; i < C_Database.databaseUpdateScripts.Length / 2; i++)
                            {
                                try
                                {
                                    var pos = C_Database.databaseUpdateScripts[i, 0].IndexOf("_");
                                    verUpdatoTo = new System.Version(C_Database.databaseUpdateScripts[i, 0].Substring(pos + 1));
                                    if (verInDb < verUpdatoTo)
                                    {
                                        cmtxt = C_Database.databaseUpdateScripts[i, 1];
                                        // Saving the version after each script keeps the version
                                        // table in step with the last script that succeeded.
                                        cmtxt = re.Replace(cmtxt, " ; ");
                                        command.CommandText = cmtxt;
                                        command.ExecuteNonQuery();

                                        // Save progress
                                        DBVersionSave(connection, verUpdatoTo);
  
                                        // Report progress
                                        StepUpgrade();
                                    }
                                }
                                catch
                                {
                                    throw;
                                }
                            }

                            if (verInDb < new System.Version("0.0.0.12"))
                            {
                                C_Upgrade.RepairSubscriberUniqueEmail(connection);
                            }

                            C_DataModul.ImportFactorySettingsIfNeeded(connection);

                            // Success is signalled by the empty string, which EndUpgrade treats as
                            // nothing to log.
                            retVal = "";
                        }
                        catch(Exception ex)
                        {
                            // The message names the starting, required and last attempted
                            // versions, followed by the error that stopped the sequence.
                            retVal = string.Format(Properties.Resources.UpgradeDBError, verInDb,
                                                   verRequired,
                                                   verUpdatoTo) +
                                     "\r\n" + ex.Message;

                            // Restore the backup
                            if (command.Connection.State != ConnectionState.Open)
                            {
                                command.Connection.Open();
                            }
                            try
                            {
                                // Switching to master releases this connection's use of the target
                                // database, which RESTORE needs.
                                var cmtxt = "use master";
                                command.CommandText = cmtxt;
                                command.ExecuteNonQuery();

                                // Single-user mode with immediate rollback disconnects other
                                // sessions so the restore can replace the database.
                                cmtxt = "ALTER DATABASE " + QuoteName(C_Data.DatabaseName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
                                command.CommandText = cmtxt;
                                command.ExecuteNonQuery();

                                cmtxt = "restore database " + QuoteName(C_Data.DatabaseName) + " from disk = '" + backupPath + "'";
                                command.CommandText = cmtxt;
                                command.CommandTimeout = 600;
                                command.ExecuteNonQuery();

                                // Returns the database to multi-user mode once the restore has
                                // succeeded.
                                cmtxt = "ALTER DATABASE " + QuoteName(C_Data.DatabaseName) + " SET MULTI_USER";
                                command.CommandText = cmtxt;

                                command.ExecuteNonQuery();

                                command.Dispose();
                            }
                            catch (Exception ex2)
                            {
                                // If the restore itself fails, both errors and the backup file
                                // location are reported, so the backup can be restored by hand.
                                retVal = retVal + "\r\n\r\n"+ex2.Message + "\r\n\r\n" + String.Format(Properties.Resources.BackupFileLocation, backupPath);
                            }
                        }
                        finally
                        {
                            UpgradeUnLock();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches the Firebird rethrow, a missing connection and any failure before the
                // SQL Server try blocks.
                retVal = ex.Message;
            }
            finally
            {
                // Closing is best-effort, so a close error cannot replace the result text.
                try
                {
                    if (connection != null)
                    {
                        if (connection.State == ConnectionState.Open)
                        {
                            connection.Close();
                        }
                    }
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns true whether or not a new run started. While the worker is busy, the call does
        /// nothing.
        /// </summary>
        public bool DoUpgrade()
        {
            // StartUpgrade resets the step counter before the worker can call StepUpgrade.
            if (upgradeBackWorker.IsBusy != true)
            {
                StartUpgrade();

                // Update the database
                var arc = new C_DbUpgradeArg(Program.DataModul.ConnectionString);

                // Start the asynchronous operation.
                upgradeBackWorker.RunWorkerAsync(arc);
                return true;
            }
            return true;
        }


        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, so handlers can
        /// update WinForms controls directly.
        /// </summary>
        private void UpgradeBackWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnStepUpgrade != null)
            {
                OnStepUpgrade(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Also raised on the starting thread. The finally block ensures OnStopUpgrade fires even
        /// if showing the result throws.
        /// </summary>
        private void UpgradeBackWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var retVal = "";

            try
            {
                // Forces the bar to 100 because the computed percentages need not reach it.
                if (OnStepUpgrade != null)
                {
                    OnStepUpgrade(100);
                }

                if (e.Result != null)
                {
                    retVal = e.Result.ToString();
                }

                // e.Error is set only when DoWork rethrew. That text then replaces any earlier
                // result.
                if (e.Error != null)
                {
                    I_MessageBox.Show(e.Error.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    retVal = e.Error.Message;
                }
            }
            catch(Exception exception)
            {
                C_Exception.ShowException(exception, true);
            }
            finally
            {
                // Report the result
                EndUpgrade(retVal);
            }
        }

        /// <summary>
        /// A missing or wrong argument leaves e.Result null, which the completion handler turns
        /// into an empty result.
        /// </summary>
        private void UpgradeBackWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var argc = e.Argument as C_DbUpgradeArg;

                if (argc != null)
                {
                    Thread.CurrentThread.CurrentCulture = argc.Culture;
                    Thread.CurrentThread.CurrentUICulture = argc.CultureUI;

                    // The returned string becomes e.Result and is read in
                    // UpgradeBackWorker_RunWorkerCompleted.
                    e.Result = UpgradeSequence(argc.ConnectionString);
                }
            }
            catch(Exception exception)
            {
                // Rethrowing makes BackgroundWorker put the exception in e.Error for the
                // completion handler.
                e.Result = exception;
                throw;
            }
        }

        /// <summary>
        ///     Current database version
        /// </summary>
        public Version DBVersionCurrent => _DBVersionCurrent;

        /// <summary>
        /// Written by DBVersionCheck. It can also be set from outside to override the stored state.
        /// </summary>
        public dbVersionState CheckedDBVersionState
        {
            get => _CheckedDBVersionState;
            set => _CheckedDBVersionState = value;
        }

        /// <summary>
        ///     Check if database version is Older, Equal or Latter than client
        /// </summary>
        public dbVersionState DBVersionCheck()
        {
            // Returns unknown without touching CheckedDBVersionState when the version cannot be
            // loaded.
            var retval = dbVersionState.unknown;

            if (DBVersionLoad() == false)
            {
                return retval;
            }

            if (DBVersionCurrent == C_Database.VersionRequiredByClient)
            {
                retval = dbVersionState.equal;
            }
            else if (DBVersionCurrent < C_Database.VersionRequiredByClient)
            {
                if (UpgradeLockedCheck())
                {
                    // VersionRequired locked - need database check by administrator
                    retval = dbVersionState.locked;
                }
                else
                {
                    // VersionRequired older, VersionRequired unlocked
                    retval = dbVersionState.older;
                }
            }
            else
            {
                // VersionInDb latter, VersionRequired VersionRequired older
                retval = dbVersionState.latter;
            }

            // Only a completed comparison is remembered. The unknown result from a failed load is
            // not stored.
            CheckedDBVersionState = retval;
            return retval;
        }

        /// <summary>
        ///     Load actual database version (and create it it does nt exists)
        /// </summary>
        private bool DBVersionLoad()
        {
            // Returns true only when a version was read or seeded. Both paths that set
            // _DBVersionCurrent also leave StepCount set, unless the connection could not be
            // opened.
            var retVal = false;

            // Without a data module nothing is loaded, and the method returns false with the
            // version unchanged.
            if (Program.DataModul != null)
            {
                try
                {
                    string verDB = null;
                    // Takes the largest stored version value. When the table has no rows or a null
                    // value, this yields null or DBNull.
                    using (var command = C_DataModul.CreateDbCommand("SELECT  MAX(VerDB_VersionDB) VerDB_VersionDB  FROM Table_VersionDB", Program.DataModul.DbConnection))
                    {
                        try
                        {
                            // Returning inside the using still disposes the command, but it skips
                            // the StepCount assignment below.
                            if (command.Connection.State != ConnectionState.Open)
                            {
                                command.Connection.Open();
                            }
                        }
                        catch
                        {
                            // new database upgrade
                            return false;
                        }

                        // Convert.ToString turns DBNull into an empty string, which the next check
                        // treats like null.
                        var dO = command.ExecuteScalar();
                        if (dO != null)
                        {
                            verDB = Convert.ToString(dO);
                        }

                        if (string.IsNullOrEmpty(verDB))
                        {
                            // Table_VeraionDB is empty -> need to create first version
                            command.CommandText = "SELECT  Count(*) Cnt  FROM Table_VersionDB";
                            command.CommandType = CommandType.Text;
                            // The as-cast yields null for any non-int count. The check below
                            // treats null the same as zero rows.
                            var cntDb = command.ExecuteScalar() as int?;

                            // A database with no recorded version is assumed to be at the version
                            // its create script produced.
                            _DBVersionCurrent = C_Database.VersionOfCreateScript;

                            // With no rows, a row with the client's VersionGuid is inserted.
                            // Otherwise every existing row is set to the create-script version.
                            if ((cntDb == 0) || (cntDb == null))
                            {
                                command.CommandText = "INSERT INTO Table_VersionDB (VerDB_Guid, VerDB_VersionDB) "
                                                      + "VALUES ('" + C_Database.VersionGuid + "','" +
                                                      C_Database.VersionOfCreateScript + "')";
                                if (command.Connection.State != ConnectionState.Open)
                                {
                                    command.Connection.Open();
                                }
                                command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.CommandText = "UPDATE Table_VersionDB SET VerDB_VersionDB = '" +
                                                      C_Database.VersionOfCreateScript + "'";
                                if (command.Connection.State != ConnectionState.Open)
                                {
                                    command.Connection.Open();
                                }
                                command.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // Version parsing throws on malformed text, and the catch below
                            // handles that.
                            _DBVersionCurrent = new Version(verDB);
                        }
                    }

                    // Reached only after a version was read or seeded without an exception.
                    retVal = true;
                }
                catch(Exception exception)
                {
                    // After an error the version is set to the required one, so DBVersionCheck
                    // would see equal. It returns unknown because this method returns false.
                    C_Exception.ShowException(exception, true);
                    _DBVersionCurrent = C_Database.VersionRequiredByClient;
                }

                // One step per MinorRevision difference. For example, required 12 and current 9
                // give StepCount 3, and StepUpgrade then reports 33, 66 and 100.
                StepCount = C_Database.VersionRequiredByClient.MinorRevision - _DBVersionCurrent.MinorRevision;
            }

            return retVal;
        }

        /// <summary>
        ///     Save actual database version
        /// </summary>
        private static bool DBVersionSave(DbConnection threadDBConnection, Version ver)
        {
            // Static and takes the connection explicitly because it runs on the worker with
            // UpgradeSequence's connection, not the UI data module.
            var retVal = true;
            try
            {
                using (var command = threadDBConnection.CreateCommand())
                {
                    // The UPDATE has no WHERE clause, so every row gets the client product version
                    // and the new database version.
                    command.CommandText = "UPDATE Table_VersionDB SET  " +
                                          "VerDB_VersionClient = '" + Application.ProductVersion +
                                          "', VerDB_VersionDB = '" + ver + "'";
                    command.CommandType = CommandType.Text;
                    // Opens only a Closed connection. Errors are shown and yield false; they are
                    // not thrown to the caller.
                    if (command.Connection.State == ConnectionState.Closed)
                    {
                        command.Connection.Open();
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                retVal = false;
                C_Exception.ShowException(ex, true);
            }

            return retVal;
        }

        /// <summary>
        ///     Check if database upgrade was locked (started, but failed). Blocked Upgrade cn be unlock by SenderMatic client software
        /// </summary>
        private bool UpgradeLockedCheck()
        {
            return false;
        }

        private void UpgradeLock()
        {
        }

        private void UpgradeUnLock()
        {
        }

        /// <summary>
        /// DoUpgrade raises this synchronously on its own thread.
        /// </summary>
        public event OnStartUpgradeHandler OnStartUpgrade;

        /// <summary>
        /// Resetting stepCurrentNo here keeps percentages from one run from adding to the next.
        /// </summary>
        protected void StartUpgrade()
        {
            stepCurrentNo = 0;
            if (OnStartUpgrade != null)
            {
                OnStartUpgrade();
            }
        }


        public event OnStopUpgradeHandler OnStopUpgrade;

        /// <summary>
        /// A non-empty result is an error text, so only failures are written to the local log.
        /// </summary>
        protected void EndUpgrade(string updateResult)
        {
            if(!string.IsNullOrEmpty(updateResult))
            {
                C_Log.AddToLocalLogFile(updateResult);
            }
            if (OnStopUpgrade != null)
            {
                OnStopUpgrade(updateResult);
            }
        }

        /// <summary>
        ///     Simulate progress
        /// </summary>
        public event OnStepUpgradeHandler OnStepUpgrade;

        /// <summary>
        /// Runs on the worker thread. ReportProgress forwards the value to
        /// UpgradeBackWorker_ProgressChanged on the UI thread.
        /// </summary>
        protected void StepUpgrade()
        {
            // Guards the division below. With no step count set, each script counts as one
            // percent.
            if (StepCount == 0)
            {
                StepCount = 100;
            }

            stepCurrentNo += 1;

            // Integer division truncates: with StepCount 3, step 1 gives 33 and step 2 gives 66.
            upgradeBackWorker.ReportProgress(stepCurrentNo * 100 / StepCount);
        }

        /// <summary>
        /// Public so callers can override the denominator that DBVersionLoad computed before
        /// starting the upgrade.
        /// </summary>
        public int StepCount
        {
            get => _StepCount;
            set => _StepCount = value;
        }

        /// <summary>
        /// Standard component disposal. The container created in InitializeComponent is released
        /// only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}

/*
 * The application's startup. It keeps a single instance, chooses the UI culture and connects to
 * the database in a loop that repeats for the enterprise editions. It then applies a one-time
 * Firebird update, loads user rights and options, and runs the main window. Static properties
 * expose the main form, wait form, data module, options and culture to the rest of the program.
 * _shootDown, set by failures, login restrictions or application exit, decides whether the main
 * window is run.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Globalization;
using System.Diagnostics;
using System.Windows.Forms;
using QuavoNex;


namespace TalsaNix
{
    /// <summary>
    /// Holds process-wide state, so every form and the upgrade component share one data module and
    /// one options instance.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Also backs FormMain and UsLibClientPublic, which return null until Main creates the
        /// form.
        /// </summary>
        private static FormMain _formMain;
        /// <summary>
        /// Chosen in Main as Slovak, Czech or en-US. I_Upgrade applies it to its worker thread.
        /// </summary>
        public static CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Null-conditional access keeps this from throwing before the main form exists.
        /// </summary>
        public static C_UsLib.C_UsLibClientPublic UsLibClientPublic => _formMain?.UsLibClientPublic;

        /// <summary>
        /// Currently loaded options
        /// </summary>
        public static C_Options Options => _options;

        private static C_DataModul _dataModul;
        /// <summary>
        /// Replaced in Main on each connection attempt. Other code reaches the open connection
        /// through this property.
        /// </summary>
        public static C_DataModul DataModul
        {
            get => _dataModul;
            set => _dataModul = value;
        }

        private static C_Options _options;
        /// <summary>
        /// When true after the login loop, the main window is not run and Main only waits on
        /// C_Exception.WaitToSent.
        /// </summary>
        private static bool _shootDown;

        /// <summary>
        /// Windows Wait form
        /// </summary>
        private static FormWait _formWait;
        /// <summary>
        /// Created and shown in Main so startup work has a visible wait window.
        /// </summary>
        public static FormWait FormWait
        {
            get => _formWait;
            set => _formWait = value;
        }

        public static FormMain FormMain
        {
            get => _formMain;
            set => _formMain = value;
        }

        /// <summary>
        ///     Check for updated versions at server
        /// </summary>
        public static void CheckForUpdate()
        {
            // Runs the update check first, then reports the status it left.
            FormMain.c_UpdateProgram.AutoUpdate(true);

            // Unknown and SameVersion stay silent. NoConnection shows its own message, and
            // NewerVersion and IsUpdated share one message.
            switch (FormMain.c_UpdateProgram.UpdateStatus)
            {
                case C_UsLibPublic.C_UpdateProgram.UpdateStatEnum.NoConnection:
                    I_MessageBox.Show(Properties.Resources.UpdateNoConnection);
                    break;
                case C_UsLibPublic.C_UpdateProgram.UpdateStatEnum.Unknown:
                    break;
                case C_UsLibPublic.C_UpdateProgram.UpdateStatEnum.SameVersion:
                    break;
                case C_UsLibPublic.C_UpdateProgram.UpdateStatEnum.NewerVersion:
                case C_UsLibPublic.C_UpdateProgram.UpdateStatEnum.IsUpdated:
                    I_MessageBox.Show(Properties.Resources.UpdateIsUpdated);
                    break;
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {           
            try
            {
                // This must be called before any window is created, so it comes first in Main.
                Application.SetCompatibleTextRenderingDefault(false);
                Application.EnableVisualStyles();
                // Both handlers are attached before any form exists, so unhandled UI-thread
                // exceptions during startup are reported too.
                Application.ApplicationExit += Application_ApplicationExit;
                Application.ThreadException += Application_ThreadException;

                try
                {
                    // Process names exclude the extension and include this process, so a count
                    // above 1 means another instance is running. Any argument containing
                    // "/restart", in any case, skips the check.
                    if ((String.Join(";", args)).IndexOf("/restart", StringComparison.CurrentCultureIgnoreCase) < 0 &&
                        Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                    {
                        I_MessageBox.Show(Properties.Resources.ApplicationIsRunning);
                        Environment.Exit(-1);
                        return;
                    }

                    // An error in the instance check or the reset is swallowed, and startup
                    // continues.
                    Properties.Settings.Default.Reset();
                }
                catch { }

                try
                {
                    // Failures here are ignored, so startup continues regardless.
                    C_SenderMatic.UpdateToSenderMatic();
                }
                catch { }

                try
                {
                    CurrentCulture = Application.CurrentCulture;

                    // A missing or empty "Language" value means "auto", which keeps the system
                    // culture.
                    string lang = C_Functions.GetUserValueString("Language", "auto");
                    if(string.IsNullOrEmpty(lang))
                    {
                        lang = "auto";
                    }

                    if (lang != "auto")
                    {
                        // An unknown culture name throws. The catch shows it and keeps the current
                        // culture.
                        var culture = CultureInfo.GetCultureInfo(lang);

                        Application.CurrentCulture = culture;
                        Thread.CurrentThread.CurrentCulture = culture;
                        Thread.CurrentThread.CurrentUICulture = culture;
                    }
                }
                catch (Exception xe)
                {
                    C_Exception.ShowException(xe, true);
                }


                try
                {
                    CurrentCulture = Application.CurrentCulture;

                    // Only the language part matters: "cs-CZ" is kept as is, while "de-DE" becomes
                    // en-US.
                    var letter = CurrentCulture.TwoLetterISOLanguageName.ToLower();
                    if (letter != "sk" && letter != "cs")
                    {
                        CurrentCulture = new CultureInfo("en-US");
                    }

                    Thread.CurrentThread.CurrentCulture = CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = CurrentCulture;
                    Application.CurrentCulture = CurrentCulture;
                }
                catch (Exception xe)
                {
                    C_Exception.ShowException(xe, true);
                }

                try
                {
                    // Stores the final cultures in C_Data.
                    C_Data.Culture = Thread.CurrentThread.CurrentCulture;
                    C_Data.CultureUI = Thread.CurrentThread.CurrentUICulture;
                }
                catch { }
                // Starts as Professional, so the login loop below takes the Professional branch.
                C_Data.ApplicationType = C_Data.ApplicationTypeEnum.Professional;

                try
                {
                    // This can detect non-existing ActiveX HtmlActiveDocument.OCX in Windows 64bit
                    using (var wb = new C_WebBrowser())
                    {

                    }
                }
                catch(Exception ex) 
                {
                    C_Exception.ShowException(ex, true);
                }

                // Created before the wait form and the database work so later code can use
                // FormMain, though it is shown only after login.
                Program._formMain = new FormMain();
                // DoEvents lets the new windows paint before the blocking connection work.
                Application.DoEvents();
                Program._formWait = new FormWait();
                Program._formWait.Visible = true;
                Application.DoEvents();

                var enterprise = false;
                var upgrade = false;

                // Loops until a login with authenticated rights exists. The check at the end
                // breaks after one pass for every type except the enterprise ones.
                while (!C_Data.LogedIn || _options == null || _options.UserRights == null ||
                       !_options.UserRights.IsAuthenticated)
                {
                    try
                    {
                        // The enterprise editions drop any open connection and connect again on
                        // each pass of the loop.
                        if (C_Data.ApplicationType == C_Data.ApplicationTypeEnum.Enterprise ||
                            C_Data.ApplicationType == C_Data.ApplicationTypeEnum.EnterpriseWeb ||
                            C_Data.ApplicationType == C_Data.ApplicationTypeEnum.NGO)
                        {
                            if (_dataModul != null)
                            {
                                if (_dataModul.DbConnection != null)
                                {
                                    if (_dataModul.DbConnection.State == ConnectionState.Open)
                                    {
                                        try
                                        {
                                            _dataModul.DbConnection.Close();
                                            _dataModul = null;
                                        }
                                        catch { }
                                    }
                                }
                            }

                            // Repeats until a data module with an open connection exists.
                            while (_dataModul==null || _dataModul.DbConnection.State != ConnectionState.Open)
                            {
                                // A false result from CheckDatabase stops startup. upgrade reports
                                // whether the database needs upgrading before use.
                                _shootDown = !C_Data.CheckDatabase(out upgrade);
                                if (_shootDown)
                                {
                                    // Main returns without running the main window. A user who was
                                    // never logged in first sees FormNotLoggedIn.
                                    if (C_Data.LogedIn)
                                    {
                                        return;
                                    }
                                    var notLoggedIn = new FormNotLoggedIn();
                                    notLoggedIn.ShowDialog(_formMain);
                                    return;
                                }

                                // The connection is opened here so the upgrade can run against it.
                                // Open errors are shown, and the loop tries again.
                                if (upgrade)
                                {
                                    // Create database instance for upgrade
                                    _dataModul = new C_DataModul(C_Data.ConnectionString);
                                    try
                                    {
                                        _dataModul.DbConnection.Open();
                                        GetServerVersion();
                                    }
                                    catch (Exception ex)
                                    {
                                        C_Exception.ShowException(ex, true);
                                    }
                                }
                            }
                        }
                        else // Professional
                        {
                            // When the check fails, the state is set, the error is shown with
                            // C_Data.ConnectionError as its inner exception if set, and the loop
                            // is left.
                            if (!C_Data.CheckDatabase(out upgrade))
                            {
                                AfterStartStateActual = AfterStartState.BadConnection;

                                if (C_Data.ConnectionError != null)
                                {
                                    C_Exception.ShowException(new Exception(
                                        String.Format(TalsaNix.Properties.Resources.ConnectionError,
                                        C_Data.ConnectionError),C_Data.ConnectionError), true);
                                }
                                else
                                {
                                    C_Exception.ShowException(new Exception(TalsaNix.Properties.Resources.ConnectionErrorUnknown), true);
                                }
                                break;
                            }

                            try
                            {
                                // With fake 127.0.0.1 without /sql:2008 this add new Instance in sqlexpress - need
                                _dataModul = new C_DataModul(C_Data.ConnectionString);
                                // Some providers can return from Open without an open state, so
                                // the state is checked and turned into an exception.
                                _dataModul.DbConnection.Open();
                                if (_dataModul.DbConnection.State != ConnectionState.Open)
                                {
                                    throw new Exception("Not connected");
                                }

                                GetServerVersion();
                            }
                            catch
                            {
                                // Try to add a machine/sqlexpress if failed
                                C_Data.ConnectionString = C_Data.GetDefaultConnectionString();
                                // The fallback resets to the default connection string. For SQL
                                // Server, AutoDetectConnectionString then adjusts it before the
                                // second try.
                                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                                {
                                    C_Data.ConnectionString = C_Data.AutoDetectConnectionString(C_Data.ConnectionString);
                                }

                                // If this second open also throws, the outer catch records the
                                // error and marks BadConnection.
                                _dataModul = new C_DataModul(C_Data.ConnectionString);
                                _dataModul.DbConnection.Open();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Stored so the data-binding block below is skipped on this pass.
                        C_Data.ConnectionError = ex;
                        AfterStartStateActual = AfterStartState.BadConnection;

                        C_Exception.ShowException(ex, true);
                    }

                    try
                    {
                        // Data binding and rights run only after a clean connection.
                        if (AfterStartStateActual == AfterStartState.OK && C_Data.ConnectionError == null)
                        {
                            _formMain.BindDataModul();
                            // The one-time database update below runs only when BindData reports
                            // success.
                            var loadOk = _formMain.BindData();
                            Application.DoEvents();

                            if (loadOk)
                            {
                                try
                                {
                                    // VERDB_Update_From holds a version text that is marked with
                                    // "done" once this update has finished.
                                    object verDone = null;
                                    // Can found VERDB_Update_From 0.0.1.0 done
                                    using (var cmd =
                                        C_DataModul.CreateDbCommand(
                                            string.Format(
                                                "Select VERDB_Update_From from table_VersionDB where VerDB_Guid='{0}'",
                                                C_Database.VersionGuid), _dataModul.DbConnection))
                                    {
                                        verDone = cmd.ExecuteScalar();
                                    }

                                    if (verDone != null)
                                    {
                                        var vd = verDone.ToString();
                                        if (!String.IsNullOrWhiteSpace(vd) &&
                                            vd.IndexOf("done", StringComparison.CurrentCultureIgnoreCase) < 0)
                                        {
                                            FormWait.labelText.Text = Properties.Resources.DatabaseUpdate;
                                            FormWait.Visible = true;
                                            // A value that is not a valid version throws here, and
                                            // the catch below shows it.
                                            var v = new Version(vd);
                                            // The update runs only when
                                            // C_Firebird_Update.CheckDatabase returns true. A
                                            // backup file in the default backup folder is passed
                                            // to the update.
                                            if (C_Firebird_Update.CheckDatabase(_dataModul.DbConnection.ConnectionString,
                                                v))
                                            {
                                                if (
                                                    C_Firebird_Update.Update(
                                                        C_Firebird_Update.GetConnectionString(
                                                            _dataModul.DbConnection.ConnectionString, v),
                                                        _dataModul.DbConnection,
                                                        v,
                                                        C_Data.DefaultBackupPath +
                                                        "\\UsSenderMaticEmailerUpdate.bak"))
                                                {
                                                    
                                                    // The connection is reopened if needed, because the
                                                    // marker update below runs on it.
                                                    C_Data.UpdateDatabaseIfRequired(_dataModul.DbConnection);
                                                    if (_dataModul.DbConnection.State != ConnectionState.Open)
                                                    {
                                                        _dataModul.DbConnection.Open();
                                                    }
                                                    // The marker is written only after a successful
                                                    // update. A failed update leaves the value unmarked,
                                                    // so it is tried again on the next start.
                                                    using (var cmd2 =
                                                    C_DataModul.CreateDbCommand(
                                                        string.Format(
                                                            "update table_VersionDB set verdb_Update_From = '{1}' where VerDB_Guid='{0}'",
                                                            C_Database.VersionGuid, vd+" done"), _dataModul.DbConnection))
                                                    {
                                                        cmd2.ExecuteNonQuery();
                                                    }
                                                }
                                            }
                                        }
                                    }


                                }
                                catch (Exception ex)
                                {
                                    FormWait.Visible = false;
                                    C_Exception.ShowException(ex, true);
                                }
                                finally
                                {
                                    FormWait.Visible = false;
                                }

                                // Runs whenever BindData succeeded, even if the one-time update
                                // failed.
                                C_DataModul.ImportFactorySettingsIfNeeded(_dataModul.DbConnection);
                            }

                            // Fresh options are created before GetRights, which writes into
                            // _options.UserRights.
                            _options = new C_Options();
                            // Rights depend on the application type. Professional types log in as
                            // fixed admin credentials.
                            GetRights();
                            C_Data.FirstTime = false;

                            // Breaking here leaves the loop with _shootDown set, so the main
                            // window is never run.
                            if (!Options.UserRights.LoginEnabled)
                            {
                                // Restrictions
                                // Application for Professional would not start if user restricted database
                                FormUserRestriction.ShowFormDialog(Properties.Resources.LoginRestricted);
                                // ExitThread only ends the message loop, so startup is also
                                // stopped here and the main window is not opened.
                                Application.ExitThread();
                                _shootDown = true;
                                break;
                            }

                            // Options are loaded only after rights allow login.
                            _options.LoadOptions();
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Sets enterprise in a finally, so even a swallowed error in the block
                        // above still decides whether the loop repeats.
                        switch (C_Data.ApplicationType)
                        {
                            case C_Data.ApplicationTypeEnum.Enterprise:
                            case C_Data.ApplicationTypeEnum.NGO:
                            case C_Data.ApplicationTypeEnum.EnterpriseWeb:
                                enterprise = true;
                                break;
                        }
                    }

                    // Every non-enterprise type makes a single pass, whether or not login
                    // succeeded.
                    if (!enterprise)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                _shootDown = true;
            }


          

            try
            {
                // Reached with _shootDown false also after a Professional connection failure, so
                // the main window opens in that case too.
                if (!_shootDown)
                {
                    // Binds again because the enterprise loop may have replaced _dataModul after
                    // the first binding.
                    _formMain.BindDataModul();
                    try
                    {
                        // The welcome page opens only for a new installation. Errors are ignored.
                        if (C_Data.IsNewInstallation)
                        {
                            _formMain.ShowWebPage(Properties.Resources.URL_PressRelease, "welcome");
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        FormMain.labelCurrentUser.Text = Options.UserRights.UserLogin;
                        FormMain.CheckScheduler();
                        // In scheduler mode the main form starts hidden.
                        FormMain.Visible = !FormMain.c_EmaScheduler.IsScheduler;

                        if (FormMain.isDebug)
                        {
                            I_MessageBox.Show("Debug");
                        }
                    }
                    catch
                    {
                    }

                    // Application.Run is skipped if the form was disposed during startup, for
                    // example by a login restriction.
                    if (_formMain != null && !_formMain.IsDisposed)
                    {
                        SetWebBrowserMode();

                        Application.Run(_formMain);

                    }
                }
                else
                {
                    try
                    {
                        // Runs only on the shutdown path, before Main returns.
                        C_Exception.WaitToSent();
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private static void SetWebBrowserMode()
        {
            // Stays null when automatic compatibility is off. The Dispose call in finally then
            // throws, and its catch swallows that exception.
            C_WebBrowser webBrowser = null;

            try
            {
                // Defaults to true, so compatibility is adjusted unless the user turned it off.
                var auto = C_Functions.GetUserValueBoolean("HtmlCompatibilityAuto", true);
                if (auto)
                {
                    // Only if compatibility is on auto 
                    webBrowser = new C_WebBrowser();
                    // The major version of the installed browser control decides the compatibility
                    // setting.
                    C_WebBrowser.SetHtmlCompatibility(webBrowser.Version.Major, true); // auto
                }


            }
            catch
            { }
            finally
            {
                try
                {
                    webBrowser.Dispose();
                }
                catch { }
            }
        }

        public static void GetRights()
        {
            // Types not listed leave UserRights unchanged. _options must exist before this is
            // called.
            switch (C_Data.ApplicationType)
            {
                case C_Data.ApplicationTypeEnum.Prof:
                case C_Data.ApplicationTypeEnum.ProPlus:
                case C_Data.ApplicationTypeEnum.Pro:
                case C_Data.ApplicationTypeEnum.Professional:
                    // Professional editions have no login prompt and always use the fixed admin
                    // account.
                    _options.UserRights = C_DataModulUser.GetRights("admin", "admin", C_Data.RememberPassword);
                    break;
                case C_Data.ApplicationTypeEnum.Enterprise:
                case C_Data.ApplicationTypeEnum.EnterpriseWeb:
                case C_Data.ApplicationTypeEnum.NGO:
                    // Enterprise editions use the credentials entered at login.
                    _options.UserRights = C_DataModulUser.GetRights(C_Data.LoginUserName,
                        C_Data.LoginPassword, C_Data.RememberPassword);
                    break;
            }
        }

        private static void GetServerVersion()
        {
            try
            {
                // Only SQL Server is queried. For other types, or on error, ServerVersion keeps
                // its previous value.
                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                {
                    C_Data.ServerVersion = C_DataModul.CreateDbCommand(@"SELECT SERVERPROPERTY('productversion')", DataModul.DbConnection).ExecuteScalar().ToString();
                }
            }
            catch
            { }
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Shows the exception, then waits on C_Exception.WaitToSent before returning.
            C_Exception.ShowException(e.Exception, true);
            C_Exception.WaitToSent();
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Marks shutdown so later startup code treats the application as closing.
            _shootDown = true;
        }

        /// <summary>
        /// Records the connection outcome of startup. Login code uses OK to decide whether data is
        /// bound.
        /// </summary>
        public enum AfterStartState
        {
            OK,
            BadConnection,
            BadUpgradeDatabase
        }

        /// <summary>
        /// The static default is the first member, OK, until a failure sets another state.
        /// </summary>
        private static AfterStartState _AfterStartStateActual;

        public static AfterStartState AfterStartStateActual
        {
            get => _AfterStartStateActual;
            set => _AfterStartStateActual = value;
        }

        /// <summary>
        ///     Method for testing process
        /// </summary>
        public static bool IsProcessOpen(string name)
        {
            // Checks every running process. The first match returns true.
            foreach (var clsProcess in Process.GetProcesses())
            {
                // Case-sensitive substring match on the name without extension, so "Talsa" also
                // matches a process named "TalsaNixHelper".
                if (clsProcess.ProcessName.Contains(name))
                {
                    return true;
                }
            }

            return false;
        }

    }
}

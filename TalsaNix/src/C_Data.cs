/*
 * Holds the application's global settings as static state and decides how to reach its database,
 * which is either a local Firebird file or a Microsoft SQL Server instance, depending on
 * DatabaseType and ApplicationType. ConnectionString is the hub. Its getter builds a string from
 * the defaults, the cached or stored string and a separately encrypted stored password, and its
 * setter strips the password before caching and persisting both. CheckDatabase is the startup
 * entry: local editions go through CreateLocalConnection, which may scan server instances or
 * create the database, while server editions go through a login dialog and can create the database
 * after confirmation. UpdateDatabaseIfRequired then upgrades the schema, taking a backup first and
 * restoring it if the upgrade fails. Smaller helpers cover the internet date, install detection,
 * GUID formatting and HTML image paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FirebirdSql.Data.FirebirdClient;
using System.Data.Sql;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using TalsaNix;
using QuavoNex;
using C_AesEncryption = SoldeDex.C_AesEncryption;

namespace TalsaNix
{
    public class C_Data
    {
        #region Culture

        /// <summary>
        /// Starts as the calling thread's culture at the moment the class is initialised (see
        /// _culture). Assigning it only stores the value and does not change any thread's culture.
        /// </summary>
        public static System.Globalization.CultureInfo Culture
        {
            get { return _culture; }
            set { _culture = value; }
        }

        /// <summary>
        /// Same as Culture but for the UI culture. It is captured from the current thread once,
        /// when the class is first used.
        /// </summary>
        public static System.Globalization.CultureInfo CultureUI
        {
            get { return _cultureUI; }
            set { _cultureUI = value; }
        }


        #endregion

        #region InternetTime
        /// <summary>
        /// Returns the current local time of day placed on the date taken from the internet clock.
        /// The internet date is fetched again when none has been fetched yet or when the local date
        /// has changed since the last fetch. All exceptions are swallowed, so the getter never
        /// throws.
        /// </summary>
        public static DateTime InternetTime
        {
            get
            {
                DateTime result = DateTime.Now;
                try
                {
                    try
                    {
                        // _internetTime starts at DateTime.MinValue, so the first read always
                        // triggers a fetch even though _lastInternetTime starts at today's date.
                        if (_internetTime == DateTime.MinValue || _lastInternetTime.Date != DateTime.Now.Date)
                        {
                            GetInternetTime();
                            _lastInternetTime = DateTime.Now;
                        }
                    }
                    catch
                    {
                    }
                    // Only the date comes from _internetTime; hour, minute, second and millisecond
                    // come from the local clock read at the top of the getter.
                    result = new DateTime(_internetTime.Year, _internetTime.Month, _internetTime.Day,
                        result.Hour, result.Minute, result.Second, result.Millisecond);
                }
                catch
                {
                }

                return result;
            }
        }

        /// <summary>
        /// Fetches the internet date and time and derives two values: the offset of the local clock
        /// from it, and that offset rounded to whole hours in _timeMoveHours. A result on or before
        /// 1900-01-01 is treated as no answer and replaced by the local time, which makes the
        /// offset close to zero.
        /// </summary>
        public static void GetInternetTime()
        {
            try
            {
                _internetTime = C_InternetTime.GetInternetDateTime(false);

                if (_internetTime <= new DateTime(1900, 1, 1))
                {
                    _internetTime = DateTime.Now;
                }

                _internetLocalStartTime = DateTime.Now;

                // Positive when the local clock is ahead of the internet time.
                _internetDeltaTime = _internetLocalStartTime - _internetTime;

                // Rounds to the nearest hour using the minutes part of the offset. For example, an
                // offset of 2h40m gives 3 hours and an offset of 2h10m gives 2 hours.
                if (_internetDeltaTime.Minutes < 30)
                {
                    _timeMoveHours = new TimeSpan(_internetDeltaTime.Hours, 0, 0);
                }
                else
                {
                    _timeMoveHours = new TimeSpan(_internetDeltaTime.Hours + 1, 0, 0);
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Delegates to C_DataModul, so the database type is owned there and cannot be set from
        /// this class.
        /// </summary>
        public static C_DataModul.DatabaseTypeEnum DatabaseType
        {
            get { return C_DataModul.DatabaseType; }
        }

        /// <summary>
        /// The setter also recomputes _localServer: it is true unless the type is NGO, Enterprise
        /// or EnterpriseWeb. Any type not listed in the switch, including Trial and Free, leaves it
        /// true.
        /// </summary>
        public static ApplicationTypeEnum ApplicationType
        {
            get { return _applicationType; }
            set
            {
                _applicationType = value;
                _localServer = true;
                switch (value)
                {
                    case ApplicationTypeEnum.Professional:
                    case ApplicationTypeEnum.ProfessionalWeb:
                        break;
                    case ApplicationTypeEnum.NGO:
                    case ApplicationTypeEnum.Enterprise:
                    case ApplicationTypeEnum.EnterpriseWeb:
                        _localServer = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Filled by GetLocalServerInstances during CreateLocalConnection or
        /// CreateDefaultConnectionString. It stays null until one of those has run.
        /// </summary>
        public static string[] ServerInstances
        {
            get { return _serverInstances; }
        }

        /// <summary>
        /// Set when no SQL Server instance is found or when a master connection test throws.
        /// CheckDatabase resets it to null after a successful connection.
        /// </summary>
        public static Exception ConnectionError
        {
            get { return _connectionError; }
            set { _connectionError = value; }
        }

        public static string LoginUserName
        {
            get { return _loginUserName; }
            set { _loginUserName = value; }
        }

        /// <summary>
        /// Write-only. The stored text feeds ServerVersionCurrent and is passed as the expected
        /// version to TestConnection by CreateDefaultConnectionString.
        /// </summary>
        public static string ServerVersion
        {
            set { _serverVersion = value; }
        }

        public static Version ServerVersionCurrent
        {
            get
            {
                Version result = new Version("0.0.0.0");
                try
                {
                    result = new Version(_serverVersion);
                }
                catch
                {
                }
                return result;
            }
        }

        public static string LoginPassword
        {
            get { return _loginPassword; }
            set { _loginPassword = value; }
        }

        public static string DatabaseFileName
        {
            get { return _databaseFileName; }
            set { _databaseFileName = value; }
        }

        /// <summary>
        /// Derived from DataPath on every read, so it follows later changes to DataPath.
        /// </summary>
        public static string DefaultBackupPath
        {
            get { return DataPath + @"\Backup"; }
        }

        public static bool LogedIn
        {
            get { return _logedIn; }
            set { _logedIn = value; }
        }

        public static bool WindowsStartUp
        {
            get { return _windowsStartUp; }
            set { _windowsStartUp = value; }
        }

        public static bool FirstTime
        {
            get { return _firstTime; }
            set { _firstTime = value; }
        }

        public static bool IsNewInstallation
        {
            get { return _isNewInstallation; }
            set { _isNewInstallation = value; }
        }


        public static string ConnectionUserName
        {
            get { return _connectionUserName; }
            set { _connectionUserName = value; }
        }

        public static string ConnectionPassword
        {
            get { return _connectionPassword; }
            set
            {
                _connectionPassword = value;
            }
        }

        public static bool RememberPassword
        {
            get { return _rememberPassword; }
            set { _rememberPassword = value; }
        }

        public static string DataPathTemp
        {
            get { return _dataPathTemp; }
            set { _dataPathTemp = value; }
        }

        public static string DataPath
        {
            get { return _dataPath; }
            set { _dataPath = value; }
        }

        public static string DataPathEma
        {
            get { return _dataPathEma; }
            set { _dataPathEma = value; }
        }

        /// <summary>
        /// The member names are written into the "ServerHistory" user value by AddServerHistory,
        /// and the number of members caps the length of that history.
        /// </summary>
        public enum TConnectionState
        {
            NoConnection = 0,
            ConnectionOk,
            ServerRequired,
            ServerInstallNeeded,
            DownloadCancelled,
            ServerDownloaded,
            ServerInstallStart,
            ServerInstallResult,
            ServerInstallCancelled
        }

        //ServerHistory=NoConnection
        public static void AddServerHistory(TConnectionState connectionState, string errorCode = null)
        {
            try
            {
                string serverHistory = C_Functions.GetUserValueString("ServerHistory", "");
                // Splitting an empty stored value yields one empty element. The Trim(',') below
                // removes the resulting leading comma, so "" becomes "NoConnection" after the
                // first call.
                List<string> histories = new List<string>(serverHistory.Split(','));
                if (errorCode != null)
                {
                    histories.Add(string.Format("{0}={1}", connectionState.ToString(), errorCode));
                }
                else
                {
                    histories.Add(connectionState.ToString());
                }
                // With nine enum members the list keeps at most nine entries; a tenth append
                // removes the first one.
                if (histories.Count > Enum.GetNames(typeof(TConnectionState)).Length)
                {
                    histories.RemoveAt(0);
                }
                serverHistory = string.Join(",", histories.ToArray()).Trim(',');
                C_Functions.SetUserValue("ServerHistory", serverHistory);
            }
            catch
            {
            }
        }

        /// <summary>
        /// For the local editions this is the data folder followed by "\BackupUpgrade\". For all
        /// other types it is an empty string, so backup names built from it in
        /// UpdateDatabaseIfRequired become bare file names.
        /// </summary>
        public static string DataPathUpgradeBackup
        {
            get
            {
                if (ApplicationType == ApplicationTypeEnum.Trial
                    || ApplicationType == ApplicationTypeEnum.Free
                    || ApplicationType == ApplicationTypeEnum.Professional
                    || ApplicationType == ApplicationTypeEnum.ProfessionalWeb
                    )
                {
                    return _dataPath + _UpgradeBackupFolder;
                }
                else
                {
                    return "";
                }
            }
        }

        public static string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }

        public static string LocalLogFile
        {
            get { return _localLogFile; }
            set { _localLogFile = value; }
        }

        /// <summary>
        /// Joins the data folder and file name with a backslash. Both are read on every access, so
        /// changes to either are picked up immediately.
        /// </summary>
        public static string DatabasePath
        {
            get { return _dataPath + "\\" + DatabaseFileName; }
        }

        public static bool AutodetectServer
        {
            get { return _autodetectServer; }
            set { _autodetectServer = value; }
        }

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        private static string _preferredDatabaseFileName = "";

        /// <summary>
        /// The getter starts from GetDefaultConnectionString. For SQL Server and Firebird it
        /// replaces that with the cached string from the setter or, if none is cached, with the
        /// stored "ConnectionString" user value. The stored encrypted password is then decrypted
        /// and applied. As a side effect it updates _connectionUserName and _connectionPassword.
        /// Exceptions in either phase are swallowed, so the result can be the default string or
        /// null.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                string connectionString = null;
                try
                {
                    connectionString = GetDefaultConnectionString();

                    if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                    {
                        if (!string.IsNullOrEmpty(_connectionStringCached))
                        {
                            connectionString = _connectionStringCached;
                        }
                        else
                        {
                            connectionString = LoadConnectionString(connectionString);
                        }

                        // UserInstance is forced off on every read, whatever the stored or cached
                        // string says.
                        SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionString);

                        sqlCS.UserInstance = false;
                        connectionString = sqlCS.ConnectionString;

                        _connectionUserName = sqlCS.UserID;
                    }
                    if (DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                    {
                        if (!string.IsNullOrEmpty(_connectionStringCached))
                        {
                            connectionString = _connectionStringCached;
                        }
                        else
                        {
                            connectionString = LoadConnectionString(connectionString);
                        }
                        FbConnectionStringBuilder fbSqlCS = new FbConnectionStringBuilder(connectionString);
                        // Without the pool, Close detaches the file, so a restore finds no
                        // attachment left (FbConnection.ClearAllPools deadlocks under Mono).
                        fbSqlCS.Pooling = false;
                        connectionString = fbSqlCS.ConnectionString;

                        // For the local editions the fixed built-in Firebird credentials are put
                        // on the builder. The string was already taken from the builder above, so
                        // at this point only _connectionUserName picks up the change. The returned
                        // string gets these credentials in the password phase below, and only if a
                        // stored password exists.
                        if (_applicationType == ApplicationTypeEnum.Trial
                            || _applicationType == ApplicationTypeEnum.Free
                            || _applicationType == ApplicationTypeEnum.Professional
                            || _applicationType == ApplicationTypeEnum.ProfessionalWeb)
                        {
                            fbSqlCS.UserID = "sysdba";
                            fbSqlCS.Password = "masterkey";
                        }

                        _connectionUserName = fbSqlCS.UserID;
                    }
                }
                catch
                {
                }
                try
                {
                    // The password is read from its own encrypted user value, not from the
                    // connection string. The setter removes it from the string before storing.
                    _connectionPassword = SoldeDex.C_AesEncryption.Decrypt(C_Functions.GetUserValueString("ConnectionPassword"));
                    if (!string.IsNullOrEmpty(_connectionPassword))
                    {
                        switch (DatabaseType)
                        {
                            case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                            case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionString);
                                // SQL authentication (a user ID was found) gets the password. With
                                // no user ID, the local editions instead drop any password key so
                                // that integrated security is used alone.
                                if (!string.IsNullOrEmpty(_connectionUserName))
                                {
                                    sqlCS.Password = _connectionPassword;
                                }
                                else
                                {
                                    if (_applicationType == ApplicationTypeEnum.Trial
                                        || _applicationType == ApplicationTypeEnum.Free
                                        || _applicationType == ApplicationTypeEnum.Professional
                                        || _applicationType == ApplicationTypeEnum.ProfessionalWeb)
                                    {
                                        sqlCS.Remove("password");
                                    }
                                }
                                connectionString = sqlCS.ConnectionString;

                                break;
                            case C_DataModul.DatabaseTypeEnum.Firebird:
                                FbConnectionStringBuilder fbSqlCS = new FbConnectionStringBuilder(connectionString);
                                fbSqlCS.Password = _connectionPassword;

                                // The local editions always end up with the fixed built-in
                                // credentials, overriding the stored password just set.
                                if (_applicationType == ApplicationTypeEnum.Trial
                                        || _applicationType == ApplicationTypeEnum.Free
                                        || _applicationType == ApplicationTypeEnum.Professional
                                        || _applicationType == ApplicationTypeEnum.ProfessionalWeb)
                                {
                                    fbSqlCS.UserID = "sysdba";
                                    fbSqlCS.Password = "masterkey";
                                }

                                connectionString = fbSqlCS.ConnectionString;
                                break;
                        }
                    }
                }
                catch
                {
                }
                return connectionString;
            }
            // The setter splits the password off the incoming string. Only the password-free
            // string is cached and saved as "ConnectionString", and the password is saved
            // encrypted as "ConnectionPassword". For other database types the value is stored
            // unchanged and a null password is encrypted. A Firebird parse error is ignored
            // silently, while a SQL Server parse error is shown.
            set
            {
                string password = null;
                switch (DatabaseType)
                {
                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                        try
                        {
                            SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(value);
                            password = sqlCS.Password;
                            _connectionUserName = sqlCS.UserID;
                            _connectionPassword = sqlCS.Password;
                            sqlCS.Remove("Password");
                            value = sqlCS.ConnectionString;
                        }
                        catch (Exception ex)
                        {
                            C_Exception.ShowException(ex);
                        }
                        break;
                    case C_DataModul.DatabaseTypeEnum.Firebird:
                        try
                        {
                            FbConnectionStringBuilder fbSqlCS = new FbConnectionStringBuilder(value);
                            password = fbSqlCS.Password;
                            _connectionUserName = fbSqlCS.UserID;
                            _connectionPassword = fbSqlCS.Password;
                            fbSqlCS.Remove("Password");
                            value = fbSqlCS.ConnectionString;
                        }
                        catch { }
                        break;
                }
                // Caching here makes later getter calls skip LoadConnectionString, so a changed
                // stored value has no effect until the next start.
                _connectionStringCached = value;
                C_Functions.SetUserValue("ConnectionString", value);
                C_Functions.SetUserValue("ConnectionPassword", SoldeDex.C_AesEncryption.Encrypt(password));
            }
        }

        /// <summary>
        /// Tries the given string first and, if that fails, the default SQL Server string, each
        /// through CreateDefaultConnectionString, which may scan local instances. On success the
        /// result is saved through the ConnectionString setter. The returned string is the last one
        /// tried, even if it failed.
        /// </summary>
        public static string AutoDetectConnectionString(string connectionString)
        {
            bool connectionOk = false;
            connectionString = CreateDefaultConnectionString(connectionString, out connectionOk);
            if (!connectionOk)
            {
                connectionString = CreateDefaultConnectionString(GetDefaultConnectionString(C_DataModul.DatabaseTypeEnum.MsSqlServer), out connectionOk);
            }
            if (connectionOk)
            {
                ConnectionString = connectionString;
                // Saves the password-free string the setter just cached again, which is the same
                // value the setter already stored.
                C_Functions.SetUserValue("ConnectionString", _connectionStringCached);
            }
            return connectionString;
        }

        /// <summary>
        /// Builds the local Firebird string for DatabasePath with the fixed built-in credentials
        /// and ServerType=1, which the Firebird ADO.NET provider treats as embedded.
        /// SetClientLibrary then turns the relative client library path into an absolute one.
        /// </summary>
        public static string GetDefaultConnectionStringLocal()
        {
            string connectionLocal = string.Format("datasource=localhost;ServerType=1;charset=utf8;User=sysdba;Password=masterkey;Dialect=3;ClientLibrary=fb4.0\\fbclient.dll;Database={0}", DatabasePath);
            return SetClientLibrary(connectionLocal);
        }

        /// <summary>
        /// Points ClientLibrary at the fb4.0 folder under the application's startup folder, so the
        /// native client loads from the install folder and not from the working directory. A string
        /// the Firebird builder cannot parse is returned unchanged.
        /// </summary>
        internal static string SetClientLibrary(string connectionString)
        {
            try
            {
                FbConnectionStringBuilder fbSqlCS = new FbConnectionStringBuilder(connectionString);

                fbSqlCS.ClientLibrary = string.Format("{0}\\fb4.0\\fbclient.dll", Application.StartupPath);
                connectionString = fbSqlCS.ConnectionString;
            }
            catch { }
            return connectionString;
        }

        public static string GetDefaultConnectionString(string defaultDatabaseName = null)
        {
            return GetDefaultConnectionString(DatabaseType, defaultDatabaseName);
        }

        /// <summary>
        /// Builds the default string for the given type. A non-null defaultDatabaseName selects
        /// that catalog for SQL Server. Every call, including one with an explicit name, stores its
        /// result in _defaultConnectionStringCached, and later calls without a name return that
        /// cached value as it is.
        /// </summary>
        private static string GetDefaultConnectionString(C_DataModul.DatabaseTypeEnum DatabaseType, string defaultDatabaseName = null)
        {
            if (defaultDatabaseName == null && !string.IsNullOrEmpty(_defaultConnectionStringCached))
            {
                return _defaultConnectionStringCached;
            }
            string connectionString = null;

            if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlCompact)
            {
                // The SQL Server Compact string carries its password inline and points at
                // DatabasePath.
                connectionString = "Data Source=\"" + DatabasePath + "\";Password=\"YOUR_DB_PASSWORD\";Persist Security Info=True";
            }

            if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
            {
                if (defaultDatabaseName == null)
                {
                    // Starts from the local SQLEXPRESS instance with integrated security and a
                    // 60-second timeout. The data source is replaced below by the first detected
                    // instance when there is one.
                    connectionString = "Data Source=.\\SQLEXPRESS;Database=" + DatabaseName + ";Integrated Security=True;Connect Timeout=60;";
                }
                else
                {
                    connectionString = "Data Source=.\\SQLEXPRESS;Database=" + defaultDatabaseName + ";Integrated Security=True;Connect Timeout=60;";
                }
                
                try
                {
                    string[] instances = GetLocalServerInstances();
                    try
                    {
                        //Jen jako servername nastavit instanci (".\nesSql")
                        if (instances.Length > 0)
                        {
                            SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionString);
                            sqlCS.DataSource = instances[0];
                            connectionString = sqlCS.ConnectionString;
                        }
                        else
                        {
                            // With no local instance, the startup state is marked as a bad
                            // connection. CreateLocalConnection checks this state and then skips
                            // its instance scan.
                            Program.AfterStartStateActual = Program.AfterStartState.BadConnection;
                            ConnectionError = new Exception(TalsaNix.Properties.Resources.ConnectionErrorNoInstance);
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }

            if (DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
            {
                connectionString = GetDefaultConnectionStringLocal();

                // Server editions switch to ServerType=0, the provider's normal client-server
                // mode, still on localhost and the same database path.
                switch (ApplicationType)
                {
                    case ApplicationTypeEnum.Enterprise:
                    case ApplicationTypeEnum.EnterpriseWeb:
                    case ApplicationTypeEnum.NGO:
                        connectionString = "datasource=localhost;ServerType=0;charset=utf8;User=sysdba;Password=masterkey;Dialect=3;ClientLibrary=fb4.0\\fbclient.dll;Database=" + DatabasePath;
                        connectionString = SetClientLibrary(connectionString);
                        break;
                }
            }

            _defaultConnectionStringCached = connectionString;
            return connectionString;
        }

        /// <summary>
        /// Reads the stored "ConnectionString" with the passed default as fallback. A stored value
        /// that the matching builder cannot parse is replaced by the default. If the stored string
        /// names a user ID, the decrypted stored password is added. The default is returned
        /// unchanged for SQL Server Compact, for other types, and when parsing fails again.
        /// </summary>
        private static string LoadConnectionString(string connectionString)
        {
            string loadedConnectionString = null;

            loadedConnectionString = C_Functions.GetUserValueString("ConnectionString", connectionString);

            FbConnectionStringBuilder fbSqlCS = null;
            SqlConnectionStringBuilder sqlCS = null;
                        
            switch (DatabaseType)
            {
                case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                    try
                    {
                        sqlCS = new SqlConnectionStringBuilder(loadedConnectionString);
                    }
                    catch
                    {
                        // Falling back here means a corrupt stored value never reaches the second
                        // parse below.
                        loadedConnectionString = connectionString;
                    }
                    break;
                case C_DataModul.DatabaseTypeEnum.Firebird:
                    try
                    {
                        fbSqlCS = new FbConnectionStringBuilder(loadedConnectionString);
                    }
                    catch
                    {
                        loadedConnectionString = connectionString;
                    }
                    break;
            }

            // The password can be missing (null) or fail to decrypt. In both cases password stays
            // null, and setting the Password key to null on a builder removes it.
            object connectionspassword = C_Functions.GetUserValue("ConnectionPassword", null);
            string passwordShifr = null;
            string password = null;

            try
            {
                if (connectionspassword != null)
                {
                    passwordShifr = connectionspassword.ToString();
                    try
                    {
                        password = SoldeDex.C_AesEncryption.Decrypt(passwordShifr);
                    }
                    catch
                    { }
                }

                if (loadedConnectionString != null)
                {
                    switch (DatabaseType)
                    {
                        case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                            break;
                        case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                            try
                            {
                                sqlCS = new SqlConnectionStringBuilder(loadedConnectionString);
                                if (!String.IsNullOrEmpty(sqlCS.UserID))
                                {
                                    sqlCS["Password"] = password;
                                }
                            }
                            catch (Exception ex)
                            {
                                C_Exception.ShowException(ex);
                            }
                            if (sqlCS != null)
                            {
                                connectionString = sqlCS.ConnectionString;
                            }
                            break;
                        case C_DataModul.DatabaseTypeEnum.Firebird:
                            try
                            {
                                fbSqlCS = new FbConnectionStringBuilder(loadedConnectionString);
                                if (!String.IsNullOrEmpty(fbSqlCS.UserID))
                                {
                                    fbSqlCS["Password"] = password;
                                }
                            }
                            catch (Exception ex)
                            {
                                C_Exception.ShowException(ex);
                            }
                            if (fbSqlCS != null)
                            {
                                connectionString = fbSqlCS.ConnectionString;
                            }
                            break;
                    }
                }
            }
            catch
            { }
            return connectionString;
        }

        /// <summary>
        /// Returns local SQL Server instance names as "MACHINE\INSTANCE" in upper case, followed by
        /// the bare machine name as the last element when at least one instance was found. For
        /// example, machine "pc1" with instance "sqlexpress" gives ["PC1\SQLEXPRESS", "pc1"].
        /// </summary>
        public static string[] GetLocalServerInstances()
        {
            string[] instances = null;

            string instancesInfo = "";

            string machineName = Environment.MachineName;

            try
            {
                //Nejrychlejší!
                System.Collections.Generic.IList<string> lst = SoldeDex.C_SqlInstances.GetLocalSqlServerInstanceNames();
                if (lst.Count > 0)
                {
                    // The machine name is appended as a last entry so the default instance is
                    // tried too. It is deliberately skipped by the prefixing loop below.
                    lst.Add(machineName);
                }

                if (lst != null)
                {
                    instances = System.Linq.Enumerable.ToArray(lst);
                }
            }
            catch
            {
            }

            if (instances != null)
            {
                // Stops one short of the end so the appended machine name is left as it is.
                for (int i = 0; i < instances.Length - 1; i++)
                {
                    instances[i] = machineName.ToUpper() + "\\" + instances[i].ToUpper();
                    instancesInfo = instancesInfo + instances[i] + "\r\n";
                }
            }

            if (instances.Length != 0)
            {
                instancesInfo = instancesInfo + machineName + "\r\n";
            }
            return instances;
        }

        /// <summary>
        /// Shows a "connecting" window while it tests the template. If the test fails and automatic
        /// detection is still allowed, it tries every local instance with integrated security,
        /// first without and then with UserInstance. The first string that connects is returned
        /// with connectionOk true. If nothing connects, the template is returned unchanged with
        /// connectionOk false.
        /// </summary>
        public static string CreateDefaultConnectionString(string connectionStringTemplate, out bool connectionOk)
        {
            connectionOk = false;
            string connectionString = connectionStringTemplate;
            FormConnecting frmInfo = new FormConnecting();
            frmInfo.Show();
            try
            {
                frmInfo.Update();
                Application.DoEvents();
                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionStringTemplate);

                // _serverVersion is passed as the expected version. When it is set, only a server
                // whose reported version matches exactly counts as a success.
                if (!TestConnection(sqlCS.ConnectionString, false, _serverVersion)
                    && _autoDetectConnectionString)
                {
                    // Clearing the flag allows one instance scan. CreateLocalConnection sets it
                    // back to true after an unsuccessful attempt, which allows another scan.
                    _autoDetectConnectionString = false;
                    Application.DoEvents();

                    _serverInstances = GetLocalServerInstances();
                    List<string> instancesList = new List<string>();
                    instancesList.AddRange(_serverInstances);

                    sqlCS.UserInstance = false;
                    foreach (string instance in instancesList)
                    {
                        sqlCS.DataSource = instance;
                        // Removing the credentials leaves the builder on integrated security for
                        // this pass and also for the UserInstance pass that follows.
                        sqlCS.Remove("Password");
                        sqlCS.Remove("UserId");
                        connectionOk = TestConnection(sqlCS.ConnectionString, false, _serverVersion);
                        if (connectionOk)
                        {
                            connectionString = sqlCS.ConnectionString;
                            break;
                        }
                        else
                        {
                            Application.DoEvents();
                        }
                    }

                    if (!connectionOk)
                    {
                        sqlCS.UserInstance = true;
                        foreach (string instance in instancesList)
                        {
                            sqlCS.DataSource = instance;
                            connectionOk = TestConnection(sqlCS.ConnectionString, false, _serverVersion);
                            if (connectionOk)
                            {
                                connectionString = sqlCS.ConnectionString;
                                break;
                            }
                            else
                            {
                                Application.DoEvents();
                            }
                        }
                    }
                }
                else
                {
                    connectionOk = true;
                }
            }
            catch
            {
            }
            finally
            {
                // The window is closed in finally, so it disappears even when parsing or testing
                // throws.
                frmInfo.Close();
                frmInfo.Dispose();
            }
            return connectionString;
        }

        /// <summary>
        /// Asks SqlDataSourceEnumerator for SQL Server instances visible on the network. With
        /// localServer, only rows whose ServerName equals this machine's name are kept. Each row
        /// with an instance name becomes "server\instance", plus ",IsClustered,Version" when
        /// details is true.
        /// </summary>
        public static string[] GetServers(bool localServer = true, bool details = false)
        {
            var servers = new List<string>();
            DataTable dtInstances = SqlDataSourceEnumerator.Instance.GetDataSources();
            string[] instances = null;
            if (dtInstances != null)
            {
                DataRow[] rows = new DataRow[dtInstances.Rows.Count];

                if (localServer)
                {
                    rows = dtInstances.Select(string.Format("ServerName='{0}'", Environment.MachineName));
                }
                else
                {
                    dtInstances.Rows.CopyTo(rows, 0);
                }

                int i = 0;
                // The array has one slot per row, so rows without an instance name leave null
                // slots at the end instead of shrinking it.
                instances = new string[rows.Length];
                foreach (DataRow row in rows)
                {
                    string serverName = C_Functions.GetFieldValueString(row, "ServerName");
                    if (!string.IsNullOrEmpty(C_Functions.GetFieldValueString(row, "InstanceName")))
                    {
                        instances[i] = serverName + "\\" + C_Functions.GetFieldValueString(row, "InstanceName");
                        if (details)
                        {
                            instances[i] += "," + C_Functions.GetFieldValueString(row, "IsClustered");
                            instances[i] += "," + C_Functions.GetFieldValueString(row, "Version");
                        }
                        i++;
                    }
                }
            }
            return instances;
        }

        /// <summary>
        /// Opens a connection for the current DatabaseType and reports success as a bool; every
        /// exception, including an unsupported type, yields false. For SQL Server the timeout is
        /// cut to C_DataModul.MinConnectionTimeout, and toMaster switches the catalog to master.
        /// With a null serverVersion, success means the connection reached the Open state.
        /// </summary>
        public static bool TestConnection(string connectionString, bool toMaster, string serverVersion = null)
        {
            bool isOk = false;
            try
            {
                DbConnection connection = null;

                if (DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                {
                    connection = new FbConnection(connectionString);
                }

                if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                {
                    SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionString);
                    sqlCS.ConnectTimeout = C_DataModul.MinConnectionTimeout;
                    if (toMaster)
                    {
                        sqlCS.InitialCatalog = "master";
                    }
                    connection = new SqlConnection(sqlCS.ConnectionString);
                }

                connection.Open();
                try
                {
                    // A non-null serverVersion switches to a version check, which is only carried
                    // out for SQL Server; for Firebird the result stays false in this case.
                    if (serverVersion != null)
                    {
                        if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                        {
                            using (var command = C_DataModul.CreateDbCommand("Select @@version", connection))
                            {
                                object version = command.ExecuteScalar();
                                if (version != null)
                                {
                                    string stringVersion = version.ToString();
                                    // Parses the text returned by @@version: the part before the
                                    // first " - " is the product name, and the next word after it
                                    // is the version number. For example, "... 2019 (RTM) -
                                    // 15.0.2000.5 (X64) ..." gives "15.0.2000.5". An empty
                                    // expected version accepts any server.
                                    string serverShortName = stringVersion.Substring(0, stringVersion.IndexOf(" - "));
                                    string serverVersionNo = stringVersion.Substring(stringVersion.IndexOf(" - ") + 3);
                                    serverVersionNo = serverVersionNo.Substring(0, serverVersionNo.IndexOf(' '));

                                    if (!string.IsNullOrEmpty(serverVersion))
                                    {
                                        isOk = serverVersionNo == serverVersion;
                                    }
                                    else
                                    {
                                        isOk = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        isOk = connection.State == ConnectionState.Open;
                    }
                }
                finally
                {
                    // Closed in finally so a failed version query does not leave the connection
                    // open.
                    connection.Close();
                }
            }
            catch
            {
            }
            return isOk;
        }

        /// <summary>
        /// Creates the SQL Server installer form once and reuses it, runs its check, and remembers
        /// the installer's path. CheckDatabase deletes that path after a successful connection. If
        /// the check made the form visible, it is hidden again and set to manual positioning so it
        /// keeps its place the next time it is shown.
        /// </summary>
        private static void CheckMsSqlServer()
        {
            if (C_MsSqlInstaller.FormMsSqlInstall == null)
            {
                C_MsSqlInstaller.FormMsSqlInstall = new FormInstallMsSql();
            }
            C_MsSqlInstaller.FormMsSqlInstall.c_MsSqlInstallerControl.CheckMsSqlServer(true);
            _msSqlInstallPath = C_MsSqlInstaller.FormMsSqlInstall.c_MsSqlInstallerControl.InstallPath;

            if (C_MsSqlInstaller.FormMsSqlInstall.Visible)
            {
                C_MsSqlInstaller.FormMsSqlInstall.Visible = false;
                C_MsSqlInstaller.FormMsSqlInstall.StartPosition = FormStartPosition.Manual;
            }
        }

        /// <summary>
        /// Startup connection check. Local editions connect through CreateLocalConnection, and on
        /// SQL Server they get a second attempt after the installer check. Server editions may log
        /// in automatically and otherwise show the login dialog. connectionIsOk reports whether a
        /// connection was made. The return value is false only when the local SQL Server path still
        /// fails or the user cancels the dialog.
        /// </summary>
        public static bool CheckDatabase(out bool connectionIsOk)
        {
            bool result = true;
            connectionIsOk = false;
            // Clearing the credentials makes the ConnectionString getters below derive them afresh
            // from stored values.
            _connectionUserName = null;
            _connectionPassword = null;

            switch (ApplicationType)
            {
                #region Pro local
                case ApplicationTypeEnum.Trial:
                case ApplicationTypeEnum.Free:
                case ApplicationTypeEnum.Professional:
                case ApplicationTypeEnum.ProfessionalWeb:
                    connectionIsOk = false;
                    Program.FormWait.Update();
                    connectionIsOk = CreateLocalConnection();
                    Program.FormWait.Update();
                    if (!connectionIsOk)
                    {
                        // The failure is recorded before the retry, so a failed retry adds a
                        // second NoConnection entry.
                        AddServerHistory(TConnectionState.NoConnection);

                        if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                        {
                            CheckMsSqlServer();

                            connectionIsOk = CreateLocalConnection();
                            if (!connectionIsOk)
                            {
                                result = false;
                                AddServerHistory(TConnectionState.NoConnection);
                            }
                            else
                            {
                                AddServerHistory(TConnectionState.ConnectionOk);
                            }
                        }
                    }
                    else
                    {
                        AddServerHistory(TConnectionState.ConnectionOk);
                    }
                    break;
                #endregion
                #region DK and AU
                case ApplicationTypeEnum.NGO:
                case ApplicationTypeEnum.Enterprise:
                case ApplicationTypeEnum.EnterpriseWeb:
                    // The login dialog is prefilled with the current connection string and, when
                    // "RememberPassword" is set, with the stored default user and decrypted
                    // password.
                    bool rememberPassword = C_Functions.GetUserValueBoolean("RememberPassword");
                    FormDBConnectionFirebird frmConnection = new FormDBConnectionFirebird();
                    frmConnection.IsRemoteServer = true;
                    if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                    {
                        frmConnection.ConnectionStringMsSql = ConnectionString;
                    }
                    else
                    {
                        frmConnection.ConnectionString = ConnectionString;
                    }
                    frmConnection.checkBoxRememberPassword.Checked = rememberPassword;
                    if (rememberPassword)
                    {
                        ConnectionUserName = C_Functions.GetUserValueString("DefaultUserName");
                        try
                        {
                            ConnectionPassword = SoldeDex.C_AesEncryption.Decrypt(C_Functions.GetUserValueString("DefaultPassword"));
                        }
                        catch
                        {
                        }
                        frmConnection.textBoxUserName.Text = ConnectionUserName;
                        frmConnection.textBoxPassword.Text = ConnectionPassword;
                    }

                    // With Windows start-up enabled, a login is attempted without the dialog,
                    // using the stored user name, the remembered password and a new
                    // Program.DataModul.
                    _windowsStartUp = C_Functions.GetWindowsStartUp();
                    if (_windowsStartUp)
                    {

                        try
                        {
                            GetLogedInUser();
                            Program.DataModul = new C_DataModul(ConnectionString);
                            if (Program.DataModul != null && Program.DataModul.DbConnection != null
                                && Program.DataModul.DbConnection.State == ConnectionState.Closed)
                            {
                                Program.DataModul.DbConnection.Open();
                            }
                            connectionIsOk = Program.DataModul.DbConnection.State == ConnectionState.Open;
                            Application.DoEvents();
                        }
                        catch (Exception ex)
                        {
                            C_Exception.ShowException(ex);
                        }
                    }

                    bool hasRights = false;
                    if (Program.Options != null)
                    {
                        try
                        {
                            if (Program.Options.UserRights != null)
                            {
                                hasRights = Program.Options.UserRights.IsAuthenticated;
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The dialog is skipped only when the connection and the user rights are both
                    // fine, or when this is the first run with Windows start-up and a remembered
                    // password.
                    if ((!connectionIsOk || !hasRights) && (!FirstTime || !_windowsStartUp || !rememberPassword))
                    {
                        Program.FormWait.Visible = false;
                        if (frmConnection.ShowDialog(Program.FormMain) == DialogResult.OK)
                        {
                            Program.FormWait.Visible = true;
                            Application.DoEvents();
                            _loginUserName = frmConnection.textBoxUserName.Text;
                            _loginPassword = frmConnection.textBoxPassword.Text;
                            _rememberPassword = frmConnection.checkBoxRememberPassword.Checked;
                            if (frmConnection.SaveServerSetings)
                            {
                                string connectionString = ConnectionString;
                                string connectionStringNew = frmConnection.ConnectionString;

                                // The new server settings are first tested against master. Only a
                                // server that is reachable is saved, and only then is the target
                                // database tested.
                                if (TestConnection(connectionStringNew, true))
                                {
                                    ConnectionString = connectionStringNew;
                                    if (_rememberPassword)
                                    {
                                        C_Functions.SetUserValue("DefaultPassword", C_AesEncryption.Encrypt(frmConnection.textBoxPassword.Text));
                                        C_Functions.SetUserValue("RememberPassword", true);
                                    }

                                    // If the server is reachable but the database is not, the user
                                    // is asked whether to create it. Yes drops any existing
                                    // database of that name, ignoring errors, then creates it and
                                    // reopens the connection.
                                    if (!TestConnection(connectionStringNew, false))
                                    {
                                        Program.FormWait.Visible = false;
                                        Program.FormWait.Update();
                                        DialogResult dlgResult = TalsaNix.I_MessageBox.Show(Program.FormMain, string.Format(TalsaNix.Properties.Resources.CreateDatabase, DatabaseName), TalsaNix.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                        Program.FormWait.Visible = true;

                                        Program.FormWait.Update();
                                        if (dlgResult == DialogResult.Yes)
                                        {
                                            Program.DataModul = new C_DataModul(ConnectionString);
                                            try
                                            {
                                                C_DataModul.DropDatabase(Program.DataModul.DbConnection, _databaseName);
                                            }
                                            catch { }
                                            if (CreateDatabase(Program.DataModul.DbConnection, null, _databaseName))
                                            {
                                                if (Program.DataModul != null && Program.DataModul.DbConnection != null)
                                                {
                                                    try
                                                    {
                                                        Program.DataModul.DbConnection.Close();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    if (Program.DataModul.DbConnection.State == ConnectionState.Closed)
                                                    {
                                                        Program.DataModul.DbConnection.Open();
                                                    }
                                                }
                                            }
                                        }
                                        connectionIsOk = Program.DataModul.DbConnection.State == ConnectionState.Open;
                                        Application.DoEvents();
                                    }
                                    else
                                    {
                                        connectionIsOk = true;
                                    }
                                }
                            }
                            else
                            {
                                // Without saved server settings, only SQL Server takes the
                                // dialog's string. The connection is then treated as working
                                // without a test.
                                switch (DatabaseType)
                                {
                                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                                        ConnectionString = frmConnection.ConnectionStringMsSql;
                                        break;
                                    case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                                        break;
                                    case C_DataModul.DatabaseTypeEnum.Firebird:
                                        break;
                                }
                                connectionIsOk = true;
                            }
                        }
                        else
                        {
                            // Cancelling the dialog also marks the user as not logged in.
                            result = false;
                            LogedIn = false;
                        }
                    }

                    break;
                    #endregion
            }
            switch (DatabaseType)
            {
                case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                    try
                    {
                        if (connectionIsOk)
                        {
                            // After a successful SQL Server connection, the folder left by the
                            // installer check is removed when it exists.
                            if (_msSqlInstallPath != null)
                            {
                                if (System.IO.Directory.Exists(_msSqlInstallPath))
                                {
                                    C_Functions.DeleteDirectory(_msSqlInstallPath);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    break;
            }

            if (connectionIsOk)
            {
                ConnectionError = null;
            }
            return result;
        }

        /// <summary>
        /// Loads the stored default user name, falling back to "Admin", and the remember flag. The
        /// password is decrypted only when it was remembered, and a decryption failure propagates
        /// to the caller.
        /// </summary>
        private static void GetLogedInUser()
        {
            _loginUserName = C_Functions.GetUserValueString("DefaultUserName", "Admin");
            _rememberPassword = C_Functions.GetUserValueBoolean("RememberPassword");
            if (_rememberPassword)
            {
                _loginPassword = SoldeDex.C_AesEncryption.Decrypt(C_Functions.GetUserValueString("DefaultPassword"));
            }
        }

        /// <summary>
        /// Shared by CreateFirebirdDatabase and CreateLocalConnection. Each call to
        /// CreateFirebirdDatabase replaces it with a new connection.
        /// </summary>
        private static DbConnection _dbConnection = null;

        /// <summary>
        /// Creates the Firebird database file at DatabasePath and stamps its version. With an
        /// owner, the user must first confirm in FormCreateDatabase; with a null owner, creation
        /// starts at once. Returns true when the file was created and the version was written.
        /// Creation errors are rethrown, and the main form's wait cursor is reset in every case.
        /// </summary>
        public static bool CreateFirebirdDatabase(string connectionString, IWin32Window owner)
        {
            bool result = false;
            
            _dbConnection = new FbConnection(connectionString);

            DialogResult dlgResult = DialogResult.OK;
            if (owner != null)
            {
                FormCreateDatabase frmCDB = new FormCreateDatabase(_dbConnection);
                dlgResult = frmCDB.ShowDialog(owner);
            }

            if (dlgResult == DialogResult.OK)
            {
                Program.FormMain.Cursor = Cursors.WaitCursor;
                try
                {
                    // A character set and collation are passed along with the file path; their
                    // handling lies with C_DataModul.
                    C_DataModul.CreateDatabase(_dbConnection, DatabasePath, "utf-8", "CI_AI");
                    try
                    {
                        if (_dbConnection.State == ConnectionState.Closed)
                        {
                            _dbConnection.Open();
                        }
                        // The version of the create script is recorded, along with the running
                        // product version as the client version.
                        C_DataModul.SetDatabaseVersion(_dbConnection, C_Database.VersionOfCreateScript,
                                    new Version(Application.ProductVersion));

                        _dbConnection.Close();

                        result = true;
                    }
                    catch { }

                    // When C_Firebird_Update.CheckDatabase succeeds for version 2.5, the version
                    // row is marked as updated from 2.5. The row is matched by
                    // C_Database.VersionGuid.
                    if (C_Firebird_Update.CheckDatabase(_dbConnection.ConnectionString, new Version("2.5")))
                    {
                        _dbConnection.Open();
                        using (var command = C_DataModul.CreateDbCommand(string.Format("Update TABLE_VERSIONDB set VERDB_UPDATE_FROM = '2.5' where VERDB_Guid = '{0}'", C_Database.VersionGuid), _dbConnection))
                        {
                            command.ExecuteNonQuery();
                        }
                        _dbConnection.Close();
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    Program.FormMain.Cursor = Cursors.Default;
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the local database, creating it when it is missing. For Firebird, when the file is
        /// missing, any failure to open other than a wrong-bitness client library leads to
        /// creation, and a half-created file is deleted if creation throws.
        /// </summary>
        private static bool CreateLocalConnection()
        {
            bool result = false;
            try
            {
                if (DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer || DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlCompact)
                {
                    // Both SQL Server editions compute log-file names here, but none of these
                    // values is used later in the method.
                    string logFileName = System.IO.Path.GetFileNameWithoutExtension(DatabaseFileName) + "_Log.LDF";

                    string logFileNameTemplateDest = System.IO.Path.GetFileNameWithoutExtension(_databaseNameTemplate) + "_Log.LDF";
                    string logFileNameTemplateSrc = System.IO.Path.GetDirectoryName(DatabasePath) + "\\" + logFileName;
                }

                try
                {
                    if (!System.IO.Directory.Exists(_dataPath))
                    {
                        System.IO.Directory.CreateDirectory(DataPath);
                    }
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex);
                }

                DbConnection connection = null;

                switch (DatabaseType)
                {
                    case C_DataModul.DatabaseTypeEnum.Firebird:

                        // Assigning through the setter caches and persists the local string, so
                        // later ConnectionString reads return it.
                        ConnectionString = GetDefaultConnectionStringLocal();
                        // The using disposes the connection created here. If
                        // CreateFirebirdDatabase runs, it replaces _dbConnection with its own
                        // connection, which it leaves closed, so the state read in finally is the
                        // state of that new connection.
                        using (_dbConnection = C_DataModul.CreateDbConnection(ConnectionString))
                        {
                            try
                            {
                                try
                                {
                                    _dbConnection.Open();
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        // A client library of the wrong bitness shows up either as
                                        // this message text or as a BadImageFormatException
                                        // somewhere in the inner-exception chain. In that case no
                                        // creation is attempted and only a "Firebird not
                                        // installed" message is shown.
                                        if (ex.Message.IndexOf("An attempt was made to load a program with an incorrect format.") >= 0
                                            || IsBadImageFormat(ex))
                                        {
                                            C_Exception.ShowException(new Exception(TalsaNix.Properties.Resources.NoFirebirdInstalled));
                                        }
                                        else if (!File.Exists(DatabasePath))
                                        {
                                            try
                                            {
                                                CreateFirebirdDatabase(ConnectionString, null);
                                            }
                                            catch
                                            {
                                                // Creation threw, so any partly written file is
                                                // deleted; the next start then finds the file
                                                // missing and tries to create it again.
                                                C_DataModul.DeleteDatabaseFileFirebird(DatabasePath);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            finally
                            {
                                try
                                {
                                    result = _dbConnection.State == ConnectionState.Open;
                                }
                                catch
                                {
                                }
                            }
                        }

                        break;
                    case C_DataModul.DatabaseTypeEnum.MsSqlCompact:

                        // SQL Server Compact copies the template database over DatabasePath,
                        // overwriting it; result stays false on this path.
                        File.Copy(DataPathTemp + "\\" + _databaseNameTemplate, DatabasePath, true);
                        break;
                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                        //Proverit jestli maji pristup k databazi
                        _serverInstances = GetLocalServerInstances();
                        // The current connection string is only tested when at least one local
                        // instance exists.
                        if (_serverInstances.Length > 0)
                        {
                            result = TestConnection(ConnectionString, false);
                        }

                        if (!result)
                        {
                            // Builds a master-catalog string for the first local instance. This
                            // call also overwrites the cached default string with this master
                            // string.
                            string connectionStringMasterTemplate = GetDefaultConnectionString("master");

                            // A state other than OK means GetDefaultConnectionString found no
                            // instance, and then no scan is made.
                            if (Program.AfterStartStateActual == Program.AfterStartState.OK)
                            {
                                bool foundConnection = false;
                                string bestConnectiontionStringMaster = null;

                                if (_serverInstances.Length != 0)
                                {
                                    // The master template already points at the first instance, so
                                    // the loop below starts at index 1.
                                    foundConnection = TestConnection(ref result, connectionStringMasterTemplate);
                                    if (!foundConnection)
                                    {
                                        for (int i = 1; i < _serverInstances.Length; i++)
                                        {
                                            try
                                            {
                                                string serverInstance = _serverInstances[i];

                                                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionStringMasterTemplate);

                                                sqlCS.DataSource = serverInstance;
                                                sqlCS.InitialCatalog = "master";
                                                // Each remaining instance is tried against master
                                                // with integrated security. The first reachable one
                                                // is remembered as a fallback. If the target
                                                // database also opens there, it becomes the
                                                // connection string and the loop stops.
                                                sqlCS.IntegratedSecurity = true;
                                                sqlCS.UserInstance = false;
                                                connectionStringMasterTemplate = sqlCS.ConnectionString;

                                                foundConnection = TestConnection(ref result, connectionStringMasterTemplate);
                                                if (foundConnection)
                                                {
                                                    if (bestConnectiontionStringMaster == null)
                                                    {
                                                        bestConnectiontionStringMaster = connectionStringMasterTemplate;
                                                    }
                                                    sqlCS.InitialCatalog = DatabaseName;
                                                    result = TestConnection(sqlCS.ConnectionString, false);
                                                    if (result)
                                                    {
                                                        bestConnectiontionStringMaster = connectionStringMasterTemplate;
                                                        ConnectionString = sqlCS.ConnectionString;
                                                    }
                                                }
                                                if (result)
                                                {
                                                    break;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                                // Any reachable master found in the loop replaces the template,
                                // and at least one server is then considered found.
                                if (bestConnectiontionStringMaster != null)
                                {
                                    connectionStringMasterTemplate = bestConnectiontionStringMaster;
                                    foundConnection = true;
                                }

                                if (!result)
                                {

                                    if (foundConnection)
                                    {
                                        try
                                        {
                                            string connectionStringMaster = connectionStringMasterTemplate;
                                            try
                                            {
                                                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionStringMaster);
                                                sqlCS.UserInstance = false;
                                                // Re-points the reachable server at the application
                                                // database, so the test below tells a missing
                                                // database apart from a missing server.
                                                sqlCS.InitialCatalog = DatabaseName;
                                                connectionStringMaster = sqlCS.ConnectionString;
                                            }
                                            catch
                                            {
                                            }
                                            connection = new SqlConnection(connectionStringMaster);

                                            try
                                            {
                                                connection.Open();
                                                result = connection.State == ConnectionState.Open;
                                            }
                                            catch
                                            {
                                                result = false;
                                            }
                                            finally
                                            {
                                                connection.Close();
                                            }

                                            if (foundConnection && !result)
                                            {
                                                DialogResult dlgResult = DialogResult.Yes;
                                                // FirstTime is cleared just before the check, so the
                                                // create question is always asked and FirstTime
                                                // stays false afterwards.
                                                FirstTime = false;
                                                if (!FirstTime)
                                                {
                                                    Program.FormWait.Visible = false;
                                                    Program.FormWait.Update();
                                                    dlgResult = TalsaNix.I_MessageBox.Show(Program.FormMain, string.Format(TalsaNix.Properties.Resources.CreateDatabase, DatabaseName), TalsaNix.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                                    Program.FormWait.Visible = true;
                                                    Program.FormWait.Update();
                                                }
                                                if (dlgResult == DialogResult.Yes)
                                                {
                                                    try
                                                    {
                                                        if (foundConnection)
                                                        {
                                                            C_DataModul.DropDatabase(connection, DatabaseName);
                                                        }
                                                    }
                                                    catch { }
                                                    // Marked as a new installation before creation,
                                                    // whether or not creation succeeds.
                                                    _isNewInstallation = true;
                                                    result = CreateDatabase(connection);
                                                }
                                            }

                                            if (result)
                                            {
                                                ConnectionString = connection.ConnectionString;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            C_Exception.ShowException(ex);
                                        }
                                    }
                                    // After an unsuccessful attempt, CreateDefaultConnectionString
                                    // is allowed to scan instances again.
                                    _autoDetectConnectionString = true;
                                }
                            }
                            else
                            {
                                _autoDetectConnectionString = false;
                            }
                        }
                        else
                        {
                            _autoDetectConnectionString = false;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
            return result;
        }

        /// <summary>
        /// Opens a SQL Server connection with the short C_DataModul.MinConnectionTimeout and
        /// reports whether it opened. On failure it stores the exception in _connectionError and
        /// sets the caller's flag to false. The flag is never set to true here.
        /// </summary>
        private static bool TestConnection(ref bool connectionOk, string connectionStringMaster)
        {
            bool connected = false;

            connectionStringMaster = ConnectionStringTimeOut(connectionStringMaster, C_DataModul.MinConnectionTimeout);

            DbConnection connection = new SqlConnection(connectionStringMaster);
            try
            {
                connection.Open();
                connected = connection.State == ConnectionState.Open;
            }
            catch (Exception ex)
            {
                _connectionError = ex;
                connectionOk = false;
            }
            finally
            {
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }

            return connected;
        }

        /// <summary>
        /// Returns the string with Connect Timeout set to the given number of seconds (30 when
        /// omitted). A string that SqlConnectionStringBuilder cannot parse comes back unchanged.
        /// </summary>
        public static string ConnectionStringTimeOut(string connectionString, int timeout = 30)
        {
            string result = connectionString;
            try
            {
                SqlConnectionStringBuilder sqlCS = new SqlConnectionStringBuilder(connectionString);
                sqlCS.ConnectTimeout = timeout;
                result = sqlCS.ConnectionString;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Follows InnerException links until one is a BadImageFormatException, so the fault is
        /// found however deeply it is wrapped.
        /// </summary>
        private static bool IsBadImageFormat(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is BadImageFormatException)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Set only through the ServerVersion property. While it is null, TestConnection checks
        /// only whether the connection opens.
        /// </summary>
        private static string _serverVersion = null;

        /// <summary>
        /// Uses the current data folder and database name as the location and name of the new
        /// database.
        /// </summary>
        public static bool CreateDatabase(DbConnection dbConnection)
        {
            return CreateDatabase(dbConnection, _dataPath, _databaseName);
        }

        /// <summary>
        /// Creates the database through C_DataModul, then closes the connection and clears all
        /// SqlClient pools so the next open does a fresh login. It retries opening for up to 60
        /// seconds and writes the client version into Table_VersionDB. Returns true only when that
        /// update ran. Failed creation marks the start state as a bad connection and offers to open
        /// a help page.
        /// </summary>
        public static bool CreateDatabase(DbConnection dbConnection, string databaseDirectory, string databaseName)
        {
            bool result = false;

            bool dbCreated = C_DataModul.CreateDatabase(dbConnection, databaseDirectory, databaseName);
            try
            {
                try
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                }
                catch
                {
                }

                try
                {
                    SqlConnection.ClearAllPools();
                    Application.DoEvents();
                }
                catch
                {
                }

                if (dbCreated)
                {
                    DateTime controlTime = DateTime.Now;
                    // Keeps pumping messages and retrying Open until it succeeds or 60 seconds
                    // pass. If it never opens, the update below throws and is shown as an error,
                    // and the method returns false.
                    while (!(dbConnection.State == ConnectionState.Open) && !(DateTime.Now > controlTime.AddSeconds(60)))
                    {
                        Application.DoEvents();

                        try
                        {
                            dbConnection.Open();
                        }
                        catch
                        {
                        }
                    }

                    using (DbCommand command = C_DataModul.CreateDbCommand(string.Format("Update Table_VersionDB Set VerDB_VersionClient='{0}'", Application.ProductVersion), dbConnection))
                    {
                        command.ExecuteNonQuery();
                    }

                    result = true;
                }
                else
                {
                    result = false;
                    Program.AfterStartStateActual = Program.AfterStartState.BadConnection;
                    DialogResult dlgResult = TalsaNix.I_MessageBox.Show(TalsaNix.Properties.Resources.BadConnectionToMSSQL,
    TalsaNix.Properties.Resources.Question, MessageBoxButtons.YesNo);
                    if (dlgResult == DialogResult.Yes)
                    {
                        try
                        {
                            Process.Start(TalsaNix.Properties.Resources.URL_HelpMSSql);
                        }
                        catch (Exception exHelp)
                        {
                            C_Exception.ShowException(exHelp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
            return result;
        }
               

        #region Internal private classes

        /// <summary>
        /// Returns the GUID as 32 hex digits without hyphens, or null for Guid.Empty.
        /// </summary>
        public static string GetGuidStr(Guid guid)
        {
            return GetGuidStr(guid, null);
        }

        /// <param name="emtyValue">Pokud je Guid Prezdny tato hodonota bude vracena. Default null</param>
        public static string GetGuidStr(Guid guid, string emtyValue)
        {
            // Guid.Empty returns emtyValue; any other GUID uses the "N" format, for example
            // "0f8fad5bd9cb469fa16570867728950e".
            string guidStr = emtyValue;
            if (guid != Guid.Empty)
            {
                guidStr = guid.ToString("N");
            }
            return guidStr;
        }

        /// <summary>
        /// Turns a 64-bit ID into its decimal text, or into emtyValue when it is 0, in the same way
        /// as GetGuidStr does for an empty GUID.
        /// </summary>
        public static string GetLongStr(Int64 guid, string emtyValue = null)
        {
            string guidStr = emtyValue;
            if (guid != 0)
            {
                guidStr = guid.ToString();
            }
            return guidStr;
        }

        /// <summary>
        /// Holds fixed per-installation limits. The daily e-mail limit is 250 and cannot be changed
        /// at run time.
        /// </summary>
        public static class C_Limitations
        {
            private static int _maxEmailsPerDay = 250;

            public static int MaxEmailsPerDay
            {
                get { return _maxEmailsPerDay; }
            }
        }

        /// <summary>
        /// Copies every writable, non-auto-increment column from currentRow to newRow by column
        /// name. Read-only and auto-increment columns keep whatever value newRow already has.
        /// newRow must have every copied column name.
        /// </summary>
        public static void CopyDataRowView(DataRowView currentRow, DataRowView newRow)
        {
            foreach (DataColumn column in currentRow.DataView.Table.Columns)
            {
                if (!column.ReadOnly && !column.AutoIncrement)
                {
                    newRow[column.ColumnName] = currentRow[column.ColumnName];
                }
            }
        }

        /// <summary>
        /// Detects whether the file was installed or replaced since the last check by comparing its
        /// creation time with the time stored under "InstallTime_" plus its file name. On a newer
        /// file it stores the creation time plus one second and returns true; later calls for the
        /// same file return false. A missing file or any error returns false.
        /// </summary>
        public static bool CheckNewInstallation(string filePathToCheck)
        {
            bool result = false;
            try
            {
                if (File.Exists(filePathToCheck))
                {
                    try
                    {
                        string fileName = Path.GetFileName(filePathToCheck);
                        DateTime creationTime = File.GetCreationTime(filePathToCheck);
                        string installTimeKey = "InstallTime_" + fileName;
                        string lastInstallTimeText = C_Functions.GetUserValueString(installTimeKey, DateTime.MinValue.ToString());
                        DateTime lastInstallTime = DateTime.MinValue;
                        // An unparsable stored value leaves lastInstallTime at DateTime.MinValue,
                        // so any existing file counts as new.
                        DateTime.TryParse(lastInstallTimeText, out lastInstallTime);
                        if (creationTime.CompareTo(lastInstallTime) > 0)
                        {
                            // Adding one second makes the stored time strictly later than the
                            // creation time. A later check of the unchanged file then fails the
                            // "greater than" test and returns false.
                            C_Functions.SetUserValue("InstallTime_" + fileName, creationTime.AddSeconds(1));
                            result = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
            return result;
        }

        /// <summary>
        /// Parses the HTML and passes the src attribute of each img element to the handler below,
        /// which rewrites relative image paths into local file paths under the data folder.
        /// </summary>
        public static string InsertImagesToHtml(string scriptSource)
        {
            SoldeDex.C_HtmlParser htmlParser = new SoldeDex.C_HtmlParser(null);
            htmlParser.OnHtmlAttribute += new SoldeDex.C_HtmlParser.HtmlAttributeHandler(htmlParser_OnHtmlAttributeScript);
            return htmlParser.ParseHtml(scriptSource, "img", "src", false);
        }

        /// <summary>
        /// Leaves absolute URIs untouched and resolves relative ones against DataPath\images. For
        /// example, "logo.png" becomes the local path of DataPath\images\logo.png. Any error leaves
        /// the attribute value as it was.
        /// </summary>
        public static void htmlParser_OnHtmlAttributeScript(object sender, SoldeDex.C_HtmlParser.C_HtmlParserEvent e)
        {
            try
            {
                Uri uri = new Uri(e.AttrValue, UriKind.RelativeOrAbsolute);
                if (!uri.IsAbsoluteUri)
                {
                    uri = new Uri(DataPath + "\\images\\" + uri.OriginalString, UriKind.RelativeOrAbsolute);
                    e.AttrValue = uri.LocalPath;
                }
            }
            catch
            {
            }
        }

        public static void UpdateDatabaseIfRequired(DbConnection dbConnection)
        {
            try
            {
                try
                {
                    if (dbConnection != null && dbConnection.State != ConnectionState.Open)
                    {
                        dbConnection.Open();
                    }
                }
                catch
                {
                }

                if (dbConnection.State == ConnectionState.Open)
                {
                    C_Database.CurrentDatabaseVersion = C_DataModul.GetDatabaseVersion(dbConnection, new Version("0.0.0.1"));
                    if (C_Database.CurrentDatabaseVersion < C_Database.RequiredDatabaseVersion)
                    {
                        // The stat code defaults to "SMT" and is replaced by the main form's stat
                        // value when there is one. It is part of the backup file name.
                        string statCode = "SMT";
                        C_UsLib.C_AppInfo.TStatValue statValue = Program.FormMain.GetStatValue();
                        if (statValue != null)
                        {
                            statCode = statValue.Code;
                        }
                        string backupFileName = DataPathUpgradeBackup + string.Format("UsSenderMaticBackup_{0}_", statCode)
                            + C_Database.CurrentDatabaseVersion.ToString().Replace(".", "_") + ".FBK";

                        switch (_applicationType)
                        {
                            case ApplicationTypeEnum.Enterprise:
                            case ApplicationTypeEnum.EnterpriseWeb:
                            case ApplicationTypeEnum.NGO:
                                // Server editions keep only the file name. DataPathUpgradeBackup
                                // is empty for them anyway, so the backup path is relative.
                                backupFileName = Path.GetFileName(backupFileName);
                                break;
                        }

                        FormConnecting frmInfo = new FormConnecting();
                        try
                        {
                            try
                            {
                                frmInfo.labelText.Text = TalsaNix.Properties.Resources.DatabaseUpdate;
                                frmInfo.TopMost = true;
                                frmInfo.Show();
                                frmInfo.Update();

                                // An existing backup, for example one left by an earlier failed
                                // upgrade, is kept and not overwritten, so it still holds the
                                // state before that first attempt.
                                if (!File.Exists(backupFileName))
                                {
                                    try
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(backupFileName));
                                    }
                                    catch
                                    {
                                    }
                                    C_DataModul.BackupDatabase(dbConnection, backupFileName);
                                }

                                string updateSql = C_Database.GetUpdateSql(C_Database.CurrentDatabaseVersion, C_Database.RequiredDatabaseVersion);
                                // The update script runs on a separate cloned connection. The
                                // original stays available for the restore in the catch block.
                                DbConnection updateConnection = C_DataModul.CloneDbConnection(dbConnection, -1);
                                try
                                {
                                    List<Exception> errors = C_DataModul.ExecuteScriptFirebird(updateConnection as FbConnection, updateSql);
                                    if (errors.Count > 0)
                                    {
                                        // Only the first script error is wrapped into the thrown
                                        // upgrade-failure exception, but any error aborts the
                                        // upgrade before the version is stamped.
                                        throw new Exception(TalsaNix.Properties.Resources.UpgradeDBFailure, errors[0]);
                                    }
                                    C_DataModul.SetDatabaseVersion(updateConnection, C_Database.RequiredDatabaseVersion,
                                        new Version(Application.ProductVersion));
                                }
                                finally
                                {
                                    try
                                    {
                                        updateConnection.Close();
                                    }
                                    catch
                                    {
                                    }
                                }

                                try
                                {
                                    // The backup is deleted only after a successful upgrade. A
                                    // failed upgrade leaves it in place.
                                    File.Delete(backupFileName);
                                }
                                catch
                                {
                                }
                            }
                            catch
                            {
                                // Any failure in the backup, the script or the version stamp
                                // restores the backup into DataPath and then rethrows the original
                                // exception.
                                C_DataModul.RestoreDatabase(dbConnection, backupFileName, DataPath, null);
                                throw;
                            }
                        }
                        finally
                        {
                            frmInfo.Close();
                            frmInfo.Dispose();
                            Application.DoEvents();
                        }
                    }
                }
            }
            finally
            {
                if (dbConnection.State == ConnectionState.Open)
                {
                    dbConnection.Close();
                }
            }
        }

        private static string _UpgradeBackupFolder = "\\BackupUpgrade\\";
        private static bool _logedIn = true;
        private static Exception _connectionError = null;

        private static string _databaseName = "EvraLiaSenderMaticDB_FB40";
        private static string _databaseNameTemplate = "DbNes_Template.MDF";
        private static string _databaseFileName = "EvraLiaSenderMaticDB_FB40.FDB";

        /// <summary>
        /// Resolves to the common application data folder, then the company name, then the product
        /// name. DatabasePath, DefaultBackupPath and the upgrade backup folder are all built from
        /// it.
        /// </summary>
        private static string _dataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Application.CompanyName + "\\" + Application.ProductName;
        private static string _dataPathEma = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Application.CompanyName + "\\TalsaNix";
       
        /// <summary>
        /// Folder under the install directory that holds the SQL Server Compact template copied by
        /// CreateLocalConnection.
        /// </summary>
        private static string _dataPathTemp = Application.StartupPath + "\\AppData";

        /// <summary>
        /// Computed once from the initial _dataPath, so assigning DataPath later does not move the
        /// log file.
        /// </summary>
        private static string _localLogFile = _dataPath + "\\LogFile.txt";

        private static ApplicationTypeEnum _applicationType = ApplicationTypeEnum.Professional;
        private static bool _autodetectServer = true;
        private static bool _localServer = true;
        /// <summary>
        /// Allows CreateDefaultConnectionString to scan instances once. It is reset by that scan
        /// and set again by CreateLocalConnection.
        /// </summary>
        private static bool _autoDetectConnectionString = true;

        private static string _connectionUserName = null;
        private static string _connectionPassword = null;
        private static string _loginUserName = null;
        private static string _loginPassword = null;

        private static bool _rememberPassword = false;
        private static bool _windowsStartUp = false;
        private static bool _firstTime = true;

        /// <summary>
        /// Runs CheckNewInstallation on the running executable once, when the class is initialised,
        /// which also records its creation time for later runs.
        /// </summary>
        private static bool _isNewInstallation = CheckNewInstallation(Application.ExecutablePath);

        private static string _msSqlInstallPath = null;
        #endregion

        /// <summary>
        /// Cache for GetDefaultConnectionString. It is overwritten by every call to that method,
        /// including calls that pass an explicit database name.
        /// </summary>
        private static string _defaultConnectionStringCached = null;
        /// <summary>
        /// Password-free string saved by the ConnectionString setter. Once it is set, the getter no
        /// longer reads the stored value.
        /// </summary>
        private static string _connectionStringCached = null;
        private static string[] _serverInstances = null;

        private static DateTime _internetTime = DateTime.MinValue;
        private static DateTime _internetLocalStartTime = DateTime.MinValue;
        private static System.TimeSpan _internetDeltaTime = System.TimeSpan.MinValue;
        private static System.TimeSpan _timeMoveHours = System.TimeSpan.MinValue;
        /// <summary>
        /// Starts at the start-up date, so the internet date is refreshed again after midnight once
        /// it has been fetched.
        /// </summary>
        private static DateTime _lastInternetTime = DateTime.Now;

        private static System.Globalization.CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        private static System.Globalization.CultureInfo _cultureUI = System.Threading.Thread.CurrentThread.CurrentUICulture;

        /// <summary>
        /// Only Trial, Free, Professional, ProfessionalWeb, Enterprise, EnterpriseWeb and NGO are
        /// handled by the branches in this class. Any other value gets the local-server and
        /// local-credential defaults where a branch has a default, and no handling where it has
        /// none.
        /// </summary>
        public enum ApplicationTypeEnum { Trial, Free, Professional, ProfessionalWeb, Enterprise, EnterpriseWeb, NGO, Prof, ProPlus, Pro, Business, Utility, Basic, Plus, Unlimited, Server, Desktop, Template, Sender, SenderXM, WithoutSim, SenderReseller, MassMailer, MassMailerNeverRun, MassMailerNotVerified, MassMailerNotExpired }
    }
}

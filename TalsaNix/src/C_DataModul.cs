/*
 * Gives the program one gateway to a Firebird or SQL Server database. The connection string sets a
 * static database type and the instance connection. The Fill, Update and Execute methods build
 * provider-specific adapters, commands and parameters by testing the connection's concrete type.
 * The nested C_ServerDifference produces dialect-specific SQL, including the campaign recipient
 * query and SQL Server row paging. Static helpers back up, restore, copy, create and drop
 * databases, run Firebird scripts statement by statement, and keep the version row in
 * TABLE_VERSIONDB. ExecuteBackground runs a delegate on a BackgroundWorker while pumping UI
 * messages, and because the database type is static, setting ConnectionString on one instance
 * changes it for all.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using FirebirdSql;
using FirebirdSql.Data.FirebirdClient;
using System.Data.Common;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.ComponentModel;
using FirebirdSql.Data.Services;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Security.Cryptography;
using System.Management.Instrumentation;
using QuavoNex;
using Data = QuavoNex;
using System.ServiceModel;

namespace TalsaNix
{
    public class C_DataModul
    {
        /// <summary>
        /// Provider kinds. MsSqlCompact is only ever chosen from an .sdf file name in the
        /// ConnectionString setter. Neither that setter, Open nor CreateDbConnection builds a
        /// connection for it, so all three leave the connection null.
        /// </summary>
        public enum DatabaseTypeEnum { MsSqlCompact = 0, MsSqlServer = 1, Firebird = 2 };

        /// <summary>
        /// Seconds, so 600 is ten minutes. The ConnectionString setter writes it into SQL Server
        /// connection strings as Connect Timeout, and Fill(DbConnection, DataTable, ...) uses it as
        /// the command timeout.
        /// </summary>
        static int _connectionTimeout = 600;
        /// <summary>
        /// Sixty seconds, exposed read-only through MinConnectionTimeout; nothing in this class
        /// assigns it.
        /// </summary>
        static int _minConnectionTimeout = 60;

        #region members
        /// <summary>
        /// Holds the string as last given, except for SQL Server, where the setter stores the
        /// builder's normalized form with the connect timeout replaced.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Both are filled only by the SQL Server branch of the ConnectionString setter, from the
        /// builder's Data Source and its file-name part. Under the Firebird type they stay null,
        /// which skips the .sdf detection.
        /// </summary>
        private string _databasePath;
        private string _databaseName;
        /// <summary>
        /// The instance's own connection. The DbConnection getter probes and repairs it before
        /// handing it out, and Close sets it to null so the next Open builds a fresh one from
        /// ConnectionString.
        /// </summary>
        DbConnection _dbConnection;
        /// <summary>
        /// Static, so every instance and every static factory such as CreateDbConnection share it.
        /// It starts as Firebird, and only the ConnectionString setter changes it.
        /// </summary>
        static DatabaseTypeEnum _databaseType = DatabaseTypeEnum.Firebird;
        #endregion members
     
        #region class ExecuteBackgroundData
        /// <summary>
        /// Carries one delegate call from the calling thread to a BackgroundWorker and back. The
        /// method and its arguments go in, Result and Exception come out, and the caller's cultures
        /// travel along so the worker formats numbers and dates the same way.
        /// </summary>
        public class ExecuteBackgroundData
        {
            #region constructor
            /// <summary>
            /// waitForCompleted decides whether ExecuteBackground pumps messages until the worker
            /// ends. pars may be null for a method without parameters, which DynamicInvoke accepts.
            /// </summary>
            public ExecuteBackgroundData(Delegate method, object[] pars = null, bool waitForCompleted = true)
            {
                _method = method;
                _pars = pars;
                _waitForCompleted = waitForCompleted;
            }
            #endregion constructor
            #region members
            Delegate _method;
            object[] _pars;
            object result;
            Exception _exception;
            bool _waitForCompleted = true;
            /// <summary>
            /// Field initializers run in the constructor, so these capture the cultures of the
            /// thread that creates the object, not of the worker that later runs the method.
            /// </summary>
            private CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
            private CultureInfo _cultureUI = Thread.CurrentThread.CurrentUICulture;
            #endregion members
            #region props
            public CultureInfo Culture { get { return _culture; } set { _culture = value; } }
            public CultureInfo CultureUI { get { return _cultureUI; } set { _cultureUI = value; } }
            public bool WaitForCompleted { get { return _waitForCompleted; } set { _waitForCompleted = value; } }
            public object[] Pars { get { return _pars; } }
            public Delegate Method { get { return _method; } }
            /// <summary>
            /// Set by the worker when the delegate throws, and ExecuteBackground rethrows it on the
            /// calling thread. DynamicInvoke wraps what the target throws, so this is normally a
            /// TargetInvocationException with the method's own exception as InnerException.
            /// </summary>
            public Exception Exception { get { return _exception; } set { _exception = value; } }
            public object Result { get { return result; } set { result = value; } }
            #endregion props
        }
        #endregion class ExecuteBackgroundData

        public C_DataModul()
        {
        }
        /// <summary>
        /// Closes the connection when the object is collected. Everything is swallowed because an
        /// exception escaping a finalizer ends the process.
        /// </summary>
        ~C_DataModul()
        {
            try
            {
                if (_dbConnection != null) _dbConnection.Close();
            }
            catch { }
        }
        /// <summary>
        /// Goes through the ConnectionString setter rather than the field, so that type detection
        /// and connection creation run.
        /// </summary>
        public C_DataModul(string connectionString)
            : this()
        {
            ConnectionString = connectionString;
        }
        #region props

        /// <summary>
        /// ExecuteBackgoundData is replaced by the completion handler with the data object of the
        /// last finished background call.
        /// </summary>
        public bool ExecuteBackgroundIsBusy { get => _executeBackgroundIsBusy; set => _executeBackgroundIsBusy = value; }
        public ExecuteBackgroundData ExecuteBackgoundData { get => _executeBackgoundData; set => _executeBackgoundData = value; }
        public static int MinConnectionTimeout { get => _minConnectionTimeout; }

        public string ConnectionString
        {
            get { return _connectionString; }
            // Never throws to the caller: any failure is shown through C_Exception.ShowException,
            // and by then the raw value is already stored. Only an instance without a connection
            // gets one here; an existing connection keeps its old string.
            set
            {
                try
                {
                    _connectionString = value;
                    // The string is parsed as SQL Server only when the static type is already
                    // MsSqlServer; under the default Firebird type it is stored unchanged and an
                    // FbConnection is created. Example: with type MsSqlServer and a Data Source
                    // ending in App.sdf, _databaseName becomes App.sdf, the type switches to
                    // MsSqlCompact, and no connection is created.
                    if (DatabaseType == DatabaseTypeEnum.MsSqlServer)
                    {
                        try
                        {
                            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(value);
                            _databasePath = b.DataSource;
                            _databaseName = Path.GetFileName(_databasePath);
                            // Any timeout in the given string is overwritten with
                            // ConnectionTimeout, so every SQL Server connection built from this
                            // string waits up to 600 seconds to connect.
                            b.ConnectTimeout = ConnectionTimeout;
                            _connectionString = b.ConnectionString;
                        }
                        catch
                        {
                            throw;
                        }
                        _databaseType = DatabaseTypeEnum.MsSqlServer;
                    }
                    // Chooses between MsSqlCompact and MsSqlServer by the extension of the Data
                    // Source file name, compared in lower case, so App.SDF also counts as compact.
                    if (_databaseName != null)
                    {
                        if (Path.GetExtension(_databaseName).ToLower() == ".sdf")
                        {
                            _databaseType = DatabaseTypeEnum.MsSqlCompact;
                        }
                        else
                        {
                            _databaseType = DatabaseTypeEnum.MsSqlServer;
                        }
                    }
                    if (_dbConnection == null)
                    {
                        if (_databaseType == DatabaseTypeEnum.MsSqlServer) _dbConnection = new SqlConnection(ConnectionString);
                        if (_databaseType == DatabaseTypeEnum.Firebird) _dbConnection = new FbConnection(ConnectionString);
                    }
                }
                catch (Exception e)
                {
                    C_Exception.ShowException(e);
                }
            }
        }
        /// <summary>
        /// The getter runs RepairConnectionIfNeeded on every read, so the connection handed out may
        /// have just been closed and reopened. The setter also points _serverDifference at the same
        /// connection.
        /// </summary>
        public DbConnection DbConnection
        {
            get { RepairConnectionIfNeeded(_dbConnection); return _dbConnection; }
            set { _dbConnection = value; _serverDifference.DbConnection = _dbConnection; }
        }
        /// <summary>
        /// Reading ServerVersion on an open connection is the health probe. If it throws, that
        /// connection's pool is cleared, the connection is closed and, if it had been open, opened
        /// again. A closed connection is never probed, and errors during repair are swallowed,
        /// including the NullReferenceException a null argument causes, so the call does not throw.
        /// </summary>
        public static void RepairConnectionIfNeeded(DbConnection dbConnection)
        {
            bool repairConnectionIsNeeded = false;
            try
            {
                if (dbConnection.State == ConnectionState.Open)
                {
                    // The value is discarded; the read only serves to raise an exception on a
                    // broken link.
                    string serverVersion = dbConnection.ServerVersion;
                }
            }
            catch
            {
                repairConnectionIsNeeded = true;
            }
            try
            {
                if (repairConnectionIsNeeded)
                {
                    // Captured before Close, since Close changes the state and the decision to
                    // reopen would otherwise be lost.
                    ConnectionState connectionState = dbConnection.State;
                    if (dbConnection is FbConnection)
                    {
                        // Clearing the pool first keeps Close from returning the broken physical
                        // connection to the pool, where the next Open would pick it up again.
                        FbConnection.ClearPool(dbConnection as FbConnection);
                        dbConnection.Close();
                    }
                    if (dbConnection is SqlConnection)
                    {
                        SqlConnection.ClearPool(dbConnection as SqlConnection);
                        dbConnection.Close();
                    }
                    if (connectionState == ConnectionState.Open)
                    {
                        dbConnection.Open();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the static DatabaseType, so it follows the last ConnectionString set on any
        /// instance. A null or empty string gives an unconfigured connection whose string must be
        /// set before Open. MsSqlCompact and any other type return null.
        /// </summary>
        public static DbConnection CreateDbConnection(string connectionString = null)
        {
            DbConnection result = null;
            switch (DatabaseType)
            {
                case DatabaseTypeEnum.MsSqlServer:
                    if (!string.IsNullOrEmpty(connectionString))
                    {
                        result = new SqlConnection(connectionString);
                    }
                    else
                    {
                        result = new SqlConnection();
                    }
                    break;
                case DatabaseTypeEnum.Firebird:
                    if (!string.IsNullOrEmpty(connectionString))
                    {
                        result = new FbConnection(connectionString);
                    }
                    else
                    {
                        result = new FbConnection();
                    }
                    break;
                case DatabaseTypeEnum.MsSqlCompact:
                    break;
                default:
                    break;
            }
            return result;
        }

        public static int ConnectionTimeout { get => _connectionTimeout; }

        /// <summary>
        /// Chooses the provider from C_Data.DatabaseType, not from this class's static type. When
        /// neither provider applies and no connection exists, the connection stays null and the
        /// state check throws a NullReferenceException.
        /// </summary>
        public void Open()
        {
            if (_dbConnection == null)
            {
                if (C_Data.DatabaseType == DatabaseTypeEnum.MsSqlServer)
                {
                    _dbConnection = new SqlConnection(ConnectionString);
                }
                if (C_Data.DatabaseType == DatabaseTypeEnum.Firebird)
                {
                    _dbConnection = new FbConnection(ConnectionString);
                }
            }
            // Only a Closed connection is opened; an Open one is left as it is, so calling Open
            // twice does no harm.
            if (_dbConnection.State == ConnectionState.Closed)
            {
                _dbConnection.Open();
            }
        }
        /// <summary>
        /// Dropping the reference means the next Open builds a new connection from
        /// ConnectionString, which is how ReOpen picks up a changed string.
        /// </summary>
        public void Close()
        {
            if (_dbConnection != null)
            {
                if (_dbConnection.State == ConnectionState.Open)
                {
                    _dbConnection.Close();
                }
            }
            _dbConnection = null;
        }
        /// <summary>
        /// Builds a new, unopened connection of the same provider from the source's connection
        /// string. A non-negative newTimeOut replaces the connect timeout; for example,
        /// CloneDbConnection(c, 30) yields Connect Timeout=30. If the builder rejects the string,
        /// the original string is used. A null source or another provider type returns null.
        /// </summary>
        public static DbConnection CloneDbConnection(DbConnection dbConnection, int newTimeOut = -1)
        {
            DbConnection clonedDbConnection = null;
            if (dbConnection != null)
            {
                string connectionString = dbConnection.ConnectionString;
                if (dbConnection is SqlConnection)
                {
                    try
                    {
                        if (newTimeOut >= 0)
                        {
                            SqlConnectionStringBuilder conStringBuilder = new SqlConnectionStringBuilder(connectionString);
                            conStringBuilder.ConnectTimeout = newTimeOut;
                            connectionString = conStringBuilder.ConnectionString;
                        }
                    }
                    catch { }
                    clonedDbConnection = new SqlConnection(connectionString);
                }
                if (dbConnection is FbConnection)
                {
                    try
                    {
                        if (newTimeOut >= 0)
                        {
                            FbConnectionStringBuilder conStringBuilder = new FbConnectionStringBuilder(connectionString);
                            conStringBuilder.ConnectionTimeout = newTimeOut;
                            connectionString = conStringBuilder.ConnectionString;
                        }
                    }
                    catch { }
                    clonedDbConnection = new FbConnection(connectionString);
                }
            }
            return clonedDbConnection;
        }
        public void ReOpen()
        {
            Close();
            Open();
        }
        public static DatabaseTypeEnum DatabaseType { get { return _databaseType; } }
        public string DatabaseName { get { return _databaseName; } }
        public string DatabasePath { get { return _databasePath; } }
        /// <summary>
        /// Created together with the instance, so its server type is fixed at that moment. The
        /// DbConnection setter keeps its connection in step with this class.
        /// </summary>
        private C_ServerDifference _serverDifference = new C_ServerDifference();
        public C_ServerDifference ServerDifference { get { return _serverDifference; } }
        /// <summary>
        /// Produces SQL text that differs between Firebird and SQL Server. Every member branches on
        /// _serverType, and anything that is not Firebird gets the SQL Server form.
        /// </summary>
        public class C_ServerDifference
        {


            public DbConnection DbConnection { get { return _dbConnection; } set { _dbConnection = value; } }
            /// <summary>
            /// String concatenation operator for building SQL: '||' for Firebird, '+' otherwise.
            /// </summary>
            public string PlusOperator
            {
                get
                {
                    if (_serverType == DatabaseTypeEnum.Firebird) return "||";
                    return "+";
                }
            }
            /// <summary>
            /// SQL expression for the server's current time. GetServerTime selects it, but for a
            /// Firebird connection GetServerTime uses its own statement, because a Firebird SELECT
            /// needs a FROM clause.
            /// </summary>
            public string DateTime
            {
                get
                {
                    if (_serverType == DatabaseTypeEnum.Firebird) return "current_timestamp";
                    return "GetDate()";
                }
            }
            /// <summary>
            /// Read once from C_Data.DatabaseType at construction; later changes of that type do
            /// not reach an existing instance.
            /// </summary>
            private DatabaseTypeEnum _serverType = C_Data.DatabaseType;

            private DbConnection _dbConnection;
            /// <summary>
            /// Only Firebird has a campaign query. For any other server type the result is null, so
            /// callers must cope with a null SQL string.
            /// </summary>
            public string RunCampaignSql(
                    long campaignGuid, string subsListsGuids, bool checkIsSent, C_SentMessage.SentTypeEnum sentType,
                    int startRecord, int blockSize, string SQLWhere, bool onlyCount = false, bool onlyGuid = false
                )
            {
                if (_serverType == DatabaseTypeEnum.Firebird)
                {
                    return SqlRunCampaignFirebird(campaignGuid, subsListsGuids, checkIsSent, sentType, startRecord, blockSize, SQLWhere, onlyCount, onlyGuid);
                }
                return null;
            }
            /// <summary>
            /// Static, so it reaches the query builder through Program.DataModul rather than
            /// through the instance it was called from. It asks for recipients still to send to
            /// (toSend true, no subscriber-list filter), ordered by e-mail and paged by startRecord
            /// and blockSize. When onlyGuin is set it selects SF.Subs_Guin.
            /// </summary>
            static string SqlRunCampaignFirebird
                (
                    long campaignGuin, string subsListsGuins, bool checkIsSent, C_SentMessage.SentTypeEnum sentType,
                    int startRecord, int blockSize, string sqlWhere, bool onlyCount, bool onlyGuin
                )
            {
                string orderBy = "SF.Subs_Email";

                string fields = "*";
                if (onlyGuin) fields = "SF.Subs_Guin";

                return Program.DataModul.ServerDifference.CampaignAddressPreviewSQL(campaignGuin, fields, sqlWhere, orderBy, null, true, onlyCount, startRecord, blockSize);
            }
            /// <summary>
            /// Builds the Firebird recipient query of a campaign from one of two templates. The
            /// placeholders are {0} campaign id, {1} select list after SF., {2} extra filter, {3}
            /// ORDER BY and {4} FIRST/SKIP clause. countOnly wraps the result in a count.
            /// </summary>
            public string CampaignAddressPreviewSQL
                    (
                        long campaignGuin, string fields, string where, string orderBy
                        , string subcribeListsGuins = "", bool toSend = true
                        , bool countOnly = false, int startRecord = 0, int maxRecords = int.MaxValue
                    )
            {
                string sql = "";
                string fields2 = "*";
                string sqlSending = @"
select {4} SF.{1} from (
select distinct S.subs_email
      from TABLE_SUBSCRIBERLISTBIND SBL
      join TABLE_SUBSCRIBERBIND SB on SB.SUBSB_SUBSCRIBERLIST_GUIN = SBL.SUBSLB_SUBSCRIBERLIST_GUIN
      join TABLE_SUBSCRIBER S on S.SUBS_GUIN = SB.SUBSB_SUBSCRIBER_GUIN
      where SBL.SUBSLB_CAMPAIGN_GUIN = {0}
      ) S1
      join table_subscriber SF on S1.subs_email = SF.subs_email
where 1 = 1
      {2}
      and
      not exists(select UNSUB_GUIN
                 from TABLE_UNSUBSCRIBE
                 where UNSUB_EMAIL = S1.SUBS_EMAIL) and
      not exists(select SENTM_ID
                 from TABLE_SENTMESSAGE
--                 where SENTM_CAMPAIGN_GUIN = SUBSLB_CAMPAIGN_GUIN and
                 where SENTM_CAMPAIGN_GUIN = {0} and
                       SENTM_EMAIL = S1.SUBS_EMAIL and SentM_Sent = 1) and
      not exists(select BLOCK_GUIN
                 from TABLE_BLOCKLIST
                 where (BLOCK_DOMAIN = 1 and
                       substring(S1.SUBS_EMAIL from position('@' in S1.SUBS_EMAIL)) = '@' || BLOCK_ADDRESS)
                       or (BLOCK_ADDRESS = S1.SUBS_EMAIL))
       and SUBS_RETURNCOUNT < 4
 {3}
";
                // Recipients already sent: distinct e-mails with a sent message for the campaign,
                // joined to their subscriber rows. No unsubscribe, block or return checks apply
                // here.
                string sqlReSending = @"
select {4} SF.{1} from (
select distinct sentm_email from table_sentmessage SM 
      where sentm_campaign_guin = {0}
        and SM.sentm_sent = 1
      ) S1
      join table_subscriber SF on S1.sentm_email = SF.subs_email
where 1 = 1 {2}
{3}
";

                // Wrapping the caller's condition in parentheses keeps an OR inside it from
                // escaping the template's AND chain.
                string whereFilter = "";
                if (!string.IsNullOrEmpty(where))
                {
                    whereFilter = " AND (" + where + ") ";
                }

                string orderBySql = "";
                if (!string.IsNullOrWhiteSpace(orderBy))
                {
                    orderBySql = string.Format(" Order by {0}", orderBy);
                }

                // FIRST n SKIP m is Firebird paging and sits right after SELECT. Example:
                // maxRecords 100 and startRecord 200 give ' first 100 skip 200 ', which is rows
                // 201 to 300. With maxRecords at int.MaxValue no clause is added and startRecord
                // has no effect. countOnly drops both paging and ordering, since a count needs
                // neither.
                string first_limit = "";
                if (countOnly)
                {
                    orderBySql = "";
                }
                else if ((maxRecords != int.MaxValue))
                {
                    first_limit = string.Format(" first {0} skip {1} ", maxRecords, startRecord);
                }
                // The caller's filter is applied only to the sending query; the resend query
                // always runs unfiltered.
                if (toSend)
                {
                    sql = string.Format(sqlSending, campaignGuin, fields2, whereFilter, orderBySql, first_limit);
                }
                else
                {
                    whereFilter = "";
                    sql = string.Format(sqlReSending, campaignGuin, fields2, whereFilter, orderBySql, first_limit);
                }
                // The query becomes a derived table, as in ' Select count(*) from (select ... SF.*
                // from ...)', returning one row with the number of recipients.
                if (countOnly)
                {
                    sql = string.Format(" Select count(*) from ({0})", sql);
                }
                return sql;
            }

            /// <summary>
            /// Pages a query for SQL Server with ROW_NUMBER. Firebird text is returned unchanged,
            /// because its paging comes from FIRST/SKIP in the query itself. Without paging
            /// (startRecord 0, maxRecords int.MaxValue) the SQL is returned as given.
            /// </summary>
            public string SqlFromTo(string originalSql, int startRecord, int maxRecords)
            {
                string sql = originalSql;
                if (_serverType == DatabaseTypeEnum.Firebird)
                {
                    return sql;
                }
                if (startRecord > 0 | maxRecords != int.MaxValue)
                {
                    // The two numbers go straight into BETWEEN as row numbers. Example: 'select a
                    // from t order by a' with startRecord 10 and maxRecords 20 becomes
                    // ROW_NUMBER() OVER (ORDER BY  a ) over the select without its ORDER BY,
                    // filtered by RowNum BETWEEN 10 AND 20.
                    sql = @"SELECT * FROM (
	                           SELECT ROW_NUMBER() OVER (ORDER BY {1}) AS RowNum,*  
	                           FROM ({0}) AS S1) AS S2 
                               WHERE RowNum BETWEEN {2} AND {3} ORDER BY RowNum ";
                    string select = originalSql;
                    string orderBy = "";
                    string strOrderBy = "ORDER BY";
                    // The last ORDER BY, found case-insensitively, is moved into the OVER clause
                    // and cut from the inner query, because SQL Server rejects ORDER BY in a
                    // derived table that has no TOP.
                    int index = select.LastIndexOf(strOrderBy, StringComparison.CurrentCultureIgnoreCase);
                    if (index < 0) { orderBy = " 0 "; index = select.LastIndexOf(strOrderBy, StringComparison.CurrentCultureIgnoreCase); }
                    else
                    {
                        orderBy = " " + originalSql.Substring(index + strOrderBy.Length) + " ";
                        select = originalSql.Substring(0, index);
                    }
                    // Collapses the template's tabs and pairs of spaces in a single pass. This
                    // only tidies the text and does not change what the query does.
                    sql = sql.Replace("\t", " ").Replace("  ", " ");
                    sql = string.Format(sql, select, orderBy, startRecord, maxRecords);
                }
                return sql;
            }
        }

        #endregion props
        #region transactions
        /// <summary>
        /// Goes through the DbConnection property, so a broken connection is repaired first. The
        /// connection must be open for BeginTransaction to succeed, and without a connection the
        /// result is null.
        /// </summary>
        public DbTransaction BeginTransaction()
        {
            if (DbConnection != null)
            {
                return DbConnection.BeginTransaction();
            }
            return null;
        }
        #endregion transactions
        #region Select statements
        public DataTable Fill(DataTable tabResult, string sql, DbTransaction dbTransaction = null, int startRecord = 0, int maxRecords = int.MaxValue)
        {
            return Fill(DbConnection, tabResult, sql, dbTransaction, startRecord, maxRecords);
        }
        /// <summary>
        /// Reuses the caller's table after Clear, which drops rows but keeps columns and
        /// constraints, or makes a new table when null is passed. Commands get the 600-second
        /// ConnectionTimeout. Errors propagate, and the adapter is disposed either way.
        /// </summary>
        public DataTable Fill(DbConnection dbConnection, DataTable tabResult, string sql, DbTransaction dbTransaction = null, int startRecord = 0, int maxRecords = int.MaxValue)
        {
            if (tabResult == null)
            {
                tabResult = new DataTable();
            }
            else
            {
                tabResult.Clear();
            }
            DbDataAdapter adapter = PrepareFill(dbConnection, sql, null, dbTransaction);
            try
            {
                adapter.SelectCommand.CommandTimeout = ConnectionTimeout;
                // The paged Fill overload still reads the skipped rows from the server and drops
                // them on the client. Example: startRecord 50 and maxRecords 25 load the 51st to
                // 75th rows of the result.
                if ((startRecord > 0) | (maxRecords < int.MaxValue))
                {
                    adapter.Fill(startRecord, maxRecords, tabResult);
                }
                else
                {
                    adapter.Fill(tabResult);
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
                    adapter.Dispose();
                    adapter = null;
                }
                catch { }
            }
            return tabResult;
        }
        public DataSet Fill(DataSet dsResult, string sql, string tableMapping, DbTransaction dbTransaction = null)
        {
            return Fill(DbConnection, dsResult, sql, tableMapping, dbTransaction);
        }
        /// <summary>
        /// tableMapping names the result tables, for example 'Table=Orders;Table1=Lines'. Every
        /// error, including a failed query or connection, is swallowed, so the returned DataSet may
        /// be empty or only partly filled.
        /// </summary>
        public DataSet Fill(DbConnection dbConnection, DataSet dsResult, string sql, string tableMapping, DbTransaction dbTransaction = null)
        {
            if (dsResult == null)
            {
                dsResult = new DataSet();
            }
            DbDataAdapter adapter = null;
            try
            {
                adapter = PrepareFill(dbConnection, sql, tableMapping, dbTransaction);
                // Without mappings, the adapter names the result sets Table, Table1, Table2 and so
                // on.
                adapter.Fill(dsResult);
            }
            catch
            {
            }
            finally
            {
                try
                {
                    adapter.Dispose();
                    adapter = null;
                }
                catch { }
            }
            return dsResult;
        }

        /// <summary>
        /// Pages on the server through SqlFromTo instead of the adapter's client-side skipping. No
        /// command timeout is set here, so the provider default applies.
        /// </summary>
        public DataTable FillFromTo(DbConnection dbConnection, DataTable tabResult, string sql, DbTransaction dbTransaction = null, int startRecord = 0, int maxRecords = int.MaxValue)
        {
            if (tabResult == null)
            {
                tabResult = new DataTable();
            }
            else
            {
                tabResult.Clear();
            }
            sql = _serverDifference.SqlFromTo(sql, startRecord, maxRecords);
            DbDataAdapter adapter = PrepareFill(dbConnection, sql, null, dbTransaction);
            try
            {
                adapter.Fill(tabResult);
            }
            finally
            {
                try
                {
                    adapter.Dispose();
                    adapter = null;
                }
                catch { }
            }
            return tabResult;
        }

        /// <summary>
        /// The adapter comes from C_DataAdapterManager.CreateDataAdapter. Mapping entries are split
        /// on ',' or ';', and each needs exactly one non-empty source and one target around '='.
        /// 'Table=Orders' maps, while 'Table=' or 'a=b=c' are skipped silently.
        /// </summary>
        public DbDataAdapter PrepareFill(DbConnection dbConnection, string sql, string tableMapping, DbTransaction dbTransaction)
        {
            DbDataAdapter adapter = C_DataAdapterManager.CreateDataAdapter(sql, dbConnection, tableMapping, dbTransaction);
            if (tableMapping != null)
            {
                string[] mapping = tableMapping.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in mapping)
                {
                    string[] parts = item.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        adapter.TableMappings.Add(parts[0].Trim(), parts[1].Trim());
                    }
                }
            }
            // Binds the transaction to every command the adapter has. On SQL Server, a command run
            // on a connection with an active transaction but without that transaction set fails.
            SetTransactionToDataAdapter(adapter, dbTransaction);
            return adapter;
        }
        #endregion Select statements
        #region Update statements
        public int Update(DataTable tabUpdate)
        {
            return Update(DbConnection, tabUpdate, (DbTransaction)null);
        }
        public int Update(DataTable tabUpdate, DbTransaction dbTransaction)
        {
            return Update(DbConnection, tabUpdate, dbTransaction);
        }
        /// <summary>
        /// The target table is the DataTable's TableName. A null table falls back to 'Table' and
        /// then fails at adapter.Update.
        /// </summary>
        public int Update(DbConnection dbConnection, DataTable tabUpdate, DbTransaction dbTransaction)
        {
            string tableName = "Table";
            if (tabUpdate != null)
            {
                tableName = tabUpdate.TableName;
            }
            return Update(dbConnection, tabUpdate, tableName, dbTransaction);
        }
        public int Update(DataTable tabUpdate, string tableName, DbTransaction dbTransaction)
        {
            return Update(DbConnection, tabUpdate, tableName, dbTransaction);
        }
        /// <summary>
        /// Builds an adapter on 'Select * from tableName' only so the command builder can derive
        /// INSERT, UPDATE and DELETE for that table. adapter.Update then applies every added,
        /// changed and deleted row and returns the number of affected rows. The builder needs a
        /// primary key for UPDATE and DELETE; without them, CreateDataAdapter leaves those commands
        /// null and Update fails on the first row that needs one.
        /// </summary>
        public int Update(DbConnection dbConnection, DataTable tabUpdate, string tableName, DbTransaction dbTransaction)
        {
            int result = 0;
            DbDataAdapter adapter = CreateDataAdapter("Select * from " + tableName, dbConnection, true, dbTransaction);
            try
            {
                SetTransactionToDataAdapter(adapter, dbTransaction);
                // Any parameter still holding a null Value gets DBNull, since providers treat a
                // null Value as a missing parameter.
                FillNullParameters(adapter.SelectCommand);
                FillNullParameters(adapter.DeleteCommand);
                FillNullParameters(adapter.InsertCommand);
                FillNullParameters(adapter.UpdateCommand);
                result = adapter.Update(tabUpdate);
            }
            catch
            {
                throw;
            }
            finally
            {
                try
                {
                    adapter.Dispose();
                    adapter = null;
                }
                catch { }
            }
            return result;
        }
        #endregion Update commands
        #region UpdateDataSet
        public int Update(DataSet dsUpdate)
        {
            return Update(dsUpdate, (DbTransaction)null);
        }
        public int Update(DataSet dsUpdate, DbTransaction dbTransaction)
        {
            return Update(DbConnection, dsUpdate, dbTransaction);
        }
        /// <summary>
        /// Saves every table of the DataSet in one transaction. When the caller passes none, one is
        /// begun here, committed at the end and rolled back on failure. A caller's transaction is
        /// also rolled back on failure but is never committed here. A transaction whose Connection
        /// is null has already ended and is replaced.
        /// </summary>
        public int Update(DbConnection dbConnection, DataSet dsUpdate, DbTransaction dbTransaction)
        {
            int result = 0;
            bool isMyTransaction = false;
            try
            {
                isMyTransaction = (dbTransaction == null);
                if (dbConnection.State == ConnectionState.Closed)
                {
                    dbConnection.Open();
                }
                try
                {
                    if (dbTransaction == null || dbTransaction.Connection == null)
                        dbTransaction = DbConnection.BeginTransaction();
                }
                catch (SqlException ex1)
                {
                    // A SqlException on begin is handled only when there is no caller transaction:
                    // the instance connection is closed, reopened and tried once more. A second
                    // failure propagates to the rollback handler.
                    if (dbTransaction == null)
                    {
                        try
                        {
                            DbConnection.Close();
                        }
                        catch { }
                        DbConnection.Open();
                        dbTransaction = DbConnection.BeginTransaction();
                    }
                }
                // Tables are saved in collection order and their row counts summed. With foreign
                // keys, a parent table must therefore come before its children for inserts.
                foreach (DataTable item in dsUpdate.Tables)
                {
                    result = result + Update(dbConnection, item, dbTransaction);
                }
                if (isMyTransaction)
                {
                    dbTransaction.Commit();
                }
            }
            catch
            {
                // Connection becomes null once a transaction ends, so a transaction that has
                // already finished is not rolled back a second time. The original error is then
                // rethrown.
                if (dbTransaction != null && dbTransaction.Connection != null)
                {
                    dbTransaction.Rollback();
                }
                throw;
            }
            return result;
        }
        #endregion UpdateDataSet
        #region execute statements
        public int UpdateFields(DbConnection dbConnection, string tableName, string primaryFieldName, object primaryFieldValue, Dictionary<string, object> fields, DbTransaction dbTransaction = null)
        {
            int result = 0;
            try
            {
                using (DbCommand dbCommand = CreateDbCommand("", dbConnection, dbTransaction))
                {
                    dbCommand.Parameters.Add(CreateDbParameter(dbConnection, "@" + primaryFieldName, primaryFieldValue));
                    string fieldss = "";
                    foreach (var item in fields)
                    {
                        if (fieldss.Length > 0) fieldss += ", ";
                        fieldss += item.Key + "=@" + item.Key;
                        dbCommand.Parameters.Add(CreateDbParameter(dbConnection, "@" + item.Key, item.Value));
                    }
                    string updateQuery = string.Format(
                        "Update {0} Set {1} Where {2} = @{2}"
                        , tableName
                        , fieldss
                        , primaryFieldName
                        );
                    dbCommand.CommandText = updateQuery;
                    result = dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                throw;
            }
            return result;
        }
        /// <summary>
        /// Opens the given connection when it is closed, then hands over to the overload, which
        /// works on a connection of its own.
        /// </summary>
        public static int ExecuteNonQueryMsSqlScript(DbConnection dbConnection, string sqlScript)
        {
            if (dbConnection.State == ConnectionState.Closed)
            {
                dbConnection.Open();
            }
            return ExecuteNonQueryMsSqlScript(dbConnection, sqlScript, null);
        }
        /// <summary>
        /// Runs a SQL Server script at server level. The connection string is copied with DbEma.MDF
        /// replaced by DbEmaNew.MDF and with the attachdbfilename and database keys removed, since
        /// setting a key to null on a DbConnectionStringBuilder deletes it. A new SqlConnection
        /// then opens without a database, runs the script as one batch with a 640-second timeout,
        /// and is closed afterwards.
        /// </summary>
        public static int ExecuteNonQueryMsSqlScript(DbConnection dbConnection, string sqlScript, DbTransaction dbTransaction)
        {
            int result = 0;
            DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
            connectionStringBuilder.ConnectionString = dbConnection.ConnectionString.Replace("DbEma.MDF", "DbEmaNew.MDF");
            connectionStringBuilder["attachdbfilename"] = null;
            connectionStringBuilder["database"] = null;
            dbConnection = new System.Data.SqlClient.SqlConnection(connectionStringBuilder.ConnectionString);
            if (dbConnection.State == ConnectionState.Closed)
            {
                dbConnection.Open();
            }
            // Removing each upper-case GO that directly follows a CRLF joins the batches into one
            // command; other spellings stay in the text.
            using (DbCommand dbCommand = CreateDbCommand(sqlScript.Replace("\r\nGO", "\r\n"), dbConnection))
            {
                dbCommand.CommandTimeout = 640;
                result = dbCommand.ExecuteNonQuery();
            }
            dbConnection.Close();
            return result;
        }
        /// <summary>
        /// The command timeout is the connection's ConnectionTimeout, that is, the connect timeout
        /// from its string, not the class constant. The connection must be open, and a SQL Server
        /// connection with an active transaction needs that transaction passed in.
        /// </summary>
        public static int ExecuteNonQuery(DbConnection dbConnection, string sql, DbTransaction dbTransaction = null)
        {
            int result = 0;
            using (DbCommand dbCommand = CreateDbCommand(sql, dbConnection, dbTransaction))
            {
                dbCommand.CommandTimeout = dbConnection.ConnectionTimeout;
                result = dbCommand.ExecuteNonQuery();
            }
            return result;
        }
        public int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(DbConnection, sql, null);
        }
        public object ExecuteScalar(string sql)
        {
            return ExecuteScalar(DbConnection, sql);
        }
        #endregion execute statements
        #region managment data adapter and dbCommands
        /// <summary>
        /// With a null transaction the commands are left untouched, so this call never detaches a
        /// transaction that was set earlier.
        /// </summary>
        public static void SetTransactionToDataAdapter(DbDataAdapter dbDataAdapter, DbTransaction dbTransaction)
        {
            if (dbTransaction != null)
            {
                if (dbDataAdapter.SelectCommand != null)
                {
                    dbDataAdapter.SelectCommand.Transaction = dbTransaction;
                }
                if (dbDataAdapter.InsertCommand != null)
                {
                    dbDataAdapter.InsertCommand.Transaction = dbTransaction;
                }
                if (dbDataAdapter.UpdateCommand != null)
                {
                    dbDataAdapter.UpdateCommand.Transaction = dbTransaction;
                }
                if (dbDataAdapter.DeleteCommand != null)
                {
                    dbDataAdapter.DeleteCommand.Transaction = dbTransaction;
                }
            }
        }
        /// <summary>
        /// Opens a closed connection, swallowing errors so that they surface at Fill. It then
        /// creates the provider's adapter and a command builder for it, and pre-builds INSERT,
        /// DELETE and UPDATE. OverwriteChanges makes the builder's UPDATE and DELETE match rows by
        /// key columns only, so the last writer wins. When the builder cannot work, for example
        /// without a key or on a join, errors are swallowed and the adapter still serves for
        /// reading. Any other provider type returns null.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string sql, DbConnection dbConnection, bool useColumnsForParameterNames = false, DbTransaction dbTransaction = null)
        {
            DbDataAdapter dbDataAdapter = null;
            DbCommandBuilder commandBulder = null;
            try
            {
                if (dbConnection.State == ConnectionState.Closed) dbConnection.Open();
            }
            catch { }
            if (dbConnection is FbConnection)
            {
                dbDataAdapter = new FbDataAdapter(sql, dbConnection as FbConnection);
                commandBulder = new FbCommandBuilder(dbDataAdapter as FbDataAdapter);
            }
            if (dbConnection is SqlConnection sqlConnection)
            {
                dbDataAdapter = new SqlDataAdapter(sql, sqlConnection);
                commandBulder = new SqlCommandBuilder(dbDataAdapter as SqlDataAdapter);
            }
            if (dbDataAdapter != null)
            {
                try
                {
                    commandBulder.ConflictOption = ConflictOption.OverwriteChanges;
                    if (dbTransaction != null)
                    {
                        dbDataAdapter.SelectCommand.Transaction = dbTransaction;
                    }
                    // With useColumnsForParameterNames true, parameters are named after columns,
                    // for example @Name instead of @p1.
                    dbDataAdapter.InsertCommand = commandBulder.GetInsertCommand(useColumnsForParameterNames);
                    dbDataAdapter.DeleteCommand = commandBulder.GetDeleteCommand(useColumnsForParameterNames);
                    dbDataAdapter.UpdateCommand = commandBulder.GetUpdateCommand(useColumnsForParameterNames);
                }
                catch (InvalidOperationException)
                {
                }
                catch (Exception)
                {
                }
            }
            return dbDataAdapter;
        }
        public static DbCommand CreateDbCommand(string sql, DbConnection connection)
        {
            return CreateDbCommand(sql, connection, null);
        }
        /// <summary>
        /// Does not open the connection. The transaction is cast to the provider's type, so a
        /// Firebird transaction on a SqlConnection, or the reverse, throws InvalidCastException. A
        /// connection of any other provider yields null.
        /// </summary>
        public static DbCommand CreateDbCommand(string sql, DbConnection connection, DbTransaction dbTransaction)
        {
            DbCommand command;
            if (connection is FbConnection)
            {
                FbConnection fbConnection = ((FbConnection)connection);
                if (dbTransaction != null)
                {
                    command = new FbCommand(sql, fbConnection, (FbTransaction)dbTransaction);
                }
                else
                {
                    command = new FbCommand(sql, fbConnection);
                }

                if (dbTransaction != null) command.Transaction = dbTransaction;
                return command;
            }
            if (connection is SqlConnection)
            {
                SqlConnection sqlConnection = ((SqlConnection)connection);
                if (dbTransaction != null)
                {
                    command = new SqlCommand(sql, sqlConnection, (SqlTransaction)dbTransaction);
                }
                else
                {
                    command = new SqlCommand(sql, sqlConnection);
                }

                if (dbTransaction != null) command.Transaction = dbTransaction;
                return command;
            }
            return null;
        }
        /// <summary>
        /// Picks the provider's parameter class from the connection. Any other connection,
        /// including null, yields null.
        /// </summary>
        public static DbParameter CreateDbParameter(DbConnection connection, string name, object value)
        {
            if (connection is FbConnection)
            {
                return new FbParameter(name, value);
            }
            if (connection is SqlConnection)
            {
                return new SqlParameter(name, value);
            }
            return null;
        }
        /// <summary>
        /// Loads the child rows of all master rows in one query, using an IN list of quoted values
        /// with quotes doubled. Example: master keys 1 and 2 give "Select * From Lines WHERE
        /// OrderId IN ( '1' ,  '2' ) ", so values are compared as strings. Nothing happens when the
        /// DataSet or the master table is missing.
        /// </summary>
        public static void FillDetailTable(DbDataAdapter dbDataAdapter, DataSet dataSet, string masterTableName, string masterFieldName, string childTableName, string childFieldName, int startRecord = 0, int maxRecords = int.MaxValue)
        {
            if (dataSet != null && dataSet.Tables.Contains(masterTableName))
            {
                string masterList = string.Empty;
                bool first = true;
                foreach (DataRow row in dataSet.Tables[masterTableName].Rows)
                {
                    if (!first)
                    {
                        masterList = masterList + ", ";
                    }
                    masterList = masterList + " '" + EscapeSqlText(row[masterFieldName]?.ToString()) + "' ";
                    first = false;
                }
                string sql = null;
                if (!string.IsNullOrEmpty(masterList))
                {
                    masterList = "(" + masterList + ")";
                    sql = "Select * From " + childTableName + " WHERE " + childFieldName + " IN " + masterList + " ";
                }
                else
                {
                    // An empty master table still runs a query, with an IN list holding one random
                    // id. The child table thus gets its columns and, unless a child row happens to
                    // carry that id, no rows.
                    sql = "Select * From " + childTableName + " WHERE " + childFieldName + " IN ('" + C_Functions.GetRandomId().ToString() + "')";
                }
                dbDataAdapter.SelectCommand.CommandText = sql;
                // Overwrites the adapter's SELECT text. startRecord and maxRecords page on the
                // client, as in Fill, and rows go into the table named childTableName.
                dbDataAdapter.Fill(dataSet, startRecord, maxRecords, childTableName);
            }
        }
        /// <summary>
        /// Finds '[paramName]' case-insensitively and returns where it starts; paramEqual is the
        /// next '=' and paramEnd the next ',' after it, or the end of the text. Example: in 'UPDATE
        /// T SET [A] = 1, [B] = 2' with A, the result is 13, paramEqual is 17 and paramEnd is 20.
        /// When the name is not found, the result is -1, paramEqual is -1 and paramEnd is the text
        /// length.
        /// </summary>
        public static int FindUpdateParameter(string sqlUpdate, string paramName, out int paramEqual, out int paramEnd)
        {
            int paramBegin = sqlUpdate.IndexOf("[" + paramName + "]", StringComparison.CurrentCultureIgnoreCase);
            paramEnd = sqlUpdate.Length;
            paramEqual = -1;
            if (paramBegin >= 0)
            {
                paramEqual = (paramBegin + paramName.Length);
                paramEqual = sqlUpdate.IndexOf('=', paramEqual);
                paramEnd = sqlUpdate.IndexOf(',', paramEqual);
                if (paramEnd < 0)
                {
                    paramEnd = sqlUpdate.Length;
                }
            }
            return paramBegin;
        }
        /// <summary>
        /// Cuts from the opening bracket through the comma that follows the value. Example:
        /// removing A from 'UPDATE T SET [A] = 1, [B] = 2' gives 'UPDATE T SET  [B] = 2'.
        /// </summary>
        public static string RemoveUpdateParameter(string sqlUpdate, string paramName)
        {
            int paramEnd = -1;
            int paramEqual = -1;
            int paramBegin = FindUpdateParameter(sqlUpdate, paramName, out paramEqual, out paramEnd);
            if (paramBegin >= 0 && paramEnd >= 0)
            {
                sqlUpdate = sqlUpdate.Substring(0, paramBegin) + (paramEnd < sqlUpdate.Length ? sqlUpdate.Substring(paramEnd + 1) : "");
            }
            return sqlUpdate;
        }
        /// <summary>
        /// Replaces the text between '=' and the following comma with paramValue exactly as given,
        /// without quotes or spaces. Example: setting A to 5 in 'UPDATE T SET [A] = 1, [B] = 2'
        /// gives 'UPDATE T SET [A] =5, [B] = 2'.
        /// </summary>
        public static string SetUpdateParameterValue(string sqlUpdate, string paramName, string paramValue)
        {
            int paramEnd = -1;
            int paramEqual = -1;
            int paramBegin = FindUpdateParameter(sqlUpdate, paramName, out paramEqual, out paramEnd);
            if (paramBegin >= 0 && paramEnd >= 0)
            {
                sqlUpdate = sqlUpdate.Remove(paramEqual + 1, paramEnd - paramEqual - 1);
                sqlUpdate = sqlUpdate.Insert(paramEqual + 1, paramValue);
            }
            return sqlUpdate;
        }

        /// <summary>
        /// tableName goes into the SQL as given.
        /// </summary>
        public static long GetRecCount(string tableName, DbConnection dbConnetion)
        {
            return GetRecCount(dbConnetion, "Select Count(1) From " + tableName);
        }

        /// <summary>
        /// Unboxing needs the exact type, so the count is tried first as long (a Firebird BIGINT
        /// count) and then as int (a SQL Server COUNT). Any other type, a null from a failed query,
        /// or no row at all leaves 0.
        /// </summary>
        public static long GetRecCount(DbConnection dbConnetion, string sqlScalar)
        {
            long result = 0;
            object scalar = ExecuteScalar(dbConnetion, sqlScalar);
            if (scalar != null)
            {
                try
                {
                    result = (long)scalar;
                }
                catch
                {
                    try
                    {
                        result = (int)scalar;
                    }
                    catch { }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens a closed connection and leaves it open. Every error is swallowed, so null means
        /// either no row or a failure, while a NULL value comes back as DBNull.Value. The timeout
        /// is the connection's connect timeout.
        /// </summary>
        public static object ExecuteScalar(DbConnection dbConnection, string sqlScalar)
        {
            object result = null;
            try
            {
                if (dbConnection.State == ConnectionState.Closed)
                {
                    dbConnection.Open();
                }
                using (DbCommand dbCommand = CreateDbCommand(sqlScalar, dbConnection))
                {
                    dbCommand.CommandTimeout = dbConnection.ConnectionTimeout;
                    result = dbCommand.ExecuteScalar();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Doubles single quotes for use inside a SQL string literal. null passes through and
        /// becomes empty when concatenated.
        /// </summary>
        static string EscapeSqlText(string value)
        {
            if (value == null) return null;
            return value.Replace("'", "''");
        }

        #endregion managment data adapter and dbCommands
        #region Backup databases
        /// <summary>
        /// Writes a backup named from fileNameFormat, with a yyyyMMdd_HHmmss stamp in {0}. With
        /// oneBackupFilePerDay, the day's other files matching the same pattern are deleted, so
        /// only the new one is kept. With backupLimit, matching files are sorted by name, which is
        /// chronological for this stamp, and the oldest are deleted until at most backupLimit
        /// remain; a limit of 3 with five files deletes the two oldest. Returns 0 unless an
        /// exception propagates.
        /// </summary>
        public static int BackupDatabaseAuto(DbConnection dbConnection, string pathDestination, string fileNameFormat = "Database_{0}_Backup.FBK", bool oneBackupFilePerDay = true, int backupLimit = int.MaxValue)
        {
            int result = 0;
            try
            {
                string filename = string.Format(fileNameFormat, DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                try
                {
                    if (!Directory.Exists(pathDestination)) Directory.CreateDirectory(pathDestination);
                }
                catch { }
                BackupDatabase(dbConnection, Path.Combine(pathDestination, filename));
                if (oneBackupFilePerDay)
                {
                    // Putting '??????' in place of the time lets the file search match every
                    // backup of the current date.
                    string searchFormatDay = string.Format(fileNameFormat, (DateTime.Now).ToString("yyyyMMdd_??????"));
                    string[] names = Directory.GetFiles(pathDestination, searchFormatDay);
                    foreach (var name in names)
                    {
                        if (Path.GetFileName(name) != filename)
                        {
                            try
                            {
                                File.Delete(name);
                            }
                            catch { }
                        }
                    }
                }
                if (backupLimit < int.MaxValue)
                {
                    string searchFormat = string.Format(fileNameFormat, "????????_??????");
                    string[] names = Directory.GetFiles(pathDestination, searchFormat);
                    SortedList<string, string> sl = new SortedList<string, string>();
                    foreach (var name in names)
                    {
                        sl.Add(Path.GetFileName(name), name);
                    }
                    while (sl.Count > backupLimit)
                    {
                        try
                        {
                            // A file that cannot be deleted is still dropped from the list, so it
                            // stays on disk but counts as removed.
                            File.Delete(sl[sl.Keys[0]]);
                        }
                        catch { }
                        sl.RemoveAt(0);
                    }
                }
            }
            catch
            {
                throw;
            }
            return result;
        }
        /// <summary>
        /// Relays the verbose service output of Firebird backups to subscribers.
        /// </summary>
        public static event EventHandler<ServiceOutputEventArgs> OnBackup;
        private static void fbBackup_ServiceOutput(object sender, ServiceOutputEventArgs e)
        {
            if (OnBackup != null) OnBackup(sender, e);
        }
        public static event EventHandler<ServiceOutputEventArgs> OnRestore;
        private static void fbRestore_ServiceOutput(object sender, ServiceOutputEventArgs e)
        {
            if (OnRestore != null) OnRestore(sender, e);
        }
        /// <summary>
        /// Firebird goes through the services API with a 1200-second connect timeout, verbose
        /// output to OnBackup and limbo transactions ignored, and returns 0. SQL Server runs BACKUP
        /// DATABASE, which the server process writes, so pathDestination is a path on the server's
        /// machine; the result is ExecuteNonQuery's value. Other connection types do nothing and
        /// return 0.
        /// </summary>
        public static int BackupDatabase(DbConnection dbConnection, string pathDestination)
        {
            int result = 0;
            if (dbConnection is FbConnection)
            {
                string connectionString = dbConnection.ConnectionString;
                try
                {
                    FbConnectionStringBuilder fbConStr = new FbConnectionStringBuilder(connectionString);
                    fbConStr.ConnectionTimeout = 1200;
                    connectionString = fbConStr.ConnectionString;
                }
                catch { }
                FbBackup fbBackup = new FbBackup();
                fbBackup.ServiceOutput += fbBackup_ServiceOutput;
                fbBackup.ConnectionString = connectionString;
                fbBackup.BackupFiles.Add(new FbBackupFile(pathDestination, 2048));
                fbBackup.Verbose = true;
                fbBackup.Options = FbBackupFlags.IgnoreLimbo;
                fbBackup.Execute();
                return 0;
            }
            if (dbConnection is SqlConnection)
            {
                try
                {
                    string sqlScript = "BACKUP DATABASE [" + dbConnection.Database + "] " + "TO DISK = '" + EscapeSqlText(pathDestination) + "'";
                    // The connection is closed and all SQL Server pools are cleared before
                    // reopening, so the backup runs on a freshly opened physical connection with a
                    // 1200-second command timeout.
                    dbConnection.Close();
                    using (DbCommand sqlCommand = new SqlCommand(sqlScript, dbConnection as SqlConnection))
                    {
                        sqlCommand.CommandTimeout = 1200;
                        SqlConnection.ClearAllPools();
                        if (dbConnection.State == ConnectionState.Closed) dbConnection.Open();
                        result = sqlCommand.ExecuteNonQuery();
                    }
                }
                catch
                {
                    throw;
                }
            }
            return result;
        }
        /// <summary>
        /// Restores pathBackup over the database. For Firebird, the backup replaces the file named
        /// in the connection string with page size 4096 and 0 is returned; a 'database might be in
        /// use' error first shows a message and is then rethrown. For SQL Server, the logical and
        /// physical file names are looked up, a server-level connection restores into
        /// databaseNameToCreate with MOVE clauses, and dbConnection is finally pointed at that
        /// database.
        /// </summary>
        public static int RestoreDatabase(DbConnection dbConnection, string pathBackup, string pathDestination, string databaseNameToCreate = null)
        {
            int result = -1;
            if (dbConnection is FbConnection)
            {
                try
                {
                    // The restore with Replace needs no open attachments, so this connection and
                    // the others the program holds are closed (and opened again after the
                    // restore) and every pooled one is dropped.
                    List<DbConnection> held = new List<DbConnection> { dbConnection, Program.FormMain?.DataModul?.DbConnection, Program.FormMain?.DataModulAccount?.DataModul.DbConnection, Program.Options?.Settings.DbConnection }.FindAll(c => c != null && c.State == ConnectionState.Open);
                    held.ForEach(c => c.Close());
                    string connectionString = dbConnection.ConnectionString;
                    FbConnection.ClearPool(dbConnection as FbConnection);
                    FbConnection.ClearAllPools();
                    try
                    {
                        FbConnectionStringBuilder fbConStr = new FbConnectionStringBuilder(connectionString);
                        fbConStr.ConnectionTimeout = 1200;
                        connectionString = fbConStr.ConnectionString;
                    }
                    catch { }
                    FbRestore fbRestore = new FbRestore();
                    fbRestore.ServiceOutput += fbRestore_ServiceOutput;
                    fbRestore.ConnectionString = connectionString;
                    fbRestore.BackupFiles.Add(new FbBackupFile(pathBackup, null));
                    fbRestore.Verbose = true;
                    fbRestore.PageSize = 4096;
                    // Create together with Replace overwrites an existing database file instead of
                    // failing on it.
                    fbRestore.Options = FbRestoreFlags.Create | FbRestoreFlags.Replace;
                    try
                    {
                        fbRestore.Execute();
                    }
                    finally
                    {
                        // Also after a failed restore, so the program goes on with its connections.
                        FbConnection.ClearAllPools();
                        held.ForEach(c => { if (c.State == ConnectionState.Closed) c.Open(); });
                    }
                    // Checks that the restored database answers. If ServerVersion throws, the
                    // connection is closed, the pools are cleared and it is opened again; a
                    // failure at that point propagates.
                    try
                    {
                        string ver = dbConnection.ServerVersion;
                    }
                    catch
                    {
                        try
                        {
                            dbConnection.Close();
                        }
                        catch { }
                        try
                        {
                            FbConnection.ClearAllPools();
                        }
                        catch { }
                        dbConnection.Open();
                    }
                    return 0;
                }
                catch (Exception e1)
                {
                    if (e1.Message.IndexOf("database might be in use", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        C_Exception.ShowException(new Exception(TalsaNix.Properties.Resources.DatabaseIsUsed, e1));
                    }
                    throw;
                }
            }
            /////////////// Restore ms server ////////////
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pathDestination);
            string databaseLogPath = Path.GetDirectoryName(pathDestination) + "\\" + fileNameWithoutExtension + "_Log.ldf";
            string sqlScript = null;
            try
            {
                SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder(dbConnection.ConnectionString);
                // The logical name defaults to the catalog name without extension and is then
                // taken from the backup itself.
                string databaseNameToRestore = conBuilder.InitialCatalog;
                string databaseNameToRestoreWithoutExtension = Path.GetFileNameWithoutExtension(databaseNameToRestore);
                SqlCommand sqlCommand = null;
                SqlConnection sqlConnection = null;
                DbDataReader dbDataReader = null;
                try
                {
                    sqlScript = " RESTORE FILELISTONLY FROM Disk='" + EscapeSqlText(pathBackup) + "'; ";
                    sqlConnection = dbConnection as SqlConnection;
                    sqlConnection.Close();
                    using (DbCommand dbCommand = new SqlCommand(sqlScript, sqlConnection))
                    {
                        SqlConnection.ClearAllPools();
                        if (sqlConnection.State == ConnectionState.Closed) sqlConnection.Open();
                        try
                        {
                            // RESTORE FILELISTONLY returns one row per file with LogicalName
                            // first, so ExecuteScalar gives the logical name of the first file,
                            // normally the data file. On error the default stays.
                            databaseNameToRestoreWithoutExtension = dbCommand.ExecuteScalar() as string;
                        }
                        catch { }
                        // The current database's sysfiles rows are read in order, the first taken
                        // as the data file and the second as the log, so the restore lands on the
                        // same physical files. On any error the defaults derived from
                        // pathDestination remain.
                        sqlScript = "Use [" + databaseNameToRestore + "]; SELECT Name, Filename FROM sysfiles";
                        try
                        {
                            dbCommand.CommandText = sqlScript;
                            dbDataReader = dbCommand.ExecuteReader();
                            dbDataReader.Read();
                            pathDestination = dbDataReader["Filename"].ToString();
                            dbDataReader.Read();
                            databaseLogPath = dbDataReader["Filename"].ToString();
                        }
                        catch
                        {
                        }
                        finally
                        {
                            dbDataReader.Close();
                        }
                        try
                        {
                            dbCommand.Connection.Close();
                            // Reconnects without a catalog or attached file, because a session
                            // inside the target database would block SINGLE_USER and RESTORE.
                            conBuilder.InitialCatalog = "";
                            conBuilder.AttachDBFilename = "";
                            sqlConnection = new SqlConnection(conBuilder.ConnectionString);
                            sqlConnection.Open();
                        }
                        catch { }
                    }
                }
                catch { }
                // Pumps pending UI messages so the window repaints before the long restore
                // command.
                System.Windows.Forms.Application.DoEvents();
                try
                {
                    if (pathDestination != null)
                    {
                        // SINGLE_USER WITH ROLLBACK IMMEDIATE ends other sessions, so RESTORE ...
                        // WITH REPLACE gets exclusive access. MOVE puts the logical data file and
                        // its '<logical>_Log' partner onto the looked-up paths, for example Shop
                        // to the data path and Shop_Log to the log path. MULTI_USER opens the
                        // database to everyone again. No command timeout is set, so the provider
                        // default applies.
                        sqlScript = "use master;\r\nALTER DATABASE [" + databaseNameToCreate + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                        sqlScript = sqlScript + " RESTORE DATABASE [" + databaseNameToCreate + "] FROM Disk='" + EscapeSqlText(pathBackup) + "' ";
                        sqlScript = sqlScript + " WITH REPLACE, ";
                        sqlScript = sqlScript + " MOVE '" + databaseNameToRestoreWithoutExtension + "' TO '" + EscapeSqlText(pathDestination) + "', ";
                        sqlScript = sqlScript + " MOVE '" + databaseNameToRestoreWithoutExtension + "_Log' TO '" + EscapeSqlText(databaseLogPath) + "' ;";
                        sqlScript = sqlScript + " ALTER DATABASE [" + databaseNameToCreate + "] SET MULTI_USER;";
                    }
                    else
                    {
                        sqlScript = "use master;\r\nALTER DATABASE [" + databaseNameToCreate + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                        sqlScript = sqlScript + " RESTORE DATABASE [" + databaseNameToCreate + "] FROM Disk='" + EscapeSqlText(pathBackup) + "'; ";
                        sqlScript = sqlScript + " WITH REPLACE, ";
                        sqlScript = sqlScript + " MOVE '" + databaseNameToRestoreWithoutExtension + "' TO '" + EscapeSqlText(pathDestination) + "', ";
                        sqlScript = sqlScript + " MOVE '" + databaseNameToRestoreWithoutExtension + "_Log' TO '" + EscapeSqlText(databaseLogPath) + "' ;";
                        sqlScript = sqlScript + " ALTER DATABASE [" + databaseNameToCreate + "] SET MULTI_USER;";
                    }
                    sqlCommand = new SqlCommand(sqlScript, sqlConnection);
                    sqlCommand.ExecuteNonQuery();
                    result = 0;
                }
                catch
                {
                    // A failed restore is run once more after pumping messages. If the second run
                    // succeeds, the first error is dropped and its return value becomes the
                    // result; otherwise the original exception is rethrown. If the command was
                    // never built, the retry fails too and the original error propagates.
                    bool doRestore = true;
                    try
                    {
                        System.Windows.Forms.Application.DoEvents();
                        result = sqlCommand.ExecuteNonQuery();
                        doRestore = false;
                    }
                    catch { };
                    if (doRestore) throw;
                }
                finally
                {
                    // Points dbConnection at databaseNameToCreate and opens it, then runs a query
                    // returning no rows on the settings connection, discarding its result and
                    // errors. Every step here sits inside a try, so this block never throws.
                    try
                    {
                        sqlConnection.Close();
                        conBuilder.InitialCatalog = databaseNameToCreate;
                        dbConnection.ConnectionString = conBuilder.ConnectionString;
                        dbConnection.Open();
                        try
                        {
                            using (DbCommand sqlCommand3 = CreateDbCommand("Select * from Master where 1=0", Program.Options.Settings.DbConnection))
                            {
                                object ver = sqlCommand3.ExecuteScalar();
                            }
                        }
                        catch { }
                    }
                    catch { }
                }
            }
            catch
            {
                throw;
            }
            return result;
        }
        /// <summary>
        /// SQL Server only: on a server-level connection, the database is set to single user, which
        /// ends other sessions, and then dropped. Returns true only when the script ran; every
        /// error, and any Firebird connection, gives false. The name is placed in brackets as
        /// given.
        /// </summary>
        public static bool DropDatabase(DbConnection dbConnection, string database)
        {
            bool result = false;
            try
            {
                if (dbConnection is SqlConnection)
                {
                    SqlConnection connection = ExtractConnectionToServer(dbConnection as SqlConnection);
                    try
                    {
                        connection.Open();
                        using (DbCommand cm = CreateDbCommand("", connection))
                        {
                            cm.CommandText = $@"
use master;
ALTER DATABASE [{database}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
DROP DATABASE [{database}] ;
ALTER DATABASE [{database}] SET MULTI_USER";
                            cm.ExecuteNonQuery();
                        }
                        result = true;
                    }
                    finally
                    {
                        try
                        {
                            connection.Close();
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Copies the current SQL Server database by backing it up to a random .BAK in the temp
        /// folder's CompanyName\ProductName subfolder and restoring that as a new database named by
        /// the full pathDestination. The restored files are moved to pathDestination and a derived
        /// _Log.ldf. BACKUP writes from the server process, so this temp path must be reachable by
        /// the server. The temp file is deleted afterwards, and errors of the main script
        /// propagate.
        /// </summary>
        public static int CopyDatabase(DbConnection dbConnection, string pathDestination)
        {
            int result = 0;
            string pathDestinationWithoutExtension = Path.GetFileNameWithoutExtension(pathDestination);

            string backupTemp = Path.GetTempPath()
                + Application.CompanyName
                + "\\" + Application.ProductName
                + "\\" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".BAK";
            string backupTempDir = Path.GetDirectoryName(backupTemp);
            try
            {
                if (!Directory.Exists(backupTempDir)) Directory.CreateDirectory(backupTempDir);
            }
            catch { }
            try
            {
                string[] allfiles = Directory.GetFiles(backupTemp);
                foreach (var file in allfiles)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch { }
                }
            }
            catch { }
            // Existing target files are deleted first so the restore can create them; failures to
            // delete are ignored.
            string pathDestDir = Path.GetDirectoryName(pathDestination);
            string pathDestinationLog = pathDestDir + "\\" + pathDestinationWithoutExtension + "_Log.ldf";
            if (!Directory.Exists(pathDestDir))
            {
                Directory.CreateDirectory(pathDestDir);
            }
            else
            {
                try { File.Delete(pathDestination); } catch { }
                try { File.Delete(pathDestinationLog); } catch { }
            }
            string script = null;
            try
            {
                if (dbConnection.State == ConnectionState.Closed) dbConnection.Open();
                // The source's logical names are taken to be its database name without extension
                // and that name plus _Log, so Shop.MDF gives Shop and Shop_Log.
                string pathSource = Path.GetFileNameWithoutExtension(dbConnection.Database);
                string pathSourceWithoutExtension = Path.GetFileNameWithoutExtension(pathSource);
                // Drops earlier databases under either name the target may carry. Errors are
                // ignored because usually neither exists.
                script = " DROP DATABASE [" + pathDestinationWithoutExtension + ".MDF] ";
                using (DbCommand dbCommand = CreateDbCommand(script, dbConnection))
                {
                    try
                    {
                        result = dbCommand.ExecuteNonQuery();
                    }
                    catch { }
                    try
                    {
                        dbCommand.CommandText = script = " DROP DATABASE [" + pathDestination + "] ";
                        result = dbCommand.ExecuteNonQuery();
                    }
                    catch { }
                    // Backup, file list and restore go to the server in one batch; ExecuteNonQuery
                    // discards the FILELISTONLY result set.
                    script = "BACKUP DATABASE [" + dbConnection.Database + "] " + "TO Disk='" + EscapeSqlText(backupTemp) + "';";
                    script = script + " RESTORE FILELISTONLY FROM Disk='" + EscapeSqlText(backupTemp) + "'; ";
                    script = script + " RESTORE DATABASE [" + pathDestination + "] FROM Disk='" + EscapeSqlText(backupTemp) + "' ";
                    script = script + " WITH ";
                    script = script + " MOVE '" + pathSourceWithoutExtension + "' TO '" + EscapeSqlText(pathDestination) + "', ";
                    script = script + " MOVE '" + pathSourceWithoutExtension + "_Log' TO '" + EscapeSqlText(pathDestinationLog) + "' ";
                    dbCommand.CommandText = script;
                    result = dbCommand.ExecuteNonQuery();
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
                    File.Delete(backupTemp);
                }
                catch { }
            }
            return result;
        }
        /// <summary>
        /// Creates the database and, when that fails, reacts by the server's message. 'already
        /// exists' asks, drops and creates again. 'Cannot create file ... because it already
        /// exists' attaches the existing files from the server's master directory, and if that
        /// fails asks to delete them and creates again. 'permission denied ' offers the help page.
        /// An unresolved failure rethrows the original exception. After success the connection is
        /// reopened, retrying for up to 60 seconds, and the result is false if that never succeeds.
        /// </summary>
        public static bool CreateDatabase(DbConnection dbConnection, string databaseDirectory, string databaseName)
        {
            bool result = false;
            try
            {
                result = CreateDatabase(dbConnection, databaseDirectory, "utf-8", "CI_AI");
            }
            catch (Exception e1)
            {
                result = false;
                string message = e1.Message;
                if (message.StartsWith("database '" + databaseName.ToLower() + "' already exists.", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (I_MessageBox.Show(TalsaNix.Properties.Resources.DatabaseAllreadyExists, TalsaNix.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    {
                        DropDatabase(dbConnection, databaseName);
                        result = CreateDatabase(dbConnection, databaseDirectory, "utf-8", "CI_AI");
                    }
                }
                else if (message.StartsWith("Cannot create file ", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (message.IndexOf("because it already exists", StringComparison.CurrentCultureIgnoreCase) > 0)
                    {
                        DbConnection connection2 = null;
                        try
                        {
                            connection2 = ExtractConnectionToServer(dbConnection as SqlConnection);
                            if (connection2.State == ConnectionState.Closed) connection2.Open();
                            // Cuts the master data file path at 'master.mdf', leaving the server's
                            // data directory with its trailing backslash; for example,
                            // X\DATA\master.mdf gives X\DATA\.
                            string scriptPath = @"SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1)
                  FROM master.sys.master_files
                  WHERE database_id = 1 AND file_id = 1";
                            using (DbCommand dbCommand = CreateDbCommand(string.Format(scriptPath, databaseName), connection2))
                            {
                                object scalar = dbCommand.ExecuteScalar();
                                if (scalar != null)
                                {
                                    scriptPath = @"
USE [master];

CREATE DATABASE {1} ON 
( FILENAME = N'{0}{1}.mdf' ),
( FILENAME = N'{0}{1}_log.ldf' )
 FOR ATTACH ;
";
                                    // {0} is that directory and {1} the name, so the files
                                    // X\DATA\Shop.mdf and X\DATA\Shop_log.ldf are attached as
                                    // database Shop instead of being created.
                                    dbCommand.CommandText = string.Format(scriptPath, scalar, databaseName);
                                    try
                                    {
                                        dbCommand.ExecuteNonQuery();
                                        result = true;
                                    }
                                    catch (Exception e2)
                                    {
                                        if (I_MessageBox.Show(new Exception(string.Format(TalsaNix.Properties.Resources.ConnectionErrorAttachFiles, scalar, databaseName) + e1.Message).ToString(), TalsaNix.Properties.Resources.ErrorDialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                                        {
                                            // The files are deleted by this process, so they are
                                            // reached only when the server's data directory is a
                                            // path this machine can see. Each failure is shown,
                                            // and the next step still runs.
                                            string fileName = null;
                                            try
                                            {
                                                fileName = string.Format("{0}{1}.mdf", scalar, databaseName);
                                                if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);
                                            }
                                            catch (Exception e3)
                                            {
                                                C_Exception.ShowException(e3);
                                            }
                                            try
                                            {
                                                fileName = string.Format("{0}{1}_log.ldf", scalar, databaseName);
                                                if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);
                                            }
                                            catch (Exception e4)
                                            {
                                                C_Exception.ShowException(e4);
                                            }
                                            result = CreateDatabase(dbConnection, databaseDirectory, "utf-8", "CI_AI");
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            try { if (connection2 != null && dbConnection.State == ConnectionState.Open) connection2.Close(); }
                            catch { }
                        }
                    }
                }
                else
                {
                    result = false;
                    if (message.IndexOf("permission denied ", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        if (I_MessageBox.Show(TalsaNix.Properties.Resources.BadConnectionToMSSQL, TalsaNix.Properties.Resources.Question, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            try { Process.Start(TalsaNix.Properties.Resources.URL_HelpMSSql); }
                            catch (Exception e5) { C_Exception.ShowException(e5); }
                        }
                    }
                }
                // Rethrows the original exception with its stack unless a recovery path above set
                // result.
                if (!result) throw;
            }
            if (result)
            {
                try
                {
                    result = false;
                    Exception lastError = null;
                    // Reopens in a loop for up to 60 seconds, clearing the SQL Server pools and
                    // pumping messages before each try, with no pause between tries. A connection
                    // that stays closed throws the last error, which the catch turns into false.
                    if (dbConnection.State == ConnectionState.Open) dbConnection.Close();
                    DateTime dt = DateTime.Now;
                    while (!(dbConnection.State == ConnectionState.Open) && DateTime.Now <= dt.AddSeconds(60))
                    {
                        SqlConnection.ClearAllPools();
                        System.Windows.Forms.Application.DoEvents();
                        try
                        {
                            dbConnection.Open();
                        }
                        catch (Exception e)
                        {
                            lastError = e;
                        }
                    }
                    if (dbConnection.State != ConnectionState.Open)
                    {
                        throw lastError;
                    }
                    result = true;
                }
                catch { }
            }
            return result;
        }
        /// <summary>
        /// For Firebird, creates the file named in the connection string with page size 4096 and
        /// refuses to overwrite an existing one. It then runs C_Database.CreateDatabaseFirebirdSql
        /// through ExecuteScriptFirebird, and if any statement failed it deletes the file and shows
        /// all collected messages. For SQL Server, it runs C_Database.CreateDatabaseSql batch by
        /// batch on a server-level connection; the first failing batch is rethrown and earlier
        /// batches stay applied. Returns true only when everything ran.
        /// </summary>
        public static bool CreateDatabase(DbConnection dbConnection, string databaseDirectory
                    , string charSet = "utf-8", string collation = "CI_AI")
        {
            bool result = false;
            string databaseMain = null;
            if (dbConnection is FbConnection)
            {
                try
                {
                    FbConnection.ClearAllPools();
                }
                catch { }
                try
                {
                    FbConnectionStringBuilder fbCS = new FbConnectionStringBuilder(dbConnection.ConnectionString);
                    databaseMain = fbCS.Database;
                    // databaseDirectory is replaced by the folder of the Firebird file, so the
                    // script gets the database's own folder whatever the caller passed.
                    databaseDirectory = Path.GetDirectoryName(fbCS.Database);
                    FbConnection.CreateDatabase(dbConnection.ConnectionString, 4096, true, false);
                    string sql = Data.C_Database.CreateDatabaseFirebirdSql(databaseDirectory);
                    List<Exception> exf = ExecuteScriptFirebird(dbConnection as FbConnection, sql);
                    result = (exf.Count <= 0);
                    if (!result)
                    {
                        DeleteDatabaseFileFirebird(databaseMain);
                        try
                        {
                            string mes = "";
                            foreach (var item in exf)
                            {
                                mes += item.Message + "\r\n";
                                if (item.InnerException != null)
                                {
                                    mes += item.InnerException.Message + "\r\n";
                                }
                                mes += "\r\n";
                            }
                            C_Exception.ShowException(new Exception(mes)); ;
                        }
                        catch { }
                    }
                }
                catch
                {
                    throw;
                }
            }
            if (dbConnection is SqlConnection sqlConnectionSource)
            {
                SqlConnection sqlConnection = ExtractConnectionToServer(sqlConnectionSource);
                try
                {
                    sqlConnection.Open();
                    try
                    {
                        string sql = Data.C_Database.CreateDatabaseSql(databaseDirectory);
                        // Splits on GO in any letter case after a CRLF, because GO is a batch
                        // separator for tools, not SQL the server understands. Example: A, CRLF,
                        // GO, CRLF, B yields A and CRLF plus B.
                        var sqlArr = sql.Split(new string[] { "\r\nGO", "\r\nGo", "\r\ngO", "\r\ngo" }, StringSplitOptions.RemoveEmptyEntries);

                        using (DbCommand sqlCommand = CreateDbCommand("", sqlConnection))
                        {
                            result = true;
                            try
                            {
                                foreach (var item in sqlArr)
                                {
                                    try
                                    {
                                        sqlCommand.CommandText = item;
                                        sqlCommand.ExecuteNonQuery();
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                result = false;
                                throw;
                            }
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
                finally
                {
                    try { sqlConnection.Close(); }
                    catch { }
                }
            }
            return result;
        }
        /// <summary>
        /// Clears the Firebird pools first, because pooled attachments keep the database file open
        /// and the delete would fail. Errors are shown, not thrown.
        /// </summary>
        public static void DeleteDatabaseFileFirebird(string databasePath)
        {
            try
            {
                try
                {
                    FbConnection.ClearAllPools();
                }
                catch { }
                System.IO.File.Delete(databasePath);
            }
            catch (Exception e)
            {
                C_Exception.ShowException(e);
            }
        }
        /// <summary>
        /// Copies the connection without Initial Catalog and AttachDbFilename and with UserInstance
        /// off, so it lands in the login's default database. CREATE, DROP and RESTORE need such a
        /// connection, because a session inside the target blocks them. The returned connection is
        /// not opened.
        /// </summary>
        public static SqlConnection ExtractConnectionToServer(SqlConnection sqlConnection)
        {
            SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder(sqlConnection.ConnectionString);
            conBuilder.Remove("Initial Catalog");
            conBuilder.Remove("AttachDbFilename");
            conBuilder.UserInstance = false;
            return new SqlConnection(conBuilder.ConnectionString);
        }

        /// <summary>
        /// Switches the open SQL Server database named in Initial Catalog to SIMPLE recovery so the
        /// log can be truncated, shrinks it leaving 5 percent free space, then sets FULL recovery
        /// again. Other connection types are ignored, and errors propagate.
        /// </summary>
        public static void ShrinkMsSqlDatabase(DbConnection dbConnection)
        {
            SqlConnection sqlConnection = dbConnection as SqlConnection;
            if (sqlConnection != null)
            {
                string sqlPattern = @"
ALTER DATABASE [{0}] SET RECOVERY SIMPLE;
DBCC SHRINKDATABASE ([{0}] , 5);
ALTER DATABASE [{0}] SET RECOVERY FULL;";
                SqlConnectionStringBuilder strBuid = new SqlConnectionStringBuilder(sqlConnection.ConnectionString);
                new SqlCommand(string.Format(sqlPattern, strBuid.InitialCatalog), sqlConnection).ExecuteNonQuery();
            }
        }
        #endregion Backup databases
        /// <summary>
        /// Asks the server for its time, falling back to the local clock when the query fails or
        /// returns no DateTime.
        /// </summary>
        public DateTime GetServerTime()
        {
            DateTime result = DateTime.Now;
            try
            {
                string sql = "Select " + ServerDifference.DateTime;
                if (DbConnection is FbConnection) sql = "select current_timestamp from rdb$database";
                object scalar = ExecuteScalar(sql);
                if (scalar != null)
                {
                    try { result = (DateTime)scalar; }
                    catch { }
                }
            }
            catch { }
            // Earlier values are raised to the floor set here, so callers never see a time before
            // it.
            if (result < new DateTime(1900, 1, 1)) result = new DateTime(1900, 1, 1);
            return result;
        }
        /// <summary>
        /// Imports the factory tables from the Factory folder beside the executable through
        /// C_XmlDbTemplate, then copies Factory\Images into the Images folder under
        /// C_Data.DataPath, overwriting files. Only when neither step fails as a whole is
        /// VerDB_VersionFactory set to the required version. Otherwise the mark stays old, and
        /// ImportFactorySettingsIfNeeded runs the import again next time. A single image that fails
        /// to copy is shown but does not count as a failure.
        /// </summary>
        public static void ImportFactorySettings(DbConnection dbConnection)
        {
            bool success = true;
            try
            {
                C_XmlDbTemplate xmlDbTempl = new C_XmlDbTemplate(dbConnection);
                xmlDbTempl.ImportFactoryXmlTables(Application.StartupPath + "\\Factory", false);
            }
            catch (Exception e)
            {
                success = false;
                C_Exception.ShowException(e);
            }
            try
            {
                string pathImages = Application.StartupPath + "\\Factory\\Images";
                string targetImages = C_Data.DataPath + "\\Images";
                if (Directory.Exists(pathImages))
                {
                    Directory.CreateDirectory(targetImages);
                    foreach (var filePath in Directory.GetFiles(pathImages))
                    {
                        try
                        {
                            string fileName = Path.GetFileName(filePath);
                            File.Copy(filePath, targetImages + "\\" + fileName, true);
                        }
                        catch (Exception e)
                        {
                            C_Exception.ShowException(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                C_Exception.ShowException(e);
            }
            if (success)
            {
                try
                {
                    using (DbCommand dbCommand = CreateDbCommand(
                        "Update Table_VersionDB Set VerDB_VersionFactory = '" + C_Database.VersionFactoryRequiredByClient.ToString() + "'"
                        , dbConnection))
                        dbCommand.ExecuteNonQuery();
                }
                catch { }
            }
        }
        /// <summary>
        /// Quotes a value as a SQL literal with single quotes doubled, so it's gives 'it''s'. null
        /// gives the keyword null without quotes.
        /// </summary>
        public static string SqlStringValue(string value)
        {
            string result = null;
            if (value != null)
            {
                result = "'" + value.Replace("'", "''") + "'";
            }
            else
            {
                result = "null";
            }
            return result;
        }
        /// <summary>
        /// Stores the database version in C_Database.CurrentDatabaseVersion. Only when it equals
        /// the required version does it compare the stored factory version with the one the client
        /// requires. A missing or unreadable stored value counts as version 0.0 and so triggers the
        /// import, just as stored 1.2 against required 1.3 does. All errors are swallowed.
        /// </summary>
        public static void ImportFactorySettingsIfNeeded(DbConnection dbConnection)
        {
            try
            {
                if (dbConnection != null)
                {
                    C_Database.CurrentDatabaseVersion = GetDatabaseVersion(dbConnection);
                    if (C_Database.CurrentDatabaseVersion == C_Database.RequiredDatabaseVersion)
                    {
                        using (DbCommand dbCommand = CreateDbCommand("Select VerDB_VersionFactory From Table_VersionDB", dbConnection))
                        {
                            object scalar = dbCommand.ExecuteScalar();
                            Version v = new Version();
                            try
                            {
                                if (scalar != null) v = new Version(scalar.ToString());
                            }
                            catch { }
                            if (v < C_Database.VersionFactoryRequiredByClient)
                            {
                                ImportFactorySettings(dbConnection);
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs an isql-style Firebird script one statement at a time and returns the errors
        /// instead of throwing, so one bad statement does not stop the rest. Lines are gathered
        /// until a trimmed line ends with the current terminator. The gathered text, minus trailing
        /// terminators, is then executed on its own with no transaction.
        /// </summary>
        public static List<Exception> ExecuteScriptFirebird(FbConnection fbConnection, string sqlCreate)
        {
            List<Exception> result = new List<Exception>();
            string partSql = "";
            if (fbConnection.State != ConnectionState.Open)
            {
                fbConnection.Open();
            }
            using (DbCommand dbCommand = CreateDbCommand(sqlCreate, fbConnection))
            {
                string[] lines = sqlCreate.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                char fin = ';';
                char newTerm = ';';
                foreach (var line in lines)
                {
                    string l = line.TrimEnd();
                    bool ignoreErrors = false;
                    bool appenLine = true;
                    // A line starting with X marks a statement whose error is not collected, and
                    // its first two characters are cut off. The flag only counts on the line that
                    // ends the statement.
                    if (LineStartsWith(l, "X", StringComparison.CurrentCultureIgnoreCase))
                    {
                        l = l.Substring(2);
                        ignoreErrors = true;
                    }

                    if (LineStartsWith(l, "--", StringComparison.CurrentCultureIgnoreCase))
                    {
                        appenLine = false;
                    }

                    if (LineStartsWith(l, "/*", StringComparison.CurrentCultureIgnoreCase))
                    {
                        appenLine = false;
                    }
                    if (LineStartsWith(l, "SET CLIENTLIB", StringComparison.CurrentCultureIgnoreCase))
                    {
                        appenLine = false;
                    }
                    if (LineStartsWith(l, "SET SQL DIALECT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        appenLine = false;
                    }
                    if (LineStartsWith(l, "SET NAMES", StringComparison.CurrentCultureIgnoreCase))
                    {
                        appenLine = false;
                    }
                    // SET TERM takes the first non-space character after it as the next
                    // terminator. It takes effect only after the current statement ends, because
                    // the SET TERM line itself ends with the old terminator. Example: 'SET TERM ^
                    // ;' ends with ';' and runs nothing, then '^' ends statements until 'SET TERM
                    // ; ^'.
                    if (LineStartsWith(l, "SET TERM", StringComparison.CurrentCultureIgnoreCase))
                    {
                        string term = "";
                        try
                        {
                            term = l.Substring("SET TERM".Length);
                            if (term != null) term = term.Replace(" ", "");
                            newTerm = term[0];
                        }
                        catch { }
                        appenLine = false;
                    }
                    if (appenLine)
                    {
                        try
                        {
                            // Cuts everything from the first -- on, which also cuts a -- inside a
                            // string literal.
                            int p = l.IndexOf("--");
                            if (p >= 0)
                            {
                                l = l.Substring(0, p);
                            }
                        }
                        catch { }
                        if (!string.IsNullOrEmpty(partSql)) partSql = partSql + " ";
                        partSql = partSql + l;
                    }
                    if (l.EndsWith(fin.ToString()))
                    {
                        // CREATE DATABASE statements are discarded, since the database already
                        // exists when the script runs.
                        if (partSql.StartsWith("CREATE DATABASE", StringComparison.CurrentCultureIgnoreCase))
                        {
                            partSql = "";
                        }
                        else
                        {
                            partSql = partSql.TrimEnd(new char[] { fin });
                            try
                            {
                                if (!string.IsNullOrEmpty(partSql))
                                {
                                    dbCommand.Transaction = null;
                                    // Statements over 3000 characters are shortened by collapsing
                                    // a comma followed by four spaces into a comma and one space
                                    // until none is left. A comma with eight spaces, for example,
                                    // ends as a comma with two.
                                    if (partSql.Length > 3000)
                                    {
                                        string sep = ",    ";
                                        int p = partSql.IndexOf(sep);
                                        while (p >= 0)
                                        {
                                            partSql = partSql.Replace(sep, ", ");
                                            p = partSql.IndexOf(sep);
                                        }
                                    }
                                    dbCommand.CommandText = partSql;
                                    dbCommand.ExecuteNonQuery();
                                }
                            }
                            catch (Exception e)
                            {
                                // Errors are wrapped with the statement text through the sqlError
                                // resource, so the caller sees which statement failed.
                                if (!ignoreErrors)
                                {
                                    result.Add(new Exception(String.Format(TalsaNix.Properties.Resources.sqlError, partSql), e));
                                }
                            }
                            partSql = "";
                            // Applies a pending SET TERM only now, after the statement that the
                            // old terminator closed.
                            if (newTerm != fin) fin = newTerm;
                        }
                    }
                }
            }
            return result;
        }

        #region Database version

        /// <summary>
        /// Constant written to VERDB_GUID by SetDatabaseVersion and InsertDatabaseVersion.
        /// </summary>
        public static string VersionGuid => "5A39E8C56A874D379ACBD2B319FAC58A".ToUpper();
        /// <summary>
        /// Writes the version row with VERDB_ID 0. If the update hits no row or fails, all rows are
        /// deleted and the row is inserted. If the insert fails, the table is created with the
        /// values as column defaults and the row is inserted. Versions use Version.ToString, as in
        /// 2.1.0. Returns the affected row count of the last statement; only a failed
        /// create-and-insert throws.
        /// </summary>
        public static int SetDatabaseVersion(DbConnection dbConnection, Version databaseVersion, Version applicationVersion)
        {
            int result = 0;
            string guidStr = VersionGuid;
            string sql = @"Update TABLE_VERSIONDB Set 
     VERDB_GUID = '" + guidStr + "' , VERDB_VERSIONDB = '" + databaseVersion.ToString() + "' , VERDB_VERSIONCLIENT = '" + applicationVersion.ToString() + "'  Where VERDB_ID = 0";
            using (DbCommand dbCommand = CreateDbCommand(sql, dbConnection))
            {
                try
                {
                    if (dbConnection.State == ConnectionState.Closed)
                    {
                        dbConnection.Open();
                    }
                    dbCommand.CommandText = sql;
                    result = dbCommand.ExecuteNonQuery();
                    if (result <= 0)
                    {
                        throw new Exception("Insert is required");
                    }
                }
                catch
                {
                    try
                    {
                        dbCommand.CommandText = "Delete From TABLE_VERSIONDB";
                        dbCommand.ExecuteNonQuery();
                    }
                    catch { } // Database empty - no table version or other error

                    try
                    {
                        result = InsertDatabaseVersion(dbCommand, guidStr, databaseVersion, applicationVersion);
                    }
                    catch
                    {
                        try
                        {
                            sql = @"
CREATE TABLE TABLE_VERSIONDB (
    VERDB_ID             INTEGER DEFAULT 0 NOT NULL,
    VERDB_GUID           VARCHAR(32) DEFAULT '{0}' NOT NULL,
    VERDB_VERSIONDB      VARCHAR(20) DEFAULT '{1}' NOT NULL,
    VERDB_VERSIONCLIENT  VARCHAR(20) DEFAULT '{2}'
);
";
                            sql = String.Format(sql, guidStr, databaseVersion, applicationVersion);
                            dbCommand.CommandText = sql;
                            result = dbCommand.ExecuteNonQuery();
                            result = InsertDatabaseVersion(dbCommand, guidStr, databaseVersion, applicationVersion);
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Trims only leading spaces, not tabs, before a culture-aware, case-insensitive
        /// StartsWith. null gives false.
        /// </summary>
        static bool LineStartsWith(string line, string searchText, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
        {
            bool result = false;
            try
            {
                if ((line != null) && line.TrimStart(new char[] { ' ' }).StartsWith(searchText, stringComparison))
                {
                    result = true;
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Every exception, including one thrown by the method, is swallowed, so null means either
        /// a null result or a failure.
        /// </summary>
        public static object ExecuteMethod(Delegate method, object[] pars)
        {
            object result = null;
            try
            {
                result = method.DynamicInvoke(pars);
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Raised after each background call from the worker's completion handler. With a
        /// BackgroundWorker started on the UI thread, this runs on the UI thread.
        /// </summary>
        public event EventHandler OnExecuteBackgroundCompleted;
        bool _executeBackgroundIsBusy;
        ExecuteBackgroundData _executeBackgoundData;
        public object ExecuteBackground(Delegate method, object[] pars = null, bool waitForCompleted = true)
        {
            return ExecuteBackground(new ExecuteBackgroundData(method, pars, true));
        }
        /// <summary>
        /// Starts a new BackgroundWorker for the data object. When WaitForCompleted is set,
        /// messages are pumped until the worker ends, so other UI events, including a second call,
        /// can run meanwhile. The worker writes Result and Exception into this same object, which
        /// is how they get back here. An exception from the method is rethrown; without waiting,
        /// Result is still null when returned.
        /// </summary>
        public object ExecuteBackground(ExecuteBackgroundData executeBackgoundData)
        {
            object result = null;
            try
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += backgroundWorker_DoWork;
                backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync(executeBackgoundData);
                if (executeBackgoundData.WaitForCompleted)
                {
                    while (backgroundWorker.IsBusy)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                result = executeBackgoundData.Result;
                backgroundWorker.Dispose();
                backgroundWorker = null;
                if (executeBackgoundData.Exception != null) throw executeBackgoundData.Exception;
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// e.Result is the same data object DoWork received, and it is stored in
        /// ExecuteBackgoundData before subscribers are told.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ExecuteBackgoundData = e.Result as C_DataModul.ExecuteBackgroundData;
            if (OnExecuteBackgroundCompleted != null) OnExecuteBackgroundCompleted(sender, e);
        }

        /// <summary>
        /// Applies the caller's cultures to the worker thread, then stores the method's result or
        /// exception in the data object instead of letting it escape, so ExecuteBackground can
        /// rethrow it on the calling thread.
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var data = e.Argument as ExecuteBackgroundData;
            try
            {
                if (data != null)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = data.Culture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = data.CultureUI;
                    data.Result = data.Method.DynamicInvoke(data.Pars);
                }
            }
            catch (Exception e1)
            {
                // If the argument was not an ExecuteBackgroundData, data is null here and this
                // assignment itself throws inside DoWork.
                data.Exception = e1;
            }
            e.Result = data;
        }

        #endregion Database version
        /// <summary>
        /// Creates the provider's command builder. Without an adapter, or with an adapter of the
        /// other provider, the builder has no adapter yet. Other connections give null.
        /// </summary>
        public static DbCommandBuilder CreateDbCommandBuider(DbConnection dbConnection, DbDataAdapter dbDataAdapter = null)
        {
            if (dbConnection is FbConnection)
            {
                return new FbCommandBuilder(dbDataAdapter as FbDataAdapter);
            }
            if (dbConnection is SqlConnection)
            {
                return new SqlCommandBuilder(dbDataAdapter as SqlDataAdapter);
            }
            return null;
        }
        /// <summary>
        /// Reads the stored database version; FIRST 1 is Firebird syntax. A missing table, an empty
        /// table, unparsable text or any error gives defaultDatabaseVersion, which may be null.
        /// Opens a closed connection and leaves it open.
        /// </summary>
        public static System.Version GetDatabaseVersion(System.Data.Common.DbConnection dbConnection
                    , System.Version defaultDatabaseVersion = null)
        {
            System.Version result = defaultDatabaseVersion;
            try
            {
                using (DbCommand dbCommand = CreateDbCommand("Select FIRST 1 VERDB_VERSIONDB From TABLE_VERSIONDB", dbConnection))
                {
                    if (dbConnection.State == ConnectionState.Closed) dbConnection.Open();
                    string scalar = dbCommand.ExecuteScalar() as string;
                    if (scalar != null)
                        result = new Version(scalar);
                }
            }
            catch (Exception)
            {
                result = defaultDatabaseVersion;
            }
            return result;
        }
        /// <summary>
        /// Inserts the single version row with VERDB_ID 0 through the caller's command, reusing its
        /// connection and timeout.
        /// </summary>
        static int InsertDatabaseVersion(DbCommand dbCommand, string guidStr, Version databaseVersion, Version applicationVersion)
        {
            string sql = @"
Insert Into TABLE_VERSIONDB (VERDB_ID, VERDB_GUID, VERDB_VERSIONDB, VERDB_VERSIONCLIENT)
VALUES (0, '" + guidStr + "', '" + databaseVersion.ToString() + "', '" + applicationVersion.ToString() + "') ";
            dbCommand.CommandText = sql;
            return dbCommand.ExecuteNonQuery();
        }
        /// <summary>
        /// Wraps GetTable's result in a BindingSource for data binding in forms.
        /// </summary>
        public static BindingSource GetTableBindingSource(DbConnection dbConnection, string tableName, string uniqueField = null, string whereSql = null, string orderBy = null)
        {
            return new BindingSource(GetTable(dbConnection, tableName, uniqueField, whereSql, orderBy), null);
        }
        /// <summary>
        /// Loads a whole table. whereSql and orderBy are appended verbatim, so they carry their own
        /// keywords, such as 'Where Active = 1' and 'Order by Name'. The adapter also gets builder
        /// commands. uniqueField becomes non-null and unique; a missing column, or existing nulls
        /// or duplicates, make that step fail silently and leave the table unconstrained.
        /// </summary>
        public static DataTable GetTable(DbConnection dbConnection, string tableName, string uniqueField = null, string whereSql = null, string orderBy = null)
        {
            string sqlSelect = "Select * From " + tableName + " " + whereSql + " " + orderBy;
            DataTable tab = new DataTable(tableName);
            CreateDataAdapter(sqlSelect, dbConnection, true, null).Fill(tab);
            try
            {
                if (!string.IsNullOrEmpty(uniqueField))
                {
                    tab.Columns[uniqueField].AllowDBNull = false;
                    tab.Columns[uniqueField].Unique = true;
                }
            }
            catch { }
            return tab;
        }
        /// <summary>
        /// Providers treat a parameter whose Value is null as not supplied, so null is replaced
        /// with DBNull to send SQL NULL. Errors are swallowed.
        /// </summary>
        public static void FillNullParameters(DbCommand dbCommand)
        {
            try
            {
                if (dbCommand != null && dbCommand.Parameters != null)
                {
                    foreach (DbParameter dbPar in dbCommand.Parameters)
                    {
                        if (dbPar.Value == null)
                        {
                            dbPar.Value = DBNull.Value;
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Applies the same replacement to each command the adapter has.
        /// </summary>
        public static void FillNullParameters(DbDataAdapter dbDataAdapter)
        {
            try
            {
                if (dbDataAdapter != null)
                {
                    if (dbDataAdapter.SelectCommand != null)
                        FillNullParameters(dbDataAdapter.SelectCommand);
                    if (dbDataAdapter.DeleteCommand != null)
                        FillNullParameters(dbDataAdapter.DeleteCommand);
                    if (dbDataAdapter.InsertCommand != null)
                        FillNullParameters(dbDataAdapter.InsertCommand);
                    if (dbDataAdapter.UpdateCommand != null)
                        FillNullParameters(dbDataAdapter.UpdateCommand);
                }
            }
            catch { }
        }
    }
}

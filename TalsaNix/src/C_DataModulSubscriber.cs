/*
 * Reads and writes subscribers, subscriber lists, their bindings in Table_SubscriberBind and
 * unsubscribe entries in Table_Unsubscribe. It covers both Firebird and SQL Server by building
 * engine-specific SQL for list views and counts. Writers open the connection when needed and
 * usually run their own transaction. Lower overloads take the caller's transaction and leave the
 * commit to the caller. Imports share the static _cancelImport flag, report progress through
 * OnPositionChanged, and run the bulk field update on a BackgroundWorker whose error returns
 * through _updateException. Removing a binding is kept separate from deleting subscribers that no
 * longer have any binding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Net.Mail;
using System.Runtime.InteropServices;
using FirebirdSql.Data.FirebirdClient;
using System.Globalization;
using System.Threading;

namespace TalsaNix
{
    /// <summary>
    /// One instance holds the connection given to its constructor. Many methods instead use a
    /// connection argument or Program.DataModul, so callers must pass connections that belong
    /// together when transactions are shared.
    /// </summary>
    public class C_DataModulSubscriber
    {
        #region UpdatingModeEnum enum

        /// <summary>
        /// Phase reported with OnPositionChanged. Relations comes with the running record number
        /// while bindings are written. UpdateDataStart comes with position 0 when the field update
        /// starts.
        /// </summary>
        public enum UpdatingModeEnum
        {
            Relations,

            UpdateDataStart,

            UpdateDataEnd
        }

        #endregion UpdatingModeEnum enum

        #region SubscriberListModeEnum enum

        /// <summary>
        /// Per-list decision in UpdateSubscriber. Insert re-creates the binding after the blanket
        /// delete, and Delete removes it.
        /// </summary>
        public enum SubscriberListModeEnum
        {
            Delete,

            Insert
        }

        #endregion SubscriberListModeEnum enum

        #region SubscribersDuplicateModeEnum enum

        /// <summary>
        /// Handling of an address that is already stored. None drops the imported row. Update
        /// rewrites the stored subscriber with the imported values.
        /// </summary>
        public enum SubscribersDuplicateModeEnum
        {
            None,

            Update
        }

        #endregion SubscribersDuplicateModeEnum enum

        #region SubscribersViewType enum

        /// <summary>
        /// Which addresses a list view or count covers: bound and not unsubscribed, unsubscribed,
        /// or every bound address regardless of unsubscribe entries.
        /// </summary>
        public enum SubscribersViewType
        {
            SubscribedAddresses,

            UnsubscribedAddresses,

            AllAddresses
        }

        #endregion SubscribersViewType enum

        #region UpdateRowModeEnum enum

        /// <summary>
        /// How UpdateSubscriberRow finds the stored row. ByEmail matches the address and never
        /// changes it. ByGuin matches the key and may change the address.
        /// </summary>
        public enum UpdateRowModeEnum
        {
            ByEmail,

            ByGuin
        }

        #endregion UpdateRowModeEnum enum

        #region PositionChangingArg class

        /// <summary>
        /// Event data for OnPositionChanged. The mode is fixed at construction and the position can
        /// be changed.
        /// </summary>
        public class PositionChangingArg : EventArgs
        {
            private UpdatingModeEnum _updatingMode;
            private int _position;

            /// <summary>
            /// Calls the constructor.
            /// </summary>
            public PositionChangingArg(UpdatingModeEnum updatingMode, int position = 0)
            {
                _updatingMode = updatingMode;
                _position = position;
            }


            public int Position
            {
                get
                {
                    return _position;
                }
                set
                {
                    _position = value;
                }
            }

            /// <summary>
            /// Updating Mode
            /// </summary>
            public UpdatingModeEnum UpdatingMode
            {
                get
                {
                    return _updatingMode;
                }
            }
        }
        #endregion PositionChangingArg class

        #region UpdateArg class

        /// <summary>
        /// Carries the adapter, the table and the creating thread's cultures to the update worker.
        /// The cultures are captured when the object is built, so an UpdateArg created on the UI
        /// thread carries the UI thread's cultures.
        /// </summary>
        public class UpdateArg
        {
            private DbDataAdapter _dataAdapter;
            private DataTable _dataTable;

            private CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
            private CultureInfo _cultureUI = Thread.CurrentThread.CurrentUICulture;

            /// <summary>
            /// Calls the constructor.
            /// </summary>
            public UpdateArg(DbDataAdapter dataAdapter, DataTable dataTable)
            {
                _dataAdapter = dataAdapter;
                _dataTable = dataTable;
            }

            public CultureInfo Culture
            {
                get
                {
                    return _culture;
                }
                set
                {
                    _culture = value;
                }
            }

            public CultureInfo CultureUI
            {
                get
                {
                    return _cultureUI;
                }
                set
                {
                    _cultureUI = value;
                }
            }

            /// <summary>
            /// Update Data
            /// </summary>
            public DbDataAdapter DataAdapter
            {
                get
                {
                    return _dataAdapter;
                }
            }

            /// <summary>
            /// Update Data
            /// </summary>
            public DataTable DataTable
            {
                get
                {
                    return _dataTable;
                }
            }
        }
        #endregion UpdateArg class

        /// <summary>
        /// Connection of the constructor. It is used by the GetData methods and
        /// SubscribeListCheckDefault, while most other methods take a connection argument.
        /// </summary>
        DbConnection _dbConnection;
        /// <summary>
        /// Starts as null. The one-argument GetDataCampaign_Subscriber passes it on, and a null
        /// value makes that call begin its own transaction.
        /// </summary>
        DbTransaction _dbTransaction = null;
        /// <summary>
        /// Error log written by ImportSubscribers and AddToUnsubscribeTable.
        /// </summary>
        C_Log _log;
        // Options
        public Exception _updateException = null;
        /// <summary>
        /// Holds a worker only while an import's field update runs. It is set back to null when the
        /// update ends.
        /// </summary>
        BackgroundWorker _backgroundWorkerUpdate = null;
        /// <summary>
        /// Static, so one cancel request reaches every instance and the static
        /// ImportSubscribersFrom helper alike.
        /// </summary>
        public static bool _cancelImport = false;


        #region Events

        /// <summary>
        /// Raised on the thread that runs ImportSubscribers. Exceptions from handlers in the
        /// binding loops are swallowed, so a faulty listener cannot stop an import.
        /// </summary>
        public event EventHandler<PositionChangingArg> OnPositionChanged;

        #endregion

        #region Constructors

        public C_DataModulSubscriber(DbConnection dbConnection)
        {
            _dbConnection = dbConnection;

            // Creating the log may fail without stopping construction. _log then stays null.
            try
            {
                _log = new C_Log(Program.DataModul);
            }
            catch
            {
            }
        }

        #endregion 'Constructors

        #region 'Campaign_Subscriber
        #region GetDataCampaign_Subscriber
        /// <summary>
        /// GetDataCampaign_Subscriber
        /// </summary>
        public C_DataSetSubscriberList GetDataCampaign_Subscriber(string sql)
        {
            // Shares the instance transaction; if it is null or already finished, the overload
            // below opens its own transaction and commits it.
            return GetDataCampaign_Subscriber(sql, _dbTransaction, 0, Int32.MaxValue);
        }
        #endregion 'GetDataCampaign_Subscriber

        #region GetDataCampaign_Subscriber
        /// <summary>
        /// GetDataCampaign_Subscriber
        /// </summary>
        public C_DataSetSubscriberList GetDataCampaign_Subscriber(string sql, DbTransaction dbTransaction, int startRecord = 0, int maxRecords = int.MaxValue)
        {
            // A new typed dataset on every call, so results never mix with those of an earlier
            // call.
            C_DataSetSubscriberList data = new C_DataSetSubscriberList();

            // A transaction whose Connection is null has already been committed or rolled back, so
            // it is treated as absent and a fresh one is begun on the module connection.
            if (dbTransaction == null || dbTransaction.Connection == null)
            {
                if (_dbConnection.State == ConnectionState.Closed)
                {
                    _dbConnection.Open();
                }

                dbTransaction = _dbConnection.BeginTransaction();
            }

            try
            {
                // The adapter is built on the module connection even when a caller-supplied
                // transaction is passed, so that transaction must belong to the same connection or
                // the fill fails.
                DbDataAdapter dataAdapter = C_DataAdapterManager.CreateDataAdapter(sql, _dbConnection, "GetDataCampaign_Subscriber", dbTransaction);

                // Maps the first result set to Table_Campaign so the detail fills below can find
                // their master table by name.
                dataAdapter.TableMappings.Add("Table", "Table_Campaign");
                // The caller's SQL must return campaign rows with Camp_GUIN, because the first
                // detail step takes its keys from that column.
                dataAdapter.Fill(data);

                if (data != null)
                {
                    // Detail tables are filled master to detail; each step runs only if the
                    // previous one produced its table, because FillDetailTable reads key values
                    // from the master rows.
                    C_DataModul.FillDetailTable(dataAdapter, data, "Table_Campaign", "Camp_GUIN", "Table_SubscriberListBind", "SubsLB_Campaign_GUIN", 0, Int32.MaxValue);

                    if (data.Tables.Contains("Table_SubscriberListBind"))
                    {
                        // Second level: the lists whose SubsL_GUIN appears among the bind rows'
                        // SubsLB_SubscriberList_GUIN values.
                        C_DataModul.FillDetailTable(dataAdapter, data, "Table_SubscriberListBind", "SubsLB_SubscriberList_GUIN", "Table_SubscriberList", "SubsL_GUIN", 0, Int32.MaxValue);

                        if (data.Tables.Contains("Table_SubscriberList"))
                        {
                            // Paging applies only to the subscriber bindings; the list and
                            // subscriber levels are always fetched in full (0..Int32.MaxValue).
                            C_DataModul.FillDetailTable(dataAdapter, data, "Table_SubscriberList", "SubsL_GUIN", "Table_SubscriberBind", "SubsB_SubscriberList_GUIN", startRecord, maxRecords);

                            if (data.Tables.Contains("Table_SubscriberBind"))
                            {
                                // Last level: subscribers keyed by SubsB_Subscriber_GUIN of the
                                // bind rows. Those rows come from the paged fill above, so only
                                // subscribers of that page are loaded.
                                C_DataModul.FillDetailTable(dataAdapter, data, "Table_SubscriberBind", "SubsB_Subscriber_GUIN", "Table_Subscriber", "Subs_GUIN", 0, Int32.MaxValue);
                            }
                        }
                    }
                }

                // Commits even when the caller supplied the transaction, so a caller's transaction
                // is finished here and cannot be reused afterwards.
                if (dbTransaction != null)
                {
                    dbTransaction.Commit();
                }
            }
            catch
            {
                // Rollback is attempted only while the transaction is still live; the original
                // exception is rethrown unchanged.
                if (dbTransaction != null && dbTransaction.Connection != null)
                {
                    dbTransaction.Rollback();
                }

                throw;
            }

            // The dataset is returned after the commit, so its rows reflect committed data only.
            return data;
        }
        #endregion 'GetDataCampaign_Subscriber

        #region CancelImport
        /// <summary>
        /// Shared static flag read by every import loop in this class; ImportSubscribers resets it
        /// to false on entry, so a cancel requested before an import starts is lost.
        /// </summary>
        public static void CancelImport()
        {
            _cancelImport = true;
        }

        /// <summary>
        /// A read/write view of the same static flag. Setting it to false clears a pending cancel.
        /// </summary>
        public static bool ImportCancelled
        {
            get
            {
                return _cancelImport;
            }

            set
            {
                _cancelImport = value;
            }
        }
        #endregion
        #region GetDataSubscriberList_Subscriber
        /// <summary>
        /// GetDataSubscriberList_Subscriber
        /// </summary>
        public C_DataSetSubscriberList GetDataSubscriberList_Subscriber(string sql, DbTransaction dbTransaction, int startRecord = 0, int maxRecords = int.MaxValue)
        {
            C_DataSetSubscriberList data = new C_DataSetSubscriberList();

            // Same transaction handling as GetDataCampaign_Subscriber: a finished or missing
            // transaction is replaced by a new one on the module connection.
            if (dbTransaction == null || dbTransaction.Connection == null)
            {
                if (_dbConnection.State == ConnectionState.Closed)
                {
                    _dbConnection.Open();
                }

                dbTransaction = _dbConnection.BeginTransaction();
            }

            try
            {
                DbDataAdapter dataAdapter = C_DataAdapterManager.CreateDataAdapter(sql, _dbConnection, "GetDataCampaign_Subscriber", dbTransaction);

                // The caller's SQL must return list rows with SubsL_GUIN, because the first detail
                // step keys on that column.
                dataAdapter.TableMappings.Add("Table", "Table_SubscriberList");
                dataAdapter.Fill(data);

                // Starts at the list level, so the result holds lists, their bindings (paged) and
                // the bound subscribers, but no campaign rows.
                if (data != null && data.Tables.Contains("Table_SubscriberList"))
                {
                    C_DataModul.FillDetailTable(dataAdapter, data, "Table_SubscriberList", "SubsL_GUIN", "Table_SubscriberBind", "SubsB_SubscriberList_GUIN", startRecord, maxRecords);

                    if (data.Tables.Contains("Table_SubscriberBind"))
                    {
                        C_DataModul.FillDetailTable(dataAdapter, data, "Table_SubscriberBind", "SubsB_Subscriber_GUIN", "Table_Subscriber", "Subs_GUIN", 0, Int32.MaxValue);
                    }
                }

                // Commits whichever transaction was used, including one passed in by the caller.
                if (dbTransaction != null)
                {
                    dbTransaction.Commit();
                }
            }
            catch
            {
                // As in the campaign variant, rollback is skipped once the transaction is
                // finished, and the original error is rethrown.
                if (dbTransaction != null && dbTransaction.Connection != null)
                {
                    dbTransaction.Rollback();
                }

                throw;
            }

            return data;
        }
        #endregion 'GetDataSubscriberList_Subscriber
        #endregion 'Campaign_Subscriber

        #region 'Subscriber

        #region GetSubscriber
        public void GetSubscriber(DbConnection dbConnection, DataTable tableSubscriberOnly, string email)
        {
            // Single quotes are doubled so the address can be embedded as a SQL string literal; a
            // null email yields the literal '' in the query.
            string sql = String.Format("Select * From Table_Subscriber Where Subs_Email = '{0}'", email == null ? null : email.Replace("'", "''"));
            GetSubscriber(dbConnection, sql, tableSubscriberOnly);
        }

        public void GetSubscriber(DbConnection dbConnection, string sql, DataTable tableSubscriberOnly)
        {
            // The target table is emptied first so the result holds only rows of this query, even
            // when it returns nothing.
            tableSubscriberOnly.Clear();

            // The connection is opened in any state other than Open, not only when it is Closed.
            if (dbConnection.State != ConnectionState.Open) 
            {
                dbConnection.Open();
            }

            // Fill adds the query's rows to the table cleared above. The table's columns come from
            // the caller's schema or are created by Fill.
            C_DataAdapterManager.CreateDataAdapter(sql, dbConnection, "Table_SubscriberOnly").Fill(tableSubscriberOnly);
        }
        #endregion GetSubscriber

        #region GetSubscribers
        /// <summary>
        /// Get Subscribers
        /// </summary>
        public DataTable GetSubscribers(DbConnection dbConnection, long subscriberListGuin, SubscribersViewType subsViewType, int startRecord = 0, int maxRecords = Int32.MaxValue, string fields = "*", string where = null, string OrderBy = null)
        {
            // Built without unique constraints so duplicate addresses returned by the query do not
            // make Fill throw.
            DataTable tableSubscribersOnly = CreateSubscriberDataTable(false);
            string sql = "";
            // The default order is by address. A non-empty OrderBy replaces it and is inserted
            // into the SQL as raw text.
            string sqlOrderBy = "Subs_Email";
            if (!String.IsNullOrEmpty(OrderBy))
            {
                sqlOrderBy = OrderBy;
            }

            // Only Firebird builds a statement; for SQL Server the sql string stays empty when
            // passed to Fill.
            switch (C_Data.DatabaseType)
            {
                case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                    break;
                case C_DataModul.DatabaseTypeEnum.Firebird:
                    sql = GetSubscribersSqlFirebird(subscriberListGuin, subsViewType, startRecord, maxRecords, where, sqlOrderBy, false);
                    break;
            }

            // Fills with the statement built above. For Firebird that is one page of the chosen
            // view, filtered by list and by the where text.
            Program.DataModul.Fill(tableSubscribersOnly, sql, null);

            return tableSubscribersOnly;
        }

        /// <summary>
        /// Builds the Firebird select for a list view. Rows are paged with FIRST/SKIP and flagged
        /// with a SUBSCRIBED column: 1 subscribed, 0 unsubscribed, computed per row for the all
        /// view. With onlyCount the statement is wrapped in Select Count(*) and ordering is
        /// dropped.
        /// </summary>
        public static string GetSubscribersSqlFirebird(long subscriberListGuin, SubscribersViewType subsViewType, int startRecord, int maxRecords, string where, string sqlOrderBy, bool onlyCount = false)
        {
            string sql = null;    
            // With "*" the inner select reads "distinct S.*", so all subscriber columns come back,
            // with duplicates from several bindings removed.
            string fields = "*";

            // Placeholders: {0} list and user filter, {1} FIRST/SKIP clause, {2} selected columns,
            // {3} ORDER BY, {4} filter on the unsubscribe subquery.
            string sqlSubscribed = @"
select S2.*, 1 SUBSCRIBED
from (select
{1}
 S1.*
      from (select distinct S.{2}

            from TABLE_SUBSCRIBERBIND SB
            join TABLE_SUBSCRIBER S on SB.SUBSB_SUBSCRIBER_GUIN = S.SUBS_GUIN
            where 1 = 1 {0}

                  and
                  not SUBS_EMAIL in
                  (
                      select TU.UNSUB_EMAIL SUBS_EMAIL
                      from TABLE_UNSUBSCRIBE TU
                      {4}
                  )

      ) as S1
      {3}
      ) as S2
";


            // {0} carries both the join condition and a WHERE clause, built in the
            // UnsubscribedAddresses case below.
            string sqlUnSubscribed = @"
select S2.*, 0 SUBSCRIBED
from (select
{1}
 S1.*
      from (select distinct S.{2}
            from TABLE_UNSUBSCRIBE TU
            join TABLE_SUBSCRIBER S on (TU.UNSUB_EMAIL = S.SUBS_EMAIL) {0}

      ) as S1
      {3}
      ) as S2
";


            // Placeholder {4} takes the computed Subscribed column, or nothing when counting. This
            // view does not drop unsubscribed addresses; it only flags them.
            string sqlAll = @"
select S2.* {4}
from (select
{1}
 S1.*
      from (select distinct S.{2}
            from TABLE_SUBSCRIBERBIND SB
            join TABLE_SUBSCRIBER S on SB.SUBSB_SUBSCRIBER_GUIN = S.SUBS_GUIN
            where 1 = 1 {0}
      ) as S1
      {3}
      ) as S2
";
            // Marks a row as subscribed when its address has no unsubscribe entry at all,
            // whichever list that entry belongs to.
            string SubscribedField = ", IIF (not Exists(select Unsub_Guin from table_unsubscribe where Unsub_email = S2.Subs_Email), 1, 0) as Subscribed";

            // Collects the list filter and the caller filter. It fills placeholder {0} of
            // whichever template is chosen.
            string sqlSubsListWhere = "";

            string sqlRecords = "";
            // Non-short-circuit OR; both operands are plain comparisons, so the result equals ||.
            // With the defaults (0, Int32.MaxValue) it yields " first 2147483647 skip 0 ".
            if (startRecord > 0 | maxRecords > 0)
            {
                // Here startRecord is a 0-based offset. For example, startRecord 40 with
                // maxRecords 20 gives " first 20 skip 40 ", which is rows 41 to 60.
                sqlRecords = String.Format(" first {0} skip {1} ", maxRecords, startRecord);
            }

            // Stays empty unless a list is given for the subscribed view. With list 0 that view
            // therefore excludes every address that has any unsubscribe entry at all.
            string unsubsAddresses = "";

            // A list value of 0 or less applies no list filter, so the view covers every bound
            // subscriber.
            if (subscriberListGuin > 0)
            {
                switch (subsViewType)
                {
                    case SubscribersViewType.SubscribedAddresses:
                        // An unsubscribe entry excludes the address if it has no list (null or 0,
                        // meaning all lists) or if it names the list of the current binding.
                        unsubsAddresses = @"where (TU.UNSUB_SUBSL_GUIN is null)
                      or(TU.UNSUB_SUBSL_GUIN = 0)
                      or TU.UNSUB_SUBSL_GUIN = SB.SUBSB_SUBSCRIBERLIST_GUIN";
                        // The list key is formatted into the text as a number. An IN with one
                        // value works like an equality test.
                        sqlSubsListWhere = string.Format(" and (SUBSB_SUBSCRIBERLIST_GUIN in ({0})) ", subscriberListGuin);
                        break;
                    case SubscribersViewType.UnsubscribedAddresses:
                        // The first fragment finishes the ON clause of the join; the WHERE that
                        // follows accepts unsubscribes for this list or for all lists (null or 0).
                        sqlSubsListWhere = string.Format(" and (TU.UNSUB_SUBSL_GUIN in ({0}))" + @"
             where
                  (TU.UNSUB_SUBSL_GUIN in ({0})
                  or (TU.UNSUB_SUBSL_GUIN is null) or (TU.UNSUB_SUBSL_GUIN = 0)) 
", subscriberListGuin);
                        break;
                    case SubscribersViewType.AllAddresses:
                        // The all view filters by binding only, so each address bound to the list
                        // appears once, whatever its unsubscribe state.
                        sqlSubsListWhere = string.Format(" and (SUBSB_SUBSCRIBERLIST_GUIN in ({0})) ", subscriberListGuin);
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(where))
            {
                // The caller's filter is ANDed in verbatim as SQL text.
                sqlSubsListWhere += string.Format(" and ({0}) ", where);
            }

            if (string.IsNullOrWhiteSpace(sqlOrderBy))
            {
                sqlOrderBy = " order by subs_email ";
            }
            else
            {
                // Example: sqlOrderBy "subs_lastname" becomes " order by subs_lastname ", applied
                // to the paged derived table.
                sqlOrderBy = string.Format(" order by {0} ", sqlOrderBy);
            }

            // For counting, only the key column is selected and ORDER BY is dropped, since
            // Firebird does not need ordering inside a counted derived table.
            if (onlyCount)
            {
                fields = "Subs_guin";
                sqlOrderBy = "";
            }

            switch (subsViewType)
            {
                case SubscribersViewType.SubscribedAddresses:
                    // Only the subscribed template has a {4} placeholder, so only this case passes
                    // unsubsAddresses.
                    sql = string.Format(sqlSubscribed, sqlSubsListWhere, sqlRecords, fields, sqlOrderBy, unsubsAddresses);
                    break;
                case SubscribersViewType.UnsubscribedAddresses:
                    // Example for list 5: the join becomes "on (TU.UNSUB_EMAIL = S.SUBS_EMAIL) and
                    // (TU.UNSUB_SUBSL_GUIN in (5))", followed by a WHERE that also accepts entries
                    // for all lists.
                    sql = string.Format(sqlUnSubscribed, sqlSubsListWhere, sqlRecords, fields, sqlOrderBy);
                    break;
                case SubscribersViewType.AllAddresses:
                    if (onlyCount)
                    {
                        // The per-row subscribed flag is dropped for counting, because only the
                        // row count matters.
                        SubscribedField = "";
                    }

                    sql = string.Format(sqlAll, sqlSubsListWhere, sqlRecords, fields, sqlOrderBy, SubscribedField);
                    break;
            }

            if (onlyCount)
            {
                // The whole paged statement becomes a derived table. Example: "Select Count(*)
                // from(select S2.*, 1 SUBSCRIBED from ...)".
                sql = string.Format(@"Select Count(*) from({0})", sql);
            }

            return sql;
        }

        /// <summary>
        /// GetSubscribersCountUnion
        /// </summary>
        public static string GetSubscribersCountUnion(long subscriberListGuin, SubscribersViewType subsViewType, string sqlWhere)
        {
            // The list key as text. The filters below quote it as a string literal.
            string subsListGuin = subscriberListGuin.ToString();
            string sql = "";
            string filterBind = "";
            string unsubsAddresses = "";
            string sqlUnion = "";

            // A caller filter is prefixed with AND so it can be placed after the 1=1 seed.
            if (!string.IsNullOrEmpty(sqlWhere))
            {
                sqlWhere = " AND " + sqlWhere;
            }

            // List 0 means no list, so any other view is forced to the all-addresses count.
            if (subscriberListGuin == 0)
            {
                subsViewType = SubscribersViewType.AllAddresses;
            }

            // {0} list binding filter, {1} caller filter, {2} unsubscribe scope; the second branch
            // counts unsubscribe rows joined to the same bound subscribers so they cancel out in
            // the sum.
            string sqlBase = @"
Select Sum(Subs_Email) Subs_Email From
(
SELECT Count(Subs_Email) Subs_Email
FROM Table_Subscriber S
join Table_SubscriberBind SB on SB.SubsB_Subscriber_GUIN = S.Subs_GUIN
WHERE
(
1=1
{0}
{1}
)

Union ALL

SELECT -Count(TU.Unsub_Email) Subs_Email
FROM Table_Unsubscribe TU, table_subscriber S
join Table_SubscriberBind SB on SB.SubsB_Subscriber_GUIN = S.Subs_GUIN
WHERE 
(
1=1
{0}
{1}

AND s.subs_email = tu.unsub_email
{2}
)
) SE
";

            string sqlUnSubscrive = @"
SELECT Count(TU.Unsub_Email) Subs_Email
FROM Table_Unsubscribe TU, table_subscriber S
join Table_SubscriberBind SB on SB.SubsB_Subscriber_GUIN = S.Subs_GUIN
WHERE 
(
1=1
{0}
{1}

AND s.subs_email = tu.unsub_email
{2}
)
";
            // Counts distinct addresses so a subscriber bound to several lists is counted once
            // when no list filter applies.
            sqlUnion = @"
SELECT Count(distinct Subs_Email) Subs_Email
FROM table_subscriber S
join Table_SubscriberBind SB on SB.SubsB_Subscriber_GUIN = S.Subs_GUIN
WHERE 
(
1=1
{0}
{1}
)
";
            switch (subsViewType)
            {
                case SubscribersViewType.SubscribedAddresses:
                    if (subscriberListGuin != 0)
                    {
                        // The bind filter compares the key column with a quoted literal, such as
                        // SubsB_SubscriberList_GUIN = '5'.
                        filterBind = string.Format(" AND SubsB_SubscriberList_GUIN = '{0}' ", subsListGuin);
                        // Unsubscribe entries with no list apply to every list, so they are
                        // counted along with entries for this list.
                        unsubsAddresses = string.Format(" AND ((TU.Unsub_SubsL_GuiN IS NULL) OR TU.Unsub_SubsL_GuiN = '{0}')", subsListGuin);
                    }
                    else
                    {
                        filterBind = @" ";
                        unsubsAddresses = @" ";
                    }

                    // Example for list 5: 10 bound addresses, 2 of which have an unsubscribe entry
                    // for list 5 or for all lists, give 10 + (-2) = 8.
                    sql = string.Format(sqlBase, filterBind, sqlWhere, unsubsAddresses);
                    break;
                case SubscribersViewType.UnsubscribedAddresses:
                    if (subscriberListGuin != 0)
                    {
                        filterBind = string.Format(" AND SubsB_SubscriberList_GUIN = '{0}' ", subsListGuin);
                        unsubsAddresses = string.Format(" AND ((TU.Unsub_SubsL_GuiN IS NULL) OR TU.Unsub_SubsL_GuiN = '{0}')", subsListGuin);
                    }
                    else
                    {
                        filterBind = @" ";
                        unsubsAddresses = @" ";
                    }

                    // Counts unsubscribe entries of the bound subscribers, limited to entries for
                    // this list or for all lists.
                    sql = string.Format(sqlUnSubscrive, filterBind, sqlWhere, unsubsAddresses);
                    break;
                default:
                    if (subscriberListGuin != 0)
                    {
                        filterBind = string.Format(" AND SubsB_SubscriberList_GUIN = '{0}' ", subsListGuin);
                        unsubsAddresses = string.Format(@" ", subsListGuin);
                    }
                    else
                    {
                        filterBind = @" ";
                        unsubsAddresses = @" ";
                    }

                    // Only the bind filter and the caller filter are used, so unsubscribe entries
                    // are not subtracted in this view.
                    sql = string.Format(sqlUnion, filterBind, sqlWhere);
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Get SubscribersPreview
        /// </summary>
        public DataTable GetCampaignSubscribersPreview(DbConnection dbConnection, long campaignGuin, int startRecord = 0, int maxRecords = Int32.MaxValue, string subcribeListsGuins = "", string fields = "*", bool forSending = true, string sqlwhere = null, string sqlOrderBy = null)
        {
            // A plain DataTable, so its columns are whatever the generated statement returns.
            DataTable tableSubscribersOnly = new DataTable();
            string sql = "";

            // ServerDifference builds the statement for the server in use. Its seventh argument is
            // false here, while GetCampaignSubscribersCount passes true.
            sql = Program.DataModul.ServerDifference.CampaignAddressPreviewSQL(campaignGuin, fields, sqlwhere, sqlOrderBy, subcribeListsGuins, forSending, false, startRecord, maxRecords);

            Program.DataModul.Fill(tableSubscribersOnly, sql, null);
            return tableSubscribersOnly;
        }

        /// <summary>
        /// Builds the same statement as GetCampaignSubscribersPreview; the separate entry point
        /// serves the export path.
        /// </summary>
        public DataTable GetCampaignSubscribersPreviewExport(DbConnection dbConnection, long campaignGuin, int startRecord = 0, int maxRecords = Int32.MaxValue, string subcribeListsGuins = "", string fields = "*", bool forSending = true, string sqlwhere = null, string sqlOrderBy = null)
        {
            DataTable tableSubscribersOnly = new DataTable();
            string sql = "";

            sql = Program.DataModul.ServerDifference.CampaignAddressPreviewSQL(campaignGuin, fields, sqlwhere, sqlOrderBy, subcribeListsGuins, forSending, false, startRecord, maxRecords);

            Program.DataModul.Fill(tableSubscribersOnly, sql, null);
            return tableSubscribersOnly;
        }
        #endregion 'GetSubscribers

        /// <summary>
        /// FillSubscriberList
        /// </summary>
        public void FillSubscriberList(DbConnection dbConnection, long campaignGuin, DataSet c_DataSetSubscriber, BindingSource bindingSourceSubscriberListSelect, int startRecord = 0, int maxRecords = Int32.MaxValue, string fields = "Distinct Table_SubscriberList.*", string where = null, string orderby = null)
        {
            // Runs first so that an empty database gets a default list before the lists are read.
            SubscribeListCheckDefault();
            long campaignGroupGuin = -1;

            try
            {
                // The connection is opened when closed, and it stays open for the group lookup and
                // the fill.
                if ((dbConnection.State == ConnectionState.Closed))
                    dbConnection.Open();

                // Get campaignGroupGuin
                DataTable tableSubscriberList = c_DataSetSubscriber.Tables["Table_SubscriberList"];
                {
                    // Reads the campaign's group id; it stays -1 if the campaign or its value is
                    // missing, and -1 matches no list in the LIKE filter below.
                    string sqlGroup_Guin = "Select Camp_GroupId from Table_Campaign Where Camp_Guin ='" + (campaignGuin) + "' ";
                    // The group query runs on the given connection without a transaction.
                    using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sqlGroup_Guin, dbConnection))
                    {
                        Object groupGuin = dbCommand.ExecuteScalar();

                        if ((groupGuin != null) && (groupGuin != System.DBNull.Value))
                        {
                            // The provider may return the column as Int64 or Int32; a failed unbox
                            // to Int64 falls back to Int32.
                            try
                            {
                                campaignGroupGuin = (Int64)groupGuin;
                            }
                            catch
                            {
                                campaignGroupGuin = (Int32)groupGuin;
                            }
                        }
                    }
                }

                // A list is visible when it has no group or when its comma-delimited group string
                // contains ",id,". Example: for group 7 the value ",3,7," matches.
                string sql = "SELECT " + fields + " FROM Table_SubscriberList WHERE ((SubsL_CampaignGroup_ID IS NULL) ";
                sql += " OR (SubsL_CampaignGroup_ID = '')" +
                      " OR (SubsL_CampaignGroup_ID LIKE '%," + (campaignGroupGuin) + ",%'))";

                if (!string.IsNullOrEmpty(where))
                {
                    // The caller's filter is ANDed with the grouped OR chain.
                    sql += " AND (" + where + ") ";
                }

                if (string.IsNullOrEmpty(orderby))
                {
                    sql += " ORDER BY SubsL_Name ";
                }
                else
                {
                    sql += " ORDER BY " + orderby;
                }

                // startRecord and maxRecords are passed on to FillFromTo, which loads only that
                // window of the sorted lists.
                Program.DataModul.FillFromTo(dbConnection, tableSubscriberList, sql, null, startRecord, maxRecords);

                //=====================  SELECTED  ============================
                if (tableSubscriberList != null && bindingSourceSubscriberListSelect != null)
                {
                    // Only the first matching row gets the flag; SubsL_GUIN is expected to be
                    // unique in the table.
                    foreach (DataRowView rowView in bindingSourceSubscriberListSelect.List)
                    {
                        // Rows of the selection source without a key are skipped.
                        if (rowView["SubsL_GUIN"] != System.DBNull.Value)
                        {
                            // This is a DataTable filter expression evaluated in memory, not SQL
                            // sent to the server.
                            string setWhere = "SubsL_GUIN='" + rowView["SubsL_GUIN"] + "' ";

                            DataRow[] rows = tableSubscriberList.Select(setWhere);

                            if (rows.Length > 0)
                            {
                                rows[0]["SubsL_Select"] = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // The original exception is rethrown unchanged, with its stack trace.
                throw;
            }
        }

        /// <summary>
        ///  FillSubscriberListSelect
        /// </summary>
        static void FillSubscriberListSelect(long campaignGuin, DataTable tableSubscriberList)
        {
            string sql = "";
            // Marks lists bound to the campaign through Table_SubscriberListBind, matched on
            // SubsL_ID.
            sql = "Select Table_SubscriberList.SubsL_ID From Table_SubscriberList, Table_SubscriberListBind " +
                      "Where SubsL_Guin = SubsLB_SubscriberList_Guin AND SubsLB_Campaign_Guin ='" + (campaignGuin) + "' ";

            DataTable tableSelect = new DataTable();
            // Fill runs on Program.DataModul's connection, not on a connection of this instance.
            Program.DataModul.Fill(tableSelect, sql, null);

            if (tableSelect != null)
            {
                foreach (DataRow rowSelect in tableSelect.Rows)
                {
                    // Matches by SubsL_ID in memory. Only the first matching row is flagged.
                    DataRow[] selects = tableSubscriberList.Select("SubsL_ID='" + rowSelect["SubsL_ID"] + "' ");
                    if (selects.Length > 0)
                    {
                        selects[0]["SubsL_Select"] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the subscriber's key for the exact address, or null when no row matches.
        /// </summary>
        public object SubscriberExists(string email, DbConnection dbConnection, DbTransaction dbTransaction = null)
        {
            object ret = null;

            // The address is compared exactly as given, without lower-casing.
            using (DbCommand cmdSelect = C_DataModul.CreateDbCommand("Select Subs_Guin From Table_Subscriber Where Subs_Email = @Subs_Email", dbConnection, dbTransaction))
            {
                DbParameter paramSubs_Email = C_DataModul.CreateDbParameter(dbConnection, "Subs_Email", email);
                cmdSelect.Parameters.Add(paramSubs_Email);

                // A null parameter value is converted to DBNull so the provider sends SQL NULL.
                foreach (DbParameter param in cmdSelect.Parameters)
                {
                    if (param.Value == null)
                    {
                        param.Value = DBNull.Value;
                    }
                }

                // ExecuteScalar returns the first column of the first row, or null when no row
                // matches. The key therefore comes back boxed as the provider's type.
                ret = cmdSelect.ExecuteScalar();
            }

            return ret;
        }

        /// <summary>
        /// Inserts a bare subscriber with the given key, GUID and address. Subs_ReturnCount starts
        /// at 0 and Subs_DateAdded is the local time. It then binds the subscriber to the list. The
        /// return value counts only the subscriber insert.
        /// </summary>
        public int AddSubscriberEmail(long subscriberListGuin, long subscriberGuin, Guid subscriberGuid, string email, DbConnection dbConnection, DbTransaction dbTransaction = null)
        {
            int ret = 0;

            // The address is normalised before insertion so the stored value matches later
            // lookups.
            email = C_Functions.GetEmailAddress(email, true);

            using (DbCommand cmdInsert = C_DataModul.CreateDbCommand("Insert Into Table_Subscriber (Subs_Guin, Subs_Guid, Subs_Email, Subs_DateAdded, Subs_ReturnCount) VALUES "
              + "(@Subs_Guin, @Subs_Guid, @Subs_Email, @Subs_DateAdded, 0) "
              , dbConnection, dbTransaction))
            {
                var paramSubs_Guin = C_DataModul.CreateDbParameter(dbConnection, "Subs_Guin", subscriberGuin);
                // The GUID is stored as 32 hex digits without hyphens (format "N").
                var paramSubs_Guid = C_DataModul.CreateDbParameter(dbConnection, "Subs_Guid", subscriberGuid.ToString("N"));
                DbParameter paramSubs_Email = C_DataModul.CreateDbParameter(dbConnection, "Subs_Email", email);
                var paramSubs_DateAdded = C_DataModul.CreateDbParameter(dbConnection, "Subs_DateAdded", DateTime.Now);

                cmdInsert.Parameters.Add(paramSubs_Guin);
                cmdInsert.Parameters.Add(paramSubs_Guid);
                cmdInsert.Parameters.Add(paramSubs_Email);
                cmdInsert.Parameters.Add(paramSubs_DateAdded);

                foreach (DbParameter param1 in cmdInsert.Parameters)
                {
                    if (param1.Value == null)
                    {
                        param1.Value = DBNull.Value;
                    }
                }

                ret = cmdInsert.ExecuteNonQuery();
            }

            // The list binding is written in the same transaction after the subscriber row;
            // AddSubsriberToSubscriberList swallows its own errors, so a failed binding does not
            // undo the insert.
            AddSubsriberToSubscriberList(dbConnection, subscriberListGuin, subscriberGuin, dbTransaction);

            return ret;
        }

        /// <summary>
        /// Subscribes an address to a list. Field values are parsed from the subject and bodies as
        /// [name="value"] tokens ending in "]. The existing subscriber is updated by address,
        /// otherwise a new one is inserted. Unsubscribe entries for the list, or all entries when
        /// the list is 0, are removed first.
        /// </summary>
        public int SubscribeEmail(DbConnection dbConnection, long subscriberListGuin, string email, string subject, string bodyText, string bodyHtml)
        {
            int ret = 0;
            bool ok = false;
            // Example: the text [firstname="Ann"] yields Ann as the value of the Subs_FirstName
            // column.
            string tokenEnd = "\"]";
            // The search text starts with the subject, which may be null when no bodies are
            // appended.
            string stringToFind = subject;

            try
            {
                // Normalises and validates the address; an invalid one is rethrown with a
                // localized message and the original as the inner exception.
                email = C_Functions.MailAddress(email, null, null, true).Address;
            }
            catch (Exception ex)
            {
                throw new Exception(TalsaNix.Properties.Resources.WrongEmailFormat, ex);
            }

            // concat all information with email
            try
            {
                // Subject, text body and HTML body are joined with spaces into one string so each
                // field token is searched in all three.
                if (!string.IsNullOrEmpty(bodyText))
                {
                    stringToFind = stringToFind + " " + bodyText;
                }

                if (!string.IsNullOrEmpty(bodyHtml))
                {
                    stringToFind = stringToFind + " " + bodyHtml;
                }
            }
            catch
            {
            }

            // The empty select gives an adapter whose generated insert and update commands are
            // used below.
            DbDataAdapter dbDataAdapter = C_DataModul.CreateDataAdapter("Select * From Table_Subscriber where 0 = 1 ", dbConnection, true);
            // BeginTransaction needs an open connection. This method does not open it, so the
            // caller must.
            DbTransaction dbTransaction = dbConnection.BeginTransaction();

            try
            {
                string sqlDelete = null;

                // Without a list, every unsubscribe entry of the address is removed; with a list,
                // only that list's entry is removed.
                if (subscriberListGuin != 0)
                {
                    sqlDelete = "Delete from Table_Unsubscribe Where Unsub_Email = @Email AND Unsub_SubsL_Guin = @SubsL_Guin";
                }
                else
                {
                    sqlDelete = "Delete from Table_Unsubscribe Where Unsub_Email = @Email";
                }

                using (DbCommand cmdDeleteUnsub = C_DataModul.CreateDbCommand(sqlDelete, dbConnection, dbTransaction))
                {
                    // The normalised address is used for the delete, so it matches entries stored
                    // in the same form.
                    DbParameter dbParameterEmail = C_DataModul.CreateDbParameter(dbConnection, "Email", email);
                    DbParameter dbParameterUnsub_SubsL_Guin = null;

                    if (subscriberListGuin != 0)
                    {
                        dbParameterUnsub_SubsL_Guin = C_DataModul.CreateDbParameter(dbConnection, "SubsL_Guin", subscriberListGuin.ToString());
                    }
                    else
                    {
                        // The parameter name differs from the @SubsL_Guin placeholder, and that
                        // placeholder does not appear in the list-less statement anyway.
                        dbParameterUnsub_SubsL_Guin = C_DataModul.CreateDbParameter(dbConnection, "SubsLGuin", DBNull.Value);
                    }

                    cmdDeleteUnsub.Parameters.Add(dbParameterEmail);
                    cmdDeleteUnsub.Parameters.Add(dbParameterUnsub_SubsL_Guin);

                    foreach (DbParameter param1 in cmdDeleteUnsub.Parameters)
                    {
                        if (param1.Value == null)
                        {
                            param1.Value = DBNull.Value;
                        }
                    }

                    // Clearing the unsubscribe entry first is what makes the address count as
                    // subscribed again once it is bound below.
                    cmdDeleteUnsub.ExecuteNonQuery();

                    // A new random key is used unless the address already exists, in which case
                    // its existing key replaces it.
                    long subscriberGuin = C_Functions.GetRandomId();
                    object existing = SubscriberExists(email, dbConnection, dbTransaction);

                    if (existing != null)
                    {
                        try
                        {
                            // If the stored key is not a boxed long, for example an Int32, the
                            // cast throws and the random key is kept.
                            subscriberGuin = (long)existing;
                        }
                        catch
                        {
                        }
                    }

                    // Binds to the list before the subscriber row exists; with list 0 nothing is
                    // inserted.
                    AddSubsriberToSubscriberList(dbConnection, subscriberListGuin, subscriberGuin, dbTransaction);

                    DataTable tableSubscriber = CreateSubscriberDataTable();

                    #region subscriber

                    // NewRow is never added to the table, so the unique constraints are not
                    // checked. The row only carries values to the insert or update command.
                    DataRow rowNew = tableSubscriber.NewRow();
                    rowNew["Subs_Email"] = email;

                    if (!String.IsNullOrEmpty(subject))
                    {
                        rowNew["Subs_Email"] = email;

                        // Returns before commit; finally then rolls back the deletes above,
                        // because ok is still false.
                        if (subscriberListGuin == 0)
                        {
                            return 0;
                        }

                        try
                        {
                            foreach (DataColumn column in tableSubscriber.Columns)
                            {
                                try
                                {
                                    // Only columns prefixed subs_ are filled; the token name is
                                    // the lower-cased rest, such as [firstname=".
                                    if (column.ColumnName.StartsWith("subs_", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        string columnName = column.ColumnName.Substring(5).ToLower();
                                        // For the column Subs_FirstName, the start marker is
                                        // [firstname=".
                                        string statChar = String.Format("[{0}=\"", columnName);

                                        try
                                        {
                                            Object value = null;

                                            switch (columnName)
                                            {
                                                // Keys, status, dates, import markers and bounce
                                                // counters are never taken from message text.
                                                case "id":
                                                case "guid":
                                                case "guin":
                                                case "status":
                                                case "dateadded":
                                                case "import_guid":
                                                case "import_guin":
                                                case "returncount":
                                                case "returnbackdatereceived":
                                                    break;
                                                default:
                                                    value = Global_FunLib.GetValueFromString(stringToFind, statChar, tokenEnd, null);
                                                    break;
                                            }

                                            if (value == null)
                                            {
                                                string columnNameLower = column.ColumnName.ToLower();

                                                switch (columnNameLower)
                                                {
                                                    case "subs_email":
                                                    case "subs_guid":
                                                    case "subs_guin":
                                                        break;
                                                    default:
                                                        value = DBNull.Value;
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                // Only values found in the text are written into the
                                                // row. The other columns keep what NewRow gave them.
                                                rowNew[column.ColumnName] = value;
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
                            }
                        }
                        catch
                        {
                        }
                    }

                    // test email address
                    try
                    {
                        // The row holds the normalised address here, with or without a subject.
                        MailAddress ma = C_Functions.MailAddress(rowNew["subs_Email"].ToString(), null, null, true);
                        rowNew["Subs_Email"] = ma.Address;
                    }
                    catch
                    {
                        throw;
                    }

                    // Subs_Id is set to -1 only as a row placeholder; AddSubscriberRow sends
                    // DBNull for @Subs_Id.
                    rowNew["Subs_Id"] = -1;
                    rowNew["Subs_Guin"] = subscriberGuin;
                    // A new GUID is set even for an existing address. The update by email strips
                    // the Subs_GUID assignment, so the stored GUID is kept.
                    rowNew["Subs_Guid"] = Guid.NewGuid().ToString("N");
                    rowNew["Subs_ReturnCount"] = 0;

                    int rec = 0;

                    
                    if (existing != null)
                    {
                        // An existing address is updated by email, so its stored key and GUID are
                        // kept.
                        rec = UpdateSubscriberRow(dbDataAdapter, rowNew, dbTransaction, UpdateRowModeEnum.ByEmail);
                    }
                    else
                    {
                        rec = AddSubscriberRow(dbDataAdapter, rowNew, dbTransaction);
                    }

                    

                    ret = ret + rec;
                    // One commit covers the unsubscribe delete, the binding and the subscriber row
                    // together.
                    dbTransaction.Commit();
                    ok = true;

                    #endregion 'subscriber
                }
            }
            catch
            {
                try
                {
                    if (dbTransaction != null && dbTransaction.Connection != null)
                        dbTransaction.Rollback();
                }
                catch
                {
                }

                // The original exception is rethrown after the rollback attempt. Rollback errors
                // are ignored so they do not hide it.
                throw;
            }
            finally
            {
                // Any path that leaves before commit, including the early return, rolls the
                // transaction back here.
                if (!ok)
                {
                    if (dbTransaction != null && dbTransaction.Connection != null)
                    {
                        dbTransaction.Rollback();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Binds a subscriber to a list. List 0 does nothing. Every error, including a duplicate
        /// binding, is swallowed and 0 is returned.
        /// </summary>
        public int AddSubsriberToSubscriberList(DbConnection dbConnection, long subscriberListGuin, long subscriberGuin, DbTransaction dbTransaction = null)
        {
            int ret = 0;

            try
            {
                // List 0 means no list, so no binding row is written and 0 is returned.
                if (subscriberListGuin != 0)
                {
                    // The keys are written as quoted literals; only the date is sent as a
                    // parameter.
                    using (DbCommand cmdInsert = C_DataModul.CreateDbCommand("Insert INTO Table_SubscriberBind (SubsB_SubscriberList_GUIN, SubsB_Subscriber_GUIN, SubsB_DateSubscribe) " +
                                                                "VALUES ('" + subscriberListGuin + "', '" + subscriberGuin + "', @SubsB_DateSubscribe)", dbConnection, dbTransaction))
                    {
                        // The subscription date is the local time of the insert.
                        DbParameter param = C_DataModul.CreateDbParameter(dbConnection, "SubsB_DateSubscribe", DateTime.Now);
                        cmdInsert.Parameters.Add(param);

                        foreach (DbParameter param1 in cmdInsert.Parameters)
                        {
                            if (param1.Value == null)
                            {
                                param1.Value = DBNull.Value;
                            }
                        }

                        // Returns 1 when the binding was written. A duplicate raises an error,
                        // which the catch below turns into 0.
                        ret = cmdInsert.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Update Subscriber
        /// </summary>
        public int UpdateSubscriber(DbConnection dbConnection, DataTable tabSubscriberList, DataRowView rowSubscriber, ref List<Exception> exeptions,
                                    SubscribersDuplicateModeEnum subscribersDuplicateModeEnum = SubscribersDuplicateModeEnum.Update)
        {
            DataTable tableSubscriber = null;

            // The row is copied into a cloned table so the DataTable overload can process it
            // without touching the caller's table.
            if (rowSubscriber != null)
            {
                // Clone copies only the schema. Rows.Add with the ItemArray creates an Added row,
                // whatever state the original row had.
                tableSubscriber = rowSubscriber.Row.Table.Clone();
                tableSubscriber.Rows.Add(rowSubscriber.Row.ItemArray);
            }

            return UpdateSubscriber(dbConnection, tabSubscriberList, tableSubscriber, ref exeptions, subscribersDuplicateModeEnum);
        }

        public int UpdateSubscriber(DbConnection dbConnection, DataTable tabSubscriberList, DataRow rowSubscriber, ref List<Exception> exeptions,
                                   SubscribersDuplicateModeEnum subscribersDuplicateModeEnum = SubscribersDuplicateModeEnum.Update)
        {
            DataTable tableSubscriber = null;

            if (rowSubscriber != null)
            {
                // The copied row is always Added, so the DataTable overload first looks up its key
                // and address before deciding between insert and update.
                tableSubscriber = rowSubscriber.Table.Clone();
                tableSubscriber.Rows.Add(rowSubscriber.ItemArray);
            }

            return UpdateSubscriber(dbConnection, tabSubscriberList, tableSubscriber, ref exeptions, subscribersDuplicateModeEnum);
        }

        /// <summary>
        /// Saves each subscriber row in its own transaction and rewrites its list bindings from the
        /// SubsL_Select flags in tabSubscriberList. A failed row is rolled back and its exception,
        /// tagged with Email and Guid, is added to exeptions; later rows continue.
        /// </summary>
        public int UpdateSubscriber(DbConnection dbConnection, DataTable tabSubscriberList, DataTable tabSubscribers, ref List<Exception> exeptions,
                                    SubscribersDuplicateModeEnum subscribersDuplicateModeEnum = SubscribersDuplicateModeEnum.Update)
        {
            int ret = 0;

            try
            {
                // Argument checks throw before anything is opened. The outer catch rethrows them
                // unchanged.
                if (dbConnection == null)
                {
                    throw new Exception("DB connection does not exists.");
                }

                if (tabSubscribers == null)
                {
                    throw new Exception("TabSubscribers does not exists.");
                }

                if ((dbConnection.State == ConnectionState.Closed))
                {
                    dbConnection.Open();
                }

                // The empty select fetches no rows but gives generated commands. Its SelectCommand
                // is reused below for the lookup by key or address.
                DbDataAdapter dbDataAdapter = C_DataModul.CreateDataAdapter("Select * From Table_Subscriber where 0 = 1", dbConnection, true);

                foreach (DataRow rowSubscriber in tabSubscribers.Rows)
                {
                    bool ok = false;
                    // Each subscriber row gets its own transaction, so one failing row does not
                    // undo the others.
                    DbTransaction dbTransaction = dbConnection.BeginTransaction();
                    string subscriberEmail = String.Empty;
                    long subscriberGuin = 0;

                    try
                    {
                        subscriberGuin = C_Functions.GetFieldValueLong(rowSubscriber, "Subs_GUIN");
                        subscriberEmail = C_Functions.GetFieldValueString(rowSubscriber, "Subs_Email");

                        // Removes all bindings of the subscriber; it runs once per row, before the
                        // per-list inserts below re-create the selected ones.
                        string sqlDeleteUnchecked = " DELETE " +
                                                " FROM Table_SubscriberBind" +
                                                 " WHERE (SubsB_Subscriber_GUIN = '" + subscriberGuin + "') ";

                        string sqlInsert = "";
                        string emailToUnsubscribe = null;

                        foreach (DataRow rowSubsList in tabSubscriberList.Rows)
                        {
                            // For each list, the code decides whether the subscriber should be
                            // bound: a true SubsL_Select means yes, while null or false means no.
                            long subsListGuin = C_Functions.GetFieldValueLong(rowSubsList, "SubsL_GUIN");
                            SubscriberListModeEnum subscriberListMode = SubscriberListModeEnum.Insert;

                            if (rowSubsList["SubsL_Select"] != DBNull.Value)
                            {
                                if (Convert.ToBoolean(rowSubsList["SubsL_Select"]))
                                {
                                    subscriberListMode = SubscriberListModeEnum.Insert;

                                    // Collected VALUES text is not executed; bindings are written
                                    // through AddSubsriberToSubscriberList below.
                                    sqlInsert += String.Format("('{0}', '{1}', '{2}'), ", subsListGuin, subscriberGuin, (rowSubsList["SubsB_DateSubscribe"] == DBNull.Value ? DateTime.Now : (DateTime)rowSubsList["SubsB_DateSubscribe"]).ToString("yyyy-MM-dd HH:mm:ss"));

                                    if (emailToUnsubscribe != null)
                                    {
                                        emailToUnsubscribe += " OR ";
                                    }

                                    emailToUnsubscribe += String.Format(" (Unsub_Email = '{0}' AND Unsub_SubsL_Guin = '{1}') ", Global_FunLib.GetFieldValueString(rowSubscriber, "Subs_Email"), subsListGuin);
                                }
                                else
                                {
                                    subscriberListMode = SubscriberListModeEnum.Delete;
                                }
                            }
                            else
                            {
                                subscriberListMode = SubscriberListModeEnum.Delete;
                            }

                            // The row state is read on every pass, but it is used only on the
                            // first one, where the row is saved.
                            DataRowState rowState = rowSubscriber.RowState;

                            // The row itself is saved only on the first pass of the list loop; ok
                            // becomes true in finally even if the save fails and throws.
                            if (!ok)
                            {
                                try
                                {
                                    if (rowState == DataRowState.Added)
                                    {
                                        DbCommand dbCommand = dbDataAdapter.SelectCommand;

                                        // An added row whose key or address already exists is
                                        // turned into an update of that stored subscriber,
                                        // preventing a duplicate insert.
                                        string sqlGUIN = "Select Subs_GUIN From Table_Subscriber Where Subs_GUIN='" + subscriberGuin + "' ";
                                        sqlGUIN += " OR Subs_Email = @Email";

                                        dbCommand.CommandText = sqlGUIN;

                                        if (!(dbCommand.Parameters.Contains("@Email")))
                                        {
                                            DbParameter paramEmail = dbCommand.CreateParameter();
                                            paramEmail.ParameterName = "@Email";
                                            dbCommand.Parameters.Add(paramEmail);
                                        }

                                        // The address parameter is added to the shared select
                                        // command only once and then reused with the new value for
                                        // each row.
                                        dbCommand.Parameters["@Email"].Value = subscriberEmail;
                                        dbCommand.Transaction = dbTransaction;

                                        foreach (DbParameter param in dbCommand.Parameters)
                                        {
                                            if (param.Value == null)
                                            {
                                                param.Value = DBNull.Value;
                                            }
                                        }

                                        // Returns the first matching key, found either by key or
                                        // by address.
                                        Object objSubscriberGuin = dbCommand.ExecuteScalar();
                                        if (objSubscriberGuin != null)
                                        {
                                            // The cast expects an Int64 key, and the found key is
                                            // written back into the row.
                                            subscriberGuin = (Int64)objSubscriberGuin;
                                            rowSubscriber.BeginEdit();
                                            rowSubscriber["Subs_Guin"] = subscriberGuin;
                                            rowSubscriber.EndEdit();

                                            // Treating the row as Modified sends it to
                                            // UpdateSubscriberRow by key, so the stored subscriber
                                            // is updated instead of duplicated.
                                            rowState = DataRowState.Modified;
                                        }
                                    }

                                    switch (rowState)
                                    {
                                        case DataRowState.Added:
                                            AddSubscriberRow(dbDataAdapter, rowSubscriber, dbTransaction);
                                            break;
                                        case DataRowState.Modified:
                                            try
                                            {
                                                // Resetting then marking the row Modified makes the
                                                // current values go out as the new values.
                                                rowSubscriber.AcceptChanges();
                                                // AcceptChanges followed by SetModified keeps the
                                                // current values but marks the row for update.
                                                rowSubscriber.SetModified();
                                                ret = ret + UpdateSubscriberRow(dbDataAdapter, rowSubscriber, dbTransaction, UpdateRowModeEnum.ByGuin);
                                            }
                                            catch
                                            {
                                                throw;
                                            }
                                            break;
                                        case DataRowState.Deleted:
                                            // A deleted row is unbound from the list of the
                                            // current pass, which is the first list of
                                            // tabSubscriberList.
                                            ret = ret + DeleteSubscribers(dbConnection, subsListGuin, subscriberGuin, dbTransaction);
                                            break;
                                    }

                                    try
                                    {
                                        // The blanket binding delete runs once, right after the
                                        // row is saved. Its errors are ignored.
                                        DbCommand dbCommand = C_DataModul.CreateDbCommand(sqlDeleteUnchecked, dbConnection, dbTransaction);
                                        ret = ret + dbCommand.ExecuteNonQuery();
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch
                                {
                                    throw;
                                }
                                finally
                                {
                                    ok = true;
                                }
                            }

                            // Unselected lists remove the binding, without orphan cleanup;
                            // selected lists add it again after the blanket delete.
                            if (subscriberListMode == SubscriberListModeEnum.Delete)
                            {
                                ret = ret + DeleteSubscribers(dbConnection, subsListGuin, subscriberGuin, dbTransaction, false);
                            }
                            else
                            {
                                // Errors are swallowed inside the called method, so a list that is
                                // already bound does not make the row fail.
                                AddSubsriberToSubscriberList(dbConnection, subsListGuin, subscriberGuin, dbTransaction);
                            }                            
                        }

                        // If tabSubscriberList has no rows, the transaction is committed with
                        // nothing done.
                        dbTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (dbTransaction != null && dbTransaction.Connection != null)
                        {
                            dbTransaction.Rollback();
                        }

                        // The address and key tell the caller which row failed, while the loop
                        // goes on with the next row.
                        ex.Data.Add("Email", subscriberEmail);
                        ex.Data.Add("Guid", subscriberGuin);

                        exeptions.Add(ex);
                    }
                }
            }
            catch
            {
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Inserts one row through the adapter's generated InsertCommand. Each parameter takes its
        /// value from the row column named by its SourceColumn.
        /// </summary>
        private static int AddSubscriberRow(DbDataAdapter dbDataAdapter, DataRow row, DbTransaction dbTransaction)
        {
            int ret = 0;

            try
            {
                // The using disposes the adapter's InsertCommand after one call, so the adapter
                // should not be reused for inserts afterwards.
                using (DbCommand dbCommand = dbDataAdapter.InsertCommand)
                {
                    dbCommand.Transaction = dbTransaction;

                    foreach (DbParameter param in dbCommand.Parameters)
                    {
                        // Each parameter's SourceColumn must exist in the row, or the indexer
                        // throws and the insert is not run.
                        param.Value = row[param.SourceColumn];

                        if (param.SourceColumn.ToLower() == "Subs_DateAdded".ToLower())
                        {
                            // Subs_DateAdded is always the current local time, whatever the row
                            // holds.
                            param.Value = DateTime.Now;
                        }
                    }

                    foreach (DbParameter param1 in dbCommand.Parameters)
                    {
                        if (param1.Value == null)
                        {
                            param1.Value = DBNull.Value;
                        }
                    }

                    if (dbCommand.Parameters.Contains("@Subs_Id"))
                    {
                        // @Subs_Id is sent as NULL, so the row's placeholder value never reaches
                        // the database.
                        dbCommand.Parameters["@Subs_Id"].Value = DBNull.Value;
                    }

                    ret = dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Imports rows and binds them to every selected list. In insert mode, new addresses and,
        /// with Update mode, duplicates are bound, then field values are written by a background
        /// adapter update. Otherwise the selected bindings of existing addresses are removed.
        /// Errors are added to exeptions and the return is the row count of the last bind
        /// statement, or -1.
        /// </summary>
        public int ImportSubscribers(DbConnection dbConnection, DataTable tabSubscriberList, DataTable tableSubscribers, bool insertMode, ref List<Exception> exeptions,
                                     SubscribersDuplicateModeEnum subscribersDuplicateModeEnum = SubscribersDuplicateModeEnum.Update)
        {
            // Clears any earlier cancel request so this import can run.
            _cancelImport = false;

            if ((dbConnection.State == ConnectionState.Closed))
            {
                dbConnection.Open();
            }

            string sql = "Select * From Table_Subscriber ";
            DbDataAdapter dbDataAdapterInsert = C_DataModul.CreateDataAdapter(sql, dbConnection, false);
            DbTransaction dbTransaction = null;

            int cnt = 0;
            int ret = -1;

            try
            {
                int recordNumber = 0;
                List<String> subscriberListGuins = new List<string>();

                // Only the filled list of selected keys is used here. The quoted string it returns
                // is ignored.
                GetSubscriberListGuins(tabSubscriberList, subscriberListGuins);

                // Clone copies the schema and constraints of the import table but no rows.
                DataTable tableNew = tableSubscribers.Clone();

                DataTable tableExists = new DataTable();

                // All stored addresses are loaded once, so duplicate checks are in-memory lookups.
                sql = "Select Subs_email, Subs_GuiN From Table_Subscriber";

                // The adapter's select is reused to load only address and key pairs.
                dbDataAdapterInsert.SelectCommand.CommandText = sql;
                dbDataAdapterInsert.Fill(tableExists);

                Dictionary<string, long> emailDictionary = new Dictionary<string, long>();

                foreach (DataRow row in tableExists.Rows)
                {
                    try
                    {
                        // Keys are lower-cased, so addresses differing only in case count as the
                        // same subscriber; a repeated address throws on Add and is skipped.
                        emailDictionary.Add(Global_FunLib.GetFieldValueString(row, "Subs_email").ToLower(), C_Functions.GetFieldValueLong(row, "Subs_GuiN"));

                        if (_cancelImport)
                        {
                            break;
                        }
                    }
                    catch
                    {
                    }
                }

                // The pairs now live in the dictionary, so the loaded table is released.
                tableExists.Clear();
                tableExists.Dispose();

                if (insertMode)
                {
                    foreach (DataRow rowImport in tableSubscribers.Rows)
                    {
                        try
                        {
                            try
                            {
                                if (_cancelImport)
                                {
                                    break;
                                }
                                else
                                {
                                    // Counts the rows processed, including rows that are later
                                    // dropped as duplicates.
                                    cnt = cnt + 1;
                                }
                            }
                            catch
                            {
                            }

                            // Lower-cased to match the dictionary keys. The value stored in the
                            // row keeps its original case.
                            string email = Global_FunLib.GetFieldValueString(rowImport, "Subs_Email").ToLower();

                            // New addresses are copied as they are; duplicates are copied only in
                            // Update mode, otherwise dropped.
                            if ((!emailDictionary.ContainsKey(email)))
                            {
                                // ImportRow keeps the row state, so a row that was Added in the
                                // import table stays Added and is inserted by the adapter update.
                                tableNew.ImportRow(rowImport);
                            }
                            else if (subscribersDuplicateModeEnum == SubscribersDuplicateModeEnum.Update)
                            {
                                tableNew.ImportRow(rowImport);
                                // The row just imported is the last one in tableNew, so it is
                                // prepared here for the update.
                                DataRow rowNew = tableNew.Rows[tableNew.Rows.Count - 1];

                                try
                                {
                                    long storedSubscriberGuin = 0;

                                    try
                                    {
                                        storedSubscriberGuin = emailDictionary[email];
                                    }
                                    catch
                                    {
                                    }

                                    if (storedSubscriberGuin != 0)
                                    {
                                        try
                                        {
                                            // The imported row takes the stored key, so bindings
                                            // and the update target the existing subscriber.
                                            if ((long)rowNew["Subs_Guin"] != storedSubscriberGuin)
                                            {
                                                rowNew.BeginEdit();
                                                rowNew["Subs_Guin"] = storedSubscriberGuin;
                                                rowNew.EndEdit();
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                finally
                                {
                                    // Accepting, nulling nullable columns, accepting again, then
                                    // restoring the values leaves the row Modified with the stored
                                    // key, so the adapter issues an UPDATE instead of an INSERT.
                                    rowNew.AcceptChanges();

                                    object[] itemArray = new object[rowNew.ItemArray.Length];
                                    // The values are copied before they are nulled, so they can be
                                    // put back afterwards.
                                    rowNew.ItemArray.CopyTo(itemArray, 0);

                                    rowNew.BeginEdit();

                                    foreach (DataColumn column in tableNew.Columns)
                                    {
                                        try
                                        {
                                            // Columns that do not allow NULL keep their value, so
                                            // they show no change between the original and current
                                            // versions.
                                            if (column.AllowDBNull)
                                            {
                                                rowNew[column.ColumnName] = DBNull.Value;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    rowNew.EndEdit();

                                    // Accepting the nulled values makes them the original version
                                    // of the row.
                                    rowNew.AcceptChanges();

                                    rowNew.BeginEdit();
                                    int columnNumber = 0;

                                    foreach (DataColumn column in tableNew.Columns)
                                    {
                                        try
                                        {
                                            // The values are restored by position. This relies on
                                            // the copy having the same column order as tableNew.
                                            rowNew[column.ColumnName] = itemArray[columnNumber];
                                        }
                                        catch
                                        {
                                        }

                                        columnNumber = columnNumber + 1;
                                    }

                                    rowNew.EndEdit();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // One transaction covers all binding inserts and the field update.
                    dbTransaction = dbConnection.BeginTransaction();

                    try
                    {
                        // Integer arithmetic truncates before conversion, and a zero row count
                        // throws, which the catch absorbs; the value is not used.
                        decimal percPhase1 = tableNew.Rows.Count * subscriberListGuins.Count / tableSubscribers.Rows.Count;
                    }
                    catch
                    {
                    }

                    foreach (DataRow rowNew in tableNew.Rows)
                    {
                        try
                        {
                            if (_cancelImport)
                            {
                                break;
                            }

                            recordNumber = recordNumber + 1;

                            // Rows that are still Unchanged are not bound. Added rows and the
                            // prepared Modified duplicates are bound.
                            switch (rowNew.RowState)
                            {
                                case DataRowState.Added:
                                case DataRowState.Modified:
                                    long subscriberGuin = C_Functions.GetFieldValueLong(rowNew, "Subs_Guin");

                                    foreach (string subscriberListGuin in subscriberListGuins)
                                    {
                                        try
                                        {
                                            string sqlSubsListGuin = String.Format("Insert INTO Table_SubscriberBind (SubsB_Subscriber_Guin, SubsB_SubscriberList_Guin, SubsB_DateSubscribe) " +
                                                                                 "VALUES (@SubsB_Subscriber_Guin, @SubsB_SubscriberList_Guin, @SubsB_DateSubscribe)");

                                            using (DbCommand cmdSubsListGude = C_DataModul.CreateDbCommand(sqlSubsListGuin, dbConnection, dbTransaction))
                                            {
                                                cmdSubsListGude.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@SubsB_Subscriber_Guin", subscriberGuin));
                                                // The list key is passed in its string form, as
                                                // collected from the selected lists.
                                                cmdSubsListGude.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@SubsB_SubscriberList_Guin", subscriberListGuin));
                                                cmdSubsListGude.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@SubsB_DateSubscribe", DateTime.Now));

                                                ret = cmdSubsListGude.ExecuteNonQuery();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            try
                                            {
                                                // A unique key violation, meaning the subscriber is
                                                // already on the list, is ignored; the rethrow of
                                                // any other error is also caught just below, so
                                                // every bind error is dropped.
                                                if (ex.Message.IndexOf("unique key", StringComparison.CurrentCultureIgnoreCase) < 0)
                                                {
                                                    throw ex;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        finally
                                        {
                                            try
                                            {
                                                if (OnPositionChanged != null)
                                                {
                                                    // Raised once per list, so a listener sees the same
                                                    // record number several times when several lists are
                                                    // selected.
                                                    OnPositionChanged(this, new PositionChangingArg(UpdatingModeEnum.Relations, recordNumber));
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors of a row are logged and the loop continues with the next row.
                            _log.Add(ex);
                        }
                    }

                    //=========  AddChanged ==========================

                    DbDataAdapter dbDataAdapter = C_DataModul.CreateDataAdapter("Select * From Table_Subscriber", dbConnection, true, dbTransaction);
                    // The update is keyed on SUBS_EMAIL and leaves keys, dates, status and bounce
                    // fields untouched.
                    dbDataAdapter.UpdateCommand.CommandText =
                        @"UPDATE TABLE_SUBSCRIBER SET SUBS_FIRSTNAME = @SUBS_FIRSTNAME, 
SUBS_MIDDLENAME = @SUBS_MIDDLENAME, SUBS_LASTNAME = @SUBS_LASTNAME, SUBS_TITLE = @SUBS_TITLE, SUBS_DATEOFBIRTH = @SUBS_DATEOFBIRTH,
SUBS_OCCUPATION = @SUBS_OCCUPATION, SUBS_COMPANY = @SUBS_COMPANY, SUBS_PHONENUMBER = @SUBS_PHONENUMBER, SUBS_FAXNUMBER = @SUBS_FAXNUMBER,
SUBS_MOBILENUMBER = @SUBS_MOBILENUMBER, SUBS_STREET = @SUBS_STREET, SUBS_CITY = @SUBS_CITY, SUBS_POSTALCODE = @SUBS_POSTALCODE,
SUBS_STATE = @SUBS_STATE, SUBS_COUNTRY = @SUBS_COUNTRY, SUBS_COUNTRYCODE = @SUBS_COUNTRYCODE, SUBS_TEXT1 = @SUBS_TEXT1,
SUBS_TEXT2 = @SUBS_TEXT2, SUBS_TEXT3 = @SUBS_TEXT3, 
SUBS_CREDITCARD = @SUBS_CREDITCARD, SUBS_CODE = @SUBS_CODE, SUBS_CREDIT = @SUBS_CREDIT, SUBS_DISCOUNT = @SUBS_DISCOUNT, SUBS_NUMBER1 = @SUBS_NUMBER1, SUBS_NUMBER2 = @SUBS_NUMBER2,
SUBS_BARCODE = @SUBS_BARCODE, SUBS_GENDER = @SUBS_GENDER, 
SUBS_IMPORT_GUID = @SUBS_IMPORT_GUID, SUBS_SALUTATION = @SUBS_SALUTATION WHERE ((SUBS_EMAIL = @SUBS_EMAIL)) ";

                    if (OnPositionChanged != null)
                    {
                        // Announces the start of the field update with position 0.
                        OnPositionChanged(this, new PositionChangingArg(UpdatingModeEnum.UpdateDataStart, 0));
                    }

                    try
                    {
                        try
                        {
                            // A new worker is created for each import. The handlers are removed
                            // again in the finally block below.
                            _backgroundWorkerUpdate = new BackgroundWorker();
                            _backgroundWorkerUpdate.DoWork += new DoWorkEventHandler(_backgroundWorkerUpdate_DoWork);
                            _backgroundWorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorkerUpdate_RunWorkerCompleted);
                            // The update runs on a worker while this thread pumps the message
                            // loop; the worker copies the caller's culture so values convert the
                            // same way.
                            _backgroundWorkerUpdate.RunWorkerAsync(new UpdateArg(dbDataAdapter, tableNew));

                            // The first wait also ends when the main form is disposed.
                            while (_backgroundWorkerUpdate.IsBusy && !Program.FormMain.IsDisposed)
                            {
                                Application.DoEvents();

                                // A cancel ends this loop; the wait below still lets the worker
                                // finish before the transaction is used again.
                                if (_cancelImport)
                                {
                                    break;
                                }
                            }

                            while (_backgroundWorkerUpdate.IsBusy)
                            {
                                Application.DoEvents();
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        try
                        {
                            // Removing the handlers before disposing keeps the worker from holding
                            // references to this instance.
                            _backgroundWorkerUpdate.DoWork -= new DoWorkEventHandler(_backgroundWorkerUpdate_DoWork);
                            _backgroundWorkerUpdate.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_backgroundWorkerUpdate_RunWorkerCompleted);
                            _backgroundWorkerUpdate.Dispose();
                            _backgroundWorkerUpdate = null;
                            GC.Collect();
                        }
                        catch
                        {
                        }
                    }

                    if (OnPositionChanged != null)
                    {
                        OnPositionChanged(this, new PositionChangingArg(UpdatingModeEnum.UpdateDataStart, 0));
                    }

                    if (_updateException != null)
                    {
                        // An error reported by the worker aborts the import; the outer catch rolls
                        // back and records it.
                        throw _updateException;
                    }
                }
                else
                {
                    // In remove mode, one transaction covers every binding delete.
                    dbTransaction = dbConnection.BeginTransaction();

                    foreach (DataRow rowNew in tableSubscribers.Rows)
                    {
                        try
                        {
                            if (_cancelImport)
                            {
                                break;
                            }

                            string email = Global_FunLib.GetFieldValueString(rowNew, "Subs_email").ToLower();
                            // An address not in the dictionary throws KeyNotFoundException, and
                            // that row is skipped by the catch.
                            long subscriberGuin = emailDictionary[email];

                            // A key of 0 skips the row.
                            if (subscriberGuin != 0)
                            {
                                recordNumber = recordNumber + 1;

                                foreach (string subscriberListGuin in subscriberListGuins)
                                {
                                    try
                                    {
                                        if (_cancelImport)
                                        {
                                            break;
                                        }

                                        // Removes the binding of one subscriber to one selected
                                        // list. The subscriber row itself stays.
                                        string sqlSubsListGuin = String.Format("Delete From Table_SubscriberBind Where (SubsB_SubscriberList_Guin = @SubsB_SubscriberList_Guin AND SubsB_Subscriber_Guin = @SubsB_Subscriber_Guin)");

                                        using (DbCommand cmdSubsListGude = C_DataModul.CreateDbCommand(sqlSubsListGuin, dbConnection, dbTransaction))
                                        {
                                            cmdSubsListGude.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@SubsB_Subscriber_Guin", subscriberGuin));
                                            cmdSubsListGude.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@SubsB_SubscriberList_Guin", subscriberListGuin));
                                            // ret keeps the row count of the latest delete only.
                                            ret = cmdSubsListGude.ExecuteNonQuery();
                                        }

                                        // DoEvents lets the UI handle input, such as a cancel
                                        // click, between statements while the transaction is open.
                                        Application.DoEvents();
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            if (OnPositionChanged != null)
                                            {
                                                OnPositionChanged(this, new PositionChangingArg(UpdatingModeEnum.Relations, recordNumber));
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // One commit covers all binding changes of this call.
                dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (dbTransaction != null && dbTransaction.Connection != null)
                {
                    dbTransaction.Rollback();
                }

                // Errors are reported through exeptions and not thrown, so the caller must inspect
                // the list.
                exeptions.Add(ex);
            }

            // Returns -1 when no bind statement ran.
            return ret;
        }
        private void _backgroundWorkerUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Errors travel back through Result, because DoWork stores them there instead of
            // throwing.
            _updateException = e.Result as Exception;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Every exception is caught and passed back through e.Result
        /// rather than thrown.
        /// </summary>
        private void _backgroundWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                UpdateArg updateArg = e.Argument as UpdateArg;

                try
                {
                    if (updateArg != null)
                    {
                        // The creating thread's cultures are applied, so numbers and dates convert
                        // the same way as on the caller's thread.
                        Thread.CurrentThread.CurrentCulture = updateArg.Culture;
                        Thread.CurrentThread.CurrentUICulture = updateArg.CultureUI;
                    }

                    // Marks update parameters as nullable so rows with null fields can be written.
                    if ((updateArg.DataAdapter.UpdateCommand.Connection is FbConnection))
                    {
                        foreach (FbParameter param in updateArg.DataAdapter.UpdateCommand.Parameters)
                        {
                            try
                            {
                                param.IsNullable = true;
                                param.SourceColumnNullMapping = true;
                            }
                            catch
                            {
                            }
                        }
                    }

                    if ((updateArg.DataAdapter.UpdateCommand.Connection is SqlConnection))
                    {
                        foreach (SqlParameter param in updateArg.DataAdapter.UpdateCommand.Parameters)
                        {
                            try
                            {
                                param.IsNullable = true;
                                param.SourceColumnNullMapping = true;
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

                // Builds a fresh command with copies of the parameters, keeping the connection and
                // transaction of the original, and hands it to the adapter before Update.
                using (DbCommand dbCommandUpdate = C_DataModul.CreateDbCommand(updateArg.DataAdapter.UpdateCommand.CommandText, updateArg.DataAdapter.UpdateCommand.Connection, updateArg.DataAdapter.UpdateCommand.Transaction))
                {
                    if ((updateArg.DataAdapter.UpdateCommand.Connection is FbConnection))
                    {
                        foreach (FbParameter param in updateArg.DataAdapter.UpdateCommand.Parameters)
                        {
                            // Each copy takes over name, type, size, direction, nullability,
                            // precision, scale, source column, version and value of the original
                            // parameter.
                            FbParameter paramNew = new FbParameter(param.ParameterName, param.FbDbType, param.Size, param.Direction, param.IsNullable, param.Precision, param.Scale,
                                param.SourceColumn, param.SourceVersion, param.Value);

                            dbCommandUpdate.Parameters.Add(paramNew);
                        }
                    }

                    if ((updateArg.DataAdapter.UpdateCommand.Connection is SqlConnection))
                    {
                        foreach (SqlParameter param in updateArg.DataAdapter.UpdateCommand.Parameters)
                        {
                            SqlParameter paramNew = new SqlParameter(param.ParameterName, param.SqlDbType, param.Size, param.Direction, param.IsNullable, param.Precision, param.Scale,
                                param.SourceColumn, param.SourceVersion, param.Value);

                            dbCommandUpdate.Parameters.Add(paramNew);
                        }
                    }

                    // The adapter keeps the new command for the update that follows.
                    updateArg.DataAdapter.UpdateCommand = dbCommandUpdate;
                    // The rows are written inside the import transaction taken from the original
                    // UpdateCommand. The caller commits or rolls back afterwards.
                    updateArg.DataAdapter.Update(updateArg.DataTable);
                }
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }
        /// <summary>
        /// Removes the first case-insensitive match of removeStr and optionally puts insertText in
        /// its place; the text is unchanged when there is no match.
        /// </summary>
        private static string ReplaceText(string sqlUpdateSubscriber, string removeStr, string insertText = null)
        {

            // Example: ReplaceText("a, B, c", "b, ", "x, ") finds "B, " at index 3 and returns "a,
            // x, c".
            int strindex = sqlUpdateSubscriber.IndexOf(removeStr, StringComparison.CurrentCultureIgnoreCase);
            if (strindex >= 0)
            {
                sqlUpdateSubscriber = sqlUpdateSubscriber.Remove(strindex, removeStr.Length);
                if (insertText != null)
                {
                    sqlUpdateSubscriber = sqlUpdateSubscriber.Insert(strindex, insertText);
                }
            }

            return sqlUpdateSubscriber;
        }

        /// <summary>
        /// Fills subscriberLists with the keys of the selected lists and returns them as a quoted
        /// comma list, for example "'11','12'"; an empty string when none is selected.
        /// </summary>
        private static string GetSubscriberListGuins(DataTable tabSubscriberList, List<String> subscriberLists)
        {
            string sql = "";
            // The list is cleared first, so it holds only this table's selected keys.
            subscriberLists.Clear();

            foreach (DataRow rowSubsList in tabSubscriberList.Rows)
            {
                // Rows whose SubsL_Select is null count as not selected.
                if ((rowSubsList["SubsL_Select"] != System.DBNull.Value))
                {
                    if (Convert.ToBoolean(rowSubsList["SubsL_Select"]))
                    {
                        long subsListGuin = C_Functions.GetFieldValueLong(rowSubsList, "SubsL_GUIN");
                        string subsListGuinStr = subsListGuin.ToString();

                        subscriberLists.Add(subsListGuinStr);

                        sql = sql + "'" + subsListGuinStr + "',";
                    }
                }
            }

            sql = sql.TrimEnd(',');

            return sql;
        }
        /// <summary>
        /// Binds every subscriber whose address appears in fromTableName to the list, skipping
        /// those already bound.
        /// </summary>
        static int InsertAllSubscribersToList(DbCommand dbCommand, long subscriberListGuin, string fromTableName)
        {
            // Builds an INSERT ... SELECT statement with the list key and the current local time
            // as quoted literals. The server must accept that date text format.
            string sql = "INSERT INTO Table_SubscriberBind ";
            sql = sql + " Select '" + subscriberListGuin + "' as SubsB_SubscriberList_GUIN, ";
            sql += " Table_Subscriber.Subs_GUIN as SubsB_Subscriber_GUIN, ";
            sql = sql + " '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' as SubsB_DateSubscribe ";
            sql = sql + " From " + fromTableName + ",  Table_Subscriber ";
            sql = sql + " Where " + fromTableName + ".Subs_Email = Table_Subscriber.Subs_Email ";
            // NOT IN skips subscribers that are already bound to the list, so running the
            // statement twice adds nothing the second time.
            sql += " AND Table_Subscriber.Subs_GUIN NOT IN ( ";
            sql += " Select SubsB_Subscriber_GUIN From Table_SubscriberBind  ";
            sql = sql + " Where SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
            sql += ")";

            // Replaces the caller's command text and runs it with whatever transaction that
            // command carries.
            dbCommand.CommandText = sql;

            return dbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// DeleteTempTables
        /// </summary>
        public void DeleteOldTempTables(DbConnection dbConnection, int hoursOld)
        {
            try
            {
                if ((dbConnection.State == ConnectionState.Closed))
                {
                    dbConnection.Open();
                }

                // Only tables stamped with the day hoursOld ago are matched, not every older day.
                // Example: hoursOld 24 run on the 10th drops the Table_Temp_Subs_ tables of the
                // 9th.
                DateTime oldDate = DateTime.Now.AddHours(-hoursOld);
                string searchTable = oldDate.ToString("yyyyMMdd");

                // This query reads the SQL Server catalog; the block below replaces it for
                // Firebird.
                string sql = "SELECT Name FROM sys.tables WHERE (name LIKE 'Table_Temp_Subs_" + searchTable + "%')";

                // Firebird keeps table names upper-case in rdb$relations, hence the upper-case
                // pattern and trim of the padded name.
                if ((dbConnection is FbConnection))
                {
                    sql = @"select trim(rdb$relation_name) as Name
from rdb$relations
where rdb$view_blr is null 
and (rdb$system_flag is null or rdb$system_flag = 0)
and rdb$relation_name like 'TABLE_TEMP_SUBS_" + searchTable + "%'";
                }

                DataTable tableTempList = new DataTable();
                Program.DataModul.Fill(tableTempList, sql, null);

                if (tableTempList != null)
                {
                    foreach (DataRow rowTemp in tableTempList.Rows)
                    {
                        // Table names come from the catalog and are inserted into the DROP
                        // statement unquoted.
                        sql = "DROP TABLE " + rowTemp["Name"];

                        using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection))
                        {
                            // Each DROP runs as its own command, without a transaction.
                            dbCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch
            {
                // The original exception is rethrown, so a failed DROP stops the loop.
                throw;
            }
        }
        #region DeleteLostSubscriberBind
        /// <summary>
        /// Delete Lost SubscribersBind
        /// </summary>
        public int DeleteLostSubscriberBind(DbConnection dbConnection)
        {
            int ret = 0;

            try
            {
                if ((dbConnection.State == ConnectionState.Closed))
                {
                    dbConnection.Open();
                }

                // Removes bindings that point to a missing subscriber or a missing list. Errors
                // are swallowed and 0 is returned.
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand("DELETE From Table_SubscriberBind Where " +
                                            "  Table_SubscriberBind.SubsB_Subscriber_GUIN NOT IN ( " +
                                            "  Select Subs_Guin From Table_Subscriber" +
                                            ")" +
                                            " OR " +
                                            "  Table_SubscriberBind.SubsB_SubscriberList_GUIN NOT IN ( " +
                                            "  Select SubsL_Guin From Table_SubscriberList" +
                                            ")", dbConnection))
                {
                    // Returns the number of bindings removed.
                    ret = dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Delete Lost Subscribers
        /// </summary>
        public int DeleteLostSubscriber(DbConnection dbConnection)
        {
            int ret = 0;

            try
            {
                if ((dbConnection.State == ConnectionState.Closed))
                {
                    dbConnection.Open();
                }

                // Deletes subscribers with no binding at all; the left join yields a null list key
                // for them.
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(
                    @"DELETE FROM Table_Subscriber WHERE Subs_GUIN IN ( " +
                    @"SELECT TS.Subs_GUIN " +
                    @"FROM Table_Subscriber TS  " +
                    @"LEFT JOIN Table_SubscriberBind TSB " +
                    @" ON TS.Subs_GUIN = TSB.SubsB_Subscriber_GUIN " +
                    @"WHERE TSB.SubsB_SubscriberList_GUIN IS NULL " +
                    @" ) "

                    , dbConnection))
                {
                    // Returns the number of subscribers deleted.
                    ret = dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Delete Lost Subscribers
        /// </summary>
        public int DeleteLostSubscriber(DbConnection dbConnection, List<long> subscriberGuins)
        {
            int ret = 0;

            try
            {
                if (dbConnection.State == ConnectionState.Closed)
                {
                    dbConnection.Open();

                }

                // An empty key list gives "in ()", which fails and is swallowed, returning 0.
                string sqlSubscriberGuins = "";
                foreach (long guin in subscriberGuins)
                {
                    // Each key is quoted as text, for example '42','43'.
                    sqlSubscriberGuins = sqlSubscriberGuins + "'" + guin + "',";
                }

                // Trim removes the trailing comma, so the last key has no comma after it.
                sqlSubscriberGuins = sqlSubscriberGuins.Trim(',');

                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(string.Format(
@"DELETE FROM Table_Subscriber 
WHERE Subs_Guin in ({0}) AND NOT Subs_GUIn IN (
SELECT TSB.subsb_subscriber_guin
FROM Table_SubscriberBind TSB  
) ", sqlSubscriberGuins), dbConnection))
                {
                    // Only the listed subscribers that have no binding are deleted. The others
                    // stay.
                    ret = dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
            }

            return ret;
        }
        #endregion 'DeleteLostSubscriberBind

        #region 'UpdateSubscribers

        /// <summary>
        /// Add or insert subscribers from grid on Subscriber List maintenance
        /// </summary>
        public int UpdateSubsribers(DbConnection dbConnection, long subscriberListGuin, DataTable tabSubscribers, SubscribersDuplicateModeEnum subscribersDuplicateModeEnum = SubscribersDuplicateModeEnum.Update)
        {
            // Saves grid rows, each in its own transaction: added rows are inserted and bound to
            // the list, modified rows are updated by key, deleted rows are unbound.
            int ret = 0;

            // This select only shapes the adapter. Its commands are used directly and no rows are
            // fetched.
            string sql = "Select * From Table_Subscriber ";

            if ((dbConnection.State == ConnectionState.Closed))
            {
                dbConnection.Open();
            }

            DbDataAdapter dbDataAdapter = C_DataModul.CreateDataAdapter(sql, dbConnection, false);

            foreach (DataRow rowSubscriber in tabSubscribers.Rows)
            {
                DataRowState rowState = rowSubscriber.RowState;

                switch (rowState)
                {
                    case DataRowState.Added:
                        // Each added row runs in its own transaction, so one failed insert does
                        // not undo the others.
                        DbTransaction dbTransaction = dbConnection.BeginTransaction();

                        try
                        {
                            DbCommand dbCommand = dbDataAdapter.InsertCommand;
                            dbCommand.Transaction = dbTransaction;

                            foreach (DbParameter param in dbCommand.Parameters)
                            {
                                // Every parameter takes the row value of its SourceColumn. These
                                // must match the columns of the grid table.
                                param.Value = rowSubscriber[param.SourceColumn];
                            }

                            foreach (DbParameter param1 in dbCommand.Parameters)
                            {
                                if (param1.Value == null)
                                {
                                    param1.Value = DBNull.Value;
                                }
                            }

                            dbCommand.ExecuteNonQuery();

                            // The binding to the list is written in the same transaction as the
                            // insert.
                            AddSubsriberToSubscriberList(dbConnection, subscriberListGuin, C_Functions.GetFieldValueLong(rowSubscriber, "Subs_GUIN"), dbTransaction);
                            dbTransaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            if (dbTransaction != null && dbTransaction.Connection != null)
                            {
                                dbTransaction.Rollback();
                            }

                            // A duplicate-address error on the address index (IX_SubsEmail, or
                            // IX_Table_Subscriber_Email as Firebird and the SQL Server repair name it)
                            // turns the insert into an update by address when Update mode is set;
                            // other insert errors are rethrown.
                            bool isDuplicateEmail = ex.Message.IndexOf("IX_SubsEmail", 0, StringComparison.CurrentCultureIgnoreCase) >= 0
                                || ex.Message.IndexOf("IX_Table_Subscriber_Email", 0, StringComparison.CurrentCultureIgnoreCase) >= 0;
                            if (subscribersDuplicateModeEnum == SubscribersDuplicateModeEnum.Update && isDuplicateEmail)
                            {
                                // The insert's transaction was rolled back, so the update by
                                // address runs in a new one.
                                dbTransaction = dbConnection.BeginTransaction();

                                try
                                {
                                    ret = ret + UpdateSubscriberRow(dbDataAdapter, rowSubscriber, dbTransaction, UpdateRowModeEnum.ByEmail);
                                    dbTransaction.Commit();
                                }
                                catch
                                {
                                    if (dbTransaction != null && dbTransaction.Connection != null)
                                    {
                                        dbTransaction.Rollback();
                                    }

                                    throw;
                                }
                            }
                            else if (!isDuplicateEmail)
                            {
                                throw;
                            }
                        }

                        // A duplicate address in None mode is skipped without error.
                        break;

                    case DataRowState.Modified:

                        {
                            DbTransaction dbTransaction2 = dbConnection.BeginTransaction();

                            try
                            {
                                // Modified rows are updated by key, each in its own transaction.
                                ret = ret + UpdateSubscriberRow(dbDataAdapter, rowSubscriber, dbTransaction2, UpdateRowModeEnum.ByGuin);
                                dbTransaction2.Commit();
                            }
                            catch
                            {
                                if (dbTransaction2 != null && dbTransaction2.Connection != null)
                                {
                                    dbTransaction2.Rollback();
                                }

                                throw;
                            }
                        } break;

                    case DataRowState.Deleted:
                        {
                            // The delete runs in its own transaction inside DeleteSubscribers and
                            // removes only this list's binding.
                            ret = ret + DeleteSubscribers(dbConnection, subscriberListGuin, C_Functions.GetFieldValueLong(rowSubscriber, "Subs_GuiN"));
                        } break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Update Row
        /// </summary>
        private static int UpdateSubscriberRow(DbDataAdapter dbDataAdapter, DataRow row, DbTransaction dbTransaction, UpdateRowModeEnum updateRowMode = UpdateRowModeEnum.ByEmail)
        {
            // Takes the adapter's UpdateCommand and strips the key, GUID, ID and date-added
            // assignments from its text. When the key assignment was present, it swaps the text
            // for a fixed statement located by key or by address. It then loads the remaining
            // parameters from the row and runs the command once.
            int ret = 0;

            // The using disposes the adapter's UpdateCommand after this one call.
            using (DbCommand dbCommand = dbDataAdapter.UpdateCommand)
            {
                dbCommand.Transaction = dbTransaction;

                string sqlUpdateSubscriber = dbCommand.CommandText;

                int subsGuinIndex = -1;
                int subsGuidIndex = -1;
                int subsIDIndex = -1;
                int subsDateAddedIndex = -1;

                long Subs_Guin = C_Functions.GetFieldValueLong(row, "Subs_Guin");

                // subsGuinIndex, the position of Subs_GUIN, decides below whether the fixed
                // statement is used.
                sqlUpdateSubscriber = RemoveParameterFromSql("[Subs_GUIN]", sqlUpdateSubscriber, ref subsGuinIndex);
                sqlUpdateSubscriber = RemoveParameterFromSql("[Subs_GUID]", sqlUpdateSubscriber, ref subsGuidIndex);
                sqlUpdateSubscriber = RemoveParameterFromSql("[Subs_ID]", sqlUpdateSubscriber, ref subsIDIndex);

                int subsEmailIndex = 0;

                sqlUpdateSubscriber = RemoveParameterFromSql("[Subs_DateAdded]", sqlUpdateSubscriber, ref subsDateAddedIndex);

                // In ByEmail mode the address assignment is removed too, so the address cannot
                // change while it is used to locate the row.
                if (updateRowMode == UpdateRowModeEnum.ByEmail)
                {
                    subsEmailIndex = sqlUpdateSubscriber.IndexOf(ParamName("[Subs_Email]"), StringComparison.CurrentCultureIgnoreCase);
                    if (subsEmailIndex >= 0)
                    {
                        // Removes the assignment up to and including its comma; an assignment with
                        // no following comma is left unchanged.
                        int len = sqlUpdateSubscriber.IndexOf(",", subsEmailIndex, StringComparison.CurrentCultureIgnoreCase) - subsEmailIndex + 1;
                        if (len > 0)
                        {
                            sqlUpdateSubscriber = sqlUpdateSubscriber.Remove(subsEmailIndex, len);
                        }
                    }
                }


                if (subsGuinIndex >= 0)
                {
                    int index = sqlUpdateSubscriber.IndexOf("where", 0, StringComparison.CurrentCultureIgnoreCase);
                    // The trimmed result is discarded at once by the fixed statement that follows.
                    sqlUpdateSubscriber = sqlUpdateSubscriber.Substring(0, index + 5);
                   // {0} takes the address assignment in ByGuin mode, and an empty string in
                   // ByEmail mode.
                   sqlUpdateSubscriber = @"
UPDATE TABLE_SUBSCRIBER SET  {0}  SUBS_FIRSTNAME = @SUBS_FIRSTNAME, SUBS_MIDDLENAME = @SUBS_MIDDLENAME, SUBS_LASTNAME = @SUBS_LASTNAME, SUBS_TITLE = @SUBS_TITLE, SUBS_DATEOFBIRTH = @SUBS_DATEOFBIRTH, SUBS_OCCUPATION = @SUBS_OCCUPATION, SUBS_COMPANY = @SUBS_COMPANY, SUBS_PHONENUMBER = @SUBS_PHONENUMBER, SUBS_FAXNUMBER = @SUBS_FAXNUMBER, SUBS_MOBILENUMBER = @SUBS_MOBILENUMBER, SUBS_STREET = @SUBS_STREET, SUBS_CITY = @SUBS_CITY, SUBS_POSTALCODE = @SUBS_POSTALCODE, SUBS_STATE = @SUBS_STATE, SUBS_COUNTRY = @SUBS_COUNTRY, SUBS_COUNTRYCODE = @SUBS_COUNTRYCODE, SUBS_TEXT1 = @SUBS_TEXT1, SUBS_TEXT2 = @SUBS_TEXT2, SUBS_TEXT3 = @SUBS_TEXT3, SUBS_STATUS = @SUBS_STATUS, SUBS_BARCODE = @SUBS_BARCODE,  SUBS_GENDER = @SUBS_GENDER, SUBS_IMPORT_GUID = @SUBS_IMPORT_GUID, SUBS_RETURNCOUNT = @SUBS_RETURNCOUNT, SUBS_RETURNBACKDATERECEIVED = @SUBS_RETURNBACKDATERECEIVED, SUBS_SALUTATION = @SUBS_SALUTATION, SUBS_CREDITCARD = @SUBS_CREDITCARD, SUBS_CODE = @SUBS_CODE, SUBS_CREDIT = @SUBS_CREDIT, SUBS_DISCOUNT = @SUBS_DISCOUNT, SUBS_NUMBER1 = @SUBS_NUMBER1, SUBS_NUMBER2 = @SUBS_NUMBER2 Where ";
                    if (updateRowMode == UpdateRowModeEnum.ByGuin)
                    {
                        sqlUpdateSubscriber = String.Format(sqlUpdateSubscriber, "SUBS_Email = @SUBS_Email,");
                        // ByGuin keeps the address assignment, so the address may change while the
                        // key locates the row.
                        sqlUpdateSubscriber = sqlUpdateSubscriber + " " + ParamName("[Subs_Guin]") + " = '" + row["Subs_Guin"] + "' ";
                    }
                    else
                    {
                        sqlUpdateSubscriber = String.Format(sqlUpdateSubscriber, "");
                        // Example on SQL Server: the statement ends with "Where [Subs_Email] =
                        // @Email".
                        sqlUpdateSubscriber = sqlUpdateSubscriber + " " + ParamName("[Subs_Email]") + " = @Email ";
                    }

                    // Removes the double quotes that ParamName adds for Firebird so the column
                    // name matches unquoted.
                    dbCommand.CommandText = sqlUpdateSubscriber.Replace("\"", "");
                    
                    if (updateRowMode == UpdateRowModeEnum.ByEmail)
                    {
                        if (!(dbCommand.Parameters.Contains("@Email")))
                        {
                            DbParameter paramEmail = dbCommand.CreateParameter();
                            paramEmail.ParameterName = "@Email";
                            paramEmail.SourceColumn = "subs_email";
                            dbCommand.Parameters.Add(paramEmail);
                        }

                        foreach (DbParameter param1 in dbCommand.Parameters)
                        {
                            if (param1.Value == null)
                            {
                                param1.Value = DBNull.Value;
                            }
                        }

                        // @Email takes the row's address, which is the value used to locate the
                        // stored row.
                        dbCommand.Parameters["@Email"].Value = row["Subs_Email"];
                    }
                }

                // Walks backwards because parameters are removed inside the loop.
                for (int i = dbCommand.Parameters.Count - 1; i >= 0; i--)
                {
                    DbParameter param = dbCommand.Parameters[i];

                    // GUID, key and date-added parameters are removed, because their assignments
                    // were stripped from the text.
                    if (param.SourceColumn.ToLower() == "subs_guid")
                    {
                        dbCommand.Parameters.Remove(param);
                    }
                    else if (param.SourceColumn.ToLower() == "subs_guin")
                    {
                        dbCommand.Parameters.Remove(param);
                    }
                    else if (param.SourceColumn.ToLower() == "subs_dateadded")
                    {
                        dbCommand.Parameters.Remove(param);
                    }
                    else
                    {
                        // Every remaining parameter is loaded from the row by its source column.
                        param.Value = row[param.SourceColumn];
                    }
                }

                foreach (DbParameter param1 in dbCommand.Parameters)
                {
                    if (param1.Value == null)
                    {
                        param1.Value = DBNull.Value;
                    }
                }

                // Returns the number of rows updated. This is 0 when no row matched the key or the
                // address.
                ret = dbCommand.ExecuteNonQuery();
            }

            return ret;
        }

        /// <summary>
        /// Deletes "name," from the statement and reports, through paramIndex, where the name was
        /// found, or -1.
        /// </summary>
        private static string RemoveParameterFromSql(string paramName, string sqlUpdate, ref int paramIndex)
        {
            // On Firebird the square brackets in the name are first turned into double quotes.
            paramName = ParamName(paramName);
            paramIndex = sqlUpdate.IndexOf(paramName, StringComparison.CurrentCultureIgnoreCase);

            if (paramIndex >= 0)
            {
                // Example: in "SET [Subs_GUIN] = @p1, [Subs_Email] = @p2" the name is at 4 and the
                // comma at 21. The length is 18, which removes "[Subs_GUIN] = @p1,".
                int len = sqlUpdate.IndexOf(",", paramIndex, StringComparison.CurrentCultureIgnoreCase) - paramIndex + 1;

                // When no comma follows, IndexOf gives -1 and the length is not positive, so
                // nothing is removed, but the index is still reported.
                if (len > 0)
                {
                    sqlUpdate = sqlUpdate.Remove(paramIndex, len);
                }
            }

            return sqlUpdate;
        }

        /// <summary>
        /// Firebird quotes identifiers with double quotes, SQL Server with square brackets.
        /// </summary>
        private static string ParamName(string paramName)
        {
            if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
            {
                // Example: on Firebird "[Subs_Email]" becomes "\"Subs_Email\"". On SQL Server the
                // brackets stay.
                paramName = paramName.Replace("[", "\"").Replace("]", "\"");
            }

            return paramName;
        }
        #endregion  'UpdateSubscribers    

        #region 'DeleteSubscribers
        /// <summary>
        /// Delte subscriber by emal adress
        /// </summary>
        public int DeleteSubscribers(string email, DbConnection dbConnection)
        {
            string where = "Table_Subscriber.Subs_Email = '" + (email == null ? null : email.Replace("'", "''")) + "' ";
            return DeleteSubscribers(dbConnection, where);
        }

        // Delte subscriber by emal adress
        public int DeleteSubscribers(DbConnection dbConnection, long subscriberListGuin, string email)
        {
            string where = "Table_SubscriberBind.SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
            where += " AND Table_Subscriber.Subs_Email = '" + (email == null ? null : email.Replace("'", "''")) + "' ";
            return DeleteSubscribers(dbConnection, where);
        }

        /// <summary>
        /// Delte subscriber from grid on Subscriber List maintenance
        /// </summary>
        public int DeleteSubscribers(DbConnection dbConnection, long subscriberListGuin, long subscriberGuin)
        {
            // The key is written as a quoted literal in the filter text.
            string where = "Table_SubscriberBind.SubsB_Subscriber_GUIN = '" + subscriberGuin + "' ";

            // List 0 removes the subscriber's bindings to every list.
            if (subscriberListGuin != 0)
            {
                where = where + " AND Table_SubscriberBind.SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
            }

            return DeleteSubscribers(dbConnection, where);
        }

        /// <summary>
        /// Delte subscriber from grid on Subscriber List maintenance
        /// </summary>
        public int DeleteSubscribers(DbConnection dbConnection, long subscriberListGuin, List<long> subscriberGuinsSource)
        {
            int ret = 0;

            string sqlSubscriberGuins = "";

            if (subscriberGuinsSource != null && subscriberGuinsSource.Count > 0)
            {
                // Keys are sent in IN lists of at most 1498 values per statement. Example: 3000
                // keys give batches of 1498, 1498 and 4.
                int increment = 1498;
            	var n = 0;

                while (n < subscriberGuinsSource.Count)
                {
                    sqlSubscriberGuins = "";
                    List<long> subscriberGuins = new List<long>();

                    var m = 0;
                    // The bound is inclusive, but the m counter stops after increment items;
                    // indexing past the list end throws and ends the batch.
                    for (int i = n; i <= n + increment; i++)
                    {
                        try
                        {
                            long guin = subscriberGuinsSource[i];
                            subscriberGuins.Add(guin);
                            m++;
                            if (m >= increment)
                            {
                                break;
                            }
                        }
                        catch 
                        {
                            break;
                        }
                    }

                    // The next batch starts after the keys just taken.
                    n = n + m;

                    foreach (long guin in subscriberGuins)
                    {
                        sqlSubscriberGuins = sqlSubscriberGuins + "'" + guin + "',";
                    }

                    // TrimEnd removes the trailing comma left by the loop above.
                    sqlSubscriberGuins = sqlSubscriberGuins.TrimEnd(',');

                    // Each batch keeps the same list filter, so only bindings of that list are
                    // removed.
                    string where = "Table_SubscriberBind.SubsB_Subscriber_GUIN IN (" + sqlSubscriberGuins + ") ";

                    if (subscriberListGuin != 0)
                    {
                        where = where + " AND Table_SubscriberBind.SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
                    }

                    // Only the result of the last batch is returned, not the total.
                    ret = DeleteSubscribers(dbConnection, where);
                    try
                    {
                        // Subscribers left with no binding after each batch are deleted; errors
                        // there are ignored.
                        DeleteLostSubscriber(dbConnection, subscriberGuins);
                    }
                    catch
                    {
                        
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Delte subscriber from grid on Subscriber List maintenance
        /// </summary>
        public int DeleteSubscribers(DbConnection dbConnection, long subscriberListGuin, long subscriberGuin, DbTransaction dbTransaction, bool cleanUp = true)
        {
            // As in the non-transactional overload, list 0 widens the delete to every binding of
            // the subscriber.
            string where = "Table_SubscriberBind.SubsB_Subscriber_GUIN = '" + subscriberGuin + "' ";

            if (subscriberListGuin != 0)
            {
                where = where + " AND Table_SubscriberBind.SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
            }

            // The caller's transaction is passed through, so nothing is committed here.
            return DeleteSubscribers(dbConnection, where, dbTransaction, cleanUp);
        }

        /// <summary>
        /// Delte subscriber from grid on Subscriber List maintenance
        /// </summary>
        public int DeleteSubscribers(DbConnection dbConnection, long subscriberListGuin)
        {
            // Removes every binding of the list. The subscriber rows stay.
            string where = "Table_SubscriberBind.SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
            return DeleteSubscribers(dbConnection, where);
        }

        public int DeleteSubscribers(DbConnection dbConnection, string where)
        {
            int ret = 0;

            if ((dbConnection.State == ConnectionState.Closed))
            {
                dbConnection.Open();
            }

            // This overload owns its transaction. It commits on success and rolls back and
            // rethrows on failure.
            DbTransaction dbTransaction = dbConnection.BeginTransaction();

            try
            {
                ret = DeleteSubscribers(dbConnection, where, dbTransaction);
                dbTransaction.Commit();
            }
            catch
            {
                if (dbTransaction != null && dbTransaction.Connection != null)
                {
                    dbTransaction.Rollback();
                }

                throw;
            }

            return ret;
        }
        #endregion 'DeleteSubscribers

        /// <summary>
        /// Removes only bindings that match the given filter text; the cleanUp flag is not used, so
        /// no subscriber rows are deleted here.
        /// </summary>
        public int DeleteSubscribers(DbConnection dbConnection, string where, DbTransaction dbTransaction, bool cleanUp = true)
        {
            int ret = 0;

            // The where text is inserted as raw SQL inside parentheses, so OR conditions in it
            // stay grouped.
            using (DbCommand dbCommand = C_DataModul.CreateDbCommand("Delete From Table_SubscriberBind " +
                                                            "Where " + " (" + where + ") ", dbConnection, dbTransaction))
            {
                ret = dbCommand.ExecuteNonQuery();
            }

            return ret;
        }

        /// <summary>
        /// Deletes subscribers that appear in no binding.
        /// </summary>
        private static void CleanUpSubscribers(DbConnection dbConnection, DbTransaction dbTransaction)
        {
            // The subquery lists every subscriber that has a binding. All others are deleted, on
            // any list.
            using (DbCommand dbCommand = C_DataModul.CreateDbCommand("Delete From Table_Subscriber Where Subs_GUIN NOT IN ( " +
                                                                 " Select Subs_GUIN From Table_SubscriberBind, Table_Subscriber Where " +
                                                                 " SubsB_Subscriber_GUIN = Subs_GUIN) ", dbConnection, dbTransaction))
            {
                // With a null transaction the statement runs on its own, outside any transaction.
                dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes bindings whose subscriber key no longer exists in Table_Subscriber.
        /// </summary>
        private static void CleanUpSubscribersBind(DbConnection dbConnection, DbTransaction dbTransaction)
        {
            using (DbCommand dbCommand = C_DataModul.CreateDbCommand("Delete From Table_SubscriberBind Where Subsb_Subscriber_GUIN NOT IN (" +
                                                                     "             Select Subs_GUIN From Table_Subscriber)", dbConnection, dbTransaction))
            {
                dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds one parameter per writable, non-auto-increment column, named "@" plus the column
        /// name.
        /// </summary>
        private static void AddParameters(DbCommand dbCommand, DataRow row)
        {
            int intParameterNumber = 1;

            // Read-only and auto-increment columns get no parameter, so the command must not refer
            // to them.
            foreach (DataColumn column in row.Table.Columns)
            {
                if (!column.ReadOnly && !column.AutoIncrement)
                {
                    DbParameter param = dbCommand.CreateParameter();
                    param.ParameterName = "@" + column.ColumnName;
                    param.Value = row[column.ColumnName];
                    dbCommand.Parameters.Add(param);
                    intParameterNumber++;
                }
            }
        }

        public void FillSubscriberList(string selectedCampaignGroupId, C_DataSetSubscriberList c_DataSetSubscriberList)
        {
            // Makes sure at least one list exists before the lists are read.
            SubscribeListCheckDefault();

            string sql = "Select Table_SubscriberList.* From Table_SubscriberList ";

            string setWhere = string.Empty;

            // null or "" selects lists without a group, "*" selects all lists, and any other value
            // selects lists whose group string contains ",value,".
            switch (selectedCampaignGroupId)
            {
                case null:
                case "":
                    setWhere = " (Table_SubscriberList.SubsL_CampaignGroup_ID is Null OR Table_SubscriberList.SubsL_CampaignGroup_ID = '') ";
                    break;
                case "*":
                    setWhere = null;
                    break;
                default:
                    // Quotes in the id are doubled. For example, id 7 gives Like '%,7,%'.
                    setWhere = " (Table_SubscriberList.SubsL_CampaignGroup_ID Like '%," + selectedCampaignGroupId.Replace("'", "''") + ",%') ";
                    break;
            }

            if (setWhere != null)
            {
                sql = sql + " Where " + setWhere;
            }

            sql += " ORDER BY SUBSL_NAME ";

            // The mapping text names the target table, and the dataset receives the rows under it.
            Program.DataModul.Fill(c_DataSetSubscriberList, sql, "Table=Table_SubscriberList");
        }

        /// <summary>
        /// Fills the visible lists for one subscriber and marks bound lists (SubsL_Select), their
        /// subscribe dates and lists he unsubscribed from. Returns true if the subscriber is bound
        /// to currentSubscriberList.
        /// </summary>
        public bool FillSubscriberList(string selectedCampaignGroupId, long subscriberGuin, long currentSubscriberList, C_DataSetSubscriberList c_DataSetSubscriberList, out DataTable tableSubscriberList)
        {
            SubscribeListCheckDefault();

            bool ret = false;
            // The out table is set to null first and is assigned only when the lists table exists.
            tableSubscriberList = null;

            string sql = "Select Table_SubscriberList.* From Table_SubscriberList ";

            string setWhere = string.Empty;

            switch (selectedCampaignGroupId)
            {
                case null:
                case "":
                    setWhere = " (Table_SubscriberList.SubsL_CampaignGroup_ID is Null OR Table_SubscriberList.SubsL_CampaignGroup_ID = '') ";
                    break;
                case "*":
                    setWhere = null;
                    break;
                default:
                    setWhere = " (Table_SubscriberList.SubsL_CampaignGroup_ID Like '%," + selectedCampaignGroupId.Replace("'", "''") + ",%') ";
                    break;
            }

            if (setWhere != null)
            {
                sql = sql + " Where " + setWhere;
            }

            // The dataset is cleared before the fill, so only the current lists are in it.
            c_DataSetSubscriberList.Clear();
            Program.DataModul.Fill(c_DataSetSubscriberList, sql, "Table=Table_SubscriberList");

            if (c_DataSetSubscriberList.Tables.Contains("Table_SubscriberList"))
            {
                //=====================  SELECTED  ============================
                sql = "Select Table_SubscriberList.*, SubsB_DateSubscribe From Table_SubscriberBind, Table_SubscriberList ";
                sql += " Where SubsB_SubscriberList_GUIN=SubsL_GUIN ";
                // The subscriber key is written as a quoted literal.
                sql = sql + " AND SubsB_Subscriber_GUIN='" + subscriberGuin + "' ";

                DataTable tableSelect = new DataTable();
                // The column is added before Fill so each fetched row can be flagged.
                tableSelect.Columns.Add("SubsL_Select", typeof(bool));

                Program.DataModul.Fill(tableSelect, sql, null);

                tableSubscriberList = c_DataSetSubscriberList.Tables["Table_SubscriberList"];

                // The columns are added only once. DataSet.Clear removes rows, not columns, so
                // they survive later calls.
                if (!tableSubscriberList.Columns.Contains("SubsB_DateSubscribe"))
                {
                    tableSubscriberList.Columns.Add("SubsB_DateSubscribe", typeof(DateTime));
                }

                if (!tableSubscriberList.Columns.Contains("SubsL_Unsubscribe"))
                {
                    tableSubscriberList.Columns.Add("SubsL_Unsubscribe", typeof(bool));
                }

                foreach (DataRow rowSelect in tableSelect.Rows)
                {
                    rowSelect["SubsL_Select"] = true;

                    // ret becomes true as soon as one bound list is the current list.
                    if (C_Functions.GetFieldValueLong(rowSelect, "SubsL_GUIN") == currentSubscriberList)
                    {
                        ret = true;
                    }

                    // The bound list row is found in memory by key. The first match receives the
                    // flag and the subscribe date.
                    DataRow[] selects = tableSubscriberList.Select("SubsL_Guin='" + rowSelect["SubsL_Guin"] + "'");
                    if (selects.Length > 0)
                    {
                        selects[0]["SubsL_Select"] = true;
                        selects[0]["SubsB_DateSubscribe"] = rowSelect["SubsB_DateSubscribe"];
                    }
                }

                //==============  UnSubscribed ==============================================================
                sql = " SELECT Unsub_SubsL_Guin FROM Table_Subscriber S JOIN Table_Unsubscribe U ON LOWER(S.Subs_Email) = LOWER(U.Unsub_Email) ";
                sql += " WHERE S.Subs_GUIN = '" + subscriberGuin + "' ";
                sql += " ORDER BY Unsub_SubsL_Guin";

                DataTable tableUnsubscribe = new DataTable();
                Program.DataModul.Fill(tableUnsubscribe, sql, null);

                foreach (DataRow rowUnsubscribe in tableUnsubscribe.Rows)
                {
                    // if no subscriber list selected - unsubscribed
                    if (rowUnsubscribe["Unsub_SubsL_Guin"] == DBNull.Value)
                    {
                        foreach (DataRow rowTabSubsList in tableSubscriberList.Rows)
                        {
                            rowTabSubsList["SubsL_Unsubscribe"] = true;
                        }

                        break;
                    }

                    DataRow[] selects = tableSubscriberList.Select("SubsL_Guin='" + rowUnsubscribe["Unsub_SubsL_Guin"] + "'");
                    if (selects.Length > 0)
                    {
                        // A per-list entry marks only its own list row.
                        selects[0]["SubsL_Unsubscribe"] = true;
                    }
                }
            }

            // When the lists table is missing, tableSubscriberList is null and this line throws.
            tableSubscriberList.DefaultView.Sort = "SubsL_Name,SubsL_Select DESC,SubsL_Unsubscribe";

            // ret reflects bindings only. An unsubscribe entry for the current list does not
            // change it.
            return ret;
        }

        /// <summary>
        /// FillSubscriberList default
        /// </summary>
        public bool SubscribeListCheckDefault(int? listCount = null)
        {
            bool ret = false;

            try
            {
                // Without a given count, the lists are counted on Program.DataModul's connection.
                if (!listCount.HasValue)
                {
                    listCount = (int)GetCampaignSubscribersListCount(Program.DataModul.DbConnection);
                }

                // Only an empty list table triggers the seeding, so a database that already has
                // lists is left alone.
                if (listCount == 0)
                {
                    //INSERTING NEW DEFAULT LIST =============================
                    string subscriberListGuin = C_Functions.GetRandomId().ToString();
                    DbTransaction dbTransaction = null;

                    try
                    {
                        string sql = "INSERT INTO Table_SubscriberList (SubsL_GUIN, SubsL_Name) VALUES ";
                        // The resource name is inserted without escaping, so a quote in a
                        // translated name breaks the statement.
                        sql += "('" + subscriberListGuin + "','" + I_Functions.getResourceString("AddressListDefaultName") + "')";
                        // The list row is written without a transaction, on Program.DataModul's
                        // connection.
                        C_DataModul.ExecuteNonQuery(Program.DataModul.DbConnection, sql, null);

                        // select inserted list into tableSubscriberList
                        DataTable tableSubscriberList = new DataTable("Table_SubscriberList");
                        // The new list is read back as a one-row table flagged as selected, which
                        // is the input ImportSubscribers expects.
                        C_DataModul.CreateDataAdapter("Select * From Table_SubscriberList Where SubsL_GUIN = '" + subscriberListGuin + "'", _dbConnection, false).Fill(tableSubscriberList);

                        tableSubscriberList.Columns.Add("SubsL_Select", typeof(bool));

                        foreach (DataRow row in tableSubscriberList.Rows)
                        {
                            row["SubsL_Select"] = true;
                        }

                        //SUBSCRIBERS
                        DbDataAdapter dbDataAdapter4 = C_DataModul.CreateDataAdapter("Select * From Table_Subscriber Where 0 = 1", _dbConnection, false);

                        DataTable tableSubscribers = new DataTable("Table_Subscriber");
                        dbDataAdapter4.Fill(tableSubscribers);

                        // Three sample subscribers are built with random keys, new GUIDs and the
                        // current date.
                        DataRow rowNew = tableSubscribers.NewRow();
                        rowNew["Subs_GuiN"] = C_Functions.GetRandomId();
                        rowNew["Subs_Guid"] = Guid.NewGuid().ToString("N");
                        rowNew["Subs_email"] = "test1@newsletter.example";
                        rowNew["Subs_FirstName"] = "Test-1";
                        rowNew["Subs_LastName"] = "SenderMatic-1";
                        rowNew["Subs_Company"] = "Sample Company";
                        rowNew["Subs_DateAdded"] = System.DateTime.Now;
                        tableSubscribers.Rows.Add(rowNew);

                        rowNew = tableSubscribers.NewRow();
                        rowNew["Subs_GuiN"] = C_Functions.GetRandomId();
                        rowNew["Subs_Guid"] = Guid.NewGuid().ToString("N");
                        rowNew["Subs_email"] = "test2@newsletter.example";
                        rowNew["Subs_FirstName"] = "Test-2";
                        rowNew["Subs_LastName"] = "SenderMatic-2";
                        rowNew["Subs_Company"] = "Sample Company";
                        rowNew["Subs_DateAdded"] = System.DateTime.Now;
                        tableSubscribers.Rows.Add(rowNew);

                        rowNew = tableSubscribers.NewRow();
                        rowNew["Subs_GuiN"] = C_Functions.GetRandomId();
                        rowNew["Subs_Guid"] = Guid.NewGuid().ToString("N");
                        rowNew["Subs_email"] = "test3@newsletter.example";
                        rowNew["Subs_FirstName"] = "Test-3";
                        rowNew["Subs_LastName"] = "SenderMatic-3";
                        rowNew["Subs_Company"] = "Sample Company";
                        rowNew["Subs_DateAdded"] = System.DateTime.Now;
                        tableSubscribers.Rows.Add(rowNew);

                        List<Exception> exsc = new List<Exception>();

                        // The samples go through the normal import so they are bound to the new
                        // selected list.
                        ImportSubscribers(_dbConnection, tableSubscriberList, tableSubscribers, true, ref exsc);
                        // ret is true even when the import reported errors in exsc.
                        ret = true;
                    }
                    catch
                    {
                        try
                        {
                            if (dbTransaction != null && dbTransaction.Connection != null)
                            {
                                dbTransaction.Rollback();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being thrown to the caller.
                C_Exception.ShowException(ex, true);
            }

            return ret;
        }

        /// <summary>
        /// Builds an empty subscriber table with the field lengths used for validation. With
        /// checkUnique, GUID and address are required and unique, so duplicate imports fail on
        /// Rows.Add.
        /// </summary>
        public static DataTable CreateSubscriberDataTable(bool checkUnique = true)
        {
            var tableSubscriber = new DataTable("Table_Subscriber");
            // The Subscribed column matches the flag column that the list views compute.
            tableSubscriber.Columns.Add("Subscribed", typeof(int));
            tableSubscriber.Columns.Add("Subs_ID", typeof(int));
            tableSubscriber.Columns.Add("Subs_GUIN", typeof(long));
            tableSubscriber.Columns.Add("Subs_GUID");
            tableSubscriber.Columns.Add("Subs_Email", typeof(string));
            // MaxLength is enforced by the DataColumn, so setting longer text throws
            // ArgumentException.
            tableSubscriber.Columns["Subs_Email"].MaxLength = 254;
            tableSubscriber.Columns.Add("Subs_FirstName", typeof(string));
            tableSubscriber.Columns["Subs_FirstName"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_MiddleName", typeof(string));
            tableSubscriber.Columns["Subs_MiddleName"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_LastName", typeof(string));
            tableSubscriber.Columns["Subs_LastName"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_Title", typeof(string));
            tableSubscriber.Columns["Subs_Title"].MaxLength = 30;
            tableSubscriber.Columns.Add("Subs_Salutation", typeof(string));
            tableSubscriber.Columns["Subs_Salutation"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_Occupation", typeof(string));
            tableSubscriber.Columns["Subs_Occupation"].MaxLength = 40;
            tableSubscriber.Columns.Add("Subs_Company", typeof(string));
            tableSubscriber.Columns["Subs_Company"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_PhoneNumber", typeof(string));
            tableSubscriber.Columns["Subs_PhoneNumber"].MaxLength = 30;
            tableSubscriber.Columns.Add("Subs_FaxNumber", typeof(string));
            tableSubscriber.Columns["Subs_FaxNumber"].MaxLength = 30;
            tableSubscriber.Columns.Add("Subs_MobileNumber", typeof(string));
            tableSubscriber.Columns["Subs_MobileNumber"].MaxLength = 30;
            tableSubscriber.Columns.Add("Subs_Street", typeof(string));
            tableSubscriber.Columns["Subs_Street"].MaxLength = 120;
            tableSubscriber.Columns.Add("Subs_City", typeof(string));
            tableSubscriber.Columns["Subs_City"].MaxLength = 80;
            tableSubscriber.Columns.Add("Subs_PostalCode", typeof(string));
            tableSubscriber.Columns["Subs_PostalCode"].MaxLength = 10;
            tableSubscriber.Columns.Add("Subs_State", typeof(string));
            tableSubscriber.Columns["Subs_State"].MaxLength = 80;
            tableSubscriber.Columns.Add("Subs_Country", typeof(string));
            tableSubscriber.Columns["Subs_Country"].MaxLength = 80;
            tableSubscriber.Columns.Add("Subs_CountryCode", typeof(string));
            tableSubscriber.Columns["Subs_CountryCode"].MaxLength = 3;
            tableSubscriber.Columns.Add("Subs_Text1", typeof(string));
            tableSubscriber.Columns["Subs_Text1"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_Text2", typeof(string));
            tableSubscriber.Columns["Subs_Text2"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_Text3", typeof(string));
            tableSubscriber.Columns["Subs_Text3"].MaxLength = 100;
            tableSubscriber.Columns.Add("Subs_CreditCard", typeof(string));
            // Column names are looked up without regard to case, so SUBS_CREDITCARD finds
            // Subs_CreditCard.
            tableSubscriber.Columns["SUBS_CREDITCARD"].MaxLength = 32;
            tableSubscriber.Columns.Add("Subs_Code", typeof(string));
            tableSubscriber.Columns["SUBS_Code"].MaxLength = 32;
            tableSubscriber.Columns.Add("Subs_Credit", typeof(decimal));
            tableSubscriber.Columns.Add("Subs_Discount", typeof(decimal));
            tableSubscriber.Columns.Add("Subs_Number1", typeof(decimal));
            tableSubscriber.Columns.Add("Subs_Number2", typeof(decimal));
            // Columns added without a type are strings.
            tableSubscriber.Columns.Add("Subs_Status");
            tableSubscriber.Columns.Add("Subs_BarCode", typeof(string));
            tableSubscriber.Columns["Subs_BarCode"].MaxLength = 128;
            tableSubscriber.Columns.Add("Subs_DateAdded", typeof(DateTime));
            tableSubscriber.Columns.Add("Subs_DateUnsubscribe", typeof(DateTime));
            tableSubscriber.Columns.Add("Subs_DateStatusChange", typeof(DateTime));
            tableSubscriber.Columns.Add("Subs_DateOfBirth", typeof(DateTime));
            tableSubscriber.Columns.Add("Subs_Gender", typeof(string));
            tableSubscriber.Columns["Subs_Gender"].MaxLength = 1;
            tableSubscriber.Columns.Add("Subs_Import_GUID");
            tableSubscriber.Columns.Add("Subs_ReturnCount", typeof(int));
            tableSubscriber.Columns.Add("Subs_ReturnBackDateReceived", typeof(DateTime));

            if (checkUnique)
            {
                // With checkUnique, Rows.Add throws for a missing or repeated GUID or address,
                // which callers use to drop duplicates.
                tableSubscriber.Columns["Subs_GUID"].AllowDBNull = false;
                tableSubscriber.Columns["Subs_GUID"].Unique = true;

                tableSubscriber.Columns["Subs_Email"].AllowDBNull = false;
                tableSubscriber.Columns["Subs_Email"].Unique = true;
            }

            return tableSubscriber;
        }

        public long GetSubscribersCount(DbConnection dbConnection, long subscriberListGuin, SubscribersViewType subsViewType, string where = null)
        {
            string sql = "";
            switch (C_Data.DatabaseType)
            {
                case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                    string sqlWhere = "";

                    // List 0 counts subscribers directly, filtered only by the where text.
                    if (subscriberListGuin == 0)
                    {
                        if (!string.IsNullOrEmpty(where))
                        {
                            sqlWhere = " WHERE " + where + " ";
                        }

                        sql = "SELECT COUNT(*) FROM  Table_Subscriber TS " + sqlWhere;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(where))
                        {
                            sqlWhere = " WHERE " + where + " ";
                        }

                        // This statement is overwritten below by GetSubscribersCountUnion; only
                        // that result is counted on SQL Server.
                        sql = "SELECT Count(*) CNT FROM ( SELECT * FROM ( SELECT TS.* FROM ( ";
                        sql += "	    SELECT S1.Subs_Email, Subscribed  FROM  ";
                        sql += "(  ";

                        if (subsViewType == SubscribersViewType.AllAddresses || subsViewType == SubscribersViewType.SubscribedAddresses)
                        {
                            //-- select subscribed
                            sql += "SELECT * FROM ( ";
                            sql += "SELECT Lower(Subs_Email) Subs_Email, 1 Subscribed ";
                            sql += "FROM Table_SubscriberBind SB, Table_Subscriber S ";
                            sql += "WHERE  SB.SubsB_Subscriber_GUIN = S.Subs_GUIN AND SubsB_SubscriberList_GUIN = '" + subscriberListGuin + "' ";
                            sql += "GROUP BY s.Subs_Email ";
                            sql += "EXCEPT ";
                            sql += "(";
                            sql += "SELECT Lower(TU.Unsub_Email) Subs_Email, 1 Subscribed FROM Table_Unsubscribe TU ";
                            sql += "WHERE (TU.Unsub_SubsL_GuiN IS NULL) OR TU.Unsub_SubsL_Guin = '" + subscriberListGuin + "' ";
                            sql += ")";

                            sql += ") S0A ";
                        }

                        if (subsViewType == SubscribersViewType.AllAddresses)
                        {
                            sql += "UNION ";
                        }

                        if (subsViewType == SubscribersViewType.AllAddresses || subsViewType == SubscribersViewType.UnsubscribedAddresses)
                        {
                            sql += "SELECT * FROM " +
                                   "( " +
                                   "SELECT Lower(TU.Unsub_Email) Subs_Email, 0 Subscribed " +
                                   "FROM Table_Unsubscribe TU " +
                                   "WHERE (TU.Unsub_SubsL_Guin IS NULL) OR TU.Unsub_SubsL_Guin = '" + subscriberListGuin + "' ";

                            sql += ") S0B ";
                        }

                        sql += ") S1";
                        sql += ") S2, Table_Subscriber TS ";
                        sql += " WHERE (Lower(S2.Subs_Email) = Lower(TS.Subs_Email)) ";
                        sql += " ) S3 ";
                        sql += " " + sqlWhere + " ) S4";
                    }

                    // The count on SQL Server uses GetSubscribersCountUnion, which forces list 0
                    // to the all-addresses view.
                    sql = GetSubscribersCountUnion(subscriberListGuin, subsViewType, where);

                    // GetRecCount runs the statement and returns its count.
                    return C_DataModul.GetRecCount(dbConnection, sql);
                case C_DataModul.DatabaseTypeEnum.Firebird:

                    // Firebird counts the same view that the list page shows, without paging or
                    // ordering.
                    sql = GetSubscribersSqlFirebird(subscriberListGuin, subsViewType, 0, int.MaxValue, where, "", true);

                    return C_DataModul.GetRecCount(dbConnection, sql);
                default:
                    // Other database types count 0.
                    return 0;
            }
        }

        public long GetCampaignSubscribersCount(DbConnection dbConnection, long campaignGuin, string subcribeListsGuins = "", bool forSending = true, string sqlWhere = null)
        {
            string sql = "";
            string filter = "";

            if (string.IsNullOrEmpty(subcribeListsGuins))
            {
                // An empty list filter is replaced by a key no list is expected to have, so the
                // count is 0 instead of a syntax error.
                subcribeListsGuins = "'9999999999999999999'";
            }

            // The SQL Server statements are built only for a SqlConnection. A Firebird connection
            // uses the builder below.
            if ((dbConnection is SqlConnection))
            {
                if (forSending)
                {
                    // The replacement above makes this branch unreachable, so the campaign list
                    // CTE is never used.
                    if (string.IsNullOrEmpty(subcribeListsGuins))
                    {
                        sql = "WITH Subs_CTE (SubsLB_SubscriberList_GUIN) AS (  " +
                              "	SELECT SubsLB_SubscriberList_GUIN FROM Table_SubscriberListBind " +
                              "	WHERE SubsLB_Campaign_GUIN = '" + (campaignGuin) + "' " +
                              ") ";

                        filter = "SELECT SubsLB_SubscriberList_GUIN FROM Subs_CTE";
                    }
                    else
                    {
                        // The caller's list keys are inserted as they stand inside IN (...), so
                        // they must already be quoted and comma-separated.
                        filter = subcribeListsGuins;
                    }

                    // Counts bound addresses of the lists, minus blocked domains, blocked
                    // addresses, addresses already sent to successfully in this campaign, and
                    // unsubscribed addresses; EXCEPT also removes duplicates.
                    sql = sql + "SELECT COUNT(*) CNT FROM " +
                                "		( " +
                                "			SELECT Lower(Subs_Email) Subs_Email " +
                                "			FROM Table_SubscriberBind SB, Table_Subscriber S " +
                                "			WHERE  SB.SubsB_Subscriber_GUIN = S.Subs_GUIN AND SubsB_SubscriberList_GUIN IN (" + filter + ") " + sqlWhere +
                                "			GROUP BY s.Subs_Email " +
                                "			EXCEPT " +
                                "			( " +
                                "				SELECT Lower(Subs_Email) Subs_Email " +
                                "				FROM Table_Subscriber TS, Table_BlockList BL " +
                                "				WHERE (Block_Domain = 1 AND TS.Subs_email LIKE '%@' + block_address) " +
                                "				UNION " +
                                "				 " +
                                "				SELECT Lower(Block_Address) Subs_Email " +
                                "				FROM Table_BlockList BL " +
                                "				 " +
                                "				WHERE (Block_Domain is null Or Block_Domain = 0) " +
                                "				UNION " +
                                "				SELECT Lower(SentM_Email) Subs_Email " +
                                "				FROM Table_SentMessage " +
                                "				 " +
                                "				WHERE (SentM_Campaign_GUIN = '" + (campaignGuin) + "') AND (SentM_SentType = 'F')  AND ((SentM_ErrorMessage is null) OR (SentM_ErrorMessage = '')) " +
                                "				UNION " +
                                "				 " +
                                "				SELECT Lower(TU.Unsub_Email) Subs_Email " +
                                "				FROM Table_Unsubscribe TU " +
                                "				 " +
                                "				WHERE (TU.Unsub_SubsL_GuiN IS NULL OR TU.Unsub_SubsL_Guin IN (" + filter + ")) " +
                                "			) " +
                                "		) S1 ";
                }
                else
                {
                    // When not sending, counts distinct addresses sent successfully in this
                    // campaign.
                    sql = " SELECT  COUNT(DISTINCT S.Subs_Email) CNT " +
                          "   FROM (Table_Subscriber S JOIN Table_SentMessage SM ON S.Subs_GUIN = SM.SentM_Subscriber_GUIN)  " +
                          "       WHERE (SM.SentM_Campaign_GUIN = '" + campaignGuin + "')  AND (SentM_SentType = 'F')  AND ((SentM_ErrorMessage is null) OR (SentM_ErrorMessage = ''))   ";
                }
            }

            if ((dbConnection is FbConnection))
            {
                // Firebird uses the preview builder with true where the preview methods pass
                // false, starting at 1 with no limit.
                sql = Program.DataModul.ServerDifference.CampaignAddressPreviewSQL(campaignGuin, null, sqlWhere, null, subcribeListsGuins, forSending, true, 1, int.MaxValue);
            }

            return C_DataModul.GetRecCount(dbConnection, sql);
        }

        public long GetCampaignSubscribersListCount(DbConnection dbConnection)
        {
            // Counts every list, including lists that belong to a campaign group.
            string sql = "SELECT COUNT(*) FROM Table_SubscriberList ";
            return C_DataModul.GetRecCount(dbConnection, sql);
        }

        public static void SubscribeListForImportFill(DataTable subsListDatatTable)
        {
            Program.DataModul.Fill(subsListDatatTable, "SELECT SubsL_Name,SubsL_GUIN,SubsL_ID FROM Table_SubscriberList ORDER BY SubsL_Name", null);
            // The column is added after the fill, so every row starts as null, which
            // GetSubscriberListGuins treats as not selected.
            subsListDatatTable.Columns.Add("SubsL_Select", typeof(bool));
        }

        /// <summary>
        /// Returns true when the address has no unsubscribe entry for the list or for all lists.
        /// Any error also returns true.
        /// </summary>
        public static bool IsUnsubscribed(string email, long subscriberListGuin, DbConnection dbConnection, DbTransaction dbTransaction = null)
        {
            bool ret = true;

            try
            {
                string sql = "Select Count(Unsub_Guin) From Table_Unsubscribe Where ";
                // An empty Unsub_SubsL_Guin is treated as an entry for all lists, like null.
                sql += " (Unsub_Email = '" + (email == null ? null : email.Replace("'", "''")) + "'" +
                       " AND (Unsub_SubsL_Guin is null" +
                       " OR Unsub_SubsL_Guin = '' OR Unsub_SubsL_Guin = '" + subscriberListGuin + "' )) ";

                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection, dbTransaction))
                {
                    Object obj = dbCommand.ExecuteScalar();

                    if (obj != null)
                    {
                        long cnt = 0;

                        // The scalar is parsed from its text, so both Int32 and Int64 counts work.
                        if (long.TryParse(obj.ToString(), out cnt))
                        {
                            if (cnt > 0)
                            {
                                ret = false;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Imports one address per line into the selected lists in batches of 10000 rows, then
        /// removes stale bindings and temp tables older than 24 hours.
        /// </summary>
        public static bool ImportSubscribersFrom(DataTable dtSubscribeList, string[] emailLines)
        {
            // One import GUID marks every row of this call.
            Guid import_Guid = Guid.NewGuid();
            DataRow drSubscribe;

            // The table has unique GUID and address columns, so duplicate lines within a batch are
            // dropped on Rows.Add.
            DataTable tabSubscriberImport = CreateSubscriberDataTable();

            int cnt = 0;
            int cnt1 = 0;

            List<Exception> exsc = new List<Exception>();

            foreach (string line in emailLines)
            {
                try
                {
                    if (_cancelImport)
                    {
                        break;
                    }

                    // Invalid lines throw and are skipped without counting.
                    MailAddress ma = C_Functions.MailAddress(line, null, null, true);

                    cnt = cnt + 1;
                    cnt1 = cnt1 + 1;

                    drSubscribe = tabSubscriberImport.NewRow();
                    drSubscribe["Subs_GUIN"] = C_Functions.GetRandomId();
                    drSubscribe["Subs_GUID"] = Guid.NewGuid().ToString("N");
                    drSubscribe["Subs_Import_GUID"] = import_Guid.ToString("N");
                    drSubscribe["Subs_DateAdded"] = System.DateTime.Now;
                    drSubscribe["Subs_Email"] = ma.Address;
                    drSubscribe["Subs_ReturnCount"] = 0;
                    drSubscribe["Subs_ReturnBackDateReceived"] = DBNull.Value;

                    try
                    {
                        // A duplicate address or GUID breaks the unique constraint and the row is
                        // dropped.
                        tabSubscriberImport.Rows.Add(drSubscribe);
                    }
                    catch
                    {
                    }

                    // Example: 25000 valid lines are imported in batches of 10000, 10000 and 5000
                    // rows.
                    if (cnt == 10000)
                    {
                        cnt = 0;

                        Program.FormMain.DataModulSubscriber.ImportSubscribers(Program.DataModul.DbConnection, dtSubscribeList, tabSubscriberImport, true, ref exsc);
                        // Clearing lets the next batch reuse the table. Addresses repeated across
                        // batches are then caught by the stored-address lookup of
                        // ImportSubscribers.
                        tabSubscriberImport.Clear();
                    }
                }
                catch
                {
                }

                // DoEvents runs once per line, so the UI can react, for example to a cancel,
                // during long imports.
                Application.DoEvents();
            }

            if (tabSubscriberImport.Rows.Count > 0)
            {
                Program.FormMain.DataModulSubscriber.ImportSubscribers(Program.DataModul.DbConnection, dtSubscribeList, tabSubscriberImport, true, ref exsc);
                tabSubscriberImport.Clear();
            }

            // Stale bindings are removed after every batch has run.
            Program.FormMain.DataModulSubscriber.DeleteLostSubscriberBind(Program.DataModul.DbConnection);
            Program.FormMain.DataModulSubscriber.DeleteOldTempTables(Program.DataModul.DbConnection, 24);

            // Always returns true. Import errors are collected in exsc but not returned.
            return true;
        }
        #region UpdateSubscriber

        /// <summary>
        /// Update Mass values
        /// </summary>
        public static bool ReturnedAddressUpdateValue(long subscribeListGUIN, int StartCount, int newValue)
        {
            bool ret = true;

            try
            {
                if ((Program.DataModul.DbConnection.State == ConnectionState.Closed))
                {
                    Program.DataModul.DbConnection.Open();
                }

                // Sets Subs_ReturnCount to newValue for subscribers of the list whose count is
                // above StartCount. Example: StartCount 3 and newValue 0 reset everyone on that
                // list with 4 or more returns.
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand("UPDATE Table_Subscriber " +
                    "SET Subs_ReturnCount = " + newValue + " " +
                    "WHERE (Subs_ReturnCount > " + (StartCount) + ") " +
                    "AND Subs_GUIN IN  ( " +
                    " SELECT TS.Subs_GUIN FROM Table_Subscriber TS, Table_SubscriberBind TSB " +
                    "WHERE (TSB.SubsB_Subscriber_GUIN = TS.Subs_GUIN) AND " +
                    " (Subs_ReturnCount > " + (StartCount) + ") AND " +
                    "(TSB.SubsB_SubscriberList_GUIN = '" + subscribeListGUIN + "') ) ", Program.DataModul.DbConnection))
                {
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                // Any error gives false and is not rethrown.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Delete from Subscriber.
        /// </summary>
        public static bool ReturnedAddressDelete(long subscribeListGUIN, int StartCount)
        {
            bool ret = true;

            try
            {
                if ((Program.DataModul.DbConnection.State == ConnectionState.Closed))
                {
                    Program.DataModul.DbConnection.Open();
                }

                // Unbinds from the list every subscriber whose count is above StartCount. The
                // subscriber rows remain until the cleanup below.
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand("DELETE FROM Table_SubscriberBind " +
                    "WHERE (SubsB_SubscriberList_GUIN = '" + (subscribeListGUIN) + "') " +
                    "AND SubsB_Subscriber_GUIN IN ( " +
                    " SELECT TS.Subs_GUIN FROM Table_Subscriber TS, Table_SubscriberBind TSB " +
                    "WHERE (TSB.SubsB_Subscriber_GUIN = TS.Subs_GUIN) AND " +
                    " (Subs_ReturnCount > " + (StartCount) + ") AND " +
                    "(TSB.SubsB_SubscriberList_GUIN = '" + subscribeListGUIN + "') ) ", Program.DataModul.DbConnection))
                {
                    dbCommand.ExecuteNonQuery();
                }

                // Deletes every subscriber left without a binding, on any list, running without a
                // transaction.
                CleanUpSubscribers(Program.DataModul.DbConnection, null);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Update Mass values
        /// </summary>
        public static bool SubscriberMassFieldChange(long subscribeListGUIN, string filter, string fieldName, string newValue)
        {
            // Quotes in the value are doubled; fieldName and filter are used as raw SQL.
            newValue = newValue.Replace("\'", "\'\'");
            bool ret = true;

            try
            {
                if ((Program.DataModul.DbConnection.State == ConnectionState.Closed))
                {
                    Program.DataModul.DbConnection.Open();
                }

                string sqlWhere = "";
                // Example: field Subs_City with the value O'Hare gives SET Subs_City = 'O''Hare'.
                string sqlUpdate = "UPDATE Table_Subscriber SET " + fieldName + " = '" + newValue + "' ";

                // List 0 updates every subscriber that matches the filter, or every subscriber
                // when there is no filter.
                if (subscribeListGUIN != 0)
                {
                    sqlWhere = " WHERE Subs_GUIN IN (SELECT SubsB_Subscriber_GUIN FROM Table_SubscriberBind " +
                               "WHERE SubsB_SubscriberList_GUIN = '" + subscribeListGUIN + "') ";
                }

                if (!string.IsNullOrEmpty(filter))
                {
                    if (string.IsNullOrEmpty(sqlWhere))
                    {
                        // With list 0 the filter becomes the whole WHERE clause.
                        sqlWhere = " WHERE " + filter;
                    }
                    else
                    {
                        sqlWhere = sqlWhere + " AND " + filter;
                    }
                }

                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sqlUpdate + sqlWhere, Program.DataModul.DbConnection))
                {
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Get Subscriber max values to maintan subscribers form columns Type.
        /// </summary>
        public static void SubscriberGetPreviewData()
        {
            // The values are read but not returned; the call only executes the query.
            string sqlGetValues = "SELECT Max(Subs_GUIN) Subs_GUIN, Max(Subs_Email) Subs_Email, Max(Subs_FirstName) Subs_FirstName, Max(Subs_MiddleName) Subs_MiddleName, Max(Subs_LastName) Subs_LastName, Max(Subs_Title) Subs_Title, Max(Subs_DateOfBirth) Subs_DateOfBirth, Max(Subs_Occupation) Subs_Occupation, Max(Subs_Company) Subs_Company, Max(Subs_PhoneNumber) Subs_PhoneNumber, Max(Subs_FaxNumber) Subs_FaxNumber, Max(Subs_MobileNumber) Subs_MobileNumber, Max(Subs_Street)Subs_Street , Max(Subs_City) Subs_City, Max(Subs_PostalCode) Subs_PostalCode, Max(Subs_State) Subs_State, Max(Subs_Country) Subs_Country, Max(Subs_CountryCode) Subs_CountryCode, Max(Subs_Text1) Subs_Text1, Max(Subs_Text2) Subs_Text2, Max(Subs_Text3) Subs_Text3, Max(SUBS_CREDITCARD) SUBS_CREDITCARD, Max(SUBS_CODE) SUBS_CODE, Max(SUBS_CREDIT) SUBS_CREDIT, Max(SUBS_DISCOUNT) SUBS_DISCOUNT, Max(SUBS_NUMBER1) SUBS_NUMBER1, Max(SUBS_NUMBER2) SUBS_NUMBER2, Max(Subs_Status) Subs_Status, Max(Subs_BarCode) Subs_BarCode, Max(Subs_DateAdded) Subs_DateAdded, Max(Subs_Gender) Subs_Gender, Max(Subs_Import_GUID) Subs_Import_GUID, Max(Subs_ReturnCount) Subs_ReturnCount, Max(Subs_ReturnBackDateReceived) Subs_ReturnBackDateReceived, Max(Subs_Salutation)Subs_Salutation FROM Table_Subscriber ";

            using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sqlGetValues, Program.DataModul.DbConnection))
            {
                using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                {
                    if (dbDataReader.HasRows)
                    {
                        // Only the single aggregate row is read.
                        dbDataReader.Read();
                    }
                }
            }
        }

        /// <summary>
        /// SubscriberGetPreviewData
        /// </summary>
        public static DataRow SubscriberGetPreviewDataRow()
        {
            DataRow rowPreview = null;

            try
            {
                // TOP(1) is SQL Server syntax; Firebird uses First(1).
                string sqlGetValues = "SELECT TOP(1) * FROM Table_Subscriber, table_subscriberlist, table_subscriberbind " +
                                    "where Subs_Guin = SubsB_Subscriber_Guin AND SubsB_SubscriberList_Guin = SubsL_Guin ";

                if ((Program.DataModul.DbConnection is FbConnection))
                { sqlGetValues = "SELECT First(1) * FROM Table_Subscriber, table_subscriberlist, table_subscriberbind " +
                                    "where Subs_Guin = SubsB_Subscriber_Guin AND SubsB_SubscriberList_Guin = SubsL_Guin "; }

                // The adapter reads at most one joined row of a subscriber, a list and a binding.
                DbDataAdapter dataAdapter = C_DataModul.CreateDataAdapter(sqlGetValues, Program.DataModul.DbConnection, false);
                DataTable tablePreview = new DataTable();
                dataAdapter.Fill(tablePreview);

                Random rand = new Random();
                bool isNew = false;
                DataRow rowTest = null;

                if (tablePreview.Rows.Count > 0)
                {
                    rowTest = tablePreview.Rows[0];
                }
                else
                {
                    // With no subscriber stored, a new detached row of the same schema is filled
                    // and added at the end.
                    rowTest = tablePreview.NewRow();
                    isNew = true;
                }

                foreach (DataColumn column in tablePreview.Columns)
                {
                    try
                    {
                        // Empty fields show their column name without the five-character prefix;
                        // non-string columns reject that text and fall into the catch, which puts
                        // a typed sample value.
                        if (rowTest[column] == System.DBNull.Value || string.IsNullOrEmpty(rowTest[column].ToString()))
                        {
                            //Write to user the column name 
                            rowTest[column] = column.ColumnName.Substring(5);
                        }
                    }
                    catch
                    {
                        try
                        {
                            if (column.DataType == typeof(System.DateTime))
                            {
                                rowTest[column] = System.DateTime.Now;
                            }
                            else if (column.DataType == typeof(Boolean))
                            {
                                rowTest[column] = true;
                            }
                            else if (column.DataType == typeof(int))
                            {
                                // For an int column, a random non-negative value.
                                rowTest[column] = rand.Next();
                            }
                            else if (column.DataType == typeof(Byte))
                            {
                                // For a byte column, a random value from 0 to 254.
                                rowTest[column] = rand.Next(255);
                            }
                            else if (column.DataType == typeof(Decimal))
                            {
                                // Gives a three-decimal sample between 0.001 and 1000000.
                                rowTest[column] = ((decimal)rand.Next(1000000000) + decimal.One) / new decimal(1000);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Used when the configured test address is missing or invalid.
                string email = "example@test.com";

                try
                {
                    // MailAddress throws on null or invalid text, which keeps the fallback
                    // address.
                    MailAddress ma = new MailAddress(Program.Options.TestEmailAddress);
                    email = ma.Address;
                }
                catch
                {
                }

                rowTest["subs_email"] = email;

                try
                {
                    // The preview row gets a random key and a new GUID, so it never carries a
                    // stored subscriber's identity.
                    rowTest["Subs_GuiN"] = C_Functions.GetRandomId();
                    rowTest["Subs_Guid"] = Guid.NewGuid().ToString("N");
                }
                catch
                {
                }

                if (isNew)
                {
                    tablePreview.Rows.Add(rowTest);
                }

                // The first row is returned, which is either the fetched row or the new one added
                // above.
                rowPreview = tablePreview.Rows[0];
            }
            catch
            {
            }

            return rowPreview;
        }

        /// <summary>
        /// Records an unsubscribe for a list, or for all lists when the list is 0, unless the same
        /// entry already exists. Returns 1 if a row was inserted, otherwise 0.
        /// </summary>
        public int AddToUnsubscribeTable(DbConnection dbConnection, string email, long subscriberListGuin)
        {
            MailAddress ma = null;

            try
            {
                // The address is normalised before use, so the existence check and the insert
                // compare the same form.
                ma = C_Functions.MailAddress(email, null, null, true);
            }
            catch
            {
                // An invalid address throws a localized message that contains the address.
                throw new Exception(String.Format(TalsaNix.Properties.Resources.WrongEmailAddress, email));
            }

            int ret = 0;

            // insert into unsubscribe, if bounce exists, message is updated else inserted
            string sqlInsertUnsubscribe = "INSERT INTO Table_Unsubscribe (Unsub_GuiN, Unsub_Email, Unsub_SubsL_GuiN, Unsub_Date) Values ";
            sqlInsertUnsubscribe += " (@Unsub_GuiN, @Unsub_Email, @Unsub_SubsL_GuiN, @Unsub_Date)";

            using (DbCommand cmdInsert = C_DataModul.CreateDbCommand(sqlInsertUnsubscribe, dbConnection))
            {
                DbParameter param = C_DataModul.CreateDbParameter(dbConnection, "Unsub_Email", ma.Address);
                cmdInsert.Parameters.Add(param);

                // The list key is sent as text. List 0 becomes NULL, which means all lists.
                if (subscriberListGuin != 0)
                {
                    param = C_DataModul.CreateDbParameter(dbConnection, "Unsub_SubsL_GuiN", subscriberListGuin.ToString());
                }
                else
                {
                    param = C_DataModul.CreateDbParameter(dbConnection, "Unsub_SubsL_GuiN", System.DBNull.Value);
                }

                cmdInsert.Parameters.Add(param);

                param = C_DataModul.CreateDbParameter(dbConnection, "Unsub_Date", DateTime.Now);
                cmdInsert.Parameters.Add(param);
                // Each unsubscribe entry gets a random key.
                param = C_DataModul.CreateDbParameter(dbConnection, "Unsub_GuiN", C_Functions.GetRandomId());

                cmdInsert.Parameters.Add(param);

                try
                {
                    foreach (DbParameter param1 in cmdInsert.Parameters)
                    {
                        if (param1.Value == null)
                        {
                            param1.Value = DBNull.Value;
                        }
                    }

                    // check if exists
                    object obj = null;

                    try
                    {
                        // The same command first runs as the existence check. It carries all four
                        // parameters, though the select uses only two of them.
                        cmdInsert.CommandText = "Select Unsub_GuiN from Table_Unsubscribe where  Unsub_Email = @Unsub_Email and Unsub_SubsL_GuiN = @Unsub_SubsL_GuiN";

                        // Comparing with a NULL parameter never matches, so the all-lists case
                        // checks with IS NULL.
                        if (cmdInsert.Parameters["Unsub_SubsL_GuiN"].Value == System.DBNull.Value)
                        {
                            cmdInsert.CommandText = "Select Unsub_GuiN from Table_Unsubscribe where  Unsub_Email = @Unsub_Email and Unsub_SubsL_GuiN is null";
                        }

                        obj = cmdInsert.ExecuteScalar();
                    }
                    catch
                    {
                    }

                    // Both operands are plain comparisons, so the non-short-circuit | gives the
                    // same result as ||.
                    if (obj == null | obj == DBNull.Value)
                    {
                        cmdInsert.CommandText = sqlInsertUnsubscribe;
                        // ret is 1 when a row was inserted.
                        ret = cmdInsert.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // Only SQL Server and Firebird errors are matched against the unique index
                    // name. Other errors are always logged.
                    Exception exs = ex as SqlException;

                    if (exs == null)
                    {
                        exs = ex as FbException;
                    }

                    if (exs != null)
                    {
                        // A duplicate on IX_Table_Unsubscribe_Unique is expected and not logged.
                        if (exs.Message.IndexOf("IX_Table_Unsubscribe_Unique", StringComparison.CurrentCultureIgnoreCase) < 0)
                        {
                            _log.Add(ex);
                        }
                    }
                    else
                    {
                        _log.Add(ex);
                    }
                }
            }

            return ret;
        }
        #endregion 'UpdateSubscriber
        #endregion 'Subscriber      
    }
}

/*
 * Reads and writes campaigns. FillCampaignView and GetCampaignCount share the FROM and WHERE text
 * of CampaignFrom and the matching @GroupId parameter of SetGroupParameter, so a page and its
 * total count always use the same filter. Paging is done with FIRST/SKIP parameters on Firebird
 * and through ServerDifference.SqlFromTo otherwise. Edits are loaded with the private Fill helper
 * and saved in one transaction. Copy and delete work on subscriber list binds keyed by campaign
 * GUIN.
 */
using System;
using System.Data;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;

namespace TalsaNix
{
    /// <summary>
    /// Reads and writes campaigns: the paged campaign list with its address lists, the campaign
    /// being edited with its subscriber list binds, campaign groups, copying and deleting.
    /// </summary>
    public class C_DataModulCampaign
    {
        #region Private data

        /// <summary>
        /// This connection is used only by CampaignDelete. The other methods take a connection
        /// argument.
        /// </summary>
        private DbConnection _dbConnection;

        #endregion

        #region Properties

        public DbConnection DbConnection
        {
            get
            {
                return _dbConnection;
            }
        }

        #endregion Properties

        #region  Constructor

        public C_DataModulCampaign(DbConnection dbConnection)
        {
            _dbConnection = dbConnection;
        }

        #endregion

        #region Campaign list

        /// <summary>
        /// Fills one page of the campaign list. Address_List holds the names of the campaign's
        /// subscriber lists; whereFilter is the filter panel's SQL, where the list name is
        /// L.subsl_name.
        /// </summary>
        public void FillCampaignView(DbConnection dbConnection, C_DataSetCampaignView c_DataSetCampaignView, string selectedCampaignGroupId
            , int startRecord, int maxRecords, string whereFilter, string orderBy)
        {
            // The database engine is detected from the connection type. Both the aggregate
            // function and the paging method depend on it.
            bool isFirebird = dbConnection is FbConnection;
            string first = "";
            // FIRST/SKIP is added only when a page size is given, so int.MaxValue loads every
            // campaign.
            if (isFirebird && maxRecords != int.MaxValue)
            {
                first = " First (@MaxRecords) Skip (@StartRecord) ";
            }
            // Both aggregates skip NULLs, so a campaign without lists still appears through the
            // left joins, with a NULL Address_List.
            string listNames = isFirebird ? "List(L.SubsL_Name, ', ')" : "String_Agg(L.SubsL_Name, ', ')";
            string fields = "C.Camp_ID, C.Camp_GUIN, C.Camp_Name, C.Camp_Number, C.Camp_GroupId, C.Camp_DateCreated, C.Camp_DateModified"
                + ", C.Camp_DateLastRun, C.Camp_DateSchedule, C.Camp_FromName, C.Camp_FromEmail";

            // Grouping by every selected campaign column gives one row per campaign, with its list
            // names joined into Address_List. orderBy is inserted as raw SQL text.
            string sql = "Select " + first + fields + ", " + listNames + " As Address_List " + CampaignFrom(selectedCampaignGroupId, whereFilter)
                + " Group By " + fields
                + " Order By " + (string.IsNullOrEmpty(orderBy) ? "Camp_DateCreated" : orderBy);
            if (!isFirebird)
            {
                // The range is inclusive and starts at startRecord. For example, startRecord 21
                // with maxRecords 20 asks for rows 21 to 40, and int.MaxValue stays the open end.
                sql = Program.DataModul.ServerDifference.SqlFromTo(sql, startRecord, maxRecords == int.MaxValue ? maxRecords : startRecord + maxRecords - 1);
            }

            DataTable tableCampaign = c_DataSetCampaignView.Tables["Table_Campaign"];
            // The table is cleared first, so a page never mixes with rows of the previous page.
            tableCampaign.Clear();
            DbDataAdapter adapter = C_DataModul.CreateDataAdapter(sql, dbConnection, false, null);
            try
            {
                // The parameter is added only when CampaignFrom wrote @GroupId into the text, so
                // the text and the parameter list always match.
                SetGroupParameter(adapter.SelectCommand, selectedCampaignGroupId);
                if (first.Length > 0)
                {
                    adapter.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@MaxRecords", maxRecords));
                    // SKIP gets startRecord - 1, so startRecord counts from 1. For example,
                    // startRecord 21 skips 20 rows, giving the same rows 21 to 40 as the other
                    // engine.
                    adapter.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@StartRecord", startRecord - 1));
                }
                adapter.Fill(tableCampaign);
            }
            finally
            {
                adapter.Dispose();
            }
        }

        public long GetCampaignCount(DbConnection dbConnection, string selectedCampaignGroupId, string whereFilter)
        {
            // Count Distinct on the GUIN is needed because the list joins repeat a campaign once
            // per bound list. A campaign with three lists still counts 1.
            string sql = "Select Count(Distinct C.Camp_GUIN) " + CampaignFrom(selectedCampaignGroupId, whereFilter);
            // The command is created on an open connection. This method opens it when closed and
            // leaves it open.
            if (dbConnection.State == ConnectionState.Closed) dbConnection.Open();
            using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection))
            {
                SetGroupParameter(dbCommand, selectedCampaignGroupId);
                return Convert.ToInt64(dbCommand.ExecuteScalar());
            }
        }

        /// <summary>
        /// "*" takes every campaign, null or "" the campaigns without a group (no id or -1), any
        /// other value the campaigns of that group id.
        /// </summary>
        static string CampaignFrom(string selectedCampaignGroupId, string whereFilter)
        {
            string sql = " From Table_Campaign C"
                + " Left Join Table_SubscriberListBind B On B.SubsLB_Campaign_GUIN = C.Camp_GUIN"
                + " Left Join Table_SubscriberList L On L.SubsL_GUIN = B.SubsLB_SubscriberList_GUIN"
                + " Where 1 = 1 ";
            switch (selectedCampaignGroupId)
            {
                case null:
                case "":
                    sql += " And (C.Camp_GroupId Is Null Or C.Camp_GroupId = -1) ";
                    break;
                case "*":
                    break;
                default:
                    sql += " And C.Camp_GroupId = @GroupId ";
                    break;
            }
            if (!string.IsNullOrEmpty(whereFilter))
            {
                // whereFilter is ANDed in as raw SQL inside parentheses, so an OR inside it cannot
                // widen the group filter.
                sql += " And (" + whereFilter + ") ";
            }
            return sql;
        }

        static void SetGroupParameter(DbCommand dbCommand, string selectedCampaignGroupId)
        {
            if (!string.IsNullOrEmpty(selectedCampaignGroupId) && selectedCampaignGroupId != "*")
            {
                int groupId;
                // A value that is not a number leaves groupId at 0, so the query then looks for
                // group 0.
                int.TryParse(selectedCampaignGroupId, out groupId);
                dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbCommand.Connection, "@GroupId", groupId));
            }
        }

        #endregion Campaign list

        #region Campaign edit

        /// <summary>
        /// Loads one campaign with its subscriber list binds; an empty or unknown key loads the
        /// empty tables, ready for a new campaign.
        /// </summary>
        public void FillCampaign(DbConnection dbConnection, C_DataSetCampaign c_DataSetCampaign, string campaignGuin)
        {
            long guin;
            // A key that does not parse leaves guin at 0. All three fills then run with 0.
            long.TryParse(campaignGuin, out guin);

            // Clearing the dataset first means an unmatched key leaves empty tables rather than
            // rows of a previous campaign.
            c_DataSetCampaign.Clear();
            Fill(dbConnection, c_DataSetCampaign.Tables["Table_Campaign"],
                "Select * From Table_Campaign Where Camp_GUIN = @Camp_GUIN", guin);
            Fill(dbConnection, c_DataSetCampaign.Tables["Table_SubscriberListBind"],
                "Select * From Table_SubscriberListBind Where SubsLB_Campaign_GUIN = @Camp_GUIN", guin);
            // This view table joins each bind with its list name. It is the table Update writes
            // back as the binds.
            Fill(dbConnection, c_DataSetCampaign.Tables["Table_Campaign_SubscriberList"],
                "Select B.*, L.SubsL_GUIN, L.SubsL_Name"
                + " From Table_SubscriberListBind B Join Table_SubscriberList L On L.SubsL_GUIN = B.SubsLB_SubscriberList_GUIN"
                + " Where B.SubsLB_Campaign_GUIN = @Camp_GUIN Order By L.SubsL_Name", guin);
        }

        static void Fill(DbConnection dbConnection, DataTable table, string sql, long campaignGuin)
        {
            DbDataAdapter adapter = C_DataModul.CreateDataAdapter(sql, dbConnection, false, null);
            try
            {
                // Every query of the helper uses @Camp_GUIN, so the same parameter fits all three
                // statements.
                adapter.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@Camp_GUIN", campaignGuin));
                adapter.Fill(table);
            }
            finally
            {
                adapter.Dispose();
            }
        }

        /// <summary>
        /// Saves the campaign rows and, in the same transaction, the binds of
        /// Table_Campaign_SubscriberList into Table_SubscriberListBind.
        /// </summary>
        public int Update(DbConnection dbConnection, C_DataSetCampaign c_DataSetCampaign)
        {
            int result = 0;
            // The connection is opened when closed, because BeginTransaction needs an open
            // connection.
            if (dbConnection.State == ConnectionState.Closed) dbConnection.Open();
            DbTransaction dbTransaction = dbConnection.BeginTransaction();
            try
            {
                // Campaign rows are saved before the binds, so a new campaign exists by the time
                // its binds are written in the same transaction.
                result += Program.DataModul.Update(dbConnection, c_DataSetCampaign.Tables["Table_Campaign"], "Table_Campaign", dbTransaction);
                // The view table Table_Campaign_SubscriberList is written to
                // Table_SubscriberListBind, so its rows must carry the bind columns.
                result += Program.DataModul.Update(dbConnection, c_DataSetCampaign.Tables["Table_Campaign_SubscriberList"], "Table_SubscriberListBind", dbTransaction);
                dbTransaction.Commit();
            }
            catch
            {
                // Any failure rolls back both tables together, then rethrows the original
                // exception.
                dbTransaction.Rollback();
                throw;
            }
            return result;
        }

        /// <summary>
        /// Binds the target campaign to every subscriber list of the source campaign.
        /// </summary>
        public int CopySubscribeListOfCampaign(DbConnection dbConnection, long campaignGuinSource, long campaignGuinTarget, DbTransaction dbTransaction)
        {
            // The cast gives the selected parameter an explicit BigInt type, since its type cannot
            // be taken from a column in the select list.
            string sql = "Insert Into Table_SubscriberListBind (SubsLB_Campaign_GUIN, SubsLB_SubscriberList_GUIN)"
                + " Select Cast(@Target As BigInt), SubsLB_SubscriberList_GUIN From Table_SubscriberListBind Where SubsLB_Campaign_GUIN = @Source";
            // The caller's transaction is used and not committed here. The caller decides whether
            // the copy is kept.
            using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection, dbTransaction))
            {
                dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@Target", campaignGuinTarget));
                dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@Source", campaignGuinSource));
                // Returns the number of binds copied, which is 0 when the source campaign has no
                // lists.
                return dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the campaign; the database removes its list binds and sent messages with it.
        /// </summary>
        public int CampaignDelete(long campaignGuin)
        {
            // The delete runs without an explicit transaction on the module connection, opened
            // when it is closed.
            if (_dbConnection.State == ConnectionState.Closed) _dbConnection.Open();
            using (DbCommand dbCommand = C_DataModul.CreateDbCommand("Delete From Table_Campaign Where Camp_GUIN = @Camp_GUIN", _dbConnection))
            {
                dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(_dbConnection, "@Camp_GUIN", campaignGuin));
                return dbCommand.ExecuteNonQuery();
            }
        }

        #endregion Campaign edit

        #region Campaign groups

        public void FillCampaignGroup(DbConnection dbConnection, C_DataSetCampaignGroup c_DataSetCampaignGroup)
        {
            // The whole dataset is cleared before the groups are read, so earlier rows do not
            // remain.
            c_DataSetCampaignGroup.Clear();
            Program.DataModul.Fill(dbConnection, c_DataSetCampaignGroup.Tables["Table_CampaignGroup"],
                "Select * From Table_CampaignGroup Order By CampG_Name");
        }

        #endregion Campaign groups
    }
}

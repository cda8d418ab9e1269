/*
 * Reads, writes and deletes rows of Table_Setting, where a setting is found by its name and
 * optionally its group name, user id and campaign id; a null name or group or a zero id leaves
 * that column out of the filter. Open lazily creates a SQL Server or Firebird connection according
 * to C_Data.DatabaseType, probes it and reopens it when the probe fails. The methods that take a
 * key call Open first, build a WHERE clause with BuildWhere and bind matching parameters with
 * SetParameters. SetValue(DataRow) maps the RowState of rows from GetValues onto a delete, an
 * upsert or an update by Set_Guin.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace TalsaNix
{
    public class C_Settings
    {
        /// <summary>
        /// This is static, so all instances share it; each constructor overwrites it with
        /// C_Data.ConnectionString, and Open uses whichever value is current when it creates a
        /// connection.
        /// </summary>
        private static string _connectionString;
        private DbConnection _dbConnection;

        public C_Settings()
        {
            _connectionString = C_Data.ConnectionString;
        }

        public static string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// The getter hands the connection to C_DataModul.RepairConnectionIfNeeded before returning
        /// it, and returns null until Open has created one or a caller has set one.
        /// </summary>
        public DbConnection DbConnection
        {
            get
            {
                C_DataModul.RepairConnectionIfNeeded(_dbConnection);
                return _dbConnection;
            }
            set { _dbConnection = value; }
        }


        /// <summary>
        /// Must run before any command that uses DbConnection directly; the key-based setting
        /// methods call it themselves.
        /// </summary>
        public void Open()
        {
            // A connection is only created when none exists, so one set through the property or
            // left from earlier calls is reused; Close clears it to force a new one.
            if (_dbConnection == null)
            {
                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                {
                    _dbConnection = new SqlConnection(ConnectionString);
                }
                else if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                {
                    _dbConnection = new FirebirdSql.Data.FirebirdClient.FbConnection(ConnectionString);
                }
            }

            // zkontrolování správnosti spojení
            try
            {
                // Reading ServerVersion on an open connection acts as a liveness probe; if it
                // throws, the connection is closed, ignoring any error there, so the check below
                // reopens it.
                if (_dbConnection.State == ConnectionState.Open)
                {
                    string sVersion = _dbConnection.ServerVersion;
                }
            }
            catch
            {
                try
                {
                    _dbConnection.Close();
                }
                catch
                {
                }
            }

            // This covers a new connection, one closed by the probe and one closed elsewhere.
            if (_dbConnection.State == ConnectionState.Closed)
            {
                _dbConnection.Open();
            }

        }

        /// <summary>
        /// Nulling the field makes the next Open build a fresh connection from the current
        /// connection string.
        /// </summary>
        public void Close()
        {
            if ((_dbConnection != null) && (_dbConnection.State == ConnectionState.Open))
            {
                _dbConnection.Close();
            }

            _dbConnection = null;
        }


        public string GetValue(string name)
        {
            return GetValue(0, 0, null, name);
        }

        public string GetValue(string groupName, string name)
        {
            return GetValue(0, 0, groupName, name);
        }

        /// <summary>
        /// Returns Set_Value from the first matching row as a string. The result is null when no
        /// row matches, the column holds DBNull, or the provider returns a non-string type, because
        /// the result is cast with as.
        /// </summary>
        public string GetValue(long userGuin, long campaignGuin, string groupName, string name)
        {
            string retValue = null;

            try
            {
                string select = "Select Set_Value From Table_Setting Where " + BuildWhere(userGuin, campaignGuin, groupName, name);

                Open();
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(select, DbConnection))
                {
                    SetParameters(dbCommand, userGuin, campaignGuin, groupName, name);

                    object value = null;
                    // When the query fails, the connection is probed. If ServerVersion still
                    // works, the failure is not a connection problem and the original exception is
                    // rethrown. If the probe also throws, Open reconnects and the query is retried
                    // once, and a second failure propagates.
                    try
                    {
                        value = dbCommand.ExecuteScalar();
                    }
                    catch
                    {
                        bool throwException = true;
                        try
                        {
                            string version = dbCommand.Connection.ServerVersion;
                        }
                        catch
                        {
                            Open();
                            value = dbCommand.ExecuteScalar();
                            throwException = false;
                        }

                        if (throwException)
                        {
                            throw;
                        }
                    }

                    if (value != null) retValue = value as string;
                }
            }
            catch
            {
                throw;
            }

            return retValue;
        }

        public DataTable GetValues(string name)
        {
            return GetValues(0, 0, null, name);
        }

        public DataTable GetValues(string groupName, string name)
        {
            return GetValues(0, 0, groupName, name);
        }

        /// <summary>
        /// Returns every column of all matching rows, or an empty table when none match.
        /// </summary>
        public DataTable GetValues(long userGuin, long campaignGuin, string groupName, string name)
        {
            DataTable dataTable = new DataTable();

            try
            {
                string select = "Select * From Table_Setting Where " + BuildWhere(userGuin, campaignGuin, groupName, name);

                Open();
                DbDataAdapter dbDataAdapter = C_DataModul.CreateDataAdapter(select, DbConnection, false, null);
                SetParameters(dbDataAdapter.SelectCommand, userGuin, campaignGuin, groupName, name);
                dbDataAdapter.Fill(dataTable);
                // Leaves every filled row Unchanged, so later edits give each row the Modified,
                // Added or Deleted state that SetValue(DataRow) branches on.
                dataTable.AcceptChanges();
            }
            catch
            {
                throw;
            }

            return dataTable;

        }

        /// <summary>
        /// Deletes the row with this Set_Guin and returns the affected row count. It uses
        /// DbConnection without calling Open, so Open must already have been called.
        /// </summary>
        public int DeleteValue(long setGuin, DbTransaction dbTransaction = null)
        {
            int retValue = 0;

            try
            {
                string sDelete =
                    "Delete From Table_Setting " +
                    " WHERE Set_Guin='" + setGuin + "' ";

                using (DbCommand dbCommand =
                    C_DataModul.CreateDbCommand(sDelete, DbConnection, dbTransaction))
                {
                    retValue = dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retValue;
        }


        public string DeleteValue(string name)
        {
            return DeleteValue(0, 0, null, name);
        }

        public string DeleteValue(string groupName, string name)
        {
            return DeleteValue(0, 0, groupName, name);
        }

        /// <summary>
        /// Returns the affected row count as text, which SetValue(DataRow) parses back into an int.
        /// A zero id or null group leaves that column out of the filter, so one call can delete
        /// several rows.
        /// </summary>
        public string DeleteValue(long userGuin, long campaignGuin, string groupName, string name, DbTransaction dbTransaction = null)
        {
            string retValue = null;

            try
            {
                string sql = "Delete From Table_Setting Where " + BuildWhere(userGuin, campaignGuin, groupName, name);

                Open();
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, DbConnection, dbTransaction))
                {
                    SetParameters(dbCommand, userGuin, campaignGuin, groupName, name);

                    object value = dbCommand.ExecuteNonQuery();
                    if (value != null) retValue = value.ToString();
                }
            }
            catch
            {
                throw;
            }

            return retValue;
        }


        private static string BuildWhere(long userGuin, long campaignGuin, string groupName, string name)
        {
            string retValue = null;

            if (name != null) retValue = retValue + "Set_Name=@Set_Name ";

            if (groupName != null)
            {
                if (!string.IsNullOrEmpty(retValue)) retValue = retValue + " AND ";
                retValue = retValue + " Set_GroupName=@Set_GroupName ";
            }

            if (userGuin != 0)
            {
                retValue = retValue + " AND Set_User_Guin=@Set_User_Guin ";
            }

            if (campaignGuin != 0)
            {
                retValue = retValue + " AND Set_Campaign_Guin=@Set_Campaign_Guin ";
            }

            return retValue;
        }

        /// <summary>
        /// Converts the ids to their decimal text, so both id parameters are bound as strings.
        /// </summary>
        private static void SetParameters(DbCommand dbCommand, long userGuin, long campaignGuin, string groupName, string name)
        {
            SetParameters(dbCommand, userGuin.ToString(), campaignGuin.ToString(), groupName, name);
        }

        /// <summary>
        /// All four parameters are bound whatever BuildWhere included, and any null value becomes
        /// DBNull.Value before the command runs.
        /// </summary>
        private static void SetParameters(DbCommand dbCommand, string userGuin, string campaignGuin, string groupName, string name)
        {
            try
            {
                if (dbCommand != null)
                {
                    SetParameter(dbCommand, "@Set_Name", name);
                    SetParameter(dbCommand, "@Set_GroupName", groupName);
                    SetParameter(dbCommand, "@Set_User_Guin", userGuin);
                    SetParameter(dbCommand, "@Set_Campaign_Guin", campaignGuin);

                    foreach (DbParameter dbParameter in dbCommand.Parameters)
                    {
                        if (dbParameter.Value == null) dbParameter.Value = DBNull.Value;
                    }
                }
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Creates the parameter through C_DataModul for the command's connection. An existing
        /// parameter of the same name is replaced rather than duplicated, which lets SetValue
        /// rebind the same command with new values.
        /// </summary>
        private static void SetParameter(DbCommand dbCommand, string parameterName, object value)
        {
            DbParameter dbParameter =
                C_DataModul.CreateDbParameter(dbCommand.Connection, parameterName, value);

            if (dbCommand.Parameters.Contains(parameterName)) dbCommand.Parameters[parameterName] = dbParameter;
            else dbCommand.Parameters.Add(dbParameter);

        }

        /// <summary>
        /// Writes one row from a table filled by GetValues back according to its RowState. Deleted
        /// rows are removed by key, and Added rows go through the key-based SetValue, so an
        /// existing key is updated instead of inserted. Every other state, Unchanged included, is
        /// written by Set_Guin.
        /// </summary>
        public int SetValue(DataRow row, DbTransaction dbTransaction = null)
        {
            int retValue = 0;
            try
            {
                long setGuin = C_Functions.GetFieldValueLong(row, "Set_Guin");

                if (row.RowState == DataRowState.Deleted)
                {
                    // Ids that cannot be read fall back to 0, which drops that column from the
                    // delete filter.
                    long campaignGuin = 0;
                    try
                    {
                        campaignGuin = C_Functions.GetFieldValueLong(row, "Set_Campaign_Guin");
                    }
                    catch
                    {
                    }

                    long userGuin = 0;
                    try
                    {
                        userGuin = C_Functions.GetFieldValueLong(row, "Set_User_Guin");
                    }
                    catch
                    {
                    }

                    string deletedCountText = DeleteValue(userGuin, campaignGuin, Global_FunLib.GetFieldValueString(row, "Set_GroupName"), Global_FunLib.GetFieldValueString(row, "Set_Name"), dbTransaction);

                    int deletedCount = 0;
                    int.TryParse(deletedCountText, out deletedCount);

                    return deletedCount;
                }

                if (row.RowState == DataRowState.Added)
                {
                    int orderIndex = 0;
                    try
                    {
                        // A missing or non-numeric order index stays 0.
                        orderIndex = int.Parse(Global_FunLib.GetFieldValueString(row, "Set_OrderIndex"));
                    }
                    catch
                    {
                    }

                    long campaignGuin = 0;
                    try
                    {
                        campaignGuin = C_Functions.GetFieldValueLong(row, "Set_Campaign_Guin");
                    }
                    catch
                    {
                    }

                    long userGuin = 0;
                    try
                    {
                        userGuin = C_Functions.GetFieldValueLong(row, "Set_User_Guin");
                    }
                    catch
                    {
                    }

                    return SetValue(userGuin, campaignGuin, Global_FunLib.GetFieldValueString(row, "Set_GroupName"), Global_FunLib.GetFieldValueString(row, "Set_Name"), row["Set_Value"], orderIndex, dbTransaction);
                }

                // Unlike the other two branches, this path does not call Open and does not wrap
                // the id reads in try/catch, so any exception from them reaches the caller.
                int orderIndex1 = 0;
                try
                {
                    orderIndex1 = int.Parse(Global_FunLib.GetFieldValueString(row, "Set_OrderIndex"));
                }
                catch
                {
                }

                string valueStr = Global_FunLib.GetFieldValueString(row, "Set_Value");
                long userGuin1 = C_Functions.GetFieldValueLong(row, "Set_User_Guin");
                long campaignGuin1 = C_Functions.GetFieldValueLong(row, "Set_Campaign_Guin");
                string status = Global_FunLib.GetFieldValueString(row, "Set_Status");
                // An empty status is stored as SQL null rather than as an empty string.
                if (string.IsNullOrEmpty(status)) status = null;
                string groupNameStr = Global_FunLib.GetFieldValueString(row, "Set_GroupName");
                string nameStr = Global_FunLib.GetFieldValueString(row, "Set_Name");
                string typeNameStr = Global_FunLib.GetFieldValueString(row, "Set_TypeName");


                string sUpdate =
                    "Update Table_Setting Set Set_Value=@Set_Value ";

                // A zero id leaves that column as it is instead of writing 0 into it.
                if (userGuin1 != 0) sUpdate = sUpdate + ", Set_User_Guin=@Set_User_Guin ";
                if (campaignGuin1 != 0) sUpdate = sUpdate + ", Set_Campaign_Guin=@Set_Campaign_Guin ";

                sUpdate = sUpdate + ", Set_GroupName=@Set_GroupName ";

                sUpdate = sUpdate + ", Set_Name=@Set_Name ";

                sUpdate = sUpdate + ", Set_OrderIndex=@Set_OrderIndex ";
                if (status != null)
                {
                    sUpdate = sUpdate + ", Set_Status=@Set_Status ";
                }
                else
                {
                    sUpdate = sUpdate + ", Set_Status=null ";
                }


                // The row is matched by its Set_Guin, which is passed through
                // C_DataModul.SqlStringValue into the SQL text rather than bound as a parameter.
                sUpdate = sUpdate +
                    " WHERE Set_Guin=" + C_DataModul.SqlStringValue(setGuin.ToString()) + " ";


                using (DbCommand dbCommand =
                   C_DataModul.CreateDbCommand(sUpdate, DbConnection, dbTransaction))
                {

                    // Binds all eight setting parameters, including a null status, and the update
                    // runs inside the caller's transaction if one was given.
                    SetParameters(dbCommand, userGuin1.ToString(), campaignGuin1.ToString(), groupNameStr,
                       nameStr, valueStr, typeNameStr, orderIndex1, status);

                    retValue = dbCommand.ExecuteNonQuery();
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retValue;
        }

        public int SetValue(string name, object value, int orderIndex = 0)
        {
            return SetValue(0, 0, null, name, value, orderIndex);
        }

        public int SetValue(string groupName, string name, object value, int orderIndex = 0)
        {
            return SetValue(0, 0, groupName, name, value, orderIndex);
        }

        /// <summary>
        /// Inserts or updates a setting inside the caller's transaction, or else its own. Returns the
        /// affected row count, or -1 for an empty name without touching the database.
        /// </summary>
        public int SetValue(long userGuin, long campaignGuin, string groupName, string name, object value, int orderIndex = 0, DbTransaction dbTransaction = null)
        {
            // -1 also comes back when no statement ends up running, as in the Firebird path below
            // when the maximum-id query returns null.
            int retValue = -1;

            if (string.IsNullOrEmpty(name)) return -1;

            // When this is null, SetValue begins, commits and rolls back its own transaction; a
            // caller's transaction is used but never committed or rolled back here.
            DbTransaction transaction = dbTransaction;
            try
            {
                bool inserting = true;
                string select = "Select Count(Set_Name) From Table_Setting Where " + BuildWhere(userGuin, campaignGuin, groupName, name);

                Open();
                try
                {
                    // If beginning a transaction throws a SqlException, the connection is closed,
                    // reopened and a transaction is begun once more; a second failure propagates.
                    if (transaction == null) transaction = DbConnection.BeginTransaction();
                }
                catch (SqlException)
                {
                    if (transaction == null)
                    {
                        try
                        {
                            DbConnection.Close();
                        }
                        catch
                        {
                        }
                        DbConnection.Open();
                        transaction = DbConnection.BeginTransaction();
                    }
                }
                // One command serves the count, the insert or update, and any Firebird retry, so
                // all of them run on the same connection and transaction.
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(select, DbConnection, transaction))
                {
                    SetParameters(dbCommand, userGuin, campaignGuin, groupName, name);

                    object countResult = dbCommand.ExecuteScalar();

                    long count = 0;
                    // A null or non-numeric count is treated as no match and leads to an insert.
                    if ((countResult != null) && (long.TryParse(countResult.ToString(), out count)) && (count > 0))
                    {
                        inserting = false;
                    }

                    // A null value is stored as null with type name System.String. Any other value
                    // is stored as its ToString text with its runtime type's full name; for
                    // example, 42 becomes "42" and "System.Int32".
                    string valueStr = null;
                    string typeName = "System.String";
                    if (value != null)
                    {
                        valueStr = value.ToString();
                        typeName = value.GetType().ToString();
                    }
                    string insertOrUpdate = null;

                    // A new random id is drawn on every call but is bound only for an insert.
                    long guin = C_Functions.GetRandomId();
                    string userGuinStr = C_Data.GetLongStr(userGuin);
                    string campaignGuinStr = C_Data.GetLongStr(campaignGuin);
                    // Rebinding through SetParameter replaces the four key parameters from the
                    // count query, with the ids now converted by C_Data.GetLongStr. It also adds
                    // value, data type, order index and a null status.
                    SetParameters(dbCommand, userGuinStr, campaignGuinStr, groupName,
                        name, valueStr, typeName, orderIndex);

                    if (inserting)
                    {
                        dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbCommand.Connection, "@Set_Guin", guin.ToString()));

                        insertOrUpdate =
                        "Insert Into Table_Setting " +
                        "(Set_Guin, Set_User_Guin, Set_Campaign_Guin, Set_GroupName, Set_Name, " +
                        "Set_Value, Set_DataType, Set_OrderIndex) " +

                        " Values (@Set_Guin, @Set_User_Guin, @Set_Campaign_Guin, @Set_GroupName, @Set_Name, " +
                        "@Set_Value, @Set_DataType, @Set_OrderIndex)";
                    }
                    else
                    {
                        insertOrUpdate =
                        "Update Table_Setting Set Set_Value=@Set_Value, Set_DataType=@Set_DataType, Set_OrderIndex=@Set_OrderIndex ";

                        // The update uses the same BuildWhere filter as the count, so it changes
                        // every row the count found.
                        insertOrUpdate = insertOrUpdate +
                            " WHERE " + BuildWhere(userGuin, campaignGuin, groupName, name);
                    }

                    // Changing CommandText keeps the parameters already bound to the command.
                    dbCommand.CommandText = insertOrUpdate;

                    try
                    {
                        retValue = dbCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {

                        try
                        {
                            // Only a Firebird insert that fails with a message naming the
                            // IX_TABLE_SETTING_SET_ID index is retried; every other failure is
                            // rethrown.
                            if (dbCommand.Connection is FirebirdSql.Data.FirebirdClient.FbConnection conn)
                            {
                                if ((ex.Message.IndexOf("IX_TABLE_SETTING_SET_ID", StringComparison.CurrentCultureIgnoreCase) >= 0) &&
                                     (insertOrUpdate.StartsWith("Insert", StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    // The retry sets the GEN_TABLE_SETTING_ID generator to the
                                    // largest stored Set_Id and then runs the insert once more.
                                    dbCommand.CommandText = "Select Max(Set_Id) From Table_Setting";

                                    object result = dbCommand.ExecuteScalar();
                                    if (result != null)
                                    {
                                        long maxValue = 0;
                                        try
                                        {
                                            // The scalar is unboxed as long first, and as int if
                                            // that cast fails.
                                            maxValue = (long)result;
                                        }
                                        catch
                                        {
                                            maxValue = (int)result;
                                        }
                                        dbCommand.CommandText = "SET GENERATOR GEN_TABLE_SETTING_ID TO " + maxValue;
                                        dbCommand.ExecuteNonQuery();

                                        dbCommand.CommandText = insertOrUpdate;

                                        retValue = dbCommand.ExecuteNonQuery();
                                    }
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            else
                            {
                                throw;
                            }

                        }
                        catch
                        {
                            throw;
                        }

                    }

                    // Its own transaction is committed only after the statement or its single retry
                    // has succeeded; a caller's is left to the caller.
                    if (transaction != dbTransaction) transaction.Commit();

                }
            }
            catch
            {
                // Only its own transaction is rolled back, while it still has a connection.
                if ((transaction != null) && (transaction != dbTransaction) && (transaction.Connection != null)) transaction.Rollback();

                throw;
            }

            return retValue;

        }


        /// <summary>
        /// Binds the eight setting parameters used by the update statements. Status defaults to
        /// null and, like any other null, is sent as DBNull.Value.
        /// </summary>
        private static void SetParameters(DbCommand dbCommand, string userGuinStr, string campaignGuinStr, string groupName,
           string name, string valueStr, string typeName, int orderIndex, string status = null)
        {
            SetParameter(dbCommand, "@Set_User_Guin", userGuinStr);
            SetParameter(dbCommand, "@Set_Campaign_Guin", campaignGuinStr);
            SetParameter(dbCommand, "@Set_GroupName", groupName);
            SetParameter(dbCommand, "@Set_Name", name);
            SetParameter(dbCommand, "@Set_Value", valueStr);
            SetParameter(dbCommand, "@Set_DataType", typeName);
            SetParameter(dbCommand, "@Set_OrderIndex", orderIndex);
            SetParameter(dbCommand, "@Set_Status", status);

            foreach (DbParameter dbParameter in dbCommand.Parameters)
            {
                if (dbParameter.Value == null) dbParameter.Value = DBNull.Value;
            }

        }




    }
}

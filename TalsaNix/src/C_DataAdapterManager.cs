using System.Data.Common;

namespace TalsaNix
{
    public static class C_DataAdapterManager
    {
        /// <summary>
        /// An adapter for the connection's kind (Firebird or MS SQL Server) with generated insert,
        /// update and delete commands, see C_DataModul.CreateDataAdapter. name tells what the
        /// adapter is for (a table mapping or the caller's name).
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string sql, DbConnection dbConnection, string name, DbTransaction dbTransaction = null)
        {
            return C_DataModul.CreateDataAdapter(sql, dbConnection, false, dbTransaction);
        }
    }
}

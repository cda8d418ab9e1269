using System;
using System.Data.Common;
using System.IO;

namespace TalsaNix
{
    /// <summary>
    /// The processes that write into the log (Log_Command).
    /// </summary>
    public enum LogProcess
    {
        Message,
        Send,
        AutoImport,
        EmailAnalyzer
    }

    /// <summary>
    /// The program's log: rows of Table_Log (shown in FormLog), and a local text file for what
    /// can't go into the database.
    /// </summary>
    public class C_Log
    {
        private C_DataModul _dataModul;

        public C_Log(C_DataModul dataModul)
        {
            _dataModul = dataModul;
        }

        /// <summary>
        /// An "Error" row: the exception type, its messages (inner ones too) and the stack trace.
        /// </summary>
        public void Add(Exception exception)
        {
            string message = exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                message += "\r\n" + inner.Message;
            }
            Add("Error", exception.GetType().Name, message, exception.StackTrace);
        }

        /// <summary>
        /// type is Start, End, Break, Message, Warning or Error (FormLog colours rows by it);
        /// command is the process, e.g. LogProcess.Send. A row the database refuses goes into the
        /// local log file, so logging never throws.
        /// </summary>
        public void Add(string type, string command, string message, string data = null)
        {
            try
            {
                string sql = "INSERT INTO Table_Log (Log_Guin, Log_Type, Log_Command, Log_Message, Log_Data, Log_Date) " +
                    "VALUES (@Log_Guin, @Log_Type, @Log_Command, @Log_Message, @Log_Data, @Log_Date)";
                DbConnection connection = _dataModul.DbConnection;
                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, connection))
                {
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Log_Guin", C_Functions.GetRandomId()));
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Log_Type", Cut(type, 8)));
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Log_Command", Cut(command, 50)));
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Log_Message", Cut(message, 2096)));
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Log_Data", Cut(data, 1024)));
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Log_Date", DateTime.Now));
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                AddToLocalLogFile(string.Format("{0}\t{1}\t{2}\t{3}\r\n{4}", type, command, message, data, ex.Message));
            }
        }

        /// <summary>
        /// The values fit the Table_Log columns (VARCHAR(8), (50), (2096), (1024)).
        /// </summary>
        static object Cut(string value, int length)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            return value.Length > length ? value.Substring(0, length) : value;
        }

        /// <summary>
        /// Appends a dated line to C_Data.LocalLogFile.
        /// </summary>
        public static void AddToLocalLogFile(string text)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(C_Data.LocalLogFile));
                File.AppendAllText(C_Data.LocalLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + text + "\r\n");
            }
            catch
            {
            }
        }
    }
}

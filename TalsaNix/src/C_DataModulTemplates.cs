/*
 * Stores and reads email template content as bytes in Table_Template. Adding a template fills the
 * rows matching the parsed name through the shared C_DataModul, then inserts a new row or
 * overwrites the first match, and writes the table back with Update. Updating by name first looks
 * up the row's Eml_Guin by name and language, then writes the new content by that id. Reading
 * returns the first matching content. Names and languages go into the SQL text as quoted literals
 * after EscapeSql, while the content bytes travel only as a row value or a command parameter.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;

namespace TalsaNix
{
    /// <summary>
    /// Stores email templates as byte content in Table_Template, keyed by name with an optional
    /// language and version.
    /// </summary>
    public class C_DataModulTemplates
    {
        #region Private data

        /// <summary>
        /// Fill and Update go through this module, while DeleteTemplate, UpdateUserTemplate and
        /// GetTemplate run commands on the connection the caller passes in.
        /// </summary>
        private C_DataModul _dataModul;

        #endregion

        #region Properties

        public C_DataModul DataModul
        {
            get
            {
                return _dataModul;
            }
        }

        #endregion Properties

        #region  Constructor

        public C_DataModulTemplates(C_DataModul dataModul)
        {
            _dataModul = dataModul;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// The file name without extension becomes the template name, so "de12#Offer.html" takes
        /// the language and version split of the byte overload. File read errors are thrown from
        /// here, because they occur before that overload's try block and so are never turned into
        /// 0. ReadAllText skips a leading byte order mark and GetBytes adds none, so the stored
        /// bytes never start with one.
        /// </summary>
        public int AddToTemplates(DbConnection dbConnection, string templateFilePath, bool isUserTemplate = true, DbTransaction dbTransaction = null)
        {
            string templateName = Path.GetFileNameWithoutExtension(templateFilePath);
            string htmlContent = File.ReadAllText(templateFilePath, System.Text.Encoding.UTF8);
            byte[] contentBytes = Encoding.UTF8.GetBytes(htmlContent);
            return AddToTemplates(dbConnection, templateName, contentBytes, isUserTemplate, dbTransaction);

        }

        /// <summary>
        /// A name of the form "llVER#Name" is split: the first two characters are the language, the
        /// text up to '#' is the version, and the rest is the stored name. For example,
        /// "de12#Offer" gives language "de", version "12" and name "Offer". The split needs '#' at
        /// index 2 or later.
        /// </summary>
        public int AddToTemplates(DbConnection dbConnection, string templateName, byte[] mimeContent, bool isUserTemplate = true, DbTransaction dbTransaction = null)
        {
            int rowsUpdated = 0;
            try
            {
                string language = null;
                string version = null;
                string templateNameProcessed = templateName;

                if (templateName != null)
                {
                    // Without '#', or with '#' at index 0 or 1, the whole name is kept and
                    // language and version stay null. For "de#Offer", idx is 2, so version becomes
                    // the empty string "" rather than null.
                    int idx = templateName.IndexOf('#');
                    if (idx >= 2)
                    {
                        templateNameProcessed = templateName.Substring(idx + 1);
                        language = templateName.Substring(0, 2);
                        version = templateName.Substring(2, idx - 2);
                    }
                }

                DataTable tableTemplate = new DataTable("Table_Template");
                // EscapeSql(null) returns null, which concatenates as nothing, giving "Eml_Name =
                // ''". With the added OR, a null name matches rows with an empty or null name, and
                // such a row is later saved with an empty name.
                string sql = "Select * From Table_Template Where Eml_Name = '" + EscapeSql(templateNameProcessed) + "' ";
                if (templateNameProcessed == null) sql += " OR Eml_Name is null ";
                tableTemplate = _dataModul.Fill(
                    tableTemplate,
                    sql,
                    dbTransaction);


                bool isNew = false;
                DataRow drTemplate = null;
                if (tableTemplate != null)
                {
                    if (tableTemplate.Rows.Count > 0)
                    {
                        // first find if template already exixts
                        drTemplate = tableTemplate.Rows[0];
                        // Versions are compared as text, not as numbers: "12" and "012" differ, so
                        // the row would be overwritten. The check also requires a non-null name,
                        // so a null name always leads to an overwrite.
                        string storedVersion = Global_FunLib.GetFieldValueString(drTemplate, "Eml_Version");
                        // An existing template with the same version is left unchanged, and 0 is
                        // returned. A different version overwrites the first matching row. All
                        // errors also return 0.
                        if (templateNameProcessed != null && storedVersion == version)
                        {
                            return rowsUpdated;
                        }
                    }
                    else
                    {
                        // add new template
                        drTemplate = tableTemplate.NewRow();
                        isNew = true;
                        // Only new rows get a fresh random Eml_Guin, and an overwritten row keeps
                        // its id. UpdateUserTemplate and GetTemplate look rows up by that id or by
                        // name.
                        drTemplate["Eml_Guin"] = C_Functions.GetRandomId();
                    }

                    if (templateNameProcessed == null) templateNameProcessed = string.Empty;
                    drTemplate["Eml_Name"] = templateNameProcessed;
                    drTemplate["Eml_Language"] = language;
                    drTemplate["Eml_Version"] = version;
                    drTemplate["Eml_Content"] = mimeContent;
                    drTemplate["Eml_UserTemplate"] = isUserTemplate;
                    // The local time is stamped on every insert and every overwrite.
                    drTemplate["Eml_DateTime"] = DateTime.Now;
                    // An existing row is already in the table, and editing it marks it Modified,
                    // so Update sends an update for it. Only a new row has to be added before
                    // Update can insert it.
                    if (isNew) tableTemplate.Rows.Add(drTemplate);
                    rowsUpdated = _dataModul.Update(tableTemplate, dbTransaction);
                }
            }
            catch
            {
            }

            return rowsUpdated;
        }


        /// <summary>
        /// Deletes every row with exactly this stored name, across all languages and versions. The
        /// name is not split, so pass "Offer" and not "de12#Offer". Exceptions propagate, and
        /// unlike UpdateUserTemplate this method does not open the connection itself.
        /// </summary>
        public int DeleteTemplate(DbConnection dbConnection, string templateName, bool onlyUserTemplate = true, DbTransaction dbTransaction=null)
        {
            int rows = 0;

                string sql = "Delete From Table_Template Where "
                        + " Eml_Name = '" + EscapeSql(templateName) + "' ";
                    if (onlyUserTemplate)
                    {
                        sql += " AND (Eml_UserTemplate = 1) ";
                    }

                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection, dbTransaction))
                {
                    rows = dbCommand.ExecuteNonQuery();
                }

            return rows;
        }

        /// <summary>
        /// The default query loads all templates sorted by name.
        /// </summary>
        public DataTable Fill(DataTable tableTemplate, string sql = "Select * from Table_Template Order by Eml_Name ", DbTransaction dbTransaction = null)
        {
            return _dataModul.Fill(tableTemplate, sql, dbTransaction);
        }

        public int Update(DataTable tableTemplate, DbTransaction dbTransaction = null)
        {
            return _dataModul.Update(tableTemplate, dbTransaction);
        }

        /// <summary>
        /// Returns -1 when no row matches the name, language and user filter. Otherwise it returns
        /// the row count from the id overload. The connection is opened when needed and is left
        /// open afterwards.
        /// </summary>
        public int UpdateUserTemplate(DbConnection dbConnection, string templateName, byte[] mimeContent, string language = null, bool isUserTemplate = true,  DbTransaction dbTransaction=null)
        {
            int rowsAffected = -1;
            try
            {
                if (dbConnection.State != ConnectionState.Open)
                {
                    dbConnection.Open();
                }

                // The language filter also accepts rows with an empty or null language, so a
                // language-neutral template serves as a fallback. ExecuteScalar takes only the
                // first row.
                string sql = "Select Eml_Guin from Table_Template Where Eml_Name ='"  + EscapeSql(templateName) + "'";
                if (isUserTemplate)
                {
                    sql += " AND (Eml_UserTemplate = 1) ";
                }
                // With language "de", rows with "de", "" or null all match. Because every match
                // has the same Eml_Name, the ORDER BY does not decide whether the "de" row or a
                // neutral row comes first.
                if(language!=null)
                {
                    sql = sql + " AND (Eml_Language = '"+EscapeSql(language)+"' OR Eml_Language = '' OR Eml_Language is null)";
                }
                else
                {
                    sql += " AND (Eml_Language = '' OR Eml_Language is null)";
                }
                sql += " Order by Eml_Name ";

                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection, dbTransaction))
                {
                    Object result =  dbCommand.ExecuteScalar();
                    if(result!=null)
                    {
                        // Eml_Guin is read as a 64-bit integer, so the cast requires the column to
                        // come back as long.
                        rowsAffected = UpdateUserTemplate(dbConnection, (long)result, mimeContent, isUserTemplate, dbTransaction);
                    }
                }
            }

            catch
            {
                throw;
            }

            return rowsAffected;
        }
        
        /// <summary>
        /// The id goes into the SQL text as a quoted number. The content is bound as a parameter,
        /// so the bytes never become part of the SQL. When the row exists but is not a user
        /// template and isUserTemplate is true, the result is 0.
        /// </summary>
        public int UpdateUserTemplate(DbConnection dbConnection, long templateGuin, byte[] mimeContent, bool isUserTemplate = true, DbTransaction dbTransaction = null)
        {
            int rowsAffected = -1;
            try
            {
                if (dbConnection.State != ConnectionState.Open)
                {
                    dbConnection.Open();
                }

                string sql;
                    sql = string.Format("Update Table_Template Set Eml_Content = @Eml_Content Where Eml_Guin = '{0}'", templateGuin.ToString());
                    if (isUserTemplate)
                    {
                        sql += " AND (Eml_UserTemplate = 1) ";
                    }


                using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection, dbTransaction))
                {

                    // The parameter name must match the "@Eml_Content" placeholder in the SQL
                    // text.
                    dbCommand.Parameters.Add(C_DataModul.CreateDbParameter(dbConnection, "@Eml_Content", mimeContent));
                    rowsAffected = dbCommand.ExecuteNonQuery();
                }
            }

            catch
            {
                throw;
            }

            return rowsAffected;
        }

        /// <summary>
        /// Returns null when no row matches. The language fallback works as in UpdateUserTemplate.
        /// </summary>
        public byte[] GetTemplate(DbConnection dbConnection, string templateName, string language=null, DbTransaction dbTransaction = null)
        {
            // The connection is not opened here, so it must already be open. If the matched row's
            // Eml_Content is null, ExecuteScalar returns DBNull, and the Byte[] cast below throws
            // an InvalidCastException instead of returning null.
            byte[] result = null;


            string sql = "Select Eml_Content from Table_Template Where Eml_Name ='" + EscapeSql(templateName) + "'";
            if(language!=null)
            {
                sql = sql + " AND (Eml_Language = '" + EscapeSql(language) + "' OR Eml_Language = '' OR Eml_Language is null)";
            }
            else
            {
                sql += " AND (Eml_Language = '' OR Eml_Language is null)";
            }
            sql += " Order by Eml_Name ";

            using (DbCommand dbCommand = C_DataModul.CreateDbCommand(sql, dbConnection, dbTransaction))
            {
                Object value = dbCommand.ExecuteScalar();
                if (value != null)
                {
                    result = (Byte[])value;
                }
            }

            return result;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Doubles single quotes so that names can be embedded in SQL string literals.
        /// </summary>
        private static string EscapeSql(string value)
        {
            // "O'Brien" becomes "O''Brien". Null stays null, which a concatenation adds as
            // nothing, so the SQL compares with ''.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}

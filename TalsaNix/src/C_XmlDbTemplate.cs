using System.Data;
using System.Data.Common;
using System.IO;

namespace TalsaNix
{
    /// <summary>
    /// The settings tables (settings and scripts, e-mail templates, command words) as XML files,
    /// one per table named after it (e.g. Table_Setting.xml): exported to a folder and imported
    /// from one, also from the factory folder shipped with the program.
    /// </summary>
    public class C_XmlDbTemplate
    {
        /// <summary>
        /// Each table with its key column.
        /// </summary>
        static readonly string[,] _tables = new string[,]
        {
            { "Table_Setting", "Set_Guin" },
            { "Table_Template", "Eml_Guin" },
            { "Table_Word", "Word_Guin" }
        };

        private DbConnection _dbConnection;

        public C_XmlDbTemplate(DbConnection dbConnection)
        {
            _dbConnection = dbConnection;
        }

        /// <summary>
        /// Writes every settings table with its schema into path, made when missing.
        /// </summary>
        public void ExportToXmlTables(string path)
        {
            Directory.CreateDirectory(path);
            for (int i = 0; i < _tables.GetLength(0); i++)
            {
                DataTable table = new DataTable(_tables[i, 0]);
                using (DbDataAdapter adapter = C_DataModul.CreateDataAdapter("SELECT * FROM " + _tables[i, 0], _dbConnection))
                {
                    adapter.Fill(table);
                }
                table.WriteXml(Path.Combine(path, _tables[i, 0] + ".xml"), XmlWriteMode.WriteSchema);
            }
        }

        public void ImportFromXmlTables(string path, bool overwrite)
        {
            ImportXmlTables(path, overwrite);
        }

        /// <summary>
        /// The factory settings shipped in the program's Factory folder.
        /// </summary>
        public void ImportFactoryXmlTables(string path, bool overwrite)
        {
            ImportXmlTables(path, overwrite);
        }

        /// <summary>
        /// Adds the rows of each table's file that the database lacks (same key); with overwrite,
        /// rows it has take the file's values. A missing file leaves its table as it is. The
        /// Set_Id counter stays the database's own.
        /// </summary>
        void ImportXmlTables(string path, bool overwrite)
        {
            for (int i = 0; i < _tables.GetLength(0); i++)
            {
                string fileName = Path.Combine(path, _tables[i, 0] + ".xml");
                if (!File.Exists(fileName))
                {
                    continue;
                }
                DataTable source = new DataTable();
                source.ReadXml(fileName);

                DataTable target = new DataTable(_tables[i, 0]);
                using (DbDataAdapter adapter = C_DataModul.CreateDataAdapter("SELECT * FROM " + _tables[i, 0], _dbConnection))
                {
                    adapter.Fill(target);
                    string keyColumn = _tables[i, 1];
                    foreach (DataRow sourceRow in source.Rows)
                    {
                        DataRow targetRow = null;
                        foreach (DataRow row in target.Rows)
                        {
                            if (row[keyColumn].ToString() == sourceRow[keyColumn].ToString())
                            {
                                targetRow = row;
                                break;
                            }
                        }
                        if (targetRow != null && !overwrite)
                        {
                            continue;
                        }
                        bool isNew = targetRow == null;
                        if (isNew)
                        {
                            targetRow = target.NewRow();
                        }
                        foreach (DataColumn column in target.Columns)
                        {
                            if (source.Columns.Contains(column.ColumnName) && string.Compare(column.ColumnName, "Set_Id", true) != 0)
                            {
                                targetRow[column.ColumnName] = sourceRow[column.ColumnName];
                            }
                        }
                        if (isNew)
                        {
                            target.Rows.Add(targetRow);
                        }
                    }
                    adapter.Update(target);
                }
            }
        }
    }
}

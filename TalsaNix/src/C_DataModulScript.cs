/*
 * Exposes the "Script" group of C_Settings as a DataTable through GetScript and writes edited rows
 * back through Update.
 */
using System.Data;

namespace TalsaNix
{
    public class C_DataModulScript
    {
        #region Private data

        private C_Settings _settings;

        private string _groupName = "Script";

        #endregion

        #region Properties

        public string GroupName { get { return _groupName; } }

        #endregion


        #region Constructors

        public C_DataModulScript(C_Settings settings)
        {
            _settings = settings;
        }

        #endregion

        #region Methods

        public DataTable GetScript()
        {
            return _settings.GetValues(GroupName, null);
        }

        /// <summary>
        /// Passes each added, modified or deleted row to _settings.SetValue one at a time.
        /// Unchanged and detached rows are skipped. A null table returns at once.
        /// </summary>
        public int Update(DataTable tableScript)
        {
            int rowsAffected = 0;
            if (tableScript != null)
            {
                foreach (DataRow row in tableScript.Rows)
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Added:
                            _settings.SetValue(row);
                            break;

                        case DataRowState.Modified:
                            _settings.SetValue(row);
                            break;

                        case DataRowState.Deleted:
                            _settings.SetValue(row);
                            break;

                    }
                }
            }

            return rowsAffected;
        }

        #endregion

    }
}

using System.Data;

namespace TalsaNix
{
    /// <summary>
    /// Exposes the "EmbeddedScript" group of settings, the scripts a campaign can call, as a table
    /// and writes changed rows back.
    /// </summary>
    public class C_DataModulEmbeddedScript
    {
        #region Private data

        private C_Settings _settings;

        private static string _groupName = "EmbeddedScript";

        #endregion

        #region Properties

        public static string GroupName { get { return _groupName; } }

        #endregion


        #region Constructors

        public C_DataModulEmbeddedScript(C_Settings settings)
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
        /// Every added, modified or deleted row is passed to SetValue.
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
                        case DataRowState.Modified:
                        case DataRowState.Deleted:
                            rowsAffected += _settings.SetValue(row);
                            break;
                    }
                }
            }

            return rowsAffected;
        }

        #endregion

    }
}

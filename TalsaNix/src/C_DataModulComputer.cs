/*
 * Registers the running machine in Table_Computer and reads back which computer holds scheduling.
 * RegisterComputer identifies the machine by a GUID kept in user settings. It loads the computer
 * rows, then updates the matching row or adds a new one, stamps login and check times from the
 * server clock, saves the table and stores the GUID. That call sets the shared _serverTime,
 * _intervalSeconds and _tableComputers; until it runs, TableComputers is null and ServerTime is
 * MinValue. The static helpers pick the active scheduler from a loaded table, build the empty
 * table schema and stamp a campaign's last run time.
 */
using System;
using System.Data;
using System.Linq;

namespace TalsaNix
{
    public class C_DataModulComputer 
    {
        #region Constants

        /// <summary>
        /// Chooses how RegisterComputer treats Pc_SchedulingEnabled: None keeps the value as read
        /// (DBNull on a new row), EnableScheduling stamps it with the server time, and
        /// DisableScheduling clears it.
        /// </summary>
        public enum SaveModeEnum
        {
            None = 0,
            EnableScheduling = 1,
            DisableScheduling = 2
        }

        #endregion

        #region Private data

        private C_DataModul _dataModul;

        private DataTable _tableComputers;

        /// <summary>
        /// Fallback interval used when no stored interval was read; 180 puts Pc_NextTimeCheck three
        /// minutes after the server time.
        /// </summary>
        private int _defaultIntervalSeconds = 180;

        /// <summary>
        /// -1 means "not yet known"; RegisterComputer replaces any negative value with the default
        /// before writing the row.
        /// </summary>
        private int _intervalSeconds = -1;

        private DateTime _serverTime = DateTime.MinValue;

        #endregion

        #region Properties

        public DateTime ServerTime { get { return _serverTime; } }

        #endregion

        #region Constructors

        public C_DataModulComputer(C_DataModul dataModul)
        {
            _dataModul = dataModul;
        }

        #endregion

        #region Computers management

        public DataTable TableComputers { get { return _tableComputers; } }

        public int IntervalSeconds
        {
            get
            {
                return _intervalSeconds;
            }
            set
            {
                _intervalSeconds = value;
            }
        }

        /// <summary>
        /// Uses the dataModul argument, not the one given to the constructor, and returns null when
        /// it is null. The GUID is written to user settings only after Update succeeds, so a failed
        /// save keeps the earlier value.
        /// </summary>
        public DataRow RegisterComputer(C_DataModul dataModul, bool firstTime, SaveModeEnum saveMode)
        {
            DataRow drComputer = null;
            try
            {
                if(dataModul!=null)
                {
                    _serverTime = dataModul.GetServerTime();
                    
                    Guid computerGuid = Guid.NewGuid();
                    string machineName = System.Environment.MachineName;
                    string value = C_Functions.GetUserValueString("ComputerGuid");
                    // A stored value that fails to parse is dropped by the empty catch, so the
                    // newly generated GUID is used and later saved in its place.
                    if (string.IsNullOrEmpty(value) == false && value != Guid.Empty.ToString("N"))
                    {
                        try
                        {
                            computerGuid = new Guid(value);
                        }
                        catch { }
                    }

                    _tableComputers = CreateTableComputer();
                    string sql = "Select * From Table_Computer ";
                    dataModul.Fill(_tableComputers, sql, null, 0, Int32.MaxValue);
                    // GUIDs are matched as 32-digit strings without hyphens ("N" format), the same
                    // form written to the row and to user settings.
                    DataRow[] drComputers = _tableComputers.Select("Pc_ComputerGuid = '" + computerGuid.ToString("N") + "'");
                    if (drComputers.Length > 0)
                    {
                        drComputer = drComputers[0];
                        // The database interval overrides any value set through IntervalSeconds; a
                        // DBNull or non-int value throws here, is swallowed, and leaves the
                        // previous value.
                        try { _intervalSeconds = (int)drComputer["Pc_CheckInterval"]; } catch { }
                        drComputer["Pc_ComputerGuid"] = computerGuid.ToString("N");
                        drComputer["Pc_ComputerName"] = machineName;
                        // Only the first registration stamps the login time; repeated calls only
                        // refresh the check times.
                        if (firstTime)
                        {
                            drComputer["Pc_DateTimeLogin"] = _serverTime;
                        }
                    }
                    else
                    {
                        // Create a new computer
                        _tableComputers = CreateTableComputer();
                        // The filled table is replaced by an empty one, so the Update below has
                        // just this one added row to insert.
                        drComputer = _tableComputers.NewRow();
                        drComputer["Pc_GuiN"] = C_Functions.GetRandomId();
                        drComputer["Pc_ComputerGuid"] = computerGuid.ToString("N");
                        drComputer["Pc_ComputerName"] = machineName;
                        drComputer["Pc_SchedulingEnabled"] = DBNull.Value;
                        drComputer["Pc_DateTimeLogin"] = _serverTime;
                        drComputer["Pc_CommandName"] = DBNull.Value;
                        drComputer["Pc_CommandStartTime"] = DBNull.Value;
                        _tableComputers.Rows.Add(drComputer);
                    }

                    if(_intervalSeconds<0)
                    {
                        _intervalSeconds = _defaultIntervalSeconds;
                    }
                
                    switch (saveMode)
                    {
                        case SaveModeEnum.EnableScheduling:
                            drComputer["Pc_SchedulingEnabled"] = ServerTime;
                            break;
                        case SaveModeEnum.DisableScheduling:
                            drComputer["Pc_SchedulingEnabled"] = DBNull.Value;
                            break;
                    }

                    drComputer["Pc_CheckInterval"] = _intervalSeconds;
                    drComputer["Pc_LastTimeCheck"] = _serverTime;
                    // With a server time of 12:00:00 and an interval of 180, this gives 12:03:00.
                    drComputer["Pc_NextTimeCheck"] = _serverTime.AddSeconds(_intervalSeconds);

                    dataModul.Update(_tableComputers);
                    C_Functions.SetUserValue("ComputerGuid", computerGuid.ToString("N"));
                }
            }
            catch
            {
                throw;
            }

            return drComputer;
        }

        #endregion

        #region Static functions

        /// <summary>
        /// Returns the GUID of the computer with the latest Pc_SchedulingEnabled whose last check
        /// is no older than two intervals. It returns Guid.Empty when the table is null or no row
        /// qualifies. With serverTime 12:00:00 and interval 180 the cutoff is 11:54:00: a row
        /// checked at 11:55 counts, and one checked at 11:53 does not.
        /// </summary>
        public static Guid GetActiveSchedulerGuid(DataTable tableComputers, DateTime serverTime, int intervalSeconds)
        {
            Guid schedulerGuid = Guid.Empty;

            if(tableComputers!=null)
            {
                DateTime previousTimeCheck = serverTime.AddSeconds(-2 * intervalSeconds);
                // The filter compares the date column with a "yyyy-MM-dd HH:mm:ss" literal;
                // sorting descending puts the most recently enabled row first.
                DataRow[] drComputers = tableComputers.Select(
                    "Pc_SchedulingEnabled Is Not null AND (Pc_LastTimeCheck >= '" + previousTimeCheck.ToString("yyyy-MM-dd HH:mm:ss") + "')",
                    "Pc_SchedulingEnabled desc");
                if (drComputers.Length > 0)
                {
                    schedulerGuid = Global_FunLib.GuidFromObject(Global_FunLib.GetFieldValueString(drComputers[0], "Pc_ComputerGuid"));
                }
            }

            return schedulerGuid;
        }

        /// <summary>
        /// Columns added by name alone are string columns; the others get the listed types.
        /// </summary>
        public static DataTable CreateTableComputer()
        {
            DataTable tableComputer = new DataTable("Table_Computer")
            {
                Columns =
                {
                    "Pc_Id",
                    {"Pc_Guin",typeof(Int64)},
                    "Pc_ComputerGuid",
                    "Pc_ComputerName",
                    {"Pc_SchedulingEnabled",typeof(DateTime)},
                    {"Pc_SchedulingEnabledDate",typeof(DateTime)},
                    {"Pc_SchedulingOrderNo",typeof(Int32)},
                    {"Pc_DateTimeLogin",typeof(DateTime)},
                    "Pc_CommandName",
                    "Pc_CommandStartTime",
                    {"Pc_CheckInterval",typeof(Int32)},
                    {"Pc_LastTimeCheck",typeof(DateTime)},
                    {"Pc_NextTimeCheck",typeof(DateTime)},
                    "Pc_TaskName",
                    "Pc_TaskGuid",
                    {"Pc_TaskStartTime",typeof(DateTime)}
                       
                }
            };

            return tableComputer;

        }

        /// <summary>
        /// Returns false only when a row's Pc_SchedulingEnabled is at or after the current server
        /// time and that row checked in within its interval plus 90 seconds. In every other case it
        /// returns true, including when any step throws.
        /// </summary>
        public bool IsSchedulingEnabled()
        {
            bool isSchedulingEnabled = true;
            try
            {
                _serverTime = _dataModul.GetServerTime();
                string sql = "Select * From Table_Computer";
                DataTable tableComputer = new DataTable("Table_Computer");
                _dataModul.Fill(tableComputer, sql, null, 0, Int32.MaxValue);
                if (tableComputer != null)
                {
                    DataRow[] drComputers = tableComputer.Select(
                        "Pc_SchedulingEnabled >= '" + _serverTime.ToString("yyyy-MM-dd HH:mm:ss") + "'",
                        "Pc_SchedulingEnabled desc");
                    if (drComputers != null && drComputers.Length > 0)
                    {
                        DataRow drComputer = drComputers[0];
                        isSchedulingEnabled = false;
                        // These casts throw on DBNull, and the catch below then yields true.
                        int intervalSeconds = (int)drComputer["Pc_CheckInterval"];
                        DateTime lastTimeCheck = (DateTime)drComputer["Pc_LastTimeCheck"];
                        // With an interval of 180 and a last check at 12:00:00, a server time of
                        // 12:04:31 gives 271 > 270, so that computer no longer blocks scheduling.
                        if (_serverTime.Subtract(lastTimeCheck).TotalSeconds > (intervalSeconds + 90))
                        {
                            isSchedulingEnabled = true;
                        }
                    }
                }
            }
            catch
            {
                isSchedulingEnabled = true;
            }

            return isSchedulingEnabled;
        }

        /// <summary>
        /// Writes serverTime as Camp_DateLastRun on the campaign whose Camp_Guin matches and
        /// returns the affected row count. If the statement throws, the empty catch makes it return
        /// 0.
        /// </summary>
        public static int SetCampaignFinisched(C_DataModul dataModul, long campaignGuin, DateTime serverTime)
        {
            int rowsAffected = 0;
            try
            {
                string sql = "Update Table_Campaign Set Camp_DateLastRun = '" + serverTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
                sql = sql + " WHERE Camp_Guin = '" + campaignGuin.ToString() + "'";
                rowsAffected = dataModul.ExecuteNonQuery(sql);
            }
            catch
            {
            }

            return rowsAffected;
        }

        #endregion


    }
}

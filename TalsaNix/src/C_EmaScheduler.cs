/*
 * Polls the campaign table on a Windows Forms timer and hands due campaigns, one at a time, to an
 * OnScheduledTime handler. Setting SchedulingEnabled starts the timer, using this computer's
 * Pc_CheckInterval or else 180 seconds. Each tick re-registers the computer, reloads the computer
 * table, resets the interval and queries for the earliest due campaign. The campaign found is kept
 * in CurrentlySheduled, and every tick returns early until EndTask stamps the campaign's last-run
 * time and clears it. Campaigns never overlap, and until EndTask runs no later campaign is raised.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Runs scheduled campaigns on the computer registered as scheduler. While SchedulingEnabled,
    /// it refreshes this computer's row in Table_Computer every check interval and raises
    /// OnScheduledTime for the first campaign whose Camp_DateSchedule has come and that has not
    /// run since; the handler calls EndTask once the campaign is handled.
    /// </summary>
    public class C_EmaScheduler : Component
    {
        #region Nested types

        public delegate void C_ScheduledHandler(object sender, C_ScheduledArgs args);

        /// <summary>
        /// A campaign due to run.
        /// </summary>
        public class C_ScheduledItem
        {
            public C_ScheduledItem(long campaignGuin, string campaignName, DateTime scheduledTime)
            {
                CampaignGuin = campaignGuin;
                CampaignName = campaignName;
                ScheduledTime = scheduledTime;
            }

            public long CampaignGuin { get; private set; }

            public string CampaignName { get; private set; }

            public DateTime ScheduledTime { get; private set; }
        }

        public class C_ScheduledArgs : EventArgs
        {
            public C_ScheduledArgs(C_EmaScheduler emaScheduler, C_ScheduledItem scheduledItem)
            {
                EmaScheduler = emaScheduler;
                ScheduledItem = scheduledItem;
            }

            public C_EmaScheduler EmaScheduler { get; private set; }

            public C_ScheduledItem ScheduledItem { get; private set; }
        }

        #endregion

        #region Private data

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the OnScheduledTime handler may
        /// work with forms directly.
        /// </summary>
        private Timer _timer = new Timer();

        private DataRow _currentComputerRow;

        private bool _isScheduler;

        private bool _schedulingEnabled;

        /// <summary>
        /// Used whenever Pc_CheckInterval is missing, DBNull, zero or negative.
        /// </summary>
        private int _defaultIntervalSeconds = 180;

        #endregion

        #region Events

        public event C_ScheduledHandler OnScheduledTime;

        #endregion

        #region Constructors

        public C_EmaScheduler()
        {
            _timer.Tick += timer_Tick;
        }

        public C_EmaScheduler(IContainer container) : this()
        {
            container.Add(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This computer's row of Table_Computer; a row with Pc_SchedulingEnabled set makes this
        /// computer the scheduler.
        /// </summary>
        [Browsable(false)]
        public DataRow CurrentComputerRow
        {
            get
            {
                return _currentComputerRow;
            }
            set
            {
                _currentComputerRow = value;
                // IsScheduler becomes false for a null row, for a table without the
                // Pc_SchedulingEnabled column, or when that value is DBNull.
                _isScheduler = value != null && value.Table.Columns.Contains("Pc_SchedulingEnabled")
                    && value["Pc_SchedulingEnabled"] != DBNull.Value;
            }
        }

        public bool IsScheduler
        {
            get
            {
                return _isScheduler;
            }
            set
            {
                _isScheduler = value;
            }
        }

        [Browsable(false)]
        public DataTable TableComputer { get; set; }

        /// <summary>
        /// The campaign handed to OnScheduledTime and not yet ended, or null.
        /// </summary>
        [Browsable(false)]
        public C_ScheduledItem CurrentlySheduled { get; set; }

        public bool ShowScheduledTasks { get; set; }

        public bool SchedulingEnabled
        {
            get
            {
                return _schedulingEnabled;
            }
            set
            {
                _schedulingEnabled = value;
                // At design time the timer stays off. At run time the interval is read from the
                // current row, so assign CurrentComputerRow first if its Pc_CheckInterval, rather
                // than the default, should apply.
                if (!DesignMode)
                {
                    _timer.Interval = 1000 * GetIntervalSeconds();
                    _timer.Enabled = value;
                }
            }
        }

        #endregion

        #region Methods

        int GetIntervalSeconds()
        {
            int seconds = 0;
            if (_currentComputerRow != null && _currentComputerRow.Table.Columns.Contains("Pc_CheckInterval")
                && _currentComputerRow["Pc_CheckInterval"] != DBNull.Value)
            {
                seconds = Convert.ToInt32(_currentComputerRow["Pc_CheckInterval"]);
            }
            // Worked example: a Pc_CheckInterval of 60 returns 60, so the timer waits 60000 ms. A
            // 0 or DBNull returns 180, so the timer waits 180000 ms.
            return seconds > 0 ? seconds : _defaultIntervalSeconds;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // A tick is skipped while scheduling is disabled, while a campaign is still being
            // handled, or before Program.DataModul exists. The timer keeps running, so checking
            // resumes on a later tick.
            if (!_schedulingEnabled || CurrentlySheduled != null || Program.DataModul == null)
            {
                return;
            }
            try
            {
                C_DataModul dataModul = Program.DataModul;
                C_DataModulComputer dataModulComputer = new C_DataModulComputer(dataModul);
                // Re-reading this computer's row on every tick lets a changed Pc_CheckInterval
                // retime the timer two lines below.
                CurrentComputerRow = dataModulComputer.RegisterComputer(dataModul, false, C_DataModulComputer.SaveModeEnum.None);
                TableComputer = dataModulComputer.TableComputers;
                _timer.Interval = 1000 * GetIntervalSeconds();

                C_ScheduledItem item = GetNextScheduled(dataModul, dataModulComputer.ServerTime);
                if (item != null)
                {
                    // CurrentlySheduled is set before the event is raised. A tick that arrives
                    // during the handler, for example while it shows a dialog, therefore returns
                    // early instead of raising the same campaign again.
                    CurrentlySheduled = item;
                    if (OnScheduledTime != null)
                    {
                        OnScheduledTime(this, new C_ScheduledArgs(this, item));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are saved and the tick ends. If the failure came before CurrentlySheduled
                // was set, the next tick simply tries again.
                C_Exception.ExceptionSave(ex, true);
            }
        }

        /// <summary>
        /// The earliest campaign scheduled at or before serverTime that has not run since it was
        /// scheduled, or null.
        /// </summary>
        static C_ScheduledItem GetNextScheduled(C_DataModul dataModul, DateTime serverTime)
        {
            // A campaign is due when its schedule time has passed and it either has no last run or
            // has one older than that schedule. Example: scheduled 10:00, last run 9:00, server
            // time 10:05 is due; once EndTask sets the last run to 10:06 it is not. Rows come
            // oldest schedule first, and only the first row is used.
            string sql = "Select Camp_GUIN, Camp_Name, Camp_DateSchedule From Table_Campaign"
                + " Where Camp_DateSchedule Is Not Null And Camp_DateSchedule <= @ServerTime"
                + " And (Camp_DateLastRun Is Null Or Camp_DateLastRun < Camp_DateSchedule)"
                + " Order By Camp_DateSchedule";
            DataTable table = new DataTable();
            DbDataAdapter adapter = C_DataModul.CreateDataAdapter(sql, dataModul.DbConnection, false, null);
            try
            {
                adapter.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(dataModul.DbConnection, "@ServerTime", serverTime));
                adapter.Fill(table);
            }
            finally
            {
                adapter.Dispose();
            }
            if (table.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            return new C_ScheduledItem(C_Functions.GetFieldValueLong(row, "Camp_GUIN"),
                C_Functions.GetFieldValueString(row, "Camp_Name"), Convert.ToDateTime(row["Camp_DateSchedule"]));
        }

        /// <summary>
        /// Records the campaign as run (Camp_DateLastRun) and frees the scheduler for the next one.
        /// </summary>
        public void EndTask(C_DataModul dataModul, C_ScheduledItem scheduledItem)
        {
            try
            {
                if (scheduledItem != null)
                {
                    // The server's time is stored, which is the same clock the due check compares
                    // against.
                    C_DataModulComputer.SetCampaignFinisched(dataModul, scheduledItem.CampaignGuin, dataModul.GetServerTime());
                }
            }
            finally
            {
                // Cleared in finally, so even a failed update frees the scheduler. The campaign
                // then still counts as due and is picked up again on a later tick.
                CurrentlySheduled = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}

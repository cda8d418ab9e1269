/*
 * Raises OnSchedule once when a set point in time is crossed. It polls with a Windows Forms timer
 * every ScheduledMiliseconds, 60000 by default. Each tick tests ScheduledTime against the window
 * from the previous check to now, so the event fires only on the tick whose window contains that
 * time. Setting Enabled moves the start of the window to the current time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Raises OnSchedule when the clock passes ScheduledTime. While Enabled, the time is checked
    /// every ScheduledMiliseconds; a ScheduledTime already past when checking starts is not raised.
    /// </summary>
    public class C_Scheduler : Component
    {
        #region Private data

        private Timer _timer = new Timer();

        private bool _enabled;

        private uint _scheduledMiliseconds = 60000;

        /// <summary>
        /// MaxValue means nothing is scheduled, since no tick's current time can reach it.
        /// </summary>
        private DateTime _scheduledTime = DateTime.MaxValue;

        private DateTime _lastCheck = DateTime.Now;

        #endregion

        #region Events

        public event EventHandler OnSchedule;

        #endregion

        #region Constructors

        public C_Scheduler()
        {
            _timer.Interval = (int)_scheduledMiliseconds;
            _timer.Tick += timer_Tick;
        }

        public C_Scheduler(IContainer container) : this()
        {
            container.Add(this);
        }

        #endregion

        #region Properties

        [DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                _lastCheck = DateTime.Now;
                // The timer stays off in design mode, so the designer never raises the event.
                _timer.Enabled = value && !DesignMode;
            }
        }

        public uint ScheduledMiliseconds
        {
            get
            {
                return _scheduledMiliseconds;
            }
            set
            {
                _scheduledMiliseconds = value;
                // The timer needs a positive int. A value of 0 becomes 1 ms, and anything above
                // int.MaxValue is capped there.
                _timer.Interval = (int)Math.Min(Math.Max(value, 1u), (uint)int.MaxValue);
            }
        }

        public DateTime ScheduledTime
        {
            get
            {
                return _scheduledTime;
            }
            set
            {
                _scheduledTime = value;
            }
        }

        #endregion

        #region Methods

        private void timer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            // Example: last check 9:59, schedule 10:00 and now 10:00:30 give due. The next tick
            // starts from 10:00:30, so the same time never fires twice.
            bool due = _lastCheck < _scheduledTime && _scheduledTime <= now;
            _lastCheck = now;
            if (due && OnSchedule != null)
            {
                OnSchedule(this, EventArgs.Empty);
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

/*
 * Decides for each check cycle whether an account runs a full, quick or notify-only
 * synchronisation, using pending-request counters and a time interval. C_Account posts requests
 * through SynchroRequest and NotifyRequest. StartSynchro picks SynchroMode and sets the account's
 * SynchronizeAllMessages. EndSynchro then consumes one full-synchro request and clears the notify
 * requests.
 */
using System;

namespace EasyEmailClient
{
    public class C_AccountSynchroManager
    {
        public enum TSychroMode
        {
            Notify = 0,
            SynchronizeAll = 1,
            QuickSynchro = 2
        }
        C_Account _account;
        /// <summary>
        /// Pending full-synchro requests; StartSynchro clamps this to at most 2 before deciding.
        /// </summary>
        int _fullSynchroCounter;
        int _notifyCounter;
        TSychroMode _synchroMode = TSychroMode.SynchronizeAll;

        public C_AccountSynchroManager(C_Account account)
        {
            _account = account;
        }

        public TSychroMode SynchroMode
        {
            get { return _synchroMode; }
            set { _synchroMode = value; }
        }
       
        public int FullSynchroCounter
        {
            get { return _fullSynchroCounter; }
            set { _fullSynchroCounter = value; }
        }
        
        public int NotifyCounter
        {
            get { return _notifyCounter; }
            set { _notifyCounter = value; }
        }

        public C_Account Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public void StartSynchro()
        {
            StartSynchro(false);
        }

        public void StartSynchro(bool addFullSynchro)
        {
            if (addFullSynchro)
            {
                FullSynchroCounter++;
            }

            // The clamp comes before the test: with three queued requests the counter drops to 2,
            // so later full cycles consume two requests at most.
            if (FullSynchroCounter >= 2)
            {
                FullSynchroCounter = 2;
            }

            Account.DateTimeUpdated = DateTime.Now;
            // Example: a last full synchro at 10:00:00 with the default 300000 ms interval gives
            // 10:05:00; a call at 10:04:59 with no pending request and FirstTime false runs in
            // Notify mode.
            DateTime nextUpdateAll = Account.DateTimeSynchroAll.AddMilliseconds(Account.CheckFolderInterval);

            if (Account.FirstTime || FullSynchroCounter > 0 || Account.DateTimeUpdated >= nextUpdateAll)
            {


                if (Account.FirstTime)
                {
                    SynchroMode = TSychroMode.QuickSynchro;
                    Account.SynchronizeAllMessages = true;
                    // EndSynchro does not decrement in Quick mode, so this increment carries a
                    // full synchro into a later cycle; it can lift the counter to 3 after the
                    // clamp. DateTimeSynchroAll stays unchanged here.
                    FullSynchroCounter++;
                }
                else
                {
                    Account.SynchronizeAllMessages = true;
                    // Restarts the interval timer from this run.
                    Account.DateTimeSynchroAll = Account.DateTimeUpdated;
                    SynchroMode = TSychroMode.SynchronizeAll;
                }                
            }
            else
            {
                Account.SynchronizeAllMessages = false;
                SynchroMode = TSychroMode.Notify;
            }
        }

        public void EndSynchro()
        {
            // Only a full synchronisation consumes a pending request; Quick and Notify runs leave
            // the counter as it is.
            if (SynchroMode == TSychroMode.SynchronizeAll)
            {
                if (FullSynchroCounter > 0)
                {
                    FullSynchroCounter--; 
                }
            }

            // All notify requests collapse into one handled cycle: the counter goes straight to
            // zero.
            if (NotifyCounter > 0)
            {
                NotifyCounter = 0;
            }
        }

        public void SynchroRequest()
        {
            FullSynchroCounter++;
        }
        
        public void NotifyRequest()
        {
            NotifyCounter++;
        }

        public bool IsSynchroRequest
        {
            get
            {
                return FullSynchroCounter > 0;
            }
        }

        public bool IsNotifyRequest
        {
            get
            {
                return NotifyCounter > 0;                    
            }
        }
    }
}

/*
 * Checks a product's update folder for a newer version, and can install that version. The timer
 * only raises OnUpdateRequired every Interval minutes; the owner is expected to answer by calling
 * AutoUpdate. AutoUpdate reads version.txt and compares it with CurrentVersion, or with the entry
 * assembly's version. It stores the outcome in UpdateStatus. If the user agrees, it downloads
 * setup.exe to the temp folder, starts it and raises OnExitApplication. A WebException is
 * collected in Exceptions as NoConnection; any other exception reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

namespace C_UsLibPublic
{
    /// <summary>
    /// Asks the maker's update address for the product's current version. A newer one is downloaded
    /// and started, when the user agrees, and the owner is asked to exit for it (OnExitApplication).
    /// Every Interval minutes OnUpdateRequired asks the owner to check again.
    /// </summary>
    public class C_UpdateProgram : Component
    {
        /// <summary>
        /// Set only by AutoUpdate. Unknown covers both "never checked" and an unreadable
        /// version.txt; IsUpdated means setup was started, not that it finished.
        /// </summary>
        public enum UpdateStatEnum
        {
            Unknown,
            NoConnection,
            SameVersion,
            NewerVersion,
            IsUpdated
        }

        /// <summary>
        /// {0} is replaced by ProductCode, and "version.txt" or "setup.exe" is appended, so the
        /// template must end with a slash.
        /// </summary>
        private const string UpdateUrl = "http://www.update-host.example/update/{0}/";

        /// <summary>
        /// A Windows Forms timer, so Tick and the OnUpdateRequired handlers run on the UI thread.
        /// </summary>
        private Timer _timer = new Timer();
        private int _interval;
        private UpdateStatEnum _updateStatus = UpdateStatEnum.Unknown;
        /// <summary>
        /// Grows with every failed check; nothing here clears it.
        /// </summary>
        private List<Exception> _exceptions = new List<Exception>();

        public event EventHandler OnUpdateRequired;
        public event EventHandler OnExitApplication;

        public C_UpdateProgram()
        {
            _timer.Tick += _timer_Tick;
        }

        public C_UpdateProgram(IContainer container) : this()
        {
            container.Add(this);
        }

        public Version CurrentVersion { get; set; }

        public bool DownloadFileIsOk { get; set; }

        public Form Owner { get; set; }

        public string ProductCode { get; set; }

        public List<Exception> Exceptions
        {
            get
            {
                return _exceptions;
            }
            set
            {
                // Null is replaced by an empty list, so AutoUpdate's Add never meets null.
                _exceptions = value ?? new List<Exception>();
            }
        }

        /// <summary>
        /// Minutes between two OnUpdateRequired; 0 stops them.
        /// </summary>
        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
                // Disabled first so that any new value restarts the countdown; a value of 0 or
                // less leaves the timer off.
                _timer.Enabled = false;
                if (value > 0)
                {
                    // Minutes to milliseconds, e.g. 5 gives 300000. The product fits an int only
                    // up to 35791 minutes.
                    _timer.Interval = value * 60000;
                    // Stays off in the designer, so no event fires at design time.
                    _timer.Enabled = !DesignMode;
                }
            }
        }

        public UpdateStatEnum UpdateStatus
        {
            get
            {
                return _updateStatus;
            }
        }

        /// <summary>
        /// Raises the event only; the check itself is left to the handler.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (OnUpdateRequired != null)
            {
                OnUpdateRequired(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Checks for a newer version; with askToInstall the user is offered to install it.
        /// </summary>
        public void AutoUpdate(bool askToInstall)
        {
            string url = string.Format(UpdateUrl, ProductCode);
            try
            {
                Version newVersion;
                using (WebClient client = new WebClient())
                {
                    // Trimmed so that a trailing line break does not stop parsing. Unparseable
                    // text ends the check as Unknown, and no exception is stored.
                    if (!Version.TryParse(client.DownloadString(url + "version.txt").Trim(), out newVersion))
                    {
                        _updateStatus = UpdateStatEnum.Unknown;
                        return;
                    }
                    // Without a CurrentVersion, the running program's own version is compared.
                    Version currentVersion = CurrentVersion ?? Assembly.GetEntryAssembly().GetName().Version;
                    // Equal or older counts as SameVersion; e.g. server 2.1 against current 2.0.5
                    // gives NewerVersion.
                    if (newVersion <= currentVersion)
                    {
                        _updateStatus = UpdateStatEnum.SameVersion;
                        return;
                    }
                    _updateStatus = UpdateStatEnum.NewerVersion;
                    // Short-circuit order: no dialog is shown unless askToInstall and
                    // DownloadFileIsOk are both true. Answering No leaves the status at
                    // NewerVersion.
                    if (askToInstall && DownloadFileIsOk &&
                        MessageBox.Show(Owner, string.Format("Version {0} is available. Install it now?", newVersion), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Product code and version in the name keep the setup files of different
                        // versions apart, e.g. "ABC_2.1_setup.exe".
                        string setupFile = Path.Combine(Path.GetTempPath(), ProductCode + "_" + newVersion + "_setup.exe");
                        client.DownloadFile(url + "setup.exe", setupFile);
                        // Setup is started before the owner is asked to exit.
                        Process.Start(setupFile);
                        _updateStatus = UpdateStatEnum.IsUpdated;
                        if (OnExitApplication != null)
                        {
                            OnExitApplication(this, EventArgs.Empty);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // A WebException from either download lands here, so a failed setup download also
                // reads as NoConnection.
                _exceptions.Add(ex);
                _updateStatus = UpdateStatEnum.NoConnection;
            }
        }
    }
}

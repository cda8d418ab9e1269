using System;

namespace TalsaNix
{
    /// <summary>
    /// Settings of the database backup made when the program closes; C_Options stores them as
    /// XML in the user values.
    /// </summary>
    [Serializable]
    public class C_AutoBackup
    {
        public bool Enabled { get; set; }

        /// <summary>Ask before each backup.</summary>
        public bool ShowQuestion { get; set; }

        /// <summary>Keep at most one backup file a day.</summary>
        public bool OnePerDay { get; set; }

        /// <summary>Delete the oldest backups beyond BackupLimit.</summary>
        public bool DeleteOld { get; set; }

        public int BackupLimit { get; set; } = 20;
    }
}

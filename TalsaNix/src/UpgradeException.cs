using System;

namespace TalsaNix
{
    /// <summary>
    /// The database upgrade failed; the message is the upgrade's result.
    /// </summary>
    public class UpgradeException : Exception
    {
        public UpgradeException(string message) : base(message)
        {
        }
    }
}

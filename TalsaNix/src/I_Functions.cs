using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Helpers of the program's windows: confirmations, e-mail address checks, the temp folder.
    /// </summary>
    public static class I_Functions
    {
        static Random _random = new Random();
        static Regex _emailRegex = new Regex(@"^[\w!#$%&'*+/=?^`{|}~-]+(\.[\w!#$%&'*+/=?^`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$");

        public static bool DeleteRecordConfirmation()
        {
            return I_MessageBox.Show(Properties.Resources.DeleteRecordConfirmation, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// "a.b@example.com" is an address; "a@b", "a b@example.com" and "@example.com" are not.
        /// </summary>
        public static bool isEmailAddress(string text)
        {
            return text != null && _emailRegex.IsMatch(text.Trim());
        }

        /// <summary>
        /// A block-list entry: 1 for an e-mail address, 2 for a domain ("example.com"), 0 for
        /// anything else.
        /// </summary>
        public static int ValidateBlockAddress(string text)
        {
            if (isEmailAddress(text))
            {
                return 1;
            }
            if (!string.IsNullOrEmpty(text) && isEmailAddress("x@" + text.Trim()))
            {
                return 2;
            }
            return 0;
        }

        public static bool StringContainsNonAsciiChar(string text)
        {
            foreach (char c in text)
            {
                if (c > 127)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool FileAndDirectoryExist(string fileName)
        {
            return Directory.Exists(Path.GetDirectoryName(fileName)) && File.Exists(fileName);
        }

        /// <summary>
        /// The program's own temp folder (the one FormMain deletes on close), made when missing.
        /// </summary>
        public static string GetTempFolderPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "EvraLia", Application.ProductName);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A random number from min up to max, max excluded.
        /// </summary>
        public static int RandomNumber(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static string getResourceString(string name)
        {
            return Properties.Resources.ResourceManager.GetString(name, Properties.Resources.Culture);
        }
    }
}

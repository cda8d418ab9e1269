using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TalsaNix
{
    /// <summary>
    /// The embedded browser, with the Internet Explorer version this program's browser controls
    /// emulate (the FEATURE_BROWSER_EMULATION value of the program's file name, per user).
    /// </summary>
    public class C_WebBrowser : WebBrowser
    {
        private const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
        private const int OldestEmulatedVersion = 7;

        private static string ProgramFileName
        {
            get { return Path.GetFileName(Application.ExecutablePath); }
        }

        /// <summary>
        /// The versions the browser of major version maxVersion can emulate, newest first, as
        /// display name and major version.
        /// </summary>
        public static List<KeyValuePair<string, int>> GetAvailableVersions(int maxVersion)
        {
            List<KeyValuePair<string, int>> versions = new List<KeyValuePair<string, int>>();
            for (int version = maxVersion; version >= OldestEmulatedVersion; version--)
            {
                versions.Add(new KeyValuePair<string, int>("Internet Explorer " + version.ToString(), version));
            }
            return versions;
        }

        /// <summary>The major version emulated now, or 0 when none is set.</summary>
        public static int GetEmulationBrowserVersion()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(EmulationKey))
            {
                if (key != null)
                {
                    object value = key.GetValue(ProgramFileName);
                    if (value is int)
                    {
                        return (int)value / 1000;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sets the emulated major version. With auto the page's DOCTYPE still decides the
        /// standards mode (e.g. 11000); without it the version is forced on every page (e.g. 11001).
        /// Versions older than 7 cannot be emulated and change nothing.
        /// </summary>
        public static void SetHtmlCompatibility(int version, bool auto)
        {
            if (version < OldestEmulatedVersion)
            {
                return;
            }
            int code = version * 1000;
            if (!auto)
            {
                switch (version)
                {
                    case 7: break;
                    case 8: code = 8888; break;
                    case 9: code = 9999; break;
                    default: code = code + 1; break;
                }
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EmulationKey))
            {
                key.SetValue(ProgramFileName, code, RegistryValueKind.DWord);
            }
        }
    }
}

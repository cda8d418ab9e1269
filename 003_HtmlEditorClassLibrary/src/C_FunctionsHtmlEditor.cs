using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    /// <summary>
    /// The editor's own user settings, kept in the program's registry key
    /// (HKCU\Software\Company\Program\Settings).
    /// </summary>
    public static class C_FunctionsHtmlEditor
    {
        /// <summary>
        /// A null value deletes the setting. Returns the exception instead of throwing it.
        /// </summary>
        public static Exception SetUserValue(string valueName, object value)
        {
            Exception ret = null;
            try
            {
                string appName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + Application.CompanyName + "\\" + appName + "\\Settings\\");
                if (value != null)
                {
                    key.SetValue(valueName, value);
                }
                else
                {
                    key.DeleteValue(valueName, false);
                }
            }
            catch (Exception ex)
            {
                ret = ex;
            }
            return ret;
        }
    }
}

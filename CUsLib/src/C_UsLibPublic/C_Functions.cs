using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// Common helpers of the libraries and the program: user values kept per user in the registry
/// (HKEY_CURRENT_USER\Software\company\application\Settings), field readers, control positions,
/// the Windows start-up entry, directories, e-mail addresses and text.
/// </summary>
public class C_Functions
{
    #region user values
    public static string GetAppName()
    {
        return Path.GetFileNameWithoutExtension(Application.ExecutablePath);
    }

    static string UserValuesKey
    {
        get { return "Software\\" + Application.CompanyName + "\\" + GetAppName() + "\\Settings\\"; }
    }

    /// <summary>
    /// Returns defaultValue when the key or the value is missing or can't be read.
    /// </summary>
    public static object GetUserValue(string valueName, object defaultValue)
    {
        object ret = null;
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserValuesKey))
            {
                if (key != null)
                {
                    ret = key.GetValue(valueName, defaultValue);
                }
                else
                {
                    ret = defaultValue;
                }
            }
        }
        catch
        {
            ret = defaultValue;
        }
        return ret;
    }

    public static string GetUserValueString(string valueName, string defaultValue = null)
    {
        object value = GetUserValue(valueName, defaultValue);
        return value != null ? value.ToString() : defaultValue;
    }

    /// <summary>
    /// Values are stored as text ("True", "123"), so a value that does not parse gives the
    /// default.
    /// </summary>
    public static bool GetUserValueBoolean(string valueName, bool defaultValue = false)
    {
        bool ret;
        return bool.TryParse(GetUserValueString(valueName, null), out ret) ? ret : defaultValue;
    }

    public static int GetUserValueInteger(string valueName, int defaultValue = 0)
    {
        int ret;
        return int.TryParse(GetUserValueString(valueName, null), out ret) ? ret : defaultValue;
    }

    public static long GetUserValueLong(string valueName, long defaultValue = 0)
    {
        long ret;
        return long.TryParse(GetUserValueString(valueName, null), out ret) ? ret : defaultValue;
    }

    /// <summary>
    /// The value is stored as text; null deletes it. Returns the error, or null when it was saved.
    /// </summary>
    public static Exception SetUserValue(string valueName, object value)
    {
        Exception ret = null;
        try
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserValuesKey))
            {
                if (value != null)
                {
                    key.SetValue(valueName, value.ToString());
                }
                else
                {
                    key.DeleteValue(valueName, false);
                }
            }
        }
        catch (Exception ex)
        {
            ret = ex;
        }
        return ret;
    }
    #endregion user values

    #region field values
    public static string GetFieldValueString(DataRow row, string fieldName)
    {
        return Global_FunLib.GetFieldValueString(row, fieldName);
    }
    public static string GetFieldValueString(DataRowView row, string fieldName)
    {
        return Global_FunLib.GetFieldValueString(row, fieldName);
    }
    public static string GetFieldValueString(DbDataReader row, string fieldName)
    {
        return Global_FunLib.GetFieldValueString(row, fieldName);
    }

    /// <summary>
    /// A missing column or a null value gives 0.
    /// </summary>
    public static long GetFieldValueLong(DataRow row, string fieldName)
    {
        return ToLong(GetFieldValueString(row, fieldName));
    }
    public static long GetFieldValueLong(DataRowView row, string fieldName)
    {
        return ToLong(GetFieldValueString(row, fieldName));
    }
    public static long GetFieldValueLong(DbDataReader row, string fieldName)
    {
        return ToLong(GetFieldValueString(row, fieldName));
    }

    public static int GetFieldValueInteger(DataRow row, string fieldName)
    {
        return (int)ToLong(GetFieldValueString(row, fieldName));
    }
    public static int GetFieldValueInteger(DataRowView row, string fieldName)
    {
        return (int)ToLong(GetFieldValueString(row, fieldName));
    }
    public static int GetFieldValueInteger(DbDataReader row, string fieldName)
    {
        return (int)ToLong(GetFieldValueString(row, fieldName));
    }

    /// <summary>
    /// Reads "True"/"False" as well as numbers (SMALLINT flags: 0 is false, anything else true).
    /// </summary>
    public static bool GetFieldValueBoolean(DataRow row, string fieldName, bool defaultValue)
    {
        return ToBoolean(GetFieldValueString(row, fieldName), defaultValue);
    }
    public static bool GetFieldValueBoolean(DataRowView row, string fieldName, bool defaultValue)
    {
        return ToBoolean(GetFieldValueString(row, fieldName), defaultValue);
    }
    public static bool GetFieldValueBoolean(DbDataReader row, string fieldName, bool defaultValue)
    {
        return ToBoolean(GetFieldValueString(row, fieldName), defaultValue);
    }

    static long ToLong(string value)
    {
        return value == null ? 0 : Convert.ToInt64(decimal.Parse(value, NumberStyles.Any, CultureInfo.CurrentCulture));
    }

    static bool ToBoolean(string value, bool defaultValue)
    {
        bool ret;
        if (value == null)
        {
            return defaultValue;
        }
        if (bool.TryParse(value, out ret))
        {
            return ret;
        }
        return ToLong(value) != 0;
    }
    #endregion field values

    /// <summary>
    /// A random positive id for the BIGINT _GUIN keys, in the same range as the database's
    /// F_GET_GUID.
    /// </summary>
    public static long GetRandomId()
    {
        return (long)(BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0) % 10000000000000000UL) + 10;
    }

    #region control position
    public static void LoadControlPosition(Control control)
    {
        string bounds = GetUserValueString(control.Name + "Position", null);
        if (!string.IsNullOrEmpty(bounds))
        {
            string[] parts = bounds.Split(';');
            control.SetBounds(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
        }
    }

    /// <summary>
    /// A maximized or minimized form keeps the position it had as a normal window.
    /// </summary>
    public static void SaveControlPosition(Control control)
    {
        Rectangle bounds = control.Bounds;
        Form form = control as Form;
        if (form != null && form.WindowState != FormWindowState.Normal)
        {
            bounds = form.RestoreBounds;
        }
        SetUserValue(control.Name + "Position", string.Format("{0};{1};{2};{3}", bounds.Left, bounds.Top, bounds.Width, bounds.Height));
    }
    #endregion control position

    #region windows start-up
    const string _runKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";

    public static bool GetWindowsStartUp()
    {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_runKey))
        {
            return key != null && key.GetValue(Application.ProductName) != null;
        }
    }

    /// <summary>
    /// Adds or removes the program in the current user's Run key, so it starts with Windows.
    /// </summary>
    public static void SetWindowsStartUp(bool startUp)
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_runKey))
        {
            if (startUp)
            {
                key.SetValue(Application.ProductName, "\"" + Application.ExecutablePath + "\"");
            }
            else
            {
                key.DeleteValue(Application.ProductName, false);
            }
        }
    }
    #endregion windows start-up

    #region directories
    public static void DeleteDirectory(string path)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }

    /// <summary>
    /// Deletes what it can: a locked file or folder is left and the rest is still deleted.
    /// </summary>
    public static void DeleteDirRecursively(string path)
    {
        if (!Directory.Exists(path))
        {
            return;
        }
        foreach (string file in Directory.GetFiles(path))
        {
            try
            {
                File.Delete(file);
            }
            catch { }
        }
        foreach (string dir in Directory.GetDirectories(path))
        {
            DeleteDirRecursively(dir);
        }
        try
        {
            Directory.Delete(path);
        }
        catch { }
    }

    /// <summary>
    /// Fills the tree with one root node for the folder, its subfolders and files below it.
    /// </summary>
    public static void ListDirectory(TreeView treeView, string path)
    {
        treeView.Nodes.Clear();
        treeView.Nodes.Add(CreateDirectoryNode(new DirectoryInfo(path)));
    }

    static TreeNode CreateDirectoryNode(DirectoryInfo directoryInfo)
    {
        TreeNode directoryNode = new TreeNode(directoryInfo.Name);
        foreach (DirectoryInfo directory in directoryInfo.GetDirectories())
        {
            directoryNode.Nodes.Add(CreateDirectoryNode(directory));
        }
        foreach (FileInfo file in directoryInfo.GetFiles())
        {
            directoryNode.Nodes.Add(new TreeNode(file.Name));
        }
        return directoryNode;
    }
    #endregion directories

    /// <summary>
    /// True when the server answers the address (with parameter added as t=...) without an error.
    /// </summary>
    public static bool UrlExists(string url, string parameter = null)
    {
        try
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                url += (url.IndexOf('?') < 0 ? "?" : "&") + "t=" + parameter;
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "HEAD";
            request.Timeout = 20000;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return (int)response.StatusCode < 400;
            }
        }
        catch
        {
            return false;
        }
    }

    #region e-mail addresses
    static Regex _emailInText = new Regex("[^\\s<>\"'(),;:\\[\\]]+@[^\\s<>\"'(),;:\\[\\]]+");

    /// <summary>
    /// Takes the address out of a text such as "Name &lt;a@b.com&gt;" or "mailto:a@b.com"; a text
    /// without one comes back trimmed.
    /// </summary>
    public static string GetEmailAddress(string text, bool toLower)
    {
        if (text == null)
        {
            return null;
        }
        Match match = _emailInText.Match(text);
        string ret = match.Success ? match.Value : text.Trim();
        return toLower ? ret.ToLower() : ret;
    }

    /// <summary>
    /// Throws FormatException for an invalid address. normalize takes the bare address out of the
    /// text and writes it in lower case first (see GetEmailAddress).
    /// </summary>
    public static MailAddress MailAddress(string address, string displayName = null, Encoding displayNameEncoding = null, bool normalize = false)
    {
        if (normalize)
        {
            address = GetEmailAddress(address, true);
        }
        if (displayNameEncoding != null)
        {
            return new MailAddress(address, displayName, displayNameEncoding);
        }
        return new MailAddress(address, displayName);
    }
    #endregion e-mail addresses

    #region text
    /// <summary>
    /// "Příliš žluťoučký" gives "Prilis zlutoucky".
    /// </summary>
    public static string RemoveAccentChars(string text)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder();
        foreach (char c in text.Normalize(NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
            {
                sb.Append(c);
            }
        }
        return sb.ToString().Normalize(NormalizationForm.FormC);
    }

    /// <summary>
    /// Every line end (CR LF, LF or CR alone) becomes newLine.
    /// </summary>
    public static string ReplaceCrLf(string text, string newLine)
    {
        if (text == null)
        {
            return null;
        }
        return Regex.Replace(text, "\r\n|\n|\r", newLine);
    }

    /// <summary>
    /// The picker shows dates in the current culture's short date form.
    /// </summary>
    public static void SetDateTimeFormat(DateTimePicker dateTimePicker)
    {
        dateTimePicker.Format = DateTimePickerFormat.Custom;
        dateTimePicker.CustomFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
    }
    #endregion text
}

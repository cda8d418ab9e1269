using System;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TalsaNix.WebServiceLicense;

namespace C_UsLib
{
    /// <summary>
    /// The licence client the program creates at start with its product codes (the first is the
    /// trial's) and its purchase address. No licence key is stored or made, so the licence
    /// information (C_AppInfo) is the trial's: it starts on the user's first run and lasts TrialDays.
    /// The owner is called back with Lup (the licence information) and, when that information is
    /// neither valid nor expired, first with LBad; an owner window that is not shown yet is called
    /// back when it loads, after the start-up that runs before it is shown.
    /// </summary>
    public class C_UsLibClientPublic
    {
        public const int TrialDays = 30;

        private object _owner;
        private string _codes;
        private string _purchaseUrl;
        private C_AppInfo _appInfo;

        public C_UsLibClientPublic(object owner, string codes, string purchaseUrl)
        {
            _owner = owner;
            _codes = codes;
            _purchaseUrl = purchaseUrl;
            _appInfo = new C_AppInfo(owner, this);

            Form form = owner as Form;
            if (form != null && !form.Visible)
            {
                form.Load += owner_Load;
            }
            else
            {
                CallOwner();
            }
        }

        private void owner_Load(object sender, EventArgs e)
        {
            ((Form)sender).Load -= owner_Load;
            CallOwner();
        }

        private void CallOwner()
        {
            C_AppInfo.TStatValue statValue = _appInfo.StatValue;
            if (statValue == null || !(statValue.Valid || statValue.Type.EndsWith(C_AppInfo.TStatValue.TStat.E.ToString())))
            {
                DoMethod("LBad");
            }
            DoMethod("Lup", statValue);
        }

        public C_AppInfo Instance
        {
            get
            {
                return _appInfo;
            }
        }

        public static Version Version
        {
            get
            {
                return typeof(C_UsLibClientPublic).Assembly.GetName().Version;
            }
        }

        public string Codes
        {
            get
            {
                return _codes;
            }
        }

        /// <summary>
        /// The trial's code, the first of the codes.
        /// </summary>
        public string TCode
        {
            get
            {
                return _codes.Split(',')[0];
            }
        }

        public string CompanyName
        {
            get
            {
                return Application.CompanyName;
            }
        }

        public string ApplicationName
        {
            get
            {
                return Application.ProductName;
            }
        }

        public string PurchaseUrl
        {
            get
            {
                return _purchaseUrl;
            }
        }

        /// <summary>
        /// Dates are read and written with the Gregorian calendar whatever the user's culture uses.
        /// </summary>
        public static void CheckCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            if (!(culture.Calendar is GregorianCalendar))
            {
                culture = (CultureInfo)culture.Clone();
                culture.DateTimeFormat.Calendar = new GregorianCalendar();
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Licence data is decoded by the maker's native library, which is not here: nothing is
        /// decoded.
        /// </summary>
        public byte[] Decode(byte[] data, int key)
        {
            throw new NotSupportedException("No licence data can be decoded.");
        }

        /// <summary>
        /// Calls the named method of this library with the arguments, or, when the library has none
        /// of that name, the owner's (Lup, LBad).
        /// </summary>
        public object DoMethod(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            object target = this;
            MethodInfo method = FindMethod(GetType(), methodName, args.Length);
            if (method == null && _owner != null)
            {
                target = _owner;
                method = FindMethod(_owner.GetType(), methodName, args.Length);
            }
            if (method == null)
            {
                throw new MissingMethodException(GetType().Name, methodName);
            }
            return method.Invoke(target, args);
        }

        private static MethodInfo FindMethod(Type type, string methodName, int argsCount)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.GetParameters().Length == argsCount)
                {
                    return method;
                }
            }
            return null;
        }

        public DateTime GetStart()
        {
            return GetStartValue();
        }

        /// <summary>
        /// The trial starts on the user's first run; its date is kept per user under the program's key.
        /// </summary>
        private DateTime GetStartValue()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + CompanyName + "\\" + ApplicationName))
            {
                long ticks;
                object value = key.GetValue("Start");
                if (value == null || !long.TryParse(value.ToString(), out ticks))
                {
                    ticks = DateTime.Today.Ticks;
                    key.SetValue("Start", ticks.ToString());
                }
                return new DateTime(ticks);
            }
        }

        private C_AppInfo.TStatValue CreateStatValue(C_AppInfo appInfo)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                return new C_AppInfo.TStatValue(appInfo, BitConverter.ToString(hash).Replace("-", ""));
            }
        }

        private C_AppInfo.TStatValue.TStat Validate(object owner, C_AppInfo.TStatValue statValue)
        {
            return Validate(owner, statValue, _codes);
        }

        /// <summary>
        /// Only the trial of one of the codes is valid here, until TrialDays after its start; a licence
        /// number comes with no key this library could check.
        /// </summary>
        private C_AppInfo.TStatValue.TStat Validate(object owner, C_AppInfo.TStatValue statValue, string codes)
        {
            if (!string.IsNullOrEmpty(statValue.Lic) || Array.IndexOf(codes.Split(','), statValue.Code) < 0)
            {
                return C_AppInfo.TStatValue.TStat.C;
            }
            statValue.SetVal(statValue.Start.Date.AddDays(TrialDays));
            return statValue.GetValidDays(DateTime.Now) > 0 ? C_AppInfo.TStatValue.TStat.V : C_AppInfo.TStatValue.TStat.E;
        }

        /// <summary>
        /// Sends the licence number with this computer's hardware id to the maker's licence server.
        /// Its stand-in refuses every activation, and the refusal comes back as C_ActivationException;
        /// no key is made.
        /// </summary>
        public void Activate(C_AppInfo.TStatValue statValue, string licenseNumber)
        {
            string message;
            int code = new WebServiceLicenseSoapClient().ActivateLicense(licenseNumber, statValue.Hid, out message);
            throw new C_ActivationException(code, message);
        }
    }
}

/*
 * Turns a license string into a key/value dictionary and a status snapshot. The data constructor
 * cuts off a two-character type prefix and Base64-decodes the rest. The client object unscrambles
 * those bytes, and its CheckCc method turns the text into the dictionary. An optional TI ticket
 * inside it adds machine-bound entries, among them an end date or a day count. TStatValue then
 * reads the keys through GetValue, works out the end date and asks the client's Validate method
 * for a status. The snapshot can be reported as day counts, formatted text or a one-row XML
 * string.
 */
using System;
using System.Deployment;
using System.Deployment.Application;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Management;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using Usd;


namespace C_UsLib
{
    /// <summary>
    /// Holds the decoded license pairs and the TStatValue built from them, which callers read
    /// through GetValue and StatValue.
    /// </summary>
    public class C_AppInfo
    {
        /// <summary>
        /// Exposed only through the static DataIdentifier property; nothing in this class reads its
        /// contents.
        /// </summary>
        protected static char[] _dataIdentifier = { '@', '2', '%', 'Q', 'j', '}', '8', 'k', '=', 'S', '\\', 'W', 'z', 'I', 'Q', '+', 'u', 'D', 'r', 'f', 'Z', '[', 's', '7' };
        /// <summary>
        /// Only its length is used here: that many leading bytes of a decoded ticket are skipped
        /// before the ticket's own header.
        /// </summary>
        protected static string _ticketIdentifier = "@2T1I&*(*G85HJ%H^D7^";
        protected C_UsLibClientPublic _usClientPublic;
        /// <summary>
        /// Holds the license pairs plus any ticket entries; StringDictionary stores keys
        /// lowercased, so lookups ignore case.
        /// </summary>
        protected StringDictionary licenseCollection = new StringDictionary();
        protected string _licenseType;
        protected string[] licenseLines;
        /// <summary>
        /// The first constructor always sets this. The data constructor sets it only when a ticket
        /// was read through to the end, so it can stay null.
        /// </summary>
        protected C_AppInfo.TStatValue _statValue;
        protected object _owner;


        /// <summary>
        /// The dictionary stays empty, so the snapshot built here finds no keys and relies on the
        /// client for start date, hardware id and status.
        /// </summary>
        public C_AppInfo(object owner, C_UsLibClientPublic usClientPublic)
        {
            _owner = owner;
            _usClientPublic = usClientPublic;
            _statValue = new TStatValue(this);
        }

        /// <summary>
        /// Needs at least two characters: a type prefix and then Base64 text. The decoded bytes are
        /// unscrambled by the client with the argument 27 and read as UTF-8 before CheckCc parses
        /// them.
        /// </summary>
        public C_AppInfo(object owner, C_UsLibClientPublic usClientPublic, string data)
        {
            byte[] def;
            string ticketStream;

            _owner = owner;
            _usClientPublic = usClientPublic;
            C_UsLibClientPublic.CheckCulture();
            _licenseType = data.Substring(0, 2);
            def = Convert.FromBase64String(data.Substring(2));
            byte[] resultBytes = usClientPublic.Decode(def, 27);
            string resultData = Encoding.UTF8.GetString(resultBytes);

            // The as cast gives null if CheckCc returns another type; GetValue then answers null
            // for every key, so no ticket is read.
            licenseCollection = _usClientPublic.DoMethod("CheckCc", resultData) as StringDictionary;

            ticketStream = GetValue("TI");
            if (ticketStream != null)
            {
                var inTicketStream = Convert.FromBase64String(ticketStream);
                // After the identifier prefix, byte 0 minus 32 is the machine-name length and byte
                // 1 minus 32 is a parameter for GetVT. The ASCII machine name follows, then
                // comma-separated name=value text. Example: bytes 37 and 35 give a five-byte name
                // at offsets 2 to 6, a parameter of 3, and entries from character 7.
                byte[] ticket = new byte[inTicketStream.Length - TicketIdentifier.Length];
                Array.ConstrainedCopy(inTicketStream, TicketIdentifier.Length, ticket, 0, ticket.Length);
                byte aA = (byte)(ticket[0] - 32);
                var machineName = Encoding.ASCII.GetString(ticket, 2, aA);
                int aM = (int)(byte)(ticket[1] - 32);
                // The whole ticket is decoded and the header is cut by character count. That
                // matches the byte offsets only while the leading bytes decode to one character
                // each.
                string ticketlicenseCollection = Encoding.UTF8.GetString(ticket).Substring(2 + machineName.Length);
                string[] keyValues = ticketlicenseCollection.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                bool changed = false;
                foreach (string keyValue in keyValues)
                {
                    string[] nameValue = keyValue.Split(new Char[] { '=' }, 2);
                    if (nameValue.Length == 2)
                    {
                        // Names are trimmed of spaces and quotes and uppercased; values are only
                        // trimmed.
                        String ticketName = nameValue[0].Trim(' ', '"').ToUpper();
                        String value = nameValue[1].Trim(' ', '"');
                        // FH must match the license's HI value, ignoring case. A mismatch, or a
                        // missing HI, stops the loop with changed false, so StatValue is not
                        // built, though entries before FH were already added.
                        if (ticketName == "FH")
                        {
                            string hid = GetValue("HI");
                            if (hid != null)
                            {
                                hid = hid.ToUpper();
                            }
                            if (value.ToUpper() != hid)
                            {
                                changed = false;
                                break;
                            }
                        }
                        // VT holds a Base64 Int64 that GetVT turns into DateTime ticks, using the
                        // machine name and the header parameter. It is stored as yyyyMMdd so that
                        // TStatValue can parse it with that exact format.
                        if (ticketName == "VT")
                        {
                            byte[] valueBytes = Convert.FromBase64String(value);
                            Int64 additiveTimeStamp = BitConverter.ToInt64(valueBytes, 0);
                            DateTime dateTime = new DateTime(UsLibDll.GetVT(additiveTimeStamp, machineName, (int)aM));
                            value = dateTime.ToString("yyyyMMdd");
                        }
                        // The day count is the code of the first character, less 33 when it is at
                        // least 33, so '(' (40) becomes "7". The byte cast keeps only the low
                        // eight bits of larger codes, and TryParse on a byte's own text always
                        // succeeds.
                        if (ticketName == "VD")
                        {
                            byte aDays = 0;
                            if (value != null)
                            {
                                if (value.Length > 0)
                                {
                                    if (Byte.TryParse(((byte)value[0]).ToString(), out aDays))
                                    {
                                        if (aDays >= 33)
                                        {
                                            aDays -= 33;
                                        }
                                        value = aDays.ToString();
                                    }
                                }
                            }
                        }
                        // StringDictionary.Add throws on an existing key, so a ticket name already
                        // in the license, or repeated in the ticket, makes this constructor throw.
                        licenseCollection.Add(ticketName, value);
                    }
                    // Set for every entry, even one without '=', so any non-empty ticket without
                    // an FH mismatch leads to the rebuild.
                    changed = true;
                }
                if (changed)
                {
                    // Built only after the ticket entries are merged, so the snapshot sees VT, VD
                    // and the other ticket values.
                    _statValue = new TStatValue(this);
                }
            }
        }


        public C_UsLibClientPublic UsClientPublic
        {
            get
            {
                return _usClientPublic;
            }
        }

        public object Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// Returns null for a missing or empty value and for any exception, including a null name,
        /// so callers need only a null check.
        /// </summary>
        public string GetValue(string name)
        {
            string defString = null;

            try
            {
                if (licenseCollection != null)
                {
                    name = name.ToLower();
                    defString = licenseCollection[name];
                    if (String.IsNullOrEmpty(defString))
                    {
                        defString = null;
                    }
                    return defString;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        public TStatValue StatValue
        {
            get
            {
                return _statValue;
            }
        }

        public static char[] DataIdentifier
        {
            get
            {
                return _dataIdentifier;
            }
        }

        public static string TicketIdentifier
        {
            get
            {
                return _ticketIdentifier;
            }
        }

        //----------------------------------------------------------------------------
        //  TStatValue class
        //----------------------------------------------------------------------------

        public class TStatValue
        {
            /// <summary>
            /// Status set from the client's Validate result; C is the value left when validation
            /// never ran.
            /// </summary>
            public enum TStat
            {
                V, E, C, D, N, H
            }
            /// <summary>
            /// License kind, taken from the first letter of the type name from GetTypeName. T is
            /// the default and is forced when neither VD nor VT gives a date.
            /// </summary>
            public enum LStat
            {
                B, D, T, R, P, U, O, M
            }

            private TStat _stat = TStat.C;
            private LStat _lt = LStat.T;
            /// <summary>
            /// Zero ticks, the same as DateTime.MinValue, until a VD or VT key supplies a date.
            /// </summary>
            private DateTime _validTo = new DateTime(0L);
            private DateTime _start = DateTime.MinValue;
            private string _lic;
            private Guid _guid = Guid.Empty;
            private Guid _lid = Guid.Empty;
            private string _hid;
            private string _un;
            private string _us;
            private string _upc;
            private string _uci;
            private string _ust;
            private string _uc;
            private string _ue;
            private string _cn;
            private string _name;
            private string _code;
            private string _ver;
            private string _da;
            private string _db;
            /// <summary>
            /// No constructor sets this; only the Cc setter and Copy change it.
            /// </summary>
            private long _cc;
            private string _companyName = string.Empty;
            private string _applicationName = string.Empty;
            private string _purchaseUrl = string.Empty;
            private C_UsLibClientPublic _usClientPublic;
            private string _bVer;
            private string _applicationDetails;

            /// <summary>
            /// Reads the fields from appInfo's keys, then asks the client's Validate method for the
            /// status. The whole body sits in one try with an empty catch. A failure at any step
            /// leaves the later fields at their initial values and _stat at C.
            /// </summary>
            public TStatValue(C_AppInfo appInfo)
            {
                try
                {
                    C_UsLibClientPublic.CheckCulture();
                    _usClientPublic = appInfo._usClientPublic;
                    _start = _usClientPublic.GetStart();
                    _cn = Environment.MachineName;
                    _companyName = _usClientPublic.CompanyName;
                    _applicationName = _usClientPublic.ApplicationName;
                    _purchaseUrl = _usClientPublic.PurchaseUrl;
                    // HI comes first and HID is the fallback. As a last resort the client's
                    // CreateStatValue supplies a snapshot whose Hid is taken.
                    _hid = appInfo.GetValue("HI");
                    if (String.IsNullOrEmpty(_hid))
                    {
                        _hid = appInfo.GetValue("HID");
                    }
                    if (String.IsNullOrEmpty(_hid))
                    {
                        // Create Hid for all means
                        TStatValue tStat = (TStatValue)_usClientPublic.DoMethod("CreateStatValue", appInfo);
                        if (tStat != null)
                        {
                            _hid = tStat.Hid;
                        }
                    }
                    _lic = appInfo.GetValue("LN");
                    _ver = appInfo.GetValue("AV");
                    string s;

                    // new Guid throws on malformed text, which ends the constructor through the
                    // catch.
                    s = appInfo.GetValue("LID");
                    if (!string.IsNullOrEmpty(s))
                    {
                        _lid = new Guid(s);
                    }
                    s = appInfo.GetValue("UID");
                    if (!string.IsNullOrEmpty(s))
                    {
                        _guid = new Guid(s);
                    }
                    _un = appInfo.GetValue("UN");
                    _us = appInfo.GetValue("US");
                    _upc = appInfo.GetValue("UPC");
                    _uci = appInfo.GetValue("UCI");
                    _ust = appInfo.GetValue("UST");
                    _uc = appInfo.GetValue("UC");
                    _ue = appInfo.GetValue("UE");
                    _da = appInfo.GetValue("DA");
                    _db = appInfo.GetValue("DB");
                    // Licence type
                    s = appInfo.GetValue("TT");
                    if (!string.IsNullOrEmpty(s))
                    {
                        _name = UsLibDll.GetTypeName((Byte)s[0]);
                    }
                    else
                    {
                        _name = UsLibDll.GetTypeName(0);
                    }
                    if (!string.IsNullOrEmpty(_name) && _name.Length >= 1)
                    {
                        // Enum.Parse throws when the first letter is not an LStat member, which
                        // ends the constructor through the catch. A name longer than two
                        // characters loses its first two, so "B-Basic" gives B and "Basic".
                        _lt = (LStat)Enum.Parse(typeof(LStat), _name.ToUpper()[0].ToString(), true);
                        if (_name.Length > 2)
                        {
                            _name = _name.Substring(2);
                        }
                    }
                    _code = appInfo.GetValue("TC");
                    // An empty TC falls back to the client's TCode.
                    if (String.IsNullOrEmpty(_code))
                    {
                        _code = _usClientPublic.TCode;
                    }

                    // Check for new license-type code
                    bool isVDCode = false;
                    // VD wins over VT. A numeric VD from 0 to 255 sets the end date that many days
                    // after _start. Text that is not numeric or is out of range falls through to
                    // VT.
                    s = appInfo.GetValue("VD");
                    if (!string.IsNullOrEmpty(s) && s.Length > 0)
                    {
                        byte iDays = 0;
                        if (Byte.TryParse(s, out iDays))
                        {
                            _validTo = _start.AddDays(iDays);
                            isVDCode = true;
                        }
                    }
                    if (!isVDCode)
                    {
                        s = appInfo.GetValue("VT");
                        // A VT that fails the yyyyMMdd parse gives MinValue but keeps the license
                        // kind; a missing VT also forces kind T.
                        if (!string.IsNullOrEmpty(s))
                        {
                            try
                            {
                                _validTo = DateTime.ParseExact(s, "yyyyMMdd", null);
                            }
                            catch
                            {
                                _validTo = DateTime.MinValue;
                            }
                        }
                        else
                        {
                            _validTo = DateTime.MinValue;
                            _lt = LStat.T;
                        }

                    }
                    // Validation runs last so it sees every field filled above; the client's Codes
                    // go along with it.
                    _stat = (TStat)_usClientPublic.DoMethod("Validate", appInfo.Owner, this, _usClientPublic.Codes);
                }
                catch
                {
                }
            }

            /// <summary>
            /// Builds a snapshot holding only a hardware id, with its start taken from the client's
            /// GetStartValue. Validate runs before the three names are copied, so if it throws they
            /// stay empty.
            /// </summary>
            public TStatValue(C_AppInfo appInfo, string hid)
            {
                try
                {
                    _usClientPublic = appInfo._usClientPublic;

                    _hid = hid;
                    _start = (DateTime)_usClientPublic.DoMethod("GetStartValue", null);
                    _cn = Environment.MachineName;
                    _stat = (TStat)_usClientPublic.DoMethod("Validate", appInfo.Owner, this);
                    _companyName = _usClientPublic.CompanyName;
                    _applicationName = _usClientPublic.ApplicationName;
                    _purchaseUrl = _usClientPublic.PurchaseUrl;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Works like the previous constructor, but with no hardware id, with start taken from
            /// GetStart, and with the owner passed to Validate directly.
            /// </summary>
            public TStatValue(object owner, C_UsLibClientPublic usClientPublic)
            {
                try
                {
                    _usClientPublic = usClientPublic;
                    _start = _usClientPublic.GetStart();
                    _cn = Environment.MachineName;
                    _stat = (TStat)_usClientPublic.DoMethod("Validate", owner, this);
                    _companyName = _usClientPublic.CompanyName;
                    _applicationName = _usClientPublic.ApplicationName;
                    _purchaseUrl = _usClientPublic.PurchaseUrl;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Counts the whole days by which today's date is past _validTo; today.Date drops the
            /// time of day. An end date after today's midnight gives a negative result, which
            /// AddTicks rejects with an exception, caught as 0. Example: _validTo ten and a half
            /// days before today's midnight gives 10. With _validTo at MinValue the result is the
            /// day count of today's date since year one.
            /// </summary>
            public long GetExpiredDays(DateTime today)
            {
                long retValue = 0L;
                try
                {
                    DateTime dt = (today.Date.AddTicks(-_validTo.Ticks));
                    if (dt.Ticks > 0)
                    {
                        TimeSpan ts = new TimeSpan(dt.Ticks);
                        retValue = ts.Days;
                    }
                    else
                    {
                        retValue = 0L;
                    }
                }
                catch
                {
                    retValue = 0L;
                }
                return retValue;

            }

            /// <summary>
            /// Measured against the local clock.
            /// </summary>
            public long ExpiredDays
            {
                get
                {
                    return GetExpiredDays(DateTime.Now);
                }

            }

            public C_UsLibClientPublic UsClientPublic
            {
                get
                {
                    return _usClientPublic;
                }
            }
            public Version OsVersion
            {
                get
                {
                    return Environment.OSVersion.Version;
                }
            }
            public string ApplicationDetails
            {
                get
                {
                    return _applicationDetails;
                }
                set
                {
                    _applicationDetails = value;
                }
            }

            public Version NetVersion
            {
                get
                {
                    return Environment.Version;
                }
            }

            public System.Globalization.CultureInfo CurrentCulture
            {
                get
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture;
                }
            }

            public System.Globalization.CultureInfo CurrentUICulture
            {
                get
                {
                    return System.Threading.Thread.CurrentThread.CurrentUICulture;
                }
            }

            /// <summary>
            /// Counts whole days from today's midnight to _validTo. An end date before today's
            /// midnight makes AddTicks throw, caught as 0. Example: _validTo at noon two days after
            /// today's midnight gives 2.
            /// </summary>
            public long GetValidDays(DateTime today)
            {
                long retValue = 0L;
                try
                {
                    DateTime dt = (_validTo.AddTicks(-today.Date.Ticks));
                    if (dt.Ticks > 0)
                    {
                        TimeSpan ts = new TimeSpan(dt.Ticks);
                        retValue = ts.Days;
                    }
                    else
                    {
                        retValue = 0L;
                    }
                }
                catch
                {
                    retValue = 0L;
                }
                return retValue;

            }

            /// <summary>
            /// Positive while days remain, otherwise minus the days past expiry, so an end three
            /// days ago gives -3. The result is 0 when less than one whole day lies on either side.
            /// </summary>
            public long ValidDays
            {
                get
                {
                    long retValue = GetValidDays(DateTime.Now);
                    if (retValue <= 0)
                    {
                        retValue = -GetExpiredDays(DateTime.Now);
                    }
                    return retValue;
                }
            }

            /// <summary>
            /// The new snapshot reads appInfo's keys and validates once, then takes this instance's
            /// field values, client object included. It is then validated again so the status
            /// matches the copied data. Unlike in the constructors, a Validate exception here
            /// reaches the caller.
            /// </summary>
            public TStatValue Copy(C_AppInfo appInfo)
            {
                TStatValue newObj = new TStatValue(appInfo);
                newObj._applicationName = _applicationName;
                newObj._cc = _cc;
                newObj._cn = _cn;
                newObj._code = _code;
                newObj._companyName = _companyName;
                newObj._da = _da;
                newObj._db = _db;
                newObj._guid = _guid;
                newObj._hid = _hid;
                newObj._lic = _lic;
                newObj._lid = _lid;
                newObj._lt = _lt;
                newObj._name = _name;
                newObj._purchaseUrl = _purchaseUrl;
                newObj._start = _start;
                newObj._stat = _stat;
                newObj._uc = _uc;
                newObj._uci = _uci;
                newObj._ue = _ue;
                newObj._un = _un;
                newObj._upc = _upc;
                newObj._us = _us;
                newObj._usClientPublic = _usClientPublic;
                newObj._ust = _ust;
                newObj._validTo = _validTo;
                newObj._ver = _ver;
                newObj._applicationDetails = _applicationDetails;

                newObj._stat = (TStat)_usClientPublic.DoMethod("Validate", appInfo.Owner, newObj, _usClientPublic.Codes);
                return newObj;
            }

            public string CompanyName
            {
                get
                {
                    return _companyName;
                }
            }

            public string ApplicationName
            {
                get
                {
                    return _applicationName;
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
            /// Version's constructor throws unless ProductVersion is two to four numbers joined by
            /// dots.
            /// </summary>
            public Version ApplicationVersion
            {
                get
                {
                    Version resVersion = new Version(Application.ProductVersion);
                    return resVersion;
                }
            }

            /// <summary>
            /// CurrentDeployment throws when the application is not ClickOnce-deployed. The
            /// fallback is the version of the assembly holding this code, which need not be the
            /// application's.
            /// </summary>
            public Version DeployedVersion
            {
                get
                {
                    // Deployed application version
                    try
                    {
                        Version deployedVersion = ApplicationDeployment.CurrentDeployment.CurrentVersion;
                        return deployedVersion;
                    }
                    catch
                    {
                        return Assembly.GetExecutingAssembly().GetName().Version;
                    }
                }
            }

            public Guid Lid
            {
                get
                {
                    return _lid;
                }
            }

            public string Cn
            {
                get
                {
                    return _cn;
                }
            }

            public Guid Guid
            {
                get
                {
                    return _guid;
                }
            }

            public string Un
            {
                get
                {
                    return _un;
                }
            }
            public string Ue
            {
                get
                {
                    return _ue;
                }
            }

            public string Us
            {
                get
                {
                    return _us;
                }
            }

            public string Ust
            {
                get
                {
                    return _ust;
                }
            }

            public string Upc
            {
                get
                {
                    return _upc;
                }
            }

            public string Uci
            {
                get
                {
                    return _uci;
                }
            }

            public string Uc
            {
                get
                {
                    return _uc;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }

            public string Ver
            {
                get
                {
                    return _ver;
                }
            }
            public string Da
            {
                get
                {
                    return _da;
                }
            }
            public string Db
            {
                get
                {
                    return _db;
                }
            }
            /// <summary>
            /// N counts as valid alongside V; every other status, the default C included, does not.
            /// </summary>
            public bool Valid
            {
                get
                {
                    if (_stat == TStat.N)
                    {
                        return true;
                    }
                    else
                    {
                        return (_stat == TStat.V);
                    }
                }
            }

            public long Cc
            {
                get
                {
                    return _cc;
                }
                set
                {
                    _cc = value;
                }
            }

            /// <summary>
            /// Replaces only the end date; the status is not validated again.
            /// </summary>
            public void SetVal(DateTime value)
            {
                _validTo = value;
            }

            public string Lt
            {
                get
                {
                    return _lt.ToString();
                }
            }

            /// <summary>
            /// The kind name followed by the status name, so T and C give "TC".
            /// </summary>
            public string Type
            {
                get
                {
                    return _lt.ToString() + _stat.ToString();
                }
            }
            public DateTime ValidTo
            {
                get
                {
                    return _validTo;
                }
            }
            public DateTime Start
            {
                get
                {
                    return _start;
                }
            }
            public string Lic
            {
                get
                {
                    return _lic;
                }
            }
            public string Code
            {
                get
                {
                    return _code;
                }
            }

            public string Hid
            {
                get
                {
                    return _hid;
                }
            }


            /// <summary>
            /// Joins owner name, city and country with commas. Trimming removes separators left by
            /// missing parts at either end, so a name "A" alone gives "A", but a gap in the middle
            /// stays as ", , ".
            /// </summary>
            public string LicenseOwner
            {
                get
                {
                    string result = ToInfoString("{5}, {8}, {10}");
                    if (result != null)
                    {
                        result = result.Trim(' ', ',');
                    }
                    return result;
                }
            }

            public string ToInfoStringShort()
            {
                string format = "License type={0}, License number={1}, Version={2}, License owner={5}, City={8}, Country={10}";
                return ToInfoString(format);
            }

            public string ToInfoString()
            {
                string format = "License type={0}, License number={1}, Version={2}, Code={3}, Type={4}, License owner={5}, Street={6}, Postal code={7}, City={8}, State={9}, Country={10}, Email={11}";
                return ToInfoString(format);
            }

            /// <summary>
            /// Placeholders 0 to 11 map to Name, Lic, Ver, Code, Type, Un, Us, Upc, Uci, Ust, Uc
            /// and Ue in that order. A malformed format, or an index above 11, makes Format throw,
            /// and the method returns null.
            /// </summary>
            public string ToInfoString(string format)
            {
                string retVal = null;
                try
                {
                    retVal = String.Format(format,
                        Name,
                        Lic,
                        Ver,
                        Code,
                        Type,
                        Un,
                        Us,
                        Upc,
                        Uci,
                        Ust,
                        Uc,
                        Ue);
                }
                catch
                {
                }

                return retVal;
            }

            /// <summary>
            /// Builds one ROW element whose attribute names AddAttr uppercases and whose values it
            /// HTML-encodes. DateTime values get a fixed yyyyMMddHHmmss form, but Date is passed in
            /// as text already, so it follows the current culture.
            /// </summary>
            public string ToXmlString()
            {
                string xmlStr = null;
                xmlStr = "<DATASET><ROW ";
                xmlStr += AddAttr("Cc", Cc);
                xmlStr += AddAttr("Guid", Guid);
                xmlStr += AddAttr("Hid", Hid);
                xmlStr += AddAttr("ApplicationVersion", ApplicationVersion);
                xmlStr += AddAttr("DeployedVersion", DeployedVersion);
                xmlStr += AddAttr("Lic", Lic);
                xmlStr += AddAttr("Ver", Ver);
                xmlStr += AddAttr("Lid", Lid);
                xmlStr += AddAttr("Code", Code);
                xmlStr += AddAttr("Name", Name);
                xmlStr += AddAttr("Start", Start);
                xmlStr += AddAttr("Type", Type);
                xmlStr += AddAttr("Valid", Valid);
                xmlStr += AddAttr("ValidTo", ValidTo);
                xmlStr += AddAttr("ValidDays", ValidDays);
                xmlStr += AddAttr("LicenseOwner", LicenseOwner);
                xmlStr += AddAttr("Da", Da);
                xmlStr += AddAttr("Db", Db);
                xmlStr += AddAttr("ExpiredDays", ExpiredDays);
                xmlStr += AddAttr("Cn", Cn);
                xmlStr += AddAttr("Os", OsVersion.ToString());
                xmlStr += AddAttr("Net", NetVersion.ToString());
                xmlStr += AddAttr("Cu", CurrentCulture.ToString());
                xmlStr += AddAttr("CuUi", CurrentUICulture.ToString());
                xmlStr += AddAttr("Date", DateTime.Now.ToString());
                xmlStr += AddAttr("StatVer", C_UsLibClientPublic.Version.ToString());
                xmlStr += AddAttr("AppDetails", ApplicationDetails);
                xmlStr += "/></DATASET>";
                return xmlStr;
            }

            /// <summary>
            /// Returns NAME="value" with a trailing space so the results can be joined; null gives
            /// an empty value. Guid, long and bool values go through ToString.
            /// </summary>
            protected string AddAttr(string name, object value)
            {
                if (value != null)
                {
                    if (value.GetType() == typeof(DateTime))
                    {
                        return name.ToUpper() + "=\"" + ((DateTime)value).ToString("yyyyMMddHHmmss", new System.Globalization.CultureInfo("en-US")) + "\" ";
                    }
                    else
                    {
                        return name.ToUpper() + "=\"" + HttpUtility.HtmlEncode(value.ToString()) + "\" ";
                    }
                }
                else
                {
                    return name.ToUpper() + "=\"\" ";
                }
            }


        }
    }


}

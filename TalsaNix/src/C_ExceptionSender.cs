/*
 * Reports exceptions in the background to a LogError operation of a license web service. Send
 * queues an entry. A WinForms timer then starts a BackgroundWorker for the head of the queue, and
 * the completion handler removes that entry and re-arms the timer while entries remain. Only one
 * entry is sent at a time, because the timer is disabled when a worker starts and re-enabled only
 * on completion. A daily count of successful sends is stored under ExLog in the current user's
 * registry, and Send stops queuing once that count or the queue length reaches six.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ComponentModel;
using TalsaNix.WebServiceLicense;
using System.Data;
using Microsoft.Win32;
using System.Reflection;
using System.IO;
using C_UsLib;
using System.Threading;

namespace TalsaNix
{
    public class C_ExceptionSender
    {
        private WebServiceLicenseSoapClient webServiceLicense;
        private string _webServiceUrl = "http://gener.license-host.example/webservicelicense.asmx";
        private string _messageSource;
        private string _inputKey;
        /// <summary>
        /// The head entry stays queued while its worker runs; it is removed in
        /// bw_RunWorkerCompleted.
        /// </summary>
        private Queue<TException> _queue = new Queue<TException>();
        private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Successful sends today. Init restores it from the registry and resets it to 0 when the
        /// stored date is another day.
        /// </summary>
        int _counter = 0;
        DateTime _lastDate = DateTime.MinValue;
        /// <summary>
        /// Set to false by Send and back to true once the queue drains; WaitToSent polls it.
        /// </summary>
        private bool _isEmpty = true;
        private C_UsLib.C_AppInfo.TStatValue _statValue;

        public class TException
        {
            private string _messageSource;
            private Exception _exception;
            private string _data;

            public TException(string messageSource, Exception exception, string data)
            {
                _messageSource = messageSource;
                _exception = exception;
                _data = data;
            }
            public string MessageSource { get => _messageSource; set => _messageSource = value; }
            public Exception Exception { get => _exception; set => _exception = value; }
            public string Data { get => _data; set => _data = value; }
        }
        /// <summary>
        /// With statValue, the key is its Hid and the source lists code, version, machine name and
        /// Hid as key="value" pairs. Without it, the key is the machine name plus the OS version,
        /// and the source lists product name, version and machine name.
        /// </summary>
        public C_ExceptionSender(C_UsLib.C_AppInfo.TStatValue statValue)
        {
            _statValue = statValue;
            if (_statValue != null)
            {
                Init(statValue.Hid, string.Format("A=\"{0}\",V=\"{1}\",C=\"{2}\",H=\"{3}\",", statValue.Code, statValue.ApplicationVersion, Environment.MachineName, statValue.Hid));
            }
            else
            {
                Init(string.Format("{0},{1}", Environment.MachineName, Environment.OSVersion.ToString()), string.Format("P=\"{0}\",V=\"{1}\",C=\"{2}\",",
                    Application.ProductName, Application.ProductVersion, Environment.MachineName));
            }
        }
        public C_ExceptionSender(string inputKey, string messageSource)
        {
            Init(inputKey, messageSource);
        }
        public void Dispose()
        {

        }
        ~C_ExceptionSender()
        {
            WaitToSent();
        }
        public bool IsEmpty
        {
            get => _isEmpty;
            set => _isEmpty = value;
        }
        /// <summary>
        /// Loops, pumping Windows messages so the timer tick and the worker's completion event can
        /// run, until the queue is empty or 15 seconds have passed. The &amp; evaluates both tests
        /// on every pass, with the same result as &amp;&amp;.
        /// </summary>
        public void WaitToSent()
        {
            try
            {
                DateTime dtStart = DateTime.Now;
                while ((!_isEmpty) & (dtStart.AddSeconds(15) > DateTime.Now))
                {
                    Application.DoEvents();
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Hooks the tick handler, stores the key and source, creates the client, then restores
        /// today's count from ExLog, which is stored as yyMMdd,count. For example, a value whose
        /// date part is today and whose count part is 3 gives _counter 3; any other date gives 0. A
        /// value that cannot be parsed leaves the counter at 0.
        /// </summary>
        private void Init(string inputKey, string messageSource)
        {
            try
            {
                _timer.Tick += _timer_Tick;
                _inputKey = inputKey;
                _messageSource = messageSource;
                CreateService();
                try
                {
                    // load count
                    string valueString = GetUserValueString("ExLog", null);
                    if (valueString!=null)
                    {
                        string[] partsLacalSetting = valueString.Split(',');
                        if (partsLacalSetting.Length >= 2)
                        {
                            if (DateTime.TryParseExact(partsLacalSetting[0], "yyMMdd", null, System.Globalization.DateTimeStyles.None, out _lastDate))
                            {
                                if (_lastDate.Date == DateTime.Now.Date)
                                {
                                    _counter = Convert.ToInt32(partsLacalSetting[1]);
                                }
                                else
                                {
                                    _counter = 0;
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            catch
            {
            }
        }
        public C_UsLib.C_AppInfo.TStatValue StatValue
        {
            get => _statValue;
            set => _statValue = value;
        }

        /// <summary>
        /// Disables the timer first so no second worker starts while this one runs. The worker gets
        /// the queue head without removing it.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _timer.Enabled = false;
                if (_queue.Count > 0)
                {
                    // start in new thread
                    var backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = false };
                    backgroundWorker.DoWork += _backgroundWorker_DoWork;
                    backgroundWorker.RunWorkerCompleted += bw_RunWorkerCompleted;
                    backgroundWorker.RunWorkerAsync(_queue.Peek());
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The head entry is removed whether or not it was sent, so a failed entry is never
        /// retried. A missing result converts to false. Only a successful send raises today's count
        /// and writes it back as yyMMdd,count.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, EventArgs e)
        {
            bool finished = false;
            try
            {
                // process finished
                try
                {
                    finished = Convert.ToBoolean(((RunWorkerCompletedEventArgs)e).Result);
                    _queue.Dequeue();
                    if (finished)
                    {
                        _counter++; // remember currently used count
                        SetUserValue("ExLog", string.Format("{0},{1}", DateTime.Now.Date.ToString("yyMMdd"), _counter));
                    }
                }
                catch
                { }
                _timer.Enabled = (_queue.Count > 0);
                _isEmpty = (_queue.Count <= 0);
            }
            catch
            {
                return;
            }
            finally
            {
                try
                {
                    if (finished)
                    {
                        _isEmpty = (_queue.Count <= 0);
                    }
                }
                catch 
                {
                }
            }
        }

        /// <summary>
        /// Sends one entry through Archive off the UI thread. Result stays null when the argument
        /// is not a TException or Archive throws.
        /// </summary>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                TException te = e.Argument as TException;
                if (te != null)
                {
                    e.Result = Archive(te.MessageSource, te.Exception, te.Data);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Creates the client from its default endpoint configuration and replaces the address with
        /// _webServiceUrl. On failure the client stays null, and Archive's catch then reports
        /// false.
        /// </summary>
        private void CreateService()
        {
            try
            {
                webServiceLicense = new WebServiceLicenseSoapClient();
                // new web
                Uri uriService = new Uri(_webServiceUrl);
                webServiceLicense.Endpoint.Address = new EndpointAddress(uriService);
            }
            catch
            { }
        }
        public bool Send(Exception exception, string data = null)
        {
            return Send(_messageSource, exception, data);
        }
        /// <summary>
        /// Queues the exception with culture information added to data, unless six sends have
        /// already succeeded today. It returns true whenever the daily count is under six, even
        /// when a full queue dropped the entry.
        /// </summary>
        public bool Send(string messageSource, Exception exception, string data = null)
        {
            bool ret = false;

            try
            {
                if (_counter < 6)
                {
                    if (_queue.Count < 6)
                    {
                        try
                        {
                            // Records the thread's culture and UI culture, for example
                            // CU="de-DE",CUI="en-US",. This text is appended after a blank line
                            // when data is already present.
                            string add = string.Format("CU=\"{0}\",CUI=\"{1}\",", Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture);
                            if (data == null)
                            {
                                data = add;
                            }
                            else
                            {
                                data = data + "\r\n\r\n" + add;
                            }
                            _queue.Enqueue(new TException(messageSource, exception, data));
                            _isEmpty = false;
                            // A 1 ms interval makes the tick due at once, and DoEvents gives the
                            // message loop a chance to deliver it.
                            _timer.Interval = 1;
                            _timer.Enabled = true;
                            Application.DoEvents();
                        }
                        catch
                        {
                        }
                    }
                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }
        public bool Archive(Exception exception, string data = null)
        {
            return Archive(_inputKey, _messageSource, exception, data);
        }
        public bool Archive(string messageSource, Exception exception, string data = null)
        {
            return Archive(_inputKey, messageSource, exception, data);
        }
        /// <summary>
        /// Sends one entry synchronously. The key and the XML are both passed through
        /// Global_Fun_Web.UfEncodeStrLen with 16 before LogError is called. Returns true only when
        /// the call returns without throwing.
        /// </summary>
        public bool Archive(string inputKey, string messageSource, Exception exception, string data = null)
        {
            bool ret = false;
            try
            {
                string key = Global_Fun_Web.UfEncodeStrLen(inputKey, 16);
                string sEx = Global_Fun_Web.UfEncodeStrLen(ExceptionToXml(messageSource, exception, data),16);
                webServiceLicense.LogError(key, sEx);
                ret = true;
            }
            catch
            {
            }
            return ret;
        }
        /// <summary>
        /// Serializes the one-row dataset. Because every column is mapped as an attribute, the XML
        /// is a DATASET element holding one TabEx element with Source, Message and Data attributes.
        /// Returns null on any failure.
        /// </summary>
        protected string ExceptionToXml(string messageSource, Exception ex, string data = null)
        {
            string ret = null;
            try
            {
                DataSet ds = CreateDataSetException(messageSource, ex, data);
                using (StringWriter sw = new StringWriter())
                {
                    ds.WriteXml(sw);
                    sw.Flush();
                    ret = sw.ToString();
                }
            }
            catch
            {
            }
            return ret;
        }
        private static DataSet CreateDataSetException(string messageSource, Exception exception, string data)
        {
            DataSet ret = new DataSet("DATASET");
            try
            {
                DataTable ex = new DataTable("TabEx");
                ex.Columns.Add("Source");
                ex.Columns.Add("Message");
                ex.Columns.Add("Data");
                foreach (DataColumn col in ex.Columns)
                {
                    col.ColumnMapping = MappingType.Attribute;
                }
                DataRow cells = ex.NewRow();
                cells["Source"] = messageSource;
                // ToString keeps the type, stack trace and inner exceptions, not just the message.
                cells["Message"] = exception.ToString();
                cells["Data"] = data;
                ex.Rows.Add(cells);
                ret.Tables.Add(ex);
            }
            catch
            {
            }
            return ret;
        }
        /// <summary>
        /// Read once when the type is initialized. Together with GetAppName it forms the path
        /// Software\company\app\Settings under the current user.
        /// </summary>
        static string _companyName = Application.CompanyName;
        public static string GetAppName()
        {
            return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
        }
        public static string GetUserValueString(string valueName, string defaultValue)
        {
            string ret = defaultValue;
            // read user setting
            object value = GetUserValue(valueName, defaultValue);
            if (value != null)
            {
                ret = value.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Returns the stored value, or defaultValue when the key or the value is missing. On a
        /// failure, the caught exception object itself is returned in place of a value.
        /// </summary>
        public static object GetUserValue(string valueName, object defaultValue)
        {
            object ret = null;
            try
            {
                string appName = GetAppName();
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\" + _companyName + "\\" + appName + "\\Settings\\");
                if (key != null)
                {
                    ret = key.GetValue(valueName, defaultValue);
                }
                else
                {
                    ret = defaultValue;
                }
            }
            catch (Exception ex)
            {
                ret = ex;
            }
            return ret;
        }
        /// <summary>
        /// Creates the settings key if needed. A null value deletes the named value instead, which
        /// throws if that value does not exist. Errors are returned, not thrown.
        /// </summary>
        public static Exception SetUserValue(string valueName, object value)
        {
            Exception ret = null;
            try
            {
                string appName = GetAppName();
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + _companyName + "\\" + appName + "\\Settings\\");
                if (value != null)
                {
                    key.SetValue(valueName, value);
                }
                else
                {
                    key.DeleteValue(valueName);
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

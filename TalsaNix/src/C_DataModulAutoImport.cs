/*
 * Manages auto-import sets and the data that comes back from a remote service. Import-set rows are
 * loaded and saved through a connection cloned from the data module's connection. A BindingSource
 * exposes these rows to the UI, fills defaults into new rows and forwards position changes. Every
 * service call follows the same order: check the e-mail, open a new client at an address
 * downloaded from a configured URL, send the encrypted e-mail with a keyed hash of it, then close
 * the client in a finally block. Text or XML replies are turned into DataTables by
 * DataTableFromTxt, and TableCorrection renames single-letter XML columns to longer names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Microsoft.VisualBasic.FileIO;
using C_WebClient = SoldeDex.C_WebClient;

namespace TalsaNix
{
    public class C_DataModulAutoImport
    {
        /// <summary>
        /// Load clears and refills this same instance, so the binding source created in the
        /// constructor keeps pointing at current rows.
        /// </summary>
        private DataTable _dataTableAutoImport = new DataTable("TABLE_IMPORTSET");
        /// <summary>
        /// Only LoadImported fills this table. Its default query returns the columns with no rows.
        /// </summary>
        private DataTable _dataTableImported = new DataTable("TABLE_IMPORTED");
        /// <summary>
        /// The constructor replaces this list with four SIM_ columns. They are created without a
        /// table, so they carry only their names.
        /// </summary>
        private List<DataColumn> _targetColumns = new List<DataColumn>();
        private C_DataModul _dataModul;
        private BindingSource _bindingSourceAutoImport;
        /// <summary>
        /// Stays null when the constructor is given no data module.
        /// </summary>
        private DbConnection _dbConnection;
        /// <summary>
        /// Raised after a new row has received its defaults and before the binding source moves to
        /// that row.
        /// </summary>
        public event AddingNewEventHandler OnAddingNew;
        /// <summary>
        /// Relays the binding source's PositionChanged event, and is also raised directly after a
        /// row is added.
        /// </summary>
        public event EventHandler OnPositionChanged;
        /// <summary>
        /// Created again by OpenService on every service call and closed in that call's finally
        /// block.
        /// </summary>
        private ServiceReferenceUnsubscribe.ServiceClient _serviceUnsubscribe;

        /// <summary>
        /// Exceptions are shown through C_Exception instead of being thrown, so a constructor that
        /// fails partway still returns an instance.
        /// </summary>
        public C_DataModulAutoImport(C_DataModul dataModul)
        {
            try
            {
                _dataModul = dataModul;
                if (_dataModul != null)
                {
                    _dbConnection = C_DataModul.CloneDbConnection(dataModul.DbConnection);
                }
                // columns to be updated from sim records
                _targetColumns = new List<DataColumn>
                {
                    new DataColumn("SIM_SUBSCRIBER"),
                    new DataColumn("SIM_DATA"),
                    new DataColumn("SIM_DATE"),
                    new DataColumn("SIM_GUID")
                };
                // A null data member binds to the table's default view, which is why the AddingNew
                // handler can cast List to DataView.
                _bindingSourceAutoImport = new System.Windows.Forms.BindingSource(_dataTableAutoImport, null);
                _bindingSourceAutoImport.PositionChanged += _bindingSourceWebService_PositionChanged;
                _bindingSourceAutoImport.AddingNew += _bindingSourceWebService_AddingNew;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Closes the cloned connection. Any failure is swallowed, including the one caused by a
        /// connection that was never set.
        /// </summary>
        ~C_DataModulAutoImport()
        {
            try
            {
                _dbConnection.Close();
            }
            catch
            {
                return;
            }

        }
        public DbConnection DbConnection
        {
            get
            {
                return _dbConnection;
            }
            set
            {
                _dbConnection = value;
            }
        }

        /// <summary>
        /// Downloads a text file whose content is the service address and returns it trimmed. The
        /// starting literal is always replaced by the downloaded text, and a download error reaches
        /// the caller.
        /// </summary>
        public static string GetServiceURI()
        {
            string ret = "http://www.service-host.example/service/service.svc";
            using (WebClient client = new C_WebClient(20000, 2))
            {
                ret = client.DownloadString(Properties.Resources.UrlWebServiceFile);
            }
            if (!string.IsNullOrEmpty(ret))
            {
                // Strips line breaks, tabs and spaces from both ends, so a trailing newline in the
                // file does not become part of the endpoint address.
                ret = ret.Trim('\r', '\n', '\t', ' ');
            }
            return ret;
        }
        /// <summary>
        /// Builds a new client from the named binding configuration at the downloaded address.
        /// Errors are shown to the user rather than thrown, so callers go on with a client that may
        /// be null or not open.
        /// </summary>
        private void OpenService()
        {
            try
            {
                _serviceUnsubscribe = new ServiceReferenceUnsubscribe.ServiceClient("BasicHttpBinding_IService", GetServiceURI());
                // TimeSpan(0, 20, 0) is twenty minutes per operation.
                _serviceUnsubscribe.InnerChannel.OperationTimeout = new System.TimeSpan(0, 20, 0);
                _serviceUnsubscribe.Open();
             }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }

        }
        
        /// <summary>
        /// Result of AutoDetectFileType: delimited text or XML.
        /// </summary>
        public enum TFileType { txt, xml }
        public List<DataColumn> TargetColumns
        {
            get
            {
                return _targetColumns;
            }
            set
            {
                _targetColumns = value;
            }
        }
        /// <summary>
        /// Maps the localized display text of each import source to its code, web or txt. The
        /// BindingSource items are the dictionary's key/value pairs, for binding to a list control.
        /// </summary>
        public static BindingSource BindImportSource()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                {Properties.Resources.ImportSourceUsWeb,"web"},
                {Properties.Resources.ImportSourceTxt,"txt"}
            };
            return new BindingSource(dict, null);
        }
        /// <summary>
        /// Creates the row itself and hands it back through e.NewObject, so the binding source adds
        /// this prefilled row instead of building its own.
        /// </summary>
        internal void _bindingSourceWebService_AddingNew(object sender, AddingNewEventArgs e)
        {
            try
            {
                // AddNew on the view gives a pending row that joins the table only when its edit
                // is ended.
                DataRowView drv = ((DataView)(this._bindingSourceAutoImport.List)).AddNew();
                // New import sets get a random id from C_Functions.GetRandomId, type web, enabled
                // 1, IMP_ErrorBreak 0 and code page 1250.
                drv["IMP_GUIN"] = C_Functions.GetRandomId();
                drv["IMP_Type"] = "web";
                drv["IMP_Enabled"] = 1;
                drv["IMP_ErrorBreak"] = 0;
                drv["IMP_CodePage"] = 1250;
                e.NewObject = drv;
                if (OnAddingNew != null)
                {
                    OnAddingNew(sender, e);
                }
                // Moves to the new row, then raises OnPositionChanged directly so listeners are
                // notified even if setting Position raised no change event.
                _bindingSourceAutoImport.Position = _bindingSourceAutoImport.List.IndexOf(drv);
                _bindingSourceWebService_PositionChanged(sender, e);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void _bindingSourceWebService_PositionChanged(object sender, System.EventArgs e)
        {
            if (OnPositionChanged != null)
            {
                OnPositionChanged(sender, e);
            }
        }

        public DataTable DataTableAutoImport
        {
            get { return _dataTableAutoImport; }
            set { _dataTableAutoImport = value; }
        }
        public BindingSource BindingSourceAutoImport
        {
            get { return _bindingSourceAutoImport; }
            set { _bindingSourceAutoImport = value; }
        }
        /// <summary>
        /// Clears the table before filling it, so rows from an earlier query do not remain. The
        /// default query reads every import set, and exceptions pass to the caller unchanged.
        /// </summary>
        public DataTable Load(string sql = "Select * From Table_ImportSet")
        {
            _dataTableAutoImport.Clear();
            try
            {
                DbDataAdapter da = C_DataModul.CreateDataAdapter(sql, _dbConnection);
                da.Fill(_dataTableAutoImport);
            }
            catch
            {
                throw;
            }
            return _dataTableAutoImport;
        }

        public void Save(DataTable tableImportSet)
        {
            try
            {
                // The select matches no rows, so only its column shape matters. Update then writes
                // the pending added, changed and deleted rows of tableImportSet.
                DbDataAdapter da = C_DataModul.CreateDataAdapter("Select * From Table_ImportSet Where 0 = 1", _dbConnection);
                da.Update(tableImportSet);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The default query yields an empty table that has the columns of Table_Imported.
        /// </summary>
        public DataTable LoadImported(string sql = "Select * From Table_Imported Where 0 = 1")
        {
            _dataTableImported.Clear();
            try
            {
                DbDataAdapter da = C_DataModul.CreateDataAdapter(sql, _dbConnection);
                da.Fill(_dataTableImported);
            }
            catch
            {
                throw;
            }
            return _dataTableImported;
        }
        /// <summary>
        /// Computes an HMAC-MD5 of the ASCII bytes of data under a fixed ASCII key. The result is
        /// 16 bytes, returned as 32 uppercase hex characters. Every service call sends this value
        /// next to the encrypted e-mail.
        /// </summary>
        public static string GetHashCode(string data)
        {
            //Use input string to calculate MD5 hash
            string salt = "YOUR_HMAC_SALT";
            HMACMD5 hash = new HMACMD5() { Key = Encoding.ASCII.GetBytes(salt) };
            hash.ComputeHash(Encoding.ASCII.GetBytes(data));
            string hashCode = "";
            foreach (byte b in hash.Hash)
            {
                // X02 writes each byte as two uppercase hex digits; for example, the byte 10
                // becomes 0A.
                hashCode = hashCode + b.ToString("X02");
            }
            return hashCode;
        }
        /// <summary>
        /// Asks the service to send the password for the given e-mail. It passes the encrypted
        /// address, the two-letter code of the UI language and the address's hash, and passes
        /// changePassword through unchanged. Every failure, including an empty or malformed
        /// address, is rewrapped as a service-unavailable error whose inner exception holds the
        /// real cause.
        /// </summary>
        public string GetPassword(string email, bool changePassword = false)
        {
            string ret = null;
            try
            {
                if (string.IsNullOrEmpty(email))
                {
                    throw new Exception(Properties.Resources.EmailAddressRequired);
                }
                else
                {
                    try
                    {
                        // Called only so that a malformed address raises an exception; the result
                        // is discarded.
                        C_Functions.MailAddress(email, null, null, true);
                    }
                    catch
                    {
                        throw new Exception(Properties.Resources.WrongEmailFormat);
                    }
                }
                OpenService();
                ret = _serviceUnsubscribe.SendPassword(C_Encrypt256.EncryptRJ256(email), System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, GetHashCode(email), changePassword);
            }
            catch (Exception ex)
            {
                throw new Exception(Properties.Resources.AutorunServiceUnavailable, ex);
            }
            finally
            {
                try
                {
                    // Runs even when OpenService failed. Close then throws on a null client or a
                    // faulted channel, and that exception is ignored.
                    _serviceUnsubscribe.Close();
                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Downloads a list directly from a URL and decodes the body with the given encoding. An
        /// invalid URL makes the Uri constructor throw before any request is sent.
        /// </summary>
        public string GetList(string url, Encoding encoding)
        {
            string ret = null;
            Uri uri = new Uri(url);
            using (WebClient client = new C_WebClient(20000, 2))
            {
                client.Encoding = encoding;
                ret = client.DownloadString(uri);
            }
            return ret;
        }
        /// <summary>
        /// Checks the address the same way GetPassword does, but exceptions keep their own message
        /// here. The request asks for xml entries since one year before the current local time,
        /// with -1 as the last argument.
        /// </summary>
        public string GetList(string email, string password)
        {
            string ret = null;
            try
            {
                if (string.IsNullOrEmpty(email))
                {
                    throw new Exception(Properties.Resources.EmailAddressRequired);
                }
                else
                {
                    try
                    {
                        C_Functions.MailAddress(email, null, null, true);
                    }
                    catch
                    {
                        throw new Exception(Properties.Resources.WrongEmailFormat);
                    }
                }
                OpenService();
                // For example, called at noon on some day, the cutoff is noon on the same date one
                // year earlier.
                DateTime dateSince = DateTime.Now.AddYears(-1);
                if (_serviceUnsubscribe != null)
                {

                    ret = _serviceUnsubscribe.GetList(C_Encrypt256.EncryptRJ256(email), password, GetHashCode(email), dateSince, "xml", -1);

                }
            }
            catch
            {
                throw;
            }
            finally
            {
                try
                {
                    _serviceUnsubscribe.Close();
                }
                catch
                {
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads the XML returned by GetCount into a DataSet and returns its first table. Any
        /// failure, from validation to the service call, is swallowed and yields the empty
        /// Table_Count, so a caller cannot tell an error from an empty result.
        /// </summary>
        public DataTable GetCountTable(string emailList)
        {
            DataTable ret = new DataTable("Table_Count");
            try
            {
                string serviceInfo = GetCount(emailList);
                if (!string.IsNullOrEmpty(serviceInfo))
                {
                    DataSet dsServiceInfo = new DataSet();
                    // ReadXml infers the schema from the reply, so the returned columns depend
                    // entirely on the service's XML.
                    using (StringReader sr = new StringReader(serviceInfo)) { dsServiceInfo.ReadXml(sr); }
                    if (dsServiceInfo != null)
                    {
                        if (dsServiceInfo.Tables.Count > 0)
                        {
                            ret = dsServiceInfo.Tables[0];
                        }
                    }
                }
            }
            catch 
            {
            }
            return ret;
        }
        /// <summary>
        /// emailList is encrypted as one string. It is only checked for emptiness, not for address
        /// format as in the single-address methods.
        /// </summary>
        public string GetCount(string emailList)
        {
            string ret = null;
            try
            {
                if (string.IsNullOrEmpty(emailList))
                {
                    throw new Exception(Properties.Resources.EmailAddressRequired);
                }
                OpenService();
                if (_serviceUnsubscribe != null)
                {
                    ret = _serviceUnsubscribe.GetCount(C_Encrypt256.EncryptRJ256(emailList));
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                try
                {
                    _serviceUnsubscribe.Close();
                }
                catch
                {
                }
            }
            return ret;
        }
        /// <summary>
        /// Turns downloaded or file text into a table. It first detects XML versus delimited text
        /// and the delimiter, decodes the text with the given encoding, then either parses
        /// delimited rows through C_Csv or reads the XML into a DataSet. For delimited text, the
        /// first row is treated as a header when one of its cells reads addressid in any case.
        /// Otherwise the first two columns are named AddressId and Word.
        /// </summary>
        public DataTable DataTableFromTxt(string text, Encoding encoding, DataSet dsInfo = null, string delimiter = "\t")
        {
            DataTable ret = new DataTable("Table_Import");
            TFileType tFileType = TFileType.txt;
            string delim = delimiter;
            Encoding detectedEncoding = null;

            AutoDetectFileType(text, ref tFileType, ref delim);
            string s = ReadEncodedText(text, encoding, ref detectedEncoding);
            switch (tFileType)
            {
                case TFileType.txt:
                    if (string.IsNullOrEmpty(delim))
                    {
                        delim = "\t";
                    }
                    ret = C_Csv.ReadCsvFile(s, Encoding.UTF8, new string[] { delim }, 20, null, FieldType.Delimited);
                    try
                    {
                        // Rows[0] throws when nothing was parsed. The outer catch then returns the
                        // table without any renaming.
                        DataRow row = ret.Rows[0];
                        bool containsHeader = false;
                        foreach (DataColumn column in ret.Columns)
                        {
                            try
                            {
                                string cell = C_Functions.GetFieldValueString(row, column.ColumnName);
                                if (cell != null)
                                {
                                    // For example, a first row AddressId, Word, Date is recognized
                                    // as a header because its first cell lower-cases to addressid.
                                    if (cell.ToLower() == "addressid")
                                    {
                                        containsHeader = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        // remove headers
                        if (containsHeader)
                        {
                            try
                            {
                                // colMap stays true only if every header cell could be read. The
                                // header row is removed only then; otherwise it stays in the table
                                // as data.
                                bool colMap = true;
                                Dictionary<string,string> replaceCols = new Dictionary<string, string>();
                                foreach (DataColumn column in ret.Columns)
                                {
                                    try
                                    {
                                        string cell = C_Functions.GetFieldValueString(row, column.ColumnName);
                                        if (!string.IsNullOrEmpty(cell))
                                        {
                                            // Empty header cells are skipped, so those columns
                                            // keep their generated names.
                                            replaceCols.Add(column.ColumnName, cell);
                                        }
                                    }
                                    catch
                                    {
                                        colMap = false;
                                    }
                                }
                                // Rename columns
                                foreach (var kv in replaceCols)
                                {
                                    try
                                    {
                                        // Each rename is tried on its own. A duplicate header name
                                        // throws and leaves that one column unchanged while the
                                        // others are still renamed.
                                        ret.Columns[kv.Key].ColumnName = kv.Value;
                                    }
                                    catch
                                    {
                                    }
                                }
                                // remove header row
                                if (colMap)
                                {
                                    ret.Rows.RemoveAt(0);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        // rename only 1-2 columns
                        {
                            try
                            {
                                // With only one column, the second rename throws and only
                                // AddressId is applied.
                                ret.Columns[0].ColumnName = "AddressId";
                                ret.Columns[1].ColumnName = "Word";
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                    break;
                // The first XML table is the result. A service_info table is copied into dsInfo
                // after dsInfo's rows are cleared; the copy is needed because a DataTable can
                // belong to only one DataSet.
                case TFileType.xml:
                    DataSet ds = new DataSet();
                    using (Stream sm = C_Csv.StreamFromString(s))
                    {
                        ds.ReadXml(sm);
                        if (ds != null)
                        {
                            if (ds.Tables.Count > 0)
                            {
                                ret = ds.Tables[0];
                                if (dsInfo != null)
                                {
                                    if (ds.Tables.Contains("service_info"))
                                    {
                                        dsInfo.Clear();
                                        dsInfo.Tables.Add(ds.Tables["service_info"].Copy());
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Turns text into a stream with C_Csv.StreamFromString and reads it back through a
        /// StreamReader with byte-order-mark detection turned on, so a mark at the start overrides
        /// encoding. detectedEncoding receives the encoding the reader ended up using.
        /// </summary>
        static string ReadEncodedText(string text, Encoding encoding, ref Encoding detectedEncoding)
        {
            string ret = null;
            using (Stream sm = C_Csv.StreamFromString(text))
            {
                using (StreamReader sr = new StreamReader(sm, encoding, true))
                {
                    ret = sr.ReadToEnd();
                    detectedEncoding = sr.CurrentEncoding;
                }
            }
            return ret;
        }
        /// <summary>
        /// Asks C_Csv.AutoDetectDelimiter to pick among tab , ; # $ | * &lt; and &gt;. A pick of
        /// &lt; or &gt; means markup. For text, the delimiter is detected again from a set without
        /// angle brackets but with space and = added.
        /// </summary>
        static void AutoDetectFileType(string text, ref TFileType fileType, ref string delim)
        {
            string result = C_Csv.AutoDetectDelimiter(text, 20, "\t,;#$|*<>");
            if (result == "<" || result == ">")
            {
                fileType = TFileType.xml;
            }

            switch (fileType)
            {
                case TFileType.txt:
                    // autodetect delimiter
                    delim = C_Csv.AutoDetectDelimiter(text, 20, "\t,; #$|*=");
                    break;
                case TFileType.xml:
                    break;
            }
            // A leading < forces XML even when the delimiter test did not; delim keeps the value
            // it was given for text.
            if ((text != null) && (text.StartsWith("<")))
            {
                fileType = TFileType.xml;
            }
        }

        /// <summary>
        /// Renames the columns u, w, t and i to AddressId, Word, Date and RecordId in any table
        /// except one named service_info, compared case-insensitively. Each rename has its own try,
        /// so a clash with an existing column name skips only that rename.
        /// </summary>
        public static void TableCorrection(DataTable _tableSource)
        {
            if (_tableSource != null)
            {
                if (_tableSource.TableName.ToLower() != "service_info")   // table name check
                {
                    try
                    {
                        if (_tableSource.Columns.Contains("u"))
                        {
                            _tableSource.Columns["u"].ColumnName = "AddressId";
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (_tableSource.Columns.Contains("w"))
                        {
                            _tableSource.Columns["w"].ColumnName = "Word";
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (_tableSource.Columns.Contains("t"))
                        {
                            _tableSource.Columns["t"].ColumnName = "Date";
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (_tableSource.Columns.Contains("i"))
                        {
                            _tableSource.Columns["i"].ColumnName = "RecordId";
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}

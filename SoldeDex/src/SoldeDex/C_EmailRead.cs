/*
 * Reads incoming mail for a list of folders on a BackgroundWorker and passes each message not yet
 * known to subscribers through events; it also offers static checks of an account's incoming
 * connection. ReadEmailAccounts copies the folder list into a C_ReadEmailData and starts the
 * worker. The worker visits the folders in order, connecting over IMAP with MailKit or otherwise
 * over POP3, and asks OnMessageExists about each message. For unknown messages it raises
 * OnHeaderData with headers only, and fetches the body for OnMessageData only when a header
 * handler sets ProcessMessageBody or IsReturnBackMessage on the argument. The two TestConnection
 * methods sort a connection attempt into a TConnectionStatus and can report it in a message box.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using LumiSoft.Net.Mime;
using LumiSoft.Net.MIME;
using EasyEmailClient;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Search;
using MailKit.Security;
using MailKit;
using System.Windows.Forms;
using SoldeDex.Properties;

namespace SoldeDex
{

    /// <summary>
    /// Holds the events and the worker. One instance runs at most one read at a time, because a new
    /// request is dropped while the worker is busy.
    /// </summary>
    public class C_EmailRead
    {
        /// <summary>
        /// Result of TestConnection and TestConnectionLumiSoft. ConnectionOk means the client
        /// authenticated, NotAuthenticated means it connected but did not log in, NotConnected
        /// means no connection was made, and ConnectioError means the attempt threw.
        /// </summary>
        public enum TConnectionStatus
        {
            ConnectionOk,
            NotAuthenticated,
            NotConnected,
            ConnectioError
        }

        /// <summary>
        /// Argument handed to the worker: the folders to read, plus the cultures of the thread that
        /// created it.
        /// </summary>
        public class C_ReadEmailData
        {
            List<C_Folder> _folders;
            C_Email _email = new C_Email();
            /// <summary>
            /// Captured when the object is built, on the thread calling ReadEmailAccounts. DoWork
            /// applies them to the worker thread so that resource strings and formatting there
            /// follow the caller's culture.
            /// </summary>
            CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo _cultureUI = Thread.CurrentThread.CurrentUICulture;

            public C_ReadEmailData(List<C_Folder> folders)
            {
                _folders = folders;
            }

            public CultureInfo Culture
            {
                get
                {
                    return _culture;
                }
                set
                {
                    _culture = value;
                }
            }

            public CultureInfo CultureUI
            {
                get
                {
                    return _cultureUI;
                }
                set
                {
                    _cultureUI = value;
                }
            }

            public List<C_Folder> Folders
            {
                get
                {
                    return _folders;
                }
            }

            public C_Email Email
            {
                get
                {
                    return _email;
                }
            }
        }

        /// <summary>
        /// When raised from DoWork, this runs on the worker thread, not the UI thread, once for
        /// each unknown message, with header-only data. Handlers decide through the argument
        /// whether the body is fetched.
        /// </summary>
        public event ReadEmailDelegate OnHeaderData;

        /// <summary>
        /// Raised with the full MimeMessage after a header handler asked for the body. When raised
        /// from DoWork, it also runs on the worker thread.
        /// </summary>
        public event ReadEmailDelegate OnMessageData;

        public event EventHandler OnReadEmailsDoneIMAP;

        bool _processMessageBody;
        /// <summary>
        /// Folder the worker is reading. It is set at the start of each folder and is read by the
        /// forwarding handlers and passed to OnFolderFinish.
        /// </summary>
        C_Folder _currentFolder;
        string _protocol;

        /// <summary>
        /// Query sent through OnMessageExists before any data of a message is passed on. A handler
        /// sets Exists to true to skip that message.
        /// </summary>
        public class C_MessageExistsArgs
        {
            C_Email.AccountType _accountType;
            string _server;
            string _loginName;
            /// <summary>
            /// DoWork always passes 0 here, for both IMAP and POP3, so handlers can tell messages
            /// apart only by server, login name and MessageUid.
            /// </summary>
            long _folderUid;
            string _messageUid;
            bool _exists;
            Guid _downGuid = Guid.Empty;

            public C_MessageExistsArgs(C_Email.AccountType accountType, string server, string loginName, long folderUid, string messageUid)
            {
                _accountType = accountType;
                _server = server;
                _loginName = loginName;
                _folderUid = folderUid;
                _messageUid = messageUid;
            }

            public C_Email.AccountType AccountType
            {
                get
                {
                    return _accountType;
                }
            }

            public string Server
            {
                get
                {
                    return _server;
                }
            }
            
            /// <summary>
            /// Returns the stored name after it has been reduced by GetLoginName, not the raw value
            /// given to the constructor.
            /// </summary>
            public string LoginName
            {
                get
                {
                    return GetLoginName(_loginName);
                }
            }
            
            public long FolderUid
            {
                get
                {
                    return _folderUid;
                }
            }

            public string MessageUid
            {
                get
                {
                    return _messageUid;
                }
            }

            public Guid DownGuid
            {
                get
                {
                    return _downGuid;
                }
                set
                {
                    _downGuid = value;
                }
            }
            
            public bool Exists
            {
                get
                {
                    return _exists;
                }
                set
                {
                    _exists = value;
                }
            }

            public static string GetLoginName(string fullName)
            {
                if (fullName != null)
                {
                    fullName = fullName.ToLower();
                    int pos = fullName.IndexOf('@');
                    if (pos >= 0)
                    {
                        fullName = fullName.Substring(0, pos);
                    }
                }
                return fullName;
            }
        }

        /// <summary>
        /// Message data passed to the read events. DataType tells whether Message holds only
        /// headers or the whole message.
        /// </summary>
        public class EmailMessageEventArgs
        {
            string _messageUid;
            MimeKit.MimeMessage _message;
            MimeKit.HeaderList _header;
            C_Email.DataType _dataType;
            C_Email.AccountType _accountType = C_Email.AccountType.IMAP;

            /// <summary>
            /// Header-only form. The header list is written to a memory stream and parsed back, so
            /// Message becomes a MimeMessage that carries these headers and no body.
            /// </summary>
            public EmailMessageEventArgs(C_Email.AccountType accountType, string messageUid, MimeKit.HeaderList header)
            {
                _accountType = accountType;
                _messageUid = messageUid;
                _header = header;
                using (MemoryStream stream = new MemoryStream())
                {
                    _header.WriteTo(stream);
                    // Rewinds after the write; without this, Load would start reading at the end
                    // of the stream and get nothing.
                    stream.Position = 0;
                    _message = MimeKit.MimeMessage.Load(stream);
                }
                _dataType = C_Email.DataType.Header;
            }

            /// <summary>
            /// Full-message form. Header is taken from the message itself, so both properties
            /// describe the same data.
            /// </summary>
            public EmailMessageEventArgs(C_Email.AccountType accountType, string messageUid, MimeKit.MimeMessage message)
            {
                _accountType = accountType;
                _messageUid = messageUid;
                _message = message;
                _header = message.Headers;
                _dataType = C_Email.DataType.Message;
            }

            public C_Email.AccountType AccountType
            {
                get
                {
                    return _accountType;
                }
                set
                {
                    _accountType = value;
                }
            }

            public string MessageUid
            {
                get
                {
                    return _messageUid;
                }
                set
                {
                    _messageUid = value;
                }
            }
            public C_Email.DataType DataType
            {
                get
                {
                    return _dataType;
                }
                set
                {
                    _dataType = value;
                }
            }

            public MimeKit.MimeMessage Message
            {
                get
                {
                    return _message;
                }
                set
                {
                    _message = value;
                }
            }

            public MimeKit.HeaderList Header
            {
                get
                {
                    return _header;
                }
                set
                {
                    _header = value;
                }
            }

        }

        /// <summary>
        /// Wrapper passed to OnHeaderData and OnMessageData. Handlers write its flags back to steer
        /// what DoWork does next.
        /// </summary>
        public class C_ReadEmailArg
        {
            EmailMessageEventArgs _args;
            C_Folder _folder;
            bool _deleteEnabled;
            bool _processMessageBody;
            /// <summary>
            /// A header handler sets this to request the body even when ProcessMessageBody is
            /// false. DoWork does not copy it or ReturnBackEmail into the argument it builds for
            /// OnMessageData, so in that argument they read false and null.
            /// </summary>
            bool _isReturnBackMessage;
            string _returnBackEmail;

            public C_ReadEmailArg(C_Folder folder, EmailMessageEventArgs args, bool processMessageBody)
            {
                try
                {
                    _processMessageBody = processMessageBody;
                    _folder = folder;
                    _args = args;
                }
                catch
                {
                    ;
                }
            }

            public bool IsReturnBackMessage
            {
                get
                {
                    return _isReturnBackMessage;
                }
                set
                {
                    _isReturnBackMessage = value;
                }
            }

            public string ReturnBackEmail
            {
                get
                {
                    return _returnBackEmail;
                }
                set
                {
                    _returnBackEmail = value;
                }
            }

            public EmailMessageEventArgs Args
            {
                get
                {
                    return _args;
                }
                set
                {
                    _args = value;
                }
            }

            public C_Folder Folder
            {
                get
                {
                    return _folder;
                }
                set
                {
                    _folder = value;
                }
            }

            public bool DeleteEnabled
            {
                get
                {
                    return _deleteEnabled;
                }
                set
                {
                    _deleteEnabled = value;
                }
            }

            public bool ProcessMessageBody
            {
                get
                {
                    return _processMessageBody;
                }
                set
                {
                    _processMessageBody = value;
                }
            }

        }

        /// <summary>
        /// Signatures of the events below. Each event is invoked synchronously where it is raised,
        /// so a slow handler holds up the read loop.
        /// </summary>
        public delegate void ReadEmailDelegate(C_ReadEmailArg arg);
        public delegate void MessageExistDelegate(C_MessageExistsArgs args);
        public delegate void FolderChangedDelegate(C_Folder folder);
        /// <summary>
        /// DoWork passes null by ref and does not read the list back after the call.
        /// </summary>
        public delegate void FolderFinishDelegate(C_Folder folder, ref List<string> downloadMessagesUid);
        public delegate void FolderHeadsDelegate(C_Folder folder, ref List<string> downloadMessagesUid);
        public delegate void ExceptionDelegate(Exception ex);


        public event MessageExistDelegate OnMessageExists;
        public event FolderChangedDelegate OnFolderChanged;
        public event FolderHeadsDelegate OnFolderHeads;
        public event FolderFinishDelegate OnFolderFinish;
        public event ExceptionDelegate OnException;
        /// <summary>
        /// Runs DoWork on a thread-pool thread. Its completion and progress handlers do nothing.
        /// </summary>
        BackgroundWorker _backgroundWorkerReadMail;


        /// <summary>
        /// processMessageBody is only stored for the forwarding handlers. DoWork instead decides
        /// for each message from the flags that handlers set.
        /// </summary>
        public C_EmailRead(bool processMessageBody)
        {
            _processMessageBody = processMessageBody;
            _backgroundWorkerReadMail = new BackgroundWorker();
            _backgroundWorkerReadMail.DoWork += new System.ComponentModel.DoWorkEventHandler(_backgroundWorkerReadMail_DoWork);
            _backgroundWorkerReadMail.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_backgroundWorkerReadMail_RunWorkerCompleted);
            _backgroundWorkerReadMail.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(_backgroundWorkerReadMail_ProgressChanged);
            _backgroundWorkerReadMail.WorkerSupportsCancellation = true;
            _backgroundWorkerReadMail.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Forwards an exception to OnException subscribers. If there are none, the exception is
        /// dropped.
        /// </summary>
        public void ExceptionLog(Exception ex)
        {
            if (OnException != null) OnException(ex);
        }

        /// <summary>
        /// Starts reading the given folders in the background and returns at once. If a read is
        /// already running, the call does nothing: it raises no error and queues nothing.
        /// </summary>
        public void ReadEmailAccounts(List<C_Folder> folders)
        {
            if (!_backgroundWorkerReadMail.IsBusy)
            {
                // Copies the references into a new list, so the worker iterates its own list even
                // if the caller later changes theirs. The C_Folder objects themselves are still
                // shared.
                C_Folder[] foldersArray = new C_Folder[folders.Count];
                folders.CopyTo(foldersArray);
                List<C_Folder> foldersCopy = new List<C_Folder>();
                foreach (C_Folder folder in foldersArray) foldersCopy.Add(folder);
                // The cultures are captured here, on the calling thread, before the work moves to
                // the worker.
                var arg = new C_ReadEmailData(foldersCopy);
                _backgroundWorkerReadMail.RunWorkerAsync(arg);
            }
        }

        private void _backgroundWorkerReadMail_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void _backgroundWorkerReadMail_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Walks the folders in order. A failure in one folder is reported through OnException, and
        /// the loop goes on with the next folder.
        /// </summary>
        private void _backgroundWorkerReadMail_DoWork(object sender, DoWorkEventArgs e)
        {
            var readEmailData = e.Argument as C_ReadEmailData;
            if (readEmailData != null)
            {
                // BackgroundWorker threads come from the pool and do not take on the caller's
                // culture, so the culture is set here before any resource text is formatted.
                System.Threading.Thread.CurrentThread.CurrentCulture = readEmailData.Culture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = readEmailData.CultureUI;
            }

            foreach (var folder in readEmailData.Folders)
            {
                try
                {
                    // Set before OnFolderChanged so that handlers see the new folder.
                    _currentFolder = folder;
                    if (OnFolderChanged != null) OnFolderChanged(_currentFolder);
                    var acc = folder.Account;

                    if (acc.ServerTypeIncoming == C_Email.AccountType.IMAP)
                    {
                        using (MemoryStream mem = new MemoryStream())
                        {
                            {
                                using (var client = new ImapClient())
                                {
                                    // Connects and logs in with the account's incoming settings.
                                    // Any exception from this step is caught below, and the whole
                                    // folder is reported through OnException.
                                    C_MailKit.ImapAuthenticate(client,acc.ServerIncoming, acc.PortIncoming, acc.UseSslIncoming, acc.LoginName, acc.Password, acc.SslOption, acc.DomainIncoming);

                                    var mailFolder = client.GetFolder(folder.FullPath);
                                    // Opened read-only, so reading here does not change message
                                    // flags on the server.
                                    mailFolder.Open(FolderAccess.ReadOnly);
                                    // Visits every message in the folder. Known messages are
                                    // filtered out by OnMessageExists, not by the search.
                                    foreach (var uid in mailFolder.Search(SearchQuery.All))
                                    {
                                        MimeKit.HeaderList head = mailFolder.GetHeaders(uid);
                                        // Only the headers have been fetched at this point. The
                                        // body is downloaded later, and only when a handler asks
                                        // for it.
                                        C_MessageExistsArgs messageExists = new C_MessageExistsArgs(C_Email.AccountType.IMAP, acc.ServerIncoming, acc.LoginName, 0, uid.ToString());
                                        if (OnMessageExists != null) OnMessageExists(messageExists);
                                        // If no handler is attached, Exists stays false and every
                                        // message is passed on.
                                        if (!messageExists.Exists)
                                        {
                                            var readArgs = new EmailMessageEventArgs(C_Email.AccountType.IMAP, uid.ToString(), head);
                                            var readArg = new C_ReadEmailArg(folder, readArgs, false);
                                            if (OnHeaderData != null) OnHeaderData(readArg);
                                            // Non-short-circuit OR of the two flags a header
                                            // handler may set; either one triggers the full
                                            // download. For example, ProcessMessageBody false with
                                            // IsReturnBackMessage true still fetches the message.
                                            if (readArg.ProcessMessageBody | readArg.IsReturnBackMessage)
                                            {
                                                MimeKit.MimeMessage messageBody = mailFolder.GetMessage(uid);
                                                readArgs = new EmailMessageEventArgs(C_Email.AccountType.IMAP, uid.ToString(), messageBody);
                                                // A fresh argument is built here, so only
                                                // ProcessMessageBody carries over from the header
                                                // stage.
                                                readArg = new C_ReadEmailArg(folder, readArgs, readArg.ProcessMessageBody);
                                                if (OnMessageData != null) OnMessageData(readArg);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                    else
                    {
                        using (MemoryStream mem = new MemoryStream())
                        {
                            {
                                // The protocol log goes into a memory stream that is disposed when
                                // this folder is done.
                                using (var client = new Pop3Client(new ProtocolLogger(mem)))
                                {
                                    client.Connect(acc.ServerIncoming, acc.PortIncoming, acc.UseSslIncoming);
                                    client.Authenticate(acc.LoginName, acc.Password);
                                    // POP3 messages are addressed by index within this session.
                                    // The index i selects the headers and the body, while handlers
                                    // see the UID taken from this list.
                                    var lisUid = client.GetMessageUids();
                                    for (int i = 0; i < lisUid.Count; i++)
                                    {
                                        MimeKit.HeaderList head = client.GetMessageHeaders(i);
                                        // Uses the account's incoming type here, whereas the IMAP
                                        // branch passes IMAP directly.
                                        C_MessageExistsArgs messageExists = new C_MessageExistsArgs(acc.ServerTypeIncoming, acc.ServerIncoming, acc.LoginName, 0, lisUid[i].ToString());
                                        if (OnMessageExists != null) OnMessageExists(messageExists);
                                        if (!messageExists.Exists)
                                        {
                                            var readArgs = new EmailMessageEventArgs(acc.ServerTypeIncoming, lisUid[i].ToString(), head);
                                            var readArg = new C_ReadEmailArg(folder, readArgs, false);
                                            if (OnHeaderData != null) OnHeaderData(readArg);
                                            if (readArg.ProcessMessageBody | readArg.IsReturnBackMessage)
                                            {
                                                MimeKit.MimeMessage messageBody = client.GetMessage(i);
                                                readArgs = new EmailMessageEventArgs(acc.ServerTypeIncoming, lisUid[i].ToString(), messageBody);
                                                readArg = new C_ReadEmailArg(folder, readArgs, readArg.ProcessMessageBody);
                                                if (OnMessageData != null) OnMessageData(readArg);
                                            }
                                        }
                                    }
                                }

                            }
                        }


                    }


                    // Reached once per folder, after all its messages, and only if no exception
                    // occurred in that folder.
                    List<string> downloadMessagesUid = null;
                    if (OnFolderFinish != null) OnFolderFinish(_currentFolder, ref downloadMessagesUid);

                }
                catch (Exception ex)
                {
                    var ex2 = ex;
                    try
                    {
                        // Wraps the error in a localized message that names the account. If
                        // building that message fails, the original exception is logged instead.
                        ex2 = new Exception(string.Format(Resources.IncomingEmailException + " ", folder.Account.AccountNameFriendly), ex);
                    }
                    catch { }

                    ExceptionLog(ex2);
                }

            }
        }

        /// <summary>
        /// Disconnects a LumiSoft IMAP client if one is given and ignores any error, so the method
        /// can be used during cleanup.
        /// </summary>
        private static void CloseImapClient(LumiSoft.Net.IMAP.Client.IMAP_Client imapClient)
        {
            try
            {
                if (imapClient != null)
                {
                    imapClient.Disconnect();
                }
            }
            catch
            {
                ;
            }
        }
        /// <summary>
        /// Re-raises with the same sender and arguments.
        /// </summary>
        private void email_OnReadEmailsDoneIMAP(object sender, EventArgs e)
        {
            if (OnReadEmailsDoneIMAP != null) OnReadEmailsDoneIMAP(sender, e);
        }

        /// <summary>
        /// Wraps the data with the folder being read and the constructor's processMessageBody flag
        /// before passing it on.
        /// </summary>
        private void email_OnMessageData(EmailMessageEventArgs args)
        {
            if (OnMessageData != null)
            {
                C_ReadEmailArg readEmailArg = new C_ReadEmailArg(_currentFolder, args, _processMessageBody);
                OnMessageData(readEmailArg);
            }
        }

        private void email_OnHeaderData(EmailMessageEventArgs args)
        {
            if (OnHeaderData != null)
            {
                C_ReadEmailArg readEmailArg = new C_ReadEmailArg(_currentFolder, args, _processMessageBody);
                OnHeaderData(readEmailArg);
            }
        }

        /// <summary>
        /// True while a read started by ReadEmailAccounts is still running. During that time,
        /// further calls to ReadEmailAccounts are ignored.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _backgroundWorkerReadMail.IsBusy;
            }
        }

        /// <summary>
        /// Tests the account's incoming server with the LumiSoft clients obtained through C_Email.
        /// IMAP is chosen by ServerTypeIncoming, and any other type is tested as POP3.
        /// </summary>
        public static TConnectionStatus TestConnectionLumiSoft(C_Account account, bool showMessage = true)
        {
            TConnectionStatus result = TConnectionStatus.NotConnected;
            Exception ex = null;
            C_Email email = new C_Email();
            if (account.ServerTypeIncoming == C_Email.AccountType.IMAP)
            {
                LumiSoft.Net.IMAP.Client.IMAP_Client client = null;
                try
                {
                    client = email.ConnectClientIMAP(account, false);
                    // Being authenticated counts as full success. The client is disconnected at
                    // once because this is only a test.
                    if (client != null && client.IsAuthenticated)
                    {
                        client.Disconnect();
                        result = TConnectionStatus.ConnectionOk;
                    }
                    else if (client != null)
                    {
                        // A client that is connected but not logged in counts as a credentials
                        // problem, not a connection failure.
                        if (client.IsConnected)
                        {
                            client.Disconnect();
                            result = TConnectionStatus.NotAuthenticated;
                        }
                        else
                        {
                            result = TConnectionStatus.NotConnected;
                        }
                    }
                    else
                    {
                        result = TConnectionStatus.NotConnected;
                    }
                }
                catch (Exception exc)
                {
                    // The exception is kept so that the error case can show it below.
                    result = TConnectionStatus.ConnectioError;
                    ex = exc;
                }
                finally
                {

                    // Cleanup runs whatever happened above and swallows its own errors, so they
                    // cannot replace the result.
                    try
                    {
                        if (client != null)
                        {
                            if (client.IsConnected) client.Disconnect();
                            client.Dispose();
                        }
                    }
                    catch { }
                }
            }
            else
            {
                LumiSoft.Net.POP3.Client.POP3_Client client = null;
                try
                {
                    client = email.ConnectClientPOP3(account, false);
                    if (client != null && client.IsAuthenticated)
                    {
                        client.Disconnect();
                        result = TConnectionStatus.ConnectionOk;
                    }
                    else if (client != null)
                    {
                        if (client.IsConnected)
                        {
                            client.Disconnect();
                            result = TConnectionStatus.NotAuthenticated;
                        }
                        else
                        {
                            result = TConnectionStatus.NotConnected;
                        }
                    }
                    else
                    {
                        result = TConnectionStatus.NotConnected;
                    }
                }
                catch (Exception exc)
                {
                    result = TConnectionStatus.ConnectioError;
                    ex = exc;
                }
                finally
                {

                    try
                    {
                        if (client != null)
                        {
                            if (client.IsConnected) client.Disconnect();
                            client.Dispose();
                        }
                    }
                    catch { }
                }
            }
            // Reporting is optional, and any error while showing the message is ignored, so the
            // status is returned in every case.
            try
            {
                if (showMessage == true)
                {
                    switch (result)
                    {
                        case TConnectionStatus.ConnectionOk:
                            MessageBox.Show(Resources.ConnectionOk);
                            break;
                        case TConnectionStatus.NotAuthenticated:
                            MessageBox.Show(Resources.ConnectionNotAuthenticated);
                            break;
                        case TConnectionStatus.NotConnected:
                            MessageBox.Show(Resources.ConnectionNotConnected);
                            break;
                        case TConnectionStatus.ConnectioError:
                            // Only this case has an exception to show; the other cases show fixed
                            // resource texts.
                            C_Exception.ShowException(ex);
                            break;
                    }
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Sorts results the same way as TestConnectionLumiSoft, but uses MailKit clients from
        /// C_EmailMailKit.
        /// </summary>
        public static TConnectionStatus TestConnection(C_Account account, bool showMessage = true)
        {
            TConnectionStatus result = TConnectionStatus.NotConnected;
            Exception ex = null;
            C_EmailMailKit mailKit = new C_EmailMailKit();
            if (account.ServerTypeIncoming == C_Email.AccountType.IMAP)
            {
                ImapClient client = null;
                try
                {
                    client = mailKit.ConnectClientIMAP(account, false);
                    if (client != null && client.IsAuthenticated)
                    {
                        // Disconnect(true) sends the protocol's logout command before closing the
                        // connection.
                        client.Disconnect(true);
                        result = TConnectionStatus.ConnectionOk;
                    }
                    else if (client != null)
                    {
                        if (client.IsConnected)
                        {
                            client.Disconnect(true);
                            result = TConnectionStatus.NotAuthenticated;
                        }
                        else
                        {
                            result = TConnectionStatus.NotConnected;
                        }
                    }
                    else
                    {
                        result = TConnectionStatus.NotConnected;
                    }
                }
                catch (Exception exc)
                {
                    result = TConnectionStatus.ConnectioError;
                    ex = exc;
                }
                finally
                {

                    try
                    {
                        if (client != null)
                        {
                            if (client.IsConnected) client.Disconnect(true);
                            client.Dispose();
                        }
                    }
                    catch { }
                }
            }
            else
            {
                Pop3Client client = null;
                try
                {
                    client = mailKit.ConnectClientPOP3(account, false);
                    if (client != null && client.IsAuthenticated)
                    {
                        client.Disconnect(true);
                        result = TConnectionStatus.ConnectionOk;
                    }
                    else if (client != null)
                    {
                        if (client.IsConnected)
                        {
                            client.Disconnect(true);
                            result = TConnectionStatus.NotAuthenticated;
                        }
                        else
                        {
                            result = TConnectionStatus.NotConnected;
                        }
                    }
                    else
                    {
                        result = TConnectionStatus.NotConnected;
                    }
                }
                catch (Exception exc)
                {
                    result = TConnectionStatus.ConnectioError;
                    ex = exc;
                }
                finally
                {

                    try
                    {
                        if (client != null)
                        {
                            if (client.IsConnected) client.Disconnect(true);
                            client.Dispose();
                        }
                    }
                    catch { }
                }
            }
            // Same optional report as in TestConnectionLumiSoft, with errors swallowed the same
            // way.
            try
            {
                if (showMessage == true)
                {
                    switch (result)
                    {
                        case TConnectionStatus.ConnectionOk:
                            MessageBox.Show(Resources.ConnectionOk);
                            break;
                        case TConnectionStatus.NotAuthenticated:
                            MessageBox.Show(Resources.ConnectionNotAuthenticated);
                            break;
                        case TConnectionStatus.NotConnected:
                            MessageBox.Show(Resources.ConnectionNotConnected);
                            break;
                        case TConnectionStatus.ConnectioError:
                            C_Exception.ShowException(ex);
                            break;
                    }
                }
            }
            catch { }
            return result;
        }
    }
}

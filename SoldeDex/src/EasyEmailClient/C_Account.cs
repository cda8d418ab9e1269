/*
 * Holds one mail account's settings and live connection state, and keeps its IMAP or POP3 client
 * connected. The settings sit in plain fields behind properties. The constructor gives a
 * C_AccountSynchroManager and a C_Folders a reference back to this account. Connect reuses or
 * rebuilds the client chosen by ServerTypeIncoming, and for IMAP it reads the inbox status. The
 * StatusInboxIMAP setter compares that status with the last snapshot and posts a full-synchro or
 * notify request to the synchro manager. Failures on the IMAP reconnect path are stored in
 * Exception and Exeptions instead of being thrown, and Disconnect drops the client so the next
 * Connect builds a new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using LumiSoft.Net.IMAP;
using LumiSoft.Net.IMAP.Client;
using LumiSoft.Net.TCP;
using LumiSoft.Net.POP3.Client ;
using LumiSoft.Net.POP3;
using MimeKit;
using LumiSoft.Net.SMTP;
using LumiSoft.Net.Mime;
using MailKit.Security;


namespace EasyEmailClient
{
    public class C_Account
    {
        /// <summary>
        /// Per-account helper whose ConnectClientPOP3 and ConnectClientIMAP build the clients used
        /// by Connect.
        /// </summary>
        C_Email email = new C_Email();
        private string _serverIncoming = string.Empty;
        private string _serverOutgoing = string.Empty;
        private C_Email.AccountType _serverTypeIncoming = C_Email.AccountType.IMAP;
        private int _portIncoming = 110;
        private int _portOutgoing = 25;
        private bool _useSslIncoming;
        private bool _useSslOutgoing;
        private C_Email.AuthenticationMethod _authenticationMethod;
        private DataRowState _rowState = DataRowState.Unchanged;
        private string _accountName = string.Empty;
        private string _loginName = string.Empty;
        private string _password = string.Empty;
        private string _userName = string.Empty;
        private string _organization = string.Empty;
        private bool _enableReceiving = true;
        private string _emailAddress = string.Empty;
        private string _emailReplay = string.Empty;
        private C_NotifyPanel _notifyPanel = new C_NotifyPanel();
        private object _accounts;
        private bool _isDefaultAccount = true;
        /// <summary>
        /// Starts true, so the first StartSynchro runs in QuickSynchro mode and queues a full
        /// synchro; nothing in this class or the synchro manager sets it back to false.
        /// </summary>
        private bool _firstTime= true;
        /// <summary>
        /// Current error: the Exception setter overwrites it with the latest value, while Connect's
        /// IMAP path stores only the first failure of a round.
        /// </summary>
        private Exception _Exception;
        private string _loginNameOutgoing;
        private string _passwordOutgoing;
        /// <summary>
        /// Error list for the current round; Connect replaces it with a new empty list, and both
        /// the Exception setter and Connect's catch append to it.
        /// </summary>
        private List<Exception> _exeptions = new List<Exception>();
        /// <summary>
        /// Milliseconds between time-triggered full synchros: 300000 ms is five minutes, added to
        /// DateTimeSynchroAll in StartSynchro.
        /// </summary>
        private int _checkFolderInterval = 300000;
        private int _notifyMessageLimit = 50;
        private DateTime _dateTimeUpdated = DateTime.Now;
        /// <summary>
        /// Starts at construction time, so apart from the FirstTime and request-counter triggers,
        /// the first time-based full synchro falls one CheckFolderInterval after the account is
        /// created.
        /// </summary>
        private DateTime _dateTimeSynchroAll = DateTime.Now;
        private int[] _unreadMessagesImap ;
        /// <summary>
        /// Starts true, so IsSynchroRequest is true before StartSynchro has run; each StartSynchro
        /// call then sets it.
        /// </summary>
        private bool _synchronizeAllMessages = true;
        private bool _authenticationOutgoing;
        private C_Email.AutenticationTypeOutgoing _autenticationTypeOutgoing;
        private C_Email.EncryptionType _encryptionType;
        private bool _rememberPassword;
        private bool _rememberPasswordOutgoing;
        private int _newEmailCount;
        private bool _blockUnsecureContent = true;
        private int _serverUnseenCount;
        private int _serverMessagesCount;
        private DataRow _row;
        private C_Folders _folders;
        private C_AccountSynchroManager _accountSynchroManager;
        private BackgroundWorker _backgroundWorker;
        private bool _showNotConnected = true;
        private Exception _testConnectionException;
        private bool _isLive;
        private IMAP_Client _imapClient;
        private POP3_Client _pop3Client;
        /// <summary>
        /// Latest inbox STATUS result and the baseline it is compared with; the baseline is
        /// replaced on the first non-null value and afterwards only when the first entry's counters
        /// change.
        /// </summary>
        private IMAP_r_u_Status[] _statusInboxIMAP;
        private IMAP_r_u_Status[] _statusInboxIMAP_Old;
        private bool _isConnected;
        private bool _isAuthenticated;
        private bool _leaveDeletedMessages;
        private int _notConnectionCounter;
        private int _portIncomingAuto = 110;
        private SecureSocketOptions _sslOption = SecureSocketOptions.Auto;

        /// <summary>
        /// The synchro manager and the folders both receive this instance, so they exist from
        /// construction on and the request properties below can use AccountSynchroManager without a
        /// null check.
        /// </summary>
        public C_Account()
        {
            _accountSynchroManager = new C_AccountSynchroManager(this);
            _notifyPanel.WarningColor = Color.Teal;
            _folders = new C_Folders(this);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the worker is attached to an account
        /// that is already wired.
        /// </summary>
        public C_Account(BackgroundWorker backGroundWorker)
            :this()
        {
            _backgroundWorker = backGroundWorker;
        }

        public bool IsSynchroRequest
        {
            get
            {
                // True when the manager holds a pending full-synchro count, or when the last
                // StartSynchro chose full synchronisation.
                return AccountSynchroManager.IsSynchroRequest || SynchronizeAllMessages;
            }
        }

        public bool ShowNotConnected
        {
            get { return _showNotConnected; }
            set { _showNotConnected = value; }
        }

        public bool NewEmailArrived
        {
            get
            {
                // True as soon as any folder reports new messages; false when there are no folders
                // or none is flagged.
                bool emailArrived = false;
                try
                {
                    if (_folders != null)
                    {
                        foreach (var folder in _folders.Values)
                        {
                            if (folder.NewMessagesArrived)
                            {
                                emailArrived = true;
                                break;
                            }

                        }
                    }
                }
                catch
                {
                    // Any exception while reading the folders is reported as new mail instead of
                    // being passed on.
                    emailArrived = true;
                }
                return emailArrived;
            }
        }

        public Exception TestConnectionException
        {
            get { return _testConnectionException; }
            set { _testConnectionException = value; }
        }

        public bool LeaveDeletedMessages
        {
            get { return _leaveDeletedMessages; }
            set { _leaveDeletedMessages = value; }
        }

        public int NotConnectionCounter
        {
            get { return _notConnectionCounter; }
            set { _notConnectionCounter = value; }
        }

        public bool IsNotifyRequest
        {
            get
            {
                return AccountSynchroManager.IsNotifyRequest;
            }
        }

        public BackgroundWorker BackgroundWorker
        {
            get { return _backgroundWorker; }
            set { _backgroundWorker = value; }
        }
        
        public bool IsLive
        {
            get { return _isLive; }
            set { _isLive = value; }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
            set { _isAuthenticated = value; }
        }

        public int PortIncomingAuto
        {
            get { return _portIncomingAuto; }
            set { _portIncomingAuto = value; }
        }
       
        public IMAP_Client ImapClient
        {
            get { return _imapClient; }
            set { _imapClient = value; }
        }
        
        public POP3_Client Pop3Client
        {
            get { return _pop3Client; }
            set { _pop3Client = value; }
        }

        public bool BlockUnsecureContent
        {
            get { return _blockUnsecureContent; }
            set { _blockUnsecureContent = value; }
        }

        public IMAP_r_u_Status[] StatusInboxIMAP
        {
            get
            {
                return _statusInboxIMAP;
            }
            set
            {
                _statusInboxIMAP = value;
                // A null assignment only stores null and keeps the previous baseline, so the next
                // non-null status is compared with that baseline rather than treated as the first
                // one.
                if (_statusInboxIMAP != null)
                {
                    if (_statusInboxIMAP_Old != null)
                    {
                        try
                        {
                            // Only the first entry is compared; an empty array throws
                            // IndexOutOfRangeException here, which the empty catch swallows
                            // without posting a request.
                            IMAP_r_u_Status status = _statusInboxIMAP[0];
                            IMAP_r_u_Status statusOld = _statusInboxIMAP_Old[0];

                            // A change in any of these four counters, e.g. MessagesCount going
                            // from 120 to 121, posts a notify request and makes the new status the
                            // baseline; identical counters post nothing.
                            if (status.MessagesCount != statusOld.MessagesCount ||
                                status.UnseenCount != statusOld.UnseenCount ||
                                status.UidNext != statusOld.UidNext ||
                                status.RecentCount != statusOld.RecentCount)
                            {
                                AccountSynchroManager.NotifyRequest();
                                _statusInboxIMAP_Old = _statusInboxIMAP;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // First status seen: there is no baseline yet, so a full synchro is
                        // requested and this status becomes the baseline.
                        AccountSynchroManager.SynchroRequest();
                        _statusInboxIMAP_Old = _statusInboxIMAP;
                    }
                }
            }
        }

        public bool SynchronizeAllMessages
        {
            get { return _synchronizeAllMessages; }
            set { _synchronizeAllMessages = value; }
        }

        public DateTime DateTimeSynchroAll
        {
            get { return _dateTimeSynchroAll; }
            set { _dateTimeSynchroAll = value; }
        }

        public DateTime DateTimeUpdated
        {
            get { return _dateTimeUpdated; }
            set { _dateTimeUpdated = value; }
        }
       
        public int CheckFolderInterval
        {
            get { return _checkFolderInterval; }
            set { _checkFolderInterval = value; }
        }
        public int NotifyMessageLimit
        {
            get { return _notifyMessageLimit; }
            set { _notifyMessageLimit = value; }
        }
        
        public C_AccountSynchroManager AccountSynchroManager
        {
            get { return _accountSynchroManager; }
            set { _accountSynchroManager = value; }
        }
         
        public string AccountNameFriendly
        {
            get
            {
                // If DomainIncomingShortName is null, string concatenation treats it as empty, so
                // the text then starts with " (".
                return DomainIncomingShortName + " (" + C_Messages.GetLoginName(LoginNameToLower)+ ")";
            }

        }

        public bool IsLoggedIn
        {
            get
            {
                // An empty password still counts; only a null password or a null or empty login
                // name makes this false.
                return _password != null && !string.IsNullOrEmpty(_loginName);
            }
        }

        public C_Folders Folders
        {
            get { return _folders; }
            set { _folders = value; }
        }

        public bool FirstTime
        {
            get { return _firstTime; }
            set { _firstTime = value; }
        }

        public int ServerMessagesCount
        {
            get { return _serverMessagesCount; }
            set { _serverMessagesCount = value; }
        }

        public C_Email.AutenticationTypeOutgoing AutenticationTypeOutgoing
        {
            get { return _autenticationTypeOutgoing; }
            set { _autenticationTypeOutgoing = value; }
        }

        public bool RememberPasswordOutgoing
        {
            get { return _rememberPasswordOutgoing; }
            set { _rememberPasswordOutgoing = value; }
        }

        public bool IsDefaultAccount
        {
            get { return _isDefaultAccount; }
            set { _isDefaultAccount = value; }
        }

        public int[] UnreadMessagesImap
        {
            get { return _unreadMessagesImap; }
            set { _unreadMessagesImap = value; }
        }

        public Exception Exception
        {
            get { return _Exception; }
            set
            {
                // Every assignment, null included, is also appended to Exeptions; Connect clears
                // both through the fields, which adds nothing to the list.
                _Exception = value; _exeptions.Add(value);
            }
        }

        public List<Exception> Exeptions
        {
            get { return _exeptions; }
            set { _exeptions = value; }
        }

        public C_NotifyPanel NotifyPanel
        {
            get { return _notifyPanel; }
            set { _notifyPanel = value; }
        }

        public int NewEmailCount
        {
            get { return _newEmailCount; }
            set { _newEmailCount = value; }
        }

        public int ServerUnseenCount
        {
            get { return _serverUnseenCount; }
            set { _serverUnseenCount = value; }
        }

        public int Id
        {
            get
            {
                // Returns -1 without a bound row, and 0 when the Id column text does not parse
                // (TryParse leaves i at 0), e.g. a DBNull value whose text is empty.
                if (Row != null)
                {
                    int i = 0;
                    int.TryParse(Row["Id"].ToString(), out i);
                    return i;
                }
                return -1;
            }
        }

        public DataRow Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public DataRowState RowState
        {
            get { return _rowState; }
            set { _rowState = value; }
        }

        public object Accounts
        {
            get { return _accounts; }
            set { _accounts = value; }
        }

        public string LoginNameOutgoing
        {
            get { return _loginNameOutgoing; }
            set { _loginNameOutgoing = value; }
        }

        public string PasswordOutgoing
        {
            get { return _passwordOutgoing; }
            set { _passwordOutgoing = value; }
        }

        public string EmailReplay
        {
            get
            {
                return _emailReplay;
            }
            set
            {
                _emailReplay = value;
            }
        }
        public C_Email.EncryptionType EncryptionType
        {
            get { return _encryptionType; }
            set { _encryptionType = value; }
        }

        public bool AuthenticationOutgoing
        {
            get { return _authenticationOutgoing; }
            set { _authenticationOutgoing = value; }
        }
       
        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            set
            {
                _emailAddress = value;
            }
        }

        public bool RememberPassword
        {
            get { return _rememberPassword; }
            set { _rememberPassword = value; }
        }

        public C_Email.AccountType ServerTypeIncoming
        {
            get
            {
                return _serverTypeIncoming;
            }
            set
            {
                _serverTypeIncoming = value;
            }
        }

        public bool EnableReceiving
        {
            get
            {
                return _enableReceiving;
            }
            set
            {
                _enableReceiving = value;
            }
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        public string AccountName
        {
            get
            {
                return _accountName;
            }
            set
            {
                _accountName = value;
            }
        }

        public string Organization
        {
            get
            {
                return _organization;
            }
            set
            {
                _organization = value;
            }
        }

        public string ServerIncoming
        {
            get
            {
                return _serverIncoming;
            }
            set
            {
                _serverIncoming = value;
            }
        }

        public string ServerIncomingToLower
        {
            get
            {
                // Returns an empty string instead of throwing when the server name is null.
                if (_serverIncoming != null)
                {
                    return _serverIncoming.ToLower();
                }
                return string.Empty;
            }
        }

        public string ServerOutgoing
        {
            get
            {
                return _serverOutgoing;
            }
            set
            {
                _serverOutgoing = value;
            }
        }

        public int PortIncoming
        {
            get
            {
                return _portIncoming;
            }
            set
            {
                _portIncoming = value;
            }
        }

        public int PortOutgoing
        {
            get
            {
                return _portOutgoing;
            }
            set
            {
                _portOutgoing = value;
            }
        }

        public string LoginName
        {
            get
            {
                return _loginName;
            }
            set
            {
                _loginName = value;
            }
        }

        public string LoginNameToLower
        {
            get
            {
                // Returns an empty string instead of throwing when the login name is null;
                // LoginNameToLowerShort below does the same.
                if (_loginName != null)
                {
                    return _loginName.ToLower();
                }
                return string.Empty;
            }
        }

        public string LoginNameToLowerShort
        {
            get
            {
                if (_loginName != null)
                {
                    return C_Messages.GetLoginName(_loginName.ToLower());
                }
                return string.Empty;
            }
        }
        
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public bool UseSslIncoming
        {
            get
            {
                return _useSslIncoming;
            }
            set
            {
                _useSslIncoming = value;
            }
        }

        public bool UseSslOutgoing
        {
            get
            {
                return _useSslOutgoing;
            }
            set
            {
                _useSslOutgoing = value;
            }
        }

        public C_Email.AuthenticationMethod AuthenticationMethod
        {
            get
            {
                return _authenticationMethod;
            }
            set
            {
                _authenticationMethod = value;
            }
        }
       
        /// <summary>
        /// Reduces a host name to its middle label with a capital first letter, returning null when
        /// it cannot.
        /// </summary>
        public static string GetDomainShorName(string serverAddress)
        {
            try
            {
                if (serverAddress != null)
                {
                    // Drops everything up to and including the first dot; with no dot, IndexOf
                    // gives -1, so adding 1 keeps the whole string.
                    string srv = serverAddress.Substring(serverAddress.IndexOf('.') + 1);
                    // Cuts at the last remaining dot: "mail.example.com" becomes "example.com",
                    // then "example", finally "Example". With fewer than two dots, LastIndexOf
                    // returns -1, Substring throws, and the catch makes the method return null.
                    srv = srv.Substring(0, srv.LastIndexOf('.'));
                    srv = srv.ToLower();
                    if (srv.Length > 0)
                    {
                        // Capitalises only the first character; the rest stays lower case.
                        srv = srv[0].ToString().ToUpper() + srv.Substring(1);
                    }
                    return srv;
                }
            }
            catch
            {               
            }
            // Reached for a null address or after any exception.
            return null;
            
        }

        public static string GetDomain(string serverAddress)
        {
            try
            {
                if (serverAddress != null)
                {
                    // "mail.example.com" gives "example.com"; an address without a dot is returned
                    // whole, since IndexOf's -1 plus 1 is 0.
                    return serverAddress.Substring(serverAddress.IndexOf('.') + 1);
                }
            }
            catch
            {
            }
            return null;
        }

        public string DomainIncomingShortName
        {
            get
            {
                return GetDomainShorName(_serverIncoming);
            }
        }

        public string DomainIncoming
        {
            get
            {
                return GetDomain(_serverIncoming);
            }
        }

        public SecureSocketOptions  SslOption
        {
            get { return _sslOption; }
            set { _sslOption = value; }
        }

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range text, which the caller cannot
        /// tell apart from a real 0.
        /// </summary>
        public static int StrToInt(string intStr)
        {
            int nr = 0;
            int.TryParse(intStr, out nr);
            return nr;
        }

        public void CheckPassword()
        {

        }

        public void Connect()
        {
            // Resets the error state through the fields, so the Exception setter does not log a
            // null entry.
            _Exception = null;
            _exeptions = new List<Exception>();
            if (ServerTypeIncoming == C_Email.AccountType.POP3)
            {
                // This branch has no try/catch, so anything thrown while building or closing the
                // POP3 client reaches the caller.
                if (Pop3Client == null)
                {
                    Pop3Client = email.ConnectClientPOP3(this, true);
                }
                else if (!Pop3Client.IsConnected || !Pop3Client.IsAuthenticated)
                {
                    Pop3Client.Disconnect();
                    Pop3Client = email.ConnectClientPOP3(this, true);
                }
            }
            else
            {
                if (ImapClient == null)
                {
                    // A freshly built IMAP client is not probed, so this path reads no status and
                    // posts no synchro request.
                    ImapClient = email.ConnectClientIMAP(this, true);
                }
                else
                {
                    string folder = "inbox";

                    try
                    {
                        try
                        {
                            // Reading the inbox status doubles as a liveness check; assigning
                            // through StatusInboxIMAP may post a synchro or notify request.
                            StatusInboxIMAP = ImapClient.FolderStatus(folder);
                        }
                        catch
                        {
                            // A failed probe closes the link, so the check below sees IsConnected
                            // false and rebuilds the client.
                            if (ImapClient.IsConnected )
                            {
                                ImapClient.Disconnect();
                            }
                        }
                        if (!ImapClient.IsConnected || !ImapClient.IsAuthenticated )
                        {
                            if (ImapClient.IsConnected)
                            {
                                ImapClient.Disconnect();
                            }
                            // Rebuilds the client and reads the status again, so the new session
                            // sets or compares the baseline at once.
                            ImapClient = email.ConnectClientIMAP(this, true);
                            StatusInboxIMAP = ImapClient.FolderStatus(folder);
                        }
                    }
                    catch (Exception exc)
                    {
                        // Keeps the first failure as the account's error, while every failure goes
                        // into the list.
                        if (_Exception == null)
                        {
                            _Exception = exc;
                        }
                        _exeptions.Add(exc);
                    }
                }
            }
        }

        public void Disconnect()
        {
            if (ServerTypeIncoming == C_Email.AccountType.POP3)
            {
                if (Pop3Client != null)
                {
                    // Errors while closing are swallowed; if Disconnect throws, the Pop3Client
                    // reference is left in place.
                    try
                    {
                        if (Pop3Client.IsConnected )
                        {
                            Pop3Client.Disconnect();
                        }
                        // Dropping the reference makes the next Connect build a new client.
                        Pop3Client = null;
                    }
                    catch
                    {
                    }
                }
                else if (ImapClient != null)
                {
                    try
                    {
                        if (ImapClient.IsConnected )
                        {
                            ImapClient.Disconnect();
                        }
                        ImapClient = null;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // This branch has no try/catch: an exception from Disconnect propagates and leaves
                // ImapClient set.
                if (ImapClient != null)
                {
                    if (ImapClient.IsConnected )
                    {
                        ImapClient.Disconnect();
                    }
                    ImapClient = null;
                }
            }
        }
    }
}

/*
 * Represents one mail folder of an account as a plain state object. Nearly every member is a
 * private field behind a get/set property. The three server header lists have getters only, so
 * callers refill the same instances instead of replacing them. The two server UID arrays and the
 * UID-keyed collections start empty, so code can count or iterate them before any synchronisation.
 * The POP3 message list is the one collection that starts as null. Counters, flags and lists are
 * only stored here; the synchronisation code that sets and reads them keeps them consistent.
 */
using System.Collections.Generic;
using LumiSoft.Net.POP3.Client;

namespace EasyEmailClient
{
    /// <summary>
    /// One mail folder of an account: its place on the server, the counters and message lists of
    /// the server and the local store, and the state of its synchronisation.
    /// </summary>
    public class C_Folder
    {
        private C_Account _account;
        private C_Folder _parentFolder;
        private long _folderId;
        private string _fullPath;
        private char _delimiter;
        private string _attributesStr;
        /// <summary>
        /// A folder built by the constructor counts as a server folder until FolderType is
        /// assigned.
        /// </summary>
        private C_Folders.FolderType _folderType = C_Folders.FolderType.SERVER;
        private bool _autoGenerUid;
        private bool _deleteMessageAfterRead;
        private bool _folderServerDataValid;
        private bool _newMessagesArrived;
        private bool _synchronizationNeeded;
        private int _headersCount;
        private int _messagesCount;
        private int _messagesCountClient;
        private int _messagesCountServer;
        private int _unseenCountClient;
        private int _unseenCountServer;
        private long _uidNextServer;
        /// <summary>
        /// Both UID arrays start as zero-length arrays, so reading Length before the first
        /// synchronisation gives 0 instead of throwing.
        /// </summary>
        private int[] _serverMessages = new int[0];
        private int[] _serverMessagesQuick = new int[0];
        /// <summary>
        /// Unlike the other collections, this list has no initial value and stays null until
        /// ServerMessagesPOP3 is assigned, so readers must check it for null.
        /// </summary>
        private List<POP3_ClientMessage> _serverMessagesPOP3;
        /// <summary>
        /// Holds UIDs as strings, matching the string keys of the UID-keyed lists below.
        /// </summary>
        private List<string> _deletedMessageUid = new List<string>();
        /// <summary>
        /// The four SortedList fields are keyed by UID string and kept in the order of the default
        /// string comparer, not in numeric UID order. For example, "10" sorts before "9".
        /// </summary>
        private SortedList<string, MessageInfo> _folderClientInfos = new SortedList<string, MessageInfo>();
        /// <summary>
        /// This field and the two after it are created once and exposed without setters, so each
        /// keeps its identity for the whole life of the folder.
        /// </summary>
        private SortedList<string, MessageInfo> _serverHeads = new SortedList<string, MessageInfo>();
        private SortedList<string, MessageInfo> _serverHeadsArrived = new SortedList<string, MessageInfo>();
        private SortedList<string, MessageInfo> _serverHeadsUpdateFlag = new SortedList<string, MessageInfo>();

        /// <summary>
        /// The attributes (e.g. \HasNoChildren, \Inbox) are kept as one comma separated string.
        /// </summary>
        public C_Folder(C_Account account, C_Folder parentFolder, int folderIndex, long folderId, string fullPath, string fullPathFriendly, char delimiter, string[] attributes)
        {
            // Account and parent are stored by reference, so later changes made through either
            // object are seen through this folder.
            _account = account;
            _parentFolder = parentFolder;
            _folderId = folderId;
            _fullPath = fullPath;
            _delimiter = delimiter;
            // A null attribute array gives the empty string. Otherwise the names are joined with
            // commas, so { "\HasNoChildren", "\Inbox" } becomes "\HasNoChildren,\Inbox".
            _attributesStr = attributes == null ? string.Empty : string.Join(",", attributes);
        }

        public C_Account Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public C_Folder ParentFolder
        {
            get { return _parentFolder; }
            set { _parentFolder = value; }
        }

        public long FolderId
        {
            get { return _folderId; }
            set { _folderId = value; }
        }

        public string FullPath
        {
            get { return _fullPath; }
            set { _fullPath = value; }
        }

        public char Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        public string AttributesStr
        {
            get { return _attributesStr; }
            set { _attributesStr = value; }
        }

        public C_Folders.FolderType FolderType
        {
            get { return _folderType; }
            set { _folderType = value; }
        }

        public bool AutoGenerUid
        {
            get { return _autoGenerUid; }
            set { _autoGenerUid = value; }
        }

        public bool DeleteMessageAfterRead
        {
            get { return _deleteMessageAfterRead; }
            set { _deleteMessageAfterRead = value; }
        }

        /// <summary>
        /// The plain flags below start false and the counters start 0 until the synchronisation
        /// code sets them.
        /// </summary>
        public bool FolderServerDataValid
        {
            get { return _folderServerDataValid; }
            set { _folderServerDataValid = value; }
        }

        public bool NewMessagesArrived
        {
            get { return _newMessagesArrived; }
            set { _newMessagesArrived = value; }
        }

        public bool SynchronizationNeeded
        {
            get { return _synchronizationNeeded; }
            set { _synchronizationNeeded = value; }
        }

        public int HeadersCount
        {
            get { return _headersCount; }
            set { _headersCount = value; }
        }

        public int MessagesCount
        {
            get { return _messagesCount; }
            set { _messagesCount = value; }
        }

        public int MessagesCountClient
        {
            get { return _messagesCountClient; }
            set { _messagesCountClient = value; }
        }

        public int MessagesCountServer
        {
            get { return _messagesCountServer; }
            set { _messagesCountServer = value; }
        }

        public int UnseenCountClient
        {
            get { return _unseenCountClient; }
            set { _unseenCountClient = value; }
        }

        public int UnseenCountServer
        {
            get { return _unseenCountServer; }
            set { _unseenCountServer = value; }
        }

        public long UidNextServer
        {
            get { return _uidNextServer; }
            // The UID is kept as a long, while the UID arrays above hold int values.
            set { _uidNextServer = value; }
        }

        /// <summary>
        /// UIDs of all messages of the folder on the IMAP server.
        /// </summary>
        public int[] ServerMessages
        {
            get { return _serverMessages; }
            // The setter accepts null, which replaces the empty default, so code reading the array
            // after an assignment cannot count on it being non-null.
            set { _serverMessages = value; }
        }

        /// <summary>
        /// The newest ServerMessages, newest first, read in quick synchronisation.
        /// </summary>
        public int[] ServerMessagesQuick
        {
            get { return _serverMessagesQuick; }
            set { _serverMessagesQuick = value; }
        }

        public List<POP3_ClientMessage> ServerMessagesPOP3
        {
            get { return _serverMessagesPOP3; }
            // Returns null until a list has been assigned.
            set { _serverMessagesPOP3 = value; }
        }

        public List<string> DeletedMessageUid
        {
            get { return _deletedMessageUid; }
            // Replacing the list drops every UID collected in the old one.
            set { _deletedMessageUid = value; }
        }

        /// <summary>
        /// Messages of the folder in the local store, by UID.
        /// </summary>
        public SortedList<string, MessageInfo> FolderClientInfos
        {
            get { return _folderClientInfos; }
            // Unlike the server header lists, the local list can be replaced as a whole.
            set { _folderClientInfos = value; }
        }

        /// <summary>
        /// Every header the server returned in this pass, by UID.
        /// </summary>
        public SortedList<string, MessageInfo> ServerHeads
        {
            // Callers add and remove entries on the returned instance, because there is no setter
            // to swap it.
            get { return _serverHeads; }
        }

        /// <summary>
        /// Headers of messages not yet in the local store, by UID.
        /// </summary>
        public SortedList<string, MessageInfo> ServerHeadsArrived
        {
            get { return _serverHeadsArrived; }
        }

        /// <summary>
        /// Headers of stored messages whose flags are to be updated, by UID.
        /// </summary>
        public SortedList<string, MessageInfo> ServerHeadsUpdateFlag
        {
            get { return _serverHeadsUpdateFlag; }
        }
    }
}

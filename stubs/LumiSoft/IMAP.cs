// Stand-in for LumiSoft.Net's IMAP response and flag types (an outside library no registry serves):
// plain holders for what IMAP_Client reads from MailKit.
namespace LumiSoft.Net.IMAP
{
    public enum IMAP_Flags_SetType
    {
        Add,
        Remove,
        Replace
    }

    /// <summary>
    /// One STATUS reply; FolderUid is the folder's UIDVALIDITY.
    /// </summary>
    public class IMAP_r_u_Status
    {
        string _folderName;
        int _messagesCount;
        int _recentCount;
        long _uidNext;
        long _folderUid;
        int _unseenCount;

        public IMAP_r_u_Status(string folderName, int messagesCount, int recentCount, long uidNext, long folderUid, int unseenCount)
        {
            _folderName = folderName;
            _messagesCount = messagesCount;
            _recentCount = recentCount;
            _uidNext = uidNext;
            _folderUid = folderUid;
            _unseenCount = unseenCount;
        }

        public int MessagesCount { get { return _messagesCount; } }
        public int RecentCount { get { return _recentCount; } }
        public long UidNext { get { return _uidNext; } }
        public long FolderUid { get { return _folderUid; } }
        public int UnseenCount { get { return _unseenCount; } }
    }

    /// <summary>
    /// One LIST reply.
    /// </summary>
    public class IMAP_r_u_List
    {
        string _folderName;
        char _hierarchyDelimiter;
        string[] _folderAttributes;

        public IMAP_r_u_List(string folderName, char hierarchyDelimiter, string[] folderAttributes)
        {
            _folderName = folderName;
            _hierarchyDelimiter = hierarchyDelimiter;
            _folderAttributes = folderAttributes;
        }

        public string FolderName { get { return _folderName; } }
        public char HierarchyDelimiter { get { return _hierarchyDelimiter; } }
        public string[] FolderAttributes { get { return _folderAttributes; } }
    }
}

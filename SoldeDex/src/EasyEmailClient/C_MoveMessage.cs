/*
 * Describes one queued server operation: a source folder, a target folder, a message UID, an
 * expunge choice and a command that starts as MoveMessage. IsTrashFolder and IsInboxFolder are
 * worked out case-insensitively from the source folder's attribute text at construction and again
 * each time Folder is assigned. MoveMessagesOnServer uses them to choose between moving, flagging
 * and deleting.
 */
using System;
using System.Windows.Forms;

namespace EasyEmailClient
{
    public class C_MoveMessage
    {
        C_Folder _folder;
        C_Folder _toFolder;
        string _messageUid;
        bool _isTrashFolder;
        bool _isInboxFolder;
        bool _expunge;

        public enum TMessageCommand
        {
            Undefined,
            MoveMessage,
            CopyMessage
        }
        /// <summary>
        /// The constructor takes no command, so a copy must set MessageCommand afterwards.
        /// </summary>
        TMessageCommand _messageCommand = TMessageCommand.MoveMessage;

        public C_MoveMessage(C_Folder folder, C_Folder toFolder, string messageUid, bool expunge)
        {
            _folder = folder;
            _toFolder = toFolder;
            _messageUid = messageUid;
            _expunge = expunge;
            // A substring test, so an attribute text such as "\\HasNoChildren \\Trash" counts as
            // trash. The folder and its AttributesStr must not be null.
            _isTrashFolder = folder.AttributesStr.ToLower().Contains("\\trash");
            _isInboxFolder = folder.AttributesStr.ToLower().Contains("\\inbox"); ;
        }

        public C_Folder Folder
        {
            get { return _folder; }
            set
            {
                _folder = value;
                _isTrashFolder = _folder.AttributesStr.ToLower().Contains("\\trash");
                _isInboxFolder = _folder.AttributesStr.ToLower().Contains("\\inbox");
            }
        }

        public TMessageCommand MessageCommand
        {
            get { return _messageCommand; }
            set { _messageCommand = value; }
        }

        /// <summary>
        /// A value set here holds only until Folder is assigned again.
        /// </summary>
        public bool IsTrashFolder
        {
            get { return _isTrashFolder; }
            set { _isTrashFolder = value; }
        }

        public bool IsInboxFolder
        {
            get { return _isInboxFolder; }
            set { _isInboxFolder = value; }
        }
        public C_Folder ToFolder
        {
            get { return _toFolder; }
            set { _toFolder = value; }
        }

        public string MessageUid
        {
            get { return _messageUid; }
            set { _messageUid = value; }
        }

        public bool Expunge
        {
            get { return _expunge; }
            set { _expunge = value; }
        }
    }

}

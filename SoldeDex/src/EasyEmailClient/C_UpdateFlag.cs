/*
 * Holds one requested change to a message's IMAP flags: the folder, the message UID, the flags
 * text and the set type telling how those flags are applied. It only stores these values, and
 * nothing in it sends the change anywhere.
 */
using System;
using LumiSoft.Net.IMAP;
namespace EasyEmailClient
{
    public class C_UpdateFlag
    {

        private C_Folder _folder = null;
        private String _messageUid = null;
        private String _flagsStr = null;
        /// <summary>
        /// The Add default matters only at field initialization, because the sole constructor
        /// always overwrites it with the caller's value.
        /// </summary>
        private IMAP_Flags_SetType _setType = IMAP_Flags_SetType.Add;


        public C_UpdateFlag(C_Folder folder, String messageUid, IMAP_Flags_SetType setType, String flagsStr)
        {
            _folder = folder;
            _messageUid = messageUid;
            _flagsStr = flagsStr;
            _setType = setType;


        }

        public IMAP_Flags_SetType SetType
        {
            get { return _setType; }
            set { _setType = value; }
        }

        public C_Folder Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }

        public String MessageUid
        {
            get { return _messageUid; }
            set { _messageUid = value; }
        }

        public String FlagsStr
        {
            get { return _flagsStr; }
            set { _flagsStr = value; }
        }
    }
}

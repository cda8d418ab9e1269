/*
 * Talks to mail servers for one account at a time over IMAP or POP3, delivering downloaded
 * messages through events rather than return values. Header and message fetches raise OnHeaderData
 * and OnMessageData with an EmailMessageEventArgs built by NewArgsIMAP. That helper parses the raw
 * bytes, converts the zero-based message index to a one-based sequence number and turns the flags
 * into backslash-prefixed strings. GetHeadersIMAP and GetMessagesIMAP work on the client's
 * currently selected folder, so a folder must be selected first, for example by
 * GetAllMessagesIMAP. Folder, flag and delete operations each open their own connection through
 * ConnectClientIMAP or ConnectClientPOP3 and disconnect when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LumiSoft.Net.IMAP;
using LumiSoft.Net.IMAP.Client;
using LumiSoft.Net.Mail;
using LumiSoft.Net.POP3.Client;
using MailKit;
using MailKit.Search;
using MimeKit;

namespace EasyEmailClient
{
    /// <summary>
    /// IMAP and POP3 operations of an account: connecting, folders, message headers and messages
    /// (raised through OnHeaderData and OnMessageData), flags, moving, copying and deleting.
    /// </summary>
    public class C_Email
    {
        public enum AccountType
        {
            POP3,
            IMAP
        }

        public enum DataType
        {
            Header,
            Message
        }

        public enum AuthenticationMethod
        {
            TEXT,
            APOP
        }

        public enum AutenticationTypeOutgoing
        {
            None,
            Plain,
            Login
        }

        public enum EncryptionType
        {
            None,
            SSL,
            TLS
        }

        /// <summary>
        /// A message (or only its header) as read from the server.
        /// </summary>
        public class EmailMessageIncoming
        {
            Mail_Message _mime;
            /// <summary>
            /// Stays UTF-8 when the data has no text part or the first text part names no charset
            /// encoding.
            /// </summary>
            Encoding _messageEncoding = Encoding.UTF8;

            public EmailMessageIncoming(byte[] data)
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    MimeMessage message = MimeMessage.Load(stream);
                    _mime = new Mail_Message(message);
                    // Only the first text body part sets the encoding; a header-only download has
                    // no body parts, so it keeps UTF-8.
                    TextPart text = message.BodyParts.OfType<TextPart>().FirstOrDefault();
                    if (text != null && text.ContentType.CharsetEncoding != null)
                    {
                        _messageEncoding = text.ContentType.CharsetEncoding;
                    }
                }
            }

            public Mail_Message Mime
            {
                get { return _mime; }
            }

            public Encoding MessageEncoding
            {
                get { return _messageEncoding; }
            }
        }

        public class EmailMessageEventArgs
        {
            AccountType _accountType;
            DataType _dataType;
            string _messageUid;
            int _currentSeqNo;
            EmailMessageIncoming _email;
            DateTime _internalDate;
            /// <summary>
            /// Empty rather than null by default; NewArgsIMAP always replaces it with the message's
            /// flags.
            /// </summary>
            string[] _flags = new string[0];

            public EmailMessageEventArgs(AccountType accountType, DataType dataType, string messageUid, int currentSeqNo, byte[] data, DateTime internalDate)
            {
                _accountType = accountType;
                _dataType = dataType;
                _messageUid = messageUid;
                _currentSeqNo = currentSeqNo;
                // The raw bytes are parsed into an EmailMessageIncoming as soon as the args are
                // created, before any handler sees them.
                _email = new EmailMessageIncoming(data);
                _internalDate = internalDate;
            }

            public AccountType AccountType
            {
                get { return _accountType; }
            }

            public DataType DataType
            {
                get { return _dataType; }
            }

            public string MessageUid
            {
                get { return _messageUid; }
            }

            public int CurrentSeqNo
            {
                get { return _currentSeqNo; }
            }

            public EmailMessageIncoming Email
            {
                get { return _email; }
            }

            public DateTime InternalDate
            {
                get { return _internalDate; }
            }

            public string[] Flags
            {
                get { return _flags; }
                set { _flags = value; }
            }
        }

        public delegate void EmailMessageHandler(EmailMessageEventArgs args);

        public event EmailMessageHandler OnHeaderData;
        public event EmailMessageHandler OnMessageData;
        public event EventHandler OnReadEmailsDoneIMAP;

        public IMAP_Client ConnectClientIMAP(C_Account account, bool throwException)
        {
            return C_EmailMailKit.ConnectClientIMAP(new IMAP_Client(), account, throwException);
        }

        public POP3_Client ConnectClientPOP3(C_Account account, bool throwException)
        {
            return C_EmailMailKit.ConnectClientPOP3(new POP3_Client(), account, throwException);
        }

        /// <summary>
        /// Selects the folder and returns the UIDs of all its messages, oldest first.
        /// </summary>
        public int[] GetAllMessagesIMAP(IMAP_Client imapClient, string folderFullPath)
        {
            imapClient.SelectFolder(folderFullPath);
            return imapClient.GetFolder(folderFullPath).Search(SearchQuery.All).Select(uid => (int)uid.Id).ToArray();
        }

        /// <summary>
        /// Raises OnHeaderData for each message UID of the selected folder.
        /// </summary>
        public void GetHeadersIMAP(IMAP_Client imapClient, int[] messageUids)
        {
            // Looks the folder up by the selected folder's Name, so SelectFolder must have been
            // called on this client beforehand.
            IMailFolder folder = imapClient.GetFolder(imapClient.SelectedFolder.Name);
            IList<UniqueId> uids = messageUids.Select(uid => new UniqueId((uint)uid)).ToList();
            // An empty UID list returns before any fetch, so no event is raised.
            if (uids.Count == 0) return;

            foreach (IMessageSummary summary in folder.Fetch(uids, MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.InternalDate | MessageSummaryItems.Headers))
            {
                byte[] header;
                using (MemoryStream stream = new MemoryStream())
                {
                    // Only the header block is serialised, so the resulting EmailMessageIncoming
                    // has no body and its MessageEncoding stays UTF-8.
                    summary.Headers.WriteTo(stream);
                    header = stream.ToArray();
                }
                if (OnHeaderData != null) OnHeaderData(NewArgsIMAP(DataType.Header, summary, header));
            }
        }

        /// <summary>
        /// Downloads the messages of the selected folder given as a comma list of UIDs (uid true) or
        /// sequence numbers, raises OnMessageData for each and then OnReadEmailsDoneIMAP.
        /// </summary>
        public void GetMessagesIMAP(IMAP_Client imapClient, string messages, bool uid)
        {
            IMailFolder folder = imapClient.GetFolder(imapClient.SelectedFolder.Name);
            IList<IMessageSummary> summaries;
            // With uid true the numbers are server UIDs. Otherwise they are one-based sequence
            // numbers shifted to zero-based indexes, so "1,3" fetches indexes 0 and 2.
            if (uid)
                summaries = folder.Fetch(ParseUids(messages), MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.InternalDate);
            else
                summaries = folder.Fetch(ParseNumbers(messages).Select(n => n - 1).ToList(), MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.InternalDate);

            foreach (IMessageSummary summary in summaries)
            {
                byte[] data;
                // Each message is read fully into a byte array before the event is raised, so
                // handlers get the complete raw message.
                using (Stream message = folder.GetStream(summary.UniqueId))
                using (MemoryStream stream = new MemoryStream())
                {
                    message.CopyTo(stream);
                    data = stream.ToArray();
                }
                if (OnMessageData != null) OnMessageData(NewArgsIMAP(DataType.Message, summary, data));
            }
            // Raised once after the loop, even when no message was fetched.
            if (OnReadEmailsDoneIMAP != null) OnReadEmailsDoneIMAP(this, EventArgs.Empty);
        }

        public void CreateFolderIMAP(C_Account account, string fullPath)
        {
            using (IMAP_Client client = ConnectClientIMAP(account, true))
            {
                // The new folder is created under the root of the first personal namespace.
                IMailFolder parent = client.GetFolder(client.PersonalNamespaces[0]);
                parent.Create(fullPath, true);
                client.Disconnect();
            }
        }

        public void DeleteFolderIMAP(C_Account account, string fullPath)
        {
            using (IMAP_Client client = ConnectClientIMAP(account, true))
            {
                client.GetFolder(fullPath).Delete();
                client.Disconnect();
            }
        }

        public void RenameFolderIMAP(C_Account account, string fullPath, string newFullPath)
        {
            using (IMAP_Client client = ConnectClientIMAP(account, true))
            {
                IMailFolder folder = client.GetFolder(fullPath);
                // Splits the new path at its last separator. With separator '/', "Archive/Old"
                // gives pos 7, parent "Archive" and name "Old". A path without a separator gives
                // pos -1, the personal namespace root as parent and the whole path as the name.
                int pos = newFullPath.LastIndexOf(folder.DirectorySeparator);
                IMailFolder newParent = pos < 0 ? client.GetFolder(client.PersonalNamespaces[0]) : client.GetFolder(newFullPath.Substring(0, pos));
                folder.Rename(newParent, newFullPath.Substring(pos + 1));
                client.Disconnect();
            }
        }

        public void MoveMessagesIMAP(C_Folder folder, string toFolderFullPath, string messages, bool uid, bool expunge)
        {
            DoMessagesIMAP(folder, messages, uid, expunge, (mailFolder, client, uids) => mailFolder.MoveTo(uids, client.GetFolder(toFolderFullPath)));
        }

        public void CopyMessagesIMAP(C_Folder folder, string toFolderFullPath, string messages, bool uid, bool expunge)
        {
            DoMessagesIMAP(folder, messages, uid, expunge, (mailFolder, client, uids) => mailFolder.CopyTo(uids, client.GetFolder(toFolderFullPath)));
        }

        public void StoreMessageFlagsIMAP(C_Folder folder, bool uid, string messages, IMAP_Flags_SetType setType, string flagsStr, bool expunge = false)
        {
            MessageFlags flags = MessageFlags.None;
            List<string> keywords = new List<string>();
            // Flags may be separated by commas or spaces; empty pieces are skipped.
            foreach (string flag in flagsStr.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MessageFlags systemFlag;
                // A backslash name that matches a MessageFlags member, ignoring case, becomes a
                // system flag. Everything else is stored as a keyword, including a backslash name
                // that matches no member. For example, "\Seen, \flagged $Label" gives Seen |
                // Flagged plus the keyword "$Label".
                if (flag.StartsWith("\\") && Enum.TryParse(flag.Substring(1), true, out systemFlag))
                    flags |= systemFlag;
                else
                    keywords.Add(flag);
            }
            // Add and Remove map directly; any other set type replaces the existing flags.
            StoreAction action = setType == IMAP_Flags_SetType.Add ? StoreAction.Add : setType == IMAP_Flags_SetType.Remove ? StoreAction.Remove : StoreAction.Set;
            // Silent asks the server not to report the resulting flags back for each message.
            DoMessagesIMAP(folder, messages, uid, expunge, (mailFolder, client, uids) => mailFolder.Store(uids, new StoreFlagsRequest(action, flags, keywords) { Silent = true }));
        }

        public void DeleteMessageIMAP(C_Folder folder, bool uid, string messages, bool expunge)
        {
            // Deleting only adds \Deleted; the messages disappear when expunge is true or the
            // folder is expunged later.
            StoreMessageFlagsIMAP(folder, uid, messages, IMAP_Flags_SetType.Add, "\\Deleted", expunge);
        }

        /// <summary>
        /// Deletes the messages with the given UIDs from the POP3 mailbox of the folder's account.
        /// </summary>
        public void DeleteMessagesPOP3(C_Folder folder, List<string> messageUids)
        {
            using (POP3_Client client = ConnectClientPOP3(folder.Account, true))
            {
                // POP3 sequence numbers are one-based, so 1 is subtracted before DeleteMessage;
                // messages whose UID is not in the list are left alone.
                foreach (POP3_ClientMessage message in client.Messages)
                {
                    if (messageUids.Contains(message.UID))
                        client.DeleteMessage(message.SequenceNumber - 1);
                }
                client.Disconnect();
            }
        }

        /// <summary>
        /// Connects to the folder's account, selects the folder, runs the action on the messages and
        /// expunges if asked.
        /// </summary>
        void DoMessagesIMAP(C_Folder folder, string messages, bool uid, bool expunge, Action<IMailFolder, IMAP_Client, IList<UniqueId>> action)
        {
            using (IMAP_Client client = ConnectClientIMAP(folder.Account, true))
            {
                // The folder is selected before the UIDs are looked up and the action runs, on a
                // connection used for nothing else.
                client.SelectFolder(folder.FullPath);
                IMailFolder mailFolder = client.GetFolder(folder.FullPath);
                // Sequence numbers are first resolved to UIDs with a single fetch, so the action
                // always receives UIDs.
                IList<UniqueId> uids = uid ? ParseUids(messages) : mailFolder.Fetch(ParseNumbers(messages).Select(n => n - 1).ToList(), MessageSummaryItems.UniqueId).Select(s => s.UniqueId).ToList();
                action(mailFolder, client, uids);
                // Expunge runs after the action, so messages just flagged \Deleted in the same
                // call are removed too.
                if (expunge)
                    mailFolder.Expunge();
                client.Disconnect();
            }
        }

        static List<int> ParseNumbers(string messages)
        {
            // Pieces are trimmed and empty ones dropped, so " 3, 5,,7" gives 3, 5 and 7; a
            // non-numeric piece makes int.Parse throw.
            return messages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(m => int.Parse(m.Trim())).ToList();
        }

        static IList<UniqueId> ParseUids(string messages)
        {
            return ParseNumbers(messages).Select(m => new UniqueId((uint)m)).ToList();
        }

        static EmailMessageEventArgs NewArgsIMAP(DataType dataType, IMessageSummary summary, byte[] data)
        {
            // Index is zero-based, so adding 1 gives the sequence number; a missing internal date
            // becomes DateTime.MinValue.
            EmailMessageEventArgs args = new EmailMessageEventArgs(AccountType.IMAP, dataType, summary.UniqueId.Id.ToString(), summary.Index + 1, data,
                summary.InternalDate.HasValue ? summary.InternalDate.Value.DateTime : DateTime.MinValue);
            args.Flags = FlagsToStrings(summary);
            return args;
        }

        static string[] FlagsToStrings(IMessageSummary summary)
        {
            List<string> flags = new List<string>();
            if (summary.Flags.HasValue)
            {
                // Walks the MessageFlags members in declaration order, skipping None and
                // UserDefined. Each member that is set is emitted as its name with a leading
                // backslash, so Seen becomes "\Seen".
                foreach (MessageFlags flag in Enum.GetValues(typeof(MessageFlags)))
                {
                    if (flag != MessageFlags.None && flag != MessageFlags.UserDefined && (summary.Flags.Value & flag) == flag)
                        flags.Add("\\" + flag);
                }
            }
            // Keywords follow the system flags unchanged, without a backslash.
            flags.AddRange(summary.Keywords);
            return flags.ToArray();
        }
    }
}

/*
 * Keeps an in-memory DataSet with a "Messages" table and a "Folders" table, and turns folder rows
 * into C_Folder objects and TreeView nodes keyed by login, server and folder id. It also formats
 * address lists, attachment headers and HTML text, and builds SQL text for moving a message row to
 * another folder. MoveMessagesOnServer drains a queue of C_MoveMessage entries, groups
 * neighbouring entries that share account, command and folders, and sends each group to the server
 * through the shared C_Email instance. It raises OnMoveMessage to report progress. POP3 entries
 * are deleted instead of moved, because POP3 has no folders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.Web;
using EasyEmailClassLibrary;
using SoldeDex;
using LumiSoft.Net.Mail;
using LumiSoft.Net.MIME;
using System.Net.Mail;
using LumiSoft.Net.IMAP;
using System.Net.Mime;
using System.Drawing;

namespace EasyEmailClient
{
    /// <summary>
    /// Methods for managing message and folder tables and moving messages on the server.
    /// </summary>
    public class C_Messages
    {
        /// <summary>
        /// Built in the constructor; TableMessages reads its "Messages" table, and the DataSet
        /// property can replace it, including with null.
        /// </summary>
        DataSet dsMessages = null;
        /// <summary>
        /// Returned by TableMessages when dsMessages is null or has no "Messages" table.
        /// </summary>
        DataTable _tableMessages;
        /// <summary>
        /// Every server call in this class (IMAP move, copy and flag store, POP3 delete) goes
        /// through this one instance.
        /// </summary>
        C_Email email = new C_Email();
        C_Data _data = new C_Data();

        DateTime _dateTimeFolderUpdate = DateTime.Now;

        Queue<C_UpdateFlag> _updateFlagsQueue = new Queue<C_UpdateFlag>();
        Queue<C_UpdateFlag> _updateFlagsQueueTimer = new Queue<C_UpdateFlag>();
        /// <summary>
        /// MoveMessagesOnServer takes its queue as an argument, so callers decide whether this
        /// queue or another one is drained.
        /// </summary>
        Queue<C_MoveMessage> _moveMessagesQueue = new Queue<C_MoveMessage>();

        public Queue<C_UpdateFlag> UpdateFlagsQueue
        {
            get { return _updateFlagsQueue; }
            set { _updateFlagsQueue = value; }
        }

        public Queue<C_UpdateFlag> UpdateFlagsQueueTimer
        {
            get { return _updateFlagsQueueTimer; }
            set { _updateFlagsQueueTimer = value; }
        }

        public Queue<C_MoveMessage> MoveMessagesQueue
        {
            get { return _moveMessagesQueue; }
            set { _moveMessagesQueue = value; }
        }

        /// <summary>
        /// Comma-separated column list with spaces on both ends, so it can be joined to other SQL
        /// text directly; each name is a column of the Messages table built by
        /// CreateDataTableMessages.
        /// </summary>
        static string _fieldsMessages = " EmailFrom, Subject, Date, Id, ServerIncoming, LoginName, FolderId, MessageUid, Flags, Size, IsAttachment, Stat ";
        public static string FieldsMessages
        {
            get { return C_Messages._fieldsMessages; }
        }



        #region MoveMessagesQueue
        /// <summary>
        /// Progress payload for OnMoveMessage: Possition is the progress so far, MaxPossition the
        /// number of queued entries, and Folder the target folder, which is null in the first
        /// notification.
        /// </summary>
        public class MoveMessageArg
        {
            int _possition;
            int _maxPossition;
            C_Folder _folder;
            C_MoveMessage.TMessageCommand _messageCommand = C_MoveMessage.TMessageCommand.MoveMessage;

            public MoveMessageArg(C_MoveMessage.TMessageCommand messageCommand, int maxPossition, int possition, C_Folder folder)
            {
                _messageCommand=messageCommand;
                _maxPossition = maxPossition;
                _possition = possition;
                _folder = folder;
            }

            public C_MoveMessage.TMessageCommand MessageCommand
            {
                get { return _messageCommand; }
                set { _messageCommand = value; }
            }

            public int Possition
            {
                get { return _possition; }
                set { _possition = value; }
            }

            public int MaxPossition
            {
                get { return _maxPossition; }
                set { _maxPossition = value; }
            }

            public C_Folder Folder
            {
                get { return _folder; }
                set { _folder = value; }
            }          
        }
        /// <summary>
        /// Signature of the progress handler that MoveMessagesOnServer calls.
        /// </summary>
        public delegate void MoveMessageDelegate(MoveMessageArg arg);
        /// <summary>
        /// Raised once with command Undefined and position 0 before the queue is read, once after
        /// each flushed IMAP group, and once at the end with Possition equal to MaxPossition when
        /// at least one entry was read.
        /// </summary>
        public event MoveMessageDelegate OnMoveMessage;

        /// <summary>
        /// Handles one queue entry: an IMAP UID is moved to ToFolder or, when the source folder is
        /// a trash folder, flagged \Deleted, with the entry's Expunge value; a POP3 UID from an
        /// inbox folder is deleted from the server.
        /// </summary>
        void MoveMessage(C_MoveMessage moveMessage)
        {
            string messageUidStr = string.Empty;
            List<string> messageListPOP3 = new List<string>();
            string folderFullPath = string.Empty;


            C_MoveMessage mmTemp = null;
            if (mmTemp == null)
            {
                mmTemp = moveMessage;
            }
            if (mmTemp.Folder.Account.ServerIncomingToLower != moveMessage.Folder.Account.ServerIncomingToLower |
                mmTemp.Folder.Account.LoginNameToLower != moveMessage.Folder.Account.LoginNameToLower)
            {
                messageUidStr = messageUidStr.TrimEnd(',');
                if (!string.IsNullOrEmpty(messageUidStr))
                {
                    email.MoveMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, false);
                    messageUidStr = string.Empty;
                    mmTemp = moveMessage;
                }
            }

            // IMAP UIDs are collected as a comma-separated set, such as "5,".
            if (moveMessage.Folder.Account.ServerTypeIncoming == C_Email.AccountType.IMAP)
            {
                messageUidStr = messageUidStr + moveMessage.MessageUid + ",";
            }
            // POP3 UIDs go in a list, because DeleteMessagesPOP3 takes a list.
            if (moveMessage.Folder.Account.ServerTypeIncoming == C_Email.AccountType.POP3)
            {
                messageListPOP3.Add(moveMessage.MessageUid);
            }

            // Drops the trailing comma, so "5," becomes "5" before it is sent.
            messageUidStr = messageUidStr.TrimEnd(',');
            if (!string.IsNullOrEmpty(messageUidStr))
            {

                // When the source is a trash folder, the message is flagged \Deleted in place
                // instead of being moved.
                if (!mmTemp.IsTrashFolder)
                {
                    email.MoveMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, mmTemp.Expunge);
                }
                else
                {
                    email.StoreMessageFlagsIMAP(mmTemp.Folder, true, messageUidStr, IMAP_Flags_SetType.Add, "\\Deleted", mmTemp.Expunge);
                }
            }

            if (messageListPOP3.Count > 0 && mmTemp.IsInboxFolder)
            {
                //Moving messages with POP3 is equal with DELETE messages
                email.DeleteMessagesPOP3(mmTemp.Folder, messageListPOP3);
            }

        }

        #endregion MoveMessagesQueue

        /// <summary>
        /// Constructor
        /// </summary>
        public C_Messages()
        {
            // Both tables exist from construction on, so TableMessages returns the Messages table
            // at once.
            dsMessages = CreateDataSetMessages();
        }

        /// <summary>
        /// Prefers the "Messages" table of the current DataSet; this matters after the DataSet
        /// setter swaps in another set.
        /// </summary>
        public DataTable TableMessages
        {
            get
            {
                if (dsMessages != null)
                {
                    if (dsMessages.Tables.Contains("Messages"))
                    {
                        return dsMessages.Tables["Messages"];
                    }
                }
                return _tableMessages;
            }
        }

        public DataSet DataSet
        {
            get { return dsMessages; }
            set { dsMessages = value; }
        }

        /// <summary>
        /// Creates a set named "DATASET" that holds "Messages" first and "Folders" second.
        /// </summary>
        public DataSet CreateDataSetMessages()
        {
            DataSet ds = new DataSet("DATASET");
            ds.Tables.Add(this.CreateDataTableMessages());
            ds.Tables.Add(this.CreateDataTableFolders());
            return ds;
        }


        /// <summary>
        /// Columns added without a type hold strings, so Date, Flags and ReceivedDate are text
        /// here. Id, Size and the id columns are int, and BodyText, BodyHtml and Source hold raw
        /// bytes.
        /// </summary>
        public DataTable CreateDataTableMessages()
        {
            DataTable tab = new DataTable("Messages");
            tab.Columns.Add("Id", typeof(int));
            tab.Columns.Add("Flags");
            tab.Columns.Add("Date");
            tab.Columns.Add("ServerIncoming");
            tab.Columns.Add("LoginName");
            tab.Columns.Add("MessageUid");
            tab.Columns.Add("Size", typeof(int));

            tab.Columns.Add("Subject");
            tab.Columns.Add("MessageId");

            tab.Columns.Add("AccountId", typeof(int));
            tab.Columns.Add("FolderId", typeof(int));
            tab.Columns.Add("FolderIdOriginal", typeof(int));
            tab.Columns.Add("BuddyId", typeof(int));
            tab.Columns.Add("SubMessageId", typeof(int));
            tab.Columns.Add("Read");
            tab.Columns.Add("ConfirmRead");
            tab.Columns.Add("Stat");
            tab.Columns.Add("MessageType");
            tab.Columns.Add("EmailFrom");
            tab.Columns.Add("SenderIp");
            tab.Columns.Add("EmailTo");
            tab.Columns.Add("ReturnPath");
            tab.Columns.Add("ReturnReceipt");
            tab.Columns.Add("Recipients");
            tab.Columns.Add("Cc");
            tab.Columns.Add("Bcc");
            tab.Columns.Add("ReceivedDate");
            tab.Columns.Add("Expires");

            tab.Columns.Add("BuddyEmail");
            tab.Columns.Add("Priority");
            tab.Columns.Add("BodyType");
            tab.Columns.Add("BodyEncoding");
            tab.Columns.Add("BodySearch");
            tab.Columns.Add("SubjectSearch");
            tab.Columns.Add("AttachmentsText");
            tab.Columns.Add("ContentType");
            tab.Columns.Add("Attachments");
            tab.Columns.Add("IsAttachment", typeof(int));


            tab.Columns.Add("BodyText", typeof(byte[]));
            tab.Columns.Add("BodyHtml", typeof(byte[]));
            tab.Columns.Add("Source", typeof(byte[]));

            SetTableMessages(tab);
            return tab;
        }

        public static void SetTableMessages(DataTable tab)
        {
        }

        /// <summary>
        /// FolderId and ParentFolderId are long, matching GetFieldValueLong in FolderFromFolderRow.
        /// A DBNull ParentFolderId marks a top-level folder in FoldersToTreeView.
        /// </summary>
        public DataTable CreateDataTableFolders()
        {
            DataTable tab = new DataTable("Folders");
            tab.Columns.Add("Id", typeof(int));
            tab.Columns.Add("AccountId", typeof(int));
            tab.Columns.Add("AccountName");
            tab.Columns.Add("FolderIndex", typeof(int));
            tab.Columns.Add("FolderId", typeof(long));
            tab.Columns.Add("ParentFolderId", typeof(long));
            tab.Columns.Add("LoginName");
            tab.Columns.Add("ServerIncoming");
            tab.Columns.Add("Priority");
            tab.Columns.Add("Name");
            tab.Columns.Add("FullPath");
            tab.Columns.Add("NameFriendly");
            tab.Columns.Add("FullPathFriendly");
            tab.Columns.Add("FolderType");
            tab.Columns.Add("Delimiter");
            tab.Columns.Add("Attributes");
            tab.Columns.Add("Date");

            SetTableFolders(tab);
            return tab;
        }

        public static void SetTableFolders(DataTable tab)
        {
        }


        /// <summary>
        /// Builds one row per folder. An exception while a row is being filled is stored in
        /// folders.Exceptions, and the row is added anyway.
        /// </summary>
        public DataTable FolderToDataTable(C_Folders folders)
        {
            DataTable tabFolders = CreateDataTableFolders();

            foreach (C_Folder folder in folders.Values)
            {
                DataRow row = tabFolders.NewRow();
                try
                {
                    FolderToRow(folder, row);
                }
                catch (Exception ex)
                {
                    folders.Exceptions.Add(ex);
                }
                tabFolders.Rows.Add(row);

                // SetModified only works on an Unchanged row, so AcceptChanges comes first. This
                // leaves each row Modified rather than Added, and an adapter-based save then
                // treats the rows as updates, not inserts.
                row.AcceptChanges();
                row.SetModified();
            }

            return tabFolders;
        }

        public void FolderToRow(C_Folder folder, DataRow row)
        {
        }


        public void SaveFolders(C_Folders folders)
        {

        }

        public DataTable LoadFolders(C_Account account)
        {
            return null;
        }

        public void SaveData(System.Data.DataSet dataSet)
        {
        }

        #region UpdateFlags
        public string GetClientMessageFlags(C_Account account, long folderId, string messageUid)
        {
            return null;
        }

        public void UpdateMessageFlags(C_Folder folder, string messageUid, string flagsStr)
        {
        }

        public DataRow GetMessageRow(C_Account account, long folderId, string messageUid)
        {
            return GetMessageRow(account, folderId, messageUid, DateTime.MinValue);
        }

        /// <summary>
        /// Takes ServerIncoming and LoginName from the account and forwards to the string overload.
        /// </summary>
        public DataRow GetMessageRow(C_Account account, long folderId, string messageUid, DateTime messageDate)
        {
            return GetMessageRow(account.ServerIncoming, account.LoginName, folderId, messageUid);
        }

        public DataRow GetMessageRow(string serverIncoming, string loginName, long folderId, string messageUid)
        {
            return null;
        }
        #endregion UpdateFlags

        public DataSet GetFolderMessagesInfo(C_Folder folder)
        {
            DataSet dataSet = new DataSet("DATASET");
            return dataSet;
        }

        public DataSet GetFolderMessages(C_Folder folder)
        {
            DataSet dataSet = new DataSet("DATASET");
            return dataSet;
        }

        /// <summary>
        /// Returns the text from the first '*' on, with the '*' included. For example, "12*abc"
        /// gives "*abc". Null, or text with no '*', is returned unchanged.
        /// </summary>
        public string GetUid(string source)
        {
            if (source != null)
            {
                int pos = source.IndexOf('*');
                if (pos >= 0)
                {
                    return source.Substring(pos);
                }
            }
            return source;
        }

        public DataRow MessageToDataRow(C_Folder folder, C_Email.EmailMessageIncoming messageIncoming)
        {
            return TableMessages.NewRow();
        }

        public DbParameterCollection MessageToParameters(C_Folder folder, C_Email.EmailMessageIncoming messageIncoming, string[] flags, string messageUid, int seqNumber, string stat, DateTime internalDate)
        {
            return null;
        }

        private static string DateFromReceived(string received)
        {
            return null;
        }

        public string EmailToString(string emailList)
        {
            string result = null;

            var emailArr = emailList.Split(';', ',');
            foreach (var emailAddr in emailArr)
            {
                string em = null;
                try
                {
                    MailAddress ma = new MailAddress(emailAddr);
                    em = "<" + ma.Address + ">";

                    if (!string.IsNullOrEmpty(ma.DisplayName))
                    {
                        em = ma.DisplayName + " " + em;
                    }
                }
                catch
                {
                    em = emailAddr;
                }
                result = result + em + ", ";
            }
            return result.Trim(' ', ',');
        }

        /// <summary>
        /// The key is lowercased before lookup, so a match needs the Content keys to be stored in
        /// lowercase. A missing key gives "".
        /// </summary>
        static string GetMimeContent(C_MimePart mimePart, string keyName)
        {
            string val = "";
            keyName = keyName.ToLower();
            if (mimePart.Content.ContainsKey(keyName))
            {
                val = mimePart.Content[keyName].Value;
            }
            return val;
        }

        /// <summary>
        /// Builds two outputs from the message's attachments. attachmentStr starts with
        /// "&lt;DATASET&gt;" and gets one "&lt;ROW .../&gt;" element per attachment, with one
        /// attribute per MIME header. attachmentText is a ';'-separated list of attachment names. A
        /// message with no attachments leaves both empty.
        /// </summary>
        static void AddAttachments(Mail_Message message, out string attachmentText, out string attachmentStr)
        {
            attachmentText = string.Empty;
            attachmentStr = string.Empty;

            bool first = true;
            try
            {
                foreach (MIME_Entity entity in message.Attachments)
                {
                    // The opening "<DATASET>" is written only before the first attachment.
                    if (first)
                    {
                        attachmentStr = attachmentStr + "<DATASET>";
                    }
                    try
                    {
                        MIME_h_ContentDisposition contentDisposition = null;
                        contentDisposition = entity.ContentDisposition; //May generate exception with invalid data!
                        // A disposition file name is used in encoded form through
                        // C_Mime.GetEncodedFileName.
                        if (contentDisposition != null && contentDisposition.Param_FileName != null)
                        {
                            attachmentStr = attachmentStr + "<ROW ";
                            foreach (MIME_h mh in entity.Header)
                            {
                                // CRLF is removed and quotes become &quot; so that a folded or
                                // quoted header value stays inside one attribute.
                                attachmentStr = attachmentStr + " " + mh.Name + "=\"" + mh.ValueToString().Replace("\r\n", "").Replace("\"", "&quot;") + "\"";
                            }
                            attachmentStr = attachmentStr + "/>";

                            if (contentDisposition.Param_FileName != null)
                            {
                                string fileName = contentDisposition.Param_FileName;

                                // In this branch, file names are separated by ';', as in the
                                // other branches.
                                attachmentText = (string.IsNullOrEmpty(attachmentText) ? attachmentText : attachmentText + ";") + C_Mime.GetEncodedFileName(fileName);
                            }
                            else if (entity.ContentType.Param_Name != null)
                            {
                                attachmentText = attachmentText + entity.ContentType.Param_Name + ";";
                            }
                        }
                        else
                        {
                            attachmentStr = attachmentStr + "<ROW ";
                            foreach (MIME_h mh in entity.Header)
                            {
                                attachmentStr = attachmentStr + " " + mh.Name + "=\"" + mh.ValueToString().Replace("\r\n", "").Replace("\"", "&quot;") + "\"";
                            }
                            attachmentStr = attachmentStr + "/>";

                            if (!string.IsNullOrEmpty(attachmentText))
                            {
                                attachmentText = attachmentText + ";";
                            }

                            attachmentText = attachmentText + entity.ContentType.Param_Name;
                        }
                    }
                    catch
                    {
                        try
                        {
                            attachmentStr = attachmentStr + "<ROW ";
                            foreach (MIME_h mh in entity.Header)
                            {
                                attachmentStr = attachmentStr + " " + mh.Name + "=\"" + mh.ValueToString().Replace("\r\n", "").Replace("\"", "&quot;") + "\"";
                            }
                            attachmentStr = attachmentStr + "/>";

                            ContentType contentType = new ContentType();
                            contentType.MediaType = entity.ContentType.TypeWithSubtype;
                            contentType.Name = entity.ContentType.Param_Name;

                            if (!string.IsNullOrEmpty(attachmentText))
                            {
                                attachmentText = attachmentText + ";";
                            }
                            attachmentText = attachmentText + contentType.Name;
                        }
                        catch
                        {
                        }
                    }
                    // Set after each entity, whichever path it took, so "<DATASET>" is never
                    // written twice.
                    first = false;
                }
            }
            catch
            {
            }
        }

        public DbParameterCollection MessageToParameters(C_Folder folder, MailMessage message, string flagsStr, string messageUid)
        {
            return null;
        }

        /// <summary>
        /// Joins each address in MailAddress's own text form with ", ", then trims separators from
        /// both ends. An empty collection gives "".
        /// </summary>
        public static string GetDecodedEmailAddr(MailAddressCollection addresses)
        {
            string res = string.Empty;

            foreach (MailAddress email in addresses)
            {
                res = res + GetDecodedEmailAddr(email) + ", ";
            }
            return res.Trim(',', ';', ' ');
        }

        /// <summary>
        /// Builds a new MailAddress from the address and display name and returns its text form. A
        /// null entry gives "".
        /// </summary>
        private static string GetDecodedEmailAddr(MailAddress email)
        {
            string res = string.Empty;
            if (email != null)
            {
                MailAddress ma = new MailAddress(email.Address, email.DisplayName);
                res = res + ma.ToString();
            }
            return res;
        }

        private static string AddBody(MailMessage message, string bodyType, DbParameterCollection parameters)
        {
            Encoding encoding = message.BodyEncoding;

            return bodyType;
        }

        private string AddBody(C_Email.EmailMessageIncoming messageIncoming, DbParameterCollection parameters, Mail_Message message, string bodyType)
        {
            Encoding encoding = messageIncoming.MessageEncoding;

            return bodyType;
        }

        /// <summary>
        /// Adds "&lt;html&gt;" at the front and "&lt;/body&gt;" and "&lt;/html&gt;" at the end when
        /// they are missing, then prepends the HTML 4.0 doctype. The checks match only these exact
        /// lowercase tags. For example, "&lt;p&gt;Hi&lt;/p&gt;" becomes the doctype followed by
        /// "&lt;html&gt;&lt;p&gt;Hi&lt;/p&gt;&lt;/body&gt;&lt;/html&gt;".
        /// </summary>
        public string CorrectHtml(string html)
        {
            string res = html;
            if (res.LastIndexOf("<html>") < 0)
            {
                res = "<html>" + res;
            }
            if (res.LastIndexOf("</body>") < 0)
            {
                res = res + "</body>";
            }
            if (res.LastIndexOf("</html>") < 0)
            {
                res = res + "</html>";
            }
            res = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">" + res;
            return res;
        }

        public static string GetBaseAsciiString(string bodySearch, Encoding bodyEncoding)
        {
            return bodySearch;
        }

        /// <summary>
        /// Strips tags, then decodes four entities. "&amp;amp;" is decoded last, so text such as
        /// "&amp;amp;lt;" ends as the literal "&amp;lt;" and is not decoded twice into "&lt;".
        /// </summary>
        private static string RemoveHtmlTags(string bodyText)
        {
            bodyText = C_HtmlRemoval.StripTagsRegexCompiled(bodyText);
            if (bodyText != null)
            {
                bodyText = Global_Fun.ReplaceStrEx(bodyText, "&lt;", "<");
                bodyText = Global_Fun.ReplaceStrEx(bodyText, "&gt;", ">");
                bodyText = Global_Fun.ReplaceStrEx(bodyText, "&nbsp;", " ");
                bodyText = Global_Fun.ReplaceStrEx(bodyText, "&amp;", "&");
            }
            return bodyText;
        }

        /// <summary>
        /// Comma-joins the flags, so {"\\Seen","\\Flagged"} gives "\\Seen,\\Flagged". Null gives an
        /// empty string.
        /// </summary>
        public static string FlagsToStr(string[] flags)
        {
            string flagsStr = string.Empty;
            if (flags != null)
            {
                flagsStr = string.Join(",", flags);
            }
            return flagsStr;
        }

        public static string GetLoginName(string fullName)
        {
            if (fullName != null)
            {
                fullName = fullName.ToLower();
                int pos=fullName.IndexOf('@');
                if (pos >= 0)
                {
                    fullName = fullName.Substring(0,pos);
                }
            }
            return fullName;
        }

        public int CreateTableMessages()
        {
            int result = 0;

            return result;
        }

        public DataRow FindFolderRow(DataRow messageRow)
        {
            return null;
        }
        /// <summary>
        /// Builds a case-insensitive LIKE filter on Attributes; for "\\Trash" the filter is
        /// "lower(Attributes) LIKE '%\\trash%'".
        /// </summary>
        public C_Folder GetSpecialFolder(C_Account account, string attributeStr)
        {
            return GetFolder(account, "lower(Attributes) LIKE '%" + EscapeSqlValue(attributeStr.ToLower()) + "%'");
        }

        public C_Folder GetFolder(C_Account account, string sqlWhere)
        {
            C_Folder folder = null;
            return folder;
        }

        public DataTable GetFolders(C_Account account, string sqlWhere)
        {
            return null;
        }

        public int DeleteMessage(C_Folder folder, string messageUid)
        {
            List<string> uids = new List<string>();
            uids.Add(messageUid);
            return DeleteMessages(folder, uids);
        }

        public int DeleteMessages(C_Folder folder, List<string> uids)
        {
            int deletedCount = 0;
            return deletedCount;
        }

        public int MoveToFolder(C_Folder folder, string messageUid, C_Folder toFolder)
        {
            return -1;
        }

        public int CopyToFolder(C_Folder folder, string messageUid, C_Folder toFolder)
        {
            return -1;
        }

        public string CreateCopyFolderSql(C_Folder folder, string messageUid, C_Folder toFolder)
        {
            return string.Empty;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal: "O'Neil" becomes
        /// "O''Neil". Null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Matches one message row by lowercased server, the login name cut at '@', the source
        /// folder id and the UID. FolderId is compared as a quoted literal.
        /// </summary>
        private static string CreateWhereMessageUid(C_Folder folder, string messageUid)
        {
            return " WHERE " +
                " " + "lower(ServerIncoming)='" + EscapeSqlValue(folder.Account.ServerIncomingToLower) + "' " +
                " AND lower(LoginName)='" + EscapeSqlValue(C_Messages.GetLoginName(folder.Account.LoginNameToLower)) + "' " +
                " AND FolderId='" + folder.FolderId.ToString() + "' " +
                " AND MessageUid='" + EscapeSqlValue(messageUid) + "' ";
        }

        /// <summary>
        /// Uses the same WHERE clause as CreateWhereMessageUid and sets FolderId to the target
        /// folder's id, changing only the local row and not the server.
        /// </summary>
        public static string CreateMoveFolderSql(C_Folder folder, string messageUid, C_Folder toFolder)
        {
            string sql = "UPDATE Messages SET FolderId = '" + toFolder.FolderId.ToString() + "' " +
                " WHERE " +
                " " + "lower(ServerIncoming)='" + EscapeSqlValue(folder.Account.ServerIncomingToLower) + "' " +
                " AND lower(LoginName)='" + EscapeSqlValue(C_Messages.GetLoginName(folder.Account.LoginNameToLower)) + "' " +
                " AND FolderId='" + folder.FolderId.ToString() + "' " +
                " AND MessageUid='" + EscapeSqlValue(messageUid) + "' ";
            return sql;
        }

        /// <summary>
        /// Builds the tree from folder rows in table order. The first row's server and login name
        /// give the root node, labelled "domain (login)". A child is attached only if a node with
        /// its parent's key already exists, so parents must come before their children, and rows
        /// whose parent is not found are left out. Any exception stops the build and leaves the
        /// tree as far as it got.
        /// </summary>
        public static void FoldersToTreeView(DataTable tabFolders, TreeView treeView, C_Account account)
        {
            try
            {
                bool firstRow = true;
                TreeNode rootNode = null;

                C_Folder parentFolder = null;
                foreach (DataRow row in tabFolders.Rows)
                {
                    TreeNode node = null;
                    if (firstRow)
                    {
                        string accountName = C_Account.GetDomainShorName(C_Functions.GetFieldValueString(row, "ServerIncoming")) + " (" + C_Functions.GetFieldValueString(row, "LoginName") + ")";
                        // The root key has no FolderId part, so it can never equal a folder's key.
                        rootNode = treeView.Nodes.Add(C_Messages.MakeKey(row, null), accountName);
                        firstRow = false;
                    }

                    if (row["ParentFolderId"] != DBNull.Value)
                    {
                        // Built from ParentFolderId in the same format as the parent row's
                        // FolderId key, so the two strings match when login and server are the
                        // same.
                        string key = C_Messages.MakeKey(row, "ParentFolderId");
                        // Searches every level of the tree, not only the top.
                        TreeNode[] parentNodes = treeView.Nodes.Find(key, true);
                        if (parentNodes != null && parentNodes.Length > 0)
                        {
                            key = C_Messages.MakeKey(row, "FolderId");
                            // The node is created with its key and text, detached, and then
                            // attached under the first node that has the parent key.
                            node = treeView.Nodes.Add(key, C_Functions.GetFieldValueString(row, "NameFriendly"));
                            node.Remove();
                            C_Messages.SetNodeFont(treeView, node);
                            parentNodes[0].Nodes.Add(node);
                        }
                    }
                    else
                    {
                        string key = C_Messages.MakeKey(row, "FolderId");
                        // A row without a parent goes directly under the root node.
                        node = rootNode.Nodes.Add(key, C_Functions.GetFieldValueString(row, "NameFriendly"));
                        C_Messages.SetNodeFont(treeView, node);
                    }
                    if (node != null)
                    {
                        // Reset for each row, so a top-level folder, or a node whose parent has no
                        // C_FolderInfo tag such as the root, gets a null parent folder.
                        parentFolder = null;
                        if (node.Parent!=null)
                        {
                            C_FolderInfo folderParentInfo = node.Parent.Tag as C_FolderInfo;
                            if (folderParentInfo!=null)
                            {
                                parentFolder = folderParentInfo.Folder;
                            }
                        }
                        

                        C_Folder folder = FolderFromFolderRow(account, parentFolder, row);
                        C_FolderInfo info = new C_FolderInfo(row, account);
                        info.Folder = folder;
                        // The tag holds both the source row and the built C_Folder, so a selected
                        // node can be resolved back to a folder.
                        node.Tag = info;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The delimiter is the first character of the Delimiter column, or '/' when that column is
        /// empty. Attributes are split on ',' and ';' with empty entries dropped, and stay null
        /// when the column is empty.
        /// </summary>
        public static C_Folder FolderFromFolderRow(C_Account account, C_Folder parentFolder, DataRow row) 
        {
            string delimeterStr = C_Functions.GetFieldValueString(row, "Delimiter");
            char delimeter = '/';
            if (!string.IsNullOrEmpty(delimeterStr))
            {
                delimeter = delimeterStr[0];
            }

            string attributesStr = C_Functions.GetFieldValueString(row, "Attributes");
            string[] attributes = null;
            if(!string.IsNullOrEmpty(attributesStr))
            {
                attributes = attributesStr.Split(new char[]{',', ';'}, StringSplitOptions.RemoveEmptyEntries);
            }
            C_Folder folder = new C_Folder(account, parentFolder, C_Functions.GetFieldValueInteger(row, "FolderIndex"), C_Functions.GetFieldValueLong(row, "FolderId"), 
                C_Functions.GetFieldValueString(row, "FullPath"), 
                C_Functions.GetFieldValueString(row, "FullPathFriendly"), delimeter, attributes);
            try
            {
                // Parsing ignores case. An empty or unknown FolderType leaves the folder's own
                // default in place.
                folder.FolderType = (C_Folders.FolderType)Enum.Parse(typeof(C_Folders.FolderType), C_Functions.GetFieldValueString(row, "FolderType"), true);
            }
            catch
            {
            }
            return folder;
        }
        public void LoadFoldersTreeView(C_Account account, TreeView treeViewFolders)
        {
            C_Messages.FoldersToTreeView(this.LoadFolders(account), treeViewFolders, account);
        }

        /// <summary>
        /// Uses 8-point text in the tree view's font family and the system ControlText colour.
        /// </summary>
        public static void SetNodeFont(TreeView treeView, TreeNode node)
        {
            node.NodeFont = new Font(treeView.Font.FontFamily, 8f);
            node.ForeColor = Color.FromName("ControlText");
        }

        /// <summary>
        /// For login "bob", server "imap.x" and folder id 5, the key is "LoginName=['bob']
        /// ServerIncoming=['imap.x'] FolderId=['5']". A null field name gives the root key with no
        /// FolderId part.
        /// </summary>
        private static string MakeKey(DataRow row, string folderIdFieldName)
        {
            string s = "LoginName=['" + row["LoginName"].ToString() + "'] ServerIncoming=['" + row["ServerIncoming"].ToString() + "']";
            if (folderIdFieldName != null)
            {
                s = s + " FolderId=['" + row[folderIdFieldName].ToString() + "']";
            }
            return s;
        }
        private static string MakeKey(string folderName)
        {
            return "LoginName=[''],ServerIncoming=[''],FolderId=['']" + "FolderName=['" + folderName + "']";
        }

        public void MoveToSpecialFolder(DataRow rowMessage, string specialFolderAttr)
        {
        }

        /// <summary>
        /// Acts only on IMAP accounts. It trims commas and spaces from both ends of the UID set and
        /// makes no server call if nothing is left.
        /// </summary>
        public void UpdateFlags(C_UpdateFlag updateFlag, string messagesStr)
        {
            if (updateFlag.Folder.Account.ServerTypeIncoming == C_Email.AccountType.IMAP)
            {
                messagesStr = messagesStr.Trim(',', ' ');
                if (!string.IsNullOrEmpty(messagesStr))
                {
                    email.StoreMessageFlagsIMAP(updateFlag.Folder, true, messagesStr, updateFlag.SetType, updateFlag.FlagsStr );
                }
            }

        }

        /// <summary>
        /// Names the ways a target folder can be looked up: by folder id, by attribute text, or by
        /// friendly full path.
        /// </summary>
        public enum FolderFindMode
        {
            byFoderId,
            byAttributes,
            byFullPathFriendly
        }
        public void MoveMessagesToFolderEnqueue(DataRow[] rows, C_Messages.FolderFindMode folderFindMode, string findText, Queue<C_MoveMessage> moveMessagesQueue)
        {
        }

        public void CopyMessagesToFolderEnqueue(DataRow[] rows, C_Messages.FolderFindMode folderFindMode, string findText, Queue<C_MoveMessage> moveMessagesQueue)
        {
        }

        /// <summary>
        /// Drains the queue in order and sends each group of neighbouring entries as one IMAP call
        /// over the whole UID set. Move and copy entries need a non-null ToFolder. For example,
        /// entries uid 1 and 2 from Inbox to Archive, then uid 3 from Inbox to Trash, give one move
        /// of "1,2" to Archive and a final call for "3".
        /// </summary>
        public void MoveMessagesOnServer(Queue<C_MoveMessage> moveMessagesQueue)
        {
            string messageUidStr = string.Empty;
            List<string> messageListPOP3 = new List<string>();

            C_MoveMessage mmTemp = null;

            // Taken before dequeuing, because the queue is emptied as it is read.
            int totalMoveMessageCount = moveMessagesQueue.Count;
            int movedMessageCount = 0;
            if (OnMoveMessage != null)
            {
                OnMoveMessage(new MoveMessageArg(C_MoveMessage.TMessageCommand.Undefined, totalMoveMessageCount, movedMessageCount, null));//send total messages no. to delegate
            }

            while (moveMessagesQueue.Count > 0)
            {
                C_MoveMessage moveMessage = moveMessagesQueue.Dequeue();
                if (mmTemp == null)
                {
                    mmTemp = moveMessage;
                }
                // Groups consecutive queue entries into one server call while server, login,
                // command, source folder and target folder stay the same. A change in any of these
                // flushes the UIDs collected so far, using the previous entry's source and target
                // folders. The first operator is a non-short-circuit OR, so both sides are always
                // evaluated. The result is the same as with ||.
                if (mmTemp.Folder.Account.ServerIncomingToLower != moveMessage.Folder.Account.ServerIncomingToLower |
                    mmTemp.Folder.Account.LoginNameToLower != moveMessage.Folder.Account.LoginNameToLower ||
                    mmTemp.MessageCommand != moveMessage.MessageCommand ||
                    mmTemp.Folder.FullPath != moveMessage.Folder.FullPath ||
                    (mmTemp.ToFolder == null ? null : mmTemp.ToFolder.FullPath) != (moveMessage.ToFolder == null ? null : moveMessage.ToFolder.FullPath))
                {
                    messageUidStr = messageUidStr.TrimEnd(',');
                    if (!string.IsNullOrEmpty(messageUidStr))
                    {
                        // Groups flushed inside the loop do not expunge, unlike the final flush
                        // below.
                        if (mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.MoveMessage)
                        {
                            email.MoveMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, false);
                        }
                        if (mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.CopyMessage)
                        {
                            email.CopyMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, false);
                        }

                        messageUidStr = string.Empty;
                        mmTemp = moveMessage;

                        // Counts flushed groups, not messages, so progress rises by one per group
                        // until the final event reports the total.
                        movedMessageCount++;
                        if (OnMoveMessage != null)
                        {
                            OnMoveMessage(new MoveMessageArg(mmTemp.MessageCommand,totalMoveMessageCount, movedMessageCount, mmTemp.ToFolder));//send movedMessageCount to delegate
                        }
                    }
                    // A POP3 group is deleted only when it was a move out of an inbox folder and
                    // the account does not keep deleted messages.
                    if (messageListPOP3.Count > 0 && mmTemp.IsInboxFolder && !mmTemp.Folder.Account.LeaveDeletedMessages && mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.MoveMessage)
                    {
                        //Moving messages with POP3 is equal with DELETE messages
                        email.DeleteMessagesPOP3(mmTemp.Folder, messageListPOP3);
                    }
                    // A new list is started even when nothing was deleted, so POP3 UIDs never
                    // carry into the next group.
                    messageListPOP3 = new List<string>();
                    mmTemp = moveMessage;
                }

                // Each UID joins the group that is now current, including the entry that just
                // caused a flush.
                if (moveMessage.Folder.Account.ServerTypeIncoming == C_Email.AccountType.IMAP)
                {
                    messageUidStr = messageUidStr + moveMessage.MessageUid + ",";
                }
                if (moveMessage.Folder.Account.ServerTypeIncoming == C_Email.AccountType.POP3)
                {
                    messageListPOP3.Add(moveMessage.MessageUid);
                }
            }

            // The final flush uses the last batch's mmTemp. Target folder, trash state and command
            // all come from the last entry seen. POP3 entries of earlier batches were already
            // handled with their own batch.
            messageUidStr = messageUidStr.TrimEnd(',');
            if (!string.IsNullOrEmpty(messageUidStr))
            {

                // A move whose source is a trash folder flags the UIDs \Deleted with expunge,
                // instead of moving them; a copy from trash still copies.
                if (!mmTemp.IsTrashFolder)
                {
                    if (mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.MoveMessage)
                    {
                        email.MoveMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, false);
                    }
                    if (mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.CopyMessage)
                    {
                        email.CopyMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, true);
                    }
                }
                else
                {

                    if (mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.MoveMessage)
                    {
                        email.StoreMessageFlagsIMAP(mmTemp.Folder, true, messageUidStr, IMAP_Flags_SetType.Add, "\\Deleted", true);
                    }
                    if (mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.CopyMessage)
                    {
                        email.CopyMessagesIMAP(mmTemp.Folder, mmTemp.ToFolder.FullPath, messageUidStr, true, true);
                    }

                }
            }

            if (messageListPOP3.Count > 0 && mmTemp.IsInboxFolder && !mmTemp.Folder.Account.LeaveDeletedMessages && mmTemp.MessageCommand == C_MoveMessage.TMessageCommand.MoveMessage)
            {
                //Moving messages with POP3 is equal with DELETE messages
                email.DeleteMessagesPOP3(mmTemp.Folder, messageListPOP3);
            }

            // The last event always reports the full total, whatever the count of groups.
            movedMessageCount = totalMoveMessageCount;
            if (OnMoveMessage != null && mmTemp != null)
            {
                OnMoveMessage(new MoveMessageArg(mmTemp.MessageCommand, totalMoveMessageCount, movedMessageCount, mmTemp.ToFolder));//send movedMessageCount to delegate
            }
        }

        public void RenameFolder(C_Account account, string fullPath, string newFullPath)
        {
        }
    }
}

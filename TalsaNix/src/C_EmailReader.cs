/*
 * Reads messages from mail folders through an event-driven reader object and stores each one as a
 * row in Table_IncomingEmail: the headers always, the bodies only when asked for. It then scans
 * those rows for command words in the subject and subscribes or unsubscribes the sender. The
 * constructor opens the database, loads the return-back header conditions, wires the reader's
 * events and runs one read pass at once; ReadEmails runs more passes. OnFolderChanged resets the
 * per-folder uid lists and loads the stored uids, OnMessageExists records each server uid, and
 * OnHeaderData and OnMessageData insert rows. OnFolderFinish runs the commands, flags rows whose
 * messages left the server and deletes the read messages. Returned messages are flagged, and a
 * MERGE adds their counts to the matching subscriber rows.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net.Mail;
using System.Text.RegularExpressions;
using FirebirdSql.Data.FirebirdClient;
using EasyEmailClient;
using EasyEmailClassLibrary;
using MimeKit;
using System.Data.SqlClient;

namespace TalsaNix
{
    /// <summary>
    /// Holds the database module, the reader object and the per-folder uid lists that its event
    /// handlers share; one instance serves all folders passed to the constructor, folder by folder.
    /// </summary>
    public class C_EmailReader
    {
        #region props
        /// <summary>
        /// When true, a subject containing [#] makes the reader fetch the full message, and the
        /// text and HTML bodies are stored.
        /// </summary>
        private bool _processMessageBodiesEnabled = true;
        /// <summary>
        /// When true, headers are checked for returned-message marks even with bodies off, and
        /// DoCommands runs the subscriber MERGE after the command pass.
        /// </summary>
        private bool _processReturnBackMessages = false;

        /// <summary>
        /// Folders read by the constructor's pass and by every ReadEmails call; folders[0].Account
        /// also picks the Table_Pop rows.
        /// </summary>
        private List<EasyEmailClient.C_Folder> _folders = null;
        /// <summary>
        /// The reader engine; all per-message work happens in the handlers attached to its events
        /// in the constructor.
        /// </summary>
        private SoldeDex.C_EmailRead _readEmail = null;
        private C_DataModul _dataModul = null;
        private C_Log _log = null;
        private C_DataModulSubscriber _dataModulSubscriber = null;
        /// <summary>
        /// Guard that makes a second DoParameter call wait until the running one has cleared it in
        /// its finally block.
        /// </summary>
        private bool _doParameterIsBusy = false;

        /// <summary>
        /// Largest number of characters kept from a text or HTML body; longer bodies are cut to
        /// this length before insert.
        /// </summary>
        private int _bodyLenStored = 2096;
        /// <summary>
        /// Command word table given to the constructor; GetParameterFromSubject reads
        /// Word_SubjectFormat from it, and DoParameter reads Word_Command and
        /// Word_SubscriberList_Guin from the matched rows.
        /// </summary>
        private System.Data.DataTable _tabWord = new System.Data.DataTable("Table_Word");
        /// <summary>
        /// Table_Pop rows for the first folder's account, filled only when returned messages are
        /// processed; also exposed through TabPop.
        /// </summary>
        private System.Data.DataTable _tabPop = new System.Data.DataTable("Table_Pop");
        /// <summary>
        /// Scratch table for CheckFullUnsubscribeOfCurrentAddress, cleared before each fill, so it
        /// holds only the rows of the latest address checked.
        /// </summary>
        private System.Data.DataTable _FullUnsubscribeAddress = new System.Data.DataTable("Table_FullUnsubscribeAddress");

        /// <summary>
        /// Placeholder inside Word_SubjectFormat that marks where the parameter sits in the
        /// subject; the text before it is the word to find, the text after it ends the parameter.
        /// </summary>
        private string _guidFormat = "[[id]]";
        /// <summary>
        /// Number of subject characters taken as the parameter after the word when the format holds
        /// the placeholder and nothing follows it.
        /// </summary>
        private int _guidLen = 32;
        private C_EmailReaderCounter _emailReadCounter = new C_EmailReaderCounter();

        /// <summary>
        /// Uids of the current folder already in the database (not flagged deleted), plus each uid
        /// inserted during this pass; OnMessageExists answers from it.
        /// </summary>
        private List<string> _storedMessages = new List<string>();
        /// <summary>
        /// Every uid the server reported for the current folder in this pass;
        /// DeleteDatabaseMessages compares the stored list against it.
        /// </summary>
        private List<string> _serverMessages = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Uids queued for deletion on the server, added only after their row was inserted and only
        /// for folders with DeleteMessageAfterRead.
        /// </summary>
        private List<string> _serverDeleteMessages = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Uids whose header or (for POP3 with bodies on) full data arrived; handlers only append
        /// to this list and the next one.
        /// </summary>
        private List<string> _headsIncoming = new List<string>();
        private List<string> _bodiesIncoming = new List<string>();
        /// <summary>
        /// List instance handed back to the reader by reference in OnFolderHeads and
        /// OnFolderFinish.
        /// </summary>
        private List<string> _downloadImapMessagesBodyUid = new List<string>();
        /// <summary>
        /// Value written to Down_DateRead on every row inserted in a pass; ReadEmails resets it to
        /// the start time of that pass.
        /// </summary>
        private System.DateTime _dateRead = DateTime.Now;
        /// <summary>
        /// Lower bound on Down_DateRead for the rows DoCommands processes.
        /// </summary>
        private System.DateTime _dateCommandFrom = DateTime.Now;

        /// <summary>
        /// Client used only to delete messages on the server after a folder is finished.
        /// </summary>
        private EasyEmailClient.C_Email _email = new C_Email();
        /// <summary>
        /// One value per reader instance, written in "N" form to Down_DownloadSerial, so all rows
        /// inserted by this instance share it.
        /// </summary>
        private Guid _downloadSerial = System.Guid.NewGuid();
        /// <summary>
        /// Header conditions that mark a returned message: the defaults from C_Mime, then one per
        /// "name:value" line in Pop_ReturnConditions.
        /// </summary>
        private List<C_Mime.C_ReturnBackHead> _returnBackHeadItems = new List<C_Mime.C_ReturnBackHead>();
        /// <summary>
        /// Exceptions raised by the reader, cleared at the start of each ReadEmails; the counter
        /// keeps its own list as well.
        /// </summary>
        private List<Exception> _exceptions = new List<Exception>();


        public System.EventHandler OnReturnBackMessage;

        #endregion props




        /// <summary>
        /// Opens the database, prepares the return-back conditions, wires the reader events and
        /// runs a first read of all folders. The word table must have rows, or the exception is
        /// logged and thrown before any reading starts.
        /// </summary>
        public C_EmailReader(List<C_Folder> folders, string connectionString, System.DateTime dateCommandFrom, bool processMessageBody, bool processReturnedMessages
            , DataTable tableWord)
        {
            _processReturnBackMessages = processReturnedMessages;
            _processMessageBodiesEnabled = processMessageBody;
            _folders = folders;

            // The connection string goes to a new C_DataModul; the subscriber module and the log
            // below share its connection, so it must be opened first.
            _dataModul = new C_DataModul(connectionString);

            if (_dataModul != null)
            {
                _dataModul.Open();
            }

            _dateCommandFrom = dateCommandFrom;

            // Subscription changes made by DoParameter go through this module on the same
            // connection.
            _dataModulSubscriber = new C_DataModulSubscriber(_dataModul.DbConnection);

            _log = new C_Log(_dataModul);
            _tabWord = tableWord;

            // Return-back conditions are only needed, and Table_Pop is only queried, when returned
            // messages are processed.
            if (processReturnedMessages)
            {
                C_Mime.AddReturnBackHeads(_returnBackHeadItems);

                // add ReturnBackHeads from pop settings
                if (folders != null && folders.Count > 0 && folders[0].Account != null)
                {
                    // Only the first folder's account is looked up, matched by incoming server and
                    // login name.
                    C_Account acc = folders[0].Account;
                    string stringSql = "Select * From Table_Pop Where Pop_Server=@Pop_Server And Pop_LoginName=@Pop_LoginName ";
                    DbDataAdapter daPop = C_DataModul.CreateDataAdapter(stringSql, _dataModul.DbConnection);
                    daPop.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(_dataModul.DbConnection, "@Pop_Server", acc.ServerIncoming));
                    daPop.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(_dataModul.DbConnection, "@Pop_LoginName", acc.LoginName));
                    // Fill opens and closes the connection itself only if it is closed; here it
                    // was already opened above.
                    daPop.Fill(_tabPop);
                    if (_tabPop != null)
                    {
                        foreach (DataRow row in _tabPop.Rows)
                        {
                            // Pop_ReturnConditions holds one condition per line; a null field adds
                            // nothing.
                            string headsString = Global_FunLib.GetFieldValueString(row, "Pop_ReturnConditions");
                            if (headsString != null)
                            {
                                // Any line ending is accepted and blank lines are dropped.
                                string[] headsArr = headsString.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string head_ in headsArr)
                                {
                                    string[] parts = head_.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                                    // Only the first colon splits a line, so later colons stay in
                                    // the value; a line with no colon is skipped.
                                    int idx = head_.IndexOf(':');
                                    if (idx >= 0)
                                    {
                                        // The name keeps its colon: a line "X-Flag:yes" becomes
                                        // the pair "X-Flag:" and "yes".
                                        _returnBackHeadItems.Add(new C_Mime.C_ReturnBackHead(head_.Substring(0, idx + 1), head_.Substring(idx + 1), false, null));
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // The reader is told whether bodies may be processed; the handlers below take part in
            // every read pass it runs.
            _readEmail = new SoldeDex.C_EmailRead(_processMessageBodiesEnabled);
            _readEmail.OnException += new SoldeDex.C_EmailRead.ExceptionDelegate(_readEmail_OnException);
            _readEmail.OnHeaderData += new SoldeDex.C_EmailRead.ReadEmailDelegate(_readEmail_OnHeaderData);
            _readEmail.OnMessageData += new SoldeDex.C_EmailRead.ReadEmailDelegate(_readEmail_OnMessageData);
            _readEmail.OnReadEmailsDoneIMAP += new EventHandler(_readEmail_OnReadEmailsDoneIMAP);
            _readEmail.OnMessageExists += new SoldeDex.C_EmailRead.MessageExistDelegate(_readEmail_OnMessageExists);
            _readEmail.OnFolderChanged += new SoldeDex.C_EmailRead.FolderChangedDelegate(_readEmail_OnFolderChanged);
            _readEmail.OnFolderFinish += new SoldeDex.C_EmailRead.FolderFinishDelegate(_readEmail_OnFolderFinish);
            _readEmail.OnFolderHeads += new SoldeDex.C_EmailRead.FolderHeadsDelegate(_readEmail_OnFolderHeads);
            // The word check comes after the events are wired but before the first read, so
            // nothing is read with an empty command table.
            if (_tabWord == null || _tabWord.Rows.Count <= 0)
            {
                Exception ex = new Exception(Properties.Resources.WordNoSequence);
                _log.Add(ex);
                throw ex;
            }
            // Errors that leave the first read pass are swallowed here; errors the reader reports
            // go through OnException and the log.
            try
            {
                _readEmail.ReadEmailAccounts(folders);
            }
            catch { }
        }

        /// <summary>
        /// Gives the reader this object's list instance, so the reader and this class share one
        /// list of uids.
        /// </summary>
        private void _readEmail_OnFolderHeads(C_Folder folder, ref List<string> downloadMessagesBodyUid)
        {
            downloadMessagesBodyUid = _downloadImapMessagesBodyUid;
        }

        /// <summary>
        /// Reader errors go to the counter, the per-pass list and the database log; a failure while
        /// logging is swallowed so it never reaches the reader.
        /// </summary>
        private void _readEmail_OnException(Exception ex)
        {
            try
            {
                _emailReadCounter.Exceptions.Add(ex);
                _exceptions.Add(ex);
                _log.Add(ex);
            }
            catch { }
        }

        /// <summary>
        /// Runs once a folder is done. Commands run first on the rows now stored, then stored rows
        /// missing from the server are flagged, then read messages are removed from the server.
        /// Flagging comes before server deletion, so messages deleted now were seen in this pass
        /// and are not flagged.
        /// </summary>
        private void _readEmail_OnFolderFinish(C_Folder folder, ref List<string> downloadMessagesBodyUid)
        {
            DoCommands(folder);
            DeleteDatabaseMessages(folder);
            DeleteMessagesFromServer(folder);
            downloadMessagesBodyUid = _downloadImapMessagesBodyUid;
        }

        /// <summary>
        /// Exceptions reported by the reader since the last ReadEmails call.
        /// </summary>
        public List<Exception> Exceptions
        {
            get { return _exceptions; }

        }

        /// <summary>
        /// Adds the three parameters that pick one folder's rows. The login name uses
        /// LoginNameToLowerShort, the same form AddMessageToDatabase stores, so the queries find
        /// the inserted rows.
        /// </summary>
        private void AddFolderParameters(DbCommand command, C_Folder folder)
        {
            command.Parameters.Add(C_DataModul.CreateDbParameter(_dataModul.DbConnection, "@Down_Server", folder.Account.ServerIncoming));
            command.Parameters.Add(C_DataModul.CreateDbParameter(_dataModul.DbConnection, "@Down_LoginName", folder.Account.LoginNameToLowerShort));
            command.Parameters.Add(C_DataModul.CreateDbParameter(_dataModul.DbConnection, "@Down_FolderUid", folder.FolderId.ToString()));
        }

        /// <summary>
        /// Processes the folder's stored rows read since _dateCommandFrom and not marked as
        /// returned, oldest first. Each subject is matched against the word table, and DoParameter
        /// runs once per matched word row. Any error is logged, not thrown, so OnFolderFinish still
        /// goes on to the delete steps.
        /// </summary>
        private void DoCommands(C_Folder folder)
        {
            try
            {
                string stringSql = " Select Down_Subject, Down_EmailFrom, Down_BodyText, Down_BodyHtml From Table_IncomingEmail Where ";
                stringSql = stringSql + " Down_server = @Down_Server ";
                stringSql = stringSql + " AND Down_LoginName = @Down_LoginName ";
                stringSql = stringSql + " AND Down_FolderUid = @Down_FolderUid ";
                // The bound is written into the SQL as a literal in yyyy-MM-dd HH:mm:ss form; rows
                // read earlier than that moment are skipped.
                stringSql = stringSql + " AND Down_DateRead >= '" + _dateCommandFrom.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
                // Only rows whose return flag is null or '0' are taken, so returned messages never
                // run commands.
                stringSql += " AND ((Down_ReturnBack is null) OR (Down_ReturnBack = '0'))";
                stringSql += " ORDER BY Down_DateReceived ";

                DataTable tab = new DataTable("Table_IncomingEmail");
                DbDataAdapter daIncoming = C_DataModul.CreateDataAdapter(stringSql, _dataModul.DbConnection);
                AddFolderParameters(daIncoming.SelectCommand, folder);
                daIncoming.Fill(tab);

                // Counts every row taken from the database, including those where no command word
                // matches.
                _emailReadCounter.ProcessedEmailFromDB += tab.Rows.Count;

                foreach (DataRow row in tab.Rows)
                {
                    string subject = Global_FunLib.GetFieldValueString(row, "Down_Subject");
                    string emailFrom = Global_FunLib.GetFieldValueString(row, "Down_EmailFrom");
                    string bodyText = Global_FunLib.GetFieldValueString(row, "Down_BodyText");
                    string bodyHtml = Global_FunLib.GetFieldValueString(row, "Down_BodyHtml");
                    string isReturnBack = Global_FunLib.GetFieldValueString(row, "Down_ReturnBack");
                    if (true == (isReturnBack != null && isReturnBack == "1")) continue;

                    DataTable wordsInEmailTab = null;
                    // The true argument makes command matches count here, once per matched word
                    // row; storing a message at read time does not count them.
                    string parameter = GetParameterFromSubject(subject, out wordsInEmailTab, true);

                    // A [u=...] mark in the subject replaces the stored sender address.
                    emailFrom = GetEmailFromSubject(subject, emailFrom);
                    // Every matched word row gets the same sender and parameter; the parameter is
                    // the one from the last row that matched.
                    if (wordsInEmailTab != null && wordsInEmailTab.Rows.Count > 0)
                    {
                        foreach (DataRow row_ in wordsInEmailTab.Rows)
                        {
                            DoParameter(row_, emailFrom, parameter, subject, bodyText, bodyHtml);
                        }
                    }
                }

                // With SQL Server, the returned rows are grouped per returned address; for each
                // subscriber, the rows newer than Subs_ReturnBackDateReceived (or all rows when it
                // is null) are counted. That count is added to Subs_ReturnCount and the date moves
                // to the newest one. Example: three new returns for one subscriber add 3.
                if (_processReturnBackMessages == true)
                {
                    if (_dataModul.DbConnection is SqlConnection)
                    {
                        stringSql = @"
MERGE INTO table_subscriber S
USING
(

Select Count(Down_Datereceived) as C, Max(Down_Datereceived) as M, Down_ReturnBackEmail From table_incomingemail, table_subscriber 
where 
(
Down_DateReceived is not null
AND
Down_ReturnBackEmail is not null
AND
(
(Down_Server = @Down_Server)
   AND (Down_LoginName = @Down_LoginName)
   AND (Down_FolderUid = @Down_FolderUid)
)
AND
Down_ReturnBackEmail = Subs_Email
AND
(
Down_Datereceived > subs_returnbackdatereceived OR subs_returnbackdatereceived is null
)
)
Group by Down_ReturnBackEmail
) I
ON
(
Down_ReturnBackEmail = Subs_Email
AND
(
subs_returnbackdatereceived is null
OR
(
M > subs_returnbackdatereceived
)
)

)
WHEN MATCHED THEN
UPDATE SET
 Subs_ReturnCount = Subs_ReturnCount+ C,
 Subs_ReturnBackDateReceived = M;
";
                    }
                    // With Firebird, each returned row of the folder joins the subscriber row when
                    // it is newer than the stored return date; the matched subscriber gets 1 added
                    // and the date set from that row.
                    if (_dataModul.DbConnection is FbConnection)
                    {
                        stringSql = @"
MERGE INTO table_subscriber
USING
(

Select * From table_incomingemail
where 
(
Down_DateReceived is not null
AND
Down_ReturnBackEmail is not null
AND

(
(Down_Server = @Down_Server)
   AND (Down_LoginName = @Down_LoginName)
   AND (Down_FolderUid = @Down_FolderUid)
)

)
order by Down_DateReceived
)
ON
(
Down_ReturnBackEmail = Table_Subscriber.Subs_Email
AND
(
table_subscriber.subs_returnbackdatereceived is null
OR
down_datereceived > table_subscriber.subs_returnbackdatereceived
)
and
(
(Down_Server = @Down_Server)
   AND (Down_LoginName = @Down_LoginName)
   AND (Down_FolderUid = @Down_FolderUid)
)
)
WHEN MATCHED THEN
UPDATE SET
 Subs_ReturnCount = Table_Subscriber.Subs_ReturnCount + 1,
 Subs_ReturnBackDateReceived = down_datereceived

";

                    }

                    using (System.Data.Common.DbCommand command = C_DataModul.CreateDbCommand(stringSql, _dataModul.DbConnection))
                    {
                        AddFolderParameters(command, folder);
                        // The affected-row count, which is the number of subscriber rows updated,
                        // is added to ReturnBackCount; it does not count messages.
                        _emailReadCounter.ReturnBackCount += command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception x)
            {
                _log.Add(x);
            }

        }

        /// <summary>
        /// Returns the address inside a [u=...] mark in the subject, trimmed, lowercased and passed
        /// through C_Functions.GetEmailAddress. If the subject is null, the mark or its closing
        /// bracket is missing, or the address check throws, the given emailFrom comes back
        /// unchanged. Example: "Stop [u= ABC ]" passes "abc" to the check.
        /// </summary>
        static string GetEmailFromSubject(string subject, string emailFrom)
        {
            string mark = "[u=";
            if (subject != null)
            {
                int markIndexStart = subject.IndexOf(mark);
                if (markIndexStart >= 0)
                {
                    // The closing bracket is searched from the mark onward; the mark holds no "]",
                    // so a found bracket always lies after it.
                    int markIndexEnd = subject.IndexOf("]", markIndexStart);
                    if (markIndexEnd > markIndexStart)
                    {
                        string email = subject.Substring(markIndexStart + mark.Length, markIndexEnd - markIndexStart - mark.Length);

                        if (email != null)
                        {
                            try
                            {
                                email = email.Trim().ToLower();
                                email = C_Functions.GetEmailAddress(email, true);
                                emailFrom = email;
                            }
                            catch
                            { }

                        }
                    }
                }
            }
            return emailFrom;
        }

        /// <summary>
        /// Removes queued messages from the server only for folders with DeleteMessageAfterRead.
        /// IMAP takes one comma-separated uid string and POP3 the list itself. EmailDeletedCount
        /// rises by one per call, not per message. Errors are logged, and a failure while logging
        /// is swallowed.
        /// </summary>
        private void DeleteMessagesFromServer(C_Folder folder)
        {
            try
            {
                //delete messages from server
                if (folder.DeleteMessageAfterRead)
                {
                    if (_serverDeleteMessages.Count > 0)
                    {
                        //delete
                        string uids = string.Empty;
                        // Uids 5 and 9 give "5,9,", and the trim below leaves "5,9".
                        foreach (string uid in _serverDeleteMessages) uids += uid + ",";
                        uids = uids.Trim(new char[] { ',' });
                        if (folder.Account.ServerTypeIncoming == EasyEmailClient.C_Email.AccountType.IMAP)
                        {
                            _email.DeleteMessageIMAP(folder, true, uids, true);
                            _emailReadCounter.EmailDeletedCount++;
                        }
                        else
                        {
                            _email.DeleteMessagesPOP3(folder, _serverDeleteMessages);
                            _emailReadCounter.EmailDeletedCount++;
                        }


                    }
                }
            }
            catch (Exception x)
            {
                try
                {
                    _log.Add(x);
                }
                catch { }
            }
        }

        /// <summary>
        /// Flags with Down_Delete = 1 each stored uid of the folder that the server did not report
        /// in this pass. Example: stored {a, b, c} and reported {a, c} flags b. This relies on
        /// _serverMessages holding every uid of the folder. Each update failure is swallowed, so
        /// one bad uid does not stop the rest.
        /// </summary>
        private void DeleteDatabaseMessages(C_Folder folder)
        {
            //delete messages from database

            List<string> delete = new List<string>();
            foreach (string uid in _storedMessages)
            {
                if (_serverMessages.Contains(uid) == false)
                    delete.Add(uid);
            }

            //stored messages but not existing on server found
            if (delete.Count > 0)
            {
                try
                {
                    string stringSql = "Update Table_IncomingEmail Set Down_Delete = 1 Where " +
                        " Down_server = @Down_Server " +
                        " AND Down_LoginName = @Down_LoginName " +
                        " AND Down_FolderUid = @Down_FolderUid " +
                        " AND Down_MessageUid = @Down_MessageUid ";

                    using (System.Data.Common.DbCommand dbCommand = C_DataModul.CreateDbCommand(stringSql, _dataModul.DbConnection))
                    {
                        // One parameter object serves the whole loop; only its value changes per
                        // uid.
                        DbParameter dp = C_DataModul.CreateDbParameter(_dataModul.DbConnection, "Down_MessageUid", DBNull.Value);
                        dbCommand.Parameters.Add(dp);
                        AddFolderParameters(dbCommand, folder);

                        foreach (string uid in delete)
                        {
                            try
                            {
                                dp.Value = uid;
                                // Parameters that are still null are sent as DBNull, since a null
                                // parameter value is not passed as SQL NULL by ADO.NET providers.
                                foreach (DbParameter p in dbCommand.Parameters)
                                { if (p.Value == null) p.Value = DBNull.Value; }
                                dbCommand.ExecuteNonQuery();
                            }
                            catch { }

                        }
                    }
                }
                catch { }
            }

        }

        /// <summary>
        /// Starts a folder: stamps the counter's EndTime, replaces the three uid lists with empty
        /// ones and loads the uids already stored for this folder, except those flagged deleted.
        /// Errors are rethrown to the reader.
        /// </summary>
        private void _readEmail_OnFolderChanged(C_Folder folder)
        {
            try
            {
                _emailReadCounter.EndTime = DateTime.Now;
                _storedMessages = new List<string>();
                _serverMessages = new System.Collections.Generic.List<string>();
                _serverDeleteMessages = new System.Collections.Generic.List<string>();

                string stringSql = "Select Down_MessageUid From Table_IncomingEmail Where " +
                    " Down_server = @Down_Server " +
                    " AND Down_LoginName = @Down_LoginName " +
                    " AND Down_FolderUid = @Down_FolderUid " +
                    " AND (Down_Delete is null OR Down_Delete = 0) ";

                // ReOpen is called only when the connection reports Open; a closed connection is
                // left as it is and opened by Fill itself.
                if (_dataModul.DbConnection.State == ConnectionState.Open) _dataModul.ReOpen();
                DbDataAdapter da = C_DataModul.CreateDataAdapter(stringSql, _dataModul.DbConnection);
                AddFolderParameters(da.SelectCommand, folder);

                DataTable tab = new DataTable("Table_IncomingEmail");
                if (_dataModul.DbConnection.State == ConnectionState.Open) _dataModul.ReOpen();
                da.Fill(tab);
                foreach (DataRow row in tab.Rows)
                    _storedMessages.Add(Global_FunLib.GetFieldValueString(row, "Down_MessageUid"));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Records every uid the server reports, whether or not it is stored, and tells the reader
        /// through args.Exists whether a row for it exists already. EmailReadCount counts every
        /// reported message.
        /// </summary>
        private void _readEmail_OnMessageExists(SoldeDex.C_EmailRead.C_MessageExistsArgs args)
        {
            _emailReadCounter.EmailReadCount++;
            _serverMessages.Add(args.MessageUid);
            args.Exists = _storedMessages.Contains(args.MessageUid);
        }

        private void _readEmail_OnReadEmailsDoneIMAP(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// Full message data arrived. For POP3 with bodies on, the uid is also added to the header
        /// list, since POP3 has no separate header event for such messages. The row is then
        /// inserted with the bodies.
        /// </summary>
        private void _readEmail_OnMessageData(SoldeDex.C_EmailRead.C_ReadEmailArg args)
        {
            _bodiesIncoming.Add(args.Args.MessageUid);

            if (_processMessageBodiesEnabled == true && args.Folder.Account.ServerTypeIncoming == C_Email.AccountType.POP3)
                _headsIncoming.Add(args.Args.MessageUid);

            AddMessageToDatabase(args);
        }

        /// <summary>
        /// Applies one matched command word to a sender: subscribes to a list or adds an
        /// unsubscribe entry. Returns true only when AddToUnsubscribeTable reports more than zero
        /// rows, so a subscribe always returns false. Errors are logged or swallowed, and the busy
        /// flag is always cleared in finally.
        /// </summary>
        public bool DoParameter(DataRow row, string email, string parameter, string subject, string bodyText, string bodyHtml)
        {
            bool bret = false;
            try
            {
                // A call that arrives while another is running (for example re-entered through the
                // message pump) keeps pumping Windows messages until the running call clears the
                // flag.
                while (_doParameterIsBusy == true)
                {
                    Application.DoEvents();
                }
                _doParameterIsBusy = true;

                // Subject and both bodies are joined so that an [Email="..."] mark anywhere in
                // them can replace the sender.
                string messageContent = subject;
                try
                {
                    if (!string.IsNullOrEmpty(bodyText)) messageContent += " " + bodyText;
                    if (!string.IsNullOrEmpty(bodyHtml)) messageContent += " " + bodyHtml;
                    object emailFromContentObj = Global_FunLib.GetValueFromString(messageContent, "[Email=\"", "\"]", null);
                    if (emailFromContentObj != null)
                    {
                        // An address the check rejects is rethrown and then swallowed by the outer
                        // catch, so the sender stays as given.
                        try
                        {
                            email = C_Functions.GetEmailAddress(emailFromContentObj.ToString(), true);
                        }
                        catch
                        { throw; }
                    }
                }
                catch { }

                try
                {
                    if (email != null)
                        email = email.ToLower();
                }
                catch { }

                int ret = 0;
                try
                {
                    // "S" (any case) subscribes; every other value, including null, unsubscribes.
                    string commandString = Global_FunLib.GetFieldValueString(row, "Word_Command");
                    if (commandString != null)
                        commandString = commandString.ToUpper();
                    // The list id comes from the subject parameter when it parses as a 64-bit
                    // number. "1234" gives 1234; text that is not a number, or an empty parameter,
                    // leaves 0 and falls back to Word_SubscriberList_Guin of the word row.
                    long subscriberList_Guin = 0;
                    if (!string.IsNullOrEmpty(parameter))
                    {
                        try
                        {
                            Int64 i64 = 0;
                            Int64.TryParse(parameter, out i64);
                            subscriberList_Guin = i64;
                        }
                        catch { }
                    }
                    if (subscriberList_Guin == 0)
                    {
                        try
                        {
                            subscriberList_Guin = C_Functions.GetFieldValueLong(row, "Word_SubscriberList_Guin");
                        }
                        catch { }
                    }
                    // Whether or not a list id was found, "S" clears a full unsubscribe and
                    // subscribes, and anything else adds an unsubscribe entry; a zero id is passed
                    // on as is.
                    if (subscriberList_Guin != 0)
                    {
                        if (commandString == "S")
                        {
                            // A full unsubscribe of the address is first turned into per-list
                            // entries, so subscribing can take effect for this list.
                            CheckFullUnsubscribeOfCurrentAddress(email);
                            _dataModulSubscriber.SubscribeEmail(_dataModul.DbConnection, subscriberList_Guin, email, subject, bodyText, bodyHtml);
                            _emailReadCounter.SubscribedCount++;
                        }
                        else
                        {
                            ret = _dataModulSubscriber.AddToUnsubscribeTable(_dataModul.DbConnection, email, subscriberList_Guin);
                            _emailReadCounter.UnsubscribedCount++;
                        }
                    }
                    else //subscriberList_Guin == 0
                    {
                        if (commandString == "S")
                        {
                            CheckFullUnsubscribeOfCurrentAddress(email);
                            _dataModulSubscriber.SubscribeEmail(_dataModul.DbConnection, subscriberList_Guin, email, subject, bodyText, bodyHtml);
                            _emailReadCounter.SubscribedCount++;
                        }
                        else
                        {
                            ret = _dataModulSubscriber.AddToUnsubscribeTable(_dataModul.DbConnection, email, subscriberList_Guin);
                            _emailReadCounter.UnsubscribedCount++;
                        }
                    }

                    if (ret > 0)
                    {
                        bret = true;
                    }

                }
                catch (Exception ex)
                {
                    _log.Add(ex);
                }
            }
            catch
            {

            }
            finally
            {
                _doParameterIsBusy = false;
            }
            return bret;
        }


        /// <summary>
        /// Decides from the headers whether the full message is needed. If so, it returns and
        /// leaves the insert to OnMessageData; otherwise it inserts a header-only row now. Errors
        /// are shown in a message box.
        /// </summary>
        private void _readEmail_OnHeaderData(SoldeDex.C_EmailRead.C_ReadEmailArg args)
        {
            // The default is no body, so if the checks below fail the message is still stored from
            // its headers.
            args.ProcessMessageBody = false;
            bool processMessageBody = false;

            _headsIncoming.Add(args.Args.MessageUid);

            try
            {
                string subject = null;
                // Return detection and reading the subject happen only when bodies or returned
                // messages are enabled; otherwise subject stays null and no body is ever
                // requested.
                if (_processMessageBodiesEnabled == true || _processReturnBackMessages == true)
                {
                    try
                    {
                        MimeKit.HeaderList headers = args.Args.Header;

                        string returnBackEmail = null;
                        args.IsReturnBackMessage = C_MailKit_Reader.IsReturnedMessage(args.Args.Message, out processMessageBody, out returnBackEmail);
                        args.ProcessMessageBody = processMessageBody;
                        if (args.IsReturnBackMessage == true)
                            args.ReturnBackEmail = returnBackEmail;

                        subject = headers["Subject"];
                    }
                    catch { }
                }

                if (args.Args.AccountType == C_Email.AccountType.IMAP)
                {
                    try
                    {
                        // The reader library has asked OnMessageExists (and counted the message)
                        // before this event; a stored message comes to no event.
                        if (args.IsReturnBackMessage == true && string.IsNullOrEmpty(args.ReturnBackEmail))
                        {
                            args.ProcessMessageBody = true;
                        }
                        else
                        {
                            // A [#] in the subject asks for the body when bodies are enabled.
                            if (_processMessageBodiesEnabled == true && MessageBodyRequired(subject)) args.ProcessMessageBody = true;
                        }
                        if (args.ProcessMessageBody == true)
                        {
                            return;
                        }
                    }
                    catch { }
                }

                if (args.Args.AccountType == C_Email.AccountType.POP3)
                {
                    // For POP3 a returned message without an address sets the body flag without
                    // returning; the check below then skips the insert, so OnMessageData stores
                    // it.
                    if (args.IsReturnBackMessage == true && string.IsNullOrEmpty(args.ReturnBackEmail))
                    {
                        args.ProcessMessageBody = true;
                    }
                    else
                    {
                        if (_processMessageBodiesEnabled == true && MessageBodyRequired(subject))
                        {
                            args.ProcessMessageBody = true;
                            return;
                        }
                    }
                }
                if (args.ProcessMessageBody == false)
                    AddMessageToDatabase(args);
            }
            catch (Exception ex)
            {
                I_MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// True only when the subject contains "[#]"; null gives false. Example: "Join list [#]" is
        /// true.
        /// </summary>
        public bool MessageBodyRequired(string subject)
        {
            bool ret = false;
            if (subject != null)
            {
                if (subject.IndexOf("[#]") >= 0) ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Inserts one row into Table_IncomingEmail for a message, from either the header or the
        /// message event. The return check runs again on the message itself. Insert errors are
        /// logged with the uid, except a SQL Server unique-index error, which marks a row that
        /// already exists. Only after a successful insert is the uid added to the stored list and
        /// queued for server deletion.
        /// </summary>
        private void AddMessageToDatabase(SoldeDex.C_EmailRead.C_ReadEmailArg args)
        {
            string subject = null;
            string messageUid = null;
            try
            {
                messageUid = args.Args.MessageUid;
            }
            catch { }

            try
            {

                MimeKit.HeaderList headers = args.Args.Header;

                bool processReturnBody = false;
                string returnBackEmail = null;
                bool isReturnBackMessage = C_MailKit_Reader.IsReturnedMessage(args.Args.Message, out processReturnBody, out returnBackEmail);
                if (isReturnBackMessage == true)
                {
                    args.IsReturnBackMessage = isReturnBackMessage;
                    args.ReturnBackEmail = returnBackEmail;
                }

                subject = headers["Subject"];

                bool processMessageBody = false;
                // Bodies are stored when bodies are on and the subject has [#], or when returned
                // messages are processed and the reader was asked for the body.
                if (_processMessageBodiesEnabled == true) processMessageBody = MessageBodyRequired(subject);
                if (_processReturnBackMessages == true)
                {
                    if (args.ProcessMessageBody == true) processMessageBody = true;
                }


                MailAddress mailFrom = null;
                try
                {
                    mailFrom = C_Functions.MailAddress(headers["From"]);
                }
                catch { }
                DataTable wordsInEmailTable = null;
                // No counter change here: command matches are counted only when DoCommands runs.
                string parameter = GetParameterFromSubject(subject, out wordsInEmailTable);


                try
                {

                    string columList = "Down_Server, Down_LoginName, Down_FolderUid, Down_MessageUid, ";
                    // The body columns enter the statement only when the reader fetched the body;
                    // otherwise the body is left out of the insert.
                    if (args.ProcessMessageBody == true) columList += "Down_BodyHtml, Down_BodyText, ";
                    columList += "Down_Guin, Down_DateSend, Down_DateReceived, Down_DateRead, Down_Code, Down_Command, Down_Parameter, Down_CommandGuid, Down_EmailFrom, Down_Subject, Down_Mime, Down_DownloadSerial, Down_ReturnBack, Down_ReturnBackEmail";


                    // The same list gives the column names and the parameter placeholders:
                    // "Down_Server, Down_LoginName" becomes "@Down_Server, @Down_LoginName".
                    using (System.Data.Common.DbCommand dbCommand = C_DataModul.CreateDbCommand("Insert Into Table_IncomingEmail (" + columList + ") Values (" + columList.Replace("Down_", "@Down_") + ") ", _dataModul.DbConnection))
                    {
                        // Parameters are named without "@" and spaces (e.g. "Down_Server") and
                        // start as DBNull, so every column not set below, such as Down_Command, is
                        // inserted as NULL.
                        foreach (string s in columList.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            DbParameter param = C_DataModul.CreateDbParameter(_dataModul.DbConnection, s, null);
                            param.Value = System.DBNull.Value;
                            dbCommand.Parameters.Add(param);
                        }

                        // parameters

                        DateTime dateReceived = DateTime.MinValue;
                        try
                        {
                            // The receive time comes from the Received header; if that fails or
                            // gives a date before 1970 (MinValue included), X-Received is tried.
                            dateReceived = C_MailKit_Reader.ParseDateReceived(headers["Received"], dateReceived).LocalDateTime;
                        }
                        catch
                        { }
                        try
                        {
                            if (dateReceived < new DateTime(1970, 1, 1))
                                dateReceived = C_MailKit_Reader.ParseDateReceived(headers["X-Received"], dateReceived).LocalDateTime;
                        }
                        catch
                        { }

                        DateTime sentOnDate = DateTime.Now;
                        try
                        {
                            // TryParse leaves MinValue on failure, so an unreadable or missing
                            // Date header falls to the current time on the next line, as does any
                            // date before 2000.
                            DateTime.TryParse(headers["Date"], out sentOnDate);
                        }
                        catch { }
                        if (sentOnDate < new DateTime(2000, 1, 1)) sentOnDate = DateTime.Now;
                        // Without a usable receive date, the send date is used, so
                        // Down_DateReceived always holds a real date.
                        if (dateReceived < new DateTime(1970, 1, 1)) dateReceived = sentOnDate;


                        try
                        {
                            // Each row gets a new random key from C_Functions.GetRandomId.
                            dbCommand.Parameters["Down_Guin"].Value = C_Functions.GetRandomId();
                            dbCommand.Parameters["Down_Server"].Value = args.Folder.Account.ServerIncoming;
                            dbCommand.Parameters["Down_LoginName"].Value = args.Folder.Account.LoginNameToLowerShort;
                            dbCommand.Parameters["Down_FolderUid"].Value = args.Folder.FolderId;
                            dbCommand.Parameters["Down_MessageUid"].Value = args.Args.MessageUid;
                            dbCommand.Parameters["Down_DateSend"].Value = sentOnDate;
                            dbCommand.Parameters["Down_DateReceived"].Value = dateReceived;
                            dbCommand.Parameters["Down_DateRead"].Value = _dateRead;
                            if (mailFrom != null)
                                dbCommand.Parameters["Down_EmailFrom"].Value = mailFrom.Address;
                            else
                                dbCommand.Parameters["Down_EmailFrom"].Value = DBNull.Value;
                            dbCommand.Parameters["Down_Subject"].Value = subject;
                            dbCommand.Parameters["Down_DownloadSerial"].Value = this._downloadSerial.ToString("N");

                            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                            {
                                // The whole message is kept as MIME bytes in Down_Mime, whatever
                                // the body options are.
                                args.Args.Message.WriteTo(memStream);
                                memStream.Position = 0;
                                dbCommand.Parameters["Down_Mime"].Value = memStream.ToArray();
                            }

                            if (args.IsReturnBackMessage == true)
                            {
                                // The flag is stored as the boolean true; non-returned messages
                                // keep NULL in both columns.
                                dbCommand.Parameters["Down_ReturnBack"].Value = args.IsReturnBackMessage;
                                dbCommand.Parameters["Down_ReturnBackEmail"].Value = args.ReturnBackEmail;
                            }
                            else
                            {
                                dbCommand.Parameters["Down_ReturnBack"].Value = DBNull.Value;
                                dbCommand.Parameters["Down_ReturnBackEmail"].Value = DBNull.Value;
                            }

                            if (processMessageBody == true)
                            {
                                // body
                                string textContent = null;
                                try
                                {
                                    textContent = args.Args.Message.TextBody;
                                }
                                catch { }
                                // Bodies are cut to _bodyLenStored characters; a 5000-character
                                // text keeps its first 2096.
                                if (textContent != null && textContent.Length >= _bodyLenStored)
                                    textContent = textContent.Substring(0, _bodyLenStored);
                                string htmlBody = null;
                                try
                                {
                                    htmlBody = args.Args.Message.HtmlBody;
                                }
                                catch { }
                                if (htmlBody != null && htmlBody.Length >= _bodyLenStored)
                                    htmlBody = htmlBody.Substring(0, _bodyLenStored);

                                dbCommand.Parameters["Down_BodyText"].Value = textContent;
                                dbCommand.Parameters["Down_BodyHtml"].Value = htmlBody;
                            }
                            // The parameter found in the subject is stored in Down_Code; with no
                            // match it stays NULL.
                            if (parameter != null)
                                dbCommand.Parameters["Down_Code"].Value = parameter;

                            foreach (DbParameter param in dbCommand.Parameters)
                            {
                                if (param.Value == null) param.Value = DBNull.Value;
                            }

                            dbCommand.ExecuteNonQuery();
                            _emailReadCounter.EmailStoredCount++;
                            // Adding the uid keeps DeleteDatabaseMessages from flagging the row
                            // just inserted.
                            _storedMessages.Add(args.Args.MessageUid);

                            if (args.Folder.DeleteMessageAfterRead == true)
                            {
                                _serverDeleteMessages.Add(args.Args.MessageUid);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A SQL Server error that names IX_Table_IncomingEmail_Unique means a
                            // row for this message is already there, so it is not logged; errors
                            // from other providers are always logged.
                            if (ex is System.Data.SqlClient.SqlException)
                            {
                                System.Data.SqlClient.SqlException sqlEx = (System.Data.SqlClient.SqlException)ex;
                                if (sqlEx.Message.IndexOf("IX_Table_IncomingEmail_Unique", StringComparison.CurrentCultureIgnoreCase) < 0)
                                {
                                    AddToLog(ex, messageUid);
                                }
                            }
                            else
                                AddToLog(ex, messageUid);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddToLog(ex, messageUid);
                }


            }
            catch (Exception ex)
            {
                AddToLog(ex, messageUid);
            }
        }

        /// <summary>
        /// Logs the error wrapped in a message that carries the uid; if building that message
        /// fails, the original error is logged alone.
        /// </summary>
        private void AddToLog(Exception ex, string messageUid)
        {
            try
            {
                _log.Add(new Exception(String.Format(Properties.Resources.ErrorReadingEmail, messageUid), ex));
            }
            catch
            {
                _log.Add(ex);
            }
        }

        /// <summary>
        /// Finds which word rows of _tabWord occur in the subject and returns the text after the
        /// last matched word. The matched rows are copied into a table with the same columns. A
        /// null subject selects the row with an empty Word_SubjectFormat. An empty word table
        /// throws. With incrementCommandCount, EmailCommandCount rises once per matched row.
        /// </summary>
        private string GetParameterFromSubject(string subject, out DataTable _wordsInEmailTable, bool incrementCommandCount = false)
        {
            string parameter = null;

            // Clone copies only the columns, so the output table starts empty even when nothing
            // matches.
            _wordsInEmailTable = _tabWord.Clone();

            try
            {
                //find words in email subject
                if (subject != null)
                {
                    // The accent-free subject is used only when it keeps the same length, so
                    // positions found in it stay valid for the Substring on the original subject.
                    string s = C_Functions.RemoveAccentChars(subject);
                    if (subject.Length != s.Length) s = subject;

                    if (_tabWord != null && _tabWord.Rows.Count > 0)
                    {
                        bool spaceBefore = true;
                        // Characters that may stand next to a plain word for it to count as a
                        // whole word.
                        string sepChar = " ,;.<>?!@#$%^&*()_={}[]:\"'|./\\~+-";
                        bool incrementCommandCountOnlyOnce = true;
                        foreach (DataRow row in _tabWord.Rows)
                        {
                            bool founded = false;
                            string wordOriginal = Global_FunLib.GetFieldValueString(row, "Word_SubjectFormat");
                            wordOriginal = C_Functions.RemoveAccentChars(wordOriginal);



                            string word = wordOriginal;
                            string wordRest = string.Empty;
                            bool hasGuidFormat = false;
                            // A format such as "stop [[id]] end" splits into the word "stop " and
                            // the rest " end"; without the placeholder the whole format is the
                            // word and the rest is empty.
                            int fi = wordOriginal.IndexOf(_guidFormat, StringComparison.CurrentCultureIgnoreCase);
                            if (fi >= 0)
                            {
                                hasGuidFormat = true;
                                word = wordOriginal.Substring(0, fi);
                                wordRest = wordOriginal.Substring(fi + _guidFormat.Length);
                            }


                            // Only the first occurrence of the word in the subject is tried,
                            // compared without case.
                            int idx = s.IndexOf(word, StringComparison.CurrentCultureIgnoreCase);
                            if (idx >= 0)
                            {
                                int idxEnd = idx + word.Length;
                                if (hasGuidFormat)
                                {
                                    // With a placeholder and no rest, the parameter is the next 32
                                    // characters, or fewer if the subject ends first.
                                    idxEnd = idxEnd + _guidLen;
                                    if (idxEnd > s.Length) idxEnd = s.Length;
                                }

                                // With a rest, the parameter runs up to where the rest starts,
                                // searched within 300/8 = 37 characters after the word, or up to
                                // the subject's end. Example: "Stop 123 end" with word "Stop " and
                                // rest " end" searches 7 characters from 5, finds it at 8, and the
                                // parameter is "123". If it is not found, IndexOf returns -1 and
                                // the check below fails.
                                if (!string.IsNullOrEmpty(wordRest))
                                {
                                    int charCount = 300 / 8;
                                    if ((idx + word.Length + charCount) >= (s.Length - 1))
                                    {
                                        charCount = s.Length - idx - word.Length;
                                    }

                                    idxEnd = s.IndexOf(wordRest, idx + word.Length, charCount, StringComparison.CurrentCultureIgnoreCase);
                                }

                                if (idxEnd > idx)
                                {
                                    // Plain words must stand alone: the character before must be
                                    // the start or a separator, and the one after must be the end
                                    // or a separator. "stop" matches in "Stop!" but not in
                                    // "nonstop"; an index past the end is caught and gives no
                                    // match.
                                    if (hasGuidFormat == false && spaceBefore == true)
                                    {
                                        bool spaceBeforeOk = false;
                                        bool spaceAfterOk = false;

                                        try
                                        {
                                            if (idx == 0)
                                                spaceBeforeOk = true;
                                            else if (sepChar.Contains(s[idx - 1]))
                                                spaceBeforeOk = true;

                                            if (spaceBeforeOk)
                                            {
                                                if (idxEnd + wordRest.Length == s.Length)
                                                    spaceAfterOk = true;
                                                else if (sepChar.Contains(s[idxEnd + wordRest.Length]))
                                                    spaceAfterOk = true;
                                            }
                                        }
                                        catch { }
                                        founded = spaceBeforeOk && spaceAfterOk;
                                    }
                                    else
                                    {
                                        founded = true;
                                    }

                                    if (founded)
                                    {
                                        // For a plain word, the start and end give a length of
                                        // zero, so the parameter is an empty string; each later
                                        // match replaces the parameter.
                                        parameter = subject.Substring(idx + word.Length, idxEnd - idx - word.Length);
                                        _wordsInEmailTable.ImportRow(row);
                                        if (incrementCommandCount == true)
                                        {
                                            if (incrementCommandCountOnlyOnce == true)
                                                _emailReadCounter.EmailCommandCount++;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // An empty word table here is an error, rethrown below, so callers log it.
                        throw new Exception(Properties.Resources.WordNoSequence);
                    }
                }
                else
                {
                    //if no subject include empty command

                    if (_tabWord != null)
                    {
                        // A message without a subject runs the default command, the row whose
                        // Word_SubjectFormat is empty; the parameter stays null.
                        DataRow[] rows = _tabWord.Select("Word_SubjectFormat = ''");
                        if (rows.Length > 0)
                        {
                            _wordsInEmailTable.ImportRow(rows[0]);
                            if (incrementCommandCount == true)
                            {
                                _emailReadCounter.EmailCommandCount++;
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return parameter;
        }

        /// <summary>
        /// Returns the value stored under the given name in one MIME part, or null when the
        /// message, its parts, the index or the name is missing. The name is used exactly as given.
        /// </summary>
        public static string GetMimeContent(C_Mime mimeContent, string mimeContentName, int mimePartIndex = 0)
        {
            string ret = null;
            if (mimeContent != null && mimeContent.MimeParts != null && mimeContent.MimeParts.Count > 0 && mimeContent.MimeParts.Count > mimePartIndex)
            {
                if (mimeContent.MimeParts[mimePartIndex].Content.ContainsKey(mimeContentName))
                    ret = mimeContent.MimeParts[mimePartIndex].Content[mimeContentName].Value;
            }
            return ret;
        }

        /// <summary>
        /// Runs one more read pass over all folders. Exceptions are cleared and the read stamp is
        /// reset first, so the new rows share one Down_DateRead; the counter keeps adding to its
        /// earlier totals, and its EndTime is set when the pass returns.
        /// </summary>
        public void ReadEmails()
        {
            _exceptions.Clear();
            _dateRead = DateTime.Now;
            _readEmail.ReadEmailAccounts(_folders);
            _emailReadCounter.EndTime = System.DateTime.Now;
        }

        /// <summary>
        /// Reports whether the reader object is still working.
        /// </summary>
        public bool IsBusy { get { return _readEmail.IsBusy; } }

        /// <summary>
        /// Looks a name up in one part after lowercasing it, and gives an empty string, not null,
        /// when the name is absent.
        /// </summary>
        private static string GetMimeContent(C_MimePart mimePart, string keyName)
        {
            string ret = "";
            keyName = keyName.ToLower();
            if (mimePart.Content.ContainsKey(keyName)) ret = mimePart.Content[keyName].Value;
            return ret;
        }

        /// <summary>
        /// Replacing the counter makes every handler count into the new object from then on.
        /// </summary>
        public C_EmailReaderCounter EmailReadCounter
        {
            get { return _emailReadCounter; }
            set { _emailReadCounter = value; }
        }

        public System.Data.DataTable TabPop
        {
            get { return _tabPop; }
            set { _tabPop = value; }

        }

        /// <summary>
        /// Finds the returned-to address in a returned message's raw text. After the first
        /// "Text/Plain" (else "Text/Html"), it looks for the next "\r\nMime-Version:" and steps
        /// back to the blank line before it. The header block runs from there to the next blank
        /// line or the end of the text. The value of its "To:" line, trimmed, is returned; any
        /// missing piece or error gives null.
        /// </summary>
        public static string GetReturnBackEmail(string messageContent)
        {
            string returnBackEmail = null;
            try
            {
                if (!string.IsNullOrEmpty(messageContent))
                {
                    int idx = messageContent.IndexOf("Text/Plain", StringComparison.CurrentCultureIgnoreCase);
                    if (idx < 0)
                        idx = messageContent.IndexOf("Text/Html", StringComparison.CurrentCultureIgnoreCase);
                    if (idx >= 0)
                    {
                        int idxEnd2 = messageContent.IndexOf("\r\nMime-Version:", idx, StringComparison.CurrentCultureIgnoreCase);
                        if (idxEnd2 >= 0)
                        {
                            int idxHeadEnd = messageContent.LastIndexOf("\r\n\r\n", idxEnd2, StringComparison.CurrentCultureIgnoreCase);
                            if (idxHeadEnd >= 0)
                            {
                                idxHeadEnd += 4;
                                int idxEnd = messageContent.IndexOf("\r\n\r\n", idxHeadEnd, StringComparison.CurrentCultureIgnoreCase);
                                if (idxEnd < 0)
                                {
                                    idxEnd = messageContent.Length;
                                }
                                int charsCount = idxEnd - idxHeadEnd;

                                int idxBeg = messageContent.IndexOf("\r\nTo: ", idxHeadEnd, charsCount, StringComparison.CurrentCultureIgnoreCase);
                                if (idxBeg < 0)
                                    idxBeg = messageContent.IndexOf("\r\nTo:", idxHeadEnd, charsCount, StringComparison.CurrentCultureIgnoreCase);

                                if (idxBeg >= 0)
                                {
                                    // Adding 5 skips "\r\nTo:" exactly, so for "\r\nTo: x" the
                                    // text " x" is taken and trimmed to "x".
                                    idxBeg = idxBeg + 5;
                                    int idxEnd_ = messageContent.IndexOf("\r\n", idxBeg, StringComparison.CurrentCultureIgnoreCase);
                                    if (idxEnd_ < 0)
                                    {
                                        idxEnd_ = messageContent.Length;
                                    }
                                    string email = messageContent.Substring(idxBeg, idxEnd_ - idxBeg);
                                    if (!string.IsNullOrEmpty(email))
                                    {
                                        returnBackEmail = email.Trim();
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch
            {

            }
            return returnBackEmail;
        }


        /// <summary>
        /// Event data that carries one returned address.
        /// </summary>
        public class C_ReturnBackMessage : EventArgs
        {
            string _returnBackEmail;

            public C_ReturnBackMessage(string returnBackEmail)
            {
                _returnBackEmail = returnBackEmail;
            }

            public string ReturnBackEmail
            {
                get { return _returnBackEmail; }
                set { _returnBackEmail = value; }
            }
        }

        /// <summary>
        /// If the address has a full unsubscribe (a row with no list id), that state is rewritten
        /// as one unsubscribe row per subscriber list, all dated with the database's current time.
        /// The delete and inserts run in one transaction on a cloned connection. A failure rolls
        /// back and is not rethrown, so the caller still subscribes. A null address throws at
        /// ToLower and is rethrown.
        /// </summary>
        private void CheckFullUnsubscribeOfCurrentAddress(string email)
        {
            try
            {
                email = email.ToLower();
                string s = "SELECT Unsub_Email FROM Table_Unsubscribe WHERE Unsub_SubsL_Guin IS NULL AND Lower(Unsub_Email) = @Unsub_Email ";
                _FullUnsubscribeAddress.Clear();
                DbDataAdapter daFull = C_DataModul.CreateDataAdapter(s, _dataModul.DbConnection);
                daFull.SelectCommand.Parameters.Add(C_DataModul.CreateDbParameter(_dataModul.DbConnection, "@Unsub_Email", email));
                daFull.Fill(_FullUnsubscribeAddress);

                if (_FullUnsubscribeAddress.Rows.Count > 0)
                {
                    DbConnection conn = C_DataModul.CloneDbConnection(_dataModul.DbConnection);
                    DbTransaction transSub = null;
                    try
                    {
                        conn.Open();
                        transSub = conn.BeginTransaction();
                        // Every list is read together with the server time: GETDATE() on SQL
                        // Server and cast('now' as timestamp) on Firebird.
                        s = string.Format("Select SubsL_GUIN, GETDATE() Unsub_Date FROM Table_SubscriberList", email);


                        if (_dataModul.DbConnection is FirebirdSql.Data.FirebirdClient.FbConnection)
                        {
                            s = string.Format("SELECT SubsL_GUIN, cast('now' as timestamp) Unsub_Date FROM Table_SubscriberList", email);
                        }


                        DbDataAdapter da = C_DataModul.CreateDataAdapter(s, conn, true, transSub);

                        DataTable tabSubsList = new DataTable();
                        da.Fill(tabSubsList);

                        s = "DELETE FROM Table_Unsubscribe  WHERE Lower(Unsub_Email) = @Unsub_Email ";

                        using (DbCommand command = C_DataModul.CreateDbCommand(s, conn, transSub))
                        {
                            command.Parameters.Add(C_DataModul.CreateDbParameter(conn, "@Unsub_Email", email));
                            command.ExecuteNonQuery();
                            // The command is reused for the inserts after the delete has run; each
                            // list row fills in a new key, its list id and the read time, and a
                            // failing insert is skipped.
                            command.Parameters.Add(C_DataModul.CreateDbParameter(conn, "@Unsub_Guin", 0));
                            command.Parameters.Add(C_DataModul.CreateDbParameter(conn, "@Unsub_SubsL_Guin", 0));
                            command.Parameters.Add(C_DataModul.CreateDbParameter(conn, "@Unsub_Date", DateTime.Now));
                            foreach (DataRow row in tabSubsList.Rows)
                            {
                                try
                                {
                                    s = string.Format("INSERT INTO Table_Unsubscribe (Unsub_Guin, Unsub_Email,Unsub_SubsL_Guin,Unsub_Date) VALUES (@Unsub_Guin, @Unsub_Email,@Unsub_SubsL_Guin,@Unsub_Date) ");
                                    command.CommandText = s;
                                    command.Parameters["@Unsub_Guin"].Value = C_Functions.GetRandomId();
                                    command.Parameters["@Unsub_SubsL_Guin"].Value = C_Functions.GetFieldValueLong(row, "SubsL_GUIN");
                                    command.Parameters["@Unsub_Date"].Value = row["Unsub_Date"];
                                    command.ExecuteNonQuery();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            transSub.Commit();
                        }
                    }
                    catch
                    {
                        try
                        {
                            if (transSub != null && transSub.Connection != null)
                                transSub.Rollback();
                        }
                        catch { }
                    }
                    finally
                    {
                        try
                        {
                            conn.Close();
                        }
                        catch { }
                    }
                }
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Run totals for reading, storing, commands, subscriptions, returns and deletions, plus
        /// start and end times truncated to whole seconds.
        /// </summary>
        public class C_EmailReaderCounter
        {
            public C_EmailReaderCounter()
            {
            }

            /// <summary>
            /// The counter's own error list, filled by OnException in addition to the reader's
            /// list; ReadEmails does not clear it.
            /// </summary>
            public List<Exception> Exceptions
            {
                get { return _exceptions; }
            }

            public int ExceptionsCount
            {
                get { return _exceptions.Count; }
            }


            private int _emailReadCount = 0;
            private int _emailStoredCount = 0;
            private int _emailCommandCount = 0;
            private int _subscribedCount = 0;
            private int _unsubscribedCount = 0;
            private int _returnBackCount = 0;
            private int _emailDeletedCount = 0;
            private System.Collections.Generic.List<Exception> _exceptions = new List<Exception>();
            private int _processedEmailFromDB = 0;

            private System.DateTime _startTime = DateTime.Now;
            private System.DateTime _endTime = DateTime.Now;

            public int ReturnBackCount
            {
                get { return _returnBackCount; }
                set { _returnBackCount = value; }
            }

            public int EmailReadCount
            {
                get { return _emailReadCount; }
                set { _emailReadCount = value; }
            }

            public int EmailStoredCount
            {
                get { return _emailStoredCount; }
                set { _emailStoredCount = value; }
            }

            public int EmailCommandCount
            {
                get { return _emailCommandCount; }
                set { _emailCommandCount = value; }
            }

            public int SubscribedCount
            {
                get { return _subscribedCount; }
                set { _subscribedCount = value; }
            }

            public int UnsubscribedCount
            {
                get { return _unsubscribedCount; }
                set { _unsubscribedCount = value; }
            }

            public int EmailDeletedCount
            {
                get { return _emailDeletedCount; }
                set { _emailDeletedCount = value; }
            }

            public int ProcessedEmailFromDB
            {
                get { return _processedEmailFromDB; }
                set { _processedEmailFromDB = value; }
            }

            /// <summary>
            /// The setter drops the fraction of a second: 12:00:05.750 is stored as 12:00:05. The
            /// field initializer does not go through the setter, so the first value keeps its
            /// fraction.
            /// </summary>
            public System.DateTime StartTime
            {
                get { return _startTime; }
                set
                {
                    _startTime = value;
                    _startTime = _startTime.AddTicks(-(_startTime.Ticks % TimeSpan.TicksPerSecond));
                }
            }

            public System.DateTime EndTime
            {
                get { return _endTime; }
                set
                {
                    _endTime = value;
                    _endTime = _endTime.AddTicks(-(_endTime.Ticks % TimeSpan.TicksPerSecond));
                }
            }

            /// <summary>
            /// Elapsed time as a DateTime counted from tick zero, plus 1 millisecond. A negative
            /// span makes the constructor throw, and today at midnight is returned instead.
            /// </summary>
            public System.DateTime Time
            {
                get
                {
                    System.DateTime ret;
                    try
                    {
                        System.TimeSpan ts = this.EndTime.Subtract(this.StartTime);
                        ret = new DateTime(ts.Ticks);
                        ret = ret.AddMilliseconds(1);
                    }
                    catch
                    {
                        ret = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    }
                    return ret;
                }
            }

            /// <summary>
            /// Builds a plain "name=value" text first, then replaces it with the resource format
            /// filled with eleven values in a fixed order; if formatting fails, the plain text is
            /// returned.
            /// </summary>
            public override string ToString()
            {
                string s = string.Empty;
                s = s + "Start=" + this.StartTime.ToString() + " \r\n"; ;
                s = s + "End=" + this.EndTime.ToString() + " \r\n";
                s = s + "Time=" + (this.EndTime - this.StartTime).ToString() + " \r\n"; ;
                s = s + "Messages=" + this.EmailReadCount.ToString() + " \r\n"; ;
                s = s + "Processed=" + this.ProcessedEmailFromDB.ToString() + " \r\n"; ;
                s = s + "Commands=" + this.EmailCommandCount.ToString() + " \r\n"; ;
                s = s + "Stored=" + this.EmailStoredCount.ToString() + " \r\n"; ;
                s = s + "Subscribed=" + this.SubscribedCount.ToString() + " \r\n"; ;
                s = s + "Unsubscribed=" + this.UnsubscribedCount.ToString() + " \r\n"; ;
                s = s + "Deleted=" + this.EmailDeletedCount.ToString() + " \r\n"; ;
                s = s + "Errors=" + this.ExceptionsCount.ToString() + " \r\n"; ;
                try
                {
                    s = string.Format(Properties.Resources.EmailReaderResult, this.StartTime, this.EndTime, this.EndTime - this.StartTime, this.EmailReadCount, this.ProcessedEmailFromDB
                        , this.EmailCommandCount, this.EmailStoredCount, this.SubscribedCount, this.UnsubscribedCount, this.EmailDeletedCount, this.ExceptionsCount);
                }
                catch
                { }
                return s;
            }
        }
    }
}

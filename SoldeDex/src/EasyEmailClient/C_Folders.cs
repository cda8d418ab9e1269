/*
 * Keeps an account's mail folders in memory and synchronizes them with the incoming server, IMAP
 * or POP3. GetFolders rebuilds the folder list from the server. GetFoldersInfo then reads each
 * folder's status and compares it with the counters held on each C_Folder and with the messages
 * stored locally through C_Messages. When they differ, it starts header and message downloads
 * through a private C_Email instance. That data comes back through C_Email events into
 * DoMessageData, which works on the currentFolder field, so currentFolder has to be set before any
 * fetch starts. Non-fatal errors are collected in Exceptions, while cancellation of the account's
 * BackgroundWorker stops work by throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SoldeDex;
using LumiSoft.Net.IMAP;
using LumiSoft.Net.IMAP.Client;
using System.Windows.Forms;
using LumiSoft.Net.POP3.Client;
using System.ComponentModel;
using System.Collections;
using System.IO;
using HtmlEditorClassLibrary;


namespace EasyEmailClient
{
    /// <summary>
    /// Folder collection keyed by int. The IMAP reload uses consecutive positions 0, 1, 2 and so on
    /// as keys, while CreateFolderPOP3 uses the new FolderId as the key. GetFoldersInfoPOP3 reads
    /// the folder stored under key 0.
    /// </summary>
    public class C_Folders : SortedList<int, C_Folder>
    {
        /// <summary>
        /// Caps on how many of the newest messages are handled in quick synchronization. The cap is
        /// 50 for a folder whose attributes contain \Inbox and for the POP3 mailbox, and 25 for
        /// every other IMAP folder.
        /// </summary>
        private int _quickLimitInbox = 50;
        private int _quickLimit = 25;

        /// <summary>
        /// GetFolderInfoIMAP and GetFoldersInfoPOP3 only do work for SERVER folders; the LOCAL_*
        /// kinds pass through them untouched. CreateFolderPOP3 marks the folders it creates as
        /// LOCAL_USER.
        /// </summary>
        public  enum FolderType
        { SERVER, LOCAL_ALL, LOCAL_DRAFT, LOCAL_SENT, LOCAL_TRASH, LOCAL_SPAM, LOCAL_USER }
        /// <summary>
        /// Both flags are reset to false by GetFoldersInfo before each status pass.
        /// </summary>
        bool _messagesUpdated = false;
        bool _flagsUpdated = false;

        DataSet _dsAccountFilter=null;

        C_Account _account;

        /// <summary>
        /// This collection's own C_Email. The constructor wires its events to this instance, so any
        /// fetch made through it reports its data to DoMessageData.
        /// </summary>
        private C_Email email = new C_Email();
        private C_Messages messages = new C_Messages();
        /// <summary>
        /// The folder being processed. GetFolderInfoIMAP, SynchronizeFolderIMAP and
        /// GetFoldersInfoPOP3 set it, and the event handlers read it, so incoming data is applied
        /// to whichever folder was set last.
        /// </summary>
        private C_Folder currentFolder;
        private string _sqlInsertMessage;


        BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Collects errors that are recorded without stopping the surrounding operation, such as a
        /// failed folder status or a message that could not be added.
        /// </summary>
        List<Exception> _exceptions = new List<Exception>();

        /// <summary>
        /// Raised when a server folder UID matches one already in the collection. It then turns on
        /// AutoGenerUid for the folders, which makes GetFolderInfoIMAP take their FolderId from
        /// STATUS again.
        /// </summary>
        bool _noFolderUid = false;

        /// <summary>
        /// Subscribes to the header, message and read-done events of the private C_Email, so every
        /// later fetch through it feeds this instance.
        /// </summary>
        public C_Folders(C_Account account)
        {
            email.OnMessageData += new C_Email.EmailMessageHandler(email_OnMessageData);
            email.OnHeaderData += new C_Email.EmailMessageHandler(email_OnHeaderData);

            email.OnReadEmailsDoneIMAP += new EventHandler(email_OnReadEmailsDoneIMAP);

            _account = account;
        }

        #region properties

        /// <summary>
        /// The account whose connection, settings and synchronization mode every method here reads.
        /// </summary>
        public C_Account Account
        {
            get { return _account; }
            set { _account = value; }
        }

        /// <summary>
        /// This worker is only stored here. The cancellation check in UserAbortCheck reads the
        /// account's BackgroundWorker, not this one.
        /// </summary>
        public BackgroundWorker BackgroundWorker
        {
            get { return _backgroundWorker; }
            set
            {
                _backgroundWorker = value;
            }
        }

        /// <summary>
        /// Read by callers after an operation to see the errors that were recorded but not thrown.
        /// </summary>
        public List<Exception> Exceptions
        {
            get { return _exceptions; }
            set { _exceptions = value; }
        }

        public bool MessagesUpdated
        {
            get { return _messagesUpdated; }
            set { _messagesUpdated = value; }
        }

        public bool FlagsUpdated
        {
            get { return _flagsUpdated; }
            set { _flagsUpdated = value; }
        }

        public DataSet DsAccountFilter
        {
            get { return _dsAccountFilter; }
            set { _dsAccountFilter = value; }
        }
        #endregion

        /// <summary>
        /// Chooses the path by incoming server type; any type other than POP3 takes the IMAP path.
        /// </summary>
        public void GetFolders()
        {

            if (_account.ServerTypeIncoming == C_Email.AccountType.POP3)
                GetFoldersPOP3();
            else
                GetFoldersIMAP();
        }

        public void ReloadFoldersTreeView()
        {

        }

        #region POP3(deprecated)

        /// <summary>
        /// Gets POP3 folders.
        /// </summary>
        public void GetFoldersPOP3()
        {
            // Only empties the collection. CreateFolderPOP3 and RenameFolderPOP3 call it before
            // they rebuild.
            this.Clear();
        }

        /// <summary>
        /// Deletes POP3 folder.
        /// </summary>
        /// <param name="folder">Folder to delete.</param>
        /// <param name="onlyEmpty">If true, then folder is deleted only if it is empty. If false, folder is always deleted.</param>
        public Exception DeleteFolderPOP3(C_Folder folder, bool onlyEmpty)
        {
            return null;
        }

        /// <summary>
        /// Creates POP3 folder.
        /// </summary>
        /// <param name="account">Folder's account.</param>
        /// <param name="FolderName">Folder name.</param>
        /// <param name="parentFolder">Parent folder.</param>
        public void CreateFolderPOP3(C_Account account, string FolderName, C_Folder parentFolder)
        {
            // Empties this collection first; the list saved at the end is this collection.
            this.GetFoldersPOP3();

            DataTable folderMaxNum = messages.GetFolders(account, null);

            C_Messages.SetTableFolders(folderMaxNum);

            // Highest FolderId among the stored rows. It stays -1 when there are no rows, so the
            // first folder gets id 0. For example, rows with FolderId 0, 3 and 7 give 7, and the
            // new folder becomes 8.
            int maxFolderId = -1;

            if (folderMaxNum != null)
            {
                foreach (DataRow row in folderMaxNum.Rows)
                {
                    int id = -1;

                    // Rows with a null or non-numeric FolderId are skipped.
                    if (row["FolderId"] != DBNull.Value && int.TryParse(row["FolderId"].ToString(), out id) && maxFolderId < id)
                        maxFolderId = id;
                }

                string fullPath = FolderName;
                if (parentFolder != null)
                {
                    // Swaps the caller's parent for the instance in this collection with the same
                    // FolderId, if there is one, so the attribute change below lands on that
                    // instance.
                    foreach (C_Folder f in Values)
                    {
                        if (f.FolderId == parentFolder.FolderId)
                        {
                            parentFolder = f;
                            break;
                        }
                    }
                    // Builds the child path from the parent: a parent Archive with delimiter '/'
                    // and the name Old give Archive/Old.
                    fullPath = parentFolder.FullPath + parentFolder.Delimiter + FolderName;

                    // The parent now has a child, so its attribute text changes from
                    // \HasNoChildren to \HasChildren.
                    parentFolder.AttributesStr = parentFolder.AttributesStr.Replace("\\HasNoChildren", "\\HasChildren");
                }

                maxFolderId++;

                // The new id is used both as the folder's ids and as the collection key. A folder
                // with no parent gets '/' as its delimiter.
                C_Folder newFolder = new C_Folder(
                    account,
                    parentFolder,
                    maxFolderId,
                    maxFolderId,
                    fullPath,
                    fullPath,
                    parentFolder != null ? parentFolder.Delimiter : '/',
                    new string[] { "\\HasNoChildren" }
                );
                newFolder.FolderType = C_Folders.FolderType.LOCAL_USER;

                Add(maxFolderId, newFolder);

                // Persists the collection once the new folder has been added.
                messages.SaveFolders(this);
            }
        }

        #endregion

        #region IMAP

        /// <summary>
        /// Create folder on IMAP server.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="fullPath"></param>
        public void CreateFolderIMAP(C_Account account, string fullPath)
        {
            // Changes the server first, then marks the account for a first-time load, reloads
            // account.Folders (not necessarily this instance) from the server and saves it.
            email.CreateFolderIMAP(account, fullPath);

            account.FirstTime = true;
            account.Folders.GetFoldersIMAP();
            this.messages.SaveFolders(account.Folders);
        }

        /// <summary>
        /// Deletes folder on IMAP server.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="fullPath"></param>
        public void DeleteFolderIMAP(C_Account account, string fullPath)
        {
            // Follows the same order as CreateFolderIMAP: the server change, then a reload and
            // save of account.Folders.
            email.DeleteFolderIMAP(account, fullPath);

            account.FirstTime = true;
            account.Folders.GetFoldersIMAP();
            this.messages.SaveFolders(account.Folders);
        }

        /// <summary>
        /// Renames folder on IMAP server.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="fullPath"></param>
        public void RenameFolderIMAP(C_Account account, string fullPath, string newFullPath)
        {
            // The rename happens on the server before the account's folder list is reloaded and
            // saved, so the saved list shows the new path.
            email.RenameFolderIMAP(account, fullPath, newFullPath);
            account.FirstTime = true;
            account.Folders.GetFoldersIMAP();

            this.messages.SaveFolders(account.Folders);
        }

        /// <summary>
        /// Renames POP3 folder.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="fullPath"></param>
        public void RenameFolderPOP3(C_Account account, string fullPath, string newFullPath)
        {
            // Renames the folder in local storage, then reloads into a fresh C_Folders instance
            // and saves that one, leaving this collection unchanged.
            messages.RenameFolder(account, fullPath, newFullPath);
            account.FirstTime = true;

            C_Folders folders = new C_Folders(account);
            folders.GetFoldersPOP3();
            this.messages.SaveFolders(folders);
        }

        /// <summary>
        /// Connection errors are rethrown to the caller. The server list replaces the collection
        /// only when the account requests notification or synchronization. In every case, the
        /// server counters known from before the reload are copied back onto folders with the same
        /// FolderId.
        /// </summary>
        public void GetFoldersIMAP()
        {

            _noFolderUid = false;
            try
            {
                _account.Connect();
            }
            catch
            {
                // Can not connect to IMAP server.
                throw;
            }

            // Continues only when the account has an authenticated IMAP client after connecting.
            if (_account != null && _account.ImapClient != null && _account.ImapClient.IsAuthenticated)
            {
                if (_account != null)
                {
                    // Snapshot of the folders before the reload. It is used at the end to carry
                    // over UnseenCountServer, MessagesCountServer and UidNextServer by FolderId.
                    SortedList<int, C_Folder> dbFolders = new SortedList<int, C_Folder>(this);


                    // The server folder list is read only when notification or synchronization is
                    // requested; otherwise the existing folders are kept.
                    if (_account.IsNotifyRequest || _account.IsSynchroRequest)
                    {
                        IMAP_Client c = null;

                        try
                        {
                            c = _account.ImapClient;
                            if (c.IsAuthenticated)
                            {

                                IMAP_r_u_List[] folders = null;
                                IMAP_r_u_List[] xfolders = null;

                                try
                                {
                                    folders = c.GetFolders(null);
                                    // Retries while the list comes back empty. Each round
                                    // reconnects, and it waits 500 ms if the list is still empty.
                                    // The counter goes 5, 4, 3, 2, 1, 0, -1, so the loop gives up
                                    // after at most six rounds.
                                    int attempsLimit = 5;
                                    while (folders == null || folders.Length == 0)
                                    {
                                        try
                                        {
                                            c = Reconect();
                                            if (c.IsAuthenticated)
                                            {
                                                folders = c.GetFolders(null);
                                            }
                                            if (folders == null || folders.Length == 0)
                                                System.Threading.Thread.Sleep(500);
                                        }
                                        catch
                                        {
                                        }

                                        if (--attempsLimit < 0)
                                            break;
                                    }
                                }
                                catch
                                {
                                    // If the first LIST throws, one reconnect and retry is made. A
                                    // second failure is stored on the account, set as its
                                    // Exception if none is set yet, and rethrown.
                                    try
                                    {
                                        c = Reconect();
                                        if (c.IsAuthenticated)
                                        {
                                            folders = c.GetFolders(null);
                                        }
                                    }
                                    catch (Exception x)
                                    {
                                        _account.Exeptions.Add(x);
                                        if (_account.Exception == null)
                                            _account.Exception = x;

                                        throw;
                                    }
                                }

                                // A non-empty list replaces the current collection; an empty list
                                // is reported as a connection error.
                                if (folders.Length != 0)
                                    this.Clear();
                                else
                                    throw new Exception(SoldeDex.Properties.Resources.ConnectionError);

                                UserAbortCheck(_account);
                                // The X-marked list is optional. It is used only when it has
                                // exactly as many entries as the plain list, and its entries are
                                // matched to the plain ones by index.
                                try
                                {
                                    // try to get attributes with extension mark X.
                                    xfolders = c.GetXFolders(null);
                                }
                                catch
                                {
                                    // Not critical error, ignore. for e.g. error like "Failed to parse XFOLDERS response, invalid value"
                                }

                                UserAbortCheck(_account);
                                // folderId is the consecutive key given to each folder added in
                                // this pass.
                                int folderId = 0;
                                C_Folder parentFolder = null;
                                IMAP_r_u_List xl = null;

                                for (int i = 0; i < folders.Length; i++)
                                {
                                    IMAP_r_u_List l = folders[i];

                                    // When the X list is missing or its length differs, xl is
                                    // never assigned and stays null, so every folder is built from
                                    // the plain entry.
                                    if (xfolders != null)
                                        if (folders.Length == xfolders.Length)
                                        {
                                            xl = xfolders[i];
                                        }

                                    C_Folder folder = null;

                                    // Without X data, the folder gets no second name and uses the
                                    // plain attributes; with X data, it uses the X name and the X
                                    // attributes.
                                    if (xl == null)
                                    {
                                        folder = new C_Folder(
                                            this.Account,
                                            parentFolder,
                                            folderId,
                                            folderId,
                                            l.FolderName,
                                            null,
                                            l.HierarchyDelimiter,
                                            l.FolderAttributes
                                        );
                                    }
                                    else
                                    {
                                        folder = new C_Folder(
                                            this.Account,
                                            parentFolder,
                                            folderId,
                                            folderId,
                                            l.FolderName,
                                            xl.FolderName,
                                            l.HierarchyDelimiter,
                                            xl.FolderAttributes
                                        );
                                    }

                                    // A cancellation inside the loop reaches the outer catch and
                                    // is rethrown to the caller.
                                    UserAbortCheck(_account);

                                    // get real folder id

                                    try
                                    {
                                        // check folderId
                                        long folderUid = c.FolderStatus(folder.FullPath)[0].FolderUid;

                                        // The folder's UID from STATUS is checked against the
                                        // folders already added. A match raises _noFolderUid,
                                        // which turns on AutoGenerUid below.
                                        try
                                        {
                                            foreach (C_Folder clientFolder in Values)
                                            {
                                                if (clientFolder.FolderId == folderUid)
                                                {
                                                    _noFolderUid = true;
                                                    break;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        // The server UID replaces the FolderId passed to the
                                        // constructor.
                                        folder.FolderId = folderUid;
                                    }
                                    catch (Exception x)
                                    {
                                        // When STATUS fails, FolderId is raised by 1000 and the
                                        // error is recorded; the folder is still added.
                                        folder.FolderId += (1000);
                                        _exceptions.Add(x);
                                    }

                                    // Get parent folder name: the server path before its last delimiter
                                    int parentEnd = folder.FullPath.LastIndexOf(l.HierarchyDelimiter);
                                    // The parent path is the part before the last delimiter. For
                                    // example, INBOX/Work/Projects with '/' gives INBOX/Work. A
                                    // path with no delimiter, or one whose only delimiter is its
                                    // first character, has no parent.
                                    string parentFolderName = parentEnd > 0 ? folder.FullPath.Substring(0, parentEnd) : null;
                                    // The parent is matched case-insensitively against the folders
                                    // already added in this pass.
                                    if (!string.IsNullOrEmpty(parentFolderName))
                                    {
                                        parentFolder = null;
                                        // Find parent folder
                                        foreach (C_Folder f in Values)
                                        {
                                            // While the collision flag is set, each folder visited
                                            // here is marked AutoGenerUid.
                                            if (_noFolderUid)
                                                f.AutoGenerUid = true;

                                            if (f.FullPath.ToLower() == parentFolderName.ToLower())
                                            {
                                                parentFolder = f;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No parent folder
                                        parentFolder = null;
                                    }
                                    // Replaces the parent given to the constructor, which was the
                                    // parent found in the previous iteration.
                                    folder.ParentFolder = parentFolder;

                                    try
                                    {
                                        // Errors from adding are recorded and the loop moves on to
                                        // the next folder.
                                        Add(folderId, folder);
                                    }
                                    catch (Exception x)
                                    {
                                        _exceptions.Add(x);
                                    }
                                    folderId++;
                                }
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }

                    // Runs whether or not the list was reloaded. It sets AutoGenerUid from the
                    // collision flag and restores the last known server counters, so the next
                    // status check compares against them.
                    foreach (C_Folder f in Values)
                    {
                        f.AutoGenerUid = _noFolderUid;
                        foreach (C_Folder db in dbFolders.Values)
                        {
                            if (f.FolderId == db.FolderId)
                            {
                                f.UnseenCountServer = db.UnseenCountServer;
                                f.MessagesCountServer = db.MessagesCountServer;
                                f.UidNextServer = db.UidNextServer;
                                break;
                            }
                        }
                    }
                    dbFolders.Clear();
                    dbFolders = null;
                }
            }
        }

        /// <summary>
        /// Reconnects account.
        /// </summary>
        /// <returns></returns>
        IMAP_Client Reconect()
        {
            // Disconnects and connects the account again, letting the UI process messages between
            // the steps. It returns whatever client the account holds afterwards.
            _account.Disconnect();
            Application.DoEvents();
            _account.Connect();
            IMAP_Client c = _account.ImapClient;
            Application.DoEvents();

            return c;
        }


        /// <summary>
        /// Method for break operation if BackgroundWorker are busy.
        /// </summary>
        /// <param name="account"></param>
        void UserAbortCheck(C_Account account)
        {
            // Cancellation is signalled as an ordinary Exception, so it travels through the
            // callers' catch blocks like any other error.
            if (account.BackgroundWorker.CancellationPending)
            {
                throw new Exception("User abort");
            }
        }

        /// <summary>
        /// Gets POP3 or IMAP4 folders info (messages count,...).
        /// </summary>
        public void GetFoldersInfo()
        {
            // Resets the update flags, then chooses the POP3 or IMAP path by server type.
            _messagesUpdated = false;
            _flagsUpdated = false;

            if (_account.ServerTypeIncoming == C_Email.AccountType.POP3)
                GetFoldersInfoPOP3();
            else
                GetFoldersInfoIMAP();
        }

        public void GetFoldersInfoIMAP()
        {

            if (_account != null)
            {
                if (_account.EnableReceiving == true)
                {
                    try
                    {

                        try
                        {
                            // Disconnect errors are ignored so that a fresh connection is tried
                            // even when the old one is broken.
                            _account.Disconnect();
                        }
                        catch
                        {
                        }

                        Application.DoEvents();
                        _account.Connect();

                        if (_account.IsNotifyRequest || _account.IsSynchroRequest)
                        {
                            // IsLive stays false when the account has no client, and otherwise
                            // mirrors the client's connected state.
                            _account.IsLive = false;
                            IMAP_Client imapClient = _account.ImapClient;

                            if (imapClient != null)
                            {
                                _account.IsLive = imapClient.IsConnected;
                            }

                            try
                            {
                                // Reset so that the INBOX status read in GetFolderInfoIMAP sets it
                                // again. The first folder error is recorded and rethrown, which
                                // ends the pass.
                                _account.ServerUnseenCount = 0;

                                foreach (C_Folder folder in this.Values)
                                {
                                    GetFolderInfoIMAP(imapClient, folder);
                                }
                            }
                            catch (Exception x)
                            {
                                _exceptions.Add(x);
                                throw;
                            }
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Uses its own connection from ConnectClientIMAP and closes it in finally. Errors from the
        /// status work are recorded instead of thrown, but a failure to connect still reaches the
        /// caller.
        /// </summary>
        public void GetFolderInfoIMAP(C_Folder currentFolder)
        {
            try
            {
                IMAP_Client i = email.ConnectClientIMAP(_account, true);
                try
                {
                    try
                    {
                        GetFolderInfoIMAP(i, currentFolder);
                    }
                    catch (Exception x)
                    {
                        _exceptions.Add(x);
                    }
                }
                finally
                {
                    i.Disconnect();
                }
            }
            catch
            {
                throw;
            }
        }

        private void GetFolderInfoIMAP(IMAP_Client imapClient, C_Folder currentFolderValue)
        {
            // currentFolder is set first because the header and message events raised during this
            // call are applied to it.
            currentFolder = currentFolderValue;
            currentFolder.NewMessagesArrived = false;

            // For SERVER folders, the cached server data is cleared and marked invalid until the
            // status step below completes.
            if (currentFolder.FolderType == C_Folders.FolderType.SERVER)
            {
                currentFolder.FolderServerDataValid = false;
                currentFolder.ServerHeads.Clear();
                currentFolder.ServerHeadsArrived.Clear();
                currentFolder.ServerHeadsUpdateFlag.Clear();
                currentFolder.HeadersCount = 0;
                currentFolder.ServerMessages = new int[0];
                currentFolder.ServerMessagesQuick = new int[0];

                // Folders whose attributes mention noselect cannot be opened, so they keep the
                // cleared state.
                if (!currentFolder.AttributesStr.ToLower().Contains("noselect")) // not selectable folder
                {
                    Application.DoEvents();
                    IMAP_r_u_Status[] folderStatuses = imapClient.FolderStatus(currentFolder.FullPath);

                    // An empty STATUS reply triggers one reconnect and one retry.
                    if (folderStatuses.Length == 0)
                    {
                        // try reconect once if needed
                        _account.Disconnect();
                        Application.DoEvents();
                        _account.Connect();
                        Application.DoEvents();
                        folderStatuses = imapClient.FolderStatus(currentFolder.FullPath);
                    }

                    try
                    {
                        // Folders flagged AutoGenerUid take their FolderId from the STATUS UID; an
                        // error here is only recorded.
                        if (currentFolder.AutoGenerUid)
                        {
                            currentFolder.FolderId = folderStatuses[0].FolderUid;
                        }
                    }
                    catch (Exception x)
                    {
                        _exceptions.Add(x);
                    }

                    // Work starts only when a full sync is requested or when the message count,
                    // unseen count or UIDNEXT differs from the values stored at the last check.
                    // Otherwise NewMessagesArrived stays false.
                    if (currentFolder.Account.SynchronizeAllMessages || folderStatuses[0].MessagesCount != currentFolder.MessagesCountServer || folderStatuses[0].UnseenCount != currentFolder.UnseenCountServer || folderStatuses[0].UidNext != currentFolder.UidNextServer)
                    {
                        if(currentFolder.Account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.Notify)
                        {
                            // notification mode change to quick synchro mode
                            currentFolder.Account.AccountSynchroManager.SynchroMode = C_AccountSynchroManager.TSychroMode.QuickSynchro;
                            // Forcing SynchronizeAllMessages also makes the client comparison
                            // below pass, so headers are fetched.
                            currentFolder.Account.SynchronizeAllMessages = true;
                        }

                        // MessagesCountServer and UnseenCountServer are updated here but
                        // UidNextServer is not, so the UIDNEXT test below still compares against
                        // the previous value.
                        currentFolder.MessagesCountServer = folderStatuses[0].MessagesCount;
                        currentFolder.UnseenCountServer = folderStatuses[0].UnseenCount;

                        currentFolder.DeletedMessageUid = new List<string>();
                        
                        // get all messageUIDs from current folder
                        currentFolder.ServerMessages = email.GetAllMessagesIMAP(imapClient, currentFolder.FullPath);
                        
                        if (currentFolder.Account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.QuickSynchro)
                        {
                            // The cap is 50 when the attributes contain \inbox and 25 otherwise,
                            // and it is cut to the number of UIDs when the folder holds fewer.
                            int counter = this._quickLimit;

                            if (currentFolder.AttributesStr.ToLower().Contains("\\inbox"))
                            {
                                counter = _quickLimitInbox;
                            }
                            if (currentFolder.ServerMessages.Length < counter)
                                counter = currentFolder.ServerMessages.Length;

                            // counter speed limit
                            int startIndex = currentFolder.ServerMessages.Length - counter;

                            int[] quickIndexes = new int[counter];

                            // Keeps the newest UIDs with the last array entry first. For example,
                            // 100 UIDs in a non-inbox folder give a counter of 25, and
                            // quickIndexes[0] to [24] hold ServerMessages[99] down to
                            // ServerMessages[75].
                            for (int i = currentFolder.ServerMessages.Length - 1; i >= currentFolder.ServerMessages.Length - counter; i--)
                            {
                                quickIndexes[currentFolder.ServerMessages.Length - 1 - i] = currentFolder.ServerMessages[i];
                            }
                            currentFolder.ServerMessagesQuick = quickIndexes;
                        }


                        // Compares the server values with the locally stored counts. Any
                        // difference marks the folder as having new data and stores all three
                        // server values.
                        if (currentFolder.Account.SynchronizeAllMessages || currentFolder.MessagesCountServer != currentFolder.MessagesCountClient || currentFolder.UnseenCountServer != currentFolder.UnseenCountClient || folderStatuses[0].UidNext != currentFolder.UidNextServer)
                        {
                            currentFolder.NewMessagesArrived = true;
                            currentFolder.MessagesCountServer = folderStatuses[0].MessagesCount;
                            currentFolder.UnseenCountServer = folderStatuses[0].UnseenCount;
                            currentFolder.UidNextServer = folderStatuses[0].UidNext;

                            // Stored message infos are loaded before headers are fetched.
                            // SynchronizeFolderIMAP later uses them to decide what to download and
                            // what to delete.
                            try
                            {
                                // Get messages row infos.
                                currentFolder.FolderClientInfos = GetFolderClientInfos(currentFolder);
                            }
                            catch
                            {
                                // something went wrong, set current folder as non comparable.
                                currentFolder.FolderServerDataValid = false;
                                throw;
                            }

                            // Get folder messages headers info
                            if (currentFolder.Account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.QuickSynchro)
                            {
                                // get quick limited mesage headers.
                                email.GetHeadersIMAP(imapClient, currentFolder.ServerMessagesQuick);
                            }
                            else
                            {
                                // get all mesage headers.
                                email.GetHeadersIMAP(imapClient, currentFolder.ServerMessages);
                            }


                        }

                    }
                    else
                    {
                        currentFolder.NewMessagesArrived = false;
                    }

                    // update unseen message counters
                    if (currentFolder.FullPath.ToLower() == "inbox")
                    {
                        // INBOX, matched by case-insensitive full path, supplies the account-wide
                        // unseen and message totals.
                        try
                        {
                            _account.ServerUnseenCount = folderStatuses[0].UnseenCount;
                            _account.ServerMessagesCount = folderStatuses[0].MessagesCount;
                        }
                        catch (Exception x)
                        {
                            _exceptions.Add(x);
                        }
                    }

                    try
                    {
                        currentFolder.MessagesCountServer = folderStatuses[0].MessagesCount;
                        currentFolder.UidNextServer = folderStatuses[0].UidNext;

                        // Server data is marked valid only when this step is reached;
                        // SynchronizeFolderIMAP requires it before it deletes local messages.
                        currentFolder.FolderServerDataValid = true;
                    }
                    catch
                    {
                    }
                    
                    // Synchronization runs on the same client right after the status work.
                    if (currentFolder.NewMessagesArrived)
                        SynchronizeFolderIMAP(imapClient, currentFolder);
                }
            }

        }

        /// <summary>
        /// Header and message events share one handler, and DoMessageData tells them apart by
        /// DataType.
        /// </summary>
        private void email_OnHeaderData(C_Email.EmailMessageEventArgs args)
        {
            DoMessageData(args);
        }

        private void email_OnMessageData(C_Email.EmailMessageEventArgs args)
        {
            DoMessageData(args);
        }

        /// <summary>
        /// Applies one item delivered by C_Email to currentFolder; only IMAP items are acted on.
        /// </summary>
        private void DoMessageData(C_Email.EmailMessageEventArgs args)
        {
            // Check synchronization break request
            UserAbortCheck(currentFolder.Account);

            // The cancellation check sits before this try, so an abort propagates to the code
            // raising the event instead of being recorded.
            try
            {
                if (args.AccountType == C_Email.AccountType.IMAP)
                {
                    if (args.DataType == C_Email.DataType.Header)
                    {
                        // Each header increments HeadersCount, which SynchronizeFolderIMAP
                        // compares with the UID list before any deletion.
                        currentFolder.HeadersCount = currentFolder.HeadersCount + 1;

                        currentFolder.Account.SynchronizeAllMessages = true;

                        // A null result means the message is not stored locally, so it is treated
                        // as new; otherwise only its flags are compared.
                        string savedFlags = messages.GetClientMessageFlags(currentFolder.Account, currentFolder.FolderId, args.MessageUid);

                        // get server missing headers

                        try
                        {
                            MessageInfo mi = new MessageInfo(args.MessageUid, args.CurrentSeqNo, C_Messages.FlagsToStr(args.Flags));
                            // ServerHeads collects every UID the server reported, which is the set
                            // that local messages are checked against before deletion.
                            if (!currentFolder.ServerHeads.ContainsKey(args.MessageUid))
                            {
                                currentFolder.ServerHeads.Add(args.MessageUid, mi);
                            }
                        }
                        catch
                        {
                        }

                        if (savedFlags == null)
                        {

                            // get new messages headers

                            try
                            {
                                MessageInfo mi = new MessageInfo(args.MessageUid, args.CurrentSeqNo, C_Messages.FlagsToStr(args.Flags));
                                // New messages go into ServerHeadsArrived, the list
                                // SynchronizeFolderIMAP downloads from.
                                if (!currentFolder.ServerHeadsArrived.ContainsKey(args.MessageUid))
                                {
                                    currentFolder.ServerHeadsArrived.Add(args.MessageUid, mi);
                                }
                            }
                            catch
                            {
                            }

                        }
                        else
                        {
                            // get flags update only

                            MessageInfo mi = new MessageInfo(args.MessageUid, args.CurrentSeqNo, C_Messages.FlagsToStr(args.Flags));
                            // Messages that are already stored go into ServerHeadsUpdateFlag.
                            if (!currentFolder.ServerHeadsUpdateFlag.ContainsKey(args.MessageUid))
                            {
                                currentFolder.ServerHeadsUpdateFlag.Add(args.MessageUid, mi);
                            }

                            // Flags are compared as FlagsToStr strings. When they differ, the
                            // stored flags are updated, dated by the MIME Date unless the server's
                            // internal date is set.
                            if (savedFlags != C_Messages.FlagsToStr(args.Flags))
                            {
                                DateTime date = args.Email.Mime.Date;

                                try
                                {
                                    if (args.InternalDate > DateTime.MinValue)
                                        date = args.InternalDate;
                                }
                                catch
                                {
                                    //InternalDate is no accessible for some servers

                                }


                                // Sets new flags in the database 
                                string flagsStr = C_Messages.FlagsToStr(args.Flags);
                                UpdateFlags(currentFolder.Account, currentFolder.FolderId, args.MessageUid, flagsStr, date);
                            }

                        }
                    }
                    // For message data, progress is reported with the running count, and the
                    // message is stored when its UID has no saved flags.
                    if (args.DataType == C_Email.DataType.Message)
                    {
                        currentFolder.MessagesCount++;

                        currentFolder.Account.BackgroundWorker.ReportProgress(currentFolder.MessagesCount, currentFolder);

                        DateTime tm = DateTime.Now;
                        try
                        {
                            if (args.Email.Mime != null)
                            {
                                DateTime date = DateTime.Now;
                                try
                                {
                                    date = args.Email.Mime.Date;
                                }
                                catch
                                {
                                }

                                try
                                {
                                    if (args.InternalDate > DateTime.MinValue)
                                        date = args.InternalDate;
                                }
                                catch
                                {
                                    //InternalDate is no accessible for some servers

                                }
                            }
                        }
                        catch
                        {
                        }

                        // A UID that has saved flags is already stored and is not added again;
                        // errors from AddMessage are ignored.
                        string flagsStr = messages.GetClientMessageFlags(currentFolder.Account, currentFolder.FolderId, args.MessageUid);

                        if (flagsStr == null)
                        {
                            try
                            {
                                AddMessage(args);
                            }
                            catch
                            {
                                //headers may arrive from server uncomplete.
                            }

                        }
                    }
                }
            }
            catch (Exception x)
            {
                // Errors are recorded, and even a failure to record one is swallowed, so the event
                // source is not interrupted.
                try
                {
                    _exceptions.Add(x);
                }
                catch
                {
                }
            }
        }

        public void AddMessage(C_Email.EmailMessageEventArgs args)
        {
        }

        public void AddMessage(C_Folder folder, System.Net.Mail.MailMessage message, string flagsStr, string messageUid)
        {
        }

        public void UpdateFlags(C_Account account, long folderId, string messageUid, string flagsStr, DateTime messageDate)
        {
        }


        /// <summary>
        /// Retreive messages count and size of each message from POP3 server and merage these info with locally saved messages info.
        /// </summary>
        public void GetFoldersInfoPOP3()
        {
            // Works only on the folder under key 0, treated as the single POP3 mailbox.
            if (_account != null)
            {
                if (_account.EnableReceiving == true)
                {
                    _account.DateTimeUpdated = DateTime.Now;
                    // We support 1 POP3 folder only.
                    try
                    {
                        _account.IsLive = false;
                        currentFolder = _account.Folders[0];

                        if (currentFolder.FolderType == C_Folders.FolderType.SERVER)
                        {
                            // Stored infos are loaded first. Their count sets how many new
                            // messages to expect, and their keys mark which UIDs are already
                            // stored.
                            currentFolder.FolderClientInfos = GetFolderClientInfos(currentFolder);

                            POP3_Client p = email.ConnectClientPOP3(_account, true);
                            _account.Pop3Client = p;

                            if (p != null)
                            {
                                _account.IsLive = p.IsConnected;
                            }

                            base[0].ServerMessagesPOP3 = p.Messages;
                            currentFolder.MessagesCountServer = p.Messages.Count;
                            _account.ServerMessagesCount = p.Messages.Count;
                            // The POP3 path takes no unseen count from the server, so the locally
                            // counted unseen value is reported instead.
                            _account.ServerUnseenCount = currentFolder.UnseenCountClient;

                            int newCounter = 0;

                            // For example, 200 messages on the server and 120 stored give a limit
                            // of 80, which is cut to 50 in quick or notify mode. A zero or
                            // negative limit stops the loop at the first unknown UID.
                            int limit = _account.ServerMessagesCount - currentFolder.FolderClientInfos.Count;

                            if (_account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.QuickSynchro || _account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.Notify)
                            {
                                if (limit > _quickLimitInbox)
                                {
                                    limit = _quickLimitInbox;
                                }
                            }

                            currentFolder.HeadersCount = limit; // We are downloading max 'limit' of messages


                            // Walks from the highest message number down, so the newest messages
                            // are handled first.
                            for (int i = p.Messages.Count - 1; i >= 0; i--)
                            {
                                try
                                {
                                    POP3_ClientMessage m = p.Messages[i];

                                    UserAbortCheck(currentFolder.Account);

                                    byte[] b = null;
                                    string uid = null;
                                    try
                                    {
                                        uid = m.UID;
                                    }
                                    catch
                                    {
                                        // When the UID cannot be read, one is derived from the
                                        // full message bytes as a weighted sum, with weights
                                        // starting at 512 and growing by 67. For example, bytes 10
                                        // and 20 give 11*512 + 21*579 = 17791, so the UID is
                                        // 17791.auto.generated.uid.
                                        b = m.MessageToByte();

                                        // Generate some fake UID.
                                        long uidLong = 0;
                                        int weight = 512;
                                        foreach (byte messageByte in b)
                                        {
                                            uidLong += (messageByte + 1) * weight;
                                            weight += 67;
                                        }
                                        uid = uidLong.ToString() + ".auto.generated.uid";
                                    }

                                    // UIDs in the deleted list, or already stored, are skipped and
                                    // do not count toward the limit.
                                    if (!currentFolder.DeletedMessageUid.Contains(uid))
                                    {
                                        if (!currentFolder.FolderClientInfos.ContainsKey(uid))
                                        {
                                            try
                                            {
                                                newCounter++;

                                                // The count includes the current message, so with a
                                                // limit of 50 the 51st new message ends the loop
                                                // before it is fetched.
                                                if (newCounter > limit)
                                                    break;

                                                _account.SynchronizeAllMessages = true;
                                                currentFolder.NewMessagesArrived = true;

                                                currentFolder.MessagesCount = newCounter;

                                                // Get message
                                                if (b == null)
                                                    b = m.MessageToByte();


                                                // The downloaded bytes are wrapped as a POP3 message
                                                // event with no flags and a minimum internal date,
                                                // and added directly rather than through
                                                // DoMessageData.
                                                C_Email.EmailMessageEventArgs ev = new C_Email.EmailMessageEventArgs(
                                                    C_Email.AccountType.POP3,
                                                    C_Email.DataType.Message,
                                                    uid,
                                                    m.SequenceNumber,
                                                    b,
                                                    DateTime.MinValue);

                                                ev.Flags = new string[0];

                                                AddMessage(ev);
                                            }
                                            catch (Exception x)
                                            {
                                                _exceptions.Add(x);
                                            }
                                        }
                                    }
                                }
                                catch (Exception x)
                                {
                                    _exceptions.Add(x);
                                }
                            }

                            // After the pass, the deleted-UID list is emptied and progress -1 is
                            // reported with the folder.
                            p.Disconnect();
                            // Clear DeletedMessageUid.
                            currentFolder.DeletedMessageUid = new List<string>();

                            currentFolder.Account.BackgroundWorker.ReportProgress(-1, currentFolder);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }

        public long GetClientMessagesCount(C_Folder folder, string condition)
        {
            return 0;
        }

        /// <summary>
        /// Builds a UID-to-info map from the stored rows and recounts UnseenCountClient along the
        /// way; a row counts as unseen when its flags are null or lack \seen. A null UID, or a
        /// duplicate one rejected by SortedList.Add, is recorded and rethrown, so callers get no
        /// partial map.
        /// </summary>
        public SortedList<string, MessageInfo> GetFolderClientInfos(C_Folder folder)
        {
            SortedList<string, MessageInfo> messagesInfo = new SortedList<string, MessageInfo>();

            try
            {
                folder.UnseenCountClient = 0;

                DataSet ds = messages.GetFolderMessagesInfo(folder);

                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        string messageUid = messages.GetUid(C_Functions.GetFieldValueString(row, "MessageUid"));
                        string flags = C_Functions.GetFieldValueString(row, "Flags");

                        if (flags == null)
                        {
                            folder.UnseenCountClient++;
                        }
                        else
                        {
                            if (flags.ToLower().Contains("\\seen") == false)
                                folder.UnseenCountClient++;
                        }

                        if (messageUid != null)
                        {
                            MessageInfo mi = new MessageInfo(messageUid, C_Functions.GetFieldValueLong(row, "MessageId"), flags);

                            messagesInfo.Add(messageUid, mi);
                        }
                        else
                        {
                            // This should not happen.
                            throw new Exception("UID can not by null.");
                        }
                    }
                }
            }
            catch (Exception x)
            {
                _exceptions.Add(x);
                throw;
            }
            return messagesInfo;
        }
        #endregion

        /// <summary>
        /// Synchronizes folders, depends on SynchroMode option.
        /// </summary>
        public void SynchronizeFolderIMAP(C_Folder folderTo)
        {
            // Uses a fresh C_Folders, whose own C_Email routes its events to that instance, and a
            // separate connection that is closed afterwards.
            C_Folders fromFolders = new C_Folders(folderTo.Account);
            C_Email email = new C_Email();


            IMAP_Client imapClient = email.ConnectClientIMAP(folderTo.Account, true);
            fromFolders.SynchronizeFolderIMAP(imapClient, folderTo);

            imapClient.Disconnect();

        }

        public void SynchronizeFolderIMAP(IMAP_Client imapClient, C_Folder folder)
        {

            // currentFolder is set because the message events raised by the download are applied
            // to it.
            currentFolder = folder;

            // SynchronizationNeeded is cleared on entry. Work follows only after new data was
            // found and in SynchronizeAll or QuickSynchro mode.
            folder.SynchronizationNeeded = false;
            if (currentFolder.NewMessagesArrived && (currentFolder.Account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.SynchronizeAll || currentFolder.Account.AccountSynchroManager.SynchroMode == C_AccountSynchroManager.TSychroMode.QuickSynchro))
            {
                List<MessageInfo> downloadMessages = new List<MessageInfo>();

                // The download set is the headers newly reported by the server that are neither in
                // the deleted list nor stored locally.
                foreach (MessageInfo mi in folder.ServerHeadsArrived.Values)
                {
                    if (!folder.DeletedMessageUid.Contains(mi.Uid))
                    {
                        if (!folder.FolderClientInfos.ContainsKey(mi.Uid))
                        {
                            downloadMessages.Add(mi);
                        }
                    }
                }

                // Synchronize folders
                DownloadMessages(imapClient, downloadMessages);

                // Local deletion is skipped in quick mode, where headers were fetched only for the
                // newest UIDs.
                if (currentFolder.Account.AccountSynchroManager.SynchroMode != C_AccountSynchroManager.TSychroMode.QuickSynchro)
                {
                    // Delete messages form client if not on server
                    List<MessageInfo> deleteMessages = new List<MessageInfo>();

                    // safty check, if server response was broken.
                    if (folder.Account.IsLive && folder.FolderServerDataValid && folder.ServerMessages.Length == folder.ServerHeads.Count && folder.HeadersCount == folder.ServerHeads.Count && folder.HeadersCount == folder.ServerMessages.Length)
                    {
                        // For example, with 120 UIDs listed, 120 header events and 120 distinct
                        // heads, stored messages whose UID is not among the heads are deleted. If
                        // only 119 headers arrived, nothing is deleted.
                        foreach (MessageInfo messageInfo in folder.FolderClientInfos.Values)
                        {
                            if (!folder.ServerHeads.ContainsKey(messageInfo.Uid))
                            {
                                deleteMessages.Add(messageInfo);
                            }
                        }
                        DeleteMessages(deleteMessages);
                    }
                }
            }
        }

        private void DeleteMessages(List<MessageInfo> deleteMessages)
        {
        }


        private void DownloadMessages(IMAP_Client imapClient, List<MessageInfo> downloadMessages)
        {
            // Each id is put in front of the string, so ids 3, 5 and 7 give 7,5,3 once the
            // trailing comma is trimmed. Nothing is fetched when the list is empty.
            string query = string.Empty;

            foreach (MessageInfo mi in downloadMessages)
            {
                query = mi.MessageId.ToString() + "," + query;
            }

            query = query.TrimEnd(',');

            try
            {
                if (!string.IsNullOrEmpty(query))
                {
                    // currentFolder is selected only when the client has a different folder open,
                    // compared case-insensitively. The fetched messages come back as OnMessageData
                    // events.
                    if (imapClient.SelectedFolder.Name.ToLower() != currentFolder.FullPath.ToLower())
                        imapClient.SelectFolder(currentFolder.FullPath);

                    email.GetMessagesIMAP(imapClient, query, false);

                }

            }
            catch (Exception x)
            {
                throw x;
            }
        }

        /// <summary>
        /// Raised by C_Email when a read completes. The folder's client unseen count takes the
        /// server value and NewMessagesArrived is cleared.
        /// </summary>
        void email_OnReadEmailsDoneIMAP(object sender, EventArgs e)
        {
            currentFolder.UnseenCountClient = currentFolder.UnseenCountServer;
            currentFolder.NewMessagesArrived = false;
        }
    }
}

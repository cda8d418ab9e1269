/*
 * Loads Table_Pop into the caller's account dataset and turns its enabled rows into C_Folder
 * objects. Each folder gets a new C_Account filled by C_FolderTable.LoadFromRow. Fill must run
 * before Folders, because Folders reads the table Fill remembered, and Update writes the dataset
 * back through C_DataModul.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EasyEmailClient;

namespace TalsaNix
{
    /// <summary>
    /// Reads and saves the incoming mail accounts (Table_Pop) and gives the enabled ones as the
    /// folders the email reader goes through.
    /// </summary>
    public class C_DataModulAccount
    {
        #region Private data

        private C_DataModul _dataModul;

        /// <summary>
        /// Remains null until Fill runs. Until then Folders returns an empty list.
        /// </summary>
        private DataTable _tableAccount;

        #endregion

        #region Properties

        public C_DataModul DataModul
        {
            get
            {
                return _dataModul;
            }
        }

        /// <summary>
        /// One folder per enabled account of the last Fill, with the account data of its row.
        /// </summary>
        public List<C_Folder> Folders
        {
            get
            {
                // A new list with new folder and account objects is built on every read, so
                // changes made to the returned folders are not kept by this class.
                List<C_Folder> folders = new List<C_Folder>();
                if (_tableAccount != null)
                {
                    foreach (DataRow row in _tableAccount.Rows)
                    {
                        // Deleted rows are skipped before any field is read, because reading
                        // current values of a deleted DataRow throws. A missing or false
                        // Pop_Enabled also skips the row.
                        if (row.RowState == DataRowState.Deleted || !C_Functions.GetFieldValueBoolean(row, "Pop_Enabled", false))
                        {
                            continue;
                        }
                        string folderName = C_Functions.GetFieldValueString(row, "Pop_Folder");
                        if (string.IsNullOrEmpty(folderName))
                        {
                            // For example, a row with an empty Pop_Folder gives a folder whose
                            // path is INBOX.
                            folderName = "INBOX";
                        }
                        // The delimiter '/' and the empty attribute array are fixed here. The
                        // folder id and the path from the row are set by LoadFromRow.
                        var folder = new C_Folder(new C_Account(), null, 0, 0, folderName, folderName, '/', (new string[] { }));
                        SoldeDex.C_FolderTable.LoadFromRow(folder, row);
                        folders.Add(folder);
                    }
                }
                return folders;
            }
        }

        #endregion Properties

        #region  Constructor

        public C_DataModulAccount(C_DataModul dataModul)
        {
            _dataModul = dataModul;
        }

        #endregion

        #region Public functions

        public void Fill(C_DataSetAccount c_DataSetAccount, DbTransaction dbTransaction)
        {
            // The table is remembered before it is filled, so Folders reads the same DataTable
            // instance that Fill loads.
            _tableAccount = c_DataSetAccount.Tables["Table_Pop"];
            // Rows come ordered by Pop_OrderIndex and then by account name, and Folders returns
            // the folders in that order.
            _dataModul.Fill(_tableAccount, "Select * From Table_Pop Order By Pop_OrderIndex, Pop_AccountName", dbTransaction);
        }

        public int Update(C_DataSetAccount c_DataSetAccount)
        {
            // The whole dataset is passed on, so Table_Pop changes are saved by
            // C_DataModul.Update.
            return _dataModul.Update(c_DataSetAccount);
        }

        #endregion
    }
}

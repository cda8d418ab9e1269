/*
 * Copies the incoming account settings of one Table_Pop row onto a folder and onto the C_Account
 * the folder already holds. Plain columns always overwrite the account value. The enum columns and
 * the folder path overwrite it only when their text is not empty.
 */
using System;
using System.Data;
using EasyEmailClient;

namespace SoldeDex
{
    /// <summary>
    /// Reads a mail folder and its account from a row of Table_Pop (the incoming accounts).
    /// </summary>
    public class C_FolderTable
    {
        /// <summary>
        /// Sets the folder (Pop_Folder, Pop_FolderId, Pop_DeleteMessage) and its account's server,
        /// login and settings from the row. Empty enum columns leave the account's default.
        /// </summary>
        public static void LoadFromRow(C_Folder folder, DataRow row)
        {
            // The account object is modified in place, so every holder of that C_Account sees the
            // row's values.
            C_Account account = folder.Account;
            string serverType = C_Functions.GetFieldValueString(row, "Pop_ServerType");
            // Enum.Parse ignores case here, so a stored name that differs only in case still
            // matches. An unknown name throws ArgumentException, and the columns after it are not
            // read.
            if (!string.IsNullOrEmpty(serverType))
                account.ServerTypeIncoming = (C_Email.AccountType)Enum.Parse(typeof(C_Email.AccountType), serverType, true);
            account.AccountName = C_Functions.GetFieldValueString(row, "Pop_AccountName");
            account.ServerIncoming = C_Functions.GetFieldValueString(row, "Pop_Server");
            account.PortIncoming = C_Functions.GetFieldValueInteger(row, "Pop_Port");
            account.UseSslIncoming = C_Functions.GetFieldValueBoolean(row, "Pop_UseSsl", false);
            account.LoginName = C_Functions.GetFieldValueString(row, "Pop_LoginName");
            account.Password = C_Functions.GetFieldValueString(row, "Pop_Password");
            account.RememberPassword = C_Functions.GetFieldValueBoolean(row, "Pop_RememberPassword", false);
            string authenticationMethod = C_Functions.GetFieldValueString(row, "Pop_AuthenticationMethod");
            if (!string.IsNullOrEmpty(authenticationMethod))
                account.AuthenticationMethod = (C_Email.AuthenticationMethod)Enum.Parse(typeof(C_Email.AuthenticationMethod), authenticationMethod, true);
            string encryptionType = C_Functions.GetFieldValueString(row, "Pop_EncryptionType");
            if (!string.IsNullOrEmpty(encryptionType))
                account.EncryptionType = (C_Email.EncryptionType)Enum.Parse(typeof(C_Email.EncryptionType), encryptionType, true);
            // Pop_Enabled is the only flag read here with true as the third argument, while the
            // other flags pass false.
            account.EnableReceiving = C_Functions.GetFieldValueBoolean(row, "Pop_Enabled", true);
            account.EmailAddress = C_Functions.GetFieldValueString(row, "Pop_Email");
            account.Organization = C_Functions.GetFieldValueString(row, "Pop_Organization");
            account.IsDefaultAccount = C_Functions.GetFieldValueBoolean(row, "Pop_IsDefault", false);

            string fullPath = C_Functions.GetFieldValueString(row, "Pop_Folder");
            // An empty Pop_Folder keeps the path the folder was built with.
            if (!string.IsNullOrEmpty(fullPath))
                folder.FullPath = fullPath;
            // FolderId is always overwritten from the row, unlike the path above.
            folder.FolderId = C_Functions.GetFieldValueLong(row, "Pop_FolderId");
            folder.DeleteMessageAfterRead = C_Functions.GetFieldValueBoolean(row, "Pop_DeleteMessage", false);
        }
    }
}

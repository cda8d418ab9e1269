// Stand-in for LumiSoft.Net's IMAP client (an outside library no registry serves): the members the
// mail code calls, handing the work on to MailKit's ImapClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Net.Imap;

namespace LumiSoft.Net.IMAP.Client
{
    public class IMAP_Client : ImapClient
    {
        IMAP_Client_SelectedFolder _selectedFolder;

        public IMAP_Client_SelectedFolder SelectedFolder
        {
            get { return _selectedFolder; }
        }

        public void Disconnect()
        {
            _selectedFolder = null;
            Disconnect(true);
        }

        /// <summary>
        /// Lists the folders whose full name matches filter (IMAP LIST wildcards * and %); null lists all.
        /// </summary>
        public IMAP_r_u_List[] GetFolders(string filter)
        {
            List<IMAP_r_u_List> result = new List<IMAP_r_u_List>();
            foreach (IMailFolder folder in GetFolders(PersonalNamespaces[0]))
            {
                if (filter != null && !Regex.IsMatch(folder.FullName, "^" + Regex.Escape(filter).Replace("\\*", ".*").Replace("%", "[^" + Regex.Escape(folder.DirectorySeparator.ToString()) + "]*") + "$", RegexOptions.IgnoreCase))
                    continue;
                string[] attributes = Enum.GetValues(typeof(FolderAttributes)).Cast<FolderAttributes>()
                    .Where(a => a != FolderAttributes.None && (folder.Attributes & a) == a).Select(a => "\\" + a).ToArray();
                result.Add(new IMAP_r_u_List(folder.FullName, folder.DirectorySeparator, attributes));
            }
            return result.ToArray();
        }

        /// <summary>
        /// XLIST: MailKit already merges the server's special-use (XLIST) attributes into the folder list.
        /// </summary>
        public IMAP_r_u_List[] GetXFolders(string filter)
        {
            return GetFolders(filter);
        }

        public IMAP_r_u_Status[] FolderStatus(string folder)
        {
            IMailFolder mailFolder = GetFolder(folder);
            mailFolder.Status(StatusItems.Count | StatusItems.Recent | StatusItems.UidNext | StatusItems.UidValidity | StatusItems.Unread);
            return new IMAP_r_u_Status[] { new IMAP_r_u_Status(mailFolder.FullName, mailFolder.Count, mailFolder.Recent,
                mailFolder.UidNext.HasValue ? mailFolder.UidNext.Value.Id : 0, mailFolder.UidValidity, mailFolder.Unread) };
        }

        public void SelectFolder(string folder)
        {
            IMailFolder mailFolder = GetFolder(folder);
            mailFolder.Open(FolderAccess.ReadWrite);
            _selectedFolder = new IMAP_Client_SelectedFolder(mailFolder.FullName);
        }
    }

    public class IMAP_Client_SelectedFolder
    {
        string _name;

        public IMAP_Client_SelectedFolder(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }
    }
}

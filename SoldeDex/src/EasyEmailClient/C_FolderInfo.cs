/*
 * Bundles a folder's data row with its account so both travel together; the C_Folder object is not
 * given by the constructor and stays null until set.
 */
using System.Data;


namespace EasyEmailClient
{
    public class C_FolderInfo
    {

        private DataRow _row = null;

        /// <summary>
        /// Null until a caller assigns the Folder property.
        /// </summary>
        private C_Folder _folder = null;

        private C_Account _account = null;


        public C_FolderInfo(DataRow folderRow, C_Account account)
        {

            _row = folderRow;
            _account = account;
        }


        public DataRow Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public C_Folder Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }

        public C_Account Account
        {
            get { return _account; }
            set { _account = value; }
        }


    }
}

/*
 * Plain holder of one user's account data. The constructor sets every property, and each property
 * stays settable afterwards without any check on its value.
 */
namespace TalsaNix
{
    /// <summary>
    /// A program user as C_DataModulUser.AddUser writes it into Table_User.
    /// </summary>
    public class C_User
    {
        public C_User(string userLogin, string userName, string userPassword, C_UserRights userRights, bool isAdmin, bool userActive)
        {
            UserLogin = userLogin;
            UserName = userName;
            UserPassword = userPassword;
            UserRights = userRights;
            IsAdmin = isAdmin;
            UserActive = userActive;
        }

        public string UserLogin { get; set; }

        public string UserName { get; set; }

        public string UserPassword { get; set; }

        /// <summary>
        /// Holds the rights object exactly as passed to the constructor, which may be null.
        /// </summary>
        public C_UserRights UserRights { get; set; }

        public bool IsAdmin { get; set; }

        public bool UserActive { get; set; }
    }
}

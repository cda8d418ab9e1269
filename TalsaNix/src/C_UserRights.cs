using System;
using System.Xml.Serialization;

namespace TalsaNix
{
    /// <summary>
    /// What a logged-in user may do. The rights are stored as XML in User_Rights; who the user is
    /// and whether the login passed are set after loading and are not stored.
    /// </summary>
    [Serializable]
    public class C_UserRights
    {
        #region Stored rights

        public bool LoginEnabled { get; set; } = true;

        public bool AddressEditEnabled { get; set; }

        public bool AddressImportEnabled { get; set; }

        public bool AddressExportEnabled { get; set; }

        public bool BlockListEditEnabled { get; set; }

        public bool CampaignEditEnabled { get; set; }

        public bool CampaignSendingEnabled { get; set; }

        public bool SettingsEditEnabled { get; set; }

        public bool ChangingServerSettings { get; set; }

        public bool SetUsersEnabled { get; set; }

        #endregion

        #region Login state

        [XmlIgnore]
        public bool IsAuthenticated { get; set; }

        [XmlIgnore]
        public bool IsAdmin { get; set; }

        [XmlIgnore]
        public string UserLogin { get; set; }

        [XmlIgnore]
        public long UserGuin { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gives every right and marks the user as administrator.
        /// </summary>
        public void SetAdmin()
        {
            IsAdmin = true;
            LoginEnabled = true;
            AddressEditEnabled = true;
            AddressImportEnabled = true;
            AddressExportEnabled = true;
            BlockListEditEnabled = true;
            CampaignEditEnabled = true;
            CampaignSendingEnabled = true;
            SettingsEditEnabled = true;
            ChangingServerSettings = true;
            SetUsersEnabled = true;
        }

        public string ToXml()
        {
            return C_Serialization.Serialize(this);
        }

        /// <summary>
        /// Empty text gives the default rights (login only).
        /// </summary>
        public static C_UserRights FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new C_UserRights();
            }
            return (C_UserRights)C_Serialization.Deserialize(xml, typeof(C_UserRights));
        }

        #endregion
    }
}

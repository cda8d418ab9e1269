using System;
using System.ComponentModel;
using System.Net.Mail;
using System.Windows.Forms;
using System.Xml.Serialization;
using MailKit.Security;

namespace TalsaNix
{
    /// <summary>
    /// One outgoing (SMTP) server profile: server, sign-in, sender, sending pace and the headers
    /// added to each message. C_Options stores it as XML in the "SmtpServer" settings, under "*"
    /// for the default profile.
    /// </summary>
    [Serializable]
    public class C_SmtpOptions
    {
        #region NameValue class

        /// <summary>
        /// One extra header of the outgoing messages.
        /// </summary>
        [Serializable]
        public class NameValue
        {
            public NameValue()
            {
            }

            public NameValue(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; set; }

            public string Value { get; set; }
        }

        #endregion NameValue class

        #region Server

        public string Host { get; set; }

        public int Port { get; set; } = 25;

        public bool EnableSsl { get; set; }

        public SecureSocketOptions SslOption { get; set; } = SecureSocketOptions.Auto;

        public bool RequireAuthentication { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }

        #endregion

        #region Sender and sending

        public string EmailFrom { get; set; }

        public string NameFrom { get; set; }

        public bool Asynchronously { get; set; }

        /// <summary>Pause between two messages, in milliseconds.</summary>
        public int MessageSendInterval { get; set; }

        public int ThreadsCount { get; set; } = 1;

        /// <summary>Messages sent before a GroupInterval pause.</summary>
        public int GroupSize { get; set; } = 1;

        public int GroupInterval { get; set; }

        #endregion

        #region Headers

        /// <summary>X-Mailer header: "none", "default" (StandardMailerName), "user" (MailerName) or "random".</summary>
        public string MailerMode { get; set; } = "default";

        public string MailerName { get; set; }

        /// <summary>Adds a List-Unsubscribe header to the sender's address when no extra header sets one.</summary>
        public bool ListUnsubscribe { get; set; }

        public BindingList<NameValue> HeaderExtensions { get; set; } = new BindingList<NameValue>();

        #endregion

        #region Profile

        /// <summary>Settings key of the profile; not part of the stored XML.</summary>
        [XmlIgnore]
        public string SmtpOptionsName { get; set; }

        [XmlIgnore]
        public bool IsDefault { get; set; }

        #endregion

        #region XML

        public string ToXmlString()
        {
            return C_Serialization.Serialize(this);
        }

        /// <summary>
        /// Takes the stored values of the XML into this profile; null or empty text changes nothing.
        /// </summary>
        public void LoadFromXml(string xml)
        {
            C_SmtpOptions loaded = C_Serialization.Deserialize(string.IsNullOrEmpty(xml) ? null : xml, typeof(C_SmtpOptions)) as C_SmtpOptions;
            if (loaded == null)
            {
                return;
            }
            foreach (var property in typeof(C_SmtpOptions).GetProperties())
            {
                if (property.CanWrite && !Attribute.IsDefined(property, typeof(XmlIgnoreAttribute)))
                {
                    property.SetValue(this, property.GetValue(loaded, null), null);
                }
            }
        }

        #endregion

        #region Headers

        public static string StandardMailerName
        {
            get
            {
                return Application.ProductName + " " + Application.ProductVersion;
            }
        }

        /// <summary>
        /// A mailer name with a random version; with no name given, a random word stands for it.
        /// </summary>
        public static string GenerateMailerName(string mailerName)
        {
            Random random = new Random();
            if (string.IsNullOrEmpty(mailerName))
            {
                mailerName = ((char)random.Next('A', 'Z' + 1)).ToString();
                for (int i = random.Next(4, 9); i > 0; i--)
                {
                    mailerName += (char)random.Next('a', 'z' + 1);
                }
            }
            return string.Format("{0} {1}.{2}.{3}", mailerName, random.Next(1, 10), random.Next(0, 10), random.Next(100, 10000));
        }

        /// <summary>
        /// The X-Mailer value for MailerMode, or null for no X-Mailer header.
        /// </summary>
        string GetMailerName()
        {
            switch (MailerMode)
            {
                case null:
                case "":
                case "none":
                    return null;
                case "user":
                    return string.IsNullOrEmpty(MailerName) ? StandardMailerName : MailerName;
                case "random":
                    return GenerateMailerName(MailerName);
                default:
                    return StandardMailerName;
            }
        }

        string GetListUnsubscribe()
        {
            if (!ListUnsubscribe || string.IsNullOrEmpty(EmailFrom))
            {
                return null;
            }
            foreach (NameValue header in HeaderExtensions)
            {
                if (string.Equals(header.Name, "List-Unsubscribe", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return string.Format("<mailto:{0}>", EmailFrom);
        }

        /// <summary>
        /// Sets the X-Mailer and List-Unsubscribe headers of a campaign message; the extra headers
        /// are added by the caller.
        /// </summary>
        public static void SetStandardHeader(C_SmtpOptions smtpOptions, MimeKit.MimeMessage message)
        {
            message.Headers.Remove("X-Mailer");
            string mailer = smtpOptions.GetMailerName();
            if (mailer != null)
            {
                message.Headers.Add("X-Mailer", mailer);
            }
            string listUnsubscribe = smtpOptions.GetListUnsubscribe();
            if (listUnsubscribe != null)
            {
                message.Headers.Remove("List-Unsubscribe");
                message.Headers.Add("List-Unsubscribe", listUnsubscribe);
            }
        }

        /// <summary>
        /// Sets the standard headers and, unless standardOnly, the extra headers on a
        /// System.Net.Mail message; with no profile given the current one (Program.Options) is used.
        /// </summary>
        public static void SetHeader(MailMessage mailMessage, bool standardOnly, C_SmtpOptions smtpOptions)
        {
            if (smtpOptions == null)
            {
                smtpOptions = Program.Options.SmtpOptions;
            }
            mailMessage.Headers.Remove("X-Mailer");
            string mailer = smtpOptions.GetMailerName();
            if (mailer != null)
            {
                mailMessage.Headers.Add("X-Mailer", mailer);
            }
            string listUnsubscribe = smtpOptions.GetListUnsubscribe();
            if (listUnsubscribe != null)
            {
                mailMessage.Headers.Set("List-Unsubscribe", listUnsubscribe);
            }
            if (!standardOnly)
            {
                foreach (NameValue header in smtpOptions.HeaderExtensions)
                {
                    if (!string.IsNullOrEmpty(header.Name))
                    {
                        mailMessage.Headers.Set(header.Name, header.Value);
                    }
                }
            }
        }

        #endregion
    }
}

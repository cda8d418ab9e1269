/*
 * Declares the IMAP and SMTP connect and sign-in operations as instance members, with the same
 * parameters as the static methods of the same names in C_MailKit. There, a null or blank domain
 * selects the two-argument NetworkCredential.
 */
using MailKit.Net.Smtp;
using MailKit.Net.Imap;
using MailKit.Security;
using System.Windows.Forms;
using MailKit;
using Google.Apis.Auth.OAuth2;
using Microsoft.Identity.Client;
using System.Security;
using Google.Apis.Util.Store;
using Google.Apis.Util;
using MailKit.Search;

namespace SoldeDex
{
    public interface I_MailKitOAuth
    {
        void ImapAuthenticate(ImapClient imapClient, string host, int port, bool useSSL, string userName, string password, SecureSocketOptions sslOption, string domain = null);
        SmtpClient CreateSmtpClient(string host, int port, bool useSSL, string userName, string password, SecureSocketOptions sslOption, string domain = null);
        void ConnectSmtp(string host, int port, bool useSSL, SecureSocketOptions sslOption, SmtpClient smtpClient);
        void ConnectImap(string host, int port, bool useSSL, SecureSocketOptions sslOption, ImapClient imapClient);
    }
}

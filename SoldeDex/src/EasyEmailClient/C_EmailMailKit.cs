using System;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using SoldeDex;

namespace EasyEmailClient
{
    /// <summary>
    /// Connects an account's incoming server with MailKit's own IMAP and POP3 clients.
    /// </summary>
    public class C_EmailMailKit
    {
        /// <summary>
        /// Connects and signs in. A failure is added to the account's exceptions; with throwException
        /// it is thrown, otherwise the client is returned as far as it got (not connected or not
        /// authenticated).
        /// </summary>
        public ImapClient ConnectClientIMAP(C_Account account, bool throwException)
        {
            return ConnectClientIMAP(new ImapClient(), account, throwException);
        }

        public Pop3Client ConnectClientPOP3(C_Account account, bool throwException)
        {
            return ConnectClientPOP3(new Pop3Client(), account, throwException);
        }

        internal static T ConnectClientIMAP<T>(T client, C_Account account, bool throwException) where T : ImapClient
        {
            try
            {
                C_MailKit.ImapAuthenticate(client, account.ServerIncoming, account.PortIncoming, account.UseSslIncoming, account.LoginName, account.Password, account.SslOption, account.DomainIncoming);
            }
            catch (Exception ex)
            {
                account.Exception = ex;
                if (throwException)
                {
                    client.Dispose();
                    throw;
                }
            }
            return client;
        }

        internal static T ConnectClientPOP3<T>(T client, C_Account account, bool throwException) where T : Pop3Client
        {
            try
            {
                client.Connect(account.ServerIncoming, account.PortIncoming, account.UseSslIncoming);
                client.Authenticate(account.LoginName, account.Password);
            }
            catch (Exception ex)
            {
                account.Exception = ex;
                if (throwException)
                {
                    client.Dispose();
                    throw;
                }
            }
            return client;
        }
    }
}

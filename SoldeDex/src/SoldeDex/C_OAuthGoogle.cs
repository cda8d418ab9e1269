/*
 * Connects MailKit SMTP and IMAP clients and signs them in, first with an OAuth token for Gmail,
 * Google, Outlook, Live and Office 365 hosts, then with a username and password credential.
 * CreateSmtpClient and ImapAuthenticate share one pattern: connect, build a NetworkCredential, run
 * the matching provider flow when the server advertises OAUTHBEARER or XOAUTH2, then call
 * Authenticate with the credential. Each async OAuth flow is waited on by pumping the Windows
 * Forms message loop, so the calling thread stays in these methods, processing window messages,
 * until sign-in finishes. Failures are collected rather than thrown at once, and only the first is
 * rethrown, only when no attempt succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using MailKit.Security;
using Microsoft.Identity.Client;
using ImapClient = MailKit.Net.Imap.ImapClient;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;

namespace SoldeDex
{
    public class C_OAuthGoogle : I_MailKitOAuth
    {
        public void ConnectSmtp(string host, int port, bool useSSL, SecureSocketOptions sslOption, SmtpClient smtpClient)
        {
            // With useSSL false the sslOption argument is ignored and the connection is opened
            // without SSL.
            if (useSSL)
                smtpClient.Connect(host, port, sslOption);
            else
                smtpClient.Connect(host, port, false);
        }
        public void ConnectImap(string host, int port, bool useSSL, SecureSocketOptions sslOption, ImapClient imapClient)
        {
            // Returning early on an open connection lets ImapAuthenticate be called again on a
            // client that is still connected; ConnectSmtp has no such check.
            if (imapClient.IsConnected)
                return;
            if (useSSL)
                imapClient.Connect(host, port, sslOption);
            else
                imapClient.Connect(host, port, false);
        }
        public MailKit.Net.Smtp.SmtpClient CreateSmtpClient(string host, int port, bool useSSL, string userName, string password, SecureSocketOptions sslOption, string domain)
        {
            // Stays false unless an authentication call returns and the client reports
            // IsAuthenticated; at the end it decides whether the collected errors are thrown.
            bool isAuthenticated = false;
            var smtpClient = new SmtpClient();
            ConnectSmtp(host, port, useSSL, sslOption, smtpClient);
            List<Exception> lstException = new List<Exception>();
            try
            {
                NetworkCredential credential = null;
                try
                {
                    if (!string.IsNullOrWhiteSpace(domain))
                        credential = new NetworkCredential(userName, password, domain);
                    else
                        credential = new NetworkCredential(userName, password);
                    // Provider flows run only when the server offers one of these two SASL
                    // mechanisms, so the OAuth methods can count on at least one of them being
                    // present.
                    if (smtpClient.AuthenticationMechanisms.Contains("OAUTHBEARER") || smtpClient.AuthenticationMechanisms.Contains("XOAUTH2"))
                    {
                        try
                        {
                            // The leading dot means subdomain hosts such as smtp.gmail.com match
                            // while the bare name gmail.com does not; case is ignored.
                            if (host.EndsWith(".gmail.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".google.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var awaiter = OAuthAsyncGoogle(smtpClient, userName).GetAwaiter();
                                // The DoEvents loop waits without await, so the UI keeps
                                // processing messages while the browser-based flow runs; GetResult
                                // then rethrows any failure of the task into the catch below.
                                while (!awaiter.IsCompleted)
                                    Application.DoEvents();
                                if (awaiter.IsCompleted)
                                    awaiter.GetResult();
                                isAuthenticated = smtpClient.IsAuthenticated;
                            }
                            if (host.EndsWith(".outlook.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".live.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".office365.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var awaiter = OAuthAsyncMicrosoftSmtp(smtpClient, userName).GetAwaiter();
                                while (!awaiter.IsCompleted) { Application.DoEvents(); }
                                awaiter.GetResult();
                                isAuthenticated = smtpClient.IsAuthenticated;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed OAuth attempt is recorded but does not stop the password
                            // attempt that follows.
                            lstException.Add(ex);
                        }
                    }
                    // Runs on every path, even after a successful OAuth sign-in; if it throws, the
                    // catch below keeps whatever isAuthenticated value the OAuth branch set.
                    smtpClient.Authenticate(credential);
                    isAuthenticated = smtpClient.IsAuthenticated;
                }
                catch (Exception ex1)
                {   
                    lstException.Add(ex1);
                }
                // A failed sign-in can leave the client disconnected, so it is reconnected before
                // being returned; an error from this reconnect lands in the outer catch.
                if (!isAuthenticated && !smtpClient.IsConnected)
                    this.ConnectSmtp(host, port, useSSL, sslOption, smtpClient);
            }
            catch (Exception ex)
            {
                lstException.Add(ex);
            }
            // Worked case: OAuth succeeds and the later password call throws, so isAuthenticated
            // is true and the client is returned with the error dropped. If both fail, the first
            // recorded error, usually the OAuth one, is rethrown wrapped with its own message.
            if (!isAuthenticated && lstException.Count > 0)
                throw new Exception(lstException[0].Message, lstException[0]);
            return smtpClient;
        }
        /// <summary>
        /// IMAP counterpart of CreateSmtpClient, with the same order of OAuth then password
        /// attempts and the same error rules; it works on a client the caller passes in, returns
        /// nothing and reports failure only by throwing.
        /// </summary>
        public void ImapAuthenticate(ImapClient imapClient, string host, int port, bool useSSL, string userName, string password, SecureSocketOptions sslOption, string domain)
        {
            ConnectImap(host, port, useSSL, sslOption, imapClient);
            List<Exception> lstException = new List<Exception>();
            bool isAuthenticated = false;
            try
            {
                NetworkCredential credential = null;
                try
                {
                    if (!string.IsNullOrWhiteSpace(domain))
                        credential = new NetworkCredential(userName, password, domain);
                    else
                        credential = new NetworkCredential(userName, password);
                    if (imapClient.AuthenticationMechanisms.Contains("OAUTHBEARER") || imapClient.AuthenticationMechanisms.Contains("XOAUTH2"))
                    {
                            try
                            {
                                if (host.EndsWith(".gmail.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".google.com", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    var awaiter = OAuthAsyncGoogle(imapClient, userName).GetAwaiter();
                                    while (!awaiter.IsCompleted)
                                        Application.DoEvents();
                                    if (awaiter.IsCompleted)
                                        awaiter.GetResult();
                                    isAuthenticated = imapClient.IsAuthenticated;
                                }
                                if (host.EndsWith(".outlook.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".live.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".office365.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var awaiter = OAuthAsyncMicrosoftImap(imapClient, userName).GetAwaiter();
                                while (!awaiter.IsCompleted) { Application.DoEvents(); }
                                awaiter.GetResult();
                                isAuthenticated = imapClient.IsAuthenticated;
                            }
                        }
                        catch (Exception ex)
                        {
                            lstException.Add(ex);
                        }
                    }
                    imapClient.Authenticate(credential);
                    isAuthenticated = imapClient.IsAuthenticated;
                }
                catch (Exception ex1)
                {
                    lstException.Add(ex1);
                }
                if (!isAuthenticated && !imapClient.IsConnected)
                    this.ConnectImap(host, port, useSSL, sslOption, imapClient);
            }
            catch (Exception ex)
            {
                lstException.Add(ex);
            }
            if (!isAuthenticated && lstException.Count > 0)
                throw new Exception(lstException[0].Message, lstException[0]);
        }
        /// <summary>
        /// Runs Google's installed-app authorization for either client type: the object is tested
        /// with as against ImapClient and SmtpClient, and only the matching client is
        /// authenticated; any other type gets a token but no sign-in.
        /// </summary>
        static async Task OAuthAsyncGoogle(object emailClient, string userName)
        {
            var clientSecrets = new ClientSecrets()
                {
                    ClientId = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                    ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
                };
            var imapClient = emailClient as ImapClient;
            var smtpClient = emailClient as SmtpClient;
            var flow = new Google.Apis.Auth.OAuth2.Flows.GoogleAuthorizationCodeFlow(new Google.Apis.Auth.OAuth2.Flows.GoogleAuthorizationCodeFlow.Initializer
            {
                    DataStore = new FileDataStore("CredentialCacheFolder", false),
                    Scopes = new[] { "https://mail.google.com/" },
                    ClientSecrets = clientSecrets
            });
            // Receives the authorization code on a local loopback listener after the user signs in
            // through the system browser.
            var receiver = new LocalServerCodeReceiver();            
            var broker = new AuthorizationCodeInstalledApp(flow, receiver);
            var cts = new CancellationTokenSource();
            // Timeout after 3 minutes
            cts.CancelAfter(TimeSpan.FromSeconds(180));
            var cancellationToken = cts.Token;

            // The 180-second cancellation bounds only this authorization; the refresh below uses
            // CancellationToken.None and is not limited by it.
            UserCredential credential = await broker.AuthorizeAsync(userName, cancellationToken);
            // A cached token may have expired, so it is refreshed before its access token goes
            // into a SASL mechanism.
            if (credential.Token.IsExpired(Google.Apis.Util.SystemClock.Default))
                await credential.RefreshTokenAsync(CancellationToken.None);

            if (imapClient != null)
            {
                MailKit.Security.SaslMechanism oauth2;
                // OAUTHBEARER is preferred when offered; otherwise XOAUTH2 is used, which the
                // caller's mechanism check guarantees is available.
                if (imapClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    oauth2 = new MailKit.Security.SaslMechanismOAuthBearer(credential.UserId, credential.Token.AccessToken);
                else
                    oauth2 = new MailKit.Security.SaslMechanismOAuth2(credential.UserId, credential.Token.AccessToken);

                await imapClient.AuthenticateAsync(oauth2).ConfigureAwait(false);
            }
            if (smtpClient != null)
            {
                MailKit.Security.SaslMechanism oauth2;
                if (smtpClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    oauth2 = new MailKit.Security.SaslMechanismOAuthBearer(credential.UserId, credential.Token.AccessToken);
                else
                    oauth2 = new MailKit.Security.SaslMechanismOAuth2(credential.UserId, credential.Token.AccessToken);
                await smtpClient.AuthenticateAsync(oauth2).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Microsoft sign-in for SMTP with the SMTP.Send scope, building a new public client
        /// application on each call from fixed client, tenant and native-client redirect settings.
        /// </summary>
        static async Task OAuthAsyncMicrosoftSmtp(SmtpClient smtpClient, string userName)
        {
            var options = new PublicClientApplicationOptions
            {
                ClientId = "YOUR_MICROSOFT_CLIENT_ID",
                TenantId = "YOUR_MICROSOFT_TENANT_ID",
                RedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient"
            };
            var outlookOauthClient = PublicClientApplicationBuilder.CreateWithApplicationOptions(options).Build();

            string[] scopes = new string[] { "https://outlook.office.com/SMTP.Send" };
            var cancelationTokenSource = new CancellationTokenSource();
            // The 20-second cancellation covers the interactive prompt and the first silent call;
            // the forced refresh below is given no token and is not bounded by it.
            cancelationTokenSource.CancelAfter(TimeSpan.FromSeconds(20));
            var cancelationToken = cancelationTokenSource.Token;
            var accounts = await outlookOauthClient.GetAccountsAsync();
            // Interactive sign-in with userName prefilled as the login hint; if it is cancelled or
            // refused it throws, and the method ends before authenticating.
            var result = await outlookOauthClient
                .AcquireTokenInteractive(scopes)
                .WithLoginHint(userName)
                .ExecuteAsync(cancelationToken);
            var resultS = await outlookOauthClient
                .AcquireTokenSilent(scopes, result.Account)
                .ExecuteAsync(cancelationToken);
            accounts = await outlookOauthClient.GetAccountsAsync();
            // With no cached account the method returns without authenticating, and the caller
            // then sees IsAuthenticated still false.
            if (accounts.Count() > 0)
            {
                // Forces a fresh access token for the first cached account; that account's
                // username, not userName, becomes the SASL user name.
                result = await outlookOauthClient
                    .AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                    .WithForceRefresh(true)
                    .ExecuteAsync();

                MailKit.Security.SaslMechanism oAuth2;
                if (smtpClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    oAuth2 = new MailKit.Security.SaslMechanismOAuthBearer(result.Account.Username, result.AccessToken);
                else
                    oAuth2 = new MailKit.Security.SaslMechanismOAuth2(result.Account.Username, result.AccessToken);
                await smtpClient.AuthenticateAsync(oAuth2);
            }
            
        }
        /// <summary>
        /// IMAP twin of OAuthAsyncMicrosoftSmtp, differing only in the IMAP.AccessAsUser.All scope
        /// and the client it authenticates; the same timeout and account rules apply.
        /// </summary>
        static async Task OAuthAsyncMicrosoftImap(ImapClient imapClient, string userName)
        {
            var options = new PublicClientApplicationOptions
            {
                ClientId = "YOUR_MICROSOFT_CLIENT_ID",
                TenantId = "YOUR_MICROSOFT_TENANT_ID",
                RedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient"
            };
            var outlookOauthClient = PublicClientApplicationBuilder.CreateWithApplicationOptions(options).Build();

            string[] scopes = new string[] { "https://outlook.office.com/IMAP.AccessAsUser.All" };
            var cancelationTokenSource = new CancellationTokenSource();
            cancelationTokenSource.CancelAfter(TimeSpan.FromSeconds(20));
            var cancelationToken = cancelationTokenSource.Token;
            var accounts = await outlookOauthClient.GetAccountsAsync();
            var result = await outlookOauthClient
                .AcquireTokenInteractive(scopes)
                .WithLoginHint(userName)
                .ExecuteAsync(cancelationToken);
            var resultS = await outlookOauthClient
                .AcquireTokenSilent(scopes, result.Account)
                .ExecuteAsync(cancelationToken);
            accounts = await outlookOauthClient.GetAccountsAsync();
            if (accounts.Count() > 0)
            {
                result = await outlookOauthClient
                    .AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                    .WithForceRefresh(true)
                    .ExecuteAsync();

                MailKit.Security.SaslMechanism oAuth2;
                if (imapClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    oAuth2 = new MailKit.Security.SaslMechanismOAuthBearer(result.Account.Username, result.AccessToken);
                else
                    oAuth2 = new MailKit.Security.SaslMechanismOAuth2(result.Account.Username, result.AccessToken);
                await imapClient.AuthenticateAsync(oAuth2);
            }

        }
    }
}

/*
 * Connects MailKit IMAP and SMTP clients and signs them in. When the server advertises OAUTHBEARER
 * or XOAUTH2 and the host is a Google or Microsoft mail host, it first tries an OAuth token, then
 * calls password authentication with a NetworkCredential as well. The OAuth helpers are async, but
 * the public entry points stay synchronous: they poll the task while pumping Windows Forms
 * messages. Failures from each stage are collected in a list rather than thrown at once. Only the
 * first one is rethrown, and only when the client ends up unauthenticated. Google tokens are
 * cached on disk per user name, while Microsoft tokens come from an interactive sign-in on every
 * call.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Security;
using Google.Apis.Auth.OAuth2;
using Microsoft.Identity.Client;
using System.Security;
using System.Collections.Generic;
using Google.Apis.Util.Store;
using Google.Apis.Util;
using MailKit.Search;
using System.Linq;


namespace SoldeDex
{
    public class C_MailKit
    {
        /// <summary>
        /// Client id and secret used by every Google authorization flow built in OAuthAsyncGoogle;
        /// being static, one pair serves all users and hosts.
        /// </summary>
        private static ClientSecrets _clientSecrets = new ClientSecrets
        {
            ClientId = "YOUR_GOOGLE_CLIENT_ID",
            ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
        };

        private static void Connect(string host, int port, bool useSSL, SecureSocketOptions sslOption, object emailClient)
        {
            if (emailClient is ImapClient)
                ConnectImap(host, port, useSSL, sslOption, emailClient as ImapClient);

            if (emailClient is SmtpClient)
                ConnectSmtp(host, port, useSSL, sslOption, emailClient as SmtpClient);
        }

        /// <summary>
        /// Connects the given IMAP client if needed and signs it in. It returns normally once
        /// authenticated; otherwise it throws a new Exception carrying the first recorded failure's
        /// message, with that failure as inner exception. The client stays the caller's and is not
        /// disposed here.
        /// </summary>
        public static void ImapAuthenticate(ImapClient imapClient, string host, int port, bool useSSL, string userName, string password, SecureSocketOptions sslOption, string domain = null)
        {
            // Connecting first is required because AuthenticationMechanisms is only filled from
            // the server's capabilities after connecting; an exception here propagates unwrapped,
            // outside the collection below.
            ConnectImap(host, port, useSSL, sslOption, imapClient);

            // Errors from the OAuth attempt, the password attempt and the reconnect are appended
            // in that order, so exceptions[0] is always the earliest failure.
            List<Exception> exceptions = new List<Exception>();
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

                    // OAuth is attempted only when the server offers OAUTHBEARER or XOAUTH2;
                    // otherwise the flow goes straight to the password call below.
                    if (imapClient.AuthenticationMechanisms.Contains("OAUTHBEARER") || imapClient.AuthenticationMechanisms.Contains("XOAUTH2"))
                    {
                        try
                        {
                            // Suffix tests include the leading dot: imap.gmail.com matches, but a
                            // bare gmail.com host does not.
                            if (host.EndsWith(".gmail.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".google.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".googlemail.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var task = OAuthAsyncGoogle(imapClient, userName).GetAwaiter();
                                // Blocks the caller until the sign-in task finishes while
                                // Application.DoEvents keeps the form's message loop running, so
                                // the UI is not frozen during a browser sign-in that can last up
                                // to the flow's 180-second limit.
                                while (!task.IsCompleted) { Application.DoEvents(); }
                                // GetResult rethrows any exception from the task, including
                                // cancellation, which lands in the catch below.
                                if (task.IsCompleted) { task.GetResult(); }
                                isAuthenticated = imapClient.IsAuthenticated;
                            }

                            // The suffix sets do not overlap, so at most one OAuth branch runs; a
                            // host such as mail.example.org matches neither and only the password
                            // path is used.
                            if (host.EndsWith(".outlook.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".live.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".office365.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // The Microsoft branch pumps messages in the same way as the
                                // Google branch above.
                                var task = OAuthAsyncMicrosoftImap(imapClient, userName).GetAwaiter();
                                while (!task.IsCompleted) { Application.DoEvents(); }
                                task.GetResult();
                                isAuthenticated = imapClient.IsAuthenticated;

                            }
                        }
                        catch (Exception ex)
                        {
                            // An OAuth failure is recorded but not fatal: execution continues to
                            // the password attempt.
                            exceptions.Add(ex);
                        }
                    }

                    // Runs even after a successful OAuth sign-in. If it throws, isAuthenticated
                    // keeps the true value set by the OAuth branch, so the recorded exception is
                    // not rethrown at the end.
                    imapClient.Authenticate(credential);
                    isAuthenticated = imapClient.IsAuthenticated;
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }

                // After failed attempts the server may have dropped the connection; reconnecting
                // leaves the caller a connected client for a retry, and happens before the error
                // below is thrown.
                if (!isAuthenticated && !imapClient.IsConnected)
                    ConnectImap(host, port, useSSL, sslOption, imapClient);
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }

            // Example: OAuth times out and the password is rejected, giving two entries; the
            // thrown exception carries the timeout's message. With no recorded exception the
            // method returns without throwing, even if isAuthenticated is false.
            if (!isAuthenticated && exceptions.Count > 0)
                throw new Exception(exceptions[0].Message, exceptions[0]);

        }

        /// <summary>
        /// SMTP counterpart of ImapAuthenticate: creates a fresh SmtpClient, connects it, runs the
        /// same OAuth-then-password sequence and returns it. The caller owns the returned client;
        /// on failure the client created here is not handed back.
        /// </summary>
        public static SmtpClient CreateSmtpClient(string host, int port, bool useSSL, string userName, string password, SecureSocketOptions sslOption, string domain = null)
        {
            SmtpClient smtpClient = new SmtpClient();

            ConnectSmtp(host, port, useSSL, sslOption, smtpClient);

            List<Exception> exceptions = new List<Exception>();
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

                    if (smtpClient.AuthenticationMechanisms.Contains("OAUTHBEARER") || smtpClient.AuthenticationMechanisms.Contains("XOAUTH2"))
                    {
                        try
                        {
                            // Unlike the IMAP path, only .gmail.com and .google.com hosts take the
                            // Google route here; .googlemail.com hosts get the password call
                            // alone.
                            if (host.EndsWith(".gmail.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".google.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var task = OAuthAsyncGoogle(smtpClient, userName).GetAwaiter();
                                while (!task.IsCompleted) { Application.DoEvents(); }
                                if (task.IsCompleted) { task.GetResult(); }

                                isAuthenticated = smtpClient.IsAuthenticated;
                            }

                            if (host.EndsWith(".outlook.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".live.com", StringComparison.CurrentCultureIgnoreCase) | host.EndsWith(".office365.com", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var task = OAuthAsyncMicrosoftSmtp(smtpClient, userName).GetAwaiter();
                                while (!task.IsCompleted) { Application.DoEvents(); }
                                task.GetResult();
                                isAuthenticated = smtpClient.IsAuthenticated;
                            }
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }

                    }

                    // As in ImapAuthenticate, an exception here after a successful OAuth sign-in
                    // leaves isAuthenticated true, so nothing is rethrown.
                    smtpClient.Authenticate(credential);
                    isAuthenticated = smtpClient.IsAuthenticated;
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }

                // ConnectSmtp has no already-connected guard of its own, so this IsConnected check
                // is what prevents a second Connect on a live client.
                if (!isAuthenticated && !smtpClient.IsConnected)
                    ConnectSmtp(host, port, useSSL, sslOption, smtpClient);
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }



            if (!isAuthenticated && exceptions.Count > 0)
                throw new Exception(exceptions[0].Message, exceptions[0]);

            return smtpClient;
        }

        /// <summary>
        /// Returns early if already connected, so repeated calls are harmless. With useSSL false
        /// the boolean Connect overload is used with false, and sslOption is ignored.
        /// </summary>
        private static void ConnectImap(string host, int port, bool useSSL, SecureSocketOptions sslOption, ImapClient imapClient)
        {
            if (imapClient.IsConnected)
                return;

            if (useSSL)
                imapClient.Connect(host, port, sslOption);
            else
                imapClient.Connect(host, port, false);
        }

        /// <summary>
        /// Unlike ConnectImap, connects unconditionally, so callers check IsConnected first, as
        /// CreateSmtpClient does before its reconnect.
        /// </summary>
        private static void ConnectSmtp(string host, int port, bool useSSL, SecureSocketOptions sslOption, SmtpClient smtpClient)
        {
            if (useSSL)
                smtpClient.Connect(host, port, sslOption);
            else
                smtpClient.Connect(host, port, false);
        }

        /// <summary>
        /// Runs Google's installed-app authorization code flow for userName and signs the client in
        /// with the resulting access token. emailClient is expected to be an ImapClient or
        /// SmtpClient; for any other object authorization still runs but no sign-in happens.
        /// </summary>
        private static async Task OAuthAsyncGoogle(object emailClient, string userName)
        {
            var imapClient = emailClient as ImapClient;
            var smtpClient = emailClient as SmtpClient;


            // FileDataStore with fullPath false keeps tokens in a folder under the user's
            // application data directory, keyed by the userName given to AuthorizeAsync, so a
            // later call for the same user can reuse a stored token without opening the browser.
            var codeFlow = new Google.Apis.Auth.OAuth2.Flows.GoogleAuthorizationCodeFlow(new Google.Apis.Auth.OAuth2.Flows.GoogleAuthorizationCodeFlow.Initializer
            {
                DataStore = new FileDataStore("CredentialCacheFolder", false),
                Scopes = new[] { "https://mail.google.com/" },
                ClientSecrets = _clientSecrets

            });


            // LocalServerCodeReceiver opens the system browser and listens on a loopback address
            // for the redirect that carries the authorization code.
            var codeReceiver = new LocalServerCodeReceiver();
            var authCode = new AuthorizationCodeInstalledApp(codeFlow, codeReceiver);

            CancellationTokenSource cancel = new CancellationTokenSource();
            // If the user has not finished signing in within 180 seconds, AuthorizeAsync is
            // cancelled and the polling caller receives the cancellation exception.
            cancel.CancelAfter(TimeSpan.FromSeconds(180));
            var cancelationToken = cancel.Token;
            UserCredential credential = await authCode.AuthorizeAsync(userName, cancelationToken);

            // A cached token may have expired; it is refreshed first so the server is handed a
            // current access token in the SASL exchange.
            if (credential.Token.IsExpired(Google.Apis.Util.SystemClock.Default))
                await credential.RefreshTokenAsync(CancellationToken.None);

            if (imapClient != null)
            {
                SaslMechanism oauth2;
                // Prefers OAUTHBEARER when advertised and otherwise uses XOAUTH2; the callers only
                // get here when at least one of the two is offered.
                if (imapClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    oauth2 = new SaslMechanismOAuthBearer(credential.UserId, credential.Token.AccessToken);
                else
                    oauth2 = new SaslMechanismOAuth2(credential.UserId, credential.Token.AccessToken);

                await imapClient.AuthenticateAsync(oauth2).ConfigureAwait(false);
            }

            if (smtpClient != null)
            {
                SaslMechanism sasl;
                if (smtpClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    sasl = new SaslMechanismOAuthBearer(credential.UserId, credential.Token.AccessToken);
                else
                    sasl = new SaslMechanismOAuth2(credential.UserId, credential.Token.AccessToken);

                await smtpClient.AuthenticateAsync(sasl).ConfigureAwait(false);
            }


        }

        private static async Task OAuthAsyncMicrosoft(SmtpClient smtpClient, string userName, SecureString password)
        {
            var publicClientApplicationOptions = new PublicClientApplicationOptions()
            {
                ClientId = "YOUR_MICROSOFT_CLIENT_ID",
                TenantId = "YOUR_MICROSOFT_TENANT_ID",
                RedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient"
            };

            CancellationTokenSource cancel = new CancellationTokenSource();
            cancel.CancelAfter(TimeSpan.FromSeconds(20));
            var cancelationToken = cancel.Token;

            string[] scopes = new string[]
    {
                    "https://graph.microsoft.com/.default"
    };

            AuthenticationResult loginToken = await ConfidentialClientApplicationBuilder.Create("YOUR_MICROSOFT_CLIENT_ID").WithClientSecret("YOUR_MICROSOFT_CLIENT_SECRET").WithAuthority(new Uri(string.Format("https://login.microsoftonline.com/common/oauth2?ClientId={0}&TenantId={1}", "YOUR_MICROSOFT_CLIENT_ID", "YOUR_MICROSOFT_TENANT_ID"))).Build()
                .AcquireTokenForClient(scopes).ExecuteAsync(cancelationToken);

            SaslMechanism oauth2 = new SaslMechanismOAuth2(userName, loginToken.AccessToken);

        }


        /// <summary>
        /// Signs an SMTP client in through Microsoft's public-client flow: an interactive sign-in
        /// for the SMTP.Send scope with userName pre-filled, then a forced silent refresh for the
        /// first cached account, whose token is used for SASL.
        /// </summary>
        private static async Task OAuthAsyncMicrosoftSmtp(SmtpClient smtpClient, string userName)
        {
            var options = new PublicClientApplicationOptions()
            {
                ClientId = "YOUR_MICROSOFT_CLIENT_ID",
                TenantId = "YOUR_MICROSOFT_TENANT_ID",
                RedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient",
            };
            var app = PublicClientApplicationBuilder
                          .CreateWithApplicationOptions(options)
                          .Build();

            var scopes = new[] { "https://outlook.office.com/SMTP.Send" };

            CancellationTokenSource cancel = new CancellationTokenSource();
            // The 20-second limit covers the interactive prompt and the first silent call; if the
            // user takes longer, the task fails with a cancellation error that the caller records.
            cancel.CancelAfter(TimeSpan.FromSeconds(20));
            var cancelationToken = cancel.Token;

            var accounts = await app.GetAccountsAsync();

            AuthenticationResult result = await app
                            .AcquireTokenInteractive(scopes)
                            .WithLoginHint(userName)
                            .ExecuteAsync(cancelationToken);

            await app.AcquireTokenSilent(scopes, result.Account)
           .ExecuteAsync(cancelationToken);

            // The account list is read again after the interactive prompt. SASL sign-in happens
            // only when it holds an account; otherwise the method returns without authenticating,
            // and the caller falls back to the password.
            accounts = await app.GetAccountsAsync();
            if (accounts.Count() > 0)
            {
                // WithForceRefresh fetches a new token from the server instead of the cache; this
                // call gets no cancellation token, so the 20-second limit does not apply to it.
                result = await app
                        .AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                        .WithForceRefresh(true)
                        .ExecuteAsync();

                // The SASL user name comes from the signed-in account, which may differ from
                // userName, since that was only a login hint.
                SaslMechanism sasl;
                if (smtpClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    sasl = new SaslMechanismOAuthBearer(result.Account.Username, result.AccessToken);
                else
                    sasl = new SaslMechanismOAuth2(result.Account.Username, result.AccessToken);

                await smtpClient.AuthenticateAsync(sasl);
            }
        }

        /// <summary>
        /// Same flow as OAuthAsyncMicrosoftSmtp, applied to an IMAP client; it requests the IMAP scope.
        /// </summary>
        private static async Task OAuthAsyncMicrosoftImap(ImapClient imapClient, string userName)
        {
            var options = new PublicClientApplicationOptions()
            {
                ClientId = "YOUR_MICROSOFT_CLIENT_ID",
                TenantId = "YOUR_MICROSOFT_TENANT_ID",
                RedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient",
            };
            var app = PublicClientApplicationBuilder
                          .CreateWithApplicationOptions(options)
                          .Build();

            var scopes = new[] { "https://outlook.office.com/IMAP.AccessAsUser.All" };

            CancellationTokenSource cancel = new CancellationTokenSource();
            cancel.CancelAfter(TimeSpan.FromSeconds(20));
            var cancelationToken = cancel.Token;

            var accounts = await app.GetAccountsAsync();

            AuthenticationResult result = await app
                            .AcquireTokenInteractive(scopes)
                            .WithLoginHint(userName)
                            .ExecuteAsync(cancelationToken);

            await app.AcquireTokenSilent(scopes, result.Account)
           .ExecuteAsync(cancelationToken);

            accounts = await app.GetAccountsAsync();
            if (accounts.Count() > 0)
            {
                // As in the SMTP variant, the refreshed token and its account's Username feed the
                // SASL mechanism chosen below.
                result = await app
                        .AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                        .WithForceRefresh(true)
                        .ExecuteAsync();

                SaslMechanism sasl;
                if (imapClient.AuthenticationMechanisms.Contains("OAUTHBEARER"))
                    sasl = new SaslMechanismOAuthBearer(result.Account.Username, result.AccessToken);
                else
                    sasl = new SaslMechanismOAuth2(result.Account.Username, result.AccessToken);

                await imapClient.AuthenticateAsync(sasl);
            }
        }
    }
}

/*
 * Finds mail server settings for an email address by downloading autoconfiguration XML from a
 * fixed list of URL templates and turning its incomingServer and outgoingServer elements into
 * C_EmailServer objects. GetSettings splits the address into the full address, host and local
 * part. It then requests each template in turn through the shared web client, pumping the Windows
 * Forms message loop until the completion handler clears the downloading flag or the timeout
 * passes. The handler stores each response in the slot given by the request index passed as user
 * state. Once every template has been tried, each stored response is parsed, and GetServerSettings
 * fills one server object per element, substituting the user name placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Net.Mail;
using System.Web;
using System.Xml.Serialization;
using SoldeDex;

namespace EasyEmailClassLibrary
{
    /// <summary>
    /// This class implements email autoconfigure.
    /// Implements:
    ///     https://wiki.mozilla.org/Thunderbird:Autoconfiguration
    /// </summary>
    public class C_EmailAutoconfig
    {
        #region members

        /// <summary>
        /// One slot per URL template, indexed by the request number the completion handler receives
        /// as user state.
        /// </summary>
        string[] _xmlConfig = null;
        int _xmlConfigIndex = 0;
        int _downloaded = 0;
        bool _downloading;

        /// <summary>
        /// GetSettings fills these with string.Format, where {0} is the full address and {1} the
        /// host part after the at sign. Their order sets the slot order, and so the order in which
        /// servers from different responses are appended.
        /// </summary>
        string[] _urlMasks = new string[]
        {
            "https://autoconfig.thunderbird.net/v1.1/{1}",
            "http://www.settings-provider.example/email-settings/v1.1/{1}.xml",
            "http://autoconfig.{1}/mail/config-v1.1.xml?emailaddress={0}",
            "http://{1}/.well-known/autoconfig/mail/config-v1.1.xml"
        };

        /// <summary>
        /// Set to true by the completion handler when a response parses as XML with child nodes,
        /// and reset at the start of each GetSettings call.
        /// </summary>
        bool _found = false;

        /// <summary>
        /// Shared by every request; GetSettings waits for each download before it starts the next
        /// one.
        /// </summary>
        SoldeDex.C_WebClient _webClient = new SoldeDex.C_WebClient(20000, 2); // 20 seconds http timeout

        /// <summary>
        /// Milliseconds. The wait loop in GetSettings measures this from the start of each request,
        /// so it limits each template's wait separately rather than the whole run.
        /// </summary>
        int _timeout = 30000; // 30 seconds timeout to wait for all servers to return the config xml data

        #endregion

        /// <summary>
        /// Allocates the result slots and attaches the completion handler once for the object's
        /// lifetime.
        /// </summary>
        public C_EmailAutoconfig()
        {
            // new array of results, init = null
            _xmlConfig = new string[_urlMasks.Length];

            // The handler is attached only to this client instance.
            _webClient.DownloadStringCompleted += new
                DownloadStringCompletedEventHandler(_webClient_DownloadStringCompleted);
        }

        /// <summary>
        /// Per-request wait limit in milliseconds, as used with AddMilliseconds in GetSettings.
        /// </summary>
        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        /// <summary>
        /// Runs once for each finished request, successful or not. It records the raw response
        /// text, and GetSettings parses it again later.
        /// </summary>
        private void _webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {

                // UserState is the template index i0 that GetSettings passed with the request, so
                // each result lands in the slot matching its template.
                int iRequest = (int)e.UserState;
                if (e.Error == null)
                {
                    // Stored before the XML check, so a body that is not XML is still kept.
                    // GetSettings later fails to parse it and records that in Exception.
                    _xmlConfig[iRequest] = e.Result;

                    try
                    {
                        // see if document is OK and valid, throw if not
                        XmlDocument xmlDocument = new XmlDocument();
                        // LoadXml throws on malformed text, and the empty catch swallows it,
                        // leaving _found unchanged.
                        xmlDocument.LoadXml(e.Result);

                        if (xmlDocument.HasChildNodes)
                        {
                            _found = true;

                            _xmlConfigIndex++;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {

            }
            finally
            {
                // The finally block always clears _downloading, even when the cast or the result
                // access throws, so the wait loop in GetSettings always ends once a completion
                // arrives.
                _downloaded++;
                _downloading = false;
            }
        }

        /// <summary>
        /// Provides access to the WebClient so you can further configure SSL handling, ...
        /// </summary>
        public SoldeDex.C_WebClient WebClient
        {
            get { return _webClient; }
            set { _webClient = value; }
        }

        /// <summary>
        /// Gets email connection details from a provider's configuration file
        /// in Autoconfig XML format (see https://wiki.mozilla.org/Thunderbird:Autoconfiguration:ConfigFileFormat).
        /// </summary>
        /// <param name="emailAddr">The email address for which the autoconfigured email server settings are to be retrieved.
        /// </param>
        public C_EmailSettings GetSettings(string emailAddr)
        {
            C_EmailSettings emailSettings = new C_EmailSettings();

            string host = null, address = null, local = null;

            // extract local and host part
            try
            {
                // MailAddress throws on null, empty or malformed input, leaving address, host and
                // local null. string.Format renders null arguments as empty text, so the templates
                // still produce URLs and requests are still sent.
                MailAddress ma = new MailAddress(emailAddr);
                address = ma.Address;
                host = ma.Host;

                try
                {
                    // The local part is the text before the first at sign. It stays null if the
                    // address could not be parsed.
                    int i = address.IndexOf("@");
                    if (i >= 0)
                        local = address.Substring(0, i);
                }
                catch
                { }
            }
            catch
            {

            }

            int i0 = 0;

            // A fresh array per call keeps earlier results out of this run, because the handler
            // writes into whatever array the field holds.
            _found = false;
            _xmlConfig = new string[_urlMasks.Length];

            foreach (string urlMask in _urlMasks)
            {
                try
                {
                    // A template that does not form a valid Uri throws here and is skipped, but i0
                    // still advances below.
                    Uri uri0 = new Uri(string.Format(urlMask, address, host));

                    _downloading = true;
                    _webClient.DownloadStringAsync(uri0, i0);

                    DateTime due = DateTime.Now;

                    // Busy-waits while pumping window messages so the completion event can be
                    // handled. On timeout it moves on, and a later completion still writes into
                    // its own slot.
                    while (_downloading)
                    {
                        Application.DoEvents();

                        if (DateTime.Now > due.AddMilliseconds(_timeout))
                            break;
                    }
                }
                catch
                {
                }

                // Incremented outside the try so that slot indexes stay aligned with template
                // order even when a request fails.
                i0 = i0 + 1;
            }

            // build output data
            emailSettings.IncomingServers = new List<C_EmailServer>();
            emailSettings.OutgoingServers = new List<C_EmailServer>();

            // Servers from every valid response are appended to the same lists. If two templates
            // both answer, each list holds entries from both.
            foreach (string xmlString in _xmlConfig)
            {
                if (!string.IsNullOrEmpty(xmlString))
                {
                    StringReader fs = null;

                    try
                    {
                        // Reset for each non-empty slot, so only the last slot's outcome survives.
                        // If slot 0 fails to parse and slot 2 parses, Exception ends up null.
                        emailSettings.Exception = null;

                        if (xmlString != null)
                        {
                            XmlDocument xmlDocument = new XmlDocument();
                            xmlDocument.LoadXml(xmlString);

                            if (xmlDocument.HasChildNodes)
                            {
                                // Overwritten by each parsed response, so this holds the last one
                                // in template order.
                                emailSettings.XmlString = xmlString;

                                // The XmlNode indexer returns null when clientConfig or
                                // emailProvider is missing. SelectNodes then throws, and the outer
                                // catch stores that error in Exception.
                                foreach (XmlNode node1 in xmlDocument["clientConfig"]["emailProvider"].SelectNodes("incomingServer"))
                                {
                                    try
                                    {
                                        // The constructor sets a default host name of "mail." plus
                                        // the domain, which GetServerSettings overwrites.
                                        C_EmailServer emailServer = new C_EmailServer(address);

                                        // If one element is missing a required child, only that
                                        // server is dropped; the others in the same response are
                                        // still added.
                                        GetServerSettings(xmlDocument, emailServer, node1, address, host, local);

                                        emailSettings.IncomingServers.Add(emailServer);
                                    }
                                    catch
                                    { }
                                }
                                // Outgoing servers go through the same per-element handling as
                                // incoming ones.
                                foreach (XmlNode node1 in xmlDocument["clientConfig"]["emailProvider"].SelectNodes("outgoingServer"))
                                {
                                    try
                                    {
                                        C_EmailServer emailServer = new C_EmailServer(address);
                                        GetServerSettings(xmlDocument, emailServer, node1, address, host, local);
                                        emailSettings.OutgoingServers.Add(emailServer);
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Records the parse or structure failure of this response. Servers already
                        // added from earlier slots are kept.
                        emailSettings.Exception = ex;
                    }
                    finally
                    {
                        try
                        {
                            if (fs != null) { fs.Close(); fs.Dispose(); };
                        }
                        catch
                        { }
                    }
                }
            }

            return emailSettings;
        }

        /// <summary>
        /// Copies one server element into server. The hostname, username and authentication
        /// children are required: if one is missing, the indexer returns null, the InnerText access
        /// throws to the caller, and that server is dropped. The type and socketType values are
        /// optional, and defaults stay when they cannot be parsed.
        /// </summary>
        private static void GetServerSettings(XmlDocument xmlDocument, C_EmailServer server, XmlNode node, string emailAddress, string domain, string emailLocal)
        {
            try
            {
                // Enum.Parse is case-sensitive here, so type="imap" maps to imap while "IMAP"
                // throws and keeps the default pop3.
                server.ServerType = (C_EmailServer.TServerType)Enum.Parse(typeof(C_EmailServer.TServerType), node.Attributes["type"].Value);
            }
            catch { }
            try
            {
                // "SSL", "STARTTLS", "plain", "Plain" and "TLS" match member names exactly. Any
                // other text keeps the current value.
                server.SocketType = (C_EmailServer.TSocketType)Enum.Parse(typeof(C_EmailServer.TSocketType), node["socketType"].InnerText);
            }
            catch { }

            server.HostName = node["hostname"].InnerText;

            int port = 110; // default POP3 port

            try
            {
                // If the port element is missing, InnerText throws before TryParse runs and port
                // stays 110. If the text is not a number, TryParse sets port to 0. For example,
                // "993" gives 993 and "abc" gives 0.
                int.TryParse(node["port"].InnerText, out port);
            }
            catch { }

            server.Port = port;

            string username = node["username"].InnerText;



            try
            {
                // Each call replaces only the first match of the placeholder, ignoring case.
                username = Replace(username, "%EMAILADDRESS%", emailAddress);
                username = Replace(username, "%EMAILLOCALPART%", emailLocal);
                username = Replace(username, "%EMAILDOMAIN%", domain);
                // %REALNAME% is always replaced with empty text.
                username = Replace(username, "%REALNAME%", "");
            }
            catch { }



            server.UserName = username;

            string auth = node["authentication"].InnerText;

            if (auth != null)
            {
                // Lowercased before the switch, so "NTLM" and "ntlm" both match. Any unlisted
                // value, such as "oauth2", falls to the default and becomes passwordClearText.
                auth = auth.ToLower();

                switch (auth)
                {
                    case "password-cleartext": // cleartext username and password 
                    case "plain":
                        server.Authentication = C_EmailServer.TAuthentication.passwordClearText; break;

                    case "password-encrypted": // encrypted password mode
                    case "secure":
                        server.Authentication = C_EmailServer.TAuthentication.passwordEncrypted; break;
                    case "ntlm":
                        server.Authentication = C_EmailServer.TAuthentication.NTLM; break;
                    case "gssapi":
                        server.Authentication = C_EmailServer.TAuthentication.GSSAPI; break;
                    case "client-ip-address":
                        server.Authentication = C_EmailServer.TAuthentication.IpAddress; break;
                    case "tls-client-cert":
                        server.Authentication = C_EmailServer.TAuthentication.TLS_Cert; break;
                    case "none":
                        server.Authentication = C_EmailServer.TAuthentication.none; break;

                    default:
                        server.Authentication = C_EmailServer.TAuthentication.passwordClearText; break;
                }
            }

            try
            {
                // Read only when a pop3 child exists. Its leaveMessagesOnServer text is compared
                // to "true" without regard to case. If the inner element is missing, the exception
                // is swallowed and the current value, true by default, stays.
                if (node["pop3"] != null)
                {
                    server.LeaveMessagesOnServer = node["pop3"]["leaveMessagesOnServer"].InnerText.ToLower() == "true";
                }
            }
            catch { }
        }

        /// <summary>
        /// Replaces the first match of what, found using stringComparison, which defaults to
        /// current-culture ignore-case. For example, Replace("%EmailAddress%", "%EMAILADDRESS%",
        /// "a") returns "a". A null text or a null what returns text unchanged.
        /// </summary>
        public static string Replace(string text, string what, string replacement, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
        {
            string _return = text;

            try
            {
                if (_return != null)
                {
                    if (what != null)
                    {
                        int i0 = _return.IndexOf(what, stringComparison);
                        if (i0 >= 0)
                        {
                            // Remove and Insert use the same index, so the replacement takes the
                            // exact place of the matched text whatever its length.
                            _return = _return.Remove(i0, what.Length);
                            _return = _return.Insert(i0, replacement);
                        }
                    }
                }
            }
            catch
            { }
            return _return;
        }

        /// <summary>
        /// Represents email and it's (POP3/IMAP4/SMTP) servers, user names, etc..
        /// </summary>
        public class C_EmailSettings
        {
            #region members

            string _xmlString;
            System.Exception _exception;

            /// <summary>
            /// Never null by default. GetSettings nevertheless assigns new lists before filling
            /// them.
            /// </summary>
            List<C_EmailServer> _incomingServers = new List<C_EmailServer>();
            List<C_EmailServer> _outgoingServers = new List<C_EmailServer>();

            #endregion

            /// <summary>
            /// Xml the settings were read from
            /// </summary>
            public string XmlString
            {
                get { return _xmlString; }
                set { _xmlString = value; }

            }

            /// <summary>
            /// IncomingServers (IMAP4/POP3)
            /// </summary>
            public List<C_EmailServer> IncomingServers
            {
                get { return _incomingServers; }
                set { _incomingServers = value; }
            }

            ///<summary> 
            /// OutGoingServers (SMTP)
            ///</summary>
            public List<C_EmailServer> OutgoingServers
            {
                get { return _outgoingServers; }
                set { _outgoingServers = value; }
            }



            /// <summary>
            /// Holds the failure from parsing the last non-empty response slot, or null if that
            /// slot parsed.
            /// </summary>
            public System.Exception Exception
            {
                get
                {
                    return _exception;
                }

                set
                {
                    _exception = value;
                }
            }
        }

        /// <summary>
        /// Holds one server's connection settings. Unless overwritten, the defaults are a pop3
        /// server on port 110 with plain socket, cleartext password and messages left on the
        /// server.
        /// </summary>
        public class C_EmailServer
        {
            #region structs

            public enum TServerType
            {
                imap,
                pop3,
                smtp
            }
            public enum TSocketType
            {
                plain,
                SSL,
                STARTTLS,
                /// <summary>
                /// Plain and TLS share the values of plain and STARTTLS, so Enum.Parse turns "TLS"
                /// into STARTTLS.
                /// </summary>
                Plain = plain, TLS = STARTTLS
            }

            public enum TAuthentication
            {
                none,
                passwordClearText,
                passwordEncrypted,
                NTLM,
                GSSAPI,
                IpAddress, // client ip address
                TLS_Cert,
            }
            #endregion

            #region members
            string _hostName;
            int _port = 110;
            TSocketType _socketType;
            TServerType _serverType = TServerType.pop3;
            TAuthentication _authentication = TAuthentication.passwordClearText;
            string _userName;
            bool _leaveMessagesOnServer = true;
            #endregion

            /// <summary>
            /// Derives a guessed host name from the address, which the caller normally replaces.
            /// </summary>
            public C_EmailServer(string emailAddr)
            {
                string host = null;
                try
                {
                    MailAddress ma = new MailAddress(emailAddr);
                    string email = ma.Address;
                    host = ma.Host;
                }
                catch
                {
                    // ignore
                }

                // If the address could not be parsed, host is null and concatenation yields just
                // "mail.".
                HostName = "mail." + host;

                Authentication = TAuthentication.passwordClearText;
            }

            /// <summary>
            /// This elements control what to do after we got and process an email.
            /// </summary>
            public bool LeaveMessagesOnServer
            {
                get
                {
                    return _leaveMessagesOnServer;
                }
                set
                {
                    _leaveMessagesOnServer = value;
                }
            }

            /// <summary>
            /// This element specifies the authentication method to connect to the 
            /// service defined in <see cref="HostName"/> and <see cref="SocketType"/> when making an atempt to retrieve or send an email message.
            /// <seealso cref="C_EmailServer.TAuthentication"/>
            /// </summary>
            public TAuthentication Authentication
            {
                get
                {
                    return _authentication;
                }
                set
                {
                    _authentication = value;
                }
            }

            /// <summary>
            /// This element specifies the username that is used to connect to the server. 
            /// The value can be a string with additional online substitutions that are performed instead of queryng it from the user.
            ///     %EMAILADDRESS% is substituted with the user´s email address. 
            ///     %EMAILLOCALPART% is substituted with the local part of the user´s email address. 
            ///     %EMAILDOMAIN% is substituted with the email address’s domain. 
            ///     %REALNAME% is substituted with an empty string.
            /// </summary>
            public string UserName
            {
                get
                {
                    return _userName;
                }
                set
                {
                    _userName = value;
                }
            }

            /// <summary>
            /// This element specifies what kind of socket connection is necessary in order to connect to the service designated by <see cref="HostName"/> and <see cref="Port"/>.
            /// </summary>
            public TSocketType SocketType
            {
                get
                {
                    return _socketType;
                }
                set
                {
                    _socketType = value;
                }
            }

            /// <summary>
            /// Specifies the port where the previously defined service is running. Ports connection go from 1 to 65535. Standard ports are: 
            /// IMAP -> 143
            /// IMAPS -> 993
            /// POP -> 110
            /// POPS -> 995
            /// SMTP -> 25
            /// SMTPS -> 465
            /// </summary>
            public int Port
            {
                get
                {
                    return _port;
                }

                set
                {
                    _port = value;
                }
            }

            /// <summary>
            /// This element specifies which kind of server has been defined by this incomingServer or outgoingServer element. Possible values are POP3/IMAP4/SMTP.
            /// </summary>
            public TServerType ServerType
            {
                get
                {
                    return _serverType;
                }
                set
                {
                    _serverType = value;
                }
            }

            /// <summary>
            /// This element specifies the DNS name of the server or an IP address literal in square brackets ('[' and ']'). This host name is used to connect to the service in order to retrieve messages.
            /// </summary>
            public string HostName
            {
                get
                {
                    return _hostName;
                }
                set
                {
                    _hostName = value;
                }
            }
        }

    }
}

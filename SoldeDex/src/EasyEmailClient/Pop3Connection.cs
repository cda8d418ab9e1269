/*
 * Holds the server, port and SSL settings for an incoming POP3 server and opens a LumiSoft POP3
 * client with them. Connect creates a new client on each call, keeps it for the Pop3Client
 * property, and stores any connect failure instead of throwing it, so callers should check
 * Exception after Connect.
 */
using System;

namespace EasyEmailClient
{
    public class Pop3Connection
    {
        private string _serverIncoming;
        private int _portIncoming = 110;
        private bool _useSslIncoming;
        private LumiSoft.Net.POP3.Client.POP3_Client _pop3Client;
        /// <summary>
        /// Null after a Connect that succeeded, otherwise the error from the last Connect, unless a
        /// caller overwrote it.
        /// </summary>
        private Exception _exception;

        public Pop3Connection(string serverIncoming, int portIncoming, bool useSslIncoming)
        {
            _serverIncoming = serverIncoming;
            _portIncoming = portIncoming;
            _useSslIncoming = useSslIncoming;
        }

        public LumiSoft.Net.POP3.Client.POP3_Client Pop3Client
        {
            get
            {
                return _pop3Client;
            }
        }

        public LumiSoft.Net.POP3.Client.POP3_Client Connect()
        {
            // Cleared first so that an error from an earlier call does not outlive a later
            // success.
            _exception = null;
            _pop3Client = new LumiSoft.Net.POP3.Client.POP3_Client();
            try
            {
                _pop3Client.Connect(_serverIncoming, _portIncoming, _useSslIncoming);
            }
            catch(Exception ex)
            {
                // The error is kept rather than rethrown, and the client is still returned even
                // though it never connected.
                _exception = ex;
            }

            return _pop3Client;
        }

        public Exception Exception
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

        /// <summary>
        /// Changes to these settings apply only at the next Connect; a client that is already open
        /// keeps its connection.
        /// </summary>
        public string ServerIncoming
        {
            get
            {
                return _serverIncoming;
            }
            set
            {
                _serverIncoming = value;
            }
        }

        public int PortIncoming
        {
            get
            {
                return _portIncoming;
            }
            set
            {
                _portIncoming = value;
            }
        }

        public bool UseSslIncoming
        {
            get
            {
                return _useSslIncoming;
            }
            set
            {
                _useSslIncoming = value;
            }
        }
    }
}

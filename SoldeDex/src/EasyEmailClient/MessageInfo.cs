namespace EasyEmailClient
{
    /// <summary>
    /// MessageInfo class represents a message info object.
    /// </summary>
    public class MessageInfo
    {

        string _uid;
        /// <summary>
        /// Flags are kept as one unparsed string.
        /// </summary>
        string _serverFlags;
        string _clientFlags;
        long _messageId = -1;

        /// <summary>
        /// The passed flags become the server flags; client flags stay null until ClientFlags is
        /// assigned.
        /// </summary>
        public MessageInfo(string uid, long messageId, string messageFlags)
        {
            _serverFlags = messageFlags;
            _uid = uid;
            _messageId = messageId;
        }

        /// <summary>
        /// Gets message UID.
        /// </summary>
        public string Uid
        {
            get { return _uid; }
        }

        /// <summary>
        /// Fixed at construction, unlike the flag properties, which can be replaced later.
        /// </summary>
        public long MessageId
        {
            get { return _messageId; }

        }

        /// <summary>
        /// Gets/Sets message flags that have been set on server (Seen, Answered .. etc.).
        /// </summary>
        public string ServerFlags
        {
            get { return _serverFlags; }

            set { _serverFlags = value; }
        }

        /// <summary>
        /// Gets/Sets message flags that have been set by client (message moved to folder,removed .. etc.).
        /// </summary>
        public string ClientFlags
        {
            get { return _clientFlags; }

            set { _clientFlags = value; }
        }
    }
}

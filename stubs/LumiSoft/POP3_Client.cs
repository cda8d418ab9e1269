// Stand-in for LumiSoft.Net's POP3 client (an outside library no registry serves): the members the
// mail code calls, handing the work on to MailKit's Pop3Client.
using System;
using System.Collections.Generic;
using System.IO;
using MailKit.Net.Pop3;

namespace LumiSoft.Net.POP3.Client
{
    public class POP3_Client : Pop3Client
    {
        List<POP3_ClientMessage> _messages;

        public void Disconnect()
        {
            _messages = null;
            Disconnect(true);
        }

        /// <summary>
        /// The messages in the mailbox, read once per session.
        /// </summary>
        public List<POP3_ClientMessage> Messages
        {
            get
            {
                if (_messages == null)
                {
                    IList<string> uids = null;
                    try
                    {
                        uids = GetMessageUids();
                    }
                    catch (NotSupportedException)
                    {
                        // No UIDL: POP3_ClientMessage.UID throws.
                    }
                    _messages = new List<POP3_ClientMessage>();
                    for (int i = 0; i < Count; i++)
                        _messages.Add(new POP3_ClientMessage(this, i, uids != null ? uids[i] : null));
                }
                return _messages;
            }
        }
    }

    public class POP3_ClientMessage
    {
        POP3_Client _client;
        int _index;
        string _uid;

        public POP3_ClientMessage(POP3_Client client, int index, string uid)
        {
            _client = client;
            _index = index;
            _uid = uid;
        }

        /// <summary>
        /// 1-based message number in the session.
        /// </summary>
        public int SequenceNumber
        {
            get { return _index + 1; }
        }

        public string UID
        {
            get
            {
                if (_uid == null)
                    throw new NotSupportedException("The POP3 server does not support UIDL.");
                return _uid;
            }
        }

        public byte[] MessageToByte()
        {
            using (Stream stream = _client.GetStream(_index))
            using (MemoryStream mem = new MemoryStream())
            {
                stream.CopyTo(mem);
                return mem.ToArray();
            }
        }
    }
}

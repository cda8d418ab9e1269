/*
 * Carries one message and its delivery context to whatever sends it: the campaign, series and
 * subscriber ids, the subscriber's data row and address, and where the message sits in the run
 * (record count, record position and message limit). Everything is fixed at construction except
 * Canceled and MessageSendMode, which stay writable so a sender can cancel a queued message or
 * change its send mode. The sending time is taken when the object is created, and nothing later
 * updates it.
 */
using System;
using System.Data;
using System.Data.Common;
using MimeKit;

namespace TalsaNix
{
    public class C_SentMessage
    {

        private long _seriesGuin;
        private long _campaignGuin;
        private long _subscriberGuin;
        private string _emailTo;
        private DataRow _dataRowSubscriber;
        private int _recordCount;
        private int _recordPosition;
        private int _maxMessageCount;
        private SentTypeEnum _sentType = SentTypeEnum.Test;
        /// <summary>
        /// This is a field initialiser, so C_Data.InternetTime is read once per instance, before
        /// the constructor body runs, and no member assigns it again.
        /// </summary>
        private DateTime _sendingTime = C_Data.InternetTime;
        private bool _canceled;
        private MimeMessage _mailMessage = null;
        private DbConnection _dbConnection = null;
        private TMessageSendMode _messageSendMode = TMessageSendMode.None;


        public C_SentMessage(long campaignGuin, long subscriberGuin, long seriesGuin,
                DataRow dataRowSubscriber, SentTypeEnum sentType, int recordCount, int recordPosition,
                int messageCount, MimeMessage mailMessage, bool canceled, TMessageSendMode messageSendMode)
        {
            _sentType = sentType;
            _messageSendMode = messageSendMode;
            _campaignGuin = campaignGuin;
            _subscriberGuin = subscriberGuin;
            _dataRowSubscriber = dataRowSubscriber;
            _seriesGuin = seriesGuin;
            // The address is copied out of the row's Subs_Email column once, so later edits to the
            // row do not change EmailTo.
            _emailTo = Global_FunLib.GetFieldValueString(dataRowSubscriber, "Subs_Email");
            _recordCount = recordCount;
            _recordPosition = recordPosition;
            // The messageCount argument is the value exposed as MaxMessageCount.
            _maxMessageCount = messageCount;
            _mailMessage = mailMessage;
            _canceled = canceled;
        }

        public bool Canceled
        {
            get { return _canceled; }
            set { _canceled = value; }
        }


        public TMessageSendMode MessageSendMode
        {
            get { return _messageSendMode; }
            set { _messageSendMode = value; }
        }


        public MimeMessage MailMessage
        {
            get { return _mailMessage; }
        }

        public SentTypeEnum SentType
        {
            get { return _sentType; }
        }

        public DateTime SendingTime
        {
            get { return _sendingTime; }
        }

        public long SeriesGuin
        {
            get { return _seriesGuin; }
        }

        public long CampaignGuin
        {
            get { return _campaignGuin; }
        }

        public long SubscriberGuin
        {
            get { return _subscriberGuin; }
        }

        public string EmailTo
        {
            get { return _emailTo; }
        }

        public int RecordCount
        {
            get { return _recordCount; }
        }

        public int RecordPosition
        {
            get { return _recordPosition; }
        }

        public int MaxMessageCount
        {
            get { return _maxMessageCount; }
        }

        public enum SentTypeEnum
        {
            Test,
            Final
        }

        public enum TMessageSendMode
        {
            None,
            Cancel,
            Last
        };
    }


}

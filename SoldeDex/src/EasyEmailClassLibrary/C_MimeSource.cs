/*
 * Builds a MIME message as text by hand from a MailMessage and the date given to the constructor.
 * MessageMimeString writes the top-level headers and a single text/html body in the message's
 * BodyEncoding. When there are attachments, it wraps the body and each attachment in a
 * multipart/mixed container with base64 content. Nothing is cached: each read creates a new
 * Message-ID and boundary and reads every attachment stream again.
 */
using System;
using System.Net.Mail;
using EasyEmailClassLibrary;

namespace EasyEmailClassLibrary
{
    public class C_MimeSource
    {
        private MailMessage _message = null;
        private DateTime _messageDate = DateTime.Now;

        public C_MimeSource(MailMessage message, DateTime messageDate)
        {
            _message = message;
            _messageDate = messageDate;
        }
       
        public MailMessage Message
        {
            get { return this._message; }
            set { _message = value; }
        }

        public string MessageMimeString
        {
            get
            {
                
                string strMimeMessage = string.Empty;
                string brk = "\r\n";

                strMimeMessage += "MIME-Version: 1.0" + brk;
                strMimeMessage += "Message-ID: <" + Guid.NewGuid().ToString() + "@mail.sender.example>" + brk;
                strMimeMessage += "Subject: " + this._message.Subject.ToString() + brk;
                strMimeMessage += "From: " + this._message.From?.ToString() + brk;
                // The r format gives the RFC 1123 form with a literal GMT suffix; the value is not
                // converted to UTC first.
                strMimeMessage += "Date: " + this._messageDate.ToString("r") + brk;
                strMimeMessage += "To: " + this._message.To.ToString() + brk;

                // Address collections print as comma-separated lists, so an empty string means no
                // recipients and the header is left out.
                if (!string.IsNullOrEmpty(this._message.CC.ToString()))
                {
                    strMimeMessage += "Cc: " + this._message.CC.ToString() + brk;
                }

                if (!string.IsNullOrEmpty(this._message.Bcc.ToString()))
                {
                    strMimeMessage += "Bcc: " + this._message.Bcc.ToString() + brk;
                }

                System.Net.Mime.ContentType multipart = null;
                // The multipart header is followed by a blank line and the first delimiter, so the
                // body's Content-Type below opens the first part. Without attachments, that
                // Content-Type is a top-level header instead.
                if (this._message.Attachments.Count > 0)
                {
                    multipart = new System.Net.Mime.ContentType("multipart/mixed");
                    multipart.Boundary = Guid.NewGuid().ToString("N");
                    multipart.CharSet = "UTF-8";

                    strMimeMessage += "Content-Type: " + multipart.ToString() + brk + brk;
                    strMimeMessage += "--" + multipart.Boundary + brk;
                }
                System.Net.Mime.ContentType content = new System.Net.Mime.ContentType("text/html");
                content.CharSet = this.Message.BodyEncoding.WebName;

                strMimeMessage += "Content-Type: " + content.ToString() + brk + brk;
                // The body string is written as is, with no Content-Transfer-Encoding header.
                strMimeMessage += this.Message.Body ;


                if (this._message.Attachments.Count > 0)
                {
                    strMimeMessage += brk;

                    foreach (Attachment attachment in this._message.Attachments)
                    {

                        strMimeMessage += "--" + multipart.Boundary + brk;
                        strMimeMessage += "Content-Type: " + attachment.ContentType.ToString() + brk;
                        // Backslashes and quotes in the name are escaped for the quoted string, so
                        // a"b.txt becomes a\"b.txt; a null name gives an empty filename.
                        strMimeMessage += "Content-Disposition: attachment; filename=\"" + (attachment.Name ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" + brk;
                        strMimeMessage += "Content-Transfer-Encoding: base64" + brk;
                        strMimeMessage += "X-Attachment-Id: " + attachment.ContentId + brk + brk;

                        // Each stream is rewound and read whole, so it must be seekable.
                        attachment.ContentStream.Position = 0;
                        byte[] data = new byte[attachment.ContentStream.Length];
                        attachment.ContentStream.Read(data, 0, (int)attachment.ContentStream.Length);


                        // InsertLineBreaks wraps the base64 text every 76 characters.
                        strMimeMessage += Convert.ToBase64String(data, System.Base64FormattingOptions.InsertLineBreaks) + brk;
                    }

                    // The closing delimiter ends the multipart body after the last attachment.
                    strMimeMessage += "--" + multipart.Boundary + "--" + brk;
                }
                return strMimeMessage;
            }
        }


    }

}

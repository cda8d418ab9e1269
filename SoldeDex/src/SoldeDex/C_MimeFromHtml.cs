/*
 * Builds an HTML e-mail through C_HtmlEmail with fixed addresses, embeds the images listed in
 * EmbeddedImagesUrl, and serializes the result to MIME bytes with SaveToMime, keeping the built
 * content and attachment list on the instance.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Mime;

namespace SoldeDex
{
    public class C_MimeFromHtml
    {
        C_HtmlEmail.C_EmailMessageContent _emailMessageContent = null;
        List<Attachment> _attachments = new List<Attachment>();
        public C_MimeFromHtml()
        {
        }


        public C_HtmlEmail.C_EmailMessageContent EmailMessageContent { get => _emailMessageContent; set => _emailMessageContent = value; }
        public List<Attachment> Attachments { get => _attachments; set => _attachments = value; }

        public byte[] MimeFromHtml(string html, SortedList <string, string> EmbeddedImagesUrl)
        {
            // Each call replaces EmailMessageContent, but the same Attachments list instance is
            // passed in every time.
            EmailMessageContent = new C_HtmlEmail.C_EmailMessageContent("undefined@undefined.com", "undefined@undefined.com", "", html, null, Attachments);

            EmailMessageContent.CreateEmailMessageEmbeded(EmbeddedImagesUrl, true);

            return EasyEmailClassLibrary.C_MailMessage.SaveToMime(EmailMessageContent.EmailMessage);
        }

    }
}

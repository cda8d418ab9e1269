/*
 * Decides whether a parsed MimeKit message is a bounce (non-delivery report) and tries to pull out
 * the address that failed; it also holds two small header helpers. IsReturnedMessage checks the
 * failure headers, the Subject and the body part content types in turn. Only when the message was
 * judged a bounce does it look for the failed address: first in those headers, then in the To list
 * of an attached returned message, then in the plain-text body through a mailto: link, a 550
 * status line, or finally any line containing '@'. FindEmailInLine does the address extraction for
 * the last two cases, while ParseDateReceived and HeaderToStr are independent utilities.
 */
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using MimeKit.Utils;
using MailKit.Search;
using System;
using System.Linq;

namespace TalsaNix
{
    public class C_MailKit_Reader
    {
        /// <summary>
        /// Static, so one value is shared by every caller in the process.
        /// </summary>
        static string _returnHedares = "";
        public static string ReturnHedares
        {
            get { return _returnHedares; }
            set { _returnHedares = value; }
        }
        //
        public static bool IsReturnedMessage(MimeMessage mimeMessage, out bool processMessageBody, out string returnBackEmail)
        {
            // Returns true when the message looks like a bounce; processMessageBody is a separate,
            // looser flag handed back to the caller, and returnBackEmail is set only when the
            // result is true and stays null otherwise.
            bool retVal     = false;               // default return value
            processMessageBody = false;
            returnBackEmail = null;
            //
            // check headers
            HeaderList header = mimeMessage.Headers;
            // check email in headers
            string email = header["final-recipient"];
            // The three failure headers are tried in order and the first non-blank one wins; a hit
            // here alone is enough to classify the message as a bounce.
            if (string.IsNullOrWhiteSpace(email)) email = header["x-failed-recipients"];
            if (string.IsNullOrWhiteSpace(email)) email = header["x-failed-delivery"];
            if (!string.IsNullOrWhiteSpace(email))
            {
                retVal             = true;
                processMessageBody = true;
            }
            // check header return
            string returnpath = header["Return-Path"];
            if (returnpath!=null) returnpath = returnpath.Replace(" ", "");
            // An empty or null return path ("<>", with spaces removed first so "< >" also matches)
            // only marks the body for processing; it does not by itself make the result true.
            if (string.IsNullOrWhiteSpace(returnpath) || returnpath == "<>")
            {
                processMessageBody = true;
            }
            // check sender
            string sender = header["From"];
            // Sender matches likewise only set processMessageBody; the result stays false unless
            // another check sets it.
            if (!string.IsNullOrWhiteSpace(sender))
            {
                if (sender.IndexOf("postmaster", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    processMessageBody = true;
                if (sender.IndexOf("mailerdeamon", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    processMessageBody = true;
                if (sender.IndexOf("mailer-deamon", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    processMessageBody = true;
            }
            // check subject 
            string subject = header["Subject"];
            // Either word found anywhere in the Subject, ignoring case, classifies the message as
            // a bounce.
            if (!string.IsNullOrWhiteSpace(subject))
            {
                if (subject.IndexOf("Undeliverable", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    retVal = true;
                    processMessageBody = true;
                }
                if (subject.IndexOf("Undelivered", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    retVal = true;
                    processMessageBody = true;
                }
            }
            //
            // check body headers 
            MimeEntity reporEntity = null;
            // Each part's MIME type is compared ignoring case; if several returned-message parts
            // exist, reporEntity ends up as the last one seen.
            if (mimeMessage.BodyParts != null)
            {
                foreach (MimeEntity entity in mimeMessage.BodyParts)
                {
                    // Key values are "message/rfc822" or "text/rfc822-headers". But there could be other content
                    // types in multipart/report messages, so be careful.
                    if (String.Compare(entity.ContentType.MimeType, "message/rfc822", true) == 0)
                    {
                        retVal      = true;
                        reporEntity = entity;
                    }
                    // The Content-Type may also be "text/rfc822-headers" instead of "message/rfc822".
                    // The bounced from/to email addresses are not obviously parsed into mimeMessage.To or
                    // mimeMessage.From, so we aren't getting those with the standard library.
                    if (String.Compare(entity.ContentType.MimeType, "text/rfc822-headers", true) == 0)
                    {
                        retVal      = true;
                        reporEntity = entity;
                    }
                    if (String.Compare(entity.ContentType.MimeType, "message/delivery-status", true) == 0)
                    {
                        retVal = true;
                    }
                    if (String.Compare(entity.ContentType.MimeType, "multipart/report", true) == 0)
                    {
                        // The encapsulated message may be available as a subPart, with content-type "message/rfc822".
                        retVal = true;
                    }
                }
            }
            //
            string text = null;
            // Address lookup runs only for messages already judged a bounce, and each later source
            // is tried only while email is still blank.
            if (retVal)
            {
                if (string.IsNullOrWhiteSpace(email))
                {
                    try
                    {
                        // Takes the first To address of the attached returned message; a failed
                        // cast, a missing message or an empty To list throws, which is swallowed
                        // so the body search below runs instead.
                        if (reporEntity != null) email = ((MessagePart)reporEntity).Message.To[0].ToString();
                    }
                    catch { }
                }
                if (string.IsNullOrWhiteSpace(email))
                {
                    // look for email addresses in the body
                    text = mimeMessage.TextBody;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        // check 'mailto:'
                        int i = text.IndexOf("mailto:", StringComparison.CurrentCultureIgnoreCase);
                        if (i >= 0)
                        {
                            bool exit = false;
                            // get email <..>
                            while (text[i] == ' ')
                            {
                                i++;
                                if (i >= (text.Length - 1))
                                    break;
                            }
                            // k starts 7 past i to skip the "mailto:" prefix itself. The address
                            // ends at the first space, comma, semicolon, '>' or line break, or at
                            // the end of the text.
                            for (int k = i + 7; k < text.Length; k++)
                            {
                                char c = text[k];
                                switch (c)
                                {
                                    case ' ':
                                    case ',':
                                    case ';':
                                    case '\r':
                                    case '\n':
                                    case '>':
                                        exit = true;
                                        break;
                                    default:
                                        email = email + text[k];
                                        break;
                                }
                                if (exit)
                                    break;
                            }
                        }
                        else
                        {
                            // get lines
                            string[] lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                            // check 550 code
                            foreach (string line in lines)
                            {
                                // A line containing "550 " followed later by a status code
                                // starting with "5." is taken as the rejection line, and the
                                // search for '@' starts after that code; every matching line is
                                // processed, so a later match overwrites an earlier result, even
                                // with null.
                                int k = line.IndexOf("550 ");
                                if (k >= 0)
                                {
                                    int k1 = line.IndexOf("5.");
                                    if (k1 > k)
                                    {
                                        email = FindEmailInLine(line, k1);
                                    }
                                }
                            }
                            // Fallback when no rejection line gave an address: the first line that
                            // yields one wins.
                            if (string.IsNullOrEmpty(email))
                            {
                                // check all emails in lines
                                foreach (string line in lines)
                                {
                                    email = FindEmailInLine(line, 0);
                                    if (!string.IsNullOrEmpty(email))
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // do return
            if (retVal)
            {
                returnBackEmail = email;
            }
            return retVal;
        }
        private static string FindEmailInLine(string line, int startPos)
        {
            string email = null;
            int k = line.IndexOf('@');
            if (k > startPos)
            {
                // find left part
                bool exit = false;
                for (int i = k - 1; i >= 0; i--)
                {
                    char c = line[i];
                    switch (c)
                    {
                        case ' ':
                        case ',':
                        case ';':
                        case '<':
                        case '>':
                            exit = true;
                            break;
                        default:
                            email = line[i] + email;
                            break;
                    }
                    if (exit)
                        break;
                }
                // find right part
                exit = false;
                // Starts at the '@' itself so it is included in the result.
                for (int i = k; i < line.Length; i++)
                {
                    char c = line[i];
                    switch (c)
                    {
                        case ' ':
                        case ',':
                        case ';':
                        case '<':
                        case '>':
                            exit = true;
                            break;
                        default:
                            email = email + line[i];
                            break;
                    }
                    if (exit)
                        break;
                }
            }
            return email;
        }
        /// <summary>
        /// Takes the text after the last semicolon of a Received header value, where the timestamp
        /// sits, and parses it with MimeKit's DateUtils; if nothing parses, or receivedStr is null
        /// (the exception is caught), defaultDate is returned through the implicit DateTime to
        /// DateTimeOffset conversion.
        /// </summary>
        public static DateTimeOffset ParseDateReceived(string receivedStr, DateTime defaultDate)
        {
            DateTimeOffset date = defaultDate;
            try
            {
                string[] values = receivedStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length > 0)
                {
                    DateTimeOffset parsed;
                    if (DateUtils.TryParse(values[values.Length - 1], out parsed))
                        date = parsed;
                }
            }
            catch
            {
            }
            return date;
        }
        /// <summary>
        /// Joins every header's string form, each followed by CRLF; an empty list gives an empty
        /// string.
        /// </summary>
        public static string HeaderToStr(HeaderList header)
        {
            string s = "";
            foreach (Header headerEntry in header)
            {
                s += string.Format("{0}\r\n", headerEntry);
            }
            return s;
        }
    }   //C_MailKit_reader
}

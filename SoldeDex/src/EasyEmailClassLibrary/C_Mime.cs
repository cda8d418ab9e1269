/*
 * Parses a raw message into a flat list of MIME parts and answers questions about it, including
 * whether it is a delivery-failure report and which recipient failed. Parse decodes the bytes with
 * the chosen encoding, normalises header line ends, splits the text on CRLF and passes the lines
 * to a root C_MimePart, then flattens that part's tree into _mimeParts. Body, Attachments and
 * GetMimeProperty all read that flattened list. IsReturnedMessage combines the list, the raw text
 * in _messageText and the rule table that the constructor builds. C_MimeProperty holds one header
 * name with its raw value and a copy decoded from RFC 2047 encoded words; content type and subtype
 * are split from the value on each request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Web;
using MimeKit;

namespace EasyEmailClassLibrary
{
    /// <summary>
    /// Basic MIME entity.
    /// </summary>
    public class C_Mime:IDisposable
    {
        /// <summary>
        /// One bounce-detection rule: a header name with a trailing colon, an optional substring to
        /// look for in that header's value, a flag that asks for body processing, and an optional
        /// nested rule. IsReturnedMessage only checks whether AdditionalCondition is null. A
        /// non-null nested rule stops a matching rule from setting the result by itself, unless
        /// MessageBodyIsRequired is true.
        /// </summary>
        public class C_ReturnBackHead
        {
            private string _propertyName = null;
            private string _propertyValue = null;
            private C_ReturnBackHead _additionalCondition = null;
            private bool _messageBodyIsRequired = false;

            /// <summary>
            /// Only the header name is required; the other settings default to no value, no body
            /// requirement and no nested rule.
            /// </summary>
            public C_ReturnBackHead(
                string propertyName, 
                string propertyValue = null,
                bool messageBodyIsRequired = false,
                C_ReturnBackHead additionalCondition = null)
            {
                _propertyName = propertyName;
                _propertyValue = propertyValue;
                _messageBodyIsRequired = messageBodyIsRequired;
                _additionalCondition = additionalCondition;
            }

            public string PropertyName
            {
                get { return _propertyName; }
                set { _propertyName = value; }
            }

            public string PropertyValue
            {
                get { return _propertyValue; }
                set { _propertyValue = value; }
            }

            public bool MessageBodyIsRequired
            {
                get { return _messageBodyIsRequired; }
                set { _messageBodyIsRequired = value; }
            }

            public C_ReturnBackHead AdditionalCondition
            {
                get { return _additionalCondition; }
                set { _additionalCondition = value; }
            }
        }

        /// <summary>
        /// Holds the decoded text after RepairMessageCrLf. IsReturnedMessage searches this whole
        /// raw text, not just the body.
        /// </summary>
        private string _messageText = null;
        private byte[] _messageSource = null;
        /// <summary>
        /// Filled by IsReturnedMessage when it finds a failed recipient, or through the
        /// ReturnBackEmail setter.
        /// </summary>
        private string _returnBackEmail = null;
        private string _multipartBoundary = null;

        /// <summary>
        /// Supported content types.
        /// </summary>
        public string[] ContentTypes = new string[]{
                "text/plain",
                "text/html",
                "text",
                "multipart/mixed",
                "multipart/alternative",
                "multipart/related",
                "multipart/report"};
            

        /// <summary>
        /// Parse decodes with this value, so it must be set before Parse runs; the byte-array
        /// constructor assigns it first.
        /// </summary>
        private Encoding _messageEncoding = Encoding.UTF8;
        /// <summary>
        /// Every part of the message in pre-order, with the root first, as built by AddMimePart.
        /// </summary>
        private List<C_MimePart> _mimeParts = new List<C_MimePart>();
        /// <summary>
        /// Rebuilt on each read of Attachments; Dispose closes the streams in the list from the
        /// most recent read.
        /// </summary>
        private List<Attachment> _attachments = new List<Attachment>();
        /// <summary>
        /// Filled once per instance by the constructor and read in order by IsReturnedMessage.
        /// </summary>
        private List<C_ReturnBackHead> _returnBackHeadsItems = new List<C_ReturnBackHead>();

        /// <summary>
        /// This class is for message parsing, use Parse().
        /// </summary>
        public C_Mime()
        {
            // The byte-array constructor chains here through this(), so the rule table is always
            // in place before Parse or IsReturnedMessage runs.
            AddReturnBackHeads(_returnBackHeadsItems);
        }

        /// <summary>
        /// Appends the fixed rule set to any list passed in. It does not check for entries already
        /// present, so a second call on the same list adds every rule again. The order matters
        /// because IsReturnedMessage tries the rules in list order, and the value-less rules can
        /// make it return at once.
        /// </summary>
        public static void AddReturnBackHeads(List<C_ReturnBackHead> returnBackHeadsItems)
        {
            // These four rules have no value and no nested rule, so the header name alone makes
            // IsReturnedMessage return true. The header value, reduced to a bare address, becomes
            // the returned recipient.
            returnBackHeadsItems.Add(new C_ReturnBackHead("X-Failed-Recipients:", null, false, null));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Failed-Recipients:", null, false, null));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Failed-Recipient:", null, false, null));
            returnBackHeadsItems.Add(new C_ReturnBackHead("X-Failed-Delivery:", null, false, null));

            // This rule has a nested rule and does not require the body, so a matching value sets
            // neither the result nor processMessageBody. The rules on the next lines require the
            // body and so set both.
            returnBackHeadsItems.Add(new C_ReturnBackHead("Content-Type:", "report-type=delivery-status", false,
                new C_ReturnBackHead("Action:", "failed")));

            returnBackHeadsItems.Add(new C_ReturnBackHead("Content-Type:", "multipart/report; report-type=delivery-status", true,
                new C_ReturnBackHead("Action:", "failed")));

            returnBackHeadsItems.Add(new C_ReturnBackHead("Content-Type:", "multipart/report", true,
                new C_ReturnBackHead("Action:", "failed")));

            // A substring test, so any Action value that contains "failed" in any letter case
            // matches. It has no nested rule, so a match sets the result, and because the header
            // is "action" it also starts the scan of the raw text for an address.
            returnBackHeadsItems.Add(new C_ReturnBackHead("Action:", "failed"));

            // Matched as substrings of the Status value, so "5.1.1" matches "5.1.". No code
            // starting with 5.7. appears in the list.
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.0."));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.1."));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.2."));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.3."));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.4."));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.5."));
            returnBackHeadsItems.Add(new C_ReturnBackHead("Status:", "5.6."));
        }

        /// <summary>
        /// Stores the source and encoding, then parses at once. The encoding is assigned before
        /// Parse because Parse decodes with the field, not with an argument.
        /// </summary>
        public C_Mime(byte[] messageSource, Encoding messageEncoding) : this()
        {
            _messageSource = messageSource;
            _messageEncoding = messageEncoding;

            Parse(messageSource);
        }

        public void Parse(byte[] messageSource)
        {
            _messageText = _messageEncoding.GetString(messageSource);
            if (_messageText != null)
            {
                _messageText = RepairMessageCrLf(_messageText);

                // StringSplitOptions.None keeps empty elements, so the blank lines that end
                // headers survive as empty strings in the array.
                string[] mimeHeadAndBody = _messageText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                C_MimePart mimeMessage = new C_MimePart(this, mimeHeadAndBody, 0, _messageEncoding);
                AddMimePart(mimeMessage);
            }
        }

        /// <summary>
        /// Recursive pre-order walk: each part is added before its children. For a root with
        /// children A (which has child A1) and B, the list becomes root, A, A1, B.
        /// </summary>
        private void AddMimePart(C_MimePart mimePart)
        {
            _mimeParts.Add(mimePart);
            foreach (C_MimePart cMimePart in mimePart.MimeParts)
            {
                AddMimePart(cMimePart);
            }
        }

        /// <summary>
        /// Gets or sets encoding used to store text. Normally this is UTF-8.
        /// </summary>
        public Encoding MessageEncoding
        {
            get { return _messageEncoding; }
            set { _messageEncoding = value; }
        }

        /// <summary>
        /// Gets mime parts collection.
        /// </summary>
        public List<C_MimePart> MimeParts
        {
            get { return _mimeParts; }
            set { _mimeParts = value; }
        }

        /// <summary>
        /// Gets message body. Body is html or if html part won't exists, plain text.
        /// </summary>
        public string Body
        {
            // Prefers HTML. A null or empty HTML body falls back to the plain text, which can
            // itself be null.
            get
            {
                string returnValue = BodyHtml;
                if(string.IsNullOrEmpty(returnValue))
                {
                    return BodyText;
                }
                else
                {
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Gets plain text body. Returns null if plain text body doesn't exist.
        /// </summary>
        public string BodyText
        {
            // With allWihtThisName set, the "bodytext" values of every part are joined in list
            // order with no separator, so two text parts come back as one string.
            get{ return GetMimeProperty("bodytext",true); }
        }

        /// <summary>
        /// Gets html body. Returns null if html body doesn't exist.
        /// </summary>
        public string BodyHtml
        {
            get{ return GetMimeProperty("bodyhtml",true); }
        }

        /// <summary>
        /// Gets or sets messge source.
        /// </summary>
        public byte[] MessageSource
        {
            // Setting this does not parse again; only Parse or the byte-array constructor fill
            // _mimeParts.
            get { return _messageSource; }
            set { _messageSource = value; }
        }

        /// <summary>
        /// Gets or sets bouncemail return email
        /// </summary>
        public string ReturnBackEmail
        {
            get
            {
                return _returnBackEmail;
            }
            set
            {
                try
                {
                    MailAddress address = new MailAddress(value);
                    _returnBackEmail = address.Address;
                }
                catch
                {
                    _returnBackEmail = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets multipart boudary.
        /// 
        /// </summary>
        public string MultipartBoundary
        {
            get { return _multipartBoundary; }
            set { _multipartBoundary = value; }
        }

        /// <summary>
        /// Gets all attachments.
        /// </summary>
        public List<Attachment> Attachments
        {
            // Rebuilds the list on every read from the parts whose Attachment is non-null, and
            // gives unnamed ones a generated name. One counter, starting at 1, numbers names
            // across all three naming branches, so each generated name in one read gets a
            // different number. Renaming changes the part's own Attachment object.
            get
            {
                _attachments = new List<Attachment>();
                int plaintextCounter = 1;
                foreach(C_MimePart mp in this.MimeParts)
                {
                    if(mp.Attachment != null)
                    {
                        var attachment = mp.Attachment;
                        try
                        {
                            string attachmentFileName = C_Attachment.GetAttachmentFileName(attachment);
                            
                            // ContentType.ToString includes any parameters, so only a content type
                            // that is exactly "text/plain" matches here. A plain-text type with a
                            // charset parameter falls through to the generic name below.
                            if(attachment.ContentType.ToString().ToLower() == "text/plain" && string.IsNullOrEmpty(attachmentFileName))
                            {
                                attachment.Name = string.Format("plain-text-{0}.txt", plaintextCounter);
                                plaintextCounter++;
                            }
                            if (attachment.ContentType.ToString().ToLower() == "text/html" && string.IsNullOrEmpty(attachmentFileName))
                            {
                                attachment.Name = string.Format("html-text-{0}.html", plaintextCounter);
                                plaintextCounter++;
                            }

                            // The file name is read again because one of the branches above may
                            // have just set it. Anything still unnamed is named after its media
                            // type and the counter with a .data suffix.
                            attachmentFileName = C_Attachment.GetAttachmentFileName(attachment);
                            if(string.IsNullOrEmpty(attachmentFileName))
                            {
                                attachment.Name = string.Format("{0}-{1}.data", attachment.ContentType.MediaType, plaintextCounter);
                                plaintextCounter++;
                            }
                        }
                        catch{}
                        // Added even when the naming code threw, because the empty catch above
                        // lets the loop go on.
                        _attachments.Add(attachment);
                    }
                }

                return _attachments; 
            }
        }

        /// <summary>
        /// Gets specified mime property.
        /// </summary>
        /// <param name="propertyName">Property name. For example: subject.</param>
        /// <param name="allWihtThisName">If true concatenates all properties with specified name, fxample if you have more than one to: specified,  those to: values are concatenated.</param>
        /// <returns>Returns property value or null if property doesn't exist.</returns>
        public string GetMimeProperty(string propertyName, bool allWihtThisName = false)
        {
            // Keys are looked up exactly as passed, for example "bodytext". With allWihtThisName,
            // matching values are joined with no separator; += on the null start value makes the
            // first match the string itself. Without it, the first matching part in pre-order
            // wins, so the root comes before its children. The result is null when no part has the
            // key.
            string retVal = null;

            if (_mimeParts.Count > 0)
            {
                foreach(C_MimePart cMimePart in _mimeParts)
                {
                    if(cMimePart.Content.ContainsKey(propertyName))
                    {
                        if (allWihtThisName)
                        {
                            retVal += cMimePart.Content[propertyName].Value;
                        }
                        else
                        {
                            return cMimePart.Content[propertyName].Value;
                        }
                    }
                }
            }
            else
            {
                // No parts exist when Parse has not run.
                return null;
            }

            return retVal;
        }
        
        /// <summary>
        /// Conversion of CAC file name with UTF-8 character encoding into CS
        /// </summary>
        /// <param name="fileName">the file name</param>
        /// <returns>CAC file name with UTF-8 character encoding into CS</returns>
        /// <remarks>RFC 2184</remarks>
        public static string GetEncodedFileName(string fileName )
        {
            // Handles names in the charset''percent-encoded form. The text before the last "''" is
            // taken as a charset name, falling back to UTF-8 if it is unknown, and the rest is
            // URL-decoded with that encoding. For example, "utf-8''na%C3%AFve.txt" gives
            // "naïve.txt". Input without "''", including a form with a language such as
            // "utf-8'en'x", comes back unchanged. A null input throws inside the try and returns
            // null.
            string returnValue = fileName;

            try
            {
                int encodedNameIndex = fileName.LastIndexOf( "''" );
                if ( encodedNameIndex >= 0 )
                {
                    string charset = fileName.Substring( 0, encodedNameIndex );
                    Encoding fileNameEncoding = Encoding.UTF8;
                    try
                    {
                        fileNameEncoding = Encoding.GetEncoding( charset );
                    }
                    catch {}
                    returnValue = HttpUtility.UrlDecode( fileName.Substring( encodedNameIndex + 2 ), fileNameEncoding );
                }
                else
                {
                    returnValue = fileName;
                }
            }
            catch {}

            return returnValue;
        }

        /// <summary>
        /// Computed once per process from the platform's invalid file-name and path characters,
        /// plus '%'. A character that appears in both sets is simply replaced twice, with no
        /// further effect.
        /// </summary>
        private static string _invalidPathChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()) + "%";

        /// <summary>
        /// Gets valid file name.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="maxLenght">Maximum allowed file name lenght.</param>
        /// <returns></returns>
        public static string GetValidFileName(string fileName, int maxLenght = 110 )
        {
            // Replaces each listed character with '_', then shortens names longer than maxLenght
            // while keeping the extension. For a 150-character name ending in ".pdf" with the
            // default 110, the 146-character stem is cut to 106 characters, giving 110 in total.
            // If that cut throws, for example when the extension is longer than maxLenght, the
            // sanitised but uncut name is returned. A null name returns null.
            string retVal = fileName;
            try
            {
                foreach(char c in _invalidPathChars)
                {
                    retVal = retVal.Replace(c.ToString(),"_");
                }
                try
                {
                    if (retVal.Length > maxLenght)
                    {
                        string fileExtension = Path.GetExtension(retVal);
                        retVal = Path.GetFileNameWithoutExtension(retVal).Substring(0, maxLenght - fileExtension.Length) + fileExtension;
                    }
                }
                catch{}
            }
            catch{}

            return retVal;
        }

        /// <summary>
        /// Gets html body encoding. If encoding isn't defined returns UTF-8
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static Encoding GetHtmlEncoding( byte[] bytes )
        {
            // Looks only at the first 512 bytes, decoded as UTF-8. It finds "Content-Type" in any
            // letter case and the next ">" after it, then reads the text after "charset=" up to a
            // space, quote, apostrophe or '?'. For `content="text/html; charset=iso-8859-2">` the
            // result is the iso-8859-2 encoding. Any failure along the way, such as an unknown
            // charset name, an out-of-range substring or null bytes, leaves UTF-8.
            Encoding enc = Encoding.UTF8;

            try
            {
                const string headerMetaDataTag = "Content-Type";
                const string metaDataEncodingTag = "charset=";
                string headers = Encoding.UTF8.GetString( bytes, 0, Math.Min( bytes.Length, 512 ) );
                int idx = headers.IndexOf( headerMetaDataTag, StringComparison.CurrentCultureIgnoreCase );
                if ( idx >= 0 )
                {
                    int endIdx = headers.IndexOf( ">", idx, StringComparison.CurrentCultureIgnoreCase );
                    if ( endIdx > idx )
                    {
                        // Keeps the text from "Content-Type" through the ">" plus one more
                        // character.
                        headers = headers.Substring( idx, endIdx - idx + 2 );
                        int encodingStartIndex = headers.IndexOf( metaDataEncodingTag, StringComparison.CurrentCultureIgnoreCase );
                        // The search for the end of the charset value starts three characters past
                        // the start of that value.
                        int encodingEndIndex = headers.IndexOfAny( new char[]{' ','"','\'','?'}, encodingStartIndex + metaDataEncodingTag.Length + 3 );
                        if ( encodingEndIndex > encodingStartIndex )
                        {
                            enc = Encoding.GetEncoding( headers.Substring( encodingStartIndex + metaDataEncodingTag.Length, encodingEndIndex - encodingStartIndex - metaDataEncodingTag.Length ).Trim(new char[]{' ','"','\''}));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return enc;
        }

        /// <summary>
        /// Gets if Mime message is returned message.
        /// </summary>
        /// <returns>Returns true if Mime message is returned message.</returns>
        public bool IsReturnedMessage(out bool processMessageBody)
        {
            // Tries several sources in a fixed order. An address already stored returns true at
            // once, without setting processMessageBody. Then, for each part in pre-order, it first
            // checks the part's delivery-status fields and then matches each of the part's
            // properties against the rule table. It stops after any part once the result is true
            // and an address is known. Every exception is swallowed, so a failure part-way through
            // returns whatever result has been reached.
            bool returnValue = false;
            processMessageBody = false;

            try
            {            
                if (!string.IsNullOrEmpty(ReturnBackEmail))
                {
                    return true;
                }

                foreach (C_MimePart mimePart in this.MimeParts)
                {
                    string contentType = mimePart.GetContentValue("content-type", false);
                    if (contentType != null)
                    {
                        contentType = contentType.ToLower();
                        // A delivery-status part counts as a failure report if its Action is
                        // exactly "failed" (in any letter case) or its trimmed Status starts with
                        // "5." but not "5.7.".
                        if(contentType.Contains("delivery-status"))
                        {
                            bool isFailedReport = false;

                            string action = mimePart.GetContentValue("action", false);
                            if (action != null && action.ToLower() == "failed")
                            {
                                isFailedReport = true;
                            }

                            string status = mimePart.GetContentValue("status", false);
                            if (status != null)
                            {
                                status = status.Trim();
                                if (status.StartsWith("5.") && !status.StartsWith("5.7."))
                                {
                                    isFailedReport = true;
                                }   
                            }

                            // A failure report without an address sets the result but keeps going,
                            // so later headers or parts can still supply the recipient.
                            if (isFailedReport)
                            {
                                returnValue = true;
                            }

                            string finalRecipient = mimePart.GetContentValue("final-recipient", true);
                            if (string.IsNullOrEmpty(finalRecipient))
                            {
                                finalRecipient = mimePart.GetContentValue("x-failed-recipients", true);
                            }
                            if (string.IsNullOrEmpty(finalRecipient))
                            {
                                finalRecipient = mimePart.GetContentValue("x-failed-delivery", true);
                            }
                            if (!string.IsNullOrEmpty(finalRecipient))
                            {
                                finalRecipient = GetRfcEmailAddress(finalRecipient);
                            }
                            if (isFailedReport && !string.IsNullOrEmpty(finalRecipient))
                            {
                                _returnBackEmail = finalRecipient;
                                returnValue = true;
                                return returnValue;
                            }
                        }
                    }

                    // Every property of the part is tested against every rule, and each rule has
                    // its own try so that a failing rule skips only itself.
                    foreach (C_MimeProperty mimeProperty in mimePart.Content.Values)
                    {
                        try
                        {
                            string propertyName = mimeProperty.Name;
                            string propertyValue = mimeProperty.Value;
                            if (propertyName != null)
                            {
                                propertyName = propertyName.ToLower();

                                foreach (C_ReturnBackHead returnBackHead in _returnBackHeadsItems)
                                {
                                    try
                                    {
                                        // Rule names are lower-cased and stripped of the trailing
                                        // colon so they compare equal to lower-cased property
                                        // names; for example, "Status:" matches "status".
                                        if(returnBackHead.PropertyName.ToLower().TrimEnd(new char[]{':'}) == propertyName)
                                        {
                                            // A rule with no value acts only when it also has no
                                            // nested rule, and then ends the whole method with
                                            // true. In the table from AddReturnBackHeads, every
                                            // rule without a value names one of the four
                                            // failed-recipient headers, so the address is taken
                                            // from that header's value.
                                            if(string.IsNullOrEmpty(returnBackHead.PropertyValue))
                                            {
                                                if(returnBackHead.AdditionalCondition == null)
                                                {
                                                    if(propertyName == "x-failed-delivery" || 
                                                        propertyName == "x-failed-recipients"        || 
                                                        propertyName == "failed-recipient"           ||
                                                        propertyName == "failed-recipients")
                                                    {
                                                        _returnBackEmail = GetRfcEmailAddress(propertyValue);
                                                    }
                                                    return true;
                                                }
                                            }
                                            else if (propertyValue.IndexOf(returnBackHead.PropertyValue, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                            {
                                                if(propertyName == "from" || propertyName == "action" || propertyName == "status")
                                                {
                                                    // A non-null text body is only a gate. The search
                                                    // below runs over the entire raw message text,
                                                    // headers included.
                                                    if(BodyText != null)
                                                    {
                                                        string body = _messageText;
                                                        string[] enhancedStatusCodes = new string[]{"5.0.","5.1.","5.2.","5.3.","5.4.","5.5.","5.6."};
                                                        int useIndex = -1;
                                                        string useText = "";

                                                        foreach (string s in enhancedStatusCodes)
                                                        { 
                                                            useText = s;
                                                            int index = body.IndexOf(useText, StringComparison.CurrentCultureIgnoreCase);
                                                            if (index >= 0)
                                                            {
                                                                int posOfLess = body.IndexOf("<", index);
                                                                if (posOfLess >= 0 && posOfLess == index + 6)
                                                                {
                                                                    useIndex = index;
                                                                    break;
                                                                }
                                                            }
                                                        }

                                                        // The offset equals the position at which the "<"
                                                        // was found, so the substring taken below starts at
                                                        // that "<" and runs to just before the next ">". The
                                                        // result then goes through the ReturnBackEmail
                                                        // setter.
                                                        const int refLength = 6;

                                                        if (useIndex >= 0)
                                                        {
                                                            int index2 = body.IndexOf(">", useIndex + useText.Length, StringComparison.CurrentCultureIgnoreCase);
                                                            if (index2 > useIndex)
                                                            {
                                                                if (string.IsNullOrEmpty(ReturnBackEmail))
                                                                {
                                                                    // The substring starts 6 characters after the code,
                                                                    // past "x.y.z <", and ends just before the first ">"
                                                                    // after the code.
                                                                    ReturnBackEmail = body.Substring(useIndex + refLength, index2 - useIndex - refLength);
                                                                }
                                                            }

                                                            // If no address came from a status line, the header
                                                            // block around the last "\r\nMIME-Version:" in the
                                                            // text is searched. The block starts at the last
                                                            // blank line before that line and ends at the first
                                                            // blank line after it.
                                                            if (string.IsNullOrEmpty(ReturnBackEmail))
                                                            {
                                                                int mimeHeadStart = body.LastIndexOf("\r\nMIME-Version:", StringComparison.CurrentCultureIgnoreCase);
                                                                int mimeHeadEnd = body.LastIndexOf("\r\n\r\n", mimeHeadStart);

                                                                // A MIME-Version line with no blank line before it
                                                                // makes the block start at the beginning of the
                                                                // text.
                                                                if (mimeHeadStart > 0 && mimeHeadEnd < 0)
                                                                {
                                                                    mimeHeadEnd = 0;
                                                                }

                                                                if(mimeHeadEnd >= 0)
                                                                {
                                                                    // When no blank line follows the MIME-Version line,
                                                                    // the block runs to the end of the text.
                                                                    int mimeHeadEnd2 = body.IndexOf("\r\n\r\n", mimeHeadStart);
                                                                    if (mimeHeadEnd2 < 0)
                                                                    {
                                                                        mimeHeadEnd2 = body.Length;
                                                                    }

                                                                    // The headers are tried in order: To, then
                                                                    // Original-Recipient, then Final-Recipient, each
                                                                    // only while no address has been found. The leading
                                                                    // CRLF limits matches to headers that start a line.
                                                                    string headBody = "\r\nTo: ";
                                                                    FindReturnBackEmail(body, mimeHeadEnd, mimeHeadEnd2, headBody);
                                                                    if (string.IsNullOrEmpty(ReturnBackEmail))
                                                                    {
                                                                        headBody = "\r\nOriginal-Recipient: ";
                                                                        FindReturnBackEmail(body, mimeHeadEnd, mimeHeadEnd2, headBody);
                                                                    }

                                                                    if (string.IsNullOrEmpty(ReturnBackEmail))
                                                                    {
                                                                        headBody = "\r\nFinal-Recipient: ";
                                                                        FindReturnBackEmail(body, mimeHeadEnd, mimeHeadEnd2, headBody);
                                                                    }               
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Applied after any value match, whether or not an
                                                // address was found. Rules that require the body set
                                                // both processMessageBody and the result. Rules with
                                                // neither a body requirement nor a nested rule set
                                                // only the result. The Content-Type rule with a
                                                // nested rule and no body requirement sets nothing.
                                                if (returnBackHead.MessageBodyIsRequired)
                                                {
                                                    processMessageBody = true;
                                                    returnValue = true;
                                                }
                                                if (!returnBackHead.MessageBodyIsRequired && returnBackHead.AdditionalCondition == null)
                                                {
                                                    returnValue = true;
                                                }
                                            }                                    
                                        }
                                    }
                                    catch {}
                                }

                                // A Content-Type exactly equal to "message/delivery-status" in any
                                // letter case returns true at once, even with no address. This
                                // runs only after that property has been through the whole rule
                                // loop.
                                if(propertyName == "content-type" && propertyValue != null && propertyValue.ToLower() == "message/delivery-status")
                                {
                                    returnValue = true;
                                    return returnValue;
                                }
                            }
                        }
                        catch {}
                    }

                    // A true result without an address does not stop the scan. The next parts are
                    // still searched, and the method returns true at the end if none gives an
                    // address.
                    if (returnValue && !string.IsNullOrEmpty(ReturnBackEmail))
                    {
                        return returnValue;
                    }
                } 
            }
            catch{}

            return returnValue;
        }

	    /// <summary>
        /// Finds return e-mail in mime head.
        /// </summary>
        /// <param name="messageBody"></param>
        /// <param name="startMimeHead"></param>
        /// <param name="endMimeHead"></param>
        /// <param name="posToText"></param>
        private void FindReturnBackEmail(string messageBody, int startMimeHead, int endMimeHead, string posToText)
        {
           int index = messageBody.IndexOf(posToText, startMimeHead, endMimeHead - startMimeHead, StringComparison.CurrentCultureIgnoreCase);
           if (index > 0)
           {
                int posOfEndLine2 = messageBody.IndexOf("\r\n", index + posToText.Length, StringComparison.CurrentCultureIgnoreCase);
                
                if(posOfEndLine2 < 0)
                {
                    posOfEndLine2 = messageBody.Length;
                }
                ReturnBackEmail = messageBody.Substring(index + posToText.Length, posOfEndLine2 - index - posToText.Length);
           }
        }

	    /// <summary>
        /// Gets RFC email address. name@domain.com.
        /// </summary>
        /// <param name="value">Value, which may contaun RFC email address.</param>
        /// <returns></returns>
        public static string GetRfcEmailAddress(string value)
        {
            int atIndex = value.LastIndexOf("@");
            int startIndex = value.LastIndexOfAny(new char[] { ' ', ';', ',', ':' }, atIndex);
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            else
            {
                startIndex++;
            }
            int endIndex = value.IndexOfAny(new char[] { ' ', ';', ',', ':' }, atIndex);
            if (endIndex < 0)
            {
                endIndex = value.Length;
            }

            return value.Substring(startIndex, endIndex - startIndex);
        }

        
	    /// <summary>
        /// Repairs message CRLF-s.
        /// If you have other then CRLF lines ends this fixes it. In header section only CR and LF lines ends are converted to CRLF, CRLF. When .
        /// </summary>
        /// <param name="messageSource">Message source.</param>
        /// <returns>Returns repaired message data.</returns>
        public static byte[] RepairMessageCrLf(byte[] messageSource, Encoding encoding)
        {
            // Only the header section is changed: any LF there that does not follow a CR gets a CR
            // before it. The section ends at the first LF followed by LF or CR, and every byte
            // after that is copied unchanged. For "A: b\nC: d\n\nbody\n" the result is "A: b\r\nC:
            // d\r\n\nbody\n", because the LF that ends the header section still gets its CR but
            // the blank-line LF does not. Parse uses the string overload, not this one.
            byte[] retVal = messageSource;
            try
            {
                List<byte> data = new List<byte>();

                // We are in header section.
                bool isHeadersSection = true;

                for(int i=0;i<messageSource.Length;i++)
                {
                    // LF (10).
                    if(messageSource[i] == (byte)10)
                    {
                        // Header section, add CR.
                        if(isHeadersSection){
                            // Check if we are reaching header body separator.
                            if(i < messageSource.Length - 1){
                                byte nextByte = messageSource[i + 1];
                                // The message header has no body.
                                if (nextByte == 10 || nextByte == 13)
                                {
                                    isHeadersSection = false;
                                }
                            }
                            // Add CR if it has not added yet.
                            if (i > 1 && messageSource[i - 1] != (byte)13)
                            {
                                data.Add((byte)13);
                            }
                        }

                        data.Add((byte)10);
                    }
                    else{
                        data.Add(messageSource[i]);
                    }
                }

                retVal = data.ToArray();
            }
            catch{}

            return retVal;
        }

        /// <summary>
        /// Repairs message CRLF-s.
        /// If you have other then CRLF lines ends this fixes it. In header section only CR and LF lines ends are converted to CRLF, CRLF.
        /// </summary>
        /// <param name="messageSource">Message source.</param>
        /// <returns>Returns repaired message data.</returns>
        public static string RepairMessageCrLf(string messageText)
        {
            // Splits at the first "\n\r", or failing that the first "\n\n". In the header part it
            // removes every CR and turns every LF into CRLF; the body part is left as is. "A:
            // b\nC: d\n\nbody" becomes "A: b\r\nC: d\r\n\r\nbody". A message already using CRLF
            // comes back unchanged, because the split falls inside its blank line. Text with no
            // such pair, or with the pair at position 0, is returned as given.
            string retVal = messageText;
            try
            {
                // \n\r after header body? -> will not think this as correct.
                int indexOfLineEnd = messageText.IndexOf("\n\r");
                if(indexOfLineEnd < 0)
                {
                    indexOfLineEnd = messageText.IndexOf("\n\n");
                }

                if(indexOfLineEnd >= 1)
                {
                    string header = messageText.Substring(0,indexOfLineEnd);
                    string body   = messageText.Substring(indexOfLineEnd);

                    // Inside the header, every line end becomes CRLF. The extra "\r" plus the
                    // body's leading "\n" end the last header line, and a bare LF blank
                    // separator line also becomes CRLF.
                    retVal = header.Replace("\r","").Replace("\n","\r\n") + "\r" + (body.StartsWith("\n\n") ? "\n\r" + body.Substring(1) : body);
                }
            }
            catch{}

            return retVal;
        }

        /// <summary>
        /// Returns the name unchanged, except that string.Format turns null into an empty string.
        /// </summary>
        public static string FileNameEncoded(string fileName)
        {
            return string.Format("{0}", fileName);
        }

        /// <summary>
        /// Each step has its own try, so one stream that fails to close does not stop the rest. The
        /// list from the last Attachments read holds the same Attachment objects as the parts, so a
        /// stream can be closed twice; those errors are swallowed. _mimeParts itself is kept, with
        /// each part's AttachmentContent cleared.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach(Attachment attachment in _attachments)
                {
                    try
                    {
                        attachment.ContentStream.Close();
                        attachment.ContentStream.Dispose();
                    }
                    catch{}
                }
            }
            catch{}

            try
            {
                this._messageSource = null;
                this._messageText = null;
                foreach (C_MimePart m in _mimeParts)
                {
                    try
                    {
                        m.AttachmentContent = null;
                    }
                    catch { }
                    try
                    {
                        if (m.Attachment != null)
                        {
                            m.Attachment.ContentStream.Close();
                            m.Attachment.ContentStream.Dispose();
                        }
                    }
                    catch { }
                }
            }
            catch{}
        }
    }

    /// <summary>
    /// This class represents MIME message property.
    /// </summary>
    public class C_MimeProperty
    {
        private string _name = null;
        private string _value = null;   // NOTE: This value is decoded.
        /// <summary>
        /// Filled by ParseValue each time one of the content-type methods is called; they are not
        /// set by the constructor.
        /// </summary>
        private string _contentType = null;
        private string _contentSubType = null;
        private string _fullValue = null;   //NOTE: This value was never decoded.
        private int    _propertyIndex = 0;
        /// <summary>
        /// Set by DecodeValue to the charset of the last encoded word in the value; stays UTF-8
        /// when there is none.
        /// </summary>
        private Encoding _propertyEncoding = Encoding.UTF8;
        /// <summary>
        /// DateTime.MinValue until the ReceivedDate property is set.
        /// </summary>
        private DateTime _receivedDate = DateTime.MinValue;
        private SortedList<string,string> _parameters = new SortedList<string, string>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="value">Property value.</param>
        public C_MimeProperty(string name,string value)
        {
            // FullValue keeps the raw header value, while Value gets the decoded copy. The
            // encoding is passed by ref so the decoder can record the charset it used.
            _name = name;
            _value = value;
            _fullValue = value;

            // Decode value if it contains encoded-word
            value = DecodeValue(value, ref _propertyEncoding);

            _value = value;
        }

        // Decode encoded words

        // Charset's  http://www.iana.org/assignments/character-sets
        //   'Q' => 'Quoted Printable encoded',
        //   'B' => 'Base64 encoded',

        /// <summary>
        /// Decode encoded words of value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string DecodeValue(string value, ref Encoding propertyEncoding)
        {
            // Replaces each RFC 2047 encoded word, "=?charset?encoding?text?=", with its decoded
            // text and searches again from the start after each replacement. For example,
            // "=?utf-8?B?SGk=?=" becomes "Hi". The loop stops when no "=?" is followed by a "?=".
            // A null value is returned as null.
            if (value != null)
            {
                int index = value.IndexOf("=?");
                int endIndex = -1;
                if (index >= 0)
                {
                    endIndex = value.IndexOf("?=", index );
                }
                while (index >= 0 && index < endIndex)
                {
                    string valueBody = value.Substring(index + 2, endIndex - index - 2);
                    string[] valueParts = valueBody.Split( new string[]{"?"}, StringSplitOptions.None );

                    // In "=?charset?Q?=80?=" the first "?=" found is the one just after "Q", which
                    // leaves only two parts with a one-letter second part. The end is therefore
                    // moved to the next "?=", giving the body "charset?Q?=80".
                    if (valueParts.Length == 2 && valueParts[1].Length == 1)
                    {
                        // This is the case when subject has following syntax
                        // Subject: =?charset?Q?=80?=
                        endIndex = value.IndexOf("?=", endIndex + 1);
                        valueBody = value.Substring(index + 2, endIndex - index - 2);
                        valueParts = valueBody.Split( new string[]{"?"}, StringSplitOptions.None );
                    }

                    string realValue = valueBody;
                    if (valueParts.Length > 0)
                    {
                        // Get encoding
                        try
                        {
                            try
                            {
                                // The charset is tried as a name, then as a numeric code page, and
                                // otherwise falls back to UTF-8.
                                propertyEncoding = Encoding.GetEncoding(valueParts[0]);
                            }
                            catch
                            {
                                try
                                {
                                    int codePage = int.Parse(valueParts[0]);
                                    propertyEncoding = Encoding.GetEncoding(codePage);
                                }
                                catch
                                {
                                    propertyEncoding = Encoding.UTF8;
                                }
                            }
                            // A word with fewer than three parts, or with an encoding letter other
                            // than Q or B, is replaced by its inner text without the delimiters.
                            if(valueParts.Length > 2)
                            {
                                // Quoted-printable
                                if(valueParts[1].ToUpper() == "Q")
                                {
                                    // In the Q form, '_' stands for a space, so underscores are
                                    // turned into spaces before the quoted-printable decoding.
                                    realValue = C_QuotedPrintable.DecodeQuotedPrintable(valueParts[2].Replace('_', ' '), propertyEncoding);
                                }
                                // base64
                                if(valueParts[1].ToUpper() == "B")
                                {
                                    byte[] bytes = null;
                                    try
                                    {
                                        // If this fails, the text is retried with "==" appended.
                                        // If the retry also fails, the outer catch leaves
                                        // realValue as the undecoded inner text.
                                        bytes = Convert.FromBase64String(valueParts[2]);
                                    }
                                    catch{
                                        // Wrong padding, try to pad it manualy
                                        bytes = Convert.FromBase64String(valueParts[2] + "==");
                                    }
                                    realValue = propertyEncoding.GetString( bytes );
                                }
                            }
                        }
                        catch {}
                    }

                    // Removes the whole encoded word, which is the inner text plus the four
                    // delimiter characters, and inserts the decoded text at the same position.
                    // Whitespace between two adjacent encoded words is kept.
                    value = value.Remove( index,valueBody.Length + 4 );
                    value = value.Insert( index,realValue );
                    
                    index = value.IndexOf("=?");
                    if (index >= 0)
                    {
                        endIndex = value.IndexOf("?=", index);
                    }
                    else
                    {
                        endIndex = -1;
                    }
                }

            }

            return value;
        }

        /// <summary>
        /// Gets all parameters. If include: 23232; optionalField=232; optionalField2=232, this property will include optionalField, optionalFiled2 items.
        /// </summary>
        public SortedList<string,string> Parameters
        {
            get{ return _parameters; }
        }

        /// <summary>
        /// Gets property position(order) in message.
        /// </summary>
        public int PropertyIndex
        {
            get{ return _propertyIndex; }
            set{ _propertyIndex = value;  }
        }

        /// <summary>
        /// Gets or sets full property value. This is handy for getting ex. Message-ID header.
        /// </summary>
        public string FullValue
        {
            get{ return _fullValue; }
            set{ _fullValue = value; }
        }

        /// <summary>
        /// Gets or sets ReceivedDate. Property is filled when property == "X-Received".
        /// </summary>
        public DateTime ReceivedDate
        {
            get{ return _receivedDate; }
            set{ _receivedDate = value; }
        }

        /// <summary>
        /// Gets or sets property encoding.
        /// </summary>
        public Encoding PropertyEncoding
        {
            get{ return _propertyEncoding; }
            set{ _propertyEncoding = value; }
        }

        /// <summary>
        /// Parses value.
        /// </summary>
        /// <param name="value">Property value for pasing.</param>
        private void ParseValue(string value)
        {
            // Splits "type/subtype; parameters" at the first '/' and the first ';'. "text/html;
            // charset=utf-8" gives "text" and "html". A value with no '/', or with '/' as its
            // first character, becomes the whole type with a null subtype.
            if(value != null)
            {
                int contentType_index = value.IndexOf('/');
                if(contentType_index > 0)
                {
                    int contentSubType_Index = value.IndexOf(';');
                    _contentType = value.Substring(0,contentType_index);
                    // If sub type isn't missing
                    if(contentSubType_Index >= 0){
                        _contentSubType = value.Substring(contentType_index + 1,contentSubType_Index - contentType_index - 1);
                    }
                    else{
                        _contentSubType = value.Substring(contentType_index + 1);
                    }
                }
                else{
                    _contentType = value;
                    _contentSubType = null;
                }
            }
            else{
                _contentType = null;
                _contentSubType = null;
            }
        }

        /// <summary>
        /// Gets property name.
        /// </summary>
        public string Name
        {
            get{ return _name;  }
            set{ _name = value; }
        }

        /// <summary>
        /// Gets decoded value.
        /// </summary>
        public string Value
        {
            get{ return _value;  }
            set{ _value = value; }
        }

        /// <summary>
        /// Gets value in loweer case. Returns null if value is null.
        /// </summary>
        public string ToLowerCase()
        {
            if(_value != null)
            {
                return _value.ToLower();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets content type value in loweer case. Returns null if value is null.
        /// </summary>
        public string ContentTypeToLowerCase()
        {
            // A null or empty value is replaced permanently with "unknown/unknown", so Value
            // returns that from then on. The value is parsed again on every call.
            if(string.IsNullOrEmpty(_value))
            {
                _value = @"unknown/unknown";
            }

            ParseValue(_value);

            if(_contentType != null){
                return _contentType.ToLower();
            }
            else{
                return null;
            }
        }

        /// <summary>
        /// Gets content sub type value in loweer case. Returns null if value is null.
        /// </summary>
        public string ContentSubTypeToLowerCase()
        {
            // Unlike ContentTypeToLowerCase, this does not put the default value in place, so a
            // null value gives a null subtype.
            ParseValue(_value);

            if(_contentSubType != null){
                return _contentSubType.ToLower();
            }
            else{
                return null;
            }
        }
    }
}

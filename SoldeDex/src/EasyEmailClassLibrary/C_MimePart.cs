/*
 * Parses one MIME entity from an array of message lines. ParseHeaderLine buffers each header until
 * the next unfolded line arrives, then stores it under its lowercased name with its ';'
 * parameters. The first blank line ends the headers, and the rest of the range is the body.
 * ParseMimePart acts on Content-Type: plain or HTML text becomes a decoded bodytext or bodyhtml
 * entry, and multipart bodies are cut at boundary lines into child parts recursively.
 * Delivery-status reports pass bounce data to the parent C_Mime, and other content becomes an
 * Attachment. The startBoundary, endBoundary and lenghtBoundary fields hold the body's line range,
 * and ParseBoundary reuses them as cursors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;


namespace EasyEmailClassLibrary
{
    /// <summary>
    /// Represents MIME part. Defined in RFC 2045 2.4.
    /// </summary>
    public class C_MimePart
    {
        #region Members

        /// <summary>
        /// Property built for the header currently being flushed; in the folded case it carries
        /// only the continuation text that is merged into _lastMimeProperty.
        /// </summary>
        private C_MimeProperty            headPart           = null;
        /// <summary>
        /// Index of the blank line that ended the header block; stays 0 when the range holds no
        /// blank line.
        /// </summary>
        private int                       _endHeadLineNumber = 0;
        /// <summary>
        /// Headers keyed by lowercased name. Only the first occurrence of a name is kept, and the
        /// pseudo-headers bodytext and bodyhtml hold the decoded body text.
        /// </summary>
        private SortedList<string, C_MimeProperty> _content   = new SortedList<string,C_MimeProperty>();
        /// <summary>
        /// Child entities of a multipart body, added by DoBoundary in the order their delimiter
        /// lines appear.
        /// </summary>
        private List<C_MimePart>          _mimeParts         = new List<C_MimePart>();
        /// <summary>
        /// Every Received header in order, unlike _content, which keeps only the first.
        /// </summary>
        private List<C_MimeProperty>      _received          = new List<C_MimeProperty>();
        private string                    contentTypeName    = "Content-Type";
        private string                    contentDispositionTypeName = "Content-Disposition";
        /// <summary>
        /// First body line after the headers. ParseBoundary reuses it as the first line of the
        /// child part being scanned, with -1 meaning no part is open.
        /// </summary>
        private int                       startBoundary      = 0;

        /// <summary>
        /// Exclusive end of the body range; -1 until Parse or ParseBoundary sets it.
        /// </summary>
        private int                       endBoundary        = -1;

        /// <summary>
        /// Number of body lines, endBoundary minus startBoundary, used by GetBodyText to pick the
        /// lines to join.
        /// </summary>
        private int                       lenghtBoundary     = 0;

        /// <summary>
        /// Encoding given by the caller. It is passed unchanged to every child part and used for
        /// body text when the part declares no charset that GetEncoding resolves.
        /// </summary>
        private Encoding                  _defaultEncoding   = null;

        /// <summary>
        /// Encoding GetBodyText actually used: the declared charset if it resolved, otherwise
        /// _defaultEncoding.
        /// </summary>
        private Encoding                  _currentEncoding   = null;
        /// <summary>
        /// Charset from the Content-Type parameter, or null when it is absent or unknown to
        /// Encoding.GetEncoding.
        /// </summary>
        private Encoding                  _charSet           = null;
        private C_Mime                    _parentMime        = null;
        /// <summary>
        /// Header stored most recently; continuation text with no header of its own is merged into
        /// it.
        /// </summary>
        private C_MimeProperty            _lastMimeProperty  = null;
        /// <summary>
        /// True when the previous header text ended with ';', so a following continuation is read
        /// as more parameters instead of more value text.
        /// </summary>
        private bool                      _lineEndIsSeparator = false;
        private byte[]                    _attachmentContent = null;
        private Attachment                _attachment        = null;
        private MemoryStream              ms                 = null;
        /// <summary>
        /// Text of a header line plus its folded continuations. It waits here until the next
        /// unfolded line or the blank line causes it to be parsed.
        /// </summary>
        private string                    _headerLine           = null;

        #endregion
        #region Special Element
        /// <summary>
        /// Contains MIME content data.
        /// </summary>
        public byte[] AttachmentContent
        {
            get { return _attachmentContent; }
            set { _attachmentContent = value; }
        }

        /// <summary>
        /// Set by ParseMimePart when the part is handled as an attachment; stays null otherwise.
        /// </summary>
        public Attachment Attachment
        {
            get { return _attachment; }
            set { _attachment = value; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>        
        public C_MimePart(C_Mime parentMime,string[] lines,int fromLineNumber,Encoding defaultEncoding)
        {            
            // Parsing runs inside the constructor, so the part and all its children are complete
            // when it returns. Lines are read from fromLineNumber to the end of the array.
            _parentMime     = parentMime;
            _defaultEncoding = defaultEncoding;
            Parse(lines, fromLineNumber);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>        
        public C_MimePart(C_Mime parentMime, string[] lines, int fromLineNumber,int toLineNumber,Encoding defaultEncoding)
        {
            // Same as above but limited to lines before toLineNumber, which is how DoBoundary
            // confines a child to the lines between two delimiters.
            _parentMime = parentMime;
            _defaultEncoding = defaultEncoding;
            Parse(lines, fromLineNumber, toLineNumber);
        }
        #endregion

        #region Method Parse

        public void Parse(string[] lines,int fromLineNumber)
        {
            Parse(lines, fromLineNumber, lines.Length);
        }
        /// <summary>
        /// Reads header lines until the blank line, then parses the body. If the range holds no
        /// blank line, no body text, child part or attachment is produced.
        /// </summary>
        public void Parse(string[] lines, int fromLineNumber, int toLineNumber)
        {
            for(int i=fromLineNumber;i<toLineNumber;i++)
            {
                // Each header is stored one call late. Take the lines Subject: Hi, Content-Type:
                // text/plain;, tab-indented charset=utf-8, then an empty line. Index 0 only
                // buffers Subject. Index 1 stores Subject and buffers Content-Type. Index 2 folds
                // into it. The empty line at 3 stores Content-Type with charset=utf-8 and returns
                // false.
                if(!ParseHeaderLine(lines, i))
                {
                    // In that example the headers end at 3 and the body runs from 4 up to
                    // toLineNumber.
                    _endHeadLineNumber = i;
                    startBoundary      = i + 1;
                    endBoundary        = toLineNumber;
                    lenghtBoundary     = endBoundary - startBoundary;
                        ParseMimePart(this, lines);
                    break;
                }
            }
            // Trailing ';' is stripped from every stored value except the subject and the decoded
            // bodies, which keep their text unchanged.
            foreach (C_MimeProperty prop in _content.Values)
            {
                if (prop.Name != "subject"
                    & prop.Name != "bodytext"
                    & prop.Name != "bodyhtml"
                    && prop.Value != null
                    )
                {
                    prop.Value = prop.Value.TrimEnd(';');
                }
            }
        }

        /// <summary>
        /// Chooses how to treat the body from the already parsed headers. parsePart records whether
        /// the body was consumed as text, multipart or delivery status. If it was not, or if a
        /// non-empty Content-ID is present, the body is also turned into an Attachment. So a
        /// text/html part with a Content-ID yields both bodyhtml and an attachment.
        /// </summary>
        private void ParseMimePart(C_MimePart mimePart, string[] lines)
        {

            // headers is this part's own _content, since Parse always passes this.
            SortedList<string, C_MimeProperty> headers = mimePart.Content;

            bool parsePart = false;
            bool isAttachment = false;

            if (headers.ContainsKey("content-id"))
            {
                if(!string.IsNullOrEmpty(headers["content-id"].Value))
                {
                    isAttachment = true;
                }                
            }

            // Without Content-Type and Content-ID, the body is stored as bodytext with no content
            // type, so GetBodyText reads it in _defaultEncoding, and this part needs no further
            // handling.
            if (isAttachment==false && !headers.ContainsKey(contentTypeName.ToLower()))
            {
                // RFC 822 - default is text/plain

                C_MimeProperty value = GetBodyText("bodytext", lines, null);

                headers.Add("bodytext", value);

                parsePart = true;
                return;
            }
            // This placeholder survives only when Content-Type is missing, which here can happen
            // only for a part with a Content-ID. The failed lookup then keeps image/jpg and gives
            // it a random 32-hex-digit name ending in .jpg.
            C_MimeProperty ContentType = new C_MimeProperty("Content-Type", "image/jpg");
            try
            {
                ContentType = headers[contentTypeName.ToLower()];
            }
            catch
            {
                string fileNameGuid = Guid.NewGuid().ToString("N").ToLower() + ".jpg";
                ContentType.Parameters.Add("name", fileNameGuid);
                ContentType.Parameters.Add("filename", fileNameGuid);
                ContentType.Name = fileNameGuid;
            }

            // A text part becomes body text only when no disposition mentions attachment and
            // Content-Type carries no name or filename. Otherwise parsePart stays false and the
            // part falls through to the attachment branch; text/plain; name=notes.txt, for
            // example, is kept as an attachment.
            if (ContentType.ContentTypeToLowerCase() == "text")
            {
                // A null subtype counts as plain.
                if (ContentType.ContentSubTypeToLowerCase() == "plain" | ContentType.ContentSubTypeToLowerCase() == null)
                {
                    // Any exception from GetBodyText or Add is swallowed before parsePart is set,
                    // so such a part is handled as an attachment instead.
                    try
                    {
                              
                        bool isText = true;
                        if (headers.ContainsKey("content-disposition"))
                        {
                            string cd = headers["content-disposition"].Value;
                            if (!string.IsNullOrEmpty(cd))
                            {
                                if (cd.Contains("attachment"))
                                    isText = false;
                            }
                        }
                        if (isText == true)
                        {
                            string fileName = null;
                            fileName = ContentType.Parameters.ContainsKey("name") ? ContentType.Parameters["name"] : null;

                            if (string.IsNullOrEmpty(fileName))
                                fileName = ContentType.Parameters.ContainsKey("filename") ? ContentType.Parameters["filename"] : null;

                            if (string.IsNullOrEmpty(fileName))
                            {
                                C_MimeProperty value = GetBodyText("bodytext", lines, ContentType);

                                headers.Add("bodytext", value);

                                parsePart = true;
                            }
                        }
                    }
                    catch
                    {
                    }          

                }

                // HTML follows the same rules as plain text but is stored under bodyhtml.
                if (ContentType.ContentSubTypeToLowerCase() == "html")
                {
                    try
                    {
                        bool isText = true;
                        if (headers.ContainsKey("content-disposition"))
                        {
                            string cd = headers["content-disposition"].Value;
                            if (!string.IsNullOrEmpty(cd))
                            {
                                if (cd.Contains("attachment"))
                                    isText = false;
                            }
                        }
                        if (isText == true)
                        {
                            string fileName = null;
                            fileName = ContentType.Parameters.ContainsKey("name") ? ContentType.Parameters["name"] : null;

                            if (string.IsNullOrEmpty(fileName))
                                fileName = ContentType.Parameters.ContainsKey("filename") ? ContentType.Parameters["filename"] : null;

                            if (string.IsNullOrEmpty(fileName))
                            {
                                C_MimeProperty value = GetBodyText("bodyhtml", lines, ContentType);
                                headers.Add("bodyhtml", value);
                                parsePart = true;
                            }
                        }
                    }
                    catch
                    {
                    }           
                }
            }

            // multipart/mixed
            if (ContentType.ContentTypeToLowerCase() == "multipart")
            {
                // mixed, alternative, related and report are split the same way, starting from the
                // first body line at the boundary parameter; report also hands its boundary to the
                // parent C_Mime. Any other subtype, or one without a boundary, yields no children.
                if (ContentType.ContentSubTypeToLowerCase() == "mixed")
                {
                    if(ContentType.Parameters.ContainsKey("boundary"))
                    {
                        string boundary = ContentType.Parameters["boundary"];
                        ParseBoundary(lines, boundary, mimePart.startBoundary);
                    }
                }
                if (ContentType.ContentSubTypeToLowerCase() == "alternative")
                {
                    if (ContentType.Parameters.ContainsKey("boundary"))
                    {
                        string boundary = ContentType.Parameters["boundary"];
                        ParseBoundary(lines, boundary, mimePart.startBoundary);
                    }
                }
                if (ContentType.ContentSubTypeToLowerCase() == "related")
                {
                    if (ContentType.Parameters.ContainsKey("boundary"))
                    {
                        string boundary = ContentType.Parameters["boundary"];
                        ParseBoundary(lines, boundary, mimePart.startBoundary);
                    }
                }
                if (ContentType.ContentSubTypeToLowerCase() == "report")
                {
                    if (ContentType.Parameters.ContainsKey("boundary"))
                    {
                        string boundary = ContentType.Parameters["boundary"];
                        if (_parentMime != null)
                        {
                            _parentMime.MultipartBoundary = boundary;
                        }

                        ParseBoundary(lines, boundary, mimePart.startBoundary);
                    }
                }


                // Every multipart part counts as handled, even with no children, so it never
                // becomes an attachment unless it has a Content-ID.
                parsePart = true;
            }
            #region message/delivery-status
            // A delivery-status body consists of header-style fields, so its lines are run through
            // ParseHeaderLine into this part's own _content. Where a field name repeats for
            // several recipients, only the first value is kept.
            if (ContentType.ContentTypeToLowerCase() == "message" && ContentType.ContentSubTypeToLowerCase() == "delivery-status")
            {
                try
                {
                    for (int i = mimePart.startBoundary; i < mimePart.endBoundary; i++)
                    {
                        ParseHeaderLine(lines, i);
                    }
                    string status = GetContentValue("Status");
                    string action = GetContentValue("Action");
                    // For Original-Recipient, Value would stop at the ';' after the address type,
                    // as in rfc822;address, so the full stored line is taken and handed to
                    // GetRfcEmailAddress.
                    string recipient = GetContentValue("original-recipient", true);
                    if (recipient != null)
                    {
                        recipient = C_Mime.GetRfcEmailAddress(recipient);
                    }
                    // A bounce is hard when Action is failed, or when Status is a 5.x.x code
                    // outside 5.7.x. So 5.1.1 is hard, while 5.7.1 and 4.4.7 are not.
                    bool hardDeliveryFailure = false;
                    if (!string.IsNullOrEmpty(action))
                    {
                        action = action.ToLower();
                        if (action == "failed")
                        {
                            hardDeliveryFailure = true;
                        }
                    }

                    if (!hardDeliveryFailure && !string.IsNullOrEmpty(status))
                    {
                        if (status.Trim().StartsWith("5.") && !status.Trim().StartsWith("5.7."))
                        {
                            hardDeliveryFailure = true;
                        }
                    }
                    // Soft failures and reports without an Original-Recipient leave the parent
                    // untouched.
                    if (hardDeliveryFailure && _parentMime != null && !string.IsNullOrEmpty(recipient))
                    {
                        _parentMime.ReturnBackEmail = recipient;
                    }

                    parsePart = true;
                }
                catch
                {
                }
            }
            #endregion message/delivery-status
            // Reached for parts not consumed above or carrying a Content-ID. Any exception inside
            // is swallowed by the outer catch.
            if (!parsePart | isAttachment==true)
            {
                try
                {
                    // We have content
                    string mimeType = null;
                    string fileName = null;

                    string contentId = null;


                    string contentTransferEncodingStr = null;

                    if (mimePart.Content != null)
                    {
                        if (mimePart.Content.ContainsKey("content-id"))
                        {

                            contentId = mimePart.Content["content-id"].Value;
                            
                        }
                        if (mimePart.Content.ContainsKey("content-transfer-encoding"))
                        {
                            // Lowercasing and removing spaces lets values such as BASE64 match the
                            // literal names in ContentTransferDecoding.
                            contentTransferEncodingStr = mimePart.Content["content-transfer-encoding"].Value.ToLower().Replace(" ","");
                        }
                    }
                    if (contentId != null)
                    {
                        // The angle brackets are removed, so <abc@host> becomes abc@host.
                        contentId = contentId.Trim('<', '>');
                    }
                    try
                    {

                        try
                        {
                            // If the name lookup fails, the catch leaves fileName null.
                            fileName = ContentType.Parameters["name"];
                        }
                        catch
                        {
                        }

                        // The MIME type comes from the header value, or is guessed from the file
                        // name by C_MimeType when the value is empty. When mimeType stays null, no
                        // attachment is built.
                        if (string.IsNullOrEmpty(ContentType.Value))
                        {
                            mimeType = C_MimeType.GetMIMEType(fileName);
                        }
                        else
                        {
                            mimeType = ContentType.Value;
                        }

                    }
                    catch { }
                    if (mimeType != null)
                    {
                        string result = null;
                        // Lines are joined with CRLF; base64 decoding ignores the line breaks and
                        // other encodings keep them.
                        result = string.Join("\r\n", lines, startBoundary, endBoundary - startBoundary);
                        // ContentTransferDecoding returns null when the part names no transfer
                        // encoding; the raw text is then encoded with the part's encoding or
                        // Encoding.Default. An unknown encoding name, or base64 that fails to
                        // decode, throws, and the outer catch drops the attachment.
                        _attachmentContent = ContentTransferDecoding(contentTransferEncodingStr, ContentType.PropertyEncoding, ref result);
                        if (_attachmentContent == null)
                        {
                            _attachmentContent = (ContentType.PropertyEncoding ?? Encoding.Default).GetBytes(result);
                        }

                        // The decoded bytes back the Attachment's content stream, so
                        // ContentStream.Length below is the decoded size.
                        MemoryStream memoryStream = new MemoryStream(_attachmentContent);
                        _attachment = new Attachment(memoryStream, fileName, ContentType.Value);;
                        if (contentId != null)
                        {
                            _attachment.ContentId = contentId;
                        }

                        // The Content-ID read here is written back in the finally block, whatever
                        // the disposition and name settings do to it.
                        string oldId = null;
                        try
                        {
                            oldId = _attachment.ContentId;

                        }
                        catch
                        {

                        }
                        try
                        {
                            
                                try
                                {
                                // GetAttachmentFileName checks Content-Disposition before
                                // Content-Type. The encoded result is written both as FileName and
                                // as the filename* parameter.
                                string attachmentFileName = GetAttachmentFileName(this);
                                _attachment.ContentDisposition.Size = _attachment.ContentStream.Length; ;
                                _attachment.NameEncoding = Encoding.UTF8;
                                _attachment.ContentDisposition.FileName = C_Mime.FileNameEncoded(attachmentFileName);
                                _attachment.ContentDisposition.Parameters["filename*"] = C_Mime.FileNameEncoded(attachmentFileName);
                                }
                                catch
                                {

                                }
                        }
                        finally
                        {
                            try
                            {
                                if (_attachment != null)
                                {
                                    _attachment.ContentId = oldId;
                                }
                            }
                            catch
                            {

                            }
                        }
                        try
                        {
                            // Three signals make the part inline: a Content-Type whose type begins
                            // with inline, an image with a Content-ID that produced no body, or a
                            // disposition mentioning inline. An attachment disposition then
                            // cancels them. For example, image/png with a Content-ID and no
                            // disposition ends inline, while the same part with
                            // Content-Disposition: attachment does not.
                            bool inLine = false;
                            if (Content.ContainsKey("content-type"))
                            {
                                if (Content["content-type"].ContentTypeToLowerCase().StartsWith("inline"))
                                {
                                    inLine = true;
                                }
                            }
                            if(Content.ContainsKey("content-id"))
                            {                                
                                if (!parsePart)
                                {
                                    if (ContentType.ContentTypeToLowerCase() == "image")
                                    {
                                        inLine = true;
                                    }

                                }
                            }
                            if (Content.ContainsKey("content-disposition"))
                            {
                                string cd = GetContentValue("content-disposition");
                                if (!string.IsNullOrEmpty(cd))
                                {
                                    cd = cd.ToLower();
                                    if (cd.Contains("inline"))
                                        inLine = true;

                                }
                            }
                            
                            try
                            {
                                // Checked last so that an explicit attachment disposition
                                // overrides every inline signal above.
                                string cd = GetContentValue("content-disposition");
                                if (cd != null)
                                {
                                    cd = cd.ToLower();
                                    if (cd.Contains("attachment"))
                                    {
                                        inLine = false;
                                    }
                                }
                            }
                            catch
                            {

                            }
                            _attachment.ContentDisposition.Inline = inLine;
                            if (inLine)
                            {
                                try
                                {
                                    _attachment.ContentDisposition.DispositionType = "inline";
                                    _attachment.ContentDisposition.Inline = true;
                                }
                                catch
                                {

                                }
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
            }
        }

        /// <summary>
        /// Turns body text into bytes according to the transfer encoding. Base64 is decoded to raw
        /// bytes. Quoted-printable is decoded to text in the given encoding and encoded back with
        /// it, and that text is also written back through the ref argument. 7bit, 8bit and binary
        /// are simply encoded with the given encoding. Returns null when the encoding name is null
        /// or empty; any other unrecognised name, or base64 that fails to decode, leaves processed
        /// false and throws.
        /// </summary>
        public byte[] ContentTransferDecoding(string contentTransferEncodingStr, Encoding _currentEncoding, ref string attachmentContent)
        {
            byte[] result = null;
            bool processed = false;
            if (!string.IsNullOrEmpty(contentTransferEncodingStr))
            {
                #region base64

                if (contentTransferEncodingStr == "base64")
                {
                    try
                    {
                        result = Convert.FromBase64String(attachmentContent);
                        processed = true;
                    }
                    catch 
                    {
                        // Dos't seem to be base64 encoded               
                    }
                }
                #endregion
                #region quoted-printable

                if (contentTransferEncodingStr == "quoted-printable")
                {
                    attachmentContent = C_QuotedPrintable.DecodeQuotedPrintable(attachmentContent, _currentEncoding);
                    result = _currentEncoding.GetBytes(attachmentContent);
                    processed = true;
                }
                #endregion
                #region 7bit
                if (contentTransferEncodingStr == "7bit")
                {
                    result = _currentEncoding.GetBytes(attachmentContent);
                    processed = true;
                }
                #endregion
                #region 8bit                
                if (contentTransferEncodingStr == "8bit")
                {

                    result = _currentEncoding.GetBytes(attachmentContent);
                    processed = true;
                }
                #endregion
                #region binary                
                if (contentTransferEncodingStr == "binary")
                {
                    result = _currentEncoding.GetBytes(attachmentContent);
                    processed = true;
                }
                #endregion
                
                if (!processed)
                {                 
                    throw new Exception("Unknow data encoding");                    
                }
            }
            return result;
        }

        /// <summary>
        /// Only this part's own Attachment is released; parts in MimeParts need their own Dispose
        /// calls.
        /// </summary>
        public void Dispose()
        {
            if(_attachment!=null)
            {
                _attachment.Dispose();
            }
            try
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
            }
            catch
            {
            }
        }

        private C_MimeProperty GetBodyText(string propertyName, string[] lines, C_MimeProperty contentType)
        { 

            // CurrentEncoding and CharSet are set only here, so they stay null for parts that
            // never produced body text.
            _charSet = GetContentEncoding(contentType);
            _currentEncoding = _charSet;
            if (_charSet == null)
            {
                _currentEncoding = _defaultEncoding;
            }

            bool processed = false;

            string contentTransferEncodingStr = null;
            if(Content.ContainsKey("content-transfer-encoding"))
            {
                contentTransferEncodingStr = Content["content-transfer-encoding"].Value.ToLower().Replace(" ","");
                if (contentTransferEncodingStr == "7bit")
                {
                    processed = true;
                }
                if (contentTransferEncodingStr == "8bit")
                {
                    processed = true;
                }
            }

            C_MimeProperty result = null;
            // Encoding defines no == operator, so this is a reference comparison between the two
            // objects.
            if(_currentEncoding != _defaultEncoding)
            {
                string[] _lines= this._currentEncoding.GetString(_parentMime.MessageSource).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                
                result = new C_MimeProperty(propertyName, string.Join("\r\n", _lines, startBoundary, lenghtBoundary));
            }
            else
            { 
            result = new C_MimeProperty(propertyName, string.Join("\r\n", lines, startBoundary, lenghtBoundary));
            }

            if(!string.IsNullOrEmpty(contentTransferEncodingStr))
            {
                #region base64

                // Decoded base64 bytes are read with the part's charset, or with Encoding.Default
                // when none resolved. Input that does not decode keeps the undecoded text.
                if (contentTransferEncodingStr == "base64")
                {
                    try
                    {
                        byte[] base64 = Convert.FromBase64String(result.Value);
                        if (_charSet == null)
                        {
                            result.Value = Encoding.Default.GetString(base64);
                        }
                        else
                        {
                            result.Value = _currentEncoding.GetString(base64);
                        }
                        processed = true;
                    }
                    catch        
                    {
                        // Dos't seem to be base64 encoded               
                    }
                }
                #endregion
                #region quoted-printable

                // Without a charset, _currentEncoding is _defaultEncoding, so the quoted-printable
                // bytes are then read in the default encoding.
                if (contentTransferEncodingStr == "quoted-printable")
                {
                    if (_charSet != null)
                    {
                        result.Value = C_QuotedPrintable.DecodeQuotedPrintable(result.Value, _charSet);
                    }
                    else
                    {
                        result.Value = C_QuotedPrintable.DecodeQuotedPrintable(result.Value, _currentEncoding);
                    }
                    processed = true;
                }
                #endregion
                #region 7bit
                if (contentTransferEncodingStr == "7bit")
                {
                    processed = true;
                }
                #endregion
                #region 8bit                
                if (contentTransferEncodingStr == "8bit")
                {
                    processed = true;
                }
                #endregion
                #region binary                
                if (contentTransferEncodingStr == "binary")
                {
                    processed = true;
                }
                #endregion
            }
            else
            {
                // With no transfer encoding, text decoded in the default encoding is turned back
                // into bytes and read again in the part's charset, unless it was already read in
                // that charset above.
                if (_charSet != null && _charSet != _defaultEncoding && _currentEncoding == _defaultEncoding)
                {
                    byte[] attachmentContent = _defaultEncoding.GetBytes(result.Value);
                    result.Value = _charSet.GetString(attachmentContent);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the charset parameter to an Encoding, for example utf-8 to UTF-8. A missing content
        /// type or parameter, or a name GetEncoding does not know, gives null.
        /// </summary>
        private static Encoding GetContentEncoding(C_MimeProperty contentType)
        {
            Encoding chartSet = null;
            if (contentType != null)
            {
                if (contentType.Parameters.ContainsKey("charset"))
                {
                    try
                    {
                        chartSet = Encoding.GetEncoding(contentType.Parameters["charset"]);
                    }
                    catch
                    {
                    }
                }
            }
            return chartSet;
        }

        #endregion

        #region Method ParseBoundary

        /// <summary>
        /// Filled by ParseHeaderLine; DateReceived takes the latest date from it.
        /// </summary>
        public List<C_MimeProperty> Received
        {
            get
            {
                return this._received;
            }
            set
            {
                _received = value;
            }
        }

        public Encoding CurrentEncoding
        {
            get
            {
                return _currentEncoding;
            }
        }

        public Encoding CharSet
        {
            get
            {
                return _charSet;
            }
        }

        /// <summary>
        /// Parses boundary mime entries.
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="boundary"></param>
        /// <param name="fromLineIndex"></param>
        private void ParseBoundary(string[] lines,string boundary,int fromLineIndex)
        {       

            // A part opens on a line equal to --boundary, and the body closes on --boundary--;
            // quotes around the parameter are removed first. Both comparisons are exact, so a
            // delimiter line with trailing spaces is not recognised.
            string mimeBoundaryBegin = "--" + boundary.Trim('"');
            string mimeBoundaryEnd   = mimeBoundaryBegin + "--";
            // This part's body-range fields are overwritten here and used as the current child's
            // range; after the scan they hold the last child's range.
            startBoundary            = -1;
            endBoundary              = -1;
            lenghtBoundary           = 0;

            for (int i = fromLineIndex; i < lines.Length; i++)
            {
                if (startBoundary >= 0)
                {
                    // Find entry boundary end
                    if (lines[i] == mimeBoundaryEnd)
                    {
                        endBoundary = i;
                        break;
                    }

                    else if (lines[i] == mimeBoundaryBegin)
                    {
                        // The next opening delimiter ends the open part: the child is built, and i
                        // is stepped back one line so the next iteration sees that delimiter again
                        // and opens the following part. Delimiters at 10 and 14 with the closing
                        // one at 17 give children covering 11 to 13 and 15 to 16.
                        endBoundary         = i;
                        int _fromLineIndex  = i;
                        DoBoundary(lines);
                        i                   = _fromLineIndex - 1;
                        endBoundary         = -1;
                        startBoundary       = -1;
                        lenghtBoundary      = 0;
                    }
                    lenghtBoundary++;
                }

                if (startBoundary < 0 && lines[i] == mimeBoundaryBegin)
                {
                    startBoundary = i + 1;
                }
            }


            
            // The closing delimiter leaves the final range for this call. Without a closing line,
            // endBoundary is still -1 and the last part is not created.
            DoBoundary(lines);
        }

        /// <summary>
        /// Parses MIME boundary.
        /// </summary>
        /// <param name="lines"></param>
        private void DoBoundary(string[] lines)
        {
            // A child is created only for a non-empty range and parses its own headers from
            // startBoundary, so two adjacent delimiter lines produce no part.
            if (startBoundary >= 0 && endBoundary > startBoundary)
            {
                C_MimePart mime = new C_MimePart(_parentMime,lines, startBoundary, endBoundary, this._defaultEncoding);
                _mimeParts.Add(mime);
                
            }
        }

        #endregion

        #region Method ParseHeaderLine

        public int EndHeadLineNumber
        {
            get { return _endHeadLineNumber; }
        }

        /// <summary>
        /// Starts from the Date header, or from the current time when Date is missing or
        /// unparsable, and moves to any later Received date. A Date of 10:00 with Received dates of
        /// 10:02 and 09:59 gives 10:02.
        /// </summary>
        public DateTime DateReceived
        {
            get
            {
                DateTime result = DateTime.Now;
                try
                {
                    result = DateTime.Parse(_content["date"].Value);
                }
                catch
                {

                }
                foreach (C_MimeProperty received in this.Received)
                {
                    if (received.ReceivedDate > result)
                    {
                        result = received.ReceivedDate;
                    }
                }                
                return result;
            }
        }
        /// <summary>
        /// Handles one line of the header block and returns false only at a blank line or a null
        /// entry. A line starting with a tab or space is folded into _headerLine and nothing else
        /// happens. An unfolded line replaces _headerLine, and the previously buffered header is
        /// parsed. A blank line parses the buffer and clears it. Every exception is swallowed, so a
        /// malformed header is dropped without stopping the scan.
        /// </summary>
        private bool ParseHeaderLine(string[] lines, int lineNumber)
        {           

            bool isEndOfHeaders = false;
            try
            {
                if (lines[lineNumber] == null)
                {
                    // A null entry returns before the buffer is parsed or cleared.
                    return false;
                }
                if (string.IsNullOrEmpty(lines[lineNumber].Trim()))
                {
                    isEndOfHeaders = true;
                }
                bool isMultiline = false;
                string content = _headerLine;

                if (!isEndOfHeaders)
                {
                    if (lines[lineNumber].StartsWith("\t")
                        | lines[lineNumber].StartsWith(" ")
                        )
                    {
                        bool isBase64Line = false;
                        try
                        {
                            // When buffered text ending in ?= is followed by a folded line
                            // starting with =?, the two are joined with no space between them;
                            // other folds are joined with a single space.
                            if ((lines[lineNumber].StartsWith("\t=?")
                                | lines[lineNumber].StartsWith(" =?")
                                )
                                && _headerLine.EndsWith("?=")
                                )
                            {
                                isBase64Line = true;
                            }
                            if (isBase64Line)
                            {
                                // base64 line
                                _headerLine += lines[lineNumber].TrimStart('\t', ' ');
                            }
                            else
                            {
                                _headerLine = _headerLine + " " + lines[lineNumber].TrimStart('\t', ' ');
                            }
                        }
                        catch
                        {

                        }
                        return true;
                    }
                    else
                    {
                        string tempLine = _headerLine;
                        _headerLine = lines[lineNumber];
                        // The first header of a block has nothing buffered before it, so nothing
                        // is parsed yet.
                        if (string.IsNullOrEmpty(tempLine))
                            return true;
                        content = tempLine;
                    }
                }

                string propertyName = null;
                string value = null;

                // Buffered text that itself starts with whitespace continues the last stored
                // header, whose name is reused.
                if (content != null
                    && (content.StartsWith("\t")
                        | content.StartsWith(" ")
                        )
                    && _lastMimeProperty != null
                )
                {
                    isMultiline = true;
                    propertyName = _lastMimeProperty.Name;
                    value = content.Substring(1);
                }
                else if (content != null)
                {
                    int pos = content.IndexOf(':');
                    if (pos >= 0)
                    {
                        propertyName = content.Substring(0, pos);

                        value = content.Substring(pos + 1).TrimStart(' ', '\t');
                    }
                }

                // Except for Subject, the value stops at the first ';', so Content-Type:
                // text/plain; charset=utf-8 gives text/plain. The parameters come from the
                // ';'-separated pieces after the first.
                if (propertyName != null && propertyName.ToLower() != "subject")
                {
                    int pos = value.IndexOf(';');
                    if (pos >= 0)
                    {
                        value = value.Substring(0, pos);
                    }
                }
                string[] parameterLines = new string[] { };
                if (content != null)
                {
                    // Piece 0 is the name and value, which is why parameter parsing starts at
                    // index 1.
                    parameterLines = content.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                    
                }
                for (int p = 0; p < parameterLines.Length; p++)
                {
                    // Leading tabs and spaces are removed so parameter names compare without
                    // indentation.
                    parameterLines[p] = parameterLines[p].TrimStart('\t', ' ');
                }


                string propertyNameToLower = null;
                if (propertyName != null)
                {

                    propertyNameToLower = propertyName.ToLower();
                    headPart = new C_MimeProperty(propertyNameToLower, value);
                    // FullValue is assigned the whole buffered header line, name included, which
                    // GetContentValue returns when fullValue is requested.
                    headPart.FullValue = content;
                    
                    // Parse parameters.
                    for (int i = 1; i < parameterLines.Length; i++)
                    {                        
                        try
                        {
                            this.ParseParam(headPart, parameterLines[i]);
                        }
                        catch
                        {
                        }
                    }
                }
                // Add value to last value parameter, this way we can handle multiline parameters.
                if (isMultiline)
                {
                    // If the previous text ended with ';', the folded text is appended to
                    // FullValue on a new line and every piece is parsed as a parameter. Otherwise
                    // the text extends the value, and a new C_MimeProperty built from name and
                    // value recomputes both Value and FullValue.
                    if (this._lineEndIsSeparator)
                    {
                        _lastMimeProperty.FullValue = _lastMimeProperty.FullValue + "\r\n" + headPart.Value;

                        foreach (string parameterLine in parameterLines)
                        {
                            ParseParam(_lastMimeProperty, parameterLine);
                        }
                    }
                    else
                    {
                        _lastMimeProperty.Value +=  headPart.Value;

                        C_MimeProperty decodeHeader = new C_MimeProperty(_lastMimeProperty.Name, _lastMimeProperty.Value);

                        _lastMimeProperty.FullValue = decodeHeader.FullValue;
                        _lastMimeProperty.Value = decodeHeader.Value;
                    }
                }
                else
                {

                    // Multivalued headers
                    try
                    {
                        // A line without ':' has a null name: the ContainsKey lookup then throws,
                        // and the catch skips it without updating _lastMimeProperty.
                        if (propertyNameToLower == "received")
                        {
                            this.Received.Add(headPart);
                        }
                        if(!_content.ContainsKey(propertyNameToLower))
                        {
                            _content.Add(propertyNameToLower, headPart);
                        }

                        _lastMimeProperty = headPart;
                    }
                    catch 
                    {
                    }

                    if (propertyName != null)
                    {
                        if (propertyName.ToLower() == contentTypeName.ToLower() | propertyName.ToLower() == contentDispositionTypeName.ToLower())
                        {
                            for (int i = 1; i < parameterLines.Length; i++)
                            {
                                try
                                {
                                    ParseParam(headPart, parameterLines[i]);
                                }
                                catch 
                                {
                                }
                            }
                        }
                    }

                }

                if (content != null)
                {
                    // Trailing whitespace is ignored. An empty line throws on index -1 and counts
                    // as not ending in ';'.
                    string trimmedContent = content.TrimEnd();
                    try
                    {
                        this._lineEndIsSeparator = trimmedContent[trimmedContent.Length - 1] == ';';
                    }
                    catch
                    {
                        _lineEndIsSeparator = false;
                    }
                }
                else
                {
                    _lineEndIsSeparator = false;
                }
            }
            catch 
            {
            }

            if (isEndOfHeaders)
            {
                _headerLine = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses one ';'-separated header piece into headPart.Parameters after DecodeValue has
        /// processed it. A piece with '=' is split at its first '=' into a lowercased, trimmed name
        /// and a value with quotes removed. A piece without '=' is read as a date, which is how the
        /// date after the ';' of a Received header reaches ReceivedDate and the date parameter.
        /// </summary>
        private void ParseParam(C_MimeProperty headPart, string value)
        {
            try
            {
                Encoding enc = Encoding.Default;
                try
                {
                    value = C_MimeProperty.DecodeValue(value, ref enc);
                }
                catch
                {
                }



                foreach (string parameterVal in value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {

                    string[] args = null;
                    int equalIndex = value.IndexOf("=");

                    if (equalIndex >= 0)
                    {
                        args = new string[2];
                        args[0] = value.Substring(0, equalIndex);
                        args[1] = value.Substring(equalIndex + 1);
                    }

                    if (args != null)
                    {
                        if (args.Length >= 2)
                        {
                            // Splitting at the first '=' keeps later '=' signs in the boundary,
                            // and only quotes and tabs are trimmed, so boundary="=_Part_1" stores
                            // =_Part_1.
                            if (args[0].ToLower().Trim(' ', ';', '\t') == "boundary")
                            {
                                string boundary = args[1].Trim('"', '\t');
                                for (int a = 2; a < args.Length; a++)
                                {
                                    // There was = signs in boundary.
                                    boundary += "=" + args[a];
                                }
                                try
                                {                                    
                                    headPart.Parameters.Add("boundary", boundary);
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                try                                
                                {
                                    if (!string.IsNullOrEmpty(args[0]))
                                    {
                                        headPart.Parameters.Add(args[0].ToLower().Trim('"', ' ', ';', '\t'), args[1].Trim('"', ' ', ';', '\t'));
                                    }
                                }
                                catch
                                {
                                }
                            }
                            continue;
                        }
                    }

                    string parameterLine = null;

                    // This is a date value. Seems like Outlook parses date as one parameter.
                    try
                    {
                        parameterLine = parameterVal.Trim();
                        if (!string.IsNullOrEmpty(parameterLine))
                        {
                            // A trailing comment in parentheses, such as " (UTC)", is cut off
                            // before parsing.
                            if (parameterLine.IndexOf(" (") >= 0)
                            {
                                parameterLine = parameterLine.Substring(0, parameterLine.IndexOf(" ("));
                            }

                            DateTime dt = DateTime.Now;

                            try
                            {
                                // DateTime.Parse uses the current culture; if both attempts fail,
                                // the catch ignores the piece.
                                dt = DateTime.Parse(parameterLine);
                            }
                            catch
                            {
                                // Retry without the last four characters.
                                parameterLine = parameterLine.Substring(0, parameterLine.Length - 4);
                                dt = DateTime.Parse(parameterLine);
                            }

                            // ReceivedDate only moves forward, so it keeps the latest date seen
                            // for the header, while the date parameter holds the last one parsed.
                            if (headPart.Name.ToLower() == "received" && headPart.ReceivedDate < dt)
                            {
                                headPart.ReceivedDate = dt;
                            }
                            if (!headPart.Parameters.ContainsKey("date"))
                            {
                                headPart.Parameters.Add("date", parameterLine);
                            }
                            else
                            {
                                headPart.Parameters["date"] = parameterLine;
                            }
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

        }
        /// <summary>
        /// Gets MIME part content.
        /// </summary>        
        public SortedList<string, C_MimeProperty> Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }

        /// <summary>
        /// Gets MIME parts.
        /// </summary>
        public List<C_MimePart> MimeParts
        {
            get { return _mimeParts; }
            set
            {
                _mimeParts = value;
            }
        }
        #endregion

        #region static Method GetAttachmentFileName
        /// <summary>
        /// Takes the first name present among Content-Disposition filename, Content-Disposition
        /// name, Content-Type filename and Content-Type name. It passes that name through
        /// C_Mime.GetEncodedFileName, keeping the raw name if the call throws, and returns null
        /// when no name exists.
        /// </summary>
        public static string GetAttachmentFileName(C_MimePart mimePart)
        {
            string fileName = null;
            try
            {
                if (mimePart.Content.ContainsKey("content-disposition"))
                {
                    if (mimePart.Content["content-disposition"].Parameters.ContainsKey("filename"))
                    {
                        fileName = mimePart.Content["content-disposition"].Parameters["filename"];
                    }
                    else if (mimePart.Content["content-disposition"].Parameters.ContainsKey("name"))
                    {
                        fileName = mimePart.Content["content-disposition"].Parameters["name"];
                    }
                }
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(fileName))
            {
                try
                {
                    if (mimePart.Content.ContainsKey("content-type"))
                    {
                        if (mimePart.Content["content-type"].Parameters.ContainsKey("filename"))
                        {
                            fileName = mimePart.Content["content-type"].Parameters["filename"];
                        }
                        else if (mimePart.Content["content-type"].Parameters.ContainsKey("name"))
                        {
                            fileName = mimePart.Content["content-type"].Parameters["name"];
                        }
                    }
                }
                catch
                {
                }
            }
            if(fileName!= null)
            {
                try
                {
                    fileName = C_Mime.GetEncodedFileName(fileName);
                }
                catch
                {

                }
            }
            return fileName;
        }
        #endregion
        #region Method GetContentValue

        /// <summary>
        /// Gets content element value.
        /// </summary>
        /// <param name="contentName">Content element name.</param>
        /// <returns></returns>
        public string GetContentValue(string contentName, bool fullValue=false)
        {
            string contentValue = null;

            if(contentName!=null)
            {
                // Lookup is case-insensitive because stored names are lowercased too. Value is the
                // text before the first ';' (the whole text for Subject), while fullValue returns
                // the stored FullValue. A null argument or a missing name gives null.
                contentName = contentName.ToLower();

                if (_content.ContainsKey(contentName))
                {
                    if (fullValue == true)
                    {
                        return _content[contentName].FullValue;
                    }
                    contentValue = _content[contentName].Value;
                }
            }

            return contentValue;
        }        
        #endregion
        




    }
}

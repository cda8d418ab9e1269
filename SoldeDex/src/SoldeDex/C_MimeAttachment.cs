/*
 * Converts MimeKit body parts into System.Net.Mail Attachment objects and trims MimeKit messages
 * in place. The constructor decodes one entity into a memory stream wrapped by an Attachment, and
 * the two static getters apply it to a message's inline parts or its attachments.
 * DeleteUnusedInlineAttachments rewrites inline parts' disposition headers and removes those whose
 * Content-Id appears in neither body. DeleteUnusedParts can drop an HTML part when only plain text
 * is wanted. Both trimming methods swallow errors and return the same message object, or null for
 * null input.
 */
using System.Net.Mail;
using System.Net.Mime;
using MimeKit;
using MimeKit.Encodings;
using MimeKit.IO;
using MimeKit.IO.Filters;
using MimeKit.Tnef;
using System;

using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace SoldeDex
{
    /// <summary>
    /// Each instance wraps one Attachment built at construction; the Attachment and its memory
    /// stream are handed out, not disposed here.
    /// </summary>
    public class C_MimeAttachment
    {
        private Attachment _attachment;
        /// <summary>
        /// The entity must be a MessagePart or a MimePart; any other entity, such as a Multipart,
        /// fails the cast below with InvalidCastException.
        /// </summary>
        public C_MimeAttachment(MimeEntity mimeEntity)
        {
            MemoryStream memory = new MemoryStream();

            memory.Position = 0;

            _attachment = new Attachment(memory, new System.Net.Mime.ContentType(mimeEntity.ContentType.MimeType));

            // A message/rfc822 part is written out whole, headers included; other parts are
            // decoded, so the stream holds raw bytes rather than base64 or quoted-printable text.
            if (mimeEntity is MessagePart messagePart)
                messagePart.Message.WriteTo(_attachment.ContentStream);
            else
                ((MimePart)mimeEntity).Content.DecodeTo(_attachment.ContentStream);

            // Rewind after writing; otherwise readers of the attachment would start at the end and
            // get no data.
            _attachment.ContentStream.Position = 0;

            _attachment.Name = mimeEntity.ContentType.Name;

            _attachment.ContentId = mimeEntity.ContentId;

            bool isInline = false;
            if (mimeEntity.ContentType != null)
            {
                // Inline status comes from a disposition-type parameter on the Content-Type
                // header, compared case-sensitively with "inline"; any other value, including
                // null, leaves the part not inline.
                isInline = string.Compare(mimeEntity.ContentType.Parameters["disposition-type"], "inline") == 0;
                _attachment.ContentDisposition.FileName = mimeEntity.ContentType.Parameters["filename"];
            }

            _attachment.ContentDisposition.Inline = isInline;
        }

        public Attachment Attachment
        {
            get => _attachment;
        }

        public static List<Attachment> GetInlineAttachmens(MimeMessage mimeMessage)
        {
            List<Attachment> inlineAttachments = new List<Attachment>();
            foreach (MimeEntity mimeEntity in mimeMessage.BodyParts)
            {
                // && binds more loosely than |, so this reads ContentType != null &&
                // (Content-Disposition == "inline" | Disposition-Type == "inline"), with both
                // tests case-sensitive. BodyParts yields the non-multipart parts from every
                // nesting level.
                if (mimeEntity.ContentType != null && mimeEntity.ContentType.Parameters["Content-Disposition"] == "inline" | mimeEntity.ContentType.Parameters["Disposition-Type"] == "inline")
                {
                    C_MimeAttachment attachment = new C_MimeAttachment(mimeEntity);
                    inlineAttachments.Add(attachment.Attachment);
                }
            }
            return inlineAttachments;
        }



        public static List<Attachment> GetAttachmens(MimeMessage mimeMessage)
        {
            List<Attachment> attachments = new List<Attachment>();
            // MimeMessage.Attachments lists the parts MimeKit treats as attachments; each one with
            // a Content-Type becomes a new Attachment.
            foreach (MimeEntity mimeEntity in mimeMessage.Attachments)
            {
                if (mimeEntity.ContentType != null)
                {
                    C_MimeAttachment attachment = new C_MimeAttachment(mimeEntity);
                    attachments.Add(attachment.Attachment);
                }
            }
            return attachments;
        }

        public static MimeMessage DeleteUnusedInlineAttachments(MimeMessage mimeMessage)
        {
            if (mimeMessage == null)
                return null;

            try
            {
                // Both bodies are read once before the loop; a null body never matches, because
                // null >= 0 is false for the lifted comparison below.
                var textBody = mimeMessage.TextBody;
                var htmlBody = mimeMessage.HtmlBody;
                List<MimeEntity> deleteList = new List<MimeEntity>();


                foreach (MimeEntity mimeEntity in mimeMessage.BodyParts)
                {
                    try
                    {
                        // Same precedence as in GetInlineAttachmens, but here both comparisons
                        // ignore case.
                        if (mimeEntity.ContentType != null && string.Compare(mimeEntity.ContentType.Parameters["Content-Disposition"], "inline", StringComparison.CurrentCultureIgnoreCase) == 0 | string.Compare(mimeEntity.ContentType.Parameters["disposition-type"], "inline", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            try
                            {
                                //To prevent content-disposition duplications in outlook email client use ContentDisposition property
                                mimeEntity.ContentDisposition = new MimeKit.ContentDisposition("inline");
                                // A failure adding the filename is ignored so that the two
                                // removals below still run and those parameters leave the
                                // Content-Type header.
                                try
                                {
                                    mimeEntity.ContentDisposition.Parameters.Add("filename", mimeEntity.ContentType.Parameters["filename"]);
                                }
                                catch { }
                                mimeEntity.ContentType.Parameters.Remove("filename");
                                mimeEntity.ContentType.Parameters.Remove("Content-Disposition");
                            }
                            catch
                            {
                            }

                            // Parts without a Content-Id are never scheduled for deletion,
                            // whatever the bodies contain.
                            string cid = mimeEntity.ContentId;
                            
                            if(!string.IsNullOrEmpty(cid))
                            {
                                bool used = false;
                                // "used" means the cid was found, so the part is
                                // kept. The match is a plain substring test, so one cid contained
                                // in another also counts as used.
                                if (htmlBody?.IndexOf(cid, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    used = true;

                                if (textBody?.IndexOf(cid, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    used = true;

                                if (!used)
                                    deleteList.Add(mimeEntity);
                            }    
                            
                        }
                    }
                    catch { }
                }


                // Removal works at a fixed depth: for each multipart child of the root, doomed
                // parts are removed from its multipart grandchildren and from the child itself.
                // Example: mixed > alternative > related > image removes the image from the
                // related part. Parts directly under the root or nested deeper stay, and Remove
                // returns false for entities that are not direct children.
                Multipart mainMultipart = mimeMessage.Body as Multipart;
                if (mainMultipart != null)
                {
                    try
                    {
                        foreach (MimeEntity mimeEntity in mainMultipart)
                        {
                            Multipart multipart = mimeEntity as Multipart;
                            if (multipart != null)
                            {
                                foreach (MimeEntity mimeEntityLevel2 in multipart)
                                {
                                    Multipart multipartLevel2 = mimeEntityLevel2 as Multipart;
                                    if (multipartLevel2 != null)
                                    {
                                        foreach (MimeEntity deleteMimeEntity in deleteList)
                                        {
                                            multipartLevel2.Remove(deleteMimeEntity);
                                        }
                                    }
                                    else
                                    {
                                        foreach (MimeEntity deleteMimeEntity in deleteList)
                                        {
                                            multipart.Remove(deleteMimeEntity);
                                        }
                                    }

                                }

                                foreach (MimeEntity deleteMimeEntity in deleteList)
                                {
                                    try
                                    {
                                        multipart.Remove(deleteMimeEntity);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    catch { }

                }

            }
            catch
            { }

            return mimeMessage;

        }

        /// <summary>
        /// With plainTextOnly false the message is returned unchanged.
        /// </summary>
        public static MimeMessage DeleteUnusedParts(MimeMessage mimeMessage, bool plainTextOnly)
        {
            if (mimeMessage == null)
                return null;

            try
            {

                if (plainTextOnly)
                {
                    // Deferred query, evaluated again by Count and by each FirstOrDefault call; a
                    // part with a null ContentType throws there, and the outer catch absorbs it.
                    var itemsDelete = mimeMessage.BodyParts.Where(item => item.ContentType.MimeType == "text/html");
                    if (itemsDelete.Count() > 0)
                    {
                        // A body that is not a Multipart makes this foreach throw on null, which
                        // the catch absorbs, leaving the message as it was.
                        foreach (MimeEntity mimeEntity in mimeMessage.Body as Multipart)
                        {
                            Multipart multipart = mimeEntity as Multipart;
                            if (multipart != null)
                            {
                                foreach (MimeEntity mimeEntityLevel2 in multipart)
                                {
                                    Multipart multipartLevel2 = mimeEntityLevel2 as Multipart;
                                    if (multipartLevel2 != null)
                                    {
                                        // Only the first text/html part is targeted, and only
                                        // inside multiparts two levels under the root. For
                                        // example, mixed > mixed > alternative loses its HTML
                                        // child, while a flat multipart/alternative root keeps its
                                        // HTML part.
                                        multipartLevel2.Remove(itemsDelete.FirstOrDefault());
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            { }

            return mimeMessage;

        }


    }
}

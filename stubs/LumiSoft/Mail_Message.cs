// Stand-in for LumiSoft.Net's parsed mail message and MIME entity types (an outside library no
// registry serves): the members the mail code calls, handing the parsing on to MimeKit.
using System;
using System.Collections.Generic;
using System.Linq;
using LumiSoft.Net.MIME;

namespace LumiSoft.Net.Mail
{
    /// <summary>
    /// Wraps MimeKit objects in the LumiSoft-shaped message, entity and header types the mail code
    /// calls; each member reads straight through to the wrapped MimeKit value.
    /// </summary>
    public class Mail_Message
    {
        MimeKit.MimeMessage _message;

        public Mail_Message(MimeKit.MimeMessage message)
        {
            _message = message;
        }

        public DateTime Date
        {
            get { return _message.Date.DateTime; }
        }

        public MIME_Entity[] Attachments
        {
            get { return _message.Attachments.Select(a => new MIME_Entity(a)).ToArray(); }
        }
    }
}

namespace LumiSoft.Net.MIME
{
    public class MIME_Entity
    {
        MimeKit.MimeEntity _entity;

        public MIME_Entity(MimeKit.MimeEntity entity)
        {
            _entity = entity;
        }

        public MIME_h_ContentDisposition ContentDisposition
        {
            get { return _entity.ContentDisposition == null ? null : new MIME_h_ContentDisposition(_entity.ContentDisposition); }
        }

        public MIME_h_ContentType ContentType
        {
            get { return new MIME_h_ContentType(_entity.ContentType); }
        }

        public IEnumerable<MIME_h> Header
        {
            get { return _entity.Headers.Select(h => new MIME_h(h)); }
        }
    }

    public class MIME_h
    {
        MimeKit.Header _header;

        public MIME_h(MimeKit.Header header)
        {
            _header = header;
        }

        public string Name
        {
            get { return _header.Field; }
        }

        public string ValueToString()
        {
            return _header.Value;
        }
    }

    public class MIME_h_ContentDisposition
    {
        MimeKit.ContentDisposition _disposition;

        public MIME_h_ContentDisposition(MimeKit.ContentDisposition disposition)
        {
            _disposition = disposition;
        }

        public string Param_FileName
        {
            get { return _disposition.FileName; }
        }
    }

    public class MIME_h_ContentType
    {
        MimeKit.ContentType _contentType;

        public MIME_h_ContentType(MimeKit.ContentType contentType)
        {
            _contentType = contentType;
        }

        public string Param_Name
        {
            get { return _contentType.Name; }
        }

        public string TypeWithSubtype
        {
            get { return _contentType.MimeType; }
        }
    }
}

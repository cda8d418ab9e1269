/*
 * Builds a System.Net.Mail MailMessage from an HTML body and a plain-text body, and turns local
 * image references in the HTML into inline linked resources. C_EmailMessageContent holds the
 * addresses, the bodies and the attachment list. It keeps one alternate view for each non-empty
 * body and recomputes the message mode whenever a body changes. CreateEmailMessageEmbeded finishes
 * the message: it copies the attachments, runs C_HtmlParser over img and v:imagedata src
 * attributes with htmlParser_OnHtmlAttribute rewriting them to cid: references, rebuilds the HTML
 * view from the rewritten text, and attaches both views. Dispose releases the attachment streams
 * and the message; the outer C_HtmlEmail is a component shell around a container.
 */
using System;
using System.ComponentModel;
using System.Text;
using EasyEmailClassLibrary;
using System.Net.Mail;
using System.Collections.Generic;
using System.Web;

namespace SoldeDex
{
	public class C_HtmlEmail : System.ComponentModel.Component
	{
		/// <summary>
		/// TextHtml has the value of Text and Html combined (1 | 2 = 3), but DetectMessageMode
		/// assigns each value directly rather than combining flags.
		/// </summary>
		public enum MessageModeEnum
		{
			None = 0,
			Text = 1,
			Html = 2,
			TextHtml = 3
		}

		public class C_EmailMessageContent : System.IDisposable
		{
			string _from;
			string _to;
			string _subject;
			string _bodyHtml;
			string _bodyText;
			bool _isBodyHtml;
			/// <summary>
			/// Holds the HTML after the cid: rewriting; it is null until CreateEmailMessageEmbeded
			/// has run.
			/// </summary>
			string _bodyEmbeded;

			/// <summary>
			/// The constructor replaces this with the caller's list, which may be null; the loops
			/// in CreateEmailMessageEmbeded check for that.
			/// </summary>
			List<Attachment> _attachments = new List<Attachment>();
			MailMessage _emailMessage;
			C_HtmlEmail.MessageModeEnum _messageMode = MessageModeEnum.None;
			/// <summary>
			/// Maps a lower-cased local image path to the content ID it was given, so one file
			/// referenced several times in the HTML becomes a single linked resource.
			/// </summary>
			SortedList<String, String> _embeddedImagesUrl = new SortedList<string, string>();
			AlternateView _textPlainAlternateView;
			AlternateView _textHtmlAlternateView;
			Encoding _encoding = System.Text.Encoding.UTF8;

			public C_EmailMessageContent(string from, string to, string subject, string bodyHtml, string bodyText, List<Attachment> attachments)
			{
				_embeddedImagesUrl = new SortedList<string, string>();
				_from = from;
				_to = to;
				_subject = subject;
				_bodyHtml = bodyHtml;
				_bodyText = bodyText;
				_attachments = attachments;

				try
				{
					// MailMessage(string, string) parses both addresses and throws on null, empty
					// or malformed input; the empty-message fallback keeps the object usable, and
					// From and To can still be set later.
					_emailMessage = new MailMessage(From, To);
				}
				catch
				{
					_emailMessage = new MailMessage();
				}
				// Each instance gets its own GUID-based Message-ID header.
				_emailMessage.Headers["Message-ID"] = "<" + Guid.NewGuid().ToString() + "@undefined.undefined>";

				try
				{
					// A null or empty body gets no view, so later code must test the view for null
					// before using it.
					if (string.IsNullOrEmpty(_bodyText) == false)
					{
						_textPlainAlternateView = AlternateView.CreateAlternateViewFromString(_bodyText, _encoding, "text/plain");
					}
					else
					{
						_textPlainAlternateView = null;
					};
				}
				catch
				{
				}
				try
				{
					if (string.IsNullOrEmpty(_bodyHtml) == false)
					{
						_textHtmlAlternateView = AlternateView.CreateAlternateViewFromString(_bodyHtml, _encoding, "text/html");
					}
					else
					{
						_textHtmlAlternateView = null;
					}
				}
				catch
				{
				}
				DetectMessageMode();
			}


			/// <summary>
			/// The mode depends on null versus non-null, not on emptiness. For example, bodyText ""
			/// with bodyHtml null gives Text even though no plain view was built. The message's
			/// IsBodyHtml is true whenever an HTML body is non-null.
			/// </summary>
			void DetectMessageMode()
			{
				try
				{
					_messageMode = MessageModeEnum.None;
					_emailMessage.IsBodyHtml = false;
					if (_bodyText != null)
					{
						_messageMode = MessageModeEnum.Text;
						if (_bodyHtml != null)
						{
							_messageMode = MessageModeEnum.TextHtml;
							_emailMessage.IsBodyHtml = true;
						}
					}
					else if (_bodyHtml != null)
					{
						_messageMode = MessageModeEnum.Html;
						_emailMessage.IsBodyHtml = true;
					}
				}
				catch
				{
				}
			}


			public C_HtmlEmail.MessageModeEnum MessageMode
			{
				get
				{
					return _messageMode;
				}
			}


			public List<Attachment> Attachments
			{
				get
				{
					return _attachments;
				}
			}

			/// <summary>
			/// CreateEmailMessageEmbeded replaces this whole list with its argument.
			/// </summary>
			public SortedList<string, string> EmbededImagesUrl
			{
				get
				{
					return _embeddedImagesUrl;
				}
				set
				{
					_embeddedImagesUrl = value;
				}
			}
			public string BodyHtml
			{
				get
				{
					return _bodyHtml;
				}
				set
				{
					_bodyHtml = value;
					// Setting the body builds a new view, so linked resources attached to the old
					// HTML view are no longer on the current one.
					_textHtmlAlternateView = string.IsNullOrEmpty(_bodyHtml) ? null : AlternateView.CreateAlternateViewFromString(_bodyHtml, _encoding, "text/html");
					DetectMessageMode();
				}
			}
			public string BodyText
			{
				get
				{
					return _bodyText;
				}
				set
				{
					_bodyText = value;
					_textPlainAlternateView = string.IsNullOrEmpty(_bodyText) ? null : AlternateView.CreateAlternateViewFromString(_bodyText, _encoding, "text/plain");
					DetectMessageMode();
				}
			}
			public string From
			{
				get
				{
					return _from;
				}
				set
				{
					_from = value;
					try
					{
						// MailAddress throws on invalid input. The stored string is updated
						// anyway, so From can then differ from the message's real sender.
						_emailMessage.From = new MailAddress(value);
					}
					catch
					{
					}
				}
			}

			public string To
			{
				get
				{
					return _to;
				}
				set
				{
					_to = value;
					try
					{
						// Clearing first leaves only this value as the recipient list;
						// MailAddressCollection.Add accepts several comma-separated addresses in
						// one string.
						_emailMessage.To.Clear();
						_emailMessage.To.Add(value);
					}
					catch
					{
					}
				}
			}
			/// <summary>
			/// Subject is only copied onto the message inside CreateEmailMessageEmbeded.
			/// </summary>
			public string Subject
			{
				get
				{
					return _subject;
				}
				set
				{
					_subject = value;
				}
			}



			/// <summary>
			/// The value is kept only in this object; the message's own IsBodyHtml is set by
			/// DetectMessageMode.
			/// </summary>
			public bool IsBodyHtml
			{
				get
				{
					return _isBodyHtml;
				}
				set
				{
					_isBodyHtml = value;
				}
			}
			public MailMessage EmailMessage
			{
				get
				{
					return _emailMessage;
				}
			}

			/// <summary>
			/// This overload uses UTF-8 for both body and subject.
			/// </summary>
			public MailMessage CreateEmailMessageEmbeded(SortedList<String, String> embededImagesUrl, bool ignoreCommentedTags)
			{
				return CreateEmailMessageEmbeded(embededImagesUrl, Encoding.UTF8, ignoreCommentedTags);
			}

			/// <summary>
			/// Attachments are cleared and re-added on each call, so calling this twice rebuilds
			/// the attachment list instead of doubling it; alternate views are replaced the same
			/// way.
			/// </summary>
			public MailMessage CreateEmailMessageEmbeded(SortedList<String, String> embededImagesUrl, Encoding encoding, bool ignoreCommentedTags)
			{
				// The caller's list becomes the shared map that htmlParser_OnHtmlAttribute reads
				// and fills. With a null list, each lookup in the callback throws into its catch,
				// so no image is rewritten.
				_embeddedImagesUrl = embededImagesUrl;
				_emailMessage.BodyEncoding = encoding;
				_emailMessage.SubjectEncoding = _emailMessage.BodyEncoding;
				_emailMessage.Subject = Subject;
				_bodyEmbeded = null;
				_emailMessage.Attachments.Clear();
				if (Attachments != null)
				{
					foreach (Attachment attachment in Attachments)
					{
						try
						{
							try
							{
								// Rewinds streams that an earlier send may have read; a stream
								// that cannot seek throws here and is left as it is.
								attachment.ContentStream.Position = 0;
							}
							catch
							{

							}
							try
							{
								// Gives each attachment a content ID so the copies made below can
								// carry it over.
								if (String.IsNullOrEmpty(attachment.ContentId))
								{
									attachment.ContentId = Guid.NewGuid().ToString();
								}
							}
							catch
							{
							}
							_emailMessage.Attachments.Add(attachment);
						}
						catch
						{
						}
					}
				}
				// The parser gets no file path, so a relative src value is resolved against the
				// current directory.
				C_HtmlParser htmlParser = new C_HtmlParser(null);
				htmlParser.OnHtmlAttribute += new C_HtmlParser.HtmlAttributeHandler(htmlParser_OnHtmlAttribute);
				_bodyEmbeded = htmlParser.ParseHtml(_bodyHtml, "img", "src", ignoreCommentedTags);
				// The second pass scans the output of the first for VML image tags.
				_bodyEmbeded = htmlParser.ParseHtml(_bodyEmbeded, "v:imagedata", "src", ignoreCommentedTags);
				// The HTML view is rebuilt from the rewritten text. The linked resources on the
				// old view, including the ones the callback has just added, are copied onto the
				// new view, so the parsing must happen before this step.
				if (_textHtmlAlternateView != null)
				{
					LinkedResourceCollection resList = _textHtmlAlternateView.LinkedResources;
					try
					{
						_textHtmlAlternateView.ContentStream.Close();
						_textHtmlAlternateView.ContentStream.Dispose();
					}
					catch
					{
					}
					_textHtmlAlternateView = AlternateView.CreateAlternateViewFromString(_bodyEmbeded, _encoding, "text/html");
					foreach (LinkedResource resource in resList)
					{
						_textHtmlAlternateView.LinkedResources.Add(resource);
					}
					resList = null;
					_textHtmlAlternateView.ContentStream.Position = 0;
				}

				// Each attachment is copied into a new attachment backed by a MemoryStream. Inline
				// copies are moved into the HTML view instead, so atts is only filled up to i.
				Attachment[] atts = new Attachment[_emailMessage.Attachments.Count];
				int i = 0;
				foreach (Attachment att in _emailMessage.Attachments)
				{
					try
					{
						byte[] ba = new byte[att.ContentStream.Length];
						att.ContentStream.Position = 0;
						att.ContentStream.Read(ba, 0, (int)att.ContentStream.Length);
						System.IO.MemoryStream ms1 = new System.IO.MemoryStream(ba);
						Attachment newAtt = new Attachment(ms1, att.Name, att.ContentType.MediaType);
						try
						{
							newAtt.ContentId = att.ContentId;
						}
						catch
						{
						}
						newAtt.ContentStream.Position = 0;
						bool isInline = false;
						try
						{
							isInline = att.ContentDisposition.Inline;
						}
						catch
						{
						}
						newAtt.ContentDisposition.Inline = isInline;
						// When there is an HTML view, an inline attachment becomes a linked
						// resource and continue skips adding it as a regular attachment. Without
						// an HTML view it falls through and stays an inline attachment.
						if (newAtt.ContentDisposition.Inline)
						{
							newAtt.ContentDisposition.DispositionType = "inline";
							if (_textHtmlAlternateView != null)
							{
								// The resource reuses the copied bytes and the original content
								// ID, so cid: references in the HTML still resolve.
								LinkedResource resource = new LinkedResource(ms1, newAtt.ContentType);
								resource.ContentId = att.ContentId;
								try
								{
									if (!string.IsNullOrEmpty(att.ContentDisposition.FileName))
									{
										if (resource.ContentType.Parameters.ContainsKey("filename"))
										{
											resource.ContentType.Parameters.Remove("filename");
										}
										resource.ContentType.Parameters.Add("filename", att.ContentDisposition.FileName);
									}
								}
								catch
								{
								}
								try
								{
									resource.ContentType.Parameters.Remove("disposition-type");
									resource.ContentType.Parameters.Add("disposition-type", "inline");
								}
								catch
								{
								}
								_textHtmlAlternateView.LinkedResources.Add(resource);
								continue;
							}

						}
						newAtt.ContentDisposition.FileName = att.ContentDisposition.FileName;
						try
						{
							newAtt.ContentStream.Position = 0;
						}
						catch
						{
						}
						atts[i] = newAtt;
						ba = null;
						i++;
					}
					catch (Exception)
					{
					}
				}
				// The originals are replaced by the copies in their original order, leaving out
				// the ones that became linked resources.
				_emailMessage.Attachments.Clear();
				for (int k = 0; k < i; k++)
				{
					_emailMessage.Attachments.Add(atts[k]);
				}
				// The plain view is added before the HTML view. In multipart/alternative the last
				// part is the preferred one, so clients that can show HTML will use it.
				_emailMessage.AlternateViews.Clear();
				if (_textPlainAlternateView != null)
				{
					_textPlainAlternateView.ContentStream.Position = 0;
					_emailMessage.AlternateViews.Add(_textPlainAlternateView);
				}
				if (_textHtmlAlternateView != null)
				{
					_emailMessage.AlternateViews.Add(_textHtmlAlternateView);
				}
				return _emailMessage;
			}

			public string BodyEmbeded
			{
				get
				{
					return _bodyEmbeded;
				}
			}
			/// <summary>
			/// Rewrites one src value. A cid: value is left alone. Otherwise the value is tried as
			/// an absolute URI, then as a path under the parser's directory, then as a full path
			/// from the current directory. Only file URIs are embedded; an http URL passes through
			/// unchanged.
			/// </summary>
			void htmlParser_OnHtmlAttribute(object sender, C_HtmlParser.C_HtmlParserEvent e)
			{
				try
				{
					if (e.AttrValue.StartsWith("cid:", StringComparison.CurrentCultureIgnoreCase))
					{
						return;
					}
					Uri uri = null;
					try
					{
						uri = new Uri(e.AttrValue);
					}
					catch
					{
						try
						{
							string htmlDirectoryPath = e.HtmlDirectoryPath;
							if (htmlDirectoryPath != null)
							{
								htmlDirectoryPath = htmlDirectoryPath.Replace("\\", "/");
							}
							uri = new Uri("file:///" + htmlDirectoryPath + "/" + e.AttrValue);
						}
						catch
						{
							try
							{
								uri = new Uri(System.IO.Path.GetFullPath(e.AttrValue));
							}
							catch
							{
							}
						}
					}
					if (uri.IsFile)
					{
						// The file extension picks the image subtype. An extension not listed,
						// such as gif, is used as it is (image/gif), and a file with no extension
						// falls back to jpeg.
						string sExt = System.IO.Path.GetExtension(uri.LocalPath).ToLower().TrimStart(new char[] { '.' });
						switch (sExt)
						{
							case "":
								sExt = "jpeg";
								break;
							case "jpg":
							case "jpeg":
							case "jpe":
								sExt = "jpeg";
								break;
							case "tif":
							case "tiff":
								sExt = "tiff";
								break;
							case "xbm":
								sExt = "x-xbitmap";
								break;
							case "png":
								sExt = "png";
								break;
						}
						// The key is lower-cased so that paths differing only in case share one
						// resource.
						string url = uri.LocalPath.ToLower();
						if (!_embeddedImagesUrl.Keys.Contains(url))
						{
							if (!_embeddedImagesUrl.Keys.Contains(url))
							{
								_embeddedImagesUrl.Add(url, "");
							}
							Attachment embededImage = new Attachment(uri.LocalPath, "image/" + sExt);
							string contentID = embededImage.ContentId;
							bool resourceFound = false;
							// An existing attachment with the same content type and the same
							// stream length is treated as the same image and its content ID is
							// reused; the freshly opened file is then released. If several
							// attachments match, the last one wins.
							foreach (Attachment attachment in _emailMessage.Attachments)
							{
								if (embededImage.ContentType.ToString() == attachment.ContentType.ToString() && embededImage.ContentStream.Length == attachment.ContentStream.Length)
								{
									resourceFound = true;
									embededImage.ContentStream.Dispose();
									embededImage = null;
									embededImage = attachment;
									contentID = embededImage.ContentId;
								}
							}
							if (!resourceFound)
							{
								// With no match, the file becomes a linked resource of the HTML
								// view. Its name and filename parameters carry the encoded file
								// name.
								LinkedResource resource = new LinkedResource(uri.LocalPath, "image/" + sExt);
								resource.ContentType.Parameters.Add("name", C_Mime.FileNameEncoded(System.IO.Path.GetFileName(uri.LocalPath)));
								resource.ContentType.Parameters.Add("filename*", C_Mime.FileNameEncoded(System.IO.Path.GetFileName(uri.LocalPath)));
								resource.ContentType.Parameters.Add("Content-Disposition", "inline");
								if (String.IsNullOrEmpty(resource.ContentId))
								{
									resource.ContentId = Guid.NewGuid().ToString(); // Mono gives none
								}
								contentID = resource.ContentId;
								_textHtmlAlternateView.LinkedResources.Add(resource);
							}
							// Recording the ID sends later references to the same path into the
							// else branch below.
							EmbededImagesUrl[url] = contentID;
							e.AttrValue = "cid:" + contentID;
						}
						else
						{
							e.AttrValue = "cid:" + EmbededImagesUrl[url];
						}
					}
				}
				catch
				{
				}
			}
			/// <summary>
			/// Disposes the streams and attachments of both the caller's list and the message. Each
			/// step catches its own errors, so one failure does not stop the rest. The caller's
			/// list passed to the constructor ends up cleared.
			/// </summary>
			public void Dispose()
			{
				try
				{
					foreach (Attachment attachment in Attachments)
					{
						try
						{
							attachment.ContentStream.Close();
							attachment.ContentStream.Dispose();
							attachment.Dispose();
						}
						catch
						{
						}
					}
					Attachments.Clear();
				}
				catch
				{
				}
				try
				{
					foreach (Attachment attachment in _emailMessage.Attachments)
					{
						try
						{
							attachment.ContentStream.Close();
							attachment.ContentStream.Dispose();
							attachment.Dispose();
						}
						catch
						{
						}
					}
					_emailMessage.Attachments.Clear();
				}
				catch
				{
				}
				try
				{
					_emailMessage.Dispose();
				}
				catch
				{
				}
				GC.Collect();
			}
		}


		private System.ComponentModel.IContainer components = null;
		#region Constructors

		public C_HtmlEmail()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adding this component to the container lets the container dispose it.
		/// </summary>
		public C_HtmlEmail(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		#endregion Constructors

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}

/*
 * Scans HTML text for a given tag and attribute and lets a subscriber rewrite each attribute value
 * in place. ParseHtml walks the source from left to right and extracts each value. It raises
 * OnHtmlAttribute with a C_HtmlParserEvent carrying positions, and when the handler sets AttrValue
 * it splices the new value back and resumes after it. The static helpers work on their own:
 * RemoveHtmlTags flattens HTML to plain text, and GetAttributeValue and GetAttributePos find
 * attribute values by plain string search.
 */
using System;
using System.Text.RegularExpressions;
using EasyEmailClassLibrary;
using System.IO;
using System.Resources;
using UsEmailDesigner;

namespace SoldeDex
{
	public class C_HtmlParser
	{
		/// <summary>
		/// Positions index into HtmlSource as it was when the event was raised. For src="a.png"
		/// with s at p, AttrStartPosition is p+4 (the opening quote) and AttrEndPosition is p+11,
		/// one past the closing quote.
		/// </summary>
		public class C_HtmlParserEvent
		{
			string _tagName;
			string _attrName;
			string _attrValue;
			bool _isCommentedPart;
			bool _valueChanged;
			string _htmlSource;
			string _htmlDirectoryPath;
			int _tagStartPosition = -1;
			int _tagEndPosition = -1;

			int _attrStartPosition = -1;
			int _attrEndPosition = -1;

			public C_HtmlParserEvent(string htmlSource, string tagName, string attrName, string attrValue, int tagStartPosition, int tagEndPosition,
					   int attrStartPosition, int attrEndPosition, bool isCommentedPart, string htmlDirectoryPath)
			{
				_htmlSource = htmlSource;
				_tagName = tagName;
				_attrName = attrName;
				_attrValue = attrValue;
				_tagStartPosition = tagStartPosition;
				_tagEndPosition = tagEndPosition;
				_attrStartPosition = attrStartPosition;
				_attrEndPosition = attrEndPosition;
				_isCommentedPart = isCommentedPart;
				_htmlDirectoryPath = htmlDirectoryPath;
			}


			public string HtmlDirectoryPath
			{
				get
				{
					return _htmlDirectoryPath;
				}
				set
				{
					_htmlDirectoryPath = value;
				}
			}

			public string HtmlSource
			{
				get
				{
					return _htmlSource;
				}
				set
				{
					_htmlSource = value;
				}
			}

			public bool IsCommentedPart
			{
				get
				{
					return _isCommentedPart;
				}
				set
				{
					_isCommentedPart = value;
				}
			}


			public string TagName
			{
				get
				{
					return _tagName;
				}
			}
			public string AttrName
			{
				get
				{
					return _attrName;
				}
			}

			public string AttrValue
			{
				get
				{
					return _attrValue;
				}
				set
				{
					_attrValue = value;
					// Any assignment, even of the same text, marks the event as changed, which
					// makes ParseHtml splice the value back.
					_valueChanged = true;
				}
			}
			public int TagStartPosition
			{
				get
				{
					return _tagStartPosition;
				}
			}
			public int TagEndPosition
			{
				get
				{
					return _tagEndPosition;
				}
			}

			public int AttrStartPosition
			{
				get
				{
					return _attrStartPosition;
				}
			}
			public int AttrEndPosition
			{
				get
				{
					return _attrEndPosition;
				}
			}
			public bool ValueChanged
			{
				get
				{
					return _valueChanged;
				}
			}
		}
		public delegate void HtmlAttributeHandler(object sender, C_HtmlParserEvent e);
		public event HtmlAttributeHandler OnHtmlAttribute;

		string _htmlDirectoryPath;
		/// <summary>
		/// Relative image paths are resolved against this directory: the folder of the HTML file
		/// when a path is given, otherwise the current directory.
		/// </summary>
		public C_HtmlParser(string htmlFilePath)
		{
			try
			{
				_htmlDirectoryPath = Directory.GetCurrentDirectory();

				try
				{
					if (htmlFilePath != null)
					{
						_htmlDirectoryPath = Path.GetDirectoryName(System.IO.Path.GetFullPath(htmlFilePath));
					}
				}
				catch
				{
				}
			}
			catch
			{
			}
		}


		public string HtmlDirectoryPath
		{
			get
			{
				return _htmlDirectoryPath;
			}
			set
			{
				_htmlDirectoryPath = value;
			}
		}
		/// <summary>
		/// Returns the source with the handler's changes applied; a null source is returned as
		/// null. Tags are matched by prefix, so "&lt;img" also matches "&lt;imgx". The attribute
		/// taken is the first attrName= after the tag start, and its text runs up to the first
		/// '&gt;' after that.
		/// </summary>
		public string ParseHtml(string htmlSource, string tagName, string attrName, bool ignoreCommentedTags)
		{
			string attrValue = null;
			string tagPrefix = "<" + tagName;
			string tagSufix = ">";
			string attrPrefix = attrName + "=";
			int searchStartIdx = 0;
			int tagStartPos = 0;

			if (htmlSource != null)
			{
				while (tagStartPos >= 0)
				{
					tagStartPos = htmlSource.IndexOf(tagPrefix, searchStartIdx, StringComparison.CurrentCultureIgnoreCase);
					if (tagStartPos >= 0)
					{
						// Moving the start one character ahead guarantees progress when a handler
						// changes nothing.
						searchStartIdx = tagStartPos + 1;
						int attrPrefixPos = htmlSource.IndexOf(attrPrefix, tagStartPos + tagPrefix.Length, StringComparison.CurrentCultureIgnoreCase);
						if (attrPrefixPos >= tagStartPos)
						{
							int tagEndPos = htmlSource.IndexOf(tagSufix, attrPrefixPos + attrPrefix.Length, StringComparison.CurrentCultureIgnoreCase);
							if (tagEndPos >= attrPrefixPos)
							{
								string restOfStr = htmlSource.Substring(attrPrefixPos + attrPrefix.Length, tagEndPos - (attrPrefixPos + attrPrefix.Length)).Trim();
								// A value that starts with a quote is read up to the matching
								// quote. Any other value ends at the next space, so src=a.png> has
								// no space, finds no end and raises no event.
								char delim = ' ';
								if (restOfStr.Length > 1)
								{
									if (restOfStr[0] == '\'')
									{
										delim = '\'';
									}
									if (restOfStr[0] == '"')
									{
										delim = '\"';
									}
								}
								int endDelimPos = restOfStr.IndexOf(delim, 1);
								if (endDelimPos > 0)
								{
									// The substring includes the closing delimiter, and Trim
									// strips it from both ends; "a.png" becomes a.png.
									attrValue = restOfStr.Substring(0, endDelimPos + 1).Trim(new char[] { delim });
									if (OnHtmlAttribute != null)
									{
										// When ignoreCommentedTags is true, tags inside <!-- -->
										// raise no event; otherwise the event reports whether the
										// tag was commented.
										bool isCommented = UsEmailDesigner.C_HtmlStyles.IsCommented(htmlSource, tagStartPos, "<!--", "-->");
										if (!isCommented || !ignoreCommentedTags)
										{
											C_HtmlParserEvent e = new C_HtmlParserEvent(htmlSource, tagName, attrName, attrValue, tagStartPos, tagEndPos + 1, attrPrefixPos + attrName.Length + 1, attrPrefixPos + attrName.Length + endDelimPos + 2, isCommented, HtmlDirectoryPath);
											OnHtmlAttribute(this, e);
											if (e.ValueChanged)
											{
												string newAttrValue = e.AttrValue;
												// Handlers return a bare value; the original quotes,
												// or the trailing space, are put back around it.
												if (delim != ' ')
												{
													newAttrValue = delim.ToString() + e.AttrValue + delim.ToString();
												}
												else
												{
													newAttrValue = e.AttrValue + delim.ToString();
												}
												htmlSource = htmlSource.Remove(e.AttrStartPosition, e.AttrEndPosition - e.AttrStartPosition);
												htmlSource = htmlSource.Insert(e.AttrStartPosition, newAttrValue);
												// The search resumes after the inserted text so the
												// new value is not scanned again; replacing a.png
												// with cid:x continues after the closing quote of
												// "cid:x".
												searchStartIdx = e.AttrStartPosition + newAttrValue.Length;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return htmlSource;
		}


		/// <summary>
		/// A null bodyText throws at the first Replace. The order of steps matters: source line
		/// breaks become spaces first, so only breaks that come from tags survive, and links become
		/// "text url" before the tags are stripped.
		/// </summary>
		public static string RemoveHtmlTags(string bodyText, bool trimStart = true)
		{
			bodyText = bodyText.Replace("\r\n", " ");
			bodyText = Global_Fun.ReplaceStrEx(bodyText, "<br/>", "\r\n");
			bodyText = Global_Fun.ReplaceStrEx(bodyText, "<br>", "\r\n");
			bodyText = Global_Fun.ReplaceStrEx(bodyText, "</p>", "</p>\r\n");
			bodyText = Global_Fun.ReplaceStrEx(bodyText, "<li>", "\r\n<li>");
			bodyText = Global_Fun.ReplaceStrEx(bodyText, "<ul>", "\r\n<ul>");
			bodyText = Global_Fun.ReplaceStrEx(bodyText, "</ul>", "</ul>\r\n");

			bodyText = ConvertLinksToURLAndText(bodyText);
			bodyText = C_HtmlRemoval.StripTagsRegexCompiled(bodyText);
			if (bodyText != null)
			{
				if (trimStart)
				{
					// Removes at most four leading line breaks (8 or 4 characters), such as those
					// produced by a leading <p> or <ul>.
					if (bodyText.StartsWith("\r\n\r\n\r\n\r\n"))
					{
						bodyText = bodyText.Substring(8);
					}
					else if (bodyText.StartsWith("\r\n\r\n"))
					{
						bodyText = bodyText.Substring(4);
					}
				}
				bodyText = Global_Fun.ReplaceStrEx(bodyText, "&lt;", "<");
				bodyText = Global_Fun.ReplaceStrEx(bodyText, "&gt;", ">");
				bodyText = Global_Fun.ReplaceStrEx(bodyText, "&nbsp;", " ");
				// &amp; is decoded last so that "&amp;lt;" turns into the text "&lt;" and is not
				// decoded twice.
				bodyText = Global_Fun.ReplaceStrEx(bodyText, "&amp;", "&");
				// These replacements run after decoding, so they also remove tags that were
				// written as escaped text; "&lt;p&gt;" in the source ends up as a line break here.
				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<( )*p([^>])*>", "\r\n", RegexOptions.IgnoreCase);

				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<img[^>]*>", "", RegexOptions.IgnoreCase);
				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<DIV[^>]*>", "", RegexOptions.IgnoreCase);
				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<TABLE[^>]*>", "", RegexOptions.IgnoreCase);
				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<TD[^>]*>", "", RegexOptions.IgnoreCase);
				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<TR[^>]*>", "", RegexOptions.IgnoreCase);
				bodyText = System.Text.RegularExpressions.Regex.Replace(bodyText, "<BODY[^>]*>", "", RegexOptions.IgnoreCase);
			}
			return bodyText;
		}


		static string ConvertLinksToURLAndText(string source)
		{
			Regex linkParser = new Regex(@"<a\s+ .*? href\s*=\s*(?:""|') (?<url>.*?) (?:""|') .*?> (?<anchorText>.*?) \</a>",
				RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace
				);

			const string replaceText = " ${anchorText} ${url} ";

			return linkParser.Replace(source, replaceText);
		}


		/// <summary>
		/// Returns the index of the first attrName whose value equals attrValue, or -1. The first
		/// search starts at startIndex and each later one at the previous match's end; a name with
		/// no value is skipped, and the loop stops when the name is not found again.
		/// </summary>
		public static int GetAttributePos(string sourceHtml, string attrName, string attrValue, int startIndex = 0, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
		{
			int attrValuePos = -1;
			try
			{
				int attrStart = 0;
				int attrEnd = startIndex;

				while (attrEnd >= 0)
				{
					int searchFrom = attrEnd;
					if (string.Compare(GetAttributeValue(sourceHtml, attrName, ref attrStart, ref attrEnd, searchFrom, stringComparison), attrValue, stringComparison) == 0)
					{
						attrValuePos = attrStart;
						break;
					}
					// When the name appears without a value, GetAttributeValue sets attrEnd to -1.
					// The search then restarts one past that occurrence, so the loop moves on and
					// stops only when the name is not found again.
					if (attrEnd < 0)
					{
						attrEnd = sourceHtml.IndexOf(attrName, searchFrom, stringComparison);
						if (attrEnd >= 0)
						{
							attrEnd++;
						}
					}
				}
			}
			catch
			{
			}
			return attrValuePos;
		}

		/// <summary>
		/// Finds the first attrName at or after startIndex whose next non-blank character is '='.
		/// The name is matched as a substring, so "src" also matches inside "data-src". On success
		/// it returns the value without quotes, sets attrStart to the name and attrEnd to one past
		/// the value; otherwise it returns null and sets both to -1.
		/// </summary>
		public static string GetAttributeValue(string sourceHtml, string attrName, ref int attrStart, ref int attrEnd, int startIndex = 0, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
		{
			string attrValue = null;
			try
			{
				attrStart = -1;
				attrEnd = -1;
				var startAttrPos = sourceHtml.IndexOf(attrName, startIndex, stringComparison);
				if (startAttrPos >= 0)
				{
					int equalPos = sourceHtml.IndexOf("=", startAttrPos + attrName.Length);
					if (equalPos >= 0 && sourceHtml.Substring(startAttrPos + attrName.Length, equalPos + 1 - (startAttrPos + attrName.Length)).Trim() == "=")
					{
						int startValPos = equalPos + 1;
						char delim = '\0';
						bool found = false;
						// Spaces and line breaks after '=' are skipped, but a tab counts as the
						// start of an unquoted value.
						for (int i = equalPos + 1; i < sourceHtml.Length; i++)
						{
							switch (sourceHtml[i])
							{
								case '\'':
									delim = '\'';
									startValPos = i;
									found = true;
									break;
								case '"':
									delim = '\"';
									startValPos = i;
									found = true;
									break;
								case '\n':
								case '\r':
								case ' ':
									break;
								default:
									startValPos = i;
									found = true;
									break;
							}
							if (found)
							{
								break;
							}
						}
						int endPos = startValPos;
						if (delim == '\"' || delim == '\'')
						{
							endPos = sourceHtml.IndexOf(delim, startValPos + 1);
							if (endPos >= 0)
							{
								endPos++;
							}
						}
						else
						{
							endPos = sourceHtml.IndexOf(' ', startValPos + 1);
						}
						// An unquoted value with no space after it gives endPos -1 and so no
						// value; src=a.png> returns null.
						if (endPos >= startValPos)
						{
							attrValue = sourceHtml.Substring(startValPos, endPos - startValPos).Trim(new char[] { delim });
							attrStart = startAttrPos;
							attrEnd = endPos;
						}
					}
				}
			}
			catch
			{
			}
			return attrValue;
		}
	}
}

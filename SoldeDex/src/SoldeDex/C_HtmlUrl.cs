/*
 * Rewrites the query strings of href= and src= URLs inside HTML, and adds or removes a tracking
 * image whose id is open_email. ReplaceUrlParameters loops over both attribute names and calls
 * ReplaceParameters for each one. ReplaceParameters uses GetUrlPos and FindAttrPos to locate a
 * single value, parses it as a URI, sets or removes the given parameters, and splices back a
 * rebuilt, HTML-encoded URL. EmailOpenImage works on its own: it removes up to ten existing
 * open_email img tags and, in Add mode, inserts a new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace SoldeDex
{
	public class C_HtmlUrl
	{
		public enum TOpenEmailMode
		{
			Add, Remove
		}
		/// <summary>
		/// Only the keys are used. Each key includes '=' so that FindAttrPos returns the position
		/// just after it.
		/// </summary>
		NameValueCollection _attrNames = new NameValueCollection();
		public C_HtmlUrl()
		{
			_attrNames.Add("href=", "");
			_attrNames.Add("src=", "");
		}

		/// <summary>
		/// Checks only the first occurrence from startPosition, so callers must move forward and
		/// retry. A match at index 0, or one not preceded by whitespace such as in "data-src=",
		/// gives -1. In &lt;img src="a"&gt;, "src=" is found at 5 and the method returns 9, the
		/// opening quote.
		/// </summary>
		public int FindAttrPos(string source, string attrName, int startPosition = 0)
		{
			int pos = source.IndexOf(attrName, startPosition, StringComparison.CurrentCultureIgnoreCase);
			if (pos > 0)
			{
				try
				{
					char chBefore = source[pos - 1];
					switch (chBefore)
					{
						case '\t':
						case '\n':
						case '\r':
						case ' ':
							pos = pos + attrName.Length;
							break;
						default:
							pos = -1;
							break;
					}
				}
				catch
				{
				}
			}
			else
			{
				pos = -1;
			}

			return pos;
		}

		/// <summary>
		/// A quoted value ends at the next quote of either kind, and the end is moved one past it.
		/// An unquoted value ends at the next space, or at an earlier "/&gt;". For src="a.png" the
		/// range covers "a.png" with both quotes.
		/// </summary>
		public bool GetUrlPos(string source, string attrName, out int startAttrPos, out int endAttrPos, int startPosition = 0)
		{
			bool result = false;
			startAttrPos = -1;
			endAttrPos = -1;

			startAttrPos = FindAttrPos(source, attrName, startPosition);

			if (startAttrPos >= 0)
			{
				char chStart = source[startAttrPos];
				if (chStart == '"' || chStart == '\'')
				{
					endAttrPos = source.IndexOfAny(new char[] { '"', '\'' }, startAttrPos + 1);
				}
				else
				{
					var endAttrSlashPos = source.IndexOf("/>", startAttrPos);
					endAttrPos = source.IndexOfAny(new char[] { ' ' }, startAttrPos + 1);
					if ((endAttrSlashPos >= 0) &(endAttrPos >= 0) && endAttrSlashPos < endAttrPos)
					{
						endAttrPos = endAttrSlashPos;
					}
				}

				char chEnd = source[endAttrPos];
				if (chEnd == '"' || chEnd == '\'')
				{
					endAttrPos = endAttrPos + 1;
				}

				if (endAttrPos > startAttrPos)
				{
					result = true;
				}
			}
			return result;
		}

		public string ReplaceParameters(string source, string attrName, NameValueCollection parameters, bool addParameters, out int startAttrPos, out int endAttrPos, int startPosition = 0)
		{
			string newSource = source;
			Uri uri = null;
			startAttrPos = -1;
			endAttrPos = -1;

			try
			{
				if (GetUrlPos(newSource, attrName, out startAttrPos, out endAttrPos, startPosition))
				{
					// The value is HTML-decoded before parsing so "&amp;" separators split
					// correctly; a value that fails to parse as a URI leaves source unchanged.
					uri = new Uri(HttpUtility.HtmlDecode(newSource.Substring(startAttrPos, endAttrPos - startAttrPos).Trim(new char[] { '"', '\'' })));
					// File URIs are left alone; only web URLs get their query rewritten.
					if (!uri.IsFile)
					{

						NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);

						// NameValueCollection.Set replaces an existing value for the key instead
						// of adding a second one.
						if (addParameters)
						{
							foreach (string par in parameters)
							{
								try
								{
									query.Set(par, parameters[par]);
								}
								catch
								{
								}
							}
						}
						else
						{
							foreach (string par in parameters)
							{
								try
								{
									query.Remove(par);
								}
								catch
								{
								}
							}
						}
						int count = 0;
						// The rebuilt URL keeps only scheme, host and path, so a port, user info
						// and fragment are dropped. Separators are written as "&amp;" because the
						// result goes back into HTML.
						string newQuery = $"{uri.Scheme}://{uri.Host}{uri.AbsolutePath}";
						foreach (string par in query)
						{
							try
							{
								// ParseQueryString stores a bare value with no '=' under a null
								// key, so such entries are dropped here.
								if (par != null)
								{
									if (count > 0)
									{
										newQuery += "&amp;";
									}
									else
									{
										newQuery += "?";
									}
									newQuery += $"{par}={HttpUtility.HtmlEncode(HttpUtility.UrlEncode(query[par]))}";
									count++;
								}
							}
							catch
							{
							}
						}
						// The value is always written back in double quotes, whatever quoting it
						// had before.
						newQuery = $"\"{newQuery}\"";
						newSource = newSource.Remove(startAttrPos, endAttrPos - startAttrPos);
						newSource = newSource.Insert(startAttrPos, newQuery);
						// This reduces to startAttrPos + newQuery.Length, the end of the inserted
						// text, so the caller resumes after it.
						endAttrPos = endAttrPos - (endAttrPos - startAttrPos) + newQuery.Length;
					}
				}

			}
			catch
			{
			}

			return newSource;

		}
		/// <summary>
		/// For each attribute name, ReplaceParameters is repeated from a moving start until no
		/// further occurrence is found.
		/// </summary>
		public string ReplaceUrlParameters(string source, NameValueCollection parameters, bool addParameters)
		{
			string newSource = source;
			int startAttrPos = -1;
			int endAttrPos = -1;

			int startPosition = 0;
			foreach (string attrName in _attrNames.Keys)
			{
				startPosition = 0;
				while (true)
				{
					newSource = ReplaceParameters(newSource, attrName, parameters, addParameters, out startAttrPos, out endAttrPos, startPosition);
					if (startAttrPos < 0)
					{
						// A match that is part of a longer name, such as "data-src=", is skipped.
						startPosition = newSource.IndexOf(attrName, startPosition, StringComparison.CurrentCultureIgnoreCase) + 1;
						// When no further occurrence exists, IndexOf returns -1, startPosition
						// becomes 0 and the loop breaks below.
						if (startPosition > 0)
						{
							continue;
						}
					}
					if (startAttrPos < 0 | endAttrPos < 0)
					{
						break;
					}
					// Starting one past the value's end avoids processing the same attribute
					// again.
					startPosition = endAttrPos + 1;
				}
			}
			return newSource;
		}

		public static string EmailOpenImage(string source, NameValueCollection parameters, TOpenEmailMode openEmailMode)
		{
			string newSource = source;
			try
			{
				if (newSource != null)
				{
					string openEmailImageId = "open_email";
					// Each pass removes at most the last occurrence, so up to ten tracking images
					// are cleared. If the last match is not inside an img tag, every pass finds
					// the same text and nothing more is removed.
					for (int i = 0; i < 10; i++)
					{
						int findId = newSource.LastIndexOf(openEmailImageId, StringComparison.CurrentCultureIgnoreCase);
						if (findId >= 0)
						{
							// Looks back at most six characters from the id text, so only an id=
							// written close before the value, as in id="open_email", is matched.
							int findImg = newSource.LastIndexOf("id=", findId, 6, StringComparison.CurrentCultureIgnoreCase);
							if (findImg >= 0)
							{
								int findTag = newSource.LastIndexOf("<", findImg, StringComparison.CurrentCultureIgnoreCase);
								// The tag must begin with exactly "<img ", and the whole tag up to
								// its first '>' is removed.
								if ((findTag >= 0) && (newSource.Length > findTag + 5) && newSource.Substring(findTag, 5).ToLower() == "<img ")
								{
									int endTag = newSource.IndexOf(">", findTag);
									if (endTag >= 0)
									{
										newSource = newSource.Remove(findTag, endTag + 1 - findTag);
									}
								}
							}
						}
					}
					if (openEmailMode == TOpenEmailMode.Add)
					{
						// The image goes just before the first </body>; if there is none, nothing
						// is added.
						int pos = newSource.IndexOf("</body>", StringComparison.CurrentCultureIgnoreCase);
						if (pos >= 0)
						{
							string prm = "";
							if (parameters != null)
							{
								foreach (string par in parameters)
								{
									// Each parameter is appended as &name='value', with the value
									// URL-encoded, then HTML-encoded, and wrapped in single
									// quotes.
									prm += $"&{par}='{HttpUtility.HtmlEncode(HttpUtility.UrlEncode(parameters[par]))}'";
								}
							}
							string img = $"<img id=\"{openEmailImageId}\" src=\"https://www.google-analytics.com/collect?v=1{prm}\" />";
							newSource = newSource.Insert(pos, img);
						}
					}
				}
			}
			catch
			{
			}
			return newSource;
		}
	}
}

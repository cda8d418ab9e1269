/*
 * Edits HTML markup as plain strings, finding an element by its id attribute and then reading or
 * rewriting it. GetIdPos locates the id text. GetStylePosition takes the opening tag's attribute
 * text as the span between the tag name and its '>'. GetStyleFromStr parses that text into a
 * dictionary, GetStyleStrFromStyle turns a dictionary back into text, and ReplaceStyleStr splices
 * it in. GetTagPosition finds the whole element up to its matching end tag, and the Box methods
 * add, test or remove text around that span. Many methods catch exceptions and return the input
 * unchanged or a not-found value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

// http://www.w3.org/TR/CSS21/colors.html#value-def-color
namespace UsEmailDesigner
{
    public class C_HtmlStyles
    {
        /// <summary>
        /// Quote written around each value when GetStyleStrFromStyle builds an attribute list.
        /// </summary>
        private string quoteChar = "\"";

        #region Methods

        /// <summary>
        /// Serializes newStyle and writes it over the attribute text of the element carrying tagId.
        /// In attribute mode the id entry is set first, inside the caller's own dictionary, so the
        /// rewritten tag keeps its id and later calls can find it again.
        /// </summary>
        public  string ReplaceStyle(string source, string tagId, Dictionary<string, string> newStyle, bool isStyle)
        {
            // set the id for the style replacement but only for one tags
            if (!isStyle)
            {
                newStyle["id"] = tagId;
            }

            string newStyleStr = GetStyleStrFromStyle(newStyle, isStyle);

            return ReplaceStyleStr(source, tagId, newStyleStr);
        }

        /// <summary>
        /// Replaces the attribute text of the opening tag found for tagId. For '&lt;td id="a"
        /// width="5"&gt;' that span is 'id="a" width="5"'. If the id is missing, the span is empty
        /// or any step throws, source comes back unchanged.
        /// </summary>
        public  string ReplaceStyleStr(string source, string tagId, string newStyle)
        {
            string resSrcStr = source;

            try
            {
                int posStyle = -1;
                int posEnd = -1;
                
                bool isStyle;
                string tagName;
                GetStylePosition(resSrcStr, tagId, out isStyle, out posStyle, out posEnd, out tagName);
                // remove old <style> </style>
                if (posStyle >= 0 && posEnd > posStyle)
                {
                    resSrcStr = resSrcStr.Remove(posStyle, posEnd - posStyle);
                    // insert new <style> </style>
                    resSrcStr = resSrcStr.Insert(posStyle, newStyle);
                }
            }
            catch { }

            return resSrcStr;
        }
        
		/// <summary>
		/// GetStyleStr always reports isStyle as false, so the text is parsed as attribute pairs.
		/// When nothing is found, an empty dictionary is returned, not null.
		/// </summary>
		public  Dictionary<string, string> GetStyle(string source, string tagId, out bool isStyle, out string tagName)
		{
			Dictionary<string, string> style = new Dictionary<string, string>();

            string styleStr = GetStyleStr(source, tagId, out isStyle, out tagName);

            if (!string.IsNullOrEmpty(styleStr))
            {
                style = GetStyleFromStr(styleStr, isStyle);
            }

			return style;
		}

        /// <summary>
        /// Returns the raw attribute text of the opening tag for tagId, or null when the id is
        /// missing or the span is empty. isStyle is always false here.
        /// </summary>
        public  string GetStyleStr(string source, string tagId, out bool isStyle, out string tagName)
        {
            string styleStr = null;
            isStyle = false;
            tagName = null;

            try
            {
                int posStyleBegin = -1;
                int posStyleEnd = -1;
                GetStylePosition(source, tagId, out isStyle, out posStyleBegin, out posStyleEnd, out tagName);
				// get style string from <style> </style> tags
				if (posStyleBegin >= 0 && posStyleEnd > posStyleBegin)
				{
					styleStr = source.Substring(posStyleBegin, posStyleEnd - posStyleBegin);
				}
            }
            catch { }

            return styleStr;
        }
        
        /// <summary>
        /// Finds the whole element carrying tagId, with posStartTag at its '&lt;' and posEndTag
        /// just past its matching end tag. img and br stop just past their own '&gt;'. For other
        /// tags it counts same-name opening and closing tags, skipping any inside '&lt;!-- --&gt;',
        /// until the nesting returns to zero. If that never happens, the outputs stay at the
        /// opening '&lt;' and at the index of the '&gt;' after the id.
        /// </summary>
        public  void GetTagPosition(string source, string tagId, out int posStartTag, out int posEndTag, out string tagName)
        {
            posStartTag = -1;
            posEndTag = -1;
            tagName = null;

            if (source != null)
            {
                int posId = -1;
                posId = GetIdPos(source, tagId);

                if (posId >= 0)
                {
                    posStartTag = source.LastIndexOf("<", posId);

                    if (posStartTag >= 0)
                    {
                        int posSpace = source.IndexOf(" ", posStartTag);
                        if (posSpace >= 0)
                        {
                            // The tag name runs from after '<' to the first space and is
                            // lowercased; if no space follows, it stays null.
                            try { tagName = source.Substring(posStartTag + 1, posSpace - (posStartTag + 1)).ToLower(); } catch { }
                        }

                        posEndTag = source.IndexOf(">", posId);

                        switch (tagName)
                        {
                            case "img":
                                // Moving one past the '>' makes the span cover the whole opening
                                // tag, which is all these elements have.
                                posEndTag = posEndTag + 1;
                                return;
                            case "br":
                                posEndTag = posEndTag + 1;
                                return;
                        }


                        if (posEndTag >= 0)
                        {
                            // collect all tags
                            SortedDictionary<int, string> tags = new SortedDictionary<int, string>();

                            // Each occurrence from the opening '<' onward is keyed by its
                            // position, so the walk below sees them in document order.
                            List<string> tagPatterns = new List<string>();

                            tagPatterns.Add("<" + tagName);
							tagPatterns.Add("</" + tagName + ">");
							tagPatterns.Add("/>");
							tagPatterns.Add("<!--");
							tagPatterns.Add("-->");

                            foreach (string tagPattern in tagPatterns)
                            {
                                int posTag = posStartTag;

                                posTag = source.IndexOf(tagPattern, posTag, StringComparison.CurrentCultureIgnoreCase);
                                while (posTag >= 0)
                                {
                                    int posAfter = posTag + tagPattern.Length;
                                    // '<' plus the tag name counts only when no letter or digit
                                    // follows, so a search for '<b' skips '<br' and '<body'.
                                    if (tagPattern != "<" + tagName || posAfter >= source.Length || !char.IsLetterOrDigit(source[posAfter]))
                                    {
                                        tags.Add(posTag, tagPattern.ToLower());
                                    }
                                    posTag = posTag + tagPattern.Length;
                                    posTag = source.IndexOf(tagPattern, posTag, StringComparison.CurrentCultureIgnoreCase);
                                }
                            }

                            // try to find /, which ingnores next end tag
                            Stack<int> beginTagsStack = new Stack<int>();
                            int iBeginTag = -1;
                            int iEndTag = -1;
                            int iEndBrs = -1;
                            bool isCommented = false;
                            // The first entry is always the element's own opening tag, so the
                            // stack empties only at its matching close or self-close.
                            foreach (KeyValuePair<int, string> v in tags)
                            {
                                if (v.Value == "<!--")
                                {
                                    isCommented = true;
                                }
                                if (v.Value == "-->")
                                {
                                    isCommented = false;
                                }
                                if (v.Value == "/>" && !isCommented)
                                {
                                    // A self-closing '/>' closes the most recent opening tag. Only
                                    // a '/>' that belongs to that opening tag counts here.
                                    if (source.LastIndexOf("<", v.Key) == beginTagsStack.Peek())
                                    {
                                        beginTagsStack.Pop();
                                        // Remembers where a self-closing tag ended, so that end is
                                        // used instead of an end-tag position.
                                        iEndBrs = v.Key + v.Value.Length;
                                    }
                                }
                                if (!isCommented)
                                {
                                    if (v.Value == "<" + tagName)
                                    {
                                        if (iBeginTag < 0)
                                        {
                                            iBeginTag = v.Key;
                                        }
                                        beginTagsStack.Push(v.Key);
                                    }

                                    if (v.Value == "</" + tagName + ">")
                                    {
                                        beginTagsStack.Pop();
                                        iEndTag = v.Key + v.Value.Length;
                                    }
                                    // Checked after every entry outside a comment. For '<td
                                    // id="a">x</td>' the entries are '<td' at 0 and '</td>' at 12,
                                    // giving a span of 0 to 17.
                                    if (beginTagsStack.Count == 0)
                                    {
                                        if (iEndBrs > 0)
                                        {
                                            iEndTag = iEndBrs;
                                        }
                                        posStartTag = iBeginTag;
                                        posEndTag = iEndTag;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Locates the attribute text of the opening tag for tagId, running from just after the
        /// first space following '&lt;' up to, but not including, the '&gt;' after the id. isStyle
        /// is always set to false. If no space follows '&lt;', the start stays at the '&lt;'
        /// itself.
        /// </summary>
        public  void GetStylePosition(string source, string tagId, out bool isStyle, out int posStartStyle, out int posEndStyle, out string tagName)
        {
			posStartStyle = -1;
            posEndStyle = -1;
            isStyle = false;
			tagName = null;

            if (source != null)
            {
                int posIdBegin = -1;
                // find ID position
                posIdBegin = GetIdPos(source, tagId);

                if (posIdBegin >= 0)
                {
                    int posTagBegin = source.LastIndexOf("<", posIdBegin);
                    int posStyleBegin = posTagBegin;

                    if (posTagBegin >= 0)
                    {
                        // get tagname
						int posTagEnd = source.IndexOf(" ", posTagBegin);
                        if (posTagEnd >= 0)
                        {
                            try { tagName = source.Substring(posTagBegin + 1, posTagEnd - (posTagBegin + 1)).ToLower(); }
                            catch { }
                            posStyleBegin = posTagEnd + 1;
                        }

                        posTagEnd = source.IndexOf(">", posIdBegin);
                        // get position of <style> </style> text
                        if (posTagEnd >= 0)
                        {
                            posStartStyle = posStyleBegin;
                            posEndStyle = posTagEnd;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the index of the 'id=' text for tagId, or -1. It tries a double-quoted value,
        /// then a single-quoted one, then an unquoted value ended by a space, '&lt;', '&gt;', '/',
        /// CR, LF or tab. Case is ignored throughout.
        /// </summary>
        private int GetIdPos(string source, string tagId)
        {
            int posId = -1;
            if (source == null)
            {
                return posId;
            }
            posId = source.IndexOf(string.Format("id=\"{0}\"", tagId, quoteChar), StringComparison.CurrentCultureIgnoreCase);

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id='{0}'", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0} ", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0}<", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0}>", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0}/", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0}\r", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0}\n", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            if (posId < 0)
            {
                posId = source.IndexOf(string.Format("id={0}\t", tagId), StringComparison.CurrentCultureIgnoreCase);
            }

            return posId;
        }
        
        /// <summary>
        /// In CSS mode, text such as 'color: red; width: 5px' is split on ';' and then on the first
        /// ':'. Otherwise the text is read as HTML attributes. Keys are trimmed and lowercased. A
        /// duplicate key makes Add throw, which is caught, so the first value wins.
        /// </summary>
        public Dictionary<string, string> GetStyleFromStr(string styleStr, bool isStyle)
        {
            Dictionary<string, string> style = new Dictionary<string, string>();
		
            if (styleStr != null)
            {
                // The added space makes the attribute parser flush its last pair; in CSS mode it
                // is trimmed away.
                styleStr += " ";
				if (isStyle)
				{
					string[] styleArr = styleStr.Split(';');
					foreach (string liStr in styleArr)
					{
						// "color: #fff" gives color = "#fff". Parts without ':' make li[1] throw
						// and are dropped. Text after a second ':' stays part of the value.
						string[] li = liStr.Split(new char[] { ':' }, 2);
						try
						{
							style.Add(li[0].Trim().ToLower(), li[1].Trim());
						}
						catch { }
					}
				}
				else
				{
                    // key collects characters until '=' or a quote sets isFormatChar, and value
                    // collects them after that. Quotes toggle isInQuote and are not kept. A space
                    // or '>' outside quotes commits the pair. Tracing 'width="100" align=left '
                    // gives width=100 at the space after the closing quote and align=left at the
                    // trailing space.
                    string key = null;
                    string value = null;

					bool isFormatChar = false;
					bool isInQuote = false;
                    foreach (char charElem in styleStr)
                    {
						switch (charElem)
						{
							case '=':
								if (isInQuote)
								{
									value += charElem.ToString();
								}
								else
								{
									isFormatChar = true;
								}
								break;
							case '"':
							case '\'':
								isInQuote = !isInQuote;
								isFormatChar = true;
								break;
							case ' ':
							case '>':
								// A space before any '=' or quote is dropped, so the key keeps
								// growing until one appears.
								if (isFormatChar)
								{
									if (!isInQuote)
									{
										try 
										{ 
											if (!string.IsNullOrEmpty(key)) 
											{ 
												style.Add(key.Trim().ToLower(), value); 
											} 
										}
										catch { }
										key = null;
										value = null;
										isFormatChar = false;
										isInQuote = false;
									}
									else
									{
										value += charElem.ToString();
									}
								}
								break;
							default:
								if (!isFormatChar)
								{
									key += charElem.ToString();
								}
								else
								{
									value += charElem.ToString();
								}
								break;
						}
                    }
				}
            }
		
            return style;
        }
        
		/// <summary>
		/// CSS mode gives 'color: red; width: 5px;' and attribute mode gives 'id="a" width="5"'.
		/// Entries follow the dictionary's enumeration order, and an empty dictionary gives an
		/// empty string.
		/// </summary>
		public  string GetStyleStrFromStyle(Dictionary<string, string> style, bool isStyle)
		{
			string set = "";
			if (isStyle)
			{
				foreach (KeyValuePair<string, string> elem in style)
				{
					// extend the string
					set += string.Format("{0}: {1}; ", elem.Key, elem.Value);
				}
			}
			else
			{
				foreach (KeyValuePair<string, string> elem in style)
				{
					// extend the string
					set += string.Format("{0}={2}{1}{2} ", elem.Key, elem.Value, quoteChar);
				}
			}
			return set.Trim();
		}

        /// <summary>
        /// Expects a value of '#' followed by hex digits and drops the first character. A missing
        /// key or text that is not hex leaves Color.Empty.
        /// </summary>
        public static Color GetColorFromStyle(Dictionary<string, string> style, string styleName)
        {
            Color resColor = Color.Empty;

            try
            {
                // with alpha is needed
                resColor = Color.FromArgb(Convert.ToInt32("0xff" + style[styleName].Substring(1), 16));
            }
            catch { }

            return resColor;
        }

		/// <summary>
		/// Wraps the element for tagId in prefix and postfix and returns the new text. The out
		/// positions describe the element before the insert. Nothing changes if the element is not
		/// found.
		/// </summary>
		public  string BoxTag(string source, string tagId, string prefix, string postfix, bool checkIfBoxed, out int posStartTag, out int posEndTag, out string tagName)
		{
			string resSrcStr = source;

			GetTagPosition(resSrcStr, tagId, out posStartTag, out posEndTag, out tagName);
			if (posStartTag >= 0 && posEndTag > posStartTag)
			{
				bool setBegin = false;
				bool setEnd = false;
				if (checkIfBoxed)
				{
					// Both checks read the postfix.Length characters at posEndTag, so the two
					// flags always agree: wrapping happens only when the postfix does not already
					// follow the element.
					string txtBefore = "";
					try 
					{ 
						txtBefore = resSrcStr.Substring(posEndTag, postfix.Length).ToLower(); 
					} 
					catch { }
					
					if (txtBefore != postfix.ToLower())
					{
						// insert after
						setEnd = true;
					}

					string txtAfter = "";
					try 
					{ 
						txtAfter = resSrcStr.Substring(posEndTag, postfix.Length).ToLower(); 
					} 
					catch { }

					if (txtAfter != postfix.ToLower())
					{
						// insert before
						setBegin = true;
					}
				}
				else
				{
					setBegin = true;
					setEnd = true;
				}

				if (setBegin && setEnd)
				{
					// The postfix goes in first, so posStartTag is still valid when the prefix is
					// inserted in front.
					resSrcStr = resSrcStr.Insert(posEndTag, postfix);
					resSrcStr = resSrcStr.Insert(posStartTag, prefix);
					
					// try to remove duplicates (only for table td's)
					int posStart = posStartTag + prefix.Length;
					int posEnd = posEndTag + prefix.Length;

					int posDubl = resSrcStr.IndexOf(prefix, posStart);
					while (posDubl > posStart && posDubl < posEnd)
					{
						// duplicate
						resSrcStr = resSrcStr.Remove(posDubl, prefix.Length);
						posEnd = posEnd - prefix.Length;
						posDubl = resSrcStr.IndexOf(prefix, posDubl);
					}

					posDubl = resSrcStr.IndexOf(postfix, posStart);
					while (posDubl > posStart && posDubl < posEnd)
					{
						// duplicate
						resSrcStr = resSrcStr.Remove(posDubl, postfix.Length);
						posEnd = posEnd - postfix.Length;
						posDubl = resSrcStr.IndexOf(postfix, posDubl);
					}
				}
			}
			return resSrcStr;
		}

		/// <summary>
		/// Removes a postfix that directly follows the element and a prefix that directly precedes
		/// it, undoing BoxTag. The postfix is removed first so posStartTag stays valid. Neither
		/// Substring call is guarded here, so the element must have at least prefix.Length
		/// characters before it and postfix.Length after it, or the exception reaches the caller.
		/// </summary>
		public  string UnBoxTag(string source, string tagId, string prefix, string postfix, out int posStartTag, out int posEndTag, out string tagName)
		{
			string resSrcStr = source;

            GetTagPosition(resSrcStr, tagId, out posStartTag, out posEndTag, out tagName);
			if (posStartTag >= 0 && posEndTag > posStartTag)
			{
				// after
				if (resSrcStr.Substring(posEndTag, postfix.Length).ToLower() == postfix.ToLower())
				{
					resSrcStr = resSrcStr.Remove(posEndTag, postfix.Length);
				}
				// before
				if (resSrcStr.Substring(posStartTag - prefix.Length, prefix.Length).ToLower() == prefix.ToLower())
				{
					resSrcStr = resSrcStr.Remove(posStartTag - prefix.Length, prefix.Length);
				}
			}
			return resSrcStr;
		}

        /// <summary>
        /// Same test as the overload below, with the element's positions discarded.
        /// </summary>
        public  bool IsBoxTag(string source, string tagId, string prefix, string postfix, out string tagName)
        {
            int posStart = -1;
            int posEnd = -1;
            return IsBoxTag(source, tagId, prefix, postfix, out posStart, out posEnd, out tagName);
        }

        /// <summary>
        /// True only when the postfix directly follows the element and the prefix directly precedes
        /// it, compared without case. A range error during the check gives false.
        /// </summary>
        public  bool IsBoxTag(string source, string tagId, string prefix, string postfix, out int posStartTag, out int posEndTag, out string tagName)
        {
            bool boxed = false;
            GetTagPosition(source, tagId, out posStartTag, out posEndTag, out tagName);
            if (posStartTag >= 0 && posEndTag > posStartTag)
            {
                try
                {
                    if (source.Substring(posEndTag, postfix.Length).ToLower() == postfix.ToLower() &&
                        source.Substring(posStartTag - prefix.Length, prefix.Length).ToLower() == prefix.ToLower())
                    {
                        boxed = true;
                    }
                }
                catch { }
            }
            return boxed;
        }
        
        /// <summary>
        /// True when GetIdPos finds the id in any of its quoting forms; null source or an exception
        /// gives false.
        /// </summary>
        public  bool IdExists(string source, string id)
        {
            bool exists = false;
            try
            {
                exists = (GetIdPos(source, id) >= 0);
            }
            catch { }
            return exists;
        }

        /// <summary>
        /// idMask is matched as the start of the id value, so 'row' finds id="row12". It tries a
        /// double-quoted value, then an unquoted one, then a single-quoted one. quoteChar reports
        /// the quote that matched, or "" for none or for null source.
        /// </summary>
        public static int IdMaskPos(string source, string idMask, out string quoteChar)
        {
            int posId = -1;
            quoteChar = "";
            try
            {
                if (source == null)
                {
                    return posId;
                }
                quoteChar = "\"";
                posId = source.IndexOf(string.Format("id={1}{0}", idMask, quoteChar), StringComparison.CurrentCultureIgnoreCase);

                if (posId < 0)
                {
                    quoteChar = "";
                    posId = source.IndexOf(string.Format("id={0}", idMask), StringComparison.CurrentCultureIgnoreCase);
                }

                if (posId < 0)
                {
                    quoteChar = "'";
                    posId = source.IndexOf(string.Format("id={1}{0}", idMask, quoteChar), StringComparison.CurrentCultureIgnoreCase);
                }
            }
            catch { }

            return posId;
        }

        /// <summary>
        /// Repeats until no match is left or a match has no end. Each pass cuts from "id=" up to,
        /// but not including, the first space, CR, LF, '&lt;' or '&gt;'.
        /// </summary>
        public static string RemoveId(string source, string idMask)
        {
            string res = source;
            try
            {
                string quoteChar = null;
                int pos = IdMaskPos(res, idMask, out quoteChar);
                // res[pos] is the 'i' of 'id', which is never a terminator, so each cut removes at
                // least one character and the loop moves forward. With mask 'row', '<td id="row1"
                // x>' becomes '<td  x>' because the terminator is kept.
                while (pos >= 0)
                {
                    int posEnd = res.IndexOf(" ", pos);
                    if (posEnd < 0)
                    {
                        posEnd = res.IndexOf(">", pos);
                    }
                    if (posEnd < 0)
                    {
                        break;
                    }
                    if (posEnd >= 0)
                    {
                        // find end of rest of id stuff
                        int backEnd = -1;
                        for (int chpos = pos; chpos <= posEnd; chpos++)
                        {
                            switch (res[chpos])
                            {
                                case '\n':
                                case '\r':
                                case ' ':
                                case '<':
                                case '>':
                                    backEnd = chpos;
                                    break;
                            }
                            if (backEnd >= 0)
                            {
                                // remove
                                res = res.Remove(pos, backEnd - pos);
                                break;
                            }
                        }
                        
                    }
                    pos = IdMaskPos(res, idMask, out quoteChar);
                }

            }
            catch { }

            return res;
        }

        /// <summary>
        /// Removes each block that runs from startTag through endTag, ignoring case. With the
        /// default markers, 'a&lt;!--[[removed]]x[[removed]]--&gt;b' becomes 'ab'.
        /// </summary>
        public static string RemoveComments(string source, string startTag="<!--[[removed]]", string endTag="[[removed]]-->")
        {
            string result = source;

            try
            {
                if (source == null)
                {
                    return result;
                }

                int pos = result.IndexOf(startTag, StringComparison.CurrentCultureIgnoreCase);
                int posEnd = -1;
                int posBegin2 = -1;

                if (pos >= 0)
                {
                    posEnd = result.IndexOf(endTag, pos + startTag.Length, StringComparison.CurrentCultureIgnoreCase);
                }

                // After the first pass, a block is removed only when no second startTag lies
                // before its endTag. The loop stops at a start with no end after it or at a start
                // followed by another start. The first block is removed without that check.
                while (pos >= 0 && posEnd > pos && (posBegin2 > posEnd || posBegin2 < 0))
                {
                    if (posEnd >= 0)
                    {
                        result = result.Remove(pos, posEnd - pos + endTag.Length);
                    }

                    pos = result.IndexOf(startTag, StringComparison.CurrentCultureIgnoreCase);
                    posBegin2 = result.IndexOf(startTag, pos + startTag.Length, StringComparison.CurrentCultureIgnoreCase);
                    posEnd = result.IndexOf(endTag, pos + startTag.Length, StringComparison.CurrentCultureIgnoreCase);
                }

            }
            catch { }

            return result;
        }

        /// <summary>
        /// Looks back from position for the last startTag. The result is true when no endTag found
        /// by the same backward search lies after that start. No start gives false, null source
        /// gives true, and an out-of-range position throws, which is caught and gives false.
        /// </summary>
        public static bool IsCommented(string source, int position, string startTag="<!--", string endTag="-->")
        {
            bool res = false;
            try
            {
                if (source != null)
                {
                    int posStart = source.LastIndexOf(startTag, position, StringComparison.CurrentCultureIgnoreCase);
                    if (posStart >= 0)
                    {
                        res = (source.LastIndexOf(endTag, position, StringComparison.CurrentCultureIgnoreCase) < posStart);
                    }

                }
                else
                {
                    res = true;
                }
            }
            catch { }

            return res;
        }
        #endregion
    }
}

/*
 * Copies an MSHTML element's width, height, align, id and inline style into plain editable
 * properties when constructed. Save writes them back, and an empty or None value removes the
 * attribute instead of writing it. Until Save runs, edits stay in this object only. The raw
 * element is kept in ObjectData and cast once to several element types. Static helpers convert
 * attribute values to int, string and Color.
 */
using System;
using System.ComponentModel;
using System.Linq;
using mshtml;

namespace HtmlEditorClassLibrary
{
    public class C_HtmlPropertiesBase
    {
        /// <summary>
        /// Null when the wrapped value is not an IHTMLElement; in that case the constructor reads
        /// nothing and Save writes nothing.
        /// </summary>
        private IHTMLElement _element;
        /// <summary>
        /// Each of these holds the wrapped value cast to that element type, or null when it is not
        /// one.
        /// </summary>
        private HTMLImg _img;
        private HTMLTable _table;
        private HTMLTableCol _col;
        private HTMLTableRow _row;
        private HTMLTableCell _cell;
        private HTMLParaElement _p;
        private HTMLDivElement _div;
        private HTMLAnchorElement _a;
        private object _objectData;

        private string _width;
        private string _height;
        private string _id;
        private string _tagName;
        private string _style;

        /// <summary>
        /// Set explicitly because None is the last member, so default(TypeAlign) would be Left.
        /// </summary>
        private TypeAlign _align = TypeAlign.None;

        public string Style
        {
            get
            {
                return _style;
            }

            set
            {
                _style = value;
            }
        }
        public string TagName
        {
            get
            {
                return _tagName;
            }
        }

        /// <summary>
        /// Hidden from property grids, which then list only the editable attributes.
        /// </summary>
        [Browsable(false)]
        public object ObjectData
        {
            get
            {
                return _objectData;
            }
        }

        /// <summary>
        /// Lets a property grid treat None as the unchanged value and offer a reset to it.
        /// </summary>
        [DefaultValue(TypeAlign.None)]
        public TypeAlign Align
        {
            get
            {
                return _align;
            }
            set
            {
                _align = value;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        public string Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public C_HtmlPropertiesBase(object value)
        {
            try
            {
                _element = value as IHTMLElement;
                _img = value as HTMLImg;
                _table = value as HTMLTable;
                _col = value as HTMLTableCol;
                _row = value as HTMLTableRow;
                _cell = value as HTMLTableCell;
                _p = value as HTMLParaElement;
                _div = value as HTMLDivElement;
                _a = value as HTMLAnchorElement;

                _objectData = value;

                if (_element != null)
                {
                    // A throw here skips the remaining reads, so later properties keep their
                    // defaults.
                    try
                    {
                        _tagName = _element.tagName;

                        // A missing attribute leaves Width or Height null rather than empty.
                        Width = (_element.getAttribute("width", 0) != null ?
                            _element.getAttribute("width", 0).ToString() : null);
                        Height = (_element.getAttribute("height", 0) != null ?
                            _element.getAttribute("height", 0).ToString() : null);

                        Align = TypeAlign.None;
                        // Enum.Parse ignores case, so align="center" gives Center. A missing
                        // attribute passes null, and a word such as "justify" fails to parse; both
                        // throws are caught, and Align stays None.
                        try
                        {
                            Align = (TypeAlign)Enum.Parse(typeof(TypeAlign),
                                (_element.getAttribute("align", 0) != null ?
                                    _element.getAttribute("align", 0).ToString() : null), true);
                        }
                        catch
                        {
                        }

                        Id = _element.id;
                        Style = _element.style.cssText;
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
        /// Each attribute is written when it has a value and removed when it is empty, so clearing
        /// a property deletes it from the markup. All writes share one try, so a write that throws
        /// skips every write after it.
        /// </summary>
        public virtual void Save()
        {
            try
            {
                if (_element != null)
                {
                    if (!String.IsNullOrEmpty(Id))
                    {
                        _element.id = Id;
                    }
                    else
                    {
                        _element.removeAttribute("id");
                    }

                    if (Align != TypeAlign.None)
                    {
                        // Align is written as its member name, for example "Center".
                        _element.setAttribute("align", Align.ToString());
                    }
                    else
                    {
                        _element.removeAttribute("align");
                    }

                    if (!String.IsNullOrEmpty(Width))
                    {
                        // Width and height are written as given, so a value like "50%" or
                        // "100px" is kept as it is.
                        _element.setAttribute("width", Width);
                    }
                    else
                    {
                        _element.removeAttribute("width");
                    }

                    if (!String.IsNullOrEmpty(Height))
                    {
                        _element.setAttribute("height", Height);
                    }
                    else
                    {
                        _element.removeAttribute("height");
                    }

                    if (!String.IsNullOrEmpty(Style))
                    {
                        _element.style.cssText = Style;
                    }
                    else
                    {
                        // An empty Style removes the whole style attribute rather than setting
                        // empty cssText.
                        _element.removeAttribute("style");
                    }
                }
            }
            catch
            {
            }
        }

        public enum TypeAlign
        {
            Left,
            Right,
            Center,
            None
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for null and throws for non-numeric text, and nothing here
        /// catches that.
        /// </summary>
        public static int ToInt(object o)
        {
            return Convert.ToInt32(o);
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string, but this helper returns null
        /// for null. Being a static overload taking object, it does not replace the instance
        /// ToString.
        /// </summary>
        public static string ToString(object o)
        {
            if (o != null)
            {
                return Convert.ToString(o);
            }

            return null;
        }

        /// <summary>
        /// Reads a hex color, with or without '#', as opaque. For example, "#336699" becomes
        /// "0xff336699", and its base-16 parse gives the 32-bit pattern that FromArgb reads as
        /// alpha 255, red 0x33, green 0x66 and blue 0x99. Null, a name such as "red" or any other
        /// non-hex text is caught and gives Color.Empty.
        /// </summary>
        public static System.Drawing.Color ToColor(object colorString)
        {
            System.Drawing.Color clr = System.Drawing.Color.Empty;
            try
            {
                string st = colorString.ToString();

                if (st.Contains("#"))
                {
                    st = st.Replace("#", "");
                }

                clr = System.Drawing.Color.FromArgb(Convert.ToInt32("0xff" + st, 16));
            }
            catch
            {
            }

            return clr;
        }
    }
}

/*
 * Copies an mshtml image element's src, alt, border, hspace and vspace into string properties when
 * constructed, lets callers edit them, and writes them back to the same element in Save after the
 * base class has saved. Each attribute is written in its own try block, so an exception on one,
 * such as int.Parse on "abc", is caught and the later attributes are still written. A null or
 * empty border, hspace or vspace removes that attribute from the element rather than setting it.
 */
using mshtml;
using System;
using System.ComponentModel;

namespace HtmlEditorClassLibrary
{
    public class C_HtmlImgProperties : C_HtmlPropertiesBase
    {
        private string _src;
        private string _border;
        private string _hSpace;
        private string _vSpace;
        private string _alt;

        public string Alt
        {
            get { return _alt; }
            set { _alt = value; }
        }

       

        /// <summary>
        /// DefaultValue does not initialise _hSpace; it only tells a property grid which value
        /// counts as default, so the field keeps whatever the constructor read.
        /// </summary>
        [DefaultValue("0")]
        public string HSpace
        {
            get { return _hSpace; }
            set { _hSpace = value; }
        }

        [DefaultValue("0")]
        public string VSpace
        {
            get { return _vSpace; }
            set { _vSpace = value; }
        }

        [DefaultValue("0")]
        public string Border
        {
            get { return _border; }
            set { _border = value; }
        }

        public string Src
        {
            get { return _src; }
            set { _src = value; }
        }

        /// <summary>
        /// Casts the element held by the base class back to HTMLImg; the as operator yields null
        /// for any other type.
        /// </summary>
        private HTMLImg ObjectData
        {
            get { return base.ObjectData as HTMLImg; }
        }

        public C_HtmlImgProperties(mshtml.HTMLImg value) : base(value)
        {
            Src = value.src;
            Alt = value.alt;
            Border = ToString(value.border);
            HSpace = ToString(value.hspace);
            VSpace = ToString(value.vspace);
        }

        public override void Save()
        {
            base.Save();
            
            try
            {
                ObjectData.src = Src;
            }
            catch
            {
            }

            try
            {
                ObjectData.alt = Alt;
            }
            catch
            {
            }

            try
            {
                if (!String.IsNullOrEmpty(Border))
                {
                    ObjectData.border = Border;
                }
                else
                {
                    ((DispHTMLImg)ObjectData).removeAttribute("border", 1);
                }
            }
            catch
            {
            }

            try
            {
                if (!String.IsNullOrEmpty(HSpace))
                {
                    // int.Parse throws on values like "5px" or on overflow; the catch then leaves
                    // the element's hspace as it was.
                    ObjectData.hspace = int.Parse(HSpace);
                }
                else
                {
                    ((DispHTMLImg)ObjectData).removeAttribute("hspace", 1);
                }
            }
            catch
            {
            }

            try
            {
                if (!String.IsNullOrEmpty(VSpace))
                {
                    ObjectData.vspace = int.Parse(VSpace);
                }
                else
                {
                    ((DispHTMLImg)ObjectData).removeAttribute("vspace", 1);
                }
            }
            catch
            {
            }
        }
    }
}

/*
 * Reads a table cell's background colour, column span, row span and nowrap flag into editable
 * properties, and Save writes them back to the cell after the base class saves. The colour is
 * written as #RRGGBB without alpha, and Color.Empty removes bgColor. That colour step has no try
 * block, so an exception there leaves Save before the spans and nowrap are written. Empty spans
 * and a false NoWrap remove their attribute, and unparsable spans are caught and skipped.
 */
using mshtml;
using System;
using System.ComponentModel;
using System.Drawing;

namespace HtmlEditorClassLibrary
{
    public class C_HtmlTableCellProperties : C_HtmlPropertiesBase
    {
        public Color BgColor { get; set; } = Color.Empty;

        [DefaultValue("1")]
        public string ColSpan { get; set; }

        [DefaultValue("1")]
        public string RowSpan { get; set; }

        [DefaultValue(false)]
        public bool NoWrap { get; set; } = false;

        
        private HTMLTableCell ObjectData
        {
            get { return base.ObjectData as HTMLTableCell; }
        }


        public C_HtmlTableCellProperties(mshtml.HTMLTableCell value) : base(value)
        {
            BgColor = ToColor(value.bgColor);

            ColSpan = C_HtmlPropertiesBase.ToString(value.colSpan);
            RowSpan = C_HtmlPropertiesBase.ToString(value.rowSpan);
            NoWrap = value.noWrap;
        }

        public override void Save()
        {
            base.Save();

            if (!BgColor.IsEmpty)
            {
                // Example: R 255, G 10, B 200 gives "#FF0AC8"; the alpha channel is dropped.
                ObjectData.bgColor = String.Format("#{0:X2}{1:X2}{2:X2}", BgColor.R, BgColor.G, BgColor.B);
            }
            else
            {
                ((DispHTMLTableCell)ObjectData).removeAttribute("bgColor", 1); 
            }

            try
            {
                if (!String.IsNullOrEmpty(this.ColSpan))
                {
                    ObjectData.colSpan = int.Parse(this.ColSpan);
                }
                else
                {
                    ((DispHTMLTableCell)ObjectData).removeAttribute("colSpan", 1);
                }
            }
            catch
            {
            }

            try
            {
                if (!String.IsNullOrEmpty(this.RowSpan))
                {
                    ObjectData.rowSpan = int.Parse(this.RowSpan);
                }
                else
                {
                    ((DispHTMLTableCell)ObjectData).removeAttribute("rowSpan", 1);
                }
            }
            catch
            {
            }

            try
            {
                // False removes the attribute instead of writing noWrap = false, so the cell ends
                // up without any nowrap attribute.
                if (NoWrap)
                {
                    ObjectData.noWrap = NoWrap;
                }
                else
                {
                    ((DispHTMLTableCell)ObjectData).removeAttribute("noWrap", 1);
                }                   
            }
            catch
            {
            }
        }
    }
}

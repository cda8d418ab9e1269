/*
 * Extends the shared attribute snapshot with table settings read from an HTMLTable: cell padding,
 * cell spacing, border and background color, plus row and column counts. The counts are taken once
 * in the constructor and are not refreshed when rows or columns change later. Save writes the
 * shared attributes through base.Save first, then the table attributes, with padding, spacing and
 * border each in its own try.
 */
using System;
using System.ComponentModel;
using mshtml;

namespace HtmlEditorClassLibrary
{
    public class C_HtmlTableProperties : C_HtmlPropertiesBase
    {
        private string _cellPadding;
        private string _cellSpacing;

        private int _rows;
        private int _columns;

        private System.Drawing.Color _bgColor = System.Drawing.Color.Empty;
        private string _border;


        /// <summary>
        /// Save treats "1" as the value to leave alone, matching this default.
        /// </summary>
        [DefaultValue("1")]
        public string Border
        {
            get
            {
                return _border;
            }
            set
            {
                _border = value;
            }
        }

        /// <summary>
        /// Cell count of the first row when the object was built; 0 for a table with no rows.
        /// </summary>
        public int Columns
        {
            get
            {
                return _columns;
            }
        }

        public int Rows
        {
            get
            {
                return _rows;
            }
        }

        /// <summary>
        /// Within this class, ObjectData means the table itself, or null when the wrapped value is
        /// not an HTMLTable, instead of the base's untyped object.
        /// </summary>
        HTMLTable ObjectData
        {
            get
            {
                return base.ObjectData as HTMLTable;
            }
        }

        public System.Drawing.Color BgColor
        {
            get
            {
                return _bgColor;
            }
            set
            {
                _bgColor = value;
            }
        }

        public string CellSpacing
        {
            get
            {
                return _cellSpacing;
            }
            set
            {
                _cellSpacing = value;
            }
        }

        public string CellPadding
        {
            get
            {
                return _cellPadding;
            }
            set
            {
                _cellPadding = value;
            }
        }

        /// <summary>
        /// value must be non-null, because these reads, unlike the base constructor's, are not
        /// guarded. Absent attributes give null strings, and bgColor goes through ToColor, so an
        /// absent or non-hex color gives Color.Empty.
        /// </summary>
        public C_HtmlTableProperties(HTMLTable value)
            : base(value)
        {
            CellPadding = (value.cellPadding != null ?
                            value.cellPadding.ToString() : null);

            CellSpacing = (value.cellSpacing != null ?
                            value.cellSpacing.ToString() : null);

            BgColor = ToColor(value.bgColor);

            Border = (value.border != null ?
                            value.border.ToString() : null);

            _rows = value.rows.length;
            try
            {
                _columns = 0;
                // item(0, 0) fetches the first row. When there is none, the cast yields null or
                // the call throws, and either way Columns stays 0.
                HTMLTableRow row = value.rows.item(0, 0) as HTMLTableRow;
                if (row != null)
                {
                    _columns = row.cells.length;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// base.Save runs first, so the shared attributes are written even if a table write below
        /// fails.
        /// </summary>
        public override void Save()
        {
            base.Save();

            try
            {
                if (!String.IsNullOrEmpty(CellPadding))
                {
                    ObjectData.cellPadding = CellPadding;
                }
                else
                {
                    ObjectData.removeAttribute("cellPadding");
                }
            }
            catch
            {
            }

            try
            {
                if (!String.IsNullOrEmpty(CellSpacing))
                {
                    ObjectData.cellSpacing = CellSpacing;
                }
                else
                {
                    ObjectData.removeAttribute("cellSpacing");
                }
            }
            catch
            {
            }

            try
            {
                // Any value other than "1" is written; "1" leaves the element's border attribute
                // as it already is.
                if (Border != "1")
                {
                    ObjectData.border = Border;
                }
            }
            catch
            {
            }

            if (!BgColor.IsEmpty)
            {
                // Alpha is dropped: R=51, G=102, B=153 is written as "#336699".
                ObjectData.bgColor = String.Format("#{0:X2}{1:X2}{2:X2}", BgColor.R, BgColor.G, BgColor.B);
            }
            else
            {
                try
                {
                    ObjectData.removeAttribute("bgColor");
                }
                catch
                {
                }
            }
        }
    }
}

// Stand-in for Internet Explorer's mshtml element interfaces (element, body, image, table, row,
// cell and the other element kinds the editor tells apart), which are not rebuilt: only the
// members the HTML editor and its property classes call. Nothing implements them here; under Mono
// no element ever reaches the editor.
namespace mshtml
{
    public interface IHTMLElement
    {
        string id { get; set; }

        string tagName { get; }

        string outerHTML { get; }

        IHTMLElement parentElement { get; }

        IHTMLStyle style { get; }

        /// <summary>
        /// Null when the attribute is missing.
        /// </summary>
        object getAttribute(string strAttributeName, int lFlags = 0);

        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);

        bool removeAttribute(string strAttributeName, int lFlags = 1);
    }

    public interface IHTMLBodyElement
    {
        IHTMLTxtRange createTextRange();
    }

    public interface IHTMLImgElement
    {
        string align { get; set; }

        string alt { get; set; }

        string href { get; }
    }

    public interface IHTMLTableCell
    {
    }

    public interface HTMLImg
    {
        string src { get; set; }

        string alt { get; set; }

        object border { get; set; }

        int hspace { get; set; }

        int vspace { get; set; }

        int width { get; set; }

        int height { get; set; }
    }

    public interface DispHTMLImg
    {
        bool removeAttribute(string strAttributeName, int lFlags = 1);
    }

    public interface HTMLTable
    {
        object bgColor { get; set; }

        object border { get; set; }

        object cellPadding { get; set; }

        object cellSpacing { get; set; }

        IHTMLElementCollection rows { get; }

        /// <summary>
        /// Index -1 appends; returns the new row.
        /// </summary>
        object insertRow(int index = -1);

        void deleteRow(int index = -1);

        bool removeAttribute(string strAttributeName, int lFlags = 1);
    }

    public interface HTMLTableRow
    {
        IHTMLElementCollection cells { get; }

        /// <summary>
        /// Index -1 appends; returns the new cell.
        /// </summary>
        object insertCell(int index = -1);

        void deleteCell(int index = -1);
    }

    public interface HTMLTableCell
    {
        object bgColor { get; set; }

        int colSpan { get; set; }

        int rowSpan { get; set; }

        bool noWrap { get; set; }
    }

    public interface DispHTMLTableCell
    {
        bool removeAttribute(string strAttributeName, int lFlags = 1);
    }

    public interface HTMLTableCol
    {
    }

    public interface HTMLBody
    {
    }

    public interface DispHTMLBody
    {
        bool removeAttribute(string strAttributeName, int lFlags = 1);
    }

    public interface HTMLPhraseElement
    {
    }

    public interface HTMLParaElement
    {
    }

    public interface HTMLDivElement
    {
    }

    public interface HTMLAnchorElement
    {
    }
}

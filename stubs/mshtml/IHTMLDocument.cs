// Stand-in for Internet Explorer's mshtml document interfaces (the document, its selection and the
// text and control ranges), which are not rebuilt: only the members the HTML editor calls. Nothing
// implements them here; under Mono the WebBrowser's Document stays null, so the editor never gets
// such an object and its calls end in its own catch blocks.
using System.Collections;

namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }

        string designMode { get; set; }

        string readyState { get; }

        IHTMLSelectionObject selection { get; }
    }

    public interface IHTMLSelectionObject
    {
        /// <summary>
        /// "none", "text" or "control".
        /// </summary>
        string type { get; }

        /// <summary>
        /// An IHTMLTxtRange for a text selection, an IHTMLControlRange for a control selection.
        /// </summary>
        object createRange();
    }

    public interface IHTMLTxtRange
    {
        string text { get; set; }

        string htmlText { get; }

        IHTMLElement parentElement();

        void collapse(bool Start = true);

        bool findText(string String, int count = 1073741823, int Flags = 0);

        void select();

        void pasteHTML(string html);

        string getBookmark();

        bool queryCommandSupported(string cmdID);

        bool queryCommandEnabled(string cmdID);

        bool execCommand(string cmdID, bool showUI = false, object value = null);
    }

    public interface IHTMLControlRange
    {
        int length { get; }

        IHTMLElement item(int index);
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }

        /// <summary>
        /// With no arguments, the first element.
        /// </summary>
        object item(object name = null, object index = null);
    }

    public interface IHTMLStyle
    {
        string cssText { get; set; }
    }
}

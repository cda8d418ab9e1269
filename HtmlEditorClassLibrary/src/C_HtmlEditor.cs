/*
 * Turns a WinForms WebBrowser into a rich HTML editor. The TextHtml setter loads markup into the
 * browser. When the control is not read-only, it also switches the MSHTML document into design
 * mode and keeps that COM document in _ihtmlDocument. The selection helpers all start from that
 * document's selection object and branch on its type: control selections yield images, tables and
 * cells, while text or empty selections yield text ranges. Toolbar and context-menu handlers call
 * thin wrappers over the browser's ExecCommand, or open dialogs for images, tables, links, search
 * and element properties. Many methods catch and discard exceptions, so a failure usually shows
 * only as no change.
 */
using mshtml;
using C_FunctionsHtmlEditor = global::C_Functions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FormTextEditor = TalsaNix.FormTextEditor;

namespace HtmlEditorClassLibrary
{
    /// <summary>
    /// Holds the editor state in the fields below. The loading code (TextHtml, WaitForComplete,
    /// ReturnFocus) and the selection code (GetControlRange, GetTextRange, FindText,
    /// GetFirstControl) share that state. The TextHtml setter reads _readOnly at the moment it
    /// runs, so a later change to ReadOnly only toggles toolbar items and navigation, not the
    /// design mode of the document already loaded.
    /// </summary>
    public class C_HtmlEditor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Baseline for Updated: the markup from the last TextHtml set, after any contenteditable
        /// attribute on body has been removed. Updated compares the browser's current DocumentText
        /// against this string.
        /// </summary>
        private string _originalText;
        /// <summary>
        /// Chooses the TextHtml setter's branch: design mode on when false, off when true. It also
        /// blocks the SelectedText setter and the write-back from EditHtmlSource.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Backing field for Updated; the getter recomputes it on every read.
        /// </summary>
        private bool _updated;
        /// <summary>
        /// Captured at the start of each TextHtml set. It records whether the browser had focus
        /// before reloading, which the Navigated and ProgressChanged handlers then test.
        /// </summary>
        private bool _isFocused;
        /// <summary>
        /// When true, GetControlRange, ChangeProperties, FindParentElement, ShowElementProperties
        /// and the TextHtml setter append diagnostic text through AddEvent.
        /// </summary>
        private bool _logEvents;
        /// <summary>
        /// Selection type strings, compared case-insensitively through IsStringEqual against
        /// IHTMLSelectionObject.type. A text selection and a bare caret ("none") both give text
        /// ranges; "control" gives element ranges.
        /// </summary>
        private const string SELECT_TYPE_TEXT = "text";
        private const string SELECT_TYPE_CONTROL = "control";
        private const string SELECT_TYPE_NONE = "none";
        /// <summary>
        /// Command name passed to execCommand on a text range. It is also used as the insert-image
        /// toolbar button's Tag and as the Operation of the HtmlEditorException thrown by
        /// InsertImagePrompt.
        /// </summary>
        private const string HTML_COMMAND_INSERT_IMAGE = "InsertImage";
        /// <summary>
        /// Compared case-insensitively against an element's tagName, so "img" and "IMG" both count
        /// as an image.
        /// </summary>
        private const string IMAGE_TAG = "IMG";
        /// <summary>
        /// Markup as last loaded. The TextHtml getter returns it in read-only mode or when the
        /// browser has no document. The constructor's TextHtml = null call replaces this initial
        /// value, leaving an empty string.
        /// </summary>
        private string _textHtml = "<html></html>";
        /// <summary>
        /// COM document taken from the browser in the TextHtml setter. Until the first assignment
        /// it is null, so the selection helpers run into their catch blocks and return null or
        /// false.
        /// </summary>
        private IHTMLDocument2 _ihtmlDocument;
        /// <summary>
        /// Search dialog, created on first use and reused until it is disposed. Its OnSearch
        /// handler is attached only when a new instance is created, so it is never subscribed twice
        /// to the same form.
        /// </summary>
        private FormSearch formSearchReplace;
        /// <summary>
        /// Properties window, reused across calls so that picking another element refreshes the
        /// open window instead of opening a second one.
        /// </summary>
        private FormProperties _formProperties;
        /// <summary>
        /// Control that ReturnFocus focuses after each load. ShowTextHtml sets it, and it stays set
        /// until the next ShowTextHtml call.
        /// </summary>
        private Control _controlReturnFocus;

        /// <summary>
        /// Raised by every assignment to NewLineBr, including one that assigns the value it already
        /// holds.
        /// </summary>
        public event System.EventHandler OnEditModeChanged;

        public C_HtmlEditor()
        {
            // Must run first: everything below uses the browser and combo boxes created there.
            this.InitializeComponent();

            try
            {
                this.webBrowserEditor.GotFocus += this.webBrowserEditor_GotFocus;
                this.webBrowserEditor.Navigated += this.webBrowserEditor_Navigated;
                // Runs the setter with null while _readOnly is still false. The browser ends up in
                // design mode with an empty document, and _textHtml becomes an empty string. Any
                // failure here lands in the empty catch below and skips the combo setup.
                TextHtml = null;

                // Lists every installed font family. The combo is Sorted, so names appear
                // alphabetically whatever order Families returns.
                foreach (FontFamily oneFontFamily in FontFamily.Families)
                {
                    this.toolStripComboBoxFont.Items.Add(oneFontFamily.Name);
                }
                // FindString matches by case-insensitive prefix and returns -1 when no item
                // matches. A changed index raises SelectedIndexChanged, which sends FontName to
                // the document.
                this.toolStripComboBoxFont.SelectedIndex = this.toolStripComboBoxFont.FindString("Calibri");

                // Adds the seven sizes "1" to "7", the scale used by the FontSize command. Single
                // digits sort the same as strings and as numbers, so the Sorted combo keeps them
                // in numeric order.
                for (int fs = 1; fs < 8; fs++)
                {
                    this.toolStripComboBoxFontSize.Items.Add(fs.ToString());
                }
                // Preselects "3". The resulting SelectedIndexChanged sends FontSize "3" to the
                // freshly loaded document.
                this.toolStripComboBoxFontSize.SelectedIndex = this.toolStripComboBoxFontSize.FindString("3");
            }
            catch { }
        }

        private void webBrowserEditor_GotFocus(object sender, EventArgs e)
        {
        }

        public bool LogEvents
        {
            get { return _logEvents; }
            set
            {
                _logEvents = value;
            }
        }

        /// <summary>
        /// Collects entries while LogEvents is true. LoggedEvents hands out this same list
        /// instance, so callers can read or clear it directly.
        /// </summary>
        private List<string> _loggedEvents = new List<string>();

        public List<string> LoggedEvents
        {
            get { return _loggedEvents; }
        }

        public void AddEvent(string eventStr)
        {
            try
            {
                // Each entry gets two trailing newlines, so concatenated entries are separated by
                // a blank line.
                _loggedEvents.Add(eventStr + Environment.NewLine + Environment.NewLine);
            }
            catch { }
        }

        /// <summary>
        /// Color.Empty by default. It is copied to the buttons of the properties, hyperlink and
        /// table dialogs.
        /// </summary>
        private Color _buttonBgColor = Color.Empty;

        /// <summary>
        /// Define button background color in Properties for visual using
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public Color ButtonBgColor
        {
            get { return _buttonBgColor; }
            set { _buttonBgColor = value; }
        }

        /// <summary>
        /// Toolbar background color
        /// </summary>
        [System.ComponentModel.Category("RuntimeDisplay")]
        [System.ComponentModel.Description("Toolbar background color")]
        public Color ToolbarBackColor
        {
            get
            {
                // Reads and writes the toolbar directly; no separate field is kept.
                return toolStripButtons.BackColor;
            }
            set
            {
                toolStripButtons.BackColor = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string SelectedText
        {
            get
            {
                // Stays null when no document is loaded, when there is no selection, or when the
                // selection is a control. In that last case createRange returns a control range,
                // and the `as` cast yields null.
                string returnValue = null;

                try
                {
                    IHTMLSelectionObject htmlSelection = this._ihtmlDocument.selection;
                    if (htmlSelection != null)
                    {
                        IHTMLTxtRange range = htmlSelection.createRange() as IHTMLTxtRange;

                        if (range != null)
                        {
                            returnValue = range.text;
                        }
                    }

                }
                catch { }

                return returnValue;
            }
            set
            {
                try
                {
                    // Ignored when read-only. Otherwise the selected text is replaced through the
                    // range's text property, which inserts the value as plain text rather than
                    // markup.
                    if (!_readOnly)
                    {
                        IHTMLSelectionObject htmlSelection = this._ihtmlDocument.selection;
                        if (htmlSelection != null)
                        {
                            IHTMLTxtRange range = htmlSelection.createRange() as IHTMLTxtRange;

                            if (range != null)
                            {
                                range.text = value;
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the element range for the current selection, or null. The first attempt runs
        /// only for a "control" selection; the second tries any selection type but with a
        /// non-throwing cast.
        /// </summary>
        private IHTMLControlRange GetControlRange()
        {
            IHTMLSelectionObject htmlSelection = null;
            IHTMLControlRange range = null;

            try
            {
                htmlSelection = this._ihtmlDocument.selection;

                if (LogEvents)
                {
                    if (this._ihtmlDocument != null) AddEvent("ihtmlDocument OK");
                    else AddEvent("ihtmlDocument is null");
                    if (htmlSelection != null) AddEvent("Selection type=" + htmlSelection.type);
                    else AddEvent("Selection is null");
                }

                // A direct cast is used only when the type is "control", because a text range
                // would not convert.
                if (IsStringEqual(htmlSelection.type, SELECT_TYPE_CONTROL))
                {
                    if (LogEvents) AddEvent("selection.type, SELECT_TYPE_CONTROL, OK");
                    range = (IHTMLControlRange)htmlSelection.createRange();
                    if (LogEvents && range != null) AddEvent("Range OK");
                }

                // Fallback with `as`: for a text or caret selection createRange returns a text
                // range, so the cast gives null and the method returns null.
                if (range == null && htmlSelection != null)
                {
                    if (LogEvents) AddEvent("Range not found");
                    // Try get range
                    range = htmlSelection.createRange() as IHTMLControlRange;
                }

                if (LogEvents && range != null) AddEvent("Range result OK");
            }
            catch (Exception ex)
            {
                // Any COM or cast error is logged and turned into a null result, which callers
                // treat as "no element selected".
                if (LogEvents) AddEvent(ex.ToString());
                range = null;
            }

            return range;
        }

        /// <summary>
        /// Gives a text range for a text selection or a bare caret; a caret gives a collapsed range
        /// where commands and pasted HTML take effect. A control selection matches neither type and
        /// yields null, so ExecuteCommandRange and InsertTable do nothing while an image or table
        /// is selected.
        /// </summary>
        private IHTMLTxtRange GetTextRange()
        {
            IHTMLSelectionObject htmlSelection = null;
            IHTMLTxtRange range = null;

            try
            {
                htmlSelection = this._ihtmlDocument.selection;

                if (IsStringEqual(htmlSelection.type, SELECT_TYPE_TEXT) || IsStringEqual(htmlSelection.type, SELECT_TYPE_NONE))
                {
                    range = (IHTMLTxtRange)htmlSelection.createRange();
                }
            }
            catch (Exception)
            {
                range = null;
            }

            return range;
        }

        /// <summary>
        /// Searches from the current selection, selects the first match and, when replaceText is
        /// not null, overwrites the match with it. The mode value is passed unchanged as the
        /// findText flags. Returns true only when a match was found.
        /// </summary>
        private bool FindText(string textToFind, int startPos = 1073741823, int mode = 0, bool forward = true, string replaceText = null)
        {
            bool ret = false;
            IHTMLSelectionObject htmlSelection = null;
            IHTMLTxtRange range = null;

            try
            {
                htmlSelection = this._ihtmlDocument.selection;
                // The direct cast throws when an element is selected, which jumps to the catch and
                // returns false; searching therefore needs a text selection or caret.
                range = (IHTMLTxtRange)htmlSelection.createRange();

                // Falls back to a range over the whole body when the selection yields no range.
                if (range == null && this._ihtmlDocument.body != null)
                {

                    IHTMLBodyElement body = (IHTMLBodyElement)(this._ihtmlDocument.body);
                    if (body != null)
                    {
                        range = body.createTextRange();
                    }
                }

                if (range != null)
                {
                    // Forward searches start from the end of the current range, backward ones from
                    // its start. Example: with the previous match "cat" still selected, a forward
                    // search collapses past it and finds the next "cat" instead of the same one
                    // again.
                    if (forward)
                        range.collapse(false);
                    else
                        range.collapse(true);

                    // findText reads a negative count as a backward search, so the same startPos
                    // is negated for backward mode.
                    if (range.findText(textToFind, forward ? startPos : -startPos, mode))
                    {
                        // Is found
                        ret = true;
                        // Select text
                        range.select();

                        // Replacement happens only after select(), so the new text takes the place
                        // of the match that was just highlighted.
                        if (replaceText != null)
                        {
                            range.text = replaceText;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including the cast failure above, leaves ret false.
                range = null;
            }

            return ret;
        }

        /// <summary>
        /// Both InsertImage overloads delegate to ReplaceImage. With an image selected they change
        /// that image; otherwise they insert a new one at the caret.
        /// </summary>
        public void InsertImage(string imageLocation)
        {
            InsertImage(imageLocation, Size.Empty);
        }

        public void InsertImage(string imageLocation, Size newSize)
        {
            ReplaceImage(imageLocation, newSize);
        }

        /// <summary>
        /// Reports the size and src of the first image in a control selection. With no image
        /// selected it returns an argument object with a null ImageUrl and Size.Empty.
        /// </summary>
        public InsertImageArg GetImageSize()
        {
            InsertImageArg result = new InsertImageArg();

            try
            {
                // Try to replace image
                HTMLImg contextImage = null;
                IHTMLControlRange range = GetControlRange();

                if (range != null)
                {
                    try
                    {
                        // Only the first HTMLImg in the range is read; other selected elements are
                        // skipped.
                        for (int i = 0; i < range.length; i++)
                        {
                            contextImage = range.item(i) as HTMLImg;
                            if (contextImage != null)
                            {
                                result.Size = new Size(contextImage.width, contextImage.height);
                                result.ImageUrl = contextImage.src;
                                break;
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return result;
        }

        public void ReplaceImage(string imageLocation)
        {
            ReplaceImage(imageLocation, Size.Empty);
        }

        /// <summary>
        /// Points the first selected image at imageLocation and resizes it when a size is given. If
        /// no image is selected, an InsertImage command is run instead.
        /// </summary>
        public void ReplaceImage(string imageLocation, Size newSize)
        {
            try
            {
                // Try to replace image
                HTMLImg contextImage = null;
                IHTMLControlRange range = GetControlRange();
                bool okImage = false;

                if (range != null)
                {
                    try
                    {
                        for (int i = 0; i < range.length; i++)
                        {
                            contextImage = range.item(i) as HTMLImg;
                            if (contextImage != null)
                            {
                                okImage = true;
                                contextImage.src = imageLocation;
                                // Size(0, 0) equals Size.Empty, so a zero size keeps the image's
                                // current width and height rather than shrinking it.
                                if (newSize != Size.Empty)
                                {
                                    contextImage.width = newSize.Width;
                                    contextImage.height = newSize.Height;
                                }
                                break;
                            }
                        }
                    }
                    catch { }
                }

                // Insert image
                if (!okImage)
                {
                    // Runs on the current text range. If a non-image element such as a table is
                    // selected, GetTextRange returns null and nothing is inserted.
                    ExecuteCommandRange(HTML_COMMAND_INSERT_IMAGE, imageLocation);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the properties window for the selected image, table or cell. With findParent true
        /// and a text selection, it uses the nearest such element around the caret. If nothing
        /// qualifies, it shows the "no object" message.
        /// </summary>
        public void ChangeProperties(bool findParent)
        {
            try
            {
                if (LogEvents) AddEvent("Start");

                IHTMLControlRange htmlRange = GetControlRange();
                IHTMLTxtRange txtRange = GetTextRange();
                IHTMLElement element = null;

                if (LogEvents)
                {
                    if (htmlRange != null) AddEvent("Range input OK");
                    if (txtRange != null) AddEvent("TXT Range input OK");
                }

                bool isObject = false;
                // A null control range means a text selection or caret. With findParent false this
                // branch finds nothing, and the message below is shown.
                if (htmlRange == null)
                {
                    if (findParent && txtRange != null)
                    {
                        element = txtRange.parentElement();

                        // The range's own parent element is tried first, but only if it is already
                        // a supported type.
                        if (IsSupportedElement(element)) isObject = ShowElementProperties(element);
                        if (!isObject)
                        {
                            // Otherwise climbs to the nearest supported ancestor. Example: caret
                            // in bold text inside a table cell gives the bold element, which is
                            // not supported, so the climb stops at the cell and its properties are
                            // shown.
                            element = FindParentElement(element);
                            isObject = ShowElementProperties(element);
                        }

                        if (LogEvents)
                        {
                            if (element != null) AddEvent("Element found in text range OK");
                            else AddEvent("Element not found in text range");
                            AddEvent("Is object " + isObject.ToString());
                        }
                    }
                }
                else
                {
                    // Control selection: tries each selected element in turn and stops at the
                    // first one that produced a properties window.
                    for (int iRange = 0; iRange < htmlRange.length; iRange++)
                    {
                        try
                        {
                            try
                            {
                                element = htmlRange.item(iRange);
                                isObject = ShowElementProperties(element);

                                if (LogEvents)
                                {
                                    if (element != null) AddEvent("Root Element found OK");
                                    else AddEvent("Element not found in root");
                                    AddEvent("Root element Is object " + isObject.ToString());
                                }
                            }
                            catch (Exception ex)
                            {
                                if (LogEvents)
                                {
                                    AddEvent(ex.ToString());
                                }
                            }

                            // If an item matched none of the shown types, its nearest supported
                            // ancestor is tried instead.
                            if (!isObject)
                            {
                                element = FindParentElement(element);

                                if (element != null)
                                {
                                    isObject = ShowElementProperties(element);
                                }

                                if (LogEvents)
                                {
                                    if (element != null) AddEvent("Parent Element found OK");
                                    else AddEvent("Parent Element not found");
                                    AddEvent("Parent element Is object " + isObject.ToString());
                                }
                            }
                        }
                        catch { }

                        if (isObject)
                        {
                            break;
                        }
                    }
                }

                // Shown whenever neither the element nor an ancestor was accepted by
                // ShowElementProperties.
                if (!isObject)
                {
                    MessageBox.Show(Properties.Resources.NoObjectIsSelected);
                }

                if (LogEvents)
                {
                    try
                    {
                        if (element != null) AddEvent("Element type=" + element.GetType().ToString());
                        else AddEvent("Element = null");
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                if (LogEvents)
                {
                    AddEvent(ex.ToString());
                }
            }

            if (LogEvents) AddEvent("End");
        }

        /// <summary>
        /// Find a html element with assigned properties
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private IHTMLElement FindParentElement(IHTMLElement element)
        {
            if (element != null)
            {
                // Checks the starting element first, then each parent in turn for at most 100
                // steps. The result is the first supported element, null once the root is passed,
                // or the element reached when the limit or an exception stops the walk.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        if (IsSupportedElement(element)) break;

                        element = element.parentElement;
                        if (element == null) break;
                        if (LogEvents)
                        {
                            AddEvent(String.Format("Find Element type={0}, Id={1}, OuterHtml={2}",
                            element.GetType().ToString(), element.id, element.outerHTML));
                        }
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            return element;
        }

        /// <summary>
        /// Opens the properties window when the element is an image, table or cell, and returns
        /// whether it counts as an object. The casts test the element's COM class, so a cell
        /// matches only as HTMLTableCell.
        /// </summary>
        private bool ShowElementProperties(IHTMLElement element)
        {
            bool isObject = false;

            try
            {
                HTMLImg elementImg = null;
                HTMLTable table = null;
                HTMLTableCell cell = null;
                HTMLPhraseElement htmlBold = null;

                if (element != null)
                {
                    elementImg = element as HTMLImg;
                    table = element as HTMLTable;
                    htmlBold = element as HTMLPhraseElement;
                    cell = element as HTMLTableCell;

                    if (LogEvents)
                    {
                        AddEvent(String.Format("Show Element type={0}, Id={1}, OuterHtml={2}",
                                element.GetType().ToString(), element.id, element.outerHTML));

                        if (element.parentElement != null)
                        {
                            AddEvent(String.Format("Show Parent Element type={0}, Id={1}, OuterHtml={2}",
                                element.parentElement.GetType().ToString(), element.parentElement.id, element.parentElement.outerHTML));
                        }
                    }

                    // Each match opens the same shared window with that element. A table row
                    // passes IsSupportedElement but matches none of these three checks, so for a
                    // row isObject stays false here.
                    if (elementImg != null)
                    {
                        // Image is selected
                        isObject = true;
                        ShowProperties(elementImg);
                    }

                    if (table != null)
                    {
                        // Table is selected
                        isObject = true;
                        ShowProperties(table);
                    }

                    if (cell != null)
                    {
                        // Cell is selected
                        isObject = true;
                        ShowProperties(cell);
                    }

                    try
                    {
                        if (!isObject)
                        {
                            // For an unmatched element, a short description (type, id and a
                            // yyMMddHHmm timestamp) goes to SetUserValue under the key
                            // "UnknownDesignObject". For a matched element that key is set to
                            // null.
                            string unknownElement = String.Format("Ty={0}, Id={1}, Ti={2}",
                                element.GetType().ToString(), element.id, System.DateTime.Now.ToString("yyMMddHHmm"));

                            C_FunctionsHtmlEditor.SetUserValue("UnknownDesignObject", unknownElement);
                        }
                        else
                        {
                            C_FunctionsHtmlEditor.SetUserValue("UnknownDesignObject", null);
                        }
                    }
                    catch { }

                    // Checked after the key is stored, so a phrase element is recorded as unknown
                    // and opens no window. It still counts as an object, which ends the parent
                    // search and suppresses the "no object" message.
                    if (htmlBold != null)
                    {
                        // Text selected
                        isObject = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (LogEvents)
                {
                    AddEvent(ex.ToString());
                }
            }

            return isObject;
        }

        /// <summary>
        /// Decides where FindParentElement stops climbing. Cells are recognised through their
        /// interface; rows, tables and images through their classes.
        /// </summary>
        public bool IsSupportedElement(IHTMLElement element)
        {
            bool support = false;
            if (element is IHTMLTableCell || element is HTMLTableRow || element is HTMLTable || element is HTMLImg)
            {
                support = true;
            }

            return support;
        }

        /// <summary>
        /// Reuses one properties window, recreating it only when it was closed or disposed. It sets
        /// the target object each time and shows the window, owned by this control, only when
        /// hidden. A second call therefore just swaps the object displayed.
        /// </summary>
        private void ShowProperties(object obj)
        {
            try
            {
                if (this._formProperties == null || this._formProperties.IsDisposed)
                {
                    this._formProperties = new FormProperties();
                }
                this._formProperties.TopMost = true;
                this._formProperties.ObjectProperties = obj;
                this._formProperties.ButtonBgColor = this.ButtonBgColor;
                if (!this._formProperties.Visible)
                {
                    this._formProperties.Show(this);
                }
            }
            catch { }
        }

        /// <summary>
        /// Prompts for an image link, alternate text and alignment, prefilled from a selected
        /// image. It then inserts the image and writes alt and align onto it. Selecting a non-image
        /// element throws HtmlEditorException, which the outer catch absorbs, so the call returns
        /// without showing the dialog.
        /// </summary>
        public void InsertImagePrompt()
        {
            try
            {
                string imageLink = string.Empty;
                string imageText = string.Empty;
                ImageAlignOption imageAlign = ImageAlignOption.Left;

                // Check for an already selected image
                IHTMLElement controlElement = null;
                controlElement = GetFirstControl();
                if (controlElement != null)
                {
                    if (IsStringEqual(controlElement.tagName, C_HtmlEditor.IMAGE_TAG))
                    {
                        IHTMLImgElement currentImage = (IHTMLImgElement)controlElement;
                        // Prefills from the image's href and alt. Alignment is read only when the
                        // attribute is present.
                        imageLink = currentImage.href;
                        imageText = currentImage.alt;
                        if (currentImage.align != null)
                        {
                            // Unknown alignment strings fall back to Left through TryParseEnum.
                            imageAlign = (ImageAlignOption)TryParseEnum(typeof(ImageAlignOption), currentImage.align, ImageAlignOption.Left);
                        }
                    }
                    else
                    {
                        throw new HtmlEditorException("Can only Insert an Image over a previous Image.", C_HtmlEditor.HTML_COMMAND_INSERT_IMAGE);
                    }
                }

                // Initialize and execute the Insert Image Dialog
                using (EnterImageForm imageForm = new EnterImageForm())
                {
                    imageForm.ImageLink = imageLink;
                    imageForm.ImageText = imageText;
                    imageForm.ImageAlign = imageAlign;
                    // Copies font, colours and layout direction from ParentForm. With no parent
                    // form this throws, and the outer catch ends the method before the dialog
                    // appears.
                    this.DefineDialogProperties(imageForm);

                    if (imageForm.ShowDialog(this.ParentForm) == DialogResult.OK)
                    {
                        // Process result
                        imageLink = imageForm.ImageLink;
                        imageText = imageForm.ImageText;
                        imageAlign = imageForm.ImageAlign;

                        // An empty link inserts nothing, even when the dialog returned OK.
                        if (imageLink != string.Empty)
                        {
                            // Execute the command
                            this.ExecuteCommandRange(C_HtmlEditor.HTML_COMMAND_INSERT_IMAGE, imageLink);
                            // After the insert, the new image has to be the selected control;
                            // otherwise alt and align are left unset.
                            controlElement = GetFirstControl();
                            if (controlElement != null)
                            {
                                // If no alternate text is provided, use the image Link
                                if (imageText == string.Empty) imageText = imageLink;
                                if (IsStringEqual(controlElement.tagName, C_HtmlEditor.IMAGE_TAG))
                                {
                                    IHTMLImgElement currentImage = (IHTMLImgElement)controlElement;
                                    currentImage.alt = imageText;
                                    // Left is treated as the default and never written. Other
                                    // values are written lower-cased, so TextTop becomes
                                    // "texttop".
                                    if (imageAlign != ImageAlignOption.Left)
                                    {
                                        currentImage.align = imageAlign.ToString().ToLower();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Parse a string into an emumerated type
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="stringValue"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private object TryParseEnum(System.Type enumType, string stringValue, object defaultValue)
        {
            // Parses case-insensitively and returns defaultValue on any failure. Example: "middle"
            // gives Middle, and "center" gives the default. Enum.Parse also accepts digit strings,
            // so "3" maps to Bottom, the fourth member.
            object result = defaultValue;

            try
            {
                result = Enum.Parse(enumType, stringValue, true);
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Set a Dialog's properties similar to the parent dialog
        /// </summary>
        /// <param name="dialog"></param>
        private void DefineDialogProperties(System.Windows.Forms.Form dialog)
        {
            // Gives the dialog the parent form's font, colours, cursor and right-to-left setting.
            // CenterParent then centres it over the owner passed to ShowDialog.
            dialog.Font = this.ParentForm.Font;
            dialog.ForeColor = this.ParentForm.ForeColor;
            dialog.BackColor = this.ParentForm.BackColor;
            dialog.Cursor = this.ParentForm.Cursor;
            dialog.RightToLeft = this.ParentForm.RightToLeft;
            dialog.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Gets the current selected control (or null if a text selection)
        /// </summary>
        /// <returns></returns>
        private IHTMLElement GetFirstControl()
        {
            // Returns item 0 of a control selection. It returns null for text or caret selections,
            // for an empty control range, and when the document is not loaded.
            IHTMLSelectionObject htmlSelection = null;
            IHTMLControlRange range = null;
            IHTMLElement element = null;

            try
            {
                htmlSelection = this._ihtmlDocument.selection;

                if (IsStringEqual(htmlSelection.type, SELECT_TYPE_CONTROL))
                {
                    range = (IHTMLControlRange)htmlSelection.createRange();
                    if (range.length > 0)
                    {
                        element = range.item(0);
                    }
                }
            }
            catch (Exception)
            {
                element = null;
            }

            return element;
        }

        /// <summary>
        /// Executes a command on the selected text range
        /// </summary>
        /// <param name="command">Command to execute</param>
        /// <param name="data">Data associated with the command.  If no data is required, pass an empty string.</param>
        private void ExecuteCommandRange(string command, object data)
        {
            // Uses the current text range, so the command is skipped whenever an element rather
            // than text is selected.
            this.ExecuteCommandRange(GetTextRange(), command, data);
        }

        private void ExecuteCommandRange(IHTMLTxtRange range, string command, object data)
        {
            try
            {
                // Runs the command only when the range reports it as both supported and enabled.
                // Otherwise the call silently does nothing. The command's own UI is always
                // suppressed.
                if (range != null && range.queryCommandSupported(command) && range.queryCommandEnabled(command))
                {
                    range.execCommand(command, false, data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Case-insensitive, culture-aware comparison. Two nulls compare equal; a null against a
        /// non-null string does not. Example: "Control" equals "control".
        /// </summary>
        private bool IsStringEqual(string tagText, string tagType)
        {
            if (String.Compare(tagText, tagType, true) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows text HTML to be edited, after return focus the control specified
        /// </summary>
        /// <param name="textHtml">Text HTML to edit</param>
        /// <param name="controlReturnFocus">Control where return focus after loading the text</param>
        public void ShowTextHtml(string textHtml, Control controlReturnFocus = null)
        {
            // Stored before the setter runs, because the setter's final ReturnFocus focuses this
            // control.
            _controlReturnFocus = controlReturnFocus;
            TextHtml = textHtml;
        }

        /// <summary>
        /// Gets or sets text HTML editing.
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(false)]
        public string TextHtml
        {
            // In editing mode the live browser text is returned, so user edits are included. In
            // read-only mode, or where the browser has no document (Mono), the stored text is
            // returned, never null.
            get
            {
                if (!_readOnly && this.webBrowserEditor.Document != null)
                {
                    return this.webBrowserEditor.DocumentText;
                }
                else
                {
                    if (_textHtml != null) return _textHtml;
                    else return ("");
                }
            }
            set
            {
                try
                {
                    // Clean unnecessary html
                    value = RemoveContentEditableAttribute(value);
                    // Example: `<body contenteditable="true">` arrives here as `<body>`, so the
                    // stored text and the Updated baseline never carry that attribute.
                    _textHtml = value;
                    // Read before the browser is touched: the handlers that fire during navigation
                    // compare against the focus state from before the reload.
                    _isFocused = this.webBrowserEditor.Focused;
                    this.webBrowserEditor.Parent = this.panelWebBrowser;
                    this._originalText = value;
                    // In edit mode navigation is switched off; in read-only mode it is allowed,
                    // and Navigating filters the links.
                    this.webBrowserEditor.AllowNavigation = _readOnly;

                    // New blank document
                    this.webBrowserEditor.DocumentText = "<html></html>";
                    // Edit mode: take the DOM, wait for it to load, switch design mode on, then
                    // write the content.
                    if (!_readOnly)
                    {
                        // The DOM of the blank document just requested. If the cast fails, the
                        // outer catch ends the whole setter.
                        object o = this.webBrowserEditor.Document.DomDocument;
                        
                        _ihtmlDocument = (IHTMLDocument2)o;

                        if (LogEvents)
                        {
                            if (this._ihtmlDocument != null) AddEvent("_ihtmlDocument starting OK");
                            else
                            {
                                AddEvent("_ihtmlDocument starting False");
                                try
                                {
                                    AddEvent("Type of DomDocument" + o.GetType()?.ToString());
                                }
                                catch { }
                            }
                        }

                        // Waits, pumping messages, until the blank document has loaded, so
                        // designMode and Write act on a ready document.
                        WaitForComplete();

                        if (this.webBrowserEditor.Document != null)
                        {
                            if (this._ihtmlDocument.designMode.ToLower() != "on")
                            {
                                this._ihtmlDocument.designMode = "On";
                            }
                        }

                        // Writes only when the content differs from what the browser already
                        // reports, then pumps messages so the write is processed.
                        if (!string.IsNullOrEmpty(_textHtml) && !_textHtml.Equals(this.webBrowserEditor.DocumentText))
                        {
                            this.webBrowserEditor.Document.OpenNew(false).Write(_textHtml);
                            Application.DoEvents();
                        }
                        else
                        {
                            // Empty content still gets a body element, so design mode has a place
                            // to put the caret.
                            if (string.IsNullOrEmpty(_textHtml))
                            {
                                this.webBrowserEditor.Document.OpenNew(false).Write("<html><body></body></html>");
                                Application.DoEvents();
                            }

                            // Control is edited yet
                            this._ihtmlDocument.designMode = "On";
                        }
                    }
                    else
                    {
                        // Read-only: design mode off, write the content, refresh fully, and
                        // return. This skips the trailing write and ReturnFocus, although
                        // DocumentCompleted still calls ReturnFocus.
                        if (this.webBrowserEditor.Document != null)
                        {
                            _ihtmlDocument = (IHTMLDocument2)this.webBrowserEditor.Document.DomDocument;

                            if (this._ihtmlDocument.designMode.ToLower() != "off")
                            {
                                this._ihtmlDocument.designMode = "Off";
                            }
                        }

                        this.webBrowserEditor.Document.OpenNew(false).Write(_textHtml);
                        this.webBrowserEditor.Refresh(WebBrowserRefreshOption.Completely);
                        return;
                    }

                    // Edit mode continues here. The content is written into a new document again,
                    // then the browser refreshes and focus moves to the requested control.
                    if (_textHtml == null) _textHtml = string.Empty;

                    this.webBrowserEditor.Document.OpenNew(false).Write(_textHtml);
                    this.webBrowserEditor.Refresh(WebBrowserRefreshOption.Completely);

                    ReturnFocus();
                }
                catch { }
            }
        }

        /// <summary>
        /// Pumps messages for up to 30 seconds until the document reports "complete" or
        /// "interactive". The loop runs only when the state is "loading" on entry; any other state
        /// skips straight to ReturnFocus.
        /// </summary>
        private void WaitForComplete()
        {
            // Wait for ready state
            if (_ihtmlDocument.readyState == "loading")
            {
                DateTime start = DateTime.Now;
                while (this._ihtmlDocument.readyState != "complete" & this._ihtmlDocument.readyState != "interactive")
                {
                    Application.DoEvents();
                    if (DateTime.Now > start.AddSeconds(30))
                    {
                        break;
                    }
                }
            }

            ReturnFocus();
        }

        /// <summary>
        /// Re-enables the browser panel and, when ShowTextHtml named a control, moves focus to it.
        /// </summary>
        private void ReturnFocus()
        {
            this.panelWebBrowser.Enabled = true;
            if (_controlReturnFocus != null)
            {
                _controlReturnFocus.Focus();
            }
        }

        public void Body_KeyPress(object sender, HtmlElementEventArgs args)
        {
        }

        [System.Runtime.InteropServices.DispId(0)]
        public void OnDocumentKeyPress(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Runs only for read-only text, where (!_readOnly).ToString() gives "False" as the
        /// attribute value.
        /// </summary>
        private void ChangeContentEditable()
        {
            try
            {
                if (_textHtml != null && _readOnly)
                {
                    SetHtmlAttribute(_textHtml, "body", "contenteditable", (!_readOnly).ToString());
                }
            }
            catch { }
        }

        public event System.EventHandler DocumentCompleted;

        /// <summary>
        /// Forwards the browser's completion to subscribers first, then returns focus, so each
        /// completed load ends with focus on the requested control.
        /// </summary>
        private void webBrowserEditor_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.DocumentCompleted != null)
            {
                this.DocumentCompleted(sender, e);
            }

            ReturnFocus();
        }

        /// <summary>
        /// Opens a plain text editor on the live markup, or on the stored text when no document
        /// exists. After OK in edit mode, the edited text is written into a new document.
        /// _originalText is not changed, so Updated afterwards compares against the text loaded
        /// before the edit.
        /// </summary>
        private void EditHtmlSource()
        {
            try
            {
                FormTextEditor f = new FormTextEditor();
                f.textBoxEditor.ReadOnly = _readOnly;
                f.textBoxEditor.Text = this.webBrowserEditor.Document != null ? this.webBrowserEditor.DocumentText : _textHtml;

                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (!_readOnly)
                    {
                        _textHtml = f.textBoxEditor.Text;
                        this.webBrowserEditor.Document.OpenNew(false);
                        this.webBrowserEditor.Document.Write(_textHtml);
                    }
                }
            }
            catch { }
        }

        [System.ComponentModel.Browsable(false)]
        public bool Updated
        {
            // Recomputes on each read: true when the browser's DocumentText differs from
            // _originalText. It returns false when _textHtml is null or the comparison throws. A
            // value assigned through the setter is replaced on the next read.
            get { _updated = false; try { if (_textHtml != null) _updated = !this._originalText.Equals(this.webBrowserEditor.DocumentText); } catch { } return _updated; }
            set { _updated = value; }
        }

        [System.ComponentModel.Browsable(true)]
        public BorderStyle WebBrowserBorderStyle
        {
            get { return this.panelWebBrowser.BorderStyle; }
            set { this.panelWebBrowser.BorderStyle = value; }
        }

        /// <summary>
        /// True by default: a plain Enter key is turned into a Shift+Enter line break by the
        /// PreviewKeyDown handler.
        /// </summary>
        private bool _newLineBr = true;
        [System.ComponentModel.Browsable(true)]
        public bool NewLineBr
        {
            get
            {
                return _newLineBr;
            }
            set
            {
                this._newLineBr = value;

                try
                {
                    // Setting Checked from code does not raise the item's Click handler, so this
                    // sync does not call back into the setter.
                    if (value != this.toolStripMenuItemStandard.Checked)
                    {
                        this.toolStripMenuItemStandard.Checked = value;
                    }
                }
                catch { }

                if (this.OnEditModeChanged != null)
                {
                    this.OnEditModeChanged(this, new EventArgs());
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        public bool ReadOnly
        {
            get { return this._readOnly; }
            set
            {
                // Hides the toolbar and the editing menu items in read-only mode. The loaded
                // document keeps its current design mode until TextHtml is assigned again.
                this._readOnly = value;

                this.toolStripButtons.Visible = !_readOnly;
                this.toolStripMenuItemStandard.Visible = !_readOnly;
                this.toolStripSeparatorStandard.Visible = !_readOnly;

                this.toolStripMenuItemPaste.Visible = !_readOnly;
                this.insertImageToolStripMenuItem.Visible = !_readOnly;
                this.objectPropertiesToolStripMenuItem.Visible = !_readOnly;
                this.insertTableToolStripMenuItem.Visible = !_readOnly;
                this.findOrReplaceToolStripMenuItem.Visible = !_readOnly;
                this.insertTableToolStripMenuItem.Visible = !_readOnly;
                this.toolStripMenuItemCut.Visible = !_readOnly;
                this.toolStripMenuItemHyperlink.Visible = !_readOnly;
                this.toolStripSeparatorEdit.Visible = !_readOnly;

                this.webBrowserEditor.CausesValidation = !_readOnly;
                // Navigation is allowed only in read-only mode; even then, Navigating cancels
                // every target except about:blank.
                this.webBrowserEditor.AllowNavigation = _readOnly;
            }
        }

        private void SetEditableAttribude()
        {
            try
            {
                string attributeName = "contenteditable";
                HtmlDocument document = this.webBrowserEditor.Document;
                if (document.Body != null)
                {
                    if (!_readOnly)
                    {
                        // Sets contenteditable on the live body element. In read-only mode the
                        // attribute is first set to "false" and then removed from the body's DOM
                        // element.
                        document.Body.SetAttribute(attributeName, "true");
                    }
                    else
                    {
                        document.Body.SetAttribute(attributeName, "false");

                        // Remove attribute "contenteditable"
                        HtmlElement body = document.Body;
                        if (body != null)
                        {
                            ((DispHTMLBody)(body.DomElement as HTMLBody)).removeAttribute(attributeName, 1);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Set attribute "contenteditable" on body tag
        /// </summary>
        /// <param name="hmlSource"></param>
        /// <param name="readOnly"></param>
        public string SetContentEditableAttribute(string hmlSource, bool readOnly)
        {
            string result = hmlSource;
            try
            {
                string attrName = "contenteditable";
                string value = null;
                // Read-only: the attribute is removed, and the following call with a null value
                // removes nothing further. Editable: SetHtmlAttribute replaces any existing value.
                // Example: `<body>` becomes `<body contenteditable="true">`.
                if (readOnly)
                {
                    // remove attribute "contenteditable" in body tag if set to true
                    result = RemoveHtmlAttribute(result, "body", attrName);
                }
                else
                {
                    // set attribute "contenteditable" in body tag to true
                    value = "true";
                }
                result = SetHtmlAttribute(result, "body", attrName, value);
            }
            catch { }

            return result;
        }

        private static string RemoveContentEditableAttribute(string result)
        {
            // Used by the TextHtml setter, so loaded markup never keeps a contenteditable
            // attribute on its body tag.
            string attrName = "contenteditable";

            // remove attribute "contenteditable" in body tag if exists
            result = RemoveHtmlAttribute(result, "body", attrName);
            return result;
        }

        /// <summary>
        /// Edits one attribute on the first tag whose text starts with "&lt;" + tagName, using
        /// plain string search. An existing attribute with an "=" is removed; then, when value is
        /// not null, ` attr="value"` is inserted right after the tag name. Null input, a missing
        /// tag or a tag without "&gt;" returns the input unchanged.
        /// </summary>
        public static string SetHtmlAttribute(string htmlSource, string tagName, string attrName, string value)
        {
            string result = htmlSource;

            try
            {
                if (result != null)
                {
                    bool consumed = false;

                    // search tag 
                    int tg = result.IndexOf("<" + tagName, StringComparison.CurrentCultureIgnoreCase);
                    // Case-insensitive, and it matches a prefix: the first "<body" wins, whatever
                    // follows it.
                    if (tg >= 0)
                    {
                        // search end of tag '>'
                        int tg2 = result.IndexOf(">", tg, StringComparison.CurrentCultureIgnoreCase);
                        // tg2 marks the end of the tag; an attribute counts as present only when
                        // it appears before this point.
                        if (tg2 >= 0)
                        {
                            // search attr
                            int at = result.IndexOf(attrName, tg, StringComparison.CurrentCultureIgnoreCase);
                            // The name is searched from the tag start through the rest of the
                            // text, so a hit past tg2 belongs to later content.
                            if (at >= 0) // attribute exists
                            {
                                // Attribute present in the tag. Without an "=" before tg2,
                                // consumed stays false and the markup is returned unchanged, so
                                // `<body contenteditable>` is neither removed nor replaced.
                                if (at < tg2)
                                {
                                    int ec = result.IndexOf("=", at + attrName.Length, StringComparison.CurrentCultureIgnoreCase);
                                    int ecm = tg2;

                                    // Scans the value that starts after "=". ecm is the end of the
                                    // span to delete and begins at the tag's ">".
                                    if (ec >= 0 && ec < tg2)
                                    {
                                        ec++; // move next character
                                        char endChar = '\0';
                                        // get current value
                                        string eval = null;
                                        bool loop = false;
                                        // The scan collects characters into eval and sets endChar
                                        // to the first quote seen before any value text. It stops
                                        // at the matching quote, at a space or ">" after an
                                        // unquoted value, or at a line break.
                                        for (int i = ec; i < ecm; i++)
                                        {
                                            char c = result[i];
                                            switch (c)
                                            {
                                                // A space or ">" ends only an unquoted value that
                                                // has already started; inside quotes, or before any
                                                // value text, it is skipped.
                                                case ' ':
                                                case '>':
                                                    {
                                                        if (eval != null && endChar == '\0')
                                                        {
                                                            ecm = i;
                                                            loop = true;
                                                        }
                                                    }
                                                    break;
                                                // A matching closing quote ends the value and is
                                                // included in the removal. The first quote before
                                                // any value text opens a quoted value.
                                                case '\"':
                                                case '\'':
                                                    {
                                                        if (endChar == result[i])
                                                        {
                                                            ecm = i + 1;
                                                            loop = true;
                                                        }
                                                        else if (endChar == '\0' && eval == null)
                                                        {
                                                            endChar = result[i];
                                                        }
                                                    }
                                                    break;
                                                // A line break ends the value wherever it appears,
                                                // even inside quotes.
                                                case '\n':
                                                case '\r':
                                                    {
                                                        ecm = i;
                                                        loop = true;
                                                    }
                                                    break;
                                                default:
                                                    {
                                                        eval += result[i].ToString();
                                                    }
                                                    break;
                                            }
                                            if (loop) break;
                                        }

                                        // eval is still null for an empty value such as "", so
                                        // nothing is removed, but a non-null value is still
                                        // inserted below.
                                        if (eval != null)
                                        {
                                            // remove attr with end space
                                            try
                                            {
                                                // Trailing spaces after the value are removed along
                                                // with the attribute.
                                                while (ecm < result.Length && result[ecm] == ' ')
                                                {
                                                    ecm++; // remove original ending space
                                                }

                                                try
                                                {
                                                    // If the span's last character is the tag's ">", it
                                                    // is kept out of the removal.
                                                    if (ecm > at && ecm <= result.Length && result[ecm - 1] == '>')
                                                    {
                                                        ecm--; // keep ending '>'
                                                    }
                                                }
                                                catch { }

                                            }
                                            catch { }

                                            // Example: `<body contenteditable="true">x` has at = 6
                                            // and ecm = 28, and removing that span leaves `<body
                                            // >x`.
                                            result = result.Remove(at, ecm - at);

                                            // check if one space was left from remove and removed it
                                            try
                                            {
                                                // Removes the single space left behind, turning
                                                // `<body >x` into `<body>x`.
                                                string testNoAttr = "<" + tagName + " >";
                                                if (result.Substring(tg).StartsWith(testNoAttr, StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    result = result.Remove(tg + 1 + tagName.Length, 1);
                                                }
                                            }
                                            catch { }
                                        }

                                        consumed = true;
                                    }
                                }
                                else
                                {
                                    // The name only occurs after the tag, so the tag is treated as
                                    // lacking the attribute.
                                    consumed = true;
                                }
                            }
                            else
                            {
                                consumed = true; // attribute not exists
                            }

                            // Insertion goes right after the tag name. Example: `<body>` with
                            // "true" becomes `<body contenteditable="true">`.
                            if (consumed && value != null)
                            {
                                result = result.Insert(tg + 1 + tagName.Length, String.Format(" {0}=\"{1}\"", attrName, value));
                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        public static string RemoveHtmlAttribute(string htmlSource, string tagName, string attrName)
        {
            // A null value removes the attribute without inserting anything.
            return SetHtmlAttribute(htmlSource, tagName, attrName, null);
        }

        private void editHtmlSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EditHtmlSource();
        }

        public void ExecCommand(string command)
        {
            // The single-argument form passes showUI true, so any UI the command has may appear.
            ExecCommand(command, true, null);
        }

        public void ExecCommand(string command, bool showUI, object value)
        {
            // Does nothing before a document exists; commands apply to the current selection in
            // the browser document.
            if (this.webBrowserEditor.Document != null)
            {
                this.webBrowserEditor.Document.ExecCommand(command, showUI, value);
            }
        }

        public void Cut()
        {
            ExecCommand("cut");
        }

        public void Copy()
        {
            ExecCommand("copy");
        }

        public void Paste()
        {
            ExecCommand("paste");
        }

        public void SelectAll()
        {
            ExecCommand("SelectAll");
        }

        public void Print()
        {
            ExecCommand("Print");
        }

        public void Bold()
        {
            ExecCommand("Bold");
        }

        public void Italic()
        {
            ExecCommand("Italic");
        }

        public void Underline()
        {
            ExecCommand("Underline");
        }

        /// <summary>
        /// Receives the family name chosen in the font combo.
        /// </summary>
        public void FontName(string fontName)
        {
            ExecCommand("FontName", true, fontName);
        }

        /// <summary>
        /// Receives "1" to "7" from the size combo.
        /// </summary>
        public void FontSize(string fontSize)
        {
            ExecCommand("FontSize", true, fontSize);
        }

        public void FontColor(string foreColor)
        {
            ExecCommand("ForeColor", true, foreColor);
        }

        public void BackgroundColor(string backColor)
        {
            ExecCommand("BackColor", true, backColor);
        }

        public void JustifyLeft()
        {
            ExecCommand("JustifyLeft");
        }

        public void JustifyCenter()
        {
            ExecCommand("JustifyCenter");
        }

        public void JustifyRight()
        {
            ExecCommand("JustifyRight");
        }

        public void InsertOrderedList()
        {
            ExecCommand("InsertOrderedList");
        }

        public void InsertUnorderedList()
        {
            ExecCommand("InsertUnorderedList");
        }

        /// <summary>
        /// With showUI, opens this control's own hyperlink dialog prefilled with url and applies
        /// the entered link; an empty link or Cancel changes nothing. Without UI, url is applied as
        /// given. The browser's own link UI is never used.
        /// </summary>
        public void CreateLink(bool showUI = false, string url = null)
        {
            try
            {
                if (showUI)
                {
                    FormInsertHyperlink f = new FormInsertHyperlink();
                    f.buttonCancel.BackColor = ButtonBgColor;
                    f.buttonClose.BackColor = ButtonBgColor;
                    f.HyperLink = url;
                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        string link = f.HyperLink;
                        if (!string.IsNullOrEmpty(link))
                        {
                            ExecCommand("CreateLink", false, link);
                        }
                    }
                }
                else
                {
                    ExecCommand("CreateLink", false, url);
                }
            }
            catch { }
        }

        public void UnLink()
        {
            ExecCommand("UnLink", false, "http://none.none");
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            Paste();
        }

        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        private void buttonAddTo_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void buttonPaste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        private void buttonBold_Click(object sender, EventArgs e)
        {
            Bold();
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            Paste();
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            Bold();
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            Italic();
        }

        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            Underline();
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            Print();
        }

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                // ColorTranslator.ToHtml gives a colour name for named colours and a #RRGGBB
                // string otherwise. Example: ARGB (255, 0, 128, 255) becomes "#0080FF".
                this.FontColor(System.Drawing.ColorTranslator.ToHtml(colorDialog.Color));
            }
        }

        private void toolStripComboBoxFonts_Click(object sender, EventArgs e)
        {
        }

        private void toolStripComboBoxFonts_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSelectedFont();
        }

        /// <summary>
        /// Throws if no font is selected, because SelectedItem would then be null.
        /// </summary>
        private void SetSelectedFont()
        {
            this.FontName(this.toolStripComboBoxFont.SelectedItem.ToString());
        }

        private void SetSelectedFontSize()
        {
            this.FontSize(this.toolStripComboBoxFontSize.SelectedItem.ToString());
        }

        private void toolStripComboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSelectedFontSize();
        }

        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            if (colorDialogBack.ShowDialog() == DialogResult.OK)
            {
                this.BackgroundColor(System.Drawing.ColorTranslator.ToHtml(colorDialogBack.Color));
            }
        }

        private void toolStripButton7_Click_1(object sender, EventArgs e)
        {
            JustifyLeft();
        }

        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            JustifyCenter();
        }

        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            JustifyRight();
        }

        private void toolStripButton12_Click(object sender, EventArgs e)
        {
            InsertOrderedList();
        }

        private void toolStripButton13_Click(object sender, EventArgs e)
        {
            InsertUnorderedList();
        }

        private void toolStripButton14_Click(object sender, EventArgs e)
        {
            CreateLink(true, null);
        }

        private void toolStripButton15_Click(object sender, EventArgs e)
        {
            UnLink();
        }

        private void webBrowserEditor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return is equal to new line
            if (_newLineBr && e.KeyData == Keys.Return && !e.Shift && !e.Control && !e.Alt)
            {
                System.Windows.Forms.SendKeys.Send("{BS}");
                System.Windows.Forms.SendKeys.Send("+{ENTER}");
            }
        }

        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked before Click fires, so this passes the new
            // state.
            this.NewLineBr = this.toolStripMenuItemStandard.Checked;
        }

        private void webBrowserEditor_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // If is not focused, with document in "designMode" the edition lost
            // this code is to maintain it 
            if (!_isFocused)
            {
                // Hiding the browser, enabling the panel and showing the browser again happens
                // only when the browser lacked focus when the load began.
                this.webBrowserEditor.Visible = false;
                this.panelWebBrowser.Enabled = true;
                this.webBrowserEditor.Visible = true;
            }
        }

        private void webBrowserEditor_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Cancels navigation to any URL other than about:blank. http, https and mailto links
            // are handed to the shell's default handler; other schemes, such as file, are dropped.
            string url = e.Url.ToString();
            if (url != null && url.ToLower() != "about:blank")
            {
                e.Cancel = true;
                string scheme = e.Url.Scheme;
                if (scheme == Uri.UriSchemeHttp || scheme == Uri.UriSchemeHttps || scheme == Uri.UriSchemeMailto)
                {
                    System.Diagnostics.Process.Start(url);
                }
            }
        }

        private void webBrowserEditor_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            // Disables timerOriginalText once progress reaches its maximum.
            if (e.CurrentProgress == e.MaximumProgress)
            {
                this.timerOriginalText.Enabled = false;
            }

            // Both values zero is treated as the end of a load. If the browser then holds focus it
            // did not have before the load, focus moves back to the requested control.
            if (e.MaximumProgress == e.CurrentProgress && e.CurrentProgress == 0)
            {
                if (this.webBrowserEditor.Focused && !_isFocused)
                {
                    ReturnFocus();
                }
            }
        }

        private void webBrowserEditor_Validated(object sender, EventArgs e)
        {
        }

        private void timerOriginalText_Tick(object sender, EventArgs e)
        {
        }

        private void webBrowserEditor_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Lets the host supply the image. InsertImageDialog raises it with an empty argument and
        /// reads back Cancel, ImageUrl, ReplaceImageProperties and Size.
        /// </summary>
        public event EventHandler<InsertImageArg> OnShowInsertImageDialog;
        /// <summary>
        /// Carries an image request between the host and the editor. GetImageSize also returns it
        /// to report the selected image's src and size.
        /// </summary>
        public class InsertImageArg : EventArgs
        {
            private string _imageUrl;
            private bool _replaceImageProperties;
            private bool _cancel;
            /// <summary>
            /// Size.Empty means keep the image's own size when the argument reaches ReplaceImage.
            /// </summary>
            private System.Drawing.Size _size = System.Drawing.Size.Empty;

            public InsertImageArg()
            {
                // by default
            }

            public InsertImageArg(string imageUrl, Size size)
            {
                this._imageUrl = imageUrl;
                this._size = size;
            }

            /// <summary>
            /// Copies the four public values: Cancel, ImageUrl, Size and ReplaceImageProperties.
            /// </summary>
            public void CopyFrom(InsertImageArg arg)
            {
                Cancel = arg.Cancel;
                ImageUrl = arg.ImageUrl;
                Size = arg.Size;
                ReplaceImageProperties = arg.ReplaceImageProperties;

            }

            public bool ReplaceImageProperties
            {
                get { return _replaceImageProperties; }
                set { _replaceImageProperties = value; }
            }

            public string ImageUrl
            {
                get { return _imageUrl; }
                set { _imageUrl = value; }
            }

            public System.Drawing.Size Size
            {
                get { return _size; }
                set { _size = value; }
            }

            public bool Cancel
            {
                get { return _cancel; }
                set { _cancel = value; }
            }
        }

        /// <summary>
        /// With a subscriber, uses the image the host returns; a cancelled or empty result inserts
        /// nothing. Without a subscriber, the file chosen in the open dialog is used as the image
        /// src.
        /// </summary>
        private void InsertImageDialog()
        {
            if (OnShowInsertImageDialog != null)
            {
                InsertImageArg eventArg = new InsertImageArg();
                OnShowInsertImageDialog(this, eventArg);

                if (!eventArg.Cancel)
                {
                    if (!string.IsNullOrEmpty(eventArg.ImageUrl))
                    {
                        // Size is applied only when ReplaceImageProperties is true; otherwise the
                        // image keeps its current dimensions.
                        if (eventArg.ReplaceImageProperties)
                        {
                            InsertImage(eventArg.ImageUrl, eventArg.Size);
                        }
                        else
                        {
                            InsertImage(eventArg.ImageUrl);
                        }
                    }
                }
            }
            else
            {
                if (openFileDialogImage.ShowDialog() == DialogResult.OK)
                {
                    InsertImage(this.openFileDialogImage.FileName);
                }
            }
        }

        /// <summary>
        /// Member order fixes the numeric values: Enum.Parse maps "0" to AbsBottom and "8" to Top.
        /// InsertImagePrompt writes the lower-cased names as the align attribute.
        /// </summary>
        public enum ImageAlignOption
        {
            AbsBottom,
            AbsMiddle,
            Baseline,
            Bottom,
            Left,
            Middle,
            Right,
            TextTop,
            Top
        }

        private void toolStripMenuItemPrint_Click(object sender, EventArgs e)
        {
            Print();
        }

        /// <summary>
        /// Operation defaults to an empty string unless a constructor that takes an operation name
        /// is used.
        /// </summary>
        public class HtmlEditorException : ApplicationException
        {
            private string _operationName;
            public string Operation
            {
                get { return this._operationName; }
                set { this._operationName = value; }
            }

            public HtmlEditorException() : base()
            {
                this._operationName = string.Empty;
            }

            public HtmlEditorException(string message) : base(message)
            {
                this._operationName = string.Empty;
            }

            public HtmlEditorException(string message, Exception inner) : base(message, inner)
            {
                this._operationName = string.Empty;
            }

            public HtmlEditorException(string message, string operation) : base(message)
            {
                this._operationName = operation;
            }

            public HtmlEditorException(string message, string operation, Exception inner) : base(message, inner)
            {
                this._operationName = operation;
            }
        }

        private void toolstripInsertImage_Click(object sender, EventArgs e)
        {
            InsertImageDialog();
        }

        private void insertImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertImageDialog();
        }

        /// <summary>
        /// Pastes markup over the current text selection or at the caret. A selected element makes
        /// the cast fail, and that failure is rethrown as a plain Exception with a resource
        /// message. Other failures propagate unchanged, such as a null document before the first
        /// TextHtml assignment.
        /// </summary>
        public void InsertHtml(string htmlText)
        {
            try
            {
                IHTMLTxtRange range = (IHTMLTxtRange)this._ihtmlDocument.selection.createRange();
                range.pasteHTML(htmlText);
            }
            catch (InvalidCastException ex)
            {
                throw new Exception(Properties.Resources.InvalidCastException, ex);
            }
        }

        private void toolstripEditUndo_Click(object sender, EventArgs e)
        {
            ExecCommand("Undo");
        }

        private void toolstripEditRedo_Click(object sender, EventArgs e)
        {
            ExecCommand("Redo");
        }

        private void toolstripInsertLine_Click(object sender, EventArgs e)
        {
            ExecCommand("InsertHorizontalRule");
        }

        private void toolStripButtonProperties_Click(object sender, EventArgs e)
        {
            ChangeProperties(findParent: true);
        }

        private void toolStripButtonInsertTabke_Click(object sender, EventArgs e)
        {
            InsertTable();
        }

        /// <summary>
        /// Inserts a bordered table of empty cells sized by the dialog. Example: 2 rows and 3
        /// columns give `&lt;table border="1"&gt;` followed by two `&lt;tr&gt;` blocks of three
        /// `&lt;td&gt;&lt;/td&gt;` each, then `&lt;/table&gt;`. Zero rows give an empty table
        /// element. Nothing happens while an element is selected, since there is no text range.
        /// </summary>
        private void InsertTable()
        {
            try
            {
                IHTMLTxtRange range = GetTextRange();
                if (range != null)
                {
                    string originalHtml = range.htmlText;

                    FormInsertTable f = new FormInsertTable();
                    f.buttonCancel.BackColor = ButtonBgColor;
                    f.buttonClose.BackColor = ButtonBgColor;
                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        string nTable = "<table border=\"1\">";
                        for (int row = 0; row < (int)f.numericUpDownRows.Value; row++)
                        {
                            nTable += "<tr>";

                            for (int column = 0; column < (int)f.numericUpDownColums.Value; column++)
                            {
                                nTable += "<td></td>";
                            }

                            nTable += "</tr>";
                        }

                        nTable += "</table>";

                        range.getBookmark();
                        range.pasteHTML(nTable);
                        range.findText(nTable, 1073741823, 0);
                    }
                }
            }
            catch { }
        }

        private void toolStripButtonSearch_Click(object sender, EventArgs e)
        {
            FindOrReplace();
        }

        /// <summary>
        /// Creates the search window on first use, or after it has been disposed, and shows it
        /// owned by this control. OnSearch calls then run FindText against this editor.
        /// </summary>
        private void FindOrReplace()
        {
            try
            {
                if (this.formSearchReplace == null || this.formSearchReplace.IsDisposed)
                {
                    this.formSearchReplace = new FormSearch();
                    this.formSearchReplace.OnSearch += FormSearchReplace_OnSearch;
                }
            }
            catch { }

            this.formSearchReplace.Visible = false;
            this.formSearchReplace.Show(this);
        }

        private void FormSearchReplace_OnSearch(object sender, FormSearch.SearchArg e)
        {
            // Searches with FindText's default startPos; the dialog supplies the flags, direction
            // and optional replacement.
            e.Found = FindText(e.SearchText, mode: e.Mode,
                forward: e.Forward, replaceText: e.ReplaceText);
        }

        private void objectPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeProperties(findParent: true);
        }

        private void insertTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertTable();
        }

        private void findOrReplaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FindOrReplace();
        }

        private void toolStripMenuItemHyperlink_Click(object sender, EventArgs e)
        {
            CreateLink(true, null);
        }

        /// <summary>
        /// Container for the context menu, tooltip and timer; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public, so hosts can reach the browser directly as well as through this control's
        /// members.
        /// </summary>
        public System.Windows.Forms.WebBrowser webBrowserEditor;
        private System.Windows.Forms.ToolStripMenuItem editHtmlSourceToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorEdit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCut;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSelectAll;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
        public System.Windows.Forms.Panel panelWebBrowser;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.ColorDialog colorDialogBack;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorStandard;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStandard;
        public System.Windows.Forms.ToolStrip toolStripButtons;
        public System.Windows.Forms.ToolStripButton toolStripButtonCut;
        public System.Windows.Forms.ToolStripButton toolStripButtonCopy;
        public System.Windows.Forms.ToolStripButton toolStripButtonPaste;
        public System.Windows.Forms.ToolStripButton toolStripButtonBold;
        public System.Windows.Forms.ToolStripButton toolStripButtonItalic;
        public System.Windows.Forms.ToolStripButton toolStripButtonUnderline;
        public System.Windows.Forms.ToolStripButton toolStripButtonPrint;
        public System.Windows.Forms.ToolStripButton toolStripButtonFontColor;
        public System.Windows.Forms.ToolStripComboBox toolStripComboBoxFont;
        public System.Windows.Forms.ToolStripComboBox toolStripComboBoxFontSize;
        public System.Windows.Forms.ToolStripButton toolStripButtonBackColor;
        public System.Windows.Forms.ToolStripButton toolStripButtonJustifyLeft;
        public System.Windows.Forms.ToolStripButton toolStripButtonJustifyCenter;
        public System.Windows.Forms.ToolStripButton toolStripButtonJustifyRight;
        public System.Windows.Forms.ToolStripButton toolStripButtonOrderedList;
        public System.Windows.Forms.ToolStripButton toolStripButtonUnorderedList;
        public System.Windows.Forms.ToolStripButton toolStripButtonLink;
        public System.Windows.Forms.ToolStripButton toolStripButtonUnlink;
        private System.Windows.Forms.Timer timerOriginalText;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPrint;
        public System.Windows.Forms.ToolTip toolTip;
        public System.Windows.Forms.ContextMenuStrip contextMenuStripMessage;
        private System.Windows.Forms.ToolStripButton toolstripInsertImage;
        private System.Windows.Forms.OpenFileDialog openFileDialogImage;
        private System.Windows.Forms.ToolStripMenuItem insertImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolstripEditUndo;
        private System.Windows.Forms.ToolStripButton toolstripEditRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolstripInsertLine;
        private System.Windows.Forms.ToolStripButton toolStripButtonProperties;
        private System.Windows.Forms.ToolStripButton toolStripButtonInsertTable;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearch;
        private System.Windows.Forms.ToolStripMenuItem objectPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findOrReplaceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHyperlink;

        /// <summary>
        /// Disposes the container-owned components. The base class disposes child controls such as
        /// the browser and toolbar.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the browser, context menu, toolbar and dialogs and wires every event handler used
        /// above. The browser's own context menu is turned off in favour of
        /// contextMenuStripMessage, and script errors are suppressed. Navigation starts off
        /// disabled, and both combo boxes are sorted drop-down lists.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C_HtmlEditor));
            this.webBrowserEditor = new System.Windows.Forms.WebBrowser();
            this.contextMenuStripMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.insertImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHyperlink = new System.Windows.Forms.ToolStripMenuItem();
            this.insertTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objectPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorEdit = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSelectAll = new System.Windows.Forms.ToolStripSeparator();
            this.findOrReplaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorStandard = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.editHtmlSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStandard = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.panelWebBrowser = new System.Windows.Forms.Panel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.toolStripButtons = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonCut = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolstripEditUndo = new System.Windows.Forms.ToolStripButton();
            this.toolstripEditRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripComboBoxFont = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripComboBoxFontSize = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonItalic = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUnderline = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontColor = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBackColor = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonJustifyLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonJustifyCenter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonJustifyRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOrderedList = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUnorderedList = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLink = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUnlink = new System.Windows.Forms.ToolStripButton();
            this.toolstripInsertLine = new System.Windows.Forms.ToolStripButton();
            this.toolstripInsertImage = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonInsertTable = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.colorDialogBack = new System.Windows.Forms.ColorDialog();
            this.timerOriginalText = new System.Windows.Forms.Timer(this.components);
            this.openFileDialogImage = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuStripMessage.SuspendLayout();
            this.panelWebBrowser.SuspendLayout();
            this.toolStripButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowserEditor
            // 
            resources.ApplyResources(this.webBrowserEditor, "webBrowserEditor");
            this.webBrowserEditor.AllowNavigation = false;
            this.webBrowserEditor.ContextMenuStrip = this.contextMenuStripMessage;
            this.webBrowserEditor.IsWebBrowserContextMenuEnabled = false;
            this.webBrowserEditor.Name = "webBrowserEditor";
            this.webBrowserEditor.ScriptErrorsSuppressed = true;
            this.toolTip.SetToolTip(this.webBrowserEditor, resources.GetString("webBrowserEditor.ToolTip"));
            this.webBrowserEditor.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserEditor_DocumentCompleted);
            this.webBrowserEditor.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.webBrowserEditor_Navigated);
            this.webBrowserEditor.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowserEditor_Navigating);
            this.webBrowserEditor.NewWindow += new System.ComponentModel.CancelEventHandler(this.webBrowserEditor_NewWindow);
            this.webBrowserEditor.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(this.webBrowserEditor_ProgressChanged);
            this.webBrowserEditor.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowserEditor_PreviewKeyDown);
            this.webBrowserEditor.Validated += new System.EventHandler(this.webBrowserEditor_Validated);
            // 
            // contextMenuStripMessage
            // 
            resources.ApplyResources(this.contextMenuStripMessage, "contextMenuStripMessage");
            this.contextMenuStripMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertImageToolStripMenuItem,
            this.toolStripMenuItemHyperlink,
            this.insertTableToolStripMenuItem,
            this.objectPropertiesToolStripMenuItem,
            this.toolStripSeparatorEdit,
            this.toolStripMenuItem4,
            this.toolStripMenuItemCut,
            this.toolStripMenuItem2,
            this.toolStripMenuItemPaste,
            this.toolStripSeparatorSelectAll,
            this.findOrReplaceToolStripMenuItem,
            this.toolStripSeparatorStandard,
            this.toolStripMenuItemPrint,
            this.editHtmlSourceToolStripMenuItem,
            this.toolStripMenuItemStandard});
            this.contextMenuStripMessage.Name = "contextMenuStripMessage";
            this.toolTip.SetToolTip(this.contextMenuStripMessage, resources.GetString("contextMenuStripMessage.ToolTip"));
            // 
            // insertImageToolStripMenuItem
            // 
            resources.ApplyResources(this.insertImageToolStripMenuItem, "insertImageToolStripMenuItem");
            this.insertImageToolStripMenuItem.Image = Properties.Resources.ToolbarImage;
            this.insertImageToolStripMenuItem.Name = "insertImageToolStripMenuItem";
            this.insertImageToolStripMenuItem.Click += new System.EventHandler(this.insertImageToolStripMenuItem_Click);
            // 
            // toolStripMenuItemHyperlink
            // 
            resources.ApplyResources(this.toolStripMenuItemHyperlink, "toolStripMenuItemHyperlink");
            this.toolStripMenuItemHyperlink.Image = Properties.Resources.Link;
            this.toolStripMenuItemHyperlink.Name = "toolStripMenuItemHyperlink";
            this.toolStripMenuItemHyperlink.Click += new System.EventHandler(this.toolStripMenuItemHyperlink_Click);
            // 
            // insertTableToolStripMenuItem
            // 
            resources.ApplyResources(this.insertTableToolStripMenuItem, "insertTableToolStripMenuItem");
            this.insertTableToolStripMenuItem.Image = Properties.Resources.ToolbarTable;
            this.insertTableToolStripMenuItem.Name = "insertTableToolStripMenuItem";
            this.insertTableToolStripMenuItem.Click += new System.EventHandler(this.insertTableToolStripMenuItem_Click);
            // 
            // objectPropertiesToolStripMenuItem
            // 
            resources.ApplyResources(this.objectPropertiesToolStripMenuItem, "objectPropertiesToolStripMenuItem");
            this.objectPropertiesToolStripMenuItem.Image = Properties.Resources.ToolbarProperties;
            this.objectPropertiesToolStripMenuItem.Name = "objectPropertiesToolStripMenuItem";
            this.objectPropertiesToolStripMenuItem.Click += new System.EventHandler(this.objectPropertiesToolStripMenuItem_Click);
            // 
            // toolStripSeparatorEdit
            // 
            resources.ApplyResources(this.toolStripSeparatorEdit, "toolStripSeparatorEdit");
            this.toolStripSeparatorEdit.Name = "toolStripSeparatorEdit";
            // 
            // toolStripMenuItem4
            // 
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // toolStripMenuItemCut
            // 
            resources.ApplyResources(this.toolStripMenuItemCut, "toolStripMenuItemCut");
            this.toolStripMenuItemCut.Name = "toolStripMenuItemCut";
            this.toolStripMenuItemCut.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripMenuItem2
            // 
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItemPaste
            // 
            resources.ApplyResources(this.toolStripMenuItemPaste, "toolStripMenuItemPaste");
            this.toolStripMenuItemPaste.Name = "toolStripMenuItemPaste";
            this.toolStripMenuItemPaste.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // toolStripSeparatorSelectAll
            // 
            resources.ApplyResources(this.toolStripSeparatorSelectAll, "toolStripSeparatorSelectAll");
            this.toolStripSeparatorSelectAll.Name = "toolStripSeparatorSelectAll";
            // 
            // findOrReplaceToolStripMenuItem
            // 
            resources.ApplyResources(this.findOrReplaceToolStripMenuItem, "findOrReplaceToolStripMenuItem");
            this.findOrReplaceToolStripMenuItem.Image = Properties.Resources.ToolbarFind;
            this.findOrReplaceToolStripMenuItem.Name = "findOrReplaceToolStripMenuItem";
            this.findOrReplaceToolStripMenuItem.Click += new System.EventHandler(this.findOrReplaceToolStripMenuItem_Click);
            // 
            // toolStripSeparatorStandard
            // 
            resources.ApplyResources(this.toolStripSeparatorStandard, "toolStripSeparatorStandard");
            this.toolStripSeparatorStandard.Name = "toolStripSeparatorStandard";
            // 
            // toolStripMenuItemPrint
            // 
            resources.ApplyResources(this.toolStripMenuItemPrint, "toolStripMenuItemPrint");
            this.toolStripMenuItemPrint.Image = Properties.Resources.ToolbarPrint;
            this.toolStripMenuItemPrint.Name = "toolStripMenuItemPrint";
            this.toolStripMenuItemPrint.Click += new System.EventHandler(this.toolStripMenuItemPrint_Click);
            // 
            // editHtmlSourceToolStripMenuItem
            // 
            resources.ApplyResources(this.editHtmlSourceToolStripMenuItem, "editHtmlSourceToolStripMenuItem");
            this.editHtmlSourceToolStripMenuItem.Name = "editHtmlSourceToolStripMenuItem";
            this.editHtmlSourceToolStripMenuItem.Click += new System.EventHandler(this.editHtmlSourceToolStripMenuItem_Click);
            // 
            // toolStripMenuItemStandard
            // 
            resources.ApplyResources(this.toolStripMenuItemStandard, "toolStripMenuItemStandard");
            this.toolStripMenuItemStandard.CheckOnClick = true;
            this.toolStripMenuItemStandard.Name = "toolStripMenuItemStandard";
            this.toolStripMenuItemStandard.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // 
            // flowLayoutPanelButtons
            // 
            resources.ApplyResources(this.flowLayoutPanelButtons, "flowLayoutPanelButtons");
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.toolTip.SetToolTip(this.flowLayoutPanelButtons, resources.GetString("flowLayoutPanelButtons.ToolTip"));
            // 
            // panelWebBrowser
            // 
            resources.ApplyResources(this.panelWebBrowser, "panelWebBrowser");
            this.panelWebBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelWebBrowser.Controls.Add(this.webBrowserEditor);
            this.panelWebBrowser.Name = "panelWebBrowser";
            this.toolTip.SetToolTip(this.panelWebBrowser, resources.GetString("panelWebBrowser.ToolTip"));
            // 
            // toolStripButtons
            // 
            resources.ApplyResources(this.toolStripButtons, "toolStripButtons");
            this.toolStripButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonCut,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripSeparator2,
            this.toolstripEditUndo,
            this.toolstripEditRedo,
            this.toolStripSeparator1,
            this.toolStripComboBoxFont,
            this.toolStripComboBoxFontSize,
            this.toolStripButtonBold,
            this.toolStripButtonItalic,
            this.toolStripButtonUnderline,
            this.toolStripButtonFontColor,
            this.toolStripButtonBackColor,
            this.toolStripButtonJustifyLeft,
            this.toolStripButtonJustifyCenter,
            this.toolStripButtonJustifyRight,
            this.toolStripButtonOrderedList,
            this.toolStripButtonUnorderedList,
            this.toolStripButtonLink,
            this.toolStripButtonUnlink,
            this.toolstripInsertLine,
            this.toolstripInsertImage,
            this.toolStripButtonInsertTable,
            this.toolStripButtonProperties,
            this.toolStripButtonSearch,
            this.toolStripButtonPrint});
            this.toolStripButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripButtons.Name = "toolStripButtons";
            this.toolStripButtons.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripButtons.TabStop = true;
            this.toolTip.SetToolTip(this.toolStripButtons, resources.GetString("toolStripButtons.ToolTip"));
            // 
            // toolStripButtonCut
            // 
            resources.ApplyResources(this.toolStripButtonCut, "toolStripButtonCut");
            this.toolStripButtonCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButtonCopy
            // 
            resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
            this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButtonPaste
            // 
            resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
            this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // toolstripEditUndo
            // 
            resources.ApplyResources(this.toolstripEditUndo, "toolstripEditUndo");
            this.toolstripEditUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolstripEditUndo.Image = Properties.Resources.ToolbarUndo;
            this.toolstripEditUndo.Name = "toolstripEditUndo";
            this.toolstripEditUndo.Tag = "EditUndo";
            this.toolstripEditUndo.Click += new System.EventHandler(this.toolstripEditUndo_Click);
            // 
            // toolstripEditRedo
            // 
            resources.ApplyResources(this.toolstripEditRedo, "toolstripEditRedo");
            this.toolstripEditRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolstripEditRedo.Image = Properties.Resources.ToolbarRedo;
            this.toolstripEditRedo.Name = "toolstripEditRedo";
            this.toolstripEditRedo.Tag = "EditRedo";
            this.toolstripEditRedo.Click += new System.EventHandler(this.toolstripEditRedo_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // toolStripComboBoxFont
            // 
            resources.ApplyResources(this.toolStripComboBoxFont, "toolStripComboBoxFont");
            this.toolStripComboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxFont.DropDownWidth = 240;
            this.toolStripComboBoxFont.Name = "toolStripComboBoxFont";
            this.toolStripComboBoxFont.Sorted = true;
            this.toolStripComboBoxFont.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxFonts_SelectedIndexChanged);
            this.toolStripComboBoxFont.Click += new System.EventHandler(this.toolStripComboBoxFonts_Click);
            // 
            // toolStripComboBoxFontSize
            // 
            resources.ApplyResources(this.toolStripComboBoxFontSize, "toolStripComboBoxFontSize");
            this.toolStripComboBoxFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxFontSize.DropDownWidth = 40;
            this.toolStripComboBoxFontSize.Name = "toolStripComboBoxFontSize";
            this.toolStripComboBoxFontSize.Sorted = true;
            this.toolStripComboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxFontSize_SelectedIndexChanged);
            // 
            // toolStripButtonBold
            // 
            resources.ApplyResources(this.toolStripButtonBold, "toolStripButtonBold");
            this.toolStripButtonBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBold.Name = "toolStripButtonBold";
            this.toolStripButtonBold.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripButtonItalic
            // 
            resources.ApplyResources(this.toolStripButtonItalic, "toolStripButtonItalic");
            this.toolStripButtonItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonItalic.Name = "toolStripButtonItalic";
            this.toolStripButtonItalic.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripButtonUnderline
            // 
            resources.ApplyResources(this.toolStripButtonUnderline, "toolStripButtonUnderline");
            this.toolStripButtonUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUnderline.Image = Properties.Resources.Underline;
            this.toolStripButtonUnderline.Name = "toolStripButtonUnderline";
            this.toolStripButtonUnderline.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripButtonFontColor
            // 
            resources.ApplyResources(this.toolStripButtonFontColor, "toolStripButtonFontColor");
            this.toolStripButtonFontColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontColor.Name = "toolStripButtonFontColor";
            this.toolStripButtonFontColor.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripButtonBackColor
            // 
            resources.ApplyResources(this.toolStripButtonBackColor, "toolStripButtonBackColor");
            this.toolStripButtonBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBackColor.Name = "toolStripButtonBackColor";
            this.toolStripButtonBackColor.Click += new System.EventHandler(this.toolStripButton9_Click);
            // 
            // toolStripButtonJustifyLeft
            // 
            resources.ApplyResources(this.toolStripButtonJustifyLeft, "toolStripButtonJustifyLeft");
            this.toolStripButtonJustifyLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonJustifyLeft.Name = "toolStripButtonJustifyLeft";
            this.toolStripButtonJustifyLeft.Click += new System.EventHandler(this.toolStripButton7_Click_1);
            // 
            // toolStripButtonJustifyCenter
            // 
            resources.ApplyResources(this.toolStripButtonJustifyCenter, "toolStripButtonJustifyCenter");
            this.toolStripButtonJustifyCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonJustifyCenter.Name = "toolStripButtonJustifyCenter";
            this.toolStripButtonJustifyCenter.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // toolStripButtonJustifyRight
            // 
            resources.ApplyResources(this.toolStripButtonJustifyRight, "toolStripButtonJustifyRight");
            this.toolStripButtonJustifyRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonJustifyRight.Name = "toolStripButtonJustifyRight";
            this.toolStripButtonJustifyRight.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // toolStripButtonOrderedList
            // 
            resources.ApplyResources(this.toolStripButtonOrderedList, "toolStripButtonOrderedList");
            this.toolStripButtonOrderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOrderedList.Name = "toolStripButtonOrderedList";
            this.toolStripButtonOrderedList.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // toolStripButtonUnorderedList
            // 
            resources.ApplyResources(this.toolStripButtonUnorderedList, "toolStripButtonUnorderedList");
            this.toolStripButtonUnorderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUnorderedList.Name = "toolStripButtonUnorderedList";
            this.toolStripButtonUnorderedList.Click += new System.EventHandler(this.toolStripButton13_Click);
            // 
            // toolStripButtonLink
            // 
            resources.ApplyResources(this.toolStripButtonLink, "toolStripButtonLink");
            this.toolStripButtonLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLink.Name = "toolStripButtonLink";
            this.toolStripButtonLink.Click += new System.EventHandler(this.toolStripButton14_Click);
            // 
            // toolStripButtonUnlink
            // 
            resources.ApplyResources(this.toolStripButtonUnlink, "toolStripButtonUnlink");
            this.toolStripButtonUnlink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUnlink.Name = "toolStripButtonUnlink";
            this.toolStripButtonUnlink.Click += new System.EventHandler(this.toolStripButton15_Click);
            // 
            // toolstripInsertLine
            // 
            resources.ApplyResources(this.toolstripInsertLine, "toolstripInsertLine");
            this.toolstripInsertLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolstripInsertLine.Image = Properties.Resources.ToolbarLine;
            this.toolstripInsertLine.Name = "toolstripInsertLine";
            this.toolstripInsertLine.Tag = "InsertLine";
            this.toolstripInsertLine.Click += new System.EventHandler(this.toolstripInsertLine_Click);
            // 
            // toolstripInsertImage
            // 
            resources.ApplyResources(this.toolstripInsertImage, "toolstripInsertImage");
            this.toolstripInsertImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolstripInsertImage.Image = Properties.Resources.ToolbarImage;
            this.toolstripInsertImage.Name = "toolstripInsertImage";
            this.toolstripInsertImage.Tag = HTML_COMMAND_INSERT_IMAGE;
            this.toolstripInsertImage.Click += new System.EventHandler(this.toolstripInsertImage_Click);
            // 
            // toolStripButtonInsertTable
            // 
            resources.ApplyResources(this.toolStripButtonInsertTable, "toolStripButtonInsertTable");
            this.toolStripButtonInsertTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonInsertTable.Image = Properties.Resources.ToolbarTable;
            this.toolStripButtonInsertTable.Name = "toolStripButtonInsertTable";
            this.toolStripButtonInsertTable.Click += new System.EventHandler(this.toolStripButtonInsertTabke_Click);
            // 
            // toolStripButtonProperties
            // 
            resources.ApplyResources(this.toolStripButtonProperties, "toolStripButtonProperties");
            this.toolStripButtonProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonProperties.Image = Properties.Resources.ToolbarProperties;
            this.toolStripButtonProperties.Name = "toolStripButtonProperties";
            this.toolStripButtonProperties.Click += new System.EventHandler(this.toolStripButtonProperties_Click);
            // 
            // toolStripButtonSearch
            // 
            resources.ApplyResources(this.toolStripButtonSearch, "toolStripButtonSearch");
            this.toolStripButtonSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearch.Image = Properties.Resources.ToolbarFind;
            this.toolStripButtonSearch.Name = "toolStripButtonSearch";
            this.toolStripButtonSearch.Click += new System.EventHandler(this.toolStripButtonSearch_Click);
            // 
            // toolStripButtonPrint
            // 
            resources.ApplyResources(this.toolStripButtonPrint, "toolStripButtonPrint");
            this.toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrint.Name = "toolStripButtonPrint";
            this.toolStripButtonPrint.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // timerOriginalText
            // 
            this.timerOriginalText.Tick += new System.EventHandler(this.timerOriginalText_Tick);
            // 
            // openFileDialogImage
            // 
            resources.ApplyResources(this.openFileDialogImage, "openFileDialogImage");
            // 
            // C_HtmlEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelWebBrowser);
            this.Controls.Add(this.flowLayoutPanelButtons);
            this.Controls.Add(this.toolStripButtons);
            this.Name = "C_HtmlEditor";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.contextMenuStripMessage.ResumeLayout(false);
            this.panelWebBrowser.ResumeLayout(false);
            this.toolStripButtons.ResumeLayout(false);
            this.toolStripButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Collects a search text, an optional replacement and the case and whole-word options, and hands
 * them to whoever handles OnSearch. Each button calls Search, which packs the input into a
 * SearchArg, raises the event synchronously and then reads back Found to decide whether to show
 * the not-found message. Find next and Replace search forward, and Find previous searches
 * backward. Enter triggers Find next and Esc closes the window.
 */
using System;
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    /// <summary>
    /// Find and replace window of the editor. It does not search itself: each button raises OnSearch
    /// with the text and options, and the editor reports back through SearchArg.Found.
    /// </summary>
    public class FormSearch : Form
    {
        /// <summary>
        /// Flags of IHTMLTxtRange.findText.
        /// </summary>
        private const int FIND_WHOLE_WORD = 2;
        /// <summary>
        /// The two flags are ORed into SearchArg.Mode, so both boxes checked give 2 | 4 = 6 and
        /// neither gives 0.
        /// </summary>
        private const int FIND_MATCH_CASE = 4;

        public class SearchArg : EventArgs
        {
            public string SearchText { get; set; }

            /// <summary>
            /// Null only searches; any other value (even empty) replaces the match.
            /// </summary>
            public string ReplaceText { get; set; }

            /// <summary>
            /// findText flags: 2 whole word, 4 match case.
            /// </summary>
            public int Mode { get; set; }

            public bool Forward { get; set; }

            /// <summary>
            /// Starts false, so a handler that never sets it makes Search show the not-found
            /// message.
            /// </summary>
            public bool Found { get; set; }
        }

        public event EventHandler<SearchArg> OnSearch;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelSearch = new System.Windows.Forms.Label();
            this.textBoxSearch = new System.Windows.Forms.TextBox();
            this.labelReplace = new System.Windows.Forms.Label();
            this.textBoxReplace = new System.Windows.Forms.TextBox();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.checkBoxWholeWord = new System.Windows.Forms.CheckBox();
            this.buttonSearchNext = new System.Windows.Forms.Button();
            this.buttonSearchPrev = new System.Windows.Forms.Button();
            this.buttonReplace = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSearch
            // 
            this.labelSearch.AutoSize = true;
            this.labelSearch.Location = new System.Drawing.Point(12, 15);
            this.labelSearch.Name = "labelSearch";
            this.labelSearch.Text = "Find what:";
            // 
            // textBoxSearch
            // 
            this.textBoxSearch.Location = new System.Drawing.Point(100, 12);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new System.Drawing.Size(230, 20);
            this.textBoxSearch.TabIndex = 0;
            // 
            // labelReplace
            // 
            this.labelReplace.AutoSize = true;
            this.labelReplace.Location = new System.Drawing.Point(12, 41);
            this.labelReplace.Name = "labelReplace";
            this.labelReplace.Text = "Replace with:";
            // 
            // textBoxReplace
            // 
            this.textBoxReplace.Location = new System.Drawing.Point(100, 38);
            this.textBoxReplace.Name = "textBoxReplace";
            this.textBoxReplace.Size = new System.Drawing.Size(230, 20);
            this.textBoxReplace.TabIndex = 1;
            // 
            // checkBoxMatchCase
            // 
            this.checkBoxMatchCase.AutoSize = true;
            this.checkBoxMatchCase.Location = new System.Drawing.Point(100, 66);
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.TabIndex = 2;
            this.checkBoxMatchCase.Text = "Match case";
            // 
            // checkBoxWholeWord
            // 
            this.checkBoxWholeWord.AutoSize = true;
            this.checkBoxWholeWord.Location = new System.Drawing.Point(100, 89);
            this.checkBoxWholeWord.Name = "checkBoxWholeWord";
            this.checkBoxWholeWord.TabIndex = 3;
            this.checkBoxWholeWord.Text = "Whole word only";
            // 
            // buttonSearchNext
            // 
            this.buttonSearchNext.Location = new System.Drawing.Point(345, 10);
            this.buttonSearchNext.Name = "buttonSearchNext";
            this.buttonSearchNext.Size = new System.Drawing.Size(100, 25);
            this.buttonSearchNext.TabIndex = 4;
            this.buttonSearchNext.Text = "Find next";
            this.buttonSearchNext.Click += new System.EventHandler(this.buttonSearchNext_Click);
            // 
            // buttonSearchPrev
            // 
            this.buttonSearchPrev.Location = new System.Drawing.Point(345, 38);
            this.buttonSearchPrev.Name = "buttonSearchPrev";
            this.buttonSearchPrev.Size = new System.Drawing.Size(100, 25);
            this.buttonSearchPrev.TabIndex = 5;
            this.buttonSearchPrev.Text = "Find previous";
            this.buttonSearchPrev.Click += new System.EventHandler(this.buttonSearchPrev_Click);
            // 
            // buttonReplace
            // 
            this.buttonReplace.Location = new System.Drawing.Point(345, 66);
            this.buttonReplace.Name = "buttonReplace";
            this.buttonReplace.Size = new System.Drawing.Size(100, 25);
            this.buttonReplace.TabIndex = 6;
            this.buttonReplace.Text = "Replace";
            this.buttonReplace.Click += new System.EventHandler(this.buttonReplace_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(345, 94);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 25);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Close";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormSearch
            // 
            this.AcceptButton = this.buttonSearchNext;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(457, 131);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.textBoxSearch);
            this.Controls.Add(this.labelReplace);
            this.Controls.Add(this.textBoxReplace);
            this.Controls.Add(this.checkBoxMatchCase);
            this.Controls.Add(this.checkBoxWholeWord);
            this.Controls.Add(this.buttonSearchNext);
            this.Controls.Add(this.buttonSearchPrev);
            this.Controls.Add(this.buttonReplace);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormSearch";
            this.ShowInTaskbar = false;
            this.Text = "Find and replace";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.TextBox textBoxSearch;
        private System.Windows.Forms.Label labelReplace;
        private System.Windows.Forms.TextBox textBoxReplace;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private System.Windows.Forms.CheckBox checkBoxWholeWord;
        private System.Windows.Forms.Button buttonSearchNext;
        private System.Windows.Forms.Button buttonSearchPrev;
        private System.Windows.Forms.Button buttonReplace;
        private System.Windows.Forms.Button buttonCancel;

        public FormSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises OnSearch and tells the user when nothing was found. An empty search text does
        /// nothing.
        /// </summary>
        private void Search(bool forward, string replaceText)
        {
            // With no handler attached nothing happens at all, not even the not-found message.
            if (string.IsNullOrEmpty(textBoxSearch.Text) || OnSearch == null) return;

            SearchArg arg = new SearchArg();
            arg.SearchText = textBoxSearch.Text;
            arg.ReplaceText = replaceText;
            arg.Forward = forward;
            if (checkBoxWholeWord.Checked) arg.Mode |= FIND_WHOLE_WORD;
            if (checkBoxMatchCase.Checked) arg.Mode |= FIND_MATCH_CASE;

            OnSearch(this, arg);

            // Found is read only after the handler returns, so it must be set inside the handler,
            // not later.
            if (!arg.Found)
            {
                MessageBox.Show(this, Properties.Resources.WordNotFound, this.Text);
            }
        }

        private void buttonSearchNext_Click(object sender, EventArgs e)
        {
            Search(true, null);
        }

        private void buttonSearchPrev_Click(object sender, EventArgs e)
        {
            Search(false, null);
        }

        private void buttonReplace_Click(object sender, EventArgs e)
        {
            // The replace box's text is never null, so even an empty box makes this a replacement
            // with an empty string rather than a plain search.
            Search(true, textBoxReplace.Text);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

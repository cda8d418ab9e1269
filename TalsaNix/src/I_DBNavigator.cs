/*
 * Keeps the current page between 1 and PageCount and mirrors it in the page box, the page-count
 * label and the enabled state of the four buttons. Every setter and navigation call clamps through
 * CheckPageCurrent and then calls RefreshInfo, so the controls follow the fields. Only SetPage
 * raises OnPageChange, so setting PageCurrent, RecordTotalCount or RecordViewOnPage moves the page
 * silently and the caller must reload the grid itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Page navigator for the paged grids. It keeps the current page over RecordTotalCount records
    /// with RecordViewOnPage records on a page; the form reads StartRowNoOnCurrentPage and
    /// MaxRowNoOnCurrentPage (one-based, both inclusive) or RecordCurrentNo (zero-based) to load
    /// the page and reloads it when OnPageChange is raised.
    /// </summary>
    public class I_DBNavigator : UserControl
    {
        #region events
        public delegate void OnPageChangeHandler();
        public event OnPageChangeHandler OnPageChange;
        #endregion events

        #region fields
        /// <summary>
        /// One-based. With no records PageCount is 0, and the page is still kept at 1, so the box
        /// shows page 1 of 0.
        /// </summary>
        private int _pageCurrent = 1;
        private int _recordTotalCount = 0;
        private int _recordViewOnPage = 20;
        private string _totalPageDescription = "from {0} pages";
        private DataGridView _dataGridView = null;
        private Color _backColorButtons = Color.WhiteSmoke;
        //
        private Button buttonFirst;
        private Button buttonPrevious;
        private TextBox textBoxPage;
        private Label labelPages;
        private Button buttonNext;
        private Button buttonLast;
        #endregion fields

        #region constructors
        public I_DBNavigator()
        {
            InitializeComponent();
            // Runs after InitializeComponent because RefreshInfo writes to the controls; with no
            // records it shows page 1, a page count of 0 and all four buttons disabled.
            RefreshInfo();
        }
        #endregion constructors

        #region properties
        [Browsable(true)]
        public int PageCurrent
        {
            get { return this._pageCurrent; }
            set { this._pageCurrent = value; CheckPageCurrent(); RefreshInfo(); }
        }
        //
        [Browsable(true)]
        public int RecordTotalCount
        {
            get { return this._recordTotalCount; }
            set
            {
                // Negative totals count as zero. A smaller total pulls the page back: page 5 at 20
                // per page, with the total dropping to 50, gives PageCount 3 and page 3.
                this._recordTotalCount = value < 0 ? 0 : value;
                CheckPageCurrent();
                RefreshInfo();
            }
        }
        //
        [Browsable(true)]
        public int RecordViewOnPage
        {
            get { return this._recordViewOnPage; }
            set
            {
                // The first record of the current page stays on the page shown after the change.
                int recordCurrentNo = this.RecordCurrentNo;
                this._recordViewOnPage = value < 1 ? 1 : value;
                // Example: page 3 at 20 per page starts at record 40; a new size of 15 gives 40 /
                // 15 + 1 = 3, whose records 30 to 44 still include record 40.
                this._pageCurrent = recordCurrentNo / this._recordViewOnPage + 1;
                CheckPageCurrent();
                RefreshInfo();
            }
        }
        //
        private int PageCount
        {
            // Rounds up: 41 records at 20 per page gives (41 + 19) / 20 = 3, and 0 records gives
            // 0. The page size is never below 1, so this never divides by zero.
            get { return (this._recordTotalCount + this._recordViewOnPage - 1) / this._recordViewOnPage; }
        }
        //
        /// <summary>Zero-based index of the first record on the current page.</summary>
        [Browsable(true)]
        public int RecordCurrentNo
        {
            get { return (this._pageCurrent - 1) * this._recordViewOnPage; }
            // Rounds down to the page that holds the record: 45 at 20 per page gives 45 / 20 + 1 =
            // page 3, which starts at 40.
            set { this.PageCurrent = (value < 0 ? 0 : value) / this._recordViewOnPage + 1; }
        }
        //
        /// <summary>One-based number of the first record on the current page.</summary>
        [Browsable(true)]
        public int StartRowNoOnCurrentPage
        {
            get { return this.RecordCurrentNo + 1; }
            set { this.RecordCurrentNo = value - 1; }
        }
        //
        /// <summary>One-based number of the last record the current page can hold.</summary>
        [Browsable(false)]
        public int MaxRowNoOnCurrentPage
        {
            // Can run past RecordTotalCount on the last page: page 3 with 41 records at 20 per
            // page gives 41 to 60.
            get { return this.StartRowNoOnCurrentPage + this._recordViewOnPage - 1; }
        }
        //
        [Browsable(true)]
        [Localizable(true)]
        public string TotalPageDescription
        {
            get { return this._totalPageDescription; }
            set { this._totalPageDescription = value; RefreshInfo(); }
        }
        //
        [Browsable(true)]
        public DataGridView DataGridView
        {
            get { return this._dataGridView; }
            set { this._dataGridView = value; }
        }
        //
        [Browsable(true)]
        public Color BackColorButtons
        {
            get { return this._backColorButtons; }
            set
            {
                this._backColorButtons = value;
                // The buttons already exist once the constructor has run; CreateButton reads
                // _backColorButtons for their first colour.
                foreach (Button button in new Button[] { buttonFirst, buttonPrevious, buttonNext, buttonLast })
                {
                    button.BackColor = value;
                }
            }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// Works out how many rows fit in the grid, as C_DataGridView does for its RowsPerPage, and
        /// takes that as the page size.
        /// </summary>
        public void CalcRecordOnPage(DataGridView dataGridView)
        {
            int rows = 0;
            try
            {
                // Subtracts one row so a partly visible last row is not counted. Example: height
                // 300, header 23 and rows 22 give 277 / 22 - 1 = 11. If this throws, for example
                // on a null grid, rows stays 0; that value and any negative result are raised to 1
                // by the RecordViewOnPage setter.
                rows = ((dataGridView.Height - dataGridView.ColumnHeadersHeight) / dataGridView.RowTemplate.Height) - 1;
            }
            catch
            { }
            this.RecordViewOnPage = rows;
        }
        //
        /// <summary>pageChange true raises OnPageChange even when the page was already the first.</summary>
        public void PageFirst(bool pageChange)
        {
            SetPage(1, pageChange);
        }
        //
        /// <summary>pageChange true raises OnPageChange even when the page was already the last.</summary>
        public void PageLast(bool pageChange)
        {
            // With no records PageCount is 0, which CheckPageCurrent turns into page 1.
            SetPage(this.PageCount, pageChange);
        }
        //
        public void PageNext()
        {
            // At the last page the clamp keeps the page unchanged, so no event is raised.
            SetPage(this._pageCurrent + 1, false);
        }
        //
        public void PagePrevious()
        {
            // At page 1 the clamp keeps the page unchanged, so no event is raised.
            SetPage(this._pageCurrent - 1, false);
        }
        //
        private void SetPage(int page, bool pageChange)
        {
            int oldPage = this._pageCurrent;
            this._pageCurrent = page;
            CheckPageCurrent();
            RefreshInfo();
            // Raised after RefreshInfo, so handlers read the new page from the properties and
            // controls.
            if (pageChange || oldPage != this._pageCurrent)
            {
                if (this.OnPageChange != null) { this.OnPageChange(); }
            }
        }
        //
        private void CheckPageCurrent()
        {
            // The upper clamp must come first. When PageCount is 0 it sets the page to 0, and the
            // lower clamp then lifts it to 1.
            if (this._pageCurrent > this.PageCount) { this._pageCurrent = this.PageCount; }
            if (this._pageCurrent < 1) { this._pageCurrent = 1; }
        }
        //
        private void RefreshInfo()
        {
            this.textBoxPage.Text = this._pageCurrent.ToString();
            try
            {
                // A null description gives an empty label. Text without {0} is shown as it stands,
                // and a malformed format such as an unmatched brace throws and falls back to the
                // raw text.
                this.labelPages.Text = string.Format(this._totalPageDescription ?? "", this.PageCount);
            }
            catch (FormatException)
            {
                this.labelPages.Text = this._totalPageDescription;
            }
            // When there is only one page, or none, both pairs of buttons are disabled.
            this.buttonFirst.Enabled = this.buttonPrevious.Enabled = this._pageCurrent > 1;
            this.buttonNext.Enabled = this.buttonLast.Enabled = this._pageCurrent < this.PageCount;
        }
        #endregion methods

        #region control events
        private void buttonFirst_Click(object sender, EventArgs e)
        {
            PageFirst(false);
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            PagePrevious();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            PageNext();
        }

        private void buttonLast_Click(object sender, EventArgs e)
        {
            PageLast(false);
        }

        private void textBoxPage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                int page;
                // Typed numbers go through the same clamp: 99 with 3 pages moves to page 3 and
                // raises the event only if the page changed. Text that is not a number is replaced
                // by the current page.
                if (int.TryParse(this.textBoxPage.Text, out page))
                {
                    SetPage(page, false);
                }
                else
                {
                    RefreshInfo();
                }
                // Marks the Enter key as handled so it is not passed on to the text box as a key
                // press.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void textBoxPage_Leave(object sender, EventArgs e)
        {
            // Leaving the box without pressing Enter drops the typed text and shows the current
            // page again.
            RefreshInfo();
        }
        #endregion control events

        #region designer
        private Button CreateButton(string text, int left, EventHandler click)
        {
            Button button = new Button();
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.BackColor = this._backColorButtons;
            button.ForeColor = SystemColors.ControlText;
            button.Location = new Point(left, 2);
            button.Size = new Size(28, 24);
            button.Text = text;
            // Tab moves only between the page box and other controls, not onto the buttons.
            button.TabStop = false;
            button.UseVisualStyleBackColor = false;
            button.Click += click;
            return button;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.buttonFirst = CreateButton("|<", 2, buttonFirst_Click);
            this.buttonPrevious = CreateButton("<", 32, buttonPrevious_Click);
            this.textBoxPage = new TextBox();
            this.textBoxPage.Location = new Point(64, 4);
            this.textBoxPage.Size = new Size(44, 20);
            this.textBoxPage.TextAlign = HorizontalAlignment.Right;
            this.textBoxPage.KeyDown += new KeyEventHandler(this.textBoxPage_KeyDown);
            this.textBoxPage.Leave += new EventHandler(this.textBoxPage_Leave);
            this.labelPages = new Label();
            this.labelPages.AutoSize = false;
            // The forms give the navigator light and white fore colours alike; its own parts keep
            // the control text colour so that they stay readable on the light bar.
            this.labelPages.ForeColor = SystemColors.ControlText;
            this.labelPages.Location = new Point(112, 2);
            this.labelPages.Size = new Size(110, 24);
            this.labelPages.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonNext = CreateButton(">", 224, buttonNext_Click);
            this.buttonLast = CreateButton(">|", 254, buttonLast_Click);
            this.Controls.AddRange(new Control[] { this.buttonFirst, this.buttonPrevious, this.textBoxPage, this.labelPages, this.buttonNext, this.buttonLast });
            this.Name = "I_DBNavigator";
            this.Size = new Size(286, 28);
            this.ResumeLayout(false);
        }
        #endregion designer
    }
}

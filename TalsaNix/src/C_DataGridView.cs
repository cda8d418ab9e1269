/*
 * Extends DataGridView to show a large data source one screenful at a time and to remember the
 * column layout. The full source goes into DataSourceFull. ShowPage takes a cache table from that
 * source, or from the OnLoadCache handler. It copies the RowsPerPage rows starting at IndexStart
 * into a clone, binds the clone through a fresh BindingSource and restores the selected row by
 * value. RecordCount comes from OnGetRecordCount or from the cache's row count; Reset marks it
 * unknown, so the next ShowPage asks again. Column names, widths and display order are serialized
 * under SettingsName and applied once after the first binding; a context menu opened from
 * SettingsImage in the header corner saves, reloads or restores them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TalsaNix {
public class C_DataGridView : DataGridView
{
    #region const
    /// <summary>
    /// Lower bound for a width read from C_GridColumn.Width, and also the rows-per-page value
    /// RowsCountPerGrid falls back to when its division throws.
    /// </summary>
    public const int _minimumColumnWidth = 20;
    #endregion const

    #region classes
    /// <summary>
    /// Serializable record of one column's name, width and display index, as saved and restored by
    /// the column layout methods.
    /// </summary>
    [global::System.Serializable]
    public class C_GridColumn
    {
        private int _displayIndex;
        private string _columnName;
        private int _width = _minimumColumnWidth;

        public C_GridColumn()
        {
        }

        public C_GridColumn(string columnName, int width, int index)
        {
            this._columnName = columnName;
            this._width = width;
            this._displayIndex = index;
        }
        //
        public string ColumnName
        {
            get { return this._columnName; }
            set { this._columnName = value; }
        }
        //
        public int Width
        {
            // Stored widths below _minimumColumnWidth are raised on read, e.g. a saved 5 comes
            // back as 20; the setter stores any value unchanged.
            get
            {
                if (this._width < _minimumColumnWidth)
                {
                    return _minimumColumnWidth;
                }
                else
                {
                    return this._width;
                }
            }
            set { this._width = value; }
        }
        //
        public int DisplayIndex
        {
            get { return this._displayIndex; }
            set { this._displayIndex = value; }
        }
    }

    /// <summary>
    /// Serializable wrapper around the list of column records; this is the object handed to
    /// C_Serialization and read back from it.
    /// </summary>
    [global::System.Serializable]
    public class C_ListColumns
    {
        private List<C_GridColumn> _listColumns = new List<C_GridColumn>();

        public C_ListColumns()
        {
        }

        /// <summary>
        /// Snapshots every column's Name, Width and DisplayIndex in collection order; a column
        /// whose values throw is left out rather than stopping the copy.
        /// </summary>
        public C_ListColumns(DataGridViewColumnCollection columns)
        {
            foreach (DataGridViewColumn column in columns)
            {
                try
                {
                    C_GridColumn item = new C_GridColumn(column.Name, column.Width, column.DisplayIndex);
                    this._listColumns.Add(item);
                }
                catch { }
            }
        }
        //
        public List<C_GridColumn> ListColumns
        {
            get { return this._listColumns; }
            set { this._listColumns = value; }
        }
    }
    #endregion classes

    #region events
    /// <summary>
    /// OnRowsPerPageChanged follows SetRowsPerPage; OnRecordCountChanged is raised by
    /// RecordCountDetection and by the DataSourceFull setter.
    /// </summary>
    public event EventHandler OnRowsPerPageChanged;
    public event EventHandler OnRecordCountChanged;
    //
    public event EventHandler<TEventCache> OnLoadCache;
    /// <summary>
    /// Arguments for OnLoadCache. ShowPage fills StartIndex and EndIndex (start plus RowsPerPage ×
    /// CachePagesCount), and the handler returns the rows in DataTable, whose first row is treated
    /// as record StartIndex.
    /// </summary>
    public class TEventCache : EventArgs
    {
        private int _startIndex; private int _endIndex;
        private DataTable _dataTable;
        //
        public DataTable DataTable { get { return this._dataTable; } set { this._dataTable = value; } }
        public int StartIndex { get { return this._startIndex; } set { this._startIndex = value; } }
        public int EndIndex { get { return this._endIndex; } set { this._endIndex = value; } }
        public TEventCache(int startIndex, int endIndex)
        { this._startIndex = startIndex; this._endIndex = endIndex; }
    }
    //
    public event EventHandler<TEventRecordCount> OnGetRecordCount;
    /// <summary>
    /// Arguments for OnGetRecordCount; the handler writes the total number of records into
    /// RecordCount, which RecordCountDetection then takes over.
    /// </summary>
    public class TEventRecordCount : EventArgs
    {
        private int _recordCount;
        public int RecordCount { get { return this._recordCount; } set { this._recordCount = value; } }
        public TEventRecordCount()
        { }
    }
    #endregion events

    #region fields
    /// <summary>
    /// Top-left of SettingsImage inside the header corner cell, set while painting and read by the
    /// mouse hit test.
    /// </summary>
    private Point _imageLocation = new Point(0, 0);
    private string _settingsName = null;
    private Exception _settingsException = null;
    private C_ListColumns _originalColumns = null;
    private Image _settingsImage = null;
    private Form _parentForm = null;
    /// <summary>
    /// Lets only the first DataBindingComplete apply the saved layout, while later rebinds by
    /// ShowPage leave columns alone.
    /// </summary>
    private bool _firstTime = true;
    //
    private object _dataSourceFull = null;
    /// <summary>
    /// Clone of the cache schema holding only the rows of the current page; this is what the grid
    /// is bound to.
    /// </summary>
    private DataTable _dataTableTemp = null;
    /// <summary>
    /// Rows around the current page; _startCache is the record index of its first row and _endCache
    /// one past its last.
    /// </summary>
    private DataTable _tableCache = null;
    /// <summary>
    /// First visible scrolling column, kept across rebinding so the horizontal scroll position
    /// survives a page change.
    /// </summary>
    private int _columnIndex = 0;
    private int _indexStart = 0;
    private int _rowsPerPage = 0;
    /// <summary>
    /// -1 means unknown, which makes ShowPage call RecordCountDetection.
    /// </summary>
    private int _recordCount = -1;
    /// <summary>
    /// Last row count read from the cache table, used when no OnGetRecordCount handler exists and
    /// the cache is null.
    /// </summary>
    private int _recordCountTable = -1;
    private int _startCache = 0; private int _endCache = 0;
    /// <summary>
    /// Replaced by RowsPerPage × CachePagesCount before each OnLoadCache call.
    /// </summary>
    private int _chacheSize = 500;
    private int _cachePagesCount = 21;
    private bool _doubleBufferedEnabled = true;
    /// <summary>
    /// Binding source over the current page; replaced on each ShowPage, so holders of an earlier
    /// instance keep the earlier page's table.
    /// </summary>
    private BindingSource _bindingSourceSelectedPart = null;
    //
    private IContainer components = null;
    private ContextMenuStrip contextMenuStripGrid;
    private ToolStripMenuItem toolStripMenuItemSave;
    private ToolStripMenuItem toolStripMenuItemLoad;
    private ToolStripMenuItem toolStripMenuItemFactory;
    private Label labelToolTip;
    #endregion fields

    #region constructors
    public C_DataGridView()
    {
        InitializeComponent();
        Init();
    }

    public C_DataGridView(IContainer container)
    {
        container.Add(this);
        InitializeComponent();
        Init();
    }

    /// <summary>
    /// Clears the cache state, applies double buffering, takes RowsPerPage from the current height
    /// and wires the handlers. Each handler is removed before being added, so calling Init again
    /// leaves a single subscription.
    /// </summary>
    public void Init()
    {
        this.Reset();
        this.SetDoubleBuffered(this._doubleBufferedEnabled);
        this.SetRowsPerPage(this.RowsCountPerGrid(this));
        //
        this.DataBindingComplete -= C_DataGridView_DataBindingComplete;
        this.DataBindingComplete += C_DataGridView_DataBindingComplete;
        this.toolStripMenuItemSave.Click -= toolStripMenuItemSave_Click;
        this.toolStripMenuItemSave.Click += toolStripMenuItemSave_Click;
        this.toolStripMenuItemLoad.Click -= toolStripMenuItemLoad_Click;
        this.toolStripMenuItemLoad.Click += toolStripMenuItemLoad_Click;
        this.toolStripMenuItemFactory.Click -= toolStripMenuItemFactory_Click;
        this.toolStripMenuItemFactory.Click += toolStripMenuItemFactory_Click;
    }
    //
    protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
    {
    }
    //
    private void SetDoubleBuffered(bool enabled)
    {
        // DoubleBuffered is protected on Control, so it is set through reflection; a failure is
        // ignored and painting stays as it was.
        try
        {
            this.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, enabled, null);
        }
        catch
        { }
    }
    #endregion constructors

    #region properties
    [Browsable(false)]
    [Bindable(false)]
    public bool DoubleBufferedEnabled
    {
        get { return this._doubleBufferedEnabled; }
        set
        {
            this._doubleBufferedEnabled = value;
            SetDoubleBuffered(this._doubleBufferedEnabled);
        }
    }
    //
    [Browsable(true)]
    [DefaultValue(21)]
    public int CachePagesCount
    {
        get { return this._cachePagesCount; }
        set
        {
            // With the minimum of 3 pages the load still starts one page above IndexStart, keeping
            // a page before and after the current one.
            if (value < 3) { value = 3; }
            this._cachePagesCount = value;
        }
    }
    //
    public BindingSource BindingSourceSelectedPart { get { return this._bindingSourceSelectedPart; } }
    //
    public int RowsPerPage { get { return this._rowsPerPage; } }
    private void SetRowsPerPage(int rowsPerPage)
    {
        // Raises OnRowsPerPageChanged only when the value really changes.
        if (this._rowsPerPage != rowsPerPage)
        {
            this._rowsPerPage = rowsPerPage;
            if (this.OnRowsPerPageChanged != null) { this.OnRowsPerPageChanged(this, new EventArgs()); }
        }
    }
    //
    public int RecordCount { get { return this._recordCount; } }
    //
    [Bindable(true)]
    public int IndexStart
    {
        get { return this._indexStart; }
        // Setting IndexStart redraws at once; ShowPage may clamp it, so reading it back can give a
        // smaller value near the end of the data.
        set { this._indexStart = value; ShowPage(); }
    }
    #endregion properties

    #region methods
    public void BindDataSource(object dataSource)
    {
        // Unlike assigning DataSourceFull, this always clears the cache first, so rebinding the
        // same object reloads it.
        this.Reset();
        this.DataSourceFull = dataSource;
    }
    //
    public void Reset()
    {
        // Marks the cache empty and the record count unknown; IndexStart, RowsPerPage and the last
        // table row count are kept.
        this._startCache = 0; this._endCache = 0;
        this._recordCount = -1;
        this._tableCache = null;
    }
    //
    [Browsable(true)]
    [Bindable(true)]
    public object DataSourceFull
    {
        get { return this._dataSourceFull; }
        set
        {
            object previous = this._dataSourceFull;
            this._dataSourceFull = value;
            try
            {
                // Assigning the same non-null object again keeps the cache and only redraws the
                // page; a new object or null clears it first.
                if (this._dataSourceFull == null || !object.ReferenceEquals(previous, value))
                {
                    this.Reset();
                }
                this.ShowPage();
                // Fires even when RecordCountDetection already raised it inside ShowPage.
                if (this.OnRecordCountChanged != null) { this.OnRecordCountChanged(this, new EventArgs()); }
            }
            catch (Exception ex)
            {
                // Errors from the page display or the count handlers are reported here instead of
                // reaching the caller.
                C_Exception.ShowException(ex, true);
            }
        }
    }
    //
    public int RowsCountPerGrid(DataGridView currentDataGridView)
    {
        int rowsPerPage;

        // Example: Height 400 and a 23-pixel header leave 377; with a 22-pixel row template 377 /
        // 22 = 17, minus one gives 16. A grid shorter than its header gives a negative result,
        // which OnSizeChanged ignores.
        int height = currentDataGridView.Height - currentDataGridView.ColumnHeadersHeight;
        DataGridViewRow rowTemplate = currentDataGridView.RowTemplate;
        try
        {
            rowsPerPage = ((height / rowTemplate.Height) - 1); //dejamos un espacio para poner ...
        }
        catch
        {
            rowsPerPage = _minimumColumnWidth;
        }
        return rowsPerPage;
    }
    //
    public void ShowPage(int startRowIndex = -1)
    {
        // A negative startRowIndex keeps the current IndexStart. The previous cursor is restored
        // in finally, and every exception in the method is swallowed.
        Cursor cursor = this.Cursor;
        this.Cursor = Cursors.WaitCursor;
        try
        {
            BindingSource bs = this._dataSourceFull as BindingSource;
            DataSet ds = this._dataSourceFull as DataSet;
            //
            if (startRowIndex >= 0)
            {
                this._indexStart = startRowIndex;
            }
            //
            if (this._tableCache == null)
            {
                // The first cache is the BindingSource's DataTable, or DataSet.Tables[DataMember]
                // when the source or the BindingSource's source is a DataSet and DataMember is
                // set; any other source leaves the cache null and the page code below does not
                // run.
                if (bs != null)
                {
                    ds = bs.DataSource as DataSet;
                    if (ds == null)
                    { this._tableCache = bs.DataSource as DataTable; }
                }
                //
                if (ds != null && !string.IsNullOrEmpty(this.DataMember))
                {
                    this._tableCache = ds.Tables[this.DataMember];
                }
                //
                if (this._tableCache == null) { ds = this._dataSourceFull as DataSet; }
            }
            //
            if (this._dataSourceFull != null)
            {
                // The count is requested only while unknown, that is, on first display or after
                // Reset.
                if (this._recordCount < 0) { this.RecordCountDetection(); }
            }
            else
            {
                this._recordCount = -1;
            }
            //
            if (this._tableCache != null)
            {

                // The bounds are recomputed from the cache's current row count, so rows added to
                // or removed from the cache table shift _endCache.
                this._endCache = this._startCache + this._tableCache.Rows.Count;
                // Clone copies columns and constraints but no rows.
                this._dataTableTemp = this._tableCache.Clone();
                //
                if ((this._indexStart + this._rowsPerPage) > this._recordCount)
                {
                    this._indexStart = this._recordCount - this._rowsPerPage;
                }
                //
                if (this._indexStart < 0) { this._indexStart = 0; }
                //
                if (this._endCache == this._startCache || this._startCache > this._indexStart
                    || (this._endCache < this._recordCount && this._endCache < (this._indexStart + this._rowsPerPage)))
                {
                    if (this.OnLoadCache != null)
                    {
                        this._chacheSize = this._rowsPerPage * this._cachePagesCount;
                        try
                        {
                            // Centres the page in the new cache. With 20 rows per page and 21
                            // pages the load covers 420 rows starting 200 rows (10 pages) above
                            // IndexStart, so IndexStart 500 asks for 300 to 720; near the top the
                            // start is clipped to 0.
                            int startIndex = this._indexStart - (this._rowsPerPage * (this._cachePagesCount - 1) / 2);
                            //
                            if (startIndex < 0) { startIndex = 0; }
                            //
                            TEventCache e = new TEventCache(startIndex, startIndex + this._chacheSize);
                            //
                            this.OnLoadCache(this, e);
                            //
                            this._tableCache = e.DataTable;
                            this._startCache = startIndex;
                            //
                            if (this._tableCache != null)
                            {
                                this._endCache = this._startCache + this._tableCache.Rows.Count;
                            }
                            else
                            {
                                this._endCache = 0;
                            }
                        }
                        catch
                        {
                            this._endCache = this._startCache;
                        }
                    }
                }
                //
                for (int i = this._indexStart - this._startCache; i < this._indexStart + this._rowsPerPage - this._startCache; i++)
                {
                    try
                    {
                        if (this._tableCache != null)
                        {
                            this._dataTableTemp.ImportRow(this._tableCache.Rows[i]);
                        }
                    }
                    catch
                    { }
                }
                //
                if (this.CurrentCell != null) { this._columnIndex = this.FirstDisplayedScrollingColumnIndex; }
                //
                object current = null;
                try
                {
                    if (this.BindingSourceSelectedPart != null) { current = this.BindingSourceSelectedPart.Current; }
                }
                catch
                { }
                //
                //bindingSourceSelectedPart  read only
                this._bindingSourceSelectedPart = new BindingSource(this._dataTableTemp, null);
                // Each page gets a new temp table and BindingSource, and this handler carries
                // deletions made on the page over to the cache table.
                this._dataTableTemp.RowDeleted += _dataTableTemp_RowDeleted;

                this.DataSource = this.BindingSourceSelectedPart;
                //
                if (current != null)
                {
                    try
                    {
                        // The previous current row is found again by value: the first page row
                        // whose every column has the same string form, with both DBNull counted as
                        // equal, becomes Position. If none matches, the new BindingSource keeps
                        // its default position.
                        DataView dv = this.BindingSourceSelectedPart.List as DataView;
                        if (dv != null)
                        {
                            DataRowView drvCurrent = current as DataRowView;
                            if (drvCurrent != null)
                            {
                                int count = 0;
                                foreach (DataRowView drvItem in dv)
                                {
                                    bool found = true;
                                    foreach (DataColumn dc in dv.Table.Columns)
                                    {
                                        try
                                        {
                                            if (drvCurrent[dc.ColumnName] == DBNull.Value && drvItem[dc.ColumnName] == DBNull.Value) { continue; }
                                            if (drvCurrent[dc.ColumnName].ToString() != drvItem[dc.ColumnName].ToString())
                                            {
                                                found = false;
                                                break;
                                            }
                                        }
                                        catch
                                        { }
                                    }
                                    if (found)
                                    {
                                        this._bindingSourceSelectedPart.Position = count;
                                        break;
                                    }
                                    count++;
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
                // Restores the remembered horizontal scroll; if the column cannot be shown the
                // exception is ignored.
                try { this.FirstDisplayedScrollingColumnIndex = this._columnIndex; }
                catch { }
            }

            return;
        }
        catch
        { }
        finally
        {
            this.Cursor = cursor;
        }
    }

    private void _dataTableTemp_RowDeleted(object sender, DataRowChangeEventArgs e)
    {
        // Finds the first cache row whose values, as strings, equal the Original values of the row
        // deleted on the page, and deletes it as well. Columns that throw are not counted as
        // differences, and only one matching row is removed.
        try
        {
            foreach (DataRow dr in this._tableCache.Rows)
            {
                bool isRow = true;
                foreach (DataColumn dc in this._tableCache.Columns)
                {
                    try
                    {
                        if (e.Row[dc.ColumnName, DataRowVersion.Original] == DBNull.Value && dr[dc.ColumnName] == DBNull.Value) { continue; }
                        if (Global_FunLib.GetFieldValueString(dr, dc.ColumnName) != e.Row[dc.ColumnName, DataRowVersion.Original].ToString())
                        {
                            isRow = false;
                        }
                    }
                    catch
                    { }
                }
                if (isRow)
                {
                    dr.Delete();
                    break;
                }
            }
        }
        catch
        { }
    }

    public void RecordCountDetection()
    {
        // With an OnGetRecordCount handler its answer is used; otherwise the count is the cache's
        // row count, or the last one seen if the cache is null. OnRecordCountChanged is raised in
        // both cases.
        if (this.OnGetRecordCount != null)
        {
            TEventRecordCount e = new TEventRecordCount();
            this.OnGetRecordCount(this, e);
            //
            this._recordCount = e.RecordCount;
        }
        else
        {
            if (this._tableCache != null) { this._recordCountTable = this._tableCache.Rows.Count; }
            this._recordCount = this._recordCountTable;
        }
        if (this.OnRecordCountChanged != null) { this.OnRecordCountChanged(this, new EventArgs()); }
    }

    private void C_DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
        try
        {
            // Runs LoadColumns only on the first binding, so the original layout is snapshotted
            // before the saved one is applied; later page rebinds do not touch the columns.
            if (this._firstTime == true)
            {
                this.LoadColumns();
                this._firstTime = false;
            }
        }
        catch { }
    }
    //
    public Control GetParent(Control control)
    {
        // Walks up to the topmost ancestor and returns it, or control itself when it has no
        // parent. On the way it subscribes result_ParentChanged on each ancestor, removing it
        // first so repeated walks add no duplicates.
        Control result = null;
        if (control.Parent != null)
        {
            result = control.Parent;
            result.ParentChanged -= new EventHandler(result_ParentChanged);
            result.ParentChanged += new EventHandler(result_ParentChanged);
            result = GetParent(result);
        }
        else
        {
            result = control;
        }
        return result;
    }
    //
    private void result_ParentChanged(object sender, EventArgs e)
    {
        // When an ancestor Form gets a new parent, it is remembered and its Load applies the saved
        // layout stored under SettingsName.
        if (sender is Form)
        {
            this._parentForm = sender as Form;
            this._parentForm.Load -= this._parentForm_Load;
            this._parentForm.Load += this._parentForm_Load;
        }
    }
    //
    private void C_DataGridView_ParentChanged(object sender, EventArgs e)
    {
        GetParent(sender as Control);
    }
    //
    private void _parentForm_Load(object sender, EventArgs e)
    {
        LoadColumnsFromRegistry(this, this._settingsName);
    }
    //
    private void C_DataGridView_ChangeUICues(object sender, UICuesEventArgs e)
    {
    }

    protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
    {
        bool result = false;
        try
        {
            if (this._settingsImage != null)
            {
                // A click inside the image's rectangle in the top-left header cell opens the
                // layout menu and skips the base handling; every other click goes to the base
                // class.
                if (e.ColumnIndex == -1 && e.RowIndex == -1)
                {
                    if (e.X >= this._imageLocation.X && e.X <= (this._imageLocation.X + this._settingsImage.Width))
                    {
                        if (e.Y >= this._imageLocation.Y && e.Y <= (this._imageLocation.Y + this._settingsImage.Height))
                        {
                            Point pointXY = e.Location;
                            // PointToScreen(Point.Empty) is the grid's screen origin; adding it
                            // turns the click offset into a screen position for the menu.
                            Point pointContext = this.PointToScreen(Point.Empty);
                            pointXY.Offset(pointContext);

                            this.contextMenuStripGrid.Show(pointXY);
                            result = true;
                        }
                    }
                }
            }
        }
        catch
        {
        }
        if (result == false)
        {
            base.OnCellMouseDown(e);
        }
    }

    protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
    {
        try
        {
            if (this._settingsImage != null)
            {
                // The header corner shows the resource text of labelToolTip only while a
                // SettingsImage is set.
                if (e.ColumnIndex == -1 && e.RowIndex == -1)
                {
                    e.ToolTipText = this.labelToolTip.Text;
                }
            }
            base.OnCellToolTipTextNeeded(e);
        }
        catch
        {
        }
    }
    //
    protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
    {
        try
        {
            if (this._settingsImage != null)
            {
                string toolTip = this.labelToolTip.Text;
                // Paints the corner cell normally, then draws SettingsImage centred in it and
                // marks the event handled. Example: a 40×25 cell and a 16×16 image give the
                // location (12, 4), which OnCellMouseDown then tests against.
                if (e.ColumnIndex == -1 && e.RowIndex == -1)
                {
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                    //
                    this._imageLocation = new Point(e.CellBounds.Width / 2 - this._settingsImage.Width / 2, e.CellBounds.Height / 2 - this._settingsImage.Height / 2);
                    e.Graphics.DrawImage(this._settingsImage, this._imageLocation.X, this._imageLocation.Y, this._settingsImage.Width, this._settingsImage.Height);
                    e.Handled = true;
                }
            }
        }
        catch
        {
        }
    }

    private void C_DataGridView_HandleCreated(object sender, EventArgs e)
    {
        try
        {
            // Snapshot of the designed columns, which ResetColumns later restores.
            this._originalColumns = new C_ListColumns(this.Columns);
        }
        catch
        { }
    }

    /// <summary>
    /// Returns the nearest Form among parent and its ancestors, or null when there is none.
    /// </summary>
    private Form GetParentForm(Control parent)
    {
        Form frmPar = parent as Form;
        if (frmPar != null)
        {
            return frmPar;
        }
        if (parent != null)
        {
            return GetParentForm(parent.Parent);
        }
        return null;
    }

    private void toolStripMenuItemFactory_Click(object sender, EventArgs e)
    {
        this.ResetColumns();
    }

    private void toolStripMenuItemLoad_Click(object sender, EventArgs e)
    {
        this.LoadColumns();
    }

    private void toolStripMenuItemSave_Click(object sender, EventArgs e)
    {
        this.SaveColumns();
    }

    [Browsable(true)]
    public Image SettingsImage
    {
        get { return this._settingsImage; }
        // Invalidating cell (-1, -1) repaints the header corner, so the new image shows at once.
        set { this._settingsImage = value; InvalidateCell(-1, -1); }
    }

    [Browsable(false)]
    public Exception SettingsException
    {
        get { return this._settingsException; }
        set { this._settingsException = value; }
    }

    public string SettingsName
    {
        get { return this._settingsName; }
        set { this._settingsName = value; }
    }
    #endregion properties

    #region methods
    public void SaveColumns()
    {
        SaveColumns(this, this._settingsName);
    }

    public void LoadColumns()
    {
        // The original layout is captured only once and before a saved layout is applied, so
        // ResetColumns goes back to the designed columns.
        if (this._originalColumns == null || this._originalColumns.ListColumns.Count <= 0)
        {
            this._originalColumns = new C_ListColumns(this.Columns);
        }
        //
        LoadColumnsFromRegistry(this, this._settingsName);
    }

    public void ResetColumns()
    {
        // LoadColumnsFromRegistry skips an empty stored value, so after this the designed layout
        // stays until it is saved again.
        C_Functions.SetUserValue(this._settingsName, "");
        LoadColumns(this, this._originalColumns);
    }

    public static string SaveColumns(DataGridView dataGridView, string name = null)
    {
        // Returns the serialized layout, or null for a null grid.
        if (dataGridView != null)
        {
            return SaveColumns(dataGridView.Columns, name);
        }
        return null;
    }

    public static string SaveColumns(DataGridViewColumnCollection columns, string name = null)
    {
        string result = null;

        try
        {
            result = C_Serialization.Serialize(new C_ListColumns(columns));
            // With a null name the layout is only returned, not stored; a serialization failure
            // returns null.
            if (name != null)
            {
                C_Functions.SetUserValue(name, result);
            }
        }
        catch { }

        return result;
    }

    public static void LoadColumnsFromRegistry(DataGridView dataGridView, string name)
    {
        try
        {
            // Nothing is applied when no value, or an empty one, is stored under name; errors are
            // ignored.
            string content = C_Functions.GetUserValueString(name, null);
            //
            if (!string.IsNullOrEmpty(content))
            {
                LoadColumns(dataGridView, content);
            }
        }
        catch
        { }
    }

    public static void LoadColumns(DataGridView dataGridView, string xml)
    {
        try
        {
            // A result that is not a C_ListColumns becomes null and leaves the grid unchanged.
            C_ListColumns listColumns = C_Serialization.Deserialize(xml, typeof(C_ListColumns)) as C_ListColumns;
            //
            LoadColumns(dataGridView, listColumns);
        }
        catch
        { }
    }

    private static void LoadColumns(DataGridView dataGridView, C_ListColumns listColumns)
    {
        if (listColumns != null)
        {
            // Saved entries for columns the grid lacks are skipped, and grid columns absent from
            // the list keep their order and width. Each DisplayIndex assignment moves other
            // columns, so the result depends on list order; widths come through the C_GridColumn
            // getter, so none is set below 20.
            foreach (C_GridColumn item in listColumns.ListColumns)
            {
                try
                {
                    if (dataGridView.Columns.Contains(item.ColumnName))
                    {
                        DataGridViewColumn col = dataGridView.Columns[item.ColumnName];
                        if (col != null)
                        {
                            col.DisplayIndex = item.DisplayIndex;
                            col.Width = item.Width;
                        }
                    }
                }
                catch
                { }
            }
        }
    }

    private void contextMenuStripGrid_Opening(object sender, CancelEventArgs e)
    {
    }
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        //
        int rowsCountPerGrid = this.RowsCountPerGrid(this);
        //
        if (this._rowsPerPage != rowsCountPerGrid && rowsCountPerGrid >= 0)
        {
            // A resize that changes how many rows fit redraws the page at the new size; a negative
            // fit, from a grid shorter than its header, is ignored.
            this.SetRowsPerPage(rowsCountPerGrid);
            this.ShowPage();
        }
    }
    //
    private void C_DataGridView_CurrentCellChanged(object sender, EventArgs e)
    {
        if (this.CurrentRow != null)
        {
            int rowIndex = this.CurrentRow.Index;
        }
    }
    #endregion methods

    #region designer
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the Save, Load and Factory menu items with texts from resources and makes that menu
    /// the grid's context menu; their Click handlers are attached in Init.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(C_DataGridView));
        this.contextMenuStripGrid = new ContextMenuStrip(this.components);
        this.toolStripMenuItemSave = new ToolStripMenuItem();
        this.toolStripMenuItemLoad = new ToolStripMenuItem();
        this.toolStripMenuItemFactory = new ToolStripMenuItem();
        this.labelToolTip = new Label();
        this.contextMenuStripGrid.SuspendLayout();
        ((ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        // 
        // contextMenuStripGrid
        // 
        resources.ApplyResources(this.contextMenuStripGrid, "contextMenuStripGrid");
        this.contextMenuStripGrid.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItemSave,
            this.toolStripMenuItemLoad,
            this.toolStripMenuItemFactory});
        this.contextMenuStripGrid.Name = "contextMenuStrip1";
        this.contextMenuStripGrid.Opening += new CancelEventHandler(this.contextMenuStripGrid_Opening);
        // 
        // toolStripMenuItemSave
        // 
        resources.ApplyResources(this.toolStripMenuItemSave, "toolStripMenuItemSave");
        this.toolStripMenuItemSave.Name = "toolStripMenuItemSave";
        // 
        // toolStripMenuItemLoad
        // 
        resources.ApplyResources(this.toolStripMenuItemLoad, "toolStripMenuItemLoad");
        this.toolStripMenuItemLoad.Name = "toolStripMenuItemLoad";
        // 
        // toolStripMenuItemFactory
        // 
        resources.ApplyResources(this.toolStripMenuItemFactory, "toolStripMenuItemFactory");
        this.toolStripMenuItemFactory.Name = "toolStripMenuItemFactory";
        // 
        // labelToolTip
        // 
        resources.ApplyResources(this.labelToolTip, "labelToolTip");
        this.labelToolTip.Name = "labelToolTip";
        // 
        // C_DataGridView
        // 
        resources.ApplyResources(this, "$this");
        this.ContextMenuStrip = this.contextMenuStripGrid;
        this.CurrentCellChanged += new EventHandler(this.C_DataGridView_CurrentCellChanged);
        this.contextMenuStripGrid.ResumeLayout(false);
        ((ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);
    }
    #endregion designer
}
}

/*
 * Extends a grid control so that keys, double-clicks and header clicks become events, paging calls
 * and sorting, and also defines a small result holder. Insert, F2, double-click and Delete raise
 * OnInsert, OnEdit and OnDelete. Page and arrow keys drive an attached I_DBNavigator and keep the
 * same column scrolled into view across page loads. Header clicks and the I_SortColumnAndOrder
 * setter both go through SetOrderColumn, which sorts, draws the header glyph, raises OnSortChange
 * for clicks, and records the sort text so RestoreSortedColumn can reapply it. After each data
 * binding, automatic column sorting is switched to programmatic so the grid's built-in click
 * sorting does not run alongside SetOrderColumn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Resources;

namespace TalsaNix
{    //I_DataGridView
    public class I_DataGridView : C_DataGridView
    {
        /// <summary>
        /// Wires the grid events this class relies on; any exception during setup is shown through
        /// C_Exception instead of escaping the constructor.
        /// </summary>
        public I_DataGridView()
                : base()
        {
            try
            {
                this.AllowUserToDeleteRows = false; // Delete goes through I_DataGridView_KeyDown only
                this.KeyDown += new System.Windows.Forms.KeyEventHandler(I_DataGridView_KeyDown);
                this.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(I_DataGridView_ColumnHeaderMouseClick);
                this.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(I_DataGridView_DataBindingComplete);
                this.SettingsImage = TalsaNix.Properties.Resources.GridSaveB16;
                this.DoubleClick += new EventHandler(I_DataGridView_DoubleClick);//v8.0517
                ColumnHeadersHeightChanged += new EventHandler(I_ColumnHeadersHeightChanged);
                ColumnWidthChanged += new DataGridViewColumnEventHandler(I_ColumnWidthChanged);

            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        /// <summary>
        /// Floor for the header row height in pixels, default 30, enforced by
        /// I_ColumnHeadersHeightChanged.
        /// </summary>
        private int _ColumnHeadersHeightMinimal = 30;
        public int I_ColumnHeadersHeightMinimal { get { return _ColumnHeadersHeightMinimal; } set { _ColumnHeadersHeightMinimal = value; } }
        public bool I_AutoGenerateColumns { get { return this.AutoGenerateColumns; } set { this.AutoGenerateColumns = value; } }

        #region FontSizeScaling
        private void I_ColumnHeadersHeightChanged(object sender, EventArgs e)
        {
            try
            {
                // A header height below the floor is pushed back up and resizing is turned off, so
                // a height of 22 becomes 30 and stays fixed.
                if (ColumnHeadersHeight < I_ColumnHeadersHeightMinimal)
                {
                    ColumnHeadersHeight = I_ColumnHeadersHeightMinimal;
                    ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                }
            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        private void I_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                DataGridViewColumn newColumn = sender as DataGridViewColumn;
                if (newColumn != null)
                {
                    if (newColumn.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
                    {
                        ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                    }
                }
            }
            catch { }
        }
        #endregion

        #region KeyDown Eventi
        /// <summary>
        /// Horizontal scroll column captured at the start of each key press and reapplied after a
        /// page change, so the same columns stay in view.
        /// </summary>
        private int _columnIndex;
        /// <summary>
        /// Handles Insert, F2 and Delete first, then the paging keys, and finally realigns the
        /// current cell for any key it handled. Errors anywhere in the method are swallowed.
        /// </summary>
        private void I_DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            _columnIndex = this.FirstDisplayedScrollingColumnIndex;
            try
            {
                if (e.KeyCode == Keys.Insert) { this.Insert(); e.Handled = true; }
                if (e.KeyCode == Keys.F2) { this.Edit(); e.Handled = true; }
                if (e.KeyCode == Keys.Delete || (e.KeyCode == Keys.Delete && (e.Control || e.Shift))) { //SHIFT pro stornování
                    this.Delete(); e.Handled = true;
                }

                // The paging keys below need a navigator; without one, only Insert, F2 and Delete
                // act.
                if (_DBNavigator == null) return;

                if (e.KeyCode == Keys.Next)//PgDn
                {
                    _DBNavigator.PageNext();
                    RefreshColumnIndex();
                    e.Handled = true;
                }
                //z důvodů myši a klávesy
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Return)
                {
                    try
                    {
                        // Down or Enter on the last row of the page loads the next page; on any
                        // other row the key is left to the grid. A null CurrentRow throws here and
                        // is swallowed by the inner catch.
                        if (this.CurrentRow.Index + 1 == this.RowCount)
                        {
                            _DBNavigator.PageNext();
                            RefreshColumnIndex();
                            e.Handled = true;
                        }
                    }
                    catch { }
                }
                if (e.KeyCode == Keys.Prior)//PgUp
                {
                    // The page number is read before PagePrevious so the caret moves to the last
                    // row only when an earlier page existed; on page 1 the current row is kept.
                    int loc_PageBefore = _DBNavigator.PageCurrent;
                    _DBNavigator.PagePrevious();
                    if (loc_PageBefore > 1) PositionLastRow();//v7.1004
                    RefreshColumnIndex();
                    e.Handled = true;
                }
                //z důvodů myši a klávesy
                if (e.KeyCode == Keys.Up)
                {
                    try
                    {
                        // Up on the first row goes to the previous page. Handled is set only when
                        // the page before was above 1, so on page 1 the key falls through to the
                        // grid.
                        if (this.CurrentRow.Index == 0)
                        {
                            int loc_PageBefore = _DBNavigator.PageCurrent;
                            _DBNavigator.PagePrevious();
                            if (loc_PageBefore > 1)
                            {
                                try
                                {
                                    RefreshColumnIndex();
                                    e.Handled = true;
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }
                // Ctrl+Home does not set Handled, so the grid's own Ctrl+Home also runs and the
                // final realignment below is skipped.
                if (e.KeyCode == Keys.Home && e.Control)
                {
                    _DBNavigator.PageFirst(true);
                    RefreshColumnIndex();
                }
                if (e.KeyCode == Keys.End && e.Control)
                {
                    _DBNavigator.PageLast(true);
                    // Puts the caret on the last row in the saved scroll column; an empty page
                    // leaves CurrentCell unset, and index errors are swallowed.
                    try { if (this.RowCount > 0) this.CurrentCell = this.Rows[this.RowCount - 1].Cells[_columnIndex]; } //CurrentCell=null, když nemá řádku
                    catch { }
                    RefreshColumnIndex();
                    e.Handled = true;
                }

                // For any handled key, the current row's cell in the saved column becomes current,
                // and the grid is scrolled back to that column.
                if (e.Handled)
                {
                    if (this.CurrentRow != null)
                    {
                        this.CurrentCell = this.CurrentRow.Cells[_columnIndex];
                        this.FirstDisplayedScrollingColumnIndex = _columnIndex;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Restores the horizontal scroll to the column saved at the key press.
        /// </summary>
        private void RefreshColumnIndex()
        {
            this.FirstDisplayedScrollingColumnIndex = _columnIndex;//v8.0513
        }


        /// <summary>
        /// A header click toggles sorting on that column through SetOrderColumn in click mode,
        /// which also raises OnSortChange.
        /// </summary>
        private void I_DataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.SetOrderColumn(this.Columns[e.ColumnIndex],false);
        }


        private void I_DataGridView_DoubleClick(object sender, EventArgs e)
        {
            this.Edit();
        }
        #endregion

        #region Order by column
        #region 1.   public string I_SortColumnAndOrder {get;set;}

        /// <summary>
        /// Reapplies the last sort recorded by SetOrderColumn; does nothing until a sort has been
        /// recorded.
        /// </summary>
        public void RestoreSortedColumn()//v8.0812
        {
            if (oldSortColumnAndOrder != "")
            {
                I_SortColumnAndOrder = oldSortColumnAndOrder;
            }
        }
        /// <summary>
        /// Sort text in the I_SortColumnAndOrder format, updated at the end of each SetOrderColumn
        /// run that completes without an exception.
        /// </summary>
        public string oldSortColumnAndOrder = "";

        /// <summary>
        /// Sort expression given as the DataPropertyName, with " DESC" appended for descending,
        /// e.g. "Name DESC". It is empty when no column is sorted, when the sorted column is
        /// NotSortable, or when its DataPropertyName is empty.
        /// </summary>
        public string I_SortColumnAndOrder
        {
            get
            {
                string l_Result = "";
                if (this.SortedColumn != null)
                    try
                    {
                        if (this.SortedColumn.SortMode != DataGridViewColumnSortMode.NotSortable)
                            l_Result = this.SortedColumn.DataPropertyName;
                        if (l_Result != "")
                            if (this.SortOrder == SortOrder.Descending)
                                l_Result = l_Result + " DESC";
                    }
                    catch (Exception ex) { C_Exception.ShowException(ex); }
                return l_Result;
            }

            set
            {
                try
                {
                    DataGridViewColumn foundColumn = null;
                    ListSortDirection l_SortDirection = ListSortDirection.Ascending;

                    string sortString = value;
                    // A " DESC" found after position 0, in any letter case, marks the sort as
                    // descending, and the last five characters are cut off, so "Name desc" gives
                    // the column "Name". A null value throws, and the catch shows the exception.
                    if (sortString.ToUpper().IndexOf(" DESC") > 0)
                    {
                        l_SortDirection = ListSortDirection.Descending;
                        sortString = value.Substring(0, value.Length - 5);
                    }

                    // Takes the first column whose DataPropertyName matches exactly,
                    // case-sensitive; if no column matches, the sort is left unchanged.
                    foreach (DataGridViewColumn column in this.Columns)
                        if (column.DataPropertyName == sortString)
                        {
                            foundColumn = column;
                            break;
                        }

                    // Manual mode applies the given direction without raising OnSortChange.
                    if (foundColumn != null)
                        SetOrderColumn(foundColumn, true, l_SortDirection);
                }
                catch (Exception ex) { C_Exception.ShowException(ex); }
            }

        }


        #endregion
        #region 2.public event OnSortChangeHandler OnSortChange;
        public delegate void OnSortChangeHandler();
        public event OnSortChangeHandler OnSortChange;
        /// <summary>
        /// Raises OnSortChange; exceptions from handlers are shown, not rethrown.
        /// </summary>
        protected void SortChange()
        {
            try
            {
                if (OnSortChange != null)
                {
                    OnSortChange();
                }
            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        #endregion
        #region 3.        private void SetOrderColumn()
        /// <summary>
        /// Sorts the grid by newColumn and sets its glyph. ManualSet false is the header-click
        /// path, which toggles the direction; true applies ManualSortOrder as given.
        /// </summary>
        private void SetOrderColumn(DataGridViewColumn newColumn, bool ManualSet, ListSortDirection ManualSortOrder = ListSortDirection.Ascending)
        {
            try
            {
                // Ignores columns that cannot be sorted through the data source: null,
                // NotSortable, no DataPropertyName, unbound, or a DataSet source with no tables.
                if (newColumn == null) return;
                if (newColumn.SortMode == DataGridViewColumnSortMode.NotSortable) return;
                if (string.IsNullOrEmpty(newColumn.DataPropertyName)) return;
                if (!newColumn.IsDataBound) return;
                if (this.DataSource is DataSet) if (((DataSet)this.DataSource).Tables.Count <= 0) return;

                DataGridViewColumn oldSortColumn = this.SortedColumn;
                ListSortDirection l_SortDirection;
                if (!ManualSet)
                {
                    if (oldSortColumn != null)
                    {
                        // For example, clicking Name while it is sorted ascending gives
                        // descending; clicking it again while descending takes the else branch and
                        // gives ascending.
                        if (oldSortColumn == newColumn && this.SortOrder == SortOrder.Ascending)
                        {
                            // Same column sorted ascending, switch to descending
                            l_SortDirection = ListSortDirection.Descending;
                        }
                        else
                        {
                            // Reset sort indicator (triangle sign) for old column and
                            // sort by ascending by default for new column 
                            l_SortDirection = ListSortDirection.Ascending;
                            oldSortColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                        }
                    }
                    else
                    {
                        l_SortDirection = ListSortDirection.Ascending;
                    }
                }
                else
                {
                    // if sort direction is defined manually, clear SortGlyph and set sort order manually 
                    if (oldSortColumn != null)
                    {
                        oldSortColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                    l_SortDirection = ManualSortOrder;
                }

                // The glyph is set by hand because DataBindingComplete switches columns to
                // Programmatic sort mode, in which the grid does not draw it automatically.
                newColumn.HeaderCell.SortGlyphDirection = l_SortDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                Sort(newColumn, l_SortDirection);

                if (!ManualSet)
                {
                    // OnSortChange handlers may rebind the grid, so the column is looked up again
                    // by Name, and the sort and glyph are applied to whichever column now has that
                    // name. If no column does, Sort throws, the catch shows the exception, and
                    // oldSortColumnAndOrder is not updated.
                    SortChange();
                    DataGridViewColumn newColumn2 = this.Columns[newColumn.Name.ToString()];
                    Sort(newColumn2, l_SortDirection);
                    newColumn2.HeaderCell.SortGlyphDirection = l_SortDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                }
                // Reads the sort back through the getter, so RestoreSortedColumn replays what the
                // grid actually shows.
                oldSortColumnAndOrder = I_SortColumnAndOrder;
            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        #endregion
        #region 4.        private void I_DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        /// <summary>
        /// Runs after each binding and turns any Automatic sort mode into Programmatic, so header
        /// clicks sort only through SetOrderColumn and not also through the grid itself.
        /// </summary>
        private void I_DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            try
            {
                foreach (DataGridViewColumn col in this.Columns)
                {
                    if (col.SortMode == DataGridViewColumnSortMode.Automatic)
                        col.SortMode = DataGridViewColumnSortMode.Programmatic;
                }

            }
            catch (Exception ex) { C_Exception.ShowException(ex); }

        }
    

        #endregion


        #endregion

        #region DBNavigator
        /// <summary>
        /// Paging target for the navigation keys; while it is null, KeyDown ignores the page and
        /// paging-arrow keys.
        /// </summary>
        private I_DBNavigator _DBNavigator;
        public I_DBNavigator DBNavigator { get { return _DBNavigator; } set { _DBNavigator = value; } }
        #endregion

        #region Insert a Edit

        public delegate void InsertHandler();
        public event InsertHandler OnInsert;
        /// <summary>
        /// Insert and Edit only raise their events; with no subscriber, nothing happens.
        /// </summary>
        protected void Insert()
        {
            if (OnInsert != null) OnInsert();
        }
        public delegate void EditHandler();
        public event EditHandler OnEdit;
        protected void Edit()
        {
            if (OnEdit != null) OnEdit();
        }
        public delegate void DeleteHandler();
        public event DeleteHandler OnDelete;
        /// <summary>
        /// Captures the current row index (0 when there is none) and the page's row count before
        /// OnDelete. SetRowPositionAfterDelete then uses them to put the caret back near the
        /// removed row after the handlers have changed the data.
        /// </summary>
        protected void Delete()
        {
            try
            {
                int rowPosition = 0;//v7.1004
                try
                {
                    if (CurrentRow != null) rowPosition = CurrentRow.Index;
                }
                catch { }
                int pageRowCount = RowCount;
                if (OnDelete != null) OnDelete();
                SetRowPositionAfterDelete(rowPosition, pageRowCount);
            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        /// <summary>
        /// Selects the last row in column 0, or in column 1 when column 0 is hidden; an empty grid
        /// is left as it is.
        /// </summary>
        public void PositionLastRow()//v7.1004
        {
            try
            {
                    if (this.RowCount > 0)
                    {
                        if (this.Rows[this.RowCount - 1].Cells[0].Visible == true) this.CurrentCell = this.Rows[this.RowCount - 1].Cells[0];
                        else
                        {
                            if (this.Rows[this.RowCount - 1].Cells[1].Visible == true) this.CurrentCell = this.Rows[this.RowCount - 1].Cells[1];
                        }
                    }
            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        public void PositionFirstRow()//v8.0413
        {
        }
        /// <summary>
        /// Chooses the row to select after a delete, in the first visible column (0 if none is
        /// visible). With 5 rows and index 4 deleted, 4 rows remain and 4 &gt; 3, so the last row
        /// (index 3) is selected. Deleting index 2 keeps index 2, which now holds the row that
        /// followed.
        /// </summary>
        private void SetRowPositionAfterDelete(int oldRowPosition, int oldPageRowCount)
        {

            Byte columnVisible = 0;
            for (Byte a=0; a < Columns.Count; a++)
            {
                if (Columns[a].Visible == true) { columnVisible = a; break; }
            }


            try
            {
                if (RowCount == 0) return;

                // When the page held a single row at index 0 and rows are still shown after the
                // delete, the last row is selected.
                if (oldRowPosition == 0 && oldPageRowCount == 1)//v7.1004
                {
                    this.CurrentCell = this.Rows[RowCount - 1].Cells[columnVisible];
                }
                else if (oldRowPosition > RowCount - 1)
                    this.CurrentCell = this.Rows[RowCount - 1].Cells[columnVisible];
                else
                    this.CurrentCell = this.Rows[oldRowPosition].Cells[columnVisible];
            }
            catch (Exception ex) { C_Exception.ShowException(ex); }
        }
        /// <summary>
        /// Public entry that runs the same delete sequence as the Delete key.
        /// </summary>
        public void DeleteCurentRow()
        {
            Delete();
        }
        #endregion
    }

    /// <summary>
    /// Holds a text result, an error flag and a list of exceptions.
    /// </summary>
    public class EScriptResult
    {
        /// <summary>
        /// Resets all three fields to their initial values. The list is replaced by a new one, so
        /// code still holding the old list keeps its contents.
        /// </summary>
        public void Clear()
        {
            stringResult = "";
            withoutErrors = true;
            exceptionListOfSripts = new List<Exception>();
        }
        public string stringResult = "";
        public bool withoutErrors = true;
        public List<Exception> exceptionListOfSripts = new List<Exception>();
    }
}

/*
 * Shows the subscribers of the selected address list in a paged grid, with filtering, deleting,
 * importing, exporting and child-form editing. The rows live in
 * Program.FormMain.bindingSourceSubscriber and TabSubscriber, which this form shares with the main
 * form. LoadDataSubscriber records the active filter in _sqlWhere and the chosen list GUIN, then
 * resets the grid. The grid's OnGetRecordCount and OnLoadCache events then query the data module
 * with those values, one block at a time. BindSubscriberList must run before LoadDataSubscriber,
 * because the load reads its list from the combo that BindSubscriberList fills. Child forms report
 * back through FormAddress_ReturnFromChildForm, which rebinds and reloads as needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C_DataModuls;
using C_UsLibPublic;
using System.Data;
using TalsaNix.Properties;

namespace TalsaNix
{
    public partial class FormAddress : I_Form
    {
        /// <summary>
        /// Backing field for selectedSubscriberListGuin. Zero is the synthetic "all lists" row
        /// added in BindSubscriberList. The value is saved under "SelectedAddressList" on closing
        /// and read back in the constructor.
        /// </summary>
        private long _selectedSubscriberListGuin;
        /// <summary>
        /// Filter captured by the last LoadDataSubscriber, or null when the filter panel is closed.
        /// LoadCache and the record count query use this snapshot, so editing the filter panel has
        /// no effect until the next load.
        /// </summary>
        private string _sqlWhere;
        /// <summary>
        /// Subs_Guin of the row last opened by Edit. After a reload in
        /// FormAddress_ReturnFromChildForm, the form looks this value up again to restore the grid
        /// position.
        /// </summary>
        private long currentRowGuin = 0;
        /// <summary>
        /// Kept false while BindSubscriberList replaces the combo's data source. This stops the
        /// SelectedIndexChanged events raised during rebinding from each starting a data load.
        /// </summary>
        private bool _allowSelectSubscriberList = false;

        /// <summary>
        /// The designer setup and the wiring are wrapped in separate try blocks, so an exception in
        /// either one is shown to the user instead of escaping the constructor.
        /// </summary>
        public FormAddress()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }

            try
            {
                // Hooks events on the binding source shared with the main form.
                // FormAddress_FormClosed removes these handlers; without that, the closed form
                // would stay referenced and keep reacting to them.
                Program.FormMain.bindingSourceSubscriber.PositionChanged += bindingSourceSubscriber_PositionChanged;
                Program.FormMain.bindingSourceSubscriber.AddingNew += bindingSourceSubscriber_AddingNew;

                I_FormUtils.SetColorLineOnControl(this, null);
                I_FormUtils.SetColorLineOnControl(this, panelFilter);

                // LoadDataSubscriber switches this off before every load, so the grid then keeps
                // the designer-defined columns.
                dataGridViewSubscriber.AutoGenerateColumns = true;

                // Only the menu strip and its first two items take the More button's colours. The
                // remaining items keep their designer colours.
                contextMenuStripMore.BackColor = this.buttonMore.BackColor;
                importWBToolStripMenuItem.BackColor = this.buttonMore.BackColor;
                exportToolStripMenuItem.BackColor = this.buttonMore.BackColor;

                contextMenuStripMore.ForeColor = this.buttonMore.ForeColor;
                importWBToolStripMenuItem.ForeColor = this.buttonMore.ForeColor;
                exportToolStripMenuItem.ForeColor = this.buttonMore.ForeColor;

                // Selects the view type saved from a previous instance without running the change
                // handler. That handler would otherwise trigger a data load before the form is
                // shown.
                setViewTypeCBoxWithoutChanges();

                try
                {
                    // Restores the list chosen in the previous session, defaulting to 0. A failed
                    // read is ignored, so the field keeps its default of 0.
                    selectedSubscriberListGuin = C_Functions.GetUserValueLong("SelectedAddressList", 0);
                }
                catch
                {
                }

                // The filter panel writes its SQL in ANSI form on Firebird and in T-SQL on every
                // other database type.
                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                {
                    //for firebird only Ansi mode
                    c_FilterPanelSubscriber.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.Ansi;
                }
                else
                {
                    c_FilterPanelSubscriber.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.T_SQL;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Keeps the count label in step when a row is added to the shared binding source. If the
        /// label is not an integer, the parse throws and the label is left as it was.
        /// </summary>
        private void bindingSourceSubscriber_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            try
            {
                labelSubscriberCount.Text = (int.Parse(labelSubscriberCount.Text) + 1).ToString();
            }
            catch
            {
            }
        }

        private void bindingSourceSubscriber_PositionChanged(object sender, EventArgs e)
        {
            ShowButtons();
        }

        /// <summary>
        /// Edit, Delete and Copy are enabled only while the shared binding source has a current
        /// item. This runs on every position change and after the view type changes.
        /// </summary>
        private void ShowButtons()
        {
            try
            {
                bool enable = Program.FormMain.bindingSourceSubscriber.Current != null;
                this.buttonEdit.Enabled = enable;
                this.buttonDelete.Enabled = enable;
                this.buttonCopy.Enabled = enable;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The setter also copies the value into I_FormUtils.lastViewAddressListGuin, so code
        /// outside this form can read the last viewed list.
        /// </summary>
        public long selectedSubscriberListGuin
        {
            get
            {
                return _selectedSubscriberListGuin;
            }

            set
            {
                _selectedSubscriberListGuin = value;
                I_FormUtils.lastViewAddressListGuin = value;
            }
        }

        /// <summary>
        /// Detaches the handler, sets the index and reattaches it, so the combo shows
        /// StateAddressListType without triggering a reload. The cast relies on the enum values
        /// matching the positions of the combo's three items.
        /// </summary>
        private void setViewTypeCBoxWithoutChanges()
        {
            comboBoxSubscribersViewType.SelectedIndexChanged -= comboBoxSubscribersViewType_SelectedIndexChanged;
            comboBoxSubscribersViewType.SelectedIndex = (int)StateAddressListType;
            comboBoxSubscribersViewType.SelectedIndexChanged += comboBoxSubscribersViewType_SelectedIndexChanged;
        }

        /// <summary>
        /// Starts from the view type last stored in I_FormUtils, so a new instance opens in the
        /// view that the previous one left.
        /// </summary>
        private C_DataModulSubscriber.SubscribersViewType _StateAddressListType = I_FormUtils.lastStateAddressListType;
        /// <summary>
        /// When set from code to a new value, the SelectedIndex assignment raises the combo
        /// handler, which enters this setter again with the same value. The load then runs in that
        /// nested call and once more here. When the change comes from the combo itself, the index
        /// is unchanged and the load runs once.
        /// </summary>
        public C_DataModulSubscriber.SubscribersViewType StateAddressListType
        {
            get
            {
                return _StateAddressListType;
            }
            set
            {
                _StateAddressListType = value;
                comboBoxSubscribersViewType.SelectedIndex = (int)value;
                I_FormUtils.lastStateAddressListType = _StateAddressListType;
                LoadDataSubscriber();
            }
        }

        /// <summary>
        /// Refills the list dataset for the selected campaign group and binds the combo to a copy
        /// with an extra "all lists" row. It then reselects the stored list GUIN. If that lookup or
        /// assignment throws, the first row is selected instead.
        /// </summary>
        private void BindSubscriberList()
        {
            try
            {
                _allowSelectSubscriberList = false;
                // Cleared first so the refill does not mix in lists from an earlier campaign
                // group.
                Program.FormMain.c_DataSetSubscriberList.Clear();
                Program.FormMain.DataModulSubscriber.FillSubscriberList(Program.FormMain.SelectedCampaignGroupId, Program.FormMain.c_DataSetSubscriberList);

                // Working on a copy keeps the synthetic row out of the dataset shared through
                // Program.FormMain.
                DataTable tab = Program.FormMain.c_DataSetSubscriberList.Tables["Table_SubscriberList"].Copy();
                DataRow newRow = tab.NewRow();
                // GUIN 0 marks "all lists". LoadDataSubscriber reads it back from the selected
                // item like any other list GUIN.
                newRow["SubsL_GUIN"] = 0;
                newRow["SubsL_Name"] = Resources.AllSubscriberList;
                tab.Rows.Add(newRow);

                var bs = new BindingSource(tab, null);
                comboBoxSubscriberList.DisplayMember = "SubsL_Name";
                comboBoxSubscriberList.ValueMember = "SubsL_GUIN";
                // Assigning DataSource raises SelectedIndexChanged. The flag cleared above keeps
                // that from starting a load.
                comboBoxSubscriberList.DataSource = bs;

                try
                {
                    bs.Position = bs.Find("SubsL_GUIN", selectedSubscriberListGuin);
                }
                catch
                {
                    try
                    {
                        bs.Position = 0;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                // Re-enabled in finally so the combo keeps working even after a failed rebind.
                _allowSelectSubscriberList = true;
            }
        }

        /// <summary>
        /// Resets the grid and records the filter and the selected list. It then points the grid at
        /// an emptied shared table. The rows are fetched afterwards by LoadCache, and the count by
        /// dataGridViewSubscriber_OnGetRecordCount, both using the values set here. Exceptions
        /// reach the caller; only the wait cursor is undone.
        /// </summary>
        public void LoadDataSubscriber()
        {
            try
            {                
                this.Cursor = Cursors.WaitCursor;

                dataGridViewSubscriber.AutoGenerateColumns = false;

                dataGridViewSubscriber.Init();

                // The panel's conditions apply only while the panel is open. Closing it through
                // Cancel makes the next load ignore them.
                if (Filtered)
                {
                    _sqlWhere = this.Filter;
                }
                else
                {
                    _sqlWhere = null;
                }

                // SelectedItem is null when the combo has no rows, for instance before
                // BindSubscriberList has run. In that case the grid is unbound.
                var currentDataRowView = comboBoxSubscriberList.SelectedItem as DataRowView;

                if (currentDataRowView != null)
                {
                    selectedSubscriberListGuin = C_Functions.GetFieldValueLong(currentDataRowView, "SubsL_Guin");

                    Program.FormMain.TabSubscriber.Clear();

                    // The grid is detached before the shared table is rebound, so it starts again
                    // from an empty table. LoadCache later replaces TabSubscriber with each block
                    // it fetches.
                    dataGridViewSubscriber.DataSourceFull = null;

                    GC.Collect();

                    Program.FormMain.bindingSourceSubscriber.DataSource = Program.FormMain.TabSubscriber;

                    dataGridViewSubscriber.DataSourceFull = Program.FormMain.bindingSourceSubscriber;
                }
                else
                {
                    dataGridViewSubscriber.DataSource = null;
                }

                dataGridViewSubscriber.Focus();

            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            Insert();
        }

        /// <summary>
        /// Opens the edit form in insert mode with this form as parent. Its result comes back
        /// through FormAddress_ReturnFromChildForm.
        /// </summary>
        private void Insert()
        {
            try
            {
                if (!Program.Options.UserRights.AddressEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                }
                else
                {
                    I_FormUtils.ShowForm(formTypeIndex.AddressEdit, formOpenState.Insert, this);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            Edit();
        }

        private void Edit()
        {
            Edit(formOpenState.Edit);
        }

        /// <summary>
        /// With an empty binding source this falls back to Insert, whatever state was requested.
        /// Otherwise it reads Subs_Guin from the grid's current row and moves the shared binding
        /// source to that row before opening the edit form. Only a positive Find result moves the
        /// position; a match at index 0 or a miss (-1) leaves it unchanged.
        /// </summary>
        private void Edit(formOpenState formOpenState)
        {
            if (Program.FormMain.bindingSourceSubscriber.Count > 0)
            {
                try
                {
                    if (Program.FormMain.bindingSourceSubscriber.Current != null)
                    {
                        var dataRowView = dataGridViewSubscriber.CurrentRow.DataBoundItem as DataRowView;

                        currentRowGuin = C_Functions.GetFieldValueLong(dataRowView, "Subs_Guin");


                        int findIndex = Program.FormMain.bindingSourceSubscriber.Find("Subs_Guin", currentRowGuin);
                        if (findIndex > 0)
                        {
                            Program.FormMain.bindingSourceSubscriber.Position = findIndex;
                        }

                        I_FormUtils.ShowForm(formTypeIndex.AddressEdit, formOpenState, this);
                    }

                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
            }
            else
            {
                Insert();
            }

        }

        /// <summary>
        /// The list editor returns through FormAddress_ReturnFromChildForm, which rebinds the combo
        /// and reloads because it is a FormAddressList.
        /// </summary>
        private void buttonEditSubscribeList_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
            }
            else
            {
                I_FormUtils.ShowForm(formTypeIndex.AddressList, formOpenState.Browse, this);
            }
        }

        /// <summary>
        /// Ignores the events raised while BindSubscriberList is rebinding the combo.
        /// </summary>
        private void comboBoxSubscriberList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_allowSelectSubscriberList)
                LoadDataSubscriber();
        }


        private void buttonDelete_Click(object sender, EventArgs e)
        {
            Delete();
        }

        /// <summary>
        /// Collects the Subs_Guin of every selected row and marks each row deleted in the local
        /// table. If nothing is selected, the current row is used. The database delete runs for the
        /// current list, and AcceptChanges then commits the local removals. If no row was reported
        /// deleted, or the grid is empty, the form reloads; otherwise the count label drops by the
        /// reported amount, for example "120" minus 3 gives "117".
        /// </summary>
        private void Delete()
        {
            try
            {
                if (!Program.Options.UserRights.AddressEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                }
                else if (Program.FormMain.bindingSourceSubscriber.Current != null)
                {
                    if (I_Functions.DeleteRecordConfirmation())
                    {
                        Program.FormMain.bindingSourceSubscriber.EndEdit();
                        List<long> idCollection = new List<long>();
                        long subsguin = 0;

                        foreach (DataGridViewRow r in dataGridViewSubscriber.SelectedRows)
                        {
                            subsguin = C_Functions.GetFieldValueLong(r.DataBoundItem as DataRowView, "Subs_Guin");
                            idCollection.Add(subsguin);
                            (r.DataBoundItem as DataRowView).Delete();
                        }

                        if (idCollection.Count == 0 && dataGridViewSubscriber.CurrentRow != null)
                        {
                            subsguin = C_Functions.GetFieldValueLong(dataGridViewSubscriber.CurrentRow.DataBoundItem as DataRowView, "Subs_Guin");
                            idCollection.Add(subsguin);
                            (dataGridViewSubscriber.CurrentRow.DataBoundItem as DataRowView).Delete();
                        }

                        if (idCollection.Count > 0)
                        {
                            int deleted = Program.FormMain.DataModulSubscriber.DeleteSubscribers(Program.DataModul.DbConnection, selectedSubscriberListGuin, idCollection);

                            try
                            {
                                (Program.FormMain.bindingSourceSubscriber.DataSource as DataTable).AcceptChanges();
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // The single | evaluates both operands; either condition alone
                                // triggers a full reload.
                                if ((deleted <= 0) | (this.dataGridViewSubscriber.Rows.Count <= 0))
                                {
                                    LoadDataSubscriber();
                                }
                                else
                                {
                                    try
                                    {
                                        labelSubscriberCount.Text = (int.Parse(labelSubscriberCount.Text) - deleted).ToString();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Selects every subscriber GUIN bound to the given list and passes them all to
        /// DeleteSubscribers. The filter is appended only while the panel is open and its SQL is
        /// non-empty. Otherwise a second confirmation is asked, because the whole list would be
        /// deleted. The grid reloads afterwards only when the query returned rows.
        /// </summary>
        private void DeleteFiltered(long subscriberListGuin, string filter)
        {
            try
            {
                if (!Program.Options.UserRights.AddressEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                }
                else if (Program.FormMain.bindingSourceSubscriber.Current != null && MessageBox.Show(Resources.DeleteSubscribers, Resources.ConfirmationTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Program.FormMain.bindingSourceSubscriber.EndEdit();
                    List<long> idCollection = new List<long>();

                    // {0} takes the list GUIN and {1} the optional filter clause. For list 42 with
                    // filter F the condition becomes SubsB_SubscriberList_GuiN = '42' AND F.
                    var sqlQuery = @"
SELECT SUBS_GUIN 
FROM Table_Subscriber S, Table_SubscriberBind SB
WHERE  SB.SubsB_Subscriber_GUIN = S.Subs_GUIN
AND SB.SubsB_SubscriberList_GuiN = '{0}' {1}
";
                    // Stays Yes when a filter applies, so the second prompt is asked only for an
                    // unfiltered delete.
                    var dr = DialogResult.Yes;
                    var f = "";
                    if (Filtered && !string.IsNullOrEmpty(filter))
                    {
                        f = " AND " + filter;
                    }
                    else
                    {
                        dr = MessageBox.Show(Resources.DeleteNoFilter, Resources.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }

                    if (dr == DialogResult.Yes)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        string sql = string.Format(sqlQuery, subscriberListGuin.ToString(), f);

                        DataTable tbl = new DataTable("Table_Delete");
                        // The GUINs are read on a cloned connection given a timeout of -1.
                        Program.DataModul.Fill(C_DataModul.CloneDbConnection(Program.DataModul.DbConnection, -1), tbl, sql);

                        if (tbl.Rows.Count > 0)
                        {
                            foreach (DataRow row in tbl.Rows)
                            {
                                try
                                {
                                    idCollection.Add(C_Functions.GetFieldValueLong(row, "Subs_Guin"));
                                }
                                catch
                                {
                                }
                            }

                            // The delete runs on a separate clone that uses the module's
                            // connection timeout. It is opened here if needed and always closed in
                            // finally. A failure is rethrown to the outer handler, which shows it,
                            // and the cursor is restored there.
                            var dbConnection = C_DataModul.CloneDbConnection(Program.DataModul.DbConnection, C_DataModul.ConnectionTimeout);
                            try
                            {
                                if (dbConnection.State != ConnectionState.Open)
                                {
                                    dbConnection.Open();
                                }
                                Program.FormMain.DataModulSubscriber.DeleteSubscribers(dbConnection, selectedSubscriberListGuin, idCollection);
                            }
                            catch
                            {
                                throw;
                            }
                            finally
                            {
                                try
                                {
                                    dbConnection.Close();
                                }
                                catch
                                {
                                }
                            }

                            LoadDataSubscriber();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copy reuses Edit in Copy mode, so it depends on the same current-row lookup and parent
        /// return path.
        /// </summary>
        private void buttonCopy_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
            }
            else
            {
                DataRowView changeRow = null;

                try
                {
                    if (Program.FormMain.bindingSourceSubscriber.Current != null)
                    {
                        Edit(formOpenState.Copy);
                    }
                }
                catch (Exception ex)
                {
                    if (changeRow != null)
                    {
                        changeRow.Delete();
                    }

                    C_Exception.ShowException(ex, true);
                }
            }
        }

        /// <summary>
        /// Shows the menu at offset 15,10 from the button that was clicked, then copies the
        /// button's colours onto it.
        /// </summary>
        private void buttonMore_Click(object sender, EventArgs e)
        {
            contextMenuStripMore.Show(sender as Control, 15, 10);
            importWBToolStripMenuItem.BackColor = this.buttonMore.BackColor;
            exportToolStripMenuItem.BackColor = this.buttonMore.BackColor;

            contextMenuStripMore.BackColor = this.buttonMore.BackColor;
        }

        private void FormAddress_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when a child form closes. It recalculates the rows per page and restores the view
        /// type without a reload. It rebinds the list combo and reattaches the grid to its full
        /// data source. A reload follows for import, list editing, or an edit that requested one,
        /// and the previous row is then selected again by currentRowGuin.
        /// </summary>
        private void FormAddress_ReturnFromChildForm(I_Form form)
        {
            try
            {
                i_DBNavigatorSubcribers.CalcRecordOnPage(this.dataGridViewSubscriber);

                // Assigns the backing field, not the property, because the property setter would
                // start a load of its own.
                _StateAddressListType = I_FormUtils.lastStateAddressListType;
                setViewTypeCBoxWithoutChanges();
                BindSubscriberList();

                try
                {
                    dataGridViewSubscriber.DataSource = dataGridViewSubscriber.DataSourceFull;
                }
                catch
                {
                }

                // After an edit closed with any result other than Cancel, a notice label takes the
                // place of the count panel.
                labelAfterEdit.Visible = false;
                try
                {
                    if (form is FormAddressEdit)
                    {
                        if (form.DialogResult != DialogResult.Cancel)
                        {
                            labelAfterEdit.Visible = true;
                            panelCount.Visible = false;
                        }
                    }

                }
                catch
                {
                }

                // The && guards the cast; the | operators simply evaluate every test.
                if (form is FormImport | form is FormAddressList | (form is FormAddressEdit && (form as FormAddressEdit).RealoadSubscribers))
                {
                    LoadDataSubscriber();

                    try
                    {
                        Program.FormMain.bindingSourceSubscriber.Position = Program.FormMain.bindingSourceSubscriber.Find("Subs_Guin", currentRowGuin);
                    }
                    catch
                    {
                    }
                }

                // Mapping is reapplied because the rebind and reload above can change the grid's
                // columns.
                C_FieldMapping.Apply(Program.Options.FieldsMap, dataGridViewSubscriber);
                dataGridViewSubscriber.Focus();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Shows the grid page that starts at the navigator's current record number.
        /// </summary>
        private void i_DBNavigatorSubcribers_OnPageChange()
        {
            dataGridViewSubscriber.ShowPage(i_DBNavigatorSubcribers.RecordCurrentNo);
        }

        /// <summary>
        /// Runs on first display. The list combo is bound before the load because
        /// LoadDataSubscriber reads the list from its selected item. Field mapping comes last, once
        /// the grid has its columns.
        /// </summary>
        private void FormAddress_ShowFormFirst(I_Form form)
        {
            i_DBNavigatorSubcribers.CalcRecordOnPage(this.dataGridViewSubscriber);
            this.BindSubscriberList();
            this.LoadDataSubscriber();
            this.dataGridViewSubscriber.Focus();

            _allowSelectSubscriberList = true;
            SetFieldsMapping();
        }

        /// <summary>
        /// Applies the configured field mapping to the grid and hands the grid to the filter panel,
        /// whose DataGridView is null until this runs.
        /// </summary>
        private void SetFieldsMapping()
        {
            C_FieldMapping.Apply(Program.Options.FieldsMap, dataGridViewSubscriber);
            c_FilterPanelSubscriber.DataGridView = dataGridViewSubscriber;

        }
        private void FormAddress_ResizeEnd_IForm(I_Form form)
        {
        }

        private void dataGridViewSubscriber_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void FormAddress_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The sort is passed to the data module through I_SortColumnAndOrder, so a sort change
        /// needs a fresh query.
        /// </summary>
        private void dataGridViewSubscriber_OnSortChange()
        {
            LoadDataSubscriber();
        }

        private bool _Filtered = false;
        /// <summary>
        /// Only shows or hides the filter panel and its opener button. Loading is left to the Apply
        /// and Cancel handlers.
        /// </summary>
        public bool Filtered
        {
            get
            {
                return _Filtered;
            }
            set
            {
                _Filtered = value;
                panelFilter.Visible = value;
                buttonFilterSet.Visible = !value;


            }
        }

        /// <summary>
        /// Read live from the filter panel. LoadDataSubscriber copies it into _sqlWhere only while
        /// Filtered is true.
        /// </summary>
        public string Filter
        {
            get
            {
                return c_FilterPanelSubscriber.Sql;
            }
        }
        private void buttonFilterSet_Click(object sender, EventArgs e)
        {
            Filtered = true;
        }

        private void buttonFilterCancel_Click(object sender, EventArgs e)
        {
            Filtered = false;
            LoadDataSubscriber();
        }

        private void buttonFilterApply_Click(object sender, EventArgs e)
        {
            LoadDataSubscriber();
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Opens the import form only when the user has import rights and no import is already
        /// running. Otherwise it shows the matching message.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.AddressImportEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
            }
            else
            {
                var ierr = false;
                if (FormImport.ImportIsBusy)
                {
                    I_MessageBox.Show(Resources.WaitForImport);
                }
                else
                {
                    if (!ierr)
                    {
                        I_FormUtils.ShowForm(formTypeIndex.Import, formOpenState.Browse, this);
                    }
                }
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            I_FormUtils.ShowForm(formTypeIndex.Export, formOpenState.Browse, this);
        }

        /// <summary>
        /// Colours each row header from its Subscribed cell: the red tone when the text is "0",
        /// white otherwise. Because subscribed is declared outside the loop, a row whose cell value
        /// is null keeps the value read for the previous row.
        /// </summary>
        private void UpdateDataGridViewRowColors()
        {
            var subscribed = "";
            try
            {
                foreach (DataGridViewRow r in this.dataGridViewSubscriber.Rows)
                {
                    try
                    {
                        if (r.Cells["Subscribed"].Value != null)
                        { 
                            subscribed = r.Cells["Subscribed"].Value.ToString();
                        }
                    }
                    catch
                    {
                        subscribed = "";
                    }
                    
                    if (subscribed == "0")
                    {
                        r.HeaderCell.Style.BackColor = System.Drawing.Color.FromArgb(181, 27, 68);
                    }
                    else
                    {
                        r.HeaderCell.Style.BackColor = System.Drawing.Color.White;
                    }
                }
            }
            catch(Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Converts the combo index to the view type enum. Setting the property saves it and
        /// reloads; ShowButtons then updates the Edit, Delete and Copy buttons.
        /// </summary>
        private void comboBoxSubscribersViewType_SelectedIndexChanged(object sender, EventArgs e)
        {
            StateAddressListType = (C_DataModulSubscriber.SubscribersViewType)Enum.ToObject(typeof(C_DataModulSubscriber.SubscribersViewType), comboBoxSubscribersViewType.SelectedIndex);
            ShowButtons();
        }

        /// <summary>
        /// True only until the first DataBindingComplete has run, so the column autosize change
        /// below is made once per form.
        /// </summary>
        private bool _gridColumnsSet = true;

        /// <summary>
        /// On the first binding, every column with NotSet autosize is fixed to None. Row header
        /// colours are refreshed after every binding.
        /// </summary>
        private void dataGridViewSubscriber_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            try
            {
                if (_gridColumnsSet)
                {
                    _gridColumnsSet = false;
                    foreach (var item in this.dataGridViewSubscriber.Columns)
                    {
                        if (((DataGridViewColumn)item).AutoSizeMode == DataGridViewAutoSizeColumnMode.NotSet)
                        {
                            ((DataGridViewColumn)item).AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        }
                    }
                }
            }
            catch
            {
            }

            UpdateDataGridViewRowColors();
        }

        /// <summary>
        /// Import menu entry, gated by the import right rather than the edit right.
        /// </summary>
        private void funkcia1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.AddressImportEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
            }
            else
            {
                I_FormUtils.ShowForm(formTypeIndex.IEBrowser, formOpenState.Browse, this);
            }

        }

        /// <summary>
        /// The export entry is blocked for the Free edition before user rights are even checked.
        /// </summary>
        private void funkcia2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (C_Data.ApplicationType == C_Data.ApplicationTypeEnum.Free)
            {
                FormLimitations.ShowFormDialog(this, Resources.FunctionalityIsEnabledInProEd);
            }
            else
            {
                if (!Program.Options.UserRights.AddressExportEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                }
                else
                {
                    I_FormUtils.ShowForm(formTypeIndex.Export, formOpenState.Browse, this);
                }
            }
        }

        private void returnedMessagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            I_FormUtils.ShowForm(formTypeIndex.AddressReturned, formOpenState.Browse, this);
        }

        /// <summary>
        /// Escape closes the form through I_FormUtils rather than calling Close directly.
        /// </summary>
        private void FormAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                I_FormUtils.CloseForm(this);
            }

        }

        private void contextMenuStripMore_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Same gating as export: the Free edition is blocked first, then the edit right is
        /// checked.
        /// </summary>
        private void massChangeOfFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (C_Data.ApplicationType == C_Data.ApplicationTypeEnum.Free)
            {
                FormLimitations.ShowFormDialog(this, Resources.FunctionalityIsEnabledInProEd);
            }
            else
            {
                if (!Program.Options.UserRights.AddressEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                }
                else
                {
                    I_FormUtils.ShowForm(formTypeIndex.AddressMassChange, formOpenState.Browse, this);
                }
            }
        }

        /// <summary>
        /// Keeps the navigator's total in step with the grid's record count.
        /// </summary>
        private void dataGridViewSubscriber_OnRecordCountChanged(object sender, EventArgs e)
        {
            i_DBNavigatorSubcribers.RecordTotalCount = dataGridViewSubscriber.RecordCount;
        }

        /// <summary>
        /// Keeps the navigator's page size in step with the grid's rows per page.
        /// </summary>
        private void dataGridViewSubscriber_OnRowsPerPageChanged(object sender, EventArgs e)
        {
            i_DBNavigatorSubcribers.RecordViewOnPage = dataGridViewSubscriber.RowsPerPage;
        }

        private void i_DBNavigatorSubcribers_Load(object sender, EventArgs e)
        {
        }


        private void dataGridViewSubscriber_OnLoadCache(object sender, C_DataGridView.TEventCache e)
        {
            LoadCache(e);
        }

        /// <summary>
        /// Fetches one block of rows for the grid, using the list, view type, filter and sort
        /// currently in effect. The length is EndIndex minus StartIndex; for example, 100 and 120
        /// request 20 rows from offset 100. The result replaces TabSubscriber and the shared
        /// binding source's data, so these hold only the latest block.
        /// </summary>
        private void LoadCache(C_DataGridView.TEventCache e)
        {

            var dt = Program.FormMain.DataModulSubscriber.GetSubscribers(Program.DataModul.DbConnection, selectedSubscriberListGuin,
                StateAddressListType, e.StartIndex, e.EndIndex - e.StartIndex, "*", _sqlWhere, dataGridViewSubscriber.I_SortColumnAndOrder);

            Program.FormMain.TabSubscriber = e.DataTable = dt;
            Program.FormMain.bindingSourceSubscriber.DataSource = e.DataTable;
        }

        /// <summary>
        /// Queries the total for the current list, view and filter, and shows it in the count
        /// label. The Update calls repaint the form before and after the query. Delete and
        /// AddingNew later parse this label text.
        /// </summary>
        private void dataGridViewSubscriber_OnGetRecordCount(object sender, C_DataGridView.TEventRecordCount e)
        {
            try
            {
                this.Update();
                e.RecordCount = (int)Program.FormMain.DataModulSubscriber.GetSubscribersCount(Program.DataModul.DbConnection, selectedSubscriberListGuin, StateAddressListType, _sqlWhere);

                labelSubscriberCount.Text = e.RecordCount.ToString();
                i_DBNavigatorSubcribers.Refresh();
                this.Update();
            }
            catch(Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void dataGridViewSubscriber_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        private void dataGridViewSubscriber_Scroll(object sender, ScrollEventArgs e)
        {
        }
        private void FormAddress_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Mapping is applied again once the form is actually visible.
        /// </summary>
        private void FormAddress_Shown(object sender, EventArgs e)
        {
            SetFieldsMapping();
        }

        /// <summary>
        /// Always passes the panel's SQL, but DeleteFiltered uses it only while the filter panel is
        /// open.
        /// </summary>
        private void deleteFilteredAddressesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteFiltered(selectedSubscriberListGuin, c_FilterPanelSubscriber.Sql);
        }

        /// <summary>
        /// Saves the list GUIN that the constructor reads back for the next session. Any failure is
        /// ignored so closing goes ahead.
        /// </summary>
        private void FormAddress_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                C_Functions.SetUserValue("SelectedAddressList", _selectedSubscriberListGuin);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the handlers added in the constructor from the binding source that outlives this
        /// form.
        /// </summary>
        private void FormAddress_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                Program.FormMain.bindingSourceSubscriber.AddingNew -= bindingSourceSubscriber_AddingNew;
                Program.FormMain.bindingSourceSubscriber.PositionChanged -= bindingSourceSubscriber_PositionChanged;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null and DBNull are treated as subscribed. For unsubscribed rows, the red tone is
        /// lightened twice and used as the row background. Subscribed rows are left untouched, and
        /// a value that cannot be converted to bool is ignored.
        /// </summary>
        private void dataGridViewSubscriber_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            try
            {
                bool subscribed = true;
                object value = dataGridViewSubscriber.Rows[e.RowIndex].Cells[Subscribed.Name].Value;
                if (value != null && value != DBNull.Value)
                {
                    subscribed = Convert.ToBoolean(value);
                }
                if (!subscribed)
                {
                    System.Drawing.Color unsubscribedColor = ControlPaint.LightLight(ControlPaint.LightLight(System.Drawing.Color.FromArgb(181, 27, 68)));
                    dataGridViewSubscriber.Rows[e.RowIndex].DefaultCellStyle.BackColor = unsubscribedColor;
                }
            }
            catch
            {
            }
        }
    }
}

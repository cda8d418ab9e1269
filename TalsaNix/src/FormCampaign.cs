/*
 * Shows a paged, sortable and filterable list of campaigns for the chosen campaign group, and
 * starts the actions on them: new, default, edit, copy, delete, run and opening the move-to-group
 * form. The grid is bound to FormMain's bindingSourceCampaignView, and LoadData refills that view
 * data set one page at a time from the group id, the navigator's start row, the grid's rows per
 * page, the optional filter SQL and the sort string. Editing works on a separate data set,
 * c_DataSetCampaign, which LoadDataCurrentCampaign fills before the edit form opens.
 * _allowAutoBindData stays false until the constructor ends, so LoadData loads nothing while the
 * form is being built, and the Load event does the first load. When a child form closes,
 * ReturnFromChildForm reloads the page and selects the row whose GUIN is held in _currentRowGuin
 * again.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DataRowView = System.Data.DataRowView;
using SenderMaticPublic;
using UsFilterLib;
using FirebirdSql.Data.FirebirdClient;

namespace TalsaNix
{
    public partial class FormCampaign : I_Form
    {
        /// <summary>
        /// Campaign GUIN that the latest insert, edit, copy or move-to-group action worked on.
        /// ReturnFromChildForm and the end of the copy use it to select that row in the view again
        /// after reloading.
        /// </summary>
        long _currentRowGuin;        
        /// <summary>
        /// Value of the chosen combo box entry: "*" for all campaigns, "" for campaigns without a
        /// group, otherwise a group id. It stays null until LoadData first reads the combo box, and
        /// BindCampaignGroup relies on that to tell the first bind from a rebind.
        /// </summary>
        string _selectedCampaignGroupId;
        /// <summary>
        /// LoadData returns right after reading the group while this is false. The constructor sets
        /// it to true at its end and again in finally, so page loading is enabled even when setup
        /// failed.
        /// </summary>
        bool _allowAutoBindData;

        /// <summary>
        /// Backing field of Filtered; set it through the property so the panel and button
        /// visibility stay in step.
        /// </summary>
        bool _Filtered;
        bool _loadDataEnabled;
        bool _showSendingReport = true;

        #region init

        public FormCampaign()
        {
            // An error from InitializeComponent is shown and construction goes on, so the second
            // block still runs on whatever controls were created.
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
                comboBoxCampaignGroup.Enabled = true;
                labelCampaignGroup.Enabled = true;
                try
                {
                    switch (C_Data.ApplicationType)
                    {
                        case C_Data.ApplicationTypeEnum.Professional:
                        case C_Data.ApplicationTypeEnum.Business:
                        case C_Data.ApplicationTypeEnum.Enterprise:
                            comboBoxCampaignGroup.Enabled = true;
                            labelCampaignGroup.Enabled = true;
                            break;
                    }
                }
                catch { }

                I_FormUtils.SetColorLineOnControl(this, null);
                I_FormUtils.SetColorLineOnControl(this, panelFilter);
                // The filter panel writes its SQL in Firebird mode for a Firebird database and in
                // MsSql mode for any other type, so the where clause matches the database that
                // GetCampaignCount and FillCampaignView query.
                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                {
                    c_FilterPanelBlock.SqlMode = C_FilterBoxRow.TSqlMode.Firebird;
                }
                else
                {
                    c_FilterPanelBlock.SqlMode = C_FilterBoxRow.TSqlMode.MsSql;
                }

                // The group list is built first so the combo box has entries. BindData only clears
                // the view data set and binds the grid, and no page is read yet because
                // _allowAutoBindData is still false.
                BindCampaignGroup();
                BindData();
                dataGridViewCampaign.AutoGenerateColumns = false;
                _allowAutoBindData = true;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                _allowAutoBindData = true;
            }
        }

        /// <summary>
        /// Refills the campaign group data from the database and rebuilds the combo box list,
        /// keeping the earlier selection when that group still exists.
        /// </summary>
        void BindCampaignGroup()
        {
            try
            {
                string previousGroupId = _selectedCampaignGroupId;
                Program.FormMain.DataModulCampaign.FillCampaignGroup(Program.DataModul.DbConnection,
                    Program.FormMain.c_DataSetCampaignGroup);

                List<KeyValuePair<string, string>> comboboxValues = new List<KeyValuePair<string, string>>();
                // "*" selects all campaigns and "" selects campaigns with no group; real group ids
                // come after these two entries. A list, as a group name may equal another's or an
                // entry's label.
                comboboxValues.Add(new KeyValuePair<string, string>(Properties.Resources.AllCampaigns, "*"));
                comboboxValues.Add(new KeyValuePair<string, string>(Properties.Resources.AllUnassignedCampaigns, ""));

                // Each group row adds one entry, with the name as display text and the id as
                // value, so the list holds the two fixed entries plus one entry per group.
                foreach (DataRowView dr in Program.FormMain.bindingSourceCampaignGroup)
                {
                    comboboxValues.Add(new KeyValuePair<string, string>(C_Functions.GetFieldValueString(dr, "CampG_Name"), C_Functions.GetFieldValueString(dr, "CampG_ID")));
                }
                BindingSource bs = new BindingSource(comboboxValues, null);

                // The handler is detached while the data source changes, because assigning a new
                // source can move the selection and would otherwise start a page load in the
                // middle of the rebind.
                comboBoxCampaignGroup.SelectedIndexChanged -= new System.EventHandler(comboBoxCampaignGroup_SelectedIndexChanged);
                comboBoxCampaignGroup.DataSource = bs;
                comboBoxCampaignGroup.DisplayMember = "Key";
                comboBoxCampaignGroup.ValueMember = "Value";
                comboBoxCampaignGroup.SelectedIndexChanged += new System.EventHandler(comboBoxCampaignGroup_SelectedIndexChanged);
                // On the first bind previousGroupId is null and the combo box stays on its first
                // entry, all campaigns. When the kept group was deleted, it stays there too and the
                // list is loaded again for it.
                if (previousGroupId != null && comboboxValues.Exists(group => group.Value == previousGroupId))
                {
                    // When this moves the selection, the handler that was attached again above
                    // reloads the page through BindCampaign.
                    comboBoxCampaignGroup.SelectedValue = previousGroupId;
                }
                else if (previousGroupId != null)
                {
                    // BindCampaign goes through LoadData, whose first step reads the combo box
                    // again, so _selectedCampaignGroupId and FormMain's copy switch to "*" here.
                    BindCampaign();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// bind data
        /// </summary>
        public void BindData()
        {                       
            try
            {                
                dataGridViewCampaign.AutoGenerateColumns = false;
                // Clearing the shared view data set leaves the grid empty until LoadData fills a
                // page. On failure the grid is unbound so it shows no rows at all.
                Program.FormMain.c_DataSetCampaignView.Clear();
                dataGridViewCampaign.DataSource = Program.FormMain.bindingSourceCampaignView;                
            }
            catch (Exception ex)
            {
                dataGridViewCampaign.DataSource = null;
                C_Exception.ShowException(ex, true);
            }
        }
        #endregion

        /// <summary>
        /// Read-only access to _currentRowGuin for code outside this form.
        /// </summary>
        public long CurrentRowGuin
        {
            get { return _currentRowGuin; }
        }
                
        #region Events - Buttons
        private void buttonNew_Click(object sender, EventArgs e)
        {
            Insert(false);
        }
        
        /// <summary>
        /// Shared by the New and Default buttons and the grid's OnInsert event. When defaultContent
        /// is true, the edit form opens with DefaultCampaign set. Users without campaign edit
        /// rights get the restriction dialog and nothing changes.
        /// </summary>
        void Insert(bool defaultContent)
        {
            try
            {
                if (!Program.Options.UserRights.CampaignEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                    return;
                }

                // A key of 0 makes LoadDataCurrentCampaign pass an empty key to FillCampaign.
                // FormMain's AddingNew handler is then called directly, and the code takes
                // bindingSourceCampaign.Current as the new row.
                LoadDataCurrentCampaign(0);
                if (Program.FormMain.bindingSourceCampaign != null)
                {
                    Program.FormMain.bindingSourceCampaign_AddingNew(Program.FormMain.bindingSourceCampaign, new System.ComponentModel.AddingNewEventArgs());
                    
                    DataRowView drv = Program.FormMain.bindingSourceCampaign.Current as DataRowView;
                    if (drv != null)
                    {
                        // Sender address and name come from the SMTP options when they exist;
                        // otherwise those fields keep whatever the AddingNew handler put in the
                        // row.
                        if (Program.Options.SmtpOptions != null)
                        {
                            drv["Camp_FromEmail"] = Program.Options.SmtpOptions.EmailFrom;
                            drv["Camp_FromName"] = Program.Options.SmtpOptions.NameFrom;
                        }
                        drv["Camp_Name"] = FormMain.CreateCampaignName();
                        // EndEdit commits these defaults before the subscriber list step reads
                        // Camp_Guin from the row.
                        drv.EndEdit();

                        //Add Subscriberlist
                        try
                        {
                            // Lists are read for FormMain.SelectedCampaignGuin. Only when exactly
                            // one list comes back is it linked to the new campaign, by adding a
                            // row to bindingSourceCampaignSubscriberList. Any error in this block
                            // is ignored, so the edit form still opens.
                            long campaignGuin = C_Functions.GetFieldValueLong(drv, "Camp_Guin");
                            Program.FormMain.c_DataSetSubscriberList.Clear();
                            Program.FormMain.DataModulSubscriber.FillSubscriberList(
                                Program.DataModul.DbConnection,
                                Program.FormMain.SelectedCampaignGuin,
                                Program.FormMain.c_DataSetSubscriberList,
                                Program.FormMain.bindingSourceCampaignSubscriberList,
                                0, int.MaxValue, "Distinct Table_SubscriberList.*", null, null);
                            if (Program.FormMain.c_DataSetSubscriberList.Tables["Table_SubscriberList"].Rows.Count == 1)
                            {
                                DataRow dr1 = Program.FormMain.c_DataSetSubscriberList
                                    .Tables["Table_SubscriberList"].Rows[0];
                                long subsListGuin = C_Functions.GetFieldValueLong(dr1, "SubsL_Guin");
                                string subsLName = Global_FunLib.GetFieldValueString(dr1, "SubsL_Name");
                                DataRowView drv1 = Program.FormMain.bindingSourceCampaignSubscriberList.AddNew() as DataRowView;
                                drv1["SubsL_GUIN"] = subsListGuin;
                                drv1["SubsLB_Campaign_GUIN"] = campaignGuin;
                                drv1["SubsLB_SubscriberList_GUIN"] = subsListGuin;
                                drv1["SubsL_Name"] = subsLName;
                                drv1.EndEdit();
                            }
                        }
                        catch { }

                        // The group id is stored only when it parses as an integer. "*" and ""
                        // fail to parse and give -1, while an id such as "12" is stored unchanged.
                        int campGroupId = -1;
                        if (int.TryParse(_selectedCampaignGroupId, out campGroupId))
                        {
                            drv["Camp_GroupId"] = _selectedCampaignGroupId;
                        }
                        else
                        {
                            drv["Camp_GroupId"] = -1;
                        }
                    }
                    // Default content goes through CreateForm so that DefaultCampaign can be set
                    // on the FormCampaignEdit instance before it is shown.
                    if (defaultContent)
                    {
                        I_Form form = I_FormUtils.CreateForm(formTypeIndex.CampaignEdit);
                        (form as FormCampaignEdit).DefaultCampaign = true;
                        I_FormUtils.ShowCreatedForm(form, formOpenState.Insert, this, settingGroup.NullSetting);
                    }
                    else
                    {
                        I_FormUtils.ShowForm(formTypeIndex.CampaignEdit, formOpenState.Insert, this);
                    }
                    // Keeps the new row's GUIN so that ReturnFromChildForm can select it once the
                    // edit form closes.
                    _currentRowGuin = C_Functions.GetFieldValueLong(
                        Program.FormMain.bindingSourceCampaign.Current as System.Data.DataRowView, "Camp_GUIN");
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }
        
        /// <summary>
        /// Edit
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            Edit();
        }

        /// <summary>
        /// Edits the current view row. On an empty view it falls back to Insert(false), so editing
        /// an empty grid creates a campaign. The grid's OnEdit event is also wired to this method.
        /// </summary>
        void Edit()
        {            
            if (Program.FormMain.bindingSourceCampaignView.Count > 0)
            {
                try
                {                    
                    // The campaign is loaded into c_DataSetCampaign by the view row's GUIN before
                    // the edit form opens, and the GUIN is kept for selecting the row again
                    // afterwards.
                    _currentRowGuin = C_Functions.GetFieldValueLong(
                        Program.FormMain.bindingSourceCampaignView.Current as System.Data.DataRowView,
                        "Camp_GUIN");                   
                    LoadDataCurrentCampaign(_currentRowGuin);
                    I_FormUtils.ShowForm(formTypeIndex.CampaignEdit, formOpenState.Edit, this);
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
            }
            else
            {
                Insert(false);
            }
        }

        #region Delete
        /// <summary>
        /// The button goes through the grid's DeleteCurentRow. Delete below is wired to the grid's
        /// OnDelete event in InitializeComponent.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            dataGridViewCampaign.DeleteCurentRow();
        }

        /// <summary>
        /// Checks rights, asks for confirmation, then deletes the current view row by its GUIN. A
        /// failed delete is shown, but the page is still reloaded, and the wait cursor is reset in
        /// every case.
        /// </summary>
        void Delete()
        {
            if (!Program.Options.UserRights.CampaignEditEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
                return;
            }
            if (I_Functions.DeleteRecordConfirmation())
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    try
                    {
                        // With no current row nothing is deleted, yet LoadData below still reloads
                        // the page.
                        if (Program.FormMain.bindingSourceCampaignView.Current != null)
                        {
                            Program.FormMain.DataModulCampaign.CampaignDelete(
                                C_Functions.GetFieldValueLong(Program.FormMain.bindingSourceCampaignView.Current as DataRowView, "Camp_GUIN"));
                        }
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                    LoadData();
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }
        #endregion Delete

        /// <summary>
        /// Copy of selected campaign
        /// </summary>
        private void buttonCopy_Click(object sender, EventArgs e)
        {
            try
            {                             
                if (!Program.Options.UserRights.CampaignEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                    return;
                }

                if (I_MessageBox.Show(this, Properties.Resources.CopyCampaign, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (Program.FormMain.bindingSourceCampaignView.Current != null)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        DbConnection conn = null;
                        DbTransaction trans = null;
                        try
                        {

                            // The source is loaded into c_DataSetCampaign, a new row is added
                            // through FormMain's AddingNew handler, and every field is copied onto
                            // it. The identity, name and dates are then overwritten so the copy
                            // looks like a new campaign that has never run.
                            _currentRowGuin = C_Functions.GetFieldValueLong(Program.FormMain.bindingSourceCampaignView.Current as DataRowView, "Camp_GUIN");
                            long campaignGuinSource = _currentRowGuin;
                            LoadDataCurrentCampaign(_currentRowGuin);
                            var drvSource = Program.FormMain.bindingSourceCampaign.Current as DataRowView;
                            Program.FormMain.bindingSourceCampaign_AddingNew(Program.FormMain.bindingSourceCampaign, new System.ComponentModel.AddingNewEventArgs());
                            var drvTarget = Program.FormMain.bindingSourceCampaign.Current as DataRowView;
                            C_Data.CopyDataRowView(drvSource, drvTarget);

                            // The copy gets a fresh GUIN from GetRandomId and an empty Camp_Id.
                            // From here on, _currentRowGuin holds the copy's GUIN, which is used
                            // to select it after reloading.
                            _currentRowGuin = C_Functions.GetRandomId();
                            drvTarget["Camp_Id"] = DBNull.Value;
                            drvTarget["Camp_GUIN"] = _currentRowGuin;
                            // For a source named "Spring", the name becomes CopyText, a space and
                            // "Spring", trimmed at both ends.
                            drvTarget["Camp_Name"] = (Properties.Resources.CopyText + " " + drvSource["Camp_Name"])?.ToString().Trim();
                            drvTarget["Camp_DateCreated"] = DateTime.Now;
                            drvTarget["Camp_DateModified"] = DateTime.Now;
                            drvTarget["Camp_DateLastRun"] = DBNull.Value;
                            drvTarget["Camp_DateSchedule"] = DBNull.Value;
                            drvTarget.EndEdit();

                            #region SubscriberList
                            // Saving the campaign row and copying the subscriber list links run on
                            // a cloned connection inside one transaction. Either both are
                            // committed, or on an error the catch below rolls both back.
                            conn = C_DataModul.CloneDbConnection(Program.DataModul.DbConnection, -1);
                            if (conn.State != ConnectionState.Open)
                            {
                                conn.Open();
                            }
                            trans = conn.BeginTransaction();
                            Program.DataModul.Update(conn, Program.FormMain.c_DataSetCampaign, trans);
                            Program.FormMain.DataModulCampaign.CopySubscribeListOfCampaign(conn, campaignGuinSource, _currentRowGuin, trans);
                            trans.Commit();
                            #endregion

                            // CountInfo updates the total so the navigator knows the page count.
                            // The list is then sorted by creation date and moved to the last page
                            // before LoadData, which shows the newest dates when that sort is
                            // ascending.
                            dataGridViewCampaign.I_SortColumnAndOrder = "Camp_DateCreated";
                            CountInfo();
                            i_DBNavigator1.PageLast(true);
                            LoadData();
                        }
                        catch
                        {
                            // Rollback is tried only while the transaction still has a connection.
                            // An error from it is ignored so that the original exception is the
                            // one rethrown.
                            try
                            {
                                if (trans != null && trans.Connection != null)
                                {
                                    trans.Rollback();
                                }
                            }
                            catch { }
                            // The unsaved copy leaves the data set, and the error is shown below.
                            Program.FormMain.c_DataSetCampaign.Clear();
                            throw;
                        }
                        finally
                        {
                            // The cloned connection is closed here whether the copy succeeded or
                            // failed.
                            if (conn != null && conn.State == ConnectionState.Open)
                            {                                
                                conn.Close();
                            }
                        }

                        try
                        {
                            // Selects the copy in the loaded page by its GUIN. Any failure only
                            // leaves the selection where it was.
                            Program.FormMain.bindingSourceCampaignView.Position = Program.FormMain.bindingSourceCampaignView.Find("Camp_GUIN", _currentRowGuin);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                // Resets the cursor set through the static Cursor.Current, unlike Delete, which
                // sets the form's own Cursor property.
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Events - Buttons

        #region Events - Campaign

        /// <summary>
        /// The Free, Utility, Basic and Plus editions get the limitations dialog. Every other
        /// edition opens the group editor, and ReturnFromChildForm rebinds the groups when it
        /// closes.
        /// </summary>
        private void buttonEditCampaignGroup_Click(object sender, EventArgs e)
        {
            switch (C_Data.ApplicationType)
            {
                case C_Data.ApplicationTypeEnum.Free:
                case C_Data.ApplicationTypeEnum.Utility:
                case C_Data.ApplicationTypeEnum.Basic:
                case C_Data.ApplicationTypeEnum.Plus:
                    FormLimitations fl = new FormLimitations();
                    fl.ShowDialog(this);
                    break;
                default:
                    I_FormUtils.ShowForm(formTypeIndex.CampaignGroup, formOpenState.Edit, this);
                    break;
            }

        }

        private void comboBoxCampaignGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each group change reloads the page, except while BindCampaignGroup has this handler
            // detached.
            BindCampaign();
        }

        void BindCampaign()
        {
            try
            {
                LoadData();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Updates both the field and FormMain, so other forms see the same group. SelectedItem
        /// must be a KeyValuePair, which holds only after BindCampaignGroup has set the list
        /// source.
        /// </summary>
        void GetSelectedCampaignGroup()
        {
            // A null SelectedItem makes this unboxing cast throw; LoadData catches the exception
            // and shows it.
            _selectedCampaignGroupId = ((KeyValuePair<string, string>)comboBoxCampaignGroup.SelectedItem).Value.ToString();
            Program.FormMain.SelectedCampaignGroupId = _selectedCampaignGroupId;
        }
        #endregion Events - Campaign

        #region Events - FormMain
        private void FormCampaign_Activated(object sender, EventArgs e)
        {
            // Rebinding on every activation picks up groups changed elsewhere, and keeps the
            // current selection when it still exists.
            BindCampaignGroup();
        }

        void FormCampaign_ReturnFromChildForm(I_Form form)
        {
            // The page size is recalculated and the page reloaded first, so the list reflects the
            // database after the child form has closed.
            i_DBNavigator1.CalcRecordOnPage(dataGridViewCampaign);
            LoadData();
            if (form is FormCampaignEdit)
            {
                // After the edit form, any edit still open on the campaign row is cancelled, which
                // drops changes held only in the binding source.
                DataRowView drv = Program.FormMain.bindingSourceCampaign.Current as System.Data.DataRowView;
                if (drv != null)
                {
                    drv.CancelEdit();
                }
            }
            if (form is FormCampaignGroup)
            {
                // After the group editor, the combo box list is rebuilt; if the selected group is
                // gone, BindCampaignGroup falls back to all campaigns.
                BindCampaignGroup();
            }
            try
            {
                Program.FormMain.bindingSourceCampaignView.Position = Program.FormMain.bindingSourceCampaignView.Find("Camp_GUIN", _currentRowGuin);
            }
            catch { }
        }

        void FormCampaign_ResizeEnd_IForm(I_Form form)
        {
            // A resize can change how many rows fit, so the navigator recomputes the rows per page
            // and the page is reloaded.
            i_DBNavigator1.CalcRecordOnPage(dataGridViewCampaign);
            LoadData();
        }

        void FormCampaign_ShowFormFirst_IForm(I_Form form)
        {
            // On first display the form counts the campaigns, focuses the grid, sizes the page,
            // jumps to the last page and its last row, then applies the field mapping.
            CountInfo();
            dataGridViewCampaign.Focus();
            i_DBNavigator1.CalcRecordOnPage(dataGridViewCampaign);
            i_DBNavigator1.PageLast(true);
            dataGridViewCampaign.PositionLastRow();
            SetFieldsMapping();
        }

        void SetFieldsMapping()
        {
            // Applies the configured field map to the grid, then assigns the grid to the filter
            // panel again once the mapping is in place.
            C_FieldMapping.Apply(Program.Options.FieldsMap, dataGridViewCampaign);
            c_FilterPanelBlock.DataGridView = dataGridViewCampaign;
        }

        /// <summary>
        /// Reads one page of campaigns for the selected group into the view data set. The group is
        /// taken from the combo box before the _allowAutoBindData check, so the selection is
        /// tracked even while loading is blocked.
        /// </summary>
        void LoadData()
        {
            try
            {
                GetSelectedCampaignGroup();
                if (!_allowAutoBindData) return;
                this.Cursor = Cursors.WaitCursor;
                // CountInfo runs before the fetch so the navigator's total matches the same group
                // and filter as the page.
                CountInfo();
                string whereFilter = null;
                if (Filtered)
                {
                    whereFilter = GetFilter();
                }

                // The filter is null unless the filter panel is shown. The sort string is the one
                // the grid keeps in I_SortColumnAndOrder, so sorting is applied by
                // FillCampaignView and not by the grid.
                Program.FormMain.DataModulCampaign.FillCampaignView(Program.DataModul.DbConnection,
                    Program.FormMain.c_DataSetCampaignView, _selectedCampaignGroupId,
                    i_DBNavigator1.StartRowNoOnCurrentPage, dataGridViewCampaign.RowsPerPage, whereFilter, dataGridViewCampaign.I_SortColumnAndOrder);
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
        /// Colours row headers by whether the campaign has run. A value in Camp_DateLastRun gives
        /// buttonNew's back colour, and DBNull gives blue. Any error stops the loop silently.
        /// </summary>
        void SetRowColorForSentCampaign()
        {
            try
            {
                foreach (DataGridViewRow row in dataGridViewCampaign.Rows)
                {
                    if (row.Cells["Camp_DateLastRun"].Value != DBNull.Value)
                    {
                        row.HeaderCell.Style.BackColor = this.buttonNew.BackColor;
                    }
                    else
                    {
                        row.HeaderCell.Style.BackColor = System.Drawing.Color.FromArgb(0x2A, 0x80, 0xEE);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Load current campaign to dataset by Guin primary Key
        /// </summary>
        /// <param name="guinOfCurrentCamaign">Primary key</param>
        void LoadDataCurrentCampaign(long guinOfCurrentCamaign)
        {
            // Refreshes the navigator's total before the single campaign is loaded.
            CountInfo();
            if (Filtered)
            {
                string whereFilter = GetFilter();
            }
            // A GUIN of 0, as Insert passes, becomes an empty key. Any other GUIN is passed as its
            // decimal text, so 123456 becomes "123456".
            if (guinOfCurrentCamaign == 0)
            {
                Program.FormMain.DataModulCampaign.FillCampaign(Program.DataModul.DbConnection,
                    Program.FormMain.c_DataSetCampaign, "");
            }
            else
            {
                Program.FormMain.DataModulCampaign.FillCampaign(Program.DataModul.DbConnection,
                    Program.FormMain.c_DataSetCampaign, guinOfCurrentCamaign.ToString());
            }
        }

        /// <summary>
        /// Returns the filter panel's SQL, or null when reading it fails, in which case the error
        /// is shown.
        /// </summary>
        string GetFilter()
        {
            string filter = null; 
            try
            {
                filter = c_FilterPanelBlock.Sql;                
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            try
            {
                // References to the ADDRESS_LIST column are rewritten to L.subsl_name in the
                // filter text. If the replace fails, the text stays as read.
                filter = Global_FunLib.Replace(filter, "ADDRESS_LIST", "L.subsl_name", true);
            }
            catch { }
            return filter;
        }

        /// <summary>
        /// Counts campaigns for the selected group and active filter, stores the total in the
        /// navigator and shows it in labelCount. Errors are saved through ExceptionSave rather than
        /// shown, and the caller goes on.
        /// </summary>
        void CountInfo()
        {
            try
            {
                string whereFilter = null;
                if (Filtered)
                {
                    whereFilter = GetFilter();
                }
                // The long count is cast to int for the navigator.
                i_DBNavigator1.RecordTotalCount = (int)Program.FormMain.DataModulCampaign.GetCampaignCount(  Program.DataModul.DbConnection, _selectedCampaignGroupId, whereFilter);
                labelCount.Text = i_DBNavigator1.RecordTotalCount.ToString();
            }
            catch (Exception ex)
            {
                C_Exception.ExceptionSave(ex, true);
            }
        }

        private void i_DBNavigator1_OnPageChange()
        {
            LoadData();
        }

        #endregion Events - FormMain

        #region SubscriberType Filter button events
        /// <summary>
        /// Setting Filtered shows the filter panel and hides the Set button, or the reverse. It
        /// does not reload, so callers run LoadData themselves where needed.
        /// </summary>
        public bool Filtered
        {
            get { return _Filtered; }
            set
            {
                _Filtered = value;                
                panelFilter.Visible = value;
                buttonFilterSet.Visible = !value;
            }
        }        
        
        private void buttonFilterCancel_Click(object sender, EventArgs e)
        {
            // Hides the panel first, so LoadData reads the list without a where clause.
            Filtered = false;
            LoadData();
        }

        private void buttonFilterSet_Click(object sender, EventArgs e)
        {
            // Only opens the panel; the list is filtered once Apply calls LoadData.
            Filtered = true;
        }

        private void buttonFilterApply_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        #endregion SubscriberType Filter button events

        private void dataGridViewCampaign_OnSortChange()
        {
            // Sort changes need a reload, as the sort string is passed to FillCampaignView.
            LoadData();
        }

        private void dataGridViewCampaign_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Runs the current view campaign in Normal mode. When no SMTP host is set, it offers
            // the SMTP settings instead and runs nothing.
            var drv = Program.FormMain.bindingSourceCampaignView.Current as DataRowView;
            if (drv != null)
            {
                if (String.IsNullOrEmpty(Program.Options.SmtpOptions.Host))
                {
                    if (I_MessageBox.Show(Properties.Resources.NoSmtpSettings, Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        I_FormUtils.ShowSettingForm(this, settingGroup.SMTPSetting);
                    }
                }
                else
                {
                    Program.FormMain.RunCampaign(C_RunCampaign.RunCampaignModeEnum.Normal, C_Functions.GetFieldValueLong(drv, "Camp_Guin"));
                }
            }
        }

        private void buttonDefault_Click(object sender, EventArgs e)
        {
            // Same path as New, except the edit form opens with DefaultCampaign set.
            Insert(true);
        }

        private void dataGridViewCampaign_OnInsert()
        {
            Insert(false);
        }

        private void buttonMore_Click(object sender, EventArgs e)
        {
            // The menu opens at offset 15,10 from the clicked control, then the menu and its item
            // take the button's back colour.
            contextMenuStripMore.Show(sender as Control, 15, 10);
            this.importWBToolStripMenuItem.BackColor = this.buttonMore.BackColor;
            this.contextMenuStripMore.BackColor = this.buttonMore.BackColor;
        }

        private void contextMenuStripMore_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// After a rights check, opens the move-to-group form for the current campaign in the
        /// Professional, Business and Enterprise editions; other editions get the limitations
        /// dialog. The GUIN is kept so the row is selected again after the form closes.
        /// </summary>
        private void importWBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (Program.FormMain.bindingSourceCampaignView != null &&
                    Program.FormMain.bindingSourceCampaignView.Current != null)
                {
                    if (!Program.Options.UserRights.CampaignEditEnabled)
                    {
                        FormUserRestriction.ShowFormDialog(null);
                        return;
                    }
                    switch (C_Data.ApplicationType)
                    {
                        case C_Data.ApplicationTypeEnum.Professional:
                        case C_Data.ApplicationTypeEnum.Business:
                        case C_Data.ApplicationTypeEnum.Enterprise:
                            _currentRowGuin = C_Functions.GetFieldValueLong(Program.FormMain.bindingSourceCampaignView.Current as System.Data.DataRowView, "Camp_GUIN");
                            I_FormUtils.ShowForm(formTypeIndex.CampaignMoveGroup, formOpenState.Browse, this);
                            break;
                        default:
                            FormLimitations fl = new FormLimitations();
                            fl.ShowDialog(this);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void FormCampaign_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes this form through I_FormUtils.
            if (e.KeyCode == Keys.Escape)
            {
                I_FormUtils.CloseForm(this);
            }
        }

        private void dataGridViewCampaign_OnRowsPerPageChanged(object sender, EventArgs e)
        {
            // Keeps the navigator's page size equal to the grid's rows per page.
            i_DBNavigator1.RecordViewOnPage = dataGridViewCampaign.RowsPerPage;
        }

        private void dataGridViewCampaign_OnRecordCountChanged(object sender, EventArgs e)
        {
            // Keeps the navigator's total equal to the grid's record count.
            i_DBNavigator1.RecordTotalCount = dataGridViewCampaign.RecordCount;
        }

        private void dataGridViewCampaign_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Colours are set again after every binding, because each page load replaces the rows.
            SetRowColorForSentCampaign();
        }

        private void FormCampaign_Load(object sender, EventArgs e)
        {            
            // The first page load happens here, once the constructor has enabled
            // _allowAutoBindData.
            LoadData();
        }
    }
}

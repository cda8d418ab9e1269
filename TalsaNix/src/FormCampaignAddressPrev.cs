/*
 * Shows a paged, read-only grid of the subscribers a campaign would reach, and exports their email
 * addresses to a file. On first show it reads the filter SQL from the parent campaign edit form,
 * then builds a list of subscriber list keys and reads the campaign key from the main form's
 * binding sources. Through its events the grid asks for a record count and for pages of rows, and
 * each query reuses those stored values plus the combo box choice. The main form's subscriber
 * table and binding source are shared with the address editor, so Edit moves that binding source
 * to the grid's current row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TalsaNix.Properties;
using UsLibMetro;

namespace TalsaNix
{
    public partial class FormCampaignAddressPrev : I_Form
    {
        /// <summary>
        /// Filter SQL from the parent's filter panel, set by PrepareSubscribeSQLWhere. It is passed
        /// to every count, page and export query.
        /// </summary>
        string SQLSubscriberWhere = "";
        /// <summary>
        /// Kept false while the constructor sets the combo index, so
        /// comboBoxPrevievType_SelectedIndexChanged does not call LoadData before the form is
        /// shown.
        /// </summary>
        bool _EventReady = true;
        long currentCampaignGuin;
        /// <summary>
        /// Comma-separated quoted keys, built in LoadData. Rows with keys 5 and 9 give "'5','9'";
        /// with no usable rows it stays empty.
        /// </summary>
        string subcribeListsGuins = "";

        /// <summary>
        /// Each try block reports its own failure, so an error in InitializeComponent does not stop
        /// the second block from running.
        /// </summary>
        public FormCampaignAddressPrev()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception Ex)
            {
                C_Exception.ShowException(Ex, true);
            }

            try
            {
                I_FormUtils.SetColorLineOnControl(this, null);
                _EventReady = false;
                // Index 0 is sent as true to the subscriber count, page and export queries; any
                // other index sends false.
                comboBoxPrevievType.SelectedIndex = 0;
                _EventReady = true;

                C_FieldMapping.Apply(Program.Options.FieldsMap, dataGridViewSubscriber);
            }
            catch (Exception Ex)
            {
                C_Exception.ShowException(Ex, true);
            }
        }

        /// <summary>
        /// Rebuilds the list keys and campaign key, then empties the shared subscriber table and
        /// rebinds the grid to it. The rows themselves are filled in by
        /// dataGridViewEmailPreview_OnLoadCache.
        /// </summary>
        void LoadData()
        {
            DataView myDataView = Program.FormMain.bindingSourceCampaignSubscriberList.List as DataView;
            this.subcribeListsGuins = "";
            foreach(DataRow myRow in myDataView.Table.Rows)
            {
                // Deleted rows are skipped because reading their fields throws. Rows whose key is
                // empty add nothing.
                if (myRow.RowState != DataRowState.Deleted && !String.IsNullOrEmpty( myRow["SubsL_GUIN"].ToString()))
                {
                    this.subcribeListsGuins += "'" + myRow["SubsL_GUIN"].ToString() + "',";
                }
            }
            // Removes the trailing comma, so "'5','9'," becomes "'5','9'".
            this.subcribeListsGuins = this.subcribeListsGuins.TrimEnd(',');

            DataRowView currentCampaign = Program.FormMain.bindingSourceCampaign.Current as DataRowView;
            currentCampaignGuin = C_Functions.GetFieldValueLong(currentCampaign, "Camp_GUIN");

            Cursor = Cursors.WaitCursor;

            try
            {
                Program.FormMain.TabSubscriber.Clear();
                dataGridViewSubscriber.AutoGenerateColumns = false;
                // The grid is detached before the binding source is pointed at the cleared table,
                // then attached again.
                dataGridViewSubscriber.DataSourceFull = null;
                GC.Collect();
                Program.FormMain.bindingSourceSubscriber.DataSource = Program.FormMain.TabSubscriber;
                dataGridViewSubscriber.DataSourceFull = Program.FormMain.bindingSourceSubscriber;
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

        /// <summary>
        /// Runs the same count query as dataGridViewEmailPreview_OnGetRecordCount, but takes the
        /// campaign and list keys as arguments. It writes the total to both the navigator and the
        /// label.
        /// </summary>
        void CountInfo(long currentCampaignGuin, string subcribeListsGuins = "")
        {
            i_DBNavigatorSubcribers.RecordTotalCount = (int)Program.FormMain.DataModulSubscriber.GetCampaignSubscribersCount(Program.DataModul.DbConnection, currentCampaignGuin, subcribeListsGuins, this.comboBoxPrevievType.SelectedIndex == 0, SQLSubscriberWhere);
            labelSubscriberCount.Text = i_DBNavigatorSubcribers.RecordTotalCount.ToString();
        }

        private void labelEmailPreview_Click(object sender, EventArgs e)
        {
            
        }

        private void i_DBNavigator1_Load(object sender, EventArgs e)
        {

        }

        private void FormCampaignAddressPrev_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                I_FormUtils.CloseForm(this);
            }
        }

        /// <summary>
        /// The order matters: the filter must be read before LoadData so that the queries it
        /// triggers include SQLSubscriberWhere.
        /// </summary>
        private void FormCampaignAddressPrev_ShowFormFirst_IForm(I_Form form)
        {
            i_DBNavigatorSubcribers.CalcRecordOnPage(dataGridViewSubscriber);
            PrepareSubscribeSQLWhere();
            LoadData();
        }

        private void FormCampaignAddressPrev_ResizeEnd_IForm(I_Form form)
        {
            i_DBNavigatorSubcribers.CalcRecordOnPage(dataGridViewSubscriber);
        }

        /// <summary>
        /// After a child form closes, the grid is rebound to its full source, any error is ignored,
        /// and the page size is recalculated.
        /// </summary>
        private void FormCampaignAddressPrev_ReturnFromChildForm(I_Form form)
        {
            try
            {
                dataGridViewSubscriber.DataSource = dataGridViewSubscriber.DataSourceFull;
            }
            catch
            {
            }
            i_DBNavigatorSubcribers.CalcRecordOnPage(dataGridViewSubscriber);
        }

        /// <summary>
        /// The parent must be a FormCampaignEdit; with any other parent the as cast yields null and
        /// the call throws. The "SF." prefix is set before Sql is read, so the filter's field names
        /// carry that alias.
        /// </summary>
        private void PrepareSubscribeSQLWhere()
        {
            (ParentI_Form as FormCampaignEdit).c_FilterPanelEmail.FieldNamePrefix = "SF.";
            SQLSubscriberWhere =  (ParentI_Form as FormCampaignEdit).c_FilterPanelEmail.Sql;
        }   
        
        /// <summary>
        /// Shows the page that starts at the navigator's current record number.
        /// </summary>
        private void i_DBNavigator1_OnPageChange()
        {
            dataGridViewSubscriber.ShowPage(i_DBNavigatorSubcribers.RecordCurrentNo);
        }

        /// <summary>
        /// Reloads so the next page queries use the new I_SortColumnAndOrder.
        /// </summary>
        private void dataGridViewEmailPreview_OnSortChange()
        {
            LoadData();
        }

        private void comboBoxPrevievType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_EventReady)
            {
                LoadData();
            }
        }

        /// <summary>
        /// The free edition only shows the limitation dialog; other editions go on to Export.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            if(C_Data.ApplicationType == C_Data.ApplicationTypeEnum.Free){
                FormLimitations.ShowFormDialog(this, Resources.FunctionalityIsEnabledInProEd);
                return;
            }

            Export();
        }

        /// <summary>
        /// Returns true only after a file was written. It returns false when the user lacks export
        /// rights or cancels the dialog.
        /// </summary>
        bool Export()
        {
            if (!Program.Options.UserRights.AddressExportEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
                return false;
            }

            Boolean ret = false;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Csv files (*.csv)|*.csv|Txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.DefaultExt = "csv";
            dlg.FileName = "export";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DataTable tabSubs = new DataTable();
                // Asks for every matching row by starting at 1 with int.MaxValue as the count,
                // using the same filter, preview type and sort as the grid.
                tabSubs = Program.FormMain.DataModulSubscriber.GetCampaignSubscribersPreviewExport(Program.DataModul.DbConnection,
                        currentCampaignGuin,
                        1,
                        int.MaxValue,
                        this.subcribeListsGuins,
                        "Subs_Email",
                        this.comboBoxPrevievType.SelectedIndex == 0,
                        SQLSubscriberWhere,
                        dataGridViewSubscriber.I_SortColumnAndOrder);
                StringBuilder sb = new StringBuilder();
                foreach (DataRow dr in tabSubs.Rows)
                {
                    // Writes one email per line with no header, whichever extension the user
                    // picks.
                    sb.AppendLine(dr["Subs_Email"].ToString());
                }

                // Writing through the chosen path replaces any existing file.
                using (System.IO.StreamWriter outfile = new System.IO.StreamWriter(dlg.FileName))
                {
                    outfile.Write(sb.ToString());
                }
                ret = true;

                I_MessageBox.Show(String.Format(Resources.NumberOfExportedRecords, tabSubs.Rows.Count), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return ret;
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            Edit();
        }

        /// <summary>
        /// Does nothing when the shared subscriber source is empty. Otherwise it finds the grid's
        /// current Subs_Guin in that source and moves its position there. If the key is not found
        /// (Find returns -1), the position stays where it was and the editor still opens.
        /// </summary>
        private void Edit()
        {
            if (Program.FormMain.bindingSourceSubscriber.Count > 0)
            {
                try
                {
                    long subs_Guin = C_Functions.GetFieldValueLong(dataGridViewSubscriber.CurrentRow.DataBoundItem as DataRowView, "Subs_Guin");
                    int position = Program.FormMain.bindingSourceSubscriber.Find("Subs_Guin", subs_Guin);
                    if (position >= 0) {
                        Program.FormMain.bindingSourceSubscriber.Position = position;
                    }
                    I_FormUtils.ShowForm(formTypeIndex.AddressEdit, formOpenState.Edit, this);
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
            }
           
        }

        private void dataGridViewEmailPreview_OnEdit()
        {
            Edit();
        }

        /// <summary>
        /// The count is also shown in labelSubscriberCount.
        /// </summary>
        private void dataGridViewEmailPreview_OnGetRecordCount(object sender, C_DataGridView.TEventRecordCount e)
        {
            try
            {
                e.RecordCount = (int)Program.FormMain.DataModulSubscriber.GetCampaignSubscribersCount(Program.DataModul.DbConnection, currentCampaignGuin, subcribeListsGuins, this.comboBoxPrevievType.SelectedIndex == 0, SQLSubscriberWhere);
                labelSubscriberCount.Text = e.RecordCount.ToString();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Loads EndIndex - StartIndex rows from StartIndex, so StartIndex 20 and EndIndex 40 load
        /// 20 rows. The table is stored as the grid's cache, the shared TabSubscriber and the
        /// binding source, so that Edit finds rows of the page currently loaded.
        /// </summary>
        private void dataGridViewEmailPreview_OnLoadCache(object sender, C_DataGridView.TEventCache e)
        {
            try
            {
                e.DataTable = Program.FormMain.TabSubscriber = Program.FormMain.DataModulSubscriber.GetCampaignSubscribersPreview(Program.DataModul.DbConnection, currentCampaignGuin, e.StartIndex, e.EndIndex - e.StartIndex, subcribeListsGuins, "*", this.comboBoxPrevievType.SelectedIndex == 0, SQLSubscriberWhere, this.dataGridViewSubscriber.I_SortColumnAndOrder);
                Program.FormMain.TabSubscriber = e.DataTable;
                Program.FormMain.bindingSourceSubscriber.DataSource = e.DataTable;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Keeps the navigator's total in step with the grid's record count.
        /// </summary>
        private void dataGridViewEmailPreview_OnRecordCountChanged(object sender, EventArgs e)
        {
            i_DBNavigatorSubcribers.RecordTotalCount = dataGridViewSubscriber.RecordCount;
        }

        /// <summary>
        /// Keeps the navigator's page size equal to the rows the grid shows per page.
        /// </summary>
        private void dataGridViewSubscriber_OnRowsPerPageChanged(object sender, EventArgs e)
        {
            i_DBNavigatorSubcribers.RecordViewOnPage = dataGridViewSubscriber.RowsPerPage;
        }

    }
}

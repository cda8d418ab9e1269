/*
 * Shows the address lists held in the main form's shared binding source, either for editing them
 * or for picking them. The mode is fixed on Shown from the open state: selection mode shows the
 * check-box column and the selection button, and hides New, Edit, Copy and Delete. LoadData fills
 * one navigator page with the grid's current sort, and it runs on first show, return from a child
 * form, resize, page change and sort change. Insert and Edit store the chosen list's GUIN in
 * _currentRowGuin before opening the edit form, so the row can be found again once the child form
 * returns.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C_UsLibDataGridView;
using C_UsLibPublic;


///<summary>Form address lists - this form is both used as global list creation and selection form.</summary>
namespace TalsaNix
{
    ///<summary>Form address lists.</summary>
    ///<remarks>This form is both used as global list creation and selection form.</remarks>
    public partial class FormAddressList : I_Form
    {

        //** fields ***************************************************************

        private long _currentRowGuin;
        /// <summary>
        /// Backing field for IsSelection; Insert, Edit and Delete all return at once while it is
        /// true.
        /// </summary>
        private bool _IsSelection;


        /* *** constructors **************************************************  */

        /// <summary>Form constructor.</summary>
        public FormAddressList()
        {
            // Must run first, because the colour-line call walks controls that only exist after
            // InitializeComponent.
            InitializeComponent();

            //set color line on form
            I_FormUtils.SetColorLineOnControl(this);
        }


        /* ** properties ********************************************************  */

        /// <summary>
        /// Form has two differant run times, first is as Selection window.
        /// And second as Edit window.
        /// This setings effect visibale of input controlles.
        /// </summary>
        private bool IsSelection
        {
            get { return _IsSelection; }
            set
            {
                // One flag drives both sets of controls, e.g. true shows buttonSelection and the
                // ColSelected column and hides the four edit buttons; false does the reverse.
                _IsSelection = value;
                buttonSelection.Visible = value;
                this.buttonNew.Visible = !value;
                this.buttonEdit.Visible = !value;
                this.buttonCopy.Visible = !value;
                this.buttonDelete.Visible = !value;
                // Looked up by the column's Name, so renaming ColSelected in the designer breaks
                // this line.
                this.dataGridViewSubscriberList.Columns["ColSelected"].Visible = value;
            }
        }


        /* ** events ***************************************************  */

        private void FormAddressList_Load(object sender, EventArgs e)
        {
            try
            {
                // Turned off before DataSource is assigned, so binding adds no column per table
                // field; the three designer columns bind through their DataPropertyName instead.
                dataGridViewSubscriberList.AutoGenerateColumns = false;

                //dataGridView view dataset (view all subscribers list)
                dataGridViewSubscriberList.DataSource = Program.FormMain.bindingSourceSubscriberList;
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and the form stays open.
                C_Exception.ShowException(ex);
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            Insert();
        }

        private void buttonSelection_Click(object sender, EventArgs e)
        {
            // The grid's pending edit is committed before the rows are read, so a checkbox toggled
            // last still counts.
            try
            {
                //Kampanj GUIN  
                if (Program.FormMain.bindingSourceCampaign.Current != null)
                {
                    // With no current campaign the whole sync is skipped, but the form still
                    // closes below.
                    long Camp_GUIN = C_Functions.GetFieldValueLong(Program.FormMain.bindingSourceCampaign.Current as DataRowView, "Camp_GUIN");
                    //binding CampaignSubscriberList (kampanj prejemniki) -> dataset
                    DataTable linkedSubscribedList = Program.FormMain.c_DataSetCampaign.Tables["Table_SubscriberListBind"];

                    //end edit form view (dataGridView)
                    dataGridViewSubscriberList.EndEdit();

                    //all rows in dataGridViewSubscriberList
                    foreach (DataGridViewRow row in dataGridViewSubscriberList.Rows)
                    {
                        //rows value of ColSelected column
                        if (row.Cells[ColSelected.Name].Value != null)
                        {
                            // Stays null when the GUIN cell is empty; string concatenation then
                            // writes it into the filters as '' rather than failing.
                            String SubsL_GUIN = null;

                            if (row.Cells[ColSubsL_GUIN.Name].Value != null)
                            {
                                SubsL_GUIN = row.Cells[ColSubsL_GUIN.Name].Value.ToString();
                            }
                            //value of row is true ?
                            if (row.Cells[ColSelected.Name].Value != DBNull.Value && Convert.ToBoolean(row.Cells[ColSelected.Name].Value) == true)
                            {
                                // For example Camp_GUIN 42 and SubsL_GUIN "7" give
                                // "SubsLB_Campaign_GUIN='42'  AND SubsLB_SubscriberList_GUIN='7'
                                // "; a row is added only when this finds nothing, so a list that
                                // is already bound is not added twice.
                                string findStr = "SubsLB_Campaign_GUIN='" + Camp_GUIN.ToString() + "' ";
                                findStr += " AND SubsLB_SubscriberList_GUIN='" + SubsL_GUIN + "' ";
                                //if subscriber bind do not exist?
                                if (Program.FormMain.c_DataSetCampaign.Tables["Table_Campaign_SubscriberList"].Select(findStr).Length == 0)
                                {
                                    // A failure while filling the new binding row is caught and
                                    // dropped, and the loop goes on with the next grid row.
                                    try
                                    {
                                        //add subscriber bind
                                        DataRowView drv = Program.FormMain.bindingSourceCampaignSubscriberList.AddNew() as DataRowView;
                                        // The list GUIN goes into both SubsL_GUIN and
                                        // SubsLB_SubscriberList_GUIN, and the name is copied from
                                        // the grid so the new binding row shows it.
                                        drv["SubsL_GUIN"] = SubsL_GUIN;
                                        drv["SubsLB_Campaign_GUIN"] = Camp_GUIN;
                                        drv["SubsLB_SubscriberList_GUIN"] = SubsL_GUIN;
                                        drv["SubsL_Name"] = row.Cells[ColListName.Name].Value;
                                        // Commits the row to its table, so later Select calls in
                                        // this loop can see it.
                                        drv.EndEdit();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {//false value
                             //delete subscriber bind
                                DataRow[] rows = Program.FormMain.c_DataSetCampaign.Tables["Table_Campaign_SubscriberList"].Select("SubsLB_Campaign_GUIN='" + Camp_GUIN.ToString() + "' AND SubsLB_SubscriberList_GUIN='" + SubsL_GUIN + "'");
                                // An unchecked or DBNull box removes only the first matching
                                // binding row; grid rows whose checkbox value is null are neither
                                // added nor removed.
                                if (rows.Length > 0)
                                {
                                    rows[0].Delete();
                                }
                            }
                        }
                    }//all rows in dataGridViewSubscriberList
                }

                if (I_FormUtils.ThisFormParentAgenda(this) == formTypeIndex.CampaignEdit)
                {
                    I_FormUtils.ThisFormParentForm(this);
                }

                // Closing happens in every path that does not throw, and it raises FormClosing.
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
        }

        private void FormAddressList_Shown(object sender, EventArgs e)
        {
            // Set on Shown rather than in the constructor, because the open state comes from
            // whoever opened the form.
            this.IsSelection = (I_FormUtils.ThisFormOpenState(this) == formOpenState.Selecion);
        }

        private void dataGridViewCampaign_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            Edit();
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // Copying needs the same address-edit right as Insert and Delete.
                if (!Program.Options.UserRights.AddressEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog();
                    return;
                }

                //test on record
                if (Program.FormMain.bindingSourceSubscriberList.Current != null)
                {
                    //current record
                    DataRowView drvCurrentRecord
                        = Program.FormMain.bindingSourceSubscriberList.Current as DataRowView;

                    //add new
                    Program.FormMain.bindingSourceSubscriberList_AddingNew(Program.FormMain.bindingSourceSubscriberList, new System.ComponentModel.AddingNewEventArgs());
                    // The current record is read again after the main form's AddingNew handler
                    // runs, so the code takes the row that handler leaves current to be the new
                    // one, while drvCurrentRecord still holds the source.
                    DataRowView drvNewRecord
                        = Program.FormMain.bindingSourceSubscriberList.Current as DataRowView;

                    //copy data
                    C_Data.CopyDataRowView(drvCurrentRecord, drvNewRecord);

                    //new row update
                    drvNewRecord["SubsL_GUIN"] = C_Functions.GetRandomId();
                    // For example a source named "Clients" gives CopyText + " Clients".
                    drvNewRecord["SubsL_Name"]
                        = Properties.Resources.CopyText
                        + " " + drvCurrentRecord["SubsL_Name"];

                    // Cleared after the field copy, so the source's SubsL_ID does not carry over
                    // to the new row; its GUIN has already been replaced with a random id.
                    drvNewRecord["SubsL_ID"] = DBNull.Value;

                    drvNewRecord.EndEdit();

                    // The copy is written to the database here and no edit form is opened.
                    Program.DataModul.Update(Program.FormMain.c_DataSetSubscriberList);
                    // Mono's DataView reports the committed new row as added a second time, and the grid shows a
                    // blank row for it until the bindings are reset.
                    Program.FormMain.bindingSourceSubscriberList.ResetBindings(false);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
        }



        /// <summary>Handles button delete of selected row.</summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid's OnDelete event is wired to Delete, which holds the mode check, rights
                // check and confirmation.
                Cursor = Cursors.WaitCursor;
                dataGridViewSubscriberList.DeleteCurentRow();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        //** procedures ***************************************************

        private void Delete()
        {
            // In selection mode deletion is ignored silently, before any rights dialog.
            if (IsSelection) return;

            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            try
            {
                // Short-circuit order means the confirmation prompt appears only when there is a
                // current row.
                if (Program.FormMain.bindingSourceSubscriberList.Current != null
                    && I_Functions.DeleteRecordConfirmation())
                {
                    // The removal is saved with Update first, and only then do the two cleanup
                    // calls run against the database connection.
                    try
                    {
                        //wait cursor
                        Cursor = Cursors.WaitCursor;
                        //delete the current row
                        Program.FormMain.bindingSourceSubscriberList.RemoveCurrent();

                        //save dataset
                        Program.DataModul.Update(Program.FormMain.c_DataSetSubscriberList);

                        //delete lost binds
                        Program.FormMain.DataModulSubscriber.DeleteLostSubscriberBind(Program.DataModul.DbConnection);
                        //delete lost subscribers
                        Program.FormMain.DataModulSubscriber.DeleteLostSubscriber(Program.DataModul.DbConnection);
                    }
                    finally { Cursor = Cursors.Default; }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }

            // Runs even when deletion was declined or failed, so the navigator total is refreshed
            // either way.
            CountInfo();
        }









        private void FormAddressList_ReturnFromChildForm(I_Form form)
        {
            // Rows per page are recalculated from the grid size before reloading, since the child
            // form may have changed the data.
            i_DBNavigator1.CalcRecordOnPage(this.dataGridViewSubscriberList);
            LoadData();
            this.dataGridViewSubscriberList.Focus();

            // Moves back to the row stored by Insert or Edit; any error while repositioning is
            // ignored.
            try
            {
                //position
                Program.FormMain.bindingSourceSubscriberList.Position
                    = Program.FormMain.bindingSourceSubscriberList.Find("SubsL_GUIN", _currentRowGuin);
            }
            catch { }
        }

        private void FormAddressList_ShowFormFirst_IForm(I_Form form)
        {
            // Same steps as on return from a child form, without repositioning.
            i_DBNavigator1.CalcRecordOnPage(this.dataGridViewSubscriberList);
            LoadData();
            this.dataGridViewSubscriberList.Focus();
        }


        private void FormAddressList_ResizeEnd_IForm(I_Form form)
        {
            // A new size changes how many rows fit, so the page is recalculated and refilled.
            i_DBNavigator1.CalcRecordOnPage(this.dataGridViewSubscriberList);
            LoadData();
        }


        //info
        private void CountInfo()
        {
            // The navigator uses this total for its page count.
            i_DBNavigator1.RecordTotalCount = (int)Program.FormMain.DataModulSubscriber.GetCampaignSubscribersListCount(Program.DataModul.DbConnection);
        }

        //load
        private void LoadData()
        {
            // Fetches only the rows from StartRowNoOnCurrentPage to MaxRowNoOnCurrentPage with the
            // grid's sort string, so paging and sorting happen in the query rather than in the
            // grid.
            Program.FormMain.DataModulSubscriber.FillSubscriberList(Program.DataModul.DbConnection, Program.FormMain.SelectedCampaignGuin
                , Program.FormMain.c_DataSetSubscriberList, Program.FormMain.bindingSourceCampaignSubscriberList
                , i_DBNavigator1.StartRowNoOnCurrentPage, i_DBNavigator1.MaxRowNoOnCurrentPage
                , "Distinct Table_SubscriberList.*", null, dataGridViewSubscriberList.I_SortColumnAndOrder);

            CountInfo();
        }

        //i_DBNavigator onPageChange
        private void i_DBNavigator1_OnPageChange()
        {
            // Each page change refills the dataset for the new row range.
            LoadData();
        }




        private void Insert()
        {
            // Ignored in selection mode; the rights check follows.
            if (IsSelection) return;

            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                // Not enough rights to edit address lists
                FormUserRestriction.ShowFormDialog();
                return;
            }

            try
            {
                // A new row is added through the main form's handler, and its GUIN is stored
                // before the edit form opens in Insert state, so ReturnFromChildForm can find it
                // again after reloading.
                Program.FormMain.bindingSourceSubscriberList_AddingNew(Program.FormMain.bindingSourceSubscriberList, new System.ComponentModel.AddingNewEventArgs());

                DataRow currentDataRow
                    = ((DataRowView)Program.FormMain.bindingSourceSubscriberList.Current).Row;

                //get guin for current row
                _currentRowGuin = C_Functions.GetFieldValueLong(currentDataRow, "SubsL_GUIN");

                //show edit form
                I_FormUtils.ShowForm(formTypeIndex.AddressListEdit
                    , formOpenState.Insert, this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
        }

        private void Edit()
        {
            // Editing has no rights check here; only the mode check and a current row are
            // required.
            if (IsSelection) return;

            try
            {
                //if curent row is not null
                if (Program.FormMain.bindingSourceSubscriberList.Current != null)
                {
                    //get current guin
                    DataRow currentDataRow
                        = ((DataRowView)Program.FormMain.bindingSourceSubscriberList.Current).Row;
                    // Stored so ReturnFromChildForm can put the cursor back on this list after
                    // reloading.
                    _currentRowGuin = C_Functions.GetFieldValueLong(currentDataRow, "SubsL_GUIN");

                    //show form edit
                    I_FormUtils.ShowForm(formTypeIndex.AddressListEdit
                        , formOpenState.Edit, this);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex);
            }
        }

        private void dataGridViewSubscriberList_OnSortChange()
        {
            // Sorting is passed into the fill, so a new sort order needs a fresh load.
            LoadData();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes without the checkbox sync in buttonSelection_Click, but FormClosing still
            // runs.
            I_FormUtils.CloseForm(this);
        }

        private void setAdressListAsSelected()
        {
            if (Program.FormMain.bindingSourceSubscriberList.Current != null)
            {
                // Called only when the parent agenda is Address; the parent form is cast to
                // FormAddress to receive the GUIN.
                DataRow currentDataRow = ((DataRowView)Program.FormMain.bindingSourceSubscriberList.Current).Row;
                I_Form form = I_FormUtils.ThisFormParentForm(this);
                (form as FormAddress).selectedSubscriberListGuin = C_Functions.GetFieldValueLong(currentDataRow, "SubsL_GUIN");
            }
        }

        private void FormAddressList_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether by Cancel, selection or the window frame, so whichever
            // list is current at closing is passed to the parent.
            if (I_FormUtils.ThisFormParentAgenda(this) == formTypeIndex.Address)
            {
                setAdressListAsSelected();
            }
        }
    }
}

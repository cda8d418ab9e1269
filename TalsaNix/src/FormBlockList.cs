/*
 * Lists the block-list addresses one page at a time in a grid bound to the main form's shared
 * binding source and data set, and lets the user add, edit, delete, import and export them. Every
 * change of page, sort, page size, window size, address-type selection or filter goes through
 * LoadData. LoadData clears the data set, recounts the matching rows and fetches only the current
 * page with SQL for either SQL Server or Firebird. Insert and Edit open a child form. On return,
 * the form reloads and moves back to the row whose Block_GUIN was saved in currentRowGuin.
 */
using TalsaNix.Properties;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C_UsLibPublic;
using UsLibMetro;

namespace TalsaNix
{
    public class FormBlockList : I_Form
    {
        /// <summary>
        /// Block_GUIN of the row to select again after a child form closes; 0 means no row was
        /// current. Written by RememberCurrentRowGuin and Edit, read by
        /// FormBlockList_ReturnFromChildForm.
        /// </summary>
        private long currentRowGuin = 0;  //pro návrat na záznam

        /// <summary>
        /// Backing field for Filtered; GetBlockListSQLWhere adds the filter panel's SQL only while
        /// it is true.
        /// </summary>
        private bool _Filtered;

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        ///<summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBlockList));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonNew = new System.Windows.Forms.Button();
            this.dataGridViewBlockList = new TalsaNix.I_DataGridView();
            this.Block_Address = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Domain = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.i_DBNavigator1 = new TalsaNix.I_DBNavigator();
            this.comboBoxBlockFilter = new System.Windows.Forms.ComboBox();
            this.labelAddressType = new System.Windows.Forms.Label();
            this.labelBlockedAddresses = new System.Windows.Forms.Label();
            this.buttonExport = new System.Windows.Forms.Button();
            this.labelCount = new System.Windows.Forms.Label();
            this.buttonFilterSet = new System.Windows.Forms.Button();
            this.panelFilter = new System.Windows.Forms.Panel();
            this.c_FilterPanelBlock = new UsFilterLib.C_FilterPanel();
            this.buttonFilterCancel = new System.Windows.Forms.Button();
            this.buttonFilterApply = new System.Windows.Forms.Button();
            this.buttonUnsubscribed = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBlockList)).BeginInit();
            this.panelFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.buttonImport.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonImport.ForeColor = System.Drawing.Color.White;
            this.buttonImport.Image = global::TalsaNix.Properties.Resources.ImportW20;
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = false;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.buttonDelete.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonDelete.ForeColor = System.Drawing.Color.White;
            this.buttonDelete.Image = global::TalsaNix.Properties.Resources.TrashW20;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = false;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.buttonEdit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonEdit.ForeColor = System.Drawing.Color.White;
            this.buttonEdit.Image = global::TalsaNix.Properties.Resources.PencilW20;
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = false;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.buttonNew.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonNew.ForeColor = System.Drawing.Color.White;
            this.buttonNew.Image = global::TalsaNix.Properties.Resources.NewDocumentW20;
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.UseVisualStyleBackColor = false;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // dataGridViewBlockList
            // 
            this.dataGridViewBlockList.AllowUserToAddRows = false;
            this.dataGridViewBlockList.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridViewBlockList, "dataGridViewBlockList");
            this.dataGridViewBlockList.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewBlockList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewBlockList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewBlockList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Block_Address,
            this.Domain});
            this.dataGridViewBlockList.Cursor = System.Windows.Forms.Cursors.Default;
            this.dataGridViewBlockList.DataSourceFull = null;
            this.dataGridViewBlockList.DBNavigator = this.i_DBNavigator1;
            this.dataGridViewBlockList.EnableHeadersVisualStyles = false;
            this.dataGridViewBlockList.GridColor = System.Drawing.Color.DarkGray;
            this.dataGridViewBlockList.I_AutoGenerateColumns = true;
            this.dataGridViewBlockList.I_ColumnHeadersHeightMinimal = 30;
            this.dataGridViewBlockList.I_SortColumnAndOrder = "";
            this.dataGridViewBlockList.IndexStart = 0;
            this.dataGridViewBlockList.MultiSelect = false;
            this.dataGridViewBlockList.Name = "dataGridViewBlockList";
            this.dataGridViewBlockList.ReadOnly = true;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewBlockList.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.dataGridViewBlockList.RowsDefaultCellStyle = dataGridViewCellStyle7;
            this.dataGridViewBlockList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewBlockList.SettingsException = null;
            this.dataGridViewBlockList.SettingsImage = null;
            this.dataGridViewBlockList.SettingsName = "Grid_BlockList";
            this.dataGridViewBlockList.OnSortChange += new TalsaNix.I_DataGridView.OnSortChangeHandler(this.dataGridViewBlockList_OnSortChange);
            this.dataGridViewBlockList.OnInsert += new TalsaNix.I_DataGridView.InsertHandler(this.Insert);
            this.dataGridViewBlockList.OnEdit += new TalsaNix.I_DataGridView.EditHandler(this.Edit);
            this.dataGridViewBlockList.OnDelete += new TalsaNix.I_DataGridView.DeleteHandler(this.Delete);
            this.dataGridViewBlockList.OnRowsPerPageChanged += new System.EventHandler(this.dataGridViewBlockList_OnRowsPerPageChanged);
            // 
            // Block_Address
            // 
            this.Block_Address.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Block_Address.DataPropertyName = "Block_Address";
            resources.ApplyResources(this.Block_Address, "Block_Address");
            this.Block_Address.Name = "Block_Address";
            this.Block_Address.ReadOnly = true;
            // 
            // Domain
            // 
            this.Domain.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Domain.DataPropertyName = "Block_Domain";
            resources.ApplyResources(this.Domain, "Domain");
            this.Domain.Name = "Domain";
            this.Domain.ReadOnly = true;
            // 
            // i_DBNavigator1
            // 
            resources.ApplyResources(this.i_DBNavigator1, "i_DBNavigator1");
            this.i_DBNavigator1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.i_DBNavigator1.BackColorButtons = System.Drawing.Color.WhiteSmoke;
            this.i_DBNavigator1.DataGridView = null;
            this.i_DBNavigator1.ForeColor = System.Drawing.Color.White;
            this.i_DBNavigator1.Name = "i_DBNavigator1";
            this.i_DBNavigator1.PageCurrent = 1;
            this.i_DBNavigator1.RecordCurrentNo = 0;
            this.i_DBNavigator1.RecordTotalCount = 0;
            this.i_DBNavigator1.RecordViewOnPage = 20;
            this.i_DBNavigator1.StartRowNoOnCurrentPage = 1;
            this.i_DBNavigator1.TotalPageDescription = "from {0} pages ";
            this.i_DBNavigator1.OnPageChange += new TalsaNix.I_DBNavigator.OnPageChangeHandler(this.i_DBNavigatorBLockList_OnPageChange);
            // 
            // comboBoxBlockFilter
            // 
            resources.ApplyResources(this.comboBoxBlockFilter, "comboBoxBlockFilter");
            this.comboBoxBlockFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlockFilter.ForeColor = System.Drawing.Color.Black;
            this.comboBoxBlockFilter.FormattingEnabled = true;
            this.comboBoxBlockFilter.Items.AddRange(new object[] {
            resources.GetString("comboBoxBlockFilter.Items"),
            resources.GetString("comboBoxBlockFilter.Items1"),
            resources.GetString("comboBoxBlockFilter.Items2")});
            this.comboBoxBlockFilter.Name = "comboBoxBlockFilter";
            this.comboBoxBlockFilter.SelectedIndexChanged += new System.EventHandler(this.comboBoxBlockFilter_SelectedIndexChanged);
            // 
            // labelAddressType
            // 
            resources.ApplyResources(this.labelAddressType, "labelAddressType");
            this.labelAddressType.ForeColor = System.Drawing.Color.Black;
            this.labelAddressType.Name = "labelAddressType";
            // 
            // labelBlockedAddresses
            // 
            resources.ApplyResources(this.labelBlockedAddresses, "labelBlockedAddresses");
            this.labelBlockedAddresses.ForeColor = System.Drawing.Color.Black;
            this.labelBlockedAddresses.Name = "labelBlockedAddresses";
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.buttonExport.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonExport.ForeColor = System.Drawing.Color.White;
            this.buttonExport.Image = global::TalsaNix.Properties.Resources.ExportW20;
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = false;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // labelCount
            // 
            resources.ApplyResources(this.labelCount, "labelCount");
            this.labelCount.Name = "labelCount";
            // 
            // buttonFilterSet
            // 
            resources.ApplyResources(this.buttonFilterSet, "buttonFilterSet");
            this.buttonFilterSet.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonFilterSet.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonFilterSet.ForeColor = System.Drawing.Color.Black;
            this.buttonFilterSet.Image = global::TalsaNix.Properties.Resources.FilterW16;
            this.buttonFilterSet.Name = "buttonFilterSet";
            this.buttonFilterSet.UseVisualStyleBackColor = false;
            this.buttonFilterSet.Click += new System.EventHandler(this.buttonFilterSet_Click);
            // 
            // panelFilter
            // 
            resources.ApplyResources(this.panelFilter, "panelFilter");
            this.panelFilter.Controls.Add(this.c_FilterPanelBlock);
            this.panelFilter.Controls.Add(this.buttonFilterCancel);
            this.panelFilter.Controls.Add(this.buttonFilterApply);
            this.panelFilter.Name = "panelFilter";
            // 
            // c_FilterPanelBlock
            // 
            resources.ApplyResources(this.c_FilterPanelBlock, "c_FilterPanelBlock");
            this.c_FilterPanelBlock.DataGridView = this.dataGridViewBlockList;
            this.c_FilterPanelBlock.EmptyConditionName = TalsaNix.Properties.Resources.GenderUndefined;
            this.c_FilterPanelBlock.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.c_FilterPanelBlock.ImageMinus = global::TalsaNix.Properties.Resources.MinusB16;
            this.c_FilterPanelBlock.ImagePlus = global::TalsaNix.Properties.Resources.PlusB16;
            this.c_FilterPanelBlock.Name = "c_FilterPanelBlock";
            this.c_FilterPanelBlock.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.MSSQLServer;
            // 
            // buttonFilterCancel
            // 
            resources.ApplyResources(this.buttonFilterCancel, "buttonFilterCancel");
            this.buttonFilterCancel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonFilterCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonFilterCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonFilterCancel.Image = global::TalsaNix.Properties.Resources.FilterEmptyW16;
            this.buttonFilterCancel.Name = "buttonFilterCancel";
            this.buttonFilterCancel.UseVisualStyleBackColor = false;
            this.buttonFilterCancel.Click += new System.EventHandler(this.buttonFilterCancel_Click);
            // 
            // buttonFilterApply
            // 
            resources.ApplyResources(this.buttonFilterApply, "buttonFilterApply");
            this.buttonFilterApply.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonFilterApply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonFilterApply.ForeColor = System.Drawing.Color.Black;
            this.buttonFilterApply.Image = global::TalsaNix.Properties.Resources.FilterW16;
            this.buttonFilterApply.Name = "buttonFilterApply";
            this.buttonFilterApply.UseVisualStyleBackColor = false;
            this.buttonFilterApply.Click += new System.EventHandler(this.buttonFilterApply_Click);
            // 
            // buttonUnsubscribed
            // 
            resources.ApplyResources(this.buttonUnsubscribed, "buttonUnsubscribed");
            this.buttonUnsubscribed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(27)))), ((int)(((byte)(68)))));
            this.buttonUnsubscribed.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonUnsubscribed.ForeColor = System.Drawing.Color.White;
            this.buttonUnsubscribed.Image = global::TalsaNix.Properties.Resources.BlockListW26;
            this.buttonUnsubscribed.Name = "buttonUnsubscribed";
            this.buttonUnsubscribed.UseVisualStyleBackColor = false;
            this.buttonUnsubscribed.Click += new System.EventHandler(this.buttonUnsubscribed_Click);
            // 
            // FormBlockList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.buttonUnsubscribed);
            this.Controls.Add(this.buttonFilterSet);
            this.Controls.Add(this.panelFilter);
            this.Controls.Add(this.labelCount);
            this.Controls.Add(this.i_DBNavigator1);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.labelBlockedAddresses);
            this.Controls.Add(this.labelAddressType);
            this.Controls.Add(this.comboBoxBlockFilter);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.dataGridViewBlockList);
            this.Name = "FormBlockList";
            this.ReturnFromChildForm += new TalsaNix.I_Form.ReturnFromChildFormHandler(this.FormBlockList_ReturnFromChildForm);
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormBlockList_ShowFormFirst);
            this.ResizeEnd_IForm += new TalsaNix.I_Form.ResizeEnd_IFormHandler(this.FormBlockList_ResizeEndI_Form);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBlockList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBlockList)).EndInit();
            this.panelFilter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        /// <summary>
        /// Setting this only swaps which controls are visible: the filter panel is shown and the
        /// set-filter button hidden, or the reverse. It does not reload the data; callers call
        /// LoadData themselves.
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

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonNew;
        public TalsaNix.I_DataGridView dataGridViewBlockList;
        private System.Windows.Forms.Label labelAddressType;
        private System.Windows.Forms.Label labelBlockedAddresses;
        private System.Windows.Forms.Button buttonExport;
        private TalsaNix.I_DBNavigator i_DBNavigator1;
        private System.Windows.Forms.Label labelCount;
        private System.Windows.Forms.Button buttonFilterSet;
        private System.Windows.Forms.Panel panelFilter;
        private UsFilterLib.C_FilterPanel c_FilterPanelBlock;
        private System.Windows.Forms.Button buttonFilterCancel;
        private System.Windows.Forms.Button buttonFilterApply;

        #region Propertis

        #region Public

        /// <summary>
        /// Raw condition text from the filter panel, returned whether or not Filtered is set.
        /// </summary>
        public string Filter
        {
            get { return c_FilterPanelBlock.Sql; }
        }

        private bool runEvent = true;
        private System.Windows.Forms.DataGridViewTextBoxColumn Block_Address;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Domain;
        public System.Windows.Forms.ComboBox comboBoxBlockFilter;
        private System.Windows.Forms.Button buttonUnsubscribed;

        #endregion Public

        #endregion Propertis

        #region Konstruktor and From.Load

        public FormBlockList()
        {
            try
            {
                InitializeComponent();

                I_FormUtils.SetColorLineOnControl(this, null);
                I_FormUtils.SetColorLineOnControl(this, panelFilter);

                // The handler is detached while index 0 is selected, so the selection does not
                // call LoadData before the form is first shown; FormBlockList_ShowFormFirst does
                // the first load.
                comboBoxBlockFilter.SelectedIndexChanged -= new System.EventHandler(comboBoxBlockFilter_SelectedIndexChanged);
                comboBoxBlockFilter.SelectedIndex = 0;
                comboBoxBlockFilter.SelectedIndexChanged += new System.EventHandler(comboBoxBlockFilter_SelectedIndexChanged);

                // With column generation off, only the two designer columns show, bound through
                // their DataPropertyName.
                dataGridViewBlockList.AutoGenerateColumns = false;
                // The binding source belongs to the main form, so Insert, Edit, Delete and the
                // child edit form all work on the same current row.
                dataGridViewBlockList.DataSource = Program.FormMain.bindingSourceBlockList;

                // The filter panel has to build its SQL in the same dialect as the queries in
                // LoadData.
                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                {
                    c_FilterPanelBlock.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.Firebird;
                }
                else
                {
                    c_FilterPanelBlock.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.MSSQLServer;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        #endregion Konstruktor and From.Load

        #region Events

        /// <summary>
        /// Zmena na vybranem radku v gridu
        /// </summary>
        private void bindingSourceBlockList_PositionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads Block_GUIN from the current row, or sets 0 when nothing is current. Any exception
        /// is swallowed and leaves the previous value in place.
        /// </summary>
        private void RememberCurrentRowGuin()
        {
            try
            {
                if (Program.FormMain.bindingSourceBlockList.Current != null)
                {
                    DataRow dr = ((DataRowView)Program.FormMain.bindingSourceBlockList.Current).Row;

                    currentRowGuin = C_Functions.GetFieldValueLong(dr, "Block_GUIN");
                }
                else
                {
                    currentRowGuin = 0;
                }
            }
            catch
            {
            }
        }

        #endregion Events

        #region Row and column adjustmens of DataSet
        /// <summary>
        /// Load current page of rows into DataSet
        /// </summary>
        private void LoadData()
        {
            String sqlText = "";
            String sqlOrder = "";

            try
            {
                // The data set is cleared first, so the grid shows only the page fetched below.
                Program.FormMain.c_DataSetBlockList.Clear();

                // With no grid sort chosen, rows are ordered by Block_Address. Paging depends on
                // this order.
                if (dataGridViewBlockList.I_SortColumnAndOrder == "")
                {
                    sqlOrder = "Block_Address";
                }
                else
                {
                    sqlOrder = dataGridViewBlockList.I_SortColumnAndOrder;
                }

                //--------------------------
                //
                //   Count Block ziskani poctu
                //
                CountInfo();

                // SQL Server form. ROW_NUMBER numbers the filtered rows in sort order, and the
                // outer query keeps numbers from the navigator's start row to its max row,
                // inclusive; for example 21 to 40 for the second page of 20. Only {1} is a format
                // placeholder here; the WHERE clause and the bounds are concatenated in directly.
                String sqlFormat = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY {1}) AS RowNum,* FROM Table_BlockList " + GetBlockListSQLWhere() + ") AS S1 WHERE S1.RowNum >= " + i_DBNavigator1.StartRowNoOnCurrentPage + " AND S1.RowNum <= " + i_DBNavigator1.MaxRowNoOnCurrentPage + " ORDER BY " + sqlOrder;

                // The dialect is chosen by the connection's runtime type, not by
                // C_Data.DatabaseType as in the constructor.
                if (Program.DataModul.DbConnection is FirebirdSql.Data.FirebirdClient.FbConnection)
                {
                    // Firebird form. SKIP {2} is the start row minus one and FIRST {3} is
                    // RowsPerPage; start row 21 with 20 per page gives SKIP 20 FIRST 20. The rdb$
                    // context calls keep a running counter in the transaction context, returned as
                    // row_number.
                    sqlFormat = @"
SELECT FIRST {3} SKIP {2} rdb$get_context('USER_TRANSACTION', 'row#') as row_number,
rdb$set_context('USER_TRANSACTION', 'row#', coalesce(cast(rdb$get_context('USER_TRANSACTION', 'row#') as integer), 0) + 1) AS pom,
B.* FROM Table_BlockList AS B {0} ORDER BY {1}
";
                }

                sqlText = String.Format(sqlFormat, GetBlockListSQLWhere(), sqlOrder, (i_DBNavigator1.StartRowNoOnCurrentPage - 1), dataGridViewBlockList.RowsPerPage);

                // Paging is already done in the SQL, so the whole result is filled with no row
                // limit.
                Program.DataModul.Fill(Program.FormMain.c_DataSetBlockList.Tables["Table_BlockList"], sqlText, null, 0, int.MaxValue);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Builds the condition shared by CountInfo and LoadData. Index 1 keeps Block_Domain = 1,
        /// index 2 keeps Block_Domain = 0, and any other index adds no condition. When no condition
        /// applies it returns an empty string, not a bare WHERE.
        /// </summary>
        private string GetBlockListSQLWhere()
        {
            string where = "";

            switch (comboBoxBlockFilter.SelectedIndex)
            {
                case 1:
                    where = "(Block_Domain = 1)";
                    break;

                case 2:
                    where = "(Block_Domain = 0)";
                    break;

                default:
                    where = "";
                    break;
            }

            // The panel's SQL counts only while Filtered is set. On its own it is used without
            // brackets; together with a type condition it is bracketed. For example, index 1 plus
            // filter X gives "WHERE (Block_Domain = 1) AND (X)".
            if (Filtered)
            {
                if (!String.IsNullOrEmpty(c_FilterPanelBlock.Sql))
                {
                    if (where == "")
                    {
                        where = c_FilterPanelBlock.Sql;
                    }
                    else
                    {
                        where = where + " AND " + "(" + c_FilterPanelBlock.Sql + ")";
                    }
                }
            }

            if (!String.IsNullOrEmpty(where))
            {
                where = "WHERE " + where;
            }

            return where;
        }

        /// <summary>
        /// Count, Strany
        /// </summary>
        private void CountInfo()
        {
            // Uses the same WHERE clause as the page query, so the navigator's total matches the
            // rows it pages through.
            string sqlCommand = "SELECT Count(*) FROM Table_BlockList " + GetBlockListSQLWhere();

            // The record count is cast to int before it is stored in the navigator and shown in
            // labelCount.
            i_DBNavigator1.RecordTotalCount = (int)C_DataModul.GetRecCount(Program.DataModul.DbConnection, sqlCommand);

            labelCount.Text = i_DBNavigator1.RecordTotalCount.ToString();
        }

        #endregion Row and column adjustmens of DataSet

        #region Buttons
        /// <summary>
        /// Novy zaznam v tabulce a otevreni formulare pro editaci
        /// </summary>
        private void buttonNew_Click(object sender, EventArgs e)
        {
            Insert();
        }

        /// <summary>
        /// Every editing path checks BlockListEditEnabled first; without the right, it shows the
        /// restriction dialog and stops.
        /// </summary>
        private void Insert()
        {
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            try
            {
                // Calls the main form's AddingNew handler directly to create the new row and make
                // it current. Its GUIN is then saved before the edit form opens in Insert mode.
                Program.FormMain.bindingSourceBlockList_AddingNew(Program.FormMain.bindingSourceBlockList, new System.ComponentModel.AddingNewEventArgs());
                DataRow dr = ((DataRowView)Program.FormMain.bindingSourceBlockList.Current).Row;

                RememberCurrentRowGuin();

                I_FormUtils.ShowForm(formTypeIndex.BlockListEdit, formOpenState.Insert, this);
            }

            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Smazani zaznamu
        /// </summary>
        private void Delete()
        {
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            try
            {
                if (Program.FormMain.bindingSourceBlockList.Current != null)
                {
                    if (I_Functions.DeleteRecordConfirmation())
                    {
                        // Removes the row from the binding source and then writes the data set
                        // back to the database. After that, only the count is refreshed; the page
                        // is not reloaded.
                        Program.FormMain.bindingSourceBlockList.RemoveCurrent();
                        Program.DataModul.Update(Program.FormMain.c_DataSetBlockList);

                        CountInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Otevreni formu pro editaci
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            Edit();
        }

        /// <summary>
        /// This path has no try/catch, unlike Insert and Delete.
        /// </summary>
        private void Edit()
        {
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            // With rows present, it saves the current GUIN and opens the edit form. With an empty
            // source it falls back to Insert.
            if (Program.FormMain.bindingSourceBlockList.Count > 0)
            {
                DataRow dr = ((DataRowView)Program.FormMain.bindingSourceBlockList.Current).Row;

                currentRowGuin = C_Functions.GetFieldValueLong(dr, "Block_GUIN");
                I_FormUtils.ShowForm(formTypeIndex.BlockListEdit, formOpenState.Edit, this);
            }
            else
            {
                Insert();
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Deletion goes through the grid, which is connected to Delete through OnDelete.
            dataGridViewBlockList.DeleteCurentRow();
        }

        private void comboBoxBlockFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            BlockListExport();
        }

        private void BlockListExport()
        {
            // The Free application type only shows the limitation message. No user-right check is
            // made here.
            if (C_Data.ApplicationType == C_Data.ApplicationTypeEnum.Free)
            {
                FormLimitations.ShowFormDialog(this, Resources.FunctionalityIsEnabledInProEd);

                return;
            }

            I_FormUtils.ShowForm(formTypeIndex.BlockListExport, formOpenState.Browse, this);
        }

        #endregion Buttons

        #region Other methods
        /// <summary>
        /// Event a metoda pri prvnim zobrazeni formulare
        /// </summary>
        private void FormBlockList_ShowFormFirst(I_Form form)
        {
            //Calc Rows
            i_DBNavigator1.CalcRecordOnPage(dataGridViewBlockList);

            // The first load happens here because the constructor kept the combo change from
            // loading. CalcRecordOnPage runs first so the page size fits the grid.
            LoadData();
            dataGridViewBlockList.Focus();

            c_FilterPanelBlock.DataGridView = dataGridViewBlockList;
        }

        /// <summary>
        /// Event a metoda je spousteny pri navratu z jine formulare
        /// </summary>
        private void FormBlockList_ReturnFromChildForm(I_Form form)
        {
            //Calc Rows
            i_DBNavigator1.CalcRecordOnPage(dataGridViewBlockList);

            // Saves the current row's GUIN before LoadData clears the data set; after Insert, this
            // is the newly added row.
            RememberCurrentRowGuin();

            LoadData();

            try
            {
                // Find searches only the reloaded page. Any exception from repositioning is
                // ignored, so focus still returns to the grid.
                Program.FormMain.bindingSourceBlockList.Position = Program.FormMain.bindingSourceBlockList.Find("Block_GUIN", currentRowGuin);
            }
            catch
            {
            }

            dataGridViewBlockList.Focus();
        }

        private void i_DBNavigatorBLockList_OnPageChange()
        {
            LoadData();
        }

        private void FormBlockList_ResizeEndI_Form(I_Form form)
        {
            //Calc Rows
            i_DBNavigator1.CalcRecordOnPage(dataGridViewBlockList);
            // After a resize, the rows per page are recalculated and the current page is fetched
            // again.
            LoadData();
        }

        #endregion Other methods

        #region Filter Panel Methods

        private void buttonFilterCancel_Click(object sender, EventArgs e)
        {
            // Hides the panel and reloads without the panel's condition. The conditions stay in
            // the panel for the next time.
            Filtered = false;
            LoadData();
        }

        private void buttonFilterApply_Click(object sender, EventArgs e)
        {
            // Reloads using whatever condition the panel currently holds.
            LoadData();
        }

        private void buttonFilterSet_Click(object sender, EventArgs e)
        {
            // Only shows the panel. The data changes when Apply is pressed.
            Filtered = true;
        }

        #endregion Filter Panel Methods

        private void dataGridViewBlockList_OnSortChange()
        {
            // The new sort goes into I_SortColumnAndOrder, which LoadData reads for both ORDER BY
            // clauses.
            LoadData();
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            // Import uses the same edit right as Insert, Edit and Delete.
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            I_FormUtils.ShowForm(formTypeIndex.Import, formOpenState.Browse, this);
        }

        private void FormBlockList_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the form through I_FormUtils rather than Close().
            if (e.KeyCode == Keys.Escape)
            {
                I_FormUtils.CloseForm(this);
            }
        }

        /// <summary>
        /// Отказ рассылки
        /// </summary>
        private void buttonUnsubscribed_Click(object sender, EventArgs e)
        {
            // Opens in Edit mode with no user-right or application-type check.
            I_FormUtils.ShowForm(formTypeIndex.FormUnsubscribed, formOpenState.Edit, this);
        }

        private void dataGridViewBlockList_OnRowsPerPageChanged(object sender, EventArgs e)
        {
            // The navigator's page size is synced before the reload, so the row bounds in LoadData
            // use the new size.
            i_DBNavigator1.RecordViewOnPage = dataGridViewBlockList.RowsPerPage;
            LoadData();
        }
    }
}

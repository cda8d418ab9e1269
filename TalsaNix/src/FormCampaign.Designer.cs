namespace TalsaNix
{
    partial class FormCampaign
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCampaign));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCampaign = new I_DataGridView();
            i_DBNavigator1 = new I_DBNavigator();
            buttonStart = new System.Windows.Forms.Button();
            buttonNew = new System.Windows.Forms.Button();
            buttonEdit = new System.Windows.Forms.Button();
            buttonDelete = new System.Windows.Forms.Button();
            buttonCopy = new System.Windows.Forms.Button();
            buttonEditCampaignGroup = new System.Windows.Forms.Button();
            labelCampaignGroup = new System.Windows.Forms.Label();
            comboBoxCampaignGroup = new System.Windows.Forms.ComboBox();
            labelCampaign = new System.Windows.Forms.Label();
            labelCount = new System.Windows.Forms.Label();
            c_FilterPanelBlock = new UsFilterLib.C_FilterPanel();
            buttonFilterSet = new System.Windows.Forms.Button();
            panelFilter = new System.Windows.Forms.Panel();
            buttonFilterCancel = new System.Windows.Forms.Button();
            buttonFilterApply = new System.Windows.Forms.Button();
            buttonDefault = new System.Windows.Forms.Button();
            buttonMore = new System.Windows.Forms.Button();
            contextMenuStripMore = new System.Windows.Forms.ContextMenuStrip(components);
            importWBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            CampaignName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            RowNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Address_List = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_DateCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_DateSchedule = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_DateLastRun = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_DateModified = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_FromEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_FromName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_GUIN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Camp_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dataGridViewCampaign).BeginInit();
            panelFilter.SuspendLayout();
            contextMenuStripMore.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridViewCampaign
            // 
            dataGridViewCampaign.AllowUserToAddRows = false;
            dataGridViewCampaign.AllowUserToOrderColumns = true;
            resources.ApplyResources(dataGridViewCampaign, "dataGridViewCampaign");
            dataGridViewCampaign.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewCampaign.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewCampaign.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCampaign.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { CampaignName, RowNum, Address_List, Camp_Number, Camp_DateCreated, Camp_DateSchedule, Camp_DateLastRun, Camp_DateModified, Camp_FromEmail, Camp_FromName, Camp_GUIN, Camp_ID });
            dataGridViewCampaign.Cursor = System.Windows.Forms.Cursors.Default;
            dataGridViewCampaign.DataSourceFull = null;
            dataGridViewCampaign.DBNavigator = i_DBNavigator1;
            dataGridViewCampaign.DoubleBufferedEnabled = true;
            dataGridViewCampaign.EnableHeadersVisualStyles = false;
            dataGridViewCampaign.I_AutoGenerateColumns = true;
            dataGridViewCampaign.I_ColumnHeadersHeightMinimal = 30;
            dataGridViewCampaign.I_SortColumnAndOrder = "";
            dataGridViewCampaign.IndexStart = 0;
            dataGridViewCampaign.Name = "dataGridViewCampaign";
            dataGridViewCampaign.ReadOnly = true;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewCampaign.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCampaign.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridViewCampaign.SettingsException = null;
            dataGridViewCampaign.SettingsImage = Properties.Resources.GridSaveB16;
            dataGridViewCampaign.SettingsName = "Grid_Campaign";
            dataGridViewCampaign.OnSortChange += dataGridViewCampaign_OnSortChange;
            dataGridViewCampaign.OnInsert += dataGridViewCampaign_OnInsert;
            dataGridViewCampaign.OnEdit += Edit;
            dataGridViewCampaign.OnDelete += Delete;
            dataGridViewCampaign.OnRowsPerPageChanged += dataGridViewCampaign_OnRowsPerPageChanged;
            dataGridViewCampaign.OnRecordCountChanged += dataGridViewCampaign_OnRecordCountChanged;
            dataGridViewCampaign.CellContentClick += dataGridViewCampaign_CellContentClick;
            dataGridViewCampaign.DataBindingComplete += dataGridViewCampaign_DataBindingComplete;
            // 
            // i_DBNavigator1
            // 
            resources.ApplyResources(i_DBNavigator1, "i_DBNavigator1");
            i_DBNavigator1.BackColor = System.Drawing.Color.WhiteSmoke;
            i_DBNavigator1.BackColorButtons = System.Drawing.Color.WhiteSmoke;
            i_DBNavigator1.DataGridView = null;
            i_DBNavigator1.ForeColor = System.Drawing.Color.Black;
            i_DBNavigator1.Name = "i_DBNavigator1";
            i_DBNavigator1.PageCurrent = 1;
            i_DBNavigator1.RecordCurrentNo = 0;
            i_DBNavigator1.RecordTotalCount = 0;
            i_DBNavigator1.RecordViewOnPage = 20;
            i_DBNavigator1.StartRowNoOnCurrentPage = 1;
            i_DBNavigator1.TotalPageDescription = "from {0} pages ";
            i_DBNavigator1.OnPageChange += i_DBNavigator1_OnPageChange;
            // 
            // buttonStart
            // 
            resources.ApplyResources(buttonStart, "buttonStart");
            buttonStart.BackColor = System.Drawing.Color.DarkGray;
            buttonStart.ForeColor = System.Drawing.Color.Black;
            buttonStart.Image = Properties.Resources.Start20;
            buttonStart.Name = "buttonStart";
            buttonStart.UseVisualStyleBackColor = false;
            buttonStart.Click += buttonStart_Click;
            // 
            // buttonNew
            // 
            resources.ApplyResources(buttonNew, "buttonNew");
            buttonNew.BackColor = System.Drawing.Color.DarkGray;
            buttonNew.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonNew.ForeColor = System.Drawing.Color.Black;
            buttonNew.Image = Properties.Resources.NewDocumentW20;
            buttonNew.Name = "buttonNew";
            buttonNew.UseVisualStyleBackColor = false;
            buttonNew.Click += buttonNew_Click;
            // 
            // buttonEdit
            // 
            resources.ApplyResources(buttonEdit, "buttonEdit");
            buttonEdit.BackColor = System.Drawing.Color.DarkGray;
            buttonEdit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonEdit.ForeColor = System.Drawing.Color.Black;
            buttonEdit.Image = Properties.Resources.PencilW20;
            buttonEdit.Name = "buttonEdit";
            buttonEdit.UseVisualStyleBackColor = false;
            buttonEdit.Click += buttonEdit_Click;
            // 
            // buttonDelete
            // 
            resources.ApplyResources(buttonDelete, "buttonDelete");
            buttonDelete.BackColor = System.Drawing.Color.DarkGray;
            buttonDelete.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonDelete.ForeColor = System.Drawing.Color.Black;
            buttonDelete.Image = Properties.Resources.TrashW20;
            buttonDelete.Name = "buttonDelete";
            buttonDelete.UseVisualStyleBackColor = false;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // buttonCopy
            // 
            resources.ApplyResources(buttonCopy, "buttonCopy");
            buttonCopy.BackColor = System.Drawing.Color.DarkGray;
            buttonCopy.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCopy.ForeColor = System.Drawing.Color.Black;
            buttonCopy.Image = Properties.Resources.CopyDocumentW20;
            buttonCopy.Name = "buttonCopy";
            buttonCopy.UseVisualStyleBackColor = false;
            buttonCopy.Click += buttonCopy_Click;
            // 
            // buttonEditCampaignGroup
            // 
            resources.ApplyResources(buttonEditCampaignGroup, "buttonEditCampaignGroup");
            buttonEditCampaignGroup.BackColor = System.Drawing.Color.DarkGray;
            buttonEditCampaignGroup.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonEditCampaignGroup.ForeColor = System.Drawing.Color.Black;
            buttonEditCampaignGroup.Image = Properties.Resources.PencilW16;
            buttonEditCampaignGroup.Name = "buttonEditCampaignGroup";
            buttonEditCampaignGroup.UseVisualStyleBackColor = false;
            buttonEditCampaignGroup.Click += buttonEditCampaignGroup_Click;
            // 
            // labelCampaignGroup
            // 
            resources.ApplyResources(labelCampaignGroup, "labelCampaignGroup");
            labelCampaignGroup.ForeColor = System.Drawing.Color.Black;
            labelCampaignGroup.Name = "labelCampaignGroup";
            // 
            // comboBoxCampaignGroup
            // 
            resources.ApplyResources(comboBoxCampaignGroup, "comboBoxCampaignGroup");
            comboBoxCampaignGroup.BackColor = System.Drawing.Color.White;
            comboBoxCampaignGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxCampaignGroup.ForeColor = System.Drawing.Color.Black;
            comboBoxCampaignGroup.FormattingEnabled = true;
            comboBoxCampaignGroup.Items.AddRange(new object[] { resources.GetString("comboBoxCampaignGroup.Items") });
            comboBoxCampaignGroup.Name = "comboBoxCampaignGroup";
            comboBoxCampaignGroup.SelectedIndexChanged += comboBoxCampaignGroup_SelectedIndexChanged;
            // 
            // labelCampaign
            // 
            resources.ApplyResources(labelCampaign, "labelCampaign");
            labelCampaign.ForeColor = System.Drawing.Color.Black;
            labelCampaign.Name = "labelCampaign";
            // 
            // labelCount
            // 
            resources.ApplyResources(labelCount, "labelCount");
            labelCount.ForeColor = System.Drawing.Color.Black;
            labelCount.Name = "labelCount";
            // 
            // c_FilterPanelBlock
            // 
            resources.ApplyResources(c_FilterPanelBlock, "c_FilterPanelBlock");
            c_FilterPanelBlock.DataGridView = dataGridViewCampaign;
            c_FilterPanelBlock.EmptyConditionName = Properties.Resources.GenderUndefined;
            c_FilterPanelBlock.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            c_FilterPanelBlock.ImageMinus = Properties.Resources.MinusB16;
            c_FilterPanelBlock.ImagePlus = Properties.Resources.PlusB16;
            c_FilterPanelBlock.Name = "c_FilterPanelBlock";
            c_FilterPanelBlock.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.MsSql;
            // 
            // buttonFilterSet
            // 
            resources.ApplyResources(buttonFilterSet, "buttonFilterSet");
            buttonFilterSet.BackColor = System.Drawing.Color.DarkGray;
            buttonFilterSet.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonFilterSet.ForeColor = System.Drawing.Color.Black;
            buttonFilterSet.Image = Properties.Resources.FilterW16;
            buttonFilterSet.Name = "buttonFilterSet";
            buttonFilterSet.UseVisualStyleBackColor = false;
            buttonFilterSet.Click += buttonFilterSet_Click;
            // 
            // panelFilter
            // 
            resources.ApplyResources(panelFilter, "panelFilter");
            panelFilter.Controls.Add(buttonFilterCancel);
            panelFilter.Controls.Add(buttonFilterApply);
            panelFilter.Controls.Add(c_FilterPanelBlock);
            panelFilter.Name = "panelFilter";
            // 
            // buttonFilterCancel
            // 
            resources.ApplyResources(buttonFilterCancel, "buttonFilterCancel");
            buttonFilterCancel.BackColor = System.Drawing.Color.DarkGray;
            buttonFilterCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonFilterCancel.ForeColor = System.Drawing.Color.Black;
            buttonFilterCancel.Image = Properties.Resources.FilterEmptyW16;
            buttonFilterCancel.Name = "buttonFilterCancel";
            buttonFilterCancel.UseVisualStyleBackColor = false;
            buttonFilterCancel.Click += buttonFilterCancel_Click;
            // 
            // buttonFilterApply
            // 
            resources.ApplyResources(buttonFilterApply, "buttonFilterApply");
            buttonFilterApply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonFilterApply.ForeColor = System.Drawing.Color.Black;
            buttonFilterApply.Image = Properties.Resources.FilterW16;
            buttonFilterApply.Name = "buttonFilterApply";
            buttonFilterApply.UseVisualStyleBackColor = true;
            buttonFilterApply.Click += buttonFilterApply_Click;
            // 
            // buttonDefault
            // 
            resources.ApplyResources(buttonDefault, "buttonDefault");
            buttonDefault.BackColor = System.Drawing.Color.DarkGray;
            buttonDefault.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonDefault.ForeColor = System.Drawing.Color.Black;
            buttonDefault.Image = Properties.Resources.NewDocumentW20;
            buttonDefault.Name = "buttonDefault";
            buttonDefault.UseVisualStyleBackColor = false;
            buttonDefault.Click += buttonDefault_Click;
            // 
            // buttonMore
            // 
            resources.ApplyResources(buttonMore, "buttonMore");
            buttonMore.BackColor = System.Drawing.Color.DarkGray;
            buttonMore.ForeColor = System.Drawing.Color.Black;
            buttonMore.Image = Properties.Resources.MenuTriangelW16;
            buttonMore.Name = "buttonMore";
            buttonMore.UseVisualStyleBackColor = false;
            buttonMore.Click += buttonMore_Click;
            // 
            // contextMenuStripMore
            // 
            contextMenuStripMore.BackColor = System.Drawing.Color.DarkGray;
            contextMenuStripMore.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { importWBToolStripMenuItem });
            contextMenuStripMore.Name = "contextMenuStrip1";
            contextMenuStripMore.ShowImageMargin = false;
            resources.ApplyResources(contextMenuStripMore, "contextMenuStripMore");
            contextMenuStripMore.Opening += contextMenuStripMore_Opening;
            // 
            // importWBToolStripMenuItem
            // 
            importWBToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            importWBToolStripMenuItem.Image = Properties.Resources.ImportW20;
            importWBToolStripMenuItem.Name = "importWBToolStripMenuItem";
            resources.ApplyResources(importWBToolStripMenuItem, "importWBToolStripMenuItem");
            importWBToolStripMenuItem.Click += importWBToolStripMenuItem_Click;
            // 
            // CampaignName
            // 
            CampaignName.DataPropertyName = "Camp_Name";
            resources.ApplyResources(CampaignName, "CampaignName");
            CampaignName.Name = "CampaignName";
            CampaignName.ReadOnly = true;
            CampaignName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // RowNum
            // 
            RowNum.DataPropertyName = "RowNum";
            resources.ApplyResources(RowNum, "RowNum");
            RowNum.Name = "RowNum";
            RowNum.ReadOnly = true;
            // 
            // Address_List
            // 
            Address_List.DataPropertyName = "Address_List";
            resources.ApplyResources(Address_List, "Address_List");
            Address_List.Name = "Address_List";
            Address_List.ReadOnly = true;
            // 
            // Camp_Number
            // 
            Camp_Number.DataPropertyName = "Camp_Number";
            resources.ApplyResources(Camp_Number, "Camp_Number");
            Camp_Number.Name = "Camp_Number";
            Camp_Number.ReadOnly = true;
            // 
            // Camp_DateCreated
            // 
            Camp_DateCreated.DataPropertyName = "Camp_DateCreated";
            dataGridViewCellStyle3.Format = "g";
            Camp_DateCreated.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(Camp_DateCreated, "Camp_DateCreated");
            Camp_DateCreated.Name = "Camp_DateCreated";
            Camp_DateCreated.ReadOnly = true;
            // 
            // Camp_DateSchedule
            // 
            Camp_DateSchedule.DataPropertyName = "Camp_DateSchedule";
            dataGridViewCellStyle4.Format = "g";
            Camp_DateSchedule.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(Camp_DateSchedule, "Camp_DateSchedule");
            Camp_DateSchedule.Name = "Camp_DateSchedule";
            Camp_DateSchedule.ReadOnly = true;
            // 
            // Camp_DateLastRun
            // 
            Camp_DateLastRun.DataPropertyName = "Camp_DateLastRun";
            dataGridViewCellStyle5.Format = "g";
            Camp_DateLastRun.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(Camp_DateLastRun, "Camp_DateLastRun");
            Camp_DateLastRun.Name = "Camp_DateLastRun";
            Camp_DateLastRun.ReadOnly = true;
            // 
            // Camp_DateModified
            // 
            Camp_DateModified.DataPropertyName = "Camp_DateModified";
            dataGridViewCellStyle6.Format = "g";
            Camp_DateModified.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(Camp_DateModified, "Camp_DateModified");
            Camp_DateModified.Name = "Camp_DateModified";
            Camp_DateModified.ReadOnly = true;
            // 
            // Camp_FromEmail
            // 
            Camp_FromEmail.DataPropertyName = "Camp_FromEmail";
            resources.ApplyResources(Camp_FromEmail, "Camp_FromEmail");
            Camp_FromEmail.Name = "Camp_FromEmail";
            Camp_FromEmail.ReadOnly = true;
            // 
            // Camp_FromName
            // 
            Camp_FromName.DataPropertyName = "Camp_FromName";
            resources.ApplyResources(Camp_FromName, "Camp_FromName");
            Camp_FromName.Name = "Camp_FromName";
            Camp_FromName.ReadOnly = true;
            // 
            // Camp_GUIN
            // 
            Camp_GUIN.DataPropertyName = "Camp_GUIN";
            resources.ApplyResources(Camp_GUIN, "Camp_GUIN");
            Camp_GUIN.Name = "Camp_GUIN";
            Camp_GUIN.ReadOnly = true;
            // 
            // Camp_ID
            // 
            Camp_ID.DataPropertyName = "Camp_ID";
            resources.ApplyResources(Camp_ID, "Camp_ID");
            Camp_ID.Name = "Camp_ID";
            Camp_ID.ReadOnly = true;
            // 
            // FormCampaign
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.WhiteSmoke;
            Controls.Add(buttonMore);
            Controls.Add(buttonDefault);
            Controls.Add(buttonFilterSet);
            Controls.Add(panelFilter);
            Controls.Add(labelCount);
            Controls.Add(labelCampaign);
            Controls.Add(i_DBNavigator1);
            Controls.Add(buttonEditCampaignGroup);
            Controls.Add(labelCampaignGroup);
            Controls.Add(comboBoxCampaignGroup);
            Controls.Add(buttonCopy);
            Controls.Add(buttonDelete);
            Controls.Add(buttonEdit);
            Controls.Add(buttonStart);
            Controls.Add(buttonNew);
            Controls.Add(dataGridViewCampaign);
            Name = "FormCampaign";
            ReturnFromChildForm += FormCampaign_ReturnFromChildForm;
            ShowFormFirst_IForm += FormCampaign_ShowFormFirst_IForm;
            ResizeEnd_IForm += FormCampaign_ResizeEnd_IForm;
            Activated += FormCampaign_Activated;
            Load += FormCampaign_Load;
            KeyDown += FormCampaign_KeyDown;
            ((System.ComponentModel.ISupportInitialize)dataGridViewCampaign).EndInit();
            panelFilter.ResumeLayout(false);
            contextMenuStripMore.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private I_DataGridView dataGridViewCampaign;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonCopy;
        private System.Windows.Forms.Button buttonEditCampaignGroup;
        private System.Windows.Forms.Label labelCampaignGroup;
        private System.Windows.Forms.ComboBox comboBoxCampaignGroup;
        private I_DBNavigator i_DBNavigator1;
        private System.Windows.Forms.Label labelCampaign;
        private System.Windows.Forms.Label labelCount;
        private UsFilterLib.C_FilterPanel c_FilterPanelBlock;
        private System.Windows.Forms.Button buttonFilterSet;
        private System.Windows.Forms.Panel panelFilter;
        private System.Windows.Forms.Button buttonFilterCancel;
        private System.Windows.Forms.Button buttonFilterApply;
        private System.Windows.Forms.Button buttonDefault;
        private System.Windows.Forms.Button buttonMore;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripMore;
        private System.Windows.Forms.ToolStripMenuItem importWBToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn CampaignName;
        private System.Windows.Forms.DataGridViewTextBoxColumn RowNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn Address_List;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_Number;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_DateCreated;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_DateSchedule;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_DateLastRun;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_DateModified;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_FromEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_FromName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_GUIN;
        private System.Windows.Forms.DataGridViewTextBoxColumn Camp_ID;

    }//end partial class
}

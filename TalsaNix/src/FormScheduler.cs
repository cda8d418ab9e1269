/*
 * Shows two read-only grids that are filled on first show and again on Refresh. The first lists
 * the campaigns that have a schedule time, earliest first; the second lists every row of
 * Table_Computer, ordered by name. RefreshData runs both queries through Program.DataModul into
 * the form's own DataTables and binds them to the grids. Each grid shows only the columns built in
 * InitializeComponent, matched to the query's column names.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Overview of scheduled sending: the campaigns with a schedule time (when due, when last run)
    /// and the computers of Table_Computer, with the one that runs the schedule (C_EmaScheduler).
    /// </summary>
    public class FormScheduler : I_Form
    {
        /// <summary>
        /// These tables live as long as the form and are filled again by each RefreshData, so each
        /// grid is always bound back to the same table object.
        /// </summary>
        private DataTable _tableCampaign = new DataTable();
        private DataTable _tableComputer = new DataTable();

        public FormScheduler()
        {
            InitializeComponent();
            // Without this, binding would add a column for every field of the table beside the
            // ones built in InitializeComponent.
            dataGridViewCampaign.AutoGenerateColumns = false;
            dataGridViewComputer.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Data is loaded on first show rather than in the constructor, after the colour line is
        /// set on panelButtons.
        /// </summary>
        private void FormScheduler_ShowFormFirst_IForm(I_Form form)
        {
            I_FormUtils.SetColorLineOnControl(this, panelButtons);
            RefreshData();
        }

        private void RefreshData()
        {
            try
            {
                Program.DataModul.Fill(_tableCampaign, "Select Camp_Name, Camp_DateSchedule, Camp_DateLastRun From Table_Campaign Where Camp_DateSchedule is not null Order By Camp_DateSchedule");
                Program.DataModul.Fill(_tableComputer, "Select Pc_ComputerName, Pc_SchedulingEnabled, Pc_LastTimeCheck, Pc_TaskName From Table_Computer Order By Pc_ComputerName");
                dataGridViewCampaign.DataSource = _tableCampaign;
                dataGridViewComputer.DataSource = _tableComputer;
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the grids keep their earlier binding; a
                // failing first Fill also skips the second query and both DataSource assignments.
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        /// <summary>
        /// DataPropertyName must match a column of the SELECT in RefreshData exactly, or that
        /// column stays empty; e.g. "Camp_Name" gives a column named "ColumnCamp_Name".
        /// </summary>
        private static DataGridViewTextBoxColumn NewColumn(string dataPropertyName, string headerText)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = dataPropertyName;
            column.HeaderText = headerText;
            column.Name = "Column" + dataPropertyName;
            return column;
        }

        private static void SetGrid(DataGridView grid)
        {
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = System.Drawing.Color.White;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.labelCampaign = new System.Windows.Forms.Label();
            this.dataGridViewCampaign = new System.Windows.Forms.DataGridView();
            this.labelComputer = new System.Windows.Forms.Label();
            this.dataGridViewComputer = new System.Windows.Forms.DataGridView();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCampaign)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewComputer)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.dataGridViewCampaign);
            this.splitContainer.Panel1.Controls.Add(this.labelCampaign);
            this.splitContainer.Panel2.Controls.Add(this.dataGridViewComputer);
            this.splitContainer.Panel2.Controls.Add(this.labelComputer);
            this.splitContainer.Size = new System.Drawing.Size(600, 355);
            this.splitContainer.SplitterDistance = 200;
            this.splitContainer.TabIndex = 0;
            // 
            // labelCampaign
            // 
            this.labelCampaign.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCampaign.Name = "labelCampaign";
            this.labelCampaign.Size = new System.Drawing.Size(600, 20);
            this.labelCampaign.Text = "Scheduled campaigns";
            // 
            // dataGridViewCampaign
            // 
            SetGrid(this.dataGridViewCampaign);
            this.dataGridViewCampaign.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            NewColumn("Camp_Name", "Campaign"),
            NewColumn("Camp_DateSchedule", "Scheduled"),
            NewColumn("Camp_DateLastRun", "Last run")});
            this.dataGridViewCampaign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewCampaign.Name = "dataGridViewCampaign";
            this.dataGridViewCampaign.TabIndex = 0;
            // 
            // labelComputer
            // 
            this.labelComputer.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelComputer.Name = "labelComputer";
            this.labelComputer.Size = new System.Drawing.Size(600, 20);
            this.labelComputer.Text = "Computers";
            // 
            // dataGridViewComputer
            // 
            SetGrid(this.dataGridViewComputer);
            this.dataGridViewComputer.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            NewColumn("Pc_ComputerName", "Computer"),
            NewColumn("Pc_SchedulingEnabled", "Scheduling since"),
            NewColumn("Pc_LastTimeCheck", "Last check"),
            NewColumn("Pc_TaskName", "Running task")});
            this.dataGridViewComputer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewComputer.Name = "dataGridViewComputer";
            this.dataGridViewComputer.TabIndex = 1;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonRefresh);
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(600, 45);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRefresh.Location = new System.Drawing.Point(8, 8);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(92, 30);
            this.buttonRefresh.TabIndex = 2;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonClose.Location = new System.Drawing.Point(500, 8);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(92, 30);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FormScheduler
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelButtons);
            this.Name = "FormScheduler";
            this.Text = "Scheduler";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormScheduler_ShowFormFirst_IForm);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCampaign)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewComputer)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private SplitContainer splitContainer;
        private Label labelCampaign;
        private DataGridView dataGridViewCampaign;
        private Label labelComputer;
        private DataGridView dataGridViewComputer;
        private Panel panelButtons;
        private Button buttonRefresh;
        private Button buttonClose;
    }
}

/*
 * Lists the campaign groups in a grid bound to the main form's campaign group binding source and
 * opens the group edit form for new and edited rows. Every change action first checks the campaign
 * edit right. LoadData refills the group data set on first show, after a child form returns and
 * after a delete. A delete also writes the removal to the database and moves the group's campaigns
 * to group -1.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// The campaign groups, bound to the main form's campaign group binding source, with new,
    /// edit and delete.
    /// </summary>
    public class FormCampaignGroup : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormCampaignGroup()
        {
            try
            {
                InitializeComponent();
                I_FormUtils.SetColorLineOnControl(this, null);
                // Set before LoadData binds the grid, so it shows only the two designed columns,
                // bound to CampG_Name and CampG_Smtp.
                dataGridViewGroup.AutoGenerateColumns = false;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void LoadData()
        {
            try
            {
                // Refills the shared data set and rebinds the grid each time it runs.
                Program.FormMain.DataModulCampaign.FillCampaignGroup(Program.DataModul.DbConnection, Program.FormMain.c_DataSetCampaignGroup);
                dataGridViewGroup.DataSource = Program.FormMain.bindingSourceCampaignGroup;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.CampaignEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            try
            {
                // Calls the main form's AddingNew handler directly, so whatever that handler
                // prepares for the new group is in place before the edit form opens in Insert
                // state.
                Program.FormMain.bindingSourceCampaignGroup_AddingNew(Program.FormMain.bindingSourceCampaignGroup, new System.ComponentModel.AddingNewEventArgs());
                I_FormUtils.ShowForm(formTypeIndex.CampaignGroupEdit, formOpenState.Insert, this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.CampaignEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            // Nothing opens when there is no current group.
            if (Program.FormMain.bindingSourceCampaignGroup.Current != null)
            {
                I_FormUtils.ShowForm(formTypeIndex.CampaignGroupEdit, formOpenState.Edit, this);
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.CampaignEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            DataRowView current = Program.FormMain.bindingSourceCampaignGroup.Current as DataRowView;
            // Stops when there is no current row or the user declines the confirmation.
            if (current == null || !I_Functions.DeleteRecordConfirmation())
            {
                return;
            }

            try
            {
                // The ID is read before RemoveCurrent, after which the row is no longer current.
                int groupId = Convert.ToInt32(current["CampG_ID"]);
                Program.FormMain.bindingSourceCampaignGroup.RemoveCurrent();
                // The deletion is written to the database before the campaigns are reassigned. If
                // the update below throws, the group stays deleted and the error is shown.
                Program.DataModul.Update(Program.FormMain.c_DataSetCampaignGroup.Tables["Table_CampaignGroup"]);

                // The campaigns of the deleted group become unassigned (-1), so the campaign list
                // still shows them.
                DbConnection connection = Program.DataModul.DbConnection;
                // Opened only if closed; it is left open afterwards.
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                // The group ID is passed as a parameter. Example: deleting group 7 sets
                // Camp_GroupId to -1 for every campaign that had 7.
                using (DbCommand command = C_DataModul.CreateDbCommand("UPDATE Table_Campaign SET Camp_GroupId = -1 WHERE Camp_GroupId = @GroupId", connection))
                {
                    command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@GroupId", groupId));
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // Runs after success or failure, so the grid is reloaded from the database either way.
            LoadData();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormCampaignGroup_ShowFormFirst_IForm(I_Form form)
        {
            LoadData();
            dataGridViewGroup.Focus();
        }

        /// <summary>
        /// Reloads after the group edit form closes, so new or changed groups appear.
        /// </summary>
        private void FormCampaignGroup_ReturnFromChildForm(I_Form form)
        {
            LoadData();
        }

        private void dataGridViewGroup_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row, so a double-click there does nothing. Any other row
            // goes through the edit handler, rights check included.
            if (e.RowIndex >= 0)
            {
                buttonEdit_Click(sender, e);
            }
        }

        private void FormCampaignGroup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the button row and a read-only, single-select, full-row grid that users cannot
        /// add rows to or delete rows from. The first-show, child-return and key handlers are also
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.dataGridViewGroup = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSmtp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroup)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonNew
            // 
            this.buttonNew.ForeColor = System.Drawing.Color.White;
            this.buttonNew.Image = global::TalsaNix.Properties.Resources.NewDocumentW20;
            this.buttonNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonNew.Location = new System.Drawing.Point(12, 12);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(100, 30);
            this.buttonNew.Text = "New";
            this.buttonNew.UseVisualStyleBackColor = false;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonEdit
            // 
            this.buttonEdit.ForeColor = System.Drawing.Color.White;
            this.buttonEdit.Image = global::TalsaNix.Properties.Resources.PencilW20;
            this.buttonEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEdit.Location = new System.Drawing.Point(118, 12);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(100, 30);
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.UseVisualStyleBackColor = false;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.ForeColor = System.Drawing.Color.White;
            this.buttonDelete.Image = global::TalsaNix.Properties.Resources.TrashW20;
            this.buttonDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDelete.Location = new System.Drawing.Point(224, 12);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(100, 30);
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = false;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonClose.Location = new System.Drawing.Point(628, 12);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(100, 30);
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // dataGridViewGroup
            // 
            this.dataGridViewGroup.AllowUserToAddRows = false;
            this.dataGridViewGroup.AllowUserToDeleteRows = false;
            this.dataGridViewGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewGroup.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewGroup.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnSmtp});
            this.dataGridViewGroup.Location = new System.Drawing.Point(12, 52);
            this.dataGridViewGroup.MultiSelect = false;
            this.dataGridViewGroup.Name = "dataGridViewGroup";
            this.dataGridViewGroup.ReadOnly = true;
            this.dataGridViewGroup.RowHeadersVisible = false;
            this.dataGridViewGroup.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewGroup.Size = new System.Drawing.Size(716, 396);
            this.dataGridViewGroup.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGroup_CellDoubleClick);
            // 
            // ColumnName
            // 
            this.ColumnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnName.DataPropertyName = "CampG_Name";
            this.ColumnName.HeaderText = "Campaign group";
            this.ColumnName.Name = "ColumnName";
            // 
            // ColumnSmtp
            // 
            this.ColumnSmtp.DataPropertyName = "CampG_Smtp";
            this.ColumnSmtp.HeaderText = "SMTP server";
            this.ColumnSmtp.Name = "ColumnSmtp";
            this.ColumnSmtp.Width = 200;
            // 
            // FormCampaignGroup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.dataGridViewGroup);
            this.Name = "FormCampaignGroup";
            this.Text = "Campaign groups";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormCampaignGroup_ShowFormFirst_IForm);
            this.ReturnFromChildForm += new TalsaNix.I_Form.ReturnFromChildFormHandler(this.FormCampaignGroup_ReturnFromChildForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormCampaignGroup_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGroup)).EndInit();
            this.ResumeLayout(false);
        }

        private Button buttonNew;
        private Button buttonEdit;
        private Button buttonDelete;
        private Button buttonClose;
        private DataGridView dataGridViewGroup;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn ColumnSmtp;
    }
}

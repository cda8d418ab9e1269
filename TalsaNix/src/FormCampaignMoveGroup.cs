/*
 * Offers every campaign group, plus an entry for no group, and moves the campaign selected in the
 * parent FormCampaign into the chosen one. On first show, the main form's group data set is
 * refilled from the database and turned into name and id pairs for the combo. Move writes the
 * chosen id straight into Table_Campaign's Camp_GroupId for the campaign's GUIN, opening the
 * shared connection if it is closed. No data set is changed here; success is reported through
 * DialogResult OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Moves the campaign selected in the campaign form (its CurrentRowGuin) into another campaign
    /// group, or out of every group (-1).
    /// </summary>
    public class FormCampaignMoveGroup : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormCampaignMoveGroup()
        {
            InitializeComponent();
        }

        private void FormCampaignMoveGroup_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                I_FormUtils.SetColorLineOnControl(this, panelCenter);

                // Refilled before the rows are read, so the list matches the database rather than
                // an older copy.
                Program.FormMain.DataModulCampaign.FillCampaignGroup(Program.DataModul.DbConnection, Program.FormMain.c_DataSetCampaignGroup);

                // -1 is the id of "no group", as FormCampaign stores it for a new campaign.
                List<KeyValuePair<string, int>> groups = new List<KeyValuePair<string, int>>();
                // Added first, so "no group" is the entry selected when the list opens.
                groups.Add(new KeyValuePair<string, int>(Properties.Resources.AllUnassignedCampaigns, -1));
                foreach (DataRow row in Program.FormMain.c_DataSetCampaignGroup.Tables["Table_CampaignGroup"].Rows)
                {
                    // A row with CampG_ID 7 and name "News" becomes the pair ("News", 7), shown as
                    // News with value 7.
                    groups.Add(new KeyValuePair<string, int>(C_Functions.GetFieldValueString(row, "CampG_Name"), Convert.ToInt32(row["CampG_ID"])));
                }
                comboBoxGroup.DisplayMember = "Key";
                comboBoxGroup.ValueMember = "Value";
                comboBoxGroup.DataSource = groups;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonMove_Click(object sender, EventArgs e)
        {
            try
            {
                DbConnection connection = Program.DataModul.DbConnection;
                // The connection is opened only when closed and is left open afterwards.
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                using (DbCommand command = C_DataModul.CreateDbCommand("UPDATE Table_Campaign SET Camp_GroupId = @GroupId WHERE Camp_GUIN = @Camp_GUIN", connection))
                {
                    // SelectedValue is the int Value of the chosen pair; choosing -1 takes the
                    // campaign out of every group.
                    command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@GroupId", (int)comboBoxGroup.SelectedValue));
                    // The parent must be a FormCampaign; its CurrentRowGuin picks the one campaign
                    // row to update.
                    command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Camp_GUIN", (ParentI_Form as FormCampaign).CurrentRowGuin));
                    command.ExecuteNonQuery();
                }

                // Set only after the UPDATE ran; an exception leaves the dialog open.
                this.DialogResult = DialogResult.OK;
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormCampaignMoveGroup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormCampaignMoveGroup_Resize(object sender, EventArgs e)
        {
            I_FormUtils.PanelHorizontalCenter(this, panelCenter);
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
        /// AcceptButton makes Enter run Move.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCenter = new System.Windows.Forms.Panel();
            this.labelGroup = new System.Windows.Forms.Label();
            this.comboBoxGroup = new System.Windows.Forms.ComboBox();
            this.buttonMove = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelGroup
            // 
            this.labelGroup.AutoSize = true;
            this.labelGroup.ForeColor = System.Drawing.Color.Black;
            this.labelGroup.Location = new System.Drawing.Point(20, 23);
            this.labelGroup.Name = "labelGroup";
            this.labelGroup.Text = "Move to group:";
            // 
            // comboBoxGroup
            // 
            this.comboBoxGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGroup.Location = new System.Drawing.Point(130, 20);
            this.comboBoxGroup.Name = "comboBoxGroup";
            this.comboBoxGroup.Size = new System.Drawing.Size(290, 21);
            // 
            // buttonMove
            // 
            this.buttonMove.ForeColor = System.Drawing.Color.Black;
            this.buttonMove.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonMove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonMove.Location = new System.Drawing.Point(200, 60);
            this.buttonMove.Name = "buttonMove";
            this.buttonMove.Size = new System.Drawing.Size(105, 30);
            this.buttonMove.Text = "Move";
            this.buttonMove.Click += new System.EventHandler(this.buttonMove_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(315, 60);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelGroup);
            this.panelCenter.Controls.Add(this.comboBoxGroup);
            this.panelCenter.Controls.Add(this.buttonMove);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 100);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 110);
            // 
            // FormCampaignMoveGroup
            // 
            this.AcceptButton = this.buttonMove;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormCampaignMoveGroup";
            this.Text = "Move to another group";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormCampaignMoveGroup_ShowFormFirst_IForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormCampaignMoveGroup_KeyDown);
            this.Resize += new System.EventHandler(this.FormCampaignMoveGroup_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelGroup;
        private ComboBox comboBoxGroup;
        private Button buttonMove;
        private Button buttonCancel;
    }
}

/*
 * Edits the campaign group that is current in the main form's binding source. The name box is
 * bound straight to that row, and the SMTP choice is loaded into the combo box when the form is
 * first shown. Save checks the user's right, an empty name and a name used by another group; it
 * then writes CampG_Smtp, ends the edit and updates the table through Program.DataModul. Closing
 * cancels the edit and rejects the table's changes, so only what Save stored survives.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Edit dialog for the current campaign group: its name and the SMTP server its campaigns are
    /// sent through (CampG_Smtp, the key of a stored SMTP setting; "*" is the default one).
    /// </summary>
    public class FormCampaignGroupEdit : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormCampaignGroupEdit()
        {
            InitializeComponent();

            buttonSave.BackColor = I_FormUtils.topForm.ColorLine;
            // OnPropertyChanged writes each keystroke into the row at once, which is why closing
            // has to cancel the edit.
            textBoxName.DataBindings.Add("Text", Program.FormMain.bindingSourceCampaignGroup, "CampG_Name", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void FormCampaignGroupEdit_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                I_FormUtils.SetColorLineOnControl(this, panelCenter);

                Program.Options.GetSmtpServerList();
                // The combo box shows each entry's Key and returns its Value, which is what
                // CampG_Smtp stores.
                comboBoxSmtp.DisplayMember = "Key";
                comboBoxSmtp.ValueMember = "Value";
                comboBoxSmtp.DataSource = new BindingSource(Program.Options.SmtpServerList, null);

                string smtp = C_Functions.GetFieldValueString(Program.FormMain.bindingSourceCampaignGroup.Current as DataRowView, "CampG_Smtp");
                // A group with a null or empty CampG_Smtp shows the default "*" entry.
                comboBoxSmtp.SelectedValue = string.IsNullOrEmpty(smtp) ? "*" : smtp;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // This runs even when loading the server list failed, so the name can still be edited.
            textBoxName.Focus();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // The right is checked first, so a user without it sees no validation messages.
            if (!Program.Options.UserRights.CampaignEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            // A name of only spaces is rejected, but the name is compared and saved untrimmed, so
            // " Sales" and "Sales" count as different names.
            if (string.IsNullOrEmpty(textBoxName.Text.Trim()))
            {
                I_MessageBox.Show(Resources.CampaignGroupNameIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // A name may stand only once, so the groups can be told apart in the campaign list.
            DataRowView current = Program.FormMain.bindingSourceCampaignGroup.Current as DataRowView;
            foreach (DataRowView other in Program.FormMain.bindingSourceCampaignGroup)
            {
                // The comparison is case-sensitive: "Sales" and "sales" both pass.
                if (other.Row != current.Row && C_Functions.GetFieldValueString(other, "CampG_Name") == textBoxName.Text)
                {
                    I_MessageBox.Show(Resources.CampaignGroupNameExists, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

            try
            {
                DataRowView row = Program.FormMain.bindingSourceCampaignGroup.Current as DataRowView;
                // With nothing selected, the default "*" server is saved.
                row["CampG_Smtp"] = comboBoxSmtp.SelectedValue == null ? "*" : comboBoxSmtp.SelectedValue.ToString();
                // EndEdit commits the bound name into the row before the table is written.
                Program.FormMain.bindingSourceCampaignGroup.EndEdit();
                Program.DataModul.Update(Program.FormMain.c_DataSetCampaignGroup.Tables["Table_CampaignGroup"]);

                // DialogResult is set before closing so the parent can tell a save from a cancel.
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

        private void FormCampaignGroupEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Whatever was not saved is dropped, also a new group that was never saved, before the
            // parent reloads the groups.
            try
            {
                Program.FormMain.bindingSourceCampaignGroup.CancelEdit();
                // RejectChanges acts on the whole table, not only the current row.
                Program.FormMain.c_DataSetCampaignGroup.Tables["Table_CampaignGroup"].RejectChanges();
            }
            catch
            {
            }
        }

        private void FormCampaignGroupEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormCampaignGroupEdit_Resize(object sender, EventArgs e)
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

        private void InitializeComponent()
        {
            this.panelCenter = new System.Windows.Forms.Panel();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelSmtp = new System.Windows.Forms.Label();
            this.comboBoxSmtp = new System.Windows.Forms.ComboBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.ForeColor = System.Drawing.Color.Black;
            this.labelName.Location = new System.Drawing.Point(20, 23);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Campaign group:";
            // 
            // textBoxName
            // 
            this.textBoxName.ForeColor = System.Drawing.Color.Black;
            this.textBoxName.Location = new System.Drawing.Point(130, 20);
            this.textBoxName.MaxLength = 100;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(290, 20);
            // 
            // labelSmtp
            // 
            this.labelSmtp.AutoSize = true;
            this.labelSmtp.ForeColor = System.Drawing.Color.Black;
            this.labelSmtp.Location = new System.Drawing.Point(20, 58);
            this.labelSmtp.Name = "labelSmtp";
            this.labelSmtp.Text = "SMTP server:";
            // 
            // comboBoxSmtp
            // 
            this.comboBoxSmtp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSmtp.Location = new System.Drawing.Point(130, 55);
            this.comboBoxSmtp.Name = "comboBoxSmtp";
            this.comboBoxSmtp.Size = new System.Drawing.Size(290, 21);
            // 
            // buttonSave
            // 
            this.buttonSave.ForeColor = System.Drawing.Color.Black;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(200, 95);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(105, 30);
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(315, 95);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelName);
            this.panelCenter.Controls.Add(this.textBoxName);
            this.panelCenter.Controls.Add(this.labelSmtp);
            this.panelCenter.Controls.Add(this.comboBoxSmtp);
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 100);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 145);
            // 
            // FormCampaignGroupEdit
            // 
            this.AcceptButton = this.buttonSave;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormCampaignGroupEdit";
            this.Text = "Campaign group";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormCampaignGroupEdit_ShowFormFirst_IForm);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCampaignGroupEdit_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormCampaignGroupEdit_KeyDown);
            this.Resize += new System.EventHandler(this.FormCampaignGroupEdit_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelSmtp;
        private ComboBox comboBoxSmtp;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

/*
 * Edits one block list row in place: the current row of the main form's block list binding source.
 * The fields are filled from that row when the form is first shown. Save checks the user's rights,
 * validates the input, writes into the row, commits the edit and pushes the whole block list table
 * to the database. Every close, including one after a successful save, cancels any pending edit
 * and rejects the changes the table still holds.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Edit dialog for one block list entry, the current row of the main form's block list
    /// binding source: an email address, or a whole domain when Block_Domain is set.
    /// </summary>
    public class FormBlockListEdit : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormBlockListEdit()
        {
            InitializeComponent();

            // The save button takes its colour from the top form's line colour, so it matches the
            // rest of the application.
            buttonSave.BackColor = I_FormUtils.topForm.ColorLine;
        }

        /// <summary>
        /// Read fresh from the main form on every access. It is null when the binding source has no
        /// current item or the item is not a DataRowView.
        /// </summary>
        private DataRowView CurrentRow
        {
            get { return Program.FormMain.bindingSourceBlockList.Current as DataRowView; }
        }

        private void FormBlockListEdit_ShowFormFirst_IForm(I_Form form)
        {
            I_FormUtils.SetColorLineOnControl(this, this.panelCenter);

            if (CurrentRow != null)
            {
                textBoxAddress.Text = C_Functions.GetFieldValueString(CurrentRow, "Block_Address");
                // Block_Domain is a SMALLINT, so it is read and written as a number, not bound to
                // the check box.
                checkBoxDomain.Checked = CurrentRow["Block_Domain"] != DBNull.Value && Convert.ToInt32(CurrentRow["Block_Domain"]) != 0;
            }
            textBoxAddress.Focus();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Rights are checked before any validation. A user without them gets the restriction
            // dialog, and the form stays open.
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            // Only a successful save sets OK and closes; a failed validation or an exception
            // leaves the dialog open for correction.
            if (Save())
            {
                this.DialogResult = DialogResult.OK;
                I_FormUtils.CloseForm(this);
            }
        }

        private bool Save()
        {
            try
            {
                string address = textBoxAddress.Text.Trim();
                if (string.IsNullOrEmpty(address))
                {
                    I_MessageBox.Show(Resources.EmailAddressRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                // A domain entry holds only the part after @, so it is not checked as an address.
                if (!checkBoxDomain.Checked && !I_Functions.isEmailAddress(address))
                {
                    I_MessageBox.Show(Resources.WrongEmailFormat, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                DataRowView row = CurrentRow;
                row["Block_Address"] = address;
                // Stored as 1 or 0, which matches the nonzero test used when loading.
                row["Block_Domain"] = checkBoxDomain.Checked ? 1 : 0;
                // EndEdit commits the pending values into the underlying DataRow so that Update
                // sees them.
                Program.FormMain.bindingSourceBlockList.EndEdit();

                Program.DataModul.Update(Program.FormMain.c_DataSetBlockList.Tables["Table_BlockList"]);
                return true;
            }
            catch (Exception ex)
            {
                // The error is shown and false keeps the dialog open; the unsaved edit is dropped
                // later by FormClosing.
                C_Exception.ShowException(ex, true);
                return false;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            I_FormUtils.CloseForm(this);
        }

        private void FormBlockListEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Whatever was not saved is dropped, also a new row that was never saved, before the
            // parent reloads the list.
            try
            {
                Program.FormMain.bindingSourceBlockList.CancelEdit();
                Program.FormMain.c_DataSetBlockList.Tables["Table_BlockList"].RejectChanges();
            }
            catch
            {
            }
        }

        private void FormBlockListEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes without setting DialogResult, and FormClosing still rejects the edit.
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormBlockListEdit_Resize(object sender, EventArgs e)
        {
            // Keeps the panel horizontally centred when the form is resized.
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
            this.labelAddress = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.checkBoxDomain = new System.Windows.Forms.CheckBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.ForeColor = System.Drawing.Color.Black;
            this.labelAddress.Location = new System.Drawing.Point(20, 20);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Text = "Email address or domain:";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.ForeColor = System.Drawing.Color.Black;
            this.textBoxAddress.Location = new System.Drawing.Point(20, 40);
            this.textBoxAddress.MaxLength = 110;
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(400, 20);
            // 
            // checkBoxDomain
            // 
            this.checkBoxDomain.AutoSize = true;
            this.checkBoxDomain.ForeColor = System.Drawing.Color.Black;
            this.checkBoxDomain.Location = new System.Drawing.Point(20, 70);
            this.checkBoxDomain.Name = "checkBoxDomain";
            this.checkBoxDomain.Text = "Block the whole domain";
            // 
            // buttonSave
            // 
            this.buttonSave.ForeColor = System.Drawing.Color.Black;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(200, 110);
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
            this.buttonCancel.Location = new System.Drawing.Point(315, 110);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelAddress);
            this.panelCenter.Controls.Add(this.textBoxAddress);
            this.panelCenter.Controls.Add(this.checkBoxDomain);
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 100);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 160);
            // 
            // FormBlockListEdit
            // 
            this.AcceptButton = this.buttonSave;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormBlockListEdit";
            this.Text = "Block list entry";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormBlockListEdit_ShowFormFirst_IForm);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBlockListEdit_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBlockListEdit_KeyDown);
            this.Resize += new System.EventHandler(this.FormBlockListEdit_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelAddress;
        private TextBox textBoxAddress;
        private CheckBox checkBoxDomain;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

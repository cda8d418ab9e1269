/*
 * Lets the user write one text into one chosen text column of every subscriber address on the
 * address form's current list, or only of those its applied filter selects. The constructor fills
 * the field choice from the subscriber table's string columns. When the form is first shown, the
 * list name and filter state are read from the parent address form. The run button checks edit
 * rights, asks for confirmation and hands list, filter, column name and text to
 * C_DataModulSubscriber.SubscriberMassFieldChange. On success it reloads the parent's addresses
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Writes one value into one text field of every address of the list shown in the address
    /// form, or of the addresses its filter selects.
    /// </summary>
    public class FormAddressMassChange : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormAddressMassChange()
        {
            try
            {
                InitializeComponent();

                // The text fields of a subscriber, shown without the "Subs_" prefix. The address
                // itself is the key of a subscriber and is not offered.
                Dictionary<string, string> fields = new Dictionary<string, string>();
                // Only the columns of the returned table are read, to decide which fields the user
                // may choose.
                foreach (DataColumn column in C_DataModulSubscriber.CreateSubscriberDataTable(false).Columns)
                {
                    if (column.DataType == typeof(string) && column.ColumnName.StartsWith("Subs_", StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(column.ColumnName, "Subs_Email", StringComparison.OrdinalIgnoreCase))
                    {
                        // The key is the column name without its first five characters, so
                        // "Subs_City" would be shown as "City", while the value keeps the full
                        // column name that is later passed to the update; a second column giving
                        // the same key would make Add throw, which the catch below reports.
                        fields.Add(column.ColumnName.Substring(5), column.ColumnName);
                    }
                }
                comboBoxField.DisplayMember = "Key";
                comboBoxField.ValueMember = "Value";
                // A BindingSource over the dictionary lets the combo show each pair's Key and
                // return its Value as SelectedValue.
                comboBoxField.DataSource = new BindingSource(fields, null);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void FormAddressMassChange_ShowFormFirst_IForm(I_Form form)
        {
            I_FormUtils.SetColorLineOnControl(this, panelCenter);

            FormAddress parent = ParentI_Form as FormAddress;
            if (parent != null)
            {
                labelListValue.Text = parent.comboBoxSubscriberList.Text;
                // The filter option is offered only when the address form has an applied,
                // non-empty filter, and is then preselected; otherwise the change covers the whole
                // list.
                checkBoxFilter.Enabled = parent.Filtered && !string.IsNullOrEmpty(parent.Filter);
                checkBoxFilter.Checked = checkBoxFilter.Enabled;
            }
            textBoxValue.Focus();
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            // Rights are checked before anything else, so a user without address edit rights gets
            // the restriction dialog and is never asked to confirm.
            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            try
            {
                FormAddress parent = ParentI_Form as FormAddress;
                // A null filter is passed whenever the box is unchecked, which is always the case
                // when the parent had no usable filter.
                string filter = checkBoxFilter.Checked ? parent.Filter : null;

                if (I_MessageBox.Show(Resources.SaveData, Resources.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                Cursor = Cursors.WaitCursor;
                // The column name comes from the combo's Value and the text is written as typed,
                // an empty box included.
                if (!C_DataModulSubscriber.SubscriberMassFieldChange(parent.selectedSubscriberListGuin, filter, comboBoxField.SelectedValue.ToString(), textBoxValue.Text))
                {
                    I_MessageBox.Show(string.Format(Resources.sqlError, comboBoxField.Text), Resources.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The parent's addresses are reloaded before this form closes so they show the new
                // values; after a failed update neither happens and the form stays open.
                parent.LoadDataSubscriber();
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                // Runs on every path, the early return after the error message included, so the
                // wait cursor is always reset.
                Cursor = Cursors.Default;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormAddressMassChange_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormAddressMassChange_Resize(object sender, EventArgs e)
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
            this.labelList = new System.Windows.Forms.Label();
            this.labelListValue = new System.Windows.Forms.Label();
            this.checkBoxFilter = new System.Windows.Forms.CheckBox();
            this.labelField = new System.Windows.Forms.Label();
            this.comboBoxField = new System.Windows.Forms.ComboBox();
            this.labelValue = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelList
            // 
            this.labelList.AutoSize = true;
            this.labelList.ForeColor = System.Drawing.Color.Black;
            this.labelList.Location = new System.Drawing.Point(20, 20);
            this.labelList.Name = "labelList";
            this.labelList.Text = "Address list:";
            // 
            // labelListValue
            // 
            this.labelListValue.AutoSize = true;
            this.labelListValue.ForeColor = System.Drawing.Color.Black;
            this.labelListValue.Location = new System.Drawing.Point(130, 20);
            this.labelListValue.Name = "labelListValue";
            // 
            // checkBoxFilter
            // 
            this.checkBoxFilter.AutoSize = true;
            this.checkBoxFilter.ForeColor = System.Drawing.Color.Black;
            this.checkBoxFilter.Location = new System.Drawing.Point(130, 45);
            this.checkBoxFilter.Name = "checkBoxFilter";
            this.checkBoxFilter.Text = "Only addresses matching the applied filter";
            // 
            // labelField
            // 
            this.labelField.AutoSize = true;
            this.labelField.ForeColor = System.Drawing.Color.Black;
            this.labelField.Location = new System.Drawing.Point(20, 78);
            this.labelField.Name = "labelField";
            this.labelField.Text = "Field:";
            // 
            // comboBoxField
            // 
            this.comboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxField.Location = new System.Drawing.Point(130, 75);
            this.comboBoxField.Name = "comboBoxField";
            this.comboBoxField.Size = new System.Drawing.Size(290, 21);
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.ForeColor = System.Drawing.Color.Black;
            this.labelValue.Location = new System.Drawing.Point(20, 110);
            this.labelValue.Name = "labelValue";
            this.labelValue.Text = "New value:";
            // 
            // textBoxValue
            // 
            this.textBoxValue.ForeColor = System.Drawing.Color.Black;
            this.textBoxValue.Location = new System.Drawing.Point(130, 107);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(290, 20);
            // 
            // buttonRun
            // 
            this.buttonRun.ForeColor = System.Drawing.Color.Black;
            this.buttonRun.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonRun.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRun.Location = new System.Drawing.Point(200, 145);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(105, 30);
            this.buttonRun.Text = "Change";
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(315, 145);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelList);
            this.panelCenter.Controls.Add(this.labelListValue);
            this.panelCenter.Controls.Add(this.checkBoxFilter);
            this.panelCenter.Controls.Add(this.labelField);
            this.panelCenter.Controls.Add(this.comboBoxField);
            this.panelCenter.Controls.Add(this.labelValue);
            this.panelCenter.Controls.Add(this.textBoxValue);
            this.panelCenter.Controls.Add(this.buttonRun);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 100);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 190);
            // 
            // FormAddressMassChange
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormAddressMassChange";
            this.Text = "Mass change of a field";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormAddressMassChange_ShowFormFirst_IForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAddressMassChange_KeyDown);
            this.Resize += new System.EventHandler(this.FormAddressMassChange_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelList;
        private Label labelListValue;
        private CheckBox checkBoxFilter;
        private Label labelField;
        private ComboBox comboBoxField;
        private Label labelValue;
        private TextBox textBoxValue;
        private Button buttonRun;
        private Button buttonCancel;
    }
}

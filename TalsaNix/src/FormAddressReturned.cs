/*
 * Acts on the addresses of one chosen list whose return count is above a chosen number: it either
 * sets their count to a new value or removes them from the list. When the form is first shown, all
 * lists are loaded into a combo and the address form's current list is preselected. Only then is
 * _eventReady set, so that CountInfo can start showing a live count of matching addresses whenever
 * the list or threshold changes. The run button checks rights and selection and calls the
 * C_DataModulSubscriber update or delete method with the same list and threshold. On success it
 * reloads the parent's addresses and closes.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Handles the addresses of one list whose messages came back more often than a given count
    /// (Subs_ReturnCount): their count is set to a new value, or they are removed from the list.
    /// </summary>
    public class FormAddressReturned : I_Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Stays false until the list combo is filled and preselected, because setting its
        /// DataSource and SelectedValue raises SelectedIndexChanged, which would otherwise run
        /// CountInfo during setup.
        /// </summary>
        private bool _eventReady = false;

        public FormAddressReturned()
        {
            InitializeComponent();
        }

        private void FormAddressReturned_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                I_FormUtils.SetColorLineOnControl(this, panelCenter);

                DataTable tableList = new DataTable("Table_SubscriberList");
                Program.DataModul.Fill(tableList, "SELECT SubsL_GUIN, SubsL_Name FROM Table_SubscriberList ORDER BY SubsL_Name");
                comboBoxList.DisplayMember = "SubsL_Name";
                comboBoxList.ValueMember = "SubsL_GUIN";
                comboBoxList.DataSource = tableList;

                // The list shown in the address form is preselected.
                FormAddress parent = ParentI_Form as FormAddress;
                if (parent != null && parent.selectedSubscriberListGuin != 0)
                {
                    comboBoxList.SelectedValue = parent.selectedSubscriberListGuin;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // Set after the try block, so counting is enabled even when loading the lists failed;
            // the single CountInfo call then shows the count for the initial selection.
            _eventReady = true;
            CountInfo();
        }

        private long SelectedListGuin
        {
            // 0 stands for no selection; buttonRun_Click refuses to run with it.
            get { return comboBoxList.SelectedValue == null ? 0 : Convert.ToInt64(comboBoxList.SelectedValue); }
        }

        /// <summary>
        /// Shows how many addresses of the list the action would touch.
        /// </summary>
        private void CountInfo()
        {
            if (!_eventReady)
                return;
            try
            {
                DbConnection connection = Program.DataModul.DbConnection;
                // The shared connection is opened only if it is closed, and this method leaves it
                // open.
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                // Counts only addresses bound to the chosen list whose return count is strictly
                // greater than the threshold: with the default of 3, an address returned 4 times
                // is counted and one returned 3 times is not.
                using (DbCommand command = C_DataModul.CreateDbCommand("SELECT Count(*) FROM Table_Subscriber S, Table_SubscriberBind B " +
                    "WHERE B.SubsB_Subscriber_GUIN = S.Subs_GUIN AND B.SubsB_SubscriberList_GUIN = @ListGuin AND S.Subs_ReturnCount > @StartCount", connection))
                {
                    command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@ListGuin", SelectedListGuin));
                    // The control's maximum of 1,000,000 keeps the cast to int in range.
                    command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@StartCount", (int)numericUpDownStartCount.Value));
                    labelCount.Text = Convert.ToInt64(command.ExecuteScalar()).ToString();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void Conditions_Changed(object sender, EventArgs e)
        {
            CountInfo();
        }

        private void radioButtonDelete_CheckedChanged(object sender, EventArgs e)
        {
            // Only this radio is wired, but checking either radio in the panel unchecks the other,
            // so this runs on every switch and the new value box is usable only in set mode.
            numericUpDownNewValue.Enabled = radioButtonSetValue.Checked;
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            if (SelectedListGuin == 0)
            {
                I_MessageBox.Show(Resources.Import_YouMustChooseSubsList, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            bool ok;
            if (radioButtonDelete.Checked)
            {
                // Removal asks for a separate confirmation; setting a new count runs without one.
                if (!I_Functions.DeleteRecordConfirmation())
                    return;
                // buttonRun_Click passes the same list and threshold that CountInfo used, so the
                // number shown belongs to the selection being acted on.
                ok = C_DataModulSubscriber.ReturnedAddressDelete(SelectedListGuin, (int)numericUpDownStartCount.Value);
            }
            else
            {
                ok = C_DataModulSubscriber.ReturnedAddressUpdateValue(SelectedListGuin, (int)numericUpDownStartCount.Value, (int)numericUpDownNewValue.Value);
            }

            if (!ok)
            {
                // The error text names the chosen action by its radio button's caption.
                I_MessageBox.Show(string.Format(Resources.sqlError, radioButtonDelete.Checked ? radioButtonDelete.Text : radioButtonSetValue.Text), Resources.ErrorDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The address form is reloaded only when it is the parent, so it shows the changed
            // counts or removed addresses; after success the form closes either way.
            FormAddress parent = ParentI_Form as FormAddress;
            if (parent != null)
            {
                parent.LoadDataSubscriber();
            }
            I_FormUtils.CloseForm(this);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormAddressReturned_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormAddressReturned_Resize(object sender, EventArgs e)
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
            this.comboBoxList = new System.Windows.Forms.ComboBox();
            this.labelStartCount = new System.Windows.Forms.Label();
            this.numericUpDownStartCount = new System.Windows.Forms.NumericUpDown();
            this.labelCountTitle = new System.Windows.Forms.Label();
            this.labelCount = new System.Windows.Forms.Label();
            this.radioButtonSetValue = new System.Windows.Forms.RadioButton();
            this.numericUpDownNewValue = new System.Windows.Forms.NumericUpDown();
            this.radioButtonDelete = new System.Windows.Forms.RadioButton();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNewValue)).BeginInit();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelList
            // 
            this.labelList.AutoSize = true;
            this.labelList.ForeColor = System.Drawing.Color.Black;
            this.labelList.Location = new System.Drawing.Point(20, 23);
            this.labelList.Name = "labelList";
            this.labelList.Text = "Address list:";
            // 
            // comboBoxList
            // 
            this.comboBoxList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxList.Location = new System.Drawing.Point(180, 20);
            this.comboBoxList.Name = "comboBoxList";
            this.comboBoxList.Size = new System.Drawing.Size(240, 21);
            this.comboBoxList.SelectedIndexChanged += new System.EventHandler(this.Conditions_Changed);
            // 
            // labelStartCount
            // 
            this.labelStartCount.AutoSize = true;
            this.labelStartCount.ForeColor = System.Drawing.Color.Black;
            this.labelStartCount.Location = new System.Drawing.Point(20, 57);
            this.labelStartCount.Name = "labelStartCount";
            this.labelStartCount.Text = "Returned more often than:";
            // 
            // numericUpDownStartCount
            // 
            this.numericUpDownStartCount.Location = new System.Drawing.Point(180, 55);
            this.numericUpDownStartCount.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericUpDownStartCount.Name = "numericUpDownStartCount";
            this.numericUpDownStartCount.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownStartCount.Value = new decimal(new int[] { 3, 0, 0, 0 });
            this.numericUpDownStartCount.ValueChanged += new System.EventHandler(this.Conditions_Changed);
            // 
            // labelCountTitle
            // 
            this.labelCountTitle.AutoSize = true;
            this.labelCountTitle.ForeColor = System.Drawing.Color.Black;
            this.labelCountTitle.Location = new System.Drawing.Point(20, 90);
            this.labelCountTitle.Name = "labelCountTitle";
            this.labelCountTitle.Text = "Addresses found:";
            // 
            // labelCount
            // 
            this.labelCount.AutoSize = true;
            this.labelCount.ForeColor = System.Drawing.Color.Black;
            this.labelCount.Location = new System.Drawing.Point(180, 90);
            this.labelCount.Name = "labelCount";
            this.labelCount.Text = "0";
            // 
            // radioButtonSetValue
            // 
            this.radioButtonSetValue.AutoSize = true;
            this.radioButtonSetValue.Checked = true;
            this.radioButtonSetValue.ForeColor = System.Drawing.Color.Black;
            this.radioButtonSetValue.Location = new System.Drawing.Point(20, 122);
            this.radioButtonSetValue.Name = "radioButtonSetValue";
            this.radioButtonSetValue.TabStop = true;
            this.radioButtonSetValue.Text = "Set the return count to:";
            // 
            // numericUpDownNewValue
            // 
            this.numericUpDownNewValue.Location = new System.Drawing.Point(180, 120);
            this.numericUpDownNewValue.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericUpDownNewValue.Name = "numericUpDownNewValue";
            this.numericUpDownNewValue.Size = new System.Drawing.Size(80, 20);
            // 
            // radioButtonDelete
            // 
            this.radioButtonDelete.AutoSize = true;
            this.radioButtonDelete.ForeColor = System.Drawing.Color.Black;
            this.radioButtonDelete.Location = new System.Drawing.Point(20, 152);
            this.radioButtonDelete.Name = "radioButtonDelete";
            this.radioButtonDelete.Text = "Remove the addresses from the list";
            this.radioButtonDelete.CheckedChanged += new System.EventHandler(this.radioButtonDelete_CheckedChanged);
            // 
            // buttonRun
            // 
            this.buttonRun.ForeColor = System.Drawing.Color.Black;
            this.buttonRun.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonRun.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRun.Location = new System.Drawing.Point(200, 190);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(105, 30);
            this.buttonRun.Text = "Run";
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(315, 190);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelList);
            this.panelCenter.Controls.Add(this.comboBoxList);
            this.panelCenter.Controls.Add(this.labelStartCount);
            this.panelCenter.Controls.Add(this.numericUpDownStartCount);
            this.panelCenter.Controls.Add(this.labelCountTitle);
            this.panelCenter.Controls.Add(this.labelCount);
            this.panelCenter.Controls.Add(this.radioButtonSetValue);
            this.panelCenter.Controls.Add(this.numericUpDownNewValue);
            this.panelCenter.Controls.Add(this.radioButtonDelete);
            this.panelCenter.Controls.Add(this.buttonRun);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 80);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 235);
            // 
            // FormAddressReturned
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormAddressReturned";
            this.Text = "Returned messages";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormAddressReturned_ShowFormFirst_IForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAddressReturned_KeyDown);
            this.Resize += new System.EventHandler(this.FormAddressReturned_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNewValue)).EndInit();
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelList;
        private ComboBox comboBoxList;
        private Label labelStartCount;
        private NumericUpDown numericUpDownStartCount;
        private Label labelCountTitle;
        private Label labelCount;
        private RadioButton radioButtonSetValue;
        private NumericUpDown numericUpDownNewValue;
        private RadioButton radioButtonDelete;
        private Button buttonRun;
        private Button buttonCancel;
    }
}

/*
 * Lets the user edit, create or copy one subscriber and choose the address lists he belongs to.
 * The constructor builds a label and a text box for each entry of _fields. When the form is first
 * shown, the field mapping renames labels, a new row is added for Insert or Copy, the boxes are
 * bound to the subscriber binding source and the lists grid is filled. Save checks the e-mail
 * address, dates newly ticked lists and writes subscriber and lists through UpdateSubscriber, then
 * accepts the changes. Closing without saving cancels edits and removes an unsaved new row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Edit dialog for one subscriber, the current row of the main form's subscriber binding
    /// source (a new row for Insert, a copy of the current one for Copy), with the address lists
    /// the subscriber belongs to.
    /// </summary>
    public class FormAddressEdit : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The subscriber fields shown, without their "Subs_" prefix, with the label text used when
        /// the field mapping gives no other name.
        /// </summary>
        private static readonly string[,] _fields = new string[,] {
            { "Email", "Email" }, { "Salutation", "Salutation" }, { "Title", "Title" }, { "FirstName", "First name" },
            { "MiddleName", "Middle name" }, { "LastName", "Last name" }, { "Gender", "Gender" }, { "DateOfBirth", "Date of birth" },
            { "Company", "Company" }, { "Occupation", "Occupation" }, { "Street", "Street" }, { "City", "City" },
            { "PostalCode", "Postal code" }, { "State", "State" }, { "Country", "Country" }, { "CountryCode", "Country code" },
            { "PhoneNumber", "Phone" }, { "MobileNumber", "Mobile" }, { "FaxNumber", "Fax" }, { "Text1", "Text 1" },
            { "Text2", "Text 2" }, { "Text3", "Text 3" }, { "Code", "Code" }, { "BarCode", "Bar code" },
            { "CreditCard", "Credit card" }, { "Credit", "Credit" }, { "Discount", "Discount" }, { "Number1", "Number 1" },
            { "Number2", "Number 2" }, { "ReturnCount", "Returned" } };

        /// <summary>
        /// Holds the subscriber's lists, one row per list, with SubsL_Select ticked where he
        /// belongs. LoadSubscriberLists fills it and Save writes it back.
        /// </summary>
        private DataTable _tableSubscriberList = null;
        private TextBox _textBoxEmail = null;
        /// <summary>
        /// Set only after a successful save. It tells the closing handler to leave the row as it
        /// is.
        /// </summary>
        private bool _saved = false;
        private bool _realoadSubscribers = false;
        /// <summary>
        /// Key of the subscriber whose lists are loaded: the edited subscriber, the source of a
        /// copy, or the new row for Insert.
        /// </summary>
        private long _listsOfSubscriberGuin = 0;

        public FormAddressEdit()
        {
            try
            {
                InitializeComponent();
                I_FormUtils.SetColorLineOnControl(this, null);
                CreateFieldControls();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// True after a save that the address form's page does not show yet: a new subscriber, or
        /// a change of the lists he belongs to. The address form then loads its page again.
        /// </summary>
        public bool RealoadSubscribers
        {
            get { return _realoadSubscribers; }
        }

        private BindingSource BindingSourceSubscriber
        {
            get { return Program.FormMain.bindingSourceSubscriber; }
        }

        private void CreateFieldControls()
        {
            // Two columns of label and text box. A label is named "label" + field, so the field
            // mapping can rename it.
            int rows = (_fields.GetLength(0) + 1) / 2;
            for (int i = 0; i < _fields.GetLength(0); i++)
            {
                int left = (i / rows) * 300 + 10;
                int top = (i % rows) * 26 + 10;

                Label label = new Label();
                label.Name = "label" + _fields[i, 0];
                label.Text = _fields[i, 1] + ":";
                label.ForeColor = System.Drawing.Color.Black;
                label.Location = new System.Drawing.Point(left, top + 3);
                label.Size = new System.Drawing.Size(95, 17);

                TextBox textBox = new TextBox();
                textBox.Name = "textBox" + _fields[i, 0];
                textBox.ForeColor = System.Drawing.Color.Black;
                textBox.Location = new System.Drawing.Point(left + 100, top);
                textBox.Size = new System.Drawing.Size(180, 20);

                panelFields.Controls.Add(label);
                panelFields.Controls.Add(textBox);

                // Save and the first-show handler reach the e-mail box through this field.
                if (_fields[i, 0] == "Email")
                {
                    _textBoxEmail = textBox;
                }
            }
        }

        /// <summary>
        /// Binds each text box to its column; a column the current table does not have leaves its
        /// text box disabled.
        /// </summary>
        private void BindFields()
        {
            DataView view = BindingSourceSubscriber.List as DataView;
            for (int i = 0; i < _fields.GetLength(0); i++)
            {
                string column = "Subs_" + _fields[i, 0];
                // The box is found by the name given in CreateFieldControls, so both methods must
                // build the name with the same prefix.
                TextBox textBox = panelFields.Controls["textBox" + _fields[i, 0]] as TextBox;
                if (view != null && view.Table.Columns.Contains(column))
                {
                    // OnPropertyChanged pushes every keystroke into the row, so Save and the
                    // closing handler see the typed value without the box losing focus.
                    Binding binding = new Binding("Text", BindingSourceSubscriber, column, true, DataSourceUpdateMode.OnPropertyChanged);
                    // An emptied box writes DBNull, so dates and numbers may be left empty.
                    binding.NullValue = "";
                    binding.DataSourceNullValue = DBNull.Value;
                    textBox.DataBindings.Add(binding);
                    // Only string columns with a positive MaxLength limit the box. The unlimited
                    // default of -1 leaves the box's own limit as it is.
                    if (view.Table.Columns[column].DataType == typeof(string) && view.Table.Columns[column].MaxLength > 0)
                    {
                        textBox.MaxLength = view.Table.Columns[column].MaxLength;
                    }
                }
                else
                {
                    textBox.Enabled = false;
                }
            }
        }

        private void FormAddressEdit_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                C_FieldMapping.Apply(Program.Options.FieldsMap, panelFields);

                // A copy starts in the lists of the subscriber it copies; an empty page has no
                // current subscriber.
                DataRowView source = BindingSourceSubscriber.Current as DataRowView;
                if (source != null)
                {
                    _listsOfSubscriberGuin = C_Functions.GetFieldValueLong(source, "Subs_GUIN");
                }
                if (FormOpenState == formOpenState.Insert || FormOpenState == formOpenState.Copy)
                {
                    // The main form's AddingNew handler is called directly. The row it leaves as
                    // Current is the one filled below, while source still points at the subscriber
                    // that was current before.
                    Program.FormMain.bindingSourceSubscriber_AddingNew(BindingSourceSubscriber, new System.ComponentModel.AddingNewEventArgs());
                    DataRowView row = BindingSourceSubscriber.Current as DataRowView;
                    if (FormOpenState == formOpenState.Copy && source != null)
                    {
                        // The copy gets its own keys and an empty address, since the address
                        // identifies a subscriber.
                        C_Data.CopyDataRowView(source, row);
                        row["Subs_GUIN"] = C_Functions.GetRandomId();
                        row["Subs_Email"] = DBNull.Value;
                        row["Subs_ReturnCount"] = 0;
                    }
                    // Every new row, inserted or copied, gets a fresh 32-character GUID without
                    // hyphens and the current local time as its date added.
                    row["Subs_GUID"] = Guid.NewGuid().ToString("N");
                    row["Subs_DateAdded"] = DateTime.Now;
                    if (FormOpenState == formOpenState.Insert)
                    {
                        // For Insert the lists are looked up by the new row's own key instead of
                        // the key of the subscriber that was current before.
                        _listsOfSubscriberGuin = C_Functions.GetFieldValueLong(row, "Subs_GUIN");
                    }
                }

                BindFields();
                LoadSubscriberLists();
                this.AcceptButton = buttonSave;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // Focus is set after the catch, so the cursor lands in the e-mail box even when
            // loading failed.
            if (_textBoxEmail != null)
            {
                _textBoxEmail.Focus();
            }
        }

        /// <summary>
        /// Fills the lists grid; the ticked lists are those the subscriber (for a copy, the one
        /// copied) is bound to. A new subscriber starts in the list the address form shows.
        /// </summary>
        private void LoadSubscriberLists()
        {
            // The lists are those of the main form's selected campaign group, looked up for
            // _listsOfSubscriberGuin.
            Program.FormMain.DataModulSubscriber.FillSubscriberList(Program.FormMain.SelectedCampaignGroupId, _listsOfSubscriberGuin, 0, new C_DataSetSubscriberList(), out _tableSubscriberList);

            if (FormOpenState == formOpenState.Insert)
            {
                FormAddress parent = ParentI_Form as FormAddress;
                if (parent != null && parent.selectedSubscriberListGuin != 0)
                {
                    // The pre-selected list key is a long written straight into the filter text,
                    // for example SubsL_GUIN = 42.
                    foreach (DataRow row in _tableSubscriberList.Select("SubsL_GUIN = " + parent.selectedSubscriberListGuin))
                    {
                        row["SubsL_Select"] = true;
                    }
                }
            }
            // Accepting here makes the loaded state and the default tick the baseline. GetChanges
            // in Save then reports only what changed after loading.
            _tableSubscriberList.AcceptChanges();

            dataGridViewLists.AutoGenerateColumns = false;
            dataGridViewLists.DataSource = _tableSubscriberList.DefaultView;
        }

        private void dataGridViewLists_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A tick is written to the table at once, not only when the cell is left.
            if (dataGridViewLists.IsCurrentCellDirty)
            {
                dataGridViewLists.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private bool Save()
        {
            try
            {
                // An address of whitespace alone counts as no address.
                if (_textBoxEmail == null || string.IsNullOrEmpty(_textBoxEmail.Text.Trim()))
                {
                    I_MessageBox.Show(Resources.EmailAddressRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                if (!I_Functions.isEmailAddress(_textBoxEmail.Text))
                {
                    I_MessageBox.Show(Resources.WrongEmailFormat, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                // Any open grid edit is ended first, so a tick still sitting in its cell reaches
                // the table.
                dataGridViewLists.EndEdit();
                DataRowView current = BindingSourceSubscriber.Current as DataRowView;
                // The trimmed text is written explicitly, so spaces typed around the address in
                // the bound box are not stored.
                current["Subs_Email"] = _textBoxEmail.Text.Trim();
                BindingSourceSubscriber.EndEdit();

                // UpdateSubscriber binds the subscriber to each ticked list with that list's date.
                foreach (DataRow row in _tableSubscriberList.Rows)
                {
                    // Only ticked rows without a subscribe date get the current time. A list the
                    // subscriber already had keeps its original date.
                    if (row["SubsL_Select"] != DBNull.Value && Convert.ToBoolean(row["SubsL_Select"]) && row["SubsB_DateSubscribe"] == DBNull.Value)
                    {
                        row["SubsB_DateSubscribe"] = DateTime.Now;
                    }
                }

                List<Exception> exceptions = new List<Exception>();
                // UpdateSubscriber collects its errors in exceptions. Only the first is shown, and
                // the form stays open with nothing accepted.
                Program.FormMain.DataModulSubscriber.UpdateSubscriber(Program.DataModul.DbConnection, _tableSubscriberList, current, ref exceptions);
                if (exceptions.Count > 0)
                {
                    C_Exception.ShowException(exceptions[0], true);
                    return false;
                }

                // Read before the AcceptChanges calls below, which would empty GetChanges. An edit
                // that changed only the subscriber's own fields therefore does not reload the
                // page.
                _realoadSubscribers = FormOpenState != formOpenState.Edit || _tableSubscriberList.GetChanges() != null;
                current.Row.AcceptChanges();
                _tableSubscriberList.AcceptChanges();
                return true;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                return false;
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Without address edit rights the restriction dialog is shown and nothing is saved.
            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            if (Save())
            {
                // Set before closing, so the FormClosing handler leaves the saved row untouched.
                _saved = true;
                this.DialogResult = DialogResult.OK;
                I_FormUtils.CloseForm(this);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            I_FormUtils.CloseForm(this);
        }

        private void FormAddressEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_saved)
                return;

            // Unsaved edits are dropped before the parent form sees the row again; a new row that
            // was never saved is removed.
            this.DialogResult = DialogResult.Cancel;
            // Any error while undoing is swallowed, so the form always closes.
            try
            {
                BindingSourceSubscriber.CancelEdit();
                DataRowView current = BindingSourceSubscriber.Current as DataRowView;
                if (current != null)
                {
                    if (current.Row.RowState == DataRowState.Added)
                    {
                        // Deleting a row in the Added state removes it from the table altogether,
                        // since it was never stored.
                        current.Row.Delete();
                    }
                    else if (current.Row.RowState == DataRowState.Modified)
                    {
                        current.Row.RejectChanges();
                    }
                }
            }
            catch
            {
            }
        }

        private void FormAddressEdit_KeyDown(object sender, KeyEventArgs e)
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
        /// Lays out the fixed controls: the field panel on the left, the lists grid on the right
        /// and Save and Cancel at the bottom right. The grid's columns bind to SubsL_Select,
        /// SubsL_Name and SubsL_Unsubscribe, and only the tick column is editable.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelFields = new System.Windows.Forms.Panel();
            this.labelLists = new System.Windows.Forms.Label();
            this.dataGridViewLists = new System.Windows.Forms.DataGridView();
            this.ColumnSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnListName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUnsubscribed = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLists)).BeginInit();
            this.SuspendLayout();
            // 
            // panelFields
            // 
            this.panelFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelFields.AutoScroll = true;
            this.panelFields.Location = new System.Drawing.Point(12, 12);
            this.panelFields.Name = "panelFields";
            this.panelFields.Size = new System.Drawing.Size(600, 410);
            // 
            // labelLists
            // 
            this.labelLists.AutoSize = true;
            this.labelLists.ForeColor = System.Drawing.Color.Black;
            this.labelLists.Location = new System.Drawing.Point(625, 12);
            this.labelLists.Name = "labelLists";
            this.labelLists.Text = "Address lists:";
            // 
            // dataGridViewLists
            // 
            this.dataGridViewLists.AllowUserToAddRows = false;
            this.dataGridViewLists.AllowUserToDeleteRows = false;
            this.dataGridViewLists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewLists.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewLists.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSelect,
            this.ColumnListName,
            this.ColumnUnsubscribed});
            this.dataGridViewLists.Location = new System.Drawing.Point(625, 32);
            this.dataGridViewLists.Name = "dataGridViewLists";
            this.dataGridViewLists.RowHeadersVisible = false;
            this.dataGridViewLists.Size = new System.Drawing.Size(263, 390);
            this.dataGridViewLists.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewLists_CurrentCellDirtyStateChanged);
            // 
            // ColumnSelect
            // 
            this.ColumnSelect.DataPropertyName = "SubsL_Select";
            this.ColumnSelect.HeaderText = "";
            this.ColumnSelect.Name = "ColumnSelect";
            this.ColumnSelect.Width = 30;
            // 
            // ColumnListName
            // 
            this.ColumnListName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnListName.DataPropertyName = "SubsL_Name";
            this.ColumnListName.HeaderText = "Address list";
            this.ColumnListName.Name = "ColumnListName";
            this.ColumnListName.ReadOnly = true;
            // 
            // ColumnUnsubscribed
            // 
            this.ColumnUnsubscribed.DataPropertyName = "SubsL_Unsubscribe";
            this.ColumnUnsubscribed.HeaderText = "Unsubscribed";
            this.ColumnUnsubscribed.Name = "ColumnUnsubscribed";
            this.ColumnUnsubscribed.ReadOnly = true;
            this.ColumnUnsubscribed.Width = 80;
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.ForeColor = System.Drawing.Color.Black;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(672, 432);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(105, 30);
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(783, 432);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormAddressEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(900, 474);
            this.Controls.Add(this.panelFields);
            this.Controls.Add(this.labelLists);
            this.Controls.Add(this.dataGridViewLists);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCancel);
            this.Name = "FormAddressEdit";
            this.Text = "Address";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormAddressEdit_ShowFormFirst_IForm);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAddressEdit_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAddressEdit_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLists)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Panel panelFields;
        private Label labelLists;
        private DataGridView dataGridViewLists;
        private DataGridViewCheckBoxColumn ColumnSelect;
        private DataGridViewTextBoxColumn ColumnListName;
        private DataGridViewCheckBoxColumn ColumnUnsubscribed;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

/*
 * Fills the controls from the binding source's current row when BindingSourceAutoImport is set,
 * and writes them back only when the form closes with DialogResult OK; any other close cancels the
 * row's edit. The constructor binds both combo lists before that property can be set, so the
 * stored type and code page can be matched to items by value. Choosing a source switches which
 * fields can be edited. The password request goes through DataModulAutoImport, which the caller
 * must set first.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Edits the current record of the automatic import sources (Table_ImportSet): the source
    /// type, the account of the import service (email and password, which the service can send)
    /// or the address of a text list, its code page, and whether the source is used and whether
    /// an error stops the import. Save writes the values into the record; FormSetting stores it.
    /// </summary>
    public class FormAutoImport : I_Form
    {
        private Panel panelAutoImport;
        private Label labelCaption;
        private Label labelSource;
        private ComboBox comboBoxSource;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelLogin;
        private TextBox textBoxLogin;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Button buttonSendPassword;
        private Label labelUri;
        private TextBox textBoxUri;
        private Label labelCodePage;
        private ComboBox comboBoxCodePage;
        private CheckBox checkBoxEnabled;
        private CheckBox checkBoxErrorBreak;
        private Button buttonSave;
        private Button buttonCancel;

        private BindingSource _bindingSourceAutoImport;

        public FormAutoImport()
        {
            InitializeComponent();
            // DisplayMember and ValueMember are set before DataSource, so the list shows each
            // item's Key while SelectedValue holds its Value, the string stored in IMP_TYPE and
            // compared with "web" below.
            comboBoxSource.DisplayMember = "Key";
            comboBoxSource.ValueMember = "Value";
            comboBoxSource.DataSource = C_DataModulAutoImport.BindImportSource();
            comboBoxCodePage.DisplayMember = "DisplayName";
            comboBoxCodePage.ValueMember = "CodePage";
            // Each EncodingInfo is shown by its DisplayName and selected by its integer CodePage,
            // the number kept in IMP_CODEPAGE.
            comboBoxCodePage.DataSource = Encoding.GetEncodings();
            I_FormUtils.SetColorLineOnControl(this, panelAutoImport);
        }

        /// <summary>
        /// Must be set before the send-password button is clicked, because its handler calls
        /// GetPassword on it.
        /// </summary>
        public C_DataModulAutoImport DataModulAutoImport { get; set; }

        /// <summary>
        /// The sources; the form edits the current one.
        /// </summary>
        public BindingSource BindingSourceAutoImport
        {
            get { return _bindingSourceAutoImport; }
            set
            {
                _bindingSourceAutoImport = value;
                // The current item must be a DataRowView, so the source has to be bound to a
                // DataTable or DataView; the row is read once here, and moving Current later does
                // not refresh the controls.
                DataRowView row = (DataRowView)value.Current;
                // A row with no type falls back to "web"; changing the selection raises
                // SelectedIndexChanged, which enables the matching fields.
                comboBoxSource.SelectedValue = C_Functions.GetFieldValueString(row, "IMP_TYPE") ?? "web";
                textBoxName.Text = C_Functions.GetFieldValueString(row, "IMP_NAME");
                textBoxLogin.Text = C_Functions.GetFieldValueString(row, "IMP_LOGIN");
                textBoxPassword.Text = C_Functions.GetFieldValueString(row, "IMP_PASSWORD");
                textBoxUri.Text = C_Functions.GetFieldValueString(row, "IMP_URI");
                comboBoxCodePage.SelectedValue = C_Functions.GetFieldValueInteger(row, "IMP_CODEPAGE");
                checkBoxEnabled.Checked = C_Functions.GetFieldValueBoolean(row, "IMP_ENABLED", false);
                checkBoxErrorBreak.Checked = C_Functions.GetFieldValueBoolean(row, "IMP_ERRORBREAK", false);
            }
        }

        /// <summary>
        /// The service source reads with the account, the text source from its address.
        /// </summary>
        private void comboBoxSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When nothing is selected the as-cast gives null, so only the address field stays
            // enabled.
            bool web = (comboBoxSource.SelectedValue as string) == "web";
            textBoxLogin.Enabled = web;
            textBoxPassword.Enabled = web;
            buttonSendPassword.Enabled = web;
            textBoxUri.Enabled = !web;
        }

        /// <summary>
        /// Asks the import service to send the account's password to its email address.
        /// </summary>
        private void buttonSendPassword_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The login is trimmed as it is when saved; the wait cursor is reset on both the
                // success and the error path, and an empty answer shows no message.
                string answer = DataModulAutoImport.GetPassword(textBoxLogin.Text.Trim());
                Cursor.Current = Cursors.Default;
                if (!string.IsNullOrEmpty(answer))
                {
                    I_MessageBox.Show(this, answer);
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Save and Cancel both only close the form; the DialogResult each button carries (OK
            // or Cancel) decides in FormClosing whether the values are kept.
            I_FormUtils.CloseForm(this);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        /// <summary>
        /// Save (DialogResult OK) writes the values into the record; any other closing drops the
        /// record's changes, and a record that was just added.
        /// </summary>
        private void FormAutoImport_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.DialogResult == DialogResult.OK)
                {
                    DataRowView row = (DataRowView)_bindingSourceAutoImport.Current;
                    row["IMP_TYPE"] = comboBoxSource.SelectedValue;
                    row["IMP_NAME"] = textBoxName.Text;
                    row["IMP_LOGIN"] = textBoxLogin.Text.Trim();
                    row["IMP_PASSWORD"] = textBoxPassword.Text;
                    row["IMP_URI"] = textBoxUri.Text.Trim();
                    row["IMP_CODEPAGE"] = comboBoxCodePage.SelectedValue;
                    // The flags are stored as 1 or 0, the integers that GetFieldValueBoolean reads
                    // back in the property setter.
                    row["IMP_ENABLED"] = checkBoxEnabled.Checked ? 1 : 0;
                    row["IMP_ERRORBREAK"] = checkBoxErrorBreak.Checked ? 1 : 0;
                    // EndEdit commits the pending edit to the row in memory; nothing is written to
                    // the database here.
                    _bindingSourceAutoImport.EndEdit();
                }
                else
                {
                    _bindingSourceAutoImport.CancelEdit();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void FormAutoImport_Resize(object sender, EventArgs e)
        {
            // Centres the panel without letting it go past the left edge: a 640-wide client gives
            // (640 - 600) / 2 = 20, while a 500-wide one gives -50, clamped to 0.
            panelAutoImport.Left = Math.Max(0, (this.ClientSize.Width - panelAutoImport.Width) / 2);
            I_FormUtils.PanelHorizontalCenter(this, panelAutoImport);
        }

        /// <summary>
        /// Places one labelled field: the label at x 20, 3 pixels lower to line up with the 22-high
        /// control at x 155. Rows are 30 apart; the password box is narrowed to 180 so it ends at
        /// 335, before the send-password button at 345.
        /// </summary>
        private void AddRow(Label label, string text, Control control, int top, int width = 300)
        {
            label.Location = new Point(20, top + 3);
            label.Size = new Size(130, 20);
            label.Text = text;
            control.Location = new Point(155, top);
            control.Size = new Size(width, 22);
            panelAutoImport.Controls.Add(label);
            panelAutoImport.Controls.Add(control);
        }

        private void InitializeComponent()
        {
            this.panelAutoImport = new Panel();
            this.labelCaption = new Label();
            this.labelSource = new Label();
            this.comboBoxSource = new ComboBox();
            this.labelName = new Label();
            this.textBoxName = new TextBox();
            this.labelLogin = new Label();
            this.textBoxLogin = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonSendPassword = new Button();
            this.labelUri = new Label();
            this.textBoxUri = new TextBox();
            this.labelCodePage = new Label();
            this.comboBoxCodePage = new ComboBox();
            this.checkBoxEnabled = new CheckBox();
            this.checkBoxErrorBreak = new CheckBox();
            this.buttonSave = new Button();
            this.buttonCancel = new Button();
            this.panelAutoImport.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAutoImport
            // 
            this.panelAutoImport.Location = new Point(0, 0);
            this.panelAutoImport.Name = "panelAutoImport";
            this.panelAutoImport.Size = new Size(600, 330);
            // 
            // labelCaption
            // 
            this.labelCaption.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.labelCaption.Location = new Point(20, 10);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new Size(560, 22);
            this.labelCaption.Text = "Automatic import source";
            this.panelAutoImport.Controls.Add(this.labelCaption);
            // 
            // fields
            // 
            this.comboBoxSource.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSource.Name = "comboBoxSource";
            this.comboBoxSource.SelectedIndexChanged += new EventHandler(this.comboBoxSource_SelectedIndexChanged);
            AddRow(this.labelSource, "Source:", this.comboBoxSource, 45);
            this.textBoxName.MaxLength = 40;
            this.textBoxName.Name = "textBoxName";
            AddRow(this.labelName, "Name:", this.textBoxName, 75);
            this.textBoxLogin.MaxLength = 120;
            this.textBoxLogin.Name = "textBoxLogin";
            AddRow(this.labelLogin, "Email:", this.textBoxLogin, 105);
            this.textBoxPassword.MaxLength = 32;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            AddRow(this.labelPassword, "Password:", this.textBoxPassword, 135, 180);
            this.textBoxUri.MaxLength = 254;
            this.textBoxUri.Name = "textBoxUri";
            AddRow(this.labelUri, "Address (URL):", this.textBoxUri, 165, 420);
            this.comboBoxCodePage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCodePage.Name = "comboBoxCodePage";
            AddRow(this.labelCodePage, "Code page:", this.comboBoxCodePage, 195);
            // 
            // buttonSendPassword
            // 
            this.buttonSendPassword.FlatStyle = FlatStyle.Flat;
            this.buttonSendPassword.Location = new Point(345, 132);
            this.buttonSendPassword.Name = "buttonSendPassword";
            this.buttonSendPassword.Size = new Size(110, 28);
            this.buttonSendPassword.Text = "Send password";
            this.buttonSendPassword.Click += new EventHandler(this.buttonSendPassword_Click);
            this.panelAutoImport.Controls.Add(this.buttonSendPassword);
            // 
            // checkBoxEnabled
            // 
            this.checkBoxEnabled.Location = new Point(155, 228);
            this.checkBoxEnabled.Name = "checkBoxEnabled";
            this.checkBoxEnabled.Size = new Size(300, 22);
            this.checkBoxEnabled.Text = "Enabled";
            this.panelAutoImport.Controls.Add(this.checkBoxEnabled);
            // 
            // checkBoxErrorBreak
            // 
            this.checkBoxErrorBreak.Location = new Point(155, 252);
            this.checkBoxErrorBreak.Name = "checkBoxErrorBreak";
            this.checkBoxErrorBreak.Size = new Size(420, 22);
            this.checkBoxErrorBreak.Text = "Stop the import on an error";
            this.panelAutoImport.Controls.Add(this.checkBoxErrorBreak);
            // 
            // buttonSave
            // 
            this.buttonSave.DialogResult = DialogResult.OK;
            this.buttonSave.FlatStyle = FlatStyle.Flat;
            this.buttonSave.Image = Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new Point(374, 290);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(100, 30);
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.panelAutoImport.Controls.Add(this.buttonSave);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Image = Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new Point(480, 290);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.panelAutoImport.Controls.Add(this.buttonCancel);
            // 
            // FormAutoImport
            // 
            this.AcceptButton = this.buttonSave;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(640, 400);
            this.Controls.Add(this.panelAutoImport);
            this.Name = "FormAutoImport";
            this.Text = "Automatic import";
            this.FormClosing += new FormClosingEventHandler(this.FormAutoImport_FormClosing);
            this.Resize += new EventHandler(this.FormAutoImport_Resize);
            this.panelAutoImport.ResumeLayout(false);
            this.panelAutoImport.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

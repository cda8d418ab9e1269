/*
 * Lists the user table in a read-only grid and handles add, edit and delete through the main
 * form's shared bindingSourceUser and c_DataSetUser, so this form and FormUserEdit work on the
 * same current row. On first show the table is filled, sorted by login, and then bound. New and
 * Edit open FormUserEdit as a child form, and when it returns the grid rebinds. Delete removes the
 * current row and saves at once.
 */
using System;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// The program users (Table_User) in the main form's bindingSourceUser: add, edit (in
    /// FormUserEdit) and delete.
    /// </summary>
    public class FormUser : I_Form
    {
        public FormUser()
        {
            InitializeComponent();
        }

        private void FormUser_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                // Under Mono the fill raises PositionChanged before the position follows the rows, so the
                // handler, which reads Current, is off meanwhile.
                Program.FormMain.bindingSourceUser.PositionChanged -= Program.FormMain.bindingSourceUser_PositionChanged;
                Program.DataModul.Fill(Program.FormMain.c_DataSetUser.Tables["Table_User"], "Select * From Table_User Order By User_Login");
                Program.FormMain.bindingSourceUser.PositionChanged += Program.FormMain.bindingSourceUser_PositionChanged;
                // Without this, the grid would add a column for every field of Table_User,
                // including the encrypted password and the rights XML, next to the four designer
                // columns.
                dataGridViewUser.AutoGenerateColumns = false;
                dataGridViewUser.DataSource = Program.FormMain.bindingSourceUser;
                I_FormUtils.SetColorLineOnControl(this);
                I_FormUtils.SetColorLineOnControl(this, panelButtons);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// FormUserEdit has saved or dropped its row; the grid shows the table as it is now.
        /// </summary>
        private void FormUser_ReturnFromChildForm(I_Form form)
        {
            // Passing false tells the binding source that the columns are unchanged, so only the
            // values are read again.
            Program.FormMain.bindingSourceUser.ResetBindings(false);
            dataGridViewUser.Focus();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // The main form's AddingNew handler is called directly with empty event args before
            // FormUserEdit opens in Insert mode. The edit form then works on whatever Current that
            // handler leaves.
            Program.FormMain.bindingSourceUser_AddingNew(Program.FormMain.bindingSourceUser, new System.ComponentModel.AddingNewEventArgs());
            I_FormUtils.ShowForm(formTypeIndex.UserEdit, formOpenState.Insert, this);
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (Program.FormMain.bindingSourceUser.Current != null)
            {
                I_FormUtils.ShowForm(formTypeIndex.UserEdit, formOpenState.Edit, this);
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Nothing happens when there is no current row or the confirmation is declined. The
            // removal is saved immediately, so deletes have no separate save step.
            if (Program.FormMain.bindingSourceUser.Current != null && I_Functions.DeleteRecordConfirmation())
            {
                try
                {
                    Program.FormMain.bindingSourceUser.RemoveCurrent();
                    Program.FormMain.SaveUser();
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void dataGridViewUser_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the column header, so double-clicking a header does not open the
            // editor.
            if (e.RowIndex >= 0)
            {
                buttonEdit_Click(sender, e);
            }
        }

        private void dataGridViewUser_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling the error keeps the grid's default error dialog from appearing for a cell
            // value it cannot display.
            e.Cancel = true;
        }

        /// <summary>
        /// The grid is read-only and refuses to add or delete rows itself, so every change goes
        /// through the buttons. Close is the CancelButton, so Escape also closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewUser = new System.Windows.Forms.DataGridView();
            this.ColumnLogin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnAdmin = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUser)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewUser
            // 
            this.dataGridViewUser.AllowUserToAddRows = false;
            this.dataGridViewUser.AllowUserToDeleteRows = false;
            this.dataGridViewUser.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewUser.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewUser.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnLogin,
            this.ColumnName,
            this.ColumnActive,
            this.ColumnAdmin});
            this.dataGridViewUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewUser.MultiSelect = false;
            this.dataGridViewUser.Name = "dataGridViewUser";
            this.dataGridViewUser.ReadOnly = true;
            this.dataGridViewUser.RowHeadersVisible = false;
            this.dataGridViewUser.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewUser.TabIndex = 0;
            this.dataGridViewUser.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewUser_CellDoubleClick);
            this.dataGridViewUser.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewUser_DataError);
            // 
            // ColumnLogin
            // 
            this.ColumnLogin.DataPropertyName = "User_Login";
            this.ColumnLogin.HeaderText = "Login";
            this.ColumnLogin.Name = "ColumnLogin";
            // 
            // ColumnName
            // 
            this.ColumnName.DataPropertyName = "User_Name";
            this.ColumnName.HeaderText = "Name";
            this.ColumnName.Name = "ColumnName";
            // 
            // ColumnActive
            // 
            this.ColumnActive.DataPropertyName = "User_Active";
            this.ColumnActive.FillWeight = 40F;
            this.ColumnActive.HeaderText = "Active";
            this.ColumnActive.Name = "ColumnActive";
            // 
            // ColumnAdmin
            // 
            this.ColumnAdmin.DataPropertyName = "User_Admin";
            this.ColumnAdmin.FillWeight = 40F;
            this.ColumnAdmin.HeaderText = "Administrator";
            this.ColumnAdmin.Name = "ColumnAdmin";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonAdd);
            this.panelButtons.Controls.Add(this.buttonEdit);
            this.panelButtons.Controls.Add(this.buttonDelete);
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(600, 45);
            // 
            // buttonAdd
            // 
            this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAdd.Image = global::TalsaNix.Properties.Resources.NewDocumentW20;
            this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAdd.Location = new System.Drawing.Point(8, 8);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(92, 30);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "New";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonEdit
            // 
            this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEdit.Image = global::TalsaNix.Properties.Resources.PencilW20;
            this.buttonEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEdit.Location = new System.Drawing.Point(106, 8);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(92, 30);
            this.buttonEdit.TabIndex = 2;
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDelete.Image = global::TalsaNix.Properties.Resources.TrashW20;
            this.buttonDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDelete.Location = new System.Drawing.Point(204, 8);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(92, 30);
            this.buttonDelete.TabIndex = 3;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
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
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FormUser
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.dataGridViewUser);
            this.Controls.Add(this.panelButtons);
            this.Name = "FormUser";
            this.Text = "Users";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormUser_ShowFormFirst_IForm);
            this.ReturnFromChildForm += new TalsaNix.I_Form.ReturnFromChildFormHandler(this.FormUser_ReturnFromChildForm);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUser)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DataGridView dataGridViewUser;
        private DataGridViewTextBoxColumn ColumnLogin;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewCheckBoxColumn ColumnActive;
        private DataGridViewCheckBoxColumn ColumnAdmin;
        private Panel panelButtons;
        private Button buttonAdd;
        private Button buttonEdit;
        private Button buttonDelete;
        private Button buttonClose;
    }
}

/*
 * Shows every Table_Unsubscribe row, with its list name and date, in a read-only grid and a count
 * label. The data is reloaded when the form is first shown, after returning from a child form, and
 * after a delete. LoadData builds a fresh table each time. It left-joins the list name, so entries
 * with no matching list still appear, and it replaces a null name with the all-lists text. Adding
 * and deleting both need the block-list edit right. Adding opens FormUnsubscribeAdd as a child;
 * deleting removes each selected row by Unsub_GUIN over the shared connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// The addresses that unsubscribed (Table_Unsubscribe), each for one address list or, with no
    /// list, for all lists. Entries can be added by hand and deleted.
    /// </summary>
    public class FormUnsubscribed : I_Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the grid's current data source, and LoadData replaces it on each reload.
        /// </summary>
        private DataTable _tableUnsubscribe = new DataTable("Table_Unsubscribe");

        public FormUnsubscribed()
        {
            try
            {
                InitializeComponent();
                I_FormUtils.SetColorLineOnControl(this, null);
                // The columns are fixed in the designer and bound by DataPropertyName, so
                // Unsub_GUIN is loaded but never shown.
                dataGridViewUnsubscribe.AutoGenerateColumns = false;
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
                // A new table on each call keeps rows from an earlier load from piling up.
                _tableUnsubscribe = new DataTable("Table_Unsubscribe");
                Program.DataModul.Fill(_tableUnsubscribe,
                    "SELECT U.Unsub_GUIN, U.Unsub_Email, U.Unsub_Date, L.SubsL_Name FROM Table_Unsubscribe U " +
                    "LEFT JOIN Table_SubscriberList L ON L.SubsL_GUIN = U.Unsub_SubsL_GUIN ORDER BY U.Unsub_Email");

                // An entry without a list holds for every list.
                foreach (DataRow row in _tableUnsubscribe.Rows)
                {
                    if (row["SubsL_Name"] == DBNull.Value)
                    {
                        row["SubsL_Name"] = Properties.Resources.AllSubscriberList;
                    }
                }
                // AcceptChanges marks the filled-in list names as unchanged, so they exist only
                // for display.
                _tableUnsubscribe.AcceptChanges();

                dataGridViewUnsubscribe.DataSource = _tableUnsubscribe;
                labelCount.Text = _tableUnsubscribe.Rows.Count.ToString();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            I_FormUtils.ShowForm(formTypeIndex.FormUnsubscribeAdd, formOpenState.Insert, this);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            // If nothing is selected or the confirmation is declined, the method returns without
            // touching the data.
            if (dataGridViewUnsubscribe.SelectedRows.Count == 0 || !I_Functions.DeleteRecordConfirmation())
            {
                return;
            }

            try
            {
                DbConnection connection = Program.DataModul.DbConnection;
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                foreach (DataGridViewRow gridRow in dataGridViewUnsubscribe.SelectedRows)
                {
                    // One command is run per selected row. With FullRowSelect, each selected row
                    // is bound to one DataRowView, and its Unsub_GUIN picks the record to delete.
                    using (DbCommand command = C_DataModul.CreateDbCommand("DELETE FROM Table_Unsubscribe WHERE Unsub_GUIN = @Unsub_GUIN", connection))
                    {
                        command.Parameters.Add(C_DataModul.CreateDbParameter(connection, "@Unsub_GUIN", C_Functions.GetFieldValueLong(gridRow.DataBoundItem as DataRowView, "Unsub_GUIN")));
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // The reload runs even after an error, so the grid shows whichever deletes went
            // through before the failure.
            LoadData();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormUnsubscribed_ShowFormFirst_IForm(I_Form form)
        {
            LoadData();
            dataGridViewUnsubscribe.Focus();
        }

        private void FormUnsubscribed_ReturnFromChildForm(I_Form form)
        {
            // The list is reloaded whenever a child form returns, whether it saved or was
            // cancelled.
            LoadData();
        }

        private void FormUnsubscribed_KeyDown(object sender, KeyEventArgs e)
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

        private void InitializeComponent()
        {
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelCountTitle = new System.Windows.Forms.Label();
            this.labelCount = new System.Windows.Forms.Label();
            this.dataGridViewUnsubscribe = new System.Windows.Forms.DataGridView();
            this.ColumnEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnList = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUnsubscribe)).BeginInit();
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
            this.buttonNew.Text = "Add";
            this.buttonNew.UseVisualStyleBackColor = false;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.ForeColor = System.Drawing.Color.White;
            this.buttonDelete.Image = global::TalsaNix.Properties.Resources.TrashW20;
            this.buttonDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDelete.Location = new System.Drawing.Point(118, 12);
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
            // labelCountTitle
            // 
            this.labelCountTitle.AutoSize = true;
            this.labelCountTitle.ForeColor = System.Drawing.Color.Black;
            this.labelCountTitle.Location = new System.Drawing.Point(240, 21);
            this.labelCountTitle.Name = "labelCountTitle";
            this.labelCountTitle.Text = "Unsubscribed addresses:";
            // 
            // labelCount
            // 
            this.labelCount.AutoSize = true;
            this.labelCount.ForeColor = System.Drawing.Color.Black;
            this.labelCount.Location = new System.Drawing.Point(380, 21);
            this.labelCount.Name = "labelCount";
            this.labelCount.Text = "0";
            // 
            // dataGridViewUnsubscribe
            // 
            this.dataGridViewUnsubscribe.AllowUserToAddRows = false;
            this.dataGridViewUnsubscribe.AllowUserToDeleteRows = false;
            this.dataGridViewUnsubscribe.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewUnsubscribe.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewUnsubscribe.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnEmail,
            this.ColumnList,
            this.ColumnDate});
            this.dataGridViewUnsubscribe.Location = new System.Drawing.Point(12, 52);
            this.dataGridViewUnsubscribe.Name = "dataGridViewUnsubscribe";
            this.dataGridViewUnsubscribe.ReadOnly = true;
            this.dataGridViewUnsubscribe.RowHeadersVisible = false;
            this.dataGridViewUnsubscribe.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewUnsubscribe.Size = new System.Drawing.Size(716, 396);
            // 
            // ColumnEmail
            // 
            this.ColumnEmail.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnEmail.DataPropertyName = "Unsub_Email";
            this.ColumnEmail.HeaderText = "Email";
            this.ColumnEmail.Name = "ColumnEmail";
            // 
            // ColumnList
            // 
            this.ColumnList.DataPropertyName = "SubsL_Name";
            this.ColumnList.HeaderText = "Address list";
            this.ColumnList.Name = "ColumnList";
            this.ColumnList.Width = 200;
            // 
            // ColumnDate
            // 
            this.ColumnDate.DataPropertyName = "Unsub_Date";
            this.ColumnDate.HeaderText = "Date";
            this.ColumnDate.Name = "ColumnDate";
            this.ColumnDate.Width = 140;
            // 
            // FormUnsubscribed
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.labelCountTitle);
            this.Controls.Add(this.labelCount);
            this.Controls.Add(this.dataGridViewUnsubscribe);
            this.Name = "FormUnsubscribed";
            this.Text = "Unsubscribed";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormUnsubscribed_ShowFormFirst_IForm);
            this.ReturnFromChildForm += new TalsaNix.I_Form.ReturnFromChildFormHandler(this.FormUnsubscribed_ReturnFromChildForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormUnsubscribed_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUnsubscribe)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button buttonNew;
        private Button buttonDelete;
        private Button buttonClose;
        private Label labelCountTitle;
        private Label labelCount;
        private DataGridView dataGridViewUnsubscribe;
        private DataGridViewTextBoxColumn ColumnEmail;
        private DataGridViewTextBoxColumn ColumnList;
        private DataGridViewTextBoxColumn ColumnDate;
    }
}

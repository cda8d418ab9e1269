/*
 * Exports block list addresses to a text file. On first show it copies the type selection and the
 * applied filter from the FormBlockList that opened it. GetWhere turns the type index and the
 * optional parent filter into a SQL WHERE clause. Export asks for a file name, queries the
 * database for the matching Block_Address values in sorted order, writes them one per line and
 * reports the count. The dialog closes only after a successful export.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Writes the block list, one address or domain per line, to a file the user picks. The type
    /// and the filter are taken over from the block list form that opened it.
    /// </summary>
    public class FormBlockListExport : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormBlockListExport()
        {
            try
            {
                InitializeComponent();
                I_FormUtils.SetColorLineOnControl(this, panelCenter);
                // Starts on "All entries", so GetWhere has a valid index even when no parent sets
                // one.
                comboBoxType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void FormBlockListExport_ShowFormFirst_IForm(I_Form form)
        {
            // The same entries as the block list's type combo: all, domains, addresses.
            FormBlockList parent = ParentI_Form as FormBlockList;
            if (parent != null)
            {
                // A parent combo with no selection (index -1) maps to 0, which means all entries.
                comboBoxType.SelectedIndex = parent.comboBoxBlockFilter.SelectedIndex < 0 ? 0 : parent.comboBoxBlockFilter.SelectedIndex;
                // The filter option is offered only when the parent has a non-empty filter
                // applied, and it starts checked in that case.
                checkBoxFilter.Enabled = parent.Filtered && !string.IsNullOrEmpty(parent.Filter);
                checkBoxFilter.Checked = checkBoxFilter.Enabled;
            }
        }

        private string GetWhere()
        {
            string where = "";
            // Index 0, or any other value, leaves where empty, which means no type restriction.
            switch (comboBoxType.SelectedIndex)
            {
                case 1:
                    where = "(Block_Domain = 1)";
                    break;
                case 2:
                    where = "(Block_Domain = 0)";
                    break;
            }

            if (checkBoxFilter.Checked)
            {
                string filter = (ParentI_Form as FormBlockList).Filter;
                if (!string.IsNullOrEmpty(filter))
                {
                    where = where == "" ? "(" + filter + ")" : where + " AND (" + filter + ")";
                }
            }

            // The leading space lets the result be appended straight after the table name in the
            // query.
            return where == "" ? "" : " WHERE " + where;
        }

        private bool Export()
        {
            bool ret = false;
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "Txt files (*.txt)|*.txt|Csv files (*.csv)|*.csv|All files (*.*)|*.*";
                // FilterIndex is 1-based, so this preselects the *.txt entry.
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;
                dlg.DefaultExt = "txt";
                dlg.FileName = "BlockList";

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor = Cursors.WaitCursor;

                    DataTable table = new DataTable("Table_BlockList");
                    // Reads from the database rather than from the rows bound in the parent, so
                    // unsaved edits in the grid are not exported.
                    Program.DataModul.Fill(table, "SELECT Block_Address FROM Table_BlockList" + GetWhere() + " ORDER BY Block_Address");

                    StringBuilder sb = new StringBuilder();
                    foreach (DataRow row in table.Rows)
                    {
                        sb.AppendLine(row["Block_Address"].ToString());
                    }
                    // Overwrites any existing file. Encoding.UTF8 writes a byte order mark at the
                    // start.
                    File.WriteAllText(dlg.FileName, sb.ToString(), Encoding.UTF8);

                    I_MessageBox.Show(string.Format(Properties.Resources.NumberOfExportedRecords, table.Rows.Count), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                // Resets the cursor set before the query, even when the query or the write throws.
                Cursor = Cursors.Default;
            }
            // False when the user cancels the file dialog or an error occurs, so the form stays
            // open.
            return ret;
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            if (Export())
                I_FormUtils.CloseForm(this);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormBlockListExport_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormBlockListExport_Resize(object sender, EventArgs e)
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
            this.labelType = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.checkBoxFilter = new System.Windows.Forms.CheckBox();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.ForeColor = System.Drawing.Color.Black;
            this.labelType.Location = new System.Drawing.Point(20, 23);
            this.labelType.Name = "labelType";
            this.labelType.Text = "Export:";
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.Items.AddRange(new object[] { "All entries", "Domains", "Email addresses" });
            this.comboBoxType.Location = new System.Drawing.Point(120, 20);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(300, 21);
            // 
            // checkBoxFilter
            // 
            this.checkBoxFilter.AutoSize = true;
            this.checkBoxFilter.ForeColor = System.Drawing.Color.Black;
            this.checkBoxFilter.Location = new System.Drawing.Point(120, 55);
            this.checkBoxFilter.Name = "checkBoxFilter";
            this.checkBoxFilter.Text = "Only entries matching the applied filter";
            // 
            // buttonExport
            // 
            this.buttonExport.ForeColor = System.Drawing.Color.Black;
            this.buttonExport.Image = global::TalsaNix.Properties.Resources.ExportW20;
            this.buttonExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonExport.Location = new System.Drawing.Point(200, 95);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(105, 30);
            this.buttonExport.Text = "Export";
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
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
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelType);
            this.panelCenter.Controls.Add(this.comboBoxType);
            this.panelCenter.Controls.Add(this.checkBoxFilter);
            this.panelCenter.Controls.Add(this.buttonExport);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 100);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 145);
            // 
            // FormBlockListExport
            // 
            this.AcceptButton = this.buttonExport;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormBlockListExport";
            this.Text = "Export block list";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormBlockListExport_ShowFormFirst_IForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBlockListExport_KeyDown);
            this.Resize += new System.EventHandler(this.FormBlockListExport_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelType;
        private ComboBox comboBoxType;
        private CheckBox checkBoxFilter;
        private Button buttonExport;
        private Button buttonCancel;
    }
}

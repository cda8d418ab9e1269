/*
 * Form with a multi-line address box and a list picker. When first shown, it loads every address
 * list sorted by name and puts an all-lists row with GUIN 0 at the top. Save checks the block-list
 * edit right and opens the shared connection if it is closed. It then passes each non-blank
 * trimmed line, together with the chosen list GUIN, to AddToUnsubscribeTable. Lines that throw are
 * gathered and reported in one warning, while the other lines stay saved. The form then closes
 * with OK even if some lines failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Adds addresses, one per line, to the unsubscribed addresses of one address list or, with
    /// the "all lists" entry, of every list.
    /// </summary>
    public class FormUnsubscribeAdd : I_Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormUnsubscribeAdd()
        {
            InitializeComponent();
        }

        private void FormUnsubscribeAdd_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                I_FormUtils.SetColorLineOnControl(this, panelCenter);

                // The table's two columns are the ones named as DisplayMember and ValueMember
                // below.
                DataTable tableList = new DataTable("Table_SubscriberList");
                Program.DataModul.Fill(tableList, "SELECT SubsL_GUIN, SubsL_Name FROM Table_SubscriberList ORDER BY SubsL_Name");
                // GUIN 0 stands for all lists; AddToUnsubscribeTable stores it as no list.
                DataRow rowAll = tableList.NewRow();
                rowAll["SubsL_GUIN"] = 0;
                rowAll["SubsL_Name"] = Resources.AllSubscriberList;
                tableList.Rows.InsertAt(rowAll, 0);

                comboBoxList.DisplayMember = "SubsL_Name";
                comboBoxList.ValueMember = "SubsL_GUIN";
                comboBoxList.DataSource = tableList;
                // Index 0 is the inserted all-lists row, because it was put in front of the sorted
                // rows.
                comboBoxList.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // Focus goes to the address box even if loading failed, so typing can start at once.
            textBoxEmails.Focus();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Without the block-list edit right nothing is written, and the restriction dialog is
            // shown instead.
            if (!Program.Options.UserRights.BlockListEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }

            try
            {
                // The bound GUIN, which is 0 for all lists, is converted to the long that
                // AddToUnsubscribeTable takes.
                long subscriberListGuin = Convert.ToInt64(comboBoxList.SelectedValue);
                List<string> wrongEmails = new List<string>();

                // The connection is opened once before the loop, and this method does not close it
                // afterwards.
                if (Program.DataModul.DbConnection.State == ConnectionState.Closed)
                {
                    Program.DataModul.DbConnection.Open();
                }
                foreach (string line in textBoxEmails.Lines)
                {
                    // Blank and whitespace-only lines, such as one left by a trailing newline, are
                    // skipped and not counted as wrong.
                    if (string.IsNullOrEmpty(line.Trim()))
                    {
                        continue;
                    }
                    try
                    {
                        Program.FormMain.DataModulSubscriber.AddToUnsubscribeTable(Program.DataModul.DbConnection, line.Trim(), subscriberListGuin);
                    }
                    catch
                    {
                        // AddToUnsubscribeTable throws only for an address it cannot parse.
                        wrongEmails.Add(line.Trim());
                    }
                }

                if (wrongEmails.Count > 0)
                {
                    // With two failing lines, the message is the count text for 2, followed by
                    // each rejected address on its own line.
                    I_MessageBox.Show(string.Format(Resources.WrongEmailsCount, wrongEmails.Count) + Environment.NewLine + string.Join(Environment.NewLine, wrongEmails),
                        Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // Setting OK before closing lets the parent form see that the save ran.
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

        private void FormUnsubscribeAdd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        private void FormUnsubscribeAdd_Resize(object sender, EventArgs e)
        {
            // Re-centres panelCenter horizontally every time the form's size changes.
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
            this.labelEmails = new System.Windows.Forms.Label();
            this.textBoxEmails = new System.Windows.Forms.TextBox();
            this.labelList = new System.Windows.Forms.Label();
            this.comboBoxList = new System.Windows.Forms.ComboBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelEmails
            // 
            this.labelEmails.AutoSize = true;
            this.labelEmails.ForeColor = System.Drawing.Color.Black;
            this.labelEmails.Location = new System.Drawing.Point(20, 15);
            this.labelEmails.Name = "labelEmails";
            this.labelEmails.Text = "Email addresses (one per line):";
            // 
            // textBoxEmails
            // 
            this.textBoxEmails.ForeColor = System.Drawing.Color.Black;
            this.textBoxEmails.Location = new System.Drawing.Point(20, 35);
            this.textBoxEmails.Multiline = true;
            this.textBoxEmails.Name = "textBoxEmails";
            this.textBoxEmails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxEmails.Size = new System.Drawing.Size(400, 180);
            // 
            // labelList
            // 
            this.labelList.AutoSize = true;
            this.labelList.ForeColor = System.Drawing.Color.Black;
            this.labelList.Location = new System.Drawing.Point(20, 228);
            this.labelList.Name = "labelList";
            this.labelList.Text = "Unsubscribe from:";
            // 
            // comboBoxList
            // 
            this.comboBoxList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxList.Location = new System.Drawing.Point(140, 225);
            this.comboBoxList.Name = "comboBoxList";
            this.comboBoxList.Size = new System.Drawing.Size(280, 21);
            // 
            // buttonSave
            // 
            this.buttonSave.ForeColor = System.Drawing.Color.Black;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(200, 262);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(105, 30);
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(315, 262);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelCenter.Controls.Add(this.labelEmails);
            this.panelCenter.Controls.Add(this.textBoxEmails);
            this.panelCenter.Controls.Add(this.labelList);
            this.panelCenter.Controls.Add(this.comboBoxList);
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Location = new System.Drawing.Point(150, 60);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(440, 310);
            // 
            // FormUnsubscribeAdd
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(740, 460);
            this.Controls.Add(this.panelCenter);
            this.Name = "FormUnsubscribeAdd";
            this.Text = "Add unsubscribed addresses";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormUnsubscribeAdd_ShowFormFirst_IForm);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormUnsubscribeAdd_KeyDown);
            this.Resize += new System.EventHandler(this.FormUnsubscribeAdd_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);
        }

        private Panel panelCenter;
        private Label labelEmails;
        private TextBox textBoxEmails;
        private Label labelList;
        private ComboBox comboBoxList;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

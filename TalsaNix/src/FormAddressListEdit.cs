/*
 * Edits the name of the current subscriber list row through the main form's shared binding source,
 * so the text box writes straight into that row. Before any save, the callers check edit rights.
 * Save then rejects an empty name, commits the pending edit with EndEdit and passes the table to
 * Program.DataModul.Update. Save-and-add then starts a new entry through the main form's AddingNew
 * handler and keeps this form open. Cancel discards the pending edit, and closing with unsaved
 * changes asks whether to save, discard or stay.
 */
#region using

using System;
using System.Windows.Forms;
using TalsaNix.Properties;
using System.Data;

#endregion

namespace TalsaNix
{
    public class FormAddressListEdit : I_Form
    {
        private System.ComponentModel.IContainer components;

        public FormAddressListEdit()
        {
            InitializeComponent();

            // The Save button takes the line colour of the top form.
            buttonSave.BackColor = I_FormUtils.topForm.ColorLine;

            // OnPropertyChanged pushes every keystroke into the bound row, so the typed name is
            // already in the row before EndEdit or the closing check runs.
            textBoxListName.DataBindings.Add("Text", Program.FormMain.bindingSourceSubscriberList, "SubsL_Name", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Without edit rights the restriction dialog is shown and the form stays open with
                // its input kept.
                if (!Program.Options.UserRights.AddressEditEnabled)
                {
                    FormUserRestriction.ShowFormDialog(null);
                    return;
                }

                // A false result means an empty name or an error already shown, so the form stays
                // open for correction.
                if (!Save())
                    return;

                I_FormUtils.CloseForm(this);
            }
            catch (Exception error)
            {
                C_Exception.ShowException(error, true);
            }
        }

        private bool Save()
        {
            bool blnSave = false;

            try
            {
                // Only null or empty text is refused here; a name made of spaces passes and is
                // saved.
                if (string.IsNullOrEmpty(textBoxListName.Text))
                {
                    I_MessageBox.Show(Resources.AddressListNameIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                // EndEdit must come before Update so the typed value is committed into the
                // DataTable row that Update writes.
                Program.FormMain.bindingSourceSubscriberList.EndEdit();

                Program.DataModul.Update(Program.FormMain.c_DataSetSubscriberList.Tables["Table_SubscriberList"]);

                blnSave = true;
            }
            catch (Exception error)
            {
                // Errors are shown here and reported as false, so no caller closes the form after
                // a failed save.
                blnSave = false;
                C_Exception.ShowException(error, true);
            }

            return blnSave;
        }

        private void buttonSaveAndAdd_Click(object sender, EventArgs e)
        {
            if (!Program.Options.UserRights.AddressEditEnabled)
            {
                FormUserRestriction.ShowFormDialog(null);
                return;
            }

            // Clearing first means a failed save never leaves an earlier confirmation on screen.
            SaveInfo(""); // Anzeige löschen

            // The name is read before saving so the confirmation shows the saved name, whatever
            // the text box holds once the new entry starts.
            string strText = textBoxListName.Text;

            try
            {
                if (Save())
                {
                    SaveInfo(strText); // Information anzeigen
                    
                    // Neues Eintrag

                    Program.FormMain.bindingSourceSubscriberList_AddingNew(Program.FormMain.bindingSourceSubscriberList, new System.ComponentModel.AddingNewEventArgs());
                }
            }
            catch (Exception error)
            {
                C_Exception.ShowException(error, true);
            }

            // Focus returns to the name box after both success and failure, ready for the next
            // entry.
            textBoxListName.Focus();  // Focus auf Listenname setzen
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Änderungen verwerfen
            try
            {
                Cancel();
                I_FormUtils.CloseForm(this);
            }
            catch (Exception error)
            {
                C_Exception.ShowException(error, true);
            }
        }

        /// <summary>
        /// CancelEdit only drops the pending edit of the current item; changes already committed by
        /// EndEdit stay in the table.
        /// </summary>
        private static void Cancel()
        {
            //  Änderungen verwerfen -> aktuelle Eingabe verwerfen
            Program.FormMain.bindingSourceSubscriberList.CancelEdit();
        }

        private void FormAddressListEdit_ShowFormFirst_IForm(I_Form form)
        {
            SaveInfo("");  // Anzeige löschen

            // Acceptierende Button für Enter setzen
            if (FormOpenState == formOpenState.Insert)
            {
                this.AcceptButton = this.buttonSaveAndAdd;  // Button - mit [ENTER] nochmal bestätigen
            }
            else
            {
                this.AcceptButton = this.buttonSave;  // Button - mit [ENTER] nochmal bestätigen
            }
            
            // Applies the line colour to the controls in the centred panel.
            I_FormUtils.SetColorLineOnControl(this, this.panelCenter);

            textBoxListName.Focus();
            // Puts the caret after the existing name without selecting it; a name of 5 characters
            // gets the caret at position 5.
            textBoxListName.Select(textBoxListName.Text.Length, 0);
        }

        /// <summary>
        /// An empty entry clears the label, while any other entry is formatted into
        /// Resources.AddressListSaveInfo; the label is made visible in both cases.
        /// </summary>
        private void SaveInfo(string Entry)
        {
            if(Entry != "")
            {
                if (I_Functions.isEmailAddress(Entry))
                    Entry = string.Format(Resources.AddressListSaveInfo, Entry);
                else
                    Entry = string.Format(Resources.AddressListSaveInfo, Entry);
            }

            labelSaveInfo.Text = Entry;
            labelSaveInfo.Visible = true;
        }

        private void FormAddressListEdit_Resize(object sender, EventArgs e)
        {
            // Keeps the panel with all controls horizontally centred whenever the form is resized.
            I_FormUtils.PanelHorizontalCenter(this, panelCenter);
        }

        private void FormAddressListEdit_FormClosing(object sender, FormClosingEventArgs e)
        {          
            // Ungespeicherten Änderungen überprüfen

            Program.FormMain.bindingSourceSubscriberList.EndEdit();

            // The prompt appears only when the data set holds changes, the close was not a Cancel
            // result (the Cancel button sets DialogResult.Cancel) and the name is not empty;
            // DataSource must be a DataSet for this cast.
            if ((Program.FormMain.bindingSourceSubscriberList.DataSource as DataSet).HasChanges() && this.DialogResult != DialogResult.Cancel && !string.IsNullOrEmpty(textBoxListName.Text))
            {
                switch (I_MessageBox.Show(Resources.SaveData, Resources.Question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Cancel:
                        // Choosing Cancel in the prompt keeps the form open.
                        e.Cancel = true;
                        return;
                    case DialogResult.No:
                        Cancel();
                        // RejectChanges also reverts rows already committed by EndEdit but not yet
                        // passed to Update.
                        Program.FormMain.c_DataSetSubscriberList.Tables["Table_SubscriberList"].RejectChanges();
                        return;
                    case DialogResult.Yes:
                        if (!Program.Options.UserRights.AddressEditEnabled)
                        {
                            FormUserRestriction.ShowFormDialog(null);
                            // Without rights the close is stopped, so the unsaved edits are kept.
                            e.Cancel = true;
                            return;
                        }

                        // The condition above guarantees a non-empty name, so Save's empty-name
                        // check cannot stop it here; the close then proceeds.
                        Save();
                        break;
                }
            }
        }

        private void FormAddressListEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes through the same I_FormUtils.CloseForm call as the Save button.
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddressListEdit));
            this.buttonSaveAndAdd = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxListName = new System.Windows.Forms.TextBox();
            this.labelListName = new System.Windows.Forms.Label();
            this.labelSaveInfo = new System.Windows.Forms.Label();
            this.panelCenter = new System.Windows.Forms.Panel();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSaveAndAdd
            // 
            resources.ApplyResources(this.buttonSaveAndAdd, "buttonSaveAndAdd");
            this.buttonSaveAndAdd.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonSaveAndAdd.ForeColor = System.Drawing.Color.Black;
            this.buttonSaveAndAdd.Name = "buttonSaveAndAdd";
            this.buttonSaveAndAdd.UseVisualStyleBackColor = false;
            this.buttonSaveAndAdd.Click += new System.EventHandler(this.buttonSaveAndAdd_Click);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.BackColor = System.Drawing.Color.Gainsboro;
            this.buttonSave.ForeColor = System.Drawing.Color.Black;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // textBoxListName
            // 
            resources.ApplyResources(this.textBoxListName, "textBoxListName");
            this.textBoxListName.ForeColor = System.Drawing.Color.Black;
            this.textBoxListName.Name = "textBoxListName";
            // 
            // labelListName
            // 
            resources.ApplyResources(this.labelListName, "labelListName");
            this.labelListName.ForeColor = System.Drawing.Color.Black;
            this.labelListName.Name = "labelListName";
            // 
            // labelSaveInfo
            // 
            resources.ApplyResources(this.labelSaveInfo, "labelSaveInfo");
            this.labelSaveInfo.ForeColor = System.Drawing.Color.Black;
            this.labelSaveInfo.Name = "labelSaveInfo";
            // 
            // panelCenter
            // 
            resources.ApplyResources(this.panelCenter, "panelCenter");
            this.panelCenter.Controls.Add(this.buttonSave);
            this.panelCenter.Controls.Add(this.labelSaveInfo);
            this.panelCenter.Controls.Add(this.buttonCancel);
            this.panelCenter.Controls.Add(this.labelListName);
            this.panelCenter.Controls.Add(this.buttonSaveAndAdd);
            this.panelCenter.Controls.Add(this.textBoxListName);
            this.panelCenter.Name = "panelCenter";
            // 
            // FormAddressListEdit
            // 
            this.AcceptButton = this.buttonSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelCenter);
            this.Name = "FormAddressListEdit";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormAddressListEdit_ShowFormFirst_IForm);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAddressListEdit_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAddressListEdit_KeyDown);
            this.Resize += new System.EventHandler(this.FormAddressListEdit_Resize);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// All these controls sit inside panelCenter, so centring the panel moves them together.
        /// </summary>
        private Button buttonSaveAndAdd;
        private Button buttonSave;
        private Button buttonCancel;
        private TextBox textBoxListName;
        private Label labelListName;
        private Label labelSaveInfo;
        private Panel panelCenter;
    }
}

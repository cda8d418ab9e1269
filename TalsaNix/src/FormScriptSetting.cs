/*
 * Edits the main form's shared script list in place. The grid shows each row's Set_Name, and the
 * text box writes the current row's Set_Value. Every change to the text box redraws the browser
 * preview. Each time the current row changes, the source box and delete button are locked or
 * unlocked according to the row's Set_Status. Save ends the grid edit, stores the scripts and
 * options, then closes. Cancel calls CancelEdit and closes. The dialog keeps no copy of the data,
 * so edits go straight into the main form's binding source.
 */
using System;
using System.Windows.Forms;
namespace TalsaNix
{
    /// <summary>
    /// Dialog for listing, adding, deleting and editing stored HTML script snippets, with a live
    /// preview.
    /// </summary>
    public class FormScriptSetting : I_Form
    {
        /// <summary>
        /// Container handed to the grid when it is created, and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
        private C_DataGridView dataGridViewScript;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.TextBox textBoxScript;
        private System.Windows.Forms.OpenFileDialog openFileDialogAntispam;
        private System.Windows.Forms.Button buttonAddScript;
        private System.Windows.Forms.Button buttonDeleteScript;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.WebBrowser webBrowserPreview;
        private System.Windows.Forms.Label labelPreview;
        private System.Windows.Forms.Label labelSourceCode;
        private System.Windows.Forms.Panel panelScript;

        public FormScriptSetting()
        {
            // Must run first, because every control field is null until it has run.
            InitializeComponent();

            I_FormUtils.SetColorLineOnControl(this, this.panelBottom);
            I_FormUtils.SetColorLineOnControl(this, null);

            try
            {
                // With column generation off, the grid shows only ColumnName, which is bound to
                // Set_Name.
                this.dataGridViewScript.AutoGenerateColumns = false;
                this.dataGridViewScript.DataSource = Program.FormMain.bindingSourceScript;

                // OnPropertyChanged writes every keystroke into Set_Value at once, so only
                // CancelEdit can revert unsaved typing.
                this.textBoxScript.DataBindings.Add("Text", Program.FormMain.bindingSourceScript, "Set_Value", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

                // Options are loaded before the main form rebinds its script source.
                Program.Options.LoadOptions(null);
                Program.FormMain.DataBindScript();
                // Attached after the data source is set: under Mono setting it raises PositionChanged
                // while Current is still null.
                Program.FormMain.bindingSourceScript.PositionChanged += this.bindingSourceScript_PositionChanged;
            }
            catch (Exception ex)
            {
                // If loading fails, the error is shown and the dialog still opens.
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Runs on each move to another row and sets whether that row can be edited or deleted.
        /// </summary>
        private void bindingSourceScript_PositionChanged(object sender, EventArgs e)
        {
            // This handler is attached to the main form's binding source, which outlives this
            // dialog, so it can run after the dialog's controls are disposed.
            if (!this.textBoxScript.IsDisposed)
            {
                // A null status means the row is treated as unlocked.
                string Status = Global_FunLib.GetFieldValueString(Program.FormMain.bindingSourceScript.Current as System.Data.DataRowView, "Set_Status");
                bool IsLock = false;
                if (Status != null)
                {
                    // A status counts as locked only when it contains "L" between two commas, so
                    // ",A,L," is locked and ",LX," is not. A locked entry gets a read-only source
                    // box and a disabled delete button.
                    IsLock = Status.IndexOf(",L,") >= 0;
                }
                this.textBoxScript.ReadOnly = IsLock;
                this.buttonDeleteScript.Enabled = !IsLock;

            }
        }


        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Discards the edit still pending on the current row before closing. Escape also
            // reaches this handler, because buttonCancel is the form's CancelButton.
            Program.FormMain.bindingSourceScript.CancelEdit();
            I_FormUtils.CloseForm(this);
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a name still being typed in the grid, so SaveScript includes it.
                this.dataGridViewScript.EndEdit();
                // Scripts are saved before options. If either call throws, the error is shown and
                // the dialog stays open.
                Program.FormMain.SaveScript();
                Program.Options.SaveOptions();
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void tabPageScript_Enter(object sender, EventArgs e)
        {
        }

        private void buttonAddScript_Click(object sender, EventArgs e)
        {
            // Calls the main form's AddingNew handler directly with fresh event args instead of
            // going through BindingSource.AddNew.
            Program.FormMain.bindingSourceScript_AddingNew(Program.FormMain.bindingSourceScript, new System.ComponentModel.AddingNewEventArgs());
        }

        private void buttonDeleteScript_Click(object sender, EventArgs e)
        {
            // With no current row the click does nothing.
            if (Program.FormMain.bindingSourceScript.Current != null)
            {
                string Status = Global_FunLib.GetFieldValueString(Program.FormMain.bindingSourceScript.Current as System.Data.DataRowView, "Set_Status");
                // The lock is checked again here, so a locked entry gets an information message
                // instead of a delete prompt.
                if (Status != null && Status.IndexOf(",L,") >= 0)
                {
                    I_MessageBox.Show(Properties.Resources.ScriptDefaultDelete, Properties.Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    if (I_MessageBox.Show(this, Properties.Resources.DeleteScript, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        // Removes the row from the shared source right away.
                        Program.FormMain.bindingSourceScript.RemoveCurrent();
                    }
                }
            }
        }

        private void textBoxScript_TextChanged(object sender, EventArgs e)
        {
            this.Preview();
        }

        private void Preview()
        {
            try
            {
                // Runs on every text change and redraws the whole preview on a dark gray
                // background.
                this.webBrowserPreview.DocumentText = C_Data.InsertImagesToHtml(string.Format("<html><Head><Body bgcolor='{1}'>{0}</Body></Head></html>", this.textBoxScript.Text, "darkgray"));
            }
            catch (Exception ex)
            {
                // Because this runs on each keystroke, a failing render can show one error per
                // character typed.
                C_Exception.ShowException(ex, true);
            }
        }

        private void FormScriptSetting_Shown(object sender, EventArgs e)
        {
            // Draws the first preview once the form is visible.
            this.Preview();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies their text and layout from resources. Because the grid
        /// blocks user adds and deletes, rows are added and deleted only through the two buttons.
        /// panelScript holds the source box, both labels and the preview browser.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormScriptSetting));
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonDeleteScript = new System.Windows.Forms.Button();
            this.buttonAddScript = new System.Windows.Forms.Button();
            this.textBoxScript = new System.Windows.Forms.TextBox();
            this.dataGridViewScript = new TalsaNix.C_DataGridView(this.components);
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.openFileDialogAntispam = new System.Windows.Forms.OpenFileDialog();
            this.webBrowserPreview = new System.Windows.Forms.WebBrowser();
            this.labelPreview = new System.Windows.Forms.Label();
            this.labelSourceCode = new System.Windows.Forms.Label();
            this.panelScript = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewScript)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.panelScript.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.BackColor = System.Drawing.Color.DarkGray;
            this.buttonSave.ForeColor = System.Drawing.Color.White;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.DarkGray;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonDeleteScript
            // 
            resources.ApplyResources(this.buttonDeleteScript, "buttonDeleteScript");
            this.buttonDeleteScript.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonDeleteScript.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonDeleteScript.ForeColor = System.Drawing.Color.Black;
            this.buttonDeleteScript.Name = "buttonDeleteScript";
            this.buttonDeleteScript.TabStop = false;
            this.buttonDeleteScript.UseVisualStyleBackColor = false;
            this.buttonDeleteScript.Click += new System.EventHandler(this.buttonDeleteScript_Click);
            // 
            // buttonAddScript
            // 
            resources.ApplyResources(this.buttonAddScript, "buttonAddScript");
            this.buttonAddScript.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonAddScript.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAddScript.ForeColor = System.Drawing.Color.Black;
            this.buttonAddScript.Name = "buttonAddScript";
            this.buttonAddScript.TabStop = false;
            this.buttonAddScript.UseVisualStyleBackColor = false;
            this.buttonAddScript.Click += new System.EventHandler(this.buttonAddScript_Click);
            // 
            // textBoxScript
            // 
            resources.ApplyResources(this.textBoxScript, "textBoxScript");
            this.textBoxScript.Name = "textBoxScript";
            this.textBoxScript.TextChanged += new System.EventHandler(this.textBoxScript_TextChanged);
            // 
            // dataGridViewScript
            // 
            this.dataGridViewScript.AllowUserToAddRows = false;
            this.dataGridViewScript.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridViewScript, "dataGridViewScript");
            this.dataGridViewScript.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewScript.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewScript.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewScript.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName});
            this.dataGridViewScript.Cursor = System.Windows.Forms.Cursors.Default;
            this.dataGridViewScript.DataSourceFull = null;
            this.dataGridViewScript.DoubleBufferedEnabled = true;
            this.dataGridViewScript.IndexStart = 0;
            this.dataGridViewScript.Name = "dataGridViewScript";
            this.dataGridViewScript.SettingsException = null;
            this.dataGridViewScript.SettingsImage = null;
            this.dataGridViewScript.SettingsName = null;
            // 
            // ColumnName
            // 
            this.ColumnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnName.DataPropertyName = "Set_Name";
            resources.ApplyResources(this.ColumnName, "ColumnName");
            this.ColumnName.Name = "ColumnName";
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonSave);
            this.panelBottom.Controls.Add(this.buttonCancel);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // openFileDialogAntispam
            // 
            this.openFileDialogAntispam.FileName = "spamassassin.exe";
            resources.ApplyResources(this.openFileDialogAntispam, "openFileDialogAntispam");
            // 
            // webBrowserPreview
            // 
            resources.ApplyResources(this.webBrowserPreview, "webBrowserPreview");
            this.webBrowserPreview.Name = "webBrowserPreview";
            // 
            // labelPreview
            // 
            resources.ApplyResources(this.labelPreview, "labelPreview");
            this.labelPreview.Name = "labelPreview";
            // 
            // labelSourceCode
            // 
            resources.ApplyResources(this.labelSourceCode, "labelSourceCode");
            this.labelSourceCode.Name = "labelSourceCode";
            // 
            // panelScript
            // 
            resources.ApplyResources(this.panelScript, "panelScript");
            this.panelScript.Controls.Add(this.textBoxScript);
            this.panelScript.Controls.Add(this.labelSourceCode);
            this.panelScript.Controls.Add(this.labelPreview);
            this.panelScript.Controls.Add(this.webBrowserPreview);
            this.panelScript.Name = "panelScript";
            // 
            // FormScriptSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelScript);
            this.Controls.Add(this.buttonDeleteScript);
            this.Controls.Add(this.buttonAddScript);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.dataGridViewScript);
            this.Name = "FormScriptSetting";
            this.Shown += new System.EventHandler(this.FormScriptSetting_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewScript)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.panelScript.ResumeLayout(false);
            this.panelScript.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

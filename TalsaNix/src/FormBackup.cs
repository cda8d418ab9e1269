/*
 * Fills the path box from a stored user value, or from a default that depends on the database
 * type, and loads the automatic-backup options when the form is first shown. Backup and Restore
 * run on the UI thread and subscribe C_DataModul_OnOutput to the static OnBackup or OnRestore
 * event only for the run, so service messages appear in the output box. A successful backup and
 * Save both store the path; Save also stores the automatic-backup options through Program.Options
 * before closing.
 */
using System;
using System.Windows.Forms;
using FirebirdSql.Data.Services;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Backup and restore of the database to and from a file (C_DataModul.BackupDatabase and
    /// RestoreDatabase), and the automatic backup on closing (Program.Options.AutoBackup).
    /// </summary>
    public class FormBackup : I_Form
    {
        public FormBackup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to ShowFormFirst_IForm in InitializeComponent; an error is shown and leaves any
        /// control not yet set at its designer value.
        /// </summary>
        private void FormBackup_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                // Firebird uses an .FBK file name and every other database type a .BAK one, both
                // under the Backup folder of DataPath.
                string defaultPath = C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird
                    ? C_Data.DataPath + @"\Backup\SenderMaticFbBackup.FBK"
                    : C_Data.DataPath + @"\Backup\SenderMaticBackup.BAK";
                textBoxBackupPath.Text = C_Functions.GetUserValueString("BackupPath", defaultPath);

                // LoadAutobackup comes first so the check boxes show the stored options rather
                // than whatever AutoBackup held before.
                Program.Options.LoadAutobackup();
                checkBoxAutoBackup.Checked = Program.Options.AutoBackup.Enabled;
                checkBoxAutoBackupQuestion.Checked = Program.Options.AutoBackup.ShowQuestion;
                checkBoxBackupDay.Checked = Program.Options.AutoBackup.OnePerDay;
                checkBoxBackupLimit.Checked = Program.Options.AutoBackup.DeleteOld;
                // NumericUpDown throws when Value is outside Minimum..Maximum, so the stored limit
                // is clamped to 1..1000: 0 becomes 1 and 5000 becomes 1000.
                numericUpDownBackupLimit.Value = Math.Max(numericUpDownBackupLimit.Minimum, Math.Min(numericUpDownBackupLimit.Maximum, Program.Options.AutoBackup.BackupLimit));

                I_FormUtils.SetColorLineOnControl(this);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                // The dialog starts from the folder and file name in the path box; cancelling
                // leaves the path unchanged.
                saveFileDialog.Filter = C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird ? Resources.BackupFilterFirebird : Resources.BackupFilterMsSql;
                saveFileDialog.FileName = System.IO.Path.GetFileName(textBoxBackupPath.Text);
                saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(textBoxBackupPath.Text);
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxBackupPath.Text = saveFileDialog.FileName;
                }
            }
        }

        private void buttonBackup_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            textBoxOutput.Text = "";
            labelWait.Text = Resources.BackupMessage;
            // Update repaints the label at once, because the backup blocks the UI thread and no
            // paint message would be handled until it ends.
            labelWait.Update();
            try
            {
                string backupPath = textBoxBackupPath.Text;
                // Creates the target folder, such as the Backup folder of the default path, if it
                // is missing.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(backupPath));
                // Removing before adding keeps exactly one subscription to the static event, so
                // each message is appended once; the inner finally removes it again so the event
                // does not keep this form alive after the run.
                C_DataModul.OnBackup -= C_DataModul_OnOutput;
                C_DataModul.OnBackup += C_DataModul_OnOutput;
                try
                {
                    C_DataModul.BackupDatabase(Program.DataModul.DbConnection, backupPath);
                }
                finally
                {
                    C_DataModul.OnBackup -= C_DataModul_OnOutput;
                }
                // Reached only when BackupDatabase returned without an exception, so a failed
                // backup does not replace the stored path.
                C_Functions.SetUserValue("BackupPath", backupPath);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                labelWait.Text = null;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The restored database replaces the current one; its version is then checked as after
        /// the restore in the settings. A failed restore leaves the program without a connection.
        /// </summary>
        private void buttonRestore_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird ? Resources.BackupFilterFirebird : Resources.BackupFilterMsSql;
                openFileDialog.FileName = System.IO.Path.GetFileName(textBoxBackupPath.Text);
                openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(textBoxBackupPath.Text);
                if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                this.Cursor = Cursors.WaitCursor;
                textBoxOutput.Text = "";
                labelWait.Text = Resources.BackupMessage;
                labelWait.Update();
                C_DataModul.OnRestore -= C_DataModul_OnOutput;
                C_DataModul.OnRestore += C_DataModul_OnOutput;
                try
                {
                    // A non-negative result sets the start state to OK and has the top form check
                    // the database version, and a negative one sets BadConnection; an exception is
                    // only shown and leaves the start state unchanged.
                    if (C_DataModul.RestoreDatabase(Program.DataModul.DbConnection, openFileDialog.FileName, null, C_Data.DatabaseName) >= 0)
                    {
                        Program.AfterStartStateActual = Program.AfterStartState.OK;
                        I_FormUtils.topForm.CheckDBVersion();
                    }
                    else
                    {
                        Program.AfterStartStateActual = Program.AfterStartState.BadConnection;
                    }
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
                finally
                {
                    C_DataModul.OnRestore -= C_DataModul_OnOutput;
                    labelWait.Text = null;
                    this.Cursor = Cursors.Default;
                }
            }
        }

        private void C_DataModul_OnOutput(object sender, ServiceOutputEventArgs e)
        {
            // Skips messages that arrive after the form has been disposed; each message becomes
            // one line of the output box.
            if (!this.IsDisposed)
            {
                textBoxOutput.AppendText(e.Message + "\r\n");
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The path is stored even if no backup was made; an error from SaveAutobackup
                // keeps the form open, since CloseForm comes after it.
                C_Functions.SetUserValue("BackupPath", textBoxBackupPath.Text);
                Program.Options.AutoBackup.Enabled = checkBoxAutoBackup.Checked;
                Program.Options.AutoBackup.ShowQuestion = checkBoxAutoBackupQuestion.Checked;
                Program.Options.AutoBackup.OnePerDay = checkBoxBackupDay.Checked;
                Program.Options.AutoBackup.DeleteOld = checkBoxBackupLimit.Checked;
                Program.Options.AutoBackup.BackupLimit = (int)numericUpDownBackupLimit.Value;
                Program.Options.SaveAutobackup();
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

        /// <summary>
        /// Only CancelButton is set, so Escape cancels while Enter does not save; the anchors let
        /// the path and output boxes stretch and keep the option group and buttons at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelBackupPath = new System.Windows.Forms.Label();
            this.textBoxBackupPath = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonBackup = new System.Windows.Forms.Button();
            this.buttonRestore = new System.Windows.Forms.Button();
            this.labelWait = new System.Windows.Forms.Label();
            this.textBoxOutput = new System.Windows.Forms.TextBox();
            this.groupBoxAutoBackup = new System.Windows.Forms.GroupBox();
            this.checkBoxAutoBackup = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoBackupQuestion = new System.Windows.Forms.CheckBox();
            this.checkBoxBackupDay = new System.Windows.Forms.CheckBox();
            this.checkBoxBackupLimit = new System.Windows.Forms.CheckBox();
            this.numericUpDownBackupLimit = new System.Windows.Forms.NumericUpDown();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxAutoBackup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBackupLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // labelBackupPath
            // 
            this.labelBackupPath.AutoSize = true;
            this.labelBackupPath.Location = new System.Drawing.Point(12, 15);
            this.labelBackupPath.Name = "labelBackupPath";
            this.labelBackupPath.Text = "Backup file:";
            // 
            // textBoxBackupPath
            // 
            this.textBoxBackupPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxBackupPath.Location = new System.Drawing.Point(100, 12);
            this.textBoxBackupPath.Name = "textBoxBackupPath";
            this.textBoxBackupPath.Size = new System.Drawing.Size(457, 20);
            this.textBoxBackupPath.TabIndex = 0;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowse.Location = new System.Drawing.Point(563, 11);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(25, 22);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonBackup
            // 
            this.buttonBackup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBackup.Location = new System.Drawing.Point(100, 42);
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.Size = new System.Drawing.Size(100, 28);
            this.buttonBackup.TabIndex = 2;
            this.buttonBackup.Text = "Back up";
            this.buttonBackup.Click += new System.EventHandler(this.buttonBackup_Click);
            // 
            // buttonRestore
            // 
            this.buttonRestore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRestore.Location = new System.Drawing.Point(206, 42);
            this.buttonRestore.Name = "buttonRestore";
            this.buttonRestore.Size = new System.Drawing.Size(100, 28);
            this.buttonRestore.TabIndex = 3;
            this.buttonRestore.Text = "Restore...";
            this.buttonRestore.Click += new System.EventHandler(this.buttonRestore_Click);
            // 
            // labelWait
            // 
            this.labelWait.AutoSize = true;
            this.labelWait.Location = new System.Drawing.Point(315, 50);
            this.labelWait.Name = "labelWait";
            // 
            // textBoxOutput
            // 
            this.textBoxOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOutput.Location = new System.Drawing.Point(12, 80);
            this.textBoxOutput.Multiline = true;
            this.textBoxOutput.Name = "textBoxOutput";
            this.textBoxOutput.ReadOnly = true;
            this.textBoxOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxOutput.Size = new System.Drawing.Size(576, 160);
            this.textBoxOutput.TabIndex = 4;
            this.textBoxOutput.WordWrap = false;
            // 
            // groupBoxAutoBackup
            // 
            this.groupBoxAutoBackup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxAutoBackup.Controls.Add(this.checkBoxAutoBackup);
            this.groupBoxAutoBackup.Controls.Add(this.checkBoxAutoBackupQuestion);
            this.groupBoxAutoBackup.Controls.Add(this.checkBoxBackupDay);
            this.groupBoxAutoBackup.Controls.Add(this.checkBoxBackupLimit);
            this.groupBoxAutoBackup.Controls.Add(this.numericUpDownBackupLimit);
            this.groupBoxAutoBackup.Location = new System.Drawing.Point(12, 248);
            this.groupBoxAutoBackup.Name = "groupBoxAutoBackup";
            this.groupBoxAutoBackup.Size = new System.Drawing.Size(576, 100);
            this.groupBoxAutoBackup.TabIndex = 5;
            this.groupBoxAutoBackup.TabStop = false;
            this.groupBoxAutoBackup.Text = "Automatic backup when the program closes";
            // 
            // checkBoxAutoBackup
            // 
            this.checkBoxAutoBackup.AutoSize = true;
            this.checkBoxAutoBackup.Location = new System.Drawing.Point(12, 22);
            this.checkBoxAutoBackup.Name = "checkBoxAutoBackup";
            this.checkBoxAutoBackup.TabIndex = 0;
            this.checkBoxAutoBackup.Text = "Back up automatically";
            // 
            // checkBoxAutoBackupQuestion
            // 
            this.checkBoxAutoBackupQuestion.AutoSize = true;
            this.checkBoxAutoBackupQuestion.Location = new System.Drawing.Point(250, 22);
            this.checkBoxAutoBackupQuestion.Name = "checkBoxAutoBackupQuestion";
            this.checkBoxAutoBackupQuestion.TabIndex = 1;
            this.checkBoxAutoBackupQuestion.Text = "Ask before the backup";
            // 
            // checkBoxBackupDay
            // 
            this.checkBoxBackupDay.AutoSize = true;
            this.checkBoxBackupDay.Location = new System.Drawing.Point(12, 47);
            this.checkBoxBackupDay.Name = "checkBoxBackupDay";
            this.checkBoxBackupDay.TabIndex = 2;
            this.checkBoxBackupDay.Text = "One backup a day";
            // 
            // checkBoxBackupLimit
            // 
            this.checkBoxBackupLimit.AutoSize = true;
            this.checkBoxBackupLimit.Location = new System.Drawing.Point(12, 72);
            this.checkBoxBackupLimit.Name = "checkBoxBackupLimit";
            this.checkBoxBackupLimit.TabIndex = 3;
            this.checkBoxBackupLimit.Text = "Delete old backups, keep:";
            // 
            // numericUpDownBackupLimit
            // 
            this.numericUpDownBackupLimit.Location = new System.Drawing.Point(250, 70);
            this.numericUpDownBackupLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownBackupLimit.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownBackupLimit.Name = "numericUpDownBackupLimit";
            this.numericUpDownBackupLimit.Size = new System.Drawing.Size(70, 20);
            this.numericUpDownBackupLimit.TabIndex = 4;
            this.numericUpDownBackupLimit.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(398, 358);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(92, 30);
            this.buttonSave.TabIndex = 6;
            this.buttonSave.Text = "Save";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(496, 358);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(92, 30);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormBackup
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.labelBackupPath);
            this.Controls.Add(this.textBoxBackupPath);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.buttonBackup);
            this.Controls.Add(this.buttonRestore);
            this.Controls.Add(this.labelWait);
            this.Controls.Add(this.textBoxOutput);
            this.Controls.Add(this.groupBoxAutoBackup);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCancel);
            this.Name = "FormBackup";
            this.Text = "Backup";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormBackup_ShowFormFirst_IForm);
            this.groupBoxAutoBackup.ResumeLayout(false);
            this.groupBoxAutoBackup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBackupLimit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelBackupPath;
        private TextBox textBoxBackupPath;
        private Button buttonBrowse;
        private Button buttonBackup;
        private Button buttonRestore;
        /// <summary>
        /// Empty except during a backup or restore; both handlers clear it in their finally blocks.
        /// </summary>
        private Label labelWait;
        private TextBox textBoxOutput;
        private GroupBox groupBoxAutoBackup;
        private CheckBox checkBoxAutoBackup;
        private CheckBox checkBoxAutoBackupQuestion;
        private CheckBox checkBoxBackupDay;
        private CheckBox checkBoxBackupLimit;
        private NumericUpDown numericUpDownBackupLimit;
        private Button buttonSave;
        private Button buttonCancel;
    }
}

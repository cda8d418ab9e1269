/*
 * Lets the user choose an online or local antispam mode and a local executable path, and keeps
 * both in Program.Options. The constructor reloads the options and copies the mode and path into
 * the controls. Save writes them back, saves and closes the form, while Cancel closes without
 * writing. Errors are shown through C_Exception.ShowException instead of being thrown on.
 */
using C_UsLibPublic;
using TalsaNix.Properties;
using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    public class FormSpamSetting : I_Form
    {
        private IContainer components = null;

        private Button buttonSave;

        private Button buttonCancel;

        private Panel panelSpamassassin;

        private Button buttonBrowse;

        private TextBox textBoxSpamassassin;

        private Label label1;

        private RadioButton radioButtonOnline;

        private RadioButton radioButtonLocal;

        private Label label2;

        private OpenFileDialog openFileDialogAntispam;

        private LinkLabel linkLabelSpamassassin;

        public FormSpamSetting()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this, panelSpamassassin);
            try
            {
                Program.Options.LoadOptions(null);
                // Any mode other than exactly "ONLINE", including null or different casing,
                // selects Local.
                radioButtonOnline.Checked = (Program.Options.AntispamMode == "ONLINE");
                radioButtonLocal.Checked = !radioButtonOnline.Checked;
                textBoxSpamassassin.Text = Program.Options.AntispamPath;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // The text box is read-only, so this dialog is the only way to change the path, and
            // cancelling keeps the old value.
            if (openFileDialogAntispam.ShowDialog() == DialogResult.OK)
            {
                textBoxSpamassassin.Text = openFileDialogAntispam.FileName;
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the two strings "ONLINE" and "LOCAL" are ever written.
                if (!radioButtonLocal.Checked)
                {
                    Program.Options.AntispamMode = "ONLINE";
                }
                else
                {
                    Program.Options.AntispamMode = "LOCAL";
                }
                // The path is stored in either mode, so switching to Online keeps the last local
                // path.
                Program.Options.AntispamPath = textBoxSpamassassin.Text;
                Program.Options.SaveOptions();
                // The form closes only if saving did not throw; on failure it stays open with the
                // user's choices.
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

        private void FormSpamSetting_Resize(object sender, EventArgs e)
        {
            // The panel is centred again on every resize.
            I_FormUtils.PanelHorizontalCenter(this, panelSpamassassin);
        }

        private void textBoxSpamassassin_TextChanged(object sender, EventArgs e)
        {
        }

        private void panelSpamassassin_Paint(object sender, PaintEventArgs e)
        {
        }

        private void label1_Click(object sender, EventArgs e)
        {
        }

        private void linkLabelSpamassassin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // A failure to open the resource URL is shown instead of ending the program.
                Process.Start(Resources.UrlSpamAssassin);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Local is checked here by default, but the constructor then overrides it with the loaded
        /// mode.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TalsaNix.FormSpamSetting));
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelSpamassassin = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonLocal = new System.Windows.Forms.RadioButton();
            this.radioButtonOnline = new System.Windows.Forms.RadioButton();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxSpamassassin = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialogAntispam = new System.Windows.Forms.OpenFileDialog();
            this.linkLabelSpamassassin = new System.Windows.Forms.LinkLabel();
            this.panelSpamassassin.SuspendLayout();
            this.SuspendLayout();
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
            // panelSpamassassin
            // 
            this.panelSpamassassin.Controls.Add(this.linkLabelSpamassassin);
            this.panelSpamassassin.Controls.Add(this.buttonSave);
            this.panelSpamassassin.Controls.Add(this.buttonBrowse);
            this.panelSpamassassin.Controls.Add(this.buttonCancel);
            this.panelSpamassassin.Controls.Add(this.radioButtonOnline);
            this.panelSpamassassin.Controls.Add(this.radioButtonLocal);
            this.panelSpamassassin.Controls.Add(this.textBoxSpamassassin);
            this.panelSpamassassin.Controls.Add(this.label2);
            this.panelSpamassassin.Controls.Add(this.label1);
            resources.ApplyResources(this.panelSpamassassin, "panelSpamassassin");
            this.panelSpamassassin.Name = "panelSpamassassin";
            this.panelSpamassassin.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSpamassassin_Paint);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // radioButtonLocal
            // 
            resources.ApplyResources(this.radioButtonLocal, "radioButtonLocal");
            this.radioButtonLocal.Checked = true;
            this.radioButtonLocal.ForeColor = System.Drawing.Color.Black;
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.UseVisualStyleBackColor = true;
            // 
            // radioButtonOnline
            // 
            resources.ApplyResources(this.radioButtonOnline, "radioButtonOnline");
            this.radioButtonOnline.ForeColor = System.Drawing.Color.Black;
            this.radioButtonOnline.Name = "radioButtonOnline";
            this.radioButtonOnline.UseVisualStyleBackColor = true;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.ForeColor = System.Drawing.Color.Black;
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxSpamassassin
            // 
            resources.ApplyResources(this.textBoxSpamassassin, "textBoxSpamassassin");
            this.textBoxSpamassassin.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBoxSpamassassin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSpamassassin.ForeColor = System.Drawing.Color.DimGray;
            this.textBoxSpamassassin.Name = "textBoxSpamassassin";
            this.textBoxSpamassassin.ReadOnly = true;
            this.textBoxSpamassassin.TextChanged += new System.EventHandler(this.textBoxSpamassassin_TextChanged);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // openFileDialogAntispam
            // 
            this.openFileDialogAntispam.FileName = "spamassassin.exe";
            resources.ApplyResources(this.openFileDialogAntispam, "openFileDialogAntispam");
            // 
            // linkLabelSpamassassin
            // 
            resources.ApplyResources(this.linkLabelSpamassassin, "linkLabelSpamassassin");
            this.linkLabelSpamassassin.ForeColor = System.Drawing.Color.DimGray;
            this.linkLabelSpamassassin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.linkLabelSpamassassin.Name = "linkLabelSpamassassin";
            this.linkLabelSpamassassin.TabStop = true;
            this.linkLabelSpamassassin.UseCompatibleTextRendering = true;
            this.linkLabelSpamassassin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSpamassassin_LinkClicked);
            // 
            // FormSpamSetting
            // 
            this.AcceptButton = this.buttonSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelSpamassassin);
            this.Name = "FormSpamSetting";
            this.Resize += new System.EventHandler(this.FormSpamSetting_Resize);
            this.panelSpamassassin.ResumeLayout(false);
            this.panelSpamassassin.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

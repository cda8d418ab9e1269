using System;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// The part of FormInstallMsSql that looks for a local Microsoft SQL Server. The server's
    /// installer runs only on Windows, so on this system a missing server is only reported, with
    /// a link to the help page; nothing is downloaded and InstallPath stays null.
    /// </summary>
    public class C_MsSqlInstallerControl : UserControl
    {
        private string _installPath = null;

        public C_MsSqlInstallerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The folder with the downloaded installer files, which C_Data deletes after a successful
        /// connection; null when nothing was downloaded.
        /// </summary>
        public string InstallPath
        {
            get { return _installPath; }
        }

        /// <summary>
        /// Returns true when a local SQL Server instance exists. Otherwise, with showWindow, the
        /// window is shown modally and says that the server cannot be installed here; the caller
        /// then finds no connection.
        /// </summary>
        public bool CheckMsSqlServer(bool showWindow)
        {
            bool installed = false;
            try
            {
                installed = SoldeDex.C_SqlInstances.GetLocalSqlServerInstanceNames().Count > 0;
            }
            catch
            {
            }
            if (!installed && showWindow)
            {
                Form form = this.FindForm();
                if (form != null && !form.Visible)
                {
                    form.ShowDialog(Program.FormMain);
                }
            }
            return installed;
        }

        private void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FormSetting.ShowWebPage(Resources.URL_HelpMSSql);
        }

        private void InitializeComponent()
        {
            this.labelInfo = new System.Windows.Forms.Label();
            this.linkLabelHelp = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(10, 10);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(400, 60);
            this.labelInfo.Text = Resources.MsSqlInstallNotPossible;
            // 
            // linkLabelHelp
            // 
            this.linkLabelHelp.AutoSize = true;
            this.linkLabelHelp.Location = new System.Drawing.Point(10, 75);
            this.linkLabelHelp.Name = "linkLabelHelp";
            this.linkLabelHelp.TabIndex = 0;
            this.linkLabelHelp.TabStop = true;
            this.linkLabelHelp.Text = Resources.URL_HelpMSSql;
            this.linkLabelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelp_LinkClicked);
            // 
            // C_MsSqlInstallerControl
            // 
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.linkLabelHelp);
            this.Name = "C_MsSqlInstallerControl";
            this.Size = new System.Drawing.Size(420, 100);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelInfo;
        private LinkLabel linkLabelHelp;
    }
}

/*
 * A fixed dialog that holds the public c_MsSqlInstallerControl, so owners can reach the control
 * directly. Its Close button is both the accept and the cancel button and returns
 * DialogResult.Cancel.
 */
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Window of the Microsoft SQL Server check that C_Data runs when the local server cannot be
    /// reached; C_MsSqlInstaller keeps the one instance. The work is done by its
    /// c_MsSqlInstallerControl.
    /// </summary>
    public class FormInstallMsSql : I_Form
    {
        public FormInstallMsSql()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        private void InitializeComponent()
        {
            this.c_MsSqlInstallerControl = new TalsaNix.C_MsSqlInstallerControl();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // c_MsSqlInstallerControl
            // 
            this.c_MsSqlInstallerControl.Location = new System.Drawing.Point(2, 2);
            this.c_MsSqlInstallerControl.Name = "c_MsSqlInstallerControl";
            this.c_MsSqlInstallerControl.Size = new System.Drawing.Size(420, 100);
            this.c_MsSqlInstallerControl.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.Location = new System.Drawing.Point(337, 110);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 25);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            // 
            // FormInstallMsSql
            // 
            this.AcceptButton = this.buttonClose;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(424, 147);
            this.Controls.Add(this.c_MsSqlInstallerControl);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInstallMsSql";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Microsoft SQL Server";
            this.ResumeLayout(false);
        }

        public C_MsSqlInstallerControl c_MsSqlInstallerControl;
        private Button buttonClose;
    }
}

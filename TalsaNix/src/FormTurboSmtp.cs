/*
 * Dialog that offers two fixed relay hosts, a port list, an SSL box, and login and password boxes.
 * The opener reads the public controls after OK. OK closes through the button's own DialogResult,
 * with no checks here. The port combo is bound to pairs shown by their Key text and valued by the
 * int, and it starts at 587. SSL and port follow each other both ways: ticking SSL selects 465,
 * clearing it selects 587, and picking 465 by hand ticks SSL.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Fills FormSetting's SMTP fields for the turboSMTP relay service: its server, a port, the
    /// account's login and password, and SSL.
    /// </summary>
    public class FormTurboSmtp : I_Form
    {
        public FormTurboSmtp()
        {
            InitializeComponent();

            // The DropDownList style together with SelectedIndex 0 means one host is always
            // chosen, starting with the first.
            comboBoxServer.Items.AddRange(new object[] { "pro.turbo-smtp.com", "pro.eu.turbo-smtp.com" });
            comboBoxServer.SelectedIndex = 0;

            // FormSetting reads the port as SelectedValue, so the list is bound with a value member.
            comboBoxPort.DisplayMember = "Key";
            comboBoxPort.ValueMember = "Value";
            comboBoxPort.DataSource = new List<KeyValuePair<string, int>>
            {
                new KeyValuePair<string, int>("25", 25),
                new KeyValuePair<string, int>("587", 587),
                new KeyValuePair<string, int>("2525", 2525),
                new KeyValuePair<string, int>("465 (SSL)", 465)
            };
            // SelectedValue is matched against the bound int values, so 587 selects the second
            // entry.
            comboBoxPort.SelectedValue = 587;

            I_FormUtils.SetColorLineOnControl(this);
        }

        /// <summary>
        /// The relay takes SSL on connect only on port 465, so the SSL choice and the port follow
        /// each other.
        /// </summary>
        private void checkBoxSsl_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPort.SelectedValue = checkBoxSsl.Checked ? 465 : 587;
        }

        private void comboBoxPort_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only for the user's own picks, not for the
            // SelectedValue set in checkBoxSsl_CheckedChanged. The "is int" test turns a null
            // selection into no SSL.
            checkBoxSsl.Checked = comboBoxPort.SelectedValue is int port && port == 465;
        }

        private void InitializeComponent()
        {
            this.labelServer = new System.Windows.Forms.Label();
            this.comboBoxServer = new System.Windows.Forms.ComboBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.comboBoxPort = new System.Windows.Forms.ComboBox();
            this.checkBoxSsl = new System.Windows.Forms.CheckBox();
            this.labelUsername = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(12, 15);
            this.labelServer.Name = "labelServer";
            this.labelServer.Text = "Server:";
            // 
            // comboBoxServer
            // 
            this.comboBoxServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxServer.Location = new System.Drawing.Point(120, 12);
            this.comboBoxServer.Name = "comboBoxServer";
            this.comboBoxServer.Size = new System.Drawing.Size(200, 21);
            this.comboBoxServer.TabIndex = 0;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(12, 45);
            this.labelPort.Name = "labelPort";
            this.labelPort.Text = "Port:";
            // 
            // comboBoxPort
            // 
            this.comboBoxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPort.Location = new System.Drawing.Point(120, 42);
            this.comboBoxPort.Name = "comboBoxPort";
            this.comboBoxPort.Size = new System.Drawing.Size(100, 21);
            this.comboBoxPort.TabIndex = 1;
            this.comboBoxPort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPort_SelectionChangeCommitted);
            // 
            // checkBoxSsl
            // 
            this.checkBoxSsl.AutoSize = true;
            this.checkBoxSsl.Location = new System.Drawing.Point(235, 44);
            this.checkBoxSsl.Name = "checkBoxSsl";
            this.checkBoxSsl.TabIndex = 2;
            this.checkBoxSsl.Text = "SSL";
            this.checkBoxSsl.CheckedChanged += new System.EventHandler(this.checkBoxSsl_CheckedChanged);
            // 
            // labelUsername
            // 
            this.labelUsername.AutoSize = true;
            this.labelUsername.Location = new System.Drawing.Point(12, 75);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Text = "User name (e-mail):";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(120, 72);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(200, 20);
            this.textBoxUsername.TabIndex = 3;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 105);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(120, 102);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(200, 20);
            this.textBoxPassword.TabIndex = 4;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Location = new System.Drawing.Point(164, 140);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(245, 140);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormTurboSmtp
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(334, 177);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.comboBoxServer);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.comboBoxPort);
            this.Controls.Add(this.checkBoxSsl);
            this.Controls.Add(this.labelUsername);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTurboSmtp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "turboSMTP";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelServer;
        public ComboBox comboBoxServer;
        private Label labelPort;
        public ComboBox comboBoxPort;
        public CheckBox checkBoxSsl;
        private Label labelUsername;
        public TextBox textBoxUsername;
        private Label labelPassword;
        public TextBox textBoxPassword;
        private Button buttonOK;
        private Button buttonCancel;
    }
}

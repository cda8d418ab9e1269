/*
 * A WinForms row control that shows a line of text, a status icon and a Repair button, laid out
 * from left to right. Setting Mode hides all three icons and the button, then shows the icon for
 * the chosen mode, plus the button for Warning or Stop. The constructor runs InitializeComponent
 * before applying the default Ok mode, because Mode works on the child controls. Repair clicks are
 * passed on to OnClickButton subscribers, with the button as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    public class C_CheckRow : UserControl
    {
        public enum TCheckMode { Ok, Warning, Stop };
        public enum TCheckProperty { AddressList, Smtp, Pop, Word };
        private TCheckMode _mode = TCheckMode.Ok;
        /// <summary>
        /// Only stored and returned by CheckProperty; nothing in this control reads it.
        /// </summary>
        private TCheckProperty _checkProperty = TCheckProperty.Smtp;

        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.LinkLabel linkLabelText;
        public System.Windows.Forms.Button buttonRepair;
        public System.Windows.Forms.Panel panelButton;
        public System.Windows.Forms.PictureBox pictureBoxOk;
        public System.Windows.Forms.Panel panelImage;
        public System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.PictureBox pictureBoxStop;

        /// <summary>
        /// Raised only by the Repair button, which is visible only in Warning or Stop mode.
        /// </summary>
        public event EventHandler OnClickButton;

        public C_CheckRow()
        {
            InitializeComponent();
            this.Mode = _mode;
        }

        [Localizable(true)]
        public string TextContent
        {
            get { return this.linkLabelText.Text; }
            set { this.linkLabelText.Text = value; }
        }

        public TCheckProperty CheckProperty
        {
            get { return _checkProperty; }
            set { _checkProperty = value; }
        }

        public TCheckMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // Hiding every control first leaves only the new mode's controls visible; a cast
                // value outside the enum leaves all of them hidden.
                this.pictureBoxOk.Visible = false;
                this.pictureBoxStop.Visible = false;
                this.pictureBoxWarning.Visible = false;
                this.buttonRepair.Visible = false;
                switch (_mode)
                {
                    case TCheckMode.Ok:
                        this.pictureBoxOk.Visible = true;
                        break;
                    case TCheckMode.Warning:
                        this.pictureBoxWarning.Visible = true;
                        this.buttonRepair.Visible = true;
                        break;
                    case TCheckMode.Stop:
                        this.pictureBoxStop.Visible = true;
                        this.buttonRepair.Visible = true;
                        break;
                }
                this.Update();
            }
        }

        private void buttonRepair_Click(object sender, EventArgs e)
        {
            if (OnClickButton != null)
            {
                OnClickButton(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Later-added controls dock first, so panelButton takes the right edge (x 468), panelImage
        /// sits beside it (x 402), and the label fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.linkLabelText = new System.Windows.Forms.LinkLabel();
            this.buttonRepair = new System.Windows.Forms.Button();
            this.panelButton = new System.Windows.Forms.Panel();
            this.pictureBoxOk = new System.Windows.Forms.PictureBox();
            this.panelImage = new System.Windows.Forms.Panel();
            this.pictureBoxStop = new System.Windows.Forms.PictureBox();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.panelButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOk)).BeginInit();
            this.panelImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLabelText
            // 
            this.linkLabelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkLabelText.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.linkLabelText.Location = new System.Drawing.Point(0, 0);
            this.linkLabelText.Name = "linkLabelText";
            this.linkLabelText.Padding = new System.Windows.Forms.Padding(10, 6, 10, 6);
            this.linkLabelText.Size = new System.Drawing.Size(402, 73);
            this.linkLabelText.TabIndex = 0;
            this.linkLabelText.Text = "linkLabelText";
            this.linkLabelText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonRepair
            // 
            this.buttonRepair.BackColor = System.Drawing.Color.DarkGray;
            this.buttonRepair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRepair.ForeColor = System.Drawing.Color.White;
            this.buttonRepair.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRepair.Location = new System.Drawing.Point(23, 21);
            this.buttonRepair.Name = "buttonRepair";
            this.buttonRepair.Size = new System.Drawing.Size(120, 30);
            this.buttonRepair.TabIndex = 1;
            this.buttonRepair.Text = "Repair";
            this.buttonRepair.UseVisualStyleBackColor = false;
            this.buttonRepair.Click += new System.EventHandler(this.buttonRepair_Click);
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.buttonRepair);
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelButton.Location = new System.Drawing.Point(468, 0);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(162, 73);
            this.panelButton.TabIndex = 2;
            // 
            // pictureBoxOk
            // 
            this.pictureBoxOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxOk.Image = global::TalsaNix.Properties.Resources._112_Tick_Green_32x32_72;
            this.pictureBoxOk.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxOk.Name = "pictureBoxOk";
            this.pictureBoxOk.Size = new System.Drawing.Size(66, 73);
            this.pictureBoxOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxOk.TabIndex = 3;
            this.pictureBoxOk.TabStop = false;
            // 
            // panelImage
            // 
            this.panelImage.Controls.Add(this.pictureBoxStop);
            this.panelImage.Controls.Add(this.pictureBoxWarning);
            this.panelImage.Controls.Add(this.pictureBoxOk);
            this.panelImage.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelImage.Location = new System.Drawing.Point(402, 0);
            this.panelImage.Name = "panelImage";
            this.panelImage.Size = new System.Drawing.Size(66, 73);
            this.panelImage.TabIndex = 4;
            // 
            // pictureBoxStop
            // 
            this.pictureBoxStop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxStop.Image = global::TalsaNix.Properties.Resources._009_HighPriority_32x32_72;
            this.pictureBoxStop.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxStop.Name = "pictureBoxStop";
            this.pictureBoxStop.Size = new System.Drawing.Size(66, 73);
            this.pictureBoxStop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxStop.TabIndex = 5;
            this.pictureBoxStop.TabStop = false;
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxWarning.Image = global::TalsaNix.Properties.Resources._109_AllAnnotations_Warning_32x32_72;
            this.pictureBoxWarning.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new System.Drawing.Size(66, 73);
            this.pictureBoxWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxWarning.TabIndex = 4;
            this.pictureBoxWarning.TabStop = false;
            // 
            // C_CheckRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabelText);
            this.Controls.Add(this.panelImage);
            this.Controls.Add(this.panelButton);
            this.Name = "C_CheckRow";
            this.Size = new System.Drawing.Size(630, 73);
            this.panelButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOk)).EndInit();
            this.panelImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

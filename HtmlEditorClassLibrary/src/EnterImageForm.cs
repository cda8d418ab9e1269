/*
 * An image-properties dialog whose properties read and write its controls directly, with no copies
 * held. The align list is filled with every ImageAlignOption value. OK and Cancel close the dialog
 * through their DialogResult, and Enter and Escape map to them.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    /// <summary>
    /// Asks for an image's link, alternate text and alignment; InsertImagePrompt fills it from a
    /// selected image and reads it back after OK.
    /// </summary>
    public class EnterImageForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the container only when called from Dispose and when one exists, then the base
        /// form.
        /// </summary>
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
            this.labelImageLink = new System.Windows.Forms.Label();
            this.textBoxImageLink = new System.Windows.Forms.TextBox();
            this.labelImageText = new System.Windows.Forms.Label();
            this.textBoxImageText = new System.Windows.Forms.TextBox();
            this.labelImageAlign = new System.Windows.Forms.Label();
            this.comboBoxImageAlign = new System.Windows.Forms.ComboBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelImageLink
            // 
            this.labelImageLink.AutoSize = true;
            this.labelImageLink.Location = new System.Drawing.Point(12, 15);
            this.labelImageLink.Name = "labelImageLink";
            this.labelImageLink.Text = "Image link:";
            // 
            // textBoxImageLink
            // 
            this.textBoxImageLink.Location = new System.Drawing.Point(110, 12);
            this.textBoxImageLink.Name = "textBoxImageLink";
            this.textBoxImageLink.Size = new System.Drawing.Size(300, 20);
            this.textBoxImageLink.TabIndex = 0;
            // 
            // labelImageText
            // 
            this.labelImageText.AutoSize = true;
            this.labelImageText.Location = new System.Drawing.Point(12, 41);
            this.labelImageText.Name = "labelImageText";
            this.labelImageText.Text = "Alternate text:";
            // 
            // textBoxImageText
            // 
            this.textBoxImageText.Location = new System.Drawing.Point(110, 38);
            this.textBoxImageText.Name = "textBoxImageText";
            this.textBoxImageText.Size = new System.Drawing.Size(300, 20);
            this.textBoxImageText.TabIndex = 1;
            // 
            // labelImageAlign
            // 
            this.labelImageAlign.AutoSize = true;
            this.labelImageAlign.Location = new System.Drawing.Point(12, 67);
            this.labelImageAlign.Name = "labelImageAlign";
            this.labelImageAlign.Text = "Align:";
            // 
            // comboBoxImageAlign
            // 
            this.comboBoxImageAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImageAlign.Location = new System.Drawing.Point(110, 64);
            this.comboBoxImageAlign.Name = "comboBoxImageAlign";
            this.comboBoxImageAlign.Size = new System.Drawing.Size(150, 21);
            this.comboBoxImageAlign.TabIndex = 2;
            this.comboBoxImageAlign.Items.AddRange(Enum.GetValues(typeof(C_HtmlEditor.ImageAlignOption)).Cast<object>().ToArray());
            // 
            // buttonClose
            // 
            this.buttonClose.BackColor = System.Drawing.Color.DarkGray;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Location = new System.Drawing.Point(254, 100);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 25);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "OK";
            this.buttonClose.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.Color.DarkGray;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.Location = new System.Drawing.Point(335, 100);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // EnterImageForm
            // 
            this.AcceptButton = this.buttonClose;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(422, 137);
            this.Controls.Add(this.labelImageLink);
            this.Controls.Add(this.textBoxImageLink);
            this.Controls.Add(this.labelImageText);
            this.Controls.Add(this.textBoxImageText);
            this.Controls.Add(this.labelImageAlign);
            this.Controls.Add(this.comboBoxImageAlign);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterImageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Image";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelImageLink;
        private System.Windows.Forms.TextBox textBoxImageLink;
        private System.Windows.Forms.Label labelImageText;
        private System.Windows.Forms.TextBox textBoxImageText;
        private System.Windows.Forms.Label labelImageAlign;
        private System.Windows.Forms.ComboBox comboBoxImageAlign;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonCancel;

        public EnterImageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passed through as typed; nothing is trimmed or checked.
        /// </summary>
        public string ImageLink
        {
            get { return textBoxImageLink.Text; }
            set { textBoxImageLink.Text = value; }
        }

        public string ImageText
        {
            get { return textBoxImageText.Text; }
            set { textBoxImageText.Text = value; }
        }

        /// <summary>
        /// The items are the boxed enum values, so setting a value selects the item equal to it.
        /// </summary>
        public C_HtmlEditor.ImageAlignOption ImageAlign
        {
            // Read only after a value is selected: with no selection, SelectedItem is null and the
            // cast throws.
            get { return (C_HtmlEditor.ImageAlignOption)comboBoxImageAlign.SelectedItem; }
            set { comboBoxImageAlign.SelectedItem = value; }
        }
    }
}

namespace TalsaNix
{
    partial class C_FieldRow
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTargetTitle = new System.Windows.Forms.Label();
            this.labelEqual = new System.Windows.Forms.Label();
            this.panelSource = new System.Windows.Forms.Panel();
            this.comboBoxSource = new System.Windows.Forms.ComboBox();
            this.panelSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTargetTitle
            // 
            this.labelTargetTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelTargetTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTargetTitle.Name = "labelTargetTitle";
            this.labelTargetTitle.Size = new System.Drawing.Size(130, 24);
            this.labelTargetTitle.TabIndex = 0;
            this.labelTargetTitle.Text = "Target";
            this.labelTargetTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelEqual
            // 
            this.labelEqual.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelEqual.Location = new System.Drawing.Point(130, 0);
            this.labelEqual.Name = "labelEqual";
            this.labelEqual.Size = new System.Drawing.Size(13, 24);
            this.labelEqual.TabIndex = 5;
            this.labelEqual.Text = "=";
            this.labelEqual.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelSource
            // 
            this.panelSource.Controls.Add(this.comboBoxSource);
            this.panelSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSource.Location = new System.Drawing.Point(143, 0);
            this.panelSource.Name = "panelSource";
            this.panelSource.Padding = new System.Windows.Forms.Padding(0, 2, 6, 0);
            this.panelSource.Size = new System.Drawing.Size(222, 24);
            this.panelSource.TabIndex = 7;
            // 
            // comboBoxSource
            // 
            this.comboBoxSource.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSource.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxSource.FormattingEnabled = true;
            this.comboBoxSource.Location = new System.Drawing.Point(0, 2);
            this.comboBoxSource.Name = "comboBoxSource";
            this.comboBoxSource.Size = new System.Drawing.Size(216, 21);
            this.comboBoxSource.TabIndex = 0;
            this.comboBoxSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxSource_SelectedIndexChanged);
            // 
            // C_FieldRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelSource);
            this.Controls.Add(this.labelEqual);
            this.Controls.Add(this.labelTargetTitle);
            this.Name = "C_FieldRow";
            this.Size = new System.Drawing.Size(365, 24);
            this.panelSource.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelTargetTitle;
        private System.Windows.Forms.Label labelEqual;
        private System.Windows.Forms.Panel panelSource;
        private System.Windows.Forms.ComboBox comboBoxSource;
    }
}

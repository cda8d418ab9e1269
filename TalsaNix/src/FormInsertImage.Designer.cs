namespace TalsaNix
{
  partial class FormInsertImage
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInsertImage));
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonSave = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.textBoxPath = new System.Windows.Forms.TextBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.panelResize = new System.Windows.Forms.Panel();
      this.groupBoxResize = new System.Windows.Forms.GroupBox();
      this.checkBoxProportionally = new System.Windows.Forms.CheckBox();
      this.labelCroppedSize = new System.Windows.Forms.Label();
      this.checkBoxToCropped = new System.Windows.Forms.CheckBox();
      this.buttonCrop = new System.Windows.Forms.Button();
      this.labelOriginalSize = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.comboBoxFormat = new System.Windows.Forms.ComboBox();
      this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
      this.labelPixelsHeight = new System.Windows.Forms.Label();
      this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
      this.labelPixelsWidth = new System.Windows.Forms.Label();
      this.comboBoxResizeMode = new System.Windows.Forms.ComboBox();
      this.labelHeight = new System.Windows.Forms.Label();
      this.checkBoxChangeSize = new System.Windows.Forms.CheckBox();
      this.labelWidth = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.c_PictureBoxPreview = new C_PictureBox(this.components);
      this.timerPreview = new System.Windows.Forms.Timer(this.components);
      this.panelResize.SuspendLayout();
      this.groupBoxResize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.c_PictureBoxPreview)).BeginInit();
      this.SuspendLayout();
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.BackColor = System.Drawing.Color.DarkGray;
      this.buttonCancel.CausesValidation = false;
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.ForeColor = System.Drawing.Color.Black;
      this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = false;
      // 
      // buttonSave
      // 
      resources.ApplyResources(this.buttonSave, "buttonSave");
      this.buttonSave.BackColor = System.Drawing.Color.DarkGray;
      this.buttonSave.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonSave.ForeColor = System.Drawing.Color.Black;
      this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
      this.buttonSave.Name = "buttonSave";
      this.buttonSave.UseVisualStyleBackColor = false;
      this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.ForeColor = System.Drawing.Color.Black;
      this.label1.Name = "label1";
      // 
      // textBoxPath
      // 
      resources.ApplyResources(this.textBoxPath, "textBoxPath");
      this.textBoxPath.Name = "textBoxPath";
      this.textBoxPath.TextChanged += new System.EventHandler(this.textBoxPath_TextChanged);
      // 
      // buttonBrowse
      // 
      resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
      this.buttonBrowse.BackColor = System.Drawing.Color.WhiteSmoke;
      this.buttonBrowse.CausesValidation = false;
      this.buttonBrowse.ForeColor = System.Drawing.Color.Black;
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.UseVisualStyleBackColor = false;
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // openFileDialog
      // 
      this.openFileDialog.DefaultExt = "*";
      this.openFileDialog.FileName = "*.*";
      resources.ApplyResources(this.openFileDialog, "openFileDialog");
      this.openFileDialog.RestoreDirectory = true;
      // 
      // panelResize
      // 
      this.panelResize.Controls.Add(this.groupBoxResize);
      this.panelResize.Controls.Add(this.c_PictureBoxPreview);
      resources.ApplyResources(this.panelResize, "panelResize");
      this.panelResize.Name = "panelResize";
      // 
      // groupBoxResize
      // 
      this.groupBoxResize.BackColor = System.Drawing.Color.Gray;
      this.groupBoxResize.Controls.Add(this.checkBoxProportionally);
      this.groupBoxResize.Controls.Add(this.labelCroppedSize);
      this.groupBoxResize.Controls.Add(this.checkBoxToCropped);
      this.groupBoxResize.Controls.Add(this.buttonCrop);
      this.groupBoxResize.Controls.Add(this.labelOriginalSize);
      this.groupBoxResize.Controls.Add(this.label7);
      this.groupBoxResize.Controls.Add(this.comboBoxFormat);
      this.groupBoxResize.Controls.Add(this.numericUpDownWidth);
      this.groupBoxResize.Controls.Add(this.labelPixelsHeight);
      this.groupBoxResize.Controls.Add(this.numericUpDownHeight);
      this.groupBoxResize.Controls.Add(this.labelPixelsWidth);
      this.groupBoxResize.Controls.Add(this.comboBoxResizeMode);
      this.groupBoxResize.Controls.Add(this.labelHeight);
      this.groupBoxResize.Controls.Add(this.checkBoxChangeSize);
      this.groupBoxResize.Controls.Add(this.labelWidth);
      this.groupBoxResize.Controls.Add(this.label2);
      resources.ApplyResources(this.groupBoxResize, "groupBoxResize");
      this.groupBoxResize.ForeColor = System.Drawing.Color.White;
      this.groupBoxResize.Name = "groupBoxResize";
      this.groupBoxResize.TabStop = false;
      // 
      // checkBoxProportionally
      // 
      this.checkBoxProportionally.Image = global::TalsaNix.Properties.Resources.LockW20;
      resources.ApplyResources(this.checkBoxProportionally, "checkBoxProportionally");
      this.checkBoxProportionally.Name = "checkBoxProportionally";
      this.checkBoxProportionally.UseVisualStyleBackColor = false;
      // 
      // labelCroppedSize
      // 
      this.labelCroppedSize.ForeColor = System.Drawing.Color.Gainsboro;
      resources.ApplyResources(this.labelCroppedSize, "labelCroppedSize");
      this.labelCroppedSize.Name = "labelCroppedSize";
      // 
      // checkBoxToCropped
      // 
      resources.ApplyResources(this.checkBoxToCropped, "checkBoxToCropped");
      this.checkBoxToCropped.Name = "checkBoxToCropped";
      this.checkBoxToCropped.UseVisualStyleBackColor = true;
      this.checkBoxToCropped.CheckedChanged += new System.EventHandler(this.checkBoxToCropped_CheckedChanged);
      // 
      // buttonCrop
      // 
      this.buttonCrop.BackColor = System.Drawing.Color.DarkGray;
      resources.ApplyResources(this.buttonCrop, "buttonCrop");
      this.buttonCrop.ForeColor = System.Drawing.Color.White;
      this.buttonCrop.Name = "buttonCrop";
      this.buttonCrop.UseVisualStyleBackColor = false;
      this.buttonCrop.Click += new System.EventHandler(this.buttonCrop_Click);
      // 
      // labelOriginalSize
      // 
      resources.ApplyResources(this.labelOriginalSize, "labelOriginalSize");
      this.labelOriginalSize.ForeColor = System.Drawing.Color.Gainsboro;
      this.labelOriginalSize.Name = "labelOriginalSize";
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // comboBoxFormat
      // 
      this.comboBoxFormat.BackColor = System.Drawing.Color.WhiteSmoke;
      this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
      this.comboBoxFormat.FormattingEnabled = true;
      this.comboBoxFormat.Name = "comboBoxFormat";
      this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFormat_SelectedIndexChanged);
      // 
      // numericUpDownWidth
      // 
      resources.ApplyResources(this.numericUpDownWidth, "numericUpDownWidth");
      this.numericUpDownWidth.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
      this.numericUpDownWidth.Name = "numericUpDownWidth";
      this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
      this.numericUpDownWidth.VisibleChanged += new System.EventHandler(this.numericUpDownWidth_VisibleChanged);
      // 
      // labelPixelsHeight
      // 
      resources.ApplyResources(this.labelPixelsHeight, "labelPixelsHeight");
      this.labelPixelsHeight.Name = "labelPixelsHeight";
      // 
      // numericUpDownHeight
      // 
      resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
      this.numericUpDownHeight.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
      this.numericUpDownHeight.Name = "numericUpDownHeight";
      this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
      this.numericUpDownHeight.VisibleChanged += new System.EventHandler(this.numericUpDownWidth_VisibleChanged);
      // 
      // labelPixelsWidth
      // 
      resources.ApplyResources(this.labelPixelsWidth, "labelPixelsWidth");
      this.labelPixelsWidth.Name = "labelPixelsWidth";
      // 
      // comboBoxResizeMode
      // 
      this.comboBoxResizeMode.BackColor = System.Drawing.Color.WhiteSmoke;
      this.comboBoxResizeMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.comboBoxResizeMode, "comboBoxResizeMode");
      this.comboBoxResizeMode.FormattingEnabled = true;
      this.comboBoxResizeMode.Name = "comboBoxResizeMode";
      this.comboBoxResizeMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxResizeMode_SelectedIndexChanged);
      // 
      // labelHeight
      // 
      resources.ApplyResources(this.labelHeight, "labelHeight");
      this.labelHeight.Name = "labelHeight";
      // 
      // checkBoxChangeSize
      // 
      resources.ApplyResources(this.checkBoxChangeSize, "checkBoxChangeSize");
      this.checkBoxChangeSize.Name = "checkBoxChangeSize";
      this.checkBoxChangeSize.UseVisualStyleBackColor = true;
      // 
      // labelWidth
      // 
      resources.ApplyResources(this.labelWidth, "labelWidth");
      this.labelWidth.Name = "labelWidth";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // c_PictureBoxPreview
      // 
      resources.ApplyResources(this.c_PictureBoxPreview, "c_PictureBoxPreview");
      this.c_PictureBoxPreview.Name = "c_PictureBoxPreview";
      this.c_PictureBoxPreview.OriginalImage = null;
      this.c_PictureBoxPreview.Selection = new System.Drawing.Rectangle(0, 0, 0, 0);
      this.c_PictureBoxPreview.TabStop = false;
      // 
      // timerPreview
      // 
      this.timerPreview.Interval = 500;
      this.timerPreview.Tick += new System.EventHandler(this.timerPreview_Tick);
      // 
      // FormInsertImage
      // 
      this.AcceptButton = this.buttonSave;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.WhiteSmoke;
      this.Controls.Add(this.panelResize);
      this.Controls.Add(this.buttonBrowse);
      this.Controls.Add(this.textBoxPath);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonSave);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormInsertImage";
      this.Load += new System.EventHandler(this.FormInsertImage_Load);
      this.Shown += new System.EventHandler(this.FormInsertImage_Shown);
      this.panelResize.ResumeLayout(false);
      this.groupBoxResize.ResumeLayout(false);
      this.groupBoxResize.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.c_PictureBoxPreview)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonSave;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button buttonBrowse;
    public System.Windows.Forms.TextBox textBoxPath;
    public System.Windows.Forms.OpenFileDialog openFileDialog;
    private System.Windows.Forms.Panel panelResize;
    public System.Windows.Forms.NumericUpDown numericUpDownHeight;
    public System.Windows.Forms.NumericUpDown numericUpDownWidth;
    private System.Windows.Forms.ComboBox comboBoxResizeMode;
    public System.Windows.Forms.CheckBox checkBoxChangeSize;
    private System.Windows.Forms.Label labelPixelsHeight;
    private System.Windows.Forms.Label labelPixelsWidth;
    private System.Windows.Forms.Label labelHeight;
    private System.Windows.Forms.Label labelWidth;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.ComboBox comboBoxFormat;
    private System.Windows.Forms.GroupBox groupBoxResize;
    private System.Windows.Forms.Label labelOriginalSize;
    private System.Windows.Forms.Button buttonCrop;
    private C_PictureBox c_PictureBoxPreview;
    private System.Windows.Forms.Timer timerPreview;
    public System.Windows.Forms.CheckBox checkBoxToCropped;
    private System.Windows.Forms.Label labelCroppedSize;
    private System.Windows.Forms.CheckBox checkBoxProportionally;
  }
}

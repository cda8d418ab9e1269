namespace TalsaNix
{
    partial class FormImport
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImport));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonImportData = new System.Windows.Forms.Button();
            this.TabControlImportWizard = new EasyEmailClient.C_TabControl(this.components);
            this.tabPageStart = new System.Windows.Forms.TabPage();
            this.groupBoxConnectionSetting = new System.Windows.Forms.GroupBox();
            this.c_TabControlImportSourceType = new EasyEmailClient.C_TabControl(this.components);
            this.tabPageFileDBSource = new System.Windows.Forms.TabPage();
            this.labelExcel = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.textBox7 = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.comboBox4 = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.panelCsvDetails = new System.Windows.Forms.Panel();
            this.textBoxDelimiter = new System.Windows.Forms.TextBox();
            this.labelOtherDelimiter = new System.Windows.Forms.Label();
            this.comboBoxDelimiter = new System.Windows.Forms.ComboBox();
            this.panelPreview = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxPreview = new System.Windows.Forms.TextBox();
            this.comboBoxEncoding = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panelXLSSheet = new System.Windows.Forms.Panel();
            this.checkBoxXLSSheetColumn = new System.Windows.Forms.CheckBox();
            this.labelXLSSheet = new System.Windows.Forms.Label();
            this.textBoxXLSSheet = new System.Windows.Forms.TextBox();
            this.labelFile = new System.Windows.Forms.Label();
            this.txtFileToImport = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.radioButton8 = new System.Windows.Forms.RadioButton();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.panelCSVFileStructure = new System.Windows.Forms.Panel();
            this.labelFileStructure = new System.Windows.Forms.Label();
            this.gpbEncoding = new System.Windows.Forms.GroupBox();
            this.rdbUTF8 = new System.Windows.Forms.RadioButton();
            this.rdbOEM = new System.Windows.Forms.RadioButton();
            this.rdbUnicode = new System.Windows.Forms.RadioButton();
            this.rdbAnsi = new System.Windows.Forms.RadioButton();
            this.gpbSeparator = new System.Windows.Forms.GroupBox();
            this.rdbComma = new System.Windows.Forms.RadioButton();
            this.txtSeparatorOtherChar = new System.Windows.Forms.TextBox();
            this.rdbSeparatorOther = new System.Windows.Forms.RadioButton();
            this.rdbTab = new System.Windows.Forms.RadioButton();
            this.rdbSemicolon = new System.Windows.Forms.RadioButton();
            this.tabPageMSSQLDBSource = new System.Windows.Forms.TabPage();
            this.labelMSSQLDatabase = new System.Windows.Forms.Label();
            this.labelMSSQLDatabaseServer = new System.Windows.Forms.Label();
            this.textBoxMSSQLDatabase = new System.Windows.Forms.TextBox();
            this.textBoxMSSQLDatabaseServer = new System.Windows.Forms.TextBox();
            this.buttonSetMSSQL = new System.Windows.Forms.Button();
            this.tabPageFireirdDBSource = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxFirebirdDatabase = new System.Windows.Forms.TextBox();
            this.textBoxFirebirdDatabaseServer = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonStructNameCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonStructNamePost = new System.Windows.Forms.Button();
            this.comboBoxImportSourceType = new System.Windows.Forms.ComboBox();
            this.buttonStructNameEdit = new System.Windows.Forms.Button();
            this.buttonStructNameRemove = new System.Windows.Forms.Button();
            this.buttonStructNameAdd = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxStructName = new System.Windows.Forms.ComboBox();
            this.textBoxStructName = new System.Windows.Forms.TextBox();
            this.tabPageServerTable = new System.Windows.Forms.TabPage();
            this.labelSQLServerQuery = new System.Windows.Forms.Label();
            this.labelSelectTable = new System.Windows.Forms.Label();
            this.textBoxSQLServerQuery = new System.Windows.Forms.TextBox();
            this.comboBoxSelectTable = new System.Windows.Forms.ComboBox();
            this.tabPagePairFields = new System.Windows.Forms.TabPage();
            this.dataGridPairDatabase = new C_DataGridView(this.components);
            this.FieldNameUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportedField = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.labelStep2 = new System.Windows.Forms.Label();
            this.tabPageDataPreview = new System.Windows.Forms.TabPage();
            this.comboBoxImportTypeBL = new System.Windows.Forms.ComboBox();
            this.labelStep3 = new System.Windows.Forms.Label();
            this.dataGridViewPreview = new C_DataGridView(this.components);
            this.tabPageAddressList = new System.Windows.Forms.TabPage();
            this.comboBoxImportTypeAL = new System.Windows.Forms.ComboBox();
            this.buttonNewAddressList = new System.Windows.Forms.Button();
            this.dataGridViewSubscriberList = new C_DataGridView(this.components);
            this.SubscriberList = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnSubsL_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelStep4 = new System.Windows.Forms.Label();
            this.tabPageFinal = new System.Windows.Forms.TabPage();
            this.panelProgess = new System.Windows.Forms.Panel();
            this.panelProgressBar = new System.Windows.Forms.Panel();
            this.labelWait = new System.Windows.Forms.Label();
            this.progressBarImport = new System.Windows.Forms.ProgressBar();
            this.progressBarCircle = new System.Windows.Forms.ProgressBar();
            this.labelDatabaseUpdating = new System.Windows.Forms.Label();
            this.labelSTEP5 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.timerImportCircle = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorkerCircle = new System.ComponentModel.BackgroundWorker();
            this.TabControlImportWizard.SuspendLayout();
            this.tabPageStart.SuspendLayout();
            this.groupBoxConnectionSetting.SuspendLayout();
            this.c_TabControlImportSourceType.SuspendLayout();
            this.tabPageFileDBSource.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelCsvDetails.SuspendLayout();
            this.panelPreview.SuspendLayout();
            this.panelXLSSheet.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panelCSVFileStructure.SuspendLayout();
            this.gpbEncoding.SuspendLayout();
            this.gpbSeparator.SuspendLayout();
            this.tabPageMSSQLDBSource.SuspendLayout();
            this.tabPageFireirdDBSource.SuspendLayout();
            this.tabPageServerTable.SuspendLayout();
            this.tabPagePairFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPairDatabase)).BeginInit();
            this.tabPageDataPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreview)).BeginInit();
            this.tabPageAddressList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSubscriberList)).BeginInit();
            this.tabPageFinal.SuspendLayout();
            this.panelProgess.SuspendLayout();
            this.panelProgressBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.BackColor = System.Drawing.Color.DarkGray;
            this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonBack.ForeColor = System.Drawing.Color.White;
            this.buttonBack.Image = global::TalsaNix.Properties.Resources.DBPriorW26;
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = false;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.BackColor = System.Drawing.Color.DarkGray;
            this.buttonNext.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonNext.ForeColor = System.Drawing.Color.White;
            this.buttonNext.Image = global::TalsaNix.Properties.Resources.DBNextW26;
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.BackColor = System.Drawing.Color.DarkGray;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonImportData
            // 
            resources.ApplyResources(this.buttonImportData, "buttonImportData");
            this.buttonImportData.BackColor = System.Drawing.Color.DarkGray;
            this.buttonImportData.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonImportData.ForeColor = System.Drawing.Color.White;
            this.buttonImportData.Image = global::TalsaNix.Properties.Resources.ImportW20;
            this.buttonImportData.Name = "buttonImportData";
            this.buttonImportData.UseVisualStyleBackColor = false;
            this.buttonImportData.Click += new System.EventHandler(this.buttonImportData_Click);
            // 
            // TabControlImportWizard
            // 
            resources.ApplyResources(this.TabControlImportWizard, "TabControlImportWizard");
            this.TabControlImportWizard.Controls.Add(this.tabPageStart);
            this.TabControlImportWizard.Controls.Add(this.tabPageServerTable);
            this.TabControlImportWizard.Controls.Add(this.tabPagePairFields);
            this.TabControlImportWizard.Controls.Add(this.tabPageDataPreview);
            this.TabControlImportWizard.Controls.Add(this.tabPageAddressList);
            this.TabControlImportWizard.Controls.Add(this.tabPageFinal);
            this.TabControlImportWizard.EnableTabCaptions = true;
            this.TabControlImportWizard.Name = "TabControlImportWizard";
            this.TabControlImportWizard.OrderIndexOfSelectedPage = -1;
            this.TabControlImportWizard.SelectedIndex = 0;
            this.TabControlImportWizard.SelectedIndexChanged += new System.EventHandler(this.TabControlCSVWizard_SelectedIndexChanged);
            // 
            // tabPageStart
            // 
            this.tabPageStart.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageStart.Controls.Add(this.groupBoxConnectionSetting);
            this.tabPageStart.Controls.Add(this.label4);
            this.tabPageStart.Controls.Add(this.buttonStructNameCancel);
            this.tabPageStart.Controls.Add(this.label3);
            this.tabPageStart.Controls.Add(this.buttonStructNamePost);
            this.tabPageStart.Controls.Add(this.comboBoxImportSourceType);
            this.tabPageStart.Controls.Add(this.buttonStructNameEdit);
            this.tabPageStart.Controls.Add(this.buttonStructNameRemove);
            this.tabPageStart.Controls.Add(this.buttonStructNameAdd);
            this.tabPageStart.Controls.Add(this.label1);
            this.tabPageStart.Controls.Add(this.comboBoxStructName);
            this.tabPageStart.Controls.Add(this.textBoxStructName);
            resources.ApplyResources(this.tabPageStart, "tabPageStart");
            this.tabPageStart.Name = "tabPageStart";
            // 
            // groupBoxConnectionSetting
            // 
            resources.ApplyResources(this.groupBoxConnectionSetting, "groupBoxConnectionSetting");
            this.groupBoxConnectionSetting.BackColor = System.Drawing.Color.WhiteSmoke;
            this.groupBoxConnectionSetting.Controls.Add(this.c_TabControlImportSourceType);
            this.groupBoxConnectionSetting.ForeColor = System.Drawing.Color.Black;
            this.groupBoxConnectionSetting.Name = "groupBoxConnectionSetting";
            this.groupBoxConnectionSetting.TabStop = false;
            // 
            // c_TabControlImportSourceType
            // 
            resources.ApplyResources(this.c_TabControlImportSourceType, "c_TabControlImportSourceType");
            this.c_TabControlImportSourceType.Controls.Add(this.tabPageFileDBSource);
            this.c_TabControlImportSourceType.Controls.Add(this.tabPageMSSQLDBSource);
            this.c_TabControlImportSourceType.Controls.Add(this.tabPageFireirdDBSource);
            this.c_TabControlImportSourceType.EnableTabCaptions = true;
            this.c_TabControlImportSourceType.Multiline = true;
            this.c_TabControlImportSourceType.Name = "c_TabControlImportSourceType";
            this.c_TabControlImportSourceType.OrderIndexOfSelectedPage = -1;
            this.c_TabControlImportSourceType.SelectedIndex = 0;
            // 
            // tabPageFileDBSource
            // 
            this.tabPageFileDBSource.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageFileDBSource.Controls.Add(this.labelExcel);
            this.tabPageFileDBSource.Controls.Add(this.panelCsvDetails);
            this.tabPageFileDBSource.Controls.Add(this.panel3);
            this.tabPageFileDBSource.Controls.Add(this.panel2);
            this.tabPageFileDBSource.Controls.Add(this.panelXLSSheet);
            this.tabPageFileDBSource.Controls.Add(this.labelFile);
            this.tabPageFileDBSource.Controls.Add(this.txtFileToImport);
            this.tabPageFileDBSource.Controls.Add(this.panel1);
            this.tabPageFileDBSource.Controls.Add(this.btnBrowse);
            this.tabPageFileDBSource.Controls.Add(this.panelCSVFileStructure);
            resources.ApplyResources(this.tabPageFileDBSource, "tabPageFileDBSource");
            this.tabPageFileDBSource.Name = "tabPageFileDBSource";
            // 
            // labelExcel
            // 
            this.labelExcel.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.labelExcel, "labelExcel");
            this.labelExcel.Name = "labelExcel";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBox4);
            this.panel3.Controls.Add(this.label11);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Controls.Add(this.comboBox2);
            this.panel3.Controls.Add(this.label13);
            this.panel3.Controls.Add(this.label14);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // textBox4
            // 
            resources.ApplyResources(this.textBox4, "textBox4");
            this.textBox4.Name = "textBox4";
            this.textBox4.TextChanged += new System.EventHandler(this.textBoxDelimiter_TextChanged);
            // 
            // label11
            // 
            this.label11.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this.textBox7);
            this.panel4.Controls.Add(this.label18);
            this.panel4.Controls.Add(this.panel5);
            this.panel4.Controls.Add(this.label15);
            this.panel4.Controls.Add(this.comboBox4);
            this.panel4.Controls.Add(this.label16);
            this.panel4.Controls.Add(this.comboBox3);
            this.panel4.Name = "panel4";
            // 
            // textBox7
            // 
            resources.ApplyResources(this.textBox7, "textBox7");
            this.textBox7.Name = "textBox7";
            this.textBox7.TextChanged += new System.EventHandler(this.textBoxDelimiter_TextChanged);
            // 
            // label18
            // 
            this.label18.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Controls.Add(this.label17);
            this.panel5.Controls.Add(this.textBox6);
            this.panel5.Controls.Add(this.textBox5);
            this.panel5.Name = "panel5";
            // 
            // label17
            // 
            this.label17.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // textBox6
            // 
            resources.ApplyResources(this.textBox6, "textBox6");
            this.textBox6.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox6.Name = "textBox6";
            this.textBox6.ReadOnly = true;
            // 
            // textBox5
            // 
            resources.ApplyResources(this.textBox5, "textBox5");
            this.textBox5.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox5.Name = "textBox5";
            this.textBox5.ReadOnly = true;
            // 
            // label15
            // 
            this.label15.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // comboBox4
            // 
            this.comboBox4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.comboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox4, "comboBox4");
            this.comboBox4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(128)))), ((int)(((byte)(238)))));
            this.comboBox4.FormattingEnabled = true;
            this.comboBox4.Name = "comboBox4";
            this.comboBox4.SelectedIndexChanged += new System.EventHandler(this.comboBoxDelimiter_SelectedIndexChanged);
            // 
            // label16
            // 
            this.label16.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // comboBox3
            // 
            this.comboBox3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox3, "comboBox3");
            this.comboBox3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(128)))), ((int)(((byte)(238)))));
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoding_SelectedIndexChanged);
            // 
            // comboBox2
            // 
            this.comboBox2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(128)))), ((int)(((byte)(238)))));
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoding_SelectedIndexChanged);
            // 
            // label13
            // 
            this.label13.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label14
            // 
            this.label14.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.checkBox1);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.textBox3);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.WhiteSmoke;
            this.label10.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            this.label10.Click += new System.EventHandler(this.labelSheetName_Click);
            // 
            // textBox3
            // 
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.Name = "textBox3";
            this.textBox3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxXLSSheet_Validating);
            // 
            // panelCsvDetails
            // 
            this.panelCsvDetails.Controls.Add(this.textBoxDelimiter);
            this.panelCsvDetails.Controls.Add(this.comboBoxDelimiter);
            this.panelCsvDetails.Controls.Add(this.labelOtherDelimiter);
            this.panelCsvDetails.Controls.Add(this.panelPreview);
            this.panelCsvDetails.Controls.Add(this.comboBoxEncoding);
            this.panelCsvDetails.Controls.Add(this.label6);
            this.panelCsvDetails.Controls.Add(this.label7);
            resources.ApplyResources(this.panelCsvDetails, "panelCsvDetails");
            this.panelCsvDetails.Name = "panelCsvDetails";
            // 
            // textBoxDelimiter
            // 
            resources.ApplyResources(this.textBoxDelimiter, "textBoxDelimiter");
            this.textBoxDelimiter.Name = "textBoxDelimiter";
            this.textBoxDelimiter.TextChanged += new System.EventHandler(this.textBoxDelimiter_TextChanged);
            // 
            // labelOtherDelimiter
            // 
            this.labelOtherDelimiter.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.labelOtherDelimiter, "labelOtherDelimiter");
            this.labelOtherDelimiter.Name = "labelOtherDelimiter";
            // 
            // comboBoxDelimiter
            // 
            this.comboBoxDelimiter.BackColor = System.Drawing.Color.WhiteSmoke;
            this.comboBoxDelimiter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDelimiter, "comboBoxDelimiter");
            this.comboBoxDelimiter.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(128)))), ((int)(((byte)(238)))));
            this.comboBoxDelimiter.FormattingEnabled = true;
            this.comboBoxDelimiter.Name = "comboBoxDelimiter";
            this.comboBoxDelimiter.SelectedIndexChanged += new System.EventHandler(this.comboBoxDelimiter_SelectedIndexChanged);
            // 
            // panelPreview
            // 
            resources.ApplyResources(this.panelPreview, "panelPreview");
            this.panelPreview.Controls.Add(this.label8);
            this.panelPreview.Controls.Add(this.textBoxPreview);
            this.panelPreview.Name = "panelPreview";
            // 
            // label8
            // 
            this.label8.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // textBoxPreview
            // 
            resources.ApplyResources(this.textBoxPreview, "textBoxPreview");
            this.textBoxPreview.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPreview.Name = "textBoxPreview";
            this.textBoxPreview.ReadOnly = true;
            // 
            // comboBoxEncoding
            // 
            this.comboBoxEncoding.BackColor = System.Drawing.Color.WhiteSmoke;
            this.comboBoxEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxEncoding, "comboBoxEncoding");
            this.comboBoxEncoding.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(128)))), ((int)(((byte)(238)))));
            this.comboBoxEncoding.FormattingEnabled = true;
            this.comboBoxEncoding.Name = "comboBoxEncoding";
            this.comboBoxEncoding.SelectedIndexChanged += new System.EventHandler(this.comboBoxEncoding_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            this.label7.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panelXLSSheet
            // 
            this.panelXLSSheet.Controls.Add(this.checkBoxXLSSheetColumn);
            this.panelXLSSheet.Controls.Add(this.labelXLSSheet);
            this.panelXLSSheet.Controls.Add(this.textBoxXLSSheet);
            resources.ApplyResources(this.panelXLSSheet, "panelXLSSheet");
            this.panelXLSSheet.Name = "panelXLSSheet";
            // 
            // checkBoxXLSSheetColumn
            // 
            resources.ApplyResources(this.checkBoxXLSSheetColumn, "checkBoxXLSSheetColumn");
            this.checkBoxXLSSheetColumn.Name = "checkBoxXLSSheetColumn";
            this.checkBoxXLSSheetColumn.UseVisualStyleBackColor = true;
            // 
            // labelXLSSheet
            // 
            this.labelXLSSheet.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelXLSSheet.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelXLSSheet, "labelXLSSheet");
            this.labelXLSSheet.Name = "labelXLSSheet";
            this.labelXLSSheet.Click += new System.EventHandler(this.labelSheetName_Click);
            // 
            // textBoxXLSSheet
            // 
            resources.ApplyResources(this.textBoxXLSSheet, "textBoxXLSSheet");
            this.textBoxXLSSheet.Name = "textBoxXLSSheet";
            this.textBoxXLSSheet.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxXLSSheet_Validating);
            // 
            // labelFile
            // 
            this.labelFile.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelFile.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelFile, "labelFile");
            this.labelFile.Name = "labelFile";
            // 
            // txtFileToImport
            // 
            resources.ApplyResources(this.txtFileToImport, "txtFileToImport");
            this.txtFileToImport.Name = "txtFileToImport";
            this.txtFileToImport.TextChanged += new System.EventHandler(this.txtFileToImport_TextChanged_1);
            this.txtFileToImport.DoubleClick += new System.EventHandler(this.btnBrowse_Click_1);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.BackColor = System.Drawing.Color.WhiteSmoke;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton3);
            this.groupBox1.Controls.Add(this.radioButton4);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton1.ForeColor = System.Drawing.Color.Black;
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.UseVisualStyleBackColor = false;
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton2.ForeColor = System.Drawing.Color.Black;
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.UseVisualStyleBackColor = false;
            // 
            // radioButton3
            // 
            resources.ApplyResources(this.radioButton3, "radioButton3");
            this.radioButton3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton3.ForeColor = System.Drawing.Color.Black;
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.UseVisualStyleBackColor = false;
            // 
            // radioButton4
            // 
            resources.ApplyResources(this.radioButton4, "radioButton4");
            this.radioButton4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton4.Checked = true;
            this.radioButton4.ForeColor = System.Drawing.Color.Black;
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.TabStop = true;
            this.radioButton4.UseVisualStyleBackColor = false;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.groupBox2.Controls.Add(this.radioButton5);
            this.groupBox2.Controls.Add(this.textBox1);
            this.groupBox2.Controls.Add(this.radioButton6);
            this.groupBox2.Controls.Add(this.radioButton7);
            this.groupBox2.Controls.Add(this.radioButton8);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox2.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // radioButton5
            // 
            resources.ApplyResources(this.radioButton5, "radioButton5");
            this.radioButton5.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton5.ForeColor = System.Drawing.Color.Black;
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.UseVisualStyleBackColor = false;
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // radioButton6
            // 
            resources.ApplyResources(this.radioButton6, "radioButton6");
            this.radioButton6.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton6.ForeColor = System.Drawing.Color.Black;
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.UseVisualStyleBackColor = false;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.rdbSeparatorOther_CheckedChanged);
            // 
            // radioButton7
            // 
            resources.ApplyResources(this.radioButton7, "radioButton7");
            this.radioButton7.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton7.ForeColor = System.Drawing.Color.Black;
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.UseVisualStyleBackColor = false;
            // 
            // radioButton8
            // 
            resources.ApplyResources(this.radioButton8, "radioButton8");
            this.radioButton8.BackColor = System.Drawing.Color.WhiteSmoke;
            this.radioButton8.Checked = true;
            this.radioButton8.ForeColor = System.Drawing.Color.Black;
            this.radioButton8.Name = "radioButton8";
            this.radioButton8.TabStop = true;
            this.radioButton8.UseVisualStyleBackColor = false;
            // 
            // btnBrowse
            // 
            this.btnBrowse.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnBrowse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.ForeColor = System.Drawing.Color.Black;
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click_1);
            // 
            // panelCSVFileStructure
            // 
            this.panelCSVFileStructure.Controls.Add(this.labelFileStructure);
            this.panelCSVFileStructure.Controls.Add(this.gpbEncoding);
            this.panelCSVFileStructure.Controls.Add(this.gpbSeparator);
            resources.ApplyResources(this.panelCSVFileStructure, "panelCSVFileStructure");
            this.panelCSVFileStructure.Name = "panelCSVFileStructure";
            // 
            // labelFileStructure
            // 
            resources.ApplyResources(this.labelFileStructure, "labelFileStructure");
            this.labelFileStructure.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelFileStructure.ForeColor = System.Drawing.Color.Black;
            this.labelFileStructure.Name = "labelFileStructure";
            // 
            // gpbEncoding
            // 
            this.gpbEncoding.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gpbEncoding.Controls.Add(this.rdbUTF8);
            this.gpbEncoding.Controls.Add(this.rdbOEM);
            this.gpbEncoding.Controls.Add(this.rdbUnicode);
            this.gpbEncoding.Controls.Add(this.rdbAnsi);
            this.gpbEncoding.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gpbEncoding.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.gpbEncoding, "gpbEncoding");
            this.gpbEncoding.Name = "gpbEncoding";
            this.gpbEncoding.TabStop = false;
            // 
            // rdbUTF8
            // 
            resources.ApplyResources(this.rdbUTF8, "rdbUTF8");
            this.rdbUTF8.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbUTF8.ForeColor = System.Drawing.Color.Black;
            this.rdbUTF8.Name = "rdbUTF8";
            this.rdbUTF8.UseVisualStyleBackColor = false;
            // 
            // rdbOEM
            // 
            resources.ApplyResources(this.rdbOEM, "rdbOEM");
            this.rdbOEM.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbOEM.ForeColor = System.Drawing.Color.Black;
            this.rdbOEM.Name = "rdbOEM";
            this.rdbOEM.UseVisualStyleBackColor = false;
            // 
            // rdbUnicode
            // 
            resources.ApplyResources(this.rdbUnicode, "rdbUnicode");
            this.rdbUnicode.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbUnicode.ForeColor = System.Drawing.Color.Black;
            this.rdbUnicode.Name = "rdbUnicode";
            this.rdbUnicode.UseVisualStyleBackColor = false;
            // 
            // rdbAnsi
            // 
            resources.ApplyResources(this.rdbAnsi, "rdbAnsi");
            this.rdbAnsi.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbAnsi.Checked = true;
            this.rdbAnsi.ForeColor = System.Drawing.Color.Black;
            this.rdbAnsi.Name = "rdbAnsi";
            this.rdbAnsi.TabStop = true;
            this.rdbAnsi.UseVisualStyleBackColor = false;
            // 
            // gpbSeparator
            // 
            this.gpbSeparator.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gpbSeparator.Controls.Add(this.rdbComma);
            this.gpbSeparator.Controls.Add(this.txtSeparatorOtherChar);
            this.gpbSeparator.Controls.Add(this.rdbSeparatorOther);
            this.gpbSeparator.Controls.Add(this.rdbTab);
            this.gpbSeparator.Controls.Add(this.rdbSemicolon);
            this.gpbSeparator.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gpbSeparator.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.gpbSeparator, "gpbSeparator");
            this.gpbSeparator.Name = "gpbSeparator";
            this.gpbSeparator.TabStop = false;
            // 
            // rdbComma
            // 
            resources.ApplyResources(this.rdbComma, "rdbComma");
            this.rdbComma.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbComma.ForeColor = System.Drawing.Color.Black;
            this.rdbComma.Name = "rdbComma";
            this.rdbComma.UseVisualStyleBackColor = false;
            // 
            // txtSeparatorOtherChar
            // 
            resources.ApplyResources(this.txtSeparatorOtherChar, "txtSeparatorOtherChar");
            this.txtSeparatorOtherChar.Name = "txtSeparatorOtherChar";
            // 
            // rdbSeparatorOther
            // 
            resources.ApplyResources(this.rdbSeparatorOther, "rdbSeparatorOther");
            this.rdbSeparatorOther.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbSeparatorOther.ForeColor = System.Drawing.Color.Black;
            this.rdbSeparatorOther.Name = "rdbSeparatorOther";
            this.rdbSeparatorOther.UseVisualStyleBackColor = false;
            this.rdbSeparatorOther.CheckedChanged += new System.EventHandler(this.rdbSeparatorOther_CheckedChanged);
            // 
            // rdbTab
            // 
            resources.ApplyResources(this.rdbTab, "rdbTab");
            this.rdbTab.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbTab.ForeColor = System.Drawing.Color.Black;
            this.rdbTab.Name = "rdbTab";
            this.rdbTab.UseVisualStyleBackColor = false;
            // 
            // rdbSemicolon
            // 
            resources.ApplyResources(this.rdbSemicolon, "rdbSemicolon");
            this.rdbSemicolon.BackColor = System.Drawing.Color.WhiteSmoke;
            this.rdbSemicolon.Checked = true;
            this.rdbSemicolon.ForeColor = System.Drawing.Color.Black;
            this.rdbSemicolon.Name = "rdbSemicolon";
            this.rdbSemicolon.TabStop = true;
            this.rdbSemicolon.UseVisualStyleBackColor = false;
            // 
            // tabPageMSSQLDBSource
            // 
            this.tabPageMSSQLDBSource.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageMSSQLDBSource.Controls.Add(this.labelMSSQLDatabase);
            this.tabPageMSSQLDBSource.Controls.Add(this.labelMSSQLDatabaseServer);
            this.tabPageMSSQLDBSource.Controls.Add(this.textBoxMSSQLDatabase);
            this.tabPageMSSQLDBSource.Controls.Add(this.textBoxMSSQLDatabaseServer);
            this.tabPageMSSQLDBSource.Controls.Add(this.buttonSetMSSQL);
            resources.ApplyResources(this.tabPageMSSQLDBSource, "tabPageMSSQLDBSource");
            this.tabPageMSSQLDBSource.Name = "tabPageMSSQLDBSource";
            // 
            // labelMSSQLDatabase
            // 
            resources.ApplyResources(this.labelMSSQLDatabase, "labelMSSQLDatabase");
            this.labelMSSQLDatabase.Name = "labelMSSQLDatabase";
            // 
            // labelMSSQLDatabaseServer
            // 
            resources.ApplyResources(this.labelMSSQLDatabaseServer, "labelMSSQLDatabaseServer");
            this.labelMSSQLDatabaseServer.Name = "labelMSSQLDatabaseServer";
            // 
            // textBoxMSSQLDatabase
            // 
            resources.ApplyResources(this.textBoxMSSQLDatabase, "textBoxMSSQLDatabase");
            this.textBoxMSSQLDatabase.Name = "textBoxMSSQLDatabase";
            this.textBoxMSSQLDatabase.ReadOnly = true;
            // 
            // textBoxMSSQLDatabaseServer
            // 
            resources.ApplyResources(this.textBoxMSSQLDatabaseServer, "textBoxMSSQLDatabaseServer");
            this.textBoxMSSQLDatabaseServer.Name = "textBoxMSSQLDatabaseServer";
            this.textBoxMSSQLDatabaseServer.ReadOnly = true;
            // 
            // buttonSetMSSQL
            // 
            this.buttonSetMSSQL.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.buttonSetMSSQL, "buttonSetMSSQL");
            this.buttonSetMSSQL.ForeColor = System.Drawing.Color.Black;
            this.buttonSetMSSQL.Name = "buttonSetMSSQL";
            this.buttonSetMSSQL.UseVisualStyleBackColor = false;
            this.buttonSetMSSQL.Click += new System.EventHandler(this.button1_Click_2);
            // 
            // tabPageFireirdDBSource
            // 
            this.tabPageFireirdDBSource.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageFireirdDBSource.Controls.Add(this.label2);
            this.tabPageFireirdDBSource.Controls.Add(this.label5);
            this.tabPageFireirdDBSource.Controls.Add(this.textBoxFirebirdDatabase);
            this.tabPageFireirdDBSource.Controls.Add(this.textBoxFirebirdDatabaseServer);
            this.tabPageFireirdDBSource.Controls.Add(this.button1);
            resources.ApplyResources(this.tabPageFireirdDBSource, "tabPageFireirdDBSource");
            this.tabPageFireirdDBSource.Name = "tabPageFireirdDBSource";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // textBoxFirebirdDatabase
            // 
            resources.ApplyResources(this.textBoxFirebirdDatabase, "textBoxFirebirdDatabase");
            this.textBoxFirebirdDatabase.Name = "textBoxFirebirdDatabase";
            this.textBoxFirebirdDatabase.ReadOnly = true;
            // 
            // textBoxFirebirdDatabaseServer
            // 
            resources.ApplyResources(this.textBoxFirebirdDatabaseServer, "textBoxFirebirdDatabaseServer");
            this.textBoxFirebirdDatabaseServer.Name = "textBoxFirebirdDatabaseServer";
            this.textBoxFirebirdDatabaseServer.ReadOnly = true;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.button1, "button1");
            this.button1.ForeColor = System.Drawing.Color.Black;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // buttonStructNameCancel
            // 
            resources.ApplyResources(this.buttonStructNameCancel, "buttonStructNameCancel");
            this.buttonStructNameCancel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonStructNameCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonStructNameCancel.Name = "buttonStructNameCancel";
            this.buttonStructNameCancel.UseVisualStyleBackColor = false;
            this.buttonStructNameCancel.Click += new System.EventHandler(this.buttonStructNameCancel_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // buttonStructNamePost
            // 
            resources.ApplyResources(this.buttonStructNamePost, "buttonStructNamePost");
            this.buttonStructNamePost.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonStructNamePost.ForeColor = System.Drawing.Color.Black;
            this.buttonStructNamePost.Name = "buttonStructNamePost";
            this.buttonStructNamePost.UseVisualStyleBackColor = false;
            this.buttonStructNamePost.Click += new System.EventHandler(this.buttonStructNamePost_Click);
            // 
            // comboBoxImportSourceType
            // 
            resources.ApplyResources(this.comboBoxImportSourceType, "comboBoxImportSourceType");
            this.comboBoxImportSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportSourceType.FormattingEnabled = true;
            this.comboBoxImportSourceType.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportSourceType.Items"),
            resources.GetString("comboBoxImportSourceType.Items1"),
            resources.GetString("comboBoxImportSourceType.Items2")});
            this.comboBoxImportSourceType.Name = "comboBoxImportSourceType";
            this.comboBoxImportSourceType.SelectedIndexChanged += new System.EventHandler(this.comboBoxImportSourceType_SelectedIndexChanged);
            this.comboBoxImportSourceType.SelectedValueChanged += new System.EventHandler(this.comboBoxImportSourceType_SelectedValueChanged);
            // 
            // buttonStructNameEdit
            // 
            resources.ApplyResources(this.buttonStructNameEdit, "buttonStructNameEdit");
            this.buttonStructNameEdit.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonStructNameEdit.ForeColor = System.Drawing.Color.Black;
            this.buttonStructNameEdit.Name = "buttonStructNameEdit";
            this.buttonStructNameEdit.UseVisualStyleBackColor = false;
            this.buttonStructNameEdit.Click += new System.EventHandler(this.buttonStructNameEdit_Click);
            // 
            // buttonStructNameRemove
            // 
            resources.ApplyResources(this.buttonStructNameRemove, "buttonStructNameRemove");
            this.buttonStructNameRemove.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonStructNameRemove.ForeColor = System.Drawing.Color.Black;
            this.buttonStructNameRemove.Name = "buttonStructNameRemove";
            this.buttonStructNameRemove.UseVisualStyleBackColor = false;
            this.buttonStructNameRemove.Click += new System.EventHandler(this.buttonStructNameRemove_Click);
            // 
            // buttonStructNameAdd
            // 
            resources.ApplyResources(this.buttonStructNameAdd, "buttonStructNameAdd");
            this.buttonStructNameAdd.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonStructNameAdd.ForeColor = System.Drawing.Color.Black;
            this.buttonStructNameAdd.Name = "buttonStructNameAdd";
            this.buttonStructNameAdd.UseVisualStyleBackColor = false;
            this.buttonStructNameAdd.Click += new System.EventHandler(this.buttonStructNameAdd_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // comboBoxStructName
            // 
            resources.ApplyResources(this.comboBoxStructName, "comboBoxStructName");
            this.comboBoxStructName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStructName.FormattingEnabled = true;
            this.comboBoxStructName.Name = "comboBoxStructName";
            this.comboBoxStructName.SelectedIndexChanged += new System.EventHandler(this.comboBoxStructName_SelectedIndexChanged);
            // 
            // textBoxStructName
            // 
            resources.ApplyResources(this.textBoxStructName, "textBoxStructName");
            this.textBoxStructName.Name = "textBoxStructName";
            // 
            // tabPageServerTable
            // 
            this.tabPageServerTable.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageServerTable.Controls.Add(this.labelSQLServerQuery);
            this.tabPageServerTable.Controls.Add(this.labelSelectTable);
            this.tabPageServerTable.Controls.Add(this.textBoxSQLServerQuery);
            this.tabPageServerTable.Controls.Add(this.comboBoxSelectTable);
            resources.ApplyResources(this.tabPageServerTable, "tabPageServerTable");
            this.tabPageServerTable.Name = "tabPageServerTable";
            // 
            // labelSQLServerQuery
            // 
            resources.ApplyResources(this.labelSQLServerQuery, "labelSQLServerQuery");
            this.labelSQLServerQuery.ForeColor = System.Drawing.Color.Black;
            this.labelSQLServerQuery.Name = "labelSQLServerQuery";
            // 
            // labelSelectTable
            // 
            resources.ApplyResources(this.labelSelectTable, "labelSelectTable");
            this.labelSelectTable.ForeColor = System.Drawing.Color.Black;
            this.labelSelectTable.Name = "labelSelectTable";
            // 
            // textBoxSQLServerQuery
            // 
            resources.ApplyResources(this.textBoxSQLServerQuery, "textBoxSQLServerQuery");
            this.textBoxSQLServerQuery.Name = "textBoxSQLServerQuery";
            // 
            // comboBoxSelectTable
            // 
            resources.ApplyResources(this.comboBoxSelectTable, "comboBoxSelectTable");
            this.comboBoxSelectTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectTable.FormattingEnabled = true;
            this.comboBoxSelectTable.Name = "comboBoxSelectTable";
            this.comboBoxSelectTable.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectTable_SelectedIndexChanged);
            // 
            // tabPagePairFields
            // 
            this.tabPagePairFields.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPagePairFields.Controls.Add(this.dataGridPairDatabase);
            this.tabPagePairFields.Controls.Add(this.labelStep2);
            resources.ApplyResources(this.tabPagePairFields, "tabPagePairFields");
            this.tabPagePairFields.Name = "tabPagePairFields";
            // 
            // dataGridPairDatabase
            // 
            this.dataGridPairDatabase.AllowUserToAddRows = false;
            this.dataGridPairDatabase.AllowUserToDeleteRows = false;
            this.dataGridPairDatabase.AllowUserToOrderColumns = true;
            this.dataGridPairDatabase.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridPairDatabase, "dataGridPairDatabase");
            this.dataGridPairDatabase.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridPairDatabase.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridPairDatabase.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridPairDatabase.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FieldNameUser,
            this.ImportedField});
            this.dataGridPairDatabase.Cursor = System.Windows.Forms.Cursors.Default;
            this.dataGridPairDatabase.DataSourceFull = null;
            this.dataGridPairDatabase.DoubleBufferedEnabled = true;
            this.dataGridPairDatabase.EnableHeadersVisualStyles = false;
            this.dataGridPairDatabase.GridColor = System.Drawing.Color.DarkGray;
            this.dataGridPairDatabase.IndexStart = 0;
            this.dataGridPairDatabase.MultiSelect = false;
            this.dataGridPairDatabase.Name = "dataGridPairDatabase";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridPairDatabase.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridPairDatabase.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridPairDatabase.SettingsException = null;
            this.dataGridPairDatabase.SettingsImage = null;
            this.dataGridPairDatabase.SettingsName = "Grid_PairDatabase";
            this.dataGridPairDatabase.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridPairDatabase_CellClick);
            this.dataGridPairDatabase.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridPairDatabase_CellEnter);
            this.dataGridPairDatabase.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridPairDatabase_CellValueChanged);
            // 
            // FieldNameUser
            // 
            this.FieldNameUser.DataPropertyName = "FieldNameUser";
            resources.ApplyResources(this.FieldNameUser, "FieldNameUser");
            this.FieldNameUser.Name = "FieldNameUser";
            this.FieldNameUser.ReadOnly = true;
            // 
            // ImportedField
            // 
            this.ImportedField.DataPropertyName = "ImportedField";
            resources.ApplyResources(this.ImportedField, "ImportedField");
            this.ImportedField.Name = "ImportedField";
            this.ImportedField.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ImportedField.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // labelStep2
            // 
            resources.ApplyResources(this.labelStep2, "labelStep2");
            this.labelStep2.ForeColor = System.Drawing.Color.Black;
            this.labelStep2.Name = "labelStep2";
            // 
            // tabPageDataPreview
            // 
            this.tabPageDataPreview.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageDataPreview.Controls.Add(this.comboBoxImportTypeBL);
            this.tabPageDataPreview.Controls.Add(this.labelStep3);
            this.tabPageDataPreview.Controls.Add(this.dataGridViewPreview);
            resources.ApplyResources(this.tabPageDataPreview, "tabPageDataPreview");
            this.tabPageDataPreview.Name = "tabPageDataPreview";
            // 
            // comboBoxImportTypeBL
            // 
            resources.ApplyResources(this.comboBoxImportTypeBL, "comboBoxImportTypeBL");
            this.comboBoxImportTypeBL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportTypeBL.FormattingEnabled = true;
            this.comboBoxImportTypeBL.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportTypeBL.Items"),
            resources.GetString("comboBoxImportTypeBL.Items1")});
            this.comboBoxImportTypeBL.Name = "comboBoxImportTypeBL";
            this.comboBoxImportTypeBL.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // labelStep3
            // 
            resources.ApplyResources(this.labelStep3, "labelStep3");
            this.labelStep3.ForeColor = System.Drawing.Color.Black;
            this.labelStep3.Name = "labelStep3";
            // 
            // dataGridViewPreview
            // 
            this.dataGridViewPreview.AllowUserToAddRows = false;
            this.dataGridViewPreview.AllowUserToDeleteRows = false;
            this.dataGridViewPreview.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.dataGridViewPreview, "dataGridViewPreview");
            this.dataGridViewPreview.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewPreview.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPreview.Cursor = System.Windows.Forms.Cursors.Default;
            this.dataGridViewPreview.DataSourceFull = null;
            this.dataGridViewPreview.DoubleBufferedEnabled = true;
            this.dataGridViewPreview.EnableHeadersVisualStyles = false;
            this.dataGridViewPreview.IndexStart = 0;
            this.dataGridViewPreview.Name = "dataGridViewPreview";
            this.dataGridViewPreview.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewPreview.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPreview.SettingsException = null;
            this.dataGridViewPreview.SettingsImage = null;
            this.dataGridViewPreview.SettingsName = null;
            // 
            // tabPageAddressList
            // 
            this.tabPageAddressList.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageAddressList.Controls.Add(this.comboBoxImportTypeAL);
            this.tabPageAddressList.Controls.Add(this.buttonNewAddressList);
            this.tabPageAddressList.Controls.Add(this.dataGridViewSubscriberList);
            this.tabPageAddressList.Controls.Add(this.labelStep4);
            resources.ApplyResources(this.tabPageAddressList, "tabPageAddressList");
            this.tabPageAddressList.Name = "tabPageAddressList";
            // 
            // comboBoxImportTypeAL
            // 
            resources.ApplyResources(this.comboBoxImportTypeAL, "comboBoxImportTypeAL");
            this.comboBoxImportTypeAL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportTypeAL.FormattingEnabled = true;
            this.comboBoxImportTypeAL.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportTypeAL.Items"),
            resources.GetString("comboBoxImportTypeAL.Items1")});
            this.comboBoxImportTypeAL.Name = "comboBoxImportTypeAL";
            // 
            // buttonNewAddressList
            // 
            resources.ApplyResources(this.buttonNewAddressList, "buttonNewAddressList");
            this.buttonNewAddressList.BackColor = System.Drawing.Color.DarkGray;
            this.buttonNewAddressList.ForeColor = System.Drawing.Color.White;
            this.buttonNewAddressList.Name = "buttonNewAddressList";
            this.buttonNewAddressList.UseVisualStyleBackColor = false;
            this.buttonNewAddressList.Click += new System.EventHandler(this.buttonNewSubscribeList_Click);
            // 
            // dataGridViewSubscriberList
            // 
            this.dataGridViewSubscriberList.AllowUserToAddRows = false;
            resources.ApplyResources(this.dataGridViewSubscriberList, "dataGridViewSubscriberList");
            this.dataGridViewSubscriberList.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewSubscriberList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewSubscriberList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewSubscriberList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SubscriberList,
            this.ColumnSubsL_Name});
            this.dataGridViewSubscriberList.Cursor = System.Windows.Forms.Cursors.Default;
            this.dataGridViewSubscriberList.DataSourceFull = null;
            this.dataGridViewSubscriberList.DoubleBufferedEnabled = true;
            this.dataGridViewSubscriberList.EnableHeadersVisualStyles = false;
            this.dataGridViewSubscriberList.IndexStart = 0;
            this.dataGridViewSubscriberList.Name = "dataGridViewSubscriberList";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewSubscriberList.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewSubscriberList.SettingsException = null;
            this.dataGridViewSubscriberList.SettingsImage = null;
            this.dataGridViewSubscriberList.SettingsName = "Grid_AddressListImport";
            this.dataGridViewSubscriberList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSubscriberList_CellContentClick);
            // 
            // SubscriberList
            // 
            this.SubscriberList.DataPropertyName = "SubsL_Select";
            resources.ApplyResources(this.SubscriberList, "SubscriberList");
            this.SubscriberList.Name = "SubscriberList";
            this.SubscriberList.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.SubscriberList.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnSubsL_Name
            // 
            this.ColumnSubsL_Name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnSubsL_Name.DataPropertyName = "SubsL_Name";
            resources.ApplyResources(this.ColumnSubsL_Name, "ColumnSubsL_Name");
            this.ColumnSubsL_Name.Name = "ColumnSubsL_Name";
            this.ColumnSubsL_Name.ReadOnly = true;
            // 
            // labelStep4
            // 
            resources.ApplyResources(this.labelStep4, "labelStep4");
            this.labelStep4.ForeColor = System.Drawing.Color.Black;
            this.labelStep4.Name = "labelStep4";
            // 
            // tabPageFinal
            // 
            this.tabPageFinal.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageFinal.Controls.Add(this.panelProgess);
            this.tabPageFinal.Controls.Add(this.labelSTEP5);
            resources.ApplyResources(this.tabPageFinal, "tabPageFinal");
            this.tabPageFinal.Name = "tabPageFinal";
            // 
            // panelProgess
            // 
            resources.ApplyResources(this.panelProgess, "panelProgess");
            this.panelProgess.Controls.Add(this.panelProgressBar);
            this.panelProgess.Controls.Add(this.labelDatabaseUpdating);
            this.panelProgess.Name = "panelProgess";
            // 
            // panelProgressBar
            // 
            this.panelProgressBar.Controls.Add(this.labelWait);
            this.panelProgressBar.Controls.Add(this.progressBarImport);
            this.panelProgressBar.Controls.Add(this.progressBarCircle);
            resources.ApplyResources(this.panelProgressBar, "panelProgressBar");
            this.panelProgressBar.Name = "panelProgressBar";
            // 
            // labelWait
            // 
            resources.ApplyResources(this.labelWait, "labelWait");
            this.labelWait.Name = "labelWait";
            // 
            // progressBarImport
            // 
            resources.ApplyResources(this.progressBarImport, "progressBarImport");
            this.progressBarImport.Name = "progressBarImport";
            this.progressBarImport.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // progressBarCircle
            // 
            resources.ApplyResources(this.progressBarCircle, "progressBarCircle");
            this.progressBarCircle.MarqueeAnimationSpeed = 10;
            this.progressBarCircle.Name = "progressBarCircle";
            this.progressBarCircle.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarCircle.Value = 100;
            // 
            // labelDatabaseUpdating
            // 
            resources.ApplyResources(this.labelDatabaseUpdating, "labelDatabaseUpdating");
            this.labelDatabaseUpdating.ForeColor = System.Drawing.Color.Orange;
            this.labelDatabaseUpdating.Name = "labelDatabaseUpdating";
            // 
            // labelSTEP5
            // 
            resources.ApplyResources(this.labelSTEP5, "labelSTEP5");
            this.labelSTEP5.ForeColor = System.Drawing.Color.Black;
            this.labelSTEP5.Name = "labelSTEP5";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // timerImportCircle
            // 
            this.timerImportCircle.Interval = 250;
            this.timerImportCircle.Tick += new System.EventHandler(this.timerImportCircle_Tick);
            // 
            // backgroundWorkerCircle
            // 
            this.backgroundWorkerCircle.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerCircle_DoWork);
            this.backgroundWorkerCircle.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerCircle_ProgressChanged);
            // 
            // FormImport
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonImportData);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.TabControlImportWizard);
            this.Name = "FormImport";
            this.ReturnFromChildForm += new I_Form.ReturnFromChildFormHandler(this.FormImport_ReturnFromChildForm);
            this.ShowFormFirst_IForm += new I_Form.ShowFormFirstFormHandler(this.FormImport_ShowFormFirst_IForm);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormImport_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormImport_FormClosed);
            this.Resize += new System.EventHandler(this.FormImport_Resize);
            this.TabControlImportWizard.ResumeLayout(false);
            this.tabPageStart.ResumeLayout(false);
            this.tabPageStart.PerformLayout();
            this.groupBoxConnectionSetting.ResumeLayout(false);
            this.c_TabControlImportSourceType.ResumeLayout(false);
            this.tabPageFileDBSource.ResumeLayout(false);
            this.tabPageFileDBSource.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelCsvDetails.ResumeLayout(false);
            this.panelCsvDetails.PerformLayout();
            this.panelPreview.ResumeLayout(false);
            this.panelPreview.PerformLayout();
            this.panelXLSSheet.ResumeLayout(false);
            this.panelXLSSheet.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panelCSVFileStructure.ResumeLayout(false);
            this.panelCSVFileStructure.PerformLayout();
            this.gpbEncoding.ResumeLayout(false);
            this.gpbEncoding.PerformLayout();
            this.gpbSeparator.ResumeLayout(false);
            this.gpbSeparator.PerformLayout();
            this.tabPageMSSQLDBSource.ResumeLayout(false);
            this.tabPageMSSQLDBSource.PerformLayout();
            this.tabPageFireirdDBSource.ResumeLayout(false);
            this.tabPageFireirdDBSource.PerformLayout();
            this.tabPageServerTable.ResumeLayout(false);
            this.tabPageServerTable.PerformLayout();
            this.tabPagePairFields.ResumeLayout(false);
            this.tabPagePairFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPairDatabase)).EndInit();
            this.tabPageDataPreview.ResumeLayout(false);
            this.tabPageDataPreview.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreview)).EndInit();
            this.tabPageAddressList.ResumeLayout(false);
            this.tabPageAddressList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSubscriberList)).EndInit();
            this.tabPageFinal.ResumeLayout(false);
            this.panelProgess.ResumeLayout(false);
            this.panelProgressBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private EasyEmailClient.C_TabControl TabControlImportWizard;
        private System.Windows.Forms.TabPage tabPageStart;
        private System.Windows.Forms.TextBox txtFileToImport;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.TabPage tabPagePairFields;
        private System.Windows.Forms.GroupBox gpbEncoding;
        private System.Windows.Forms.RadioButton rdbUTF8;
        private System.Windows.Forms.RadioButton rdbOEM;
        private System.Windows.Forms.RadioButton rdbUnicode;
        private System.Windows.Forms.RadioButton rdbAnsi;
        private System.Windows.Forms.GroupBox gpbSeparator;
        private System.Windows.Forms.RadioButton rdbComma;
        private System.Windows.Forms.TextBox txtSeparatorOtherChar;
        private System.Windows.Forms.RadioButton rdbSeparatorOther;
        private System.Windows.Forms.RadioButton rdbTab;
        private System.Windows.Forms.RadioButton rdbSemicolon;
        private System.Windows.Forms.ComboBox comboBoxStructName;
        private System.Windows.Forms.TabPage tabPageDataPreview;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonImportData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelStep2;
        private System.Windows.Forms.Label labelStep3;
        private C_DataGridView dataGridViewPreview;
        private C_DataGridView dataGridPairDatabase;
        private System.Windows.Forms.TabPage tabPageAddressList;
        private System.Windows.Forms.Label labelStep4;
        private System.Windows.Forms.TabPage tabPageFinal;
        private System.Windows.Forms.Label labelSTEP5;
        private System.Windows.Forms.Button buttonStructNameRemove;
        private System.Windows.Forms.Button buttonStructNameAdd;
        private System.Windows.Forms.Button buttonStructNameEdit;
        private System.Windows.Forms.Button buttonStructNameCancel;
        private System.Windows.Forms.Button buttonStructNamePost;
        private System.Windows.Forms.TextBox textBoxStructName;
        private C_DataGridView dataGridViewSubscriberList;
        private System.Windows.Forms.Button buttonNewAddressList;
        private System.Windows.Forms.Button buttonSetMSSQL;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SubscriberList;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSubsL_Name;
        private EasyEmailClient.C_TabControl c_TabControlImportSourceType;
        private System.Windows.Forms.TabPage tabPageFileDBSource;
        private System.Windows.Forms.TabPage tabPageServerTable;
        private System.Windows.Forms.TabPage tabPageMSSQLDBSource;
        private System.Windows.Forms.ComboBox comboBoxImportSourceType;
        private System.Windows.Forms.TabPage tabPageFireirdDBSource;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBoxConnectionSetting;
        private System.Windows.Forms.Panel panelCSVFileStructure;
        private System.Windows.Forms.Label labelFileStructure;
        private System.Windows.Forms.Label labelMSSQLDatabase;
        private System.Windows.Forms.Label labelMSSQLDatabaseServer;
        private System.Windows.Forms.TextBox textBoxMSSQLDatabase;
        private System.Windows.Forms.TextBox textBoxMSSQLDatabaseServer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxFirebirdDatabase;
        private System.Windows.Forms.TextBox textBoxFirebirdDatabaseServer;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBoxSQLServerQuery;
        private System.Windows.Forms.ComboBox comboBoxSelectTable;
        private System.Windows.Forms.Label labelSQLServerQuery;
        private System.Windows.Forms.Label labelSelectTable;
        private System.Windows.Forms.Panel panelXLSSheet;
        private System.Windows.Forms.Label labelXLSSheet;
        private System.Windows.Forms.TextBox textBoxXLSSheet;
        private System.Windows.Forms.CheckBox checkBoxXLSSheetColumn;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ComboBox comboBoxImportTypeBL;
        private System.Windows.Forms.ComboBox comboBoxImportTypeAL;
        private System.Windows.Forms.DataGridViewTextBoxColumn FieldNameUser;
        private System.Windows.Forms.DataGridViewComboBoxColumn ImportedField;
        private System.Windows.Forms.Timer timerImportCircle;
        private System.ComponentModel.BackgroundWorker backgroundWorkerCircle;
        private System.Windows.Forms.Panel panelProgess;
        private System.Windows.Forms.Label labelDatabaseUpdating;
        private System.Windows.Forms.ProgressBar progressBarCircle;
        private System.Windows.Forms.Label labelWait;
        private System.Windows.Forms.ProgressBar progressBarImport;
        private System.Windows.Forms.Panel panelProgressBar;
        private System.Windows.Forms.Panel panelCsvDetails;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBoxEncoding;
        private System.Windows.Forms.Panel panelPreview;
        private System.Windows.Forms.TextBox textBoxPreview;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBoxDelimiter;
        private System.Windows.Forms.TextBox textBoxDelimiter;
        private System.Windows.Forms.Label labelOtherDelimiter;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TextBox textBox7;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox comboBox4;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton7;
        private System.Windows.Forms.RadioButton radioButton8;
        private System.Windows.Forms.Label labelExcel;
    }
}

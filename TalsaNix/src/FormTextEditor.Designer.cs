using System;

namespace TalsaNix
{
    public class FormTextEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kod generowany przez Projektanta składników

        /// <summary>
        /// Wymagana metoda obsługi projektanta — nie należy modyfikować
        /// zawartość tej metody z edytorem kodu.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTextEditor));
            panelButtons = new System.Windows.Forms.Panel();
            button1 = new System.Windows.Forms.Button();
            buttonClose = new System.Windows.Forms.Button();
            buttonBack = new System.Windows.Forms.Button();

            textBoxEditor = new System.Windows.Forms.TextBox();
            panelTop = new System.Windows.Forms.Panel();
            labelFilePath = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            panelEncoding = new System.Windows.Forms.Panel();
            labelEncoding = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            panelButtons.SuspendLayout();
            panelTop.SuspendLayout();
            panelEncoding.SuspendLayout();
            SuspendLayout();
            // 
            // panelButtons
            // 
            resources.ApplyResources(panelButtons, "panelButtons");
            panelButtons.Controls.Add(button1);
            panelButtons.Controls.Add(buttonClose);
            panelButtons.Controls.Add(buttonBack);
            panelButtons.Name = "panelButtons";
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.BackColor = System.Drawing.Color.DarkGray;
            button1.ForeColor = System.Drawing.Color.White;
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = false;
            button1.Click += button1_Click;
            // 
            // buttonClose
            // 
            resources.ApplyResources(buttonClose, "buttonClose");
            buttonClose.BackColor = System.Drawing.Color.DarkGray;
            buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonClose.ForeColor = System.Drawing.Color.White;
            buttonClose.Name = "buttonClose";
            buttonClose.UseVisualStyleBackColor = false;
            buttonClose.Click += buttonClose_Click;
            // 
            // buttonBack
            // 
            resources.ApplyResources(buttonBack, "buttonBack");
            buttonBack.BackColor = System.Drawing.Color.DarkGray;
            buttonBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonBack.ForeColor = System.Drawing.Color.White;
            buttonBack.Name = "buttonBack";
            buttonBack.UseVisualStyleBackColor = false;
            // 
            // textBoxEditor
            // 
            resources.ApplyResources(textBoxEditor, "textBoxEditor");
            textBoxEditor.Name = "textBoxEditor";
            // 
            // panelTop
            // 
            resources.ApplyResources(panelTop, "panelTop");
            panelTop.Controls.Add(labelFilePath);
            panelTop.Controls.Add(label1);
            panelTop.Controls.Add(panelEncoding);
            panelTop.Name = "panelTop";
            // 
            // labelFilePath
            // 
            resources.ApplyResources(labelFilePath, "labelFilePath");
            labelFilePath.Name = "labelFilePath";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // panelEncoding
            // 
            resources.ApplyResources(panelEncoding, "panelEncoding");
            panelEncoding.Controls.Add(labelEncoding);
            panelEncoding.Controls.Add(label2);
            panelEncoding.Name = "panelEncoding";
            // 
            // labelEncoding
            // 
            resources.ApplyResources(labelEncoding, "labelEncoding");
            labelEncoding.Name = "labelEncoding";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // FormTextEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(textBoxEditor);
            Controls.Add(panelTop);
            Controls.Add(panelButtons);
            Name = "FormTextEditor";
            FormClosed += FormTextEditor_FormClosed;
            Load += FormTextEditor_Load;
            panelButtons.ResumeLayout(false);
            panelTop.ResumeLayout(false);
            panelEncoding.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonBack;
        public System.Windows.Forms.TextBox textBoxEditor;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Label labelFilePath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelEncoding;
        private System.Windows.Forms.Label labelEncoding;
        private System.Windows.Forms.Label label2;
        private System.Text.Encoding _encoding = System.Text.Encoding.UTF8;
        private string _filePath;

        public FormTextEditor()
        {
            InitializeComponent();
        }

        public System.Text.Encoding Encoding
        {
            set
            {
                _encoding = value;
                labelEncoding.Text = _encoding.WebName;
            }
            get
            {
                return _encoding;
            }
        }

        public string FilePath => _filePath;

        public void LoadFile(string path)
        {
            try
            {
                _filePath = path;
                labelFilePath.Text = _filePath;
                labelEncoding.Text = _encoding.WebName;

                var text = System.IO.File.ReadAllText(path, _encoding);
                text = C_Functions.ReplaceCrLf(text, "\r\n");

                textBoxEditor.Text = text;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        public void SaveFile()
        {
            SaveFile(_filePath);
        }

        public void SaveFile(string path)
        {
            try
            {
                if (path != null)
                {
                    System.IO.File.WriteAllText(path, textBoxEditor.Text, _encoding);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        private void FormTextEditor_Load(object sender, EventArgs e)
        {
            C_Functions.LoadControlPosition(this);
        }

        private void FormTextEditor_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            C_Functions.SaveControlPosition(this);
        }
    }
}

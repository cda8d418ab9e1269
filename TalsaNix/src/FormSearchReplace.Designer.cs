using System;

namespace TalsaNix
{
    public class FormSearchReplace : System.Windows.Forms.Form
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSearchReplace));
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPageSearch = new System.Windows.Forms.TabPage();
            checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            labelSearch = new System.Windows.Forms.Label();
            TextBoxSearchWord = new System.Windows.Forms.TextBox();
            buttonCancelSearch = new System.Windows.Forms.Button();
            buttonSearchPrev = new System.Windows.Forms.Button();
            buttonSearchNext = new System.Windows.Forms.Button();
            tabPageReplace = new System.Windows.Forms.TabPage();
            buttonCancelReplace = new System.Windows.Forms.Button();
            buttonReplaceAll = new System.Windows.Forms.Button();
            checkBoxCaseSensReplace = new System.Windows.Forms.CheckBox();
            textBoxReplaceWith = new System.Windows.Forms.TextBox();
            textBoxReplaceWhat = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            button1 = new System.Windows.Forms.Button();
            buttonSearchR = new System.Windows.Forms.Button();
            tabControl1.SuspendLayout();
            tabPageSearch.SuspendLayout();
            tabPageReplace.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPageSearch);
            tabControl1.Controls.Add(tabPageReplace);
            resources.ApplyResources(tabControl1, "tabControl1");
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.SelectedIndexChanged += tabControl_SelectedIndexChanged;
            // 
            // tabPageSearch
            // 
            tabPageSearch.BackColor = System.Drawing.Color.WhiteSmoke;
            tabPageSearch.Controls.Add(checkBoxCaseSensitive);
            tabPageSearch.Controls.Add(labelSearch);
            tabPageSearch.Controls.Add(TextBoxSearchWord);
            tabPageSearch.Controls.Add(buttonCancelSearch);
            tabPageSearch.Controls.Add(buttonSearchPrev);
            tabPageSearch.Controls.Add(buttonSearchNext);
            resources.ApplyResources(tabPageSearch, "tabPageSearch");
            tabPageSearch.Name = "tabPageSearch";
            // 
            // checkBoxCaseSensitive
            // 
            resources.ApplyResources(checkBoxCaseSensitive, "checkBoxCaseSensitive");
            checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            checkBoxCaseSensitive.Leave += checkBoxCaseSensitive_Leave;
            // 
            // labelSearch
            // 
            resources.ApplyResources(labelSearch, "labelSearch");
            labelSearch.Name = "labelSearch";
            // 
            // TextBoxSearchWord
            // 
            resources.ApplyResources(TextBoxSearchWord, "TextBoxSearchWord");
            TextBoxSearchWord.Name = "TextBoxSearchWord";
            TextBoxSearchWord.Leave += TextBoxSearchWord_Leave;
            // 
            // buttonCancelSearch
            // 
            resources.ApplyResources(buttonCancelSearch, "buttonCancelSearch");
            buttonCancelSearch.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            buttonCancelSearch.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonCancelSearch.ForeColor = System.Drawing.Color.White;
            buttonCancelSearch.Image = Properties.Resources.CancelW20;
            buttonCancelSearch.Name = "buttonCancelSearch";
            buttonCancelSearch.UseVisualStyleBackColor = false;
            buttonCancelSearch.Click += buttonCancel_Click;
            // 
            // buttonSearchPrev
            // 
            resources.ApplyResources(buttonSearchPrev, "buttonSearchPrev");
            buttonSearchPrev.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            buttonSearchPrev.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonSearchPrev.ForeColor = System.Drawing.Color.White;
            buttonSearchPrev.Image = Properties.Resources.SearchPrevW20;
            buttonSearchPrev.Name = "buttonSearchPrev";
            buttonSearchPrev.UseVisualStyleBackColor = false;
            buttonSearchPrev.Click += buttonSearchPrev_Click;
            // 
            // buttonSearchNext
            // 
            resources.ApplyResources(buttonSearchNext, "buttonSearchNext");
            buttonSearchNext.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            buttonSearchNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonSearchNext.ForeColor = System.Drawing.Color.White;
            buttonSearchNext.Image = Properties.Resources.SearchNextW201;
            buttonSearchNext.Name = "buttonSearchNext";
            buttonSearchNext.UseVisualStyleBackColor = false;
            buttonSearchNext.Click += buttonSearchNext_Click;
            // 
            // tabPageReplace
            // 
            tabPageReplace.BackColor = System.Drawing.Color.WhiteSmoke;
            tabPageReplace.Controls.Add(buttonCancelReplace);
            tabPageReplace.Controls.Add(buttonReplaceAll);
            tabPageReplace.Controls.Add(checkBoxCaseSensReplace);
            tabPageReplace.Controls.Add(textBoxReplaceWith);
            tabPageReplace.Controls.Add(textBoxReplaceWhat);
            tabPageReplace.Controls.Add(label2);
            tabPageReplace.Controls.Add(label1);
            tabPageReplace.Controls.Add(button1);
            tabPageReplace.Controls.Add(buttonSearchR);
            resources.ApplyResources(tabPageReplace, "tabPageReplace");
            tabPageReplace.Name = "tabPageReplace";
            // 
            // buttonCancelReplace
            // 
            resources.ApplyResources(buttonCancelReplace, "buttonCancelReplace");
            buttonCancelReplace.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            buttonCancelReplace.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonCancelReplace.ForeColor = System.Drawing.Color.White;
            buttonCancelReplace.Image = Properties.Resources.CancelW20;
            buttonCancelReplace.Name = "buttonCancelReplace";
            buttonCancelReplace.UseVisualStyleBackColor = false;
            buttonCancelReplace.Click += buttonCancel_Click;
            // 
            // buttonReplaceAll
            // 
            resources.ApplyResources(buttonReplaceAll, "buttonReplaceAll");
            buttonReplaceAll.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            buttonReplaceAll.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonReplaceAll.ForeColor = System.Drawing.Color.White;
            buttonReplaceAll.Image = Properties.Resources.ReplaceW20;
            buttonReplaceAll.Name = "buttonReplaceAll";
            buttonReplaceAll.UseVisualStyleBackColor = false;
            buttonReplaceAll.Click += buttonReplaceAll_Click;
            // 
            // checkBoxCaseSensReplace
            // 
            resources.ApplyResources(checkBoxCaseSensReplace, "checkBoxCaseSensReplace");
            checkBoxCaseSensReplace.Name = "checkBoxCaseSensReplace";
            checkBoxCaseSensReplace.UseVisualStyleBackColor = true;
            checkBoxCaseSensReplace.Leave += checkBoxCaseSensReplace_Leave;
            // 
            // textBoxReplaceWith
            // 
            resources.ApplyResources(textBoxReplaceWith, "textBoxReplaceWith");
            textBoxReplaceWith.Name = "textBoxReplaceWith";
            // 
            // textBoxReplaceWhat
            // 
            resources.ApplyResources(textBoxReplaceWhat, "textBoxReplaceWhat");
            textBoxReplaceWhat.Name = "textBoxReplaceWhat";
            textBoxReplaceWhat.Leave += textBoxReplaceWhat_Leave;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            button1.ForeColor = System.Drawing.Color.White;
            button1.Image = Properties.Resources.ReplaceW20;
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = false;
            button1.Click += button1_Click;
            // 
            // buttonSearchR
            // 
            resources.ApplyResources(buttonSearchR, "buttonSearchR");
            buttonSearchR.BackColor = System.Drawing.Color.FromArgb(0, 152, 25);
            buttonSearchR.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonSearchR.ForeColor = System.Drawing.Color.White;
            buttonSearchR.Image = Properties.Resources.SearchNextW201;
            buttonSearchR.Name = "buttonSearchR";
            buttonSearchR.UseVisualStyleBackColor = false;
            buttonSearchR.Click += buttonSearchR_Click;
            // 
            // FormSearchReplace
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.WhiteSmoke;
            CancelButton = buttonCancelSearch;
            Controls.Add(tabControl1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSearchReplace";
            ShowIcon = false;
            FormClosing += FormSearchReplace_FormClosing;
            Load += FormSearchReplace_Load;
            Shown += FormSearchReplace_Shown;
            VisibleChanged += FormSearchReplace_VisibleChanged;
            tabControl1.ResumeLayout(false);
            tabPageSearch.ResumeLayout(false);
            tabPageSearch.PerformLayout();
            tabPageReplace.ResumeLayout(false);
            tabPageReplace.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox _searchedTextBox;
        private System.Windows.Forms.Control _focusControl;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageSearch;
        private System.Windows.Forms.TabPage tabPageReplace;
        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.TextBox TextBoxSearchWord;
        private System.Windows.Forms.Button buttonCancelSearch;
        private System.Windows.Forms.Button buttonSearchPrev;
        private System.Windows.Forms.Button buttonSearchNext;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button buttonSearchR;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
        private System.Windows.Forms.TextBox textBoxReplaceWith;
        private System.Windows.Forms.TextBox textBoxReplaceWhat;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxCaseSensReplace;
        private System.Windows.Forms.Button buttonCancelReplace;
        private System.Windows.Forms.Button buttonReplaceAll;

        #region Public

        public System.Windows.Forms.TextBox SearchedTextBox
        {
            set => _searchedTextBox = value;
            get => _searchedTextBox;
        }

        public void ShowSearch(System.Windows.Forms.IWin32Window owner)
        {
            try
            {
                this.tabControl1.SelectedTab = this.tabPageSearch;
                SetCancelButton();
                if (!this.Visible) { this.Show(owner); }

                this._focusControl = TextBoxSearchWord;
            }
            catch { }
        }

        public void ShowReplace(System.Windows.Forms.IWin32Window owner)
        {
            try
            {
                this.tabControl1.SelectedTab = this.tabPageReplace;
                SetCancelButton();
                if (!this.Visible) { this.Show(owner); }

                this._focusControl = this.textBoxReplaceWhat;

            }
            catch { }
        }

        #endregion
        private int SearchInTextBox(System.Windows.Forms.TextBox tb, int startSearchPos, System.StringComparison stringComparison = System.StringComparison.CurrentCultureIgnoreCase, bool backward = false)
        {
            if (string.IsNullOrEmpty(TextBoxSearchWord.Text)) { return 0; }

            try
            {
                var sourceString = tb.Text;
                if (startSearchPos >= sourceString.Length) { startSearchPos = 0; }
                if (startSearchPos < 0) { startSearchPos = 0; }

                int pos = 0;
                if (!backward)
                    pos = sourceString.IndexOf(TextBoxSearchWord.Text, startSearchPos, stringComparison);
                else
                    pos = sourceString.LastIndexOf(TextBoxSearchWord.Text, startSearchPos, stringComparison);

                int oldSelectionStart = tb.SelectionStart;
                int oldSelectionLength = tb.SelectionLength;

                tb.Focus();
                if (pos >= 0)
                {
                    tb.SelectionStart = pos;
                    tb.SelectionLength = TextBoxSearchWord.Text.Length;

                    string newSelected = tb.SelectedText;

                    System.Windows.Forms.Application.DoEvents();

                    tb.SelectedText = newSelected;

                    tb.SelectionStart = pos;
                    tb.SelectionLength = TextBoxSearchWord.Text.Length;
                }
                else
                {
                    tb.SelectionStart = oldSelectionStart;
                    tb.SelectionLength = oldSelectionLength;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }

            return startSearchPos;

        }

        public FormSearchReplace()
        {
            InitializeComponent();
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();
            SetCancelButton();
            System.Windows.Forms.Application.DoEvents();
        }

        private void SetCancelButton()
        {
            if (this.tabControl1.SelectedTab == tabPageReplace)
            {
                this.CancelButton = this.buttonCancelReplace;

                textBoxReplaceWhat.Focus();
            }
            else
            {
                this.CancelButton = this.buttonCancelSearch;

                TextBoxSearchWord.Focus();
            }
        }

        private void buttonSearchPrev_Click(object sender, EventArgs e)
        {
            // wyszukiwanie wzgledem aktualnej possition kursora
            System.StringComparison sc = System.StringComparison.CurrentCultureIgnoreCase;
            if (this.checkBoxCaseSensitive.Checked)
            {
                sc = System.StringComparison.CurrentCulture;
            }
            int sp = this.SearchedTextBox.SelectionStart - 1;
            SearchInTextBox(this.SearchedTextBox, sp, sc, true);
        }

        private void buttonSearchNext_Click(object sender, EventArgs e)
        {
            SearchNext();
        }

        private void SearchNext()
        {
            System.StringComparison sc = System.StringComparison.CurrentCultureIgnoreCase;
            if (this.checkBoxCaseSensitive.Checked)
            {
                sc = System.StringComparison.CurrentCulture;
            }
            int sp = this.SearchedTextBox.SelectionStart + this.SearchedTextBox.SelectionLength;
            sp = SearchInTextBox(this.SearchedTextBox, sp, sc);
        }

        private void FormSearchReplace_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (e.CloseReason != System.Windows.Forms.CloseReason.UserClosing) { return; }
            this.Hide();
            this.Parent = null;
            e.Cancel = true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void TextBoxSearchWord_Leave(object sender, EventArgs e)
        {
            this.textBoxReplaceWhat.Text = TextBoxSearchWord.Text;
        }

        private void textBoxReplaceWhat_Leave(object sender, EventArgs e)
        {
            this.TextBoxSearchWord.Text = textBoxReplaceWhat.Text;
        }

        private void buttonReplaceAll_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBoxReplaceWhat.Text)) { return; }
            string pattern = System.Text.RegularExpressions.Regex.Escape(this.textBoxReplaceWhat.Text);
            string replacement = this.textBoxReplaceWith.Text.Replace("$", "$$");

            if (this.checkBoxCaseSensReplace.Checked)
            {
                this.SearchedTextBox.Text = System.Text.RegularExpressions.Regex.Replace(this.SearchedTextBox.Text, pattern, replacement,
                System.Text.RegularExpressions.RegexOptions.None);
            }
            else
            {
                this.SearchedTextBox.Text = System.Text.RegularExpressions.Regex.Replace(this.SearchedTextBox.Text, pattern, replacement,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }

        private void buttonSearchR_Click(object sender, EventArgs e)
        {
            SearchNext();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // zaznaczony tekst zastap nowym
            if (this.SearchedTextBox.SelectedText.Length > 0)
            {
                if ((!this.checkBoxCaseSensReplace.Checked && this.SearchedTextBox.SelectedText.ToLower() == this.textBoxReplaceWhat.Text.ToLower()) ||
                    this.SearchedTextBox.SelectedText == this.textBoxReplaceWhat.Text)
                {
                    this.SearchedTextBox.SelectedText = this.textBoxReplaceWith.Text;
                }
            }
        }

        private void checkBoxCaseSensitive_Leave(object sender, EventArgs e)
        {
            this.checkBoxCaseSensReplace.Checked = this.checkBoxCaseSensitive.Checked;
        }

        private void checkBoxCaseSensReplace_Leave(object sender, EventArgs e)
        {
            this.checkBoxCaseSensitive.Checked = this.checkBoxCaseSensReplace.Checked;
        }

        private void FormSearchReplace_Shown(object sender, EventArgs e)
        {
            SetCancelButton();
        }

        private void FormSearchReplace_Load(object sender, EventArgs e)
        {
        }

        private void FormSearchReplace_VisibleChanged(object sender, EventArgs e)
        {
            SetCancelButton();
        }
    }
}

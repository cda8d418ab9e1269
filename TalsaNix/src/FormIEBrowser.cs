/*
 * The address in textBoxUrl is downloaded as UTF-8 text into textBoxWeb. Every change to that box,
 * whether typed, pasted or downloaded, is rendered again by webBrowser1. The grid is bound to the
 * list table through its SubsL_Select and SubsL_Name columns. Import commits any pending grid edit
 * and insists on at least one ticked row. It then hands the whole table, with its ticks, together
 * with textBoxWeb's lines to C_DataModulSubscriber.ImportSubscribersFrom. Failures in loading,
 * preparing or importing are shown through C_Exception instead of being thrown out of the
 * handlers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Imports the email addresses of a web page into address lists. The page is loaded from its
    /// address, or its text is pasted, into textBoxWeb; the browser shows it, and the import takes
    /// the address on each line of the text into the lists ticked below. The window is made once
    /// and kept (I_FormUtils only hides it), so PrepareAgendForm clears it for each opening.
    /// </summary>
    public class FormIEBrowser : I_Form
    {
        private Panel panelTop;
        private Label labelUrl;
        private TextBox textBoxUrl;
        private Button buttonLoad;
        private SplitContainer splitContainer;
        private TextBox textBoxWeb;
        private C_WebBrowser webBrowser1;
        private Panel panelBottom;
        private Label labelSubscriberList;
        private DataGridView dataGridViewSubscriberList;
        private DataGridViewCheckBoxColumn ColumnSelect;
        private DataGridViewTextBoxColumn ColumnName;
        private Button buttonImport;
        private Button buttonCancel;

        /// <summary>
        /// Filled by SubscribeListForImportFill and replaced by a new table on every
        /// PrepareAgendForm. Its SubsL_Select column holds the ticks that the import reads.
        /// </summary>
        private DataTable _tableSubscriberList;

        public FormIEBrowser()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this, panelTop);
            I_FormUtils.SetColorLineOnControl(this, panelBottom);
        }

        /// <summary>
        /// Empties the page and reloads the address lists, none of them ticked but a single one.
        /// </summary>
        public void PrepareAgendForm(formOpenState formOState)
        {
            try
            {
                textBoxUrl.Text = "";
                textBoxWeb.Text = "";
                _tableSubscriberList = new DataTable();
                C_DataModulSubscriber.SubscribeListForImportFill(_tableSubscriberList);
                // When there is exactly one list it is ticked in advance, so Import can go ahead
                // without the user choosing.
                if (_tableSubscriberList.Rows.Count == 1)
                {
                    _tableSubscriberList.Rows[0]["SubsL_Select"] = true;
                }
                dataGridViewSubscriberList.DataSource = _tableSubscriberList;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Disposed after the single download. If the download fails, the catch shows the
                // error and textBoxWeb keeps its previous text.
                using (WebClient client = new SoldeDex.C_WebClient(20000, 2))
                {
                    client.Encoding = Encoding.UTF8;
                    // Trim drops spaces around a pasted address. new Uri throws for a relative or
                    // malformed address, and that exception lands in the catch below.
                    textBoxWeb.Text = client.DownloadString(new Uri(textBoxUrl.Text.Trim()));
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void textBoxWeb_TextChanged(object sender, EventArgs e)
        {
            // Each change re-renders the whole text as a page, so a typed character reloads the
            // browser.
            webBrowser1.DocumentText = textBoxWeb.Text;
        }

        /// <summary>
        /// Each line of the text gives its first address; lines without one are skipped.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a checkbox still in edit mode; otherwise the last click would not yet be
                // stored in the table when the ticks are read below.
                dataGridViewSubscriberList.EndEdit();
                bool listSelected = false;
                foreach (DataRow row in _tableSubscriberList.Rows)
                {
                    // A DBNull value counts as not ticked.
                    if (row["SubsL_Select"] != DBNull.Value && Convert.ToBoolean(row["SubsL_Select"]))
                    {
                        listSelected = true;
                    }
                }
                if (!listSelected)
                {
                    I_MessageBox.Show(this, Properties.Resources.Import_YouMustChooseSubsList);
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                C_DataModulSubscriber.ImportSubscribersFrom(_tableSubscriberList, textBoxWeb.Lines);
                Cursor.Current = Cursors.Default;
                // Reached only after the import succeeds; on failure the window stays open with
                // its text.
                I_FormUtils.CloseForm(this);
            }
            catch (Exception ex)
            {
                // The cursor is reset here too, because there is no finally block.
                Cursor.Current = Cursors.Default;
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void InitializeComponent()
        {
            this.panelTop = new Panel();
            this.labelUrl = new Label();
            this.textBoxUrl = new TextBox();
            this.buttonLoad = new Button();
            this.splitContainer = new SplitContainer();
            this.textBoxWeb = new TextBox();
            this.webBrowser1 = new C_WebBrowser();
            this.panelBottom = new Panel();
            this.labelSubscriberList = new Label();
            this.dataGridViewSubscriberList = new DataGridView();
            this.ColumnSelect = new DataGridViewCheckBoxColumn();
            this.ColumnName = new DataGridViewTextBoxColumn();
            this.buttonImport = new Button();
            this.buttonCancel = new Button();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSubscriberList)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.labelUrl);
            this.panelTop.Controls.Add(this.textBoxUrl);
            this.panelTop.Controls.Add(this.buttonLoad);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(800, 44);
            // 
            // labelUrl
            // 
            this.labelUrl.Location = new Point(10, 14);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new Size(110, 20);
            this.labelUrl.Text = "Web page:";
            // 
            // textBoxUrl
            // 
            this.textBoxUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxUrl.Location = new Point(125, 11);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.Size = new Size(555, 22);
            // 
            // buttonLoad
            // 
            this.buttonLoad.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonLoad.FlatStyle = FlatStyle.Flat;
            this.buttonLoad.Location = new Point(690, 7);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new Size(100, 30);
            this.buttonLoad.Text = "Load";
            this.buttonLoad.Click += new EventHandler(this.buttonLoad_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.textBoxWeb);
            this.splitContainer.Panel2.Controls.Add(this.webBrowser1);
            this.splitContainer.Size = new Size(800, 336);
            this.splitContainer.SplitterDistance = 300;
            // 
            // textBoxWeb
            // 
            this.textBoxWeb.Dock = DockStyle.Fill;
            this.textBoxWeb.MaxLength = 0;
            this.textBoxWeb.Multiline = true;
            this.textBoxWeb.Name = "textBoxWeb";
            this.textBoxWeb.ScrollBars = ScrollBars.Both;
            this.textBoxWeb.WordWrap = false;
            this.textBoxWeb.TextChanged += new EventHandler(this.textBoxWeb_TextChanged);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.labelSubscriberList);
            this.panelBottom.Controls.Add(this.dataGridViewSubscriberList);
            this.panelBottom.Controls.Add(this.buttonImport);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(800, 160);
            // 
            // labelSubscriberList
            // 
            this.labelSubscriberList.Location = new Point(10, 8);
            this.labelSubscriberList.Name = "labelSubscriberList";
            this.labelSubscriberList.Size = new Size(400, 20);
            this.labelSubscriberList.Text = "Import the addresses into the lists:";
            // 
            // dataGridViewSubscriberList
            // 
            this.dataGridViewSubscriberList.AllowUserToAddRows = false;
            this.dataGridViewSubscriberList.AllowUserToDeleteRows = false;
            this.dataGridViewSubscriberList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewSubscriberList.AutoGenerateColumns = false;
            this.dataGridViewSubscriberList.BackgroundColor = Color.White;
            this.dataGridViewSubscriberList.Columns.AddRange(new DataGridViewColumn[] { this.ColumnSelect, this.ColumnName });
            this.dataGridViewSubscriberList.Location = new Point(10, 30);
            this.dataGridViewSubscriberList.Name = "dataGridViewSubscriberList";
            this.dataGridViewSubscriberList.RowHeadersVisible = false;
            this.dataGridViewSubscriberList.Size = new Size(670, 120);
            // 
            // ColumnSelect
            // 
            this.ColumnSelect.DataPropertyName = "SubsL_Select";
            this.ColumnSelect.HeaderText = "";
            this.ColumnSelect.Name = "ColumnSelect";
            this.ColumnSelect.Width = 30;
            // 
            // ColumnName
            // 
            this.ColumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnName.DataPropertyName = "SubsL_Name";
            this.ColumnName.HeaderText = "Address list";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            // 
            // buttonImport
            // 
            this.buttonImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonImport.FlatStyle = FlatStyle.Flat;
            this.buttonImport.Image = Properties.Resources.ImportW20;
            this.buttonImport.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonImport.Location = new Point(690, 84);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new Size(100, 30);
            this.buttonImport.Text = "Import";
            this.buttonImport.Click += new EventHandler(this.buttonImport_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Image = Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new Point(690, 120);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormIEBrowser
            // 
            this.ClientSize = new Size(800, 540);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Name = "FormIEBrowser";
            this.Text = "Import from a web page";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSubscriberList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows the properties of one selected editor element in a property grid and writes them back on
 * demand. Setting ObjectProperties wraps the element in a new C_HtmlProperties, and ShowProperties
 * does three things: it puts the wrapper's tag name in the title, binds the grid to the wrapper's
 * ObjectProperties, and shows the row and column buttons only when the wrapper has a Table. Grid
 * edits stay in the wrapper until Apply calls Save. Each table button changes the element through
 * the wrapper and then reloads it, so ObjectProperties must be set before any button is used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    /// <summary>
    /// Property window for the element selected in the editor (image, table or cell). The values
    /// are edited in a property grid over the C_HtmlProperties wrapper and written to the element
    /// only by Apply; a table also gets buttons to add and remove rows and columns.
    /// </summary>
    public class FormProperties : Form
    {
        private C_HtmlProperties _htmlProperties;
        private object _objectProperties;
        private Color _buttonBgColor = Color.Empty;

        private System.ComponentModel.IContainer components = null;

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
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.panelTable = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonInsertRow = new System.Windows.Forms.Button();
            this.buttonDeleteRow = new System.Windows.Forms.Button();
            this.buttonInsertColumn = new System.Windows.Forms.Button();
            this.buttonDeleteColumn = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.panelTable.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // panelTable
            // 
            this.panelTable.AutoSize = true;
            this.panelTable.Controls.Add(this.buttonInsertRow);
            this.panelTable.Controls.Add(this.buttonDeleteRow);
            this.panelTable.Controls.Add(this.buttonInsertColumn);
            this.panelTable.Controls.Add(this.buttonDeleteColumn);
            this.panelTable.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelTable.Name = "panelTable";
            this.panelTable.Padding = new System.Windows.Forms.Padding(3);
            this.panelTable.TabIndex = 1;
            // 
            // buttonInsertRow
            // 
            this.buttonInsertRow.Name = "buttonInsertRow";
            this.buttonInsertRow.Size = new System.Drawing.Size(75, 25);
            this.buttonInsertRow.TabIndex = 0;
            this.buttonInsertRow.Text = "+ Row";
            this.buttonInsertRow.Click += new System.EventHandler(this.buttonInsertRow_Click);
            // 
            // buttonDeleteRow
            // 
            this.buttonDeleteRow.Name = "buttonDeleteRow";
            this.buttonDeleteRow.Size = new System.Drawing.Size(75, 25);
            this.buttonDeleteRow.TabIndex = 1;
            this.buttonDeleteRow.Text = "- Row";
            this.buttonDeleteRow.Click += new System.EventHandler(this.buttonDeleteRow_Click);
            // 
            // buttonInsertColumn
            // 
            this.buttonInsertColumn.Name = "buttonInsertColumn";
            this.buttonInsertColumn.Size = new System.Drawing.Size(75, 25);
            this.buttonInsertColumn.TabIndex = 2;
            this.buttonInsertColumn.Text = "+ Column";
            this.buttonInsertColumn.Click += new System.EventHandler(this.buttonInsertColumn_Click);
            // 
            // buttonDeleteColumn
            // 
            this.buttonDeleteColumn.Name = "buttonDeleteColumn";
            this.buttonDeleteColumn.Size = new System.Drawing.Size(75, 25);
            this.buttonDeleteColumn.TabIndex = 3;
            this.buttonDeleteColumn.Text = "- Column";
            this.buttonDeleteColumn.Click += new System.EventHandler(this.buttonDeleteColumn_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Controls.Add(this.buttonApply);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Padding = new System.Windows.Forms.Padding(3);
            this.panelButtons.TabIndex = 2;
            // 
            // buttonClose
            // 
            this.buttonClose.BackColor = System.Drawing.Color.DarkGray;
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 25);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.BackColor = System.Drawing.Color.DarkGray;
            this.buttonApply.ForeColor = System.Drawing.Color.White;
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 25);
            this.buttonApply.TabIndex = 0;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = false;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // FormProperties
            // 
            this.ClientSize = new System.Drawing.Size(330, 420);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.panelTable);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Properties";
            this.panelTable.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.FlowLayoutPanel panelTable;
        private System.Windows.Forms.Button buttonInsertRow;
        private System.Windows.Forms.Button buttonDeleteRow;
        private System.Windows.Forms.Button buttonInsertColumn;
        private System.Windows.Forms.Button buttonDeleteColumn;
        private System.Windows.Forms.FlowLayoutPanel panelButtons;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonApply;

        public FormProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selected element; setting it shows its properties.
        /// </summary>
        public object ObjectProperties
        {
            get { return _objectProperties; }
            set
            {
                _objectProperties = value;
                // A fresh wrapper is built on every set, so nothing from the previously selected
                // element carries over.
                _htmlProperties = new C_HtmlProperties(value);
                ShowProperties();
            }
        }

        /// <summary>
        /// Background of the window's buttons; Color.Empty keeps the default.
        /// </summary>
        public Color ButtonBgColor
        {
            get { return _buttonBgColor; }
            set
            {
                _buttonBgColor = value;
                // Setting Color.Empty leaves the buttons as they are; it does not restore the
                // DarkGray of Apply and Close or the default colour of the others.
                if (!_buttonBgColor.IsEmpty)
                {
                    // The table buttons are coloured too, even while their panel is hidden, so
                    // they already match when a table is shown later.
                    foreach (Button button in new Button[] { buttonApply, buttonClose, buttonInsertRow, buttonDeleteRow, buttonInsertColumn, buttonDeleteColumn })
                    {
                        button.BackColor = _buttonBgColor;
                    }
                }
            }
        }

        private void ShowProperties()
        {
            this.Text = _htmlProperties.TagName;
            // A null Table hides the whole row and column panel for this element.
            this.panelTable.Visible = _htmlProperties.Table != null;
            this.propertyGrid.SelectedObject = _htmlProperties.ObjectProperties;
        }

        /// <summary>
        /// Re-reads the element after a row or column change, so the counts are current.
        /// </summary>
        private void ReloadProperties()
        {
            // Load runs before ShowProperties so the grid is rebound to values read after the row
            // or column change, not to the earlier ones.
            _htmlProperties.Load();
            ShowProperties();
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            // This is the only place the grid's values reach the element; Close does not call
            // Save, so edits not applied are dropped with the window.
            _htmlProperties.Save();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonInsertRow_Click(object sender, EventArgs e)
        {
            _htmlProperties.InsertRow();
            ReloadProperties();
        }

        private void buttonDeleteRow_Click(object sender, EventArgs e)
        {
            _htmlProperties.DeleteRow();
            ReloadProperties();
        }

        private void buttonInsertColumn_Click(object sender, EventArgs e)
        {
            _htmlProperties.InsertColumn();
            ReloadProperties();
        }

        private void buttonDeleteColumn_Click(object sender, EventArgs e)
        {
            _htmlProperties.DeleteColumn();
            ReloadProperties();
        }
    }
}

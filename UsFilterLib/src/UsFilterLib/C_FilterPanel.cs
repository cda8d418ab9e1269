/*
 * Shows a stack of C_FilterBoxRow child controls that together make up one filter, and converts it
 * to and from an XML DataSet named DATASET and a SQL condition string. Each row's add and delete
 * buttons insert or remove rows, and the appearance and mode properties are copied to every child
 * row. The DataSet setter rebuilds all rows from the first table. The DataSet getter goes the
 * other way: it reads the rows back through GetDataSetXmlString. GetSql joins each row's operator,
 * optional negation and formatted condition into a single string.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

namespace UsFilterLib
{
    public  class C_FilterPanel : UserControl
    {
        /// <summary>
        /// Condition text that lets a row be exported with an empty value box, compared
        /// case-insensitively in GetDataSetXmlString.
        /// </summary>
        string _emptyConditionName = string.Empty;
         
        public  System.Windows.Forms.DataGridView _dataGridView = null;
        private System.Data.DataSet _dataSet = null;
      
        /// <summary>
        /// Only stored by the XmlString setter; the getter rebuilds the XML from the rows instead.
        /// </summary>
        private string _xmlString = null;
        private Image _ImagePlus;
        private Image _ImageMinus;
        private System.Windows.Forms.FlatStyle _flatStyle;
        private  System.Windows.Forms.FlatButtonAppearance _flatAppearance;

        private C_FilterBoxRow.TSqlMode _sqlMode;

        /// <summary>
        /// Used by the DataSet setter to build rows when the panel has no row to copy.
        /// </summary>
        private Dictionary<string, string> _fieldItems = new Dictionary<string, string>();
        /// <summary>
        /// Put in front of every field name in GetSql, so a prefix "t." turns field Name into
        /// t.Name.
        /// </summary>
        private string _fieldNamePrefix = "";

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Raised by the DataSet setter before the existing rows are replaced.
        /// </summary>
        public event EventHandler OnFieldsConditions = null;
        
        public C_FilterPanel()
        {             
            InitializeComponent();
            // Only the designer row's add button is wired here; its delete button gets no handler.
            c_FilterBoxRowFirst.buttonAdd.Click += new EventHandler(buttonAdd_Click);
        }

        [Browsable(true)]
        public C_FilterBoxRow.TSqlMode SqlMode
        {
            get {
                return _sqlMode; 
            }
            // Copies the mode to every child that is a row and skips any other child.
            set
            {
                _sqlMode = value;
                foreach (Control c in this.Controls)
                {
                    C_FilterBoxRow c_BoxRow = c as C_FilterBoxRow;
                    if (null != c_BoxRow)
                    {
                        c_BoxRow.SqlMode = _sqlMode;
                    }
                }
            }
        }
        
     
        /// <summary>
        /// Treats the button's grandparent as the row that holds it and takes that row out of the
        /// panel.
        /// </summary>
        void buttonDelete_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Control c = (sender as System.Windows.Forms.Control).Parent.Parent;
            this.Controls.Remove(c);
        }

       

        /// <summary>
        /// The new row copies the clicked row when that row belongs to this panel, and otherwise
        /// copies the designer row.
        /// </summary>
        void buttonAdd_Click(object sender, EventArgs e)
        {
            C_FilterBoxRow c_BoxRow = null;
             
            if (this.Controls.Contains((sender as Control).Parent.Parent))
            {
                c_BoxRow = new C_FilterBoxRow((sender as Control).Parent.Parent as C_FilterBoxRow);
            }
            else
            {
                c_BoxRow = new C_FilterBoxRow(c_FilterBoxRowFirst);
            }

            c_BoxRow.buttonAdd.Click += new EventHandler(buttonAdd_Click);
            c_BoxRow.buttonDelete.Click += new EventHandler(buttonDelete_Click);
            // Rows added this way always show the operator box, unlike the first row built by the
            // DataSet setter.
            c_BoxRow.UseOperator = true;
            this.Controls.Add(c_BoxRow);

            // Moves the new row to the clicked row's child index, so it sits next to that row
            // instead of at the end of the collection.
            if (this.Controls.Contains((sender as Control).Parent.Parent))
            {
                Int32 ctrlPos = this.Controls.GetChildIndex((sender as Control).Parent.Parent);
                if (ctrlPos >=0)
                {
                    this.Controls.SetChildIndex(c_BoxRow, ctrlPos);
                }
            }
        }

        [Browsable(true)]
        public System.Windows.Forms.FlatStyle FlatStyle
        {
            get
            {
                return _flatStyle;
            }
            set
            {
                _flatStyle =  value;
                   foreach (Control c in this.Controls)
                   {
                       ( c as C_FilterBoxRow).FlatStyle = _flatStyle;
                   }
            }
        }
        [Browsable(true)]
        public System.Windows.Forms.FlatButtonAppearance FlatAppearance
        {
            // Reads the appearance from the first child's add button and falls back to the stored
            // value when there is no child or it is not a row.
            get
            {
                System.Windows.Forms.FlatButtonAppearance ret = _flatAppearance;
                try
                {
                    C_FilterBoxRow c_BoxRow = this.Controls[0] as C_FilterBoxRow;
                    if (null != c_BoxRow)
                    {
                        ret = c_BoxRow.buttonAdd.FlatAppearance;
                    }
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                _flatAppearance =  value;
                try
                {
                    foreach (Control c in this.Controls)
                    {
                        (c as C_FilterBoxRow).FlatAppearance = _flatAppearance;
                    }
                }
                catch
                {
                }
            }
        }
        [Browsable(true)]
        public Image ImageMinus
        {
            get
            {
                return _ImageMinus;
            }
            set
            {
                _ImageMinus = value;
                foreach (Control c in this.Controls)
                {
                    (c as C_FilterBoxRow).buttonDelete.Image = _ImageMinus;
                }
                
            }
        }
        [Browsable(true)]
        public Image ImagePlus
        {
            get
            {
                return _ImagePlus;
            }
            set
            {
                _ImagePlus = value;
                foreach (Control c in this.Controls)
                {
                    (c as C_FilterBoxRow).buttonAdd.Image = _ImagePlus;
                }
            }
        }
        [Browsable(true)]
        [Bindable(true)]
        public string EmptyConditionName
        {
            get {
                return _emptyConditionName;
            }
            set{
                _emptyConditionName =  value;
            }
        
        }
        [Browsable(true)]
        [Bindable(true)]
        public System.Windows.Forms.DataGridView DataGridView
        {
            get
            {
                return _dataGridView;
            }
            set
            {
                _dataGridView =  value;
                foreach (Control c in this.Controls)
                {
                    C_FilterBoxRow c_BoxRow = c as C_FilterBoxRow;
                    if (null != c_BoxRow)
                    {
                        c_BoxRow.DataGridView = value;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the caller's dictionary, not a copy, and also uses it for rows built later by the
        /// DataSet setter.
        /// </summary>
        public void AddFieldItems(Dictionary<string, string> items)
        {
            _fieldItems = items;
            foreach (Control c in this.Controls)
            {
                C_FilterBoxRow c_BoxRow = c as C_FilterBoxRow;
                if (null != c_BoxRow)
                {
                    C_FilterBoxRow.AddComboBoxItems(c_BoxRow.comboBoxFields, items);
                } 
            }
        }

        /// <summary>
        /// Builds the XML text that the DataSet getter, the XmlString getter and so Sql all depend
        /// on.
        /// </summary>
        public string GetDataSetXmlString() 
        {
            string xmlDataRows = string.Empty;
            try
            {
                // Goes from the last child index to the first, the reverse of the list built in
                // the DataSet setter, so rows come out in data order.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    C_FilterBoxRow  c_BoxRow = this.Controls[i] as C_FilterBoxRow;

                    // A row is exported when its value is non-empty or its condition equals
                    // EmptyConditionName in any letter case; if no row qualifies the result is
                    // "<DATASET></DATASET>".
                    if (string.IsNullOrEmpty(c_BoxRow.textBoxValue.Text) == false | c_BoxRow.comboBoxCondition.Text.ToLower() == EmptyConditionName.ToLower())
                    {
                        xmlDataRows += c_BoxRow.XmlDataRow;
                    } 
                }
                xmlDataRows = "<DATASET>" + xmlDataRows + "</DATASET>";
            }
            catch { }

            // If an exception occurs, this returns whatever rows were joined so far, without the
            // DATASET wrapper.
            return xmlDataRows;
        }

        /// <summary>
        /// A parse error is swallowed and leaves a DataSet with no tables, so the overload below
        /// returns null.
        /// </summary>
        public string GetSql(string xmlDataSetStr)
        {
            DataSet dataSet = new DataSet("DATASET");
            try
            {
                System.IO.StringReader strReader = new System.IO.StringReader(xmlDataSetStr);
                dataSet.ReadXml(strReader);
                strReader.Close();
            }
            catch { }
            return GetSql(dataSet);
        }

        /// <summary>
        /// Returns null for a null DataSet or one without tables, an empty string for a table with
        /// no rows, and otherwise one clause per row in table order.
        /// </summary>
        public string GetSql(DataSet dataSet)
        {
            string sql = null;
            if (null != dataSet && dataSet.Tables.Count > 0)
            {
                sql = string.Empty;

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    sql += Global_FunLib.GetFieldValueString(row, "Operator");
                    if (string.IsNullOrEmpty(Global_FunLib.GetFieldValueString(row, "Not").Trim()) == false)
                    {
                        sql += " " + Global_FunLib.GetFieldValueString(row, "Not");
                    }

                    string strValue = Global_FunLib.GetFieldValueString(row, "Value");
                    if (null != strValue)
                    {
                        // Doubles each single quote so the value stays inside a quoted literal:
                        // O'Brien becomes O''Brien.
                        strValue = strValue.Replace("" + '\'', "" + '\'' + '\'');
                    }
                    
                    // The Condition column is used as a format string with {0} = prefix plus field
                    // name and {1} = the escaped value; a condition "{0} = '{1}'" with field Name
                    // gives " Name = 'O''Brien'".
                    sql += " " + string.Format(Global_FunLib.GetFieldValueString(row, "Condition"), FieldNamePrefix + Global_FunLib.GetFieldValueString(row, "FieldName"), strValue);
                    sql += " ";
                }

                // Trim drops the leading space left when the first row's operator is empty and the
                // trailing space after the last clause.
                sql = sql.Trim();
            }
            return sql;
        }

        public string Sql
        {
            get
            {
                // Builds the string from the current rows, going through the XML round trip in the
                // DataSet getter.
                return GetSql(DataSet);
            }
        }

        public System.Data.DataSet DataSet
        {
            set
            {
                 
                _dataSet = value;
                // Rows are rebuilt only when there is exactly one table; in any other case the
                // value is stored and the rows stay as they are.
                if (null != _dataSet && _dataSet.Tables.Count == 1)
                {
                    if (null != OnFieldsConditions)
                    {
                        OnFieldsConditions(this, new EventArgs());
                    }
                    C_FilterBoxRow preFilterBoxRow = null;
                    if (this.Controls.Count > 0)
                    {
                        // The current first child serves as a pattern for every new row.
                        preFilterBoxRow = this.Controls[0] as C_FilterBoxRow;
                    }
                     
                    List<Control> list = new List<Control>();
                    bool isFirstRow = true;
                    foreach (DataRow row in _dataSet.Tables[0].Rows)
                    {
                        try
                        {
                            C_FilterBoxRow c_BoxRow = null;
                            if (null != preFilterBoxRow)
                            {
                                c_BoxRow = new C_FilterBoxRow(preFilterBoxRow);
                            }
                            else
                            {
                                c_BoxRow = new C_FilterBoxRow(row,_fieldItems);
                            }
                            c_BoxRow.SetRowData(row);
                            // Selects the first operator when the row data chose none, so later
                            // rows never export a blank operator.
                            if (c_BoxRow.comboBoxOperator.Items.Count > 0 && c_BoxRow.comboBoxOperator.SelectedIndex < 0) 
                            {
                                c_BoxRow.comboBoxOperator.SelectedIndex = 0;
                            }
                            c_BoxRow.Dock = System.Windows.Forms.DockStyle.Top;
                            c_BoxRow.buttonAdd.Click += new EventHandler(buttonAdd_Click);
                            // The first data row gets no visible delete button and no operator, so
                            // it always remains as the head of the condition.
                            c_BoxRow.buttonDelete.Visible = !isFirstRow;
                            if (isFirstRow == false)
                            {
                                c_BoxRow.buttonDelete.Click += new EventHandler(buttonDelete_Click);
                            }
                            c_BoxRow.UseOperator = !isFirstRow;
                            // Inserting at index 0 reverses the order, so the first data row ends
                            // up as the last child, which GetDataSetXmlString reads first.
                            list.Insert(0, c_BoxRow);
                            isFirstRow = false;
                        }
                        catch { }
                    }
                    // Old rows are swapped out only after every new row is built; a table with no
                    // rows leaves the panel empty.
                    this.Controls.Clear();
                    foreach (Control c in list)
                    {
                        this.Controls.Add(c);
                    }
                }
            }
            get
            {
                // A new DataSet is created on every read, parsed from the current rows; unreadable
                // XML gives a DataSet with no tables.
                _dataSet = new System.Data.DataSet("DATASET");

                try
                {
                    System.IO.StringReader strReader = new System.IO.StringReader(GetDataSetXmlString());
                    _dataSet.ReadXml(strReader);
                    strReader.Close();
                }
                catch { }

                return _dataSet;
            }
        }

        /// <summary>
        /// Resets the last child, which the DataSet setter makes the first data row, then removes
        /// children from index 0 until only that one remains.
        /// </summary>
        public void Clear()
        {
            if (this.Controls.Count > 0)
            {
                (this.Controls[this.Controls.Count - 1] as C_FilterBoxRow).Clear();
            }
            while (this.Controls.Count > 1)
            {
                this.Controls.RemoveAt(0);
            }
        }

        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string XmlString 
        { 
            // Unreadable XML is swallowed and gives a DataSet with no tables, which the DataSet
            // setter ignores, so the current rows stay.
            set 
            {
                _xmlString = value;
                System.Data.DataSet dataSet = new System.Data.DataSet("DATASET");
                try
                {
                    System.IO.StringReader strReader = new System.IO.StringReader(value);
                    dataSet.ReadXml(strReader);
                    strReader.Close();
                }
                catch { }
                this.DataSet = dataSet;
            }
            get {
                return GetDataSetXmlString();
            }
        }


        public string FieldNamePrefix
        {
            get
            {
                return _fieldNamePrefix;
            }
	        set
	        {
                _fieldNamePrefix = value;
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
        /// The designer row starts flat, in MsSql mode and without the operator box, which matches
        /// the first row built by the DataSet setter.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C_FilterPanel));
            this.c_FilterBoxRowFirst = new C_FilterBoxRow(this.components);
            this.SuspendLayout();
            // 
            // c_FilterBoxRowFirst
            // 
            resources.ApplyResources(this.c_FilterBoxRowFirst, "c_FilterBoxRowFirst");
            this.c_FilterBoxRowFirst.DataGridView = null;
            this.c_FilterBoxRowFirst.FieldItems = ((Dictionary<string, string>)(resources.GetObject("c_FilterBoxRowFirst.FieldItems")));
            this.c_FilterBoxRowFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.c_FilterBoxRowFirst.Name = "c_FilterBoxRowFirst";
            this.c_FilterBoxRowFirst.SqlMode = C_FilterBoxRow.TSqlMode.MsSql;
            this.c_FilterBoxRowFirst.UseOperator = false;
            // 
            // C_FilterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.c_FilterBoxRowFirst);
            this.MinimumSize = new System.Drawing.Size(558, 21);
            this.Name = "C_FilterPanel";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Also used as the pattern in buttonAdd_Click when the clicked row is not a child of this
        /// panel.
        /// </summary>
        private C_FilterBoxRow c_FilterBoxRowFirst =  null;
    }
}

/*
 * Edits one filter condition and turns it into XML. Each condition is a row of a table pairing a
 * resource key with an optional NOT and the SQL text for each dialect. The combo box shows the
 * localized name and holds the key; XmlDataRow picks the text for SqlMode, and SetRowData finds
 * the row again from NOT and either dialect's text. The fields come from FieldItems, display name
 * to column name, taken from a grid's bound columns or set directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security;
using System.Windows.Forms;

namespace UsFilterLib
{
    /// <summary>
    /// One row of the filter: the operator that joins it to the rows above (AND, OR), the field, the
    /// condition and the value. XmlDataRow gives the row as one FILTER element of the panel's DATASET:
    /// Operator, Not, FieldName, Condition (a format string, {0} the field and {1} the value) and Value.
    /// </summary>
    public class C_FilterBoxRow : UserControl
    {
        /// <summary>
        /// Firebird is an alias of Ansi, and MsSql and MSSQLServer of T_SQL, so there are only two
        /// modes. XmlDataRow uses column 2 for Ansi and column 3 for any other value.
        /// </summary>
        public enum TSqlMode
        {
            Ansi = 0,
            Firebird = Ansi,
            T_SQL = 1,
            MsSql = T_SQL,
            MSSQLServer = T_SQL
        }

        // Name of the condition in the resources, NOT or empty, the SQL for Ansi (Firebird) and for T-SQL.
        private static readonly string[,] _conditions = new string[,]
        {
            { "ConditionEqual", "", "{0} = '{1}'", "{0} = '{1}'" },
            { "ConditionNotEqual", "", "{0} <> '{1}'", "{0} <> '{1}'" },
            { "ConditionContains", "", "{0} CONTAINING '{1}'", "{0} LIKE '%{1}%'" },
            { "ConditionNotContains", "NOT", "{0} CONTAINING '{1}'", "{0} LIKE '%{1}%'" },
            { "ConditionStartsWith", "", "{0} STARTING WITH '{1}'", "{0} LIKE '{1}%'" },
            { "ConditionEndsWith", "", "{0} LIKE '%{1}'", "{0} LIKE '%{1}'" },
            { "ConditionGreater", "", "{0} > '{1}'", "{0} > '{1}'" },
            { "ConditionLess", "", "{0} < '{1}'", "{0} < '{1}'" },
            { "ConditionUndefined", "", "{0} IS NULL", "{0} IS NULL" },
        };

        /// <summary>
        /// The operator combo holds these plain strings, so SetRowData selects by the upper-cased
        /// text itself.
        /// </summary>
        private static readonly string[] _operators = new string[] { "AND", "OR" };

        public ComboBox comboBoxOperator;
        public ComboBox comboBoxFields;
        public ComboBox comboBoxCondition;
        public TextBox textBoxValue;
        public Button buttonAdd;
        public Button buttonDelete;
        private Panel panelButtons;

        /// <summary>
        /// Starts as Ansi, the zero value.
        /// </summary>
        private TSqlMode _sqlMode;
        private bool _useOperator = true;
        private FlatStyle _flatStyle = FlatStyle.Standard;
        private DataGridView _dataGridView = null;
        private Dictionary<string, string> _fieldItems = new Dictionary<string, string>();

        public C_FilterBoxRow()
        {
            InitializeComponent();
        }

        public C_FilterBoxRow(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// A new row with the settings of the given one (fields, mode, look), its values empty.
        /// </summary>
        public C_FilterBoxRow(C_FilterBoxRow source) : this()
        {
            if (null != source)
            {
                Dock = source.Dock;
                Size = source.Size;
                SqlMode = source.SqlMode;
                FlatStyle = source.FlatStyle;
                buttonAdd.Image = source.buttonAdd.Image;
                buttonDelete.Image = source.buttonDelete.Image;
                if (null != source.DataGridView)
                {
                    // A grid takes precedence over the field list. Copying FieldItems instead
                    // makes the new row share the source's dictionary object.
                    DataGridView = source.DataGridView;
                }
                else
                {
                    FieldItems = source.FieldItems;
                }
            }
        }

        public C_FilterBoxRow(DataRow row, Dictionary<string, string> fieldItems) : this()
        {
            FieldItems = fieldItems;
            SetRowData(row);
        }

        [Browsable(true)]
        public TSqlMode SqlMode
        {
            get { return _sqlMode; }
            set { _sqlMode = value; }
        }

        [Browsable(true)]
        public bool UseOperator
        {
            get { return _useOperator; }
            set
            {
                _useOperator = value;
                comboBoxOperator.Enabled = value;
                // Turning the operator back on selects AND when nothing is chosen.
                if (value && comboBoxOperator.SelectedIndex < 0)
                {
                    comboBoxOperator.SelectedIndex = 0;
                }
            }
        }

        [Browsable(true)]
        public FlatStyle FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                _flatStyle = value;
                comboBoxOperator.FlatStyle = value;
                comboBoxFields.FlatStyle = value;
                comboBoxCondition.FlatStyle = value;
                buttonAdd.FlatStyle = value;
                buttonDelete.FlatStyle = value;
            }
        }

        [Browsable(true)]
        public FlatButtonAppearance FlatAppearance
        {
            // Reads the add button's settings. The setter copies only border colour, border size
            // and the two mouse colours onto both buttons.
            get { return buttonAdd.FlatAppearance; }
            set
            {
                foreach (Button button in new Button[] { buttonAdd, buttonDelete })
                {
                    button.FlatAppearance.BorderColor = value.BorderColor;
                    button.FlatAppearance.BorderSize = value.BorderSize;
                    button.FlatAppearance.MouseDownBackColor = value.MouseDownBackColor;
                    button.FlatAppearance.MouseOverBackColor = value.MouseOverBackColor;
                }
            }
        }

        /// <summary>
        /// The grid whose bound columns are the fields offered: header text shown, data property written.
        /// </summary>
        [Browsable(true)]
        public DataGridView DataGridView
        {
            get { return _dataGridView; }
            set
            {
                _dataGridView = value;
                if (null != value)
                {
                    Dictionary<string, string> items = new Dictionary<string, string>();
                    foreach (DataGridViewColumn column in value.Columns)
                    {
                        // Hidden and unbound columns are skipped; when two columns share a header,
                        // the first one's data property is used.
                        if (column.Visible && !string.IsNullOrEmpty(column.DataPropertyName) && !items.ContainsKey(column.HeaderText))
                        {
                            items.Add(column.HeaderText, column.DataPropertyName);
                        }
                    }
                    // Goes through FieldItems so the combo refills. Setting the grid to null keeps
                    // the previous field list.
                    FieldItems = items;
                }
            }
        }

        [Browsable(true)]
        public Dictionary<string, string> FieldItems
        {
            get { return _fieldItems; }
            set
            {
                // A null list becomes empty, which empties the combo.
                _fieldItems = value ?? new Dictionary<string, string>();
                AddComboBoxItems(comboBoxFields, _fieldItems);
            }
        }

        public static void AddComboBoxItems(ComboBox comboBox, Dictionary<string, string> items)
        {
            // The old selection comes back only if an item with the same key and value is still in
            // the list; otherwise nothing is selected.
            object selected = comboBox.SelectedItem;
            comboBox.Items.Clear();
            comboBox.DisplayMember = "Key";
            comboBox.ValueMember = "Value";
            if (null != items)
            {
                foreach (KeyValuePair<string, string> item in items)
                {
                    comboBox.Items.Add(item);
                }
            }
            if (null != selected && comboBox.Items.Contains(selected))
            {
                comboBox.SelectedItem = selected;
            }
        }

        private static string ItemValue(ComboBox comboBox)
        {
            // Returns the hidden value of the selection, a column name or a condition key, or null
            // when nothing is selected.
            if (comboBox.SelectedItem is KeyValuePair<string, string>)
            {
                return ((KeyValuePair<string, string>)comboBox.SelectedItem).Value;
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for null or an unknown key, which XmlDataRow turns into an empty NOT and an
        /// empty Condition.
        /// </summary>
        private int ConditionIndex(string name)
        {
            for (int i = 0; i < _conditions.GetLength(0); i++)
            {
                if (_conditions[i, 0] == name)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Shows the values of a FILTER row: the operator, the field, the condition and the value.
        /// </summary>
        public void SetRowData(DataRow row)
        {
            string op = Global_FunLib.GetFieldValueString(row, "Operator");
            if (!string.IsNullOrEmpty(op))
            {
                // Trimmed and upper-cased so text such as " or " matches the stored "OR". An empty
                // operator keeps the current choice.
                comboBoxOperator.SelectedItem = op.Trim().ToUpper();
            }
            Global_FunLib.FindByValue(comboBoxFields, Global_FunLib.GetFieldValueString(row, "FieldName"));

            string not = (Global_FunLib.GetFieldValueString(row, "Not") ?? "").Trim();
            string condition = Global_FunLib.GetFieldValueString(row, "Condition");
            // Cleared first so that a condition with no match leaves nothing selected instead of
            // the previous choice.
            comboBoxCondition.SelectedIndex = -1;
            for (int i = 0; i < _conditions.GetLength(0); i++)
            {
                // Matches either dialect, so rows saved in one mode load in the other; the first
                // match wins. Example: NOT with "{0} LIKE '%{1}%'" selects ConditionNotContains.
                if (_conditions[i, 1] == not && (_conditions[i, 2] == condition || _conditions[i, 3] == condition))
                {
                    Global_FunLib.FindByValue(comboBoxCondition, _conditions[i, 0]);
                    break;
                }
            }
            textBoxValue.Text = Global_FunLib.GetFieldValueString(row, "Value") ?? "";
        }

        /// <summary>
        /// The row as a FILTER element; the operator is left out of the first row.
        /// </summary>
        public string XmlDataRow
        {
            get
            {
                int index = ConditionIndex(ItemValue(comboBoxCondition));
                string not = index < 0 ? "" : _conditions[index, 1];
                // Example: ConditionContains gives "{0} CONTAINING '{1}'" in Ansi and "{0} LIKE
                // '%{1}%'" in T-SQL.
                string condition = index < 0 ? "" : _conditions[index, _sqlMode == TSqlMode.Ansi ? 2 : 3];
                string op = UseOperator ? comboBoxOperator.Text : "";
                // SecurityElement.Escape replaces <, >, &, quotes and apostrophes with entities,
                // so the condition's apostrophes are written as &apos;. NOT comes straight from
                // the table and is written as it is.
                return "<FILTER>"
                    + "<Operator>" + SecurityElement.Escape(op) + "</Operator>"
                    + "<Not>" + not + "</Not>"
                    + "<FieldName>" + SecurityElement.Escape(ItemValue(comboBoxFields) ?? "") + "</FieldName>"
                    + "<Condition>" + SecurityElement.Escape(condition) + "</Condition>"
                    + "<Value>" + SecurityElement.Escape(textBoxValue.Text) + "</Value>"
                    + "</FILTER>";
            }
        }

        public void Clear()
        {
            // The operator keeps its selection.
            comboBoxFields.SelectedIndex = -1;
            comboBoxCondition.SelectedIndex = -1;
            textBoxValue.Text = "";
        }

        /// <summary>
        /// Conditions are keyed by their localized text, so two conditions with the same text would
        /// make Add throw. The controls are added in reverse because docking lays out the last
        /// added first, which gives operator, field, condition, value and buttons from left to
        /// right.
        /// </summary>
        private void InitializeComponent()
        {
            comboBoxOperator = new ComboBox();
            comboBoxFields = new ComboBox();
            comboBoxCondition = new ComboBox();
            textBoxValue = new TextBox();
            buttonAdd = new Button();
            buttonDelete = new Button();
            panelButtons = new Panel();
            SuspendLayout();

            comboBoxOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxOperator.Dock = DockStyle.Left;
            comboBoxOperator.Width = 60;
            comboBoxOperator.Name = "comboBoxOperator";
            comboBoxOperator.Items.AddRange(_operators);
            comboBoxOperator.SelectedIndex = 0;

            comboBoxFields.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFields.Dock = DockStyle.Left;
            comboBoxFields.Width = 160;
            comboBoxFields.Name = "comboBoxFields";

            Dictionary<string, string> conditions = new Dictionary<string, string>();
            for (int i = 0; i < _conditions.GetLength(0); i++)
            {
                conditions.Add(C_Localization.GetResouceString(_conditions[i, 0]), _conditions[i, 0]);
            }
            comboBoxCondition.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxCondition.Dock = DockStyle.Left;
            comboBoxCondition.Width = 130;
            comboBoxCondition.Name = "comboBoxCondition";
            AddComboBoxItems(comboBoxCondition, conditions);

            textBoxValue.Dock = DockStyle.Fill;
            textBoxValue.Name = "textBoxValue";

            buttonAdd.Dock = DockStyle.Left;
            buttonAdd.Width = 24;
            buttonAdd.Name = "buttonAdd";
            buttonDelete.Dock = DockStyle.Left;
            buttonDelete.Width = 24;
            buttonDelete.Name = "buttonDelete";
            panelButtons.Dock = DockStyle.Right;
            panelButtons.Width = 50;
            panelButtons.Controls.Add(buttonDelete);
            panelButtons.Controls.Add(buttonAdd);

            Controls.Add(textBoxValue);
            Controls.Add(comboBoxCondition);
            Controls.Add(comboBoxFields);
            Controls.Add(comboBoxOperator);
            Controls.Add(panelButtons);
            MinimumSize = new Size(420, 21);
            Size = new Size(558, 23);
            Name = "C_FilterBoxRow";
            ResumeLayout(false);
        }
    }
}

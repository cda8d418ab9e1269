/*
 * Shows one target field's title beside a drop-down of source fields; choosing a source sets the
 * target field's Format to that source's value wrapped in braces. Assigning FieldPair binds the
 * drop-down, and _enableChanges stops that binding from writing a Format.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalsaNix
{
    public partial class C_FieldRow : UserControl
    {
        private C_FieldPair _fieldPair;
        private bool _enableChanges;

        public C_FieldRow()
        {
            InitializeComponent();
        }

        public C_FieldRow(C_FieldPair fieldPair)
        {
            InitializeComponent();
            FieldPair = fieldPair;
        }

        public C_FieldPair FieldPair
        {
            get { return _fieldPair; }
            set
            {
                _fieldPair = value;
                if (_fieldPair != null)
                {
                    // Setting DataSource can raise SelectedIndexChanged, so writes stay off until
                    // binding ends, or the first item would overwrite Format.
                    _enableChanges = false;
                    labelTargetTitle.Text = _fieldPair.TargetField.FieldTitle;
                    try
                    {

                        // Items are cast to KeyValuePair<string, string> on selection: Key is
                        // displayed and Value is used.
                        comboBoxSource.DisplayMember = "Key";
                        comboBoxSource.ValueMember = "Value";
                        comboBoxSource.DataSource = _fieldPair.BindingSourceFields;

                    }
                    catch
                    {

                    }

                    _enableChanges = true;
                }
            }
        }

        private void comboBoxSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_enableChanges)
            {
                if (comboBoxSource.SelectedValue != null)
                {
                    KeyValuePair<string, string> sourceItem =
                        (KeyValuePair<string, string>)comboBoxSource.SelectedItem;
                    if (FieldPair != null)
                    {
                        // A selected Value of Name gives Format "{Name}".
                        FieldPair.TargetField.Format = "{" + string.Format("{0}", sourceItem.Value) + "}";
                    }
                }

            }
        }

    }
}

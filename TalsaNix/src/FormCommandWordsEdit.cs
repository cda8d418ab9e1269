/*
 * Edits one command-word row for the parent settings form through data binding. The parent must be
 * a FormSetting. On first show, Binding takes the word and subscriber-list binding sources and the
 * command map from it, binds the combo boxes and the format box to the current word row, and then
 * seeds the begin and end text boxes. Choosing a command rebuilds the subscriber-list combo and
 * swaps the default subscribe/unsubscribe word. Closing commits the row's pending edits when
 * DialogResult is OK, and cancels them otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace TalsaNix
{
	public partial class FormCommandWordsEdit : I_Form
    {
        private DataTable _tabWord;
        private BindingSource _bindingSourceWord;
        private BindingSource _bindingSourceSubscriberList;

        private System.Data.DataRowView _selectedWordRowView;
        private Dictionary<string, string> _commands;

        #region Init

        public FormCommandWordsEdit()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this, panelWordSettings);
        }
        #endregion

        #region Buttons
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }
        #endregion

        #region Resize

        private void FormCommandWordsEdit_Resize(object sender, EventArgs e)
        {
            I_FormUtils.PanelHorizontalCenter(this, panelWordSettings);
        }
        #endregion

        #region Types

        private void comboBoxWordType_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelAddresslistCaption.Visible = true;
            comboBoxSubscriberList.Visible = true;
            ShowWordFormat();
        }
        #endregion

        #region Show WordFormat

        /// <summary>
        /// Assigning the begin text here raises TextChanged, which re-enters this method, so each
        /// trailing "(" is stripped on its own pass. For example, "SUB((" ends as "SUB". Only the
        /// begin text reaches the format box, and the end panel is hidden.
        /// </summary>
        private void ShowWordFormat()
        {
            if (textBoxWordBegin.Text.EndsWith("("))
            {
                textBoxWordBegin.Text = textBoxWordBegin.Text.Substring(0, textBoxWordBegin.Text.Length - 1);
            }

            labelWordBegin.Text = Properties.Resources.WordCaption;
            // The format box is bound to Word_SubjectFormat with OnPropertyChanged, so this
            // assignment writes straight into the current word row.
            textBoxWordFormat.Text = string.Format("{0}",
                                                   textBoxWordBegin.Text, textBoxWordEnd.Text);
            labelExample.Text = string.Format(Properties.Resources.WordUnsubscribeExampleWord,
                                              textBoxWordFormat.Text);
            panelWordEnd.Visible = false;
        }
        #endregion

        #region WordText
        private void textBoxWordBegin_TextChanged(object sender, EventArgs e)
        {
            ShowWordFormat();
        }


        #endregion

        #region Word Settings

        private void FormCommandWordsEdit_ShowFormFirst_IForm(I_Form form)
        {
            Binding();
        }

        private void Binding()
        {
            // These fields must be set before the command combo gets its data source, because its
            // selection handler calls BindSubscriberList, which reads
            // _bindingSourceSubscriberList.
            _bindingSourceSubscriberList = ((FormSetting)ParentI_Form).BindingSourceSubscriberList;
            _bindingSourceWord = ((FormSetting)ParentI_Form).BindingSourceWord;
            _commands = ((FormSetting)ParentI_Form).Commands;

            BindSubscriberList(null);

            comboBoxWordCommand.DisplayMember = "Key";
            comboBoxWordCommand.ValueMember = "Value";
            // The dictionary is wrapped in a BindingSource, so each item is a KeyValuePair: the
            // Key is shown and the Value is stored in Word_Command.
            comboBoxWordCommand.DataSource = new BindingSource(_commands, null);
            comboBoxWordCommand.DataBindings.Add("SelectedValue", _bindingSourceWord, "Word_Command", false,
                                                DataSourceUpdateMode.OnPropertyChanged);

            comboBoxSubscriberList.DataBindings.Add("SelectedValue", _bindingSourceWord, "Word_SubscriberList_GuiN", false,
                                                DataSourceUpdateMode.OnPropertyChanged);

            textBoxWordFormat.DataBindings.Add("Text", _bindingSourceWord, "Word_SubjectFormat", false,
                                               DataSourceUpdateMode.OnPropertyChanged);

            // These are set last, after the bindings exist, so the TextChanged handlers rebuild
            // the format and push it into the bound row.
            textBoxWordBegin.Text = ((FormSetting)ParentI_Form).TextWordBegin;
            textBoxWordEnd.Text = ((FormSetting)ParentI_Form).TextWordEnd;
        }

        private void BindSubscriberList(string value)
        {
            // Binds to a copy of the parent's table, so removing a row here never alters the
            // shared subscriber list.
            var bindingSourceSubscriberList = new BindingSource((((DataView)_bindingSourceSubscriberList.List).Table.Copy()), null);
            // Only the "S" command drops the row that Find returns for a null key on SubsL_Guin,
            // if there is one. A null value or any other command keeps every row.
            if (!String.IsNullOrEmpty(value) && value == "S")
            {
                int rowIndex = bindingSourceSubscriberList.Find("SubsL_Guin", null);
                if (rowIndex >= 0)
                {
                    bindingSourceSubscriberList.RemoveAt(rowIndex);
                }
            }

            comboBoxSubscriberList.DisplayMember = "SubsL_Name";
            comboBoxSubscriberList.ValueMember = "SubsL_Guin";
            comboBoxSubscriberList.DataSource = bindingSourceSubscriberList;
        }

        #endregion

        #region Save
        private void buttonSave_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void FormCommandWordsEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The Save button carries DialogResult.OK, so only Save commits. Cancel and any other
            // way of closing discard the row's edits.
            if (this.DialogResult == DialogResult.OK)
            {
                _bindingSourceWord.EndEdit();
                _bindingSourceWord.EndEdit();
            }
            else
            {
                _bindingSourceWord.CancelEdit();
                _bindingSourceWord.CancelEdit();
            }
        }
        #endregion

        #region Word_Command
        private void comboBoxWordCommand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast holds because the combo's data source wraps a Dictionary<string, string>.
            KeyValuePair<string, string> selectedWordCommand = (KeyValuePair<string, string>)comboBoxWordCommand.SelectedItem;

            BindSubscriberList(selectedWordCommand.Value);
            if (selectedWordCommand.Value == "S")
            {
                labelAddresslistCaption.Text = Properties.Resources.WordSubscribeTo;
                // The begin word is swapped only when it equals the opposite default, ignoring
                // case, so a word the user typed is kept. For example, switching to "S" while the
                // box holds the unsubscribe word replaces it with the subscribe word.
                if (textBoxWordBegin.Text.ToLower() == Properties.Resources.WordCommandUnsubscribe.ToLower())
                {
                    textBoxWordBegin.Text = Properties.Resources.WordCommandSubscribe;
                }
            }
            else
            {
                labelAddresslistCaption.Text = Properties.Resources.WordUnsubscribeFrom;
                if (textBoxWordBegin.Text.ToLower() == Properties.Resources.WordCommandSubscribe.ToLower())
                {
                    textBoxWordBegin.Text = Properties.Resources.WordCommandUnsubscribe;
                }
            }
        }
        #endregion
    }
}

/*
 * Exports the address rows of the parent address form's selected subscriber list to a text file.
 * The constructor fills the encoding and delimiter drop-downs. When the form is first shown,
 * FormExport_ShowFormFirst_IForm copies the parent's filter state, list name and address type into
 * the controls. Export reads those choices, asks for a file name, fetches the rows through the
 * subscriber data module, and builds either one e-mail per line or a delimited table with a
 * header, written in the chosen encoding. The form closes only when Export reports success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TalsaNix {
    public partial class FormExport: I_Form {
        /// <summary>
        /// The two try blocks are separate, so a failure in InitializeComponent is reported and the
        /// list setup is still attempted.
        /// </summary>
        public FormExport() {
            try {
                InitializeComponent();
            } catch(Exception ex) {
                C_Exception.ShowException(ex, true);
            }
            try {
                //Barvy
                I_FormUtils.SetColorLineOnControl(this, panelCenter);

                // Export treats index 0 as the plain e-mail list and any other index as the full
                // table.
                comboBoxExportContent.SelectedIndex = 0;

                #region Nastav kódování
                EncodingInfo[] aProvidedEncodings = Encoding.GetEncodings();
                SortedDictionary<string, int> aKeyValueList = new SortedDictionary<string, int>();
                // Each code page is resolved inside its own try, so an encoding that cannot be
                // created is skipped instead of ending the loop. A duplicate display key makes Add
                // throw, and that catch skips it as well. The SortedDictionary keeps the entries
                // ordered by their "name    (cp=N)" text.
                foreach(var aProvidedEncoding in aProvidedEncodings) {
                    try {
                        var aEncoding = Encoding.GetEncoding(aProvidedEncoding.CodePage);
                        aKeyValueList.Add(string.Format("{0}    (cp={1})", aEncoding.WebName, aEncoding.CodePage), aEncoding.CodePage);
                    } catch {
                    }
                }
                comboBoxEncoding.DisplayMember = "Key";
                comboBoxEncoding.ValueMember = "Value";
                // The BindingSource exposes the dictionary's KeyValuePair items, so "Key" supplies
                // the shown text and "Value" supplies the code page int that Export casts back.
                comboBoxEncoding.DataSource = new BindingSource(aKeyValueList, null);

                comboBoxEncoding.SelectedValue = Encoding.UTF8.CodePage;
                #endregion

                #region Nastav oddělovač
                Dictionary<string, string> aDelimiterKeyValueList = new Dictionary<string, string>();
                aDelimiterKeyValueList.Add(Properties.Resources.DelimiterComma, ",");
                aDelimiterKeyValueList.Add(Properties.Resources.DelimiterSemicolon, ";");
                aDelimiterKeyValueList.Add(Properties.Resources.DelimiterTab, "\t");
                comboBoxDelimiter.DisplayMember = "Key";
                comboBoxDelimiter.ValueMember = "Value";
                comboBoxDelimiter.DataSource = new BindingSource(aDelimiterKeyValueList, null);
                // Semicolon is preselected, matching the fallback delimiter that Export uses when
                // no value can be read.
                comboBoxDelimiter.SelectedValue = ";";
                #endregion
            } catch(Exception ex) {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            I_FormUtils.CloseForm(this);
        }

        /// <summary>
        /// Cancelling the save dialog or any failure makes Export return false, which leaves the
        /// form open.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e) {
            if(Export()) I_FormUtils.CloseForm(this);
        }

        /// <summary>
        /// Returns true only after the file has been written and the record count has been shown.
        /// </summary>
        private bool Export() {
            bool retVal = false;

            try {
                SaveFileDialog aSaveFileDialog = new SaveFileDialog();

                aSaveFileDialog.Filter = "Csv files (*.csv)|*.csv|Txt files (*.txt)|*.txt|All files (*.*)|*.*";
                aSaveFileDialog.FilterIndex = 1;
                aSaveFileDialog.RestoreDirectory = true;
                aSaveFileDialog.DefaultExt = "csv";
                aSaveFileDialog.FileName = "AddressList";

                char aDelimiter = ';';
                // Only the first character of the value is used; the tab entry is the single
                // character "\t". If there is no selection, the exception is swallowed and ';'
                // stays.
                try { aDelimiter = comboBoxDelimiter.SelectedValue.ToString()[0]; } catch { }


                // The parent's filter is read here but is cleared below when the checkbox is
                // unchecked.
                string aFilter = ((FormAddress)ParentI_Form).Filter;

                // Subscribed is the default; the radio buttons share one container, so at most one
                // of the following checks can override it.
                C_DataModulSubscriber.SubscribersViewType aTypeOfAddressList = C_DataModulSubscriber.SubscribersViewType.SubscribedAddresses;
                if(radioButtonUnsubscribed.Checked) { aTypeOfAddressList = C_DataModulSubscriber.SubscribersViewType.UnsubscribedAddresses; }
                if(radioButtonAllAddresses.Checked) { aTypeOfAddressList = C_DataModulSubscriber.SubscribersViewType.AllAddresses; }

                string aLine = "";
                if(aSaveFileDialog.ShowDialog(this) == DialogResult.OK) {
                    Cursor = Cursors.WaitCursor;

                    DataTable aAddresses = new DataTable();
                    if(!checkBoxFilter.Checked) aFilter = "";
                    aAddresses = Program.FormMain.DataModulSubscriber.GetSubscribers(Program.DataModul.DbConnection
                      , ((FormAddress)ParentI_Form).selectedSubscriberListGuin
                      , aTypeOfAddressList
                      , 0
                      , int.MaxValue
                      , "*"
                      , aFilter
                      , "Subs_Email");

                    StringBuilder aStringBuilder = new StringBuilder();
                    aLine = "";

                    #region Pokud je exportován jenom seznam emailů bez sloupců.
                    // The e-mail-only form writes just Subs_Email, one per line, with no header
                    // and no quoting.
                    if(comboBoxExportContent.SelectedIndex == 0) {
                        foreach(DataRow aAddressRow in aAddresses.Rows) {
                            aStringBuilder.AppendLine(aAddressRow["Subs_Email"].ToString());
                        }
                    } else
                    #endregion
                    {
                        #region Pokud je exportován plný seznam odběratelů, tak i se sloupci příslušející.

                        #region Zapiš hlavičku sloupců
                        aLine = "";
                        foreach(DataColumn aAddressColumn in aAddresses.Columns) {
                            // The header loop and the value loop skip the same four identifier
                            // columns, which keeps the names and the values aligned.
                            if(aAddressColumn.ColumnName == "Subs_ID" || aAddressColumn.ColumnName == "Subs_GUID" || aAddressColumn.ColumnName == "Subs_GUIN" || aAddressColumn.ColumnName == "Subs_Import_GUID") continue;
                            aLine += aDelimiter.ToString() + aAddressColumn.ColumnName;
                        }
                        // Each name is appended with a leading delimiter, which is then trimmed:
                        // columns A and B with ';' give ";A;B", which becomes "A;B".
                        aLine = aLine.TrimStart(aDelimiter);
                        aStringBuilder.AppendLine(aLine);
                        #endregion

                        #region Zapiš hodnoty sloupců
                        foreach(DataRow aAddressRow in aAddresses.Rows) {
                            aLine = "";
                            foreach(DataColumn aAddressColumn in aAddresses.Columns) {
                                if(aAddressColumn.ColumnName == "Subs_ID" || aAddressColumn.ColumnName == "Subs_GUID" || aAddressColumn.ColumnName == "Subs_GUIN" || aAddressColumn.ColumnName == "Subs_Import_GUID") continue;
                                try {
                                    // DateTime values are written as yyyy-MM-dd, so the time part
                                    // is dropped, and DBNull formats as empty.
                                    if(aAddressColumn.DataType == typeof(DateTime))
                                        aLine += aDelimiter.ToString() + CsvField(string.Format("{0:yyyy-MM-dd}", aAddressRow[aAddressColumn]), aDelimiter);
                                    else
                                        aLine += aDelimiter.ToString() + CsvField(aAddressRow[aAddressColumn].ToString(), aDelimiter);
                                } catch { //Musí se chytat veškeré chyby.
                                }
                            }
                            // Removes only the one leading delimiter, so an empty first field
                            // keeps its place: the values "" and "x" build ";;x", which becomes
                            // ";x".
                            aLine = aLine.Length > 0 ? aLine.Substring(1) : aLine;
                            aStringBuilder.AppendLine(aLine);
                        }
                        #endregion

                        #endregion
                    }

                    #region Zapiš obsah do ouptu souboru

                    try {
                        string aExportFileName = aSaveFileDialog.FileName;

                        if(File.Exists(aExportFileName)) File.Delete(aExportFileName);

                        Encoding aOutputEncoding = Encoding.UTF8;
                        try {
                            // A null SelectedValue makes the cast throw, and the catch keeps UTF-8
                            // as the output encoding.
                            aOutputEncoding = Encoding.GetEncoding((int)comboBoxEncoding.SelectedValue);
                        } catch { }

                        File.WriteAllText(aExportFileName, aStringBuilder.ToString(), aOutputEncoding);

                        // The count shown is the number of rows fetched; the header line is not
                        // included.
                        I_MessageBox.Show(string.Format(Properties.Resources.NumberOfExportedRecords, aAddresses.Rows.Count), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        retVal = true;

                        #region Otevři výsledný adresář
                        try {
                            // A failure to open the folder is ignored because the file is already
                            // written and retVal is already true.
                            System.Diagnostics.Process.Start(Path.GetDirectoryName(aExportFileName) + "\\");
                        } catch { }
                        #endregion
                    } catch(Exception ex) {
                        C_Exception.ShowException(ex, true);
                    }

                    #endregion
                }
            } catch(Exception ex) {
                C_Exception.ShowException(ex, true);
            } finally {
                // Runs on every path, including a cancelled dialog, so the wait cursor never stays
                // set.
                Cursor = Cursors.Default;
            }
            return retVal;
        }

        /// <summary>
        /// Quotes the value only when it contains the delimiter, a double quote, CR or LF, and
        /// doubles any inner quotes: a"b;c with ';' becomes "a""b;c".
        /// </summary>
        private static string CsvField(string value, char delimiter) {
            if(value.IndexOf(delimiter) < 0 && value.IndexOf('"') < 0 && value.IndexOf('\r') < 0 && value.IndexOf('\n') < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private void FormExport_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// The filter checkbox is enabled and checked only when the parent is filtered. Otherwise
        /// it is unchecked and locked, so Export drops the filter. An address type outside the
        /// three cases leaves the designer's Subscribed choice in place.
        /// </summary>
        private void FormExport_ShowFormFirst_IForm(I_Form form) {
            if(((FormAddress)ParentI_Form).Filtered) {
                checkBoxFilter.Enabled = true;
                checkBoxFilter.Checked = true;
                labelAppliedFilter.Enabled = true;
            } else {
                checkBoxFilter.Enabled = false;
                checkBoxFilter.Checked = false;
                labelAppliedFilter.Enabled = false;
            }
            labelListValue.Text = ((FormAddress)ParentI_Form).comboBoxSubscriberList.Text;
            switch(((FormAddress)ParentI_Form).StateAddressListType) {
                case C_DataModulSubscriber.SubscribersViewType.SubscribedAddresses:
                    radioButtonSubscribed.Checked = true;
                    break;

                case C_DataModulSubscriber.SubscribersViewType.UnsubscribedAddresses:
                    radioButtonUnsubscribed.Checked = true;
                    break;

                case C_DataModulSubscriber.SubscribersViewType.AllAddresses:
                    radioButtonAllAddresses.Checked = true;
                    break;

                default: break;
            }
        }
        /// <summary>
        /// Keeps the content panel horizontally centred whenever the form is resized.
        /// </summary>
        private void FormExport_Resize(object sender, EventArgs e) {
            I_FormUtils.PanelHorizontalCenter(this, panelCenter);
        }
    }
}

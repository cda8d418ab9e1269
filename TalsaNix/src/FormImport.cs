/*
 * Runs a step-by-step wizard that imports rows from a file (CSV or TXT, XML, dBASE, Paradox, XLS)
 * or from an SQL Server or Firebird query into either the subscriber address lists or the block
 * list. Named import structures keep each target's settings in Program.Options.Settings: source
 * type, connection string, file settings as an XML fragment, field pairs and SQL. NextStep walks
 * the pages held in tabPageList: it loads a 20-row sample to build the field-pairing grid, then a
 * 30-row preview, then the subscriber lists. Field pairs live both as a "name,index;" string and
 * in htFieldsPair, which the preview and the final ImportAL or ImportBL read to copy source
 * columns into destination columns. The shared encoding, delimiter and file name fields decide how
 * CSV text is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;

using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using EasyEmailClient;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.VisualBasic.FileIO;
using System.Data.OleDb;
using System.Runtime;
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading;

namespace TalsaNix
{
    public partial class FormImport : I_Form
    {
        /// <summary>
        /// Position of the busy bar, from 0 to 100; each timer tick adds one and wraps back to 0
        /// after 100.
        /// </summary>
        private int _circlePos;
        /// <summary>
        /// Relation count last reported by OnPositionChanged in Relations mode; added to
        /// _countImport to place the bar while the database is being written.
        /// </summary>
        private int _countRelations;
        private int _countImport;

        /// <summary>
        /// Divisor that maps work units onto the 0..100 bar. ImportAL sets it to rows*3/100: with
        /// 200 rows there are 600 units, the coefficient is 6, and 300 finished units show as 50.
        /// It stays at 1 when the source has no rows.
        /// </summary>
        private float _progressBarCoef = 1f;
        #region Vlastnosti

        /// <summary>
        /// Backing field for ImportSource; assign through the property so the combo box, the source
        /// tab and the page list stay in step.
        /// </summary>
        private importSourceType _importSource;
        /// <summary>
        /// Static, so it is shared by every instance. True only while ImportAL runs; FormClosing
        /// asks for confirmation while it is set.
        /// </summary>
        private static bool _importIsBusy;

        //on screen structure
        private String _importTargetPrefix = "ImportAL";
        /// <summary>
        /// Settings keys are built as group name = _importTargetPrefix ("ImportAL" or "ImportBL")
        /// plus one of these suffixes, with the structure name as the value name; for example,
        /// "ImportBL" + "_FieldsPair" holds the block-list pairs. The last used structure is stored
        /// under the bare prefix with this value name.
        /// </summary>
        private String _importLastUseImportName = "CurrentImportName";
        private String _importSourceType = "_SourceType";
        private String _importConnectionString = "_ConnectionString";
        private String _importFileDatabaseSetting = "_FileDBSetting";
        private String _importFieldPair = "_FieldsPair";
        private String _importSQLSelect = "_SQLSelect";
        private String _importXLSSheetName = "_XLSSheetName";
        private String _importXLSSheetColumnName = "_XLSColumnName";

        /// <summary>
        /// Delimiter string handed to TextFieldParser. It starts as a comma and is replaced from
        /// the delimiter combo box or from the other-delimiter text box.
        /// </summary>
        private String _currentDelimiter = ",";
        private C_Log _log;
        /// <summary>
        /// Stays false until the constructor has bound the encoding combo box. Until then,
        /// SelectedIndexChanged raised by the binding leaves _impEncoding alone.
        /// </summary>
        private Boolean _enableChangeEncoding;

        /// <summary>
        /// Pages of the current wizard path, in order, rebuilt by PrepareTabs. Next and Back move
        /// by position in this list, not by position in the tab control, so pages left out of the
        /// path are skipped.
        /// </summary>
        List<TabPage> tabPageList = new List<TabPage>();
        /// <summary>
        /// Maps a destination column name to a source column index (int). Filled from the stored
        /// string by LoadHashTableFieldsPair and from the grid by SaveHashTableFieldsPair.
        /// </summary>
        Hashtable htFieldsPair = new Hashtable();
        /// <summary>
        /// One entry per source column, in the form "ColumnName - firstRowValue". An entry's
        /// position is the source index stored in the pairs, and the same strings fill the grid's
        /// combo box, so IndexOf on a chosen text gives the index back.
        /// </summary>
        ArrayList arListImportFields = new ArrayList();
        importTargetType _importTarget;
        DataTable dtImportSourcePreview;
        DataTable dtImportDestinationPreview;
        /// <summary>
        /// Rows of the pairing grid: FieldName (destination column), FieldNameUser (its caption)
        /// and ImportedField (the chosen source entry text).
        /// </summary>
        DataTable dtPairFields;
        DataTable dtSubscribeList;

        //xmlFields
        string impSetting_FieldsPair = "";
        /// <summary>
        /// Jet-style format word taken from the separator radio buttons ("Delimited(;)",
        /// "CSVDelimited", "TabDelimited" or "Delimited(x)"), saved in the structure's XML.
        /// </summary>
        string impSetting_CSVDelimiter;
        /// <summary>
        /// Normally a code page number as text, written from _impEncoding; LoadLocalDBSettingToXML
        /// also compares it with the names "UTF8", "Unicode" and "OEM".
        /// </summary>
        string impSetting_CSVEncoding;
        string tempCSVFileNameFullPath = "";
        string tempCSVSchemaINIFileName = "schema.ini";
        string _impFileExt;
        /// <summary>
        /// 1-based FilterIndex of the open-file dialog; 1 is the combined "Import files" filter.
        /// </summary>
        int impSetting_LocalFileIndexFileType = 1;
        string _impSetting_LastFileName = "";
        /// <summary>
        /// Name of the structure in use; every settings read and write for the screen is keyed by
        /// it.
        /// </summary>
        String _StructureNameAktual;
        /// <summary>
        /// Browse shows the structure combo box and its buttons; Append and Edit show the name text
        /// box. LoadSettings is set while names are being loaded so the StructureNameAktual setter
        /// does not load settings early.
        /// </summary>
        StructureNameStateType _StructureNameState;
        /// <summary>
        /// Encoding used for the CSV preview, delimiter and quote detection, and parsing.
        /// </summary>
        System.Text.Encoding _impEncoding = System.Text.Encoding.UTF8;


        /// <summary>
        /// Sorted structure names, bound as the DataSource of comboBoxStructName. After each change
        /// the code sets DataSource to null and back, because an ArrayList raises no change
        /// notifications for the binding to pick up.
        /// </summary>
        ArrayList StructureNameList = new ArrayList();

        #endregion
        #region Konstruktor

        public FormImport()
        {
            try
            {
                // A failure here is shown, but construction goes on so the form can still open.
                InitializeComponent();

            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }

            try
            {
                // Builds the encoding list: each installed code page, shown as "webname    (cp=N)"
                // with the code page number as value, sorted by the display text. Code pages
                // GetEncoding cannot create are skipped, and SortedDictionary.Add throws on a
                // duplicate text; both are swallowed by the inner catch.
                System.Text.EncodingInfo[] ei = System.Text.Encoding.GetEncodings();
                var encodingDictionary = new SortedDictionary<string, int>();
                foreach (EncodingInfo s in ei)
                {
                    try
                    {
                        System.Text.Encoding enc = System.Text.Encoding.GetEncoding(s.CodePage);
                        encodingDictionary.Add($"{enc.WebName}    (cp={enc.CodePage})", enc.CodePage);
                    }
                    catch { }
                }



                comboBoxEncoding.DisplayMember = "Key";
                comboBoxEncoding.ValueMember = "Value";
                comboBoxEncoding.DataSource = new BindingSource(encodingDictionary, null);

                // Display text mapped to delimiter string. The Other entry maps to null, which
                // comboBoxDelimiter_SelectedIndexChanged reads as "take the delimiter from
                // textBoxDelimiter".
                var delimiters = new Dictionary<string, string>()
                { { Properties.Resources.DelimiterComma, "," },
                    { Properties.Resources.DelimiterSemicolon, ";"},
                    { Properties.Resources.DelimiterTab, "\t"},
                    { Properties.Resources.DelimiterSpace, " "},
                    { Properties.Resources.DelimiterOther, null}
                };
                comboBoxDelimiter.DisplayMember = "Key";
                comboBoxDelimiter.ValueMember = "Value";
                comboBoxDelimiter.DataSource = new BindingSource(delimiters, null);

                // Log that collects per-record errors from the preview and the import.
                _log = new C_Log(Program.DataModul);

                C_FieldMapping.Apply(Program.Options.FieldsMap, dataGridViewPreview);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                // Turned on in finally, so encoding choices work even when part of the setup
                // failed.
                _enableChangeEncoding = true;
            }


            I_FormUtils.SetColorLineOnControl(this);
            I_FormUtils.SetColorLineToDataGridView(dataGridPairDatabase);
            I_FormUtils.SetColorLineToDataGridView(dataGridViewPreview);
            I_FormUtils.SetColorLineOnControl(this, tabPageFileDBSource);
            I_FormUtils.SetColorLineOnControl(this, tabPageMSSQLDBSource);
            I_FormUtils.SetColorLineOnControl(this, tabPageFireirdDBSource);
            I_FormUtils.SetColorLineOnControl(this, tabPageStart);
            I_FormUtils.SetColorLineOnControl(this, tabPageAddressList);
        }
        #endregion
        #region Varianty
        /// <summary>
        /// Static wrapper around _importIsBusy.
        /// </summary>
        public static bool ImportIsBusy
        {
            get
            {
                return _importIsBusy;
            }
            set
            {
                _importIsBusy = value;
            }
        }
        public string CurrentDelimiter
        {
            get { return _currentDelimiter; }
            set
            {
                _currentDelimiter = value;
            }
        }
        //ImportSource
        internal importSourceType ImportSource
        {
            // The setter selects the combo box item and the source tab at the same index, so the
            // enum order must match both the combo box items and the page order of
            // c_TabControlImportSourceType (file, SQL Server, Firebird).
            get { return _importSource; }
            set
            {
                _importSource = value;
                // This raises comboBoxImportSourceType_SelectedValueChanged, which sets
                // ImportSource again with the same index; that nested pass repeats the sync and
                // PrepareTabs.
                comboBoxImportSourceType.SelectedIndex = (int)value;
                c_TabControlImportSourceType.SelectedIndex = comboBoxImportSourceType.SelectedIndex;
                PrepareTabs();
            }
        }
        //ImportTarget
        internal importTargetType ImportTarget
        {
            get { return _importTarget; }
            set
            {
                // Switching the prefix keeps block-list and address-list structures in separate
                // settings groups. The matching import-mode combo box is shown and set to item 0,
                // which buttonImportData_Click reads as insert mode.
                _importTarget = value;

                if (value == importTargetType.BlockList)
                {
                    _importTargetPrefix = "ImportBL";
                    comboBoxImportTypeBL.Visible = true;
                    comboBoxImportTypeAL.Visible = false;
                    comboBoxImportTypeBL.SelectedIndex = 0;
                }
                else
                {
                    _importTargetPrefix = "ImportAL";
                    comboBoxImportTypeBL.Visible = false;
                    comboBoxImportTypeAL.Visible = true;
                    comboBoxImportTypeAL.SelectedIndex = 0;
                }

                // The address list page is only in the path for the AddressList target, so the
                // page list is rebuilt.
                PrepareTabs();
            }
        }

        internal string SqlServerQuery
        {
            // Reads straight from the query box; the setter turns null into an empty string.
            get { return textBoxSQLServerQuery.Text; }
            set
            {
                if (value == null) value = "";
                textBoxSQLServerQuery.Text = value;
            }
        }

        /// <summary>
        /// Besides storing the value, the setter parses it with the builder for the current source
        /// type and shows server and database in the read-only boxes. A string that fails to parse
        /// leaves the boxes as they were. Because it depends on ImportSource,
        /// LoadSetting_ForActual_StructureName sets the source first.
        /// </summary>
        public string ImpSetting_ConnectionString
        {
            get { return _impSetting_ConnectionString; }
            set { _impSetting_ConnectionString = value;
                //Firebird ------------------------------
                if (ImportSource == importSourceType.Firebird)
                {
                    try
                    {
                        FbConnectionStringBuilder a = new FbConnectionStringBuilder(value);
                        textBoxFirebirdDatabaseServer.Text = a.DataSource;
                        textBoxFirebirdDatabase.Text = a.Database;
                    }
                    catch { }
                }
                //MSSql ---------------------------------
                if (ImportSource == importSourceType.MSSql)
                {
                    try
                    {
                        SqlConnectionStringBuilder a = new SqlConnectionStringBuilder(value);
                        // For a user instance the attached database file name is shown in the
                        // database box in place of a catalog name.
                        textBoxMSSQLDatabaseServer.Text = a["Data Source"] as string;
                        if (a.UserInstance)
                            textBoxMSSQLDatabase.Text = a["AttachDBFileName"] as string;
                        else
                            textBoxMSSQLDatabase.Text = a["Database"] as string;
                    }
                    catch { }
                }
            }
        }
        String _impSetting_ConnectionString = "";

        #endregion

        #region Metody
        /// <summary>
        /// File source into an address list gives Start, PairFields, DataPreview, AddressList,
        /// Final. An SQL Server or Firebird source into the block list gives Start, ServerTable,
        /// PairFields, DataPreview, Final.
        /// </summary>
        void PrepareTabs()
        {
            tabPageList.Clear();
            tabPageList.Add(tabPageStart);
            if (ImportSource == importSourceType.Firebird || ImportSource == importSourceType.MSSql) tabPageList.Add(tabPageServerTable);
            tabPageList.Add(tabPagePairFields);
            tabPageList.Add(tabPageDataPreview);
            if (ImportTarget == importTargetType.AddressList) tabPageList.Add(tabPageAddressList);
            tabPageList.Add(tabPageFinal);
        }
        /// <summary>
        /// Returns the page after the selected one in tabPageList.
        /// </summary>
        TabPage GetNextTab()
        {
            int i = tabPageList.IndexOf(TabControlImportWizard.SelectedTab);
            i++;
            if (i > TabControlImportWizard.TabCount - 1) i = TabControlImportWizard.TabCount - 1;
            return tabPageList[i];
        }

        /// <summary>
        /// Returns the page before the selected one; on the first page it stays at index 0.
        /// </summary>
        TabPage GetPreviousTab()
        {
            int i = tabPageList.IndexOf(TabControlImportWizard.SelectedTab);
            i--;
            if (i < 0) i = 0;
            return tabPageList[i];
        }

        /// <summary>
        /// A null value becomes "". A non-empty value is pushed into txtFileToImport. The extension
        /// setter then runs, so a new file name re-detects encoding and delimiter, and an empty
        /// name gives an empty extension.
        /// </summary>
        private string ImpSetting_LastFileName
        {
            get { return _impSetting_LastFileName; }
            set
            {
                if (value == null) value = "";
                if (value != "") txtFileToImport.Text = value;
                _impSetting_LastFileName = value;
                ImpFileExt = Path.GetExtension(_impSetting_LastFileName);
            }
        }

        private string ImpFileExt
        {
            get { return _impFileExt; }
            set
            {
                // Stored in lower case, so ".CSV" and ".csv" behave alike. For .txt and .csv it
                // shows the CSV panel, detects the encoding (falling back to Encoding.Default),
                // selects it, previews the first lines and detects the delimiter. For .xls it
                // shows the sheet panel; any other extension hides both panels.
                _impFileExt = value.ToLower();

                try
                {
                    panelCsvDetails.Visible = (_impFileExt == ".txt" | _impFileExt == ".csv");

                    if (panelCsvDetails.Visible)
                    {
                        _impEncoding = C_Csv.DetectEncoding(_impSetting_LastFileName, System.Text.Encoding.Default);
                        // Selecting by value raises comboBoxEncoding_SelectedIndexChanged, which
                        // reads _impEncoding back from the combo box and refreshes the preview.
                        comboBoxEncoding.SelectedValue = _impEncoding.CodePage;

                        ShowPreview();
                        ShowDetectedDelimiter();
                    }

                    panelXLSSheet.Visible = _impFileExt == ".xls";
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }
            }
        }

        /// <summary>
        /// Asks C_Csv for the file's delimiter and selects the combo box entry whose value matches;
        /// any exception selects the comma.
        /// </summary>
        private void ShowDetectedDelimiter()
        {
            try
            {
                string str = "{0}";
				var delimiter = C_Csv.AutoDetectDelimiter(_impSetting_LastFileName, _impEncoding);
				
                try
                {
                    switch (delimiter)
                    {
                        case ".":
                            delimiter = ";";
                            str = string.Format(str, Properties.Resources.CharSemicolon);
                            break;
                        case "\t":
                            str = string.Format(str, Properties.Resources.CharTab);
                            break;
                        case " ":
                            str = string.Format(str, Properties.Resources.CharSpace);
                            break;
                        case ",":
                            str = string.Format(str, Properties.Resources.CharComma);
                            break;
                        case ";":
                            str = string.Format(str, Properties.Resources.CharSemicolon);
                            break;
                        default:
                            str = string.Format(str, Properties.Resources.Unknown);
                            break;
                    }
                }
                catch { }

                // Selecting by value raises comboBoxDelimiter_SelectedIndexChanged, which copies
                // the value into _currentDelimiter.
                comboBoxDelimiter.SelectedValue = delimiter;
            }
            catch
            {
                comboBoxDelimiter.SelectedValue = ",";
            }
        }

        /// <summary>
        /// Turns the separator radio buttons into the Jet format word; for example, Other with "|"
        /// gives "Delimited(|)". With no button checked it falls back to semicolon.
        /// </summary>
        private void CSVFormat()
        {
            try
            {
                if (rdbSemicolon.Checked)
                    impSetting_CSVDelimiter = "Delimited(;)";
                else if (rdbComma.Checked)
                    impSetting_CSVDelimiter = "CSVDelimited";
                else if (rdbTab.Checked)
                    impSetting_CSVDelimiter = "TabDelimited";
                else if (rdbSeparatorOther.Checked)
                    impSetting_CSVDelimiter = "Delimited(" + txtSeparatorOtherChar.Text.Trim() + ")";
                else
                    impSetting_CSVDelimiter = "Delimited(;)";
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Builds the target-specific preview. It then sizes each column to its content, labels it
        /// with the caption the parent form's grid uses, and hides internal id, GUID and flag
        /// columns.
        /// </summary>
        private bool ImportPreview()
        {
            bool result;

            if (ImportTarget == importTargetType.BlockList)
            {
                result = PreviewBA();
            }
            else
            {
                result = PreviewLA();
            }

            for (int i = 0; i < dataGridViewPreview.Columns.Count; i++)
            {
                DataGridViewColumn column = dataGridViewPreview.Columns[i];
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                column.HeaderText = GetFieldName(column.DataPropertyName);
                if (column.DataPropertyName == "Subscribed" || column.DataPropertyName == "Subs_ID" || column.DataPropertyName == "Subs_GUID" || column.DataPropertyName == "Subs_GUIN" || column.DataPropertyName == "Subs_Import_GUID")
                    column.Visible = false;
            }

            return result;
        }

        /// <summary>
        /// Reads up to 30 source rows and copies the paired columns by index. A row is kept only
        /// when ValidateBlockAddress returns 1 (Block_Domain false) or 2 (Block_Domain true); any
        /// other result drops it. A field that fails to copy is skipped, leaving that column null.
        /// </summary>
        private bool PreviewBA()
        {
            dtImportDestinationPreview = new DataTable();
            dtImportDestinationPreview.Columns.Add("Block_Address", typeof(String));
            dtImportDestinationPreview.Columns.Add("Block_Domain", typeof(bool));
            DataTable dtSource = LoadTableFromSource(30);
            if (dtSource == null)
                return false;

            String Block_Address;
            DataRow drCsv;

            foreach (DataRow drSource in dtSource.Rows)
            {
                drCsv = dtImportDestinationPreview.NewRow();
                foreach (DictionaryEntry pair in htFieldsPair)
                {
                    try
                    {
                        // The pair value is an int source column index; its text is parsed to
                        // index the source row.
                        drCsv[pair.Key.ToString()] = drSource[int.Parse(pair.Value.ToString())];
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    Block_Address = drCsv["Block_Address"].ToString();

                    switch (I_Functions.ValidateBlockAddress(Block_Address))
                    {
                        case 1:
                            // The row is added first and Block_Domain set after; it is the same
                            // row object, so the value still ends up in the table.
                            dtImportDestinationPreview.Rows.Add(drCsv);
                            drCsv["Block_Domain"] = false;
                            break;
                        case 2:
                            dtImportDestinationPreview.Rows.Add(drCsv);
                            drCsv["Block_Domain"] = true;
                            break;
                    }
                }
                catch
                {
                    //OK
                }
            }

            dataGridViewPreview.DataSource = dtImportDestinationPreview;
            // No usable address means a message and false, so NextStep stays on the pairing page.
            if (dtImportDestinationPreview.Rows.Count == 0)
            {
                I_MessageBox.Show(this, Properties.Resources.Import_NoEmailAddress, "");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Each sample row gets a new GUIN and GUID plus its paired values. The email is reduced to
        /// the lower-case address part when it parses; only rows that then pass isEmailAddress are
        /// shown. Exceptions while checking or adding are counted, logged with the record number,
        /// and reported once at the end.
        /// </summary>
        private bool PreviewLA()
        {
            dtImportDestinationPreview = C_DataModulSubscriber.CreateSubscriberDataTable(true);
            DataTable dtSource = LoadTableFromSource(30);
            if (dtSource == null)
                return false;

            DataRow drCsv = null;
            int importIndex = 1;
            int errorsCount = 0;
            foreach (DataRow drSource in dtSource.Rows)
            {
                drCsv = dtImportDestinationPreview.NewRow();
                drCsv["Subs_GUIN"] = C_Functions.GetRandomId();
                drCsv["Subs_GUID"] = Guid.NewGuid();
                foreach (DictionaryEntry pair in htFieldsPair)
                {
                    try
                    {
                        drCsv[pair.Key.ToString()] = drSource[int.Parse(pair.Value.ToString())];
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    // If parsing fails, the raw text stays and isEmailAddress below decides
                    // whether the row is kept.
                    drCsv["Subs_Email"] = (C_Functions.MailAddress(drCsv["Subs_Email"].ToString())).Address.ToLower();
                }
                catch
                {
                    //OK
                }

                try
                {
                    if (I_Functions.isEmailAddress(drCsv["Subs_Email"].ToString()))
                    {
                        dtImportDestinationPreview.Rows.Add(drCsv);
                    }
                }
                catch (Exception exc)
                {
                    try
                    {
                        errorsCount++;
                        Exception ex = new Exception(string.Format(Properties.Resources.ImportRecordException, importIndex), exc);
                        _log.Add(ex);
                    }
                    catch { }
                }
                // Counts every source row, kept or not, so the number in a log entry is the row's
                // position in the loaded sample.
                importIndex++;
            }

            dataGridViewPreview.DataSource = dtImportDestinationPreview;
            if (dtImportDestinationPreview.Rows.Count == 0)
            {
                I_MessageBox.Show(this, Properties.Resources.Import_NoEmailAddress, "");
                return false;
            }

            if (errorsCount > 0)
                I_MessageBox.Show(this, string.Format(Properties.Resources.ImportErrorMessage, errorsCount), Properties.Resources.Information);
            return true;
        }

        /// <summary>
        /// Loads every source row, builds subscriber rows that share one import GUID, converts each
        /// paired value by its destination column type, and keeps rows whose email parses and is
        /// ASCII. It then passes them with the chosen lists to ImportSubscribers, with duplicates
        /// in Update mode. Progress, message and form close come at the end.
        /// </summary>
        private void ImportAL(DataTable dtSubscribeListSelRows, bool insertMode)
        {
            var errorsList = new List<Exception>();
            try
            {
                _importIsBusy = true;
                int i = 0;
                int wrongEmailsCount = 0;
                // Cleared at the start; FormClosed sets it through CancelImport, and both loops
                // below check it to stop early.
                C_DataModulSubscriber.ImportCancelled = false;
                backgroundWorkerCircle.WorkerSupportsCancellation = true;
                backgroundWorkerCircle.WorkerReportsProgress = true;
                // The worker only drives the busy bar through ReportProgress; the import itself
                // runs on this thread.
                backgroundWorkerCircle.RunWorkerAsync();

                _countRelations = 0;
                _countImport = 0;
                MailAddress ma;
                string emailAddress = "";
                Guid importGuid = Guid.NewGuid();

                ShowStart();

                // LoadTableFromSource(-1), meaning all rows, is run through
                // Program.DataModul.ExecuteBackground. If no table comes back, the return still
                // runs the finally block, but no completion message is shown and the form stays
                // open.
                DataTable dsSource = Program.DataModul.ExecuteBackground(new Func<int, DataTable>(LoadTableFromSource), new object[] { -1 }, true) as DataTable;
                if (dsSource == null) return;

                DataRow drDestination;
                DataTable dataTableDestination = C_DataModulSubscriber.CreateSubscriberDataTable(true);

                int length = 0;
                string keyField = "";
                string fullName = "";
                int impCount = dsSource.Rows.Count;
                // Three units per source row; for example, 1000 rows give 3000 units and a
                // coefficient of 30.
                int progressTotalCount = impCount * 3;

                if (progressTotalCount > 0)
                {
                    _progressBarCoef = progressTotalCount / 100f;
                }

                progressBarImport.Maximum = 100;
                progressBarImport.Step = 1;
                progressBarImport.Value = 0;

                foreach (DataRow drSource in dsSource.Rows)
                {
                    if (C_DataModulSubscriber.ImportCancelled)
                        break;

                    i++;

                    drDestination = dataTableDestination.NewRow();
                    drDestination["Subs_GUIN"] = C_Functions.GetRandomId();
                    drDestination["Subs_GUID"] = Guid.NewGuid().ToString("N");
                    // Every row from one run carries the same import GUID in "N" format (32 hex
                    // digits, no hyphens), so a whole import can be told apart later.
                    drDestination["Subs_Import_GUID"] = importGuid.ToString("N");
                    drDestination["Subs_DateAdded"] = DateTime.Now;
                    drDestination["Subs_ReturnCount"] = 0;
                    drDestination["Subs_ReturnBackDateReceived"] = DBNull.Value;



                    foreach (DictionaryEntry pair in htFieldsPair)
                    {
                        if (C_DataModulSubscriber.ImportCancelled)
                            break;

                        keyField = pair.Value.ToString();
                        fullName = pair.Key.ToString();
                        try
                        {
                            // String values are trimmed, and values longer than the column's
                            // MaxLength are cut before they are stored.
                            if (dataTableDestination.Columns[fullName].DataType == typeof(string))
                            {
                                length = dataTableDestination.Columns[fullName].MaxLength;
                                if (drSource[int.Parse(keyField)].ToString().Trim().Length > length)
                                    drDestination[fullName] = drSource[int.Parse(keyField)].ToString().Trim().Substring(0, length - 1);
                                else
                                    drDestination[fullName] = drSource[int.Parse(keyField)].ToString().Trim();
                            }
                            else if (dataTableDestination.Columns[fullName].DataType == typeof(System.DateTime))
                            {
                                // Date text is parsed and clamped to 1800-01-01..2200-01-01; for
                                // example, 1750-05-01 is stored as 1800-01-01.
                                object value = drSource[int.Parse(keyField)];


                                if (value != null)
                                {
                                    DateTime dateTimeValue = DateTime.MinValue;

                                    DateTime.TryParse(value.ToString(), out dateTimeValue);

                                    if (dateTimeValue < new DateTime(1800, 1, 1)) dateTimeValue = new DateTime(1800, 1, 1);
                                    if (dateTimeValue > new DateTime(2200, 1, 1)) dateTimeValue = new DateTime(2200, 1, 1);

                                    drDestination[fullName] = dateTimeValue;
                                }

                            }
                            else
                            {
                                // Other types are assigned as they are; a failed conversion is
                                // swallowed and leaves the column at its default.
                                drDestination[fullName] = drSource[int.Parse(keyField)];
                            }
                        }
                        catch (Exception) { }
                    }
                    try
                    {
                        // When the row has no last name but the email carries a display name, that
                        // name becomes the last name.
                        ma = C_Functions.MailAddress(drDestination["Subs_Email"].ToString());

                        if (string.IsNullOrEmpty(drDestination["Subs_LastName"].ToString()) && !string.IsNullOrEmpty(ma.DisplayName))
                        {
                            drDestination["Subs_LastName"] = ma.DisplayName;
                        }

                        emailAddress = ma.Address.ToLower();

                        // Addresses with non-ASCII characters are left out without being counted
                        // as wrong; only parse failures land in wrongEmailsCount.
                        if (!I_Functions.StringContainsNonAsciiChar(emailAddress))
                        {
                            drDestination["Subs_Email"] = emailAddress;
                            dataTableDestination.Rows.Add(drDestination);
                            _countImport++;
                        }
                    }
                    catch
                    {
                        //Wrong email
                        wrongEmailsCount++;
                    }

                    // Shows progress while rows are built; with a coefficient of 30, 450 handled
                    // rows show 15.
                    progressBarImport.Value = (int)((_countImport + wrongEmailsCount) / _progressBarCoef);
                    // Keeps the window painting and lets the user close it, which cancels the run,
                    // during the loop.
                    Application.DoEvents();
                }

                try
                {
                    if (wrongEmailsCount > 0)
                        errorsList.Add(new Exception(string.Format(Properties.Resources.WrongEmailsCount, wrongEmailsCount)));
                }
                catch { }

                if (dataTableDestination.Rows.Count > 0)
                {
                    // Subscribed only for the database write so the bar follows ImportSubscribers;
                    // the finally block removes the handler.
                    Program.FormMain.DataModulSubscriber.OnPositionChanged += DataModulSubscriber_OnPositionChanged;
                    // errorsList is passed by ref and gathers errors from the write; it is logged
                    // and counted in the final message.
                    Program.FormMain.DataModulSubscriber.ImportSubscribers(Program.DataModul.DbConnection, dtSubscribeListSelRows, dataTableDestination, insertMode, ref errorsList, C_DataModulSubscriber.SubscribersDuplicateModeEnum.Update);
                    dataTableDestination.Clear();
                }

                Program.DataModul.ExecuteBackground(new Func<DbConnection, int>(Program.FormMain.DataModulSubscriber.DeleteLostSubscriberBind), new object[] { Program.DataModul.DbConnection }, true);

                foreach (var exception in errorsList)
                {
                    _log.Add(exception);
                }

                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
                    Program.FormMain.DataModulSubscriber.DeleteOldTempTables(Program.DataModul.DbConnection, 24);

                try
                {
                    // Stops the busy-bar worker. The wait loop pumps messages so the worker's
                    // ProgressChanged, which runs on this thread, can finish and the worker can
                    // end.
                    if (backgroundWorkerCircle.IsBusy)
                    {
                        backgroundWorkerCircle.CancelAsync();
                        while (backgroundWorkerCircle.IsBusy)
                        {
                            Application.DoEvents();
                        }
                    }
                }
                catch { }

                ShowEnd();
            }
            finally
            {
                // Runs on every exit path, including the early return when nothing was loaded.
                timerImportCircle.Enabled = false;
                _importIsBusy = false;
                Program.FormMain.DataModulSubscriber.OnPositionChanged -= DataModulSubscriber_OnPositionChanged;
            }

            // The message gives the number of rows added to the destination table, plus the error
            // count when there were errors.
            if (errorsList.Count <= 0)
                I_MessageBox.Show(this, string.Format(Properties.Resources.Import_IsCompleted, _countImport));
            else
                I_MessageBox.Show(this, string.Format(Properties.Resources.Import_IsCompleted_Errors, _countImport, errorsList.Count));

            labelWait.Visible = true;
            Application.DoEvents();

            I_FormUtils.CloseForm(this);
        }

        private void ShowEnd()
        {
            labelDatabaseUpdating.Visible = false;
            progressBarCircle.Visible = false;
            progressBarImport.Visible = false;
            labelWait.Visible = false;
        }

        private void ShowStart()
        {
            labelDatabaseUpdating.Visible = false;
            progressBarCircle.Visible = true;
            labelWait.Visible = true;
            progressBarImport.Visible = true;
        }

        /// <summary>
        /// Only for .txt and .csv. It records format and encoding, deletes earlier temp files, and
        /// creates a temp file named after a system temp name. GetTempFileName makes an empty
        /// "tmpXXXX.tmp", so the result is "imp_tmpXXXX.csv", which matches the "imp_tmp*" pattern
        /// RemoveTempCSVFiles deletes.
        /// </summary>
        private void CreateTempCSVFile()
        {
            if (!(_impFileExt == ".txt" | _impFileExt == ".csv")) return;
            CSVFormat();
            CSVEncoding();
            RemoveTempCSVFiles();

            //vytvori soubor, odstrani priponu tmp a zmeni priponu na .csv
            string fileName = Path.GetTempFileName();
            tempCSVFileNameFullPath = Path.Combine(I_Functions.GetTempFolderPath(), "imp_" + Path.GetFileName(fileName));
            tempCSVFileNameFullPath = Path.ChangeExtension(tempCSVFileNameFullPath, ".csv");
            File.Move(fileName, tempCSVFileNameFullPath);

            CopyCVSFileToTempFolder();
        }

        private void CopyCVSFileToTempFolder()
        {
        }

        private void RemoveTempCSVFiles()
        {
            String pathTmp = I_Functions.GetTempFolderPath();

            // A file that cannot be deleted, for example one still open, is skipped.
            foreach (var f in Directory.GetFiles(pathTmp, "imp_tmp*"))
            {
                try
                {
                    File.Delete(f);
                }
                catch { }
            }
            // The schema.ini in the temp folder is removed too.
            String pathSchema = Path.Combine(pathTmp, tempCSVSchemaINIFileName);
            if (File.Exists(pathSchema))
                try
                {
                    File.Delete(pathSchema);
                }
                catch { }


        }

        /// <summary>
        /// Parses the stored "FieldName,index;" sequence. "Subs_Email,2;Subs_LastName,0;" gives
        /// Subs_Email→2 and Subs_LastName→0. Parsing stops at the first missing comma or semicolon,
        /// and duplicate names or non-numeric indexes are dropped. It then preselects the source
        /// entry in dtPairFields.
        /// </summary>
        private void LoadHashTableFieldsPair()
        {
            string a = impSetting_FieldsPair;
            if (a == null) a = "";
            htFieldsPair.Clear();
            while (a != "")
            {
                string s1, s2;
                int i;
                i = a.IndexOf(",");
                if (i == -1)
                    a = "";
                else
                {
                    s1 = a.Substring(0, i);
                    a = a.Remove(0, i + 1);
                    i = a.IndexOf(";");
                    if (i == -1)
                        a = "";
                    else
                    {
                        s2 = a.Substring(0, i);
                        a = a.Remove(0, i + 1);
                        try { htFieldsPair.Add(s1, int.Parse(s2)); }
                        catch { }
                    }
                }
            }
            // Needs dtPairFields already built, which is why PreparePairFields calls this after
            // adding its rows. Indexes beyond the current source's column count are ignored.
            foreach (DataRow dr in dtPairFields.Rows)
            {
                if (htFieldsPair.Contains(dr["FieldName"].ToString()))
                {
                    int altIndex = (int)htFieldsPair[dr["FieldName"].ToString()];
                    if (altIndex < arListImportFields.Count)
                        dr["ImportedField"] = arListImportFields[altIndex];
                }
            }
        }

        /// <summary>
        /// Rebuilds both the pair string and the hashtable from the grid. Rows with no choice, or
        /// with the none item turned into "", give IndexOf -1 and are skipped. An empty result
        /// tells SaveSetting_ForActualStructureName that no pair was made.
        /// </summary>
        private String SaveHashTableFieldsPair()
        {
            impSetting_FieldsPair = "";
            htFieldsPair.Clear();
            foreach (DataRow dr in dtPairFields.Rows)
            {
                // The lookup uses the full "Name - value" text; if two source columns show the
                // same text, the first index wins.
                int i = arListImportFields.IndexOf(dr["ImportedField"].ToString());
                if (i > -1)
                {
                    impSetting_FieldsPair = impSetting_FieldsPair + dr["FieldName"].ToString() + "," + i.ToString() + ";";
                    htFieldsPair.Add(dr["FieldName"].ToString(), i);
                }
            }
            return impSetting_FieldsPair;
        }

        /// <summary>
        /// Stores the current code page number as text, e.g. "1250".
        /// </summary>
        private void CSVEncoding()
        {
            try
            {
                impSetting_CSVEncoding = _impEncoding.CodePage.ToString();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Builds a Jet text-driver schema.ini next to the given CSV, replacing any existing one.
        /// For "data.csv" with the defaults it writes the section [data.csv], then
        /// ColNameHeader=False, Format=;, CharacterSet=ANSI; MaxScanRows is written only when it is
        /// above 0.
        /// </summary>
        private void CreateCsvSchemaFile(string csvFilePath, int maxScanRows = 0, bool firstLineIsHead = false, string delimiter = ";", string charSet = "ANSI")
        {
            try
            {
                string t = string.Format("[{0}]", Path.GetFileName(csvFilePath)) + "\r\n";
                t += string.Format("ColNameHeader={0}", firstLineIsHead) + "\r\n";
                if (maxScanRows > 0)
                    t += string.Format("MaxScanRows={0}", maxScanRows) + "\r\n";
                if (delimiter != null) t += string.Format("Format={0}", delimiter) + "\r\n";
                t += string.Format("CharacterSet={0}", charSet) + "\r\n";

                var path = Path.GetDirectoryName(csvFilePath) + "\\schema.ini";
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.WriteAllText(path, t, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Writes schema.ini in the temp folder for the temp CSV name: no header row, the format
        /// word from CSVFormat, MaxScanRows=25, and the CharacterSet from impSetting_CSVEncoding.
        /// </summary>
        private void CSVwriteSchema()
        {
            // vytvori schema.ini pro vybrany soubor 
            try
            {
                FileStream fs = new FileStream(Path.Combine(I_Functions.GetTempFolderPath(), tempCSVSchemaINIFileName), FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                string csvFileName = "[" + Path.GetFileName(tempCSVFileNameFullPath) + "]";
                string header = "ColNameHeader=" + (false).ToString();
                string format = "Format=" + impSetting_CSVDelimiter;
                string maxScanRows = "MaxScanRows=25";
                string charSet;
                string rdEncoding;
                rdEncoding = impSetting_CSVEncoding;
                // The stored name "UTF8" is written as "Unicode"; a code page number goes through
                // unchanged.
                if (rdEncoding == "UTF8")
                    rdEncoding = "Unicode";
                charSet = "CharacterSet=" + rdEncoding;
                sw.WriteLine(csvFileName.ToString() + "\r\n" + header.ToString() + "\r\n" + format.ToString() + "\r\n" + maxScanRows.ToString() + "\r\n" + charSet.ToString());
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// numberOfRows -1 means every row; any other value caps the rows read. An extension or
        /// source with no loader, or a loader that returns null, shows the not-supported message
        /// and yields null.
        /// </summary>
        private DataTable LoadTableFromSource(int numberOfRows)
        {
            DataTable result = null;

            if (ImportSource == importSourceType.FileDatabase)
            {
                if ((_impFileExt == ".csv") | (_impFileExt == ".txt"))
                    result = LoadTableFromSourceCSVFile(numberOfRows);
                else if (_impFileExt == ".xml")
                    result = LoadTableFromSourceXMLFile(numberOfRows);
                else if (_impFileExt == ".dbf")
                    result = LoadTableFromSourceDBFFile(numberOfRows);
                else if (_impFileExt == ".db")
                    result = LoadTableFromSourceDBFile(numberOfRows);
                else if (_impFileExt == ".xls")
                    result = LoadTableFromSourceXLSFile(numberOfRows);
            }
            else if (ImportSource == importSourceType.MSSql)
            {
                result = LoadTableFromMSSQL(numberOfRows);
            }
            else if (ImportSource == importSourceType.Firebird)
            {
                result = LoadTableFromFirebird(numberOfRows);
            }

            if (result == null) I_MessageBox.Show(this, Properties.Resources.Import_NotSupportedFileFormat, "");

            return result;
        }

        private DataTable LoadTableFromSourceXMLFile(int numberOfRows)
        {
            DataSet ds = new DataSet();
            try
            {
                // Reads the whole file into a DataSet and returns its first table; the row limit
                // is not applied, and a file with no table ends in the catch and gives null.
                ds.ReadXml(ImpSetting_LastFileName);
                return ds.Tables[0];
            }
            catch
            {
                return null;
            }
        }

        private DataTable LoadTableFromSourceDBFFile(int numberOfRows)
        {
            DataTable dt = new DataTable();
            try
            {
                string pathOnly = Path.GetDirectoryName(ImpSetting_LastFileName);
                string fileName = Path.GetFileName(ImpSetting_LastFileName);
                string sql;
                // Jet treats the folder as the database and the file name as the table, so the
                // query selects from the file name; a limit becomes TOP n.
                string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source={0};Extended Properties=DBASE 5.0", pathOnly);
                OleDbConnection conn = new OleDbConnection(connectionString);
                conn.Open();
                if (numberOfRows == -1)
                {
                    sql = string.Format("SELECT * FROM {0}", fileName);
                }
                else
                {
                    sql = string.Format("SELECT TOP {0} * FROM {1}", numberOfRows, fileName);
                }

                OleDbDataAdapter ap = new OleDbDataAdapter(sql, connectionString);
                ap.Fill(dt);
                conn.Close();
                return dt;
            }
            catch
            {
                return null;
            }
        }

        private DataTable LoadTableFromSourceDBFile(int numberOfRows)
        {
            DataTable dt = new DataTable();
            try
            {
                string pathOnly = Path.GetDirectoryName(ImpSetting_LastFileName);
                string fileName = Path.GetFileName(ImpSetting_LastFileName);
                string sql;
                // Same scheme as the dBASE loader, with the Paradox driver.
                string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source={0};Extended Properties=Paradox 5.x", pathOnly);
                OleDbConnection conn = new OleDbConnection(connectionString);
                conn.Open();
                if (numberOfRows == -1)
                {
                    sql = string.Format("SELECT * FROM {0}", fileName);
                }
                else
                {
                    sql = string.Format("SELECT TOP {0} * FROM {1}", numberOfRows, fileName);
                }

                OleDbDataAdapter ap = new OleDbDataAdapter(sql, connectionString);
                ap.Fill(dt);
                conn.Close();
                return dt;
            }
            catch
            {
                return null;
            }
        }

        private DataTable LoadTableFromSourceXLSFile(int numberOfRows)
        {
            DataTable dt = new DataTable();
            string sheetName = textBoxXLSSheet.Text;

            // The header setting comes from the checkbox; an empty sheet name falls back to
            // "Sheet1", and the sheet is queried as [name$].
            string header = "No";
            if (checkBoxXLSSheetColumn.Checked) header = "Yes";

            if (string.IsNullOrEmpty(sheetName)) sheetName = "Sheet1";

            try
            {
                string pathOnly = Path.GetDirectoryName(ImpSetting_LastFileName);
                string fileName = Path.GetFileName(ImpSetting_LastFileName);
                //Create connection string to Excel work book
                string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ImpSetting_LastFileName + ";Extended Properties=\"Excel 8.0;HDR=" + header + ";IMEX=1\";", pathOnly);
                // With IMEX=1, Jet reads columns of mixed types as text.
                OleDbConnection conn = new OleDbConnection(connectionString);
                conn.Open();
                if (numberOfRows == -1)
                {
                    //Create Dataset from Query and Excel Work Sheet
                    OleDbDataAdapter ap = new OleDbDataAdapter("SELECT * FROM [" + sheetName + "$]", connectionString);
                    ap.Fill(dt);
                }
                else
                {
                    //Create Dataset from Query and Excel Work Sheet
                    OleDbDataAdapter ap = new OleDbDataAdapter("SELECT * FROM [" + sheetName + "$]", connectionString);

                    // Fill(0, n, dt) keeps only the first n rows of the sheet.
                    ap.Fill(0, numberOfRows, dt);
                }

                conn.Close();
                //Return the dataset
                return dt;
            }
            catch
            {
                return null;
            }
        }

        private DataTable LoadTableFromSourceXLSXFile(int numberOfRows)
        {
            DataTable dt = new DataTable();
            try
            {
                string pathOnly = Path.GetDirectoryName(ImpSetting_LastFileName);
                string fileName = Path.GetFileName(ImpSetting_LastFileName);
                //Create connection string to Excel work book
                string connectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ImpSetting_LastFileName + ";Extended Properties=\"Excel 12.0 Xml;HDR=YES\";", pathOnly);
                OleDbConnection conn = new OleDbConnection(connectionString);
                conn.Open();
                if (numberOfRows == -1)
                {
                    //Create Dataset from Query and Excel Work Sheet
                    OleDbDataAdapter ap = new OleDbDataAdapter("SELECT * FROM [Harok1$]", connectionString);
                    ap.Fill(dt);
                }
                else
                {
                    //Create Dataset from Query and Excel Work Sheet
                    OleDbDataAdapter ap = new OleDbDataAdapter("SELECT * FROM [Harok1$]", connectionString);

                    ap.Fill(dt);
                }

                conn.Close();
                //Return the dataset
                return dt;
            }
            catch
            {
                return null;
            }
        }

        private DataTable LoadTableFromMSSQL(int numberOfRows)
        {
            string mSQL = SqlServerQuery;
            // Wraps the query as a derived table: with 20 rows, "SELECT * FROM T" becomes "SELECT
            // TOP 20 * FROM ( SELECT * FROM T ) S1 ". Errors are shown and null returned; the
            // connection is closed in finally either way.
            if (numberOfRows > -1)
                mSQL = "SELECT TOP " + numberOfRows.ToString() + " * FROM ( " + SqlServerQuery + " ) S1 ";

            DataTable dt = new System.Data.DataTable();
            SqlConnection cnx = new SqlConnection(ImpSetting_ConnectionString);
            SqlCommand cmd = new SqlCommand(mSQL, cnx);
            try
            {
                cnx.Open();
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                adapter.Fill(dt);
                adapter.Dispose();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                return null;
            }
            finally
            {
                if (cnx != null) cnx.Close();
            }
            return dt;
        }

        private DataTable LoadTableFromFirebird(int numberOfRows)
        {
            string mSQL = SqlServerQuery;
            // Firebird syntax for the same row limit: "SELECT FIRST 20 * FROM ( ... ) S1 ".
            if (numberOfRows > -1)
                mSQL = "SELECT FIRST " + numberOfRows.ToString() + " * FROM ( " + SqlServerQuery + " ) S1 ";

            DataTable dt = new System.Data.DataTable();
            FirebirdSql.Data.FirebirdClient.FbConnection cnx = new FirebirdSql.Data.FirebirdClient.FbConnection(ImpSetting_ConnectionString);
            FirebirdSql.Data.FirebirdClient.FbCommand cmd = new FbCommand(mSQL, cnx);
            try
            {
                cnx.Open();
                FirebirdSql.Data.FirebirdClient.FbDataAdapter adapter = new FbDataAdapter(cmd);
                adapter.Fill(dt);
                adapter.Dispose();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                return null;
            }
            finally
            {
                if (cnx != null) cnx.Close();
            }
            return dt;
        }

        /// <summary>
        /// Re-detects the encoding and asks when it differs from the chosen one: Yes adopts the
        /// detected one, No keeps the current one, Cancel returns the empty table, which
        /// PreparePairFields reports as a file without data. It then checks for quotes and parses;
        /// errors are logged and summed up in one message.
        /// </summary>
        private DataTable LoadTableFromSourceCSVFile(int numberOfRows)
        {
            DataTable dt = new DataTable();
            try
            {

                string source = ImpSetting_LastFileName;

                Encoding csvEncoding = _impEncoding;
                try
                {
                    csvEncoding = C_Csv.DetectEncoding(_impSetting_LastFileName, Encoding.Default);

                    if(_impEncoding.CodePage != csvEncoding.CodePage)
                    {
                        var dialogR = I_MessageBox.Show(this, string.Format(Properties.Resources.EncodingDifferent, csvEncoding.BodyName), Properties.Resources.Question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        switch (dialogR)
                        {
                            case DialogResult.Yes:
                                _impEncoding = csvEncoding;
                                impSetting_CSVEncoding = _impEncoding.CodePage.ToString();
                                SaveLocalDBSettingToXML();
                                break;
                            case DialogResult.Cancel:
                                return dt;
                        }
                    }
                }
                catch { }

                // Parsing uses the delimiter from the combo box or text box, not the saved
                // radio-button format.
                string delimiter = CurrentDelimiter;
                FieldType fieldType = FieldType.Delimited;
                var parserQuotes = CsvParserQuotes.Auto;
                try
                {
                    // Quotes is chosen when C_Csv finds quoted fields, NoQuotes when it does not;
                    // if the check throws, Auto leaves TextFieldParser's own default.
                    if(C_Csv.HasQuotes(_impSetting_LastFileName, _impEncoding))
                        parserQuotes = CsvParserQuotes.Quotes;
                    else
                        parserQuotes = CsvParserQuotes.NoQuotes;
                }
                catch { }

                var res = ParseCsvFile(numberOfRows, dt, source, delimiter, fieldType, parserQuotes);

                // A pass that yields no rows is retried once with the opposite quote mode: Auto or
                // Quotes become NoQuotes, NoQuotes becomes Quotes.
                if(dt.Rows.Count == 0)
                {
                    var inverzQuotes = CsvParserQuotes.NoQuotes;
                    switch (parserQuotes)
                    {
                        case CsvParserQuotes.Auto:
                            inverzQuotes = CsvParserQuotes.NoQuotes;
                            break;
                        case CsvParserQuotes.Quotes:
                            inverzQuotes = CsvParserQuotes.NoQuotes;
                            break;
                        case CsvParserQuotes.NoQuotes:
                            inverzQuotes = CsvParserQuotes.Quotes;
                            break;
                    }
                    res = ParseCsvFile(numberOfRows, dt, source, delimiter, fieldType, inverzQuotes);
                }

                try
                {
                    foreach (var ex in res)
                    {
                        try
                        {
                            _log.Add(ex);
                        }
                        catch { }
                    }
                }
                catch { }

                // One summary error with the count; the single messages are already in the log.
                if (res.Count > 0)
                    C_Exception.ShowException(new Exception(String.Format(Properties.Resources.ImportError, res.Count)), true);

                return dt;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Auto leaves HasFieldsEnclosedInQuotes at the parser's default; the other two set it.
        /// </summary>
        public enum CsvParserQuotes
        {
            Auto,
            Quotes,
            NoQuotes
        }

        /// <summary>
        /// Browse, Append, Edit and LoadSettings are switched by the StructureNameState setter,
        /// which shows the matching controls.
        /// </summary>
        private enum StructureNameStateType
        {
            Browse,
            Append,
            Edit,
            LoadSettings
        }

        /// <summary>
        /// Parse the csv file into a DataTable and return the errors found
        /// </summary>
        /// <param name="dt">The DataTable that contains the parsed data</param>
        /// <param name="filePath">The path to the .csv file to be parsed</param>
        /// <param name="delimiter">The delimiter for the csv file</param>
        /// <param name="fieldType">The csv field type</param>
        private List<Exception> ParseCsvFile(int numberOfRows, DataTable dt, string filePath, string delimiter, FieldType fieldType, CsvParserQuotes parserQuotes = CsvParserQuotes.Auto)
        {
            // k numbers the generated columns. The widest row so far decides the column count: a
            // first row of 3 fields makes Field_1..Field_3, and a later row of 5 adds Field_4 and
            // Field_5, while shorter rows leave the rest null.
            var expList = new List<Exception>();
            int k = 1;
            // The file is read with _impEncoding, so the answer to the encoding question in the
            // caller takes effect here.
            using (TextFieldParser csvReader = new TextFieldParser(filePath, _impEncoding))
            {
                csvReader.TextFieldType = fieldType;
                csvReader.SetDelimiters(new[] { delimiter });
                switch(parserQuotes)
                {
                    case CsvParserQuotes.Quotes:
                        csvReader.HasFieldsEnclosedInQuotes = true;
                        break;
                    case CsvParserQuotes.NoQuotes:
                        csvReader.HasFieldsEnclosedInQuotes = false;
                        break;
                }

                int i = 1;
                while (!csvReader.EndOfData)
                {
                    try
                    {
                        // i is the 1-based row number. With a limit of n, rows 1..n are read; -1
                        // reads to the end.
                        if (numberOfRows >= 0 && i > numberOfRows)
                        {
                            break;
                        }

                        string[] fileCsvRow = csvReader.ReadFields();
                        while (fileCsvRow.Length > dt.Columns.Count)
                        {
                            dt.Columns.Add("Field_" + k.ToString());
                            k++;
                        }

                        DataRow dataRow = dt.NewRow();
                        int field = 0;
                        foreach (string fileString in fileCsvRow)
                        {
                            try
                            {
                                try
                                {
                                    // A value the column rejects is logged with row and column
                                    // number, and the rest of the row is still stored.
                                    dataRow[field] = fileString;
                                }
                                catch (Exception ex)
                                {
                                    expList.Add(new Exception(String.Format(Properties.Resources.ErrorInFileColumn, filePath, i, field)+":\r\n"+ex.Message));
                                }
                            }
                            finally
                            {
                                field++;
                            }
                        }

                        dt.Rows.Add(dataRow);
                    }
                    catch (Exception ex)
                    {
                        // A row that cannot be read at all is logged and skipped; the finally
                        // still advances the row number.
                        expList.Add(new Exception(String.Format(Properties.Resources.ErrorInFile, filePath, i) + ":\r\n" + ex.Message));
                    }
                    finally
                    {
                        i++;
                    }
                }
            }
            return expList;
        }

        /// <summary>
        /// Reopens the folder and filter of the last file. On OK the property setter runs, so the
        /// extension, encoding and delimiter are detected before the filter index is saved.
        /// </summary>
        private void BrowseFile()
        {
            OpenFileDialog fdlg = new OpenFileDialog();
            fdlg.Filter = "Import files|*.csv;*.txt;*.xml;*.dbf;*.db;*.xls|CSV Text File (*.csv)|*.csv|Text File (*.txt)|*.txt|XML File (*.xml)|*.xml|dBASE (*.dbf)|*.dbf|Paradox (*.db)|*.db|Excel (*.xls)|*xls|All files (*.*)|*.*";
            fdlg.FilterIndex = impSetting_LocalFileIndexFileType;
            fdlg.RestoreDirectory = true;
            if (_impSetting_LastFileName != "")
            {
                fdlg.FileName = Path.GetFileName(_impSetting_LastFileName);
                fdlg.InitialDirectory = Path.GetDirectoryName(_impSetting_LastFileName);
            }
            else
            {
                fdlg.FileName = "";
                fdlg.InitialDirectory = (Application.ExecutablePath.ToString());
            }

            if (fdlg.ShowDialog() == DialogResult.OK)
            {
                ImpSetting_LastFileName = fdlg.FileName.ToString();
                impSetting_LocalFileIndexFileType = fdlg.FilterIndex;
                _impSetting_LastFileName = fdlg.FileName;
            }
        }

        /// <summary>
        /// Loads a 20-row sample and refuses when it is empty. It rebuilds the pairing table: the
        /// combo box gets the none item plus "Name - first row value" for each source column, and
        /// the rows list destination fields for the target. Saved pairs are applied last.
        /// </summary>
        private bool PreparePairFields()
        {
            try
            {
                dtImportSourcePreview = LoadTableFromSource(20);
                if (dtImportSourcePreview == null)
                { return false; }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                return false;
            }

            if (dtImportSourcePreview.Rows.Count == 0)
            {
                I_MessageBox.Show(this, Properties.Resources.Import_FileDoesntContainsData);
                return false;
            }
            dtPairFields = new DataTable();
            // Bound before the columns are added; with AutoGenerateColumns off, only the
            // designer's two columns show, found by DataPropertyName.
            dataGridPairDatabase.DataSource = dtPairFields;
            dataGridPairDatabase.AutoGenerateColumns = false;
            dtPairFields.Columns.Add("FieldName", typeof(string));
            dtPairFields.Columns.Add("FieldNameUser", typeof(string));
            dtPairFields.Columns.Add("ImportedField", typeof(string));

            DataRow drImportedFile;
            DataGridViewComboBoxColumn a = dataGridPairDatabase.Columns["ImportedField"] as DataGridViewComboBoxColumn;
            a.Items.Clear();
            a.FlatStyle = FlatStyle.Flat;
            drImportedFile = dtImportSourcePreview.Rows[0];
            a.Items.Add(Properties.Resources.Import_NoneField);
            arListImportFields.Clear();
            foreach (DataColumn dc in dtImportSourcePreview.Columns)
            {
                arListImportFields.Add(dc.ColumnName.ToString() + " - " + drImportedFile[dc.ColumnName.ToString()].ToString());
                a.Items.Add(dc.ColumnName.ToString() + " - " + drImportedFile[dc.ColumnName.ToString()].ToString());
            }
            DataRow dr;


            if (ImportTarget == importTargetType.AddressList)
            {
                dtImportDestinationPreview = C_DataModulSubscriber.CreateSubscriberDataTable(true);
                foreach (DataColumn dc in dtImportDestinationPreview.Columns)
                {
                    // Columns with "ID" after position 0 are left out, as is "subscribed";
                    // "Subs_ID" and "Subs_GUID" are dropped, while "Subs_GUIN" stays.
                    if (!(dc.ColumnName.IndexOf("ID", StringComparison.Ordinal) > 0) && dc.ColumnName.ToLower() != "subscribed")
                    {
                        dr = dtPairFields.NewRow();
                        dr["FieldName"] = dc.ColumnName.ToString();
                        dr["FieldNameUser"] = GetFieldName(dc.ToString());
                        dtPairFields.Rows.Add(dr);
                    }
                }
            }
            else if (ImportTarget == importTargetType.BlockList)
            {
                // The block list pairs only the address; ImportBL reads just this pair.
                dr = dtPairFields.NewRow();
                dr["FieldName"] = "Block_Address";
                dr["FieldNameUser"] = GetFieldName("Block_Address");
                dtPairFields.Rows.Add(dr);
            }
            // Applied after the rows exist so saved indexes can preselect their source entries.
            LoadHashTableFieldsPair();
            dataGridPairDatabase.CurrentCell = dataGridPairDatabase[0, 0];

            return true;
        }

        /// <summary>
        /// Returns the caption of the parent form's grid column whose DataPropertyName matches (the
        /// last match wins), or "" if none does. It casts ParentI_Form to FormAddress or
        /// FormBlockList by target.
        /// </summary>
        private string GetFieldName(string aktColumn)
        {
            string result = "";

            if (ImportTarget == importTargetType.AddressList)
            {
                foreach (DataGridViewColumn a in ((FormAddress)ParentI_Form).dataGridViewSubscriber.Columns)
                {
                    if (a.DataPropertyName == aktColumn) result = a.HeaderText;
                }
            }
            else if (ImportTarget == importTargetType.BlockList)
            {
                foreach (DataGridViewColumn a in (ParentI_Form as FormBlockList).dataGridViewBlockList.Columns)
                {
                    if (a.DataPropertyName == aktColumn) result = a.HeaderText;
                }
            }
            return result;
        }

        /// <summary>
        /// The page before the final one in tabPageList shows Import in place of Next: the address
        /// list page for address lists, the data preview for the block list. The final page hides
        /// every button, Close included, so the import runs to its end.
        /// </summary>
        private void SetNavigationButtonsState()
        {
            if (TabControlImportWizard.SelectedTab == tabPageStart)
            {
                buttonBack.Visible = false;
                buttonNext.Visible = true;
                buttonImportData.Visible = false;
            }
            else if (TabControlImportWizard.SelectedTab == tabPageList[tabPageList.Count - 2])
            {
                buttonBack.Visible = true;
                buttonNext.Visible = false;
                buttonImportData.Visible = true;
            }
            else if (TabControlImportWizard.SelectedTab == tabPageFinal)
            {
                buttonBack.Visible = false;
                buttonNext.Visible = false;
                buttonImportData.Visible = false;
                buttonClose.Visible = false;
            }
            else
            {
                buttonBack.Visible = true;
                buttonNext.Visible = true;
                buttonImportData.Visible = false;
            }
        }

        /// <summary>
        /// Creates a parameter through the command itself, so the same code works for whichever
        /// provider the application's connection uses.
        /// </summary>
        private static void AddCommandParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
        #endregion

        #region События

        private void btnBrowse_Click_1(object sender, EventArgs e)
        {
            BrowseFile();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        /// <summary>
        /// File source: needs a name and an existing file, then sets up the temp CSV name. When
        /// FileAndDirectoryExist fails, false is returned with no message from here. SQL Server and
        /// Firebird sources only need a non-empty query.
        /// </summary>
        private Boolean PrepareImportSource()
        {
            Boolean tmpResult = true;
            if (ImportSource == importSourceType.FileDatabase)
            {
                if (string.IsNullOrEmpty(_impSetting_LastFileName))
                {
                    I_MessageBox.Show(this, Properties.Resources.Import_FileNameIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // For non-CSV files CreateTempCSVFile returns at once, so this is harmless for
                // other types.
                tmpResult = I_Functions.FileAndDirectoryExist(_impSetting_LastFileName);
                if (tmpResult)
                    CreateTempCSVFile();
            }
            else if (ImportSource == importSourceType.MSSql)
            {
                if (string.IsNullOrEmpty(SqlServerQuery))
                {
                    I_MessageBox.Show(this, Properties.Resources.Import_SQLQueryIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tmpResult = false;
                }
            }
            else if (ImportSource == importSourceType.Firebird)
            {
                if (string.IsNullOrEmpty(SqlServerQuery))
                {
                    I_MessageBox.Show(this, Properties.Resources.Import_SQLQueryIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tmpResult = false;
                }
            }

            return tmpResult;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            NextStep();
        }

        /// <summary>
        /// The order matters: a pending structure name is posted first, then the current page is
        /// checked, then the next page is prepared. Each failing step returns before SelectedTab
        /// changes, so the wizard stays where it is.
        /// </summary>
        private void NextStep()
        {
            if (StructureNameState != StructureNameStateType.Browse)
            {
                if (!StructureName_Post())
                {
                    return;
                }
            }

            TabPage nextTab = GetNextTab();


            if (TabControlImportWizard.SelectedTab == tabPageStart)
            {
                // A visible sheet panel with no sheet name blocks leaving the start page.
                if(panelXLSSheet.Visible && string.IsNullOrEmpty(textBoxXLSSheet.Text))
                {
                    errorProvider1.SetError(textBoxXLSSheet, Properties.Resources.XLSSheetNameIsRequired);
                    return;
                }
                else
                {
                    errorProvider1.SetError(textBoxXLSSheet, "");
                    errorProvider1.Clear();
                }
            }

            // Pairs are saved before the preview, because the preview reads htFieldsPair, which
            // SaveHashTableFieldsPair rebuilds from the grid.
            if (TabControlImportWizard.SelectedTab == tabPagePairFields)
            {
                // Commits a combo box choice still open in the grid, so it reaches dtPairFields.
                dataGridPairDatabase.EndEdit();
                if (!SaveSetting_ForActualStructureName(true))
                {
                    return;
                }
            }
            if (TabControlImportWizard.SelectedTab == tabPageAddressList)
            {
                dataGridViewSubscriberList.EndEdit();
            }
            // The table list is read only when the next page is the server table page, i.e. for
            // database sources.
            if (nextTab == tabPageServerTable)
            {
                if (!GetServerTableList())
                {
                    return;
                }
            }


            // The source is checked and the pairing grid built only when leaving for the pairing
            // page, so going Back and Next again reloads the sample.
            if (nextTab == tabPagePairFields)
            {
                if (!PrepareImportSource()) return;
                if (!PreparePairFields()) return;
            }

            if (nextTab == tabPageDataPreview)
            {
                if (!ImportPreview()) return;
            }

            if (nextTab == tabPageAddressList)
            {
                LoadSubscribeList();
            }

            TabControlImportWizard.SelectedTab = nextTab;
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            TabControlImportWizard.SelectedTab = GetPreviousTab();
        }

        private void buttonImportData_Click(object sender, EventArgs e)
        {
            switch (ImportTarget)
            {
                case importTargetType.AddressList:
                    // Item 0 of the address-list mode combo box means insert; anything else is
                    // passed on as false.
                    StartImportToAddressList(comboBoxImportTypeAL.SelectedIndex == 0);
                    break;
                default:
                    // Moves to the final page, repaints it, and runs the block-list import on this
                    // thread; item 0 again means insert, any other item deletes.
                    NextStep();

                    TabControlImportWizard.Refresh();
                    ImportBL(comboBoxImportTypeBL.SelectedIndex == 0);
                    break;
            }
        }

        /// <summary>
        /// Copies each checked list into a table with the same schema and, if at least one is
        /// checked, moves to the final page and runs ImportAL. Each checked list overwrites the
        /// parent form's selected list GUIN, so the last checked one is selected afterwards.
        /// </summary>
        private void StartImportToAddressList(bool insertMode)
        {
            dataGridViewSubscriberList.EndEdit();
            DataTable dtSubscribeListSelRows = dtSubscribeList.Clone();

            FormAddress formAddress = I_FormUtils.ThisFormParentForm(this) as FormAddress;

            foreach (DataRow dr in dtSubscribeList.Rows)
            {
                // The grid's EndEdit leaves a tick in its current row as the row's proposed value,
                // which ImportRow does not copy; ending the row's edit keeps it.
                dr.EndEdit();
                // DBNull means the box was never ticked.
                if (dr["SubsL_Select"] != DBNull.Value && Convert.ToBoolean(dr["SubsL_Select"]))
                {
                    formAddress.selectedSubscriberListGuin = C_Functions.GetFieldValueLong(dr, "SubsL_Guin");
                    I_FormUtils.lastStateAddressListType = C_DataModulSubscriber.SubscribersViewType.SubscribedAddresses;
                    dtSubscribeListSelRows.ImportRow(dr);
                }
            }

            if (dtSubscribeListSelRows.Rows.Count == 0)
            {
                I_MessageBox.Show(this, Properties.Resources.Import_YouMustChooseSubsList);
                return;
            }

            // Moves to the final page; DoEvents lets it paint before the import takes over the
            // thread.
            NextStep();

            Application.DoEvents();

            ImportAL(dtSubscribeListSelRows, insertMode);
        }

        /// <summary>
        /// Loads every source row and reads the paired address column. Each cell is reduced to an
        /// email address or, failing that, a domain; only ASCII results go on. Insert mode adds a
        /// row; any other mode deletes rows with that address. Per-row errors are skipped; the
        /// count is shown and the form closes.
        /// </summary>
        private void ImportBL(Boolean insertMode)
        {
            int iValidCount = 0;
            try
            {
                string cellText = "";
                DataTable dataTableSource = LoadTableFromSource(-1);
                if (dataTableSource == null)
                {
                    return;
                }
                _log = new C_Log(Program.DataModul);
                int impCount = 0;
                int validCount = 0;
                string blockAddress = "";
                string blockYesNo = "0";
                // A missing Block_Address pair throws here; the outer catch takes it, and the
                // method still shows the message with 0 and closes.
                int addressColumn = int.Parse(htFieldsPair["Block_Address"].ToString());
                progressBarImport.Maximum = dataTableSource.Rows.Count;
                progressBarImport.Value = 0;
                progressBarImport.Visible = true;

                using (var command = Program.DataModul.DbConnection.CreateCommand())
                {
                    // One command is reused for every row; it opens the connection only if it is
                    // closed.
                    if (command.Connection.State == ConnectionState.Closed)
                    {
                        command.Connection.Open();
                    }

                    foreach (DataRow dataRow in dataTableSource.Rows)
                    {
                        impCount++;

                        try
                        {
                            cellText = dataRow[addressColumn].ToString().Trim();

                            try
                            {
                                // A full email is stored as its lower-case address.
                                blockAddress = (C_Functions.MailAddress(cellText)).Address.ToLower();
                            }
                            catch (Exception)
                            {
                                //není address ale jsou to data domeny?
                                try
                                {
                                    // Not an email: the text is tried as a domain by parsing "x@"
                                    // + text and taking the host; "Example.COM" becomes
                                    // "example.com". If both fail, the result is empty and the row
                                    // is skipped.
                                    blockAddress = (C_Functions.MailAddress("x@" + cellText)).Host.ToLower();
                                }
                                catch
                                {
                                    blockAddress = "";
                                }
                            }

                            blockAddress = blockAddress.ToLower();

                            if (!I_Functions.StringContainsNonAsciiChar(blockAddress))
                            {
                                if (insertMode)
                                {
                                    // Result 2 is stored with Block_Domain 1; every other result
                                    // is stored with 0.
                                    int validateBlockAddress = I_Functions.ValidateBlockAddress(blockAddress);

                                    switch (validateBlockAddress)
                                    {
                                        case 2:
                                            blockYesNo = "1";
                                            break;
                                        default:
                                            blockYesNo = "0";
                                            break;
                                    }

                                    if (!string.IsNullOrEmpty(blockAddress))
                                    {
                                        validCount++;
                                        command.Parameters.Clear();
                                        // The GUIN goes into the SQL text; the address is passed
                                        // as a parameter.
                                        command.CommandText = "INSERT INTO Table_BlockList (Block_Guin, Block_Address,Block_Domain) VALUES ('" + C_Functions.GetRandomId().ToString() + "', @Block_Address," + blockYesNo + ")";
                                        AddCommandParameter(command, "@Block_Address", blockAddress);
                                        command.ExecuteNonQuery();
                                        iValidCount++;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(blockAddress))
                                    {
                                        validCount++;
                                        command.Parameters.Clear();
                                        // Delete mode removes every block-list row with exactly
                                        // this address.
                                        command.CommandText = "DELETE FROM Table_BlockList WHERE Block_Address = @Block_Address ";
                                        AddCommandParameter(command, "@Block_Address", blockAddress);
                                        command.ExecuteNonQuery();
                                        iValidCount++;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            //Not Block address record
                        }
                        progressBarImport.Value = impCount;
                        Application.DoEvents();
                    }
                }
            }
            catch (Exception)
            {
                //OK
            }
            finally
            {
                ShowEnd();
            }
            // The count is the number of commands run, not the number of rows they changed.
            I_MessageBox.Show(this, String.Format(I_Functions.getResourceString("Import_IsCompleted"), iValidCount));
            I_FormUtils.CloseForm(this);
        }
        #endregion


        private void txtFileToImport_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4)
            {
                this.BrowseFile();
            }
        }

        /// <summary>
        /// Typing a path re-runs the file name setter on each change, so detection runs as the text
        /// is typed.
        /// </summary>
        private void txtFileToImport_TextChanged_1(object sender, EventArgs e)
        {
            ImpSetting_LastFileName = txtFileToImport.Text;
            SetNavigationButtonsState();
        }

        private void TabControlCSVWizard_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetNavigationButtonsState();
        }

        private void dataGridPairDatabase_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Focus on a read-only cell is moved on with a Tab key, so the caret lands on the
            // editable combo box column.
            if (dataGridPairDatabase.CurrentRow.Cells[e.ColumnIndex].ReadOnly)
                SendKeys.Send("{tab}");
        }

        private void dataGridPairDatabase_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            if (e.ColumnIndex != 1)
                return;
            // Column 1 is the source choice; one click starts editing and opens the list. A click
            // on the header row (index -1) is ignored.
            dataGridPairDatabase.BeginEdit(true);
            ((ComboBox)dataGridPairDatabase.EditingControl).DroppedDown = true;
        }

        private void dataGridPairDatabase_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The none item is stored as "", so SaveHashTableFieldsPair finds no index and drops
            // the pair.
            if (e.ColumnIndex == 1 && e.RowIndex > 0 && dataGridPairDatabase.CurrentRow.Cells[e.ColumnIndex].Value.ToString() == Properties.Resources.Import_NoneField)
                dataGridPairDatabase.CurrentRow.Cells[e.ColumnIndex].Value = "";
        }

        private void FormImport_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While an import is running, a close is allowed only after Yes; any other answer
            // cancels it. After a close, FormClosed cancels the running import.
            if (ImportIsBusy && I_MessageBox.Show(this, Properties.Resources.CancelImport, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            // Temp CSV files are removed on every close that goes ahead.
            RemoveTempCSVFiles();
        }


        #region StructureName
        String StructureNameAktual
        {
            get { return _StructureNameAktual; }
            set
            {
                _StructureNameAktual = value;
                // Only in Browse does a new name load its stored settings; in Append and Edit the
                // screen values are kept so they can be saved under the new name.
                if (StructureNameState == StructureNameStateType.Browse)
                    LoadSetting_ForActual_StructureName();
                //Nastavit comboBox na akutualni hodnotu, kdyz je neexistuje tak nastaví pokud je alespon jedna polozka v comboBoxStructName
                int selectedIndex = StructureNameList.IndexOf(StructureNameAktual);
                // A name not in the list selects the first item when there is one. Changing the
                // index raises comboBoxStructName_SelectedIndexChanged, which sets this property
                // again from the combo box text while in Browse.
                if (selectedIndex == -1 && StructureNameList.Count > 0)
                    comboBoxStructName.SelectedIndex = 0;
                else
                    comboBoxStructName.SelectedIndex = selectedIndex;

            }

        }

        StructureNameStateType StructureNameState
        {
            get { return _StructureNameState; }
            set
            {
                _StructureNameState = value;
                // Browse shows the combo box and the Add, Edit and Remove buttons, clears the name
                // box and focuses the file box. Every other state shows the name box with Post and
                // Cancel and puts the caret after its text; Edit pre-fills it with the current
                // name.
                switch (value)
                {
                    case StructureNameStateType.Browse:
                        buttonStructNameAdd.Visible = true;
                        buttonStructNameEdit.Visible = true;
                        buttonStructNameRemove.Visible = true;
                        comboBoxStructName.Visible = true;

                        buttonStructNameCancel.Visible = false;
                        buttonStructNamePost.Visible = false;
                        textBoxStructName.Visible = false;
                        txtFileToImport.Focus();
                        textBoxStructName.Text = "";
                        break;
                    default:
                        buttonStructNameAdd.Visible = false;
                        buttonStructNameEdit.Visible = false;
                        buttonStructNameRemove.Visible = false;
                        comboBoxStructName.Visible = false;

                        buttonStructNameCancel.Visible = true;
                        buttonStructNamePost.Visible = true;
                        textBoxStructName.Visible = true;
                        textBoxStructName.Focus();
                        textBoxStructName.Select(textBoxStructName.Text.Length, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Reading names from the database ends in Browse with the chosen structure's settings
        /// loaded.
        /// </summary>
        void LoadStructures()
        {
            StructureName_LoadAllNamesFromDB();
            StructureNameState = StructureNameStateType.Browse;
        }

        void LoadSubscribeList()
        {
            dataGridViewSubscriberList.AutoGenerateColumns = false;
            dtSubscribeList = new DataTable();
            C_DataModulSubscriber.SubscribeListForImportFill(dtSubscribeList);
            dataGridViewSubscriberList.DataSource = dtSubscribeList;

            // With exactly one list not yet ticked, it is ticked, so a single list needs no click.
            if (dtSubscribeList.Rows.Count == 1 && dtSubscribeList.Rows[0]["SubsL_Select"] == DBNull.Value)
                dtSubscribeList.Rows[0]["SubsL_Select"] = true;
        }

        private void StructureName_LoadAllNamesFromDB()
        {
            // LoadSettings keeps the setter and the combo box change event from loading settings
            // while the names are being filled.
            StructureNameState = StructureNameStateType.LoadSettings;
            DataTable loadedSettings = new DataTable();

            // Each saved structure writes its source type under prefix+"_SourceType", so that
            // group's value names are the list of structures for this target.
            Program.DataModul.Fill(loadedSettings, "SELECT Set_Name FROM Table_Setting WHERE Set_GroupName = '" + _importTargetPrefix + _importSourceType + "' ORDER BY Set_Name");

            StructureNameList.Clear();
            foreach (DataRow row in loadedSettings.Rows)
            {
                StructureNameList.Add(row["Set_Name"].ToString());
            }
            String lastImportName = Program.Options.Settings.GetValue(_importTargetPrefix, _importLastUseImportName);
            comboBoxStructName.DataSource = StructureNameList;

            if (StructureNameList.Count == 0)
            {
                // With no saved structure, the default name is added so there is always one to
                // work with.
                StructureName_CreateDefault_ForActual();
            }
            else
            {
                StructureNameAktual = lastImportName;
            }
            StructureNameState = StructureNameStateType.Browse;
            // Loads the settings explicitly, since they were not loaded while the state was
            // LoadSettings.
            LoadSetting_ForActual_StructureName();
        }

        void StructureName_Append()
        {
            StructureNameState = StructureNameStateType.Append;
        }

        void StructureName_Edit()
        {
            textBoxStructName.Text = StructureNameAktual;
            StructureNameState = StructureNameStateType.Edit;
        }

        void StructureName_Remove()
        {
            RemoveStructureFromDB(StructureNameAktual);
            StructureNameList.Remove(StructureNameAktual);
            StructureNameList.Sort();
            // Rebinding after the list change refreshes the combo box; the first remaining name,
            // or the default, then becomes current.
            comboBoxStructName.DataSource = null;
            comboBoxStructName.DataSource = StructureNameList;
            StructureName_ChoiceFirst_ForActual();
        }

        private void RemoveStructureFromDB(String StructureNameForDelete)
        {
            // Five stored values are deleted; the sheet name and header flag live inside the
            // file-setting XML, so they go with it.
            Program.Options.Settings.DeleteValue(_importTargetPrefix + _importSourceType, StructureNameForDelete);
            Program.Options.Settings.DeleteValue(_importTargetPrefix + _importConnectionString, StructureNameForDelete);
            Program.Options.Settings.DeleteValue(_importTargetPrefix + _importFileDatabaseSetting, StructureNameForDelete);
            Program.Options.Settings.DeleteValue(_importTargetPrefix + _importFieldPair, StructureNameForDelete);
            Program.Options.Settings.DeleteValue(_importTargetPrefix + _importSQLSelect, StructureNameForDelete);

        }

        private bool StructureName_Post()
        {
            if (textBoxStructName.Text == "")
            {
                I_MessageBox.Show(this, Properties.Resources.Import_NameIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Names longer than 80 characters are cut to 80.
            if (textBoxStructName.Text.Length > 80)
            {
                textBoxStructName.Text = textBoxStructName.Text.Substring(0, 80);
            }

            // Only a new name must be unique; Edit may keep its own name, since the old entry is
            // removed before the new one is added.
            if (StructureNameState == StructureNameStateType.Append && StructureNameList.IndexOf(textBoxStructName.Text) >= 0)
            {
                I_MessageBox.Show(this, Properties.Resources.Import_StructureNameExists, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            String oldFieldsPair = null;
            // A rename reads the old pairs first, removes the old name and its settings, then
            // restores the pairs under the new name after saving.
            if (StructureNameState == StructureNameStateType.Edit)
            {
                try
                {
                    oldFieldsPair = Program.Options.Settings.GetValue(_importTargetPrefix + _importFieldPair, StructureNameAktual);
                }
                catch { }
                StructureNameList.Remove(StructureNameAktual);
                RemoveStructureFromDB(StructureNameAktual);
            }
            StructureNameList.Add(textBoxStructName.Text);
            StructureNameList.Sort();
            comboBoxStructName.DataSource = null;
            comboBoxStructName.DataSource = StructureNameList;
            // The state is still Append or Edit here, so the setter does not load settings; the
            // current screen values are what gets saved next.
            StructureNameAktual = textBoxStructName.Text;



            // Pairs are not taken from the grid here, so posting a name works before any pairing
            // exists.
            SaveSetting_ForActualStructureName(false);
            if (oldFieldsPair != null)
                Program.Options.Settings.SetValue(_importTargetPrefix + _importFieldPair, StructureNameAktual, oldFieldsPair);
            StructureNameState = StructureNameStateType.Browse;
            return true;
        }


        void StructureName_Cancel()
        {
            StructureNameState = StructureNameStateType.Browse;
        }

        void StructureName_Change()
        {
            // Ignored outside Browse, so combo box changes during add, edit or load do not switch
            // structures.
            if (StructureNameState != StructureNameStateType.Browse) return;
            StructureNameAktual = comboBoxStructName.Text;
        }
        #endregion
        #region Settings store and load
        //Load settings for local database
        private void LoadSetting_ForActual_StructureName()
        {
            try
            {
                // A missing or unknown stored value makes Enum.Parse throw, and the source falls
                // back to a file.
                ImportSource = (importSourceType)Enum.Parse(typeof(importSourceType), Program.Options.Settings.GetValue(_importTargetPrefix + _importSourceType, StructureNameAktual));
            }
            catch
            {
                ImportSource = importSourceType.FileDatabase;
            }

            try
            {
                // Set after ImportSource on purpose: the connection string setter parses the
                // string according to the source type.
                ImpSetting_ConnectionString = Program.Options.Settings.GetValue(_importTargetPrefix + _importConnectionString, StructureNameAktual);
            }
            catch
            {
                ImpSetting_ConnectionString = "";
            }

            try
            {
                SqlServerQuery = Program.Options.Settings.GetValue(_importTargetPrefix + _importSQLSelect, StructureNameAktual);
            }
            catch
            {
                SqlServerQuery = "";
            }

            try
            {
                // A missing value becomes "", which fails to parse in LoadLocalDBSettingToXML and
                // so clears the pairs there; the pairs are read again below.
                String xmlLocalDB = Program.Options.Settings.GetValue(_importTargetPrefix + _importFileDatabaseSetting, StructureNameAktual);
                if (xmlLocalDB == null) xmlLocalDB = "";
                LoadLocalDBSettingToXML(xmlLocalDB);
            }
            catch
            {
                //OK
            }

            try
            {
                // Field pairs are only stored here; they reach the grid later when
                // PreparePairFields calls LoadHashTableFieldsPair.
                impSetting_FieldsPair = Program.Options.Settings.GetValue(_importTargetPrefix + _importFieldPair, StructureNameAktual);
            }
            catch
            {
                impSetting_FieldsPair = "";
            }
        }

        private void LoadLocalDBSettingToXML(string XMLString)
        {
            try
            {
                // Reads the fragment written by SaveLocalDBSettingToXML; DataSet turns the ROW
                // element's attributes into one table with one row.
                System.IO.StringReader a = new System.IO.StringReader(XMLString);
                System.Data.DataSet ds = new System.Data.DataSet();
                ds.ReadXml(a);
                // Anything other than one table with one row leaves the current screen values
                // unchanged.
                if (ds != null && ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 1)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // The file name setter runs first, detecting encoding and delimiter, before
                    // the stored values below override them.
                    ImpSetting_LastFileName = C_Functions.GetFieldValueString(dr, "LastFileName");
                    impSetting_LocalFileIndexFileType = C_Functions.GetFieldValueInteger(dr, "FTypeIndex");
                    impSetting_CSVDelimiter = C_Functions.GetFieldValueString(dr, "ImportCSVDelimite");
                    textBoxXLSSheet.Text = C_Functions.GetFieldValueString(dr, _importXLSSheetName);
                    checkBoxXLSSheetColumn.Checked = C_Functions.GetFieldValueString(dr, _importXLSSheetColumnName).ToLower() == "yes";
                    // An empty stored sheet name shows as "Sheet1", the same default the XLS
                    // loader uses.
                    if (string.IsNullOrEmpty(textBoxXLSSheet.Text)) textBoxXLSSheet.Text = "Sheet1";
                    

                    txtSeparatorOtherChar.Text = "";
                    //Separator
                    if (impSetting_CSVDelimiter == "Delimited(;)")
                        rdbSemicolon.Checked = true;
                    else if (impSetting_CSVDelimiter == "CSVDelimited")
                        rdbComma.Checked = true;
                    else if (impSetting_CSVDelimiter == "TabDelimited")
                        rdbTab.Checked = true;
                    else if (impSetting_CSVDelimiter.IndexOf("Delimited(") == 0)
                    {
                        rdbSeparatorOther.Checked = true;
                        // The character inside "Delimited(x)" sits at index 10; "Delimited(|)"
                        // gives "|".
                        txtSeparatorOtherChar.Text = impSetting_CSVDelimiter[10].ToString();
                    }
                    else
                    {
                        //default delimiter when unknown saved setting
                        impSetting_CSVDelimiter = "Delimited(;)";
                        rdbSemicolon.Checked = true;
                    }
                    impSetting_CSVEncoding = C_Functions.GetFieldValueString(dr, "ImportCSVEncoding");

                    try
                    {
                        var code = _impEncoding.CodePage;
                        // Only a numeric stored value changes the encoding; anything else keeps
                        // _impEncoding, and the combo box is set to it either way.
                        if (!string.IsNullOrEmpty(impSetting_CSVEncoding) && int.TryParse(impSetting_CSVEncoding, out code))
                        {
                            var encoding = Encoding.GetEncoding(code);
                            var detectEncoding = C_Csv.DetectEncoding(_impSetting_LastFileName, encoding);
                            _impEncoding = Encoding.GetEncoding(code);
                        }
                        comboBoxEncoding.SelectedValue = _impEncoding.CodePage;
                    }
                    catch { }


                    // Only the names "UTF8", "Unicode" and "OEM" pick their radio buttons; a code
                    // page number falls through to ANSI.
                    if (impSetting_CSVEncoding == "UTF8")
                        rdbUTF8.Checked = true;
                    else if (impSetting_CSVEncoding == "Unicode")
                        rdbUnicode.Checked = true;
                    else if (impSetting_CSVEncoding == "OEM")
                        rdbOEM.Checked = true;
                    else
                        rdbAnsi.Checked = true;
                }
            }
            catch
            {
                // Any parse failure clears the pair string, so a broken settings fragment starts
                // with no pairs.
                impSetting_FieldsPair = "";
            }
        }

        private Boolean SaveSetting_ForActualStructureName(Boolean SaveFieldsPair)
        {
            if (SaveFieldsPair)
            {
                // When asked to, pairs are rebuilt from the grid; with none made it refuses, and
                // NextStep stays on the pairing page.
                if (SaveHashTableFieldsPair() == "")
                {
                    I_MessageBox.Show(this, Properties.Resources.Import_YouMustCreatePairsOfFields);
                    return false;
                }
                else
                {
                    Program.Options.Settings.SetValue(_importTargetPrefix + _importFieldPair, StructureNameAktual, impSetting_FieldsPair);
                }
            }

            // Remembers this structure as the last used one for the target, so the next open
            // selects it.
            Program.Options.Settings.SetValue(_importTargetPrefix, _importLastUseImportName, StructureNameAktual);
            Program.Options.Settings.SetValue(_importTargetPrefix + _importSourceType, StructureNameAktual, ImportSource.ToString());
            // Only the settings of the active source type are kept; the other type's values are
            // written empty.
            if (ImportSource == importSourceType.FileDatabase)
            {
                Program.Options.Settings.SetValue(_importTargetPrefix + _importFileDatabaseSetting, StructureNameAktual, SaveLocalDBSettingToXML());
                Program.Options.Settings.SetValue(_importTargetPrefix + _importConnectionString, StructureNameAktual, "");
                Program.Options.Settings.SetValue(_importTargetPrefix + _importSQLSelect, StructureNameAktual, "");
            }
            else
            {
                Program.Options.Settings.SetValue(_importTargetPrefix + _importFileDatabaseSetting, StructureNameAktual, "");
                Program.Options.Settings.SetValue(_importTargetPrefix + _importConnectionString, StructureNameAktual, ImpSetting_ConnectionString);
                Program.Options.Settings.SetValue(_importTargetPrefix + _importSQLSelect, StructureNameAktual, SqlServerQuery);
            }
            return true;
        }

        private string SaveLocalDBSettingToXML()
        {
            // Builds a one-row XML fragment whose attributes hold the file settings, for example
            // <DATASET><ROW FTypeIndex="1" ... _XLSColumnName="no"  /></DATASET>. HtmlEncode
            // escapes quotes and ampersands so values stay inside their attributes.
            string retv = "<DATASET><ROW ";
            string strSp = " ";
            retv = retv + "FTypeIndex=\"" + System.Web.HttpUtility.HtmlEncode(impSetting_LocalFileIndexFileType.ToString()) + "\"" + strSp;
            retv = retv + "LastFileName=\"" + System.Web.HttpUtility.HtmlEncode(_impSetting_LastFileName) + "\"" + strSp;
            retv = retv + "ImportCSVDelimite=\"" + System.Web.HttpUtility.HtmlEncode(impSetting_CSVDelimiter) + "\"" + strSp;
            retv = retv + "ImportCSVEncoding=\"" + System.Web.HttpUtility.HtmlEncode(impSetting_CSVEncoding) + "\"" + strSp;
            retv = retv + _importXLSSheetName + "=\"" + System.Web.HttpUtility.HtmlEncode(textBoxXLSSheet.Text) + "\"" + strSp;
            if(checkBoxXLSSheetColumn.Checked)
            {
                retv = retv + _importXLSSheetColumnName+ "=\"yes\"" + strSp;
            }
            else
            {
                retv = retv + _importXLSSheetColumnName + "=\"no\"" + strSp;
            }
            // The header flag is written as "yes" or "no", which the loader compares in lower
            // case.
            retv += " /></DATASET>";
            return retv;
        }

        void StructureName_ChoiceFirst_ForActual()
        {
            // Picks the first name, or creates the default when the list is empty.
            if (StructureNameList.Count > 0)
            {
                StructureNameAktual = StructureNameList[0].ToString();
            }
            else
            {
                StructureName_CreateDefault_ForActual();
            }
        }

        void StructureName_CreateDefault_ForActual()
        {
            // The default name is added to the list and rebound, so the setter finds it and
            // selects it.
            StructureNameList.Add(Properties.Resources.Import_DefaultImportName);
            comboBoxStructName.DataSource = null;
            comboBoxStructName.DataSource = StructureNameList;
            StructureNameAktual = Properties.Resources.Import_DefaultImportName;
        }

        #endregion

        private void buttonStructNameAdd_Click(object sender, EventArgs e)
        {
            StructureName_Append();
        }

        private void buttonStructNameEdit_Click(object sender, EventArgs e)
        {
            StructureName_Edit();
        }

        private void buttonStructNameRemove_Click(object sender, EventArgs e)
        {
            StructureName_Remove();
        }

        private void buttonStructNamePost_Click(object sender, EventArgs e)
        {
            StructureName_Post();
        }

        private void buttonStructNameCancel_Click(object sender, EventArgs e)
        {
            StructureName_Cancel();
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
        }

        private void comboBoxStructName_SelectedIndexChanged(object sender, EventArgs e)
        {
            StructureName_Change();
        }

        private void rdbSeparatorOther_CheckedChanged(object sender, EventArgs e)
        {
            txtSeparatorOtherChar.Enabled = rdbSeparatorOther.Checked;
        }

        private void buttonNewSubscribeList_Click(object sender, EventArgs e)
        {
            try
            {
                // Lets the main form prepare a new list record before the edit form opens; a
                // failure is shown and the form still opens.
                Program.FormMain.bindingSourceSubscriberList_AddingNew(Program.FormMain.bindingSourceSubscriberList, new AddingNewEventArgs());
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }

            // Opened with this form as parent; when it returns, FormImport_ReturnFromChildForm
            // reloads the lists so the new one can be ticked.
            I_FormUtils.ShowForm(formTypeIndex.AddressListEdit, formOpenState.Insert, this);
        }

        private void FormImport_ReturnFromChildForm(I_Form form)
        {
            LoadSubscribeList();
        }

        private void dataGridViewSubscriberList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void progressBarImport_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The SQL Server connection button. For the listed application types it shows the
        /// limitations form; otherwise the login dialog's connection string is taken on OK, and the
        /// setter shows server and database.
        /// </summary>
        private void button1_Click_2(object sender, EventArgs e)
        {
            var type = C_Data.ApplicationType;

            switch (type)
            {
                case C_Data.ApplicationTypeEnum.Sender:
                case C_Data.ApplicationTypeEnum.SenderXM:
                case C_Data.ApplicationTypeEnum.WithoutSim:
                case C_Data.ApplicationTypeEnum.SenderReseller:
                    var limitationsForm = new FormLimitations();
                    limitationsForm.ShowDialog(this);
                    break;
                default:
                    FormLoginMsSql frm = new FormLoginMsSql();
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        ImpSetting_ConnectionString = frm.ConnectionString;
                    }
                    break;
            }
        }

        private void groupBoxImportType_Enter(object sender, EventArgs e)
        {

        }

        private void comboBoxImportSourceType_SelectedValueChanged(object sender, EventArgs e)
        {
            // The combo box index is cast straight to the enum, relying on the same item order.
            ImportSource = (importSourceType)comboBoxImportSourceType.SelectedIndex;
        }

        private void FormImport_Resize(object sender, EventArgs e)
        {
            // Keeps the progress bar centred horizontally when the form is resized.
            I_FormUtils.ControlHorizontalCenter(this, progressBarImport);
        }

        private void comboBoxSelectTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a table writes a full-table query; the box can then be edited by hand. A
            // null selection gives "SELECT * FROM ".
            textBoxSQLServerQuery.Text = "SELECT * FROM " + comboBoxSelectTable.SelectedItem?.ToString();
        }

        /// <summary>
        /// Fills the table combo box. SQL Server uses information_schema.tables; Firebird uses
        /// rdb$relations without views and system tables. Returns true only after a successful
        /// read, and false for any other source. Failures are shown and keep NextStep from moving
        /// on.
        /// </summary>
        private Boolean GetServerTableList()
        {
            Boolean result = false;
            try
            {

                comboBoxSelectTable.Items.Clear();
                comboBoxSelectTable.Text = Properties.Resources.Import_SelectSourceTable;

                DbConnection connection = null;

                switch (ImportSource)
                {
                    case importSourceType.MSSql:
                        connection = new SqlConnection(ImpSetting_ConnectionString);
                        using (SqlCommand command = new SqlCommand("SELECT TABLE_NAME FROM information_schema.tables ORDER BY TABLE_NAME", connection as SqlConnection))
                        {
                            // Open connection
                            try
                            {
                                    connection.Open();
                                    using (SqlDataReader reader = command.ExecuteReader())
                                    {
                                    while (reader.Read())
                                        {
                                            comboBoxSelectTable.Items.Add(reader[0]);
                                        }
                                    }
                                    result = true;
                            }
                            catch (SqlException ex)
                            {
                                C_Exception.ShowException(ex, true);
                            }
                            // Always close
                            finally
                            {
                                    if (connection != null) connection.Close();
                            }
                        }
                        break;

                    case importSourceType.Firebird:
                        String sql = @"select rdb$relation_name as TABLE_NAME
from rdb$relations
where rdb$view_blr is null 
and (rdb$system_flag is null or rdb$system_flag = 0)
Order By TABLE_NAME";
                        connection = new FbConnection(ImpSetting_ConnectionString);
                        // The Firebird connection opens outside the inner try, so a failure here
                        // is shown by the outer catch and the result stays false.
                        connection.Open();

                        using (DbCommand command = new FbCommand(sql, connection as FbConnection))
                        {
                            using (DbDataReader reader = command.ExecuteReader())
                            {
                            try
                            {
                                while (reader.Read())
                                {
                                    comboBoxSelectTable.Items.Add(reader[0]);
                                }
                                    result = true;
                            }
                            catch (SqlException e)
                            {
                                Console.WriteLine("Doslo k vyjimce : {0}", e);
                            }
                            finally
                            {
                                if (connection != null) connection.Close();
                            }
                        }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }

            return result;
        }

        private void labelSheetName_Click(object sender, EventArgs e)
        {

        }

        private void FormImport_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                // The parent form's type decides the target, and with it the settings prefix and
                // the page list.
                if (ParentI_Form is FormBlockList)
                {
                    ImportTarget = importTargetType.BlockList;
                }
                else
                {
                    ImportTarget = importTargetType.AddressList;
                }

                // The sheet panel is moved onto the CSV structure panel's place, since only one of
                // them shows for a given file type.
                panelXLSSheet.Location = panelCSVFileStructure.Location;

                // Loading structures also loads the chosen structure's settings, then the buttons
                // are set for the start page.
                LoadStructures();
                SetNavigationButtonsState();
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void textBoxXLSSheet_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a shown sheet name is required, as in NextStep: Mono validates hidden controls
            // too when the wizard closes.
            if (panelXLSSheet.Visible && string.IsNullOrEmpty(textBoxXLSSheet.Text))
            {
                errorProvider1.SetError(textBoxXLSSheet, Properties.Resources.XLSSheetNameIsRequired);
                e.Cancel = true;
            }
            else
            {
                errorProvider1.SetError(textBoxXLSSheet, "");
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            var type = C_Data.ApplicationType;

            switch (type)
            {
                case C_Data.ApplicationTypeEnum.Sender:
                case C_Data.ApplicationTypeEnum.SenderXM:
                case C_Data.ApplicationTypeEnum.WithoutSim:
                case C_Data.ApplicationTypeEnum.SenderReseller:
                    var limitationsForm = new FormLimitations();
                    limitationsForm.ShowDialog(this);
                    break;
                default:
                    FormLoginFirebird frm = new FormLoginFirebird();

                    try
                    {
                        frm.linkLabelCreateDatabase.Visible = false;
                        frm.ConnectionString = ImpSetting_ConnectionString;
                    }
                    catch
                    {
                        //OK
                    }

                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        ImpSetting_ConnectionString = frm.ConnectionString;
                    }
                    break;
            }
        }

        private void timerImportCircle_Tick(object sender, EventArgs e)
        {
            // Skipped once the form is disposed, because the worker can still report after
            // closing.
            if (!IsDisposed)
            {
                _circlePos++;
                // Steps 0..100 and wraps, driven by both the timer and the worker's progress
                // reports.
                if (_circlePos > 100) _circlePos = 0;
                progressBarCircle.Value = _circlePos;
                progressBarCircle.Update();
            }
        }

        private void backgroundWorkerCircle_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The worker thread takes the application's culture.
                Thread.CurrentThread.CurrentCulture = Application.CurrentCulture;
                Thread.CurrentThread.CurrentUICulture = Application.CurrentCulture;
            }
            catch { }

            // Reports every 500 ms so the busy bar steps on the UI thread; it stops when
            // CancelAsync is called or the form is disposed.
            while (!backgroundWorkerCircle.CancellationPending && !IsDisposed)
            {
                Thread.Sleep(500);
                backgroundWorkerCircle.ReportProgress(0);
                Application.DoEvents();
            }

            // Marks the run as cancelled when it ended for either of those reasons.
            if (backgroundWorkerCircle.CancellationPending | IsDisposed)
            {
                e.Cancel = true;
            }
        }

        private void backgroundWorkerCircle_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the thread that started the worker, so the progress bar can be updated
            // directly.
            timerImportCircle_Tick(sender, new EventArgs());

            if (IsDisposed)
            {
                backgroundWorkerCircle.CancelAsync();
            }
        }

        private void DataModulSubscriber_OnPositionChanged(object sender, C_DataModulSubscriber.PositionChangingArg e)
        {
            try
            {
                // Relations positions update _countRelations. UpdateDataStart swaps the bar for
                // the updating label, and UpdateDataEnd hides the label.
                switch (e.UpdatingMode)
                {
                    case C_DataModulSubscriber.UpdatingModeEnum.Relations:
                        _countRelations = e.Position;
                        break;
                    case C_DataModulSubscriber.UpdatingModeEnum.UpdateDataStart:
                        progressBarImport.Visible = false;
                        labelDatabaseUpdating.Visible = true;
                        break;
                    case C_DataModulSubscriber.UpdatingModeEnum.UpdateDataEnd:
                        labelDatabaseUpdating.Visible = false;
                        break;
                }


                // With 1000 rows (coefficient 30), 1000 imported plus 500 relations gives 50; a
                // value out of range throws and is ignored.
                progressBarImport.Value = (int)((_countImport + _countRelations) / _progressBarCoef);
            }
            catch { }

            Application.DoEvents();
        }

        private void backgroundWorkerUpdateDb_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        private void FormImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Sets the import's cancel flag, which the loops in ImportAL check.
            C_DataModulSubscriber.CancelImport();
        }

        private void backgroundWorkerSql_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignored until the constructor finishes; afterwards the selected code page
                // becomes the reading encoding and the stored setting.
                if(_enableChangeEncoding)
                {
                    _impEncoding = Encoding.GetEncoding((int)comboBoxEncoding.SelectedValue);
                    impSetting_CSVEncoding = _impEncoding.CodePage.ToString();
                }
            }
            catch { }
            // The preview is refreshed whether or not the encoding changed.
            ShowPreview();
        }

        private void ShowPreview()
        {
            try
            {
                string preview = null;

                try
                {
                    if (!String.IsNullOrEmpty(_impSetting_LastFileName))
                    {
                        // Shows the first 5 lines in the current encoding; with no file name, or
                        // on a read error, the preview is cleared.
                        preview = C_Csv.ReadTextLines(_impSetting_LastFileName, Encoding.GetEncoding(_impEncoding.CodePage), 5);
                    }
                }
                catch { }

                textBoxPreview.Text = preview;
            }
            catch { }
        }

        private void comboBoxImportSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void comboBoxDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (comboBoxDelimiter.SelectedItem != null)
                {
                    // Items are dictionary entries from the constructor's BindingSource, so the
                    // selection is a KeyValuePair.
                    var delimiter = (KeyValuePair<string, string>)comboBoxDelimiter.SelectedItem;
                    _currentDelimiter = delimiter.Value;
                    // A null value marks the Other entry, which shows the free-text delimiter box
                    // and takes its text.
                    textBoxDelimiter.Visible = _currentDelimiter == null;
                    labelOtherDelimiter.Visible = textBoxDelimiter.Visible;
                    if(_currentDelimiter == null)
                        CurrentDelimiter = textBoxDelimiter.Text;
                }
            }
            catch
            {
            }
        }

        private void textBoxDelimiter_TextChanged(object sender, EventArgs e)
        {
            // Empty text falls back to a comma, so parsing always gets a delimiter.
            if (!string.IsNullOrEmpty(textBoxDelimiter.Text))
                CurrentDelimiter = textBoxDelimiter.Text;
            else
                CurrentDelimiter = ",";
        }
    }
}

/*
 * Shows the rows of Table_Log in a paged, sortable grid, optionally limited to a date range, and
 * lets the user delete all of them. Sort changes, page changes, resizes, returns from child forms
 * and the filter Apply and Cancel buttons all end in LoadData. LoadData builds a database-specific
 * query from the navigator's page window and the grid's sort string, refills the shared tableLog
 * and refreshes the total count. Both the page query and the count query take their WHERE clause
 * from GetLogSqlWhere, which reads _Filtered, so the count agrees with the rows being paged.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;
using ZENDELOR_Projects = TalsaNix;
using System.Drawing;
using TalsaNix.Properties;

namespace TalsaNix
{
    public partial class FormLog : I_Form
    {
        /// <summary>
        /// The same table is cleared and refilled on every load, so the binding source and the
        /// message text box binding stay attached to one object.
        /// </summary>
        private DataTable tableLog;

        /// <summary>
        /// Changed through the Filtered property, so the filter panel and the Set button stay in
        /// step with it.
        /// </summary>
        private bool _Filtered = false;

        public FormLog()
        {
            InitializeComponent();

            I_FormUtils.SetColorLineOnControl(this, null);
            I_FormUtils.SetColorLineOnControl(this, panelFilter);

            tableLog = new DataTable("Table_Log");
            // The columns the grid and the message box bind are declared before the fill: Firebird
            // returns the names upper-case, and Mono matches them case-sensitively.
            tableLog.Columns.Add("Log_Date", typeof(DateTime));
            tableLog.Columns.Add("Log_Type", typeof(string));
            tableLog.Columns.Add("Log_Command", typeof(string));
            // Log_Message has no grid column; it reaches the user only through the text box
            // binding added in LoadData.
            tableLog.Columns.Add("Log_Message", typeof(string));
            tableLog.Columns.Add("Log_Data", typeof(string));
            dataGridViewLog.AutoGenerateColumns = false;
            this.bindingSourceLog.DataSource = tableLog;
            this.dataGridViewLog.DataSource = this.bindingSourceLog;
            this.dataGridViewLog.DataMember = null;

            C_Functions.SetDateTimeFormat(dateTimePickerFrom);
            C_Functions.SetDateTimeFormat(dateTimePickerTo);
            // Only the From picker gets a start value, the first day of the current month.
            dateTimePickerFrom.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }

        /// <summary>
        /// Setting this swaps the visible filter panel and Set button but does not reload anything.
        /// </summary>
        public bool Filtered
        {
            get { return _Filtered; }
            set 
            { 
                _Filtered = value; 
                panelFilter.Visible = value;
                buttonFilterSet.Visible = !value;
            }
        }

        private void buttonFilterSet_Click(object sender, EventArgs e)
        {
            // No reload happens here, but from now on any reload, even one caused by paging or
            // sorting, applies the current picker dates.
            Filtered = true;
        }

        private void buttonFilterApply_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void buttonFilterCancel_Click(object sender, EventArgs e)
        {
            // Clearing the flag first makes GetLogSqlWhere return an empty string, so the reload
            // counts and pages the whole table again.
            Filtered = false;
            LoadData();
        }

        private void dataGridViewBlockList_OnSortChange()
        {
            LoadData();
        }

        private void i_DBNavigator1_OnPageChange()
        {
            LoadData();
        }

        private void FormLog_ResizeEnd_IForm(I_Form form)
        {
            // Recomputes the rows per page from the grid's new size before reloading, so the page
            // window fits the visible rows.
            i_DBNavigator1.CalcRecordOnPage(dataGridViewLog);
            LoadData();
        }

        private void FormLog_ReturnFromChildForm(I_Form form)
        {
            i_DBNavigator1.CalcRecordOnPage(dataGridViewLog);
            LoadData();
        }

        private void FormLog_ShowFormFirst_IForm(I_Form form)
        {
            i_DBNavigator1.CalcRecordOnPage(dataGridViewLog);
            // CountInfo sets RecordTotalCount before PageLast runs, so the navigator has the total
            // when it jumps to the last page.
            CountInfo();
            i_DBNavigator1.CalcRecordOnPage(dataGridViewLog);
            i_DBNavigator1.PageLast(true);
            LoadData();

            // With the default ascending Log_Date sort, the last row on the last page is the
            // newest entry.
            dataGridViewLog.PositionLastRow();
            dataGridViewLog.Focus();
        }

        private void LoadData()
        {
            try
            {
                string sql = "";

                string sortColumnAndOrder = "";
                tableLog.Clear();
                // An empty sort string falls back to Log_Date; any other value is pasted into
                // ORDER BY as it stands.
                if (dataGridViewLog.I_SortColumnAndOrder == "")
                    sortColumnAndOrder = "Log_Date";
                else
                    sortColumnAndOrder = dataGridViewLog.I_SortColumnAndOrder;

                switch (C_Data.DatabaseType)
                {
                    case C_DataModul.DatabaseTypeEnum.MsSqlServer:
                        // ROW_NUMBER numbers the filtered rows in sort order, and the outer query
                        // keeps an inclusive range; a start of 21 and a max of 40 returns rows 21
                        // to 40.
                        sql = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + sortColumnAndOrder + ") AS RowNum,* " +
                            "FROM Table_Log " + GetLogSqlWhere() + ") AS S1 " +
                            "WHERE S1.RowNum >= " + i_DBNavigator1.StartRowNoOnCurrentPage.ToString() +
                            " AND S1.RowNum <= " + i_DBNavigator1.MaxRowNoOnCurrentPage.ToString() +
                            " ORDER BY " + sortColumnAndOrder;

                        break;
                    case C_DataModul.DatabaseTypeEnum.Firebird:

                        // FIRST takes the page size and SKIP takes the 1-based start row minus
                        // one, so a start of 21 with 20 rows per page gives FIRST 20 SKIP 20,
                        // which is rows 21 to 40. The two context columns keep a running row
                        // counter scoped to the transaction.
                        sql = @"SELECT first {2} Skip {3} rdb$get_context('USER_TRANSACTION', 'row#') as row_number,
rdb$set_context('USER_TRANSACTION', 'row#', coalesce(cast(rdb$get_context('USER_TRANSACTION', 'row#') as integer), 0) + 1) AS pom,
Table_log.* FROM Table_Log {0} Order By {1}";

                        sql = string.Format(sql, GetLogSqlWhere(), sortColumnAndOrder, i_DBNavigator1.RecordViewOnPage,
                            i_DBNavigator1.StartRowNoOnCurrentPage - 1);

                        break;
                    case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
                        break;
                }

                // Paging is already done in the SQL text. The count is refreshed after each load
                // so it follows deletions and filter changes.
                Program.DataModul.Fill(tableLog, sql, null, 0, Int32.MaxValue);
				CountInfo();
                // The binding is added only once, because binding Text a second time would throw.
                if (textBoxMessage.DataBindings.Count <= 0)
                    this.textBoxMessage.DataBindings.Add(new Binding("Text", bindingSourceLog, "Log_Message", false,
                                                          DataSourceUpdateMode.OnPropertyChanged));
            }
            catch (Exception ex)
            {
                // tableLog was already cleared, so after a failure the grid may show no rows.
                C_Exception.ShowException(ex, true);
            }
            dataGridViewLog.Focus();
        }

        private void CountInfo()
        {
            string sqlCount = "SELECT Count(*) FROM Table_Log " + GetLogSqlWhere();
            i_DBNavigator1.RecordTotalCount = (int) C_DataModul.GetRecCount(Program.DataModul.DbConnection, sqlCount);
            labelCount.Text = i_DBNavigator1.RecordTotalCount.ToString();
        }

        private string GetLogSqlWhere()
        {
            string sqlWhere = "";
            if (_Filtered)
            {
                // The upper bound is extended to 23:59:59, so every entry on the To day is
                // included.
                sqlWhere = " WHERE Log_Date >= '" + dateTimePickerFrom.Value.ToString("yyyy-MM-dd") + "' AND Log_Date <= '" +
                   dateTimePickerTo.Value.ToString("yyyy-MM-dd") + " 23:59:59' ";
            }
            return sqlWhere;
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            ClearLog();
        }

        private void ClearLog()
        {
            // Answering No leaves the table untouched and skips the reload.
            if (I_MessageBox.Show(Resources.YouReallyWantToDeleteAllRecords, "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) 
            {
                string sql = "DELETE FROM Table_Log";

                try
                {
                    C_DataModul.ExecuteNonQuery(Program.DataModul.DbConnection, sql, null);
                }
                catch (Exception e)
                {
                    // On failure a rollback is sent before the error is shown, and the log is
                    // reloaded either way.
                    C_DataModul.ExecuteNonQuery(Program.DataModul.DbConnection, "ROLLBACK TRANSACTION", null);
                    C_Exception.ShowException(e, true);
                }
                
                LoadData();
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            I_FormUtils.CloseForm(this);
        }

        private void dataGridViewLog_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            try
            {
                // The type is lower-cased, so any casing of the four known types matches. Other
                // types keep the row's current colour, and a null type throws into the empty
                // catch, so that row is not coloured.
                switch (dataGridViewLog.Rows[e.RowIndex].Cells["ColumnLogType"].Value.ToString().ToLower())
                {
                    case "error":
                        dataGridViewLog.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.PaleVioletRed;
                        break;
                    case "message":
                        dataGridViewLog.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.LightBlue;
                        break;
                    case "warning":
                        dataGridViewLog.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Yellow;
                        break;
                    case "break":
                        dataGridViewLog.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Silver;
                        break;
                }
                // The row header takes the same colour, so the whole row reads as one band.
                dataGridViewLog.Rows[e.RowIndex].HeaderCell.Style.BackColor = dataGridViewLog.Rows[e.RowIndex].DefaultCellStyle.BackColor;
            }
            catch
            {
            }
        }

        private void dataGridViewLog_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }

        private void dataGridViewLog_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }
    }
}

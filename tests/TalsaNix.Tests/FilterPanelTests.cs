/*
 * Drives a C_FilterPanel as a user would: it fills the rows' field, condition and value controls,
 * adds rows with their + buttons and reads the SQL back from the panel. ShowPanel makes a visible
 * panel over a two-column grid, SetRow fills one row and AddRow clicks + and returns the one new
 * row. The tests check SQL building in Firebird and MsSql mode, quoting, skipping of empty rows
 * and a round trip through the panel's XmlString.
 */
using System.Linq;
using System.Windows.Forms;
using UsFilterLib;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// The filter panel of the address book, the block list and the campaigns: the rows a user sets
    /// become the SQL condition that those windows apply.
    /// </summary>
    public class FilterPanelTests
    {
        /// <summary>
        /// The condition names are the panel's own item values; the SQL tells whether a row was
        /// taken, so a wrong name shows up in panel.Sql.
        /// </summary>
        private static void SetRow(C_FilterBoxRow row, string field, string condition, string value)
        {
            Global_FunLib.FindByValue(row.comboBoxFields, field);
            Global_FunLib.FindByValue(row.comboBoxCondition, condition);
            row.textBoxValue.Text = value;
        }

        // A shown panel over a grid with two bound columns, as FormAddress sets it up.
        private static C_FilterPanel ShowPanel(Form form, C_FilterBoxRow.TSqlMode mode)
        {
            DataGridView grid = new DataGridView();
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Email", DataPropertyName = "SUBS_EMAIL" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "City", DataPropertyName = "SUBS_CITY" });
            C_FilterPanel panel = new C_FilterPanel { EmptyConditionName = "undefined", SqlMode = mode, Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            form.Show();
            panel.DataGridView = grid;
            return panel;
        }

        private static C_FilterBoxRow AddRow(C_FilterPanel panel, C_FilterBoxRow after)
        {
            // Rows that existed before the click are recorded so the new row is the only one not
            // among them; Single fails if the click added no row or more than one.
            C_FilterBoxRow[] before = panel.Controls.OfType<C_FilterBoxRow>().ToArray();
            after.buttonAdd.PerformClick();
            return panel.Controls.OfType<C_FilterBoxRow>().Single(r => !before.Contains(r));
        }

        [Fact]
        public void RowsTheUserSetsBecomeTheSqlCondition()
        {
            using (Form form = new Form())
            {
                C_FilterPanel panel = ShowPanel(form, C_FilterBoxRow.TSqlMode.Firebird);
                // A new panel starts with one row at Controls[0]; the later rows come only from
                // AddRow.
                C_FilterBoxRow first = (C_FilterBoxRow)panel.Controls[0];
                SetRow(first, "SUBS_EMAIL", "ConditionContains", "o'neil");
                C_FilterBoxRow second = AddRow(panel, first);
                second.comboBoxOperator.SelectedItem = "OR";
                SetRow(second, "SUBS_CITY", "ConditionNotEqual", "Brno");
                C_FilterBoxRow third = AddRow(panel, second);
                SetRow(third, "SUBS_EMAIL", "ConditionNotContains", "spam");

                // The quote in o'neil is doubled, the second row brings its chosen OR, the third
                // row keeps the default AND, and a negated contains becomes NOT ... CONTAINING in
                // Firebird mode. No parentheses are added, so SQL gives AND precedence over OR.
                Assert.Equal("SUBS_EMAIL CONTAINING 'o''neil' OR SUBS_CITY <> 'Brno' AND NOT SUBS_EMAIL CONTAINING 'spam'", panel.Sql);
                Assert.True(second.Bottom <= third.Top, "an added row stands below the row whose + was clicked");

                // An empty value counts only with the "undefined" condition.
                SetRow(second, "SUBS_CITY", "ConditionEqual", "");
                SetRow(third, "SUBS_CITY", "ConditionUndefined", "");
                // The second row, with an equal condition and an empty value, is left out along
                // with its OR; the third row's undefined condition becomes IS NULL and joins with
                // AND.
                Assert.Equal("SUBS_EMAIL CONTAINING 'o''neil' AND SUBS_CITY IS NULL", panel.Sql);
            }
        }

        [Fact]
        public void SavedFilterGivesTheSameConditionWhenSendingAndWhenLoadedAgain()
        {
            using (Form form = new Form())
            {
                // In MsSql mode a contains condition becomes LIKE with % on both sides, and the <
                // in the value passes through unchanged.
                C_FilterPanel panel = ShowPanel(form, C_FilterBoxRow.TSqlMode.MsSql);
                C_FilterBoxRow first = (C_FilterBoxRow)panel.Controls[0];
                SetRow(first, "SUBS_EMAIL", "ConditionContains", "a<b");
                C_FilterBoxRow second = AddRow(panel, first);
                SetRow(second, "SUBS_CITY", "ConditionEqual", "Praha");
                // XmlString holds the rows as set; the same string is turned into SQL by a second
                // panel and loaded back into this one.
                string saved = panel.XmlString;

                // C_RunCampaign turns the campaign's saved filter into SQL over the SF. alias.
                Assert.Equal("SF.SUBS_EMAIL LIKE '%a<b%' AND SF.SUBS_CITY = 'Praha'",
                    new C_FilterPanel { FieldNamePrefix = "SF." }.GetSql(saved));

                // Loading replaces the rows, so exactly two rows remain, and the SQL comes out
                // without the SF. prefix because this panel has none.
                panel.XmlString = saved;
                Assert.Equal(2, panel.Controls.Count);
                Assert.Equal("SUBS_EMAIL LIKE '%a<b%' AND SUBS_CITY = 'Praha'", panel.Sql);
            }
        }
    }
}

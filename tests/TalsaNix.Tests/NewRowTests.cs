using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// A window's buttons under Mono (New, Delete, the import wizard's new address list), through FormMain's binding
    /// sources, to the saved rows, on an embedded Firebird database made as in DataTests.
    /// </summary>
    public class NewRowTests
    {
        [Fact]
        public void BlockList_New_SavesTheEntryWithItsKey()
        {
            InWindows("new", null, DialogResult.None, () =>
            {
                FormBlockList blockList = new FormBlockList();
                Click(blockList, "buttonNew");
                // The edit window opens inside the main window.
                Control edit = Program.FormMain.Controls.Find("FormBlockListEdit", true)[0];
                edit.Controls.Find("textBoxAddress", true)[0].Text = "spam@example.org";
                Click(edit, "buttonSave");

                DataTable saved = Program.DataModul.Fill(new DataTable(), "Select Block_GUIN, Block_Address From Table_BlockList");
                DataRow row = Assert.Single(saved.Rows.Cast<DataRow>());
                Assert.Equal("spam@example.org", row[1]);
                Assert.NotEqual(0L, Convert.ToInt64(row[0]));
            });
        }

        [Fact]
        public void Addresses_Delete_TakesTheRowOffTheGrid()
        {
            InWindows("delete", Properties.Resources.ConfirmationTitle, DialogResult.Yes, () =>
            {
                // The first start's sample list shows its three addresses; the first is deleted.
                Program.FormMain.Show();
                Click(Program.FormMain, "c_MetroButtonAddressList");
                Control address = Program.FormMain.Controls.Find("FormAddress", true)[0];
                DataGridView grid = (DataGridView)address.Controls.Find("dataGridViewSubscriber", true)[0];
                grid.CurrentCell = grid[1, 0];
                Click(address, "buttonDelete");

                Assert.Equal(new[] { "test2@newsletter.example", "test3@newsletter.example" }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((DataRowView)r.DataBoundItem)["Subs_Email"]));
                Assert.Equal(2, Convert.ToInt32(C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Select Count(*) From Table_Subscriber")));
            });
        }

        [Fact]
        public void ImportWizard_FirstImportIntoANewList_BindsItsSubscribers()
        {
            string csv = Path.Combine(Path.GetTempPath(), "talsanix-import-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(csv, "ann@example.org;Ann\nbob@example.org;Bob\nnot-an-address;Bad\ncarl@example.org;Carl\n");
            // The message at the end of the import has no caption.
            InWindows("import", "", DialogResult.OK, () =>
            {
                Program.FormMain.Show();
                Click(Program.FormMain, "c_MetroButtonAddressList");
                Click(Program.FormMain.Controls.Find("FormAddress", true)[0], "buttonImport");
                Form import = (Form)Program.FormMain.Controls.Find("FormImport", true)[0];
                import.Controls.Find("txtFileToImport", true)[0].Text = csv;
                Click(import, "buttonNext");
                // The address is paired with the file's first column.
                DataTable pairs = (DataTable)typeof(FormImport).GetField("dtPairFields", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(import);
                pairs.Select("FieldName = 'Subs_Email'")[0]["ImportedField"] = ((System.Collections.ArrayList)typeof(FormImport).GetField("arListImportFields", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(import))[0];
                Click(import, "buttonNext");
                Click(import, "buttonNext");
                Click(import, "buttonNewAddressList");
                Control edit = Program.FormMain.Controls.Find("FormAddressListEdit", true)[0];
                edit.Controls.Find("textBoxListName", true)[0].Text = "A list";
                Click(edit, "buttonSave");
                // The new list sorts first, in the grid's current row, and is ticked there as a click does.
                DataGridView lists = (DataGridView)import.Controls.Find("dataGridViewSubscriberList", true)[0];
                Assert.Equal("A list", lists[1, 0].Value);
                System.Drawing.Rectangle tick = lists.GetCellDisplayRectangle(0, 0, false);
                MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, tick.X + tick.Width / 2, tick.Y + tick.Height / 2, 0);
                foreach (string step in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                {
                    typeof(Control).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lists, new object[] { mouse });
                }
                Click(import, "buttonImportData");

                Assert.Equal(3, Convert.ToInt32(C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Select Count(*) From Table_SubscriberBind B Join Table_SubscriberList L On L.SubsL_GUIN = B.SubsB_SubscriberList_GUIN Where L.SubsL_Name = 'A list'")));
            });
            File.Delete(csv);
        }

        // An error box (the fault under Mono) would wait for a click: the window work runs on a thread of its own,
        // and the test fails when it does not end. Only the message box with the caption box is answered.
        internal static void InWindows(string name, string box, DialogResult answer, Action work)
        {
            FbConnectionStringBuilder connectionString = DataTests.NewDatabase(name);
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                // The workers' completions come to this thread, as in SendingTests.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new SendingTests.ThisThread());
                System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer { Interval = 200, Enabled = box != null };
                answering.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Text == box).ToList().ForEach(f => f.DialogResult = answer);
                try
                {
                    C_Data.ConnectionString = connectionString.ConnectionString;
                    Program.DataModul = new C_DataModul(connectionString.ConnectionString);
                    Program.DataModul.Open();
                    C_Options options = new C_Options { UserRights = new C_UserRights() };
                    options.UserRights.SetAdmin();
                    typeof(Program).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, options);
                    Program.FormMain = new FormMain();
                    Program.FormMain.BindData();
                    work();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    answering.Dispose();
                    Program.DataModul?.Close();
                    Program.DataModul = null;
                    Program.FormMain?.Dispose();
                    Program.FormMain = null;
                    // The main window's wait window, and the windows and list it showed, belong to this thread.
                    Program.FormWait?.Dispose();
                    Program.FormWait = null;
                    I_FormUtils.openFormsOrder.Clear();
                    I_FormUtils.lastViewAddressListGuin = 0;
                    typeof(Program).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "an error box is open: " + C_Exception.GetLastException());
            File.Delete(connectionString.Database);
            if (failure != null)
            {
                throw new Exception(failure.Message, failure);
            }
        }

        // The window's own button comes before a same-named one further in (FormAddress's filter panel has a buttonDelete).
        internal static void Click(Control form, string button)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Controls[button] ?? form.Controls.Find(button, true)[0], new object[] { EventArgs.Empty });
        }
    }
}

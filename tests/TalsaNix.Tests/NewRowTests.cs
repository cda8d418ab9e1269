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
    /// A window's New button under Mono, through FormMain's binding source and its AddingNew handler, to the
    /// saved row, on an embedded Firebird database made as in DataTests.
    /// </summary>
    public class NewRowTests
    {
        [Fact]
        public void BlockList_New_SavesTheEntryWithItsKey()
        {
            FbConnectionStringBuilder connectionString = DataTests.NewDatabase("new");
            Exception failure = null;
            // An error box (the fault under Mono) would wait for a click: the window work runs on a thread of its
            // own, and the test fails when it does not end.
            Thread thread = new Thread(() =>
            {
                try
                {
                    Program.DataModul = new C_DataModul(connectionString.ConnectionString);
                    Program.DataModul.Open();
                    C_Options options = new C_Options { UserRights = new C_UserRights() };
                    options.UserRights.SetAdmin();
                    typeof(Program).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, options);
                    Program.FormMain = new FormMain();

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
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    Program.DataModul?.Close();
                    Program.DataModul = null;
                    Program.FormMain = null;
                    typeof(Program).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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

        internal static void Click(Control form, string button)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Controls.Find(button, true)[0], new object[] { EventArgs.Empty });
        }
    }
}

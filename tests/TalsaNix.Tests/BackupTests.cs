/*
 * Tests C_DataModul's backup, restore and automatic backup, and the import wizard, each against a
 * throwaway embedded Firebird file from DataTests.NewDatabase. Each test writes subscribers
 * through AddSubscribers, does one operation and reads the tables back with plain SQL through
 * C_DataModul.ExecuteScalar. Tests that set the static Program.DataModul or Program's private
 * _options reset them in finally and delete every file they made, so later tests start from the
 * same empty global state.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// Backup and restore of the program's database, its automatic backup, and the import wizard reading the
    /// subscribers of a second database file, on embedded Firebird databases made as in DataTests.
    /// </summary>
    public class BackupTests
    {
        /// <summary>
        /// Puts every address into the list whose SubsL_GUIN the query returns first, so the
        /// database must already hold a subscriber list. Each address gets its own random id and
        /// new Guid, so adding one email twice still gives two distinct keys.
        /// </summary>
        private static void AddSubscribers(System.Data.Common.DbConnection connection, params string[] emails)
        {
            long list = Convert.ToInt64(C_DataModul.ExecuteScalar(connection, "Select First 1 SubsL_GUIN From Table_SubscriberList"));
            foreach (string email in emails)
            {
                new C_DataModulSubscriber(connection).AddSubscriberEmail(list, C_Functions.GetRandomId(), Guid.NewGuid(), email, connection);
            }
        }

        [Fact]
        public void BackupThenRestore_BringsADeletedSubscriberBack()
        {
            FbConnectionStringBuilder connectionString = DataTests.NewDatabase("backup");
            // The backup lies beside the database under the same name with .fbk, so the finally
            // block can delete both files by name.
            string backup = Path.ChangeExtension(connectionString.Database, ".fbk");
            try
            {
                Program.DataModul = new C_DataModul(connectionString.ConnectionString);
                Program.DataModul.Open();
                AddSubscribers(Program.DataModul.DbConnection, "kept@example.org");

                // The backup is taken while the subscriber exists; the delete after it empties the
                // table, so only the restore can bring the address back.
                C_DataModul.BackupDatabase(Program.DataModul.DbConnection, backup);
                C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Delete From Table_Subscriber");
                // A count of 0 proves the delete took effect, so the last assertion cannot pass on
                // rows that were never removed.
                Assert.Equal(0, Convert.ToInt32(C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Select Count(*) From Table_Subscriber")));

                // A return value of 0 means the restore succeeded, and the same connection object
                // must be open again afterwards, because the next query runs over it without
                // reopening it.
                Assert.Equal(0, C_DataModul.RestoreDatabase(Program.DataModul.DbConnection, backup, null, null));
                Assert.Equal(ConnectionState.Open, Program.DataModul.DbConnection.State);
                Assert.Equal("kept@example.org", C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Select Subs_Email From Table_Subscriber"));
            }
            finally
            {
                // Closes the connection before File.Delete so the database file is no longer held
                // open; the null-conditional covers a constructor or Open that threw before
                // DataModul was set.
                Program.DataModul?.Close();
                Program.DataModul = null;
                File.Delete(connectionString.Database);
                File.Delete(backup);
            }
        }

        [Fact]
        public void Restore_AfterASettingsWindowWasOpenedAndClosed_BringsTheSubscriberBack()
        {
            // A Guid in the file name keeps parallel or repeated runs from sharing one backup
            // file.
            string backup = Path.Combine(Path.GetTempPath(), "talsanix-settings-" + Guid.NewGuid().ToString("N") + ".fbk");
            // The restore's error box ("in use by another program") would wait for a click: NewRowTests' thread.
            NewRowTests.InWindows("backup", null, DialogResult.None, () =>
            {
                AddSubscribers(Program.DataModul.DbConnection, "kept@example.org");
                C_DataModul.BackupDatabase(Program.DataModul.DbConnection, backup);
                C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Delete From Table_Subscriber");

                // The main window's Settings button, then the window closed as its Cancel closes it.
                NewRowTests.Click(Program.FormMain, "c_MetroButtonSettings");
                // Controls.Find searches all descendants for a control named FormSetting, and [0]
                // throws if the Settings click made none, failing the test at this step.
                I_FormUtils.CloseForm((I_Form)Program.FormMain.Controls.Find("FormSetting", true)[0]);

                // The restore must still return 0 and bring the row back after the settings window
                // has been opened and closed on the same Program.DataModul connection.
                Assert.Equal(0, C_DataModul.RestoreDatabase(Program.DataModul.DbConnection, backup, null, null));
                Assert.Equal("kept@example.org", C_DataModul.ExecuteScalar(Program.DataModul.DbConnection, "Select Subs_Email From Table_Subscriber"));
            });
            // Runs only after InWindows has returned, once the windows holding the connection are
            // gone.
            File.Delete(backup);
        }

        [Fact]
        public void AutomaticBackup_LandsInItsFolderAndRemovesTheOldest()
        {
            FbConnectionStringBuilder connectionString = DataTests.NewDatabase("backup");
            string folder = Path.Combine(Path.GetTempPath(), "talsanix-backups-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The two seeded files follow the backup pattern with a yyyyMMdd_HHmmss stamp, so
            // sorting by name also sorts them by age.
            File.WriteAllText(Path.Combine(folder, "SenderMaticFbBackup_20200101_000000.FBK"), "old");
            File.WriteAllText(Path.Combine(folder, "SenderMaticFbBackup_20200102_000000.FBK"), "old");
            try
            {
                using (FbConnection connection = new FbConnection(connectionString.ConnectionString))
                {
                    // As FormMain calls it on closing, keeping the newest two.
                    C_DataModul.BackupDatabaseAuto(connection, folder, "SenderMaticFbBackup_{0}.FBK", false, 2);
                }
                // Names are sorted ordinally, so index 0 is the older kept file and index 1 is the
                // new one stamped with today's date.
                string[] names = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray();
                // With a keep count of 2 and three files present after the backup, only the oldest
                // goes: 20200101 is removed, 20200102 stays and today's file sorts after it.
                Assert.Equal(2, names.Length);
                Assert.Equal("SenderMaticFbBackup_20200102_000000.FBK", names[0]);
                Assert.StartsWith("SenderMaticFbBackup_" + DateTime.Now.ToString("yyyyMMdd"), names[1]);
            }
            finally
            {
                File.Delete(connectionString.Database);
                // The recursive delete also removes the backup written today, whatever its time
                // stamp is.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ImportWizard_ReadsTheSubscribersOfASecondDatabaseFile()
        {
            FbConnectionStringBuilder second = DataTests.NewDatabase("backup");
            // _options is a private static field of Program, reached through reflection so the
            // forms below can be created with a fresh C_Options and the field can be set back to
            // null afterwards.
            FieldInfo options = typeof(Program).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                using (FbConnection connection = new FbConnection(second.ConnectionString))
                {
                    connection.Open();
                    AddSubscribers(connection, "anna@example.org", "bob@example.org");
                }
                options.SetValue(null, new C_Options());

                // FormImport's Connection... button: the login window with no server and the file chosen.
                // The wizard takes its colours from the main window.
                using (FormMain main = new FormMain())
                using (FormLoginFirebird login = new FormLoginFirebird())
                using (FormImport import = new FormImport())
                {
                    // A connection string with only user, password and database must come back
                    // from the login window as an embedded server using the fb4.0 client library.
                    login.ConnectionString = "User=SYSDBA;Password=masterkey;Database=" + second.Database;
                    FbConnectionStringBuilder fromLogin = new FbConnectionStringBuilder(login.ConnectionString);
                    Assert.Equal(FbServerType.Embedded, fromLogin.ServerType);
                    Assert.EndsWith("\\fb4.0\\fbclient.dll", fromLogin.ClientLibrary);
                    // C_Data's client library sits beside the program; under dotnet test it is linked here.
                    fromLogin.ClientLibrary = second.ClientLibrary;

                    import.ImportSource = importSourceType.Firebird;
                    import.ImpSetting_ConnectionString = fromLogin.ConnectionString;
                    // Next to the table page lists the tables; picking one sets the query the pages after it read.
                    Assert.True((bool)typeof(FormImport).GetMethod("GetServerTableList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, null));
                    // The table list is a private combo box; choosing an item in it sets the query
                    // that LoadTableFromSource reads.
                    ComboBox tables = (ComboBox)typeof(FormImport).GetField("comboBoxSelectTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(import);
                    // Names are trimmed before comparing because the listed items can carry
                    // trailing spaces; Single fails if TABLE_SUBSCRIBER is missing or listed
                    // twice.
                    tables.SelectedItem = tables.Items.Cast<object>().Single(t => t.ToString().Trim() == "TABLE_SUBSCRIBER");
                    DataTable source = (DataTable)typeof(FormImport).GetMethod("LoadTableFromSource", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, new object[] { -1 });

                    // The emails are sorted first, so the row order the source query returns does
                    // not matter.
                    Assert.Equal(new[] { "anna@example.org", "bob@example.org" }, source.Rows.Cast<DataRow>().Select(r => r["SUBS_EMAIL"].ToString()).OrderBy(e => e));
                }
            }
            finally
            {
                options.SetValue(null, null);
                // topForm is cleared along with _options, so no later test finds these disposed
                // windows.
                I_FormUtils.topForm = null;
                File.Delete(second.Database);
            }
        }
    }
}

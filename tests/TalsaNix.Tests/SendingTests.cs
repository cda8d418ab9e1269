/*
 * Runs whole sending scenarios against a local SMTP server and an embedded database, then checks
 * what the server received and what the database recorded. WithProgram builds the program state on
 * its own STA thread, with ThisThread as the synchronization context, saves the SMTP settings,
 * creates the campaign through NewCampaign and hands its key to the test's job. While the job
 * runs, a 200 ms window timer calls User, which acts as the person at the screen: it answers the
 * campaign start window and closes and records every other modal dialog. RunCampaign,
 * ReceivedMessages and SentRows are the shared steps the tests combine; testEmail and dialogs are
 * the static state they share with User.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using MimeKit;
using SenderMaticPublic;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// Sending through FormMain.RunCampaign, C_RunCampaign and C_BulkMailSender to the SMTP server .ci/run starts
    /// (.ci/smtp-server.py: 127.0.0.1:2525, user talsatest, each message a file in /var/tmp/talsanix-smtp), on an
    /// embedded database with a campaign and an address list of three (one blocked) made through the data modules.
    /// </summary>
    public class SendingTests
    {
        /// <summary>
        /// Each received message is stored here as a file; WithProgram empties the folder before
        /// each run so a test sees only its own messages.
        /// </summary>
        const string Received = "/var/tmp/talsanix-smtp";
        const string TestAddress = "tester@example.com";

        // The program as Program.Main leaves it (trial edition), with its SMTP settings saved as the settings
        // window saves them; run on a thread of its own with the windows' message loop context.
        static void WithProgram(string smtpPassword, Action<long> job, DateTime? schedule = null)
        {
            Exception failure = null;
            // The database is made new for each call and deleted in the finally block, so tests
            // never share rows.
            FbConnectionStringBuilder connectionString = DataTests.NewDatabase("send");
            Thread thread = new Thread(() =>
            {
                // The context is turned off here and turned back on in the finally block, so later
                // tests in the process get the normal behaviour again.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new ThisThread());
                try
                {
                    // The options are saved and loaded back under the Professional type; the type
                    // is switched to Trial only after that, right before the main window is made.
                    C_Data.ApplicationType = C_Data.ApplicationTypeEnum.Professional;
                    C_Data.ConnectionString = connectionString.ConnectionString;
                    Program.DataModul = new C_DataModul(C_Data.ConnectionString);
                    Program.DataModul.Open();
                    // Program.Main's options and rights; its field has no setter.
                    typeof(Program).GetField("_options", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new C_Options());
                    // GetRights and GetSmtpServerList must come before Single below, which throws
                    // unless exactly one SMTP server entry is loaded.
                    Program.GetRights();
                    Program.Options.GetSmtpServerList();
                    C_SmtpOptions smtp = Program.Options.SmtpOptionsList.Values.Single();
                    smtp.Host = "127.0.0.1";
                    smtp.Port = 2525;
                    smtp.UserName = "talsatest";
                    smtp.Password = smtpPassword;
                    smtp.EmailFrom = "ann@example.com";
                    Program.Options.TestEmailAddress = TestAddress;
                    // Saving and then loading sends the values through the same storage path the
                    // program reads at start-up, not just the objects in memory.
                    Program.Options.SaveOptions();
                    Program.Options.LoadOptions();
                    C_Data.ApplicationType = C_Data.ApplicationTypeEnum.Trial;
                    Program.FormMain = new FormMain();
                    Program.FormMain.BindData();
                    foreach (string file in Directory.GetFiles(Received))
                        File.Delete(file);
                    dialogs.Clear();
                    // A window timer only fires while this thread pumps messages, which happens
                    // while a modal dialog or the send's message loop is running, so User acts
                    // from inside those waits.
                    System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
                    user.Tick += User;
                    user.Start();
                    long campaignGuin = NewCampaign(schedule);
                    // Making the campaign must not raise any dialog; anything User closed here
                    // would show up in dialogs.
                    Assert.Empty(dialogs);
                    job(campaignGuin);
                    user.Dispose();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    Program.FormMain?.Dispose();
                    Program.FormMain = null;
                    Program.DataModul?.Close();
                    Program.DataModul = null;
                    File.Delete(connectionString.Database);
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The join has no timeout; an exception on the thread is wrapped and thrown again
            // here, keeping the original as the inner exception.
            thread.Join();
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        // Mono's WindowsFormsSynchronizationContext posts to the thread that made the process's first control: the
        // program's one window thread, but in the tests one of several. The workers' completions come here instead.
        internal sealed class ThisThread : SynchronizationContext
        {
            /// <summary>
            /// The control is made on the thread that builds the context, and CreateControl gives
            /// it a handle, so BeginInvoke and Invoke below run the callback on that thread.
            /// </summary>
            readonly Control control = new Control();

            public ThisThread() { control.CreateControl(); }

            /// <summary>
            /// Post returns without waiting, while Send blocks until the callback has run on the
            /// control's thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { control.BeginInvoke(d, state); }

            public override void Send(SendOrPostCallback d, object state) { control.Invoke(d, state); }
        }

        // A new address list of three (carl's blocked) and a campaign to it whose subject
        // and body greet each by first name.
        static long NewCampaign(DateTime? schedule)
        {
            var dbConnection = Program.DataModul.DbConnection;
            C_DataSetSubscriberList lists = new C_DataSetSubscriberList();
            new C_DataModulSubscriber(dbConnection).FillSubscriberList("*", lists);
            DataRow list = lists.Tables["Table_SubscriberList"].NewRow();
            long listGuin = C_Functions.GetRandomId();
            list["SubsL_GUIN"] = listGuin;
            list["SubsL_Name"] = "Readers";
            lists.Tables["Table_SubscriberList"].Rows.Add(list);
            // The list row is written first, because the subscribers below are bound to listGuin.
            Program.DataModul.Update(lists.Tables["Table_SubscriberList"]);
            DataTable subscribers = new DataTable();
            // The condition matches no rows, so this only loads the table's columns, which lets
            // NewRow build rows with the right shape.
            Program.DataModul.Fill(subscribers, "Select * From Table_Subscriber Where 0 = 1");
            foreach (string name in new[] { "Anna", "Bob", "Carl" })
            {
                DataRow row = subscribers.NewRow();
                row["Subs_GUIN"] = C_Functions.GetRandomId();
                row["Subs_GUID"] = Guid.NewGuid().ToString("N");
                row["Subs_Email"] = name.ToLower() + "@example.org";
                row["Subs_FirstName"] = name;
                row["Subs_DateAdded"] = DateTime.Now;
                row["Subs_ReturnCount"] = 0;
                subscribers.Rows.Add(row);
            }
            // All three subscribers are written and bound to the new list in one call.
            new C_DataModulSubscriber(dbConnection).UpdateSubsribers(dbConnection, listGuin, subscribers);
            C_DataSetBlockList blockList = new C_DataSetBlockList();
            DataRow block = blockList.Tables["Table_BlockList"].NewRow();
            block["Block_GUIN"] = C_Functions.GetRandomId();
            block["Block_Address"] = "carl@example.org";
            block["Block_Domain"] = false;
            blockList.Tables["Table_BlockList"].Rows.Add(block);
            // The block entry is for a single address, not a domain, so it should keep only that
            // one address from being sent to.
            Program.DataModul.Update(blockList.Tables["Table_BlockList"]);

            // The body is written out as MIME bytes, and those bytes are what the campaign row
            // stores.
            MimeMessage body = new MimeMessage();
            body.Body = new BodyBuilder { TextBody = "Dear [[Address_FirstName]],", HtmlBody = "<p>Dear [[Address_FirstName]],</p>" }.ToMessageBody();
            MemoryStream mime = new MemoryStream();
            body.WriteTo(mime);
            return DataTests.SaveCampaign(listGuin, campaignRow =>
            {
                campaignRow["Camp_Subject"] = "News for [[Address_FirstName]]";
                campaignRow["Camp_Mime"] = mime.ToArray();
                // Boxing a null DateTime? gives null, so the ?? stores DBNull and the campaign has
                // no schedule unless one is passed.
                campaignRow["Camp_DateSchedule"] = (object)schedule ?? DBNull.Value;
            });
        }

        // FormMain.RunCampaign as its Send button calls it; the start window is answered as a user does: test
        // email, or the shown code typed and the address check off.
        static void RunCampaign(long campaignGuin, bool test)
        {
            // User reads this flag on its next tick to decide which start button to press.
            testEmail = test;
            Program.FormMain.RunCampaign(C_RunCampaign.RunCampaignModeEnum.Normal, campaignGuin);
            // The trial edition tells how many of its daily messages are left before a full run.
            if (test)
                Assert.Empty(dialogs);
            else
                Assert.Contains("FormLimitations: " + string.Format(Properties.Resources.FreeLimit, 250), Assert.Single(dialogs));
        }

        /// <summary>
        /// Shared between RunCampaign and the timer callback; it is set before each run.
        /// </summary>
        static bool testEmail;
        /// <summary>
        /// Cleared by WithProgram; each entry is the dialog's type name, a colon, then its
        /// controls' texts.
        /// </summary>
        static List<string> dialogs = new List<string>();

        // The user at the windows: answers the campaign start window, closes and reports any other dialog.
        static void User(object sender, EventArgs e)
        {
            // ToList takes a copy first, because closing a form changes Application.OpenForms
            // while the loop is still going.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                if (form is FormCampaignStart && testEmail)
                {
                    ((Button)form.Controls.Find("buttonStartTest", true)[0]).PerformClick();
                }
                else if (form is FormCampaignStart)
                {
                    // The unlock code the window shows is copied into its box, as a user would
                    // type it.
                    form.Controls.Find("textBoxUnlock", true)[0].Text = form.Controls.Find("labelUnlockString", true)[0].Text;
                    ((CheckBox)form.Controls.Find("checkBoxCheckAddresses", true)[0]).Checked = false;
                    ((Button)form.Controls.Find("buttonStart", true)[0]).PerformClick();
                }
                else
                {
                    // Only the top-level controls' texts are joined, which is enough for
                    // RunCampaign to match the limit message.
                    dialogs.Add(form.GetType().Name + ": " + string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)));
                    form.Close();
                }
            }
        }

        static List<MimeMessage> ReceivedMessages()
        {
            // Files are sorted by name so the order is fixed from one run to the next; the tests
            // still sort the addresses they compare.
            return Directory.GetFiles(Received, "*.eml").OrderBy(f => f).Select(f => MimeMessage.Load(f)).ToList();
        }

        static List<string> SentRows(long campaignGuin)
        {
            DataTable sent = new DataTable();
            // Rows come out sorted by address; the long key is put inside quotes in the SQL text.
            Program.DataModul.Fill(sent, "Select SentM_Email, SentM_SentType, SentM_ErrorMessage From Table_SentMessage Where SentM_Campaign_Guin = '" + campaignGuin + "' Order By SentM_Email");
            return sent.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + (r[2] == DBNull.Value ? "ok" : r[2].ToString())).ToList();
        }

        // What each message's body goes through before it is sent: a placeholder is filled by its whole name, a script's
        // by its result, and the designer's ids are taken out, also where a text only mentions one.
        [Fact]
        public void Message_bodies_fill_each_placeholder_by_its_whole_name_and_lose_the_designers_ids()
        {
            C_RunCampaign run = new C_RunCampaign();
            run.SetVariable("Date", "D");
            run.SetVariable("DateTime", "DT");
            // Both placeholders are in one string, so the assertion also shows that one does not
            // change the other.
            Assert.Equal("DT D", run.InsertVariables("[[DateTime]] [[Date]]"));
            // A script's result fills its placeholder; its escapes and a backslash keep their meaning.
            DataTable scripts = new DataTable();
            scripts.Columns.Add("Set_Name");
            scripts.Columns.Add("Set_Value");
            scripts.Rows.Add("cs:Path", "result = @\"C:\\mail\" + '\\\\' + \"a\\tb\";");
            // An empty result means the script was prepared without errors; its result is then
            // read through the run set on the next line.
            Assert.Empty(I_EmbeddedScripts.EmbeddedScriptsPrepare(new List<string> { "cs:Path" }, scripts));
            I_EmbeddedScripts.RunCampaign = run;
            Assert.Equal("C:\\mail\\a\tb", run.InsertEmbeddedSriptsResults("[[cs:Path]]").stringResult);

            string body = null;
            // The call runs on a task that is given five seconds, so if it hangs the assertion
            // fails instead of the test blocking; the id attribute is removed but the space before
            // it stays.
            Assert.True(System.Threading.Tasks.Task.Run(() => body = UsEmailDesigner.C_HtmlStyles.RemoveId("<p id=\"Design_1\">Hi</p>id=Design_2", "Design_")).Wait(5000));
            Assert.Equal("<p >Hi</p>id=Design_2", body);
        }

        // Settings, sending: the synchronous mode can be chosen, and the server's options take it.
        [Fact]
        public void Settings_take_the_synchronous_sending_mode()
        {
            // No caption is passed, so no message box gets an answer, and a box that opens makes
            // InWindows time out.
            NewRowTests.InWindows("mode", null, DialogResult.None, () =>
            {
                FormSetting setting = new FormSetting();
                RadioButton synchronous = (RadioButton)setting.Controls.Find("radioButtonSynchronous", true)[0];
                RadioButton asynchronous = (RadioButton)setting.Controls.Find("radioButtonAsynchronous", true)[0];

                synchronous.Checked = true;

                Assert.False(asynchronous.Checked);
                // The binding's data source is the SMTP options object, so this shows the choice
                // made on the other button has reached the options.
                Assert.False(((TalsaNix.C_SmtpOptions)asynchronous.DataBindings["Checked"].DataSource).Asynchronously);
            });
        }

        [Fact]
        public void Test_email_goes_to_the_test_address_only()
        {
            WithProgram("talsatest-pw", campaignGuin =>
            {
                // A test send goes to the test address, but the sent table records a single row of
                // type T for the first address.
                RunCampaign(campaignGuin, true);

                MimeMessage message = Assert.Single(ReceivedMessages());
                Assert.Equal(TestAddress, message.To.Mailboxes.Single().Address);
                Assert.Equal("ann@example.com", message.From.Mailboxes.Single().Address);
                Assert.Equal(new[] { "anna@example.org T ok" }, SentRows(campaignGuin));
            });
        }

        [Fact]
        public void Full_run_sends_one_personal_message_per_address_but_the_blocked_one_and_records_them()
        {
            WithProgram("talsatest-pw", campaignGuin =>
            {
                // The blocked address gets no message and no row; only the two others appear, each
                // with its own first name filled in.
                RunCampaign(campaignGuin, false);

                List<MimeMessage> received = ReceivedMessages();
                Assert.Equal(new[] { "anna@example.org", "bob@example.org" }, received.Select(m => m.To.Mailboxes.Single().Address).OrderBy(a => a));
                foreach (MimeMessage message in received)
                {
                    string name = message.To.Mailboxes.Single().Address.StartsWith("anna") ? "Anna" : "Bob";
                    Assert.Equal("News for " + name, message.Subject);
                    Assert.Contains("Dear " + name + ",", message.HtmlBody);
                    Assert.Contains("Dear " + name + ",", message.TextBody);
                }
                Assert.Equal(new[] { "anna@example.org F ok", "bob@example.org F ok" }, SentRows(campaignGuin));
                DataTable log = new DataTable();
                Program.DataModul.Fill(log, "Select Log_Message From Table_Log Where Log_Type = 'End' And Log_Command = 'Send'");
                // The end-of-send log line must match the resource text filled in with these
                // counts, and it must be written exactly once.
                Assert.Equal(string.Format(Properties.Resources.SendingDone, 2, 2, 0), Assert.Single(log.Rows.Cast<DataRow>())[0]);
            });
        }

        [Fact]
        public void Wrong_smtp_password_ends_in_the_servers_refusal_and_nothing_is_recorded_as_sent()
        {
            // The server refuses the login, so nothing reaches the folder, yet each address that
            // would have been sent still gets a row.
            WithProgram("wrong-password", campaignGuin =>
            {
                RunCampaign(campaignGuin, false);

                Assert.Empty(ReceivedMessages());
                List<string> rows = SentRows(campaignGuin);
                // Each row is cut after " F"; for "x@y F error" the index of " F " is 3, so the
                // first 5 characters "x@y F" are kept.
                Assert.Equal(new[] { "anna@example.org F", "bob@example.org F" }, rows.Select(r => r.Substring(0, r.IndexOf(" F ") + 2)));
                Assert.All(rows, r => Assert.Contains("Authentication credentials invalid", r));
            });
        }

        [Fact]
        public void A_campaign_whose_schedule_time_has_passed_is_sent_by_the_schedulers_check()
        {
            // Set a minute in the past so the scheduler's check finds the campaign already due.
            DateTime schedule = DateTime.Now.AddMinutes(-1);
            WithProgram("talsatest-pw", campaignGuin =>
            {
                C_EmaScheduler scheduler = Program.FormMain.c_EmaScheduler;
                scheduler.SchedulingEnabled = true;
                // The private tick handler is called directly instead of waiting for its timer;
                // scheduling is on only for this one call, so no later tick starts another run.
                typeof(C_EmaScheduler).GetMethod("timer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scheduler, new object[] { null, EventArgs.Empty });
                scheduler.SchedulingEnabled = false;

                Assert.Equal(new[] { "anna@example.org", "bob@example.org" }, ReceivedMessages().Select(m => m.To.Mailboxes.Single().Address).OrderBy(a => a));
                Assert.Equal(new[] { "anna@example.org F ok", "bob@example.org F ok" }, SentRows(campaignGuin));
                DataTable campaign = new DataTable();
                Program.DataModul.Fill(campaign, "Select Camp_DateLastRun From Table_Campaign Where Camp_Guin = '" + campaignGuin + "'");
                // The last-run time is at least the schedule time, which shows the run came after
                // the campaign was due.
                Assert.True((DateTime)campaign.Rows[0][0] >= schedule);
                Assert.Null(scheduler.CurrentlySheduled);
                Assert.Empty(dialogs);
            }, schedule);
        }
    }
}

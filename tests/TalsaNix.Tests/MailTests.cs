/*
 * Tests mail reading against a local dovecot account and MIME parsing and building with no server.
 * FillInbox resets the inbox over IMAP with MailKit, then NewAccount and ReadInbox drive
 * C_EmailRead the way the program does and collect what its events report. ReadInbox waits for the
 * background worker, polling IsBusy for up to 60 seconds. The server tests share one mailbox, so
 * each empties the inbox first or works in folders with unique names and deletes them afterwards.
 * The C_Mime and C_MimeFromHtml tests build or load messages in memory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EasyEmailClassLibrary;
using EasyEmailClient;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using SoldeDex;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// Reading mail from the dovecot on 127.0.0.1 that .ci/setup-dovecot.sh sets up (user talsatest),
    /// as C_EmailReader and the settings window do, and parsing and building MIME messages.
    /// </summary>
    public class MailTests
    {
        /// <summary>
        /// These must match the account the CI script creates on the dovecot server; IMAP runs
        /// unencrypted on port 143 and POP3 on 110.
        /// </summary>
        const string Server = "127.0.0.1";
        const string Login = "talsatest";
        const string Password = "talsatest-pw";

        /// <summary>
        /// A single plain-text part, so the body a reader returns can be compared with the text
        /// directly.
        /// </summary>
        static MimeMessage NewMessage(string subject, string text)
        {
            MimeMessage message = new MimeMessage();
            message.From.Add(new MailboxAddress("Sender", "sender@example.com"));
            message.To.Add(new MailboxAddress("Talsa", "talsatest@example.com"));
            message.Subject = subject;
            message.Body = new TextPart("plain") { Text = text };
            return message;
        }

        // Empties the test inbox and puts the messages into it.
        static void FillInbox(params MimeMessage[] messages)
        {
            using (ImapClient client = new ImapClient())
            {
                client.Connect(Server, 143, false);
                client.Authenticate(Login, Password);
                client.Inbox.Open(FolderAccess.ReadWrite);
                // Every message is flagged deleted and then expunged, so the inbox holds only the
                // messages passed in and earlier runs leave nothing behind; Silent suppresses the
                // server's flag replies.
                if (client.Inbox.Count > 0)
                {
                    client.Inbox.Store(UniqueIdRange.All, new StoreFlagsRequest(StoreAction.Add, MessageFlags.Deleted) { Silent = true });
                    client.Inbox.Expunge();
                }
                foreach (MimeMessage message in messages)
                    client.Inbox.Append(message);
                client.Disconnect(true);
            }
        }

        /// <summary>
        /// The BackgroundWorker is the one the account's reads run on; IMAP gets port 143 and every
        /// other type 110.
        /// </summary>
        static C_Account NewAccount(C_Email.AccountType type, string password)
        {
            return new C_Account(new BackgroundWorker())
            {
                ServerTypeIncoming = type,
                ServerIncoming = Server,
                PortIncoming = type == C_Email.AccountType.IMAP ? 143 : 110,
                LoginName = Login,
                Password = password
            };
        }

        // Reads the inbox the way C_EmailReader does: one inbox folder per account, bodies only for
        // the headers whose subject asks for one ("[#]").
        static void ReadInbox(C_Account account, List<string> headers, List<C_EmailRead.C_ReadEmailArg> bodies, List<Exception> exceptions, string path = "inbox")
        {
            // The path serves as both the folder's name and its full path on the server, with / as
            // the separator, so a nested path such as a created folder's FullName can be passed
            // in.
            C_Folder folder = new C_Folder(account, null, 0, 0, path, path, '/', new string[] { });
            C_EmailRead read = new C_EmailRead(true);
            read.OnHeaderData += args =>
            {
                string subject = args.Args.Header["Subject"];
                headers.Add(subject);
                // Only headers whose subject contains [#] set ProcessMessageBody, so a body is
                // fetched for those messages alone and the bodies list is a filter check.
                args.ProcessMessageBody = subject.Contains("[#]");
            };
            read.OnMessageData += args => bodies.Add(args);
            read.OnException += ex => exceptions.Add(ex);
            // No synchronization context, as on a thread without a message loop: the worker's
            // completion (which ends IsBusy) then runs on the thread pool.
            SynchronizationContext context = SynchronizationContext.Current;
            // The context is cleared only while ReadEmailAccounts starts the worker and is
            // restored right after, so the calling thread keeps its own context.
            SynchronizationContext.SetSynchronizationContext(null);
            read.ReadEmailAccounts(new List<C_Folder> { folder });
            SynchronizationContext.SetSynchronizationContext(context);
            // Polls every 50 ms; after 60 seconds it stops waiting, and the assertion then fails
            // the test instead of hanging it.
            DateTime until = DateTime.Now.AddSeconds(60);
            while (read.IsBusy && DateTime.Now < until)
                Thread.Sleep(50);
            Assert.False(read.IsBusy);
        }

        [Theory]
        [InlineData(C_Email.AccountType.IMAP)]
        [InlineData(C_Email.AccountType.POP3)]
        public void ReadEmailAccounts_reads_headers_and_fetches_the_bodies_asked_for(C_Email.AccountType type)
        {
            // Of the two messages only the [#] subject should bring a body, so one message of each
            // kind tests both paths of the header handler.
            FillInbox(NewMessage("Re: newsletter [#] unsubscribe", "Please remove me."), NewMessage("Hello", "Only a greeting."));
            List<string> headers = new List<string>();
            List<C_EmailRead.C_ReadEmailArg> bodies = new List<C_EmailRead.C_ReadEmailArg>();
            List<Exception> exceptions = new List<Exception>();

            ReadInbox(NewAccount(type, Password), headers, bodies, exceptions);

            Assert.Empty(exceptions);
            // Headers are sorted before comparing, because the reader's order is not asserted.
            Assert.Equal(new[] { "Hello", "Re: newsletter [#] unsubscribe" }, headers.OrderBy(h => h));
            C_EmailRead.C_ReadEmailArg body = Assert.Single(bodies);
            Assert.Equal(C_Email.DataType.Message, body.Args.DataType);
            // The body is trimmed because the server copy can end with a line break that the
            // original text lacks.
            Assert.Equal("Please remove me.", body.Args.Message.TextBody.Trim());
        }

        [Fact]
        public void ReadEmailAccounts_reads_the_folder_the_account_names()
        {
            // The inbox gets a message of its own, so reading the inbox by mistake would show up
            // as an extra header.
            FillInbox(NewMessage("In the inbox", "1"));
            using (ImapClient client = new ImapClient())
            {
                client.Connect(Server, 143, false);
                client.Authenticate(Login, Password);
                // A Guid suffix gives each run its own folder under the first personal namespace;
                // the true argument makes it a folder that can hold messages.
                IMailFolder replies = client.GetFolder(client.PersonalNamespaces[0]).Create("Replies" + Guid.NewGuid().ToString("N"), true);
                replies.Append(NewMessage("In the second folder", "2"));
                List<string> headers = new List<string>();
                List<Exception> exceptions = new List<Exception>();

                ReadInbox(NewAccount(C_Email.AccountType.IMAP, Password), headers, new List<C_EmailRead.C_ReadEmailArg>(), exceptions, replies.FullName);

                // The folder is deleted before the assertions run, while the client is still
                // connected.
                replies.Delete();
                client.Disconnect(true);
                Assert.Empty(exceptions);
                // Only the created folder's message is reported, so the reader used the path it
                // was given rather than the inbox.
                Assert.Equal(new[] { "In the second folder" }, headers);
            }
        }

        // Two accounts saved by the settings window, each on a new folder of the mailbox (both replies uid 1), read by
        // C_EmailReader as FormMain.ReadEmails starts it: each folder's unsubscribe reply is read once, stored and processed.
        [Fact]
        public void C_EmailReader_stores_and_processes_two_folders_of_one_mailbox_and_reads_each_message_once()
        {
            NewRowTests.InWindows("read", null, DialogResult.None, () =>
            {
                using (ImapClient client = new ImapClient())
                {
                    client.Connect(Server, 143, false);
                    client.Authenticate(Login, Password);
                    // Two new message folders, each holding one reply, so both replies get uid 1
                    // in their own folder.
                    IMailFolder[] folders = Enumerable.Range(0, 2).Select(i => client.GetFolder(client.PersonalNamespaces[0]).Create("Replies" + Guid.NewGuid().ToString("N"), true)).ToArray();
                    foreach (IMailFolder folder in folders)
                        folder.Append(NewMessage("Re: news unsubscribe [u=" + folder.Name + "@example.com]", ""));
                    FormSetting setting = new FormSetting();
                    foreach (IMailFolder folder in folders)
                    {
                        NewRowTests.Click(setting, "buttonIncServerAdd");
                        Control edit = Program.FormMain.Controls.Find("FormSettingPop3Imap", true)[0];
                        // Looks up the edit window's private fields by name through reflection;
                        // renaming a field in FormSettingPop3Imap breaks this lookup.
                        Func<string, Control> box = name => (Control)edit.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(edit);
                        ((ComboBox)box("comboBoxServerType")).SelectedItem = "IMAP";
                        ((NumericUpDown)box("numericUpDownPort")).Value = 143;
                        foreach (var text in new[] { ("textBoxServer", Server), ("textBoxLoginName", Login), ("textBoxPassword", Password), ("textBoxFolder", folder.FullName) })
                            box(text.Item1).Text = text.Item2;
                        NewRowTests.Click(edit, "buttonSave");
                        // Under Mono a closed window of the hidden main window stays Visible: CloseForm left it on the stack.
                        I_FormUtils.openFormsOrder.Clear();
                    }
                    // One word row tells the reader to treat subjects containing unsubscribe with
                    // command U; the table is passed in and is not saved.
                    DataTable words = Program.DataModul.Fill(new DataTable("Table_Word"), "Select * From Table_Word");
                    words.Rows.Add()["Word_SubjectFormat"] = "unsubscribe";
                    words.Rows[0]["Word_Command"] = "U";
                    // No synchronization context (see ReadInbox), though the reader makes controls.
                    SynchronizationContext.SetSynchronizationContext(null);
                    // The accounts the settings window saved are the ones
                    // FormMain.DataModulAccount holds, so the reader works on exactly the two
                    // folders set up above.
                    C_EmailReader reader = new C_EmailReader(Program.FormMain.DataModulAccount.Folders, C_Data.ConnectionString, DateTime.Now.AddHours(-1), true, true, words);
                    for (DateTime until = DateTime.Now.AddSeconds(60); reader.IsBusy && DateTime.Now < until;)
                        Thread.Sleep(50);
                    foreach (IMailFolder folder in folders)
                        folder.Delete();
                    Assert.False(reader.IsBusy);
                    // Each of the two replies must be read, stored and processed once; a 3 or 4
                    // here would mean messages with the same uid were read twice.
                    Assert.Equal(new[] { 2, 2, 2 }, new[] { reader.EmailReadCounter.EmailReadCount, reader.EmailReadCounter.EmailStoredCount, reader.EmailReadCounter.ProcessedEmailFromDB });
                    DataTable unsubscribed = Program.DataModul.Fill(new DataTable(), "Select Unsub_Email From Table_Unsubscribe Order By Unsub_Email");
                    // Folder names start with Replies, so lowercasing gives replies plus lowercase
                    // hex from the Guid; the stored addresses must match these, sorted as the
                    // query orders them.
                    Assert.Equal(folders.Select(f => f.Name.ToLower() + "@example.com").OrderBy(a => a), unsubscribed.Rows.Cast<DataRow>().Select(r => r[0]));
                }
            });
        }

        [Fact]
        public void ReadEmailAccounts_reports_a_refused_login_through_OnException()
        {
            // The inbox is filled, so an empty header list can only come from the refused login.
            FillInbox(NewMessage("Hello", "Only a greeting."));
            List<string> headers = new List<string>();
            List<C_EmailRead.C_ReadEmailArg> bodies = new List<C_EmailRead.C_ReadEmailArg>();
            List<Exception> exceptions = new List<Exception>();

            ReadInbox(NewAccount(C_Email.AccountType.IMAP, "wrong-password"), headers, bodies, exceptions);

            Assert.Empty(headers);
            Assert.Empty(bodies);
            Exception ex = Assert.Single(exceptions);
            // The authentication error from MailKit arrives wrapped twice, so the test looks two
            // InnerException levels down.
            Assert.IsType<MailKit.Security.AuthenticationException>(ex.InnerException.InnerException);
        }

        // The settings window's server test.
        [Theory]
        [InlineData(C_Email.AccountType.IMAP, Password, C_EmailRead.TConnectionStatus.ConnectionOk)]
        [InlineData(C_Email.AccountType.IMAP, "wrong-password", C_EmailRead.TConnectionStatus.NotAuthenticated)]
        [InlineData(C_Email.AccountType.POP3, Password, C_EmailRead.TConnectionStatus.ConnectionOk)]
        [InlineData(C_Email.AccountType.POP3, "wrong-password", C_EmailRead.TConnectionStatus.NotAuthenticated)]
        public void TestConnection_tells_a_signed_in_account_from_a_refused_one(C_Email.AccountType type, string password, C_EmailRead.TConnectionStatus expected)
        {
            // TestConnection connects and signs in only; the same account with a wrong password
            // must give NotAuthenticated for IMAP and for POP3 alike.
            Assert.Equal(expected, C_EmailRead.TestConnection(NewAccount(type, password), false));
        }

        [Fact]
        public void Folders_of_an_IMAP_account_list_the_inbox_and_its_message_headers()
        {
            // Two messages, so the inbox count and its uid list have more than one entry to
            // compare.
            FillInbox(NewMessage("First", "1"), NewMessage("Second", "2"));
            C_Account account = NewAccount(C_Email.AccountType.IMAP, Password);
            // Progress reporting is turned on on the account's worker before the folder calls
            // below run.
            account.BackgroundWorker.WorkerReportsProgress = true;
            IMailFolder parent, child;
            using (ImapClient client = new ImapClient())
            {
                client.Connect(Server, 143, false);
                client.Authenticate(Login, Password);
                // The parent is made with false so it cannot hold messages, only folders; the
                // child inside it can hold messages.
                parent = client.GetFolder(client.PersonalNamespaces[0]).Create("Parent" + Guid.NewGuid().ToString("N"), false);
                child = parent.Create("Child", true);
                client.Disconnect(true);
            }

            // GetFolders lists the folder tree, and GetFoldersInfo then fills in counts,
            // attributes and headers for the folders it found.
            account.Folders.GetFolders();
            account.Folders.GetFoldersInfo();

            using (ImapClient client = new ImapClient())
            {
                client.Connect(Server, 143, false);
                client.Authenticate(Login, Password);
                // The child is deleted before its parent, and the deletion runs before the
                // assertions so no folders are left behind.
                client.GetFolder(child.FullName).Delete();
                client.GetFolder(parent.FullName).Delete();
                client.Disconnect(true);
            }
            Assert.Empty(account.Folders.Exceptions);
            // A folder in another one knows it as its parent.
            Assert.Equal(parent.FullName, account.Folders.Values.Single(f => f.FullPath == child.FullName).ParentFolder?.FullPath);
            C_Folder inbox = account.Folders.Values.Single(f => f.FullPath.ToLower() == "inbox");
            Assert.Contains("\\inbox", inbox.AttributesStr.ToLower());
            Assert.Equal(2, inbox.MessagesCountServer);
            // ServerHeads must be keyed by the uids as strings, in the same order as
            // ServerMessages, one header per message.
            Assert.Equal(inbox.ServerMessages.Select(uid => uid.ToString()), inbox.ServerHeads.Keys);
            // Disconnect runs only when every assertion has passed.
            account.Disconnect();
        }

        [Fact]
        public void C_Mime_parses_the_parts_and_the_attachment_of_a_multipart_message()
        {
            BodyBuilder builder = new BodyBuilder { TextBody = "See the report.", HtmlBody = "<p>See the <b>report</b>.</p>" };
            // The attachment is forced to base64, so C_Mime must decode the transfer encoding to
            // give back the original bytes.
            MimePart csv = (MimePart)builder.Attachments.Add("report.csv", Encoding.UTF8.GetBytes("email;name\r\na@example.com;Anna\r\n"), new ContentType("text", "csv"));
            csv.ContentTransferEncoding = ContentEncoding.Base64;
            MimeMessage message = NewMessage("Report", "");
            message.Body = builder.ToMessageBody();
            byte[] source;
            using (MemoryStream stream = new MemoryStream())
            {
                FormatOptions crLf = FormatOptions.Default.Clone();
                crLf.NewLineFormat = NewLineFormat.Dos; // as mail comes from a server
                // The bytes are written with CRLF line ends, so C_Mime sees the message as a
                // server would deliver it.
                message.WriteTo(crLf, stream);
                source = stream.ToArray();
            }

            using (C_Mime mime = new C_Mime(source, Encoding.UTF8))
            {
                Assert.Equal("Report", mime.GetMimeProperty("subject"));
                Assert.Contains("See the report.", mime.BodyText);
                Assert.Contains("<b>report</b>", mime.BodyHtml);
                // Assert.Single also checks that the text and html parts did not turn into
                // attachments.
                System.Net.Mail.Attachment attachment = Assert.Single(mime.Attachments);
                Assert.Equal("report.csv", C_Attachment.GetAttachmentFileName(attachment));
                attachment.ContentStream.Position = 0;
                Assert.Equal("email;name\r\na@example.com;Anna\r\n", new StreamReader(attachment.ContentStream).ReadToEnd());
            }
        }

        // Mail as some servers and files give it: line ends without CR, and an attachment without a transfer encoding.
        [Fact]
        public void C_Mime_reads_bare_line_feeds_and_an_attachment_without_a_transfer_encoding()
        {
            // With only LF line ends, the empty line still ends the headers and the body keeps its
            // bare LF.
            using (C_Mime mime = new C_Mime(Encoding.ASCII.GetBytes("Subject: Hi\nFrom: a@example.com\n\nText\n"), Encoding.UTF8))
                Assert.Equal("Text\n", mime.BodyText);

            // The csv part has a name and a disposition but no Content-Transfer-Encoding header.
            byte[] source = Encoding.ASCII.GetBytes("Subject: List\r\nFrom: a@example.com\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n"
                + "--b\r\nContent-Type: text/plain\r\n\r\nSee the list.\r\n"
                + "--b\r\nContent-Type: text/csv; name=\"list.csv\"\r\nContent-Disposition: attachment; filename=\"list.csv\"\r\n\r\nemail;name\r\na@example.com;Anna\r\n--b--\r\n");
            using (C_Mime mime = new C_Mime(source, Encoding.UTF8))
            {
                System.Net.Mail.Attachment attachment = Assert.Single(mime.Attachments);
                attachment.ContentStream.Position = 0;
                // The expected content has no final CRLF, because in MIME the line break before a
                // boundary line belongs to the boundary.
                Assert.Equal("email;name\r\na@example.com;Anna", new StreamReader(attachment.ContentStream).ReadToEnd());
            }
        }

        // A returned message gives the address it could not reach, which the reader marks.
        [Fact]
        public void A_returned_message_gives_the_address_it_could_not_reach()
        {
            // The subject marks the message as returned, and the address is taken from the mailto:
            // in the body.
            Assert.True(C_MailKit_Reader.IsReturnedMessage(NewMessage("Undeliverable: news", "Delivery failed: mailto:bob@example.com\r\nThe server said no."), out bool processBody, out string address));
            Assert.Equal("bob@example.com", address);
        }

        [Fact]
        public void C_Mime_decodes_the_underscores_of_a_Q_encoded_subject_as_spaces()
        {
            // The subject is a UTF-8 encoded word in Q form; the =XX escapes stand for bytes, and
            // underscores must come out as spaces.
            byte[] source = Encoding.ASCII.GetBytes("Subject: =?utf-8?Q?Faktura_=C4=8D=2E_7?=\r\nFrom: sender@example.com\r\n\r\nText\r\n");

            using (C_Mime mime = new C_Mime(source, Encoding.UTF8))
                Assert.Equal("Faktura \u010d. 7", mime.GetMimeProperty("subject"));
        }

        [Fact]
        public void MimeFromHtml_builds_a_message_with_the_html_as_its_body()
        {
            string html = "<html><body><p>Dobr\u00fd den, \u017elu\u0165ou\u010dk\u00fd k\u016f\u0148</p></body></html>";

            // An empty list is passed, so the asserted From address is the one MimeFromHtml sets
            // when it is given no values.
            byte[] source = new C_MimeFromHtml().MimeFromHtml(html, new SortedList<string, string>());

            MimeMessage message = MimeMessage.Load(new MemoryStream(source));
            // Loading the built bytes with MimeKit proves the result is valid MIME and that the
            // accented text survives its encoding.
            Assert.Equal(html, message.HtmlBody.Trim());
            Assert.Equal("undefined@undefined.com", message.From.Mailboxes.Single().Address);
        }
    }
}

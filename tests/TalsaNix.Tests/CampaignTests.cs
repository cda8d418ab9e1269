using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using HtmlEditorClassLibrary;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// The campaign window (FormCampaignEdit) on the main window's campaign bindings, with an embedded
    /// Firebird database made as in DataTests.
    /// </summary>
    public class CampaignTests
    {
        [Fact]
        public void Campaign_SavedByTheCampaignWindow_ReadsBackWithListsBodyAndAttachment()
        {
            FbConnectionStringBuilder connectionString = DataTests.NewDatabase("campaign");
            string image = Path.Combine(Path.GetTempPath(), "talsanix-campaign-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(image, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            FormMain main = null;
            // An error box (a failed save shows one) is closed, so that the test ends.
            EventHandler closeBoxes = (sender, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) box.Close(); };
            Application.Idle += closeBoxes;
            try
            {
                Program.DataModul = new C_DataModul(connectionString.ConnectionString);
                Program.DataModul.Open();
                var dbConnection = Program.DataModul.DbConnection;

                // Two address lists: the default one the program makes and one more.
                C_DataSetSubscriberList lists = new C_DataSetSubscriberList();
                new C_DataModulSubscriber(dbConnection).FillSubscriberList("*", lists);
                DataTable tableLists = lists.Tables["Table_SubscriberList"];
                DataRow listNew = tableLists.NewRow();
                listNew["SubsL_GUIN"] = C_Functions.GetRandomId();
                listNew["SubsL_Name"] = "Friends";
                tableLists.Rows.Add(listNew);
                Program.DataModul.Update(tableLists);

                // The main window's bindings; its data modules are set as its start does.
                main = new FormMain();
                Program.FormMain = main;
                typeof(FormMain).GetField("_dataModulCampaign", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, new C_DataModulCampaign(dbConnection));

                // FormCampaign's New, then FormAddressList's selection binds both lists.
                main.DataModulCampaign.FillCampaign(dbConnection, main.c_DataSetCampaign, "");
                main.bindingSourceCampaign_AddingNew(main.bindingSourceCampaign, new System.ComponentModel.AddingNewEventArgs());
                DataRowView campaign = (DataRowView)main.bindingSourceCampaign.Current;
                campaign["Camp_GroupId"] = -1;
                campaign.EndEdit();
                foreach (DataRow list in tableLists.Rows)
                {
                    DataRowView bind = (DataRowView)main.bindingSourceCampaignSubscriberList.AddNew();
                    bind["SubsL_GUIN"] = bind["SubsLB_SubscriberList_GUIN"] = list["SubsL_GUIN"];
                    bind["SubsLB_Campaign_GUIN"] = campaign["Camp_GUIN"];
                    bind["SubsL_Name"] = list["SubsL_Name"];
                    bind.EndEdit();
                }

                using (FormCampaignEdit edit = new FormCampaignEdit())
                {
                    edit.Show(); // the text boxes write through their bindings once shown, as for the user
                    edit.Controls.Find("textBoxName", true)[0].Text = "Spring news";
                    ((C_HtmlEditor)edit.Controls.Find("htmlEditor", true)[0]).TextHtml = "<html><body><p>Hello</p><img src=\"file://" + image + "\"></body></html>";
                    typeof(FormCampaignEdit).GetMethod("AddAttachment", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(edit, new object[] { new System.Net.Mail.Attachment(new MemoryStream(new byte[] { 65, 66 }), "terms.txt", "text/plain") });
                    Assert.True((bool)typeof(FormCampaignEdit).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, null));
                }

                C_DataSetCampaign read = new C_DataSetCampaign();
                main.DataModulCampaign.FillCampaign(dbConnection, read, campaign["Camp_GUIN"].ToString());
                DataRow row = Assert.Single(read.Tables["Table_Campaign"].Rows.Cast<DataRow>());
                Assert.Equal("Spring news", row["Camp_Name"]);
                Assert.Equal(tableLists.Rows.Cast<DataRow>().Select(l => l["SubsL_Name"]).OrderBy(n => n),
                    read.Tables["Table_Campaign_SubscriberList"].Rows.Cast<DataRow>().Select(b => b["SubsL_Name"]).OrderBy(n => n));
                Assert.Contains("<p>Hello</p>", (string)row["Camp_BodyHtml"]);
                MimeKit.MimeMessage message = MimeKit.MimeMessage.Load(new MemoryStream((byte[])row["Camp_Mime"]));
                MimeKit.MimePart picture = message.BodyParts.OfType<MimeKit.MimePart>().Single(p => p.ContentType.MediaType == "image");
                Assert.NotEmpty(picture.ContentId);
                Assert.Contains("cid:" + picture.ContentId + "\"", message.HtmlBody);
                MimeKit.MimePart attachment = Assert.IsAssignableFrom<MimeKit.MimePart>(Assert.Single(message.Attachments));
                Assert.Equal("terms.txt", attachment.FileName);

                // The campaign list's first page (the navigator's start row is 1) shows it.
                C_DataSetCampaignView view = new C_DataSetCampaignView();
                main.DataModulCampaign.FillCampaignView(dbConnection, view, "*", 1, 50, null, null);
                Assert.Equal("Spring news", Assert.Single(view.Tables["Table_Campaign"].Rows.Cast<DataRow>())["Camp_Name"]);
            }
            finally
            {
                Application.Idle -= closeBoxes;
                main?.Dispose();
                Program.FormMain = null;
                Program.DataModul?.Close();
                Program.DataModul = null;
                File.Delete(connectionString.Database);
                File.Delete(image);
            }
        }

        /// <summary>
        /// A second group with an existing name is refused by the group window's Save; the refusal's message box, with
        /// no caption, is answered. A group named as the campaign list's first entry is still listed in its group box.
        /// </summary>
        [Fact]
        public void CampaignGroup_RepeatedName_IsRefused()
        {
            NewRowTests.InWindows("group", "", DialogResult.OK, () =>
            {
                FormMain main = Program.FormMain;
                // One group "News" is stored; the group window's New and Save try a second one.
                Program.DataModul.Fill(main.c_DataSetCampaignGroup.Tables["Table_CampaignGroup"], "Select * From Table_CampaignGroup");
                main.bindingSourceCampaignGroup_AddingNew(main.bindingSourceCampaignGroup, new System.ComponentModel.AddingNewEventArgs());
                ((DataRowView)main.bindingSourceCampaignGroup.Current)["CampG_Name"] = "News";
                main.bindingSourceCampaignGroup.EndEdit();
                Program.DataModul.Update(main.c_DataSetCampaignGroup.Tables["Table_CampaignGroup"]);

                NewRowTests.Click(new FormCampaignGroup(), "buttonNew");
                Control edit = main.Controls.Find("FormCampaignGroupEdit", true)[0];
                Control name = edit.Controls.Find("textBoxName", true)[0];
                name.Handle.ToString(); // with a handle the box writes through its binding, as once shown
                name.Text = "News";
                NewRowTests.Click(edit, "buttonSave");

                Assert.Equal(1, Program.DataModul.Fill(new DataTable(), "Select CampG_ID From Table_CampaignGroup").Rows.Count);

                name.Text = Properties.Resources.AllCampaigns;
                NewRowTests.Click(edit, "buttonSave");
                FormCampaign campaigns = new FormCampaign();
                typeof(FormCampaign).GetMethod("FormCampaign_Activated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(campaigns, new object[] { campaigns, EventArgs.Empty });
                Assert.Equal(4, ((ComboBox)campaigns.Controls.Find("comboBoxCampaignGroup", true)[0]).Items.Count);
            });
        }

        /// <summary>
        /// A campaign with an empty body is stored too (under Mono the pickup-directory writer
        /// refused it: "Message could not be sent.").
        /// </summary>
        [Fact]
        public void StoredMessage_EmptyBody_IsWritten()
        {
            byte[] mime = new SoldeDex.C_MimeFromHtml().MimeFromHtml("", new System.Collections.Generic.SortedList<string, string>());

            Assert.Equal("undefined@undefined.com", MimeKit.MimeMessage.Load(new MemoryStream(mime)).From.Mailboxes.Single().Address);
        }
    }
}

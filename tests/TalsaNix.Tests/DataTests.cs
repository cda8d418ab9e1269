using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace TalsaNix.Tests
{
    /// <summary>
    /// The data layer on an embedded Firebird database made from QuavoNex.C_Database's script, with the
    /// program's own connection string (C_Data) and its client library link beside the output folder.
    /// </summary>
    public class DataTests
    {
        // A new embedded database file made by C_DataModul.CreateDatabase with the program's connection string.
        internal static FbConnectionStringBuilder NewDatabase(string name)
        {
            FbConnectionStringBuilder connectionString = new FbConnectionStringBuilder(C_Data.GetDefaultConnectionStringLocal());
            // C_Data names the client library Application.StartupPath + "\fb4.0\fbclient.dll"; under dotnet test the
            // start-up folder is the SDK's test host, so the same name is taken beside this test's output folder,
            // where the build links it as it does beside the program's (LinkFirebirdClientForTests).
            connectionString.ClientLibrary = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + "\\fb4.0\\fbclient.dll";
            // Without the pool, Close detaches the file (FbConnection.ClearAllPools deadlocks under Mono).
            connectionString.Pooling = false;
            connectionString.Database = Path.Combine(Path.GetTempPath(), "talsanix-" + name + "-" + Guid.NewGuid().ToString("N") + ".fdb");
            using (FbConnection connection = new FbConnection(connectionString.ConnectionString))
            {
                Assert.True(C_DataModul.CreateDatabase(connection, null, "utf-8", "CI_AI"));
            }
            return connectionString;
        }

        // A campaign "Spring news" from ann@example.com bound to one address list, saved through C_DataModulCampaign as
        // FormCampaignEdit saves it; set gives the row its other values. Returns its Camp_GUIN.
        internal static long SaveCampaign(object listGuin, Action<DataRow> set = null)
        {
            var dbConnection = Program.DataModul.DbConnection;
            C_DataModulCampaign dataModulCampaign = new C_DataModulCampaign(dbConnection);
            C_DataSetCampaign campaign = new C_DataSetCampaign();
            dataModulCampaign.FillCampaign(dbConnection, campaign, "");
            DataRow campaignRow = campaign.Tables["Table_Campaign"].NewRow();
            campaignRow["Camp_GUIN"] = C_Functions.GetRandomId();
            campaignRow["Camp_DateCreated"] = campaignRow["Camp_DateModified"] = DateTime.Now;
            campaignRow["Camp_Name"] = "Spring news";
            campaignRow["Camp_FromEmail"] = "ann@example.com";
            campaignRow["Camp_GroupId"] = -1;
            set?.Invoke(campaignRow);
            campaign.Tables["Table_Campaign"].Rows.Add(campaignRow);
            DataRow bind = campaign.Tables["Table_Campaign_SubscriberList"].NewRow();
            bind["SubsL_GUIN"] = bind["SubsLB_SubscriberList_GUIN"] = listGuin;
            bind["SubsLB_Campaign_GUIN"] = campaignRow["Camp_GUIN"];
            campaign.Tables["Table_Campaign_SubscriberList"].Rows.Add(bind);
            dataModulCampaign.Update(dbConnection, campaign);
            return (long)campaignRow["Camp_GUIN"];
        }

        [Fact]
        public void BlockListAndCampaign_SavedAsTheWindowsDo_ReadBackThroughTypedDatasets()
        {
            FbConnectionStringBuilder connectionString = NewDatabase("data");
            try
            {
                Program.DataModul = new C_DataModul(connectionString.ConnectionString);
                Program.DataModul.Open();
                var dbConnection = Program.DataModul.DbConnection;

                // FormBlockList loads the page, FormMain gives the new row its key, FormBlockListEdit saves it.
                C_DataSetBlockList blockList = new C_DataSetBlockList();
                DataTable tableBlockList = blockList.Tables["Table_BlockList"];
                Program.DataModul.Fill(tableBlockList, "Select B.* From Table_BlockList B Order By Block_Address");
                DataRow blockNew = tableBlockList.NewRow();
                blockNew["Block_GUIN"] = C_Functions.GetRandomId();
                blockNew["Block_Address"] = "example.org";
                blockNew["Block_Domain"] = 1;
                tableBlockList.Rows.Add(blockNew);
                Program.DataModul.Update(tableBlockList);

                // FormCampaign's New: an empty campaign, the one address list bound, saved by FormCampaignEdit.
                C_DataSetSubscriberList lists = new C_DataSetSubscriberList();
                new C_DataModulSubscriber(dbConnection).FillSubscriberList("*", lists);
                DataRow list = lists.Tables["Table_SubscriberList"].Rows[0];
                SaveCampaign(list["SubsL_GUIN"]);

                C_DataSetBlockList blockListRead = new C_DataSetBlockList();
                Program.DataModul.Fill(blockListRead.Tables["Table_BlockList"], "Select B.* From Table_BlockList B");
                DataRow blockRow = Assert.Single(blockListRead.Tables["Table_BlockList"].Rows.Cast<DataRow>());
                Assert.Equal("example.org", blockRow["Block_Address"]);
                Assert.Equal(true, blockRow["Block_Domain"]);

                C_DataModulCampaign dataModulCampaign = new C_DataModulCampaign(dbConnection);
                C_DataSetCampaignView view = new C_DataSetCampaignView();
                dataModulCampaign.FillCampaignView(dbConnection, view, "*", 1, 50, null, null);
                DataRow viewRow = Assert.Single(view.Tables["Table_Campaign"].Rows.Cast<DataRow>());
                Assert.Equal("Spring news", viewRow["Camp_Name"]);
                Assert.Equal(list["SubsL_Name"], viewRow["Address_List"]);
                C_DataSetCampaign campaign = new C_DataSetCampaign();
                dataModulCampaign.FillCampaign(dbConnection, campaign, viewRow["Camp_GUIN"].ToString());
                Assert.Equal("ann@example.com", campaign.Tables["Table_Campaign"].Rows[0]["Camp_FromEmail"]);
            }
            finally
            {
                Program.DataModul?.Close();
                Program.DataModul = null;
                File.Delete(connectionString.Database);
            }
        }

        // At start the program opens its database file or creates it; a file that is there but cannot be opened is
        // left as it is, not deleted for a new database.
        [Fact]
        public void DatabaseFile_ThatCannotBeOpened_IsKept()
        {
            string dataPath = C_Data.DataPath;
            C_Data.DataPath = Path.Combine(Path.GetTempPath(), "talsanix-kept-" + Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(C_Data.DataPath);
                File.WriteAllText(C_Data.DatabasePath, "not a database");

                typeof(C_Data).GetMethod("CreateLocalConnection", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                Assert.Equal("not a database", File.ReadAllText(C_Data.DatabasePath));
            }
            finally
            {
                File.Delete(C_Data.DatabasePath);
                Directory.Delete(C_Data.DataPath, true);
                C_Data.DataPath = dataPath;
            }
        }

        [Fact]
        public void Script_EditedAndSaved_IsStillListed()
        {
            FbConnectionStringBuilder connectionString = NewDatabase("data");
            C_Settings settings = new C_Settings { DbConnection = new FbConnection(connectionString.ConnectionString) };
            try
            {
                // A new script as the scripts window saves it (an added row goes through the same SetValue), then its
                // text changed and saved as FormMain.SaveScript saves it.
                settings.SetValue("Script", "Signature", "Ann");
                C_DataModulScript dataModulScript = new C_DataModulScript(settings);
                DataTable scripts = dataModulScript.GetScript();
                scripts.Rows[0]["Set_Value"] = "Ann Smith";
                dataModulScript.Update(scripts);

                DataRow row = Assert.Single(dataModulScript.GetScript().Rows.Cast<DataRow>());
                Assert.Equal("Signature", row["Set_Name"]);
                Assert.Equal("Ann Smith", row["Set_Value"]);

                // A script added inside the caller's transaction is saved in it.
                scripts = dataModulScript.GetScript();
                DataRow added = scripts.Rows.Add();
                added["Set_GroupName"] = "Script";
                added["Set_Name"] = "Footer";
                using (DbTransaction transaction = settings.DbConnection.BeginTransaction())
                {
                    settings.SetValue(added, transaction);
                    transaction.Commit();
                }
                Assert.Equal(2, dataModulScript.GetScript().Rows.Count);
            }
            finally
            {
                settings.Close();
                File.Delete(connectionString.Database);
            }
        }
    }
}

using System;
using System.Windows.Forms;
using C_UsLib;
using C_UsLibPublic;
using Microsoft.Win32;
using Xunit;

// The windows of these tests and of the other test classes must not be made on two threads at once:
// Mono's drawing libraries crash when they are.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalsaNix.Tests
{
    // No test here has a licence key: each runs as the trial, with the trial's start date set.
    public class LicenceTests : IDisposable
    {
        private const string Codes = "SMT,SMP,SMW,SMN,SME,SMG";
        private const string PurchaseUrl = "http://127.0.0.1/purchase";
        private static readonly C_UsLibClientPublic Names = new C_UsLibClientPublic(new Owner(), Codes, PurchaseUrl);
        private static readonly string StartKey = "Software\\" + Names.CompanyName + "\\" + Names.ApplicationName;

        // The owner as FormMain is to the licence library: it is called back with Lup or LBad.
        public class Owner
        {
            public C_AppInfo.TStatValue StatValue;
            public int LupCount;
            public int LBadCount;

            public void Lup(C_AppInfo.TStatValue statValue)
            {
                StatValue = statValue;
                LupCount++;
            }

            public void LBad()
            {
                LBadCount++;
            }
        }

        public class OwnerForm : Form
        {
            public Owner Calls = new Owner();

            public void Lup(C_AppInfo.TStatValue statValue)
            {
                Calls.Lup(statValue);
            }

            public void LBad()
            {
                Calls.LBad();
            }
        }

        private static void SetTrialStart(int daysAgo)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StartKey))
            {
                key.SetValue("Start", DateTime.Today.AddDays(-daysAgo).Ticks.ToString());
            }
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StartKey))
            {
                key.DeleteValue("Start", false);
            }
        }

        [Fact]
        public void OwnerWindowGetsTheTrialWhenItLoads()
        {
            Dispose();
            using (OwnerForm form = new OwnerForm())
            {
                new C_UsLibClientPublic(form, Codes, PurchaseUrl);
                // Until the window loads, the start-up (rights, options) runs on the edition it set.
                Assert.Equal(0, form.Calls.LupCount);

                form.Show();
                Application.DoEvents();

                Assert.Equal(1, form.Calls.LupCount);
                Assert.Equal(0, form.Calls.LBadCount);
                // Valid and without a licence: FormMain.Lup chooses the Trial edition.
                Assert.True(form.Calls.StatValue.Valid);
                Assert.Null(form.Calls.StatValue.Lic);
                Assert.Equal(C_UsLibClientPublic.TrialDays, form.Calls.StatValue.ValidDays);
                form.Close();
            }
        }

        [Theory]
        [InlineData(29, 1, true)]
        [InlineData(30, 0, false)]
        public void TrialDaysLeftAndExpiry(int startedDaysAgo, long validDays, bool valid)
        {
            SetTrialStart(startedDaysAgo);
            Owner owner = new Owner();

            new C_UsLibClientPublic(owner, Codes, PurchaseUrl);

            // An expired trial is not valid, and FormMain.Lup then chooses the Free edition.
            Assert.Equal(1, owner.LupCount);
            Assert.Equal(0, owner.LBadCount);
            Assert.Equal(valid, owner.StatValue.Valid);
            Assert.Equal(validDays, owner.StatValue.ValidDays);
            Assert.Equal(DateTime.Today.AddDays(C_UsLibClientPublic.TrialDays - startedDaysAgo), owner.StatValue.ValidTo);
        }

        [Fact]
        public void ExpiryWindowIsNotShownWhileMoreThanTheGivenDaysAreLeft()
        {
            SetTrialStart(15);
            Owner owner = new Owner();
            new C_UsLibClientPublic(owner, Codes, PurchaseUrl);

            // FormMain.Lup shows the About window instead when the result is not OK.
            Assert.Equal(DialogResult.None, FormExpire.ShowModal(owner.StatValue, 14));
        }

        [Fact]
        public void UpdateCheckWithoutConnectionEndsInNoConnection()
        {
            using (C_UpdateProgram updateProgram = new C_UpdateProgram())
            {
                updateProgram.ProductCode = "SM";
                updateProgram.CurrentVersion = new Version(1, 0);

                updateProgram.AutoUpdate(true);

                // Program.CheckForUpdate tells the user so.
                Assert.Equal(C_UpdateProgram.UpdateStatEnum.NoConnection, updateProgram.UpdateStatus);
                Assert.Single(updateProgram.Exceptions);
            }
        }
    }
}

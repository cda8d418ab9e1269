// Stand-in for the maker's ad service (C_UsLibPublic.C_Adwords): it keeps what the program sets on
// it and shows no ads.
namespace C_UsLibPublic
{
    public class C_Adwords
    {
        public bool Enabled { get; set; }

        public C_UsLib.C_AppInfo.TStatValue StatValue { get; set; }
    }
}

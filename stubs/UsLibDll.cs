// Stand-in for the maker's native licence library (Usd.UsLibDll): it decodes nothing, so no licence
// type name and no ticket date come out of it, and the licence information stays the trial's.
namespace Usd
{
    public static class UsLibDll
    {
        /// <summary>
        /// The name of a licence type code. Nothing is decoded: no name is given, and C_AppInfo keeps
        /// the trial type.
        /// </summary>
        public static string GetTypeName(byte typeCode)
        {
            return null;
        }

        /// <summary>
        /// The ticks of a ticket's validity date. Nothing is decoded: 0 ticks, a date long past.
        /// </summary>
        public static long GetVT(long additiveTimeStamp, string machineName, int machineNameCode)
        {
            return 0L;
        }
    }
}

using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace SoldeDex
{
    public class C_SqlInstances
    {
        /// <summary>
        /// Names of the SQL Server instances installed on this computer (e.g. "SQLEXPRESS",
        /// "MSSQLSERVER"), read from the registry where SQL Server setup lists them, for the 64-bit
        /// and the 32-bit view. No SQL Server gives an empty list.
        /// </summary>
        public static IList<string> GetLocalSqlServerInstanceNames()
        {
            List<string> names = new List<string>();
            foreach (RegistryView view in new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey key = localMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            if (!names.Contains(name))
                            {
                                names.Add(name);
                            }
                        }
                    }
                }
            }
            return names;
        }
    }
}

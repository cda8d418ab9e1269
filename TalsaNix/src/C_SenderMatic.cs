/*
 * Migrates per-user data from the older TalsaNix edition to the running product in three steps:
 * the data folder, the AppData settings folder and the registry key tree. Each copy runs only when
 * the target looks unused, meaning a folder that does not exist yet or a Settings key holding at
 * most one value, and every failure is swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;


namespace TalsaNix
{
    class C_SenderMatic
    {
        /// <summary>
        /// udari prenasanje datotek 
        /// </summary>
        public static void UpdateToSenderMatic()
        {
            // Runs only for MS SQL Server databases; copies data files and settings from the older
            // TalsaNix edition into the current product's folders and registry key.
            if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.MsSqlServer)
            {
                CopyDir(C_Data.DataPathEma, C_Data.DataPath);
                // Copies the per-user AppData folder kept under the company name from the TalsaNix
                // subfolder to the one named after the current product.
                CopyDir(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + Application.CompanyName + @"\" + "TalsaNix", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + Application.CompanyName + @"\" + Application.ProductName);
                try
                {
                    string appName = C_Functions.GetAppName();
                    RegistryKey CheckerCu = Registry.CurrentUser.OpenSubKey(@"Software\" + Application.CompanyName + @"\" + appName + @"\Settings\", false);
                    // At most one value under Settings is taken to mean the current product has
                    // not been configured yet; a missing Settings key makes CheckerCu null, and
                    // the resulting exception is caught, so nothing is copied.
                    if (CheckerCu.GetValueNames().Length <= 1)
                    {
                        RegistryKey oldAppKey = Registry.CurrentUser.OpenSubKey(@"Software\" + Application.CompanyName + @"\" + "TalsaNix" + @"\");
                        // Opened writable because CopyTo writes values and creates subkeys in it.
                        RegistryKey appKey = Registry.CurrentUser.OpenSubKey(@"Software\" + Application.CompanyName + @"\" + appName + @"\", true);
                        if (oldAppKey != null)
                        {
                            oldAppKey.CopyTo(appKey);
                        }
                    }

                }
                catch { }
            }
        }
        #region come methods
        private static void CopyDir(string sourcePath, string targetPath)
        {
            try
            {
                // Copies only into a folder that does not exist yet; the folder is created before
                // the files are listed, so a later call skips the copy even if this one stopped
                // partway.
                if (!Directory.Exists(targetPath))
                {
                    Directory.CreateDirectory(targetPath);

                    foreach (var filePath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
                    {
                        try
                        {
                            // The relative part keeps its leading separator: source C:\A and file
                            // C:\A\x\f.dat give \x\f.dat, which is appended to the target.
                            var relativePath = filePath.Substring(sourcePath.Length);
                            var newFilePath = targetPath + relativePath;
                            var newFilePathFolder = Path.GetDirectoryName(newFilePath);

                            if (!Directory.Exists(newFilePathFolder))
                            {
                                Directory.CreateDirectory(newFilePathFolder);
                            }

                            // Existing files are not overwritten, and a file that fails is skipped
                            // without stopping the rest.
                            File.Copy(filePath, newFilePath, false);
                        }
                        catch { }
                    }
                }


            }
            catch { }

        }
        #endregion
    }
}

namespace TalsaNix
{
    /// <summary>
    /// Holds the MS SQL Server install window, made once and kept for later checks.
    /// </summary>
    public static class C_MsSqlInstaller
    {
        public static FormInstallMsSql FormMsSqlInstall;
    }
}

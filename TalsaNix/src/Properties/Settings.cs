namespace TalsaNix.Properties {
    /// <summary>
    /// The program's saved application settings. It holds no setting of its own; Program resets it
    /// on every start.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}

namespace TalsaNix
{
    /// <summary>
    /// The Google Analytics agenda: the statistics browser, which opens on Google Analytics.
    /// </summary>
    public class FormGoogleAnalytics : FormStatistics
    {
    }
}

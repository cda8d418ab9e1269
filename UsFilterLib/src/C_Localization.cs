using UsFilterLib.Properties;

public static class C_Localization
{
	/// <summary>
	/// Looks the name up through the resource manager for the current UI culture.
	/// </summary>
	public static string GetResouceString(string name)
	{
		string sReturn = Resources.ResourceManager.GetString(name);
		return sReturn;
	}
	/// <summary>
	/// Looks the name up for the given culture instead.
	/// </summary>
	public static string GetResouceString(string name, System.Globalization.CultureInfo culture)
	{
		string sReturn = Resources.ResourceManager.GetString(name, culture);
		return sReturn;
	}
}

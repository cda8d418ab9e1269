/*
 * Looks up a named string from the project's resources, in the current UI culture or a given one.
 */
using UsFilterLib.Properties;

public static class C_Localization
{
	public static string GetResouceString(string name)
	{
		return Resources.ResourceManager.GetString(name);
	}
	public static string GetResouceString(string name, System.Globalization.CultureInfo culture)
	{
		return Resources.ResourceManager.GetString(name, culture);
	}
}

using System.Text.RegularExpressions;

public static class C_HtmlRemoval
{
    static Regex _htmlRegex = new Regex("<.*?>", RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>
    /// Removes every HTML tag and keeps the text between them; entities stay as they are.
    /// </summary>
    public static string StripTagsRegexCompiled(string source)
    {
        return _htmlRegex.Replace(source, string.Empty);
    }
}

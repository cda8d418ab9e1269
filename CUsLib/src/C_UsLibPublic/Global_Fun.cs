using System;

public static class Global_Fun
{
    /// <summary>
    /// Replaces every occurrence of name regardless of case, e.g. "<BR>" and "<br>" alike.
    /// </summary>
    public static string ReplaceStrEx(string text, string name, string value)
    {
        return Global_FunLib.ReplaceStr(text, name, value, StringComparison.CurrentCultureIgnoreCase);
    }
}

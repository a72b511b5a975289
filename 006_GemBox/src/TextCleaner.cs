/*
 * Clean runs two regex replacements in order with the same replacement string, the second working
 * on the output of the first. A null input makes Regex.Replace throw ArgumentNullException.
 */
using System.Text.RegularExpressions;

internal static class TextCleaner
{
    public static string Clean(string str)
    {
        str = Regex.Replace(str, ResourceStrings.GetString(-1865309104), ResourceStrings.GetString(-1865308998));
        return Regex.Replace(str, ResourceStrings.GetString(-1865309016), ResourceStrings.GetString(-1865308998));
    }
}

/*
 * Replaces each character listed in the code table with text formatted from its code, and reverses
 * that replacement, going through the table in the same order both ways.
 */
using System.Globalization;

internal static class SpecialCharEscaper
{
    private static readonly uint[] specialChars = new uint[] { 37u, 92u };

    internal static string EscapeSpecialChars(string text)
    {
        string result = text;
        foreach (uint code in specialChars)
        {
            result = result.Replace(new string((char)code, 1), string.Format(CultureInfo.InvariantCulture, StringTable.GetString(-1060877528), code));
        }
        return result;
    }

    internal static string UnescapeSpecialChars(string text)
    {
        string result = text;
        foreach (uint code in specialChars)
        {
            // Any text that already matches an escape form is turned into the character too, even
            // if escaping did not produce it.
            result = result.Replace(string.Format(StringTable.GetString(-1060877528), code), new string((char)code, 1));
        }
        return result;
    }
}

/*
 * Wraps the Regex constructor; an invalid pattern throws ArgumentException on creation.
 */
using System.Text.RegularExpressions;

internal static class RegexFactory
{
    public static Regex CreateRegex(
    [Format("Regex")] string pattern, 
    RegexOptions options)
    {
        return new Regex(pattern, options);
    }
}

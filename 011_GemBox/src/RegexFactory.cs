/*
 * Builds a Regex; an invalid pattern throws from the Regex constructor.
 */
#nullable disable
using System.Text.RegularExpressions;

internal static class RegexFactory
{
    public static Regex CreateRegex([ValueTag("Regex")] string pattern, RegexOptions options)
    {
        return new(pattern, options);
    }
}

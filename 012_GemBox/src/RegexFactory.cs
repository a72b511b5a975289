/// <summary>
/// Builds a new Regex from the pattern and options on each call, with no caching.
/// </summary>
internal static class RegexFactory
{
    // 02. Creating regular expression.
    public static System.Text.RegularExpressions.Regex CreateRegex([emp("Regex")] string pattern,
        System.Text.RegularExpressions.RegexOptions options) => new System.Text.RegularExpressions.Regex(pattern, options);
}

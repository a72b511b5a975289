/// <summary>
/// Shared static name lists and separator character arrays, created once so callers can reuse them
/// for splitting and matching instead of allocating each time.
/// </summary>
internal static class SearchPatterns
{
    /// <summary>
    /// The string in PrimaryNames appears in every list below. It comes first in each except
    /// SecondaryNames, where it is second, and PairNames is TripleNames without its middle entry.
    /// </summary>
    public static readonly string[] PrimaryNames = new[] { ResourceStrings.ResolveString(1898321542) };

    public static readonly string[] SecondaryNames = new[] { ResourceStrings.ResolveString(1898437289), ResourceStrings.ResolveString(1898321542) };
    public static readonly string[] AltNames = new[] { ResourceStrings.ResolveString(1898321542), ResourceStrings.ResolveString(1898346185) };
    public static readonly string[] TripleNames = new[] { ResourceStrings.ResolveString(1898321542), ResourceStrings.ResolveString(1898182037), ResourceStrings.ResolveString(1898437200) };
    public static readonly string[] PairNames = new[] { ResourceStrings.ResolveString(1898321542), ResourceStrings.ResolveString(1898437200) };

    public static readonly char[] WildcardChars = new[] { '*', '?' };
    /// <summary>
    /// Space and the control whitespace tab, CR, LF, VT and FF, plus U+000E, which
    /// char.IsWhiteSpace does not count as whitespace.
    /// </summary>
    public static readonly char[] WhitespaceChars = new[] { ' ', '\t', '\r', '\n', '\v', '\f', '\u000E' };
    public static readonly char[] QuoteDelimiters = new[] { ' ', '"' };
    public static readonly char[] CommaSeparator = new[] { ',' };
    public static readonly char[] EqualsSign = new[] { '=' };
    public static readonly char[] UnderscoreChar = new[] { '_' };
    public static readonly char[] PlusOrSpace = new[] { ' ', '+' };
    /// <summary>
    /// LineBreakChars also holds space and tab, not only the two line-break characters.
    /// </summary>
    public static readonly char[] LineBreakChars = new[] { ' ', '\t', '\r', '\n' };
    public static readonly char[] SemicolonSeparator = new[] { ';' };
    public static readonly char[] NewlineChars = new[] { '\r', '\n' };
    public static readonly char[] CommaSemicolon = new[] { ',', ';' };
    public static readonly char[] CommaSemicolonTab = new[] { ',', ';', '\t' };
    public static readonly char[] ColonSeparator = new[] { ':' };
    public static readonly char[] PipeSeparator = new[] { '|' };
}

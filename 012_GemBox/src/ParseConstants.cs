/// <summary>
/// Shares fixed token lists and separator character sets for text parsing, built once as static
/// readonly arrays so that splitting and trimming calls reuse them instead of allocating new ones.
/// The five token sets come from the string resource table, and each contains the same shared
/// resource entry in a different combination with others. Only the field references are readonly,
/// not the elements, so these arrays must be treated as read-only: a write to any element would
/// change it for every user.
/// </summary>
internal static class ParseConstants
{
    public static readonly string[] TokenSetA = new string[] { StringResources.GetString(1104236342) };
    public static readonly string[] TokenSetB = new string[] { StringResources.GetString(1104334584), StringResources.GetString(1104236342) };
    public static readonly string[] TokenSetC = new string[] { StringResources.GetString(1104236342), StringResources.GetString(1104250860) };
    public static readonly string[] TokenSetD = new string[] { StringResources.GetString(1104236342), StringResources.GetString(1104236345), StringResources.GetString(1104334481) };
    public static readonly string[] TokenSetE = new string[] { StringResources.GetString(1104236342), StringResources.GetString(1104334481) };
    public static readonly char[] WildcardChars = new char[] { '*', '?' };
    public static readonly char[] WhitespaceChars = new char[] { ' ', '\t', '\r', '\n', '\v', '\f', '\u000E' };
    public static readonly char[] QuoteSeparators = new char[] { ' ', '"' };
    public static readonly char[] CommaSeparator = new char[] { ',' };
    public static readonly char[] EqualsSign = new char[] { '=' };
    public static readonly char[] UnderscoreChar = new char[] { '_' };
    public static readonly char[] PlusSeparators = new char[] { ' ', '+' };
    public static readonly char[] TrimChars = new char[] { ' ', '\t', '\r', '\n' };
    public static readonly char[] SemicolonChar = new char[] { ';' };
    public static readonly char[] LineBreakChars = new char[] { '\r', '\n' };
    public static readonly char[] CommaSemicolonSeparators = new char[] { ',', ';' };
    public static readonly char[] ListSeparators = new char[] { ',', ';', '\t' };
    public static readonly char[] ColonChar = new char[] { ':' };
    public static readonly char[] PipeChar = new char[] { '|' };
}

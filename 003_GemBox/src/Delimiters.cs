/// <summary>
/// Shared delimiter sets used for splitting and searching strings, grouped as label-based token
/// arrays and single-character arrays.
/// </summary>
internal static class Delimiters
{
    /// <summary>
    /// The five token arrays all contain the label -535736933; it comes first in each except
    /// SecondaryTokens, where it is second.
    /// </summary>
    public static readonly string[] PrimaryTokens = new string[] { StringTable.GetLabel(-535736933) };
    public static readonly string[] SecondaryTokens = new string[] { StringTable.GetLabel(-535622646), StringTable.GetLabel(-535736933) };
    public static readonly string[] TertiaryTokens = new string[] { StringTable.GetLabel(-535736933), StringTable.GetLabel(-535704661) };
    public static readonly string[] ExtendedTokens = new string[] { StringTable.GetLabel(-535736933), StringTable.GetLabel(-535377850), StringTable.GetLabel(-535622479) };
    public static readonly string[] AlternateTokens = new string[] { StringTable.GetLabel(-535736933), StringTable.GetLabel(-535622479) };
    /// <summary>
    /// Callers must not modify these arrays, because readonly fixes only the reference and every
    /// caller shares the same instance.
    /// </summary>
    public static readonly char[] WildcardChars = new char[] { '*', '?' };
    public static readonly char[] WhitespaceChars = new char[] { ' ', '\t', '\r', '\n', '\u000B', '\u000C', '\u000E' };
    public static readonly char[] QuoteAndSpaceChars = new char[] { ' ', '"' };
    public static readonly char[] CommaChars = new char[] { ',' };
    public static readonly char[] EqualsChars = new char[] { '=' };
    public static readonly char[] UnderscoreChars = new char[] { '_' };
    public static readonly char[] SpacePlusChars = new char[] { ' ', '+' };
    public static readonly char[] LineWhitespaceChars = new char[] { ' ', '\t', '\r', '\n' };
    public static readonly char[] SemicolonChars = new char[] { ';' };
    public static readonly char[] NewlineChars = new char[] { '\r', '\n' };
    public static readonly char[] CommaSemicolonChars = new char[] { ',', ';' };
    public static readonly char[] ListSeparatorChars = new char[] { ',', ';', '\t' };
    public static readonly char[] ColonChars = new char[] { ':' };
    public static readonly char[] PipeChars = new char[] { '|' };
}

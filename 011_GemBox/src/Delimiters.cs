internal static class Delimiters {
    
    public static readonly string[] TokenSetA = { StringTable.bvwc(-1060882619) };
    public static readonly string[] TokenSetB = { StringTable.bvwc(-1060707010), StringTable.bvwc(-1060882619) };
    public static readonly string[] TokenSetC = { StringTable.bvwc(-1060882619), StringTable.bvwc(-1060886464) };
    public static readonly string[] TokenSetD = { StringTable.bvwc(-1060882619), StringTable.bvwc(-1060906471), StringTable.bvwc(-1060706939) };
    public static readonly string[] TokenSetE = { StringTable.bvwc(-1060882619), StringTable.bvwc(-1060706939) };
    
    public static readonly char[] WildcardChars = { '*', '?' };
    public static readonly char[] WhitespaceChars = { ' ', '\t', '\r', '\n', '\v', '\f', '\u000E' };
    /// <summary>
    /// Used to trim or split on both spaces and double quotes.
    /// </summary>
    public static readonly char[] QuoteChars = { ' ', '"' };
    public static readonly char[] CommaChar = { ',' };
    public static readonly char[] EqualsChar = { '=' };
    public static readonly char[] UnderscoreChar = { '_' };
    public static readonly char[] PlusSpaceChars = { ' ', '+' };
    public static readonly char[] LineSpaceChars = { ' ', '\t', '\r', '\n' };
    public static readonly char[] SemicolonChar = { ';' };
    public static readonly char[] NewlineChars = { '\r', '\n' };
    public static readonly char[] CommaSemicolonChars = { ',', ';' };
    public static readonly char[] CommaSemicolonTabChars = { ',', ';', '\t' };
    public static readonly char[] ColonChar = { ':' };
    public static readonly char[] PipeChar = { '|' };
}

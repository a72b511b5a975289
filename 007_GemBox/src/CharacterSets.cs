/// <summary>
/// Shared read-only string and character arrays, mostly separator and trimming sets for splitting,
/// trimming and searching strings. They are public static arrays, so any caller could change an
/// element and every user would see it; treat them as constants.
/// </summary>
internal static class CharacterSets
{
	/// <summary>
	/// StringSetA to StringSetE all contain the same pooled string. Only StringSetB holds it second
	/// rather than first, so code that depends on element order must not swap one set for another.
	/// </summary>
	public static readonly string[] StringSetA = new string[1] { StringPool.GetString(-1530322969) };

	public static readonly string[] StringSetB = new string[2]
	{
		StringPool.GetString(-1530272190),
		StringPool.GetString(-1530322969)
	};

	public static readonly string[] StringSetC = new string[2]
	{
		StringPool.GetString(-1530322969),
		StringPool.GetString(-1530269366)
	};

	public static readonly string[] StringSetD = new string[3]
	{
		StringPool.GetString(-1530322969),
		StringPool.GetString(-1530336125),
		StringPool.GetString(-1530308979)
	};

	public static readonly string[] StringSetE = new string[2]
	{
		StringPool.GetString(-1530322969),
		StringPool.GetString(-1530308979)
	};

	public static readonly char[] WildcardChars = new char[2] { '*', '?' };

	public static readonly char[] WhitespaceChars = new char[7] { ' ', '\t', '\r', '\n', '\v', '\f', '\u000e' };

	public static readonly char[] QuoteChars = new char[2] { ' ', '"' };

	public static readonly char[] CommaSeparator = new char[1] { ',' };

	public static readonly char[] EqualsSign = new char[1] { '=' };

	public static readonly char[] UnderscoreChar = new char[1] { '_' };

	public static readonly char[] PlusOrSpaceChars = new char[2] { ' ', '+' };

	public static readonly char[] LineWhitespaceChars = new char[4] { ' ', '\t', '\r', '\n' };

	public static readonly char[] SemicolonSeparator = new char[1] { ';' };

	public static readonly char[] NewlineChars = new char[2] { '\r', '\n' };

	public static readonly char[] CommaOrSemicolon = new char[2] { ',', ';' };

	/// <summary>
	/// ListSeparators is CommaOrSemicolon with tab added.
	/// </summary>
	public static readonly char[] ListSeparators = new char[3] { ',', ';', '\t' };

	public static readonly char[] ColonSeparator = new char[1] { ':' };

	public static readonly char[] PipeSeparator = new char[1] { '|' };
}

/// <summary>
/// Shared lookup arrays used for splitting and matching text. The name arrays are built from
/// resource strings, and every one of them includes the same entry that BaseNames holds alone: it
/// comes second in PrimaryNames and first in the others. TailNames repeats the last entry of
/// TertiaryNames. The char arrays are plain split or search sets. WhitespaceChars adds U+000E to
/// the usual whitespace characters, and LineBreakChars also holds space and tab. Several sets
/// overlap, for example space appears in QuoteSeparators, PlusSeparators and LineBreakChars.
/// </summary>
internal static class Separators
{
	public static readonly string[] BaseNames = new string[1] { ResourceStrings.GetString(-1865297230) };

	public static readonly string[] PrimaryNames = new string[2]
	{
		ResourceStrings.GetString(-1865220374),
		ResourceStrings.GetString(-1865297230)
	};

	public static readonly string[] SecondaryNames = new string[2]
	{
		ResourceStrings.GetString(-1865297230),
		ResourceStrings.GetString(-1865223430)
	};

	public static readonly string[] TertiaryNames = new string[3]
	{
		ResourceStrings.GetString(-1865297230),
		ResourceStrings.GetString(-1865332714),
		ResourceStrings.GetString(-1865241361)
	};

	public static readonly string[] TailNames = new string[2]
	{
		ResourceStrings.GetString(-1865297230),
		ResourceStrings.GetString(-1865241361)
	};

	public static readonly char[] WildcardChars = new char[2] { '*', '?' };

	public static readonly char[] WhitespaceChars = new char[7] { ' ', '\t', '\r', '\n', '\v', '\f', '\u000e' };

	public static readonly char[] QuoteSeparators = new char[2] { ' ', '"' };

	public static readonly char[] CommaSeparator = new char[1] { ',' };

	public static readonly char[] EqualsSeparator = new char[1] { '=' };

	public static readonly char[] UnderscoreSeparator = new char[1] { '_' };

	public static readonly char[] PlusSeparators = new char[2] { ' ', '+' };

	public static readonly char[] LineBreakChars = new char[4] { ' ', '\t', '\r', '\n' };

	public static readonly char[] SemicolonSeparator = new char[1] { ';' };

	public static readonly char[] NewLineChars = new char[2] { '\r', '\n' };

	public static readonly char[] CommaSemicolon = new char[2] { ',', ';' };

	public static readonly char[] ListSeparators = new char[3] { ',', ';', '\t' };

	public static readonly char[] ColonSeparator = new char[1] { ':' };

	public static readonly char[] PipeSeparator = new char[1] { '|' };
}

/*
 * Enumerates token categories for CSS selectors, from identifiers and attribute match operators to
 * combinator symbols and function names.
 */
namespace GemBox.Pdf.External.Svg.CssSelector
{
	internal enum TokenKind
    {
		Eoi,        // end of input
		Ident,      
		Hash,
		Includes,
		DashMatch,
		PrefixMatch,
		SuffixMatch,
		SubstringMatch,
		String,
		Plus,
		Greater,
		WhiteSpace,
		Function,
		Integer,
		Tilde,
		Char,
	}
}

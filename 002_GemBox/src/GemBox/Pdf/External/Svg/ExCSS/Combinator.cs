/*
 * Enumerates CSS selector combinators; each trailing comment shows the symbol it stands for.
 */
namespace GemBox.Pdf.External.Svg.ExCSS
{
	internal enum Combinator
	{
		Child, //>
		Descendent, // space
		AdjacentSibling, //+
		Sibling, // ~
		Namespace //|
	}
}

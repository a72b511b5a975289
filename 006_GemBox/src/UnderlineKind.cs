/*
 * Lists underline styles, from None (0) to Double (7).
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum UnderlineKind
{
	None,
	Single,
	Words,
	Dotted,
	Dash,
	DotDash,
	DotDotDash,
	Double
}

/*
 * Names the kinds of brush fill; Default is zero, so an unset field reads as Default.
 */
#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum BrushKind
{
	Default,
	Empty,
	SolidColor,
	Preserved,
	Group,
	Pattern,
	Gradient,
	Picture
}

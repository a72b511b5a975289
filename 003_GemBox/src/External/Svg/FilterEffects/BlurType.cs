/*
 * Lists the blur directions; Both is first, so it is the zero default.
 */
namespace External.Svg.FilterEffects
{
	internal enum BlurType
	{
		Both,
		HorizontalOnly,
		VerticalOnly
	}
}

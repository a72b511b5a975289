/*
 * Lists the four channel choices R, G, B and A; conversion goes through the attached type
 * converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgChannelSelectorConverter))]
	internal enum SvgChannelSelector
	{
		R,
		G,
		B,
		A
	}
}

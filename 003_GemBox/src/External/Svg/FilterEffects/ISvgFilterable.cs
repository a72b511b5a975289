/*
 * Lets an implementing type expose an SvgFilter that callers can both read and replace.
 */
namespace External.Svg.FilterEffects
{
	internal interface ISvgFilterable
	{
		SvgFilter Filter { get; set; }
	}
}

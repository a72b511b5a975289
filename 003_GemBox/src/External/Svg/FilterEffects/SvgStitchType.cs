/*
 * Lists the two stitch kinds, Stitch as zero; conversion uses the attached type converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgStitchTypeConverter))]
	internal enum SvgStitchType
	{
		Stitch,
		NoStitch
	}
}

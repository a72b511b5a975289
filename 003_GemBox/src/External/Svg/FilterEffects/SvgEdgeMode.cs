/*
 * Lists the edge modes, Duplicate first as zero; conversion uses the attached type converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgEdgeModeConverter))]
	internal enum SvgEdgeMode
	{
		Duplicate,
		Wrap,
		None
	}
}

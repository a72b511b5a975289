/*
 * Lists the composite operators, Over first as zero; conversion uses the attached type converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgCompositeOperatorConverter))]
	internal enum SvgCompositeOperator
	{
		Over,
		In,
		Out,
		Atop,
		Xor,
		Arithmetic
	}
}

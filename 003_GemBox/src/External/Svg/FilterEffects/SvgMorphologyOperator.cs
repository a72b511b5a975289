/*
 * Lists the two morphology operators, Erode as zero; conversion uses the attached converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgMorphologyOperatorConverter))]
	internal enum SvgMorphologyOperator
	{
		Erode,
		Dilate
	}
}

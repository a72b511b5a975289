/*
 * Lists the two turbulence kinds, FractalNoise as zero; conversion uses the attached converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgTurbulenceTypeConverter))]
	internal enum SvgTurbulenceType
	{
		FractalNoise,
		Turbulence
	}
}

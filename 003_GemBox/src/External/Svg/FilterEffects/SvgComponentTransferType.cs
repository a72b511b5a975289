/*
 * Lists the component transfer kinds, Identity first as zero; conversion uses the attached
 * converter.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgComponentTransferTypeConverter))]
	internal enum SvgComponentTransferType
	{
		Identity,
		Table,
		Discrete,
		Linear,
		Gamma
	}
}

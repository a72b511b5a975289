/*
 * Enum converter for SvgGradientSpreadMethod configured for camel-case names.
 */
namespace External.Svg
{
	internal sealed class SvgGradientSpreadMethodConverter : EnumBaseConverter<SvgGradientSpreadMethod>
	{
		public SvgGradientSpreadMethodConverter()
			: base(CaseHandling.CamelCase)
		{
		}
	}
}

using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	/// <summary>
	/// Pad is 0, so gradients default to extending their end colours.
	/// </summary>
	[TypeConverter(typeof(SvgGradientSpreadMethodConverter))]
	internal enum SvgGradientSpreadMethod
	{
		Pad = 0,
		Reflect = 1,
		Repeat = 2
	}
}

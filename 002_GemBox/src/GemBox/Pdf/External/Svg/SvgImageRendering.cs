/*
 * Image rendering hints; Inherit comes first, so it is the zero default.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgImageRenderingConverter))]
	internal enum SvgImageRendering
	{
		Inherit,
		Auto,
		OptimizeSpeed,
		OptimizeQuality
	}
}

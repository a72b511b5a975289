/*
 * Text rendering hints with a text converter; Inherit comes first and so is the zero default.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg 
{ 
	[TypeConverter(typeof(SvgTextRenderingConverter))]
	internal enum SvgTextRendering
	{
        Inherit,
        Auto,
        OptimizeSpeed,
        OptimizeLegibility,
        GeometricPrecision
	}
}

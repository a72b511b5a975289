/*
 * Shape rendering hints with a text converter; Inherit comes first, so it is the zero default.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg 
{ 
	[TypeConverter(typeof(SvgShapeRenderingConverter))]
	internal enum SvgShapeRendering
	{
        Inherit,
        Auto,
        OptimizeSpeed,
        CrispEdges,
        GeometricPrecision
	}
}

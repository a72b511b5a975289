/*
 * Aspect ratio alignment values named as in SVG. xMidYMid is zero and therefore the default, while
 * none turns off uniform scaling.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
    using DataTypes;

    [TypeConverter(typeof(SvgPreserveAspectRatioConverter))]
    internal enum SvgPreserveAspectRatio
    {
        xMidYMid = 0,
        none = 1,
        xMinYMin = 2,
        xMidYMin = 3,
        xMaxYMin = 4,
        xMinYMid = 5,
        xMaxYMid = 6,
        xMinYMax = 7,
        xMidYMax = 8,
        xMaxYMax = 9
    }
}

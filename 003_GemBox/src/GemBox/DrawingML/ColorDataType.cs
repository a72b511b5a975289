/*
 * Six color notations, each tied by XEnum to a DrawingML color token; RgbPercent, token
 * "scrgbClr", is 0 and so the default.
 */
using System.Reflection;
using GemBox.Xml;

namespace GemBox.DrawingML
{
    [Obfuscation]
    internal enum ColorDataType
    {
        [XEnum("scrgbClr")]
        RgbPercent,

        [XEnum("srgbClr")]
        RgbHex,

        [XEnum("hslClr")]
        Hsl,

        [XEnum("sysClr")]
        System,

        [XEnum("schemeClr")]
        Scheme,

        [XEnum("prstClr")]
        Preset
    }
}

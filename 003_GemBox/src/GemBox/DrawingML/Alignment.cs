/*
 * Nine anchor positions, each paired with a short XEnum token: Center, four edges and four
 * corners; Center is 0 and so the default.
 */
using System.Reflection;
using GemBox.Xml;

namespace GemBox.DrawingML
{
    [Obfuscation]
    internal enum Alignment
    {
        [XEnum("ctr")]
        Center,

        [XEnum("t")]
        Top,

        [XEnum("b")]
        Bottom,

        [XEnum("l")]
        Left,

        [XEnum("r")]
        Right,

        /// <summary>
        /// Each corner token joins an edge letter, t or b, with a side letter, l or r, as "tl" does
        /// here.
        /// </summary>
        [XEnum("tl")]
        TopLeft,

        [XEnum("tr")]
        TopRight,

        [XEnum("bl")]
        BottomLeft,

        [XEnum("br")]
        BottomRight
    }
}

/*
 * Pairs each path fill mode with an XEnum token; Normal, token "norm", comes first and so is also
 * the default value 0.
 */
using System.Reflection;
using GemBox.Xml;

namespace GemBox.DrawingML
{
    [Obfuscation]
    internal enum AdjustPathFillMode
    {
        /// <summary>
        /// The only member marked IsFallback = true.
        /// </summary>
        [XEnum("norm", IsFallback = true)]
        Normal,

        [XEnum("none")]
        None,

        [XEnum("lighten")]
        Lighten,

        [XEnum("lightenLess")]
        LightenLess,

        [XEnum("darken")]
        Darken,

        [XEnum("darkenLess")]
        DarkenLess
    }
}

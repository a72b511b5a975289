/*
 * Three line-end sizes, each tied by its XEnum attribute to an XML token.
 */
using GemBox.Xml;

namespace GemBox.Office.OpenXml
{
    internal enum LineEndSize
    {
        [XEnum("sm")]
        Small,

        [XEnum("med")]
        Medium,

        [XEnum("lg")]
        Large,
    }
}

/*
 * Outline visibility levels, each tied by XEnum to a lowercase XML token.
 */
using GemBox.Xml;

internal enum OutlineVisibility
{
    [XEnum("none")]
    None,
    [XEnum("small")]
    Small,
    [XEnum("all")]
    All
}

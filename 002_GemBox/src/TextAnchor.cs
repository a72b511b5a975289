/*
 * Maps text anchor positions, meaning centre, four sides and four corners, to short XML values
 * such as ctr or tl.
 */
using GemBox.Xml;

internal enum TextAnchor : int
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
    [XEnum("tl")]
    TopLeft,
    [XEnum("tr")]
    TopRight,
    [XEnum("bl")]
    BottomLeft,
    [XEnum("br")]
    BottomRight,
}

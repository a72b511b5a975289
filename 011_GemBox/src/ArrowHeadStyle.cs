/*
 * Line-end arrowhead shapes, each mapped to an XML token.
 */
using GemBox.Xml;

internal enum ArrowHeadStyle
{
    [XEnum("none")]
    NoArrow      = 0,

    [XEnum("triangle")]
    Arrow        = 1,

    /// <summary>
    /// The token "arrow" means OpenArrow, while "triangle" means Arrow.
    /// </summary>
    [XEnum("arrow")]
    OpenArrow    = 2,

    [XEnum("stealth")]
    StealthArrow = 3,

    [XEnum("diamond")]
    DiamondArrow = 4,

    [XEnum("oval")]
    OvalArrow    = 5,
}

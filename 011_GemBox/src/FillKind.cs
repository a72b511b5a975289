/*
 * Lists fill kinds, each member tagged with an XEnum name such as "solidFill" or "grpFill".
 */
using GemBox.Xml;

internal enum FillKind
{
    [XEnum("noFill")]
    None = 0,
    [XEnum("solidFill")]
    Solid = 1,
    [XEnum("gradFill")]
    Gradient = 2,
    [XEnum("blipFill")]
    Picture = 3,
    [XEnum("pattFill")]
    Pattern = 4,
    [XEnum("grpFill")]
    Group = 5,
}

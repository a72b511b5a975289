/*
 * Strike-through styles tagged with the XEnum names "noStrike", "sngStrike" and "dblStrike".
 */
using GemBox.Xml;

internal enum StrikeStyle
{
    [XEnum("noStrike")]
    None = 0,
    [XEnum("sngStrike")]
    Single = 1,
    [XEnum("dblStrike")]
    Double = 2,
}

/*
 * Scale levels tagged with the XEnum names "full", "half" and "quarter".
 */
using GemBox.Xml;

internal enum ScaleLevel
{
    [XEnum("full")]
    Full = 0,
    [XEnum("half")]
    Half = 1,
    [XEnum("quarter")]
    Quarter = 2,
}

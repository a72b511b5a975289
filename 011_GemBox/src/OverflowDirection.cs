/*
 * Overflow directions tagged with the XEnum names "none", "x", "y" and "xy"; Both is three, equal
 * to Horizontal plus Vertical.
 */
using GemBox.Xml;

internal enum OverflowDirection
{
    [XEnum("none")]
    None = 0,
    [XEnum("x")]
    Horizontal = 1,
    [XEnum("y")]
    Vertical = 2,
    [XEnum("xy")]
    Both = 3,
}

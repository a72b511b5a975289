/// <summary>
/// Ways to handle overflow, each mapped by XEnum to the XML token overflow, clip or ellipsis.
/// </summary>
internal enum TextOverflowType : int
{
    [GemBox.Xml.XEnum("overflow")]
    Overflow = 0,

    [GemBox.Xml.XEnum("clip")]
    Clip = 1,

    [GemBox.Xml.XEnum("ellipsis")]
    Ellipsis = 2,
}

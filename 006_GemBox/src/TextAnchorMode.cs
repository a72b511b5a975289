/// <summary>
/// Text anchoring modes.
/// </summary>
internal enum TextAnchorMode
{
    /// <summary>
    /// XEnum gives each member's XML spelling, ctr for Center and in for Inset.
    /// </summary>
    [GemBox.Xml.XEnum("ctr")]
    Center = 0,
    [GemBox.Xml.XEnum("in")]
    Inset = 1
}

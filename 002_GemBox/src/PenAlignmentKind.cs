/// <summary>
/// Center or inset pen alignment, each paired with an XML token through XEnum.
/// </summary>
internal enum PenAlignmentKind : int
{
    [GemBox.Xml.XEnum("ctr")]
    Center = 0,
    [GemBox.Xml.XEnum("in")]
    Inset = 1,
}

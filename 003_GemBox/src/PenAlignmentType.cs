/// <summary>
/// Center or Inset, written as ctr and in through XEnum attributes.
/// </summary>
internal enum PenAlignmentType : int
{
    [GemBox.Xml.XEnum("ctr")]
    Center = 0,
    [GemBox.Xml.XEnum("in")]
    Inset = 1,
}

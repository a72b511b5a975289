/// <summary>
/// Output targets bound to XML tokens through XEnum; for example, HighQualityPrint is written as
/// hqprint.
/// </summary>
internal enum OutputIntent
{
    [GemBox.Xml.XEnum("none")]
    None,
    [GemBox.Xml.XEnum("email")]
    Email,
    [GemBox.Xml.XEnum("hqprint")]
    HighQualityPrint,
    [GemBox.Xml.XEnum("print")]
    Print,
    [GemBox.Xml.XEnum("screen")]
    Screen,
}

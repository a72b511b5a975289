/// <summary>
/// Export targets whose XEnum attributes give the lowercase XML names, such as hqprint for
/// HighQualityPrint; None is zero.
/// </summary>
internal enum ExportTarget : int
{
    [GemBox.Xml.XEnum("none")]
    None = 0,
    [GemBox.Xml.XEnum("email")]
    Email = 1,
    [GemBox.Xml.XEnum("hqprint")]
    HighQualityPrint = 2,
    [GemBox.Xml.XEnum("print")]
    Print = 3,
    [GemBox.Xml.XEnum("screen")]
    Screen = 4,
}

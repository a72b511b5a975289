/// <summary>
/// Strike options None, Single and Double, with XEnum names noStrike, sngStrike and dblStrike.
/// </summary>
internal enum StrikeType : int
{
    [GemBox.Xml.XEnum("noStrike")]
    None = 0,
    [GemBox.Xml.XEnum("sngStrike")]
    Single = 1,
    [GemBox.Xml.XEnum("dblStrike")]
    Double = 2,
}

/// <summary>
/// Line dash presets whose XML tokens come from XEnum rather than from member names, for example
/// lgDashDotDot for LongDashDotDot and sysDash for SquareDot, so read and write them through the
/// attribute.
/// </summary>
internal enum DashStyle3
{
    [GemBox.Xml.XEnum("solid")]
    Solid,
    [GemBox.Xml.XEnum("dot")]
    Dot,
    [GemBox.Xml.XEnum("dash")]
    Dash,
    [GemBox.Xml.XEnum("dashDot")]
    DashDot,
    [GemBox.Xml.XEnum("lgDash")]
    LongDash,
    [GemBox.Xml.XEnum("lgDashDot")]
    LongDashDot,
    [GemBox.Xml.XEnum("lgDashDotDot")]
    LongDashDotDot,
    [GemBox.Xml.XEnum("sysDot")]
    RoundDot,
    [GemBox.Xml.XEnum("sysDash")]
    SquareDot,
    [GemBox.Xml.XEnum("sysDashDot")]
    SystemDashDot,
    [GemBox.Xml.XEnum("sysDashDotDot")]
    SystemDashDotDot,
    [GemBox.Xml.XEnum("")]
    Custom,
}

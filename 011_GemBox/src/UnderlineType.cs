/// <summary>
/// Eighteen underline styles numbered 0 to 17, each tied by an XEnum attribute to its XML token;
/// several tokens are shortened forms that differ from the member names, such as sng for Single,
/// dbl for Double and wavyDbl for WavyDouble, so a member name is not always its XML value. None is
/// 0 and is therefore default(UnderlineType).
/// </summary>
internal enum UnderlineType : int
{
    [GemBox.Xml.XEnum("none")]
    None = 0,

    [GemBox.Xml.XEnum("sng")]
    Single = 1,

    [GemBox.Xml.XEnum("dbl")]
    Double = 2,

    [GemBox.Xml.XEnum("heavy")]
    Heavy = 3,

    [GemBox.Xml.XEnum("dotted")]
    Dotted = 4,

    [GemBox.Xml.XEnum("dottedHeavy")]
    DottedHeavy = 5,

    [GemBox.Xml.XEnum("dash")]
    Dash = 6,

    [GemBox.Xml.XEnum("dashHeavy")]
    DashHeavy = 7,

    [GemBox.Xml.XEnum("dashLong")]
    DashLong = 8,

    [GemBox.Xml.XEnum("dashLongHeavy")]
    DashLongHeavy = 9,

    [GemBox.Xml.XEnum("dotDash")]
    DotDash = 10,

    [GemBox.Xml.XEnum("dotDashHeavy")]
    DotDashHeavy = 11,

    [GemBox.Xml.XEnum("dotDotDash")]
    DotDotDash = 12,

    [GemBox.Xml.XEnum("dotDotDashHeavy")]
    DotDotDashHeavy = 13,

    [GemBox.Xml.XEnum("wavy")]
    Wavy = 14,

    [GemBox.Xml.XEnum("wavyHeavy")]
    WavyHeavy = 15,

    [GemBox.Xml.XEnum("wavyDbl")]
    WavyDouble = 16,

    [GemBox.Xml.XEnum("words")]
    Words = 17,
}

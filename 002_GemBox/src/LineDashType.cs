/// <summary>
/// Line dash styles, each tagged by XEnum with an XML token. Several member names differ from their
/// tokens, such as RoundDot tagged sysDot and SquareDot tagged sysDash, so look members up by token
/// and not by name.
/// </summary>
internal enum LineDashType : int {
	[GemBox.Xml.XEnum("solid")]
	Solid = 0,
	[GemBox.Xml.XEnum("dot")]
	Dot = 1,
	[GemBox.Xml.XEnum("dash")]
	Dash = 2,
	[GemBox.Xml.XEnum("dashDot")]
	DashDot = 3,
	[GemBox.Xml.XEnum("lgDash")]
	LongDash = 4,
	[GemBox.Xml.XEnum("lgDashDot")]
	LongDashDot = 5,
	[GemBox.Xml.XEnum("lgDashDotDot")]
	LongDashDotDot = 6,
	[GemBox.Xml.XEnum("sysDot")]
	RoundDot = 7,
	[GemBox.Xml.XEnum("sysDash")]
	SquareDot = 8,
	[GemBox.Xml.XEnum("sysDashDot")]
	SystemDashDot = 9,
	[GemBox.Xml.XEnum("sysDashDotDot")]
	SystemDashDotDot = 10,
	[GemBox.Xml.XEnum("")]
	Custom = 11,
}

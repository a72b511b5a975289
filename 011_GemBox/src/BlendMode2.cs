/// <summary>
/// Lists blend modes, each tied by an XEnum attribute to an XML token, with Normal ("norm") flagged
/// IsFallback.
/// </summary>
internal enum BlendMode2 : int
{
	[GemBox.Xml.XEnum("none")]
	None,
	[GemBox.Xml.XEnum("norm", IsFallback = true)]
	Normal,
	[GemBox.Xml.XEnum("lighten")]
	Lighten,
	[GemBox.Xml.XEnum("lightenLess")]
	LightenLess,
	[GemBox.Xml.XEnum("darken")]
	Darken,
	[GemBox.Xml.XEnum("darkenLess")]
	DarkenLess
}

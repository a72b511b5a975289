/// <summary>
/// Capitalization choices, each tagged by XEnum with the XML token none, small or all.
/// </summary>
internal enum CapitalizationType : int {
	[GemBox.Xml.XEnum("none")]
	None = 0,
	[GemBox.Xml.XEnum("small")]
	Small = 1,
	[GemBox.Xml.XEnum("all")]
	All = 2,
}

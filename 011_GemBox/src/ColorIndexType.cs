/*
 * Maps the color index kinds none, minor and major to their XEnum text.
 */
using GemBox.Xml;

internal enum ColorIndexType
{
	[XEnum("none")]
	None = 0,
	[XEnum("minor")]
	Minor = 1,
	[XEnum("major")]
	Major = 2,
}

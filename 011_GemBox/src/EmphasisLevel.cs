/*
 * Three emphasis levels, none, minor and major, each tied by XEnum to its lowercase token.
 */
#nullable disable

using GemBox.Xml;

enum EmphasisLevel : int
{
	[XEnum("none")]
	None = 0,

	[XEnum("minor")]
	Minor = 1,

	[XEnum("major")]
	Major = 2,
}

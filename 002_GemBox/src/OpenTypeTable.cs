/*
 * Names the tables that a TrueType or OpenType file may contain, using a uint backing type that
 * matches the 32-bit tag field of the font's table directory. Each member carries a
 * System.ComponentModel Description with a readable title, which code can read through reflection.
 */
using System.ComponentModel;

/// <summary>
/// Represents the name of a table in a TrueType or OpenType file.
/// For more information, please refer to Microsoft's documentation:
/// http://www.microsoft.com/typography/otspec180/otff.htm#DirTables.
/// </summary>
internal enum OpenTypeTable : uint {

	[Description("Character to glyph mapping")]
	cmap = 1668112752u,

	[Description("Font header")]
	head = 1751474532u,

	[Description("Horizontal header")]
	hhea = 1751672161u,

	[Description("Horizontal metrics")]
	hmtx = 1752003704u,

	[Description("Maximum profile")]
	maxp = 1835104368u,

	[Description("Naming table")]
	name = 1851878757u,

	/// <summary>
	/// The member name drops the slash because a C# identifier cannot contain one; the Description
	/// keeps the OS/2 spelling.
	/// </summary>
	[Description("OS/2 and Windows specific metrics")]
	OS2 = 1330851634u,

	[Description("PostScript information")]
	post = 1886352244u,

	[Description("Control Value Table")]
	cvt = 1668707360u,

	[Description("Font program")]
	fpgm = 1718642541u,

	/// <summary>
	/// glyf holds TrueType outlines and is located through the offsets in loca, whose short or long
	/// form is set in head.
	/// </summary>
	[Description("Glyph data")]
	glyf = 1735162214u,

	[Description("Index to location")]
	loca = 1819239265u,

	[Description("CVT Program")]
	prep = 1886545264u,

	[Description("Grid-fitting/Scan-conversion")]
	gasp = 1734439792u,

	/// <summary>
	/// CFF holds Compact Font Format outlines, the alternative to glyf and loca for glyph data.
	/// </summary>
	[Description("Compact Font Format 1.0")]
	CFF = 1128678944u,

	[Description("Embedded bitmap data")]
	EBDT = 1161970772u,

	[Description("Color bitmap data")]
	CBDT = 1128416340u,

	[Description("Standard bitmap graphics")]
	sbix = 1935829368u,

	[Description("Bitmap font header")]
	bhed = 1651008868u,

	[Description("Color glyph layers")]
	COLR = 1129270354u,

	[Description("Color palette")]
	CPAL = 1129333068u,

	[Description("Font variations")]
	fvar = 1719034226u,

	[Description("Digital signature")]
	DSIG = 1146308935u,

	[Description("Horizontal device metrics")]
	hdmx = 1751412088u,

	[Description("Kerning")]
	kern = 1801810542u,

	[Description("Linear threshold data")]
	LTSH = 1280594760u,

	[Description("PCL 5 data")]
	PCLT = 1346587732u,

	[Description("Vertical device metrics")]
	VDMX = 1447316824u,

	[Description("Vertical Metrics header")]
	vhea = 1986553185u,

	[Description("Vertical Metrics")]
	vmtx = 1986884728u
}

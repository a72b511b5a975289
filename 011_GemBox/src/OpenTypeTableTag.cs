/*
 * Maps OpenType table tags to uint values. Each value packs the tag's four ASCII characters in
 * big-endian order, so a tag read as a big-endian 32-bit integer casts straight to a member. For
 * example, head is the bytes 0x68 0x65 0x61 0x64, which gives 1751474532. Tags that are not listed
 * cast to unnamed values.
 */
using System;
using System.ComponentModel;

internal enum OpenTypeTableTag : uint
{
	[Description("Character to glyph mapping")]
	cmap = 1668112752U,
	[Description("Font header")]
	head = 1751474532U,
	[Description("Horizontal header")]
	hhea = 1751672161U,
	[Description("Horizontal metrics")]
	hmtx = 1752003704U,
	[Description("Maximum profile")]
	maxp = 1835104368U,
	[Description("Naming table")]
	name = 1851878757U,
	/// <summary>
	/// The four-character tag is OS/2. A slash cannot appear in an identifier, so the member is
	/// named OS2, but its value still packs the slash.
	/// </summary>
	[Description("OS/2 and Windows specific metrics")]
	OS2 = 1330851634U,
	[Description("PostScript information")]
	post = 1886352244U,
	/// <summary>
	/// The tag is cvt followed by a space, so the packed value ends in 0x20. CFF likewise carries a
	/// trailing space.
	/// </summary>
	[Description("Control Value Table")]
	cvt = 1668707360U,
	[Description("Font program")]
	fpgm = 1718642541U,
	[Description("Glyph data")]
	glyf = 1735162214U,
	[Description("Index to location")]
	loca = 1819239265U,
	[Description("CVT Program")]
	prep = 1886545264U,
	[Description("Grid-fitting/Scan-conversion")]
	gasp = 1734439792U,
	[Description("Compact Font Format 1.0")]
	CFF = 1128678944U,
	[Description("Embedded bitmap data")]
	EBDT = 1161970772U,
	[Description("Color bitmap data")]
	CBDT = 1128416340U,
	[Description("Standard bitmap graphics")]
	sbix = 1935829368U,
	[Description("Bitmap font header")]
	bhed = 1651008868U,
	[Description("Font variations")]
	fvar = 1719034226U,
	[Description("Digital signature")]
	DSIG = 1146308935U,
	[Description("Horizontal device metrics")]
	hdmx = 1751412088U,
	[Description("Kerning")]
	kern = 1801810542U,
	[Description("Linear threshold data")]
	LTSH = 1280594760U,
	[Description("PCL 5 data")]
	PCLT = 1346587732U,
	[Description("Vertical device metrics")]
	VDMX = 1447316824U,
	[Description("Vertical Metrics header")]
	vhea = 1986553185U,
	[Description("Vertical Metrics")]
	vmtx = 1986884728U
}

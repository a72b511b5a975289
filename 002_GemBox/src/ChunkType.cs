/// <summary>
/// Lists PNG chunk types, each with a readable Description label. The member names keep the exact
/// casing of the PNG standard, where the casing carries meaning. An uppercase first letter marks a
/// critical chunk (IHDR, PLTE, IDAT, IEND). A lowercase first letter marks an ancillary chunk that
/// a decoder may skip. The integer values are large and not sequential, so they can't be treated as
/// a dense range or used as array indices.
/// </summary>
internal enum ChunkType : int {
	[System.ComponentModel.Description("Image header")]
	IHDR = 1229472850,
	[System.ComponentModel.Description("Palette")]
	PLTE = 1347179589,
	[System.ComponentModel.Description("Image data")]
	IDAT = 1229209940,
	[System.ComponentModel.Description("image trailer")]
	IEND = 1229278788,
	[System.ComponentModel.Description("Transparency")]
	tRNS = 1951551059,
	[System.ComponentModel.Description("Primary chromaticities and white point")]
	cHRM = 1665684045,
	[System.ComponentModel.Description("Image gamma")]
	gAMA = 1732332865,
	[System.ComponentModel.Description("Embedded ICC profile")]
	iCCP = 1766015824,
	[System.ComponentModel.Description("Significant bits")]
	sBIT = 1933723988,
	[System.ComponentModel.Description("Standard RGB colour space")]
	sRGB = 1934772034,
	[System.ComponentModel.Description("International textual data")]
	iTXt = 1767135348,
	[System.ComponentModel.Description("Textual data")]
	tEXt = 1950701684,
	[System.ComponentModel.Description("Compressed textual data")]
	zTXt = 2052348020,
	[System.ComponentModel.Description("Background colour")]
	bKGD = 1649100612,
	[System.ComponentModel.Description("Image histogram")]
	hIST = 1749635924,
	[System.ComponentModel.Description("Physical pixel dimensions")]
	pHYs = 1883789683,
	[System.ComponentModel.Description("Suggested palette")]
	sPLT = 1934642260,
	[System.ComponentModel.Description("Exchangeable Image File (Exif) Profile")]
	eXIf = 1700284774,
	[System.ComponentModel.Description("Image last-modification time")]
	tIME = 1950960965,
}

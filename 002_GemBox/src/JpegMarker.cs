/*
 * Names the marker codes of JPEG, JPEG-LS and JPEG 2000 codestreams as byte values, each with a
 * DescriptionAttribute label readable through reflection. In a stream, each marker is written as
 * 0xFF followed by this byte, so the enum holds only the second byte. All values are distinct, so
 * both families share one enum and casting a byte yields at most one name. Bytes with no member,
 * such as 2, stay unnamed numbers.
 */
using System.ComponentModel;

/// <summary>
/// The byte backing lets a marker byte cast directly; for example, 0xD8 becomes SOI (216).
/// </summary>
internal enum JpegMarker : byte
{
	/// <summary>
	/// 0 follows 0xFF when a literal 0xFF byte is stuffed inside entropy-coded data, so that pair
	/// does not start a segment.
	/// </summary>
	[Description("Entropy-coded data segment")]
	EntropyCodedDataSegment = 0,
	/// <summary>
	/// The JPEG 2000 codes lie from 79 to 148, below the JPEG range that starts at 192. The only
	/// nonzero code below 79 is TEM at 1.
	/// </summary>
	[Description("JPEG 2000 Start of codestream")]
	SOC = 79,
	[Description("JPEG 2000 Start of tile-part")]
	SOT = 144,
	[Description("JPEG 2000 Start of data")]
	SOD = 147,
	[Description("JPEG 2000 Image and tile size")]
	SIZ = 81,
	[Description("JPEG 2000 Coding style default")]
	COD = 82,
	[Description("JPEG 2000 Coding style component")]
	COC = 83,
	[Description("JPEG 2000 Quantization default")]
	QCD = 92,
	[Description("JPEG 2000 Quantization component")]
	QCC = 93,
	[Description("JPEG 2000 Region-of-interest")]
	RGN = 94,
	[Description("JPEG 2000 Progression order change")]
	POC = 95,
	[Description("JPEG 2000 Packed packet headers, tile-part header")]
	TLM = 85,
	[Description("JPEG 2000 Tile-part lengths")]
	PLM = 87,
	[Description("JPEG 2000 Packet length, main header")]
	PLT = 88,
	[Description("JPEG 2000 Packet length, tile-part header")]
	PPM = 96,
	[Description("JPEG 2000 Packed packet headers, main header")]
	PPT = 97,
	[Description("JPEG 2000 Component registration")]
	CRG = 99,
	[Description("JPEG 2000 Comment")]
	COM_JPEG2000 = 100,
	[Description("JPEG 2000 Start of packet")]
	SOP = 145,
	[Description("JPEG 2000 End of packet header")]
	EPH = 146,
	[Description("JPEG 2000 extension Quantization default, precinct")]
	QPD = 90,
	[Description("JPEG 2000 extension Quantization component, precinct")]
	QPC = 91,
	[Description("JPEG 2000 extension Variable DC offset")]
	DCO = 112,
	[Description("Visual masking")]
	VMS = 113,
	[Description("JPEG 2000 extension Downsampling factor style")]
	DFS = 114,
	[Description("JPEG 2000 extension Arbitrary decomposition style")]
	ADS = 115,
	[Description("JPEG 2000 extension Multiple component transformation definition")]
	MCT = 116,
	[Description("JPEG 2000 extension Multiple component collection")]
	MCC = 117,
	[Description("JPEG 2000 extension Non-linearity point transformation")]
	NLT = 118,
	[Description("JPEG 2000 extension Multiple component transformation ordering")]
	MCO = 119,
	[Description("JPEG 2000 extension Component bit depth")]
	CBD = 120,
	[Description("JPEG 2000 extension Arbitrary transformation kernels")]
	ATK = 121,
	[Description("JPEG 2000 extension Precinct length, tile-part header")]
	RLT = 148,
	[Description("For temporary private use in arithmetic coding")]
	TEM = 1,
	/// <summary>
	/// Frame-start codes fill 192 to 207 except DHT 196, JPG 200 and DAC 204, so a range test for
	/// SOF must exclude those three. For example, 194 is SOF2 but 196 is DHT.
	/// </summary>
	[Description("Baseline DCT")]
	SOF0 = 192,
	[Description("Extended sequential DCT, Huffman coding")]
	SOF1 = 193,
	[Description("Progressive DCT, Huffman coding")]
	SOF2 = 194,
	[Description("Lossless (sequential), Huffman coding")]
	SOF3 = 195,
	[Description("Define Huffman table(s)")]
	DHT = 196,
	[Description("Differential sequential DCT, Huffman coding")]
	SOF5 = 197,
	[Description("Differential progressive DCT, Huffman coding")]
	SOF6 = 198,
	[Description("Differential lossless (sequential), Huffman coding")]
	SOF7 = 199,
	[Description("Reserved for JPEG extensions")]
	JPG = 200,
	[Description("Extended sequential DCT, arithmetic coding")]
	SOF9 = 201,
	[Description("Progressive DCT, arithmetic coding")]
	SOF10 = 202,
	[Description("Lossless (sequential), arithmetic coding")]
	SOF11 = 203,
	[Description("Define arithmetic coding conditioning(s)")]
	DAC = 204,
	[Description("Differential sequential DCT, arithmetic coding")]
	SOF13 = 205,
	[Description("Differential progressive DCT, arithmetic coding")]
	SOF14 = 206,
	[Description("Differential lossless (sequential), arithmetic coding")]
	SOF15 = 207,
	/// <summary>
	/// RST0 to RST7 are consecutive, so the marker for restart count n is 208 + n mod 8. A count of
	/// 10 gives 208 + 2 = 210, which is RST2.
	/// </summary>
	[Description("Restart with modulo 8 count \"0\"")]
	RST0 = 208,
	[Description("Restart with modulo 8 count \"1\"")]
	RST1 = 209,
	[Description("Restart with modulo 8 count \"2\"")]
	RST2 = 210,
	[Description("Restart with modulo 8 count \"3\"")]
	RST3 = 211,
	[Description("Restart with modulo 8 count \"4\"")]
	RST4 = 212,
	[Description("Restart with modulo 8 count \"5\"")]
	RST5 = 213,
	[Description("Restart with modulo 8 count \"6\"")]
	RST6 = 214,
	[Description("Restart with modulo 8 count \"7\"")]
	RST7 = 215,
	/// <summary>
	/// In JPEG, SOI, EOI, TEM and RST0 to RST7 stand alone with no length field after the marker.
	/// </summary>
	[Description("Start of image")]
	SOI = 216,
	[Description("End of image")]
	EOI = 217,
	[Description("Start of scan")]
	SOS = 218,
	[Description("Define quantization table(s)")]
	DQT = 219,
	[Description("Define number of lines")]
	DNL = 220,
	[Description("Define restart interval")]
	DRI = 221,
	[Description("Define hierarchical progression")]
	DHP = 222,
	[Description("Expand reference component(s)")]
	EXP = 223,
	/// <summary>
	/// APP0 to APP15 are consecutive from 224, so APPn is 224 + n; for example, APP14 is 238.
	/// </summary>
	[Description("Reserved for application segments 0")]
	APP0 = 224,
	[Description("Reserved for application segments 1")]
	APP1 = 225,
	[Description("Reserved for application segments 2")]
	APP2 = 226,
	[Description("Reserved for application segments 3")]
	APP3 = 227,
	[Description("Reserved for application segments 4")]
	APP4 = 228,
	[Description("Reserved for application segments 5")]
	APP5 = 229,
	[Description("Reserved for application segments 6")]
	APP6 = 230,
	[Description("Reserved for application segments 7")]
	APP7 = 231,
	[Description("Reserved for application segments 8")]
	APP8 = 232,
	[Description("Reserved for application segments 9")]
	APP9 = 233,
	[Description("Reserved for application segments 10")]
	APP10 = 234,
	[Description("Reserved for application segments 11")]
	APP11 = 235,
	[Description("Reserved for application segments 12")]
	APP12 = 236,
	[Description("Reserved for application segments 13")]
	APP13 = 237,
	[Description("Reserved for application segments 14")]
	APP14 = 238,
	[Description("Reserved for application segments 15")]
	APP15 = 239,
	/// <summary>
	/// JPG9 to JPG13 (249 to 253) sit just below COM. The range 240 to 248 belongs to the extension
	/// and JPEG-LS members declared after COM, so declaration order does not follow value order.
	/// </summary>
	[Description("Reserved for JPEG extensions 9")]
	JPG9 = 249,
	[Description("Reserved for JPEG extensions 10")]
	JPG10 = 250,
	[Description("Reserved for JPEG extensions 11")]
	JPG11 = 251,
	[Description("Reserved for JPEG extensions 12")]
	JPG12 = 252,
	[Description("Reserved for JPEG extensions 13")]
	JPG13 = 253,
	[Description("Comment")]
	COM = 254,
	[Description("JPEG Version 1 extension Version")]
	VER = 240,
	[Description("JPEG Version 1 extension Define tiled image")]
	DTI = 241,
	[Description("JPEG Version 1 extension Define tile")]
	DTT = 242,
	[Description("JPEG Version 1 extension Selectively refined frame")]
	SRF = 243,
	[Description("JPEG Version 1 extension Selectively refined scan")]
	SRS = 244,
	[Description("JPEG Version 1 extension Define component registration")]
	DCR = 245,
	[Description("JPEG Version 1 extension Define quantizer scale selection")]
	DQS = 246,
	[Description("JPEG-LS Start of Frame")]
	SOF55 = 247,
	[Description("JPEG-LS preset parameters")]
	LSE = 248,
}

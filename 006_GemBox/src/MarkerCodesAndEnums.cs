/*
 * Declares the enums and small interfaces that other parts of the program use to name codes and
 * pass values around. Most members are plain constants. Several enums pin their numbers to
 * external formats: MarkerCode holds the byte that follows 0xFF in a JPEG or JPEG 2000 marker, and
 * RasterOperation2 holds the GDI ternary raster-operation index. ScreenMode and BoundsData are bit
 * sets whose zero-valued members share a value with each other. The only executable member is a
 * native CoreText import, which works on macOS alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Xml;

/// <summary>
/// Each value is the second byte of a two-byte marker whose first byte is 0xFF, so SOI = 216 = 0xD8
/// stands for FF D8. JPEG 2000, JPEG and JPEG extension codes share one byte range, so members are
/// not in numeric order. Zero is not a standalone marker; it stands for entropy-coded data. The
/// Description text is the only label the enum carries and is not checked against the values.
/// </summary>
internal enum MarkerCode : byte
{
	[Description("Entropy-coded data segment")]
	EntropyCodedDataSegment = 0,
	/// <summary>
	/// 79 is 0x4F, so the JPEG 2000 codestream opens with FF 4F.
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
	/// <summary>
	/// TEM = 1 is the lowest real code; it sits apart from the 0xC0–0xFE range used by ordinary
	/// JPEG markers.
	/// </summary>
	[Description("For temporary private use in arithmetic coding")]
	TEM = 1,
	[Description("Baseline DCT")]
	SOF0 = 192,
	[Description("Extended sequential DCT, Huffman coding")]
	SOF1 = 193,
	[Description("Progressive DCT, Huffman coding")]
	SOF2 = 194,
	[Description("Lossless (sequential), Huffman coding")]
	SOF3 = 195,
	/// <summary>
	/// 196, 200 and 204 lie inside the SOF0–SOF15 run but are DHT, JPG and DAC, so a range test
	/// alone cannot tell whether a code starts a frame.
	/// </summary>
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
	/// RST0–RST7 are contiguous (208–215), so RST0 + (n % 8) gives the marker for the n-th restart
	/// interval; for n = 9 that is 209, RST1.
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
	/// APP0–APP15 run from 224 to 239, so APPn = 224 + n; APP14 is 238.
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
	/// JPG10 to COM take their values by counting up from 249, so COM is 254 (0xFE).
	/// </summary>
	[Description("Reserved for JPEG extensions 9")]
	JPG9 = 249,
	[Description("Reserved for JPEG extensions 10")]
	JPG10,
	[Description("Reserved for JPEG extensions 11")]
	JPG11,
	[Description("Reserved for JPEG extensions 12")]
	JPG12,
	[Description("Reserved for JPEG extensions 13")]
	JPG13,
	[Description("Comment")]
	COM,
	/// <summary>
	/// Counting up from VER = 240 gives DQS = 246, SOF55 = 247 and LSE = 248, which fills the gap
	/// between APP15 and JPG9.
	/// </summary>
	[Description("JPEG Version 1 extension Version")]
	VER = 240,
	[Description("JPEG Version 1 extension Define tiled image")]
	DTI,
	[Description("JPEG Version 1 extension Define tile")]
	DTT,
	[Description("JPEG Version 1 extension Selectively refined frame")]
	SRF,
	[Description("JPEG Version 1 extension Selectively refined scan")]
	SRS,
	[Description("JPEG Version 1 extension Define component registration")]
	DCR,
	[Description("JPEG Version 1 extension Define quantizer scale selection")]
	DQS,
	[Description("JPEG-LS Start of Frame")]
	SOF55,
	[Description("JPEG-LS preset parameters")]
	LSE
}
/// <summary>
/// SetAttribute takes the priority first and the text second, while AddEntry takes the text first
/// and the priority last; callers must keep the argument order of each method.
/// </summary>
internal interface IRecordBuilder
{
	void SetAttribute(int lineBreakPriority, string text);
	void AddEntry(string text, int level, int lineBreakPriority);
	void Reset();
}
/// <summary>
/// T is covariant, so an Iterator&lt;string&gt; can be used where an Iterator&lt;object&gt; is
/// expected. SpecialName marks GetTag as having special meaning to tools and compilers.
/// </summary>
internal interface Iterator<out T> : IStatefulItem, IResettable3
{
	[SpecialName]
	T GetTag();
}
internal interface FontResources
{
	byte[] ReadBytes(Stream stream);
}
internal enum BrushUnits
{
	Absolute,
	RelativeToBoundingBox
}
internal enum HitTestResult
{
	IsOn,
	IsInside,
	IsOutside
}
/// <summary>
/// The sixteen members, numbered 0 to 15, line up with the operator categories of a PDF content
/// stream.
/// </summary>
internal enum ClippingKind
{
	GeneralGraphicsState,
	SpecialGraphicsState,
	PathConstruction,
	PathPainting,
	ClippingPaths,
	TextObjects,
	TextState,
	TextPositioning,
	TextShowing,
	Type3Fonts,
	Color,
	ShadingPatterns,
	InlineImages,
	XObjects,
	MarkedContent,
	Compatibility
}
/// <summary>
/// Follows the Windows GDI brush styles, counting from BS_SOLID = 0 to BS_MONOPATTERN = 9.
/// </summary>
internal enum BrushStyle2 : uint
{
	BS_SOLID = 0u,
	BS_NULL,
	BS_HATCHED,
	BS_PATTERN,
	BS_INDEXED,
	BS_DIBPATTERN,
	BS_DIBPATTERNPT,
	BS_PATTERN8X8,
	BS_DIBPATTERN8X8,
	BS_MONOPATTERN
}
/// <summary>
/// Bit 1 selects default screens and bit 2 selects lines per inch. None, NotDefaultScreens and
/// UnitLinesPerCm all equal 0, so test the bits rather than compare names. Without [Flags], the
/// value 3 (DefaultScreens plus UnitLinesPerInch) has no name and formats as "3".
/// </summary>
internal enum ScreenMode : int
{
	None = 0,
	DefaultScreens = 1,
	NotDefaultScreens = 0,
	UnitLinesPerInch = 2,
	UnitLinesPerCm = 0
}
/// <summary>
/// There is no member for 0, so default(BackgroundMode) matches neither name.
/// </summary>
internal enum BackgroundMode : uint
{
	TRANSPARENT = 1u,
	OPAQUE = 2u
}
/// <summary>
/// Each value is the truth-table byte of a GDI ternary raster operation. The inputs are pattern P =
/// 0xF0, source S = 0xCC and destination D = 0xAA, and each name is the operation in reverse Polish
/// order. For example, SRCAND = 0xCC &amp; 0xAA = 0x88 = 136, DSTINVERT = ~0xAA = 0x55 = 85, and
/// MERGEPAINT = ~0xCC | 0xAA = 0xBB = 187. All 256 byte values are present.
/// </summary>
internal enum RasterOperation2 : int
{
	BLACKNESS = 0,
	DPSOON = 1,
	DPSONA = 2,
	PSON = 3,
	SDPONA = 4,
	DPON = 5,
	PDSXNON = 6,
	PDSAON = 7,
	SDPNAA = 8,
	PDSXON = 9,
	DPNA = 10,
	PSDNAON = 11,
	SPNA = 12,
	PDSNAON = 13,
	PDSONON = 14,
	PN = 15,
	PDSONA = 16,
	NOTSRCERASE = 17,
	SDPXNON = 18,
	SDPAON = 19,
	DPSXNON = 20,
	DPSAON = 21,
	PSDPSANAXX = 22,
	SSPXDSXAXN = 23,
	SPXPDXA = 24,
	SDPSANAXN = 25,
	PDSPAOX = 26,
	SDPSXAXN = 27,
	PSDPAOX = 28,
	DSPDXAXN = 29,
	PDSOX = 30,
	PDSOAN = 31,
	DPSNAA = 32,
	SDPXON = 33,
	DSNA = 34,
	SPDNAON = 35,
	SPXDSXA = 36,
	PDSPANAXN = 37,
	SDPSAOX = 38,
	SDPSXNOX = 39,
	DPSXA = 40,
	PSDPSAOXXN = 41,
	DPSANA = 42,
	SSPXPDXAXN = 43,
	SPDSOAX = 44,
	PSDNOX = 45,
	PSDPXOX = 46,
	PSDnoan = 47,
	PSNA = 48,
	SDPNAON = 49,
	SDPSOOX = 50,
	NOTSRCCOPY = 51,
	SPDSAOX = 52,
	SPDSXNOX = 53,
	SDPOX = 54,
	SDPOAN = 55,
	PSDPOAX = 56,
	SPDNOX = 57,
	SPDSXOX = 58,
	SPDNOAN = 59,
	PSX = 60,
	SPDSONOX = 61,
	SPDSNAOX = 62,
	PSAN = 63,
	PSDNAA = 64,
	DPSXON = 65,
	SDXPDXA = 66,
	SPDSANAXN = 67,
	SRCERASE = 68,
	DPSNAON = 69,
	DSPDAOX = 70,
	PSDPXAXN = 71,
	SDPXA = 72,
	PDSPDAOXXN = 73,
	DPSDOAX = 74,
	PDSNOX = 75,
	SDPANA = 76,
	SSPXDSXOXN = 77,
	PDSPXOX = 78,
	PDSNOAN = 79,
	PDNA = 80,
	DSPNAON = 81,
	DPSDAOX = 82,
	SPDSXAXN = 83,
	DPSONON = 84,
	DSTINVERT = 85,
	DPSOX = 86,
	DPSOAN = 87,
	PDSPOAX = 88,
	DPSNOX = 89,
	PATINVERT = 90,
	DPSDONOX = 91,
	DPSDXOX = 92,
	DPSNOAN = 93,
	DPSDNAOX = 94,
	DPAN = 95,
	PDSXA = 96,
	DSPDSAOXXN = 97,
	DSPDOAX = 98,
	SDPNOX = 99,
	SDPSOAX = 100,
	DSPNOX = 101,
	SRCINVERT = 102,
	SDPSONOX = 103,
	DSPDSONOXXN = 104,
	PDSXXN = 105,
	DPSAX = 106,
	PSDPSOAXXN = 107,
	SDPAX = 108,
	PDSPDOAXXN = 109,
	SDPSNOAX = 110,
	PDXNAN = 111,
	PDSANA = 112,
	SSDXPDXAXN = 113,
	SDPSXOX = 114,
	SDPNOAN = 115,
	DSPDXOX = 116,
	DSPNOAN = 117,
	SDPSNAOX = 118,
	DSAN = 119,
	PDSAX = 120,
	DSPDSOAXXN = 121,
	DPSDNOAX = 122,
	SDPXNAN = 123,
	SPDSNOAX = 124,
	DPSXNAN = 125,
	SPXDSXO = 126,
	DPSAAN = 127,
	DPSAA = 128,
	SPXDSXON = 129,
	DPSXNA = 130,
	SPDSNOAXN = 131,
	SDPXNA = 132,
	PDSPNOAXN = 133,
	DSPDSOAXX = 134,
	PDSAXN = 135,
	SRCAND = 136,
	SDPSNAOXN = 137,
	DSPNOA = 138,
	DSPDXOXN = 139,
	SDPNOA = 140,
	SDPSXOXN = 141,
	SSDXPDXAX = 142,
	PDSANAN = 143,
	PDSXNA = 144,
	SDPSNOAXN = 145,
	DPSDPOAXX = 146,
	SPDAXN = 147,
	PSDPSOAXX = 148,
	DPSAXN = 149,
	DPSXX = 150,
	PSDPSONOXX = 151,
	SDPSONOXN = 152,
	DSXN = 153,
	DPSNAX = 154,
	SDPSOAXN = 155,
	SPDNAX = 156,
	DSPDOAXN = 157,
	DSPDSAOXX = 158,
	PDSXAN = 159,
	DPA = 160,
	PDSPNAOXN = 161,
	DPSNOA = 162,
	DPSDXOXN = 163,
	PDSPONOXN = 164,
	PDXN = 165,
	DSPNAX = 166,
	PDSPOAXN = 167,
	DPSOA = 168,
	DPSOXN = 169,
	D = 170,
	DPSONO = 171,
	SPDSXAX = 172,
	DPSDAOXN = 173,
	DSPNAO = 174,
	DPNO = 175,
	PDSNOA = 176,
	PDSPXOXN = 177,
	SSPXDSXOX = 178,
	SDPANAN = 179,
	PSDNAX = 180,
	DPSDOAXN = 181,
	DPSDPAOXX = 182,
	SDPXAN = 183,
	PSDPXAX = 184,
	DSPDAOXN = 185,
	DPSNAO = 186,
	MERGEPAINT = 187,
	SPDSANAX = 188,
	SDXPDXAN = 189,
	DPSXO = 190,
	DPSANO = 191,
	MERGECOPY = 192,
	SPDSNAOXN = 193,
	SPDSONOXN = 194,
	PSXN = 195,
	SPDNOA = 196,
	SPDSXOXN = 197,
	SDPNAX = 198,
	PSDPOAXN = 199,
	SDPOA = 200,
	SPDOXN = 201,
	DPSDXAX = 202,
	SPDSAOXN = 203,
	SRCCOPY = 204,
	SDPONO = 205,
	SDPNAO = 206,
	SPNO = 207,
	PSDNOA = 208,
	PSDPXOXN = 209,
	PDSNAX = 210,
	SPDSOAXN = 211,
	SSPXPDXAX = 212,
	DPSANAN = 213,
	PSDPSAOXX = 214,
	DPSXAN = 215,
	PDSPXAX = 216,
	SDPSAOXN = 217,
	DPSDANAX = 218,
	SPXDSXAN = 219,
	SPDNAO = 220,
	SDNO = 221,
	SDPXO = 222,
	SDPANO = 223,
	PDSOA = 224,
	PDSOXN = 225,
	DSPDXAX = 226,
	PSDPAOXN = 227,
	SDPSXAX = 228,
	PDSPAOXN = 229,
	SDPSANAX = 230,
	SPXPDXAN = 231,
	SSPXDSXAX = 232,
	DSPDSANAXXN = 233,
	DPSAO = 234,
	DPSXNO = 235,
	SDPAO = 236,
	SDPXNO = 237,
	SRCPAINT = 238,
	SDPNOO = 239,
	PATCOPY = 240,
	PDSONO = 241,
	PDSNAO = 242,
	PSNO = 243,
	PSDNAO = 244,
	PDNO = 245,
	PDSXO = 246,
	PDSANO = 247,
	PDSAO = 248,
	PDSXNO = 249,
	DPO = 250,
	PATPAINT = 251,
	PSO = 252,
	PSDNOO = 253,
	DPSOO = 254,
	WHITENESS = 255
}
internal enum ClearMode
{
	Preserve,
	Clear
}
internal enum MarkerKind
{
	Text,
	Rectangle,
	Image,
	Line,
	Paragraph,
	Page,
	Section,
	Cluster,
	Segment,
	Block,
	Table,
	TableColumn,
	TableRow,
	TableCell,
	BorderLine,
	SingleBorder,
	MultipleBorders
}
/// <summary>
/// Numbers come in groups of ten: comparisons 0–5, arithmetic 10–15 and Concat 20. Inserting a
/// member changes the numbers of the members after it in its group.
/// </summary>
internal enum BinaryOperator
{
	Equal,
	NotEqual,
	Greater,
	GreaterOrEqual,
	Less,
	LessOrEqual,
	Add = 10,
	Subtract,
	Multiply,
	Divide,
	Modulo,
	Power,
	Concat = 20
}
/// <summary>
/// Each value equals the number of drawn lines, from 0 for None to 3 for Triple.
/// </summary>
internal enum LineStyle2
{
	None,
	Single,
	Double,
	Triple
}
internal enum JustificationMode
{
	None,
	InterWord,
	InterCharacter
}
internal enum PathRole
{
	Subject,
	Clip
}
/// <summary>
/// Values 0–3 match the four disposal methods of the GIF graphic control extension, in the same
/// order.
/// </summary>
internal enum TrackMode
{
	Unspecified,
	NotDispose,
	RestoreToBackground,
	RestoreToPrevious
}
/// <summary>
/// Numbering starts at 1 and runs to 13. Each member is paired with an event string through XEnum,
/// and 0 has no member.
/// </summary>
internal enum VbaAssociation
{
	[XEnum("eventDocNew")]
	New = 1,
	[XEnum("eventDocOpen")]
	Open,
	[XEnum("eventDocClose")]
	Close,
	[XEnum("eventDocSync")]
	Sync,
	[XEnum("eventDocXmlAfterInsert")]
	XmlAfterInsert,
	[XEnum("eventDocXmlBeforeDelete")]
	XmlBeforeDelete,
	[XEnum("eventDocContentControlAfterInsert")]
	ContentControlAfterInsert,
	[XEnum("eventDocContentControlBeforeDelete")]
	ContentControlBeforeDelete,
	[XEnum("eventDocContentControlOnExit")]
	ContentControlOnExit,
	[XEnum("eventDocContentControlOnEnter")]
	ContentControlOnEnter,
	[XEnum("eventDocStoreUpdate")]
	StoreUpdate,
	[XEnum("eventDocContentControlContentUpdate")]
	ContentControlContentUpdate,
	[XEnum("eventDocBuildingBlockAfterInsert")]
	BuildingBlockAfterInsert
}
internal static class NativeFontMethods
{
	/// <summary>
	/// Binds to CoreText on macOS; on other systems the first call fails to load the library. The
	/// pointer returned is a Core Foundation array obtained under the Copy rule, so its owner must
	/// release it. CharSet has no effect here because the function takes no strings.
	/// </summary>
	[DllImport("/System/Library/Frameworks/CoreText.framework/Versions/A/CoreText", EntryPoint = "CTFontManagerCopyAvailableFontURLs", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	public static extern nint CTFontManagerCopyAvailableFontURLs();
}
internal enum JoinStyle2
{
	Miter,
	Bevel,
	Round,
	MiterClipped
}
/// <summary>
/// The value is bits per pixel, so bytes per pixel is the value divided by 8; Pixel24 gives 3.
/// </summary>
internal enum BitDepth3 : byte
{
	Pixel8 = 8,
	Pixel16 = 16,
	Pixel24 = 24,
	Pixel32 = 32
}
internal enum AllocationOptions
{
	None,
	Clean
}
/// <summary>
/// Each pair of names shares one bit: opacity bit 0, reflectivity bit 1, polarity bit 2, chroma bit
/// 3. The zero members cannot be tested with HasFlag, because every value contains 0. For example,
/// 5 reads as transparent, glossy, negative and color.
/// </summary>
internal enum BoundsData : long
{
	OpacityTransparent = 1L,
	OpacityReflective = 0L,
	ReflectivityMatte = 2L,
	ReflectivityGlossy = 0L,
	PolarityNegative = 4L,
	PolarityPositive = 0L,
	ChromaBlackWhite = 8L,
	ChromaColor = 0L
}
internal enum TokenKind2 : int
{
	SID,
	Boolean,
	Number,
	Array,
	Delta,
	NumberNumber,
	SID_SID_Number
}
/// <summary>
/// Reads and writes a single item through a getter and setter pair; T is limited to IValueHolder
/// implementations.
/// </summary>
internal interface IDataSink<T> where T : IValueHolder
{
	T GetItem();
	void SetItem(T value);
}

/*
 * Declares the program's internal enumerations. Each one is a named set of integer codes with an
 * explicit backing type. Some give two names to one value, and some are bit sets combined with
 * bitwise OR. JpegMarker attaches a Description attribute to each code. No enum carries the Flags
 * attribute, so ToString prints a combined value that has no name as a plain number.
 */
using System.ComponentModel;

/// <summary>
/// Level0 to Level6 are 0 to 6, and Fastest, Default and BestQuality share the values 0, 4 and 6.
/// ToString on a shared value can return either name, so compare levels by value, not by name.
/// </summary>
internal enum CompressionLevel2 : int
{
	Level0 = 0,
	Fastest = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Default = 4,
	Level5 = 5,
	Level6 = 6,
	BestQuality = 6,
}

/// <summary>
/// Byte-backed, so most members are the code byte that follows the 0xFF prefix of a JPEG or JPEG
/// 2000 marker, e.g. SOI 216 is 0xD8 and SOC 79 is 0x4F. Members are grouped by standard, not
/// sorted by value, and each Description can be read through reflection.
/// </summary>
internal enum JpegMarker : byte
{
	/// <summary>
	/// Zero is not a marker code. It stands for the data between markers and is also
	/// default(JpegMarker).
	/// </summary>
	[Description("Entropy-coded data segment")]
	EntropyCodedDataSegment = 0,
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
	/// RST0 to RST7 run from 208 to 215 without gaps, so the restart index is the value minus 208,
	/// e.g. RST3 gives 211 - 208 = 3.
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
	/// APP0 to APP15 fill 224 to 239 without gaps, so the value minus 224 gives the segment number,
	/// e.g. APP14 gives 238 - 224 = 14.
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
	/// The numbered JPG codes start at 249, because VER through LSE further down take 240 to 248
	/// and the lone JPG member is 200.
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

/// <summary>
/// Values run from 0 to 13 without gaps, so a value is in range exactly when it lies between
/// DateTime and Ascii.
/// </summary>
internal enum IccDataType : int
{
	DateTime = 0,
	Float32 = 1,
	Position = 2,
	Response16 = 3,
	S15Fixed16 = 4,
	U16Fixed16 = 5,
	U1Fixed15 = 6,
	U8Fixed8 = 7,
	UInt16 = 8,
	UInt32 = 9,
	UInt64 = 10,
	UInt8 = 11,
	Xyz = 12,
	Ascii = 13,
}

internal enum DisposalMethod : int
{
	Clear = 0,
	Preserve = 1,
}

/// <summary>
/// Each group is one bit (1, 2 and 4), and All is 7, their OR. A mask such as IfdTags | GpsTags is
/// 5 and is tested with a bitwise AND against each group.
/// </summary>
internal enum TagGroup : int
{
	None = 0,
	IfdTags = 1,
	ExifTags = 2,
	GpsTags = 4,
	All = 7,
}

/// <summary>
/// Numbers its states differently from PointRegion below, so a cast between the two maps IsOn to
/// Inside, not to OnEdge.
/// </summary>
internal enum PointContainment : int
{
	IsOn = 0,
	IsInside = 1,
	IsOutside = 2,
}

internal enum ColumnSide : int
{
	None = 0,
	Left = 1,
	Right = 2,
}

/// <summary>
/// TransformRotate, 3, equals Rotate | TransformUpright (1 | 2), and Upright, 0, is the default
/// value.
/// </summary>
internal enum ImageOrientation : int
{
	Upright = 0,
	Rotate = 1,
	TransformUpright = 2,
	TransformRotate = 3,
}

internal enum PointRegion : int
{
	Inside = 0,
	Outside = 1,
	OnEdge = 2,
}

/// <summary>
/// Starts at 1, so default(SampleOrder), 0, is no named member, and a zero-initialized field holds
/// an undefined value until it is set.
/// </summary>
internal enum SampleOrder : int
{
	None = 1,
	Ordered = 2,
	Random = 3,
}

internal enum AnchorPosition : int
{
	Center = 0,
	Top = 1,
	Bottom = 2,
	Left = 3,
	Right = 4,
	TopLeft = 5,
	TopRight = 6,
	BottomRight = 7,
	BottomLeft = 8,
}

internal enum BooleanOperation : int
{
	None = 0,
	Intersection = 1,
	Union = 2,
	Difference = 3,
	Xor = 4,
}

internal enum FontFace2 : int
{
	Characters = 0,
	EmbeddedObject = 1,
	EndOfLine = 2,
	EndOfParagraph = 3,
}

internal enum ColorStandard : int
{
	Bt709 = 0,
	Bt601 = 1,
}

/// <summary>
/// Byte-backed with values 0 to 4, so one stored byte casts straight to a member, while any byte
/// above 4 casts to an undefined value.
/// </summary>
internal enum ColorType2 : byte
{
	None = 0,
	Sub = 1,
	Up = 2,
	Average = 3,
	Paeth = 4,
}

internal enum EdgeMode : int
{
	None = 0,
	Repeat = 1,
	Reflect = 2,
	DontFill = 3,
}

internal enum CurveKind : int
{
	LinearAngle = 0,
	Path = 1,
	LinearVector = 2,
	Radial = 3,
}

/// <summary>
/// Each value is the bit count itself, so it can be cast to a number for size math, e.g. Pixel24
/// gives 24 bits, which is 3 bytes per pixel. Pixel1 and Pixel4 pack several pixels into one byte.
/// </summary>
internal enum BitsPerPixel : short
{
	Pixel1 = 1,
	Pixel4 = 4,
	Pixel8 = 8,
	Pixel16 = 16,
	Pixel24 = 24,
	Pixel32 = 32,
}

/// <summary>
/// Members carry fixed 32-bit constants rather than ordinals. Neither is zero, so
/// default(CurveType) matches no member.
/// </summary>
internal enum CurveType : uint
{
	FormulaCurve = 1885434470u,
	SampledCurve = 1935764838u,
}

/// <summary>
/// Each member is a separate bit from 1 to 128, so a format is their OR, e.g. XPlacement | XAdvance
/// is 5. Only the low eight bits of the ushort have names.
/// </summary>
internal enum ValueFormat2 : ushort
{
	XPlacement = 1,
	YPlacement = 2,
	XAdvance = 4,
	YAdvance = 8,
	XPlacementDevice = 16,
	YPlacementDevice = 32,
	XAdvanceDevice = 64,
	YAdvanceDevice = 128,
}

internal enum RenderQuality : int
{
	Fallback = 0,
	Standard = 1,
	ColrLayer = 2,
}

internal enum ColorPrimaries : ushort
{
	Unknown = 0,
	ItuRBt709_2 = 1,
	SmpteRp145 = 2,
	EbuTech3213E = 3,
	P22 = 4,
}

internal enum ArcMode : int
{
	Absolute = 0,
	RelativeToBoundingBox = 1,
}

/// <summary>
/// SrcOver is 0, so a zero-initialized BlendMode2 means SrcOver, not Clear, which is 10.
/// </summary>
internal enum BlendMode2 : int
{
	SrcOver = 0,
	Src = 1,
	SrcAtop = 2,
	SrcIn = 3,
	SrcOut = 4,
	Dest = 5,
	DestAtop = 6,
	DestOver = 7,
	DestIn = 8,
	DestOut = 9,
	Clear = 10,
	Xor = 11,
}

internal enum ScalingStrategy : int
{
	Global = 0,
	AdaptiveTileInterpolation = 1,
	AdaptiveSlidingWindow = 2,
}

internal enum FontHeader : ushort
{
	Unicode = 0,
	Macintosh = 1,
	ISO = 2,
	Windows = 3,
	Custom = 4,
}

internal enum Orientation2 : int
{
	Collinear = 0,
	Clockwise = 1,
	Counterclockwise = 2,
}

/// <summary>
/// Bottom is 0, so an unset value means bottom alignment.
/// </summary>
internal enum VerticalAlignment2 : int
{
	Bottom = 0,
	Middle = 1,
	Top = 2,
}

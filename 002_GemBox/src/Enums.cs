/*
 * Collects small enumerations shared by the imaging, font, metafile, PDF and DrawingML code. Some
 * members carry attributes that map them to text: XEnum for XML attribute values, FieldName for
 * PDF names and Description for readable labels. Several enums are backed by byte, short, ushort
 * or uint, so a value of that width casts straight to a member. The enums marked [Flags] are meant
 * to be combined with bitwise OR.
 */
using System;
using System.ComponentModel;
using GemBox.Xml;

internal enum ImageResourceKind
{
	Bitmap = 0,
	BitmapArray = 1,
	ColorIcon = 2,
	ColorPointer = 3,
	Icon = 4,
	Pointer = 5,
}

internal enum GraphicsMode
{
	GM_COMPATIBLE = 1,
	GM_ADVANCED = 2,
}

internal enum SizeUnit
{
	Auto = 0,
	Point = 1,
	Percent = 2,
}

internal enum TurnDirection
{
	Collinear = 0,
	Clockwise = 1,
	Counterclockwise = 2,
}

internal enum SpanKind
{
	Zero = 0,
	Gap = 1,
	Span = 2,
}

internal enum BlendModeXml
{
	[XEnum("none")]
	None = 0,
	[XEnum("norm", IsFallback = true)]
	Normal = 1,
	[XEnum("lighten")]
	Lighten = 2,
	[XEnum("lightenLess")]
	LightenLess = 3,
	[XEnum("darken")]
	Darken = 4,
	[XEnum("darkenLess")]
	DarkenLess = 5,
}

internal enum FrameDisposalMethod
{
	Unspecified = 0,
	NotDispose = 1,
	RestoreToBackground = 2,
	RestoreToPrevious = 3,
}

/// <summary>
/// Backed by ushort, so a 16-bit platform identifier casts directly. Values above 4 have no name
/// and print as numbers.
/// </summary>
internal enum PlatformId : ushort
{
	Unicode = 0,
	Macintosh = 1,
	ISO = 2,
	Windows = 3,
	Custom = 4,
}

internal enum PrinterFeature
{
	FEATURESETTING_NUP = 0,
	FEATURESETTING_OUTPUT = 1,
	FEATURESETTING_PSLEVEL = 2,
	FEATURESETTING_CUSTPAPER = 3,
	FEATURESETTING_MIRROR = 4,
	FEATURESETTING_NEGATIVE = 5,
	FEATURESETTING_PROTOCOL = 6,
}

/// <summary>
/// Numbered exactly like BlendModeXml, so a cast between the two keeps the same mode; for example,
/// Lighten is 2 in both.
/// </summary>
internal enum BlendMode2
{
	None = 0,
	Normal = 1,
	Lighten = 2,
	LightenLess = 3,
	Darken = 4,
	DarkenLess = 5,
}

internal enum LineJoin4
{
	Round = 0,
	Bevel = 1,
	Miter = 2,
}

internal enum AlphaMode2
{
	None = 0,
	Associated = 1,
	Unassociated = 2,
}

internal enum MarshalingKind
{
	Default = 0,
	SingleByteArray = 1,
	SingleArray = 2,
	SinglePointer = 3,
	MultiByteArray = 4,
	MultiArray = 5,
	MultiPointer = 6,
}

internal enum AnchorSide
{
	None = 0,
	Left = 1,
	Right = 2,
}

internal enum FormFieldType
{
	[FieldName(null, false)]
	None = 0,
	[FieldName("Btn", false)]
	Button = 1,
	[FieldName("Tx", false)]
	Text = 2,
	[FieldName("Ch", false)]
	Choice = 3,
	[FieldName("Sig", false)]
	Signature = 4,
}

internal enum LineBreakPolicy
{
	BreakRestrained = 0,
	BreakPossible = 1,
	BreakDesired = 2,
	BreakAlways = 3,
}

internal enum LogicalOperator
{
	[FieldName(null, false)]
	Unknown = 0,
	And = 1,
	Or = 2,
	Not = 3,
}

/// <summary>
/// BoldItalicSimulation is 3, the OR of BoldSimulation 1 and ItalicSimulation 2.
/// HasFlag(BoldSimulation) is therefore true for it, and ToString of the combined value prints
/// BoldItalicSimulation.
/// </summary>
[Flags]
internal enum FontSimulation
{
	None = 0,
	BoldSimulation = 1,
	ItalicSimulation = 2,
	BoldItalicSimulation = 3,
}

internal enum AlphaDataKind
{
	UnspecifiedData = 0,
	AssociatedAlphaData = 1,
	UnassociatedAlphaData = 2,
}

internal enum PrintPurpose
{
	[XEnum("none")]
	None = 0,
	[XEnum("email")]
	Email = 1,
	[XEnum("hqprint")]
	HighQualityPrint = 2,
	[XEnum("print")]
	Print = 3,
	[XEnum("screen")]
	Screen = 4,
}

/// <summary>
/// Values 0 to 4 are the PNG per-row filter type bytes. Any other byte casts to an unnamed value.
/// </summary>
internal enum PngFilterType : byte
{
	None = 0,
	Sub = 1,
	Up = 2,
	Average = 3,
	Paeth = 4,
}

internal enum FontTableKind
{
	None = 0,
	Names = 1,
	Metrics = 2,
	Kern = 3,
}

/// <summary>
/// Two pairs share a value: RotateNoneFlipXY and Rotate180FlipNone are both 2, and Rotate90FlipXY
/// and Rotate270FlipNone are both 7. This holds because flipping both axes equals a half turn. A
/// switch can list only one name of each pair, and ToString of 2 or 7 returns just one of them.
/// </summary>
internal enum ImageTransform
{
	RotateNoneFlipNone = 0,
	RotateNoneFlipX = 1,
	RotateNoneFlipXY = 2,
	Rotate180FlipNone = 2,
	RotateNoneFlipY = 3,
	Rotate90FlipX = 4,
	Rotate90FlipNone = 5,
	Rotate90FlipY = 6,
	Rotate90FlipXY = 7,
	Rotate270FlipNone = 7,
}

internal enum FillKind
{
	[XEnum("noFill")]
	None = 0,
	[XEnum("solidFill")]
	Solid = 1,
	[XEnum("gradFill")]
	Gradient = 2,
	[XEnum("blipFill")]
	Picture = 3,
	[XEnum("pattFill")]
	Pattern = 4,
	[XEnum("grpFill")]
	Group = 5,
}

internal enum ExternalContentKind
{
	Image = 0,
	StyleSheet = 1,
	Html = 2,
}

internal enum Side
{
	Left = 0,
	Top = 1,
	Right = 2,
	Bottom = 3,
}

/// <summary>
/// Backed by short and numbered by bit count, so (short)BitsPerPixel.Pixel24 is 24.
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

internal enum Type3ContentKind
{
	[Description("Page description level")]
	PageDescriptionLevel = 0,
	[Description("Type 3 font header")]
	Type3FontHeader = 1,
	[Description("Text object")]
	TextObject = 2,
	[Description("Path object")]
	PathObject = 3,
	[Description("Clipping path object")]
	ClippingPathObject = 4,
}

internal enum LzOpcode : byte
{
	Literal = 0,
	CacheIdx = 1,
	Copy = 2,
	None = 3,
}

internal enum ResolutionUnit : byte
{
	AspectRatio = 0,
	PixelsPerInch = 1,
	PixelsPerCentimeter = 2,
	PixelsPerMeter = 3,
}

/// <summary>
/// The enum is not marked Flags, yet CreatedAndApproved is 3, the same as Created | Approved, so
/// OR-ing those two yields the named member.
/// </summary>
internal enum ApprovalState
{
	None = 0,
	Created = 1,
	Approved = 2,
	CreatedAndApproved = 3,
}

internal enum BrushStyle : uint
{
	BS_SOLID = 0u,
	BS_NULL = 1u,
	BS_HATCHED = 2u,
	BS_PATTERN = 3u,
	BS_INDEXED = 4u,
	BS_DIBPATTERN = 5u,
	BS_DIBPATTERNPT = 6u,
	BS_PATTERN8X8 = 7u,
	BS_DIBPATTERN8X8 = 8u,
	BS_MONOPATTERN = 9u,
}

internal enum ColorFormat
{
	None = 0,
	MicrosoftColrFormat = 1,
}

internal enum MetafileDataType
{
	MetafileDataTypeWmf = 1,
	MetafileDataTypeWmfPlaceable = 2,
	MetafileDataTypeEmf = 3,
	MetafileDataTypeEmfPlusOnly = 4,
	MetafileDataTypeEmfPlusDual = 5,
}

internal enum LineCapStyle
{
	[XEnum("sq")]
	Square = 0,
	[XEnum("rnd")]
	Round = 1,
	[XEnum("flat")]
	Flat = 2,
}

internal enum NormalizationLevel
{
	None = 0,
	Standard = 1,
}

internal enum MatrixCombineMode : uint
{
	MWT_IDENTITY = 1u,
	MWT_LEFTMULTIPLY = 2u,
	MWT_RIGHTMULTIPLY = 3u,
	MWT_SET = 4u,
}

internal enum CellVerticalAlignment
{
	Bottom = 0,
	Middle = 1,
	Top = 2,
}

internal enum RenderBackend
{
	Default = 0,
	WPF = 1,
	Skia = 2,
	Internal = 3,
}

/// <summary>
/// Each member is its own power of two, so flags combine without overlap; for example, Hinted |
/// AntiAliased is 40.
/// </summary>
[Flags]
internal enum GlyphFlags
{
	None = 0,
	RealizedAdvance = 1,
	CmapLookup = 2,
	UseDeviceFonts = 4,
	Hinted = 8,
	Synthesized = 16,
	AntiAliased = 32,
}

/// <summary>
/// No member is 0, so an empty set is (PenProperties)0 and prints as 0. As an example of a
/// combination, DashedLine | DashedLineOffset is 384.
/// </summary>
[Flags]
internal enum PenProperties
{
	Transform = 1,
	StartCap = 2,
	EndCap = 4,
	Join = 8,
	MiterLimit = 16,
	LineStyle = 32,
	DashedLineCap = 64,
	DashedLineOffset = 128,
	DashedLine = 256,
	NonCenter = 512,
	CompoundLine = 1024,
	CustomStartCap = 2048,
	CustomEndCap = 4096,
}

internal enum FontEncoding
{
	[FieldName(null, false)]
	Unknown = 0,
	MacRomanEncoding = 1,
	MacExpertEncoding = 2,
	WinAnsiEncoding = 3,
}

/// <summary>
/// None is 0, so default(PdfALevel) means no conformance level. The other values are not
/// sequential, so compare them as members, not by numeric order.
/// </summary>
internal enum PdfALevel
{
	None = 0,
	PdfA1a = 16641,
	PdfA1b = 16897,
	PdfA2a = 16642,
	PdfA2b = 16898,
	PdfA2u = 21762,
	PdfA3a = 16643,
	PdfA3b = 16899,
	PdfA3u = 21763,
}

internal enum TextVerticalAnchor
{
	Top = 0,
	Center = 1,
	Bottom = 2,
}

/*
 * Internal enumerations shared across the program; they hold named constants with no behavior of
 * their own. Many members carry numbers taken from outside formats, such as metafile record and
 * stock object codes, PNG and WebP chunk codes, storage entry kinds and clipboard formats, so
 * those values must stay exactly as written. Some enums are bit sets whose members are powers of
 * two and can be combined. Others are plain ordinal lists in which gaps, negative members or a
 * non-zero first member decide what the default value means. Attributes on some members attach a
 * readable description or an XML name to each value.
 */
using System;
using System.ComponentModel;

/// <summary>
/// Record type numbers as stored in an enhanced metafile; the numbering has gaps (16, 21 and 23
/// among them), so casting a raw record number can give a value that has no name here.
/// </summary>
internal enum EmfRecordType : uint
{
	EMR_HEADER = 1,
	EMR_POLYBEZIER = 2,
	EMR_POLYGON = 3,
	EMR_POLYLINE = 4,
	EMR_POLYBEZIERTO = 5,
	EMR_POLYLINETO = 6,
	EMR_POLYPOLYLINE = 7,
	EMR_POLYPOLYGON = 8,
	EMR_SETWINDOWEXTEX = 9,
	EMR_SETWINDOWORGEX = 10,
	EMR_SETVIEWPORTEXTEX = 11,
	EMR_SETVIEWPORTORGEX = 12,
	EMR_SETBRUSHORGEX = 13,
	EMR_EOF = 14,
	EMR_SETPIXELV = 15,
	EMR_SETMAPMODE = 17,
	EMR_SETBKMODE = 18,
	EMR_SETPOLYFILLMODE = 19,
	EMR_SETROP2 = 20,
	EMR_SETTEXTALIGN = 22,
	EMR_SETTEXTCOLOR = 24,
	EMR_SETBKCOLOR = 25,
	EMR_OFFSETCLIPRGN = 26,
	EMR_MOVETOEX = 27,
	EMR_EXCLUDECLIPRECT = 29,
	EMR_INTERSECTCLIPRECT = 30,
	EMR_SAVEDC = 33,
	EMR_RESTOREDC = 34,
	EMR_SETWORLDTRANSFORM = 35,
	EMR_MODIFYWORLDTRANSFORM = 36,
	EMR_SELECTOBJECT = 37,
	EMR_CREATEPEN = 38,
	EMR_CREATEBRUSHINDIRECT = 39,
	EMR_DELETEOBJECT = 40,
	EMR_ANGLEARC = 41,
	EMR_ELLIPSE = 42,
	EMR_RECTANGLE = 43,
	EMR_ROUNDRECT = 44,
	EMR_ARC = 45,
	EMR_CHORD = 46,
	EMR_PIE = 47,
	EMR_EXTFLOODFILL = 53,
	EMR_LINETO = 54,
	EMR_ARCTO = 55,
	EMR_POLYDRAW = 56,
	EMR_BEGINPATH = 59,
	EMR_ENDPATH = 60,
	EMR_CLOSEFIGURE = 61,
	EMR_FILLPATH = 62,
	EMR_STROKEANDFILLPATH = 63,
	EMR_STROKEPATH = 64,
	EMR_FLATTENPATH = 65,
	EMR_WIDENPATH = 66,
	EMR_SELECTCLIPPATH = 67,
	EMR_ABORTPATH = 68,
	EMR_COMMENT = 70,
	EMR_FILLRGN = 71,
	EMR_FRAMERGN = 72,
	EMR_PAINTRGN = 74,
	EMR_EXTSELECTCLIPRGN = 75,
	EMR_BITBLT = 76,
	EMR_STRETCHDIBITS = 81,
	EMR_EXTCREATEFONTINDIRECTW = 82,
	EMR_EXTTEXTOUTA = 83,
	EMR_EXTTEXTOUTW = 84,
	EMR_POLYBEZIER16 = 85,
	EMR_POLYGON16 = 86,
	EMR_POLYLINE16 = 87,
	EMR_POLYBEZIERTO16 = 88,
	EMR_POLYLINETO16 = 89,
	EMR_POLYPOLYLINE16 = 90,
	EMR_POLYPOLYGON16 = 91,
	EMR_POLYDRAW16 = 92,
	EMR_EXTCREATEPEN = 95,
	EMR_POLYTEXTOUTA = 96,
	EMR_POLYTEXTOUTW = 97,
	EMR_DRAWESCAPE = 105,
	EMR_EXTESCAPE = 106,
	EMR_SMALLTEXTOUT = 108,
	EMR_NAMEDESCAPE = 110,
	EMR_GRADIENTFILL = 118,
}

/// <summary>
/// Members are single bits and All is 7, the OR of 1, 2 and 4; there is no Flags attribute, so a
/// combination such as IfdTags | GpsTags (5) prints as a number from ToString.
/// </summary>
internal enum MetadataTagSet
{
	None = 0,
	IfdTags = 1,
	ExifTags = 2,
	GpsTags = 4,
	All = 7,
}

internal enum DateUnit
{
	Days = 0,
	Months = 1,
	Years = 2,
}

internal enum TraversalAction
{
	Return = 0,
	Skip = 1,
	ReturnChildren = 2,
}

/// <summary>
/// Cross is 3 here but 1 in HitTestResult, so a value cast from one enum to the other changes
/// meaning.
/// </summary>
internal enum OverlapMode
{
	None = 0,
	Inside = 1,
	Outside = 2,
	Cross = 3,
}

internal enum CellDataFactory
{
	BlankCellData = 0,
	LightCellData = 1,
	RichCellData = 2,
}

/// <summary>
/// Its 43 members, numbered 0 to 42 without gaps, name the classes a character can take for line
/// breaking; Unknown is the last value.
/// </summary>
internal enum PageKind : uint
{
	OpenPunctuation = 0,
	ClosePunctuation = 1,
	ClosingParenthesis = 2,
	Quotation = 3,
	NonBreakingGlue = 4,
	NonStarter = 5,
	Exclamation = 6,
	Symbol = 7,
	InfixSeparator = 8,
	PrefixNumeric = 9,
	PostfixNumeric = 10,
	Numeric = 11,
	Alphabetic = 12,
	HebrewLetter = 13,
	Ideographic = 14,
	Inseparable = 15,
	Hyphen = 16,
	BreakAfter = 17,
	BreakBefore = 18,
	BreakBothSides = 19,
	ZeroWidthSpace = 20,
	CombiningMark = 21,
	WordJoiner = 22,
	HangulLvSyllable = 23,
	HangulLvtSyllable = 24,
	HangulL = 25,
	HangulV = 26,
	HangulT = 27,
	RegionalIndicator = 28,
	EmojiBase = 29,
	EmojiModifier = 30,
	ZeroWidthJoiner = 31,
	ContingentBreak = 32,
	Ambiguous = 33,
	MandatoryBreak = 34,
	ConditionalJapaneseStarter = 35,
	CarriageReturn = 36,
	LineFeed = 37,
	NextLine = 38,
	ComplexContext = 39,
	Surrogate = 40,
	Space = 41,
	Unknown = 42,
}

/// <summary>
/// Apart from Registered, the members carry the numbers of standard Windows clipboard formats for
/// bitmaps, metafile pictures, device-independent bitmaps and enhanced metafiles.
/// </summary>
internal enum CodePageId
{
	Registered = 0,
	CF_BITMAP = 2,
	CF_METAFILEPICT = 3,
	CF_DIB = 8,
	CF_ENHMETAFILE = 14,
}

/// <summary>
/// Members name the kinds of entry in a structured storage directory, from an invalid entry through
/// the root.
/// </summary>
internal enum RegionRange
{
	StgInvalid = 0,
	StgStorage = 1,
	StgStream = 2,
	StgLockbytes = 3,
	StgProperty = 4,
	StgRoot = 5,
}

internal enum LineJoin
{
	Miter = 0,
	Round = 1,
	Bevel = 2,
}

/// <summary>
/// None is 0, so a result that was never assigned reads as None, not as In or Out.
/// </summary>
internal enum HitTestResult
{
	None = 0,
	Cross = 1,
	In = 2,
	Out = 3,
}

/// <summary>
/// Values start at 3, so default(ImportOptions) is 0, which has no name.
/// </summary>
internal enum ImportOptions
{
	Ver_3 = 3,
	Ver_4 = 4,
}

/// <summary>
/// Unknown is 0 and so the default; the other members run from 1 to 60, grouped by a prefix naming
/// the annotation kind they belong to.
/// </summary>
internal enum AnnotationIcon2
{
	Unknown = 0,
	StickyNoteCheckmark = 1,
	StickyNoteInsertTextCheckmark = 2,
	StickyNoteCircle = 3,
	StickyNoteComment = 4,
	StickyNoteCross = 5,
	StickyNoteCrossHairs = 6,
	StickyNoteHelp = 7,
	StickyNoteInsertText = 8,
	StickyNoteKey = 9,
	StickyNoteNewParagraph = 10,
	StickyNoteTextNote = 11,
	StickyNoteParagraph = 12,
	StickyNoteRightArrow = 13,
	StickyNoteRightPointer = 14,
	StickyNoteStar = 15,
	StickyNoteUpArrow = 16,
	StickyNoteUpLeftArrow = 17,
	FileAttachmentGraph = 18,
	FileAttachmentPaperclip = 19,
	FileAttachmentAttachment = 20,
	FileAttachmentTag = 21,
	SoundEar = 22,
	SoundMicrophone = 23,
	SoundSound = 24,
	StampApproved = 25,
	StampExperimental = 26,
	StampNotApproved = 27,
	StampAsIs = 28,
	StampExpired = 29,
	StampNotForPublicRelease = 30,
	StampConfidential = 31,
	StampFinal = 32,
	StampSold = 33,
	StampDepartmental = 34,
	StampForComment = 35,
	StampTopSecret = 36,
	StampDraft = 37,
	StampForPublicRelease = 38,
	StampStandardBusinessApproved = 39,
	StampStandardBusinessNotApproved = 40,
	StampStandardBusinessDraft = 41,
	StampStandardBusinessFinal = 42,
	StampStandardBusinessCompleted = 43,
	StampStandardBusinessConfidential = 44,
	StampStandardBusinessForPublicRelease = 45,
	StampStandardBusinessNotForPublicRelease = 46,
	StampStandardBusinessForComment = 47,
	StampStandardBusinessVoid = 48,
	StampStandardBusinessPreliminaryResults = 49,
	StampStandardBusinessInformationOnly = 50,
	StampSignHereWitness = 51,
	StampSignHereInitialHere = 52,
	StampSignHereSignHere = 53,
	StampSignHereAccepted = 54,
	StampSignHereRejected = 55,
	StampDynamicRevised = 56,
	StampDynamicReviewed = 57,
	StampDynamicReceived = 58,
	StampDynamicApproved = 59,
	StampDynamicConfidential = 60,
}

internal enum UnderlineStyle
{
	Single = 0,
	Double = 1,
	Wavy = 2,
	WavyDouble = 3,
}

internal enum FillType2
{
	Pattern = 0,
	Gradient = 1,
}

/// <summary>
/// Empty is 0 and so the default value, kept distinct from None, which is 1.
/// </summary>
internal enum BorderKind
{
	Empty = 0,
	None = 1,
	Single = 2,
	Dot = 3,
	DashSmallGap = 4,
	DashLargeGap = 5,
	DashDot = 6,
	DashDotDot = 7,
	Double = 8,
	ThinThickSmallGap = 9,
	ThickThinSmallGap = 10,
	ThinThickMediumGap = 11,
	ThickThinMediumGap = 12,
	ThinThickLargeGap = 13,
	ThickThinLargeGap = 14,
}

/// <summary>
/// Each member is a single bit, so they can be ORed, for example LAYOUT_RTL | LAYOUT_BTT is 3; the
/// enum has no Flags attribute.
/// </summary>
internal enum LayoutFlags
{
	LAYOUT_RTL = 1,
	LAYOUT_BTT = 2,
	LAYOUT_VBH = 4,
	LAYOUT_BITMAPORIENTATIONPRESERVED = 8,
}

/// <summary>
/// The last three members have the same numbers as Miter, Round and Bevel in LineJoin; the two
/// negative members stand for an unset join and a GDI join.
/// </summary>
internal enum PostScriptJoin
{
	PostScriptNotSet = -2,
	PostScriptGdiJoin = -1,
	PostScriptMiterJoin = 0,
	PostScriptRoundJoin = 1,
	PostScriptBevelJoin = 2,
}

/// <summary>
/// Members are bits, so Underline | Overline is 5; None is 0 and means no line at all.
/// </summary>
internal enum Geometry
{
	None = 0,
	Underline = 1,
	Strikeout = 2,
	Overline = 4,
}

internal enum FontFormat
{
	Woff = 0,
	Woff2 = 1,
	Otf = 2,
}

internal enum TextDirection2
{
	LeftToRight = 0,
	TopToBottom = 1,
	BottomToTop = 2,
	TopToBottomEastAsian = 3,
	TopToBottomEastAsianLeft = 4,
}

/// <summary>
/// None is -1, so default(VerticalAlignmentType) is Top (0), not None.
/// </summary>
internal enum VerticalAlignmentType
{
	None = -1,
	Top = 0,
	Center = 1,
	Bottom = 2,
	Justify = 3,
	Distributed = 4,
}

/// <summary>
/// Backed by uint; the values are fixed 32-bit codes and must be kept exactly as written.
/// </summary>
internal enum CellLimits : uint
{
	CurveSet = 1668707188,
	Matrix = 1835103334,
	Clut = 1668052340,
	BAcs = 1648444243,
	EAcs = 1698775891,
}

/// <summary>
/// Each member carries a Description attribute with readable text that reflection can read; member
/// names keep the exact letter case of the chunk names, and the numeric values are fixed codes that
/// must not change.
/// </summary>
internal enum ChunkType
{
	[Description("Image header")]
	IHDR = 1229472850,
	[Description("Palette")]
	PLTE = 1347179589,
	[Description("Image data")]
	IDAT = 1229209940,
	[Description("image trailer")]
	IEND = 1229278788,
	[Description("Transparency")]
	tRNS = 1951551059,
	[Description("Primary chromaticities and white point")]
	cHRM = 1665684045,
	[Description("Image gamma")]
	gAMA = 1732332865,
	[Description("Embedded ICC profile")]
	iCCP = 1766015824,
	[Description("Significant bits")]
	sBIT = 1933723988,
	[Description("Standard RGB colour space")]
	sRGB = 1934772034,
	[Description("International textual data")]
	iTXt = 1767135348,
	[Description("Textual data")]
	tEXt = 1950701684,
	[Description("Compressed textual data")]
	zTXt = 2052348020,
	[Description("Background colour")]
	bKGD = 1649100612,
	[Description("Image histogram")]
	hIST = 1749635924,
	[Description("Physical pixel dimensions")]
	pHYs = 1883789683,
	[Description("Suggested palette")]
	sPLT = 1934642260,
	[Description("Exchangeable Image File (Exif) Profile")]
	eXIf = 1700284774,
	[Description("Image last-modification time")]
	tIME = 1950960965,
}

/// <summary>
/// Numbering starts at 1, following the PDF shading type numbers, so 0, the default, has no name.
/// </summary>
internal enum MeshKind
{
	FunctionBased = 1,
	Axial = 2,
	Radial = 3,
	FreeTriangleMesh = 4,
	LatticeTriangleMesh = 5,
	CoonsPatchMesh = 6,
	TensorPatchMesh = 7,
}

internal enum CssValue
{
	None = 0,
	Important = 1,
	Default = 2,
}

/// <summary>
/// NotSet is 0, so a fresh or default value reports NotSet until a check assigns one of the others.
/// </summary>
internal enum ValidationStatus
{
	NotSet = 0,
	Invalid = 1,
	InvalidEncoding = 2,
	Correct = 3,
}

internal enum BinaryEncoding
{
	Literal = 0,
	Hexadecimal = 1,
}

/// <summary>
/// Backed by short, so a value takes two bytes, the size of a 16-bit field.
/// </summary>
internal enum ErrorDisplayMode : short
{
	ErrorDisplayOnSheet = 0,
	ErrorAsBlank = 1,
	ErrorAsDashes = 2,
	ErrorAsNA = 3,
}

/// <summary>
/// Backed by uint; each value is a fixed chunk code and must match exactly when compared with data
/// read from a file.
/// </summary>
internal enum WebpChunkType : uint
{
	Vp8 = 1448097824,
	Vp8L = 1448097868,
	Vp8X = 1448097880,
	Alpha = 1095520328,
	Iccp = 1229144912,
	Exif = 1163413830,
	Xmp = 1481461792,
	AnimationParameter = 1095649613,
	Animation = 1095650630,
}

/// <summary>
/// Levels are numbered in rising order from 0 to 3.
/// </summary>
internal enum RdOptLevel
{
	RdOptNone = 0,
	RdOptBasic = 1,
	RdOptTrellis = 2,
	RdOptTrellisAll = 3,
}

/// <summary>
/// Every value is at least 2147483648, above int.MaxValue, which is why the enum is backed by uint;
/// subtracting that base gives 0 for WHITE_BRUSH and 19 for DC_PEN, and 9 has no member.
/// </summary>
internal enum StockObject : uint
{
	WHITE_BRUSH = 2147483648,
	LTGRAY_BRUSH = 2147483649,
	GRAY_BRUSH = 2147483650,
	DKGRAY_BRUSH = 2147483651,
	BLACK_BRUSH = 2147483652,
	NULL_BRUSH = 2147483653,
	WHITE_PEN = 2147483654,
	BLACK_PEN = 2147483655,
	NULL_PEN = 2147483656,
	OEM_FIXED_FONT = 2147483658,
	ANSI_FIXED_FONT = 2147483659,
	ANSI_VAR_FONT = 2147483660,
	SYSTEM_FONT = 2147483661,
	DEVICE_DEFAULT_FONT = 2147483662,
	DEFAULT_PALETTE = 2147483663,
	SYSTEM_FIXED_FONT = 2147483664,
	DEFAULT_GUI_FONT = 2147483665,
	DC_BRUSH = 2147483666,
	DC_PEN = 2147483667,
}

/// <summary>
/// XEnum attributes give the name each member is written as in XML; RoundDot and SquareDot are
/// written as sysDot and sysDash, and Custom maps to an empty name.
/// </summary>
internal enum DashType
{
	[GemBox.Xml.XEnum("solid")]
	Solid = 0,
	[GemBox.Xml.XEnum("dot")]
	Dot = 1,
	[GemBox.Xml.XEnum("dash")]
	Dash = 2,
	[GemBox.Xml.XEnum("dashDot")]
	DashDot = 3,
	[GemBox.Xml.XEnum("lgDash")]
	LongDash = 4,
	[GemBox.Xml.XEnum("lgDashDot")]
	LongDashDot = 5,
	[GemBox.Xml.XEnum("lgDashDotDot")]
	LongDashDotDot = 6,
	[GemBox.Xml.XEnum("sysDot")]
	RoundDot = 7,
	[GemBox.Xml.XEnum("sysDash")]
	SquareDot = 8,
	[GemBox.Xml.XEnum("sysDashDot")]
	SystemDashDot = 9,
	[GemBox.Xml.XEnum("sysDashDotDot")]
	SystemDashDotDot = 10,
	[GemBox.Xml.XEnum("")]
	Custom = 11,
}

/// <summary>
/// Backed by byte; members give the width of a stored value, from one bit up to a 16-bit short.
/// </summary>
internal enum ValueWidth : byte
{
	Bit = 0,
	Byte = 1,
	Short = 2,
}

/// <summary>
/// Members name the Porter-Duff compositing operators plus Xor; SrcOver is 0 and so the default.
/// </summary>
internal enum BlendMode4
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

/// <summary>
/// All is 11, one past WriteImage (10), not a bitwise union of the other members.
/// </summary>
internal enum SaveFormat
{
	WriteXlsx = 0,
	WriteXls = 1,
	WriteCsv = 2,
	WriteHtml = 3,
	WriteDocx = 4,
	WriteTxt = 5,
	WriteRtf = 6,
	WriteMarkdown = 7,
	WriteOdt = 8,
	WritePptx = 9,
	WriteImage = 10,
	All = 11,
}

/// <summary>
/// The value 1 has no member; MoveAndResize is 0 and so the default.
/// </summary>
internal enum AnchorMode
{
	MoveAndResize = 0,
	MoveDontResize = 2,
	DontMoveAndResize = 3,
}

/// <summary>
/// Backed by uint, with the four ICC rendering intents numbered 0 to 3.
/// </summary>
internal enum RenderingIntent2 : uint
{
	Perceptual = 0,
	MediaRelativeColorimetric = 1,
	Saturation = 2,
	AbsoluteColorimetric = 3,
}

internal enum MacroblockPartition
{
	I4X4 = 0,
	I16X16 = 1,
}

/// <summary>
/// NotIdentified is 0; the other members are fixed 32-bit codes and must stay exact.
/// </summary>
internal enum VendorId : uint
{
	NotIdentified = 0,
	AppleComputerInc = 1095782476,
	MicrosoftCorporation = 1297303124,
	SiliconGraphicsInc = 1397180704,
	SunMicrosystemsInc = 1398099543,
}

/// <summary>
/// RightJoining is 0, so an unset value reads as RightJoining rather than NonJoining.
/// </summary>
internal enum JoiningType
{
	RightJoining = 0,
	LeftJoining = 1,
	DualJoining = 2,
	JoinCausing = 3,
	NonJoining = 4,
	Transparent = 5,
}

internal enum ScatterStyle
{
	None = 0,
	Marker = 1,
	Line = 2,
	Smooth = 3,
	SmoothMarker = 4,
	LineMarker = 5,
}

/// <summary>
/// Backed by uint; members name the transforms of WebP lossless coding, numbered 0 to 3.
/// </summary>
internal enum TransformKind2 : uint
{
	PredictorTransform = 0,
	CrossColorTransform = 1,
	SubtractGreen = 2,
	ColorIndexingTransform = 3,
}

internal enum OutlineSpec
{
	None = 0,
	InterWord = 1,
	InterCharacter = 2,
}

internal enum MidpointMode
{
	Between = 0,
	MidpointCategory = 1,
}

/// <summary>
/// Default still holds 0 but is marked Obsolete, so any reference to it by name is flagged with the
/// attached message pointing to Internal; a zero value read from elsewhere still equals Default.
/// </summary>
internal enum RenderBackend
{
	[Obsolete("Default rendering mode is no longer supported. Use Internal instead.")]
	Default = 0,
	WPF = 1,
	Skia = 2,
	Internal = 3,
}

internal enum LabelPosition
{
	Center = 0,
	InsideBase = 1,
	InsideEnd = 2,
	OutsideEnd = 3,
	Left = 4,
	Right = 5,
}

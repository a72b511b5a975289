/*
 * Declares the program's internal enumerations, which hold no behaviour of their own. Several
 * members carry FieldName, XEnum or UnicodeValue attributes that attach a string to the member
 * beside its number. Obsolete marks members whose use draws a compiler warning. Some sets use
 * distinct powers of two so members can be OR-ed together, and some pin a narrower underlying type
 * such as byte, ushort or uint. Several sets start above zero or skip values, which matters
 * whenever a raw number is cast to the enum.
 */
using System;
using GemBox.Xml;

internal enum FontStyle
{
	Regular = 0,
	Bold = 1,
	Italic = 2,
	BoldItalic = 3,
}

/// <summary>
/// Numbering starts at 1, so default(StretchBltMode), which is 0, matches no named member.
/// </summary>
internal enum StretchBltMode
{
	BLACKONWHITE = 1,
	WHITEONBLACK = 2,
	COLORONCOLOR = 3,
	HALFTONE = 4,
}

internal enum AudioSourceKind
{
	/// <summary>
	/// Unknown has a null FieldName, Microphone and Sound carry names that differ from their member
	/// names, and Ear has no attribute at all.
	/// </summary>
	[FieldName(null, false)]
	Unknown = 0,
	Ear = 1,
	[FieldName("Mic", false)]
	Microphone = 2,
	[FieldName("Speaker", false)]
	Sound = 3,
}

internal enum BorderEdge
{
	Left = 0,
	Top = 1,
	Right = 2,
	Bottom = 3,
	InsideHorizontal = 4,
	InsideVertical = 5,
	DiagonalDown = 6,
	DiagonalUp = 7,
}

internal enum ParagraphAlignment
{
	Left = 0,
	Right = 1,
	Center = 2,
	Justify = 3,
}

/// <summary>
/// The ushort base lets a raw ushort cast in directly; any value outside 0 to 4 still casts but has
/// no name.
/// </summary>
internal enum ColorPrimaries : ushort
{
	Unknown = 0,
	ItuRBt709_2 = 1,
	SmpteRp145 = 2,
	EbuTech3213E = 3,
	P22 = 4,
}

/// <summary>
/// No member has the value 1, so casting 1 yields an unnamed value; Unknown is -1 and stays apart
/// from every non-negative member.
/// </summary>
internal enum FunctionType
{
	Unknown = -1,
	Sampled = 0,
	ExponentialInterpolation = 2,
	Stitching = 3,
	PostScriptCalculator = 4,
}

internal enum PageOrientation
{
	Auto = 0,
	Landscape = 1,
	Portrait = 2,
	ReverseLandscape = 3,
	ReversePortrait = 4,
}

internal enum FillKind
{
	/// <summary>
	/// Each member pairs its number with the string in its XEnum attribute, for example Gradient,
	/// value 2, with gradFill.
	/// </summary>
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

internal enum PdfVersion
{
	/// <summary>
	/// Each value is the major version times ten plus the minor version, so 1.7 is 17 and 2.0 is
	/// 20, and plain integer comparison orders versions; FieldName holds the dotted text.
	/// </summary>
	[FieldName("1.0", false)]
	PDF_1_0 = 10,
	[FieldName("1.1", false)]
	PDF_1_1 = 11,
	[FieldName("1.2", false)]
	PDF_1_2 = 12,
	[FieldName("1.3", false)]
	PDF_1_3 = 13,
	[FieldName("1.4", false)]
	PDF_1_4 = 14,
	[FieldName("1.5", false)]
	PDF_1_5 = 15,
	[FieldName("1.6", false)]
	PDF_1_6 = 16,
	[FieldName("1.7", false)]
	PDF_1_7 = 17,
	[FieldName("2.0", false)]
	PDF_2_0 = 20,
}

internal enum FontQuality
{
	DEFAULT_QUALITY = 0,
	DRAFT_QUALITY = 1,
	PROOF_QUALITY = 2,
	NONANTIALIASED_QUALITY = 3,
	ANTIALIASED_QUALITY = 4,
	CLEARTYPE_QUALITY = 5,
}

internal enum FillMode
{
	NonzeroWindingNumber = 0,
	EvenOdd = 1,
}

internal enum SignatureSubFilter
{
	/// <summary>
	/// Unknown carries a null FieldName, while every other member carries its sub-filter text.
	/// </summary>
	[FieldName(null, false)]
	Unknown = 0,
	/// <summary>
	/// Any reference to PKCS1 or PKCS7_SHA1 in code draws an Obsolete compiler warning with the
	/// message shown, but both values remain usable.
	/// </summary>
	[Obsolete("PKCS#1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
	[FieldName("adbe.x509.rsa_sha1", false)]
	PKCS1 = 1,
	[FieldName("adbe.pkcs7.detached", false)]
	PKCS7 = 2,
	[Obsolete("PKCS#7 SHA-1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
	[FieldName("adbe.pkcs7.sha1", false)]
	PKCS7_SHA1 = 3,
	[FieldName("ETSI.CAdES.detached", false)]
	CAdES = 4,
	[FieldName("ETSI.RFC3161", false)]
	RFC3161 = 5,
}

/// <summary>
/// Values run from 1 to 5 with a uint base, so default(CombineMode), which is 0, is unnamed.
/// </summary>
internal enum CombineMode : uint
{
	RGN_AND = 1u,
	RGN_OR = 2u,
	RGN_XOR = 3u,
	RGN_DIFF = 4u,
	RGN_COPY = 5u,
}

internal enum StreamOrigin
{
	Begin = 0,
	Current = 1,
}

internal enum ColorProfile : ushort
{
	Type1 = 0,
	Cie122_1996 = 1,
	Iec61966_3 = 2,
	SRgb = 3,
	Type5 = 4,
}

/// <summary>
/// Values are sequential from 0 to 10, and All is 11, the next number, rather than a bitwise
/// combination of the others.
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

internal enum InvalidActionPolicy
{
	Fix = 0,
	ReportInvalid = 1,
	ThrowException = 2,
}

internal enum RtfTokenKind
{
	None = 0,
	ControlWord = 1,
	ControlSymbol = 2,
	IgnorableDestination = 3,
	Text = 4,
	BinaryData = 5,
	Eof = 6,
	GroupStart = 7,
	GroupEnd = 8,
	Separator = 9,
}

/// <summary>
/// Both values equal FontTag.TrueTypeVersion and FontTag.OTTO, so a tag held as one enum converts
/// to the other by an explicit cast.
/// </summary>
internal enum FontFileFormat : uint
{
	TrueType = 65536u,
	CFF = 1330926671u,
}

internal enum CharacterSet
{
	Ascii = 0,
	Latin = 1,
	Default = 2,
	Custom = 3,
}

internal enum CountMatch
{
	Multiple = 0,
	AtLeast = 1,
	Exactly = 2,
}

internal enum ArrowHeadStyle
{
	[XEnum("none")]
	NoArrow = 0,
	[XEnum("triangle")]
	Arrow = 1,
	[XEnum("arrow")]
	OpenArrow = 2,
	[XEnum("stealth")]
	StealthArrow = 3,
	[XEnum("diamond")]
	DiamondArrow = 4,
	[XEnum("oval")]
	OvalArrow = 5,
}

internal enum Scope
{
	Global = 0,
	Local = 1,
}

internal enum OutputTarget2
{
	Screen = 0,
	Printer = 1,
}

internal enum MeasureUnit
{
	Character = 0,
	Column = 1,
	Margin = 2,
	Page = 3,
	LeftMargin = 4,
	RightMargin = 5,
	InsideMargin = 6,
	OutsideMargin = 7,
}

internal enum CmapPlatform : ushort
{
	Unicode = 0,
	Macintosh = 1,
	ISO = 2,
	Windows = 3,
	Custom = 4,
}

internal enum TextShaperKind
{
	Default = 0,
	WPF = 1,
	WPFDisplay = 2,
	HarfBuzz = 3,
}

internal enum NumberingRestart
{
	None = 0,
	Continue = 1,
	Restart = 2,
}

internal enum ContentTransferEncoding
{
	Unknown = 0,
	SevenBit = 1,
	EightBit = 2,
	Binary = 3,
	QuotedPrintable = 4,
	Base64 = 5,
}

/// <summary>
/// The numbering differs from ColorRenderingIntent, where Perceptual is 4 rather than 0, so
/// converting between the two enums needs a mapping, not a cast.
/// </summary>
internal enum RenderingIntent : uint
{
	Perceptual = 0u,
	MediaRelativeColorimetric = 1u,
	Saturation = 2u,
	AbsoluteColorimetric = 3u,
}

internal enum DocumentModification
{
	None = 0,
	SignaturesExist = 1,
	AppendOnly = 2,
}

internal enum ColorRenderingIntent
{
	[FieldName(null, false)]
	Unknown = 0,
	AbsoluteColorimetric = 1,
	RelativeColorimetric = 2,
	Saturation = 3,
	Perceptual = 4,
}

internal enum AssignmentKind
{
	LeftAssigned = 0,
	RightAssigned = 1,
	ColorAssigned = 2,
	ParentAssigned = 3,
	ValueAssigned = 4,
}

internal enum ColorComponent
{
	Luminance = 0,
	Chrominance = 1,
}

internal enum TiffFormat
{
	Default = 0,
	BigTIFF = 1,
}

internal enum AnnotationIcon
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

/// <summary>
/// The two special cases are negative and the three join styles run from 0 to 2, so a test of value
/// &gt;= 0 separates real join styles from NotSet and GdiJoin.
/// </summary>
internal enum PostScriptJoin
{
	PostScriptNotSet = -2,
	PostScriptGdiJoin = -1,
	PostScriptMiterJoin = 0,
	PostScriptRoundJoin = 1,
	PostScriptBevelJoin = 2,
}

internal enum DashStyle
{
	[XEnum("solid")]
	Solid = 0,
	[XEnum("dot")]
	Dot = 1,
	[XEnum("dash")]
	Dash = 2,
	[XEnum("dashDot")]
	DashDot = 3,
	[XEnum("lgDash")]
	LongDash = 4,
	[XEnum("lgDashDot")]
	LongDashDot = 5,
	[XEnum("lgDashDotDot")]
	LongDashDotDot = 6,
	[XEnum("sysDot")]
	RoundDot = 7,
	[XEnum("sysDash")]
	SquareDot = 8,
	[XEnum("sysDashDot")]
	SystemDashDot = 9,
	[XEnum("sysDashDotDot")]
	SystemDashDotDot = 10,
	[XEnum("")]
	Custom = 11,
}

internal enum PageFillOrder
{
	None = 0,
	DownThenOver = 1,
	OverThenDown = 2,
}

internal enum CornerDirection
{
	Down = 0,
	Up = 1,
	Corner = 2,
	CornerDummy = 3,
}

internal enum DibColorUsage : uint
{
	DIB_RGB_COLORS = 0u,
	DIB_PAL_COLORS = 1u,
	DIB_PAL_INDICES = 2u,
}

/// <summary>
/// The values are distinct powers of two, so sides combine with OR, for example Top | Left is 9;
/// without [Flags], ToString on such a combination prints the number.
/// </summary>
internal enum BorderSides
{
	Top = 1,
	Right = 2,
	Bottom = 4,
	Left = 8,
}

internal enum SpanKind
{
	Zero = 0,
	Gap = 1,
	Span = 2,
}

internal enum LineBreakPolicy
{
	BreakRestrained = 0,
	BreakPossible = 1,
	BreakDesired = 2,
	BreakAlways = 3,
}

internal enum StrokeCapStyle
{
	Polygon = 0,
	Joined = 1,
	Butt = 2,
	Square = 3,
	Round = 4,
}

internal enum MaskTarget
{
	Subject = 0,
	Clip = 1,
}

/// <summary>
/// Flags combine with OR; all three set gives 1 | 2 | 4 = 7, and None is 0.
/// </summary>
internal enum ImageProcessingFlags
{
	None = 0,
	Scale = 1,
	Premultiply = 2,
	SRgbCompand = 4,
}

internal enum ReadingMode
{
	Content = 0,
	Reading = 1,
}

/// <summary>
/// Numbering follows family * 4 + FontStyle + 1, for example ArialItalic = 1 * 4 + 2 + 1 = 7. Only
/// the styled variants carry a comma-joined FieldName.
/// </summary>
internal enum StandardFont
{
	TimesNewRoman = 1,
	[FieldName("TimesNewRoman,Bold", false)]
	TimesNewRomanBold = 2,
	[FieldName("TimesNewRoman,Italic", false)]
	TimesNewRomanItalic = 3,
	[FieldName("TimesNewRoman,BoldItalic", false)]
	TimesNewRomanBoldItalic = 4,
	Arial = 5,
	[FieldName("Arial,Bold", false)]
	ArialBold = 6,
	[FieldName("Arial,Italic", false)]
	ArialItalic = 7,
	[FieldName("Arial,BoldItalic", false)]
	ArialBoldItalic = 8,
	CourierNew = 9,
	[FieldName("CourierNew,Bold", false)]
	CourierNewBold = 10,
	[FieldName("CourierNew,Italic", false)]
	CourierNewItalic = 11,
	[FieldName("CourierNew,BoldItalic", false)]
	CourierNewBoldItalic = 12,
}

internal enum FontTag : uint
{
	TrueTypeVersion = 65536u,
	OTTO = 1330926671u,
	/// <summary>
	/// The @ prefix lets the keyword true serve as a member name.
	/// </summary>
	@true = 1953658213u,
	TrueTypeCollectionTag = 1953784678u,
}

internal enum NumberFormat
{
	None = 0,
	DecimalArabic = 1,
	UppercaseRoman = 2,
	LowercaseRoman = 3,
	UppercaseLetter = 4,
	LowercaseLetter = 5,
}

internal enum LoopControl
{
	Break = 0,
	Continue = 1,
}

internal enum TextDirection2
{
	Horizontal = 0,
	Vertical = 1,
	VerticalRotated = 2,
}

/// <summary>
/// Targets combine with OR; Fill | Stroke is 3.
/// </summary>
internal enum PaintTarget
{
	None = 0,
	Fill = 1,
	Stroke = 2,
	Clip = 4,
}

internal enum DataSource
{
	Table = 0,
	Stream = 1,
}

/// <summary>
/// TranslationScaling, 3, equals Translation | Scaling, that is 1 | 2, while Unknown, 4, lies
/// outside that pattern.
/// </summary>
internal enum MatrixKind
{
	Identity = 0,
	Translation = 1,
	Scaling = 2,
	TranslationScaling = 3,
	Unknown = 4,
}

internal enum InterpolationMode
{
	Global = 0,
	AdaptiveTileInterpolation = 1,
	AdaptiveSlidingWindow = 2,
}

internal enum GlyphClass
{
	BaseGlyph = 1,
	LigatureGlyph = 2,
	MarkGlyph = 3,
	ComponentGlyph = 4,
}

/// <summary>
/// The byte base lets a stored byte cast in directly; 1 and 5 have no member.
/// </summary>
internal enum PngColorType : byte
{
	Grayscale = 0,
	Rgb = 2,
	Palette = 3,
	GrayscaleWithAlpha = 4,
	RgbWithAlpha = 6,
}

/// <summary>
/// Values do not follow declaration order: ZWJ is 14, placed after EX, and XX, the 0 value, is
/// declared near the end.
/// </summary>
internal enum GraphemeBreakClass
{
	[UnicodeValue("CR")]
	CR = 1,
	[UnicodeValue("LF")]
	LF = 2,
	[UnicodeValue("Control")]
	CN = 3,
	[UnicodeValue("Extend")]
	EX = 4,
	[UnicodeValue("ZWJ")]
	ZWJ = 14,
	[UnicodeValue("Regional_Indicator")]
	RI = 5,
	[UnicodeValue("Prepend")]
	PP = 6,
	[UnicodeValue("SpacingMark")]
	SM = 7,
	[UnicodeValue("L")]
	L = 8,
	[UnicodeValue("V")]
	V = 9,
	[UnicodeValue("T")]
	T = 10,
	[UnicodeValue("LV")]
	LV = 11,
	[UnicodeValue("LVT")]
	LVT = 12,
	/// <summary>
	/// EB, EM, GAZ and EBG, values 18 to 21, are marked Obsolete, so using them draws a compiler
	/// warning.
	/// </summary>
	[Obsolete("This value is obsolete and unused.")]
	[UnicodeValue("E_Base")]
	EB = 18,
	[Obsolete("This value is obsolete and unused.")]
	[UnicodeValue("E_Modifier")]
	EM = 19,
	[Obsolete("This value is obsolete and unused.")]
	[UnicodeValue("Glue_After_Zwj")]
	GAZ = 20,
	[Obsolete("This value is obsolete and unused.")]
	[UnicodeValue("E_Base_GAZ")]
	EBG = 21,
	[UnicodeValue("Other")]
	XX = 0,
	/// <summary>
	/// Extended_Pictographic, its ZWJ variant, sot and eot have no UnicodeValue attribute, unlike
	/// the members above.
	/// </summary>
	Extended_Pictographic = 13,
	Extended_Pictographic_Extend_star_ZWJ = 17,
	sot = 15,
	eot = 16,
}

internal enum MetafileDataType
{
	MetafileDataTypeWmf = 1,
	MetafileDataTypeWmfPlaceable = 2,
	MetafileDataTypeEmf = 3,
	MetafileDataTypeEmfPlusOnly = 4,
	MetafileDataTypeEmfPlusDual = 5,
}

internal enum GradientKind
{
	[XEnum("")]
	Linear = 0,
	[XEnum("circle")]
	Radial = 1,
	[XEnum("rect")]
	Rectangular = 2,
	[XEnum("shape")]
	Path = 3,
}

internal enum TextCase
{
	None = 0,
	Uppercase = 1,
	Lowercase = 2,
	FirstCapital = 3,
	TitleCase = 4,
}

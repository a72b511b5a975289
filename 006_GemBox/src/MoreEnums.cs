/*
 * Declares small internal enums used as typed codes. Most take default numbering from 0. Others
 * pin explicit values so that a cast to an integer gives a fixed number, use a uint or ushort
 * underlying type, or tag members with FieldName attributes that carry a string. FontSimulation is
 * the only one marked [Flags], though several others also use distinct bit values that can be
 * combined with |.
 */
using System;

internal enum ImageResizeMode
{
	Crop,
	Pad,
	BoxPad,
	Max,
	Min,
	Stretch,
	Manual,
}

internal enum MeasureUnit3
{
	Auto,
	Point,
	Percent,
}

internal enum LineEndingStyle
{
	Unknown,
	PrinterDefault,
	Round,
	Diamond,
	Ellipse,
	Line,
	Square,
	Cross,
}

internal enum CornerJoinStyle
{
	Miter,
	Square,
	Bevel,
	Round,
}

/// <summary>
/// TextComment is the only member and equals 3, so default(AnnotationType), which is 0, has no
/// name.
/// </summary>
internal enum AnnotationType
{
	[FieldName("FreeTextTypewriter", false)]
	TextComment = 3,
}

internal enum ColorAxis
{
	Luminance,
	Saturation,
	MaxChroma,
}

internal enum ScanlineFilter
{
	None,
	Sub,
	Up,
	Average,
	Paeth,
	Adaptive,
}

internal enum HorizontalAlignment2
{
	Left,
	Right,
	Center,
}

/// <summary>
/// uint is needed because every value has the top bit set: 0x80000000 is 2147483648, one more than
/// int.MaxValue.
/// </summary>
internal enum GdiStockObject : uint
{
	WHITE_BRUSH = 0x80000000,
	LTGRAY_BRUSH = 0x80000001,
	GRAY_BRUSH = 0x80000002,
	DKGRAY_BRUSH = 0x80000003,
	BLACK_BRUSH = 0x80000004,
	NULL_BRUSH = 0x80000005,
	WHITE_PEN = 0x80000006,
	BLACK_PEN = 0x80000007,
	NULL_PEN = 0x80000008,
	OEM_FIXED_FONT = 0x8000000A,
	ANSI_FIXED_FONT = 0x8000000B,
	ANSI_VAR_FONT = 0x8000000C,
	SYSTEM_FONT = 0x8000000D,
	DEVICE_DEFAULT_FONT = 0x8000000E,
	DEFAULT_PALETTE = 0x8000000F,
	SYSTEM_FIXED_FONT = 0x80000010,
	DEFAULT_GUI_FONT = 0x80000011,
	DC_BRUSH = 0x80000012,
	DC_PEN = 0x80000013,
}

internal enum LineJoin
{
	Miter,
	Round,
	Bevel,
}

/// <summary>
/// Values 2 to 9 are unassigned, so casting one of them yields an unnamed value; Custom, at 0, is
/// the default.
/// </summary>
internal enum MailHeaderField
{
	Custom = 0,
	Extension = 1,
	Version = 10,
	Date = 11,
	From = 12,
	Sender = 13,
	To = 14,
	Cc = 15,
	Bcc = 16,
	MessageId = 17,
	ResentDate = 18,
	ResentFrom = 19,
	ResentSender = 20,
	ResentTo = 21,
	ResentCc = 22,
	ResentBcc = 23,
	ResentMessageId = 24,
	ReplyTo = 25,
	InReplyTo = 26,
	References = 27,
	Subject = 28,
	Comments = 29,
	Keywords = 30,
	ReturnPath = 31,
	Received = 32,
	ReturnReceiptTo = 33,
	DispositionNotificationTo = 34,
	ContentType = 35,
	ContentDisposition = 36,
	ContentTransferEncoding = 37,
	ContentDescription = 38,
	ContentId = 39,
	ContentLocation = 40,
	Priority = 41,
	Importance = 42,
}

/// <summary>
/// Each value equals its angle in degrees, so (int)PageRotation.Rotate270 is 270.
/// </summary>
internal enum PageRotation
{
	None = 0,
	Rotate90 = 90,
	Rotate180 = 180,
	Rotate270 = 270,
}

/// <summary>
/// Each value is a single bit, so values combine with |: Print | CopyContent is 4 + 16 = 20.
/// Without [Flags], ToString on 20 prints "20" rather than member names.
/// </summary>
internal enum DocumentPermissions
{
	None = 0,
	Print = 4,
	ChangeContent = 8,
	CopyContent = 16,
	CommentAndFillForm = 32,
	FillForm = 256,
	CopyContentForAccessibility = 512,
	AssembleDocument = 1024,
	PrintHighResolution = 2048,
}

internal enum TextDirection3
{
	LeftToRight,
	RightToLeft,
	Auto,
}

internal enum BitDepth2
{
	Bit1 = 1,
	Bit4 = 4,
	Bit6 = 6,
	Bit8 = 8,
	Bit10 = 10,
	Bit12 = 12,
	Bit14 = 14,
	Bit16 = 16,
	Bit24 = 24,
	Bit30 = 30,
	Bit36 = 36,
	Bit42 = 42,
	Bit48 = 48,
}

internal enum ImageWrapMode
{
	Square,
	TopBottom,
	None,
	InFrontOfText,
}

internal enum ParagraphAlignment2
{
	Start,
	Center,
	End,
	Justify,
}

internal enum MetafileStorage
{
	MEMORYMETAFILE = 1,
	DISKMETAFILE = 2,
}

/// <summary>
/// The values are bits, so Space | NewLine gives 3, which has no name of its own.
/// </summary>
internal enum WhitespaceKind
{
	None = 0,
	Space = 1,
	NewLine = 2,
	Blank = 4,
}

internal enum BorderSide2
{
	Undefined,
	Left,
	Right,
	Center,
	Top,
	Bottom,
	Inside,
	Outside,
}

internal enum MappingMode2 : uint
{
	MM_TEXT = 1,
	MM_LOMETRIC = 2,
	MM_HIMETRIC = 3,
	MM_LOENGLISH = 4,
	MM_HIENGLISH = 5,
	MM_TWIPS = 6,
	MM_ISOTROPIC = 7,
	MM_ANISOTROPIC = 8,
}

/// <summary>
/// The number in each name is a position, not the value: BI_BITCOUNT_3 is 8 and BI_BITCOUNT_6 is
/// 32.
/// </summary>
internal enum BitmapBitCountMode
{
	BI_BITCOUNT_0 = 0,
	BI_BITCOUNT_1 = 1,
	BI_BITCOUNT_2 = 4,
	BI_BITCOUNT_3 = 8,
	BI_BITCOUNT_4 = 16,
	BI_BITCOUNT_5 = 24,
	BI_BITCOUNT_6 = 32,
}

internal enum ReferenceDepth
{
	None,
	Shallow,
	Deep,
}

internal enum ColorFontMode
{
	Fallback,
	Standard,
	ColrLayer,
}

/// <summary>
/// Composite members are unions of bits: Device (48) is 16 | 32, and All (62) is 2 | 4 | 8 | 16 |
/// 32, which leaves out Opacity (1).
/// </summary>
internal enum EffectTarget
{
	None = 0,
	Opacity = 1,
	Fill = 2,
	Stroke = 4,
	Text = 8,
	DeviceIndependent = 16,
	DeviceDependent = 32,
	Device = 48,
	All = 62,
}

internal enum FontFormatType : ushort
{
	Type1 = 0,
	Type2 = 1,
	Type3 = 2,
}

internal enum AnnotationFlags
{
	None = 0,
	Invisible = 1,
	Hidden = 2,
	Print = 4,
	NoZoom = 8,
	NoRotate = 16,
	NoView = 32,
	ReadOnly = 64,
	Locked = 128,
	ToggleNoView = 256,
	LockedContents = 512,
}

/// <summary>
/// [Flags] makes ToString split combined values into names. The value 3 equals BoldItalicSimulation
/// exactly, so that single name is printed, and HasFlag(BoldSimulation) is true for it.
/// </summary>
[Flags]
internal enum FontSimulation
{
	None = 0,
	BoldSimulation = 1,
	ItalicSimulation = 2,
	BoldItalicSimulation = 3,
}

internal enum FontFileFormat2
{
	Woff,
	Woff2,
	Otf,
}

/// <summary>
/// None maps to a null field name, while the other members map to short strings.
/// </summary>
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

internal enum JoiningType
{
	RightJoining,
	LeftJoining,
	DualJoining,
	JoinCausing,
	NonJoining,
	Transparent,
}

internal enum FilterScope
{
	All,
	Include,
	Exclude,
}

internal enum HighlightMode
{
	[FieldName(null, false)]
	Unknown = 0,
	[FieldName("N", false)]
	None = 1,
	[FieldName("I", false)]
	Invert = 2,
	[FieldName("O", false)]
	Outline = 3,
	[FieldName("P", false)]
	Push = 4,
	[FieldName("T", false)]
	Toggle = 5,
}

internal enum ValidationState
{
	NotSet,
	Invalid,
	InvalidEncoding,
	Correct,
}

internal enum ResourceKind
{
	Image,
	StyleSheet,
	Html,
}

internal enum FillStyle
{
	None,
	Horizontal,
	Vertical,
	Gradient,
}

internal enum ExtremaFlags
{
	None = 0,
	OpenStart = 1,
	OpenEnd = 2,
	LocalMax = 4,
	LocalMin = 8,
}

/// <summary>
/// Numbering starts at 1, so default(SampleFormat), which is 0, has no name.
/// </summary>
internal enum SampleFormat : ushort
{
	UnsignedInteger = 1,
	SignedInteger = 2,
	Float = 3,
	Undefined = 4,
	ComplexInt = 5,
	ComplexFloat = 6,
}

internal enum LosslessTransformType : uint
{
	PredictorTransform = 0,
	CrossColorTransform = 1,
	SubtractGreen = 2,
	ColorIndexingTransform = 3,
}

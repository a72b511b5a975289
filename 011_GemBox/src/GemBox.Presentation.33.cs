/*
 * Declares internal contracts and value sets used by the presentation, PDF, font and image code:
 * accessor interfaces with no state of their own, plus enums whose numbers or attached strings
 * follow external formats such as PDF blend modes and function types, PNG chunk and ICC tag
 * signatures, OpenType container tags, Win32 GDI constants and DrawingML attribute names. Apart
 * from the CoreText import, nothing here executes. In several enums a member's value equals the
 * code the matching format uses, so renumbering a member breaks that match. CMapInfoAttribute,
 * XEnum and Description attributes tie members to strings.
 */
using Microsoft.Win32;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.IO.Packaging;
using System.Numerics;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Xml;

#pragma warning disable 1591, 436, 618, 649, 693, 809, 1573, 8618, 8631, 8632, 9113

/// <summary>
/// Each setting is a pair of same-named methods rather than a property: the parameterless overload
/// reads the value and the one-argument overload writes it, e.g. Width() and Width(double).
/// SetColorSpace, SetAlignment and the Apply methods take one argument and have no matching reader.
/// </summary>
internal interface IGraphicsStyle : ColorRange, IStyleProvider2
{
	void SetColorSpace(ColorSpace3 p0);

	void SetAlignment(egq p0);

	bool IsVisible();

	void IsVisible(bool p0);

	ColorSpecification2 Position();

	void Position(ColorSpecification2 p0);

	double Width();

	void Width(double p0);

	FillMode Brush();

	void Brush(FillMode p0);

	void ApplyFilter(ghy p0);

	bool IsLocked();

	void IsLocked(bool p0);

	ColorSpecification2 Origin();

	void Origin(ColorSpecification2 p0);

	double Height();

	void Height(double p0);

	double Opacity();

	void Opacity(double p0);

	LineCap2 Shadow();

	void Shadow(LineCap2 p0);

	BlendKind Outline();

	void Outline(BlendKind p0);

	double Rotation();

	void Rotation(double p0);

	CellValue Margin();

	void Margin(CellValue p0);

	bool IsHidden();

	void IsHidden(bool p0);

	void ApplySpacing(ConfigHost p0);

	bool IsEnabled();

	void IsEnabled(bool p0);

	bool IsSelected();

	void IsSelected(bool p0);

	bool IsEditable();

	void IsEditable(bool p0);

	/// <summary>
	/// Template is the only member declared as a property, and it has no setter.
	/// </summary>
	Brush3 Template
	{
		get;
	}

	/// <summary>
	/// Reads font and size together: the font is the return value and the size comes back through
	/// the out parameter, matching the two arguments of SetFont.
	/// </summary>
	FontBase GetFont(out double p0);

	void SetFont(FontBase p0, double p1);

	double Scale();

	void Scale(double p0);

	double Pitch();

	void Pitch(double p0);

	double Spacing();

	void Spacing(double p0);

	double Padding();

	void Padding(double p0);

	double Tolerance();

	void Tolerance(double p0);

	bool IsGridVisible();

	void IsGridVisible(bool p0);

	bool IsSnapEnabled();

	void IsSnapEnabled(bool p0);

	FillMode Background();

	void Background(FillMode p0);

	void ApplyEffect(hvc p0);

	ColorIntentValue Gradient();

	void Gradient(ColorIntentValue p0);

	PdfValue Anchor();

	void Anchor(PdfValue p0);

	PdfValue Pivot();

	void Pivot(PdfValue p0);

	bool IsInverted();

	void IsInverted(bool p0);

	BinarySequence Dash();

	void Dash(BinarySequence p0);

	void ApplyCap(ExtendedGraphicsState p0);

	bool IsDashed();

	void IsDashed(bool p0);

	bool IsClosed();

	void IsClosed(bool p0);

	int Weight();

	void Weight(int p0);

	PdfValue Start();

	void Start(PdfValue p0);

	PdfValue End();

	void End(PdfValue p0);

	PdfValue Center();

	void Center(PdfValue p0);

	PdfValue Corner();

	void Corner(PdfValue p0);

	System.Nullable<Point4> Tag();

	void Tag(System.Nullable<Point4> p0);

	double Ratio();

	void Ratio(double p0);

	double Inset();

	void Inset(double p0);
}

internal enum ConfigContext
{
	None,
	Important,
	Default,
}

/// <summary>
/// Each metric is a 16-bit signed integer, so only values from -32768 to 32767 can be returned.
/// </summary>
internal interface IGlyphMetrics
{
	short Ascent();

	short Descent();

	short LineGap();

	short XHeight();

	short CapHeight();

	short Leading();
}

/// <summary>
/// Blend modes whose PDF names appear as CMapInfoAttribute's string argument; Unknown = -1 carries
/// a null name, so it has no PDF spelling.
/// </summary>
internal enum IntentType
{
	[CMapInfoAttribute(null, false)]
	Unknown = -1,
	[CMapInfoAttribute("Normal", false)]
	Normal = 0,
	[System.Obsolete("Deprecated in PDF 2.0. Use Normal instead.")]
	[CMapInfoAttribute("Compatible", false)]
	Compatible = 1,
	[CMapInfoAttribute("Multiply", false)]
	Multiply = 2,
	[CMapInfoAttribute("Screen", false)]
	Screen = 3,
	[CMapInfoAttribute("Darken", false)]
	Darken = 4,
	[CMapInfoAttribute("Lighten", false)]
	Lighten = 5,
	[CMapInfoAttribute("ColorDodge", false)]
	ColorDodge = 6,
	[CMapInfoAttribute("ColorBurn", false)]
	ColorBurn = 7,
	[CMapInfoAttribute("HardLight", false)]
	HardLight = 8,
	[CMapInfoAttribute("SoftLight", false)]
	SoftLight = 9,
	[CMapInfoAttribute("Overlay", false)]
	Overlay = 10,
	[CMapInfoAttribute("Difference", false)]
	Difference = 11,
	[CMapInfoAttribute("Exclusion", false)]
	Exclusion = 12,
	[CMapInfoAttribute("Hue", false)]
	Hue = 13,
	[CMapInfoAttribute("Saturation", false)]
	Saturation = 14,
	[CMapInfoAttribute("Color", false)]
	Color = 15,
	[CMapInfoAttribute("Luminosity", false)]
	Luminosity = 16,
}

/// <summary>
/// Because the argument is a Span, the target can read and write the buffer during the call but
/// can't keep it in a field or capture it in a lambda, since a ref struct can't escape to the heap.
/// </summary>
internal delegate void SpanAction2<T0>(System.Span<T0> p0);

/// <summary>
/// Selects one of the four JPEG Huffman table classes: DC and AC tables for luminance and for
/// chrominance.
/// </summary>
internal enum JpegCoefficientKind
{
	LuminanceDC = 0,
	LuminanceAC = 1,
	ChrominanceDC = 2,
	ChrominanceAC = 3,
}

/// <summary>
/// PAdES baseline levels in increasing order: B-T adds a signature timestamp to B-B, B-LT adds
/// long-term validation data, and B-LTA adds an archive timestamp; None = 0 means no PAdES level.
/// </summary>
internal enum SignatureLevel
{
	None = 0,
	PAdES_B_B = 1,
	PAdES_B_T = 2,
	PAdES_B_LT = 3,
	PAdES_B_LTA = 4,
}

internal interface ISupportCheck
{
	bool IsSupported();
}

internal interface CodecKind
{
	int GetEncodedLength(int p0);

	int GetByteCount(System.ReadOnlySpan<char> p0);

	int GetBytes(System.ReadOnlySpan<char> p0, byte[] p1, int p2);

	string GetString(byte[] p0, int p1, int p2);
}

/// <summary>
/// Backed by short and numbered by bits per pixel, so casting a member to a number gives the depth
/// directly: Pixel24 gives 24, while a cast value such as 2 names no member.
/// </summary>
internal enum PixelDepth : short
{
	Pixel1 = 1,
	Pixel4 = 4,
	Pixel8 = 8,
	Pixel16 = 16,
	Pixel24 = 24,
	Pixel32 = 32,
}

/// <summary>
/// None = 0, so an uninitialized field of this type holds None rather than one of the four
/// operations.
/// </summary>
internal enum PathOperation
{
	None,
	Intersection,
	Union,
	Difference,
	Xor,
}

internal enum ColorGlyphFormat
{
	None,
	MicrosoftColrFormat,
}

internal enum PathGeometry2
{
	Open = 0,
	Closed = 1,
	Mixed = 2,
}

/// <summary>
/// Numbers follow PDF function types, which define types 0, 2, 3 and 4; casting 1 gives a value
/// with no member, and Unknown = -1 lies outside the PDF range.
/// </summary>
internal enum InterpolationKind
{
	Unknown = -1,
	Sampled = 0,
	ExponentialInterpolation = 2,
	Stitching = 3,
	PostScriptCalculator = 4,
}

internal enum BorderStyle3
{
	Bottom = 0,
	BottomAndLeft = 1,
	BottomAndRight = 2,
	Left = 3,
	LeftAndRight = 4,
	NA = 5,
	Overstruck = 6,
	Right = 7,
	Top = 8,
	TopAndBottom = 9,
	TopAndBottomAndLeft = 10,
	TopAndBottomAndRight = 11,
	TopAndLeft = 12,
	TopAndLeftAndRight = 13,
	TopAndRight = 14,
	VisualOrderLeft = 15,
}

internal enum Decoder
{
	None = 0,
	PackBits = 1,
	Deflate = 2,
	Lzw = 3,
	T4 = 4,
	T6 = 5,
	HuffmanRle = 6,
	Jpeg = 7,
}

internal enum AnchorPoint
{
	Left = 0,
	Top = 1,
	Right = 2,
	Bottom = 3,
}

/// <summary>
/// Channel indexes in R, G, B, A order, so a member cast to int indexes a four-element RGBA array;
/// B selects element 2.
/// </summary>
internal enum ColorChannel
{
	R = 0,
	G = 1,
	B = 2,
	A = 3,
}

internal interface IIndexMapper
{
	int Map(int p0);
}

/// <summary>
/// Values equal the Win32 GDI background modes passed to SetBkMode.
/// </summary>
internal enum BackgroundMode2 : uint
{
	TRANSPARENT = 1u,
	OPAQUE = 2u,
}

internal interface PageDocument
{
	System.Collections.Generic.IReadOnlyList<PageItem> GetItems();
}

internal interface GlyphRun2
{
	int Count();

	IFontSource2 Root();

	[System.Runtime.CompilerServices.IndexerName("Item")]
	FrameState2 this[int p0]
	{
		get;
	}

	void InsertAt(int p0, PendingEntry p1);

	void ReplaceAt(int p0, DrawableNode p1);

	void InsertNodeAt(int p0, DrawableNode p1);
}

internal interface IValueMapper<T0>
{
	bool TryMap<U>(System.Func<T0, U> p0, out U p1);
}

internal interface INameProvider : IResolver
{
	System.Collections.Generic.IEnumerable<string> GetNames();
}

/// <summary>
/// Binds to the macOS CoreText framework by its absolute system path, so the call resolves only
/// where that framework file exists; elsewhere the runtime throws DllNotFoundException on first
/// use.
/// </summary>
internal static class CoreTextNative
{
	/// <summary>
	/// Returns a CFArrayRef as a raw pointer; under the CoreFoundation Copy rule the caller owns
	/// this reference and must release it with CFRelease after reading the URLs.
	/// </summary>
	[DllImport("/System/Library/Frameworks/CoreText.framework/Versions/A/CoreText", EntryPoint = "CTFontManagerCopyAvailableFontURLs", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	public static extern nint CopyAvailableFontUrls();
}

internal enum LineBreakOpportunity
{
	BreakRestrained = 0,
	BreakPossible = 1,
	BreakDesired = 2,
	BreakAlways = 3,
}

internal interface ITypedEnumerable<T0> : IMetadataSource
{
	IValueHolder2<T0> GetEnumerator();
}

internal enum FontSignature : uint
{
	_0x00010000 = 65536u,
	OTTO = 1330926671u,
	@true = 1953658213u,
	ttcf = 1953784678u,
}

internal enum IndentKind
{
	Margin = 0,
	Indent = 1,
}

/// <summary>
/// Members use the spelling of the PDF catalog /PageMode names; UseNone = 0 is also the PDF
/// default.
/// </summary>
internal enum PageMode
{
	UseNone = 0,
	UseOutlines = 1,
	UseThumbs = 2,
	FullScreen = 3,
	UseOC = 4,
	UseAttachments = 5,
}

/// <summary>
/// Generic family categories as named in CSS, with Unknown = 0 for a family that fits none.
/// </summary>
internal enum GenericFontFamily
{
	Unknown = 0,
	Serif = 1,
	SansSerif = 2,
	Monospace = 3,
	Cursive = 4,
	Fantasy = 5,
}

internal interface IShapeFormat : FillFormatHandle<GemBox.Presentation.ShapeFormatData>, IFormatSource<GemBox.Presentation.ShapeFormatData>
{
	IFillFormatCollection GetFillFormat();

	ILineFormat GetLineFormat();
}

/// <summary>
/// Values equal the Win32 LOGFONT output-precision constants, so a member cast to int can go where
/// GDI expects lfOutPrecision.
/// </summary>
internal enum GdiOutputPrecision
{
	OUT_DEFAULT_PRECIS = 0,
	OUT_STRING_PRECIS = 1,
	OUT_CHARACTER_PRECIS = 2,
	OUT_STROKE_PRECIS = 3,
	OUT_TT_PRECIS = 4,
	OUT_DEVICE_PRECIS = 5,
	OUT_RASTER_PRECIS = 6,
	OUT_TT_ONLY_PRECIS = 7,
	OUT_OUTLINE_PRECIS = 8,
	OUT_SCREEN_OUTLINE_PRECIS = 9,
	OUT_PS_ONLY_PRECIS = 10,
}

internal interface IValueProvider2
{
	object Value();

	byte[] ValueBytes();

	bool ValueFlag();

	int ValueWidth();

	double ValueOffset();

	double ValueScale();

	bool ValueEnabled();

	bool ValueHidden();

	int ValueCount();

	int ValueHeight();

	int ValueDepth();

	System.Nullable<int> ValueIndex();
}

/// <summary>
/// XEnum gives each member its DrawingML attribute spelling, e.g. Round is written as rnd.
/// </summary>
internal enum LineCapType
{
	[GemBox.Xml.XEnum("sq")]
	Square = 0,
	[GemBox.Xml.XEnum("rnd")]
	Round = 1,
	[GemBox.Xml.XEnum("flat")]
	Flat = 2,
}

/// <summary>
/// Boolean, Integer, Number and Expression are single bits 1, 2, 4 and 8, and the other members OR
/// them, e.g. IntegerOrNumber = 2 | 4 = 6; sets can be tested with bitwise AND although the enum
/// has no Flags attribute.
/// </summary>
internal enum OperandTypes
{
	None = 0,
	Boolean = 1,
	Integer = 2,
	Number = 4,
	Expression = 8,
	BooleanOrInteger = 3,
	IntegerOrNumber = 6,
	BooleanOrIntegerOrNumber = 7,
	/// <summary>
	/// Any has the same value as BooleanOrIntegerOrNumber, 1 | 2 | 4 = 7, so it excludes Expression
	/// (8), and Enum.ToString on 7 may print either name.
	/// </summary>
	Any = 7,
}

internal interface Certificate
{
	object PrivateKey();

	object Certificate2();

	X509KeyStorageFlags KeyStorageFlags();

	bool IsSigned();

	bool IsEncrypted();

	bool HasPrivateKey();

	bool IsValid();

	bool CanExport();

	byte[] Sign(
		byte[] p0,
		string p1,
		object p2);

	bool VerifySignature(
		byte[] p0,
		byte[] p1,
		string p2,
		object p3);
}

/// <summary>
/// All members are single bits except BlackWhiteMode, which covers the four bits 0xF0, so masking
/// with it yields one of 16 values shifted left by 4 rather than an on/off flag.
/// </summary>
internal enum PictureFlags
{
	None = 0,
	IsPhoto = 1,
	UserDrawn = 2,
	ShapeUseBackgroundFill = 4,
	PictureRelativeResizeNotPreferred = 8,
	BlackWhiteMode = 240,
	IsAnnotation = 256,
	IsContentPart = 512,
}

/// <summary>
/// The unmanaged constraint limits T0 to types holding no managed references, such as primitives
/// and plain structs; the range arrives as a read-only reference that Invoke can't reassign.
/// </summary>
internal interface IBufferRangeAction<T0> where T0 : unmanaged
{
	void Invoke(
		in IndexRange p0,
		System.Span<T0> p1);
}

/// <summary>
/// Each value is the chunk's four ASCII letters read as a big-endian integer, e.g. IHDR is 0x49
/// 0x48 0x44 0x52 = 1229472850; letter case is part of the code, and under PNG rules a lowercase
/// first letter, as in tRNS, marks an ancillary chunk.
/// </summary>
internal enum PngChunkType
{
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

internal enum ControlKind
{
	Unknown = 0,
	Button = 1,
	CheckBox = 2,
	RadioButton = 3,
	Text = 4,
	ListBox = 5,
	Dropdown = 6,
	Signature = 7,
}

internal enum ImageFitMode
{
	Crop = 0,
	Pad = 1,
	BoxPad = 2,
	Max = 3,
	Min = 4,
	Stretch = 5,
	Manual = 6,
}

/// <summary>
/// Offset is nullable, so a node can report having no offset as null instead of a sentinel number.
/// </summary>
internal interface NodeDescriptor
{
	int Index();

	System.Nullable<long> Offset();

	PdfArray GetParent();

	Document4 GetBounds();

	void Detach();
}

internal interface IRefreshable
{
	void Refresh();
}

/// <summary>
/// Rules for whether a point is inside, by its winding number w: EvenOdd fills odd w, NonZero any w
/// other than 0, Positive only w &gt; 0 and Negative only w &lt; 0; for w = 2, EvenOdd leaves the
/// point empty while NonZero and Positive fill it.
/// </summary>
internal enum FillRule4
{
	EvenOdd = 0,
	NonZero = 1,
	Positive = 2,
	Negative = 3,
}

/// <summary>
/// Intra-prediction block sizes: a 16x16 area is predicted either as sixteen 4x4 blocks or as one
/// whole block.
/// </summary>
internal enum IntraPartition
{
	I4X4 = 0,
	I16X16 = 1,
}

/// <summary>
/// XEnum holds each member's DrawingML color-transform element name; for a channel, the Mod variant
/// scales it and the Off variant shifts it, e.g. lumMod and lumOff for luminance.
/// </summary>
internal enum ColorTransformType
{
	[GemBox.Xml.XEnum("tint")]
	Tint = 0,
	[GemBox.Xml.XEnum("shade")]
	Shade = 1,
	[GemBox.Xml.XEnum("comp")]
	Comp = 2,
	[GemBox.Xml.XEnum("inv")]
	Inv = 3,
	[GemBox.Xml.XEnum("gray")]
	Gray = 4,
	[GemBox.Xml.XEnum("alpha")]
	Alpha = 5,
	[GemBox.Xml.XEnum("alphaOff")]
	AlphaOff = 6,
	[GemBox.Xml.XEnum("alphaMod")]
	AlphaMod = 7,
	[GemBox.Xml.XEnum("hue")]
	Hue = 8,
	[GemBox.Xml.XEnum("hueOff")]
	HueOff = 9,
	[GemBox.Xml.XEnum("hueMod")]
	HueMod = 10,
	[GemBox.Xml.XEnum("sat")]
	Sat = 11,
	[GemBox.Xml.XEnum("satOff")]
	SatOff = 12,
	[GemBox.Xml.XEnum("satMod")]
	SatMod = 13,
	[GemBox.Xml.XEnum("lum")]
	Lum = 14,
	[GemBox.Xml.XEnum("lumOff")]
	LumOff = 15,
	[GemBox.Xml.XEnum("lumMod")]
	LumMod = 16,
	[GemBox.Xml.XEnum("red")]
	Red = 17,
	[GemBox.Xml.XEnum("redOff")]
	RedOff = 18,
	[GemBox.Xml.XEnum("redMod")]
	RedMod = 19,
	[GemBox.Xml.XEnum("green")]
	Green = 20,
	[GemBox.Xml.XEnum("greenOff")]
	GreenOff = 21,
	[GemBox.Xml.XEnum("greenMod")]
	GreenMod = 22,
	[GemBox.Xml.XEnum("blue")]
	Blue = 23,
	[GemBox.Xml.XEnum("blueOff")]
	BlueOff = 24,
	[GemBox.Xml.XEnum("blueMod")]
	BlueMod = 25,
	[GemBox.Xml.XEnum("gamma")]
	Gamma = 26,
	[GemBox.Xml.XEnum("invGamma")]
	InvGamma = 27,
}

/// <summary>
/// Values are ICC tag-type signatures, four ASCII bytes read big-endian, e.g. Xyz is 'X' 'Y' 'Z' '
/// ' = 0x58595A20 = 1482250784, with the trailing space part of the code; Unknown = 0 matches no
/// signature.
/// </summary>
internal enum DataKind : uint
{
	Unknown = 0u,
	Chromaticity = 1667789421u,
	ColorantOrder = 1668051567u,
	ColorantTable = 1668051572u,
	Curve = 1668641398u,
	Data = 1684108385u,
	DateTime = 1685350765u,
	Lut16 = 1835430962u,
	Lut8 = 1835430961u,
	LutAToB = 1832993312u,
	LutBToA = 1833058592u,
	Measurement = 1835360627u,
	MultiLocalizedUnicode = 1835824483u,
	MultiProcessElements = 1836082548u,
	NamedColor2 = 1852009522u,
	ParametricCurve = 1885434465u,
	ProfileSequenceDesc = 1886610801u,
	ProfileSequenceIdentifier = 1886611812u,
	ResponseCurveSet16 = 1919120178u,
	S15Fixed16Array = 1936077618u,
	Signature = 1936287520u,
	Text = 1952807028u,
	U16Fixed16Array = 1969632050u,
	UInt16Array = 1969828150u,
	UInt32Array = 1969828658u,
	UInt64Array = 1969829428u,
	UInt8Array = 1969827896u,
	ViewingConditions = 1986618743u,
	Xyz = 1482250784u,
	TextDescription = 1684370275u,
	CrdInfo = 1668441193u,
	Screening = 1935897198u,
	UcrBg = 1650877472u,
	DeviceSettings = 1684371059u,
	NamedColor = 1852010348u,
}

internal enum TextAnchor
{
	Center = 0,
	Inset = 1,
}

/// <summary>
/// Both type parameters are covariant, so an IResultMapper&lt;string, string&gt; converts
/// implicitly to IResultMapper&lt;object, object&gt;; variance applies only to reference-type
/// arguments, which the class constraints ensure.
/// </summary>
internal interface IResultMapper<out T0, out T1>
	: IFactory<T0>, IDocumentNode, PagedEncoder
	where T0 : class
	where T1 : class
{
	T1 Resolve();
}

internal enum AccessMode
{
	Initialized = 0,
	Reading = 1,
	Writing = 2,
}

/// <summary>
/// Values follow Win32 GDI pen styles: 0-8 choose a dash pattern, while end caps (256, 512) and
/// joins (4096, 8192) sit in separate bits OR-ed onto it, e.g. PS_DASH | PS_ENDCAP_FLAT = 1 | 512 =
/// 513.
/// </summary>
internal enum PenStyle2
{
	PS_COSMETIC = 0,
	/// <summary>
	/// PS_COSMETIC, PS_ENDCAP_ROUND, PS_JOIN_ROUND and PS_SOLID all equal 0, so they can't be told
	/// apart at runtime and Enum.ToString on 0 may return any of these names.
	/// </summary>
	PS_ENDCAP_ROUND = 0,
	PS_JOIN_ROUND = 0,
	PS_SOLID = 0,
	PS_DASH = 1,
	PS_DOT = 2,
	PS_DASHDOT = 3,
	PS_DASHDOTDOT = 4,
	PS_NULL = 5,
	PS_INSIDEFRAME = 6,
	PS_USERSTYLE = 7,
	PS_ALTERNATE = 8,
	PS_ENDCAP_SQUARE = 256,
	PS_ENDCAP_FLAT = 512,
	PS_JOIN_BEVEL = 4096,
	PS_JOIN_MITER = 8192,
}

/// <summary>
/// Members from add onward are the operators of PDF PostScript calculator (type 4) functions; the @
/// prefix only escapes C# keywords such as and, or, if and true, so each name keeps the operator's
/// spelling.
/// </summary>
internal enum PostScriptOperator
{
	[CMapInfoAttribute(null, false)]
	Unknown = 0,
	/// <summary>
	/// Number and Expression are operand tokens, not operators; like Unknown they carry a null
	/// name, but only these two set the attribute's flag to true.
	/// </summary>
	[CMapInfoAttribute(null, true)]
	Number = 1,
	[CMapInfoAttribute(null, true)]
	Expression = 2,
	@add = 3,
	sub = 4,
	mul = 5,
	div = 6,
	idiv = 7,
	mod = 8,
	neg = 9,
	abs = 10,
	ceiling = 11,
	floor = 12,
	round = 13,
	truncate = 14,
	sqrt = 15,
	sin = 16,
	cos = 17,
	atan = 18,
	exp = 19,
	ln = 20,
	log = 21,
	cvi = 22,
	cvr = 23,
	eq = 24,
	ne = 25,
	gt = 26,
	ge = 27,
	lt = 28,
	le = 29,
	@and = 30,
	@or = 31,
	xor = 32,
	@not = 33,
	bitshift = 34,
	@true = 35,
	@false = 36,
	@if = 37,
	ifelse = 38,
	pop = 39,
	exch = 40,
	dup = 41,
	copy = 42,
	index = 43,
	roll = 44,
}

/// <summary>
/// Mirrors BinaryReader's read methods and adds Length, EndOfStream and a ReadBytes that takes a
/// long; the parameterless Read returns int, leaving room for a negative end-of-stream result as
/// BinaryReader's does, while ReadByte returns a byte.
/// </summary>
internal interface StructuredReader
{
	System.IO.Stream BaseStream();

	void Close();

	int Length();

	int Read();

	int Read(byte[] p0, int p1, int p2);

	int Read(char[] p0, int p1, int p2);

	bool EndOfStream();

	byte ReadByte();

	byte[] ReadBytes(int p0);

	byte[] ReadBytes(long p0, int p1);

	char ReadChar();

	char[] ReadChars(int p0);

	decimal ReadDecimal();

	double ReadDouble();

	short ReadInt16();

	int ReadInt32();

	long ReadInt64();

	sbyte ReadSByte();

	float ReadSingle();

	string ReadString();

	ushort ReadUInt16();

	uint ReadUInt32();

	ulong ReadUInt64();

	int Read(byte[] p0, int p1);

	int Read(byte[] p0);
}

/// <summary>
/// Member names match System.Windows.Media.PixelFormats properties; values are simply sequential
/// after Default = 0.
/// </summary>
internal enum BitonalMode
{
	Default = 0,
	Bgr101010 = 1,
	Bgr24 = 2,
	Bgr32 = 3,
	Bgr555 = 4,
	Bgr565 = 5,
	Bgra32 = 6,
	BlackWhite = 7,
	Cmyk32 = 8,
	Gray16 = 9,
	Gray2 = 10,
	Gray32Float = 11,
	Gray4 = 12,
	Gray8 = 13,
	Pbgra32 = 14,
	Prgba128Float = 15,
	Prgba64 = 16,
	Rgb128Float = 17,
	Rgb24 = 18,
	Rgb48 = 19,
	Rgba128Float = 20,
	Rgba64 = 21,
}

internal enum MarkerKind
{
	Start = 0,
	End = 1,
	Point = 2,
}

internal enum LineJoinType2
{
	Round = 0,
	Bevel = 1,
	Miter = 2,
}

/// <summary>
/// Each member is one distinct bit, so any combination fits in one int, e.g. StartCap | EndCap |
/// Join = 0x2 | 0x4 | 0x8 = 0xE; the Flags attribute makes ToString list the set members by name.
/// </summary>
[System.Flags]
internal enum LineFlags
{
	Transform = 0x1,
	StartCap = 0x2,
	EndCap = 0x4,
	Join = 0x8,
	MiterLimit = 0x10,
	LineStyle = 0x20,
	DashedLineCap = 0x40,
	DashedLineOffset = 0x80,
	DashedLine = 0x100,
	NonCenter = 0x200,
	CompoundLine = 0x400,
	CustomStartCap = 0x800,
	CustomEndCap = 0x1000,
}

internal interface IShapeTransform
{
	BoxSize GetTransform();

	Anchor2 ApplyTransform(
		Anchor2 p0);
}

internal interface EncodeResult
{
	BitDepth GetStyle();

	int Rows();

	int Columns();

	MetadataContainer Metadata();
}

internal enum ColorOrigin
{
	LeftAssigned,
	RightAssigned,
	ColorAssigned,
	ParentAssigned,
	ValueAssigned,
}

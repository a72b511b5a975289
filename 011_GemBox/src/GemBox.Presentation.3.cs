using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using GemBox.Presentation;
using GemBox.Xml;

/// <summary>
/// The uint base makes this a 32-bit field. Unknown = 0, so a zero or default value reads as
/// Unknown. Members are not listed in numeric order, so code must not rely on declaration order.
/// </summary>
internal enum TagSignature : uint
{
	Unknown = 0,
	Chromaticity = 1667789421,
	ColorantOrder = 1668051567,
	ColorantTable = 1668051572,
	Curve = 1668641398,
	Data = 1684108385,
	DateTime = 1685350765,
	Lut16 = 1835430962,
	Lut8 = 1835430961,
	LutAToB = 1832993312,
	LutBToA = 1833058592,
	Measurement = 1835360627,
	MultiLocalizedUnicode = 1835824483,
	MultiProcessElements = 1836082548,
	NamedColor2 = 1852009522,
	ParametricCurve = 1885434465,
	ProfileSequenceDesc = 1886610801,
	ProfileSequenceIdentifier = 1886611812,
	ResponseCurveSet16 = 1919120178,
	S15Fixed16Array = 1936077618,
	Signature = 1936287520,
	Text = 1952807028,
	U16Fixed16Array = 1969632050,
	UInt16Array = 1969828150,
	UInt32Array = 1969828658,
	UInt64Array = 1969829428,
	UInt8Array = 1969827896,
	ViewingConditions = 1986618743,
	Xyz = 1482250784,
	TextDescription = 1684370275,
	CrdInfo = 1668441193,
	Screening = 1935897198,
	UcrBg = 1650877472,
	DeviceSettings = 1684371059,
	NamedColor = 1852010348,
}
/// <summary>
/// A Span cannot be kept beyond the call, so an implementation must finish with the values before
/// it returns. Writes go straight into the caller's memory.
/// </summary>
internal delegate void VectorSpanAction(Span<Vector4> values);
/// <summary>
/// IValueHolder requires its type argument to implement IComparableValue, so
/// TextCharacterFormatData must implement it.
/// </summary>
internal interface ISlideTextCharacterFormat : PropertyAccessor<TextCharacterFormatData>, IValueHolder<TextCharacterFormatData>
{
	FillFormatContext GetCharacterStyle();
	IBorderStyle GetParagraphStyle();
	IPresentationAccess GetBrushStyle();
	FillFormatContext GetOutlineStyle();
	abstract SlideObject Slide { get; }
}
internal interface ISlideElementPlacement : IGridSource, IGridBase
{
	GridCell CreateRectangle(int index, int row, int column, GridCellKind kind, int rowSpan, int columnSpan, GridCell parent);
}
internal interface IVectorPairAccessor
{
	void SetFirstVector(Vector4 value);
	Vector4 GetFirstVector();
	void SetSecondVector(Vector4 value);
	Vector4 GetSecondVector();
}
/// <summary>
/// Text like style of a last resort font.
/// </summary>
internal enum FontFamilyClass
{
	/// <summary>
	/// The font style is unknown.
	/// </summary>
	FF_DONTCARE = 0,
	/// <summary>
	/// Proportional with serifs.
	/// </summary>
	FF_ROMAN = 1,
	/// <summary>
	/// Proportional without serifs.
	/// </summary>
	FF_SWISS = 2,
	/// <summary>
	/// Monospace, with or without serifs.
	/// </summary>
	FF_MODERN = 3,
	/// <summary>
	/// Monospace, with or without serifs, which resemble cursive handwriting.
	/// </summary>
	FF_SCRIPT = 4,
	/// <summary>
	/// Novelty characters.
	/// </summary>
	FF_DECORATIVE = 5,
}
/// <summary>
/// Unspecified is the default value. The other two members are implicitly 1 and 2.
/// </summary>
internal enum AlphaMode
{
	Unspecified = 0,
	AssociatedAlpha,
	UnassociatedAlpha,
}
/// <summary>
/// Specifies the mode of filling gradient areas.
/// </summary>
internal enum FillMode
{
	/// <summary>
	/// Gradient area isn't filled.
	/// </summary>
	None = 0,
	/// <summary>
	/// Fill area horizontally.
	/// </summary>
	Horizontal = 1,
	/// <summary>
	/// Fill area vertically.
	/// </summary>
	Vertical = 2,
	/// <summary>
	/// Fill area in both directions.
	/// </summary>
	Gradient = 3,
}
/// <summary>
/// Round is 1 both here and in PostScriptCapStyle, but Square is 0 here and 2 there. A plain
/// numeric cast between the two enums would change square caps.
/// </summary>
internal enum LineCap4
{
	/// <summary>
	/// Square cap.
	/// </summary>
	Square = 0,
	/// <summary>
	/// Round cap.
	/// </summary>
	Round = 1,
	/// <summary>
	/// Miter cap.
	/// </summary>
	Miter = 2,
}
/// <summary>
/// Specifies the font subpath types.
/// </summary>
internal enum TextAlignmentKind : byte
{
	/// <summary>
	/// None of the other flags.
	/// </summary>
	[BidiName("None")]
	None = 0,
	/// <summary>
	/// Open path.
	/// </summary>
	[BidiName("Open")]
	Open = 1,
	/// <summary>
	/// Close path.
	/// </summary>
	[BidiName("Close")]
	Close = 2,
}
internal interface IByteTransformer
{
	byte[] TransformBytes(string key, byte[] data);
}
/// <summary>
/// Specifies the way in which a gradient, pattern, or textured area outside the boundaries of the object is filled.
/// </summary>
internal enum TileMode
{
	/// <summary>
	/// Area outside the object is not filled.
	/// </summary>
	None = 0,
	/// <summary>
	/// Fill area not occupied by the gradient, pattern, or texture by repeating the gradient, pattern, or texture.
	/// </summary>
	Repeat = 1,
	/// <summary>
	/// Fill area not occupied by the gradient, pattern, or texture by repeating the gradient, pattern, or texture with mirror images.
	/// </summary>
	Reflect = 2,
	/// <summary>
	/// Fill area not occupied by the gradient, pattern, or texture with the adjacent color using the shape outline.
	/// </summary>
	DontFill = 3,
}
/// <summary>
/// Specifies the encoding of a digital signature.
/// </summary>
internal enum SignatureSubFilter
{
	/// <summary>
	/// Unknown signature encoding.
	/// </summary>
	[Hash(null, false)]
	Unknown = 0,
	/// <summary>
	/// Adobe digital signature format that uses the PKCS#1 standard for encoding the signed data.
	/// </summary>
	[Obsolete("PKCS#1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
	[Hash("adbe.x509.rsa_sha1", false)]
	PKCS1 = 1,
	/// <summary>
	/// Adobe digital signature format that uses the PKCS#7 standard for encoding the signed data and a chain of X.509
	/// certificates. The detached option specifies that the PKCS#7 object is not embedded in the signature dictionary entry.
	/// </summary>
	[Hash("adbe.pkcs7.detached", false)]
	PKCS7 = 2,
	/// <summary>
	/// Digital signature format that uses the PKCS#7 standard with SHA-1.
	/// </summary>
	[Obsolete("PKCS#7 SHA-1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
	[Hash("adbe.pkcs7.sha1", false)]
	PKCS7_SHA1 = 3,
	/// <summary>
	/// Digital signature format defined by ETSI that builds on top of PKCS#7 detached format to include additional
	/// attributes required to support digital signatures with long-term validation.
	/// </summary>
	[Hash("ETSI.CAdES.detached", false)]
	CAdES = 4,
	/// <summary>
	/// Digital signature format that constructs a document time-stamp signature dictionary.
	/// </summary>
	[Hash("ETSI.RFC3161", false)]
	RFC3161 = 5,
}
/// <summary>
/// The holder is IDisposable, so whoever obtains it is expected to dispose it.
/// </summary>
internal interface IResourceHolder : IDisposable
{
	IResourceEntry GetPrimaryResource();
	IColumnLayout[] GetEntries();
	IResourceSubItem[] GetSubEntries();
}
internal interface IPdfSignatureFactory
{
	IPdfSignature CreateSignature(bool detached, ISignatureSettings settings, ISignatureHandler handler, object state);
}
internal interface IStringProvider
{
	abstract string GetPrimaryString();
	abstract string GetSecondaryString();
	IEnumerable<string> GetStringList();
	IEnumerable<string> GetAlternateStringList();
}
/// <summary>
/// default(ByteArrayHolder) leaves Data null. Data is an array reference, so copying the struct
/// shares the array, and a write through one copy shows in all of them.
/// </summary>
internal struct ByteArrayHolder
{
	/// <summary>
	/// This hides the field in debugger variable windows and has no effect at run time.
	/// </summary>
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ushort[] Data;
}
/// <summary>
/// Specifies the PostScript line cap style.
/// </summary>
internal enum PostScriptCapStyle
{
	/// <summary>
	/// GdiCap = -1 sits outside the run. Flat is 0, and the implicit Round and Square become 1 and
	/// 2.
	/// </summary>
	PostScriptGdiCap = -1,
	PostscriptFlatCap = 0,
	PostScriptRoundCap,
	PostScriptSquareCap,
}
/// <summary>
/// Specifies the icon of a file attachment.
/// </summary>
internal enum AnnotationIcon
{
	/// <summary>
	/// Unknown document attachment icon.
	/// </summary>
	[Hash(null, false)]
	Unknown = 0,
	/// <summary>
	/// Graph document attachment icon.
	/// </summary>
	Graph = 1,
	/// <summary>
	/// Paperclip document attachment icon.
	/// </summary>
	Paperclip = 2,
	/// <summary>
	/// Push pin document attachment icon.
	/// </summary>
	[Hash("PushPin", false)]
	Attachment = 3,
	/// <summary>
	/// Tag document attachment icon.
	/// </summary>
	Tag = 4,
}
/// <summary>
/// Specifies how the document is displayed when opened.
/// </summary>
internal enum PageDisplayMode
{
	/// <summary>
	/// No panel is shown.
	/// </summary>
	UseNone = 0,
	/// <summary>
	/// Use the bookmarks portion of the document structure pane.
	/// </summary>
	UseOutlines = 1,
	/// <summary>
	/// Use the thumbnails portion of the document structure pane.
	/// </summary>
	UseThumbs = 2,
	/// <summary>
	/// Reader should open into full-screen mode on document load.
	/// </summary>
	FullScreen = 3,
	/// <summary>
	/// Use the optional content group panel.
	/// </summary>
	UseOC = 4,
	/// <summary>
	/// Use the attachments panel.
	/// </summary>
	UseAttachments = 5,
}
internal interface IColorSpaceConverter : ICultureParser
{
	IFont Convert(IColorSpace colorSpace, CultureInfo culture);
	/// <inheritdoc cref="Convert(IColorSpace,CultureInfo)"/>
	void Convert(IColorSpace colorSpace);
}
/// <summary>
/// Specifies the EMF version to use for saving new enhanced metafiles.
/// </summary>
internal enum MetaVersion
{
	/// <summary>
	/// Create EMF metafiles using the EMF format available on Windows 95/98 and Windows NT 4.0.
	/// </summary>
	METAVERSION100 = 256,
	/// <summary>
	/// Create EMF metafiles using the EMF+ format available on Windows 2000 and Windows XP.
	/// </summary>
	METAVERSION300 = 768,
}
internal interface IPresentationDocument
{
	IFontReference GetDefaultFont();
	IFontReference GetFallbackFont();
	IThemeReference GetTheme();
	IMasterLayout GetMasterLayout();
	bool IsReadOnly();
	BreakKind CreateSlideView(IViewOptions options);
	void SetSlides(IList<Base> slides);
}
internal interface IStreamProvider
{
	System.IO.Stream OpenReadStream(string name);
	System.IO.Stream OpenWriteStream(string name);
}
internal interface ILogSink
{
	void WriteEntry(int level, int code, string message);
	void WriteMessage(int level, string message);
	void Flush();
}
internal interface IValueReader
{
	object ReadObject();
	byte[] ReadBytes();
	bool ReadBoolean();
	int ReadInteger();
	double ReadDouble();
	double ReadAlternateDouble();
	bool ReadFlagA();
	bool ReadFlagB();
	int ReadIntA();
	int ReadIntB();
	int ReadIntC();
	int? ReadNullableInt();
}
/// <summary>
/// Specifies how the text is aligned horizontally in the layout rectangle.
/// </summary>
internal enum TextAlignment2
{
	/// <summary>
	/// Align text to the left.
	/// </summary>
	Left = 0,
	/// <summary>
	/// Align text to the right.
	/// </summary>
	Right = 1,
	/// <summary>
	/// Align text in the center of the layout rectangle.
	/// </summary>
	Center = 2,
	/// <summary>
	/// Each line is stretched to the width of the layout rectangle.
	/// </summary>
	Justify = 3,
}
/// <summary>
/// Specifies the row filter to use for this row.
/// </summary>
internal enum PngFilterType
{
	/// <summary>
	/// No processing.
	/// </summary>
	None = 0,
	/// <summary>
	/// Uses the difference from the corresponding byte of the previous pixel.
	/// </summary>
	Sub = 1,
	/// <summary>
	/// Obtains difference from the relevant byte of previous row in DataBuffer.
	/// </summary>
	Up = 2,
	/// <summary>
	/// Uses average of corresponding values of successive and previous pixels to obtain the difference.
	/// </summary>
	Average = 3,
	/// <summary>
	/// Chooses one of closest pixels: previous, above or previous above.
	/// </summary>
	Paeth = 4,
	/// <summary>
	/// Determines the most appropriate filter for each row.
	/// </summary>
	Adaptive = 5,
}
/// <summary>
/// Specifies how to compute a color when the source color does not map directly into the
/// destination color gamut.
/// </summary>
internal enum RenderingIntent : byte
{
	/// <summary>
	/// Table or matrix contains a reproduction of the entire gamut of colors.
	/// </summary>
	Perceptual = 0,
	/// <summary>
	/// Table or matrix provides the tones to their relative colorimetric values in the original image.
	/// </summary>
	RelativeColorimetric = 1,
	/// <summary>
	/// Table or matrix gives preference to preserving saturated colors.
	/// </summary>
	Saturation = 2,
	/// <summary>
	/// Table or matrix is rendering a spot color by modifying it to take in account the white point of the
	/// destination device.
	/// </summary>
	AbsoluteColorimetric = 3,
}
internal interface IIndexedStringReader
{
	int GetCount();
	IStringProvider GetProvider(System.ReadOnlySpan<byte> data);
}
internal interface IObjectWithHandle
{
	IObjectHandle GetHandle();
}
/// <summary>
/// Specifies the position of a shape corner.
/// </summary>
internal enum ShapeCornerPosition
{
	/// <summary>
	/// Numbering starts at 1, so default(ShapeCornerPosition), which is 0, matches no member.
	/// </summary>
	TopLeft = 1,
	TopRight = 2,
	BottomRight = 3,
	BottomLeft = 4,
	LeftTop = 5,
	RightTop = 6,
	RightBottom = 7,
	LeftBottom = 8,
}
internal interface IGraphicFrameHolder
{
	abstract GraphicFrame Frame { get; }
	abstract string GetName();
	abstract void SetFrame(GraphicFrame frame);
	IGraphicFrameHolder Clone(object owner, CloneContext context);
}
/// <summary>
/// Specifies the view mode.
/// </summary>
internal enum ViewMode
{
	/// <summary>
	/// Custom view.
	/// </summary>
	[Hash(null, false)]
	Custom = 0,
	/// <summary>
	/// Details view.
	/// </summary>
	[Hash("D", false)]
	Details = 1,
	/// <summary>
	/// Tile view.
	/// </summary>
	[Hash("T", false)]
	Tile = 2,
	/// <summary>
	/// Hidden view.
	/// </summary>
	[Hash("H", false)]
	Hidden = 3,
	/// <summary>
	/// FilmStrip view.
	/// </summary>
	FilmStrip = 4,
	/// <summary>
	/// FreeForm view.
	/// </summary>
	FreeForm = 5,
	/// <summary>
	/// Linear view.
	/// </summary>
	Linear = 6,
	/// <summary>
	/// Tree view.
	/// </summary>
	Tree = 7,
}
internal interface IShapeGeometryHolder
{
	abstract ShapeGeometryType ShapeType { get; set; }
	abstract ShapeGeometryData GetGeometry();
	abstract void SetGeometry(ShapeGeometryData geometry);
	void ApplyGeometry<T>(Action<ShapeGeometryData, T> action, T state);
}
internal enum StockObject : uint
{
	/// <summary>
	/// The uint base is needed because every value has the top bit set. 2147483648 is 2^31, so none
	/// of these fit a signed int. Each member is 2^31 plus a small index.
	/// </summary>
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
/// These are numbered 0 to 3 in the same order as RenderingIntent. Keep the two enums in step so
/// that a numeric cast between them keeps its meaning.
/// </summary>
internal enum ColorRenderingIntent2 : uint
{
	Perceptual = 0,
	MediaRelativeColorimetric = 1,
	Saturation = 2,
	AbsoluteColorimetric = 3,
}
/// <summary>
/// Specifies the fill kind.
/// </summary>
internal enum FillKind
{
	/// <summary>
	/// The XEnum text, not the member name, is the XML token tied to each member, so renaming a
	/// member leaves its token unchanged. Members take implicit values 0 to 5, which makes None the
	/// default.
	/// </summary>
	[XEnum("noFill")]
	None,
	[XEnum("solidFill")]
	Solid,
	[XEnum("gradFill")]
	Gradient,
	[XEnum("blipFill")]
	Picture,
	[XEnum("pattFill")]
	Pattern,
	[XEnum("grpFill")]
	Group,
}
internal enum IndentKind
{
	/// <summary>
	/// Text margin.
	/// </summary>
	Margin = 0,
	/// <summary>
	/// Custom bullet indent.
	/// </summary>
	Indent = 1,
}
internal interface ITextMeasurer
{
	int Measure(int value);
}
/// <summary>
/// Specifies the name ID in the 'name' table of the font.
/// </summary>
internal enum FontNameId : ushort
{
	CopyrightNotice = 0,
	FontFamilyName,
	FontSubfamilyName,
	UniqueFontID,
	FullFontName,
	Version,
	PostscriptName,
	Trademark,
	Manufacturer,
	Designer,
	Description,
	VendorUrl,
	DesignerUrl,
	LicenseDescription,
	LicenseInfoUrl,
	/// <summary>
	/// This is set explicitly, which skips 15. The implicit TypographicSubfamilyName that follows
	/// becomes 17.
	/// </summary>
	TypographicFamilyName = 16,
	TypographicSubfamilyName,
	/// <summary>
	/// This is set explicitly to 19, which skips 18. IDs are stored as ushort.
	/// </summary>
	SampleText = 19,
}
internal interface IColorValueHolder
{
	bool IsEnabled();
	IColorValue GetColor();
	uint GetValue();
	void SetValue(uint value);
}
/// <summary>
/// Specifies how text is aligned vertically.
/// </summary>
internal enum VerticalAlignment2
{
	/// <summary>
	/// Text aligned toward lower boundary.
	/// </summary>
	Bottom = 0,
	/// <summary>
	/// Text aligned toward middle of the shape's height.
	/// </summary>
	Middle = 1,
	/// <summary>
	/// Text aligned toward upper boundary.
	/// </summary>
	Top = 2,
}
/// <summary>
/// Image is the default value, 0. StyleSheet and Html are 1 and 2.
/// </summary>
internal enum ExternalContentKind
{
	Image,
	StyleSheet,
	Html,
}
/// <summary>
/// Specifies the StretchBlt image-rendering mode.
/// </summary>
internal enum StretchMode
{
	/// <summary>
	/// Black-and-white stretching, or raster image monochrome stretching.
	/// </summary>
	BLACKONWHITE = 1,
	/// <summary>
	/// White-and-black stretching, or raster image negative color stretching.
	/// </summary>
	WHITEONBLACK = 2,
	/// <summary>
	/// Color-to-color stretching, or raster image color retention stretching.
	/// </summary>
	COLORONCOLOR = 3,
	/// <summary>
	/// Halftone stretching.
	/// </summary>
	HALFTONE = 4,
}
internal interface IStringFormatter
{
	string Format(string format, IFormatter formatter);
}
/// <summary>
/// Specifies the clip kind.
/// </summary>
internal enum ClipKind
{
	/// <summary>
	/// Foreground image subject.
	/// </summary>
	Subject = 0,
	/// <summary>
	/// Foreground image clip.
	/// </summary>
	Clip,
}
/// <summary>
/// Specifies how eastern language characters are rotated.
/// </summary>
internal enum TextDirection
{
	Horizontal = 0,
	Vertical = 1,
	VerticalRotated = 2,
}
/// <summary>
/// Specifies the line spacing to use, or spacing between baselines of words on lines.
/// </summary>
internal enum CountConstraint
{
	/// <summary>
	/// Value represents a multiple to apply to the line spacing, as determined by the font size.
	/// </summary>
	Multiple = 0,
	/// <summary>
	/// Spacing between baselines of line is the maximum of either the specified spacing or the spacing required by the largest text on the line.
	/// </summary>
	AtLeast,
	/// <summary>
	/// Spacing between baselines of line is exactly the specified spacing.
	/// </summary>
	Exactly,
}
/// <summary>
/// The base type is uint, and only the values 0 and 1 are defined.
/// </summary>
internal enum FloodFillMode : uint
{
	/// <summary>
	/// Fill out to the specified color.
	/// </summary>
	FLOODFILLBORDER = 0,
	/// <summary>
	/// Fill the area of that color.
	/// </summary>
	FLOODFILLSURFACE = 1,
}
/// <summary>
/// Neither span can be kept after the call returns. Both spans refer to the caller's memory.
/// </summary>
internal delegate void DoubleSpanPairAction(Span<double> first, Span<double> second);
/// <summary>
/// Specifies the horizontal direction for displaying text.
/// </summary>
internal enum TextFlowDirection
{
	/// <summary>
	/// Text is horizontally laid out from left to right.
	/// </summary>
	LeftToRight = 0,
	/// <summary>
	/// Text is horizontally laid out from right to left.
	/// </summary>
	RightToLeft = 1,
	/// <summary>
	/// Text is horizontally laid out where text script determines direction.
	/// </summary>
	Auto = 2,
}
/// <summary>
/// Specifies the scope.
/// </summary>
internal enum ScopeKind
{
	/// <summary>
	/// Global scope.
	/// </summary>
	Global = 0,
	/// <summary>
	/// Local scope.
	/// </summary>
	Local = 1,
}
/// <summary>
/// Specifies the arrow kind.
/// </summary>
internal enum ArrowKind
{
	/// <summary>
	/// Unknown arrow kind.
	/// </summary>
	[Hash(null, false)]
	Unknown = 0,
	/// <summary>
	/// Horizontal arrow.
	/// </summary>
	[Hash("H", false)]
	Horizontal = 1,
	/// <summary>
	/// Vertical arrow.
	/// </summary>
	[Hash("V", false)]
	Vertical = 2,
	/// <summary>
	/// No arrow.
	/// </summary>
	[Hash("N", false)]
	None = 3,
}
internal interface IDocumentComponent
{
	Matrix2D GetPrimaryNode();
	RectangleBase GetDefaultNode();
	RectangleBase GetNodeByKey(IMetricsSource key);
	INode CreateNode(INodeKey key, INodeFactory factory);
	INodeFactory GetNodeFactory();
}
/// <summary>
/// Object type defined in the internal PDF syntax.
/// </summary>
internal enum PdfObjectTypeMask
{
	/// <summary>
	/// Each type is a single bit, so types combine with | and are tested with &amp;. A new value
	/// must be a power of two that no other member uses.
	/// </summary>
	Null = 1,
	Boolean = 2,
	Number = 4,
	Name = 8,
	String = 16,
	Array = 32,
	Dictionary = 64,
	Stream = 128,
	/// <summary>
	/// Various = 254 is the sum of every bit from Boolean (2) up to Stream (128), which is every
	/// type except Null. A new type bit has to be added here as well, or Various stops covering it.
	/// </summary>
	Various = 254,
	/// <summary>
	/// NullOrVarious = 255 is Various | Null (254 | 1), which sets every bit defined above.
	/// </summary>
	NullOrVarious = 255,
}
/// <summary>
/// Specifies the overflow mode of a text overflow property.
/// </summary>
internal enum TextOverflowKind
{
	/// <summary>
	/// Overflow, Clip and Ellipsis take the values 0, 1 and 2, so Overflow is the default.
	/// </summary>
	[XEnum("overflow")]
	Overflow,
	[XEnum("clip")]
	Clip,
	[XEnum("ellipsis")]
	Ellipsis,
}
internal interface IFontCollection
{
	IEnumerable<IFont> GetAllFonts();
	IFont GetFont(string name);
	bool TryGetFont(string name, out IFont font);
	IEnumerable<IFont> GetAllFontsForCulture(CultureInfo culture);
	IFont GetFont(string name, CultureInfo culture);
	bool TryGetFont(string name, CultureInfo culture, out IFont font);
}
/// <summary>
/// Specifies a standard font name.
/// </summary>
internal enum StandardFontName
{
	/// <summary>
	/// Numbering starts at 1, so 0 matches no member. The plain faces carry no Hash text, while the
	/// styled ones use a "Family,Style" string.
	/// </summary>
	TimesNewRoman = 1,
	[Hash("TimesNewRoman,Bold", false)]
	TimesNewRomanBold = 2,
	[Hash("TimesNewRoman,Italic", false)]
	TimesNewRomanItalic = 3,
	[Hash("TimesNewRoman,BoldItalic", false)]
	TimesNewRomanBoldItalic = 4,
	Arial = 5,
	[Hash("Arial,Bold", false)]
	ArialBold = 6,
	[Hash("Arial,Italic", false)]
	ArialItalic = 7,
	[Hash("Arial,BoldItalic", false)]
	ArialBoldItalic = 8,
	CourierNew = 9,
	[Hash("CourierNew,Bold", false)]
	CourierNewBold = 10,
	[Hash("CourierNew,Italic", false)]
	CourierNewItalic = 11,
	[Hash("CourierNew,BoldItalic", false)]
	CourierNewBoldItalic = 12,
}
/// <summary>
/// The index of the rectangle side.
/// </summary>
internal enum Side2
{
	/// <summary>
	/// The index of the left side.
	/// </summary>
	Left = 0,
	/// <summary>
	/// The index of the top side.
	/// </summary>
	Top = 1,
	/// <summary>
	/// The index of the right side.
	/// </summary>
	Right = 2,
	/// <summary>
	/// The index of the bottom side.
	/// </summary>
	Bottom = 3,
}
internal interface IPageNumberSource
{
	BulletFormat GetNumberFormat(INumberFormatSource source);
	BulletFormat GetDefaultNumberFormat();
}
/// <summary>
/// Specifies to what the anchor is anchored horizontally.
/// </summary>
internal enum MeasureBase
{
	/// <summary>
	/// Anchor is positioned relative to the text.
	/// </summary>
	Character = 0,
	/// <summary>
	/// Anchor is positioned relative to a column.
	/// </summary>
	Column = 1,
	/// <summary>
	/// Anchor is positioned relative to the margin.
	/// </summary>
	Margin = 2,
	/// <summary>
	/// Anchor is positioned relative to the page.
	/// </summary>
	Page = 3,
	/// <summary>
	/// Anchor is positioned relative to the left margin.
	/// </summary>
	LeftMargin = 4,
	/// <summary>
	/// Anchor is positioned relative to the right margin.
	/// </summary>
	RightMargin = 5,
	/// <summary>
	/// Anchor is positioned on the inside of the page.
	/// </summary>
	InsideMargin = 6,
	/// <summary>
	/// Anchor is positioned on the outside of the page.
	/// </summary>
	OutsideMargin = 7,
}
internal interface IPageCounter
{
	int GetCurrent();
	void SetCurrent(int value);
	void Increment();
	void Reset();
}
internal interface IPageLayoutInfo
{
	int GetWidth();
	int GetHeight();
	int GetPageCount();
	double GetScaleX();
	double GetScaleY();
	RotateFlipType GetMargins();
	bool TryGetOffset(int index, out bool found);
	/// <summary>
	/// Arrays rented from pool must go back to that same pool and must not be touched once
	/// returned.
	/// </summary>
	void WriteTo(IStreamWriter writer, IPageContent content, System.Buffers.ArrayPool<byte> pool);
}
/// <summary>
/// Equals and GetHashCode must agree: values that compare equal need equal hash codes, or
/// hash-based collections will fail to find them.
/// </summary>
internal interface IComparableValue
{
	bool IsNull();
	void SetValue(object value);
	object GetValue();
	bool Equals(object other);
	int GetHashCode();
}
/// <summary>
/// None is the default. Horizontal and Vertical are implicitly 1 and 2.
/// </summary>
internal enum ReferenceAxis
{
	None = 0,
	Horizontal,
	Vertical,
}
/// <summary>
/// IEquatable&lt;IGraphicsStyle&gt;.Equals should give the same answer as Equals(object), and equal
/// styles need equal hash codes.
/// </summary>
internal interface IGraphicsStyle : IEquatable<IGraphicsStyle>
{
	IGraphicsState GetFillStyle();
	FontTraits GetLineStyle();
	IGraphicsState GetShadowStyle();
	CachedMetrics GetEffect();
	void SetEffect(CachedMetrics effect);
	bool IsVisible();
	void SetVisible(bool visible);
	bool IsLocked();
}
internal interface IDateParser
{
	abstract string GetRawText();
	abstract string GetFormat();
	abstract string GetPattern();
	abstract bool IsStrict();
	abstract bool AllowPartial();
	abstract string NormalizeText(string text, string[] formats);
	DateTime? ParseNullableDate(string text, string[] formats);
}
/// <summary>
/// Specifies the color angle kind.
/// </summary>
internal enum ColorAngleKind : uint
{
	/// <summary>
	/// Values are implicit, so the two later members are 1 and 2.
	/// </summary>
	Unknown = 0,
	Degree0To45Or45To0,
	Degree0ToDOrDTo0,
}
/// <summary>
/// The constraint lets holders call IsNull, GetValue and Equals on T0 without casting.
/// </summary>
internal interface IValueHolder<T0> where T0: IComparableValue
{
	abstract T0 GetValue();
	abstract void SetValue(T0 value);
}
internal interface IRangeMapper : IMathOperations
{
	bool IsInRange(int start, int end);
	int MapValue(int value);
}
/// <summary>
/// Specifies the quality of output to the output device.
/// </summary>
/// <remarks>
/// From windef.h:
/// #define	DEFAULT_QUALITY				0
/// #define	DRAFT_QUALITY					1
/// #define	PROOF_QUALITY					2
/// #define	NONANTIALIASED_QUALITY		3
/// #define	ANTIALIASED_QUALITY			4
/// #define	CLEARTYPE_QUALITY				5
/// </remarks>
internal enum RenderQuality
{
	/// <summary>
	/// These values must stay equal to the windef.h constants listed in the remarks.
	/// </summary>
	DEFAULT_QUALITY = 0,
	DRAFT_QUALITY = 1,
	PROOF_QUALITY = 2,
	NONANTIALIASED_QUALITY = 3,
	ANTIALIASED_QUALITY = 4,
	CLEARTYPE_QUALITY = 5,
}
internal interface IBooleanSource
{
	bool GetBoolean();
}
/// <summary>
/// default(PointValue2) has a Weight of 0 and a default Offset. Both fields are hidden from
/// debugger windows only.
/// </summary>
internal struct PointValue2
{
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public CurvePoint Offset;
	[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float Weight;
}
/// <summary>
/// Null through Stream are numbered 0 to 7, which are the bit positions of the matching
/// PdfObjectTypeMask members: 1 &lt;&lt; 7 == 128 == Stream. IndirectObject = 8 has no mask bit.
/// </summary>
internal enum PdfObjectType
{
	Null,
	Boolean,
	Number,
	Name,
	String,
	Array,
	Dictionary,
	Stream,
	IndirectObject,
}
/// <summary>
/// Specifies the marked-content tag kind.
/// </summary>
internal enum ContentMarkKind
{
	/// <summary>
	/// Unknown carries a null Hash text and is the default value. The other kinds are numbered 1 to
	/// 7 explicitly.
	/// </summary>
	[Hash(null, false)]
	Unknown = 0,
	OC = 1,
	Artifact = 2,
	TagSuspect = 3,
	ReversedChars = 4,
	Span = 5,
	Clip = 6,
	AF = 7,
}
/// <summary>
/// Through IValueHolder, TableCellFormatData must implement IComparableValue.
/// </summary>
internal interface ITableCellFormatHolder : PropertyAccessor<TableCellFormatData>, IValueHolder<TableCellFormatData>
{
	FillFormatContext GetCellStyle();
	IBorderStyle GetTopBorder();
	IBorderStyle GetBottomBorder();
	IBorderStyle GetLeftBorder();
	IBorderStyle GetRightBorder();
	IBorderStyle GetDiagonalBorder();
	IBorderStyle GetFill();
}
/// <summary>
/// The unmanaged constraint limits T0 to types that hold no references, such as int, double or
/// Vector4.
/// </summary>
internal interface ISpanWriter<T0> where T0: unmanaged
{
	void Write(int offset, Span<T0> values);
}
/// <summary>
/// Specifies the compression mode.
/// </summary>
internal enum CompressionMode2
{
	/// <summary>
	/// Lossless encoding.
	/// </summary>
	Lossless = 0,
	/// <summary>
	/// Lossy encoding.
	/// </summary>
	Lossy = 1,
}
/// <summary>
/// Glyph Class Definition.
/// </summary>
internal enum GlyphClass
{
	/// <summary>
	/// Classes start at 1. A class value of 0 read from font data has no member here and casts to
	/// an unnamed value.
	/// </summary>
	BaseGlyph = 1,
	LigatureGlyph = 2,
	MarkGlyph = 3,
	ComponentGlyph = 4,
}
/// <summary>
/// Being IDisposable, the emitter has to be disposed by whoever creates it.
/// </summary>
internal interface IBufferedEmitter<T0> : IEmitter<T0>, IDisposable
{
	void Emit(int count, bool flush);
}
internal interface IMetricsReader
{
	int ReadIndex(IIndexSource source, out int index);
	double ReadMetric(IMetricsKey key, int start, int end, out double value);
}
internal interface IFontCollectionLoader : IFontCollection
{
	abstract IFont LoadFont(string path);
	abstract IFont LoadFont(string path, out IFontInfo info);
	IFont LoadFont(System.IO.Stream stream);
	IFont LoadFont(System.IO.Stream stream, out IFontInfo info);
	abstract IEnumerable<IFont> LoadFonts(string path);
	IEnumerable<IFont> LoadFonts(string path, out IEnumerable<IFontInfo> infos);
	IEnumerable<IFont> LoadFonts(System.IO.Stream stream);
	IEnumerable<IFont> LoadFonts(System.IO.Stream stream, out IEnumerable<IFontInfo> infos);
	IFont LoadFont(string path, CultureInfo culture);
	IFont LoadFont(string path, CultureInfo culture, out IFontInfo info);
	IFont LoadFont(System.IO.Stream stream, CultureInfo culture);
	IFont LoadFont(System.IO.Stream stream, CultureInfo culture, out IFontInfo info);
	IEnumerable<IFont> LoadFonts(string path, CultureInfo culture);
	IEnumerable<IFont> LoadFonts(string path, CultureInfo culture, out IEnumerable<IFontInfo> infos);
	IEnumerable<IFont> LoadFonts(System.IO.Stream stream, CultureInfo culture);
	IEnumerable<IFont> LoadFonts(System.IO.Stream stream, CultureInfo culture, out IEnumerable<IFontInfo> infos);
}
internal interface IPackageWriter
{
	void Write(IDocument document, string name, System.IO.Stream stream);
}
internal interface ITextBoxHolder : IHasParent, ITextContainer
{
	PropertyAccessor<TextBoxFormatData> GetTextBoxFormat();
	PropertyAccessor<IListHolder<TextParagraphFormatData>> GetParagraphFormats();
	TextParagraphFormatData GetParagraphFormat();
	abstract TextBox Text { get; }
}
/// <summary>
/// Specifies Unicode grapheme cluster boundary classes.
/// </summary>
/// <remarks>
/// These classes correspond to the table in Unicode Standard Annex #29.
/// </remarks>
/// <seealso name="https://www.unicode.org/reports/tr29/"/>
internal enum GraphemeBreakClass
{
	/// <summary>
	/// Values are implicit, running from Any = 0 to ZeroWidthJoiner = 14, so Any is the default.
	/// Inserting a member shifts every later number.
	/// </summary>
	Any,
	CarriageReturn,
	LineFeed,
	Control,
	Extend,
	RegionalIndicator,
	Prepend,
	SpacingMark,
	HangulLead,
	HangulVowel,
	HangulTail,
	HangulLeadVowel,
	HangulLeadVowelTail,
	ExtendedPictographic,
	ZeroWidthJoiner,
}
/// <summary>
/// Values are implicit, from Bmp = 0 to Emf = 7, so Bmp is the default.
/// </summary>
internal enum ImageFormat2
{
	Bmp,
	Gif,
	Jpeg,
	Png,
	Tiff,
	Wmp,
	Svg,
	Emf,
}
internal interface IByteStreamReader
{
	byte ReadByte();
	int GetPosition();
	int ReadSpan(Span<byte> buffer);
}

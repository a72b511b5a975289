/// <summary>
/// Holds shared internal enumerations and a few one-method interfaces for PDF, font, image,
/// metafile and document-layout code; none of it has logic or state. Enum values are fixed numbers
/// that callers compare, cast or combine, so renumbering a member changes every comparison and cast
/// that relies on it. Some members carry attributes that pair them with a text name for XML or PDF,
/// or with an entry in an embedded font-metrics zip.
/// </summary>
internal enum EmfCommentType : uint
{
EMR_COMMENT_WINDOWS_METAFILE = 2147483649,
EMR_COMMENT_BEGINGROUP = 2,
EMR_COMMENT_ENDGROUP = 3,
EMR_COMMENT_MULTIFORMATS = 1073741828,
EMR_COMMENT_UNICODE_STRING = 64,
EMR_COMMENT_UNICODE_END = 128,
}
internal enum FontFormat : int
{
Unknown = 0,
CompositeFamily = 1,
TrueTypeOpenCollection = 2,
TrueType = 3,
OpenType = 4,
Bitmap = 5,
BitmapApple = 6,
Type1 = 7,
CFF = 8,
}
internal enum FontFileSignature : uint
{
TrueType = 65536,
CFF = 1330926671,
}
internal enum Corner : int
{
BottomLeft = 0,
BottomRight = 1,
TopLeft = 2,
TopRight = 3,
}
internal enum SectionBreakType : int
{
None = 0,
Continuous = 1,
NewPage = 2,
NewSection = 3,
}
internal enum TextWrapping2 : int
{
Square = 0,
TopBottom = 1,
None = 2,
InFrontOfText = 3,
}
internal enum ImageFormat2 : int
{
Jpeg = 0,
Png = 1,
Tiff = 2,
Gif = 3,
Emf = 4,
Wmf = 5,
Bmp = 6,
Exif = 7,
Ico = 8,
Svg = 9,
}
/// <summary>
/// All is the plain value 11, one past WriteImage, and not a bit mask, so it cannot be OR'ed with
/// the other members to mean a subset.
/// </summary>
internal enum SaveFormat : int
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
/// PT_MOVETO is 6, which is PT_LINETO (2) and PT_BEZIERTO (4) together, so a bitwise test for
/// either of those bits is also true for a move; PT_CLOSEFIGURE (1) is a separate bit.
/// </summary>
internal enum PathPointType : byte
{
PT_CLOSEFIGURE = 1,
PT_LINETO = 2,
PT_BEZIERTO = 4,
PT_MOVETO = 6,
}
/// <summary>
/// Unknown is 0 and every other member is nonzero; casting a uint that matches no member gives an
/// unnamed value that is not Unknown either, so a check against Unknown does not catch it.
/// </summary>
internal enum IccTagType : uint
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
internal interface IDataCipher
{
byte[] ApplyCipher(string key, byte[] data);
}
internal enum CopyDepth : int
{
None = 0,
Shallow = 1,
Deep = 2,
}
/// <summary>
/// Values 1, 2 and 8 are separate bits and can be OR'ed into one byte, but with no Flags attribute
/// ToString prints a mix such as 3 as a bare number.
/// </summary>
internal enum PathFlags : byte
{
DashMode = 1,
PathMarker = 2,
CloseSubpath = 8,
}
/// <summary>
/// The PNG standard defines row filter bytes 0 to 4, matching None through Paeth; Adaptive at 5
/// lies outside that range.
/// </summary>
internal enum PngFilterType2 : int
{
None = 0,
Sub = 1,
Up = 2,
Average = 3,
Paeth = 4,
Adaptive = 5,
}
internal enum RunKind : int
{
Characters = 0,
EmbeddedObject = 1,
EndOfLine = 2,
EndOfParagraph = 3,
}
internal enum JpegColorSpace : int
{
Undefined = 0,
Grayscale = 1,
Ycck = 2,
Cmyk = 3,
RGB = 4,
YCbCr = 5,
}
/// <summary>
/// Numbering starts at 1, so default(GlyphClass), which is 0, names no member.
/// </summary>
internal enum GlyphClass : int
{
BaseGlyph = 1,
LigatureGlyph = 2,
MarkGlyph = 3,
ComponentGlyph = 4,
}
internal enum TiffFormat : int
{
Default = 0,
BigTIFF = 1,
}
/// <summary>
/// Order is Left, Center, Right, unlike TabAlignment's Left, Right, Center: casting 1 between the
/// two turns Center into Right.
/// </summary>
internal enum TextAlignment2 : int
{
Left = 0,
Center = 1,
Right = 2,
Justify = 3,
}
/// <summary>
/// Starts at 1, so a default value of 0 matches neither member.
/// </summary>
internal enum BackgroundMode : uint
{
TRANSPARENT = 1,
OPAQUE = 2,
}
internal enum ClipKind : int
{
Subject = 0,
Clip = 1,
}
internal enum NumberingFormat : int
{
None = 0,
DecimalArabic = 1,
UppercaseRoman = 2,
LowercaseRoman = 3,
UppercaseLetter = 4,
LowercaseLetter = 5,
}
internal enum LineJoin2 : int
{
Square = 0,
Round = 1,
Miter = 2,
}
/// <summary>
/// XEnum names do not follow member names: Arrow maps to "triangle" and OpenArrow to "arrow".
/// </summary>
internal enum ArrowHeadStyle : int
{
[GemBox.Xml.XEnum("none")]
NoArrow = 0,
[GemBox.Xml.XEnum("triangle")]
Arrow = 1,
[GemBox.Xml.XEnum("arrow")]
OpenArrow = 2,
[GemBox.Xml.XEnum("stealth")]
StealthArrow = 3,
[GemBox.Xml.XEnum("diamond")]
DiamondArrow = 4,
[GemBox.Xml.XEnum("oval")]
OvalArrow = 5,
}
internal enum ImageDataType : int
{
ImageDataTypeUnknown = 0,
ImageDataTypeBitmap = 1,
ImageDataTypeMetafile = 2,
}
/// <summary>
/// The Pred members take the odd values after their plain kinds; HistoTotal is 13, the count of
/// members before it, so it can size an array indexed by the others.
/// </summary>
internal enum HistogramKind : byte
{
HistoAlpha = 0,
HistoAlphaPred = 1,
HistoGreen = 2,
HistoGreenPred = 3,
HistoRed = 4,
HistoRedPred = 5,
HistoBlue = 6,
HistoBluePred = 7,
HistoRedSubGreen = 8,
HistoRedPredSubGreen = 9,
HistoBlueSubGreen = 10,
HistoBluePredSubGreen = 11,
HistoPalette = 12,
HistoTotal = 13,
}
internal enum CountRule : int
{
Multiple = 0,
AtLeast = 1,
Exactly = 2,
}
internal enum PdfObjectType : int
{
/// <summary>
/// None carries a FieldName with a null name; no other member here has a FieldName.
/// </summary>
[FieldName(null, false)]
None = 0,
CryptFilterDecodeParms = 1,
ObjStm = 2,
XRef = 3,
Catalog = 4,
Pages = 5,
Page = 6,
Outlines = 7,
Metadata = 8,
XML = 9,
EmbeddedFile = 10,
Font = 11,
Type0 = 12,
Type1 = 13,
MMType1 = 14,
Type3 = 15,
TrueType = 16,
CIDFontType0 = 17,
CIDFontType2 = 18,
FontDescriptor = 19,
Type1C = 20,
CIDFontType0C = 21,
OpenType = 22,
Encoding = 23,
CMap = 24,
ExtGState = 25,
Pattern = 26,
XObject = 27,
Image = 28,
Form = 29,
PS = 30,
CryptFilter = 31,
Filespec = 32,
Sig = 33,
DocTimeStamp = 34,
OCG = 35,
OCMD = 36,
Transparency = 37,
Alpha = 38,
Luminosity = 39,
}
/// <summary>
/// The suffix is an ordinal and not the value: BI_BITCOUNT_2 holds 4 and BI_BITCOUNT_5 holds 24.
/// </summary>
internal enum BitsPerPixel2 : int
{
BI_BITCOUNT_0 = 0,
BI_BITCOUNT_1 = 1,
BI_BITCOUNT_2 = 4,
BI_BITCOUNT_3 = 8,
BI_BITCOUNT_4 = 16,
BI_BITCOUNT_5 = 24,
BI_BITCOUNT_6 = 32,
}
internal enum ColorChannelKind : int
{
Luminance = 0,
Chrominance = 1,
}
/// <summary>
/// Each member except Unknown points to its own .afm entry in the same zip; FieldName is given only
/// where the hyphenated name differs from the member name, so Helvetica, Courier, Symbol and
/// ZapfDingbats have none.
/// </summary>
internal enum StandardFont : int
{
[FieldName(null, false)]
Unknown = 0,
[FieldName("Times-Roman", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")]
TimesRoman = 1,
[FieldName("Times-Bold", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")]
TimesBold = 2,
[FieldName("Times-Italic", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")]
TimesItalic = 3,
[FieldName("Times-BoldItalic", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")]
TimesBoldItalic = 4,
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")]
Helvetica = 5,
[FieldName("Helvetica-Bold", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")]
HelveticaBold = 6,
[FieldName("Helvetica-Oblique", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")]
HelveticaOblique = 7,
[FieldName("Helvetica-BoldOblique", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")]
HelveticaBoldOblique = 8,
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")]
Courier = 9,
[FieldName("Courier-Bold", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")]
CourierBold = 10,
[FieldName("Courier-Oblique", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")]
CourierOblique = 11,
[FieldName("Courier-BoldOblique", false)]
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")]
CourierBoldOblique = 12,
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")]
Symbol = 13,
[CMapResource("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")]
ZapfDingbats = 14,
}
/// <summary>
/// Right is 1 and Center is 2, the reverse of TextAlignment2.
/// </summary>
internal enum TabAlignment : int
{
Left = 0,
Right = 1,
Center = 2,
}
/// <summary>
/// Values rise from Never to Must, so a numeric comparison orders them by strength.
/// </summary>
internal enum ObligationLevel : int
{
Never = 0,
Can = 1,
Must = 2,
}
internal interface ILevelSettable
{
void SetLevel(int level);
}
internal enum CffOperandType : int
{
SID = 0,
Boolean = 1,
Number = 2,
Array = 3,
Delta = 4,
NumberNumber = 5,
SID_SID_Number = 6,
}
internal enum TabLeaderStyle : int
{
Spaces = 0,
Dots = 1,
Dashes = 2,
Lines = 3,
Heavy = 4,
MiddleDot = 5,
}
internal enum FilterMode : int
{
All = 0,
Include = 1,
Exclude = 2,
}
/// <summary>
/// TA_LEFT is 0, so HasFlag(TA_LEFT) is true for every value; TA_CENTER is 6 and contains
/// TA_RIGHT's bit 2, so HasFlag(TA_RIGHT) is also true when centered; TA_BASELINE is 24 and
/// likewise contains TA_BOTTOM's 8.
/// </summary>
[System.Flags()]
internal enum TextAlignFlags : int
{
TA_LEFT = 0,
TA_UPDATECP = 1,
TA_RIGHT = 2,
TA_CENTER = 6,
TA_BOTTOM = 8,
TA_BASELINE = 24,
TA_RTLREADING = 256,
}
internal interface IFlushable2
{
void Flush();
}
internal enum ColorObserver : uint
{
Unknown = 0,
Cie1931Observer = 1,
Cie1964Observer = 2,
}
/// <summary>
/// XEnum names are shortened for some members: Single is "sng", Double "dbl" and WavyDouble
/// "wavyDbl".
/// </summary>
internal enum UnderlineStyle : int
{
[GemBox.Xml.XEnum("none")]
None = 0,
[GemBox.Xml.XEnum("sng")]
Single = 1,
[GemBox.Xml.XEnum("dbl")]
Double = 2,
[GemBox.Xml.XEnum("heavy")]
Heavy = 3,
[GemBox.Xml.XEnum("dotted")]
Dotted = 4,
[GemBox.Xml.XEnum("dottedHeavy")]
DottedHeavy = 5,
[GemBox.Xml.XEnum("dash")]
Dash = 6,
[GemBox.Xml.XEnum("dashHeavy")]
DashHeavy = 7,
[GemBox.Xml.XEnum("dashLong")]
DashLong = 8,
[GemBox.Xml.XEnum("dashLongHeavy")]
DashLongHeavy = 9,
[GemBox.Xml.XEnum("dotDash")]
DotDash = 10,
[GemBox.Xml.XEnum("dotDashHeavy")]
DotDashHeavy = 11,
[GemBox.Xml.XEnum("dotDotDash")]
DotDotDash = 12,
[GemBox.Xml.XEnum("dotDotDashHeavy")]
DotDotDashHeavy = 13,
[GemBox.Xml.XEnum("wavy")]
Wavy = 14,
[GemBox.Xml.XEnum("wavyHeavy")]
WavyHeavy = 15,
[GemBox.Xml.XEnum("wavyDbl")]
WavyDouble = 16,
[GemBox.Xml.XEnum("words")]
Words = 17,
}
internal enum CoordinateMode : int
{
XY = 0,
Polar = 1,
}

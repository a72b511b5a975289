/*
 * Declares shared value sets for drawing, PDF content and forms, raster and metafile images, fonts
 * and spreadsheet cells, plus two span-based delegates and three interfaces. None of these types
 * holds logic. The enums fix numeric values and, through the XEnum, ValueLabel, FieldLabel and
 * Description attributes, the text token or label tied to each value. Most enums give explicit
 * numbers, so reordering their members keeps the stored values; the few that rely on implicit
 * numbering would renumber. Flag-style enums give each option its own bit so options combine with
 * bitwise OR, and some members name preset combinations.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

/// <summary>
/// Each member carries the XEnum token it stands for as text, so the enum name and the token
/// differ. For example, Arrow pairs with "triangle" and OpenArrow pairs with "arrow", and renaming
/// a member does not change its token.
/// </summary>
internal enum ArrowKind
{
    [XEnum("none")]NoArrow = 0, [XEnum("triangle")]Arrow = 1, [XEnum("arrow")]OpenArrow = 2, [XEnum("stealth")]StealthArrow = 3, [XEnum("diamond")]DiamondArrow = 4, [XEnum("oval")]OvalArrow = 5
}
/// <summary>
/// Because of the Flags attribute, values combine with OR and ToString lists the set names. For
/// example, PC_EXPLICIT | PC_NOCOLLAPSE is 6.
/// </summary>
[Flags]
enum ContainerFlags
{
    PC_RESERVED = 1, PC_EXPLICIT = 2, PC_NOCOLLAPSE = 4
}
internal enum StorageKind
{
    Table = 0, Stream = 1
}
/// <summary>
/// The vectors span is writable, so the target edits the Vector4 values in place instead of
/// returning new ones. The state argument passes caller data through. Because T0 is contravariant,
/// a handler that takes a base type can stand in where a derived state type is expected.
/// </summary>
delegate void VertexAction<in T0>(Span<Vector4> vectors, T0 state);
internal enum StreamOrigin
{
    Begin = 0, Current = 1
}
internal enum FieldKind
{
    /// <summary>
    /// ValueLabel supplies the short token for each kind. None has a null label, so it has no
    /// token.
    /// </summary>
    [ValueLabel(null, false)]None = 0, [ValueLabel("Btn", false)]Button = 1, [ValueLabel("Tx", false)]Text = 2, [ValueLabel("Ch", false)]Choice = 3, [ValueLabel("Sig", false)]Signature = 4
}
/// <summary>
/// The values are implicit (0 to 3), so inserting or reordering members changes the numbers that
/// are stored or compared.
/// </summary>
enum FillRule
{
    EvenOdd, NonZero, Positive, Negative
}
enum VerticalAlignment3
{
    Bottom = 0, Middle = 1, Top = 2
}
internal enum SourceKind
{
    Procedural = 0, Document = 1, Class = 2, Designer = 3
}
internal enum ConversionMode
{
    None = 0, Explicit = 1, Implicit = 2
}
enum Visibility
{
    Visible = 0, Hidden = 1, VeryHidden = 2
}
/// <summary>
/// Each run-length variant is its uncompressed kind plus 8. For example, RleTrueColor is 10, which
/// is TrueColor (2) + 8.
/// </summary>
enum ImageDataKind : byte
{
    NoImageData = 0, ColorMapped = 1, TrueColor = 2, BlackAndWhite = 3, RleColorMapped = 9, RleTrueColor = 10, RleBlackAndWhite = 11
}
/// <summary>
/// Each operator packs its text into an int, first character in the low byte and each later
/// character eight bits higher. For example, AppendRectangle = 'r' + ('e' &lt;&lt; 8) = 114 + 101 *
/// 256 = 25970. A one-character operator keeps its upper bytes zero, so it cannot equal a
/// two-character code. Three-character codes such as SetStrokeColorExtended put the third character
/// at bit 16. FillPathLegacy is marked Obsolete, so referencing it raises a compiler warning.
/// </summary>
enum ContentOperator
{
    SetLineWidth = 'w', SetLineCap = 'J', SetLineJoin = 'j', SetMiterLimit = 'M', SetDashPattern = 'd', SetRenderingIntent = 'r' + ('i' << 8), SetFlatness = 'i', SetGraphicsState = 'g' + ('s' << 8), SaveState = 'q', RestoreState = 'Q', ConcatMatrix = 'c' + ('m' << 8), MoveTo = 'm', LineTo = 'l', CurveTo = 'c', CurveToStart = 'v', CurveToEnd = 'y', ClosePath = 'h', AppendRectangle = 'r' + ('e' << 8), StrokePath = 'S', CloseStrokePath = 's', FillPath = 'f', [Obsolete("Use f instead.")] FillPathLegacy = 'F', f_star = 'f' + ('*' << 8), FillAndStrokePath = 'B', B_star = 'B' + ('*' << 8), CloseFillAndStroke = 'b', b_star = 'b' + ('*' << 8), EndPath = 'n', ClipNonZero = 'W', W_star = 'W' + ('*' << 8), BeginText = 'B' + ('T' << 8), EndText = 'E' + ('T' << 8), SetCharSpacing = 'T' + ('c' << 8), SetWordSpacing = 'T' + ('w' << 8), SetHorizontalScale = 'T' + ('z' << 8), SetLeading = 'T' + ('L' << 8), SetFont = 'T' + ('f' << 8), SetTextRenderMode = 'T' + ('r' << 8), SetTextRise = 'T' + ('s' << 8), MoveTextPosition = 'T' + ('d' << 8), MoveTextPositionSetLeading = 'T' + ('D' << 8), SetTextMatrix = 'T' + ('m' << 8), T_star = 'T' + ('*' << 8), ShowText = 'T' + ('j' << 8), _apos = '\'', Quote = '"', ShowTextAdjusted = 'T' + ('J' << 8), SetGlyphWidth = 'd' + ('0' << 8), SetGlyphWidthBounds = 'd' + ('1' << 8), SetStrokeColorSpace = 'C' + ('S' << 8), SetFillColorSpace = 'c' + ('s' << 8), SetStrokeColor = 'S' + ('C' << 8), SetStrokeColorExtended = 'S' + ('C' << 8) + ('N' << 16), SetFillColor = 's' + ('c' << 8), SetFillColorExtended = 's' + ('c' << 8) + ('n' << 16), SetStrokeGray = 'G', SetFillGray = 'g', SetStrokeRgb = 'R' + ('G' << 8), SetFillRgb = 'r' + ('g' << 8), SetStrokeCmyk = 'K', SetFillCmyk = 'k', ShadeFill = 's' + ('h' << 8), BeginInlineImage = 'B' + ('I' << 8), InlineImageData = 'I' + ('D' << 8), EndInlineImage = 'E' + ('I' << 8), PaintXObject = 'D' + ('o' << 8), MarkPoint = 'M' + ('P' << 8), MarkPointProperties = 'D' + ('P' << 8), BeginMarkedContent = 'B' + ('M' << 8) + ('C' << 16), BeginMarkedContentProperties = 'B' + ('D' << 8) + ('C' << 16), EndMarkedContent = 'E' + ('M' << 8) + ('C' << 16), BeginCompatibility = 'B' + ('X' << 8), EndCompatibility = 'E' + ('X' << 8)
}
/// <summary>
/// The bits can be combined even though the enum has no Flags attribute. Device (48) is
/// DeviceIndependent | DeviceDependent (16 + 32). All (62) is Fill, Stroke, Text and both device
/// bits (2 + 4 + 8 + 16 + 32).
/// </summary>
enum FeatureFlags
{
    None = 0, Opacity = 1, Fill = 2, Stroke = 4, Text = 8, DeviceIndependent = 16, DeviceDependent = 32, Device = 48, All = 62
}
internal enum MetaFormat : uint
{
    META_FORMAT_ENHANCED = 65536u
}
/// <summary>
/// The numbering is implicit, so AutoZero is 0. Reordering the members would shift every value.
/// </summary>
enum AxisBoundMode
{
    AutoZero, Min, Max
}
/// <summary>
/// This numbering differs from StrokeJoin, where Round is 1, not 3. A direct cast between the two
/// enums gives the wrong member, so convert between them by name or with an explicit mapping.
/// </summary>
enum LineJoinStyle
{
    Miter = 0, Square = 1, Bevel = 2, Round = 3
}
enum SignatureLevel
{
    None = 0, PAdES_B_B = 1, PAdES_B_T = 2, PAdES_B_LT = 3, PAdES_B_LTA = 4
}
/// <summary>
/// The byte backing keeps the stored value to one byte. FieldLabel attaches the display label,
/// which is separate from the member name. For example, NoneCap pairs with "None".
/// </summary>
enum CapKind : byte
{
    [FieldLabel("None")]NoneCap = 0, [FieldLabel("Open")]OpenCap = 1, [FieldLabel("Close")]CloseCap = 2
}
internal enum DibColorMode : uint
{
    DIB_RGB_COLORS = 0u, DIB_PAL_COLORS = 1u, DIB_PAL_INDICES = 2u
}
internal enum ClearMode
{
    Clear = 0, Preserve = 1
}
enum ConversionOptions2
{
    None = 0, Scale = 1, Premultiply = 2, SRgbCompand = 4
}
/// <summary>
/// Blank is 4, not 0. A default-initialised field of this type therefore reads as Number.
/// </summary>
internal enum CellValueType3
{
    Number = 0, String = 1, Boolean = 2, Error = 3, Blank = 4
}
/// <summary>
/// The numbering is implicit, so Default is 0 and is the value of an unset field.
/// </summary>
internal enum TextEngine
{
    Default, WPF, WPFDisplay, HarfBuzz
}
/// <summary>
/// ValueLabel maps each action to its token, and the token and the member name often differ. For
/// example, OpenWebLink pairs with "URI". Unknown has a null label and so no token.
/// </summary>
enum ActionKind
{
    [ValueLabel(null, false)]Unknown = 0, [ValueLabel("GoTo", false)]GoToPageView = 1, [ValueLabel("Launch", false)]OpenFile = 2, [ValueLabel("Thread", false)]ReadArticle = 3, [ValueLabel("URI", false)]OpenWebLink = 4, [ValueLabel("Sound", false)]PlaySound = 5, [ValueLabel("Hide", false)]ShowHideField = 6, [ValueLabel("Named", false)]ExecuteMenuItem = 7, SubmitForm = 8, ResetForm = 9, [ValueLabel("ImportData", false)]ImportFormData = 10, [ValueLabel("SetOCGState", false)]SetLayerVisibility = 11, GoTo3DView = 12, [ValueLabel("JavaScript", false)]RunJavaScript = 13, [ValueLabel("RichMediaExecute", false)]MultimediaOperation = 14
}
enum ImageDataType
{
    ImageDataTypeUnknown = 0, ImageDataTypeBitmap = 1, ImageDataTypeMetafile = 2
}
/// <summary>
/// The implementation reads from source and writes into destination. The signature does not require
/// the two spans to have equal lengths.
/// </summary>
delegate void SpanTransform(ReadOnlySpan<double> source, Span<double> destination);
enum OutputTarget
{
    Screen = 0, Printer = 1
}
/// <summary>
/// This interface only declares members. The parameter names suggest that GetCountRange takes an
/// end index and GetCountSpan takes a length, but nothing here enforces either.
/// </summary>
interface ICounterSet
{
    int GetFirstCount();
    int GetSecondCount();
    int GetThirdCount();
    int GetFourthCount();
    int GetFifthCount();
    int GetSixthCount();
    int GetSeventhCount();
    int GetEighthCount();
    int GetNinthCount();
    int GetTenthCount();
    int GetEleventhCount();
    int GetTwelfthCount();
    int GetCountAt(int index);
    int GetCountFrom(int index);
    int GetCountRange(int start, int end);
    int GetCountSpan(int start, int length);
    int GetCountOffset(int index);
    int GetCountScale(int index);
    int GetCountLimit(int index);
    void SetCountPair(int first, int second);
    void ResetCounts();
    /// <summary>
    /// The ElementState methods take a state and return one, so an implementation can return a
    /// changed state instead of mutating shared data.
    /// </summary>
    ElementState GetCountState(ElementState state);
    int GetCountIndex(int index);
    int GetCountEnd(int index);
    ElementState GetCurrentState(ElementState state);
    int GetCurrentCount();
}
enum ArrangeMode
{
    /// <summary>
    /// None (token "N") is a real choice and differs from Unknown, which is 0 and has no token.
    /// </summary>
    [ValueLabel(null, false)]Unknown = 0, [ValueLabel("H", false)]Horizontal = 1, [ValueLabel("V", false)]Vertical = 2, [ValueLabel("N", false)]None = 3
}
/// <summary>
/// FontHeight (double) and FontHeightInPoints (short) both describe size, and Boldweight and IsBold
/// both describe weight. Nothing here keeps each pair consistent, so an implementation must. Index
/// has only a getter, so callers cannot set it.
/// </summary>
interface IFontProperties
{
    string FontName { get; set; }
    double FontHeight { get; set; }
    short FontHeightInPoints { get; set; }
    bool IsItalic { get; set; }
    bool IsStrikeout { get; set; }
    short Color { get; set; }
    ScriptPosition2 TypeOffset { get; set; }
    UnderlineStyle2 Underline { get; set; }
    short Charset { get; set; }
    short Index { get; }
    short Boldweight { get; set; }
    bool IsBold { get; set; }
}
enum CellPattern
{
    None = 0, Pass = 1, Horizontal = 2, Vertical0 = 3, VerticalR1 = 4, VerticalR2 = 5, VerticalR3 = 6, VerticalL1 = 7, VerticalL2 = 8, VerticalL3 = 9, Extensions1D = 10, Extensions2D = 11
}
enum FloodFillMode
{
    FLOODFILLBORDER = 0, FLOODFILLSURFACE = 1
}
internal enum BorderStyle2
{
    /// <summary>
    /// Each XEnum token is the text form of its style. For example, Double pairs with "dbl" and
    /// Triple pairs with "tri".
    /// </summary>
    [XEnum("sng")]Single = 0, [XEnum("dbl")]Double = 1, [XEnum("thickThin")]ThickThin = 2, [XEnum("thinThick")]ThinThick = 3, [XEnum("tri")]Triple = 4
}
internal enum MetafileKind
{
    MEMORYMETAFILE = 1, DISKMETAFILE = 2
}
internal enum PixelFormat2
{
    Default = 0, BlackWhite = 257, Gray2 = 258, Gray4 = 260, Gray8 = 264, Gray16 = 524560, Indexed1 = 66049, Indexed2 = 66050, Indexed4 = 66052, Indexed8 = 66056, Rgb24 = 1049368, Bgra32 = 131872, Pbgra32 = 394016, Rgb48 = 1573680, Rgba64 = 1704768, Prgba64 = 1966912, Cmyk32 = 1056
}
internal enum FilterType2
{
    None = 0, Sub = 1, Up = 2, Average = 3, Paeth = 4, Adaptive = 5
}
enum BreakOpportunity
{
    BreakRestrained = 0, BreakPossible = 1, BreakDesired = 2, BreakAlways = 3
}
/// <summary>
/// The byte backing holds only the marker's code byte. For example, SOI is 216, which is 0xD8. The
/// members are grouped by family, not sorted by value, so declaration order says nothing about
/// numeric order. Description supplies a readable name for each code.
/// </summary>
internal enum JpegMarker : byte
{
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
    /// <summary>
    /// COM_JPEG2000 (100) and COM (254) are different codes. Their names differ only so that both
    /// can exist in one enum.
    /// </summary>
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
    /// RST0 to RST7 take the consecutive codes 208 to 215. Subtracting 208 from a restart code
    /// gives its modulo-8 count.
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
    LSE = 248
}
internal enum OccurrenceRule
{
    Multiple = 0, AtLeast = 1, Exactly = 2
}
/// <summary>
/// Each value equals its bits per pixel, so casting to short gives the depth directly. For example,
/// Pixel24 casts to 24.
/// </summary>
internal enum BitDepth : short
{
    Pixel1 = 1, Pixel4 = 4, Pixel8 = 8, Pixel16 = 16, Pixel24 = 24, Pixel32 = 32
}
enum FontNameId
{
    Copyright = 0, Win32FamilyName = 1, Win32FaceName = 2, VersionString = 5, PostScriptName = 6, Trademark = 7, ManufacturerName = 8, DesignerName = 9, Description = 10, VendorUrl = 11, DesignerUrl = 12, LicenseDescription = 13, FamilyName = 16, FaceName = 17, SampleText = 19, WWSFamilyName = 21, WWSFaceName = 22
}
/// <summary>
/// The values run 0 to 6, and then RLE24 sits apart at 100. A range check such as value &lt;= 6
/// therefore excludes RLE24.
/// </summary>
internal enum BitmapCompression
{
    RGB = 0, RLE8 = 1, RLE4 = 2, BitFields = 3, JPEG = 4, PNG = 5, BI_ALPHABITFIELDS = 6, RLE24 = 100
}
enum ShadingType
{
    Tiling = 0, Shading = 1
}
/// <summary>
/// The gaps split the values into groups: comparisons are 0 to 5, arithmetic is 10 to 15, and
/// concatenation is 20.
/// </summary>
enum ComparisonOperator
{
    Equal = 0, NotEqual = 1, Greater = 2, GreaterOrEqual = 3, Less = 4, LessOrEqual = 5, Add = 10, Subtract = 11, Multiply = 12, Divide = 13, Modulo = 14, Power = 15, Concat = 20
}
enum HashAlgorithm2
{
    /// <summary>
    /// MD5, SHA1 and RIPEMD160 are marked Obsolete, so any reference to them raises a compiler
    /// warning. They can still be parsed and compared like any other member.
    /// </summary>
    [ValueLabel(null, false)]Unknown = 0, [Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")][ValueLabel("MD5", false)]MD5 = 1, [Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")][ValueLabel("SHA1", false)]SHA1 = 2, [Obsolete("RIPEMD160 has been superseded by the Secure Hash Algorithms SHA256 and SHA512. SHA256 and SHA512 offer better security and performance than RIPEMD160. Use RIPEMD160 only for compatibility with legacy applications and data.")][ValueLabel("RIPEMD160", false)]RIPEMD160 = 3, [ValueLabel("SHA256", false)]SHA256 = 4, [ValueLabel("SHA384", false)]SHA384 = 5, [ValueLabel("SHA512", false)]SHA512 = 6
}
internal enum ChunkSkipFlags
{
    /// <summary>
    /// ExcludeAll is -1, which sets every bit. It therefore contains each single exclude flag and
    /// any future one, and a test such as (value &amp; ExcludeGammaChunk) != 0 is true for it.
    /// </summary>
    None = 0, ExcludePhysicalChunk = 1, ExcludeGammaChunk = 2, ExcludeExifChunk = 4, ExcludeTextChunks = 8, ExcludeAll = -1
}
enum ReferenceKind
{
    Cell = 0, Shared = 1, Array = 2, CondFormat = 3, NamedRange = 4, DataValidationList = 5
}
interface IHasFlag
{
    bool HasFlag();
}
internal enum FontFlags
{
    /// <summary>
    /// Each member is a single bit, so options combine with OR even without a Flags attribute. For
    /// example, Serif | Italic is 66.
    /// </summary>
    None = 0, FixedPitch = 1, Serif = 2, Symbolic = 4, Script = 8, Nonsymbolic = 32, Italic = 64, AllCap = 65536, SmallCap = 131072, ForceBold = 262144
}
enum StrokeJoin
{
    Miter = 0, Round = 1, Bevel = 2
}
/// <summary>
/// These numbers do not line up with the other cap or join enums here. For example, Round is 4
/// here. Convert between them by name, not by cast.
/// </summary>
enum LineCap
{
    Polygon = 0, Joined = 1, Butt = 2, Square = 3, Round = 4
}

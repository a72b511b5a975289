/*
 * Lets callers walk a Regex's matches over a ReadOnlySpan<char> and get each match's start and
 * length as a small ref struct. The enumerator copies the span into a string, runs Regex.Matches
 * on it once, and MoveNext then steps an index through the resulting MatchCollection. Current
 * holds the last ValueMatch produced. The rest declares enums, delegates and interfaces, several
 * of which tie members to XML tokens or name strings through attributes.
 */
namespace System.Text.RegularExpressions {
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal readonly ref struct ValueMatch
    {
        /// <summary>
        /// Stores both values as given, with no range checks; the only caller shown passes a
        /// Match's Index and Length.
        /// </summary>
        internal ValueMatch(int index, int length)
        {
            Index = index;
            Length = length;
        }

        /// <summary>
        /// Offset into the whole input span, not relative to startAt, because Regex.Matches(string,
        /// startAt) reports indices from the start of the string.
        /// </summary>
        public int Index { get; }

        public int Length { get; }
    }
}

namespace System.Text.RegularExpressions {
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ref struct ValueMatchEnumerator
    {
        /// <summary>
        /// Last match produced by MoveNext; it is the default (Index 0, Length 0) until the first
        /// successful MoveNext, and keeps the last match after MoveNext returns false.
        /// </summary>
        private ValueMatch _current;
        private ReadOnlySpan<char> _input;
        /// <summary>
        /// Built once in the constructor; reading its Count makes the regex find every remaining
        /// match, so the whole scan happens on the first MoveNext.
        /// </summary>
        private MatchCollection matchCollection;
        /// <summary>
        /// Position of the next match to hand out, which also equals the number already returned.
        /// </summary>
        private int index;

        /// <summary>
        /// input.ToString() allocates a new string holding the span's characters, so matching runs
        /// against that copy. Regex.Matches throws if startAt is negative or greater than the input
        /// length.
        /// </summary>
        internal ValueMatchEnumerator(Regex regex, ReadOnlySpan<char> input, int startAt)
        {
            index = 0;
            matchCollection = regex.Matches(input.ToString(), startAt);
            _input = input;
            _current = default;
        }

        /// <summary>
        /// Returning this lets foreach work on the struct; foreach advances that copy, so the
        /// original enumerator's index is not moved.
        /// </summary>
        public readonly ValueMatchEnumerator GetEnumerator() => this;

        public bool MoveNext()
        {
            // Ends when every match has been returned; with two matches the calls return true,
            // true, then false and keep returning false.
            if (index == matchCollection.Count)
                return false;

            var match = matchCollection[index];
            // Only the match's Index and Length are kept; the Match object itself is not held.
            _current = new ValueMatch(match.Index, match.Length);
            index++;

            return true;
        }

        public readonly ValueMatch Current => _current;
    }
}

/// <summary>
/// Members come in pairs where one has a bit (1, 2, 4 or 8) and its opposite is 0, so absence of
/// the bit means the zero member; 9 means OpacityTransparent plus ChromaBlackWhite with the other
/// two properties at their zero values. Zero members cannot be detected with HasFlag, which is true
/// for 0 on any value.
/// </summary>
internal enum ImageColorFlags : long
{
    OpacityTransparent = 1L,
    OpacityReflective = 0L,
    ReflectivityMatte = 2L,
    ReflectivityGlossy = 0L,
    PolarityNegative = 4L,
    PolarityPositive = 0L,
    ChromaBlackWhite = 8L,
    ChromaColor = 0L,
}

/// <summary>
/// Stored as ushort; the two values distinguish most-significant-bit-first from
/// least-significant-bit-first ordering.
/// </summary>
internal enum Header : ushort
{
    MostSignificantBitFirst = 1,
    LeastSignificantBitFirst = 2,
}

internal enum HorizontalAlign : int
{
    Left = 0,
    Right = 1,
    Center = 2,
    Justify = 3,
}

internal enum SpreadMode2 : int
{
    Pad = 0,
    Reflect = 1,
    Repeat = 2,
}

internal enum DocumentPartKind : int
{
    None = 0,
    Names = 1,
    Metrics = 2,
    Kern = 3,
}

internal enum BarcodeType : int
{
    Code128 = 0,
    Code39 = 1,
    EAN8 = 2,
    EAN13 = 3,
    JAN8 = 4,
    JAN13 = 5,
    UPCA = 6,
    UPCE = 7,
    Codabar = 8,
    ITF14 = 9,
    QR = 10,
}

internal enum SectionBreakType : int
{
    None = 0,
    Continuous = 1,
    NewPage = 2,
    NewSection = 3,
}

/// <summary>
/// The base members are single bits from 1 to 128, so they can be combined; Various is 254, the sum
/// 2+4+8+16+32+64+128 of every bit except Null, and NullOrVarious is 255, which adds Null's bit.
/// </summary>
internal enum PdfObjectType : int
{
    Null = 1,
    Boolean = 2,
    Number = 4,
    Name = 8,
    String = 16,
    Array = 32,
    Dictionary = 64,
    Stream = 128,
    Various = 254,
    NullOrVarious = 255,
}

/// <summary>
/// Receives a span of Vector4 values to read or fill plus an argument of type T0; T0 is
/// contravariant, so a handler for a base type can stand in for a derived one.
/// </summary>
internal delegate void DataSource2<in T0>(global::System.Span<global::System.Numerics.Vector4> p0, T0 p1);

internal enum CellFormat : int
{
    LeftToRight = 0,
    RightToLeft = 1,
    Auto = 2,
}

/// <summary>
/// Attributes pair each font member with a name string and, for the fourteen named fonts, an entry
/// name inside a zip resource; Unknown carries a null name and no resource.
/// </summary>
internal enum StandardFontKind : int
{
    [CMapInfoAttribute(null, false)]
    Unknown = 0x00,
    [CMapInfoAttribute("Times-Roman", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Roman.afm")]
    TimesRoman = 0x01,
    [CMapInfoAttribute("Times-Bold", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Bold.afm")]
    TimesBold = 0x02,
    [CMapInfoAttribute("Times-Italic", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-Italic.afm")]
    TimesItalic = 0x03,
    [CMapInfoAttribute("Times-BoldItalic", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Times-BoldItalic.afm")]
    TimesBoldItalic = 0x04,
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica.afm")]
    Helvetica = 0x05,
    [CMapInfoAttribute("Helvetica-Bold", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Bold.afm")]
    HelveticaBold = 0x06,
    [CMapInfoAttribute("Helvetica-Oblique", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-Oblique.afm")]
    HelveticaOblique = 0x07,
    [CMapInfoAttribute("Helvetica-BoldOblique", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Helvetica-BoldOblique.afm")]
    HelveticaBoldOblique = 0x08,
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier.afm")]
    Courier = 0x09,
    [CMapInfoAttribute("Courier-Bold", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Bold.afm")]
    CourierBold = 0x0a,
    [CMapInfoAttribute("Courier-Oblique", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-Oblique.afm")]
    CourierOblique = 0x0b,
    [CMapInfoAttribute("Courier-BoldOblique", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Courier-BoldOblique.afm")]
    CourierBoldOblique = 0x0c,
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "Symbol.afm")]
    Symbol = 0x0d,
    [CMapResourceAttribute("GemBox.Pdf.Resources.Core14_AFMs.zip", "ZapfDingbats.afm")]
    ZapfDingbats = 0x0e,
}

internal enum LinkInfo : int
{
    None = 0,
    Left = 1,
    Right = 2,
}

internal delegate void LogMessageHandler(string p0);

/// <summary>
/// Describes a document format by name, MIME type, file extensions and signatures.
/// </summary>
internal interface IDocumentNode
{
    string Name();
    string MimeType();
    System.Collections.Generic.IEnumerable<string> Extensions();
    System.Collections.Generic.IEnumerable<string> Signatures();
}

internal enum DocumentFlags : int
{
    None = 0,
    SignaturesExist = 1,
    AppendOnly = 2,
}

internal enum FontVersionCode : int
{
    WinVersion2 = 12,
    Os2Version2Short = 16,
    WinVersion3 = 40,
    AdobeVersion3 = 52,
    AdobeVersion3WithAlpha = 56,
    Os2Version2 = 64,
    WinVersion4 = 108,
    WinVersion5 = 124,
}

internal enum PenAlignmentType : int
{
    /// <summary>
    /// XEnum gives the XML token written and read for each member, here ctr and in.
    /// </summary>
    [GemBox.Xml.XEnum("ctr")]
    Center = 0,
    [GemBox.Xml.XEnum("in")]
    Inset = 1,
}

internal enum RdoOptimization : int
{
    RdOptNone = 0,
    RdOptBasic = 1,
    RdOptTrellis = 2,
    RdOptTrellisAll = 3,
}

/// <summary>
/// SpecialName marks GetValue as a specially named member for compilers and tools; the interface
/// also brings in IDataSource and IFlushable.
/// </summary>
internal interface IValueHolder2<T0> : IDataSource, IFlushable
{
    [global::System.Runtime.CompilerServices.SpecialName]
    T0 GetValue();
}

internal enum VerticalAlignment3 : int
{
    Bottom = 0,
    Middle = 1,
    Top = 2,
}

internal enum MetafileFormatFlags : uint
{
    META_FORMAT_ENHANCED = 0x00010000u,
}

/// <summary>
/// Positions are long while header size, sector size and sector count are int; Read returns an int
/// and Write takes an int.
/// </summary>
internal interface ByteSource2 : global::System.IDisposable
{
    new global::System.IO.Stream GetStream();
    long GetPosition();
    void SetPosition(long p0);
    int GetHeaderSize();
    int GetSectorSize();
    int GetSectorCount();
    int Read();
    void Write(int p0);
}

internal interface IFormatCodes : IRasterSource
{
    new int GetFirstIndex();
    new int GetLastIndex();
}

internal enum OutlineLevel : int
{
    BodyText = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    Level8 = 8,
    Level9 = 9,
}

internal enum BlendMode5 : int
{
    Square = 0,
    Round = 1,
    Miter = 2,
}

/// <summary>
/// Each member maps to its XML token through XEnum, such as circle for Radial and shape for Path.
/// </summary>
internal enum GradientType : int
{
    [GemBox.Xml.XEnum("")]
    Linear = 0,
    [GemBox.Xml.XEnum("circle")]
    Radial = 1,
    [GemBox.Xml.XEnum("rect")]
    Rectangular = 2,
    [GemBox.Xml.XEnum("shape")]
    Path = 3,
}

/// <summary>
/// Marked Flags, so Subscript and Superscript can be combined into 3; None is 0.
/// </summary>
[global::System.Flags]
internal enum BaselineShift : int
{
    None = 0,
    Subscript = 1,
    Superscript = 2,
}

internal enum CompressionMode3 : int
{
    Lossless = 0,
    Lossy = 1,
}

internal enum ScriptCategory : int
{
    Latin = 0,
    EastAsian = 1,
    ComplexScript = 2,
    Symbol = 3,
}

internal enum SectionStartType : int
{
    BreakNextPage = 0,
    BreakEvenPage = 1,
    BreakOddPage = 2,
    Continuous = 3,
}

internal enum FloodFillMode2 : uint
{
    FLOODFILLBORDER = 0x00000000u,
    FLOODFILLSURFACE = 0x00000001u,
}

internal enum ColorModel2 : int
{
    STGTY_INVALID = 0x00,
    STGTY_STORAGE = 0x01,
    STGTY_STREAM = 0x02,
    STGTY_LOCKBYTES = 0x03,
    STGTY_PROPERTY = 0x04,
    STGTY_ROOT = 0x05,
}

internal enum FontStyle : int
{
    UltraCondensed = 1,
    ExtraCondensed = 2,
    Condensed = 3,
    SemiCondensed = 4,
    Normal = 5,
    SemiExpanded = 6,
    Expanded = 7,
    ExtraExpanded = 8,
    UltraExpanded = 9,
}

internal enum NodeColor2 : int
{
    Red = 0,
    Black = 1,
}

/// <summary>
/// Members with CMapInfoAttribute carry a name string such as OpenArrow or Circle; the others carry
/// no such name.
/// </summary>
internal enum ArrowheadStyle : int
{
    [CMapInfoAttribute(null, false)]
    Unknown = 0x00,
    None = 0x01,
    [CMapInfoAttribute("OpenArrow", false)]
    Open = 0x02,
    [CMapInfoAttribute("ClosedArrow", false)]
    Closed = 0x03,
    [CMapInfoAttribute("ROpenArrow", false)]
    OpenReverse = 0x04,
    [CMapInfoAttribute("RClosedArrow", false)]
    ClosedReverse = 0x05,
    Butt = 0x06,
    Diamond = 0x07,
    [CMapInfoAttribute("Circle", false)]
    Round = 0x08,
    Square = 0x09,
    Slash = 0x0a,
}

/// <summary>
/// Each fit mode carries a short name string through CMapInfoAttribute, for example XYZ for
/// LeftTopZoom and FitR for FitRectangle; values run from 0 to 7.
/// </summary>
internal enum PdfDestinationFit : int
{
    [CMapInfoAttribute("XYZ", false)]
    LeftTopZoom = 0x00,
    [CMapInfoAttribute("Fit", false)]
    FitPage = 0x01,
    [CMapInfoAttribute("FitH", false)]
    FitPageHorizontal = 0x02,
    [CMapInfoAttribute("FitV", false)]
    FitPageVertical = 0x03,
    [CMapInfoAttribute("FitR", false)]
    FitRectangle = 0x04,
    [CMapInfoAttribute("FitB", false)]
    FitContent = 0x05,
    [CMapInfoAttribute("FitBH", false)]
    FitContentHorizontal = 0x06,
    [CMapInfoAttribute("FitBV", false)]
    FitContentVertical = 0x07,
}

internal enum ObjectSource2 : int
{
    Default = 0,
    WPF = 1,
    Skia = 2,
    Internal = 3,
}

internal enum AccessFlags : int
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

internal enum MarshalMode : int
{
    Default = 0,
    SingleByteArray = 1,
    SingleArray = 2,
    SinglePointer = 3,
    MultiByteArray = 4,
    MultiArray = 5,
    MultiPointer = 6,
}

internal enum StreamAccess : int
{
    Read = 0,
    Write = 1,
}

internal enum PositionReference : int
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

internal enum PatternType2 : int
{
    Tiling = 0,
    Shading = 1,
}

internal interface Brush2
{
    float Radius();
    float Weight(float p0);
}

/// <summary>
/// Values run consecutively from 0 to 33 and each maps to an XML token through XEnum, for example
/// i4 for _4ByteSignedInteger and lpwstr for LPWSTR.
/// </summary>
internal enum ContentStream : int
{
    [GemBox.Xml.XEnum("null")]
    Null = 0,
    [GemBox.Xml.XEnum("empty")]
    Empty = 1,
    [GemBox.Xml.XEnum("bool")]
    Boolean = 2,
    [GemBox.Xml.XEnum("i1")]
    _1ByteSignedInteger = 3,
    [GemBox.Xml.XEnum("i2")]
    _2ByteSignedInteger = 4,
    [GemBox.Xml.XEnum("i4")]
    _4ByteSignedInteger = 5,
    [GemBox.Xml.XEnum("i8")]
    _8ByteSignedInteger = 6,
    [GemBox.Xml.XEnum("int")]
    Integer = 7,
    [GemBox.Xml.XEnum("ui1")]
    _1ByteUnsignedInteger = 8,
    [GemBox.Xml.XEnum("ui2")]
    _2ByteUnsignedInteger = 9,
    [GemBox.Xml.XEnum("ui4")]
    _4ByteUnsignedInteger = 10,
    [GemBox.Xml.XEnum("ui8")]
    _8ByteUnsignedInteger = 11,
    [GemBox.Xml.XEnum("uint")]
    UnsignedInteger = 12,
    [GemBox.Xml.XEnum("r4")]
    _4ByteRealNumber = 13,
    [GemBox.Xml.XEnum("r8")]
    _8ByteRealNumber = 14,
    [GemBox.Xml.XEnum("decimal")]
    Decimal = 15,
    [GemBox.Xml.XEnum("cy")]
    Currency = 16,
    [GemBox.Xml.XEnum("error")]
    ErrorStatusCode = 17,
    [GemBox.Xml.XEnum("date")]
    DateTime = 18,
    [GemBox.Xml.XEnum("filetime")]
    FileTime = 19,
    [GemBox.Xml.XEnum("clsid")]
    ClassID = 20,
    [GemBox.Xml.XEnum("bstr")]
    BasicString = 21,
    [GemBox.Xml.XEnum("lpstr")]
    LPSTR = 22,
    [GemBox.Xml.XEnum("lpwstr")]
    LPWSTR = 23,
    [GemBox.Xml.XEnum("blob")]
    BinaryBlob = 24,
    [GemBox.Xml.XEnum("oblob")]
    BinaryBlobObject = 25,
    [GemBox.Xml.XEnum("storage")]
    BinaryStorage = 26,
    [GemBox.Xml.XEnum("ostorage")]
    BinaryStorageObject = 27,
    [GemBox.Xml.XEnum("stream")]
    BinaryStream = 28,
    [GemBox.Xml.XEnum("vstream")]
    BinaryVersionedStream = 29,
    [GemBox.Xml.XEnum("ostream")]
    BinaryStreamObject = 30,
    [GemBox.Xml.XEnum("array")]
    Array = 31,
    [GemBox.Xml.XEnum("vector")]
    Vector = 32,
    [GemBox.Xml.XEnum("variant")]
    Variant = 33,
}

internal enum AllocationMode : int
{
    None = 0,
    Clean = 1,
}

internal enum FormatVersion : int
{
    Ver_3 = 0x00000003,
    Ver_4 = 0x00000004,
}

internal enum PngFilterType2 : int
{
    None = 0,
    Sub = 1,
    Up = 2,
    Average = 3,
    Paeth = 4,
}

internal enum RegistryKey2 : int
{
    Regular = 0,
    Bold = 1,
    Italic = 2,
    BoldItalic = 3,
}

internal enum DiscType : int
{
    AudioCD = 0,
    WavAudioFile = 1,
    AudioFile = 2,
    VideoFile = 3,
    QuickTimeFile = 4,
}

/// <summary>
/// Stored as short; each value equals the number in its name.
/// </summary>
internal enum PixelFormat : short
{
    Pixel24 = 24,
    Pixel32 = 32,
}

internal enum ImageAlignment : int
{
    None = 0,
    Left = 1,
    Right = 2,
}

internal enum WebPTransformType : uint
{
    PredictorTransform = 0x00000000u,
    CrossColorTransform = 0x00000001u,
    SubtractGreen = 0x00000002u,
    ColorIndexingTransform = 0x00000003u,
}

/// <summary>
/// XEnum maps each member to its XML token none, small or all.
/// </summary>
internal enum CapitalizationType : int
{
    [GemBox.Xml.XEnum("none")]
    None = 0,
    [GemBox.Xml.XEnum("small")]
    Small = 1,
    [GemBox.Xml.XEnum("all")]
    All = 2,
}

internal enum PageOrientation : int
{
    Auto = 0,
    Landscape = 1,
    Portrait = 2,
    ReverseLandscape = 3,
    ReversePortrait = 4,
}

internal enum SignatureFormat : int
{
    Plain = 0,
    Standard = 1,
}

internal enum SpacingMode : int
{
    Standard = 0,
    None = 1,
    Auto = 2,
}

/// <summary>
/// Marked Flags with single-bit values, so Hinted plus AntiAliased is 8 | 32 = 40 and ToString
/// lists both names.
/// </summary>
[global::System.Flags]
internal enum FontRenderFlags : int
{
    None = 0,
    RealizedAdvance = 1,
    CmapLookup = 2,
    UseDeviceFonts = 4,
    Hinted = 8,
    Synthesized = 16,
    AntiAliased = 32,
}

internal enum ArrowShape : int
{
    Arrow = 0,
    Diamond = 1,
    Oval = 2,
    Stealth = 3,
    Triangle = 4,
}

internal interface RecordBlock
{
    T Resolve<T>();
}

/// <summary>
/// Backed by a byte, so each kind fits in one byte.
/// </summary>
internal enum EntryKind : byte
{
    Undefined = 0,
    Free = 1,
    Table = 2,
    Stream = 3,
}

internal enum BidiClass : int
{
    LeftToRight = 0,
    RightToLeft = 1,
    ArabicLetter = 2,
    EuropeanNumber = 3,
    EuropeanSeparator = 4,
    EuropeanTerminator = 5,
    ArabicNumber = 6,
    CommonSeparator = 7,
    NonspacingMark = 8,
    BoundaryNeutral = 9,
    ParagraphSeparator = 10,
    SegmentSeparator = 11,
    WhiteSpace = 12,
    OtherNeutral = 13,
    LeftToRightEmbedding = 14,
    LeftToRightOverride = 15,
    RightToLeftEmbedding = 16,
    RightToLeftOverride = 17,
    PopDirectionalFormat = 18,
    LeftToRightIsolate = 19,
    RightToLeftIsolate = 20,
    FirstStrongIsolate = 21,
    PopDirectionalIsolate = 22,
}

internal enum BoundsContext : int
{
    Absolute = 0,
    RelativeToBoundingBox = 1,
}

/// <summary>
/// Single-bit ushort values meant to be combined; without a Flags attribute, ToString on a
/// combination such as 0x0005 prints the number 5 rather than member names.
/// </summary>
internal enum ValueFormat : ushort
{
    XPlacement = 0x0001,
    YPlacement = 0x0002,
    XAdvance = 0x0004,
    YAdvance = 0x0008,
    XPlacementDevice = 0x0010,
    YPlacementDevice = 0x0020,
    XAdvanceDevice = 0x0040,
    YAdvanceDevice = 0x0080,
}

/// <summary>
/// The struct holds only an array reference, so copies of the struct share the same array;
/// DebuggerBrowsable Never hides the field in debugger views.
/// </summary>
internal struct GlyphIndexTable
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public ushort[] CharacterCodes;
}

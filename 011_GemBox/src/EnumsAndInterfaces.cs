/*
 * Declares enums and interfaces with no method bodies; they name the values and member signatures
 * that image-encoding, color, text and PDF code elsewhere shares. The CS0108 warning, about a
 * member hiding an inherited one without the new keyword, is switched off at the top and restored
 * at the end, so it is silenced only here. Nullable reference annotations are enabled, so string
 * and object returns here are declared non-null.
 */
#pragma warning disable CS0108
#nullable enable
/// <summary>
/// Members run consecutively from 0 to 4, so a raw int outside that range has no named member.
/// </summary>
internal enum Brush4 : int {
    LeftToRight = 0,
    TopToBottom = 1,
    BottomToTop = 2,
    TopToBottomEastAsian = 3,
    TopToBottomEastAsianLeft = 4,
}
internal interface IDataSource {
bool IsReady();
object GetValue();
void Reset();
}
/// <summary>
/// The names follow the PDF color space families, numbered 0 to 10 in order.
/// </summary>
internal enum ColorSpaceKind : int {
    DeviceGray = 0,
    DeviceRGB = 1,
    DeviceCMYK = 2,
    CalGray = 3,
    CalRGB = 4,
    Lab = 5,
    ICCBased = 6,
    Indexed = 7,
    Pattern = 8,
    Separation = 9,
    DeviceN = 10,
}
internal enum NodeKind : int {
    Rule = 0,
    Group = 1,
    Instruction = 2,
}
/// <summary>
/// A null from GetTransparency means no transparency depth is set; GetCompression can only yield
/// None or RunLength unless other integers are cast in.
/// </summary>
internal interface IEncoderOptions {
System.Nullable<ColorDepth> GetTransparency();
CompressionKind GetCompression();
}
/// <summary>
/// Values are powers of two, so they combine bitwise: Scale | Premultiply is 3. Without a Flags
/// attribute, ToString on 3 prints the number, not the names.
/// </summary>
internal enum PixelConversionOptions : int {
    None = 0,
    Scale = 1,
    Premultiply = 2,
    SRgbCompand = 4,
}
internal enum ImageKind : int {
    LCS_CALIBRATED_RGB = 0,
    LCS_sRGB = 1934772034,
    LCS_WINDOWS_COLOR_SPACE = 1466527264,
}
internal interface IResourceLoader3 {
byte[] ReadResource(string p0);
}
/// <summary>
/// Extends IDisposable, so whoever obtains a wrapper should dispose it. ReadInt16 returns int, not
/// short.
/// </summary>
internal interface IStreamWrapper : System.IDisposable {
System.IO.Stream GetStream();
long GetLength();
void SetPosition(long p0);
int ReadInt32();
int ReadInt16();
byte ReadByte();
void WriteByte(byte p0);
}
internal interface DataSource {
string GetName();
string GetDescription();
bool IsEnabled();
bool IsVisible();
}
/// <summary>
/// Backed by byte; each member is a single bit from 1 to 16, so all five together make 31.
/// </summary>
internal enum TextRun3 : byte {
    Bit1 = 1,
    Bit2 = 2,
    Bit4 = 4,
    Bit8 = 8,
    Bit16 = 16,
}
/// <summary>
/// Bit flags with None as 0; for example Palettized | HasAlpha is 3.
/// </summary>
internal enum PixelFormatFlags : int {
    None = 0,
    Palettized = 1,
    HasAlpha = 2,
    Premultiplied = 4,
    Has16BitChannels = 8,
    RgbOrder = 16,
}
/// <summary>
/// Names and values follow the Windows GDI ExtTextOut option bits. They are not contiguous, so
/// ETO_OPAQUE | ETO_CLIPPED gives 6.
/// </summary>
internal enum ExtTextOutOptions : int {
    ETO_OPAQUE = 2,
    ETO_CLIPPED = 4,
    ETO_GLYPH_INDEX = 16,
    ETO_RTLREADING = 128,
    ETO_NUMERICSLOCAL = 1024,
    ETO_NUMERICSLATIN = 2048,
    ETO_IGNORELANGUAGE = 4096,
    ETO_PDY = 8192,
}
/// <summary>
/// Each member except Unknown pairs a CMap name with an entry path inside one embedded zip
/// resource. Unknown has a null name and no resource attribute. The second CMapInfo argument is
/// false for every member.
/// </summary>
internal enum GradientKind : int {
    [CMapInfo(null, false)]
    Unknown = 0,
    [CMapInfo("Adobe-GB1-UCS2", false)]
    [CMapResource("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-GB1-UCS2")]
    Adobe_GB1_UCS2 = 1,
    [CMapInfo("Adobe-CNS1-UCS2", false)]
    [CMapResource("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-CNS1-UCS2")]
    Adobe_CNS1_UCS2 = 2,
    [CMapInfo("Adobe-Japan1-UCS2", false)]
    [CMapResource("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Japan1-UCS2")]
    Adobe_Japan1_UCS2 = 3,
    [CMapInfo("Adobe-Korea1-UCS2", false)]
    [CMapResource("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Korea1-UCS2")]
    Adobe_Korea1_UCS2 = 4,
}
internal enum TiffFormatVariant : int {
    Default = 0,
    BigTIFF = 1,
}
/// <summary>
/// Backed by ushort; the names follow TIFF photometric interpretation. There is no member for 7,
/// and the two large values still fit under 65535.
/// </summary>
internal enum BufferLayout : ushort {
    WhiteIsZero = 0,
    BlackIsZero = 1,
    Rgb = 2,
    PaletteColor = 3,
    TransparencyMask = 4,
    Separated = 5,
    YCbCr = 6,
    CieLab = 8,
    IccLab = 9,
    ItuLab = 10,
    ColorFilterArray = 32803,
    LinearRaw = 34892,
}
/// <summary>
/// The unmanaged constraint lets T0 be used in a Span; Fill receives an int alongside the span.
/// </summary>
internal interface IBufferAction<T0> where T0 : unmanaged {
void Fill(int p0, System.Span<T0> p1);
}
/// <summary>
/// Values 0 to 3 match the GIF frame disposal method codes.
/// </summary>
internal enum FrameDisposalMethod2 : int {
    Unspecified = 0,
    NotDispose = 1,
    RestoreToBackground = 2,
    RestoreToPrevious = 3,
}
internal interface IBinarySerializable {
int GetSize();
void Read(System.IO.BinaryReader p0);
void Write(System.IO.BinaryWriter p0);
string ToDetailString();
}
internal enum CompressionKind : int {
    None = 0,
    RunLength = 1,
}
internal enum GraphicsState : int {
    GeneralGraphicsState = 0,
    SpecialGraphicsState = 1,
    PathConstruction = 2,
    PathPainting = 3,
    ClippingPaths = 4,
    TextObjects = 5,
    TextState = 6,
    TextPositioning = 7,
    TextShowing = 8,
    Type3Fonts = 9,
    Color = 10,
    ShadingPatterns = 11,
    InlineImages = 12,
    XObjects = 13,
    MarkedContent = 14,
    Compatibility = 15,
}
/// <summary>
/// Only 0 and 1 are defined, matching PNG's no-interlace and Adam7 interlace methods.
/// </summary>
internal enum NumberFormat : byte {
    None = 0,
    Adam7 = 1,
}
/// <summary>
/// Backed by uint with explicit, non-sequential constants, so the values must stay exactly as
/// written; reordering members does not change them.
/// </summary>
internal enum IccProfileClass : uint {
    InputDevice = 1935896178u,
    DisplayDevice = 1835955314u,
    OutputDevice = 1886549106u,
    DeviceLink = 1818848875u,
    ColorSpace = 1936744803u,
    Abstract = 1633842036u,
    NamedColor = 1852662636u,
}
/// <summary>
/// Unknown is 0; the rest are numbered 1 to 60 without gaps, grouped by the prefix of the
/// annotation kind.
/// </summary>
internal enum AnnotationIconName : int {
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
#pragma warning restore CS0108

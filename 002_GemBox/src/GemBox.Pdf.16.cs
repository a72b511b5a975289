/// <summary>
/// Local and Bookmark share 0, and Web and Url share 1, so each pair is a single value. Comparisons
/// treat the two names in a pair as equal, and ToString returns one of them with no guaranteed
/// choice.
/// </summary>
internal enum LinkTarget {
    Local = 0,
    Bookmark = 0,
    Web = 1,
    Url = 1,
    File = 2,
}
/// <summary>
/// Unknown is 0, so a field of this type that was never assigned reads as Unknown, not None. None,
/// V2, AESV2 and AESV3 follow the PDF crypt filter method names.
/// </summary>
internal enum CryptFilterMethod {
    [FieldNameAttribute(null, false)]
    Unknown = 0,
    None = 1,
    V2 = 2,
    AESV2 = 3,
    AESV3 = 4,
}
/// <summary>
/// EvenOdd and NonZero have the same values as in FillRule3, 0 and 1, so those two convert to
/// FillRule3 by a plain cast. Positive and Negative have no counterpart there.
/// </summary>
internal enum PathGeometry6 {
    EvenOdd = 0,
    NonZero = 1,
    Positive = 2,
    Negative = 3,
}
/// <summary>
/// The numbering differs from PostScriptJoin, where round is 1 and bevel is 2, so convert between
/// the two by name, not by cast.
/// </summary>
internal enum LineJoinStyle {
    Miter = 0,
    Square = 1,
    Bevel = 2,
    Round = 3,
}
internal enum ElementPlacement : uint {
    Unknown = 0,
    Degree0To45Or45To0 = 1,
    Degree0ToDOrDTo0 = 2,
}
/// <summary>
/// Backed by byte, so each stored value takes one byte in a field or array.
/// </summary>
internal enum SampleFormat : byte {
    Bit = 0,
    Byte = 1,
    Short = 2,
}
internal enum ColorSpaceKind2 {
    Gray = 0,
    Indexed = 1,
    Rgb = 2,
    Cmyk = 3,
    Gradient = 4,
    Pattern = 5,
}
/// <summary>
/// Values are grouped by annotation type: 1 to 17 are sticky-note icons, 18 to 21 file attachment
/// icons, 22 to 24 sound icons, and 25 to 60 stamps. Unknown, 0, is the default.
/// </summary>
internal enum AppearanceKind {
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
internal enum DecorationKind2 {
    Arrow = 0,
    Diamond = 1,
    Oval = 2,
    Stealth = 3,
    Triangle = 4,
}
internal enum FontFormat2 {
    Woff = 0,
    Woff2 = 1,
    Otf = 2,
}
/// <summary>
/// Values match the GDI LOGFONT clip precision flags. Every member except the default is a single
/// bit, so they combine with OR; for example, CLIP_STROKE_PRECIS | CLIP_LH_ANGLES gives 0x12.
/// </summary>
internal enum FontClipPrecision {
    CLIP_DEFAULT_PRECIS = 0x00,
    CLIP_CHARACTER_PRECIS = 0x01,
    CLIP_STROKE_PRECIS = 0x02,
    CLIP_LH_ANGLES = 0x10,
    CLIP_TT_ALWAYS = 0x20,
    CLIP_DFA_DISABLE = 0x40,
    CLIP_EMBEDDED = 0x80,
}
/// <summary>
/// Names are the Unicode line breaking class abbreviations, numbered without gaps from 0 to 42.
/// Casting an integer outside that range gives an unnamed value rather than an error.
/// </summary>
internal enum LineBreakClass : uint {
    OP = 0,
    CL = 1,
    CP = 2,
    QU = 3,
    GL = 4,
    NS = 5,
    EX = 6,
    SY = 7,
    IS = 8,
    PR = 9,
    PO = 10,
    NU = 11,
    AL = 12,
    HL = 13,
    ID = 14,
    IN = 15,
    HY = 16,
    BA = 17,
    BB = 18,
    B2 = 19,
    ZW = 20,
    CM = 21,
    WJ = 22,
    H2 = 23,
    H3 = 24,
    JL = 25,
    JV = 26,
    JT = 27,
    RI = 28,
    EB = 29,
    EM = 30,
    ZWJ = 31,
    CB = 32,
    AI = 33,
    BK = 34,
    CJ = 35,
    CR = 36,
    LF = 37,
    NL = 38,
    SA = 39,
    SG = 40,
    SP = 41,
    XX = 42,
}
/// <summary>
/// Values are Windows enhanced metafile record type numbers. Casting a record type that is not
/// listed here still succeeds; the result just matches no member.
/// </summary>
internal enum ResourceContext2 : uint {
    EMR_HEADER = 0x00000001,
    EMR_POLYBEZIER = 0x00000002,
    EMR_POLYGON = 0x00000003,
    EMR_POLYLINE = 0x00000004,
    EMR_POLYBEZIERTO = 0x00000005,
    EMR_POLYLINETO = 0x00000006,
    EMR_POLYPOLYLINE = 0x00000007,
    EMR_POLYPOLYGON = 0x00000008,
    EMR_SETWINDOWEXTEX = 0x00000009,
    EMR_SETWINDOWORGEX = 0x0000000A,
    EMR_SETVIEWPORTEXTEX = 0x0000000B,
    EMR_SETVIEWPORTORGEX = 0x0000000C,
    EMR_SETBRUSHORGEX = 0x0000000D,
    EMR_EOF = 0x0000000E,
    EMR_SETPIXELV = 0x0000000F,
    EMR_SETMAPMODE = 0x00000011,
    EMR_SETBKMODE = 0x00000012,
    EMR_SETPOLYFILLMODE = 0x00000013,
    EMR_SETROP2 = 0x00000014,
    EMR_SETTEXTALIGN = 0x00000016,
    EMR_SETTEXTCOLOR = 0x00000018,
    EMR_SETBKCOLOR = 0x00000019,
    EMR_OFFSETCLIPRGN = 0x0000001A,
    EMR_MOVETOEX = 0x0000001B,
    EMR_EXCLUDECLIPRECT = 0x0000001D,
    EMR_INTERSECTCLIPRECT = 0x0000001E,
    EMR_SAVEDC = 0x00000021,
    EMR_RESTOREDC = 0x00000022,
    EMR_SETWORLDTRANSFORM = 0x00000023,
    EMR_MODIFYWORLDTRANSFORM = 0x00000024,
    EMR_SELECTOBJECT = 0x00000025,
    EMR_CREATEPEN = 0x00000026,
    EMR_CREATEBRUSHINDIRECT = 0x00000027,
    EMR_DELETEOBJECT = 0x00000028,
    EMR_ANGLEARC = 0x00000029,
    EMR_ELLIPSE = 0x0000002A,
    EMR_RECTANGLE = 0x0000002B,
    EMR_ROUNDRECT = 0x0000002C,
    EMR_ARC = 0x0000002D,
    EMR_CHORD = 0x0000002E,
    EMR_PIE = 0x0000002F,
    EMR_EXTFLOODFILL = 0x00000035,
    EMR_LINETO = 0x00000036,
    EMR_ARCTO = 0x00000037,
    EMR_POLYDRAW = 0x00000038,
    EMR_BEGINPATH = 0x0000003B,
    EMR_ENDPATH = 0x0000003C,
    EMR_CLOSEFIGURE = 0x0000003D,
    EMR_FILLPATH = 0x0000003E,
    EMR_STROKEANDFILLPATH = 0x0000003F,
    EMR_STROKEPATH = 0x00000040,
    EMR_FLATTENPATH = 0x00000041,
    EMR_WIDENPATH = 0x00000042,
    EMR_SELECTCLIPPATH = 0x00000043,
    EMR_ABORTPATH = 0x00000044,
    EMR_COMMENT = 0x00000046,
    EMR_FILLRGN = 0x00000047,
    EMR_FRAMERGN = 0x00000048,
    EMR_PAINTRGN = 0x0000004A,
    EMR_EXTSELECTCLIPRGN = 0x0000004B,
    EMR_BITBLT = 0x0000004C,
    EMR_STRETCHDIBITS = 0x00000051,
    EMR_EXTCREATEFONTINDIRECTW = 0x00000052,
    EMR_EXTTEXTOUTA = 0x00000053,
    EMR_EXTTEXTOUTW = 0x00000054,
    EMR_POLYBEZIER16 = 0x00000055,
    EMR_POLYGON16 = 0x00000056,
    EMR_POLYLINE16 = 0x00000057,
    EMR_POLYBEZIERTO16 = 0x00000058,
    EMR_POLYLINETO16 = 0x00000059,
    EMR_POLYPOLYLINE16 = 0x0000005A,
    EMR_POLYPOLYGON16 = 0x0000005B,
    EMR_POLYDRAW16 = 0x0000005C,
    EMR_EXTCREATEPEN = 0x0000005F,
    EMR_POLYTEXTOUTA = 0x00000060,
    EMR_POLYTEXTOUTW = 0x00000061,
    EMR_DRAWESCAPE = 0x00000069,
    EMR_EXTESCAPE = 0x0000006A,
    EMR_SMALLTEXTOUT = 0x0000006C,
    EMR_NAMEDESCAPE = 0x0000006E,
    EMR_GRADIENTFILL = 0x00000076,
}
internal enum ArcCenter {
    Center = 0,
    Inset = 1,
    Left = 2,
    Outset = 3,
    Right = 4,
}
/// <summary>
/// These are the four WebP lossless transform types, numbered 0 to 3 as they appear in the format's
/// two-bit transform field.
/// </summary>
internal enum TransformType : uint {
    PredictorTransform = 0,
    CrossColorTransform = 1,
    SubtractGreen = 2,
    ColorIndexingTransform = 3,
}
/// <summary>
/// Each numeric value is one less than the number in its name: Type1 is 0 and Type3 is 2.
/// </summary>
internal enum FormatType : ushort {
    Type1 = 0,
    Type2 = 1,
    Type3 = 2,
}
/// <summary>
/// Optional is 0 and the other members are single bits meant to be combined with OR; for example,
/// Required | Indirect is 5. Test a bit with (value &amp; Indirect) != 0. Optional cannot be tested
/// that way because it has no bit.
/// </summary>
internal enum PdfRequirement {
    Optional = 0,
    Required = 1,
    Direct = (1 << 1),
    Indirect = (1 << 2),
    SetExistingIndirect = (1 << 3),
}
internal enum ComponentType {
    Float = 0,
    UInt8 = 1,
    UInt16 = 2,
}
internal enum VerticalPosition {
    Top = 0,
    Center = 1,
    Bottom = 2,
}
/// <summary>
/// Unknown, 0, is the default and carries no name or CMap resource. Each named ordering pairs its
/// hyphenated name with an entry path inside the same embedded zip resource.
/// </summary>
internal enum CidOrdering {
    [FieldNameAttribute(null, false)]
    Unknown = 0,
    [FieldNameAttribute("Adobe-GB1-UCS2", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-GB1-UCS2")]
    Adobe_GB1_UCS2 = 1,
    [FieldNameAttribute("Adobe-CNS1-UCS2", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-CNS1-UCS2")]
    Adobe_CNS1_UCS2 = 2,
    [FieldNameAttribute("Adobe-Japan1-UCS2", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Japan1-UCS2")]
    Adobe_Japan1_UCS2 = 3,
    [FieldNameAttribute("Adobe-Korea1-UCS2", false)]
    [CMapResourceAttribute("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Korea1-UCS2")]
    Adobe_Korea1_UCS2 = 4,
}
/// <summary>
/// OpenResource opens a resource addressed by URL for the given content kind. ReleaseResource takes
/// back an IRemoteResource of the kind OpenResource returns.
/// </summary>
internal interface IResourceLoader {
    IRemoteResource OpenResource(System.Uri url, ExternalContentKind kind);
    void ReleaseResource(IRemoteResource resource);
}
internal enum ScopeKind {
    Global = 0,
    Local = 1,
}
/// <summary>
/// These are the GDI DIB color usage values, 0 to 2.
/// </summary>
internal enum TextureStyle : uint {
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
    DIB_PAL_INDICES = 2,
}
/// <summary>
/// Follows the GDI background mode values, which start at 1. As a result, default(BackgroundMode2)
/// is 0 and names neither mode.
/// </summary>
internal enum BackgroundMode2 {
    TRANSPARENT = 1,
    OPAQUE = 2,
}
/// <summary>
/// Values are bits, not a sequence: business is 1, graphics 2, images 4 and absolute colorimetric
/// 8.
/// </summary>
internal enum ColorRenderingIntent {
    LCS_GM_ABS_COLORIMETRIC = 0x08,
    LCS_GM_BUSINESS = 0x01,
    LCS_GM_GRAPHICS = 0x02,
    LCS_GM_IMAGES = 0x04,
}
/// <summary>
/// Unknown is -1 so that the default value, 0, is Normal. Values above 16 extend the list with
/// opacity mask modes.
/// </summary>
internal enum BlendMode {
    Unknown = -1,
    Normal = 0,
    Compatible = 1,
    Multiply = 2,
    Screen = 3,
    Darken = 4,
    Lighten = 5,
    ColorDodge = 6,
    ColorBurn = 7,
    HardLight = 8,
    SoftLight = 9,
    Overlay = 10,
    Difference = 11,
    Exclusion = 12,
    Hue = 13,
    Saturation = 14,
    Color = 15,
    Luminosity = 16,
    OpacityMaskLuminosity = 17,
    OpacityMaskTransferFunction = 18,
    OpacityMaskLuminosityAndTransferFunction = 19,
}
internal enum LineStyleKind {
    Solid = 0,
    Dash = 1,
    Dot = 2,
    DashDot = 3,
    DashDotDot = 4,
    Custom = 5,
}
internal enum DctComponent {
    LuminanceDC = 0,
    LuminanceAC = 1,
    ChrominanceDC = 2,
    ChrominanceAC = 3,
}
/// <summary>
/// Each flag is one bit, so they combine with OR; for example, HasAlpha | Premultiplied is 6. None,
/// 0, has no flag set.
/// </summary>
internal enum PixelFlags {
    None = 0,
    Palettized = 1 << 0,
    HasAlpha = 1 << 1,
    Premultiplied = 1 << 2,
    Has16BitChannels = 1 << 3,
    RgbOrder = 1 << 4,
}
internal interface IFeatureSupport {
    bool IsSupported();
}
/// <summary>
/// Values are the distinct bits 1, 2 and 4, so several methods fit in one mask even though the enum
/// has no Flags attribute.
/// </summary>
internal enum Lz77Method {
    Lz77Standard = 1,
    Lz77Rle = 2,
    Lz77Box = 4,
}
/// <summary>
/// Unknown, 0, is the default. The other names follow the PDF signature reference transform
/// methods.
/// </summary>
internal enum TransformMethod {
    [FieldNameAttribute(null, false)]
    Unknown = 0,
    DocMDP = 1,
    FieldMDP = 2,
    UR = 3,
    UR3 = 4,
    Identity = 5,
}
internal enum RegionCombineMode : uint {
    RGN_AND = 1,
    RGN_OR = 2,
    RGN_XOR = 3,
    RGN_DIFF = 4,
    RGN_COPY = 5,
}
internal enum BracketKind {
    None = 0,
    Open = 1,
    Close = 2,
}
/// <summary>
/// Pen style, end cap, join and pen type each sit in a separate bit range and are combined with OR.
/// Four names share 0 because each is the default in its own range. For example, PS_GEOMETRIC |
/// PS_DASH | PS_ENDCAP_FLAT | PS_JOIN_MITER is 0x00012201, and ToString of 0 may return any of the
/// four zero names.
/// </summary>
internal enum PenStyle2 : uint {
    PS_COSMETIC = 0x00000000,
    PS_ENDCAP_ROUND = 0x00000000,
    PS_JOIN_ROUND = 0x00000000,
    PS_SOLID = 0x00000000,
    PS_DASH = 0x00000001,
    PS_DOT = 0x00000002,
    PS_DASHDOT = 0x00000003,
    PS_DASHDOTDOT = 0x00000004,
    PS_NULL = 0x00000005,
    PS_INSIDEFRAME = 0x00000006,
    PS_USERSTYLE = 0x00000007,
    PS_ALTERNATE = 0x00000008,
    PS_ENDCAP_SQUARE = 0x00000100,
    PS_ENDCAP_FLAT = 0x00000200,
    PS_JOIN_BEVEL = 0x00001000,
    PS_JOIN_MITER = 0x00002000,
    PS_GEOMETRIC = 0x00010000,
}
internal enum PixelLayout : ushort {
    Chunky = 1,
    Planar = 2,
}
/// <summary>
/// Sentinel has no initializer, so it holds 0. The attribute hides it from the debugger's variable
/// windows.
/// </summary>
internal struct TableConstants {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Sentinel;
}
/// <summary>
/// Each value equals its angle in degrees, so a cast to int gives the rotation directly. Any other
/// angle matches no member.
/// </summary>
internal enum PageRotation {
    None = 0,
    Rotate90 = 90,
    Rotate180 = 180,
    Rotate270 = 270,
}
internal enum WordBreakMode {
    Standard = 0,
    BreakAll = 1,
    KeepAll = 2,
    BreakWord = 3,
}
/// <summary>
/// Returns nothing: it reads from input and writes its results into the span the caller passes as
/// output.
/// </summary>
internal delegate void ColorTransform3(System.Span<double> input, System.Span<double> output);
/// <summary>
/// These are the GDI LOGFONT quality values, 0 to 5.
/// </summary>
internal enum FontQuality {
    DEFAULT_QUALITY = 0,
    DRAFT_QUALITY = 1,
    PROOF_QUALITY = 2,
    NONANTIALIASED_QUALITY = 3,
    ANTIALIASED_QUALITY = 4,
    CLEARTYPE_QUALITY = 5,
}
/// <summary>
/// Writes into a destination span supplied by the caller instead of returning a new buffer.
/// </summary>
internal delegate void SpanConverter<TSource, TResult>(System.ReadOnlySpan<TSource> source, System.Span<TResult> destination);
/// <summary>
/// Backed by uint, so a brush type read as an unsigned 32-bit number casts directly.
/// </summary>
internal enum FillKind2 : uint {
    SolidColor = 0x00000000,
    HatchFill = 0x00000001,
    TextureFill = 0x00000002,
    PathGradient = 0x00000003,
    LinearGradient = 0x00000004,
}
internal interface IFeatureCheck {
    bool Enabled();
}
internal enum AlphaMode3 {
    Unspecified = 0,
    AssociatedAlpha = 1,
    UnassociatedAlpha = 2,
}
internal interface IStreamOpener {
    System.Uri GetUri();
    System.IO.MemoryStream ReadToStream(string name, ExternalContentKind kind);
}
internal enum ByteOrder {
    BigEndian = 0,
    LittleEndian = 1,
}
/// <summary>
/// Maps integer keys to integer values. The second TryGetValue overload looks a value up by a pair
/// of keys. Enumeration yields int pairs, while Mapping exposes its values as ushort.
/// </summary>
internal interface CharacterMap2 : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>> {
    int Count { get; }
    bool TryGetValue(int key, out int value);
    bool TryGetValue(int first, int second, out int value);
    System.Collections.Generic.IDictionary<int, ushort> Mapping { get; }
}
/// <summary>
/// The negative values mark special cases: not set, and the GDI join. Values 0 to 2 match the
/// PostScript line join codes for miter, round and bevel.
/// </summary>
internal enum PostScriptJoin {
    PostScriptNotSet = -2,
    PostScriptGdiJoin = -1,
    PostScriptMiterJoin = 0,
    PostScriptRoundJoin = 1,
    PostScriptBevelJoin = 2,
}
/// <summary>
/// Values are the GDI LOGCOLORSPACE profile kind constants; compare them as whole 32-bit numbers.
/// </summary>
internal enum ProfileKind {
    LCS_PROFILE_LINKED = 0x4C494E4B,
    LCS_PROFILE_EMBEDDED = 0x4D424544,
}
/// <summary>
/// Absolute is 0, so an unassigned value means absolute coordinates.
/// </summary>
internal enum CoordinateMode2 {
    Absolute = 0,
    RelativeToBoundingBox = 1,
}
/// <summary>
/// Each XEnum attribute gives the XML text for its member; for example, Double corresponds to
/// dblStrike.
/// </summary>
internal enum StrikethroughType {
    [GemBox.Xml.XEnum("noStrike")]
    None = 0,
    [GemBox.Xml.XEnum("sngStrike")]
    Single = 1,
    [GemBox.Xml.XEnum("dblStrike")]
    Double = 2,
}
internal enum FillRule3 {
    EvenOdd = 0,
    NonZero = 1,
}
/// <summary>
/// HasChanges, SetValue and GetValue work on an untyped object value. Equals and GetHashCode are
/// redeclared here as interface members.
/// </summary>
internal interface FormatDataOwner {
    bool HasChanges();
    void SetValue(object value);
    object GetValue();
    bool Equals(object obj);
    int GetHashCode();
}
/// <summary>
/// The single kinds are bits 1, 2, 4 and 8, and the combined names are unions made with OR; for
/// example, BooleanOrIntegerOrNumber is 7. A single kind belongs to a union when (union &amp; kind)
/// != 0.
/// </summary>
internal enum OperandKind {
    None = 0,
    Boolean = 1 << 0,
    Integer = 1 << 1,
    Number = 1 << 2,
    Expression = 1 << 3,
    BooleanOrInteger = Boolean | Integer,
    IntegerOrNumber = Integer | Number,
    BooleanOrIntegerOrNumber = Boolean | Integer | Number,
    Any = Boolean | Integer | Number,
}
/// <summary>
/// Each value is a WebP chunk tag compared as a whole 32-bit number. A tag not listed here matches
/// no member.
/// </summary>
internal enum WebpChunkType : uint {
    Vp8 = 0x56503820,
    Vp8L = 0x5650384C,
    Vp8X = 0x56503858,
    Alpha = 0x414C5048,
    Iccp = 0x49434350,
    Exif = 0x45584946,
    Xmp = 0x584D5020,
    AnimationParameter = 0x414E494D,
    Animation = 0x414E4D46,
}
/// <summary>
/// The XML text for Linear is empty, while the other three styles each carry a keyword.
/// </summary>
internal enum GradientStyle {
    [GemBox.Xml.XEnum("")]
    Linear = 0,
    [GemBox.Xml.XEnum("circle")]
    Radial = 1,
    [GemBox.Xml.XEnum("rect")]
    Rectangular = 2,
    [GemBox.Xml.XEnum("shape")]
    Path = 3,
}

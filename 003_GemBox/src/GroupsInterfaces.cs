/*
 * Declares shared enumerations and small interfaces used by document, drawing, PDF, encryption and
 * text-layout code; every member is a declaration and nothing here runs logic. Several enums are
 * bit sets whose values are powers of two and combine with OR, while the rest are plain numbered
 * codes. Some members carry ValueLabel or FieldLabel attributes that pair each value with a text
 * name, and LinkKind gives two names to the same numbers. The interfaces only state contracts for
 * encoding text, stream serialization, observable values, tree links, anchors and bounds.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Bit flags: EncryptContent (3) is EncryptStrings|EncryptStreams (1|2), and EncryptAll (15) sets
/// all four single bits 1, 2, 4 and 8. A test such as (flags &amp; EncryptStreams) != 0 is
/// therefore true for EncryptStreams, EncryptContent and EncryptAll, while None (0) passes no bit
/// test.
/// </summary>
internal enum EncryptionFlags : int
{
    None = 0,
    EncryptStrings = 1,
    EncryptStreams = 2,
    EncryptContent = 3,
    EncryptEmbeddedFiles = 4,
    EncryptMetadata = 8,
    EncryptAll = 15,
}

internal enum MetadataVersion : int
{
    /// <summary>
    /// 256 is 0x0100 and 768 is 0x0300, so the distinguishing number sits in the high byte and the
    /// low byte is zero for both members.
    /// </summary>
    METAVERSION100 = 256,
    METAVERSION300 = 768,
}

internal enum ExportFilter : int
{
    All = 0,
    Include = 1,
    Exclude = 2,
}

internal enum CellNavigation : int
{
    None = 0,
    Tab = 1,
    NextCell = 2,
}

/// <summary>
/// Text is passed as a ReadOnlySpan&lt;char&gt; and encoded into a caller-supplied byte array
/// starting at offset. Decode takes a byte range given by offset and count. How sizes are computed
/// is left to each implementation.
/// </summary>
internal interface ITextCodec
{
    int ComputeSize(int charCount);

    int CountChars(ReadOnlySpan<char> chars);

    int EncodeInto(ReadOnlySpan<char> chars, byte[] buffer, int offset);

    string Decode(byte[] buffer, int offset, int count);
}

internal enum PageOrder : int
{
    None = 0,
    DownThenOver = 1,
    OverThenDown = 2,
}

/// <summary>
/// BreakNextPage is 0, so a field of this type that is never assigned holds BreakNextPage.
/// </summary>
internal enum PageBreakMode : int
{
    BreakNextPage = 0,
    BreakEvenPage = 1,
    BreakOddPage = 2,
    Continuous = 3,
}

/// <summary>
/// Single-bit values 1 through 16 let several properties share one value: palettized with alpha is
/// 1|2 = 3, and None (0) means no bit is set.
/// </summary>
internal enum ImageFlags : int
{
    None = 0,
    Palettized = 1,
    HasAlpha = 2,
    Premultiplied = 4,
    Has16BitChannels = 8,
    RgbOrder = 16,
}

internal enum ToggleState : int
{
    None = 0,
    Open = 1,
    Close = 2,
}

internal enum MaskTarget : int
{
    Subject = 0,
    Clip = 1,
}

/// <summary>
/// Adds range and bound queries on top of ICounterSet, so implementers must also provide every
/// ICounterSet member.
/// </summary>
internal interface IBoundsCheck : ICounterSet
{
    bool IsInRange(int start, int end);

    int GetBound(int index);
}

internal enum VerticalAlignment2 : int
{
    Top = 0,
    Center = 1,
    Bottom = 2,
}

/// <summary>
/// Clone returns the interface type, so callers get a copy without knowing the concrete class. Load
/// and Store accept any Stream, while WriteEntry requires a MemoryStream plus a name.
/// </summary>
internal interface IStreamSerializable
{
    IStreamSerializable Clone();

    void Load(Stream stream);

    void Store(Stream stream);

    void WriteEntry(MemoryStream stream, string name);
}

internal enum ControlCharKind : int
{
    Tab = 0,
    LineBreak = 1,
    ClearedLineBreak = 2,
    CarriageReturn = 3,
    Blank = 4,
}

internal enum TextSide : int
{
    None = 0,
    Left = 1,
    Right = 2,
}

/// <summary>
/// Values run from 0 to 187 without gaps and in declaration order, so None is the default and
/// ChartPlus is the largest value.
/// </summary>
internal enum AutoShapeType : int
{
    None = 0,
    Line = 1,
    LineInv = 2,
    Triangle = 3,
    RightTriangle = 4,
    Rectangle = 5,
    Diamond = 6,
    Parallelogram = 7,
    Trapezoid = 8,
    NonIsoscelesTrapezoid = 9,
    Pentagon = 10,
    Hexagon = 11,
    Heptagon = 12,
    Octagon = 13,
    Decagon = 14,
    Dodecagon = 15,
    Star4 = 16,
    Star5 = 17,
    Star6 = 18,
    Star7 = 19,
    Star8 = 20,
    Star10 = 21,
    Star12 = 22,
    Star16 = 23,
    Star24 = 24,
    Star32 = 25,
    RoundedRectangle = 26,
    Rounded1Rectangle = 27,
    Rounded2SameRectangle = 28,
    Rounded2DiagonalRectangle = 29,
    SnipRoundedRectangle = 30,
    Snip1Rectangle = 31,
    Snip2SameRectangle = 32,
    Snip2DiagonalRectangle = 33,
    Plaque = 34,
    Ellipse = 35,
    Teardrop = 36,
    HomePlate = 37,
    Chevron = 38,
    PieWedge = 39,
    Pie = 40,
    BlockArc = 41,
    Donut = 42,
    NoSmoking = 43,
    RightArrow = 44,
    LeftArrow = 45,
    UpArrow = 46,
    DownArrow = 47,
    StripedRightArrow = 48,
    NotchedRightArrow = 49,
    BentUpArrow = 50,
    LeftRightArrow = 51,
    UpDownArrow = 52,
    LeftUpArrow = 53,
    LeftRightUpArrow = 54,
    QuadArrow = 55,
    LeftArrowCallout = 56,
    RightArrowCallout = 57,
    UpArrowCallout = 58,
    DownArrowCallout = 59,
    LeftRightArrowCallout = 60,
    UpDownArrowCallout = 61,
    QuadArrowCallout = 62,
    BentArrow = 63,
    UTurnArrow = 64,
    CircularArrow = 65,
    LeftCircularArrow = 66,
    LeftRightCircularArrow = 67,
    CurvedRightArrow = 68,
    CurvedLeftArrow = 69,
    CurvedUpArrow = 70,
    CurvedDownArrow = 71,
    SwooshArrow = 72,
    Cube = 73,
    Can = 74,
    LightningBolt = 75,
    Heart = 76,
    Sun = 77,
    Moon = 78,
    SmileyFace = 79,
    IrregularSeal1 = 80,
    IrregularSeal2 = 81,
    FoldedCorner = 82,
    Bevel = 83,
    Frame = 84,
    HalfFrame = 85,
    Corner = 86,
    DiagonalStripe = 87,
    Chord = 88,
    Arc = 89,
    LeftBracket = 90,
    RightBracket = 91,
    LeftBrace = 92,
    RightBrace = 93,
    BracketPair = 94,
    BracePair = 95,
    StraightConnector1 = 96,
    BentConnector2 = 97,
    BentConnector3 = 98,
    BentConnector4 = 99,
    BentConnector5 = 100,
    CurvedConnector2 = 101,
    CurvedConnector3 = 102,
    CurvedConnector4 = 103,
    CurvedConnector5 = 104,
    Callout1 = 105,
    Callout2 = 106,
    Callout3 = 107,
    AccentCallout1 = 108,
    AccentCallout2 = 109,
    AccentCallout3 = 110,
    BorderCallout1 = 111,
    BorderCallout2 = 112,
    BorderCallout3 = 113,
    AccentBorderCallout1 = 114,
    AccentBorderCallout2 = 115,
    AccentBorderCallout3 = 116,
    WedgeRectangleCallout = 117,
    WedgeRoundRectangleCallout = 118,
    WedgeEllipseCallout = 119,
    CloudCallout = 120,
    Cloud = 121,
    Ribbon = 122,
    Ribbon2 = 123,
    EllipseRibbon = 124,
    EllipseRibbon2 = 125,
    LeftRightRibbon = 126,
    VerticalScroll = 127,
    HorizontalScroll = 128,
    Wave = 129,
    DoubleWave = 130,
    Plus = 131,
    FlowChartProcess = 132,
    FlowChartDecision = 133,
    FlowChartInputOutput = 134,
    FlowChartPredefinedProcess = 135,
    FlowChartInternalStorage = 136,
    FlowChartDocument = 137,
    FlowChartMultiDocument = 138,
    FlowChartTerminator = 139,
    FlowChartPreparation = 140,
    FlowChartManualInput = 141,
    FlowChartManualOperation = 142,
    FlowChartConnector = 143,
    FlowChartPunchedCard = 144,
    FlowChartPunchedTape = 145,
    FlowChartSummingJunction = 146,
    FlowChartOr = 147,
    FlowChartCollate = 148,
    FlowChartSort = 149,
    FlowChartExtract = 150,
    FlowChartMerge = 151,
    FlowChartOfflineStorage = 152,
    FlowChartOnlineStorage = 153,
    FlowChartMagneticTape = 154,
    FlowChartMagneticDisk = 155,
    FlowChartMagneticDrum = 156,
    FlowChartDisplay = 157,
    FlowChartDelay = 158,
    FlowChartAlternateProcess = 159,
    FlowChartOffpageConnector = 160,
    ActionButtonBlank = 161,
    ActionButtonHome = 162,
    ActionButtonHelp = 163,
    ActionButtonInformation = 164,
    ActionButtonForwardNext = 165,
    ActionButtonBackPrevious = 166,
    ActionButtonEnd = 167,
    ActionButtonBeginning = 168,
    ActionButtonReturn = 169,
    ActionButtonDocument = 170,
    ActionButtonSound = 171,
    ActionButtonMovie = 172,
    Gear6 = 173,
    Gear9 = 174,
    Funnel = 175,
    MathPlus = 176,
    MathMinus = 177,
    MathMultiply = 178,
    MathDivide = 179,
    MathEqual = 180,
    MathNotEqual = 181,
    CornerTabs = 182,
    SquareTabs = 183,
    PlaqueTabs = 184,
    ChartX = 185,
    ChartStar = 186,
    ChartPlus = 187,
}

/// <summary>
/// The properties pair by suffix: Col1, Row1, Dx1 and Dy1 form one group, and Col2, Row2, Dx2 and
/// Dy2 form the other. Declaring Dy2 before Dx2 has no effect on an interface. AnchorType carries
/// an AnchorMode value.
/// </summary>
internal interface IClientAnchor
{
    int Col1 { get; set; }

    int Col2 { get; set; }

    int Row1 { get; set; }

    int Row2 { get; set; }

    int Dx1 { get; set; }

    int Dy1 { get; set; }

    int Dy2 { get; set; }

    int Dx2 { get; set; }

    AnchorMode AnchorType { get; set; }
}

/// <summary>
/// Each member's ValueLabel holds a one-letter text code; Unknown is labelled null instead of a
/// letter.
/// </summary>
internal enum BorderStyle : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    [ValueLabel("S", false)]
    Solid = 1,
    [ValueLabel("D", false)]
    Dashed = 2,
    [ValueLabel("B", false)]
    Beveled = 3,
    [ValueLabel("I", false)]
    Inset = 4,
    [ValueLabel("U", false)]
    Underlined = 5,
}

/// <summary>
/// Values 0 to 15 are contiguous with no gaps, and Normal is the zero default.
/// </summary>
internal enum BlendMode : int
{
    Normal = 0,
    Multiply = 1,
    Screen = 2,
    Darken = 3,
    Lighten = 4,
    ColorDodge = 5,
    ColorBurn = 6,
    HardLight = 7,
    SoftLight = 8,
    Overlay = 9,
    Difference = 10,
    Exclusion = 11,
    Hue = 12,
    Saturation = 13,
    Color = 14,
    Luminosity = 15,
}

internal enum NameScope : int
{
    Global = 0,
    Local = 1,
}

internal interface IRefreshable
{
    void Refresh();
}

/// <summary>
/// The 49 members take each value from 0 to 48 exactly once, but declaration order does not follow
/// value order (OP is 0, CL is 1, XX is 48). The codes form a dense range, so reordering these
/// lines leaves every value unchanged, whereas editing a number changes the value. FieldLabel pairs
/// each short code with its long Unicode line-break class name.
/// </summary>
internal enum LineBreakClass : int
{
    [FieldLabel("Mandatory_Break")]
    BK = 34,
    [FieldLabel("Carriage_Return")]
    CR = 36,
    [FieldLabel("Line_Feed")]
    LF = 37,
    [FieldLabel("Combining_Mark")]
    CM = 21,
    [FieldLabel("Next_Line")]
    NL = 38,
    [FieldLabel("Surrogate")]
    SG = 40,
    [FieldLabel("Word_Joiner")]
    WJ = 22,
    [FieldLabel("ZWSpace")]
    ZW = 20,
    [FieldLabel("Glue")]
    GL = 4,
    [FieldLabel("Space")]
    SP = 41,
    [FieldLabel("ZWJ")]
    ZWJ = 31,
    [FieldLabel("Break_Both")]
    B2 = 19,
    [FieldLabel("Break_After")]
    BA = 17,
    [FieldLabel("Break_Before")]
    BB = 18,
    [FieldLabel("Hyphen")]
    HY = 16,
    [FieldLabel("Unambiguous_Hyphen")]
    HH = 47,
    [FieldLabel("Contingent_Break")]
    CB = 32,
    [FieldLabel("Close_Punctuation")]
    CL = 1,
    [FieldLabel("Close_Parenthesis")]
    CP = 2,
    [FieldLabel("Exclamation")]
    EX = 6,
    [FieldLabel("Inseparable")]
    IN = 15,
    [FieldLabel("Nonstarter")]
    NS = 5,
    [FieldLabel("Open_Punctuation")]
    OP = 0,
    [FieldLabel("Quotation")]
    QU = 3,
    [FieldLabel("Infix_Numeric")]
    IS = 8,
    [FieldLabel("Numeric")]
    NU = 11,
    [FieldLabel("Postfix_Numeric")]
    PO = 10,
    [FieldLabel("Prefix_Numeric")]
    PR = 9,
    [FieldLabel("Break_Symbols")]
    SY = 7,
    [FieldLabel("Ambiguous")]
    AI = 33,
    [FieldLabel("Aksara")]
    AK = 42,
    [FieldLabel("Alphabetic")]
    AL = 12,
    [FieldLabel("Aksara_Prebase")]
    AP = 43,
    [FieldLabel("Aksara_Start")]
    AS = 44,
    [FieldLabel("Conditional_Japanese_Starter")]
    CJ = 35,
    [FieldLabel("E_Base")]
    EB = 29,
    [FieldLabel("E_Modifier")]
    EM = 30,
    [FieldLabel("H2")]
    H2 = 23,
    [FieldLabel("H3")]
    H3 = 24,
    [FieldLabel("Hebrew_Letter")]
    HL = 13,
    [FieldLabel("Ideographic")]
    ID = 14,
    [FieldLabel("JL")]
    JL = 25,
    [FieldLabel("JV")]
    JV = 26,
    [FieldLabel("JT")]
    JT = 27,
    [FieldLabel("Regional_Indicator")]
    RI = 28,
    [FieldLabel("Complex_Context")]
    SA = 39,
    [FieldLabel("Virama_Final")]
    VF = 45,
    [FieldLabel("Virama")]
    VI = 46,
    [FieldLabel("Unknown")]
    XX = 48,
}

/// <summary>
/// Local and Bookmark both equal 0, and Web and Url both equal 1, so each pair compares equal. A
/// switch cannot list both names of a pair as separate cases, and Enum.ToString on such a value
/// returns one of the two names with no guaranteed choice.
/// </summary>
internal enum LinkKind : int
{
    Local = 0,
    Bookmark = 0,
    Web = 1,
    Url = 1,
    File = 2,
}

internal enum NameKind : int
{
    ConstantOrFormula = 0,
    AbstractRange = 1,
    DefinedName = 2,
    Table = 3,
}

/// <summary>
/// ValueLabel holds the text name of each signature subfilter as written in PDF, and Unknown has a
/// null label. PKCS1 and PKCS7_SHA1 are marked Obsolete, so any code naming them compiles with a
/// warning.
/// </summary>
internal enum SignatureSubFilter : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    [Obsolete("PKCS#1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
    [ValueLabel("adbe.x509.rsa_sha1", false)]
    PKCS1 = 1,
    [ValueLabel("adbe.pkcs7.detached", false)]
    PKCS7 = 2,
    [Obsolete("PKCS#7 SHA-1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
    [ValueLabel("adbe.pkcs7.sha1", false)]
    PKCS7_SHA1 = 3,
    [ValueLabel("ETSI.CAdES.detached", false)]
    CAdES = 4,
    [ValueLabel("ETSI.RFC3161", false)]
    RFC3161 = 5,
}

internal enum NullabilityKind : int
{
    Unknown = 0,
    NotNull = 1,
    Nullable = 2,
}

/// <summary>
/// Values run 0 and 1, then the powers of two 2 through 16; HorizontalTopBottom is the zero
/// default.
/// </summary>
internal enum TextDirection3 : int
{
    HorizontalTopBottom = 0,
    HorizontalBottomTop = 1,
    VerticalLeftRight = 2,
    VerticalRightLeft = 4,
    VerticalMixedLeftRight = 8,
    VerticalMixedRightLeft = 16,
}

internal enum Orientation : int
{
    None = 0,
    Horizontal = 1,
    Vertical = 2,
}

/// <summary>
/// Each named option is its own bit from 1 to 64, so a value of 36 (4|32) means fCryptoAPI together
/// with fAES.
/// </summary>
internal enum EncryptionFeatures : int
{
    None = 0,
    Reserved1 = 1,
    Reserved2 = 2,
    fCryptoAPI = 4,
    fDocProps = 8,
    fExternal = 16,
    fAES = 32,
    fAgile = 64,
}

/// <summary>
/// Besides get and set, the contract offers a conversion that takes a Converter&lt;T, TValue&gt;
/// and a cache flag, plus an Observe hook that takes an Action&lt;T&gt;. How caching and
/// notification work is left to implementers.
/// </summary>
internal interface IValueBox<T>
{
    T GetValue();

    void SetValue(T value);

    TValue GetConverted<TValue>(Converter<T, TValue> converter, bool cache);

    void Observe(Action<T> handler);
}

/// <summary>
/// This enum is backed by uint rather than int. Its names and values 1 through 5 match the Windows
/// GDI CombineRgn mode constants RGN_AND through RGN_COPY.
/// </summary>
internal enum RegionOp : uint
{
    RGN_AND = 1u,
    RGN_OR = 2u,
    RGN_XOR = 3u,
    RGN_DIFF = 4u,
    RGN_COPY = 5u,
}

internal enum CursorKind : int
{
    Bitmap = 0,
    BitmapArray = 1,
    ColorIcon = 2,
    ColorPointer = 3,
    Icon = 4,
    Pointer = 5,
}

/// <summary>
/// Children are added and removed through their parent node, while the upward link can only be read
/// with GetParent; the contract has no setter for the parent.
/// </summary>
internal interface ITreeNode
{
    ITreeNode GetParent();

    void AddChild(ITreeNode child);

    void RemoveChild(ITreeNode child);
}

/// <summary>
/// The single bits 1, 2 and 4 combine: 1|2 = 3 selects both hidden rows and errors, while None (0)
/// selects neither.
/// </summary>
internal enum RowFilter : int
{
    None = 0,
    HiddenRows = 1,
    Errors = 2,
    NestedSubtotalOrAggregateFunction = 4,
}

/// <summary>
/// The numbers follow the PDF and TIFF predictor codes: 1 means no prediction, 2 means TIFF
/// horizontal differencing, and 10 to 15 are the PNG filter choices. Unknown (0) has a null
/// ValueLabel and lies outside that set.
/// </summary>
internal enum CompressionPredictor : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    None = 1,
    TIFF2 = 2,
    PNGNoneOnAllRows = 10,
    PNGSubOnAllRows = 11,
    PNGUpOnAllRows = 12,
    PNGAverageOnAllRows = 13,
    PNGPaethOnAllRows = 14,
    PNGOptimum = 15,
}

/// <summary>
/// The underlying type is byte, so every value must stay within 0 to 255.
/// </summary>
internal enum MeasureUnit : byte
{
    AspectRatio = 0,
    PixelsPerInch = 1,
    PixelsPerCentimeter = 2,
    PixelsPerMeter = 3,
}

/// <summary>
/// Values 0 through 17 are contiguous, with Unknown as the zero default.
/// </summary>
internal enum ShapeFormula : int
{
    Unknown = 0,
    MultiplyDivide = 1,
    AddSubtract = 2,
    AddDivide = 3,
    IfElse = 4,
    AbsoluteValue = 5,
    ArcTan = 6,
    CosineArcTan = 7,
    Cosine = 8,
    MaximumValue = 9,
    MinimumValue = 10,
    Modulo = 11,
    PinTo = 12,
    SineArcTan = 13,
    Sine = 14,
    SquareRoot = 15,
    Tangent = 16,
    LiteralValue = 17,
}

internal interface IToggleable
{
    bool IsActive();
}

/// <summary>
/// Defines internal enums and interfaces that act as named value sets and member contracts; none of
/// them holds state or has a method body, so each one's behaviour comes from whatever code
/// implements or switches on it. Several enums use distinct powers of two so their values can be
/// combined with bitwise OR, and two of them carry FlagsAttribute so ToString prints combined
/// names. Other enums attach text to members through XEnum or ValueLabel attributes. Some enums
/// give two names the same number, and some have no member for zero, so default values and casts
/// from raw numbers need care.
/// </summary>
internal enum AlphaDataMode : int
{
    UnspecifiedData = 0,
    AssociatedAlphaData = 1,
    UnassociatedAlphaData = 2,
}

/// <summary>
/// Each member is a distinct power of two, so any subset packs into one int: StartCap | EndCap |
/// Join = 2 + 4 + 8 = 14, and (value &amp; Join) != 0 tests one bit. FlagsAttribute makes 14 print
/// as "StartCap, EndCap, Join".
/// </summary>
[System.FlagsAttribute()]
internal enum PenPropertyFlags : int
{
    Transform = 1,
    StartCap = 2,
    EndCap = 4,
    Join = 8,
    MiterLimit = 16,
    LineStyle = 32,
    DashedLineCap = 64,
    DashedLineOffset = 128,
    DashedLine = 256,
    NonCenter = 512,
    CompoundLine = 1024,
    CustomStartCap = 2048,
    CustomEndCap = 4096,
}

/// <summary>
/// Only Unknown carries a ValueLabel, with a null label and false. As the zero member, Unknown is
/// also what default(ToggleMatchMode) yields.
/// </summary>
internal enum ToggleMatchMode : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    AllOn = 1,
    AnyOn = 2,
    AnyOff = 3,
    AllOff = 4,
}

/// <summary>
/// Null is 0, so a field of this type that was never assigned reads as Null.
/// </summary>
internal enum PdfObjectType : int
{
    Null = 0,
    Boolean = 1,
    Number = 2,
    Name = 3,
    String = 4,
    Array = 5,
    Dictionary = 6,
    Stream = 7,
    IndirectObject = 8,
}

internal enum PageLayout2 : int
{
    SinglePage = 0,
    OneColumn = 1,
    TwoColumnLeft = 2,
    TwoColumnRight = 3,
    TwoPageLeft = 4,
    TwoPageRight = 5,
}

/// <summary>
/// Backed by byte, and the members are not contiguous (0, 1, 2, 33, 34). Casting a byte such as 3
/// therefore gives an unnamed value, for which Enum.IsDefined returns false.
/// </summary>
internal enum UnderlineStyle2 : byte
{
    None = 0,
    Single = 1,
    Double = 2,
    SingleAccounting = 33,
    DoubleAccounting = 34,
}

/// <summary>
/// The values 3 and 4 have no member, so a cast from either yields an unnamed HyperlinkTargetType.
/// </summary>
internal enum HyperlinkTargetType : int
{
    NotSet = 0,
    Link = 1,
    File = 2,
    Presentation = 5,
}

/// <summary>
/// Every member returns short. In C#, adding or subtracting two shorts gives an int, so a result
/// must be cast back to store it as short.
/// </summary>
internal interface IShortMetrics
{
    short ColumnWidth();

    short RowHeight();

    short LeftInset();

    short TopInset();

    short RightInset();

    short BottomInset();
}

internal enum TextAlignment : int
{
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
}

internal interface ITextWriter
{
    void WriteCell(int row, int column, string text);

    void WriteLabel(int index, string text);

    void Finish();
}

internal interface IFlaggable
{
    bool IsFlagged();
}

internal enum DefinedState : byte
{
    Defined = 0,
    Undefined = 1,
    Invalid = 2,
}

/// <summary>
/// Extends IDisposable, so whoever holds an accessor must dispose it when done, for example with
/// using. Length is read and set as long.
/// </summary>
internal interface IStreamAccessor : System.IDisposable
{
    System.IO.Stream GetBaseStream();

    long GetLength();

    void SetLength(long length);

    int ReadInt32();

    int ReadInt16();

    byte ReadByte();

    void WriteByte(byte value);
}

internal enum SectionBreakType : int
{
    None = 0,
    Continuous = 1,
    NewPage = 2,
    NewSection = 3,
}

/// <summary>
/// Numbering starts at 1, so default(FillMode2) is 0, which names no member.
/// </summary>
internal enum FillMode2 : uint
{
    ALTERNATE = 1u,
    WINDING = 2u,
}

internal interface ITransformable
{
    bool FlipHorizontal
    {
        get;
        set;
    }

    bool FlipVertical
    {
        get;
        set;
    }

    double Rotation
    {
        get;
        set;
    }
}

internal enum FontType : ushort
{
    Type1 = 0,
    Type2 = 1,
    Type3 = 2,
}

internal enum ScriptPosition2 : short
{
    None = 0,
    Super = 1,
    Sub = 2,
}

/// <summary>
/// GetOptionalInt returns Nullable&lt;int&gt;, so a missing value is null rather than a chosen
/// number.
/// </summary>
internal interface IValueSource2
{
    object GetValue();

    byte[] GetBytes();

    bool IsEmpty();

    int GetInt();

    double GetFirstDouble();

    double GetSecondDouble();

    bool HasFlagOne();

    bool HasFlagTwo();

    int GetIndexOne();

    int GetIndexTwo();

    int GetIndexThree();

    System.Nullable<int> GetOptionalInt();
}

/// <summary>
/// The members are distinct bits but the enum has no FlagsAttribute: SignaturesExist | AppendOnly =
/// 3 has no name, and its ToString prints "3".
/// </summary>
internal enum DocumentUpdateFlags : int
{
    None = 0,
    SignaturesExist = 1,
    AppendOnly = 2,
}

internal enum CompressionMode3 : int
{
    Lossless = 0,
    Lossy = 1,
}

internal interface IBinaryContent
{
    void SetBytes(byte[] bytes);

    void SetFromStream(System.IO.Stream stream);

    /// <summary>
    /// Every class inherits a public ToString from object, which already satisfies this member
    /// unless the implementing class overrides it.
    /// </summary>
    string ToString();

    void AppendBytes(byte[] bytes);
}

internal enum ResamplingMode : int
{
    Global = 0,
    AdaptiveTileInterpolation = 1,
    AdaptiveSlidingWindow = 2,
}

internal interface IIndexRange
{
    int FirstIndex();

    int LastIndex();
}

internal interface IStreamOpener
{
    System.IO.Stream OpenRead(string path);

    System.IO.Stream OpenWrite(string path);
}

internal interface IFormulaResolver
{
    void Resolve(BiffWriter writer, WorkbookFormat format);

    int ResolveIndex(WorkbookFormat format);
}

internal enum ByteOrder : int
{
    BigEndian = 0,
    LittleEndian = 1,
}

internal enum RequirementLevel : int
{
    Never = 0,
    Can = 1,
    Must = 2,
}

internal enum GradientType2 : int
{
    LinearAngle = 0,
    Path = 1,
    LinearVector = 2,
    Radial = 3,
}

/// <summary>
/// Each member carries the text token in its XEnum attribute. Most tokens are the member name in
/// camel case, but Single maps to "sng", Double to "dbl" and WavyDouble to "wavyDbl".
/// </summary>
internal enum UnderlineType : int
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

/// <summary>
/// Both members return delegates over double, so a caller can fetch each one once and then evaluate
/// it at as many points as it needs.
/// </summary>
internal interface IFunctionProvider
{
    System.Func<double, double> GetFunction();

    System.Func<double, double> GetDerivativeFunction();
}

internal enum PngFilterType : int
{
    None = 0,
    Sub = 1,
    Up = 2,
    Average = 3,
    Paeth = 4,
}

/// <summary>
/// Follows the Try pattern: the bool reports whether an entry was found. C# requires each
/// implementation to assign the out parameter on every path, including those returning false.
/// </summary>
internal interface IEntryLocator
{
    bool TryGetEntry(string text, int index, out LineBreakClass entry);
}

/// <summary>
/// Declares exactly sixteen numbered slots, each with one int read method and one int write method.
/// The interface gives a slot no meaning, so each implementation decides what a slot number maps
/// to.
/// </summary>
internal interface IIntegerProperties
{
    int ReadSlot01();

    void WriteSlot01(int value);

    int ReadSlot02();

    void WriteSlot02(int value);

    int ReadSlot03();

    void WriteSlot03(int value);

    int ReadSlot04();

    void WriteSlot04(int value);

    int ReadSlot05();

    void WriteSlot05(int value);

    int ReadSlot06();

    void WriteSlot06(int value);

    int ReadSlot07();

    void WriteSlot07(int value);

    int ReadSlot08();

    void WriteSlot08(int value);

    int ReadSlot09();

    void WriteSlot09(int value);

    int ReadSlot10();

    void WriteSlot10(int value);

    int ReadSlot11();

    void WriteSlot11(int value);

    int ReadSlot12();

    void WriteSlot12(int value);

    int ReadSlot13();

    void WriteSlot13(int value);

    int ReadSlot14();

    void WriteSlot14(int value);

    int ReadSlot15();

    void WriteSlot15(int value);

    int ReadSlot16();

    void WriteSlot16(int value);
}

internal enum VerticalAlignment5 : int
{
    Bottom = 0,
    Middle = 1,
    Top = 2,
}

internal enum ContourState : int
{
    Open = 0,
    Closed = 1,
    Mixed = 2,
}

internal enum IccProfileClass : uint
{
    InputDevice = 1935896178u,
    DisplayDevice = 1835955314u,
    OutputDevice = 1886549106u,
    DeviceLink = 1818848875u,
    ColorSpace = 1936744803u,
    Abstract = 1633842036u,
    NamedColor = 1852662636u,
}

internal enum LengthUnit2 : int
{
    Auto = 0,
    Point = 1,
    Percent = 2,
}

internal enum InterpolationMode : int
{
    Unknown = 0,
    Bicubic = 1,
    Bilinear = 2,
}

/// <summary>
/// Offers the part's content three ways: as a byte array, as a general Stream, or as a
/// MemoryStream. ContentType is read-only through this interface.
/// </summary>
internal interface IPackagePart
{
    string ContentType
    {
        get;
    }

    byte[] GetBytes();

    System.IO.Stream Open();

    System.IO.MemoryStream GetMemoryStream();
}

internal enum ColorBlindnessType : int
{
    Achromatomaly = 0,
    Achromatopsia = 1,
    Deuteranomaly = 2,
    Deuteranopia = 3,
    Protanomaly = 4,
    Protanopia = 5,
    Tritanomaly = 6,
    Tritanopia = 7,
}

internal enum FontDataKind : int
{
    None = 0,
    Names = 1,
    Metrics = 2,
    Kern = 3,
}

internal enum MetafileSignature : uint
{
    ENHMETA_SIGNATURE = 1179469088u,
    EPS_SIGNATURE = 1179865157u,
}

/// <summary>
/// BoldItalicSimulation = 3 is exactly BoldSimulation | ItalicSimulation. OR-ing the two single
/// flags yields the named member, and ToString prints "BoldItalicSimulation" rather than two names.
/// </summary>
[System.FlagsAttribute()]
internal enum FontStyleSimulation : int
{
    None = 0,
    BoldSimulation = 1,
    ItalicSimulation = 2,
    BoldItalicSimulation = 3,
}

internal enum CoordinateSystem : int
{
    XY = 0,
    Polar = 1,
}

internal interface ISelfTransform
{
    ISelfTransform Transform();
}

internal enum LineCap3 : int
{
    Flat = 0,
    Round = 1,
    Square = 2,
}

/// <summary>
/// Each nonzero value is a power of two starting at 4, with no member for 1 or 2. The enum lacks
/// FlagsAttribute, so Print | CopyContent = 4 + 16 = 20 prints as "20".
/// </summary>
internal enum DocumentPermissions : int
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

internal interface IFieldSettings
{
    bool IsRequired();

    string GetLabel();

    string GetTooltip();

    int GetMaxLength();

    int GetTabIndex();

    bool IsReadOnly();

    double GetWidthRatio();

    double GetHeightRatio();
}

/// <summary>
/// The certificate and private key come back as object, so callers must cast them to the concrete
/// type they expect. Sign and VerifySignature name the algorithm as a string and pass extra
/// settings as an untyped object.
/// </summary>
internal interface ICertificateProvider
{
    object GetCertificate();

    object GetPrivateKey();

    System.Security.Cryptography.X509Certificates.X509KeyStorageFlags GetKeyStorageFlags();

    bool IsSigned();

    bool IsValid();

    bool IsExpired();

    bool IsTrusted();

    bool HasPrivateKey();

    byte[] Sign(byte[] data, string algorithm, object parameters);

    bool VerifySignature(byte[] data, byte[] signature, string algorithm, object parameters);
}

internal enum RegionCombineMode : int
{
    None = 0,
    Intersection = 1,
    Union = 2,
    Difference = 3,
    Xor = 4,
}

internal enum PageModeOnOpen : int
{
    UseNone = 0,
    UseOutlines = 1,
    UseThumbs = 2,
    FullScreen = 3,
    UseOC = 4,
    UseAttachments = 5,
}

/// <summary>
/// Transform reads from a ReadOnlySpan, so it cannot change the source, and writes into a span the
/// caller supplies. Spans are ref structs, so an implementation cannot keep either one in a field
/// beyond the call.
/// </summary>
internal interface IByteTransform
{
    byte ReadByte();

    void Transform(System.ReadOnlySpan<byte> source, System.Span<byte> destination);
}

/// <summary>
/// After the first three values, 16, 32, 64 and 128 are single bits. Those four can be combined
/// with OR, although the enum has no FlagsAttribute.
/// </summary>
internal enum ClipPrecision : int
{
    CLIP_DEFAULT_PRECIS = 0,
    CLIP_CHARACTER_PRECIS = 1,
    CLIP_STROKE_PRECIS = 2,
    CLIP_LH_ANGLES = 16,
    CLIP_TT_ALWAYS = 32,
    CLIP_DFA_DISABLE = 64,
    CLIP_EMBEDDED = 128,
}

internal enum Edge3 : int
{
    Bottom = 0,
    Left = 1,
    Right = 2,
    Top = 3,
    TopRight = 4,
}

/// <summary>
/// Members are declared out of numeric order, but the values are the distinct bits 1, 2, 4 and 8.
/// Sorting or iterating by value therefore puts LCS_GM_ABS_COLORIMETRIC last.
/// </summary>
internal enum GamutMappingIntent : int
{
    LCS_GM_ABS_COLORIMETRIC = 8,
    LCS_GM_BUSINESS = 1,
    LCS_GM_GRAPHICS = 2,
    LCS_GM_IMAGES = 4,
}

internal enum PixelFormat4 : int
{
    Undefined = 0,
    Indexed1bpp = 196865,
    Indexed4bpp = 197634,
    Indexed8bpp = 198659,
    GrayScale16bpp = 1052676,
    RGB55516bpp = 135173,
    RGB56516bpp = 135174,
    ARGB155516bpp = 397319,
    RGB24bpp = 137224,
    RGB32bpp = 139273,
    ARGB32bpp = 2498570,
    PARGB32bpp = 925707,
    RGB48bpp = 1060876,
    ARGB64bpp = 3424269,
    PARGB64bpp = 1720334,
}

internal enum RulerOrigin : int
{
    Line = 0,
    Margin = 1,
    Page = 2,
    Paragraph = 3,
    TopMargin = 4,
    BottomMargin = 5,
    InsideMargin = 6,
    OutsideMargin = 7,
}

internal enum TextUnitKind : int
{
    Characters = 0,
    EmbeddedObject = 1,
    EndOfLine = 2,
    EndOfParagraph = 3,
}

internal enum ColorChannel : int
{
    R = 0,
    G = 1,
    B = 2,
    A = 3,
}

/// <summary>
/// Subscription is exposed as an add and remove method pair rather than an event. As a result, any
/// holder of the interface can also call RaiseChanged.
/// </summary>
internal interface ICollectionChangeNotifier
{
    void AddChangeHandler(System.ComponentModel.CollectionChangeEventHandler handler);

    void RemoveChangeHandler(System.ComponentModel.CollectionChangeEventHandler handler);

    void RaiseChanged(System.ComponentModel.CollectionChangeEventArgs e);
}

internal enum FormFieldType : int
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

/// <summary>
/// Each value equals its angle in degrees, so a cast to int gives the angle directly:
/// (int)RotationAngle.Rotate270 is 270.
/// </summary>
internal enum RotationAngle : int
{
    None = 0,
    Rotate90 = 90,
    Rotate180 = 180,
    Rotate270 = 270,
}

internal enum AnchorPosition : int
{
    Center = 0,
    Top = 1,
    Bottom = 2,
    Left = 3,
    Right = 4,
    TopLeft = 5,
    TopRight = 6,
    BottomRight = 7,
    BottomLeft = 8,
}

internal enum Corner : int
{
    BottomLeft = 0,
    BottomRight = 1,
    TopLeft = 2,
    TopRight = 3,
}

internal enum LinkTargetKind : int
{
    Unknown = 0,
    Url = 1,
    Document = 2,
    Email = 3,
    File = 4,
}

internal enum PivotAggregateFunction : int
{
    Average = 0,
    Blank = 1,
    Count = 2,
    CountA = 3,
    Data = 4,
    Default = 5,
    Grand = 6,
    Max = 7,
    Min = 8,
    Product = 9,
    StdDev = 10,
    StdDevP = 11,
    Sum = 12,
    Var = 13,
    VarP = 14,
}

internal interface IEnableable
{
    bool IsEnabled();
}

/// <summary>
/// Two pairs of names share one value: RotateNoneFlipXY and Rotate180FlipNone are both 2, and
/// Rotate90FlipXY and Rotate270FlipNone are both 7. Flipping on both axes equals a half turn, so
/// each pair describes the same result. Because the numbers match, a switch cannot have separate
/// cases for both names, and ToString returns only one of them.
/// </summary>
internal enum RotateFlipType : int
{
    RotateNoneFlipNone = 0,
    RotateNoneFlipX = 1,
    RotateNoneFlipXY = 2,
    Rotate180FlipNone = 2,
    RotateNoneFlipY = 3,
    Rotate90FlipX = 4,
    Rotate90FlipNone = 5,
    Rotate90FlipY = 6,
    Rotate90FlipXY = 7,
    Rotate270FlipNone = 7,
}

internal enum BinaryColor : int
{
    Red = 0,
    Black = 1,
}

/// <summary>
/// All = 15 = 1 | 2 | 4 | 8, and AllExceptDefaultBackground = 7 is All without
/// RenderDefaultBackground (15 &amp; ~8). The enum has no FlagsAttribute, so other combinations,
/// such as 3, print as numbers.
/// </summary>
internal enum RenderParts : int
{
    None = 0,
    RenderHeader = 1,
    RenderFooter = 2,
    RenderContent = 4,
    RenderDefaultBackground = 8,
    All = 15,
    AllExceptDefaultBackground = 7,
}

internal enum ComplexityLevel : int
{
    None = 0,
    Simple = 1,
    Complex = 2,
}

internal enum AlphaState : int
{
    None = 0,
    Associated = 1,
    Unassociated = 2,
}

internal enum RsaPaddingScheme : int
{
    Pkcs1 = 0,
    Pss = 1,
}

internal enum FormulaTokenType : int
{
    OperatorAddSub = 0,
    OperatorMulDiv = 1,
    OperatorPowMod = 2,
    OperatorCompare = 3,
    OperatorConcat = 4,
    GroupOpen = 5,
    GroupClose = 6,
    ArrayOpen = 7,
    ArrayClose = 8,
    MultiDimensionalArraySeparator = 9,
    ParameterSeparator = 10,
    Literal = 11,
    Identifier = 12,
    RangeOperator = 13,
    ExpressionEnd = 14,
}

internal enum FileAccessMode : int
{
    Read = 0,
    Write = 1,
}

/// <summary>
/// Numbering starts at 1, so 0 names no face. The plain faces carry no label, while each styled
/// face has a ValueLabel in "Face,Style" form, for example "Arial,BoldItalic" for 8.
/// </summary>
internal enum StandardFontFace : int
{
    TimesNewRoman = 1,
    [ValueLabel("TimesNewRoman,Bold", false)]
    TimesNewRomanBold = 2,
    [ValueLabel("TimesNewRoman,Italic", false)]
    TimesNewRomanItalic = 3,
    [ValueLabel("TimesNewRoman,BoldItalic", false)]
    TimesNewRomanBoldItalic = 4,
    Arial = 5,
    [ValueLabel("Arial,Bold", false)]
    ArialBold = 6,
    [ValueLabel("Arial,Italic", false)]
    ArialItalic = 7,
    [ValueLabel("Arial,BoldItalic", false)]
    ArialBoldItalic = 8,
    CourierNew = 9,
    [ValueLabel("CourierNew,Bold", false)]
    CourierNewBold = 10,
    [ValueLabel("CourierNew,Italic", false)]
    CourierNewItalic = 11,
    [ValueLabel("CourierNew,BoldItalic", false)]
    CourierNewBoldItalic = 12,
}

internal interface IStreamReader
{
    byte ReadByte();

    int ReadInt32();

    int ReadInto(System.Span<byte> buffer);
}

/// <summary>
/// The two overloads differ only in parameter type, so the argument chooses the direction: a string
/// gives back a short index, and a short gives back a string.
/// </summary>
internal interface IFormatLookup
{
    short GetFormat(string format);

    string GetFormat(short index);
}

internal enum ConditionalRuleType : byte
{
    None = 0,
    CellValueIs = 1,
    Formula = 2,
}

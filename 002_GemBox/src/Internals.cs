/*
 * Declares internal enumerations and interface contracts, with no method bodies and no stored
 * state. The enums fix numeric codes for graphics, font, image, metafile and layout settings.
 * Several pin an underlying type (byte, ushort or uint) and explicit values, so a raw number read
 * from a file or struct can be cast straight to the enum. Gaps in those values mean such a cast
 * can produce a value with no name. The interfaces only describe capabilities; what each call does
 * is decided by the types that implement them and the code that calls them.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using GemBox.Pdf.Objects;
using GemBox.Pdf;
using SkiaSharp;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Runtime.Intrinsics.X86;
using System.Runtime.Intrinsics;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Text;
using GemBox.Pdf.Content.Colors;
using HarfBuzzSharp;

/// <summary>
/// Values run from 0 to 32 with no gaps, so a SystemColor can index a 33-entry table directly.
/// default(SystemColor) is ActiveBorder.
/// </summary>
internal enum SystemColor {
    ActiveBorder = 0,
    ActiveCaption = 1,
    ActiveCaptionText = 2,
    AppWorkspace = 3,
    ButtonFace = 4,
    ButtonHighlight = 5,
    ButtonShadow = 6,
    Control = 7,
    ControlDark = 8,
    ControlDarkDark = 9,
    ControlLight = 10,
    ControlLightLight = 11,
    ControlText = 12,
    Desktop = 13,
    GradientActiveCaption = 14,
    GradientInactiveCaption = 15,
    GrayText = 16,
    Highlight = 17,
    HighlightText = 18,
    HotTrack = 19,
    InactiveBorder = 20,
    InactiveCaption = 21,
    InactiveCaptionText = 22,
    Info = 23,
    InfoText = 24,
    Menu = 25,
    MenuBar = 26,
    MenuHighlight = 27,
    MenuText = 28,
    ScrollBar = 29,
    Window = 30,
    WindowFrame = 31,
    WindowText = 32
}

/// <summary>
/// Each fixed-width reader returns one value of the type in its name. ReadIntOfSize takes the size
/// as an argument instead, so the caller picks the width at run time.
/// </summary>
internal interface IValueReader {
    int ReadInt32();
    byte ReadByte();
    byte ReadFlagByte();
    short ReadInt16();
    int ReadCount();
    int ReadPackedInt();
    long ReadInt64();
    long ReadTimestamp();
    float ReadSingle();
    double ReadDouble();
    int ReadIntOfSize(int size);
}

/// <summary>
/// Values are raw uint tag codes, not sequential numbers, so they suit a switch or dictionary, not
/// array indexing. Declaration order is not numeric order: PetiteCapitalsFromCapitals (1664249955)
/// is smaller than the CursivePositioning before it, and Jis2004 is smaller than Jis78Forms. Code
/// must not assume the members are sorted.
/// </summary>
internal enum OpenTypeFeature : uint {
    AccessAllAlternates = 1633774708,
    AboveBaseForms = 1633842790,
    AboveBaseMarkPositioning = 1633842797,
    AboveBaseSubstitutions = 1633842803,
    AlternativeFractions = 1634103907,
    Akhand = 1634429038,
    BelowBaseForms = 1651275622,
    BelowBaseMarkPositioning = 1651275629,
    BelowBaseSubstitutions = 1651275635,
    ContextualAlternates = 1667329140,
    CaseSensitiveForms = 1667330917,
    GlyphCompositionDecomposition = 1667460464,
    ConjunctFormAfterRo = 1667654002,
    ConjunctForms = 1667916660,
    ContextualLigatures = 1668049255,
    CenteredCjkPunctuation = 1668309876,
    CapitalSpacing = 1668313968,
    ContextualSwash = 1668511592,
    CursivePositioning = 1668641395,
    PetiteCapitalsFromCapitals = 1664249955,
    SmallCapitalsFromCapitals = 1664250723,
    Distances = 1684632436,
    DiscretionaryLigatures = 1684826471,
    Denominators = 1684959085,
    DotlessForms = 1685351539,
    ExpertForms = 1702391924,
    FinalGlyphOnLineAlternates = 1717660788,
    TerminalForm2 = 1718185522,
    TerminalForm3 = 1718185523,
    TerminalForms = 1718185569,
    FlattenedAscentForms = 1718378851,
    Fractions = 1718772067,
    FullWidths = 1719101796,
    HalfForms = 1751215206,
    HalantForms = 1751215214,
    AlternateHalfWidths = 1751215220,
    HistoricalForms = 1751741300,
    HorizontalKanaAlternates = 1751871073,
    HistoricalLigatures = 1751935335,
    Hangul = 1752065900,
    HojoKanjiForms = 1752132207,
    HalfWidths = 1752656228,
    InitialForms = 1768843636,
    IsolatedForms = 1769172844,
    Italics = 1769234796,
    JustificationAlternates = 1784769652,
    Jis78Forms = 1785739064,
    Jis83Forms = 1785739315,
    Jis90Forms = 1785739568,
    Jis2004 = 1785737268,
    Kerning = 1801810542,
    LeftBounds = 1818649188,
    Ligatures = 1818847073,
    LeadingJamoForms = 1818914159,
    LiningFigures = 1819178349,
    LocalizedForms = 1819239276,
    LeftToRightGlyphAlternates = 1819570785,
    LeftToRightMirroredForms = 1819570797,
    MarkPositioning = 1835102827,
    MedialForms2 = 1835361330,
    MedialForms = 1835361385,
    MathematicalGreek = 1835496043,
    MarkToMarkPositioning = 1835756907,
    Mset = 1836279156,
    AlternateAnnotationForms = 1851878516,
    NlcKanjiForms = 1852597099,
    NuktaForms = 1853188980,
    Numerators = 1853189490,
    OldstyleFigures = 1869509997,
    OpticalBounds = 1869636196,
    Ordinals = 1869767790,
    Ornaments = 1869770349,
    ProportionalAlternateWidths = 1885432948,
    PetiteCapitals = 1885561200,
    ProportionalKana = 1886088801,
    ProportionalFigures = 1886287213,
    PreBaseForms = 1886545254,
    PreBaseSubstitutions = 1886545267,
    PostBaseForms = 1886614630,
    PostBaseSubstitutions = 1886614643,
    ProportionalWidths = 1886873956,
    QuarterWidths = 1903651172,
    Randomize = 1918987876,
    RequiredContextualAlternates = 1919118452,
    RequiredLigatures = 1919707495,
    RakarForms = 1919644262,
    RephForm = 1919969382,
    RightBounds = 1920229988,
    RightToLeftAlternates = 1920232545,
    RightToLeftMirroredForms = 1920232557,
    RubyNotationForms = 1920295545,
    RequiredVariationAlternates = 1920365166,
    StylisticAlternates = 1935764596,
    ScientificInferiors = 1936289382,
    OpticalSize = 1936292453,
    SmallCapitals = 1936548720,
    SimplifiedForms = 1936552044,
    MathScriptStyleAlternates = 1936946297,
    StretchingGlyphDecomposition = 1937007464,
    Subscript = 1937072755,
    Superscript = 1937076339,
    Swash = 1937208168,
    Titling = 1953068140,
    TrailingJamoForms = 1953131887,
    TraditionalNameForms = 1953390957,
    TabularFigures = 1953396077,
    TraditionalForms = 1953653092,
    ThirdWidths = 1953982820,
    Unicase = 1970170211,
    AlternateVerticalMetrics = 1986096244,
    VattuVariants = 1986098293,
    VerticalAlternates = 1986359924,
    AlternateVerticalHalfMetrics = 1986552172,
    VowelJamoForms = 1986686319,
    VerticalKanaAlternates = 1986752097,
    VerticalKerning = 1986753134,
    ProportionalAlternateVerticalMetrics = 1987076460,
    VerticalAlternatesAndRotation = 1987212338,
    VerticalAlternatesForRotation = 1987212402,
    SlashedZero = 2053468783
}

/// <summary>
/// Operations that change a matrix take it by ref and write into the caller's variable. Queries
/// take it by in, a read-only reference, so the PdfMatrix struct is not passed by value.
/// </summary>
internal interface IPdfMatrixOps {
    double GetDeterminant(in GemBox.Pdf.Content.PdfMatrix matrix);
    bool TryInvert(ref GemBox.Pdf.Content.PdfMatrix matrix);
    void InvertTo(in GemBox.Pdf.Content.PdfMatrix matrix, ref GemBox.Pdf.Content.PdfMatrix result);
    void MultiplyBy(ref GemBox.Pdf.Content.PdfMatrix matrix, in GemBox.Pdf.Content.PdfMatrix other);
    void Translate(ref GemBox.Pdf.Content.PdfMatrix matrix, in GemBox.Pdf.Content.PdfPoint offset);
    void Scale(ref GemBox.Pdf.Content.PdfMatrix matrix, double factor);
    void Rotate(ref GemBox.Pdf.Content.PdfMatrix matrix, double angle);
    void TransformPointScaled(in GemBox.Pdf.Content.PdfMatrix matrix, double x, double y, ref double resultX, ref double resultY);
    GemBox.Pdf.Content.PdfPoint TransformPoint(in GemBox.Pdf.Content.PdfMatrix matrix, in GemBox.Pdf.Content.PdfPoint point);
    void TransformRect(in GemBox.Pdf.Content.PdfMatrix matrix, ref GemBox.Pdf.Content.PdfRect rect);
    /// <summary>
    /// The comparer decides when two doubles count as equal, so tolerance is the caller's choice.
    /// In the usual Try pattern, the bool result says whether the out value can be used.
    /// </summary>
    bool TryGetDifference(in GemBox.Pdf.Content.PdfMatrix first, in GemBox.Pdf.Content.PdfMatrix second, System.Collections.Generic.IEqualityComparer<double> comparer, out double difference);
    bool TryGetDistance(in GemBox.Pdf.Content.PdfMatrix first, in GemBox.Pdf.Content.PdfMatrix second, System.Collections.Generic.IEqualityComparer<double> comparer, out double distance);
    bool TryGetOffset(in GemBox.Pdf.Content.PdfMatrix first, in GemBox.Pdf.Content.PdfMatrix second, System.Collections.Generic.IEqualityComparer<double> comparer, out GemBox.Pdf.Content.PdfPoint offset);
    bool AreEqual(ref GemBox.Pdf.Content.PdfMatrix first, ref GemBox.Pdf.Content.PdfMatrix second, System.Collections.Generic.IEqualityComparer<double> comparer);
    bool AreEquivalent(ref GemBox.Pdf.Content.PdfMatrix first, ref GemBox.Pdf.Content.PdfMatrix second, System.Collections.Generic.IEqualityComparer<double> comparer);
    double GetScaleX(in GemBox.Pdf.Content.PdfMatrix matrix);
    double GetScaleY(in GemBox.Pdf.Content.PdfMatrix matrix);
    bool TryDecompose(ref GemBox.Pdf.Content.PdfMatrix matrix, out double angle, out GemBox.Pdf.Content.PdfPoint scale);
    bool TryDecomposeAffine(ref GemBox.Pdf.Content.PdfMatrix matrix, out double angle, out GemBox.Pdf.Content.PdfPoint scale);
    System.Numerics.Matrix3x2 ToMatrix3x2(in GemBox.Pdf.Content.PdfMatrix matrix, GemBox.Pdf.Content.PdfPoint origin);
    bool TryGetBounds(in GemBox.Pdf.Content.PdfMatrix matrix, out GemBox.Pdf.Content.PdfRect bounds);
}

internal interface IStringInfo {
    string GetName();
    string GetDescription();
    bool IsValid();
    bool IsEmpty();
}

/// <summary>
/// Values are hexadecimal: METAVERSION300 is 0x0300, which is 768 in decimal. Comparing a header
/// field against decimal 300 would never match.
/// </summary>
internal enum MetaVersion {
    METAVERSION100 = 0x0100,
    METAVERSION300 = 0x0300
}

internal enum ColorComponent {
    Luminance = 0,
    Saturation = 1,
    MaxChroma = 2
}

/// <summary>
/// An implementer must satisfy IFontTable and IGlyphMap2 as well as the substitution and feature
/// members declared here.
/// </summary>
internal interface IFontTableTransform : IFontTable, IGlyphMap2 {
    int GetSubstitute(int glyph);
    int GetAlternate(int glyph);
    PixelFormat4 ApplyFeature(int start, int length, int index, QuadTreeNode node, PixelFormat4 format);
    PixelFormat4 UndoFeature(int start, int length, int index, QuadTreeNode node, PixelFormat4 format);
}

internal interface IIndexRange : IImageSettings {
    int GetFirstIndex();
    int GetLastIndex();
}

internal interface IStringEncoder {
    int GetCodeUnitCount(int byteCount);
    int GetByteCount(System.ReadOnlySpan<char> chars);
    int EncodeTo(System.ReadOnlySpan<char> chars, byte[] buffer, int offset);
    string DecodeString(byte[] buffer, int offset, int count);
}

/// <summary>
/// GetPointer returns an untyped void*, so callers need an unsafe context and must cast it to T*
/// themselves. Because this is an IMemoryOwner&lt;T&gt;, whoever holds it owns the memory and is
/// responsible for calling Dispose.
/// </summary>
internal interface IPinnedBuffer<T> : System.Buffers.IMemoryOwner<T>, System.IDisposable where T : struct {
    unsafe void* GetPointer();
    int GetElementCount();
}

/// <summary>
/// Black is 0, so an uninitialised PaletteEntryKind reads as Black, not Transparent.
/// </summary>
internal enum PaletteEntryKind {
    Black = 0,
    Transparent = 1,
    FirstColorOfPalette = 2
}

internal interface IIndexMapper {
    int MapColorIndex(int index);
}

internal interface IResourceProvider {
    TextRunList GetDocumentStore();
    BidiRunCollection GetBidiRuns();
    GlyphRun4 GetSubEntry(int index);
    BidiRunResolver GetObjectAt(int index);
}

/// <summary>
/// None is 0, so a default UnderlineStyle2 means no underline.
/// </summary>
internal enum UnderlineStyle2 {
    None = 0,
    Single = 1,
    Words = 2,
    Dotted = 3,
    Dash = 4,
    DotDash = 5,
    DotDotDash = 6,
    Double = 7
}

/// <summary>
/// Member names and numbers match ShapeCombineMode one for one, so a cast between the two enums
/// keeps the same meaning.
/// </summary>
internal enum CombineMode {
    None = 0,
    Intersection = 1,
    Union = 2,
    Difference = 3,
    Xor = 4
}

/// <summary>
/// Values are not contiguous: nothing is named 0x24 or 0x27 to 0x29, and the codes jump to 0x100,
/// 0x200, 0x1000 and beyond. An arbitrary int cast to this enum may have no name; Enum.IsDefined
/// tells the two cases apart.
/// </summary>
internal enum GdiEscapeCode {
    NEWFRAME = 0x00000001,
    ABORTDOC = 0x00000002,
    NEXTBAND = 0x00000003,
    SET_COLORTABLE = 0x00000004,
    GET_COLORTABLE = 0x00000005,
    FLUSHOUT = 0x00000006,
    DRAFTMODE = 0x00000007,
    QUERY_ESCSUPPORT = 0x00000008,
    SET_ABORTPROC = 0x00000009,
    STARTDOC = 0x0000000A,
    ENDDOC = 0x0000000B,
    GET_PHYSPAGESIZE = 0x0000000C,
    GET_PRINTINGOFFSET = 0x0000000D,
    GET_SCALINGFACTOR = 0x0000000E,
    MFCOMMENT = 0x0000000F,
    SET_PENWIDTH = 0x00000010,
    SET_COPYCOUNT = 0x00000011,
    SET_PAPERSOURCE = 0x00000012,
    PASSTHROUGH = 0x00000013,
    GET_TECHNOLOGY = 0x00000014,
    SET_LINECAP = 0x00000015,
    SET_LINEJOIN = 0x00000016,
    SET_MITERLIMIT = 0x00000017,
    BANDINFO = 0x00000018,
    DRAWPATTERNRECT = 0x00000019,
    GET_VECTORPENSIZE = 0x0000001A,
    GET_VECTORBRUSHSIZE = 0x0000001B,
    ENABLEDUPLEX = 0x0000001C,
    GETSET_PAPERBINS = 0x0000001D,
    GETSET_PRINTORIENT = 0x0000001E,
    ENUM_PAPERBINS = 0x0000001F,
    SET_DIBSCALING = 0x00000020,
    EPS_PRINTING = 0x00000021,
    ENUM_PAPERMETRICS = 0x00000022,
    GETSET_PAPERMETRICS = 0x00000023,
    POSTSCRIPT_DATA = 0x00000025,
    POSTSCRIPT_IGNORE = 0x00000026,
    GET_DEVICEUNITS = 0x0000002A,
    GET_EXTENDED_TEXTMETRICS = 0x00000100,
    GET_PAIRKERNTABLE = 0x00000102,
    EXTTEXTOUT = 0x00000200,
    GET_FACENAME = 0x00000201,
    DOWNLOAD_FACE = 0x00000202,
    METAFILE_DRIVER = 0x00000801,
    QUERY_DIBSUPPORT = 0x00000C01,
    BEGIN_PATH = 0x00001000,
    CLIP_TO_PATH = 0x00001001,
    END_PATH = 0x00001002,
    POSTSCRIPT_IDENTIFY = 0x00001005,
    POSTSCRIPT_INJECTION = 0x00001006,
    CHECK_JPEGFORMAT = 0x00001007,
    CHECK_PNGFORMAT = 0x00001008,
    GET_PS_FEATURESETTING = 0x00001009,
    TS_QUERYVER = 0x0000100a,
    TS_RECORD = 0x0000100b,
    OPEN_CHANNEL = 0x00001010,
    DOWNLOAD_HEADER = 0x00001011,
    CLOSE_CHANNEL = 0x00001012,
    POSTSCRIPT_PASSTHROUGH = 0x00001013,
    ENCAPSULATED_POSTSCRIPT = 0x00001014,
    SPCLPASSTHROUGH2 = 0x000011D8
}

/// <summary>
/// No member has the value 1; Round is 2 and Triangle is 3.
/// </summary>
internal enum LineJoinType {
    Flat = 0,
    Round = 2,
    Triangle = 3
}

internal interface IObjectProvider {
    object GetValue();
    object GetOrCreateValue(bool create);
}

internal interface IPropertyBagSource {
    ImageCache GetPropertyBag();
}

internal interface ILineFormatSource : IItemCollection<GemBox.DrawingML.LineFormatData>, IEditable<GemBox.DrawingML.LineFormatData> {
    IFillFormatProvider GetFillFormat();
}

/// <summary>
/// Stored as a byte. Start, Line and Bezier have the same numbers as
/// System.Drawing.Drawing2D.PathPointType, and 2 is unnamed.
/// </summary>
internal enum PathSegmentType : byte {
    Start = 0,
    Line = 1,
    Bezier = 3
}

/// <summary>
/// Values 0 to 5 are the standard BMP compression codes and 11 to 13 are the CMYK variants. Values
/// 6 to 10 have no name here.
/// </summary>
internal enum BitmapCompression {
    BI_RGB = 0,
    BI_RLE8 = 1,
    BI_RLE4 = 2,
    BI_BITFIELDS = 3,
    BI_JPEG = 4,
    BI_PNG = 5,
    BI_CMYK = 11,
    BI_CMYKRLE8 = 12,
    BI_CMYKRLE4 = 13
}

/// <summary>
/// Numbers follow the OpenType name table's name IDs. IDs 3, 4, 14, 15, 18 and 20 are not listed,
/// so a name record with one of those IDs casts to an unnamed value.
/// </summary>
internal enum FontNameId {
    Copyright = 0,
    Win32FamilyName = 1,
    Win32FaceName = 2,
    VersionString = 5,
    PostScriptName = 6,
    Trademark = 7,
    ManufacturerName = 8,
    DesignerName = 9,
    Description = 10,
    VendorUrl = 11,
    DesignerUrl = 12,
    LicenseDescription = 13,
    FamilyName = 16,
    FaceName = 17,
    SampleText = 19,
    WWSFamilyName = 21,
    WWSFaceName = 22
}

internal interface IFlagProvider {
    bool IsSupported();
}

/// <summary>
/// Declared as uint so a 32-bit unsigned mode field can be cast without a sign change.
/// </summary>
internal enum FloodFillMode : uint {
    FLOODFILLBORDER = 0,
    FLOODFILLSURFACE = 1
}

internal enum TextOrientation {
    Upright = 0,
    Rotate = 1,
    TransformUpright = 2,
    TransformRotate = 3
}

/// <summary>
/// Encrypt and VerifySignature take the algorithm as a string plus an untyped state object. Which
/// names and state types are accepted is left entirely to each implementer.
/// </summary>
internal interface ICryptoProvider {
    object GetCertificate();
    object GetPrivateKey();
    System.Security.Cryptography.X509Certificates.X509KeyStorageFlags GetKeyStorageFlags();
    bool IsExportable();
    bool IsPersistent();
    bool IsMachineKeySet();
    bool IsUserKeySet();
    bool IsAccessible();
    byte[] Encrypt(byte[] data, string algorithm, object state);
    bool VerifySignature(byte[] data, byte[] signature, string algorithm, object state);
}

internal interface IDocumentProperties {
    bool IsDirty();
    string GetTitle();
    string GetAuthor();
    int GetPageCount();
    int GetWordCount();
    bool IsProtected();
    double GetWidth();
    double GetHeight();
}

/// <summary>
/// Pixels arrive as a writable Span&lt;Vector4&gt;, so an implementation can change them in the
/// caller's memory instead of returning a new buffer.
/// </summary>
internal interface IVectorTransform {
    void Transform(System.Span<System.Numerics.Vector4> pixels, IntPoint position);
}

internal interface IGeometryProcessor : IStrokeStyle {
    bool IsClosed();
    System.Collections.Generic.List<FloatingObject> GetSegments();
    PreciseRect Offset(in PreciseRect rect, double distance);
    bool TryIntersectStart(in PreciseRect rect, bool inclusive, out System.Nullable<double> position, out bool isInside, out PreciseRect result);
    bool TryIntersectEnd(in PreciseRect rect, bool inclusive, out System.Nullable<double> position, out bool isInside, out PreciseRect result);
}

internal enum EdgeRoutingPattern {
    None = 0,
    Pass = 1,
    Horizontal = 2,
    Vertical0 = 3,
    VerticalR1 = 4,
    VerticalR2 = 5,
    VerticalR3 = 6,
    VerticalL1 = 7,
    VerticalL2 = 8,
    VerticalL3 = 9,
    Extensions1D = 10,
    Extensions2D = 11
}

/// <summary>
/// Center is 0 and is the default. The four corners run clockwise from TopLeft (5) through TopRight
/// (6) and BottomRight (7) to BottomLeft (8).
/// </summary>
internal enum AnchorPosition {
    Center = 0,
    Top = 1,
    Bottom = 2,
    Left = 3,
    Right = 4,
    TopLeft = 5,
    TopRight = 6,
    BottomRight = 7,
    BottomLeft = 8
}

/// <summary>
/// Not bit-packed: Installable, PreviewAndPrint and Editable each start a block of four values.
/// Within a block, offset 0 is plain, +1 adds no subsetting, +2 adds bitmaps only and +3 adds both.
/// RestrictedLicense (4) stands alone between the first two blocks. Example: Editable is 9, so
/// EditableButWithBitmapsOnly is 9 + 2 = 11.
/// </summary>
internal enum FontEmbeddingPermission {
    Installable = 0,
    InstallableButNoSubsetting = 1,
    InstallableButWithBitmapsOnly = 2,
    InstallableButNoSubsettingAndWithBitmapsOnly = 3,
    RestrictedLicense = 4,
    PreviewAndPrint = 5,
    PreviewAndPrintButNoSubsetting = 6,
    PreviewAndPrintButWithBitmapsOnly = 7,
    PreviewAndPrintButNoSubsettingAndWithBitmapsOnly = 8,
    Editable = 9,
    EditableButNoSubsetting = 10,
    EditableButWithBitmapsOnly = 11,
    EditableButNoSubsettingAndWithBitmapsOnly = 12
}

/// <summary>
/// Compares two possibly different struct types, both passed as read-only references, so neither
/// value is passed by value.
/// </summary>
internal interface IStructComparer<T1, T2> where T1 : struct where T2 : struct {
    int Compare(in T1 x, in T2 y);
}

/// <summary>
/// Numbers match the GIF89a disposal-method field, which has 3 bits. Values 4 to 7 can appear in
/// data but have no name here.
/// </summary>
internal enum GifDisposalMethod {
    Unspecified = 0,
    NotDispose = 1,
    RestoreToBackground = 2,
    RestoreToPrevious = 3
}

/// <summary>
/// Each list item is one Memory&lt;T&gt; segment. GetTotalLength returns long, so the combined
/// length of all segments is not limited to int range even though each segment is.
/// </summary>
internal interface IMemoryList<T> : System.Collections.Generic.IReadOnlyList<System.Memory<T>>, System.Collections.Generic.IEnumerable<System.Memory<T>>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyCollection<System.Memory<T>> where T : struct {
    int GetSegmentCount();
    long GetTotalLength();
    bool IsContiguous();
    MemoryEnumerator<T> GetSequence();
}

internal interface ITokenParser {
    bool TryParseToken(string text, int position, out Token2 token);
}

/// <summary>
/// Stored as a byte. Defined is 0, so a zero-initialised field reads as Defined, not Undefined.
/// </summary>
internal enum DefinitionState : byte {
    Defined = 0,
    Undefined = 1,
    Invalid = 2
}

internal interface IResettable {
    void Reset();
}

internal interface IContentSource {
    string GetName();
    byte[] GetBytes();
    System.IO.Stream OpenStream();
    System.IO.MemoryStream OpenMemoryStream();
}

internal interface IByteBufferSource {
    ImageBuffer<byte> GetByteBuffer();
}

internal interface IOperationState {
    FormFieldCollection GetState();
    void SetState(FormFieldCollection state);
    string GetKey();
    bool HasState();
}

/// <summary>
/// HorizontalTopBottom is 0 and HorizontalBottomTop is 1; the vertical modes take the powers of two
/// 2, 4, 8 and 16. The type has no [Flags] attribute, and a default value means
/// HorizontalTopBottom.
/// </summary>
internal enum TextFlowDirection {
    HorizontalTopBottom = 0,
    HorizontalBottomTop = 1,
    VerticalLeftRight = 2,
    VerticalRightLeft = 4,
    VerticalMixedLeftRight = 8,
    VerticalMixedRightLeft = 16
}

/// <summary>
/// Bit values are combined: Device is 48 = DeviceIndependent (16) | DeviceDependent (32). All is 62
/// = 2 + 4 + 8 + 16 + 32, which sets Fill, Stroke, Text and both device bits but not Opacity (1). A
/// test for Opacity against All therefore comes out false.
/// </summary>
internal enum ApplyScope {
    None = 0,
    Opacity = 1,
    Fill = 2,
    Stroke = 4,
    Text = 8,
    DeviceIndependent = 16,
    DeviceDependent = 32,
    Device = 48,
    All = 62
}

internal enum ColorMode : byte {
    BlackAndWhite = 0,
    Grayscale = 1,
    Rgb = 2
}

/// <summary>
/// Numbers match the ICC rendering-intent codes, 0 to 3, and the type is uint like that profile
/// header field.
/// </summary>
internal enum RenderingIntent : uint {
    Perceptual = 0,
    MediaRelativeColorimetric = 1,
    Saturation = 2,
    AbsoluteColorimetric = 3
}

/// <summary>
/// The result is written into the output span the caller supplies; the delegate returns nothing.
/// The caller owns the output buffer and its size.
/// </summary>
internal delegate void ArrayTransformCallback(System.ReadOnlySpan<double> input, System.Span<double> output);

internal interface IStyleSource {
    AffineMatrix GetLineStyle();
    System.Nullable<ColorValue2> GetOpacityValue();
    EncodingOptions GetFillStyle();
}

/// <summary>
/// Order differs from PointRelation: IsOn is 0 here, while OnEdge is 2 there. A numeric cast
/// between the two enums changes the meaning.
/// </summary>
internal enum ContainmentState {
    IsOn = 0,
    IsInside = 1,
    IsOutside = 2
}

/// <summary>
/// The only member is 3, so default(AnnotationKind), which is 0, has no name.
/// </summary>
internal enum AnnotationKind {
    [FieldName("FreeTextTypewriter", false)]
    TextComment = 3
}

/// <summary>
/// Using the last three members makes the compiler emit an obsolete warning with the message shown.
/// They still keep the values 9 to 11.
/// </summary>
internal enum MeasureUnit {
    Emu = 0,
    Twip = 1,
    Point = 2,
    Pixel = 3,
    Millimeter = 4,
    Pica = 5,
    Centimeter = 6,
    Inch = 7,
    DevicePixel = 8,
    [System.Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
    ZeroCharacterWidth256thPart = 9,
    [System.Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
    ZeroCharacterWidth = 10,
    [System.Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
    CharacterWidth = 11
}

internal interface INamedResource {
    string GetName();
    string GetDisplayName();
    System.Collections.Generic.IEnumerable<string> GetTags();
    System.Collections.Generic.IEnumerable<string> GetAliases();
}

internal interface IGraphicsBuilder {
    ImageCache GetRenderContext();
    System.Collections.Generic.IDictionary<object, object> GetProperties();
    ColorSpace3 GetColorSpace();
    IGraphicsBuilder CloneWithOptions(ContentOperator contentOperator, ProcessingOptions options);
    IGraphicsBuilder CloneWith(ContentOperator contentOperator);
}

internal enum TextWrapping3 {
    Inline = 0,
    BothSides = 1,
    Left = 2,
    Right = 3,
    Largest = 4,
    TopBottom = 5,
    None = 6,
    InFrontOfText = 7
}

internal interface IDrawingMetrics {
    int GetWidth();
    int GetHeight();
    int GetOffsetX();
    int GetOffsetY();
    int GetMarginLeft();
    int GetMarginRight();
    int GetMarginTop();
    int GetMarginBottom();
    int GetSpacing();
    int GetPadding();
    int GetStride();
    int GetCount();
    int GetValueAt(int index);
    int GetPositionAt(int index);
    int SetRange(int start, int end);
    int GetRange(int start, int end);
    int ResolveIndex(int index);
    int GetOffsetFor(int index);
    int GetMappedIndex(int index);
    void SetValueAt(int index, int value);
    void ClearValues();
    CoordinatePair Transform(CoordinatePair point);
    int GetScaled(int value);
    int GetUnscaled(int value);
    CoordinatePair TransformBack(CoordinatePair point);
    int GetDefault();
}

internal interface IColorConverter {
    ColorSpace3 GetColorSpace();
    IntPoint ConvertColor(IntPoint color);
}

internal interface IPatternFactory {
    MeshElement CreateElement(bool isShading, FunctionEvaluator function, GemBox.Pdf.Content.Colors.PdfColorSpace colorSpace, object state);
}

/// <summary>
/// Stored as ushort, the width of the type field in a TIFF directory entry. Under TIFF 6.0, Byte
/// and Ascii take 1 byte per value, Short 2, Long 4, and Rational 8 (two 32-bit integers). Zero is
/// not a valid type and has no name.
/// </summary>
internal enum TiffFieldType : ushort {
    Byte = 1,
    Ascii = 2,
    Short = 3,
    Long = 4,
    Rational = 5,
    SByte = 6,
    Undefined = 7,
    SShort = 8,
    SLong = 9,
    SRational = 10,
    Float = 11,
    Double = 12
}

internal interface ISourceResolver {
    ColorFormat2 GetSourceFor(NamedColor color);
    ColorFormat2 GetDefaultSource();
}

internal interface ITextMeasurer {
    int TryGetIndex(FontFaceBase face, out int index);
    double MeasureWidth(TextFont font, int start, int length, out double height);
}

internal interface IDrawableElement : IPathBuilder {
    void Apply(ColorSource source);
}

/// <summary>
/// Unknown (0) is the default and is separate from None (1), so an unset value is not the same as
/// an explicit "no line end".
/// </summary>
internal enum LineEndStyle {
    [FieldName(null, false)]
    Unknown = 0,
    None = 1,
    [FieldName("OpenArrow", false)]
    Open = 2,
    [FieldName("ClosedArrow", false)]
    Closed = 3,
    [FieldName("ROpenArrow", false)]
    OpenReverse = 4,
    [FieldName("RClosedArrow", false)]
    ClosedReverse = 5,
    Butt = 6,
    Diamond = 7,
    [FieldName("Circle", false)]
    Round = 8,
    Square = 9,
    Slash = 10
}

/// <summary>
/// Inherits IDrawingMetrics, so an implementer must also provide every metric, range and transform
/// member declared there.
/// </summary>
internal interface IMutableTableFormat : IFormatContainer, IDrawingMetrics {
    int GetAdjustedValue(int index);
    int GetCombinedValue(int first, int second);
    CodingParameters SetItem(int index, CodingParameters item);
    CodingParameters InsertItem(int index, CodingParameters item);
}

/// <summary>
/// Inside is 0, so a default PointRelation reads as Inside.
/// </summary>
internal enum PointRelation {
    Inside = 0,
    Outside = 1,
    OnEdge = 2
}

internal enum GradientType {
    LinearAngle = 0,
    Path = 1,
    LinearVector = 2,
    Radial = 3
}

/// <summary>
/// Same numbers as CombineMode, member for member.
/// </summary>
internal enum ShapeCombineMode {
    None = 0,
    Intersection = 1,
    Union = 2,
    Difference = 3,
    Xor = 4
}

namespace GemBox.Pdf {

internal enum CfStringEncoding : uint {
    kCFStringEncodingUTF8 = 134217984u,
    kCFStringEncodingUTF16LE = 335544576u,
}

internal enum CfUrlPathStyle : long {
    kCFURLPOSIXPathStyle = 0L,
}

internal enum ErrorCode : int {
    InvalidNumberOfOperands = 0,
    InvalidOperandType = 1,
    InvalidOperation = 2,
    InvalidOperandValue = 3,
    MissingOperator = 4,
}

internal enum ContentFixMode : int {
    Fix = 0,
    ReportInvalid = 1,
    ThrowException = 2,
}

internal interface IPdfSaveOptionsSource {
    string GetOwnerPassword();
    string GetUserPassword();
    GemBox.Pdf.Security.PdfUserAccessPermissions GetPermissions();
    DocumentInfo GetEncryption();
    PdfALevel GetCompatibility();
    System.Nullable<GemBox.Pdf.PdfVersion> GetVersion();
}

internal enum CrossRefFlags : int {
    None = 0,
    SignaturesExist = 1,
    AppendOnly = 2,
}

internal interface IRestrictable {
    bool IsRestricted();
}

internal enum FillStyle : int {
    None = 0,
    Horizontal = 1,
    Vertical = 2,
    Gradient = 3,
}

internal enum GlyphFlag : byte {
    None = 0,
    UnsafeToBreak = 1,
}

internal enum ColorUsageMode : int {
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
    DIB_PAL_INDICES = 2,
}

internal interface IEditable<T> where T : FormatDataOwner {
    T GetValue();
    void SetValue(T value);
}

internal enum AllocationFlags : int {
    None = 0,
    Clean = 1,
}

internal enum T4Options : uint {
    None = 0u,
    TwoDimensionalCoding = 1u,
    UncompressedMode = 2u,
    EolPadding = 4u,
}

internal interface IErrorReporter {
    void ReportAt(int line, int column, string message);
    void Report(int position, string message);
    void Flush();
}

internal enum IColorSpace : int {
    All = 0,
    First = 1,
}

internal enum FontStyle3 : int {
    Regular = 0,
    Bold = 1,
    Italic = 2,
    BoldItalic = 3,
}

internal enum JustificationMode : int {
    None = 0,
    InterWord = 1,
    InterCharacter = 2,
}

internal interface IJpegOptions {
    System.Nullable<ColorModel> GetCompression();
    int GetWidth();
    JpegLevel GetColorSpace();
    bool IsIndexed();
    int GetBitsPerComponent();
    int GetComponentCount();
    int GetHeight();
    QuantizationTable GetFilter();
    bool IsProgressive();
    int GetQuality();
}

internal enum ColorModel : int {
    Lossless = 0,
    Lossy = 1,
}

internal enum FillMode3 : int {
    ALTERNATE = 1,
    WINDING = 2,
}

internal enum TextDirection2 : int {
    LeftToRight = 0,
    RightToLeft = 1,
    Auto = 2,
}

internal enum CompatibilityLevel : int {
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

internal enum InterlaceMethod : byte {
    None = 0,
    Adam7 = 1,
}

internal enum EdgeKind : int {
    Down = 0,
    Up = 1,
    Corner = 2,
    CornerDummy = 3,
}

internal enum SplitSide : int {
    LeftOrTop = 0,
    RightOrBottom = 1,
    Both = 2,
}

internal enum ColorBlindnessType : int {
    Achromatomaly = 0,
    Achromatopsia = 1,
    Deuteranomaly = 2,
    Deuteranopia = 3,
    Protanomaly = 4,
    Protanopia = 5,
    Tritanomaly = 6,
    Tritanopia = 7,
}

internal enum PathComplexity : int {
    None = 0,
    Simple = 1,
    Complex = 2,
}

internal enum KeyType : uint {
    FormulaCurve = 1885434470u,
    SampledCurve = 1935764838u,
}

internal enum PaintMode : int {
    Fill = 0,
    Stroke = 1,
    FillStroke = 2,
    None = 3,
    FillClip = 4,
    StrokeClip = 5,
    FillStrokeClip = 6,
    Clip = 7,
}

internal enum FontEmbeddingFlags : int {
    None = 0,
    Embedded = 1,
    NotEmbedded = 0,
    NotIndependent = 2,
    Independent = 0,
}

internal interface IBinaryEntry {
    int GetSize();
    void Read(System.IO.BinaryReader reader);
    void Write(System.IO.BinaryWriter writer);
    string GetName();
}

internal interface ISearchableState {
    bool IsEnabled();
    IColorSpace GetScope();
    uint GetCount();
    void SetCount(uint count);
}

internal enum FontFamily3 : int {
    Unknown = 0,
    Serif = 1,
    SansSerif = 2,
    Monospace = 3,
    Cursive = 4,
    Fantasy = 5,
}

internal interface IGraphicsStateOwner {
    PathPaintMode GetPaintMode();
    GemBox.Pdf.Content.PdfFillRule GetFillRule();
    void SetFillRule(GemBox.Pdf.Content.PdfFillRule fillRule);
    GemBox.Pdf.Content.PdfFillRule GetClipFillRule();
    void SetClipFillRule(GemBox.Pdf.Content.PdfFillRule fillRule);
    GemBox.Pdf.Content.PdfLineCap GetLineCap();
    void ResetState();
}

internal enum CompoundLineType : int {
    [GemBox.Xml.XEnum("sng")]
    Single = 0,
    [GemBox.Xml.XEnum("dbl")]
    Double = 1,
    [GemBox.Xml.XEnum("thickThin")]
    ThickThin = 2,
    [GemBox.Xml.XEnum("thinThick")]
    ThinThick = 3,
    [GemBox.Xml.XEnum("tri")]
    Triple = 4,
}

internal enum BitDepth2 : byte {
    Bit1 = 1,
    Bit2 = 2,
    Bit4 = 4,
    Bit8 = 8,
    Bit16 = 16,
}

internal interface CrlLoader {
    byte[] ReadResource(string name);
}

[System.Flags]
internal enum FontStyle4 : int {
    None = 0,
    Horizontal = 1,
    Vertical = 2,
    Both = 3,
}

internal enum ImageFitMode : int {
    Crop = 0,
    Pad = 1,
    BoxPad = 2,
    Max = 3,
    Min = 4,
    Stretch = 5,
    Manual = 6,
}

internal enum SoundIconKind : int {
    [FieldName(null, false)]
    Unknown = 0,
    Ear = 1,
    [FieldName("Mic", false)]
    Microphone = 2,
    [FieldName("Speaker", false)]
    Sound = 3,
}

internal interface ManifestBase {
    bool IsEnabled();
    string GetName();
    string GetTitle();
    byte[] GetData(string name);
    void Write(System.Xml.XmlWriter writer);
}

internal enum AuthenticationResult : int {
    NotSet = 0,
    Invalid = 1,
    InvalidEncoding = 2,
    Correct = 3,
}

namespace External.Svg {

internal enum UnitRenderingType : int {
    Other = 0,
    Horizontal = 1,
    HorizontalOffset = 2,
    Vertical = 3,
    VerticalOffset = 4,
}

} // root.GemBox.Pdf.External.Svg

} // root.GemBox.Pdf

/*
 * Declares shared enumerations, interfaces, delegates and one struct that other parts of the
 * program name, with no logic of their own here. Many enums give explicit numbers, bit flags or
 * packed four-character codes, so those numbers matter whenever values are cast from raw integers,
 * combined or compared. The rest number their members from zero in declaration order, so
 * reordering them changes the stored integer of every later member. The interfaces and delegates
 * only fix signatures: reading, encoding, signing, visiting, formatting and blending contracts
 * whose behaviour lives in their implementers.
 */
using System;
using System.Diagnostics;

internal enum SectionBreakKind {
    BreakNextPage,
    BreakEvenPage,
    BreakOddPage,
    Continuous 
}

/// <summary>
/// Span&lt;T&gt; is a ref struct, so the callee can read and overwrite the Vector4 elements in
/// place but cannot keep the span beyond the call.
/// </summary>
internal delegate void SpanAction2(Span<System.Numerics.Vector4> values);

internal enum CapKind {
    Flat,
    Round,
    Square
}

/// <summary>
/// Extending IDisposable lets implementers be released with a using block. Position is exchanged as
/// a long, while GetLength and GetLastIndex return int.
/// </summary>
internal interface IStreamReader : IDisposable {
    System.IO.Stream GetBaseStream();
    long GetPosition();
    void SetPosition(long position);
    int GetLength();
    int GetLastIndex();
    int PeekByte();
    int ReadByte();
    void SetPeekedByte(int value);
}

internal enum CompressionMethod {
    None,
    RunLength
}

/// <summary>
/// The method shapes follow System.Text.Encoding. GetBytes writes into a caller-owned array
/// starting at byteIndex, so the caller sizes that array before the call, for which GetByteCount
/// gives the byte count of the same chars.
/// </summary>
internal interface EncodingKind2 {
    int GetMaxCharCount(int byteCount);
    int GetByteCount(ReadOnlySpan<char> chars);
    int GetBytes(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex);
    string GetString(byte[] bytes, int index, int count);
}

internal interface GeometryContour {
    bool IsSupported();
}

internal enum ImageFormat3 {
    Bmp,
    Gif,
    Jpeg,
    Png,
    Tiff,
    Wmp,
    Svg,
    Emf
}

/// <summary>
/// The byte underlying type keeps each value in one byte; the members are 0, 1 and 2.
/// </summary>
internal enum FontScript : byte {
    Default,
    EastAsia,
    ComplexScript
}

/// <summary>
/// Numbering starts at 1, so default(FillRule2) is 0, which matches no named member; an
/// uninitialised field of this type is neither ALTERNATE nor WINDING.
/// </summary>
internal enum FillRule2 : uint {
    ALTERNATE = 1,
    WINDING = 2
}

internal interface IStringDecoder {
    byte[] DecodeToBytes(string text);
}

internal enum QualityLevel {
    L,
    M,
    Q,
    H
}

/// <summary>
/// Unknown is 0, so a field of this type that was never assigned reads as Unknown rather than as a
/// real algorithm.
/// </summary>
internal enum HashAlgorithmKind {
    Unknown,
    SHA1,
    SHA256,
    SHA384,
    SHA512
}

/// <summary>
/// The first six members take 0 to 5 implicitly; BI_CMYK = 11 restarts the count, so BI_CMYKRLE8 is
/// 12 and BI_CMYKRLE4 is 13, and 6 to 10 have no name. A raw value cast into this enum can
/// therefore be unnamed, which Enum.IsDefined detects.
/// </summary>
internal enum BitmapCompression {
    BI_RGB,           
    BI_RLE8,          
    BI_RLE4,          
    BI_BITFIELDS,     
    BI_JPEG,          
    BI_PNG,           
    BI_CMYK = 11,     
    BI_CMYKRLE8,      
    BI_CMYKRLE4       
}

internal enum FillKind2 {
    Single,
    Double,
    Wavy,
    WavyDouble
}

/// <summary>
/// The only member is 0x00010000, so the default value 0 has no name here.
/// </summary>
internal enum MetaFormat : uint {
    META_FORMAT_ENHANCED = 0x00010000,
}

/// <summary>
/// Defined is 0 and so is the default, meaning a fresh value counts as Defined until set otherwise.
/// </summary>
internal enum ValidityState : byte {
    Defined,
    Undefined,
    Invalid
}

/// <summary>
/// Each member's value equals the number in its name, so casting to int gives that count directly,
/// e.g. (int)BitDepth4.Bit16 is 16. The default 0 has no name.
/// </summary>
internal enum BitDepth4 : byte {
    Bit1 = 1,
    Bit2 = 2,
    Bit4 = 4,
    Bit8 = 8,
    Bit16 = 16,
}

/// <summary>
/// Each member is a separate bit, so values can be OR-combined. Without a [Flags] attribute,
/// ToString on a combination such as 3 prints the number rather than the member names.
/// </summary>
internal enum LayoutFlags {
    LAYOUT_RTL = 0x00000001, 
    LAYOUT_BTT = 0x00000002, 
    LAYOUT_VBH = 0x00000004, 
    LAYOUT_BITMAPORIENTATIONPRESERVED = 0x00000008, 
}

internal enum MarkBoundary {
    Start,
    End,
    Point
}

/// <summary>
/// The IValueHolder constraint limits T to holder types; IFilter&lt;T&gt; below carries the same
/// constraint, so one T can satisfy both interfaces.
/// </summary>
internal interface IChangeTracker<T> where T : IValueHolder {
    void Visit(IDataSink<T> sink);
}

/// <summary>
/// None is 0 and DisableFormatting is a single bit, so a test for the option works by masking with
/// 0x01.
/// </summary>
internal enum WriteOptions {
    None = 0x00,
    DisableFormatting = 0x01
}

/// <summary>
/// EstimatedSignatureLength is a property known before Sign runs, while Sign reads its input from a
/// Stream and returns the signature bytes.
/// </summary>
internal interface IDigestSigner {
    string GetAlgorithmName();
    int EstimatedSignatureLength { get; }
    byte[] Sign(System.IO.Stream stream);
}

/// <summary>
/// Composite members are ORs of the single bits: EncryptContent is 1 | 2 = 3 and EncryptAll is 3 |
/// 4 | 8 = 15. A test such as (options &amp; EncryptStreams) != 0 is therefore true for
/// EncryptStreams, EncryptContent and EncryptAll alike.
/// </summary>
internal enum EncryptionOptions {
    None = 0,
    EncryptStrings = 1,
    EncryptStreams = 2,
    EncryptContent = EncryptStrings | EncryptStreams,
    EncryptEmbeddedFiles = 4,
    EncryptMetadata = 8,
    EncryptAll = EncryptContent | EncryptEmbeddedFiles | EncryptMetadata,
}

/// <summary>
/// Each value packs the four ASCII characters of the tag in its trailing comment, first character
/// in the highest byte. For example, Kerning is 0x6B 'k', 0x65 'e', 0x72 'r', 0x6E 'n', so the uint
/// is 0x6B65726E. A tag read as a big-endian 32-bit number therefore casts straight to the matching
/// member.
/// </summary>
internal enum OpenTypeFeature2 : uint {
    AccessAllAlternates                  = 0x61616C74, // 'aalt'
    AboveBaseForms                       = 0x61627666, // 'abvf'
    AboveBaseMarkPositioning             = 0x6162766D, // 'abvm'
    AboveBaseSubstitutions               = 0x61627673, // 'abvs'
    AlternativeFractions                 = 0x61667263, // 'afrc'
    Akhand                               = 0x616B686E, // 'akhn'
    BelowBaseForms                       = 0x626C7766, // 'blwf'
    BelowBaseMarkPositioning             = 0x626C776D, // 'blwm'
    BelowBaseSubstitutions               = 0x626C7773, // 'blws'
    ContextualAlternates                 = 0x63616C74, // 'calt'
    CaseSensitiveForms                   = 0x63617365, // 'case'
    GlyphCompositionDecomposition        = 0x63636D70, // 'ccmp'
    ConjunctFormAfterRo                  = 0x63666172, // 'cfar'
    ConjunctForms                        = 0x636A6374, // 'cjct'
    ContextualLigatures                  = 0x636C6967, // 'clig'
    CenteredCjkPunctuation               = 0x63706374, // 'cpct'
    CapitalSpacing                       = 0x63707370, // 'cpsp'
    ContextualSwash                      = 0x63737768, // 'cswh'
    CursivePositioning                   = 0x63757273, // 'curs'
    PetiteCapitalsFromCapitals           = 0x63327063, // 'c2pc'
    SmallCapitalsFromCapitals            = 0x63327363, // 'c2sc'
    Distances                            = 0x64697374, // 'dist'
    DiscretionaryLigatures               = 0x646C6967, // 'dlig'
    Denominators                         = 0x646E6F6D, // 'dnom'
    DotlessForms                         = 0x64746C73, // 'dtls'
    ExpertForms                          = 0x65787074, // 'expt'
    FinalGlyphOnLineAlternates           = 0x66616C74, // 'falt'
    TerminalForm2                        = 0x66696E32, // 'fin2'
    TerminalForm3                        = 0x66696E33, // 'fin3'
    TerminalForms                        = 0x66696E61, // 'fina'
    FlattenedAscentForms                 = 0x666C6163, // 'flac'
    Fractions                            = 0x66726163, // 'frac'
    FullWidths                           = 0x66776964, // 'fwid'
    HalfForms                            = 0x68616C66, // 'half'
    HalantForms                          = 0x68616C6E, // 'haln'
    AlternateHalfWidths                  = 0x68616C74, // 'halt'
    HistoricalForms                      = 0x68697374, // 'hist'
    HorizontalKanaAlternates             = 0x686B6E61, // 'hkna'
    HistoricalLigatures                  = 0x686C6967, // 'hlig'
    Hangul                               = 0x686E676C, // 'hngl'
    HojoKanjiForms                       = 0x686F6A6F, // 'hojo'
    HalfWidths                           = 0x68776964, // 'hwid'
    InitialForms                         = 0x696E6974, // 'init'
    IsolatedForms                        = 0x69736F6C, // 'isol'
    Italics                              = 0x6974616C, // 'ital'
    JustificationAlternates              = 0x6A616C74, // 'jalt'
    Jis78Forms                           = 0x6A703738, // 'jp78'
    Jis83Forms                           = 0x6A703833, // 'jp83'
    Jis90Forms                           = 0x6A703930, // 'jp90'
    Jis2004                              = 0x6A703034, // 'jp04'
    Kerning                              = 0x6B65726E, // 'kern'
    LeftBounds                           = 0x6C666264, // 'lfbd'
    Ligatures                            = 0x6C696761, // 'liga'
    LeadingJamoForms                     = 0x6C6A6D6F, // 'ljmo'
    LiningFigures                        = 0x6C6E756D, // 'lnum'
    LocalizedForms                       = 0x6C6F636C, // 'locl'
    LeftToRightGlyphAlternates           = 0x6C747261, // 'ltra'
    LeftToRightMirroredForms             = 0x6C74726D, // 'ltrm'
    MarkPositioning                      = 0x6D61726B, // 'mark'
    MedialForms2                         = 0x6D656432, // 'med2'
    MedialForms                          = 0x6D656469, // 'medi'
    MathematicalGreek                    = 0x6D67726B, // 'mgrk'
    MarkToMarkPositioning                = 0x6D6B6D6B, // 'mkmk'
    Mset                                 = 0x6D736574, // 'mset'
    AlternateAnnotationForms             = 0x6E616C74, // 'nalt'
    NlcKanjiForms                        = 0x6E6C636B, // 'nlck'
    NuktaForms                           = 0x6E756B74, // 'nukt'
    Numerators                           = 0x6E756D72, // 'numr'
    OldstyleFigures                      = 0x6F6E756D, // 'onum'
    OpticalBounds                        = 0x6F706264, // 'opbd'
    Ordinals                             = 0x6F72646E, // 'ordn'
    Ornaments                            = 0x6F726E6D, // 'ornm'
    ProportionalAlternateWidths          = 0x70616C74, // 'palt'
    PetiteCapitals                       = 0x70636170, // 'pcap'
    ProportionalKana                     = 0x706B6E61, // 'pkna'
    ProportionalFigures                  = 0x706E756D, // 'pnum'
    PreBaseForms                         = 0x70726566, // 'pref'
    PreBaseSubstitutions                 = 0x70726573, // 'pres'
    PostBaseForms                        = 0x70737466, // 'pstf'
    PostBaseSubstitutions                = 0x70737473, // 'psts'
    ProportionalWidths                   = 0x70776964, // 'pwid'
    QuarterWidths                        = 0x71776964, // 'qwid'
    Randomize                            = 0x72616E64, // 'rand'
    RequiredContextualAlternates         = 0x72636C74, // 'rclt'
    RequiredLigatures                    = 0x726C6967, // 'rlig'
    RakarForms                           = 0x726B7266, // 'rkrf'
    RephForm                             = 0x72706866, // 'rphf'
    RightBounds                          = 0x72746264, // 'rtbd'
    RightToLeftAlternates                = 0x72746C61, // 'rtla'
    RightToLeftMirroredForms             = 0x72746C6D, // 'rtlm'
    RubyNotationForms                    = 0x72756279, // 'ruby'
    RequiredVariationAlternates          = 0x7276726E, // 'rvrn'
    StylisticAlternates                  = 0x73616C74, // 'salt'
    ScientificInferiors                  = 0x73696E66, // 'sinf'
    OpticalSize                          = 0x73697A65, // 'size'
    SmallCapitals                        = 0x736D6370, // 'smcp'
    SimplifiedForms                      = 0x736D706C, // 'smpl'
    MathScriptStyleAlternates            = 0x73737479, // 'ssty'
    StretchingGlyphDecomposition         = 0x73746368, // 'stch'
    Subscript                            = 0x73756273, // 'subs'
    Superscript                          = 0x73757073, // 'sups'
    Swash                                = 0x73777368, // 'swsh'
    Titling                              = 0x7469746C, // 'titl'
    TrailingJamoForms                    = 0x746A6D6F, // 'tjmo'
    TraditionalNameForms                 = 0x746E616D, // 'tnam'
    TabularFigures                       = 0x746E756D, // 'tnum'
    TraditionalForms                     = 0x74726164, // 'trad'
    ThirdWidths                          = 0x74776964, // 'twid'
    Unicase                              = 0x756E6963, // 'unic'
    AlternateVerticalMetrics             = 0x76616C74, // 'valt'
    VattuVariants                        = 0x76617475, // 'vatu'
    VerticalAlternates                   = 0x76657274, // 'vert'
    AlternateVerticalHalfMetrics         = 0x7668616C, // 'vhal'
    VowelJamoForms                       = 0x766A6D6F, // 'vjmo'
    VerticalKanaAlternates               = 0x766B6E61, // 'vkna'
    VerticalKerning                      = 0x766B726E, // 'vkrn'
    ProportionalAlternateVerticalMetrics = 0x7670616C, // 'vpal'
    VerticalAlternatesAndRotation        = 0x76727432, // 'vrt2'
    VerticalAlternatesForRotation        = 0x76727472, // 'vrtr'

    /// <summary>
    /// Follows the same packing: 0x7A, 0x65, 0x72, 0x6F are 'z', 'e', 'r', 'o'.
    /// </summary>
    SlashedZero                          = 0x7A65726F, // 'zero'
};

/// <summary>
/// Both is 1 | 2 = 3. Because None is 0, HasFlag(Alignment.None) is true for every value, so a test
/// for "no alignment" compares with == None instead.
/// </summary>
[Flags()]
internal enum Alignment {
    None = 0,
    Horizontal = 1,
    Vertical = 2,
    Both = Horizontal | Vertical,
}

/// <summary>
/// The three non-zero members are distinct bits, so they can be combined, e.g. ReadToMemory |
/// CacheDecoded is 6. The enum has no [Flags] attribute, so ToString on that 6 prints the number.
/// </summary>
internal enum StreamOptions {
    None = 0,
    Default = 1,
    ReadToMemory = 2,
    CacheDecoded = 4,
}

/// <summary>
/// The uint underlying type lets a raw 32-bit record type cast directly to this enum. The values
/// skip numbers such as 0x10 and 0x15, so a cast of an unlisted code produces an unnamed value
/// rather than an error.
/// </summary>
internal enum EmfRecordType : uint {
    EMR_HEADER                         = 0x00000001, 
    EMR_POLYBEZIER                     = 0x00000002, 
    EMR_POLYGON                        = 0x00000003, 
    EMR_POLYLINE                       = 0x00000004, 
    EMR_POLYBEZIERTO                   = 0x00000005, 
    EMR_POLYLINETO                     = 0x00000006, 
    EMR_POLYPOLYLINE                   = 0x00000007, 
    EMR_POLYPOLYGON                    = 0x00000008, 
    EMR_SETWINDOWEXTEX                 = 0x00000009, 
    EMR_SETWINDOWORGEX                 = 0x0000000A, 
    EMR_SETVIEWPORTEXTEX               = 0x0000000B, 
    EMR_SETVIEWPORTORGEX               = 0x0000000C, 
    EMR_SETBRUSHORGEX                  = 0x0000000D, 
    EMR_EOF                            = 0x0000000E, 
    EMR_SETPIXELV                      = 0x0000000F, 
    EMR_SETMAPMODE                     = 0x00000011, 
    EMR_SETBKMODE                      = 0x00000012, 
    EMR_SETPOLYFILLMODE                = 0x00000013, 
    EMR_SETROP2                        = 0x00000014, 
    EMR_SETTEXTALIGN                   = 0x00000016, 
    EMR_SETTEXTCOLOR                   = 0x00000018, 
    EMR_SETBKCOLOR                     = 0x00000019, 
    EMR_OFFSETCLIPRGN                  = 0x0000001A, 
    EMR_MOVETOEX                       = 0x0000001B, 
    EMR_EXCLUDECLIPRECT                = 0x0000001D, 
    EMR_INTERSECTCLIPRECT              = 0x0000001E, 
    EMR_SAVEDC                         = 0x00000021, 
    EMR_RESTOREDC                      = 0x00000022, 
    EMR_SETWORLDTRANSFORM              = 0x00000023, 
    EMR_MODIFYWORLDTRANSFORM           = 0x00000024, 
    EMR_SELECTOBJECT                   = 0x00000025, 
    EMR_CREATEPEN                      = 0x00000026, 
    EMR_CREATEBRUSHINDIRECT            = 0x00000027, 
    EMR_DELETEOBJECT                   = 0x00000028, 
    EMR_ANGLEARC                       = 0x00000029, 
    EMR_ELLIPSE                        = 0x0000002A, 
    EMR_RECTANGLE                      = 0x0000002B, 
    EMR_ROUNDRECT                      = 0x0000002C, 
    EMR_ARC                            = 0x0000002D, 
    EMR_CHORD                          = 0x0000002E, 
    EMR_PIE                            = 0x0000002F, 
    EMR_EXTFLOODFILL                   = 0x00000035, 
    EMR_LINETO                         = 0x00000036, 
    EMR_ARCTO                          = 0x00000037, 
    EMR_POLYDRAW                       = 0x00000038, 
    EMR_BEGINPATH                      = 0x0000003B, 
    EMR_ENDPATH                        = 0x0000003C, 
    EMR_CLOSEFIGURE                    = 0x0000003D, 
    EMR_FILLPATH                       = 0x0000003E, 
    EMR_STROKEANDFILLPATH              = 0x0000003F, 
    EMR_STROKEPATH                     = 0x00000040, 
    EMR_FLATTENPATH                    = 0x00000041, 
    EMR_WIDENPATH                      = 0x00000042, 
    EMR_SELECTCLIPPATH                 = 0x00000043, 
    EMR_ABORTPATH                      = 0x00000044, 
    EMR_COMMENT                        = 0x00000046, 
    EMR_FILLRGN                        = 0x00000047, 
    EMR_FRAMERGN                       = 0x00000048, 
    EMR_PAINTRGN                       = 0x0000004A, 
    EMR_EXTSELECTCLIPRGN               = 0x0000004B, 
    EMR_BITBLT                         = 0x0000004C, 
    EMR_STRETCHDIBITS                  = 0x00000051, 
    EMR_EXTCREATEFONTINDIRECTW         = 0x00000052, 
    EMR_EXTTEXTOUTA                    = 0x00000053, 
    EMR_EXTTEXTOUTW                    = 0x00000054, 
    EMR_POLYBEZIER16                   = 0x00000055, 
    EMR_POLYGON16                      = 0x00000056, 
    EMR_POLYLINE16                     = 0x00000057, 
    EMR_POLYBEZIERTO16                 = 0x00000058, 
    EMR_POLYLINETO16                   = 0x00000059, 
    EMR_POLYPOLYLINE16                 = 0x0000005A, 
    EMR_POLYPOLYGON16                  = 0x0000005B, 
    EMR_POLYDRAW16                     = 0x0000005C, 
    EMR_EXTCREATEPEN                   = 0x0000005F, 
    EMR_POLYTEXTOUTA                   = 0x00000060, 
    EMR_POLYTEXTOUTW                   = 0x00000061, 
    EMR_DRAWESCAPE                     = 0x00000069, 
    EMR_EXTESCAPE                      = 0x0000006A, 
    EMR_SMALLTEXTOUT                   = 0x0000006C, 
    EMR_NAMEDESCAPE                    = 0x0000006E, 
    EMR_GRADIENTFILL                   = 0x00000076, 
}

internal enum BidiDirection {
    LeftToRight,
    RightToLeft,
}

internal enum AlphaMode2 {
    Unspecified,
    AssociatedAlpha,
    UnassociatedAlpha
}

/// <summary>
/// Numbering starts at 1, so default(DitherType) is 0 and matches none of None, Ordered or Random.
/// </summary>
internal enum DitherType {
    None = 1,
    Ordered = 2,
    Random = 3,
}

/// <summary>
/// Two names are aliases: Rotate180FlipNone shares 2 with RotateNoneFlipXY, and Rotate270FlipNone
/// shares 7 with Rotate90FlipXY. A switch cannot list both names of a pair as separate cases, and
/// ToString on 2 or 7 may return either name.
/// </summary>
internal enum Orientation3 {
    RotateNoneFlipNone = 0,
    RotateNoneFlipX = 1,
    RotateNoneFlipXY = 2,
    Rotate180FlipNone = RotateNoneFlipXY,
    RotateNoneFlipY = 3,
    Rotate90FlipX = 4,
    Rotate90FlipNone = 5,
    Rotate90FlipY = 6,
    Rotate90FlipXY = 7,
    Rotate270FlipNone = Rotate90FlipXY,
}

internal enum HorizontalAlignmentKind {
    Left,
    Center,
    Right,
    Justify,
}

internal interface IValueProvider2 {
    object GetValue();
}

internal interface IFilter<T> where T : IValueHolder {
    T Apply(T value);
}

/// <summary>
/// Extending IFormattable also requires ToString(format, provider). TryFormat writes into a
/// caller-supplied span and reports through charsWritten how many chars it filled.
/// </summary>
internal interface ICharSpanFormatter : IFormattable {
    bool TryFormat(System.Span<char> destination, out int charsWritten, System.ReadOnlySpan<char> format, System.IFormatProvider provider);
}

internal enum DataEncoding : byte {
    Plain,
    Binary
}

/// <summary>
/// Flat is 0, Round is 2 and Triangle follows as 3, so the value 1 has no name.
/// </summary>
internal enum DashCapStyle {
    Flat,
    Round = 2,
    Triangle
}

/// <summary>
/// Each member is one distinct 32-bit constant compared as a whole. The uint underlying type lets a
/// raw 32-bit field be cast directly, and any value not listed stays unnamed.
/// </summary>
internal enum MaterialData : uint {
    InputDevice   = 0x73636E72, 
    DisplayDevice = 0x6D6E7472, 
    OutputDevice  = 0x70727472, 
    DeviceLink    = 0x6C696E6B, 
    ColorSpace    = 0x73706163, 
    Abstract      = 0x61627374, 
    NamedColor    = 0x6e6d636c, 
}

internal enum JoinKind {
    Miter,
    Round,
    Bevel,
}

internal interface IPinnableOwner {
    void BeginBatch();
    void EndBatch();
}

/// <summary>
/// The values overlap: PT_MOVETO 0x06 has both the PT_LINETO 0x02 and PT_BEZIERTO 0x04 bits, and
/// PT_CLOSEFIGURE is the separate bit 0x01. A type therefore comes from (value &amp; 0x06) compared
/// with ==, because HasFlag(PT_LINETO) is also true for a move. For example, 0x05 &amp; 0x06 = 0x04
/// is a Bézier point whose close bit is set.
/// </summary>
internal enum PathPointType : byte {
    PT_CLOSEFIGURE = 0x01, 
    PT_LINETO      = 0x02, 
    PT_BEZIERTO    = 0x04, 
    PT_MOVETO      = 0x06, 
}

internal enum ArrowWidth {
    Small,
    Medium,
    Large,
}

internal enum ColorBlindnessType {
    Achromatomaly,
    Achromatopsia,
    Deuteranomaly,
    Deuteranopia,
    Protanomaly,
    Protanopia,
    Tritanomaly,
    Tritanopia,
}

internal enum ExpressionError {
    InvalidNumberOfOperands,
    InvalidOperandType,
    InvalidOperation,
    InvalidOperandValue,
    MissingOperator,
}

/// <summary>
/// The members are not independent bits: TA_LEFT is 0, so HasFlag(TA_LEFT) is always true.
/// TA_CENTER 6 contains the TA_RIGHT bit 2, and TA_BASELINE 24 contains the TA_BOTTOM bit 8. For
/// example, 6 | 24 = 30, then 30 &amp; 6 = 6 means centred and 30 &amp; 24 = 24 means baseline;
/// HasFlag(TA_RIGHT) would also wrongly report true for that value.
/// </summary>
[Flags()]
internal enum TextAlignFlags2 {
    TA_LEFT     = 0, 
    TA_UPDATECP = 1, 
    TA_RIGHT    = 2, 
    TA_CENTER   = 6, 
    TA_BOTTOM   = 8, 
    TA_BASELINE = 24,
    TA_RTLREADING = 256,
}

/// <summary>
/// The extra state argument lets a caller pass data to the callback without a capturing lambda, and
/// the in modifier makes T0 contravariant. The span, as in SpanAction2, is writable but cannot
/// outlive the call.
/// </summary>
internal delegate void VertexSpanAction<in T0>(Span<System.Numerics.Vector4> values, T0 state);

internal enum LineStyleValue {
    Solid,
    Dash,
    Dot,
    DashDot,
    DashDotDot,
    Custom
}

/// <summary>
/// The non-zero members are single bits, so a segment can carry several at once, e.g. OpenStart |
/// LocalMax is 5; there is no [Flags] attribute, so ToString prints that combination as a number.
/// </summary>
internal enum SegmentFlags {
    None       = 0,
    OpenStart  = 1,
    OpenEnd    = 2,
    LocalMax   = 4,
    LocalMin   = 8,
}

internal enum PixelDataType {
    Float,
    UInt8,
    UInt16
}

internal enum CaptionLayout {
    TextOnly,
    IconOnly,
    TextBelowIcon,
    TextAboveIcon,
    TextRightOfIcon,
    TextLeftOfIcon,
    TextOverIcon
}

internal enum Anchor2 {
    Arrow,
    Diamond,
    Oval,
    Stealth,
    Triangle,
}

internal enum ContourState {
    Open,
    Closed,
    Mixed
}

/// <summary>
/// The six members are powers of two from 1 to 32, so any combination fits in 0 to 63. [Flags]
/// makes ToString list the set names, e.g. "CmapLookup, Hinted" for 10.
/// </summary>
[Flags()]
internal enum GlyphFlags {
    None             = 0,
    RealizedAdvance  = 1,
    CmapLookup       = 2,
    UseDeviceFonts   = 4,
    Hinted           = 8,
    Synthesized      = 16,
    AntiAliased      = 32
}

/// <summary>
/// Copying this struct copies only the array reference, so both copies share and modify the same
/// ushort elements. A default instance has Indices set to null. The attribute hides the field from
/// debugger variable windows.
/// </summary>
internal struct IndexBuffer {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ushort[] Indices;
}

internal enum ColorSpaceType {
    LCS_CALIBRATED_RGB = 0,
    /// <summary>
    /// Each constant packs four characters into an int, first character in the top byte. For
    /// example, 's' 0x73, 'R' 0x52, 'G' 0x47 and 'B' 0x42 give 0x73524742; 'W' is below 0x80, so
    /// the second value stays positive as 0x57696E20.
    /// </summary>
    LCS_sRGB = (((byte)('s') << 24) | ((byte)('R') << 16) | ((byte)('G') << 8) | ((byte)('B'))),
    LCS_WINDOWS_COLOR_SPACE = (((byte)('W') << 24) | ((byte)('i') << 16) | ((byte)('n') << 8) | ((byte)(' '))),
}

/// <summary>
/// A node exposes only an upward link (parent) and a sideways link (sibling), both replaceable
/// through the setters. GetRank returns an int alongside them.
/// </summary>
internal interface LinkedNode2 {
    int GetRank();
    LinkedNode2 GetParent();
    void SetParent(LinkedNode2 parent);
    LinkedNode2 GetSibling();
    void SetSibling(LinkedNode2 sibling);
}

/// <summary>
/// Six positional getters each return a signed 16-bit value, so their range is -32768 to 32767.
/// </summary>
internal interface MetricsBase {
    short GetShortValue0();
    short GetShortValue1();
    short GetShortValue2();
    short GetShortValue3();
    short GetShortValue4();
    short GetShortValue5();
}

internal enum Side2 {
    None,
    Left,
    Right,
}

/// <summary>
/// The single-value overload takes its vectors by in, a read-only reference that avoids copying the
/// structs. In the span overload, destination is the only writable argument, and factor and color
/// apply to every element.
/// </summary>
internal interface IColorBlender {
    FloatVector3 Blend(in FloatVector3 source, in FloatVector3 destination, in FloatVector3 factor);
    void Blend(ReadOnlySpan<FloatVector3> source, Span<FloatVector3> destination, FloatVector3 factor, in FloatVector3 color);
}

/// <summary>
/// Every member is given explicitly from 0 to 3, so the numbers stay fixed even if the declarations
/// are reordered; Unspecified is the default.
/// </summary>
internal enum ExtraState {
    Unspecified = 0,
    NotDispose = 1,
    RestoreToBackground = 2,
    RestoreToPrevious = 3,
}

/// <summary>
/// Execute is 0, so an unassigned value of this type means Execute; the explicit numbers keep 0 to
/// 3 stable if the members are reordered.
/// </summary>
internal enum ErrorResolution {
    Execute = 0,
    Postpone = 1,
    Report = 2,
    Skip = 3,
}

/// <summary>
/// Values follow declaration order from Spaces 0 to MiddleDot 5, so inserting a member earlier in
/// the list shifts the numbers of those after it.
/// </summary>
internal enum TabLeaderKind {
    Spaces,
    Dots,
    Dashes,
    Lines,
    Heavy,
    MiddleDot,
}


/// <summary>
/// Declares shared internal enums and small interfaces used elsewhere for font tables, Windows GDI
/// metafile records, PDF objects and form fields, spreadsheet cells, colour transforms and rich
/// text. Nothing here holds state or runs logic; the types only fix names and numeric values, so
/// changing a value changes what any code that casts, stores or compares it sees. Some enums are
/// bit sets whose members combine with OR, some give two names to one value, and some leave zero or
/// gaps in their range unnamed. CffOperandType, the first, simply numbers seven operand kinds from
/// 0 to 6.
/// </summary>
internal enum CffOperandType {
    
    SID = 0,
    
    Boolean = 1,
    
    Number = 2,
    
    Array = 3,
    
    Delta = 4,
    
    NumberNumber = 5,
    
    SID_SID_Number = 6,
}

/// <summary>
/// Numbered consecutively from 0, so default(PrinterFeature) and any unset field of this type read
/// as FEATURESETTING_NUP.
/// </summary>
internal enum PrinterFeature {
    
    FEATURESETTING_NUP = 0,
    
    FEATURESETTING_OUTPUT = 1,
    
    FEATURESETTING_PSLEVEL = 2,
    
    FEATURESETTING_CUSTPAPER = 3,
    
    FEATURESETTING_MIRROR = 4,
    
    FEATURESETTING_NEGATIVE = 5,
    
    FEATURESETTING_PROTOCOL = 6,
}

/// <summary>
/// Backed by a single byte and the numbering skips 2, so a byte value of 2 cast to this type is not
/// a named member and a switch over the named cases falls through to its default branch.
/// </summary>
internal enum PathSegmentType2 : byte {
    
    Start = 0,
    
    Line = 1,
    
    Bezier = 3,
}

internal enum SortOrder {
    
    MaxToMin = 0,
    
    MinToMax = 1,
}

internal enum ClipKind {
    
    Inner = 0,
    
    Outer = 1,
}

/// <summary>
/// The four ApplyFont overloads form a grid: two take a character range given as a start index and
/// a length and two take no range, and within each pair the font is given either as a short font
/// formatting index or as an IFontProperties object.
/// </summary>
internal interface RichTextValue
{
    void ApplyFont(int index, int length, short fontFormattingIndex);
    
    void ApplyFont(int index, int length, IFontProperties font);
    
    void ApplyFont(IFontProperties font);
    
    void ClearFormatting();
    
    string String {
        get;
    }
    
    int Length {
        get;
    }
    
    int NumFormattingRuns {
        get;
    }
    
    int GetIndexOfFormattingRun(int index);
    
    void ApplyFont(short fontFormattingIndex);
}

/// <summary>
/// Every member except None is a single power of two, so values combine with OR; for example Combo
/// | Edit = 131072 + 262144 = 393216. The type has no Flags attribute, so ToString on such a mix
/// prints the number rather than the member names.
/// </summary>
internal enum FieldFlag : int {
    
    None = 0,
    
    ReadOnly = 1,
    
    Required = 2,
    
    NoExport = 4,
    
    /// <summary>
    /// The jump from NoExport (4) to Multiline (4096) leaves the bits from 8 through 2048 unnamed;
    /// a flag word carrying any of them keeps those bits, but no member matches them.
    /// </summary>
    Multiline = 4096,
    
    Password = 8192,
    
    NoToggleToOff = 16384,
    
    Radio = 32768,
    
    Pushbutton = 65536,
    
    Combo = 131072,
    
    Edit = 262144,
    
    Sort = 524288,
    
    FileSelect = 1048576,
    
    MultiSelect = 2097152,
    
    DoNotSpellCheck = 4194304,
    
    DoNotScroll = 8388608,
    
    Comb = 16777216,
    
    /// <summary>
    /// RadiosInUnison and RichText share 33554432, so the bit reads as one or the other depending
    /// on the kind of field the flag word belongs to, radio buttons or text fields, and
    /// Enum.ToString or Enum.GetName for that value may return either name.
    /// </summary>
    RadiosInUnison = 33554432,
    
    RichText = 33554432,

    CommitOnSelChange = 67108864
}

/// <summary>
/// IsBold and IsItalic have no setters in this interface; callers change them together through
/// SetFontStyle, which takes both values in one call, or through ResetFontStyle.
/// </summary>
internal interface IFontProperties2 {
    ScriptPosition2 EscapementType {
        get;
        set;
    }
    
    short FontColorIndex {
        get;
        set;
    }
    
    int FontHeight {
        get;
        set;
    }
    
    UnderlineStyle2 UnderlineType {
        get;
        set;
    }
    
    bool IsBold {
        get;
    }
    
    bool IsItalic {
        get;
    }
    
    void SetFontStyle(bool isBold, bool isItalic);
    
    void ResetFontStyle();
}

/// <summary>
/// EditorBrowsable(Never) only hides the type from editor member lists and does not affect
/// compilation. Four names are aliases: NoCompression equals Level0, BestSpeed equals Level1,
/// DefaultCompression equals Level6 and BestCompression equals Level9. Comparisons treat each pair
/// as identical, and ToString may print either name of a pair.
/// </summary>
[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
internal enum BrushSpec {
    
    Level0 = 0,
    
    NoCompression = 0,
    
    Level1 = 1,
    
    BestSpeed = 1,
    
    Level2 = 2,
    
    Level3 = 3,
    
    Level4 = 4,
    
    Level5 = 5,
    
    Level6 = 6,
    
    DefaultCompression = 6,
    
    Level7 = 7,
    
    Level8 = 8,
    
    Level9 = 9,
    
    BestCompression = 9,
}

/// <summary>
/// Empty is 0, so it is also the value of an unset field or of default(CalculationErrorMode).
/// </summary>
internal enum CalculationErrorMode
{
    
    Empty = 0,
    
    ThrowCalculationException = 1,
}

/// <summary>
/// Backed by uint and numbered from 1 like the GDI mapping mode constants. The default value 0 is
/// not a member, so an uninitialised field holds an unnamed value that no case here matches.
/// </summary>
internal enum MapMode : uint {
    
    /// <summary>
    /// In GDI, one logical unit equals one device pixel in this mode, with y growing downward; the
    /// metric, English and twips modes that follow use fixed physical units with y growing upward.
    /// </summary>
    MM_TEXT = 1,
    
    MM_LOMETRIC = 2,
    
    MM_HIMETRIC = 3,
    
    MM_LOENGLISH = 4,
    
    MM_HIENGLISH = 5,
    
    /// <summary>
    /// One logical unit is a twip, 1/1440 inch; for example, 1440 units span one inch.
    /// </summary>
    MM_TWIPS = 6,
    
    /// <summary>
    /// Both isotropic and anisotropic modes take their scale from the window and viewport extents;
    /// isotropic keeps the x and y scales equal, while anisotropic lets them differ.
    /// </summary>
    MM_ISOTROPIC = 7,
    
    MM_ANISOTROPIC = 8,
}

internal enum RenderStyle : int {
    
    Plain = 0,
    
    Standard = 1,
}

/// <summary>
/// Uses the same two names as ScaleEdgeMode below but with the numbers swapped (here Edge is 0 and
/// Factor is 1), so casting an int or a value of one type to the other by number flips its meaning.
/// </summary>
internal enum EdgeFactorMode {
    
    Edge = 0,
    
    Factor = 1,
}

/// <summary>
/// A ushort bit set in the OpenType value-record style. Each set bit adds one 16-bit field to a
/// record, so XPlacement | XAdvance = 1 + 4 = 5 means two fields, or 4 bytes. The four Device bits
/// mark fields that are offsets rather than direct adjustments.
/// </summary>
internal enum ValueFormat : ushort {
    
    XPlacement = 1,
    
    YPlacement = 2,
    
    XAdvance = 4,
    
    YAdvance = 8,
    
    XPlacementDevice = 16,
    
    YPlacementDevice = 32,
    
    XAdvanceDevice = 64,
    
    YAdvanceDevice = 128,
}

/// <summary>
/// No member has an explicit value, so the numbers follow declaration order from Butt = 0 to Joined
/// = 4; reordering or inserting lines renumbers every member after the change.
/// </summary>
internal enum DrawMode {
    
    Butt,
    
    Round,
    
    Square,
    
    Polygon,
    
    Joined
}

internal enum TextAlignment4 : int {
    
    Left = 0,
    
    Center = 1,
    
    Right = 2,
}

/// <summary>
/// Spaces is 0, so it is also the default leader of any unset field.
/// </summary>
internal enum TabLeader
{
    
    Spaces = 0,
    
    Dots = 1,
    
    Dashes = 2,
    
    Lines = 3,
    
    Heavy = 4,
    
    MiddleDot = 5,
}

/// <summary>
/// Backed by ushort and starting at 1, so the default 0 is not a member.
/// </summary>
internal enum BitmapLayout : ushort {
    
    Chunky = 1,
    
    Planar = 2,
}

/// <summary>
/// The string in each XEnum attribute pairs the member with a camel-case XML token. Renaming the C#
/// member leaves the token as written, and the integer values run from 0 to 27 without gaps.
/// </summary>
internal enum ColorTransformKind
{
    
    [GemBox.Xml.XEnum("tint")]
    Tint = 0,
    
    [GemBox.Xml.XEnum("shade")]
    Shade = 1,
    
    [GemBox.Xml.XEnum("comp")]
    Comp = 2,
    
    [GemBox.Xml.XEnum("inv")]
    Inv = 3,
    
    [GemBox.Xml.XEnum("gray")]
    Gray = 4,
    
    [GemBox.Xml.XEnum("alpha")]
    Alpha = 5,
    
    [GemBox.Xml.XEnum("alphaOff")]
    AlphaOff = 6,
    
    [GemBox.Xml.XEnum("alphaMod")]
    AlphaMod = 7,
    
    [GemBox.Xml.XEnum("hue")]
    Hue = 8,
    
    [GemBox.Xml.XEnum("hueOff")]
    HueOff = 9,
    
    [GemBox.Xml.XEnum("hueMod")]
    HueMod = 10,
    
    [GemBox.Xml.XEnum("sat")]
    Sat = 11,
    
    [GemBox.Xml.XEnum("satOff")]
    SatOff = 12,
    
    [GemBox.Xml.XEnum("satMod")]
    SatMod = 13,
    
    [GemBox.Xml.XEnum("lum")]
    Lum = 14,
    
    [GemBox.Xml.XEnum("lumOff")]
    LumOff = 15,
    
    [GemBox.Xml.XEnum("lumMod")]
    LumMod = 16,
    
    [GemBox.Xml.XEnum("red")]
    Red = 17,
    
    [GemBox.Xml.XEnum("redOff")]
    RedOff = 18,
    
    [GemBox.Xml.XEnum("redMod")]
    RedMod = 19,
    
    [GemBox.Xml.XEnum("green")]
    Green = 20,
    
    [GemBox.Xml.XEnum("greenOff")]
    GreenOff = 21,
    
    [GemBox.Xml.XEnum("greenMod")]
    GreenMod = 22,
    
    [GemBox.Xml.XEnum("blue")]
    Blue = 23,
    
    [GemBox.Xml.XEnum("blueOff")]
    BlueOff = 24,
    
    [GemBox.Xml.XEnum("blueMod")]
    BlueMod = 25,
    
    [GemBox.Xml.XEnum("gamma")]
    Gamma = 26,
    
    [GemBox.Xml.XEnum("invGamma")]
    InvGamma = 27,
}

/// <summary>
/// Values run from 0 to 39 without gaps and each is written explicitly, so reordering these lines
/// changes no number. None is the only member carrying the ValueLabel attribute.
/// </summary>
internal enum CryptParams
{
    
    [ValueLabel(null, false)]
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
    
    Luminosity = 39
}

/// <summary>
/// Backed by uint. The number under each name packs the four characters of that name as big-endian
/// bytes; for example, kern is 0x6B65726E, the bytes for 'k', 'e', 'r' and 'n'. The Description
/// attribute carries the readable feature name.
/// </summary>
internal enum OpenTypeFeature : uint
{
    [System.ComponentModel.Description("Access All Alternates")]
    aalt = 1633774708,
    
    [System.ComponentModel.Description("Above-base Forms")]
    abvf = 1633842790,
    
    [System.ComponentModel.Description("Above-base Mark Positioning")]
    abvm = 1633842797,
    
    [System.ComponentModel.Description("Above-base Substitutions")]
    abvs = 1633842803,
    
    [System.ComponentModel.Description("Alternative Fractions")]
    afrc = 1634103907,
    
    [System.ComponentModel.Description("Akhands")]
    akhn = 1634429038,
    
    [System.ComponentModel.Description("Below-base Forms")]
    blwf = 1651275622,
    
    [System.ComponentModel.Description("Below-base Mark Positioning")]
    blwm = 1651275629,
    
    [System.ComponentModel.Description("Below-base Substitutions")]
    blws = 1651275635,
    
    [System.ComponentModel.Description("Contextual Alternates")]
    calt = 1667329140,
    
    /// <summary>
    /// The @ prefix is needed because case is a C# keyword; the member's name is still case, as
    /// seen by reflection and by ToString.
    /// </summary>
    [System.ComponentModel.Description("Case-Sensitive Forms")]
    @case = 1667330917,
    
    [System.ComponentModel.Description("Glyph Composition / Decomposition")]
    ccmp = 1667460464,
    
    [System.ComponentModel.Description("Conjunct Form After Ro")]
    cfar = 1667654002,
    
    [System.ComponentModel.Description("Conjunct Forms")]
    cjct = 1667916660,
    
    [System.ComponentModel.Description("Contextual Ligatures")]
    clig = 1668049255,
    
    [System.ComponentModel.Description("Centered CJK Punctuation")]
    cpct = 1668309876,
    
    [System.ComponentModel.Description("Capital Spacing")]
    cpsp = 1668313968,
    
    [System.ComponentModel.Description("Contextual Swash")]
    cswh = 1668511592,
    
    [System.ComponentModel.Description("Cursive Positioning")]
    curs = 1668641395,
    
    /// <summary>
    /// Only cv01 and cv99 are declared here, so the character variant tags in between have no
    /// members and stay as unnamed numbers when cast to this type.
    /// </summary>
    [System.ComponentModel.Description("Character Variant 1")]
    cv01 = 1668689969,
    
    [System.ComponentModel.Description("Character Variant 99")]
    cv99 = 1668692281,
    
    [System.ComponentModel.Description("Petite Capitals From Capitals")]
    c2pc = 1664249955,
    
    [System.ComponentModel.Description("Small Capitals From Capitals")]
    c2sc = 1664250723,
    
    [System.ComponentModel.Description("Distances")]
    dist = 1684632436,
    
    [System.ComponentModel.Description("Discretionary Ligatures")]
    dlig = 1684826471,
    
    [System.ComponentModel.Description("Denominators")]
    dnom = 1684959085,
    
    [System.ComponentModel.Description("Dotless Forms")]
    dtls = 1685351539,
    
    [System.ComponentModel.Description("Expert Forms")]
    expt = 1702391924,
    
    [System.ComponentModel.Description("Final Glyph on Line Alternates")]
    falt = 1717660788,
    
    [System.ComponentModel.Description("Terminal Forms #2")]
    fin2 = 1718185522,
    
    [System.ComponentModel.Description("Terminal Forms #3")]
    fin3 = 1718185523,
    
    [System.ComponentModel.Description("Terminal Forms")]
    fina = 1718185569,
    
    [System.ComponentModel.Description("Flattened accent forms")]
    flac = 1718378851,
    
    [System.ComponentModel.Description("Fractions")]
    frac = 1718772067,
    
    [System.ComponentModel.Description("Full Widths")]
    fwid = 1719101796,
    
    [System.ComponentModel.Description("Half Forms")]
    half = 1751215206,
    
    [System.ComponentModel.Description("Halant Forms")]
    haln = 1751215214,
    
    [System.ComponentModel.Description("Alternate Half Widths")]
    halt = 1751215220,
    
    [System.ComponentModel.Description("Historical Forms")]
    hist = 1751741300,
    
    [System.ComponentModel.Description("Horizontal Kana Alternates")]
    hkna = 1751871073,
    
    [System.ComponentModel.Description("Historical Ligatures")]
    hlig = 1751935335,
    
    /// <summary>
    /// Because of the Obsolete attribute, any code that names hngl gets a compiler warning; values
    /// read from data and cast still produce it without a warning.
    /// </summary>
    [System.ComponentModel.Description("Hangul")]
    [System.ObsoleteAttribute("DEPRECATED in 2016")]
    hngl = 1752065900,
    
    [System.ComponentModel.Description("Hojo Kanji Forms (JIS X 0212-1990 Kanji Forms)")]
    hojo = 1752132207,
    
    [System.ComponentModel.Description("Half Widths")]
    hwid = 1752656228,
    
    [System.ComponentModel.Description("Initial Forms")]
    init = 1768843636,
    
    [System.ComponentModel.Description("Isolated Forms")]
    isol = 1769172844,
    
    [System.ComponentModel.Description("Italics")]
    ital = 1769234796,
    
    [System.ComponentModel.Description("Justification Alternates")]
    jalt = 1784769652,
    
    [System.ComponentModel.Description("JIS78 Forms")]
    jp78 = 1785739064,
    
    [System.ComponentModel.Description("JIS83 Forms")]
    jp83 = 1785739315,
    
    [System.ComponentModel.Description("JIS90 Forms")]
    jp90 = 1785739568,
    
    [System.ComponentModel.Description("JIS2004 Forms")]
    jp04 = 1785737268,
    
    [System.ComponentModel.Description("Kerning")]
    kern = 1801810542,
    
    [System.ComponentModel.Description("Left Bounds")]
    lfbd = 1818649188,
    
    [System.ComponentModel.Description("Standard Ligatures")]
    liga = 1818847073,
    
    [System.ComponentModel.Description("Leading Jamo Forms")]
    ljmo = 1818914159,
    
    [System.ComponentModel.Description("Lining Figures")]
    lnum = 1819178349,
    
    [System.ComponentModel.Description("Localized Forms")]
    locl = 1819239276,
    
    [System.ComponentModel.Description("Left-to-right alternates")]
    ltra = 1819570785,
    
    [System.ComponentModel.Description("Left-to-right mirrored forms")]
    ltrm = 1819570797,
    
    [System.ComponentModel.Description("Mark Positioning")]
    mark = 1835102827,
    
    [System.ComponentModel.Description("Medial Forms #2")]
    med2 = 1835361330,
    
    [System.ComponentModel.Description("Medial Forms")]
    medi = 1835361385,
    
    [System.ComponentModel.Description("Mathematical Greek")]
    mgrk = 1835496043,
    
    [System.ComponentModel.Description("Mark to Mark Positioning")]
    mkmk = 1835756907,
    
    [System.ComponentModel.Description("Mark Positioning via Substitution")]
    mset = 1836279156,
    
    [System.ComponentModel.Description("Alternate Annotation Forms")]
    nalt = 1851878516,
    
    [System.ComponentModel.Description("NLC Kanji Forms")]
    nlck = 1852597099,
    
    [System.ComponentModel.Description("Nukta Forms")]
    nukt = 1853188980,
    
    [System.ComponentModel.Description("Numerators")]
    numr = 1853189490,
    
    [System.ComponentModel.Description("Oldstyle Figures")]
    onum = 1869509997,
    
    [System.ComponentModel.Description("Optical Bounds")]
    opbd = 1869636196,
    
    [System.ComponentModel.Description("Ordinals")]
    ordn = 1869767790,
    
    [System.ComponentModel.Description("Ornaments")]
    ornm = 1869770349,
    
    [System.ComponentModel.Description("Proportional Alternate Widths")]
    palt = 1885432948,
    
    [System.ComponentModel.Description("Petite Capitals")]
    pcap = 1885561200,
    
    [System.ComponentModel.Description("Proportional Kana")]
    pkna = 1886088801,
    
    [System.ComponentModel.Description("Proportional Figures")]
    pnum = 1886287213,
    
    [System.ComponentModel.Description("Pre-Base Forms")]
    pref = 1886545254,
    
    [System.ComponentModel.Description("Pre-base Substitutions")]
    pres = 1886545267,
    
    [System.ComponentModel.Description("Post-base Forms")]
    pstf = 1886614630,
    
    [System.ComponentModel.Description("Post-base Substitutions")]
    psts = 1886614643,
    
    [System.ComponentModel.Description("Proportional Widths")]
    pwid = 1886873956,
    
    [System.ComponentModel.Description("Quarter Widths")]
    qwid = 1903651172,
    
    [System.ComponentModel.Description("Randomize")]
    rand = 1918987876,
    
    [System.ComponentModel.Description("Required Contextual Alternates")]
    rclt = 1919118452,
    
    [System.ComponentModel.Description("Rakar Forms")]
    rkrf = 1919644262,
    
    [System.ComponentModel.Description("Required Ligatures")]
    rlig = 1919707495,
    
    [System.ComponentModel.Description("Reph Forms")]
    rphf = 1919969382,
    
    [System.ComponentModel.Description("Right Bounds")]
    rtbd = 1920229988,
    
    [System.ComponentModel.Description("Right-to-left alternates")]
    rtla = 1920232545,
    
    [System.ComponentModel.Description("Right-to-left mirrored forms")]
    rtlm = 1920232557,
    
    [System.ComponentModel.Description("Ruby Notation Forms")]
    ruby = 1920295545,
    
    [System.ComponentModel.Description("Required Variation Alternates")]
    rvrn = 1920365166,
    
    [System.ComponentModel.Description("Stylistic Alternates")]
    salt = 1935764596,
    
    [System.ComponentModel.Description("Scientific Inferiors")]
    sinf = 1936289382,
    
    [System.ComponentModel.Description("Optical size")]
    size = 1936292453,
    
    [System.ComponentModel.Description("Small Capitals")]
    smcp = 1936548720,
    
    [System.ComponentModel.Description("Simplified Forms")]
    smpl = 1936552044,
    
    [System.ComponentModel.Description("Stylistic Set 1")]
    ss01 = 1936928817,
    
    [System.ComponentModel.Description("Stylistic Set 2")]
    ss02 = 1936928818,
    
    [System.ComponentModel.Description("Stylistic Set 3")]
    ss03 = 1936928819,
    
    [System.ComponentModel.Description("Stylistic Set 4")]
    ss04 = 1936928820,
    
    [System.ComponentModel.Description("Stylistic Set 5")]
    ss05 = 1936928821,
    
    [System.ComponentModel.Description("Stylistic Set 6")]
    ss06 = 1936928822,
    
    [System.ComponentModel.Description("Stylistic Set 7")]
    ss07 = 1936928823,
    
    [System.ComponentModel.Description("Stylistic Set 8")]
    ss08 = 1936928824,
    
    [System.ComponentModel.Description("Stylistic Set 9")]
    ss09 = 1936928825,
    
    [System.ComponentModel.Description("Stylistic Set 10")]
    ss10 = 1936929072,
    
    [System.ComponentModel.Description("Stylistic Set 11")]
    ss11 = 1936929073,
    
    [System.ComponentModel.Description("Stylistic Set 12")]
    ss12 = 1936929074,
    
    [System.ComponentModel.Description("Stylistic Set 13")]
    ss13 = 1936929075,
    
    [System.ComponentModel.Description("Stylistic Set 14")]
    ss14 = 1936929076,
    
    [System.ComponentModel.Description("Stylistic Set 15")]
    ss15 = 1936929077,
    
    [System.ComponentModel.Description("Stylistic Set 16")]
    ss16 = 1936929078,
    
    [System.ComponentModel.Description("Stylistic Set 17")]
    ss17 = 1936929079,
    
    [System.ComponentModel.Description("Stylistic Set 18")]
    ss18 = 1936929080,
    
    [System.ComponentModel.Description("Stylistic Set 19")]
    ss19 = 1936929081,
    
    [System.ComponentModel.Description("Stylistic Set 20")]
    ss20 = 1936929328,
    
    [System.ComponentModel.Description("Math script style alternates")]
    ssty = 1936946297,
    
    [System.ComponentModel.Description("Stretching Glyph Decomposition")]
    stch = 1937007464,
    
    [System.ComponentModel.Description("Subscript")]
    subs = 1937072755,
    
    [System.ComponentModel.Description("Superscript")]
    sups = 1937076339,
    
    [System.ComponentModel.Description("Swash")]
    swsh = 1937208168,
    
    [System.ComponentModel.Description("Titling")]
    titl = 1953068140,
    
    [System.ComponentModel.Description("Trailing Jamo Forms")]
    tjmo = 1953131887,
    
    [System.ComponentModel.Description("Traditional Name Forms")]
    tnam = 1953390957,
    
    [System.ComponentModel.Description("Tabular Figures")]
    tnum = 1953396077,
    
    [System.ComponentModel.Description("Traditional Forms")]
    trad = 1953653092,
    
    [System.ComponentModel.Description("Third Widths")]
    twid = 1953982820,
    
    [System.ComponentModel.Description("Unicase")]
    unic = 1970170211,
    
    [System.ComponentModel.Description("Alternate Vertical Metrics")]
    valt = 1986096244,
    
    [System.ComponentModel.Description("Vattu Variants")]
    vatu = 1986098293,
    
    [System.ComponentModel.Description("Vertical Writing")]
    vert = 1986359924,
    
    [System.ComponentModel.Description("Alternate Vertical Half Metrics")]
    vhal = 1986552172,
    
    [System.ComponentModel.Description("Vowel Jamo Forms")]
    vjmo = 1986686319,
    
    [System.ComponentModel.Description("Vertical Kana Alternates")]
    vkna = 1986752097,
    
    [System.ComponentModel.Description("Vertical Kerning")]
    vkrn = 1986753134,
    
    [System.ComponentModel.Description("Proportional Alternate Vertical Metrics")]
    vpal = 1987076460,
    
    [System.ComponentModel.Description("Vertical Alternates and Rotation")]
    vrt2 = 1987212338,
    
    [System.ComponentModel.Description("Vertical Alternates for Rotation")]
    vrtr = 1987212402,
    
    [System.ComponentModel.Description("Slashed Zero")]
    zero = 2053468783,
}

internal interface BinaryFunction {
    double Interpolate(double p0, double p1);
}

/// <summary>
/// Here Factor is 0 and Edge is 1, the reverse of EdgeFactorMode above, so a value must be
/// converted by name and not by number when passing between the two types.
/// </summary>
internal enum ScaleEdgeMode
{
    
    Factor = 0,
    
    Edge = 1,
}

/// <summary>
/// Numbers follow the BITMAPINFOHEADER compression codes. Values 6 to 10 have no members, so those
/// codes read from a file cast to unnamed values.
/// </summary>
internal enum BitmapCompression2
{
    
    BI_RGB = 0,
    
    BI_RLE8 = 1,
    
    BI_RLE4 = 2,
    
    BI_BITFIELDS = 3,
    
    BI_JPEG = 4,
    
    BI_PNG = 5,
    
    BI_CMYK = 11,
    
    BI_CMYKRLE8 = 12,
    
    BI_CMYKRLE4 = 13,
}

/// <summary>
/// A bit set of ExtTextOut option flags combined with OR; for example, ETO_OPAQUE | ETO_CLIPPED = 2
/// + 4 = 6. No member is 0 or 1, so a record with no options holds the unnamed value 0.
/// </summary>
internal enum ExtTextOutOptions {
    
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
/// Apart from None, the members are not single bits, and their bits overlap: PdfA1a is 16641 and
/// PdfA1b is 16897, and 16641 &amp; 16897 = 16385. Test them with == rather than with bitwise AND
/// or HasFlag.
/// </summary>
internal enum SignatureFlags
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

/// <summary>
/// Top, Left, Bottom and Right are bits 1, 2, 4 and 8, and Box = 15 is their union. Interior = 48
/// combines Horizontal (16) and Vertical (32), and Cross = 192 combines DiagonalDown (64) and
/// DiagonalUp (128). Without a Flags attribute, a combination such as Top | Left = 3 prints as a
/// number.
/// </summary>
internal enum BorderSides {
    
    Top = 1,
    
    Left = 2,
    
    Bottom = 4,
    
    Right = 8,
    
    Horizontal = 16,
    
    Vertical = 32,
    
    DiagonalDown = 64,
    
    DiagonalUp = 128,
    
    Box = 15,
    
    Interior = 48,
    
    Cross = 192,
}

/// <summary>
/// Backed by a byte and counted from 0, so BlackAndWhite is the default.
/// </summary>
internal enum ImageColorType : byte {
    
    BlackAndWhite = 0,
    
    Grayscale = 1,
    
    Rgb = 2,
}

/// <summary>
/// Apart from Optional, each member is a distinct bit, so they combine; for example, Required |
/// Indirect = 1 + 4 = 5. Optional is 0, the absence of all bits, so HasFlag(Optional) is true for
/// every value.
/// </summary>
internal enum PdfRequirement {
    
    Optional = 0,
    
    Required = 1,
    
    Direct = 2,
    
    Indirect = 4,
    
    SetExistingIndirect = 8,
}

internal interface ICellFilter {
    bool Matches(GemBox.Spreadsheet.ExcelCell p0);
}

internal enum FloodFillMode2 : uint {
    
    FLOODFILLBORDER = 0,
    
    FLOODFILLSURFACE = 1,
}

/// <summary>
/// Four names share 0: PS_COSMETIC, PS_ENDCAP_ROUND, PS_JOIN_ROUND and PS_SOLID. None of them can
/// be detected by a bitwise test; each holds whenever its field is left at zero.
/// </summary>
internal enum PenStyle : uint {
    
    PS_COSMETIC = 0,
    
    PS_ENDCAP_ROUND = 0,
    
    PS_JOIN_ROUND = 0,
    
    PS_SOLID = 0,
    
    /// <summary>
    /// The style values 0 to 8 are a counted field, not bits, so PS_DASHDOT (3) equals PS_DASH |
    /// PS_DOT. Compare the style part as a number instead of testing individual bits.
    /// </summary>
    PS_DASH = 1,
    
    PS_DOT = 2,
    
    PS_DASHDOT = 3,
    
    PS_DASHDOTDOT = 4,
    
    PS_NULL = 5,
    
    PS_INSIDEFRAME = 6,
    
    PS_USERSTYLE = 7,
    
    PS_ALTERNATE = 8,
    
    /// <summary>
    /// End cap, join and pen type occupy separate higher bits, so a full style adds them up; for
    /// example, PS_GEOMETRIC | PS_DASH | PS_ENDCAP_FLAT | PS_JOIN_MITER = 65536 + 1 + 512 + 8192 =
    /// 74241.
    /// </summary>
    PS_ENDCAP_SQUARE = 256,
    
    PS_ENDCAP_FLAT = 512,
    
    PS_JOIN_BEVEL = 4096,
    
    PS_JOIN_MITER = 8192,
    
    PS_GEOMETRIC = 65536,
}

internal interface FileBytesProviderBase {
    byte[] ReadBytes(string name);
}

/// <summary>
/// Create has no type constraint, so T is chosen freshly at each call site and nothing in the
/// signature restricts which types a caller may request.
/// </summary>
internal interface IFactory3 {
    T Create<T>();
}

/// <summary>
/// Normal is 0, so an unset slant reads as Normal.
/// </summary>
internal enum FontSlant : int {
    
    Normal = 0,
    
    Oblique = 1,
    
    Italic = 2,
}

/// <summary>
/// Backed by ushort and following the font name-table ID numbers; 15 and 18 have no members, so
/// records with those IDs cast to unnamed values.
/// </summary>
internal enum NameId : ushort {
    
    CopyrightNotice = 0,
    
    FontFamilyName = 1,
    
    FontSubfamilyName = 2,
    
    UniqueFontID = 3,
    
    FullFontName = 4,
    
    Version = 5,
    
    PostscriptName = 6,
    
    Trademark = 7,
    
    Manufacturer = 8,
    
    Designer = 9,
    
    Description = 10,
    
    VendorUrl = 11,
    
    DesignerUrl = 12,
    
    LicenseDescription = 13,
    
    LicenseInfoUrl = 14,
    
    TypographicFamilyName = 16,
    
    TypographicSubfamilyName = 17,
    
    SampleText = 19,
}

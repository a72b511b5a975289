using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

/// <summary>
/// Groups fixed-size inline work buffers so they can live inside one value instead of separate heap
/// arrays; copying this struct copies every block in full.
/// </summary>
internal struct ScratchBuffers
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public KeyBlock KeyBuffer;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public StateBlock StateBuffer;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public HeaderBlock HeaderBuffer;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public NonceBlock NonceBuffer;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TagBlock TagBuffer;

    
    /// <summary>
    /// Size = 256 fixes the block at 256 bytes although only one byte field is declared; the bytes
    /// past Bytes are reached only by treating that field as the start of an inline buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 256)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    public struct KeyBlock
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Bytes;
    }

    
    /// <summary>
    /// The nonce block is the same 256-byte size as the key and tag blocks, so one length limit
    /// covers all three.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 256)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    public struct NonceBlock
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Bytes;
    }

    
    [StructLayout(LayoutKind.Sequential, Size = 256)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    public struct TagBlock
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Bytes;
    }

    
    /// <summary>
    /// Size = 76 holds nineteen 4-byte words, counted from the first Words field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 76)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    public struct HeaderBlock
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Words;
    }

    
    /// <summary>
    /// Size = 144 holds eighteen 8-byte words, counted from the first Words field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    public struct StateBlock
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ulong Words;
    }
}

/// <summary>
/// The zero member is named Initialized but marks the uninitialized state, so a default LockState
/// value means neither reading nor writing.
/// </summary>
internal enum LockState
{
    /// <summary>Uninitialized.</summary>
    Initialized = 0,
    
    /// <summary>Reading mode.</summary>
    Reading = 1,
    
    /// <summary>Writing mode.</summary>
    Writing = 2
}

/// <summary>
/// Black is 0, so a default PaletteColor is black, not transparent.
/// </summary>
internal enum PaletteColor
{
    Black,
    Transparent,
    FirstColorOfPalette
}

/// <summary>
/// Members are compared with tags read as uint, so any new member needs its own four-byte code, not
/// a sequential number.
/// </summary>
internal enum CurveType : uint
{
    /// <summary>
    /// The value is four ASCII bytes packed into a uint, so it must match the tag read from the
    /// data exactly and cannot be renumbered.
    /// </summary>
    FormulaCurve = 0x70617266,
    SampledCurve = 0x73616D66,
}

internal enum Orientation2
{
    /// <summary>
    /// A null field name leaves Unknown with no written form; only Horizontal, Vertical and None
    /// map to the single-letter names.
    /// </summary>
    [FieldName(null, false)]
    Unknown = 0,

    [FieldName("H", false)]
    Horizontal = 1,

    [FieldName("V", false)]
    Vertical = 2,

    [FieldName("N", false)]
    None = 3,
}

/// <summary>
/// All is -1, so every bit is set, including bits of flags not yet declared; testing a value
/// against All always gives a match.
/// </summary>
internal enum TransparencyFlags
{
    /// <summary>All of the values.</summary>
    All = -1,

    /// <summary>None of the values.</summary>
    None = 0,
    
    /// <summary>Has rasterized shading.</summary>
    HasRasterizedShading = 1 << 0,
    
    /// <summary>Has zero stroke width.</summary>
    HasZeroStrokeWidth = 1 << 1,
    
    /// <summary>Has non default blend mode.</summary>
    HasNonDefaultBlendMode = 1 << 2
}

/// <summary>
/// The values are single bits but out of order, so they must not be treated as a sequence or as
/// array indexes.
/// </summary>
internal enum GamutMapping
{
    LCS_GM_ABS_COLORIMETRIC = 8,
    LCS_GM_BUSINESS = 1,
    LCS_GM_GRAPHICS = 2,
    LCS_GM_IMAGES = 4,
}

internal enum CryptFilterMethod
{
    [FieldName(null, false)]
    Unknown = 0,

    Identity = 1,

    StdCF = 2,
}

/// <summary>
/// Values are stored, so existing numbers must not change.
/// </summary>
internal enum FormulaTokenKind
{
    Literal = 0,
    Unary = 1,
    Binary = 2,
    Group = 3,
    Array = 4,
    Function = 5,
    Reference = 6,
    TwoDimensionalArray = 7,
    Range = 8,
    Intersection = 9
}

/// <summary>
/// Justify is 3.
/// </summary>
internal enum TextAlignment
{
    /// <summary>Left alignment.</summary>
    Left = 0,

    /// <summary>Right alignment.</summary>
    Right = 1,

    /// <summary>Center alignment.</summary>
    Center = 2,

    /// <summary>Justified alignment.</summary>
    Justify = 3
}

/// <summary>
/// Clone must not share mutable state with the source, so changes to one do not reach the other.
/// </summary>
internal interface IStreamCopyable
{
    /// <summary>Creates an independent copy of the object model.</summary>
    IStreamCopyable Clone();

    void ReadFrom(Stream stream);

    void WriteTo(Stream stream);

    /// <summary>
    /// Writes the object as XML under rootXmlName into the given memory stream.
    /// </summary>
    void SaveTo(MemoryStream stream, string rootXmlName);
}

internal interface IValueReader
{
    Stream GetStream();

    void Reset();

    int GetPosition();

    int Read();

    /// <summary>
    /// Returns the number of items actually read, which can be fewer than count near the end of the
    /// data.
    /// </summary>
    int ReadIntoBuffer(byte[] buffer, int index, int count);

    int ReadIntoBuffer(char[] buffer, int index, int count);

    bool IsAtEnd();

    /// <summary>Reads a 1-byte unsigned integer from the current stream and advances the current position of the stream by one byte.</summary>
    byte ReadByte();

    /// <summary>Reads the specified number of bytes from the current stream into a byte array and advances the current position by that number of bytes.</summary>
    byte[] ReadBytes(int count);

    /// <summary>Reads the specified number of bytes from the current stream, starting at the specified stream position, into a byte array and advances the current position by that number of bytes.</summary>
    byte[] ReadBytesAt(long offset, int count);

    /// <summary>Reads a character from the current stream and advances the current position of the stream by one byte.</summary>
    char ReadChar();

    /// <summary>Reads the specified number of UTF-8 characters from the current stream, and returns the data in a character array.</summary>
    char[] ReadChars(int count);

    /// <summary>Reads a decimal value from the current stream and advances the current position of the stream by sixteen bytes.</summary>
    decimal ReadDecimal();

    /// <summary>Reads an 8-byte floating point value from the current stream and advances the current position of the stream by eight bytes.</summary>
    double ReadDouble();

    /// <summary>Reads a 2-byte signed integer from the current stream and advances the current position of the stream by two bytes.</summary>
    short ReadInt16();

    /// <summary>Reads a 4-byte signed integer from the current stream and advances the current position of the stream by four bytes.</summary>
    int ReadInt32();

    /// <summary>Reads an 8-byte signed integer from the current stream and advances the current position of the stream by eight bytes.</summary>
    long ReadInt64();

    /// <summary>Reads a signed byte from this stream and advances the current position of the stream by one byte.</summary>
    sbyte ReadSByte();

    /// <summary>Reads a 4-byte floating point value from the current stream and advances the current position of the stream by four bytes.</summary>
    float ReadSingle();

    /// <summary>Reads a string from the current stream.</summary>
    string ReadString();

    /// <summary>Reads a 2-byte unsigned integer from the current stream using little-endian encoding and advances the position of the stream by two bytes.</summary>
    ushort ReadUInt16();

    /// <summary>Reads a 4-byte unsigned integer from the current stream and advances the position of the stream by four bytes.</summary>
    uint ReadUInt32();

    /// <summary>Reads an 8-byte unsigned integer from the current stream and advances the position of the stream by eight bytes.</summary>
    ulong ReadUInt64();

    /// <summary>
    /// This overload reads from index to the end of buffer.
    /// </summary>
    int ReadIntoBuffer(byte[] buffer, int index);

    /// <summary>
    /// This overload fills the whole buffer from index 0.
    /// </summary>
    int ReadIntoBuffer(byte[] buffer);
}

/// <summary>Specifies the rendering intent option.</summary>
internal enum RenderIntent : byte
{
    /// <summary>Maps all out-of-gamut colors in a source image to the closest possible colors in the destination gamut. Preserves the relationship between colors.</summary>
    /// <remarks>This option is appropriate only when the source image contains many out-of-gamut colors.
    /// The simple clipping of out-of-gamut colors in a source image can distort the relationships between the colors in the image.
    /// A more effective option is to map the colors rather than clip them. However, mapping also changes the relationships between the colors in the image.
    /// This option maps out-of-gamut colors to the edge of the destination gamut while trying to preserve the relationship between closely nested colors. 
    /// Not all out-of-gamut colors are mapped to the border of the destination gamut; some may be positioned in the interior. </remarks>
    Perceptual = 0,

    /// <summary>Maps out-of-gamut colors to the closest possible colors on the destination gamut, preserving white.</summary>
    /// <remarks>This option is appropriate when the colors in an image are within or only a little out of the destination gamut. 
    /// It ensures that very light colors in a source image are mapped to very light colors in the destination gamut. 
    /// Because of the white point correction, this option is not appropriate for use with proofs.</remarks>
    RelativeColorimetric = 1,

    /// <summary>Maps out-of-gamut colors to the closest possible colors inside the destination gamut, preserving saturation. This option is appropriate for business graphics where it is important to maintain vivid, saturated colors.</summary>
    Saturation = 2,

    /// <summary>Maps out-of-gamut colors to the closest possible colors inside the destination gamut without preserving white. For device-dependent color spaces, the point of origin is simulated black. For calibrated color spaces, the point of origin is true black. The sRGB color space has a black point equal to RGB (0,0,0), and an XYZ black point equal to the XYZ CIE 1931 origin, which is also XYZ (0,0,0). </summary>
    /// <remarks>Absolute colorimetric intent is most useful if it is desirable to mimic no paper color.</remarks>
    AbsoluteColorimetric = 3
}

/// <summary>
/// Paths are relative; OpenStream and OpenEmbedded differ only in where the file is looked up.
/// </summary>
internal interface IResourceLoader
{
    Stream OpenStream(string relativeFilePath);

    Stream OpenEmbedded(string relativeFilePath);
}

internal enum DocumentViewMode
{
    UseNone,
    UseOutlines,
    UseThumbs,
    FullScreen,
    UseOC,
    UseAttachments
}

/// <summary>
/// None is 0 so a default BreakType means no break.
/// </summary>
internal enum BreakType
{
    None = 0,
    Page = 1,
    Column = 2
}

internal enum LineCapStyle
{
    /// <summary>Squares off and ends the line at the endpoint of the path. </summary>
    Butt = 0,

    /// <summary>Caps the line with a rounded end. </summary>
    Round = 1,

    /// <summary>Squares off the line at a distance that is half the line width past the endpoint of the path. </summary>
    Square = 2,
}

/// <summary>Type of icons used when display an annotation in closed state.</summary>
internal enum AnnotationIconKind
{
    [FieldName(null, false)]
    Unknown = 0,

    /// <summary>
    /// The written name and the member name differ; Checkmark writes as "Check", while
    /// InsertTextCheckmark writes as "Checkmark", so looking members up by written name must use
    /// the attribute.
    /// </summary>
    [FieldName("Check", false)]
    Checkmark = 1,

    [FieldName("Checkmark", false)]
    InsertTextCheckmark = 2,
    /// <summary>
    /// Members with no FieldName attribute presumably use the member name as written.
    /// </summary>
    Circle = 3,
    Comment = 4,
    Cross = 5,
    CrossHairs = 6,
    Help = 7,

    [FieldName("Insert", false)]
    InsertText = 8,
    Key = 9,
    NewParagraph = 10,

    [FieldName("Note", false)]
    TextNote = 11,
    Paragraph = 12,
    RightArrow = 13,
    RightPointer = 14,
    Star = 15,
    UpArrow = 16,
    UpLeftArrow = 17
}

/// <summary>
/// Integer and Number are separate bits, so a value accepted as IntegerOrNumber may carry either
/// bit.
/// </summary>
internal enum ValueTypeFlags : int
{
    /// <summary>Not of a any type.</summary>
    None = 0,

    /// <summary>Boolean type.</summary>
    Boolean = 1 << 0,

    /// <summary>32-bit signed integer type.</summary>
    Integer = 1 << 1,

    /// <summary>Real number type.</summary>
    Number = 1 << 2,

    /// <summary>Expression type (array or string literal containing PostScript code).</summary>
    Expression = 1 << 3,

    /// <summary>Bitwise or of boolean and integer.</summary>
    BooleanOrInteger = Boolean | Integer,

    /// <summary>Bitwise or of integer and number.</summary>
    IntegerOrNumber = Integer | Number,

    /// <summary>Bitwise or of boolean, integer and number.</summary>
    BooleanOrIntegerOrNumber = Boolean | Integer | Number,

    /// <summary>Any of the value types.</summary>
    Any = Boolean | Integer | Number,
}

internal enum SizeCategory
{
    /// <summary>Small unit.</summary>
    Small,

    /// <summary>Medium unit.</summary>
    Medium,

    /// <summary>Large unit.</summary>
    Large
}

/// <summary>Flags that specify various characteristics of the font.</summary>
internal enum FontEmbedding
{
    /// <summary>
    /// Bit 0 is the embedding flag and bit 1 the independence flag; the zero-shifted members name
    /// the cleared state of each bit, so NotEmbedded, Independent and None all equal 0.
    /// </summary>
    NotEmbedded = 0 << 0,
    Embedded = 1 << 0,

    Independent = 0 << 1,
    NotIndependent = 1 << 1,

    /// <summary>
    /// None equals NotEmbedded and Independent, so a test for None cannot tell which cleared bit
    /// was intended.
    /// </summary>
    None = 0,
}

/// <summary>Embedded font encoding.</summary>
internal enum GlyphEncoding
{
    /// <summary>Unknown font encoding.</summary>
    [FieldName(null, false)]
    Unknown = 0,

    /// <summary>Encoding MacRomanEncoding.</summary>
    MacRomanEncoding = 1,

    /// <summary>Encoding MacExpertEncoding.</summary>
    MacExpertEncoding = 2,

    /// <summary>Encoding WinAnsiEncoding.</summary>
    WinAnsiEncoding = 3,
}

/// <summary>Specifies the properties for PAdES signature.</summary>
internal enum SignatureLevel
{
    /// <summary>No PAdES Profile properties.</summary>
    None,

    /// <summary>Basic signature.</summary>
    PAdES_B_B,

    /// <summary>Basic signature with trust on signing time.</summary>
    PAdES_B_T,

    /// <summary>Basic signature with signing-certificate reference, and signature-policy identifier. Includes revocation information.</summary>
    PAdES_B_LT,

    /// <summary>Basic signature with LT mandatory values plus an archive time stamp. Includes revocation information.</summary>
    PAdES_B_LTA
}

internal enum LayoutDirection
{
    None = 0,
    Horizontal = 1,
    Vertical = 2
}

internal enum StringEncodingKind
{
    Literal = 0,
    Hexadecimal = 1
}

/// <summary>
/// Undefined is last rather than 0, so a default MeasureUnit2 is Twips, not Undefined.
/// </summary>
internal enum MeasureUnit2
{
    Twips = 0,
    HalfPts = 1,
    QuarterPts = 2,
    Lines = 3,
    EMU = 4,
    CharUnit100 = 5,
    Undefined = 6
}

/// <summary>Filter type.</summary>
internal enum PngFilterType
{
    /// <summary>No filter.</summary>
    None = 0,
    
    /// <summary>Sub filter.</summary>
    Sub = 1,
    
    /// <summary>Up filter.</summary>
    Up = 2,
    
    /// <summary>Average filter.</summary>
    Average = 3,
    
    /// <summary>Paeth filter.</summary>
    Paeth = 4
}

/// <summary>
/// M11 through M32 hold a 3x2 affine matrix, with M31 and M32 as the translation.
/// </summary>
internal struct GraphicsState3
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public int Left;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public int Top;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public int Right;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public int Bottom;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public int Index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public int Count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double X;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double Y;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double M11;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double M12;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double M21;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double M22;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double M31;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double M32;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double Rotation;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]        
    public double Scale;
}

/// <summary>Specify used to align blocks of text in a column horizontally.</summary>
internal enum FrameAlignment
{
    /// <summary>Alignment to the center of the surrounding body text.</summary>
    Center = 0,

    /// <summary>Alignment within the inside edge of the surrounding body text.</summary>
    Inset = 1,

    /// <summary>Alignment to the left edge of the surrounding body text.</summary>
    Left = 2,

    /// <summary>Alignment to the outside edge of the surrounding body text.</summary>
    Outset = 3,

    /// <summary>Alignment to the right edge of the surrounding body text.</summary>
    Right = 4
}

/// <summary>
/// The order runs Bottom, Middle, Top, so a default value means bottom alignment.
/// </summary>
internal enum VerticalAlignment2
{
    Bottom = 0,
    Middle = 1,
    Top = 2
}

internal enum TextElementKind
{
    Tab = 0,
    LineBreak = 1,
    ClearedLineBreak = 2,
    CarriageReturn = 3,
    Blank = 4
}

/// <summary>
/// The underlying type is ushort and numbering starts at 1, so a zero or default value matches no
/// member.
/// </summary>
internal enum ThumbnailKind : ushort
{
    FullImage = 1,
    Preview = 2,
    SinglePage = 3
}

/// <summary>
/// Numbering starts at 1, so a zero read from data matches no member.
/// </summary>
internal enum ImagePlacement : ushort
{
    None = 1,
    Horizontal = 2,
    FloatingPoint = 3
}

internal enum FontPitch
{
    /// <summary>Default pitch.</summary>
    DEFAULT_PITCH = 0,

    /// <summary>Fixed pitch.</summary>
    FIXED_PITCH = 1,

    /// <summary>Variable pitch.</summary>
    VARIABLE_PITCH = 2,
}

/// <summary>
/// Each value is a ternary raster operation code; the name gives the operation in reverse Polish
/// form over D (destination), S (source) and P (pattern).
/// </summary>
internal enum RasterOperation : uint
{
    BLACKNESS = 66u,
    DPSOON = 66185u,
    DPSONA = 134281u,
    PSON = 196778u,
    SDPONA = 265352u,
    DPON = 327849u,
    PDSXNON = 395365u,
    PDSAON = 459461u,
    SDPNAA = 528136u,
    PDSXON = 590405u,
    DPNA = 656169u,
    SPNA = 787236u,
    PDSNAON = 854821u,
    PDSONON = 919717u,
    PN = 983041u,
    PDSONA = 1051781u,
    NOTSRCERASE = 1114278u,
    SDPXNON = 1181800u,
    SDPAON = 1245896u,
    DPSXNON = 1312873u,
    DPSAON = 1376969u,
    PSDPSANAXX = 1465546u,
    SSPXDSXAXN = 1514836u,
    SPXPDXA = 1576281u,
    SDPSANAXN = 1645768u,
    PDSPAOX = 1705669u,
    SDPSXAXN = 1771368u,
    PSDPAOX = 1836746u,
    DSPDXAXN = 1902438u,
    PDSOX = 1966501u,
    PDSOAN = 2032517u,
    DPSNAA = 2101001u,
    SDPXON = 2163272u,
    DSNA = 2229030u,
    SPDNAON = 2296612u,
    SPXDSXA = 2362709u,
    PDSPANAXN = 2432197u,
    SDPSAOX = 2492104u,
    SDPSXNOX = 2562152u,
    DPSXA = 2622313u,
    PSDPSAOXXN = 2692810u,
    DPSANA = 2755785u,
    SPDSOAX = 2885508u,
    PSDNOX = 2950666u,
    PSDPXOX = 3016266u,
    PSDNOAN = 3083818u,
    PSNA = 3146538u,
    SDPNAON = 3214120u,
    SDPSOOX = 3278472u,
    NOTSRCCOPY = 3342344u,
    SPDSAOX = 3409604u,
    SPDSXNOX = 3479652u,
    SDPOX = 3539368u,
    SDPOAN = 3605384u,
    PSDPOAX = 3671946u,
    SPDNOX = 3737092u,
    SPDSXOX = 3802692u,
    SPDNOAN = 3870244u,
    PSX = 3932234u,
    SPDSONOX = 4004004u,
    SPDSNAOX = 4070180u,
    PSAN = 4129002u,
    PSDNAA = 4198154u,
    DPSXON = 4260425u,
    SDXPDXA = 4328797u,
    SPDSANAXN = 4398276u,
    SRCERASE = 4457256u,
    DPSNAON = 4524841u,
    DSPDAOX = 4589254u,
    PSDPXAXN = 4654954u,
    SDPXA = 4719464u,
    PDSPDAOXXN = 4789957u,
    DPSDOAX = 4851593u,
    SDPANA = 4984008u,
    SSPXDSXOXN = 5052756u,
    PDSPXOX = 5113413u,
    PDSNOAN = 5180965u,
    PDNA = 5243685u,
    DSPNAON = 5311270u,
    DPSDAOX = 5375689u,
    SPDSXAXN = 5441380u,
    DPSONON = 5507241u,
    DSTINVERT = 5570569u,
    DPSOX = 5636521u,
    DPSOAN = 5702537u,
    PDSPOAX = 5769093u,
    DPSNOX = 5834249u,
    PATINVERT = 5898313u,
    DPSDONOX = 5970089u,
    DPSDXOX = 6030921u,
    DPSNOAN = 6098473u,
    DPSDNAOX = 6167337u,
    DPAN = 6226153u,
    PDSXA = 6292325u,
    DSPDSAOXXN = 6362822u,
    DSPDOAX = 6424454u,
    SDPNOX = 6489608u,
    SDPSOAX = 6555528u,
    DSPNOX = 6620678u,
    SRCINVERT = 6684742u,
    SDPSONOX = 6756520u,
    DSPDSONOXXN = 6838438u,
    PDSXXN = 6881605u,
    DPSAX = 6947305u,
    SDPAX = 7078376u,
    PDSPDOAXXN = 7149445u,
    SDPSNOAX = 7216680u,
    PDXNAN = 7277669u,
    PDSANA = 7343301u,
    SSDXPDXAXN = 7413084u,
    SDPSXOX = 7472712u,
    SDPNOAN = 7540264u,
    DSPDXOX = 7603782u,
    DSPNOAN = 7671334u,
    SDPSNAOX = 7740200u,
    DSAN = 7799014u,
    PDSAX = 7864805u,
    DSPDSOAXXN = 7935878u,
    DPSDNOAX = 8003113u,
    SDPXNAN = 8064104u,
    SPDSNOAX = 8134180u,
    DPSXNAN = 8195177u,
    SPXDSXO = 8259925u,
    DPSAAN = 8324041u,
    DPSAA = 8389609u,
    SPXDSXON = 8456565u,
    DPSXNA = 8522825u,
    SPDSNOAXN = 8592900u,
    SDPXNA = 8653896u,
    PDSPNOAXN = 8723973u,
    DSPDSOAXX = 8787878u,
    PDSAXN = 8847813u,
    SRCAND = 8913094u,
    SDPSNAOXN = 8985352u,
    DSPNOA = 9047558u,
    SDPNOA = 9178632u,
    SDPSXOXN = 9242216u,
    SSDXPDXAX = 9313660u,
    PDSANAN = 9374949u,
    PDSXNA = 9440325u,
    SDPSNOAXN = 9510408u,
    DPSDPOAXX = 9574313u,
    SPDAXN = 9634244u,
    PSDPSOAXX = 9705386u,
    DPSAXN = 9765321u,
    DPSXX = 9830761u,
    PSDPSONOXX = 9918602u,
    SDPSONOXN = 9967752u,
    DSXN = 10027110u,
    DPSNAX = 10094345u,
    SDPSOAXN = 10160040u,
    SPDNAX = 10225412u,
    DSPDOAXN = 10291110u,
    DSPDSAOXX = 10360550u,
    PDSXAN = 10421061u,
    DPA = 10485961u,
    PDSPNAOXN = 10558213u,
    DPSNOA = 10620425u,
    DPSDXOXN = 10684009u,
    PDSPONOXN = 10754181u,
    PDXN = 10813541u,
    DSPNAX = 10880774u,
    PDSPOAXN = 10946469u,
    DPSOA = 11010985u,
    DPSOXN = 11075977u,
    /// <summary>
    /// D leaves the destination unchanged, and BLACKNESS and WHITENESS ignore all inputs.
    /// </summary>
    D = 11141161u,
    SPDSXAX = 11274052u,
    DPSDAOXN = 11339497u,
    DSPNAO = 11406086u,
    DPNO = 11469353u,
    PDSNOA = 11537925u,
    PDSPXOXN = 11601509u,
    SSPXDSXOX = 11671924u,
    SDPANAN = 11734248u,
    PSDNAX = 11798282u,
    DPSDOAXN = 11863977u,
    DPSDPAOXX = 11933417u,
    SDPXAN = 11993928u,
    PSDPXAX = 12060490u,
    DSPDAOXN = 12125926u,
    DPSNAO = 12192521u,
    MERGEPAINT = 12255782u,
    SPDSANAX = 12328164u,
    SDXPDXAN = 12389757u,
    DPSXO = 12452457u,
    DPSANO = 12519625u,
    MERGECOPY = 12583114u,
    SPDSNAOXN = 12655364u,
    SPDSONOXN = 12720260u,
    PSXN = 12779626u,
    SPDNOA = 12848644u,
    SPDSXOXN = 12912228u,
    SDPNAX = 12977928u,
    PSDPOAXN = 13043626u,
    SDPOA = 13108136u,
    SPDOXN = 13173124u,
    DPSDXAX = 13240137u,
    SRCCOPY = 13369376u,
    SDPONO = 13437064u,
    SDPNAO = 13503240u,
    SPNO = 13566500u,
    PSDPXOXN = 13698666u,
    PDSNAX = 13764357u,
    SPDSOAXN = 13830052u,
    SSPXPDXAX = 13901176u,
    DPSANAN = 13962473u,
    PSDPSAOXX = 14030570u,
    DPSXAN = 14091081u,
    PDSPXAX = 14157637u,
    SDPSAOXN = 14223080u,
    DPSDANAX = 14294249u,
    SPXDSXAN = 14355829u,
    SPDNAO = 14420740u,
    SDNO = 14484008u,
    SDPXO = 14549608u,
    SDPANO = 14616776u,
    PDSOA = 14680997u,
    PDSOXN = 14745989u,
    DSPDXAX = 14812998u,
    PSDPAOXN = 14878442u,
    SDPSXAX = 14944072u,
    PDSPAOXN = 15009509u,
    SDPSANAX = 15080680u,
    SPXPDXAN = 15142265u,
    SSPXDSXAX = 15211892u,
    DSPDSANAXXN = 15293670u,
    DPSAO = 15336169u,
    SDPAO = 15467240u,
    SDPXNO = 15534152u,
    SRCPAINT = 15597702u,
    SDPNOO = 15665672u,
    PATCOPY = 15728673u,
    PDSONO = 15796357u,
    PDSNAO = 15862533u,
    PSNO = 15925802u,
    PSDNAO = 15993610u,
    PDNO = 16056869u,
    PDSXO = 16122469u,
    PDSANO = 16189637u,
    PDSAO = 16253669u,
    PDSXNO = 16320581u,
    DPO = 16384137u,
    PATPAINT = 16452105u,
    PSO = 16515210u,
    PSDNOO = 16583178u,
    DPSOO = 16646825u,
    WHITENESS = 16711778u,
}

/// <summary>
/// Members are single bits, so several can be combined on one path command.
/// </summary>
[Flags]
internal enum PathCommandFlags
{
    PC_RESERVED = 1,

    PC_EXPLICIT = 2,

    PC_NOCOLLAPSE = 4
}

/// <summary>
/// Unknown is 0 so an unset format is never taken as a real one.
/// </summary>
internal enum ImageFormat2
{
    Unknown = 0,
    Bmp = 1,
    Gif = 2,
    Icon = 3,
    Jpeg = 4,
    Png = 5,
    Tiff = 6,
    Wmp = 7,
    Jpeg2000 = 8,
    /// <summary>
    /// Wmf and Emf are vector metafile formats.
    /// </summary>
    Wmf = 9,
    Emf = 10,
    Svg = 11
}

/// <summary>Image exceeded brush limit behavior.</summary>
internal enum TilingMode
{
    /// <summary>Whole image is not repeated.</summary>
    None = 0,

    /// <summary>Whole image is repeated without transformations.</summary>
    Repeat = 1,

    /// <summary>Whole image is repeated with nearest horizontal/vertical reflections.</summary>
    Reflect = 2,

    /// <summary>Not fill the shape.</summary>
    DontFill = 3
}

/// <summary>
/// GetSize should give the number of bytes Save writes, so that Load reads back exactly that many.
/// </summary>
internal interface IBinaryRecord
{
    int GetSize();

    /// <summary>Reads the property.</summary>
    void Load(BinaryReader reader);

    /// <summary>Writes the property.</summary>
    void Save(BinaryWriter writer);

    string GetKey();
}

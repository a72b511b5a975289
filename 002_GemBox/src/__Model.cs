using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

/// <summary>
/// Specifies end cap styles for lines.
/// </summary>
internal enum CapKind
{

    /// <summary>
    /// The line has a square end that does not extend beyond the endpoint of the line.
    /// A square end cap is equivalent to specifying no end cap at all.
    /// </summary>
    Butt,

    /// <summary>
    /// The line is extended beyond the end of the line by decreasing the radius of a semicircle 
    /// that is centered on the end of the line.
    /// </summary>
    Round,

    /// <summary>
    /// The line is extended beyond the end of the line by decreasing the height of a rectangle 
    /// that is vertical to the line and has its center on the end of the line.
    /// </summary>
    Square,

    /// <summary>
    /// Implicit values continue after Square, giving Polygon 3 and Joined 4; inserting a member
    /// above them shifts both.
    /// </summary>
    Polygon,

    Joined
}

/// <summary>
/// The field names carry no meaning; each slot's role is fixed only by how callers read and write
/// it, so reordering or reusing one changes every use. DebuggerBrowsable Never hides them from
/// debugger variable windows. As a struct it is copied on assignment, so changes to a copy do not
/// reach the original.
/// </summary>
internal struct LayoutRequest
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int IntField0;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int IntField1;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int IntField2;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int IntField3;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int IntField4;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int IntField5;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField0;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField1;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField2;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField3;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField4;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField5;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField6;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField7;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField8;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double DoubleField9;
}

/// <summary>
/// Defines constants that specify the type of Microsoft Windows metafile.
/// </summary>
internal enum MetafileSignature : uint
{
    /// <summary>
    /// The underlying type is uint; a 32-bit value cast to this enum that matches neither member is
    /// still a valid value, so it needs an explicit check.
    /// </summary>
    ENHMETA_SIGNATURE = 1179469088,
    EPS_SIGNATURE = 1179865157,
}

internal enum BrushBounds
{
    /// <summary>
    /// All is -1, with every bit set, so masking with it keeps every flag, including any added
    /// later.
    /// </summary>
    All = -1,
    /// <summary>
    /// The shape does not need either rasterization or off-screen transparency group.
    /// The element can be rendered into Figure/Graphics, i.e. its internal visual can be converted to DrawingVisual and added to the parent visual.
    /// </summary>
    None = 0,
    /// <summary>
    /// Values are powers of two meant to be combined, for example HasRasterizedShading |
    /// HasNonDefaultBlendMode = 5. Without the Flags attribute, ToString on such a combination
    /// prints the number.
    /// </summary>
    HasRasterizedShading = 1,
    HasZeroStrokeWidth = 2,
    HasNonDefaultBlendMode = 4,
}

internal enum VerticalAlignment
{
    /// <summary>
    /// Bottom is 0, so default(VerticalAlignment) and unset fields read as Bottom.
    /// </summary>
    Bottom,

    Middle,

    Top
}

internal enum ContainmentState2
{
    /// <summary>
    /// IsOn is 0 and therefore the default value.
    /// </summary>
    IsOn,
    IsInside,
    IsOutside,
}

/// <summary>
/// Specifies the edge alignment for horizontal positioning relative to other ruby text content.
/// </summary>
internal enum TextContext
{
    Both,
    Left,
    Right,
    /// <summary>
    /// Implicit values run from Both 0 to Largest 3; Both is the default.
    /// </summary>
    Largest
}

internal enum ImageViewMode : ushort
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 is not a named member and should be checked
    /// before use.
    /// </summary>
    FullImage = 1,
    Preview = 2,
    SinglePage = 3
}

/// <summary>
/// Specifies the current rendering mode of the shading sampler.
/// </summary>
internal enum AutoSetting
{
    /// <summary>
    /// Each shading uses its own rasterization algorithms. The AA quality is depended
    /// on the rendering device.
    /// </summary>
    Standard,
    /// <summary>
    /// Results to more aliased rasterization than <see cref="F:GemBox.Rendering.Shading.Sampler.RenderingMode.Standard" />. All shadings of the
    /// type 1, 2, 3 and 7 are rasterized by using <see cref="M:GemBox.Rendering.Device.IRenderingDevice.DrawTriangle(GemBox.Geometry.Point32F,GemBox.Geometry.Point32F,GemBox.Geometry.Point32F,GemBox.Color.IColorPattern,GemBox.Rendering.Pipeline.ColorMode)" />.
    /// </summary>
    None,
    /// <summary>
    /// If shading is part of the AA geometry, then it is used <see cref="F:GemBox.Rendering.Shading.Sampler.RenderingMode.Standard" />, otherwise used <see cref="F:GemBox.Rendering.Shading.Sampler.RenderingMode.None" />.
    /// </summary>
    Auto
}

internal enum TabAlignment2
{
    /// <summary>
    /// Left is 0 and is the value of unset fields.
    /// </summary>
    Left,
    Center,
    Right,
    Decimal
}

internal enum TextDirection
{
    /// <summary>
    /// LeftToRight is 0 and is the default.
    /// </summary>
    LeftToRight,
    TopToBottom,
    BottomToTop,
    TopToBottomEastAsian,
    TopToBottomEastAsianLeft
}

/// <summary>
/// Bt709 is 0, so an unset value means BT.709.
/// </summary>
internal enum ColorMatrixStandard
{
    /// <summary>
    /// Specifies the BT.709 standard, intended for high definition television (HDTV) content.
    /// </summary>
    Bt709,
    /// <summary>
    /// Specifies the BT.601 standard, intended for standard definition television (SDTV) content.
    /// </summary>
    Bt601
}

internal enum StreamEncoding : byte
{
    /// <summary>
    /// Byte-backed; Plain is 0 and is the default.
    /// </summary>
    Plain,
    Binary
}

internal interface ValueBase
{
    T ReadValue<T>();
}

internal enum RowEncoding
{
    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    None,
    RunLength
}

internal enum StrokeJoin
{
    /// <summary>
    /// Miter is 0 and is the default.
    /// </summary>
    Miter,

    Round,

    Bevel
}

/// <summary>
/// Identifies the type of transformation performed by the transformation matrix.
/// </summary>
internal enum MatrixKind
{
    /// <summary>
    /// Identity transformation.
    /// </summary>
    Identity,
    /// <summary>
    /// Implicit values are Translation 1, Scaling 2, TranslationScaling 3 and Unknown 4.
    /// TranslationScaling equals Translation | Scaling numerically, but there is no Flags
    /// attribute, so compare whole values, not bits.
    /// </summary>
    Translation,
    Scaling,
    TranslationScaling,
    /// <summary>
    /// Unknown type of transformation.
    /// </summary>
    Unknown,
}

/// <summary>
/// Specifies rendering intent of color management system.
/// </summary>
internal enum RenderingIntent2
{
    /// <summary>
    /// Specifies nothing.
    /// </summary>
    [FieldName(null, false)]
    Unknown,

    /// <summary>
    /// Colors that are in gamut are unchanged. Colors that are out of gamut are mapped to the
    /// closest possible value in gamut and the rest are shifted inside gamut preserving saturation.
    /// </summary>
    AbsoluteColorimetric,

    /// <summary>
    /// Colors are shifted to fit within gamut using the white-point matching.
    /// </summary>
    RelativeColorimetric,

    /// <summary>
    /// Preserves the saturation level of the image, while maintaining the appearance of colors.
    /// This compromise is a visual match.
    /// </summary>
    Saturation,

    /// <summary>
    /// Colors are shifted to fit within gamut and the rest are scaled down to preserve
    /// the appearance of colors relative to each other.
    /// </summary>
    Perceptual
}

/// <summary>
/// Specifies filter to apply to sample while rendering image.
/// </summary>
internal enum ColorValue2
{
    /// <summary>
    /// Specifies the global filter.
    /// </summary>
    Global,
    /// <summary>
    /// Specifies the local filter.
    /// </summary>
    Local
}

/// <summary>
/// Specifies the predictor function used before data is compressed.
/// </summary>
internal enum PngFilterType3
{
    /// <summary>
    /// No prediction. Suitable for images with detail in every pixel
    /// described by discontinuous code values, such as a screened halftone image.
    /// </summary>
    None,
    /// <summary>
    /// Predict an assumption of continuous tone.
    /// </summary>
    Sub,
    /// <summary>
    /// Predict an assumption of continuous tone.
    /// </summary>
    Up,
    /// <summary>
    /// Predict an assumption of continuous tone.
    /// </summary>
    Average,
    /// <summary>
    /// Most effective predictor for continuous tone images.
    /// </summary>
    Paeth
}

/// <summary>
/// Represents the tag and type signatures used in ICC profile files.
/// </summary>
internal enum IccTagType2 : uint
{
    /// <summary>
    /// Curve set processing element
    /// </summary>
    CurveSet = 1668707188,
    /// <summary>
    /// Matrix processing element
    /// </summary>
    Matrix = 1835103334,
    /// <summary>
    /// CLUT processing element
    /// </summary>
    Clut = 1668052340,
    /// <summary>
    /// Begin curve set
    /// </summary>
    BAcs = 1648444243,
    /// <summary>
    /// End curve set
    /// </summary>
    EAcs = 1698775891,
}

/// <summary>
/// Specifies substitution method used in substitution of invalid characters.
/// </summary>
internal enum CharacterKind
{
    /// <summary>
    /// Invalid characters are substituted to <c>TAB</c>.
    /// </summary>
    Tab,
    /// <summary>
    /// Invalid characters are substituted to <c>LF</c>.
    /// </summary>
    LineBreak,
    /// <summary>
    /// Invalid characters are not substituted at all.
    /// </summary>
    ClearedLineBreak,
    /// <summary>
    /// Invalid characters are substituted to <c>CR</c>.
    /// </summary>
    CarriageReturn,
    /// <summary>
    /// Invalid characters are substituted to <c>SP</c>.
    /// </summary>
    Blank
}

/// <summary>
/// Defines constants that specify the reference point for seek transactions.
/// </summary>
internal enum SyncContext
{
    /// <summary>
    /// The seek transaction refers to the beginning of the stream.
    /// </summary>
    Begin = 0,
    /// <summary>
    /// The seek transaction refers to the current stream position.
    /// </summary>
    Current = 1
}

internal enum EncodeOptimization
{
    /// <summary>
    /// Implicit values run from 0 to 3; RdOptNone is the default.
    /// </summary>
    RdOptNone,
    RdOptBasic,
    RdOptTrellis,
    RdOptTrellisAll
}

internal interface SignatureHandler
{
    byte[] ComputeSignature(global::System.IO.Stream stream);
}

internal interface IBlockLayout
{
    byte ReadByte();
    int GetLength();
    int ReadInto(global::System.Span<byte> buffer);
}

/// <summary>
/// Specifies the available compression levels when creating a zlib data stream.
/// </summary>
internal enum JpegLevel
{
    /// <summary>
    /// The fastest level of compression. This setting preserves the most speed at the cost of compression ratio.
    /// </summary>
    Level0 = 0,
    /// <summary>
    /// The fastest level of compression. This setting preserves the most speed at the cost of compression ratio.
    /// </summary>
    Fastest = 0,
    /// <summary>
    /// Level0 and Fastest share 0, Level4 and Default share 4, and Level6 and BestQuality share 6,
    /// so the valid range is 0 to 6. For a shared value ToString may return either name, so compare
    /// numbers, not names.
    /// </summary>
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    /// <summary>
    /// The default level of compression. This setting is a balance between compression ratio and speed.
    /// </summary>
    Default = 4,
    Level5 = 5,
    Level6 = 6,
    /// <summary>
    /// The highest level of compression. This setting achieves the smallest output at the cost of speed.
    /// </summary>
    BestQuality = 6
}

internal interface IVectorStore
{
    System.Numerics.Vector4 GetFirstVector();
    void SetFirstVector(System.Numerics.Vector4 value);
    void SetSecondVector(System.Numerics.Vector4 value);
    System.Numerics.Vector4 GetSecondVector();
}

/// <summary>
/// The order differs from RenderingIntent2: here Perceptual is 0 and AbsoluteColorimetric is 3,
/// while RenderingIntent2 puts Unknown at 0 and AbsoluteColorimetric at 1. A cast between the two
/// maps to the wrong intent, so convert by member name.
/// </summary>
internal enum ColorKeyValue : byte
{
    Perceptual,
    RelativeColorimetric,
    Saturation,
    AbsoluteColorimetric
}

internal enum DecodeBuffer : ushort
{
    /// <summary>
    /// None is 1, not 0, so default(DecodeBuffer) is not None and names no member.
    /// </summary>
    None = 1,
    Horizontal = 2,
    FloatingPoint = 3
}

internal interface IEncodingInfo
{
    PixelFormat2? GetNullableFilter();
    RowEncoding GetFilterMode();
}

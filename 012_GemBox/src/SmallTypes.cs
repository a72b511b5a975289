// Small enums, an interface and a delegate that the files use and that exist nowhere, in the whole shape their callers show.

/// <summary>
/// TIFF/EXIF field types, numbered as in the TIFF specification (ExifReader sizes values by them).
/// </summary>
internal enum ExifType : ushort
{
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
    Double = 12,
}

/// <summary>
/// Image orientation; callers convert the EXIF/TIFF orientation tag (1 to 8) as (Orientation)(tag - 1).
/// </summary>
internal enum Orientation
{
    RotateNoneFlipNone,
    RotateNoneFlipX,
    RotateNoneFlipXY,
    RotateNoneFlipY,
    Rotate90FlipX,
    Rotate90FlipNone,
    Rotate90FlipY,
    Rotate90FlipXY,
}

/// <summary>
/// Colour type the encoder options set (ImageCodec3 maps ColorSpace Gray, Rgb and Cmyk onto it).
/// </summary>
internal enum FilterType
{
    None,
    Gray,
    Cmyk,
}

/// <summary>
/// A source whose content is split into tiles (TileGrid2 checks a source's TileCount).
/// </summary>
internal interface IRasterSource
{
    int TileCount();
}

/// <summary>
/// A log sink: ActivityTracker combines these and invokes them with each message.
/// </summary>
internal delegate void LogHandler(string message);

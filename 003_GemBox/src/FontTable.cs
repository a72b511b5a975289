using System.ComponentModel;

/// <summary>
/// Tag type.
/// </summary>
internal enum FontTable : uint
{
    /// <summary>
    /// Character to glyph mapping.
    /// </summary>
    [Description("Character to glyph mapping")]
    cmap = 0x636D6170U,

    /// <summary>
    /// Font header.
    /// </summary>
    [Description("Font header")]
    head = 0x68656164U,

    /// <summary>
    /// Horizontal header.
    /// </summary>
    [Description("Horizontal header")]
    hhea = 0x68686561U,

    /// <summary>
    /// Horizontal metrics.
    /// </summary>
    [Description("Horizontal metrics")]
    HorizontalMetrics = 0x686D7478U,

    /// <summary>
    /// Maximum profile.
    /// </summary>
    [Description("Maximum profile")]
    maxp = 0x6D617870U,

    /// <summary>
    /// Naming table.
    /// </summary>
    [Description("Naming table")]
    name = 0x6E616D65U,

    /// <summary>
    /// OS/2 and Windows specific metrics.
    /// </summary>
    [Description("OS/2 and Windows specific metrics")]
    OS2Metrics = 0x4F532F32U,

    /// <summary>
    /// PostScript information.
    /// </summary>
    [Description("PostScript information")]
    post = 0x706F7374U,

    /// <summary>
    /// Control Value Table.
    /// </summary>
    [Description("Control Value Table")]
    ControlValueTable = 0x63767420U,

    /// <summary>
    /// Font program.
    /// </summary>
    [Description("Font program")]
    FontProgram = 0x6670676DU,

    /// <summary>
    /// Glyph data.
    /// </summary>
    [Description("Glyph data")]
    GlyphData = 0x676C7966U,

    /// <summary>
    /// Index to location.
    /// </summary>
    [Description("Index to location")]
    loca = 0x6C6F6361U,

    /// <summary>
    /// CVT Program.
    /// </summary>
    [Description("CVT Program")]
    prep = 0x70726570U,

    /// <summary>
    /// Grid-fitting/Scan-conversion.
    /// </summary>
    [Description("Grid-fitting/Scan-conversion")]
    gasp = 0x67617370U,

    /// <summary>
    /// Compact Font Format 1.0.
    /// </summary>
    [Description("Compact Font Format 1.0")]
    CompactFontFormat = 0x43464620U,

    /// <summary>
    /// Embedded bitmap data.
    /// </summary>
    [Description("Embedded bitmap data")]
    EmbeddedBitmapData = 0x45424454U,

    /// <summary>
    /// Color bitmap data.
    /// </summary>
    [Description("Color bitmap data")]
    ColorBitmapData = 0x43424454U,

    /// <summary>
    /// Standard bitmap graphics.
    /// </summary>
    [Description("Standard bitmap graphics")]
    sbix = 0x73626978U,

    /// <summary>
    /// Bitmap font header.
    /// </summary>
    [Description("Bitmap font header")]
    bhed = 0x62686564U,

    /// <summary>
    /// Color glyph layers.
    /// </summary>
    [Description("Color glyph layers")]
    COLR = 0x434F4C52U,

    /// <summary>
    /// Color palette.
    /// </summary>
    [Description("Color palette")]
    CPAL = 0x4350414CU,

    /// <summary>
    /// Font variations.
    /// </summary>
    [Description("Font variations")]
    fvar = 0x66766172U,

    /// <summary>
    /// Digital signature.
    /// </summary>
    [Description("Digital signature")]
    DSIG = 0x44534947U,

    /// <summary>
    /// Horizontal device metrics.
    /// </summary>
    [Description("Horizontal device metrics")]
    HorizontalDeviceMetrics = 0x68646D78U,

    /// <summary>
    /// Kerning.
    /// </summary>
    [Description("Kerning")]
    kern = 0x6B65726EU,

    /// <summary>
    /// Linear threshold data.
    /// </summary>
    [Description("Linear threshold data")]
    LinearThreshold = 0x4C545348U,

    /// <summary>
    /// PCL 5 data.
    /// </summary>
    [Description("PCL 5 data")]
    Pcl5Data = 0x50434C54U,

    /// <summary>
    /// Vertical device metrics.
    /// </summary>
    [Description("Vertical device metrics")]
    VerticalDeviceMetrics = 0x56444D58U,

    /// <summary>
    /// Vertical Metrics header.
    /// </summary>
    [Description("Vertical Metrics header")]
    VerticalHeader = 0x76686561U,

    /// <summary>
    /// Vertical Metrics.
    /// </summary>
    [Description("Vertical Metrics")]
    VerticalMetrics = 0x766D7478U
}

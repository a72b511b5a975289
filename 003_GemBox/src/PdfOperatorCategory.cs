/// <summary>
/// Sixteen categories for grouping PDF content stream operators, from general graphics state
/// through marked content and compatibility.
/// </summary>
internal enum PdfOperatorCategory
{
    GeneralGraphicsState,
    SpecialGraphicsState,
    PathConstruction,
    PathPainting,
    ClippingPaths,
    TextObjects,
    TextState,
    TextPositioning,
    TextShowing,
    Type3Fonts,
    Color,
    ShadingPatterns,
    InlineImages,
    XObjects,
    MarkedContent,
    Compatibility,
}

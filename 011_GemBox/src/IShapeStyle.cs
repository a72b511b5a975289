/// <summary>
/// Represents a common interface for graphics and shape render types.
/// </summary>
internal interface IShapeStyle
{
    /// <summary>
    /// Nullable getters may return null, so callers must handle an absent value for each property.
    /// </summary>
    FillPaint? GetFillPaint();
    StrokePaint? GetStrokePaint();
    PngFilterType? GetLineJoin();
    TextStyle GetTextStyle();
    int GetWidth();
    float? GetOpacity();
    ColorSpace GetResource();
    byte GetFlags();
    InterlaceMode? GetBlendMode();
    bool IsVisible();
    ClipMode? GetClipMode();
    Transform2 GetTransform();
}

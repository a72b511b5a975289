/// <summary>
/// Style provider with an enabled switch and getters for palette, settings and metadata.
/// </summary>
internal interface IStyleProvider
{
    AffineTransform2 GetPalette();

    bool IsEnabled();

    void SetEnabled(bool enabled);

    ShapePath GetSettings();

    ColorSpace3 GetMetadata();
}

/// <summary>
/// Stores an optional color and an enabled flag given at construction.
/// </summary>
internal sealed class OptionalSettings<TPixel> : SettingsBase<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public OptionalSettings(ColorValue? color, bool enabled)
    {
        this.color = color;
        this.enabled = enabled;
    }
}

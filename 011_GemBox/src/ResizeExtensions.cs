/// <summary>
/// Pads a CacheBase out to a requested size through Resizer.Apply, never shrinking it.
/// </summary>
internal static class ResizeExtensions {
    public static CacheBase Resize(this CacheBase source, int width, int height) {
        // default(IValue) is null, since IValue is an interface type.
        return Resize(source, width, height, default(IValue));
    }
    public static CacheBase Resize(this CacheBase source, int width, int height, IValue value) {
        BoxSize size = source.GetSize();
        ResizeOptions options = new ResizeOptions();
        // Each dimension takes the larger of requested and current size: a 100x50 source asked for
        // 80x120 becomes 100x120.
        options.SetSize(new BoxSize(System.Math.Max(width, size.GetWidth()), System.Math.Max(height, size.GetHeight())));
        options.SetMode(ResizeMode.BoxPad);
        options.SetAppearance(ObjectDefaults.GetDefaultH());
        options.SetValue(value);
        ResizeOptions settings = options;
        return Resizer.Apply(source, settings);
    }
}

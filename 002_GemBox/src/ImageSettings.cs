/// <summary>
/// Image options with a source and a pixel format; Clone copies both values.
/// </summary>
internal sealed class ImageSettings : CloneableBase
{
    ImageSourceInfo source;

    BitsPerPixel pixelFormat = BitsPerPixel.Pixel24;

    internal ImageSourceInfo GetSource() => source;

    internal void SetSource(ImageSourceInfo b) => source = b;

    /// <summary>
    /// Gets the pixel format.<br />
    /// Default value is 24 bits per pixel.
    /// </summary>
    internal BitsPerPixel GetPixelFormat() => pixelFormat;

    internal void SetPixelFormat(BitsPerPixel b) => pixelFormat = b;

    /// <summary>
    /// Creates a new instance of <see cref="ImageSettings" /> class.
    /// </summary>
    public ImageSettings()
    {
    }

    ImageSettings(ImageSettings a)
    {
        SetPixelFormat(a.GetPixelFormat());
        // The source reference is shared, not deep-copied, so the clone and the original point to
        // the same source object.
        SetSource(a.GetSource());
    }

    /// <returns>A new copy of <see cref="ImageSettings" />.</returns>
    public CloneableBase Clone() => new ImageSettings(this);
}

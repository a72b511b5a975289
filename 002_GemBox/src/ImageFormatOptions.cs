/// <summary>
/// Holds an image pixel format (`Pixel24` unless changed) and a bit depth (0 unless changed).
/// `Clone` uses the private copy constructor, which copies both values through the getters and
/// setters into a new instance.
/// </summary>
internal sealed class ImageFormatOptions : CloneableBase
{
    private PixelFormat2 pixelFormat = PixelFormat2.Pixel24;

    private byte bitDepth;

    public ImageFormatOptions()
    {
    }

    private ImageFormatOptions(ImageFormatOptions other)
    {
        SetPixelFormat(other.GetPixelFormat());
        SetBitDepth(other.GetBitDepth());
    }

    public PixelFormat2 GetPixelFormat()
    {
        return pixelFormat;
    }

    public void SetPixelFormat(PixelFormat2 value)
    {
        pixelFormat = value;
    }

    public byte GetBitDepth()
    {
        return bitDepth;
    }

    public void SetBitDepth(byte value)
    {
        bitDepth = value;
    }

    public CloneableBase Clone()
    {
        return new ImageFormatOptions(this);
    }
}

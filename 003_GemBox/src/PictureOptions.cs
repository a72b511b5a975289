/// <summary>
/// Holds a colour-info HeaderVersion and a pixel format that starts at Pixel24. Transform returns a
/// new instance from the private copy constructor, which assigns both fields from the source.
/// Setting either field on the result therefore leaves the source unchanged.
/// </summary>
internal sealed class PictureOptions : ISelfTransform
{
    private HeaderVersion colorInfo;
    private BitDepth pixelFormat = BitDepth.Pixel24;

    public PictureOptions()
    {
    }

    private PictureOptions(PictureOptions source)
    {
        this.SetPixelFormat(source.GetPixelFormat());
        this.SetColorInfo(source.GetColorInfo());
    }

    public HeaderVersion GetColorInfo()
    {
        return this.colorInfo;
    }

    public void SetColorInfo(HeaderVersion value)
    {
        this.colorInfo = value;
    }

    public BitDepth GetPixelFormat()
    {
        return this.pixelFormat;
    }

    public void SetPixelFormat(BitDepth value)
    {
        this.pixelFormat = value;
    }

    public ISelfTransform Transform()
    {
        return new PictureOptions(this);
    }
}

/// <summary>
/// Holds encoder settings and TIFF metadata. Clone goes through the private copy constructor, which
/// copies only Options, so the clone's Metadata starts unset.
/// </summary>
internal sealed class ImageEncoder : IChainable
{
    private EncoderSettings options;

    private TiffFormat metadata;

    public ImageEncoder()
    {
    }

    private ImageEncoder(ImageEncoder source)
    {
        Options(source.Options());
    }

    public EncoderSettings Options()
    {
        return options;
    }

    public void Options(EncoderSettings value)
    {
        options = value;
    }

    public TiffFormat Metadata()
    {
        return metadata;
    }

    public void Metadata(TiffFormat value)
    {
        metadata = value;
    }

    public IChainable Clone()
    {
        return new ImageEncoder(this);
    }
}

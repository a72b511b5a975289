/// <summary>
/// Holds a non-null IPixelStorage, either given or created by default, and creates HistogramVolume
/// encoders. CreateEncoder uses the destination passed to it, not the stored IPixelStorage.
/// </summary>
internal sealed class ImageEncoderFactory : hwn
{
    private readonly IPixelStorage pixelStorage;

    public ImageEncoderFactory() : this(new IPixelStorage()) { }

    public ImageEncoderFactory(IPixelStorage pic)
    {
        Guard.NotNull<IPixelStorage>(pic, ResourceStrings.GetString(-1865254999));
        this.pixelStorage = pic;
    }

    public IPixelStorage GetConfiguration()
    {
        return this.pixelStorage;
    }

    public iob<TPixel> CreateEncoder<TPixel>(ExecutionSettings position, IPixelStorage destination)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return new HistogramVolume<TPixel>(position, destination);
    }
}

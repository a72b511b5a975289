/// <summary>
/// Creates pixel images. CreateImage builds a PixelImage from the settings and storage passed in,
/// not from the stored pixelStorage, which only GetOptions exposes. The constructor passes storage
/// to Guard.NotNull before keeping it.
/// </summary>
internal sealed class ImageFactory2 : IImageFactory
{
    private readonly IPixelStorage pixelStorage;

    public ImageFactory2()
        : this(new IPixelStorage())
    {
    }

    public ImageFactory2(IPixelStorage storage)
    {
        Guard.NotNull(storage, ResourceStrings.GetString(-1865254999));
        pixelStorage = storage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IPixelStorage GetOptions()
    {
        return pixelStorage;
    }

    public IImage<TPixel> CreateImage<TPixel>(ExecutionSettings settings, IPixelStorage storage) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new PixelImage<TPixel>(settings, storage);
    }
}

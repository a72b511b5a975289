/*
 * Stores a transform, an optional color value and encoding options, and saves an image frame to a
 * stream, synchronously or asynchronously, by wrapping itself in an EncodingContext.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

#nullable disable

internal sealed class ImageEncoder4 : ImageEncoderBase, IStyleSource
{
    private ColorValue2? opacityValue;

    /// <summary>
    /// Starts as the primary provider's matrix; GetLineStyle returns this field.
    /// </summary>
    private AffineMatrix transform = Providers.GetPrimaryProvider();

    /// <summary>
    /// Starts as DefaultOptions; GetFillStyle returns this field until SetOptions replaces it.
    /// </summary>
    private EncodingOptions options = new DefaultOptions();

    public ImageEncoder4()
    {
    }

    public AffineMatrix GetLineStyle()
    {
        return this.transform;
    }

    public void SetTransform(AffineMatrix value)
    {
        this.transform = value;
    }

    public ColorValue2? GetOpacityValue()
    {
        return this.opacityValue;
    }

    public void SetOptionalValue(ColorValue2? value)
    {
        this.opacityValue = value;
    }

    public EncodingOptions GetFillStyle()
    {
        return this.options;
    }

    public void SetOptions(EncodingOptions value)
    {
        this.options = value;
    }

    public void Encode<TPixel>(ImageFrame<TPixel> image, Stream stream)
      where TPixel : unmanaged, IPixel<TPixel>
    {
        // The context pairs the value ConfigurationHelper.xja gives for the image with this
        // encoder instance itself.
        ImageSaveExtensions.Save<TPixel>(new EncodingContext(ConfigurationHelper.xja(image), this), image, stream);
    }

    public Task EncodeAsync<TPixel>(
      ImageFrame<TPixel> image,
      Stream stream,
      CancellationToken cancellationToken)
      where TPixel : unmanaged, IPixel<TPixel>
    {
        // Builds the same context as Encode; the token is passed through to SaveAsync.
        return ImageSaveExtensions.SaveAsync<TPixel>(new EncodingContext(ConfigurationHelper.xja(image), this), image, stream, cancellationToken);
    }
}

/*
 * Holds three settings with get/set pairs and encodes an image frame either synchronously or
 * asynchronously. Each call wraps this instance in a new FrameEncoder, together with the
 * configuration that ConfigurationHelper.xjd returns for the image, and hands it to
 * ImageSaveExtensions.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ImageEncoder2 : ImageEncoderBase, IImageEncoder
{
    private BitsPerPixel? format;
    private bool skipMetadata;
    private AffineMatrix configuration;

    public ImageEncoder2()
    {
    }

    public BitsPerPixel? GetFormat() => this.format;

    public void SetFormat(BitsPerPixel? value) => this.format = value;

    public bool GetSkipMetadata() => this.skipMetadata;

    public void SetSkipMetadata(bool value) => this.skipMetadata = value;

    public AffineMatrix GetConfiguration() => this.configuration;

    public void SetConfiguration(AffineMatrix value) => this.configuration = value;

    public void __na562eecd0d84d987fb4a83cb<TPixel>(ImageFrame<TPixel> image, Stream stream) where TPixel : unmanaged, IPixel<TPixel>
    {
        ImageSaveExtensions.Save(new FrameEncoder(this, ConfigurationHelper.xjd(image)), image, stream);
    }

    /// <summary>
    /// Returns the task from SaveAsync directly and passes the cancellation token through
    /// unchanged.
    /// </summary>
    public Task __n2b023e3facfa00c7093c8eb6<TPixel>(ImageFrame<TPixel> image, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        return ImageSaveExtensions.SaveAsync(new FrameEncoder(this, ConfigurationHelper.xjd(image)), image, stream, cancellationToken);
    }
}

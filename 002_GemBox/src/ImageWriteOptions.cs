/*
 * Holds three optional encoder settings, each set through a SetXOption method and read back
 * through its paired getter, and encodes frames by creating an ImageEncoderCore from the frame's
 * configuration and this object. The synchronous and asynchronous paths build the core the same
 * way and differ only in cancellation.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ImageWriteOptions : ImageEncoderBase, IDefaultsProvider
{
    private ImageDimension? firstOption;
    private ColorMode? secondOption;
    private SampleFormat? thirdOption;

    public ImageWriteOptions()
    {
    }

    public ImageDimension? GetDefaultWidth()
    {
        return this.firstOption;
    }

    public void SetFirstOption(ImageDimension? value)
    {
        this.firstOption = value;
    }

    public ColorMode? GetDefaultHeight()
    {
        return this.secondOption;
    }

    public void SetSecondOption(ColorMode? value)
    {
        this.secondOption = value;
    }

    public SampleFormat? GetDefaultMargin()
    {
        return this.thirdOption;
    }

    public void SetThirdOption(SampleFormat? value)
    {
        this.thirdOption = value;
    }

    public void Encode<TPixel>(ImageFrame<TPixel> image, Stream stream) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Passing this object lets the encoder core read whichever option values are set at the
        // moment of the call.
        ImageSaveExtensions.Save(new ImageEncoderCore(ConfigurationHelper.GetConfiguration(image), this), image, stream);
    }

    public Task EncodeAsync<TPixel>(ImageFrame<TPixel> image, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        return ImageSaveExtensions.SaveAsync(new ImageEncoderCore(ConfigurationHelper.GetConfiguration(image), this), image, stream, cancellationToken);
    }
}

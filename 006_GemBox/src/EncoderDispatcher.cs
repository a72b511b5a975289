/*
 * Encodes an image with either a lossless or a lossy encoder, using page options copied from
 * IPageMetrics when the dispatcher is built. A set compression override decides the mode; without
 * one, the mode comes from the color profile in the image's metadata. Each encoder is created and
 * disposed within a single Encode call.
 */
using System.IO;
using System.Threading;

internal sealed class EncoderDispatcher : ImageEncoderBase
{
    private readonly MemoryPool pool;
    private readonly bool isEnabled;
    private readonly int width;
    private readonly CompressionLevel2 style;
    private readonly int depth;
    private readonly int height;
    private readonly int filterStrength;
    private readonly ColorProfile2 mode;
    private readonly bool isVisible;
    private readonly int count;
    private readonly CompressionMode2? compressionOverride;
    private ExecutionSettings settings;

    public EncoderDispatcher(IPageMetrics metrics, MemoryPool pool)
    {
        this.pool = pool;
        isEnabled = metrics.IsEnabled();
        compressionOverride = metrics.GetOverride();
        width = metrics.GetWidth();
        style = metrics.GetStyle();
        depth = metrics.GetDepth();
        height = metrics.GetHeight();
        filterStrength = metrics.GetFilterStrength();
        mode = metrics.GetMode();
        isVisible = metrics.IsVisible();
        count = metrics.GetCount();
    }

    public void Encode<TPixel>(Image<TPixel> image, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        Guard.NotNull(image, ResourceStrings.GetString(-1865274991));
        Guard.NotNull(stream, ResourceStrings.GetString(-1865257817));
        // Settings are fetched again from the image on every call and overwrite the field.
        settings = DocumentExtensions.GetSettings(image);

        bool lossless;
        if (compressionOverride.HasValue)
            lossless = compressionOverride == CompressionMode2.Lossless;
        else
            lossless = ColorProfileReader.GetProfile(image.GetMetadata()).GetCompressionMode() == CompressionMode2.Lossless;

        if (lossless)
        {
            using (LosslessEncoder encoder = new LosslessEncoder(pool, settings, image.GetWidth(), image.GetHeight(), width, style, mode, isVisible, count))
                encoder.Encode(image, stream);
        }
        else
        {
            using (LossyEncoder encoder = new LossyEncoder(pool, settings, image.GetWidth(), image.GetHeight(), width, style, depth, filterStrength, height, isEnabled))
                encoder.Encode(image, stream);
        }
    }
}

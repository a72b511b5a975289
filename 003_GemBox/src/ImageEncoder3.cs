/*
 * Keeps encoding options with defaults of quality 75, DeflateLevel.Level4, interleaving on, step
 * 1, threshold 50, strength 60 and scale 100. It delegates the actual encoding to EncoderRunner.
 * Both Encode and EncodeAsync build a new EncoderAdapter from this instance and the layout
 * CodecExtensions.GetContextLayout returns for the frame.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ImageEncoder3 : Encoder, IPrintSettings
{
    private const int DefaultQuality = 75;
    private const DeflateLevel DefaultCompressionLevel = DeflateLevel.Level4;
    private const bool DefaultInterleaved = true;
    private const int DefaultStep = 1;
    private const int DefaultThreshold = 50;
    private const int DefaultStrength = 60;
    private const int DefaultScale = 100;
    /// <summary>
    /// colorMode starts as null, pixelFilter at its enum default and skipMetadata as false.
    /// </summary>
    private CompressionMode3? colorMode;
    private ClearMode pixelFilter;
    private bool skipMetadata;
    private int quality = DefaultQuality;
    private DeflateLevel compressionLevel = DefaultCompressionLevel;
    private bool interleaved = DefaultInterleaved;
    private int step = DefaultStep;
    private int threshold = DefaultThreshold;
    private int strength = DefaultStrength;
    private int scale = DefaultScale;

    /// <summary>
    /// The getter names do not follow the fields. GetRowIndex returns the color mode,
    /// GetColumnIndex the quality, GetOrientation the compression level and IsScaled the
    /// interleaved flag. GetPaperSize returns the threshold, GetMargins the pixel filter,
    /// IsCentered the skip-metadata flag and GetHeaderHeight the scale.
    /// </summary>
    public CompressionMode3? GetRowIndex() => colorMode;
    public void SetColorMode(CompressionMode3? value) => colorMode = value;

    public int GetColumnIndex() => quality;
    public void SetQuality(int value) => quality = value;

    public DeflateLevel GetOrientation() => compressionLevel;
    public void SetCompressionLevel(DeflateLevel value) => compressionLevel = value;

    public bool IsScaled() => interleaved;
    public void SetInterleaved(bool value) => interleaved = value;

    public int __nfd27550c0feaee8aebd25b12() => step;
    public void SetStep(int value) => step = value;

    public int GetPaperSize() => threshold;
    public void SetThreshold(int value) => threshold = value;

    public int __ndec8b15874afe97bfa1b0aaa() => strength;
    public void SetStrength(int value) => strength = value;

    public ClearMode GetMargins() => pixelFilter;
    public void SetPixelFilter(ClearMode value) => pixelFilter = value;

    public bool IsCentered() => skipMetadata;
    public void SetSkipMetadata(bool value) => skipMetadata = value;

    public int GetHeaderHeight() => scale;
    public void SetScale(int value) => scale = value;

    public void Encode<TPixel>(ImageFrame<TPixel> source, Stream target) where TPixel : unmanaged, IPixel<TPixel>
    {
        EncoderRunner.cdiy<TPixel>(new EncoderAdapter(this, CodecExtensions.GetContextLayout(source)), source, target);
    }

    public Task EncodeAsync<TPixel>(ImageFrame<TPixel> source, Stream target, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Returns EncoderRunner's task directly and passes the cancellation token through.
        return EncoderRunner.cdix<TPixel>(new EncoderAdapter(this, CodecExtensions.GetContextLayout(source)), source, target, cancellationToken);
    }
}

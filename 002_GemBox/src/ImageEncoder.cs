/*
 * Holds two optional encoder settings and encodes images through JpegEncoderSettings. Each
 * overload builds those settings from this instance at call time. The frame overloads go through
 * ImageSaveExtensions, synchronously or with a cancellation token. The component overload hands
 * pre-split component data, dimensions and Huffman tables straight to the settings object.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ImageEncoder : ImageEncoderBase, IImageEncoder
{
    private int? firstOption;
    private EncoderOption? secondOption;

    public int? FirstOption()
    {
        return firstOption;
    }

    public void SetFirstOption(int? value)
    {
        firstOption = value;
    }

    public EncoderOption? SecondOption()
    {
        return secondOption;
    }

    public void SetSecondOption(EncoderOption? value)
    {
        secondOption = value;
    }

    public void Encode<TPixel>(ImageFrame<TPixel> frame, Stream stream) where TPixel : unmanaged, IPixel<TPixel>
    {
        ImageSaveExtensions.Save<TPixel>(new JpegEncoderSettings(this), frame, stream);
    }

    public Task EncodeAsync<TPixel>(ImageFrame<TPixel> frame, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        return ImageSaveExtensions.SaveAsync<TPixel>(new JpegEncoderSettings(this), frame, stream, cancellationToken);
    }

    public void Encode(IEnumerable<byte[][]> components, int width, int height, HuffmanTableSet tables, Stream stream)
    {
        JpegEncoderSettings settings = new JpegEncoderSettings(this);
        // Passes default(CancellationToken), so this path cannot be cancelled.
        settings.Encode(components, width, height, tables, stream, default(CancellationToken));
    }
}

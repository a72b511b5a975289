/*
 * Holds encoding options and hands encoding to AsyncStreamCopy. The options are an optional bit
 * depth and a compression method that starts as RunLength. Encode and EncodeAsync each wrap this
 * encoder, together with a value that DocumentExtensions.afwh derives from the image, in a new
 * EncoderAdapter per call. Option changes therefore apply to later calls.
 */
using System;
using System.IO;
using System.Threading.Tasks;

internal sealed class TiffEncoder : EncoderBase2, IImageEncoder
{
    /// <summary>
    /// Null means no bit depth has been set.
    /// </summary>
    private System.Nullable<BitDepth3> bitsPerPixel;
    private CompressionMethod compression = CompressionMethod.RunLength;
    public TiffEncoder()
    {
    }
    public System.Nullable<BitDepth3> GetBitsPerPixel()
    {
        return bitsPerPixel;
    }
    public void SetBitsPerPixel(System.Nullable<BitDepth3> value)
    {
        bitsPerPixel = value;
    }
    public CompressionMethod GetCompression()
    {
        return compression;
    }
    public void SetCompression(CompressionMethod value)
    {
        compression = value;
    }
    public void Encode<TPixel>(Image<TPixel> image, System.IO.Stream stream) where TPixel : unmanaged, IPixel<TPixel>
    {
        AsyncStreamCopy.ahsa<TPixel>(new EncoderAdapter(this, DocumentExtensions.afwh(image)), image, stream);
    }
    public System.Threading.Tasks.Task EncodeAsync<TPixel>(Image<TPixel> image, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        return AsyncStreamCopy.ahrz<TPixel>(new EncoderAdapter(this, DocumentExtensions.afwh(image)), image, stream, cancellationToken);
    }
}

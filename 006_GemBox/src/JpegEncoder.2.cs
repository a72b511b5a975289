/*
 * EncoderBase subclass for JPEG. It passes the stream, memory pool, size and placement straight to
 * the base and reports Jpeg as its format. Its int setter and progressive setter both do nothing.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class JpegEncoder : EncoderBase
{
    public JpegEncoder(Stream stream, MemoryPool memoryPool, int width, int height, ImagePlacement placement = ImagePlacement.None)
        : base(stream, memoryPool, width, height, placement)
    {
    }

    [SpecialName]
    public override ImageFormat ImageFormat()
    {
        return global::ImageFormat.Jpeg;
    }

    public override void __n261a26a857acbe9fc60148c4(int value)
    {
    }

    protected override void SetProgressive(bool value)
    {
    }
}

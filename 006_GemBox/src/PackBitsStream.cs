/*
 * Encoder stream that reports PackBits compression and passes ImagePlacement.None to EncoderBase
 * for everything else.
 */
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal sealed class PackBitsStream : EncoderBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IMemoryOwner<byte> buffer;

    public PackBitsStream(Stream input, MemoryPool pool, int bitsPerColorComponent, int imageWidth)
	: base(input, pool, bitsPerColorComponent, imageWidth, ImagePlacement.None) { }

    public override ImageFormat Compression => ImageFormat.PackBits;

    /// <summary>
    /// Releases the pooled buffer if one is held.
    /// </summary>
    protected override void Dispose4(bool disposing)
    {
        this.buffer?.Dispose();
    }
}

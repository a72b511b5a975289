/*
 * Writes compressed output. The constructor writes the ZlibHeader to the target first, then layers
 * a DeflateStream and a ChecksumStream over it, and every write goes through the ChecksumStream.
 * Disposal writes the checksum to the target and then closes the target unless leaveOpen was set.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

internal sealed class DeflateCompressStream : BufferedStreamBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    /// <summary>
    /// The header must be on the stream before the DeflateStream exists; the static helper makes
    /// that possible inside the chained constructor call.
    /// </summary>
    public DeflateCompressStream(ZlibHeader level, Stream stream, bool leaveOpen = false)
        : this(WriteHeaderAndCreate(level, stream))
    {
        this.leaveOpen = leaveOpen;
    }

    private DeflateCompressStream(DeflateStream stream)
        : base(new ChecksumStream(stream, false), false)
    {
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.GetInnerStream().Write(buffer, offset, count);
    }

    public override void WriteByte(byte value)
    {
        this.GetInnerStream().WriteByte(value);
    }

    protected override void Dispose(bool disposing)
    {
        if (this.IsDisposed())
            return;

        var deflateStream = (ChecksumStream)this.GetInnerStream();
        var outputStream = ((DeflateStream)deflateStream.GetInnerStream()).BaseStream;

        base.Dispose(disposing);
        if (disposing)
        {
            // Written only when disposing, after the base disposal, and straight to the target
            // rather than through the deflate layer.
            deflateStream.WriteChecksum(outputStream);

            if (!this.leaveOpen)
                outputStream.Dispose();
        }
    }

    private static DeflateStream WriteHeaderAndCreate(ZlibHeader level, Stream stream)
    {
        level.Write(stream);
        return CreateDeflateStream(level, stream);
    }

    private static DeflateStream CreateDeflateStream(ZlibHeader level, Stream stream)
    {
        // NoCompression shares the Fastest setting, Maximum maps to CompressionLevel.Optimal, and
        // Optimal and any other level use plain CompressionMode.Compress. Every DeflateStream
        // leaves the target open so the checksum can follow.
        switch (level.GetCompressionLevel())
        {
            case ZlibCompressionLevel.Fastest:
            case ZlibCompressionLevel.NoCompression:
                return new DeflateStream(stream, CompressionLevel.Fastest, true);
            case ZlibCompressionLevel.Optimal:
                return new DeflateStream(stream, CompressionMode.Compress, true);
            case ZlibCompressionLevel.Maximum:
                return new DeflateStream(stream, CompressionLevel.Optimal, true);
            default:
                return new DeflateStream(stream, CompressionMode.Compress, true);
        }
    }
}

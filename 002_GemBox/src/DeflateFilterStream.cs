/*
 * Compresses each block it is handed with zlib deflate and writes the compressed bytes to the base
 * stream. When the decode-buffer mode is Horizontal, a transform is applied to the block first.
 * One memory stream serves as scratch space for every block.
 */
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;

#pragma warning disable
sealed class DeflateFilterStream : BufferedStreamBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly fkm level;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly MemoryStream output = new MemoryStream();

    public DeflateFilterStream(System.IO.Stream a, MemoryPoolBase b, int c, int d, DecodeBuffer e, fkm f) : base(a, b, c, d, e)
    {
        this.level = f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CompressionType2 GetCursor() => CompressionType2.Deflate;

    public override void SkipBytes(int a)
    { }

    public override void __n29abe9e87ed86a5face41887(System.Span<byte> a, int b)
    {
        // Rewinding reuses the scratch stream, and only bytes up to Position are copied out
        // afterwards, so leftover bytes from a longer earlier block are never written.
        this.output.Seek(0, SeekOrigin.Begin);

        using (var deflateStream = new ZlibWriteStream(this.output, CompressionLevelExtensions.rww(this.level), true))
        {
            // In Horizontal mode, ckp.aefv runs over the span with two values from the base before
            // compression.
            if (this.bbsi() == DecodeBuffer.Horizontal)
                ckp.aefv(a, bbsh(), this.bbsg());

            deflateStream.Write(a);
            deflateStream.Flush();
        }

        // GetBuffer returns the whole backing array, which can be longer than the data, so the
        // length must come from Position.
        var length = (int)this.output.Position;
        var buffer = this.output.GetBuffer();

        this.GetBaseStream().Write(buffer, 0, length);
    }

    protected override void OnDisposing(bool a) { }
}

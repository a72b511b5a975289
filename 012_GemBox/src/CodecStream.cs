/*
 * Specializes EncodeStream so ReadFrame reports AudioFrame.Lzw and FillBuffer hands each buffer to
 * a BlockDecoder with the underlying stream. SkipSamples creates that decoder, so it must run
 * before FillBuffer.
 */
using System.IO;

internal sealed class CodecStream : EncodeStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BlockDecoder lzwDecoder;

    public CodecStream(Stream stream, MemoryAllocatorBase tilesDefinition, int stripImageWidth, int stripImageHeight, BufferMode predictor) : base(stream, tilesDefinition, stripImageWidth, stripImageHeight, predictor)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override AudioFrame ReadFrame()
    {
        return AudioFrame.Lzw;
    }

    public override void SkipSamples(int colors)
    {
        lzwDecoder = new(ajpf());
    }

    public override void FillBuffer(System.Span<byte> buffer, int count)
    {
        // In Horizontal mode the buffer passes through PixelOps.acyn before the decoder gets it.
        if (ajpe() == BufferMode.Horizontal)
        {
            PixelOps.acyn(buffer, ajpd(), ajpc());
        }

        lzwDecoder.aepp(buffer, GetStream());
    }

    protected override void Dispose3(bool disposing)
    {
        // The decoder stays null until SkipSamples runs.
        lzwDecoder?.Dispose();
    }
}

/*
 * An abstract audio source that keeps the stream it is given and returns it unchanged from
 * GetStream. Derived classes supply frame reading, sample skipping and buffer filling, while
 * allocator, bpp, channels and mode go to AudioSourceBase.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class EncodeStream : AudioSourceBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stream stream;

    protected EncodeStream(Stream stream, MemoryAllocatorBase allocator, int bpp, int channels, BufferMode mode = BufferMode.None)
        : base(allocator, bpp, channels, mode)
    {
        this.stream = stream;
    }

    public Stream GetStream()
    {
        return stream;
    }

    public abstract AudioFrame ReadFrame();
    public abstract void SkipSamples(int count);
    public abstract void FillBuffer(Span<byte> buffer, int count);
}

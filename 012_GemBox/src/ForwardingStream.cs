/*
 * Encoder stream that decodes nothing. It reports no frames, ignores skips, and FillBuffer writes
 * the given span straight to the underlying stream. It is created with BufferMode.None and has no
 * finishing work.
 */
using System.IO;

internal sealed class ForwardingStream : EncodeStream
{
    public ForwardingStream(Stream stream, MemoryAllocatorBase allocator, int width, int height) : base(stream, allocator, width, height, BufferMode.None)
    {
    }

    public override AudioFrame ReadFrame()
    {
        return AudioFrame.None;
    }

    public override void SkipSamples(int count)
    {
    }

    public override void FillBuffer(System.Span<byte> buffer, int length)
    {
        GetStream().Write(buffer);
    }

    protected override void OnFinish(bool disposing)
    {
    }
}

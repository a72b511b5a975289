/*
 * Collects written bytes in an ArraySegment supplied through SetCurrentBuffer and calls the
 * derived class's FlushBuffer each time that segment fills. Write rereads GetCurrentBuffer after
 * every flush, so FlushBuffer can install a fresh segment. When disposed with disposePayload true,
 * a partly filled segment goes to FlushRemaining with its byte count.
 */
using System;
using System.IO;

internal abstract class BufferedWriteStream : WriteOnlyStream
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int position;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private ArraySegment<byte> currentBuffer;

    protected abstract void FlushBuffer();

    protected abstract void FlushRemaining(int count);

    protected BufferedWriteStream(Stream stream, bool leaveOpen)
        : base(stream, leaveOpen)
    {
    }

    protected ArraySegment<byte> GetCurrentBuffer()
    {
        return currentBuffer;
    }

    protected void SetCurrentBuffer(ArraySegment<byte> value)
    {
        currentBuffer = value;
    }

    public sealed override void Write(byte[] source, int index, int count)
    {
        ArraySegment<byte> arraySegment = GetCurrentBuffer();
        while (count > 0)
        {
            // Example: Count 8, position 5 and count 10 give overflow 7, so 3 bytes fill the
            // segment and it is flushed; the other 7 bytes are then copied and position ends at 7.
            int end = position + count;
            int overflow = end - arraySegment.Count;
            if (overflow > 0)
            {
                int available = arraySegment.Count - position;
                Buffer.BlockCopy(source, index, arraySegment.Array, arraySegment.Offset + position, available);
                count = overflow;
                index += available;
                FlushBuffer();
                position = 0;
                arraySegment = GetCurrentBuffer();
                continue;
            }

            Buffer.BlockCopy(source, index, arraySegment.Array, arraySegment.Offset + position, count);
            count = 0;
            position = end;
            // An exact fill flushes at once rather than waiting for the next write.
            if (overflow == 0)
            {
                FlushBuffer();
                position = 0;
                arraySegment = GetCurrentBuffer();
            }
        }
    }

    public sealed override void WriteByte(byte value)
    {
        ArraySegment<byte> arraySegment = GetCurrentBuffer();
        arraySegment.Array[arraySegment.Offset + position] = value;
        position++;
        if (position == arraySegment.Count)
        {
            FlushBuffer();
            position = 0;
        }
    }

    protected override void Dispose(bool disposePayload)
    {
        // Flushes only when disposePayload is true, aGuJKjyjl4hzmUl4d8() is non-null and bytes are
        // pending; clearing position keeps a second call from flushing again.
        if (disposePayload && aGuJKjyjl4hzmUl4d8() != null && position > 0)
        {
            FlushRemaining(position);
            position = 0;
        }

        base.Dispose(disposePayload);
    }
}

/*
 * Collects written bytes in a segment supplied by a derived class through SetBuffer, and passes
 * each filled segment to the derived class's FlushBuffer. On dispose, any leftover bytes go to
 * FlushPartial. Write and WriteByte share bufferIndex as the fill position. Both read the segment
 * through GetBuffer, and Write reads it again after every flush, so a derived class may swap
 * segments in FlushBuffer. A segment must be set before the first write.
 */
using System;
using System.IO;

internal abstract class BlockBufferedStream : WriteOnlyStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bufferIndex;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ArraySegment<byte> writeBuffer;


    // Constructors

    protected BlockBufferedStream(Stream stream, bool leaveOpen)
        : base(stream, leaveOpen)
    {
    }


    // Methods

    protected ArraySegment<byte> GetBuffer()
    {
        return this.writeBuffer;
    }

    protected void SetBuffer(ArraySegment<byte> value)
    {
        this.writeBuffer = value;
    }

    public override sealed void Write(byte[] buffer, int offset, int count)
    {
        var currentWriteBuffer = this.GetBuffer();

        while (count > 0)
        {
            var newBufferIndex = this.bufferIndex + count;
            // Example: segment Count 8, bufferIndex 5, count 6 gives newBufferIndex 11 and
            // exceedingCount 3. Three bytes fill the segment, it is flushed, and the loop goes
            // round again with the remaining 3.
            var exceedingCount = newBufferIndex - currentWriteBuffer.Count;
            if (exceedingCount > 0)
            {
                var sizeToCopy = currentWriteBuffer.Count - this.bufferIndex;

                Buffer.BlockCopy(buffer, offset, currentWriteBuffer.Array, currentWriteBuffer.Offset + this.bufferIndex, sizeToCopy);

                count = exceedingCount;
                offset += sizeToCopy;

                this.FlushBuffer();

                this.bufferIndex = 0;
                currentWriteBuffer = this.GetBuffer();
            }
            else
            {
                Buffer.BlockCopy(buffer, offset, currentWriteBuffer.Array, currentWriteBuffer.Offset + this.bufferIndex, count);

                count = 0;
                this.bufferIndex = newBufferIndex;

                // A write that exactly fills the segment is flushed at once, so the next write
                // starts at index 0.
                if (exceedingCount == 0)
                {
                    this.FlushBuffer();

                    this.bufferIndex = 0;
                    currentWriteBuffer = this.GetBuffer();
                }
            }
        }
    }

    public override sealed void WriteByte(byte value)
    {
        var currentWriteBuffer = this.GetBuffer();

        currentWriteBuffer.Array[currentWriteBuffer.Offset + this.bufferIndex] = value;
        this.bufferIndex++;

        // As in Write, a full segment is flushed immediately, so bufferIndex never reaches Count
        // between calls.
        if (this.bufferIndex == currentWriteBuffer.Count)
        {
            this.FlushBuffer();

            this.bufferIndex = 0;
        }
    }

    protected override void Dispose(bool isDisposing)
    {
        // Full segments were already flushed during writing, so only a partly filled one can
        // remain. FlushPartial receives its byte count.
        if (isDisposing && this.GetDelegateStream() != null && (this.bufferIndex > 0))
        {
            this.FlushPartial(this.bufferIndex);
            this.bufferIndex = 0;
        }

        base.Dispose(isDisposing);
    }

    protected abstract void FlushBuffer();

    protected abstract void FlushPartial(int totalContentLength);
}

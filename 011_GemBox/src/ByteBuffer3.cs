using System;
using System.IO;

/// <summary>
/// The unread bytes are buffer[start, end). Reads advance start and appends advance end.
/// </summary>
internal sealed class ByteBuffer3
{
    private byte[] buffer;

    private int end;

    private int start;

    /// <summary>
    /// The array is wrapped without copying, and all of it starts unread.
    /// </summary>
    public ByteBuffer3(byte[] data)
    {
        this.buffer = data;
        this.end = data.Length;
    }

    public ByteBuffer3(byte[] data, int offset, int count)
    {
        this.buffer = data;
        this.start = offset;
        this.end = offset + count;
    }

    public void SetBuffer(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            if (count < 0 || (this.end + count > this.buffer.Length))
                throw new ArgumentException();

            // A negative offset makes the next count bytes after the old end the readable window.
            // Bytes still unread are dropped.
            if (offset < 0)
            {
                this.start = this.end;
                this.end += count;
            }
            else
            {
                this.end = offset + count;
                this.start = offset;
            }
        }
        else
        {
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
                throw new ArgumentException();

            this.buffer = buffer;
            this.end = offset + count;
            this.start = offset;
        }
    }

    public void Append(byte[] buffer, int position, int count)
    {
        lock (this)
        {
            if (count < 0 || position < 0 || count + position > buffer.Length)
                throw new ArgumentException();

            // If the new bytes fit after end, they are copied there. Otherwise the unread part is
            // moved to the front, and a new array of exactly unread + count bytes is allocated
            // only if that is still too small.
            if (this.end + count <= this.buffer.Length)
            {
                Array.Copy(buffer, position, this.buffer, this.end, count);
                this.end += count;
            }
            else if (this.end - this.start + count <= this.buffer.Length)
            {
                Array.Copy(this.buffer, this.start, this.buffer, 0, this.end - this.start);
                this.end -= this.start;
                this.start = 0;
                Array.Copy(buffer, position, this.buffer, this.end, count);
                this.end += count;
            }
            else
            {
                byte[] oldBuffer = this.buffer;
                this.buffer = new byte[this.end - this.start + count];
                Array.Copy(oldBuffer, this.start, this.buffer, 0, this.end - this.start);
                this.end -= this.start;
                this.start = 0;
                Array.Copy(buffer, position, this.buffer, this.end, count);
                this.end += count;
            }
        }
    }

    public int ReadByte()
    {
        if (this.start >= this.end)
            throw new EndOfStreamException();

        var value = this.buffer[this.start] & 255;
        this.start++;

        return value;
    }

    /// <summary>
    /// Same as ReadByte, but returns -1 at the end instead of throwing.
    /// </summary>
    public int TryReadByte()
    {
        if (this.start >= this.end) return -1;
        var value = this.buffer[this.start] & 255;
        this.start++;

        return value;
    }
}

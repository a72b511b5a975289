using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Represents a stream into which bytes can be pushed back.
/// </summary>
internal sealed class PushbackStream : Stream
{
    /// Buffer of bytes that were pushed back.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected byte[] Buffer;
    /// Current position in buffer.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected int BufferOffset;
    /// The underlying stream.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream source;
    /// <summary>
    /// Initializes a new instance of PushbackStream class
    /// that reads from a specified source stream.
    /// </summary>
    public PushbackStream(Stream source)
        : this(source, 1)
    {
    }
    /// <summary>
    /// Initializes a new instance of PushbackStream class
    /// that reads from a specified source stream
    /// and has the specified buffer size.
    /// </summary>
    public PushbackStream(Stream source, int size)
    {
        this.source = source;
        Buffer = new byte[size];
        // The offset starts at the end of the buffer, which means empty; unread bytes fill it from
        // the end towards index 0.
        BufferOffset = size;
    }
    protected override void Dispose(bool disposing)
    {
        source = null;
        Buffer = null;
        base.Dispose(disposing);
    }
    /// <summary>
    /// Reads a byte of data from the buffer.
    /// If the buffer is empty, the byte is read from the stream.
    /// </summary>
    public override int ReadByte()
    {
        // Pushed-back bytes are returned before anything from the source, most recently unread
        // first.
        if (BufferOffset < Buffer.Length)
        {
            // There are still the rest data in the buffer
            return Buffer[BufferOffset++] & 0xff;
        }
        // Buffer is empty so just return byte from the stream
        return source.ReadByte();
    }
    /// <summary>
    /// Reads the next bytes from the buffer and writes them into another buffer.
    /// The bytes not in the buffer are read from the stream.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0 || count < 0 || count > buffer.Length - offset)
        {
            throw new IndexOutOfRangeException();
        }
        if (count == 0)
        {
            return 0;
        }
        // Bytes still waiting in the pushback buffer.
        int buffered = Buffer.Length - BufferOffset;
        // Read the rest of the buffer first
        if (buffered > 0)
        {
            // Takes no more buffered bytes than were asked for.
            if (count < buffered)
            {
                buffered = count;
            }
            Array.Copy(Buffer, BufferOffset, buffer, offset, buffered);
            BufferOffset += buffered;
            offset += buffered;
            count -= buffered;
        }
        if (count > 0)
        {
            // Second, read the rest from the underlying stream
            count = source.Read(buffer, offset, count);
            // A -1 result is handled here so that buffered bytes already copied are still
            // reported.
            if (count == -1)
            {
                if (buffered != 0)
                {
                    return buffered;
                }
                return -1;
            }
            return buffered + count;
        }
        return buffered;
    }
    /// <summary>
    /// Pushes 1 byte back into the buffer by moving current position
    /// one position back.
    /// The position can't be moved back past the initial position.
    /// </summary>
    public void Unread(int value)
    {
        // Index 0 means the buffer is full, so no more bytes can be pushed back before some are
        // read.
        if (BufferOffset == 0)
        {
            throw new IOException(StringTable.GetLabel(-535806780));
        }
        // Stores the byte just before the current position, so the next read returns it first.
        Buffer[--BufferOffset] = (byte)value;
    }
    /// <summary>
    /// Pushes the specified bytes back into the buffer by moving current position
    /// back for the count of bytes.
    /// The position can't be moved back past the initial position.
    /// </summary>
    public void Unread(byte[] bytes, int offset, int count)
    {
        // The whole array must fit in the space before the current offset, or nothing is pushed
        // back.
        if (count > BufferOffset)
        {
            throw new IOException(StringTable.GetLabel(-535806780));
        }
        BufferOffset -= count;
        // Stored in the same order as given, so a later read returns bytes[offset] first.
        Array.Copy(bytes, offset, Buffer, BufferOffset, count);
    }
    /// <summary>
    /// Pushes the specified bytes back into the buffer by moving current position
    /// back for the count of bytes.
    /// The position can't be moved back past the initial position.
    /// </summary>
    public void Unread(byte[] bytes)
    {
        Unread(bytes, 0, bytes.Length);
    }
    public override bool CanRead
    {
        get
        {
            return source.CanRead;
        }
    }
    public override bool CanSeek
    {
        get
        {
            return source.CanSeek;
        }
    }
    public override bool CanWrite
    {
        get
        {
            return source.CanWrite;
        }
    }
    public override long Length
    {
        get
        {
            return source.Length;
        }
    }
    /// <summary>
    /// Gives the source position, which ignores bytes still waiting in the pushback buffer.
    /// </summary>
    public override long Position
    {
        get
        {
            return source.Position;
        }
        set
        {
            source.Position = value;
        }
    }
    public override void Close()
    {
        source.Close();
    }
    public override void Flush()
    {
        source.Flush();
    }
    /// <summary>
    /// Seeks the source only, so bytes still waiting in the pushback buffer are returned by the
    /// next read no matter where the source moved.
    /// </summary>
    public override long Seek(long offset, SeekOrigin origin)
    {
        return source.Seek(offset, origin);
    }
    public override void SetLength(long value)
    {
        source.SetLength(value);
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
        source.Write(buffer, offset, count);
    }
    public override void WriteByte(byte value)
    {
        source.WriteByte(value);
    }
}

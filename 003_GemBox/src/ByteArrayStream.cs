using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;


/// <summary>
/// Read-only view over a byte array. count is an end index (exclusive), not a length from the start
/// offset.
/// </summary>
internal class ByteArrayStream:Stream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected byte[] data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected int position , mark , count;

    public ByteArrayStream()
    {
    }

    public ByteArrayStream(byte[] data)
    {
        this.data = data;
        position = 0;
        count = data.Length;
    }

    public ByteArrayStream(byte[] data, int offset, int length)
    {
        this.data = data;
        position = offset;
        // For example, offset 10 and length 20 over 100 bytes gives position 10 and count 30. Over
        // 25 bytes the end is capped at 25.
        count = (offset + length < data.Length ? offset + length : data.Length);
        mark = offset;
    }

    public virtual int ReadNext()
    {
        lock (this)
        {
            // Returns 0-255, or -1 at the end.
            return position < count ? data[position++] & 0xFF : -1;
        }
    }

    public override int Read(byte[] b, int offset, int len)
    {
        lock (this)
        {
            if (b == null)
            {
                throw new NullReferenceException();
            }
            if (offset < 0 || len < 0 || len > b.Length - offset)
            {
                throw new IndexOutOfRangeException();
            }
            // At the end this returns -1, not 0, so callers must treat -1 as end of data.
            if (position >= count)
            {
                return -1;
            }
            int actualLen = count - position;
            if (len > actualLen)
            {
                len = actualLen;
            }
            if (len <= 0)
            {
                return 0;
            }
            Array.Copy(data, position, b, offset, len);
            position += len;
            return len;
        }
    }

    public virtual int Available()
    {
        return count - position;
    }

    public virtual bool SupportsMark()
    {
        return true;
    }

    /// <summary>
    /// readlimit is ignored. The mark holds until it is set again.
    /// </summary>
    public virtual void MarkPosition(int readlimit)
    {
        mark = position;
    }

    public virtual void ResetToMark()
    {
        position = mark;
    }

    public override void Close()
    {
    }

    public sealed override Boolean CanRead => true;

    public sealed override Boolean CanWrite => false;

    public sealed override Boolean CanSeek => true;

    public sealed override void Flush()
    {
    }

    /// <summary>
    /// This is the end index, so with a start offset it is larger than the bytes that can be read.
    /// </summary>
    public sealed override long Length => count;

    public sealed override long Position
    {
        get { return position; }
        // Not clamped or range-checked. Only the low 32 bits are kept.
        set { position = (int)value; }
    }

    public sealed override long Seek(long pos, SeekOrigin origin)
    {
        if (!CanSeek)
        {
            throw new NotSupportedException();
        }
        if (origin == SeekOrigin.Begin)
        {
            if (pos < 0L)
            {
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535808782), StringTable.GetLabel(-535707873));
            }
            // Begin and Current clamp at the end, and Current does not clamp below zero. End
            // ignores pos and always moves to the end.
            Position = (pos < Length ? pos : Length);
        }
        else if (origin == SeekOrigin.Current)
        {
            Position = (Position + pos < Length ? Position + pos : Length);
        }
        else if (origin == SeekOrigin.End)
        {
            Position = Length;
        }
        else
        {
            throw new ArgumentException(StringTable.GetLabel(-535707843), StringTable.GetLabel(-535808787));
        }
        return Position;
    }

    /// <summary>
    /// Ignored, because the view's size is fixed.
    /// </summary>
    public sealed override void SetLength(long value)
    {
    }

    public sealed override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
}

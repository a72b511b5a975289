/*
 * Wraps a raw memory range as a seekable Stream whose only mutable state is the position. Read,
 * Write, ReadByte and WriteByte copy through Marshal at address plus position and then advance it,
 * while Seek only moves it. Reads stop at the fixed length, but writes and seeks check nothing, so
 * callers must keep position inside the range before writing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// This class extends System.IO.Stream around memory pointed to by the specified memory address and length.
/// Note: Use only when the memory is pinned (GCHandleType.Pinned) or allocated in unmanaged memory.
/// </summary>
internal sealed class PointerStream : Stream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long address;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FileAccess access;

    // Read directly from this field instead of through the Position property, for speed.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long position;



    public PointerStream(IntPtr address, long length, FileAccess access)
    {
        this.address = address.ToInt64();
        this.length = length;
        this.access = access;
    }



    public override bool CanRead
    {
        get
        {
            // The test is bitwise, so ReadWrite reports true for both CanRead and CanWrite.
            return (access & FileAccess.Read) == FileAccess.Read;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return (access & FileAccess.Write) == FileAccess.Write;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return true;
        }
    }

    public override long Position
    {
        get
        {
            return position;
        }
        set
        {
            SetPosition(value);
        }
    }

    private void SetPosition(long value)
    {
        position = value;
    }

    public override long Length
    {
        get
        {
            return length;
        }
    }



    public override int Read(byte[] buffer, int offset, int count)
    {
        // Clamps count to the bytes left. With length 100, position 95 and count 10, it copies 5
        // bytes; at or past the end count becomes 0, and returning 0 marks the end of the stream.
        long remaining = length - position;
        if (count > remaining)
        {
            count = remaining > 0 ? (int)remaining : 0;
        }

        Marshal.Copy(new IntPtr(address + position), buffer, offset, count);
        position += count;
        return count;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        Marshal.Copy(buffer, offset, new IntPtr(address + position), count);
        position += count;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Current:
                SetPosition(position + offset);
                break;
            case SeekOrigin.End:
                // End-relative offsets are normally negative: length 100 with offset −10 puts
                // position at 90.
                SetPosition(length + offset);
                break;
            default:
                // Begin and any unrecognised origin both treat offset as an absolute position.
                SetPosition(offset);
                break;
        }

        return position;
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Flush()
    {
        // No implementation.
    }

    public override int ReadByte()
    {
        // Returns −1 at the end, as the Stream contract requires, instead of reading past length.
        if (position < length)
        {
            var byteValue = Marshal.ReadByte(new IntPtr(address + position));
            position++;
            return byteValue;
        }

        return -1;
    }

    public override void WriteByte(byte value)
    {
        Marshal.WriteByte(new IntPtr(address + position), value);
        position++;
    }
}

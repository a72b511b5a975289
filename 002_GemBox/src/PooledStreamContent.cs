/*
 * Holds a drawing element's payload in a byte array rented from ArrayPool<byte>.Shared, together
 * with the count of meaningful bytes. ReadFromStream validates the size fields, rents the array
 * and fills it. Dispose returns the array to the pool once, and Clone gives the copy its own
 * rented array while the source is still live. Rented arrays may be longer than requested, so
 * Length, not Data().Length, tells how many bytes are valid. Equality compares the buffer by
 * reference, so a clone with a copied buffer is never equal to its source.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class PooledStreamContent : DrawingElement, IDisposable, IEquatable<PooledStreamContent>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] buffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool released;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint contentLength;

    /// <summary>
    /// objectsStreamOffset, not length, becomes contentLength, which Length returns.
    /// </summary>
    public PooledStreamContent(ElementKind kind, ushort generation, uint length, uint dataLength, uint objectsStreamOffset, byte[] data) : base(kind, generation, length, dataLength)
    {
        buffer = data;
        contentLength = objectsStreamOffset;
    }

    protected PooledStreamContent(PooledStreamContent other) : base((DrawingElement)other)
    {
        buffer = other.buffer;
        released = other.released;
        contentLength = other.contentLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override Type ClrType()
    {
        return typeof(PooledStreamContent);
    }

    public byte[] Data()
    {
        return buffer;
    }

    public void SetData(byte[] value)
    {
        buffer = value;
    }

    /// <summary>
    /// Returns the low byte of aoee, the same value Deconstruct reports as generation.
    /// </summary>
    public byte Type()
    {
        return (byte)aoee();
    }

    public uint Length()
    {
        return contentLength;
    }

    public void SetLength(uint value)
    {
        contentLength = value;
    }

    /// <summary>
    /// The first four bytes of rawDataLength are taken by a size read from the stream. Example:
    /// rawDataLength 20 gives length 16; if the stream then yields 40, 40 bytes are rented and 16
    /// are read, and the element gets data length 40 and content length 16. A size above
    /// int.MaxValue, a payload larger than the declared size, or more bytes than a seekable stream
    /// has left throws InvalidDataException.
    /// </summary>
    public static PooledStreamContent ReadFromStream(Stream stream, ElementKind kind, ushort generation, uint rawX2, uint rawDataLength)
    {
        if (rawDataLength < 4)
            throw new InvalidDataException();

        var length = rawDataLength - 4;
        rawDataLength = StreamExtensions5.ReadUInt32(stream);
        if (rawDataLength > int.MaxValue || length > rawDataLength)
            throw new InvalidDataException();
        if (stream.CanSeek && length > stream.Length - stream.Position)
            throw new InvalidDataException();

        var data = ArrayPool<byte>.Shared.Rent((int)rawDataLength);
        var offset = 0;
        // Stream.Read may return fewer bytes than asked, so it loops until length bytes arrive and
        // treats a zero read as a premature end.
        while (offset < (int)length)
        {
            var read = stream.Read(data, offset, (int)length - offset);
            if (read == 0)
                throw new EndOfStreamException();
            offset += read;
        }
        return new PooledStreamContent(kind, generation, rawX2 - 4, rawDataLength, length, data);
    }

    /// <summary>
    /// The released flag makes repeat calls no-ops. A non-final call marks the buffer released
    /// without returning it to the pool.
    /// </summary>
    protected void ReleaseBuffer(bool isFinal)
    {
        if (!released)
        {
            if (isFinal)
            {
                ArrayPool<byte>.Shared.Return(Data(), false);
            }

            released = true;
        }
    }

    public void Dispose()
    {
        ReleaseBuffer(true);
        GC.SuppressFinalize(this);
    }

    public override string ToString()
    {
        var sb = new StringBuilder(ResourceStrings.ResolveString(1898431757));
        sb.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(sb)) sb.Append(' ');
        sb.Append('}');
        return sb.ToString();
    }

    protected override bool AppendFields(StringBuilder sb)
    {
        if (base.AppendFields(sb))
        {
            sb.Append(ResourceStrings.ResolveString(1898437567));
        }

        sb.Append(ResourceStrings.ResolveString(1898431805));
        sb.Append((object)Data());
        sb.Append(ResourceStrings.ResolveString(1898431315));
        sb.Append(Type().ToString());
        sb.Append(ResourceStrings.ResolveString(1898431789));
        sb.Append(Length().ToString());
        return true;
    }

#pragma warning disable format
    public static bool operator !=(PooledStreamContent left, PooledStreamContent right) => !(left==right);
    public static bool operator ==(PooledStreamContent left, PooledStreamContent right) => (object)left==right || ((object)left!=null && left.Equals(right));
    public override int GetHashCode() => ((((base.GetHashCode() * -1521134295) + EqualityComparer<byte[]>.Default.GetHashCode(buffer)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(released)) * -1521134295) + EqualityComparer<uint>.Default.GetHashCode(contentLength);
    public override bool Equals(object obj) => Equals(obj as PooledStreamContent);
    public sealed override bool Equals(DrawingElement obj) => Equals((object)obj);
    public bool Equals(PooledStreamContent other) => (object)this==other || (base.Equals((DrawingElement)other) && EqualityComparer<byte[]>.Default.Equals(buffer, other.buffer) && EqualityComparer<bool>.Default.Equals(released, other.released) && EqualityComparer<uint>.Default.Equals(contentLength, other.contentLength));
#pragma warning restore format

    public override PooledStreamContent Clone()
    {
        var clone = new PooledStreamContent(this);
        // A released source leaves the clone sharing its buffer reference and its released flag,
        // so the clone will not return that array again. Otherwise the whole rented array is
        // copied into a fresh rental.
        if (buffer != null && !released)
        {
            var copy = ArrayPool<byte>.Shared.Rent(buffer.Length);
            Buffer.BlockCopy(buffer, 0, copy, 0, buffer.Length);
            clone.SetData(copy);
        }
        return clone;
    }

    public void Deconstruct(out ElementKind kind, out ushort generation, out uint rawX2, out uint length, out uint objectsStreamOffset, out byte[] data)
    {
        kind = aoed();
        generation = aoee();
        rawX2 = aoeg();
        length = aoei();
        objectsStreamOffset = Length();
        data = Data();
    }
}

/*
 * Drawing object whose data sits in a buffer rented from ArrayPool<byte>.Shared. ReadFrom reads a
 * length prefix and the data that follows, Dispose hands the buffer back once, and Clone rents a
 * separate copy so each instance returns only its own array. Equality and hashing compare the
 * payload by reference, together with the disposed flag and the stored length.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

#nullable enable

internal sealed class PooledBlob : DrawingObject, IDisposable, IEquatable<PooledBlob>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] payload;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint declaredLength;

    public PooledBlob(Anchor2 anchor, ushort kind, uint position, uint size, uint declaredLength, byte[] payload)
      : base(anchor, kind, position, size)
    {
        this.payload = payload;
        this.declaredLength = declaredLength;
    }

    /// <summary>
    /// Shares the other instance's payload array. Clone replaces it with a copy unless the buffer
    /// is null or already disposed; in that case the copied disposed flag stops a second return.
    /// </summary>
    protected PooledBlob(PooledBlob other)
      : base((DrawingObject) other)
    {
        this.payload = other.payload;
        this.disposed = other.disposed;
        this.declaredLength = other.declaredLength;
    }

    protected override Type GetRuntimeType()
    {
        return typeof (PooledBlob);
    }

    public byte[] GetPayload()
    {
        return this.payload;
    }

    public void SetPayload(byte[] value)
    {
        this.payload = value;
    }

    /// <summary>
    /// Truncates cmej() to its low byte, so 0x0123 gives 0x23.
    /// </summary>
    public byte GetIndex()
    {
        return (byte) this.cmej();
    }

    public uint GetDeclaredLength()
    {
        return this.declaredLength;
    }

    public void SetDeclaredLength(uint value)
    {
        this.declaredLength = value;
    }

    public static PooledBlob ReadFrom(Stream stream, Anchor2 anchor, ushort kind, uint position, uint size)
    {
        // The size covers the 4-byte prefix plus the data present here, so below 4 there is no
        // prefix to read.
        if (size < 4U)
            throw new InvalidDataException();
        uint length = size - 4U;
        // Example: size 104 with a prefix of 1000 reads 100 bytes into a buffer of at least 1000.
        // The object then gets size 1000, declaredLength 100 and a position moved back 4. A prefix
        // of 50 throws instead, since 100 exceeds it.
        size = StreamExtensions.ReadUInt32LE(stream);
        if (size > (uint) int.MaxValue || length > size)
            throw new InvalidDataException();
        // Rent may return a longer array than requested, so the payload length is not the data
        // length.
        byte[] buffer = ArrayPool<byte>.Shared.Rent((int) size);
        stream.ReadExactly(buffer, 0, (int) length);
        return new PooledBlob(anchor, kind, position - 4U, size, length, buffer);
    }

    protected void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            // The buffer is returned without clearing, and the disposed flag keeps a repeated
            // Dispose from returning it twice.
            if (disposing)
                ArrayPool<byte>.Shared.Return(this.GetPayload(), false);
            this.disposed = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize((object) this);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535614898));
        stringBuilder.Append(StringTable.GetLabel(-535621294));
        if (this.AppendDetails(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool AppendDetails(StringBuilder builder)
    {
        if (base.AppendDetails(builder))
            builder.Append(StringTable.GetLabel(-535621664));
        builder.Append(StringTable.GetLabel(-535614850));
        // Appending a byte[] adds its type name, not its contents.
        builder.Append((object) this.GetPayload());
        builder.Append(StringTable.GetLabel(-535615604));
        builder.Append(this.GetIndex().ToString());
        builder.Append(StringTable.GetLabel(-535614866));
        builder.Append(this.GetDeclaredLength().ToString());
        return true;
    }

    public static bool operator !=(PooledBlob? left, PooledBlob? right)
    {
        return !(left == right);
    }

    public static bool operator ==(PooledBlob? left, PooledBlob? right)
    {
        if ((object?) left == (object?) right)
            return true;
        return (object?) left != null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Because disposed is part of the hash, an instance's hash code changes once it is
        // disposed.
        return ((base.GetHashCode() * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(this.payload)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.disposed)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.declaredLength);
    }

    public override bool Equals(object? obj)
    {
        return this.Equals(obj as PooledBlob);
    }

    public sealed override bool Equals(DrawingObject? other)
    {
        return this.Equals((object?) other);
    }

    public bool Equals(PooledBlob? other)
    {
        // A byte[] compares by reference, so a Clone with a copied payload does not equal its
        // source. The other! dereference relies on base.Equals returning false for null.
        return (object) this == (object?) other
            || base.Equals((DrawingObject?) other)
            && EqualityComparer<byte[]>.Default.Equals(this.payload, other!.payload)
            && EqualityComparer<bool>.Default.Equals(this.disposed, other.disposed)
            && EqualityComparer<uint>.Default.Equals(this.declaredLength, other.declaredLength);
    }

    public override DrawingObject Clone()
    {
        var clone = new PooledBlob(this);
        if (this.payload != null && !this.disposed)
        {
            var copy = ArrayPool<byte>.Shared.Rent(this.payload.Length);
            Buffer.BlockCopy(this.payload, 0, copy, 0, this.payload.Length);
            clone.SetPayload(copy);
        }
        return (DrawingObject) clone;
    }

    public void Deconstruct(out Anchor2 anchor, out ushort kind, out uint position, out uint size, out uint declaredLength, out byte[]? payload)
    {
        anchor = this.cmei();
        kind = this.cmej();
        position = this.cmel();
        size = this.cmen();
        declaredLength = this.GetDeclaredLength();
        payload = this.GetPayload();
    }
}

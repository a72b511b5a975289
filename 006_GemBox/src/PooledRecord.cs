/// <summary>
/// Represents a record whose payload lives in a buffer rented from ArrayPool&lt;byte&gt;.Shared.
/// ReadFrom checks the sizes, rents the buffer and reads the payload, and Dispose returns the
/// buffer to the pool once. The rented array can be longer than the payload, so length holds the
/// count of valid bytes. CloneRecord gives a clone its own rented buffer. Equality compares the
/// buffer by reference, together with the base fields, the disposed state and length.
/// </summary>
internal sealed class PooledRecord : RecordBase3, System.IDisposable, System.IEquatable<PooledRecord> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[] data;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint length;

    /// <summary>
    /// Dispose returns data to the shared pool, so the array passed here should be rented from it.
    /// </summary>
    public PooledRecord(Header header, ushort value, uint offset, uint size, uint length, byte[] data) : base(header, value, offset, size) {
        this.data = data;
        this.length = length;
    }

    /// <summary>
    /// The array reference is shared. CloneRecord replaces it, but other uses of this constructor
    /// leave two records owning one pooled array.
    /// </summary>
    protected PooledRecord(PooledRecord other) : base((RecordBase3)other) {
        data = other.data;
        disposed = other.disposed;
        length = other.length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRecordType() {
        return typeof(PooledRecord);
    }

    public byte[] GetData() {
        return data;
    }

    public void SetData(byte[] value) {
        data = value;
    }

    public byte GetByteValue() {
        return (byte)byuu();
    }

    public uint GetLength() {
        return length;
    }

    public void SetLength(uint value) {
        length = value;
    }

    public static PooledRecord ReadFrom(System.IO.Stream stream, Header header, ushort value, uint offset, uint size) {
        // The incoming size includes a 4-byte field that is read next, so anything under 4 is
        // invalid. The size is then replaced by that field's value. For example, size 20 gives
        // count 16, and a stored value of 64 rents at least 64 bytes and reads 16. The offset is
        // moved back by 4.
        if (size < 4) {
            throw new System.IO.InvalidDataException();
        }
        uint count = size - 4;
        size = StreamExtensions6.ReadUInt32(stream);
        if (size > int.MaxValue || count > size) {
            throw new System.IO.InvalidDataException();
        }
        byte[] buffer = System.Buffers.ArrayPool<byte>.Shared.Rent((int)size);
        // ReadExactly throws if the stream ends before count bytes.
        stream.ReadExactly(buffer, 0, (int)count);
        return new PooledRecord(header, value, offset - 4, size, count, buffer);
    }

    protected void ReleaseBuffer(bool disposing) {
        // The disposed flag makes a second call do nothing. A call with disposing false marks the
        // record disposed without returning the buffer.
        if (!disposed) {
            if (disposing) {
                System.Buffers.ArrayPool<byte>.Shared.Return(GetData(), false);
            }
            disposed = true;
        }
    }

    public void Dispose() {
        ReleaseBuffer(disposing: true);
        System.GC.SuppressFinalize((object)this);
    }

    public override string ToString() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865249454));
        stringBuilder.Append(ResourceStrings.GetString(-1865244562));
        // The space before the closing brace is added only when details were written, and this
        // class's override always reports that they were.
        if (__n50beac722ec7c316f738c403(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool __n50beac722ec7c316f738c403(System.Text.StringBuilder builder) {
        if (base.__n50beac722ec7c316f738c403(builder)) {
            builder.Append(ResourceStrings.GetString(-1865244128));
        }
        builder.Append(ResourceStrings.GetString(-1865249470));
        // Append with a byte array writes the array's type name, not its contents.
        builder.Append(GetData());
        builder.Append(ResourceStrings.GetString(-1865249900));
        // The byte cast keeps only the low 8 bits of byuu().
        builder.Append(GetByteValue().ToString());
        builder.Append(ResourceStrings.GetString(-1865249358));
        builder.Append(GetLength().ToString());
        return true;
    }

    public static bool operator !=(PooledRecord left, PooledRecord right) {
        return !(left == right);
    }

    public static bool operator ==(PooledRecord left, PooledRecord right) {
        if ((object)left == (object)right) {
            return true;
        }
        PooledRecord current = left;
        // A null left operand with a non-null right one gives false.
        return current?.Equals(right) ?? false;
    }

    public override int GetHashCode() {
        // The array is hashed by reference, as the default comparer does for arrays.
        return (((((base.GetHashCode() * -1521134295) + System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(data)) * -1521134295) + System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(disposed)) * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(length);
    }

    public override bool Equals(object obj) {
        PooledRecord other = obj as PooledRecord;
        return Equals(other);
    }

    public sealed override bool Equals(RecordBase3 other) {
        return Equals((object)other);
    }

    public bool Equals(PooledRecord other) {
        if ((object)this == (object)other) {
            return true;
        }
        // The data array is compared by reference. A clone holding a copied buffer is therefore
        // never equal to its source.
        return base.Equals(other) && System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(data, other.data) && System.Collections.Generic.EqualityComparer<bool>.Default.Equals(disposed, other.disposed) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(length, other.length);
    }

    public override RecordBase3 CloneRecord() {
        PooledRecord clone = new PooledRecord(this);
        // A null or disposed buffer is shared as-is. Otherwise the whole rented length is copied
        // into a new rental, not just length bytes.
        if (data != null && !disposed) {
            byte[] copy = System.Buffers.ArrayPool<byte>.Shared.Rent(data.Length);
            System.Buffer.BlockCopy(data, 0, copy, 0, data.Length);
            clone.SetData(copy);
        }
        return clone;
    }

    /// <summary>
    /// The outputs follow the public constructor's parameter order.
    /// </summary>
    public void Deconstruct(out Header header, out ushort value, out uint offset, out uint size, out uint length, out byte[] data) {
        header = byut();
        value = byuu();
        offset = byuw();
        size = byuy();
        length = GetLength();
        data = GetData();
    }
}

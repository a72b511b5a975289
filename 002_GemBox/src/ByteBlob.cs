/// <summary>
/// Holds a byte array that is read from and written to a stream as a 32-bit length followed by the
/// bytes; ReadFrom and WriteTo use the same layout, and __ne50c5428b8499488721baab8 gives that
/// written size. Equality and hashing go by the declared type and the array reference, not the
/// array contents, and Clone shares the same array.
/// </summary>
internal sealed class ByteBlob : RecordBase, System.IEquatable<ByteBlob> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] bytes;

    public ByteBlob(byte[] bytes)
    {
        this.bytes = bytes;
    }

    protected ByteBlob(ByteBlob original)
    {
        bytes = original.bytes;
    }

    protected System.Type GetDeclaredType()
    {
        return typeof(ByteBlob);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint __ne50c5428b8499488721baab8()
    {
        // The written size is the 4-byte length prefix plus the data, so 10 bytes give 14.
        return (uint)(GetBytes().Length + 4);
    }

    public byte[] GetBytes()
    {
        return bytes;
    }

    public static ByteBlob ReadFrom(System.IO.Stream stream)
    {
        uint length = StreamExtensions5.ReadUInt32(stream);

        // Lengths above int.MaxValue cannot index a byte array, so they are rejected as invalid
        // data.
        if (length > int.MaxValue)
        {
            throw new System.IO.InvalidDataException();
        }

        int expected = (int)length;
        // The buffer starts at no more than 81920 bytes and doubles toward the declared length
        // only as data arrives, so a large prefix is not allocated all at once; for 200000 it
        // grows 81920, 163840, then 200000.
        byte[] data = new byte[System.Math.Min(expected, 81920)];
        int total = 0;

        while (total < expected)
        {
            if (total == data.Length)
            {
                System.Array.Resize<byte>(ref data, (int)System.Math.Min((long)data.Length * 2L, (long)expected));
            }

            int read = stream.Read(data, total, data.Length - total);

            // A stream that ends early stops the loop, and the array is then trimmed to the bytes
            // actually read instead of failing.
            if (read <= 0)
            {
                break;
            }

            total += read;
        }

        if (total < data.Length)
        {
            System.Array.Resize<byte>(ref data, total);
        }

        return new ByteBlob(data);
    }

    public void __nea8dcac322bcebc51ac1b747(RenderState4 state)
    {}

    public void WriteTo(System.IO.Stream stream)
    {
        StreamExtensions5.WriteUInt32(stream, (uint)GetBytes().Length);
        stream.Write(GetBytes(), 0, GetBytes().Length);
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898430852));
        builder.Append(ResourceStrings.ResolveString(1898437097));

        if (AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    protected bool AppendFields(System.Text.StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly used up, instead of
        // overflowing while formatting.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings.ResolveString(1898430724));
        builder.Append(__ne50c5428b8499488721baab8().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432666));
        // Appending the array as an object writes its type name, not its contents.
        builder.Append((object)GetBytes());
        return true;
    }

    public static bool operator !=(ByteBlob left, ByteBlob right)
    {
        return !(left == right);
    }

    public static bool operator ==(ByteBlob left, ByteBlob right)
    {
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // EqualityComparer<byte[]>.Default compares array references, so blobs with equal contents
        // in different arrays hash and compare unequal.
        return System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(GetDeclaredType()) * -1521134295 + System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(bytes);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ByteBlob);
    }

    public bool Equals(ByteBlob other)
    {
        return (object)this == (object)other || (object)other != null && GetDeclaredType() == other.GetDeclaredType() && System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(bytes, other.bytes);
    }

    public ByteBlob Clone()
    {
        return new ByteBlob(this);
    }

    public void ExportBytes(out byte[] data)
    {
        data = GetBytes();
    }
}

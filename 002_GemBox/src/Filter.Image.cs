/*
 * Wraps a non-null byte array as an ElementBase of IccTagType.UInt8Array with value equality: two
 * instances match when their ElementBase parts are equal and the arrays hold the same bytes in the
 * same order. The array reference is kept as given, so changing its contents later also changes
 * equality and the hash.
 */
using System;

internal sealed class ByteArrayPixelData : ElementBase, IEquatable<ByteArrayPixelData>
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] pixelBytes;

    public ByteArrayPixelData(byte[] data)
        : this(data, CurveKind.Unknown)
    {
    }

    public ByteArrayPixelData(byte[] data, CurveKind colorType)
        : base(IccTagType.UInt8Array, colorType)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        pixelBytes = data;
    }

    public byte[] GetPixelBytes()
    {
        return pixelBytes;
    }

    public override bool Equals(ElementBase other)
    {
        ByteArrayPixelData obj;
        bool result;
        obj = other as ByteArrayPixelData;
        // Null or any other ElementBase subtype gives false.
        result = ((obj != null && Equals(obj)) ? true : false);
        return result;
    }

    public bool Equals(ByteArrayPixelData other)
    {
        if (other == null)
        {
            return false;
        }

        if ((object)this == (object)other)
        {
            return true;
        }

        return base.Equals((ElementBase)other) && GetPixelBytes().AsSpan().SequenceEqual(other.GetPixelBytes());
    }

    public override bool Equals(object obj)
    {
        return obj is ByteArrayPixelData && Equals((ByteArrayPixelData)obj);
    }

    public override int GetHashCode()
    {
        // The array is combined by content here.
        HashCode hash = new HashCode();
        // GetKey() goes in first, then every byte, so equal contents give equal hashes and the
        // cost grows with the array length.
        hash.Add(GetKey());
        foreach (byte b in GetPixelBytes())
        {
            hash.Add(b);
        }

        return hash.ToHashCode();
    }
}

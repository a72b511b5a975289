/// <summary>
/// Immutable linked list of bytes built by appending. Each node stores one byte, the chain length
/// and a link to the node before it, so Append shares the existing chain instead of copying it.
/// WriteTo walks the links backwards to lay the bytes out in append order.
/// </summary>
internal sealed class ByteChain {
    /// <summary>
    /// Zero-length sentinel: Append on it starts a new one-node chain instead of linking to it.
    /// </summary>
    private static readonly ByteChain Empty = new ByteChain((byte)0, (byte)0, 0, null);
    private readonly ByteChain previous;
    private readonly byte value;
    private readonly int length;
    /// <summary>
    /// Set to the first node's byte and carried unchanged through every Append, so GetLastValue
    /// returns the first byte of the chain, not the latest one.
    /// </summary>
    private readonly byte lastValue;

    public ByteChain(byte value) : this(value, value, 1, null) {
    }

    private ByteChain(byte value, byte lastValue, int length, ByteChain previous) {
        this.value = value;
        this.lastValue = lastValue;
        this.length = length;
        this.previous = previous;
    }

    public int GetLength() => length;

    public byte GetLastValue() => lastValue;

    public ByteChain Append(byte item) {
        if (global::System.Object.ReferenceEquals(this, Empty))
            return new ByteChain(item);
        return new ByteChain(item, GetLastValue(), GetLength() + 1, this);
    }

    public int WriteTo(global::System.Span<byte> destination, int start) {
        if (GetLength() == 0)
            return 0;

        if (GetLength() == 1) {
            destination[start] = value;
            return 1;
        }

        var current = this;
        // Throws when the chain holds more bytes than destination.Length.
        if (GetLength() - 1 >= destination.Length)
            ErrorHelper.ThrowArgumentOutOfRange(StringTable.Get(-1060736826));

        // Fills from the end because links point backwards: a chain built by appending 1, 2, 3
        // writes 3 at start+2, 2 at start+1 and 1 at start, then returns 3.
        for (int i = GetLength() - 1; i >= 0; i--) {
            destination[start + i] = current.value;
            current = current.previous;
        }
        return GetLength();
    }
}

/*
 * Immutable description of a section: kind, name, offset, length, flag byte and payload bytes. The
 * constructor keeps the caller's payload array, but GetPayload hands out a fresh clone each call,
 * so callers cannot change the stored bytes through it. ToString shows the type name, a label, the
 * kind and the name, closed with a bracket.
 */
using System.Text;

internal sealed class SectionHeader
{
    private readonly int kind;
    private readonly string name;
    private readonly int offset;
    private readonly int length;
    private readonly byte flags;
    private readonly byte[] payload;

    internal SectionHeader(
        int kind,
        string name,
        int offset,
        int length,
        byte flags,
        byte[] payload)
    {
        this.kind = kind;
        this.name = name;
        this.offset = offset;
        this.length = length;
        this.flags = flags;
        this.payload = payload;
    }

    public int GetKind() 
        => kind;

    public string GetName() 
        => name;

    public int GetOffset() 
        => offset;

    public int GetLength() 
        => length;

    /// <summary>
    /// Compares the offset with the length, so offset 30 with length 30 counts as empty, while
    /// offset 0 with length 0 does too.
    /// </summary>
    public bool IsEmpty()
    {
        return (offset == length);
    }

    public byte GetFlags()
        => flags;

    /// <summary>
    /// Each call allocates a new copy, so a loop over a large payload should fetch it once.
    /// </summary>
    public byte[] GetPayload() 
        => (byte[])payload.Clone();

    /// <summary>
    /// True only when the length is exactly 30.
    /// </summary>
    public bool HasFixedLength()
    {
        return (30 == length);
    }

    public override string ToString()
    {
        var builder = new StringBuilder(64);
        builder.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
        builder.Append(kind).Append(' ').Append(name);
        builder.Append(']');
        return builder.ToString();
    }
}

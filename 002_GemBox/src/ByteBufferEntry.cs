/*
 * Keeps a fixed-size byte array together with a kind byte on top of TextRunBase, and renders both
 * as text for inspection. Both constructors allocate the array at the given size and pass that
 * same size to the base; the first one passes a null table.
 */
using System.Text;

internal abstract class ByteBufferEntry : TextRunBase
{
    protected internal byte kind;
    protected internal byte[] data;

    protected internal ByteBufferEntry(int size, byte kind) : base(null, size)
    {
        data = new byte[size];
        this.kind = kind;
    }

    protected internal ByteBufferEntry(GlyphIndexTable table, int size, byte kind) : base(table, size)
    {
        this.kind = kind;
        data = new byte[size];
    }

    public override string ToString()
    {
        var str = new StringBuilder(ResourceStrings.ResolveString(1898395791));
        _ = str.Append(ResourceStrings.ResolveString(1898396664) + this.kind.ToString());
        _ = str.Append(ResourceStrings.ResolveString(1898396652) + this.kind.ToString());

        return str.Append(']').ToString();
    }

    public virtual string ToDetailedString()
    {
        var sb = new StringBuilder(ResourceStrings.ResolveString(1898395828) + TextRunBase.NewLine);
        _ = sb.Append(ResourceStrings.ResolveString(1898395815) + kind.ToString() + TextRunBase.NewLine);

        // Lists only the first Index bytes, each as its position and value; an Index larger than
        // the array's size throws IndexOutOfRangeException.
        for (var i = 0; i < Index; i++)
        {
            _ = sb.Append(ResourceStrings.ResolveString(1898395696) + i.ToString() + ResourceStrings.ResolveString(1898395858) + data[i].ToString() + TextRunBase.NewLine);
        }

        return sb.Append(']').ToString();
    }

    public byte GetDataAt(int index)
    {
        // There is no check beyond the array's own, so an index outside 0 to size-1 throws.
        return this.data[index];
    }
}

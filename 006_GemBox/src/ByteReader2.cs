/*
 * Forward-only reader over a read-only byte span, with a cursor that ReadByte advances by one. As
 * a ref struct it can only live on the stack.
 */
using System;
using System.Diagnostics;

#region ByteReader2

internal ref struct ByteReader2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ReadOnlySpan<byte> data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int position;

    public ByteReader2(ReadOnlySpan<byte> mapData)
    {
        this.data = mapData;
        this.position = 0;
        this.SetPosition(0);
    }

    public readonly int GetPosition()
    {
        return this.position;
    }

    public void SetPosition(int value)
    {
        this.position = value;
    }

    public byte ReadByte()
    {
        ref readonly ReadOnlySpan<byte> arrayReference = ref this.data;
        int index = this.GetPosition();
        // The position is advanced before indexing, so a read past the end still moves the cursor
        // before the span throws.
        this.SetPosition(index + 1);
        return arrayReference[index];
    }
}
#endregion

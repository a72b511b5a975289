/*
 * Bundles a count with a byte array and a short array, each exposed through plain get and set
 * methods, with no link enforced between the count and either array's length. As a struct, a copy
 * gets its own count but refers to the same arrays.
 */
using System.Diagnostics;

internal struct ValueBuffer
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short[] words;

    public readonly int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        this.count = value;
    }

    public readonly byte[] GetBuffer()
    {
        return buffer;
    }

    public void SetBuffer(byte[] value)
    {
        this.buffer = value;
    }

    public readonly short[] GetWords()
    {
        return words;
    }

    public void SetWords(short[] value)
    {
        this.words = value;
    }

}

/*
 * Cursor over 2-bit fields packed four to a byte, most significant pair first: a shift of 6, 4, 2
 * or 0 selects the pair within buffer[position]. Reset steps forward one field and Flush steps
 * back one, crossing byte boundaries. Capacity and SetCapacity read and write the field the cursor
 * is on.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal struct PackedBitCursor : IBitCursor, IBitAccessor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int position;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int shift;

    internal PackedBitCursor(byte[] buffer, int position = 0, int shift = 6)
    {
        this.buffer = buffer;
        this.position = position;
        this.shift = shift;
    }

    [SpecialName]
    public int Capacity() => buffer[position] >> shift & 0b11;

    [SpecialName]
    public void SetCapacity(int value)
    {
        // The two bits are cleared and then value is ORed in; for example, shift 4 with value 2
        // sets bits 5 and 4 to 10.
        int mask = 0b11 << shift;
        int result = buffer[position] & ~mask;
        if (value != 0)
            result |= value << shift;

        buffer[position] = (byte)result;
    }

    public void WriteBits(int value)
    {
        // Fills the rest of the current byte with value and stops at shift 6 of the next byte.
        // Starting from shift 2 it writes two fields, and starting at shift 6 it writes none.
        while (shift != 0b110)
        {
            this.SetCapacity(value);
            this.Reset();
        }
    }

    public void Reset()
    {
        if (shift == 0)
        {
            position++;
            shift = 6;
        }
        else
        {
            shift -= 2;
        }
    }

    public void Flush()
    {
        if (shift == 0b110)
        {
            position--;
            shift = 0;
        }
        else
        {
            shift += 2;
        }
    }

    public void Reset2()
    {
        // Moves to the start of the next byte unless the cursor is already at the start of a byte.
        if (shift != 0b110)
        {
            position++;
            shift = 0b110;
        }
    }

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104353455), this.Capacity(), IndexHelper.ToRadix(this.Capacity(), 2));
}

/*
 * Walks through a byte array in 2-bit steps, most significant pair first: bitOffset runs 6, 4, 2,
 * 0 and then moves to bit 6 of the next byte. GetValue and SetValue read and replace the pair
 * under the cursor, e.g. byte 0b10011100 at offset 6 reads 2.
 */
using System.Globalization;

internal struct BitCursor2 : jeu, ifs
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] bytes;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int byteIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bitOffset;

	internal BitCursor2(byte[] bytes, int byteIndex = 0, int startBit = 0x6)
	{
		this.bytes = bytes;
        this.byteIndex = byteIndex;
        this.bitOffset = startBit;
	}

	public int GetValue() => (this.bytes[this.byteIndex] >> this.bitOffset) & 3;

	/// <summary>
	/// value is shifted in without masking, so it should be 0–3; clearing the mask first lets a
	/// value of 0 overwrite any old pair.
	/// </summary>
	public void SetValue(int value)
	{
		int mask = 3 << this.bitOffset;
		int updated = (int)this.bytes[this.byteIndex] & ~mask;
		if (value != 0)
		{
			updated |= value << this.bitOffset;
		}
		this.bytes[this.byteIndex] = (byte)updated;
	}

	/// <summary>
	/// Pads the rest of the current byte with value; when the cursor is already at offset 6,
	/// nothing is written.
	/// </summary>
	public void FillRemaining(int value)
	{
		while (this.bitOffset != 6)
		{
			this.SetValue(value);
            this.Advance();
		}
	}

	public void Advance()
	{
		if (this.bitOffset == 0)
		{
            this.byteIndex++;
			this.bitOffset = 6;
			return;
		}
		this.bitOffset -= 2;
	}

	public void Retreat()
	{
		if (this.bitOffset == 6)
		{
            this.byteIndex--;
			this.bitOffset = 0;
			return;
		}
		this.bitOffset += 2;
	}

	/// <summary>
	/// If the cursor is already at the start of a byte, it stays where it is.
	/// </summary>
	public void NextByte()
	{
		if (this.bitOffset != 6)
		{
            this.byteIndex++;
			this.bitOffset = 6;
		}
	}

	public override string ToString()
	{
		var value = this.GetValue();
		return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535358404), value, BinaryFormatter.ToBinaryPadded(value, 2));
	}
}

/// <summary>
/// Reads and writes 16-bit big-endian values in a byte array at a cursor that moves two bytes per
/// step. GetCurrent and SetCurrent use no bounds check of their own, so the index must leave two
/// bytes. It is a struct, so Advance on a copy leaves the original's index unchanged.
/// </summary>
internal struct BigEndianReader : ICursorState
{
	internal BigEndianReader(byte[] array, int index = 0)
	{
		this.array = array;
		this.index = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCurrent()
	{
		// The byte at index is the high byte and the next byte is the low byte; bytes 0x12, 0x34
		// give 0x1234 = 4660.
		return (this.array[this.index] << 8) | this.array[this.index + 1];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCurrent(int value)
	{
		this.array[this.index] = (byte)(value >> 8);
		this.array[this.index + 1] = (byte)value;
	}

	public void Advance()
	{
		this.index += 2;
	}

	public void Rewind()
	{
		this.index -= 2;
	}

	public override string ToString()
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.bvwc(-1060794102), this.GetCurrent(), BitOps2.aokj(this.array[this.index + 1], 8) + StringTable.bvwc(-1060646714) + BitOps2.aokj(this.array[this.index], 8));
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] array;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int index;
}

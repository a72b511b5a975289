/// <summary>
/// Splits one 16-bit value from a ByteReader into four single-bit flags and an upper byte, then
/// keeps them as read-only fields of an immutable struct.
/// </summary>
internal readonly struct FlagBits {
	private FlagBits(bool firstBit, bool secondBit, bool thirdBit, bool fourthBit, byte upperBits) {
		this.firstBit = firstBit;
		this.secondBit = secondBit;
		this.thirdBit = thirdBit;
		this.fourthBit = fourthBit;
		this.upperBits = upperBits;
	}

	public bool IsFirstBitSet() {
		return firstBit;
	}

	public bool IsSecondBitSet() {
		return secondBit;
	}

	public bool IsThirdBitSet() {
		return thirdBit;
	}

	public bool IsFourthBitSet() {
		return fourthBit;
	}

	public byte GetUpperBits() {
		return upperBits;
	}

	public static FlagBits Read(ByteReader reader) {
		ushort value = reader.ReadUInt16();
		bool first = (value & 1) == 1;
		bool second = (value >> 1 & 1) == 1;
		bool third = (value >> 2 & 1) == 1;
		bool fourth = (value >> 3 & 1) == 1;
		// Bits 4 to 6 are dropped, and the byte cast keeps only bits 7 to 14; for 0x0181 the first
		// flag is set and the upper byte is 3.
		byte upper = (byte)(value >> 7);
		return new FlagBits(first, second, third, fourth, upper);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool firstBit;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool secondBit;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool thirdBit;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool fourthBit;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte upperBits;
}

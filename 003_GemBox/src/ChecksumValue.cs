/// <summary>
/// Keeps a 64-bit value bound to a fixed byte position and moves it between that value and a byte
/// array in little-endian form via LittleEndianHelper. The position is set once by the constructor;
/// ComputeChecksum reads the eight bytes there and WriteChecksum stores them back, while the stream
/// read ignores the position.
/// </summary>
internal sealed class ChecksumValue {
	private long value;
	private int offset;

	public ChecksumValue(int size) {
		// Zero is accepted; only negative positions throw.
		if (size < 0) {
			throw new System.IndexOutOfRangeException(StringTable.GetLabel(-535806667) + size.ToString());
		}
		offset = size;
	}

	public ChecksumValue(int size, long value) : this(size) {
		SetChecksum(value);
	}

	public ChecksumValue(int size, byte[] data) : this(size) {
		ComputeChecksum(data);
	}

	public ChecksumValue(int size, long value, byte[] data) : this(size) {
		SetChecksumAndWrite(value, data);
	}

	public long GetChecksum() {
		return value;
	}

	public void SetChecksum(long value) {
		this.value = value;
	}

	public void SetChecksumAndWrite(long value, byte[] data) {
		this.value = value;
		WriteChecksum(data);
	}

	public void ComputeChecksum(byte[] data) {
		value = LittleEndianHelper.ReadInt64(data, offset);
	}

	public void ComputeChecksumFromStream(System.IO.Stream stream) {
		value = LittleEndianHelper.ReadInt64FromStream(stream);
	}

	public void WriteChecksum(byte[] data) {
		LittleEndianHelper.WriteInt64(data, offset, value);
	}

	/// <summary>
	/// Uses size directly as the byte position, with no negative check.
	/// </summary>
	public static void WriteChecksumTo(int size, long v, byte[] data) {
		LittleEndianHelper.WriteInt64(data, size, v);
	}

	public override string ToString() {
		return System.Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
	}
}

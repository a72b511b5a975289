/// <summary>
/// Reads four bytes of a shared array at a movable offset as packed fields. The fields are a 10-bit
/// size (byte 0 plus the low two bits of byte 1), two 10-bit blocks at bits 10–19 and 20–29 of the
/// little-endian word, and a 2-bit kind in the top bits of byte 3. Each setter clears its field's
/// bits before OR-ing in the new value. Advance moves to the next four-byte record. Copies of the
/// struct keep their own offset but share the array.
/// </summary>
internal struct PackedHeader {
	private readonly byte[] buffer;
	private int offset;

	internal PackedHeader(byte[] buffer, int offset) {
		this.buffer = buffer;
		this.offset = offset;
	}

	public byte this[int index] {
		get {
			return buffer[offset + index];
		}
		set {
			buffer[offset + index] = value;
		}
	}

	private int ReadUInt16At(int index) {
		return this[index + 1] << 8 | this[index];
	}

	private void WriteUInt16At(int index, int value) {
		this[index] = (byte)value;
		this[index + 1] = (byte)(value >> 8);
	}

	public int GetSizeBits() {
		return (this[1] & 3) << 8 | this[0];
	}

	public void SetSizeBits(int value) {
		this[0] = (byte)value;
		this[1] = (byte)(this[1] & 252 | value >> 8);
	}

	public int GetBlockA() {
		return ReadUInt16At(1) >> 2 & 1023;
	}

	public void SetBlockA(int value) {
		WriteUInt16At(1, ReadUInt16At(1) & 61443 | value << 2);
	}

	public int GetBlockB() {
		return ReadUInt16At(2) >> 4 & 1023;
	}

	public void SetBlockB(int value) {
		WriteUInt16At(2, ReadUInt16At(2) & 49167 | value << 4);
	}

	public int GetKindBits() {
		return this[3] >> 6 & 3;
	}

	public void SetKindBits(int value) {
		this[3] = (byte)(this[3] & 63 | value << 6);
	}

	public void Advance() {
		offset += 4;
	}

	public override string ToString() {
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResources.GetString(1104353431), new object[] {
			GetSizeBits(), GetBlockA(), GetBlockB(), GetKindBits(),
			IndexHelper.idx(GetSizeBits(), 10), IndexHelper.idx(GetBlockA(), 10), IndexHelper.idx(GetBlockB(), 10), IndexHelper.idx(GetKindBits(), 2)
		});
	}
}

/*
 * Wraps a byte buffer with a fixed header. The little-endian Int32 at offset 4 must read -1 and
 * the one at offset 8 must read 3. ExtractPayload checks both values before it returns a copy of
 * every byte after the first 20.
 */
using System;

internal sealed class ArchiveHeader {

	byte[] data;

	public ArchiveHeader() {}

	public ArchiveHeader(byte[] data) {
		this.data = data;
	}


	public byte[] GetData() {

		return this.data;
	}

	public void SetData(byte[] value) {

		this.data = value;
	}

	public long ReadSentinel() {

		return LittleEndianHelper.ReadInt32(this.GetData(), 4);
	}

	public long ReadVersion() {
		if (this.ReadSentinel() != -1) {
			throw new ExceptionBase(StringTable.GetLabel(-535633550));
		}

		return LittleEndianHelper.ReadInt32(this.GetData(), 8);
	}

	public byte[] ExtractPayload() {
		if (this.ReadSentinel() != -1) {
			throw new ExceptionBase(StringTable.GetLabel(-535633550));
		}
		if (this.ReadVersion() != 3) {
			throw new ExceptionBase(StringTable.GetLabel(-535633743));
		}

		byte[] bytes = this.GetData();
		// A buffer that holds the header but is shorter than 20 bytes gives a negative length, so
		// the array allocation throws.
		var length = bytes.Length - 20;
		var payload = new byte[length];
		Array.Copy(bytes, 20, payload, 0, length);

		return payload;
	}
}

/*
 * Holds one int value tied to a fixed byte offset and moves it between that field, a byte array at
 * the offset and a stream, using LittleEndianHelper for every conversion. The constructors taking
 * an array either read from it (data only) or write into it (crc plus data).
 */
using System;
using System.Globalization;
using System.IO;

internal sealed class ByteSegment2 : IBinaryContent {

	private int crc;
	private int offset;

	public ByteSegment2(int offset) {
		// A negative offset is rejected here, and every other constructor chains to this one, so
		// no instance can hold a negative offset.
		if (offset < 0) {
			throw new IndexOutOfRangeException(StringTable.GetLabel(-535807395));
		}

		this.offset = offset;
	}

	public ByteSegment2(int offset, int crc)
		: this(offset) {

		this.crc = crc;
	}

	public ByteSegment2(int offset, byte[] data)
		: this(offset) {

		this.SetBytes(data);
	}

	public ByteSegment2(int offset, int crc, byte[] data)
		: this(offset) {

		this.Store(crc, data);
	}

	public int GetCrc() {
		return this.crc;
	}

	public void SetCrc(int value) {
		this.crc = value;
	}

	public void Store(int value, byte[] data) {
		this.crc = value;
		this.AppendBytes(data);
	}

	public void SetBytes(byte[] data) {
		this.crc = LittleEndianHelper.ReadInt32(data, this.offset);
	}

	public void ReadFromStream(Stream stream) {
		this.crc = LittleEndianHelper.ReadInt32FromStream(stream);
	}

	public void AppendBytes(byte[] data) {
		LittleEndianHelper.WriteInt32(data, this.offset, this.crc);
	}

	public static void StoreTo(int offset, int value, byte[] data) {
		LittleEndianHelper.WriteInt32(data, offset, value);
	}

	public override string ToString() {
		return Convert.ToString(this.crc, CultureInfo.CurrentCulture);
	}
}

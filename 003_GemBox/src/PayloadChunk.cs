/// <summary>
/// Holds a byte payload together with a timestamp and a second 32-bit value. Read consumes a
/// record's fields in a fixed sequence and keeps the byte block, whose length comes from cjcg, plus
/// the value from cjcy. ResolveValue writes the length and the bytes, then hands both stored values
/// back.
/// </summary>
internal sealed class PayloadChunk : ValueResolver
{
	private readonly byte[] data;
	private readonly uint timestamp;
	private readonly uint timezoneOffset;
	private PayloadChunk(byte[] value, uint utcTimestamp, uint timezoneOffsetAndDST)
	{
		data = value;
		timestamp = utcTimestamp;
		timezoneOffset = timezoneOffsetAndDST;
	}
	internal static PayloadChunk Read(RecordReader buffer, uint modTime, bool isTemplate)
	{
		buffer.cjcf(modTime);
		buffer.cjcz(modTime);
		buffer.cjcf(0u);
		byte[] array = new byte[(int)buffer.cjcg()];
		buffer.cjcx(array, 0, array.Length);
		buffer.cjcf(0u);
		uint value = buffer.cjcy(isTemplate);
		// modTime is stored as the timestamp.
		return new PayloadChunk(array, modTime, value);
	}
	internal override uint ResolveValue(ValueWriter buffer, out uint? timezoneOffsetAndDST)
	{
		buffer.SetSecondValue((uint)data.Length);
		buffer.WriteBytes(data, 0, data.Length);
		timezoneOffsetAndDST = timezoneOffset;
		return timestamp;
	}
}

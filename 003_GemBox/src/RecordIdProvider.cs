/// <summary>
/// A raw-payload record read through a BinaryRecordReader that reports record id 677.
/// </summary>
internal sealed class RecordIdProvider : RawPayloadRecord {

	public RecordIdProvider(BinaryRecordReader reader)
		: base(reader) {
	}

	public override int GetRecordId() {
		return 677;
	}
}

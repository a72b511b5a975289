/// <summary>
/// Record reporting ID 308; reading is left to the base class.
/// </summary>
internal sealed class ExtendedRecord6 : RawPayloadRecord {
	public ExtendedRecord6(BinaryRecordReader reader) : base(reader) {}
	public override int GetRecordId() => 308;
}

/// <summary>
/// Record holding a boolean. Reading stores whether the value from bmzc is above zero, writing
/// emits a single byte of 1 or 0, and the priority is 10.
/// </summary>
internal sealed class NumericRecord : RecordBase6 {
	public NumericRecord(BinaryRecordReader reader) : base(reader) {}
	public NumericRecord() {}

	public override int Priority() => 10;

	protected override void ReadBody(BinaryRecordReader reader) => SetPayload(reader.bmzc() > 0);

	protected override void WriteBody(BinaryBitWriter writer) => writer.Write((byte)((bool)GetPayload() ? 1 : 0));
}

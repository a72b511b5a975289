/// <summary>
/// Holds one unsigned 32-bit value, with KindValidator (expecting 7) and SizeValidator (expecting
/// 4) handed to the base constructor. ReadFields and WriteFields move only that value.
/// CreateDefault passes the validators' values to two base setters and sets the value to 0, while
/// Clone passes this record's corresponding base values and its value to a new record.
/// </summary>
internal sealed class ScalarRecord : ValueBase<ScalarRecord>
{
	private uint value;

	public ScalarRecord() : base(KindValidator, SizeValidator)
	{
	}

	private static readonly Validator<ushort>.EqualityValidator KindValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 7);
	private static readonly Validator<uint>.EqualityValidator SizeValidator = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864922898), 4u);

	public uint GetValue()
	{
		return value;
	}

	public void SetValue(uint value)
	{
		this.value = value;
	}

	protected override void ReadFields(BinaryDataReader reader)
	{
		SetValue(reader.ReadUInt32());
	}

	protected override void WriteFields(PaddedStringWriter writer)
	{
		writer.Write(GetValue());
	}

	public static ScalarRecord CreateDefault()
	{
		ScalarRecord record = new ScalarRecord();
		record.__n013a075e5ad1088c0bf3cd33(KindValidator.GetValue());
		record.__n68971b0089bd69343a665066(SizeValidator.GetValue());
		record.SetValue(0u);
		return record;
	}

	public override ScalarRecord Clone()
	{
		ScalarRecord record = new ScalarRecord();
		record.__n013a075e5ad1088c0bf3cd33(__n65ce78b65f5dcf62d7076b63());
		record.__n68971b0089bd69343a665066(__nb895ec34fe6101546bbe5978());
		record.SetValue(GetValue());
		return record;
	}
}

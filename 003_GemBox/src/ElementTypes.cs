/// <summary>
/// Three record classes with no fields. Each returns a fixed record id from GetRecordId (129, 390,
/// 587), and their reader constructors ignore the reader. ElementTypeB also overrides ProcessRecord
/// to write nothing.
/// </summary>
internal sealed class ElementTypeA : RecordBase4
{
	public ElementTypeA(BinaryRecordReader reader)
	{
	}

	public ElementTypeA()
	{
	}

	public override int GetRecordId()
	{
		return 129;
	}
}

internal sealed class ElementTypeB : RecordBase4
{
	public ElementTypeB(BinaryRecordReader reader)
	{
	}

	public ElementTypeB()
	{
	}

	public override int GetRecordId()
	{
		return 390;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}

internal sealed class ElementTypeC : RecordBase4
{
	public ElementTypeC(BinaryRecordReader reader)
	{
	}

	public ElementTypeC()
	{
	}

	public override int GetRecordId()
	{
		return 587;
	}
}

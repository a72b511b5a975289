/// <summary>
/// Record read by the RowIndexedElement base from the given reader; its GetRecordId always returns
/// 367.
/// </summary>
internal sealed class FixedIdRecord : RowIndexedElement {
	public FixedIdRecord(BinaryRecordReader reader) : base(reader)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 367;
	}
}

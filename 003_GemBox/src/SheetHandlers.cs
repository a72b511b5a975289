/// <summary>
/// Pairs an AutoFilterRecord and a RangeRecord, built from one BinaryRecordReader in that order.
/// WriteTo emits them in the same order, filter first. Setters can replace either record.
/// </summary>
internal sealed class SheetHandlers : RecordBase5
{
	private AutoFilterRecord filterHandler;

	private RangeRecord sortHandler;

	public SheetHandlers(BinaryRecordReader reader)
	{
		SetFilterHandler(new AutoFilterRecord(reader));
		SetSortHandler(new RangeRecord(reader));
	}

	public AutoFilterRecord FilterHandler()
	{
		return filterHandler;
	}

	public void SetFilterHandler(AutoFilterRecord value)
	{
		filterHandler = value;
	}

	public RangeRecord SortHandler()
	{
		return sortHandler;
	}

	public void SetSortHandler(RangeRecord value)
	{
		sortHandler = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		FilterHandler().WriteTo(writer);
		SortHandler().WriteTo(writer);
	}
}

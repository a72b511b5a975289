internal sealed partial record ValueRecord : RecordBase
{
	public ValueRecord()
	{
	}

	/// <summary>
	/// Runs once, before the type's first use, to set Instance.
	/// </summary>
	static ValueRecord()
	{
		Instance = new ValueRecord();
	}
}

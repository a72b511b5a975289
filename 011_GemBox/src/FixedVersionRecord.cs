/// <summary>
/// Record type with no data of its own whose overrides return a fixed identifier and true; Create
/// returns a new instance typed as a BinaryRecord.
/// </summary>
internal sealed class FixedVersionRecord : RecordBase2
{
	public FixedVersionRecord()
	{
	}
	internal static BinaryRecord Create()
	{
		return new FixedVersionRecord();
	}
	public override uint __n3908a7880dbac16f1a4dca73()
	{
		return 1668707360u;
	}
	protected override bool __nd64b7d58e8dd77208ccad098()
	{
		return true;
	}
}

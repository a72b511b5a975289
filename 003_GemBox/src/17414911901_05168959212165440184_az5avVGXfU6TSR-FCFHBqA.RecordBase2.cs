/// <summary>
/// Base for records that read from a Reader, write to a BinaryStringWriter and clone themselves.
/// </summary>
internal abstract class RecordBase2
{
	public abstract void __n0901b397232aadef4b66a7a3(Reader reader);

	public abstract void WriteTo(BinaryStringWriter writer);

	public abstract RecordBase2 Clone();

	protected RecordBase2()
	{
	}
}

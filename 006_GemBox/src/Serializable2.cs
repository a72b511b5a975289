/// <summary>
/// Abstract contract for reading from a BinaryDataReader, writing to a PaddedStringWriter and
/// cloning.
/// </summary>
internal abstract class Serializable2
{
	public abstract void VisitFirst(BinaryDataReader reader);

	public abstract void VisitSecond(PaddedStringWriter writer);

	public abstract Serializable2 Clone();
}

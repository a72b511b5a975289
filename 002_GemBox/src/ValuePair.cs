/// <summary>
/// Holds two public, mutable ObjectSource references, stored without null checks.
/// </summary>
internal sealed class ValuePair
{
	public ObjectSource firstValue;

	public ObjectSource secondValue;

	public ValuePair(ObjectSource first, ObjectSource second)
	{
		firstValue = first;
		secondValue = second;
	}
}

/// <summary>
/// Abstract base whose subclasses report a size through ComputeSize.
/// </summary>
internal abstract class LengthProvider
{
	public abstract int ComputeSize();

	protected LengthProvider()
	{
	}
}

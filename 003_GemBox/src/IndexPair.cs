/// <summary>
/// Immutable pair of 16-bit indices.
/// </summary>
internal sealed class IndexPair
{
	private readonly ushort first;
	private readonly ushort second;

	public IndexPair(ushort first, ushort second)
	{
		this.first = first;
		this.second = second;
	}

	public ushort GetFirst()
	{
		return this.first;
	}

	public ushort GetSecond()
	{
		return this.second;
	}
}

/// <summary>
/// Holds a long and a bool set at construction; the two accessors simply return them.
/// </summary>
internal sealed class SizeFlagPair
{
	private long iteration;
	private bool checkChanges;

	public SizeFlagPair(long iteration, bool checkChanges)
	{
		this.iteration = iteration;
		this.checkChanges = checkChanges;
	}

	public long Length()
	{
		return iteration;
	}

	public bool IsComplete()
	{
		return checkChanges;
	}
}

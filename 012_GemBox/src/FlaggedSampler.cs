internal sealed partial class FlaggedSampler<T> : Filter<T>
	where T : unmanaged, INumeric<T>
{
	/// <summary>
	/// Records the allocate flag and sets nothing else.
	/// </summary>
	public FlaggedSampler(bool allocate)
	{
		this.pky = allocate;
	}
}

/// <summary>
/// Base lookup whose Lookup ignores the index and returns a default SampledValue unless overridden.
/// </summary>
internal class LookupBase
{
	public virtual SampledValue Lookup(int index)
	{
		return default(SampledValue);
	}
}

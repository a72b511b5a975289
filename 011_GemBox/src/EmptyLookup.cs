/// <summary>
/// Lookup whose virtual GetEntry returns default dhv for every index.
/// </summary>
internal class EmptyLookup
{
	public EmptyLookup()
	{
	}

	public virtual dhv GetEntry(int a)
	{
		return default(dhv);
	}
}

/// <summary>
/// A list of PointList items offering the three standard List constructors.
/// </summary>
internal sealed class SeriesList : System.Collections.Generic.List<PointList>
{
	public SeriesList()
	{
	}

	public SeriesList(System.Collections.Generic.IEnumerable<PointList> collection)
		: base(collection)
	{
	}

	public SeriesList(int capacity)
		: base(capacity)
	{
	}
}

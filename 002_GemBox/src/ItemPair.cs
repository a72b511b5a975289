/// <summary>
/// Stores a content node and a region as items 0 and 1; Clone makes a new pair around the same two
/// objects.
/// </summary>
internal sealed class ItemPair : ISetBase
{
	public ItemPair(ContentNode first, IRegion second)
	{
		GetItems().Add((CopyResult)first);
		GetItems().Add((CopyResult)second);
	}

	public ContentNode GetFirst()
	{
		return (ContentNode)(object)this[0];
	}

	public IRegion GetSecond()
	{
		return (IRegion)(object)this[1];
	}

	public override CopyResult Clone()
	{
		return new ItemPair(GetFirst(), GetSecond());
	}
}

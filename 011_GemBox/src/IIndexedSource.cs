/// <summary>
/// Represents a source of indexed items.
/// </summary>
internal interface IIndexedSource
{
	int GetCount();

	IndexedItem GetItem(int index);
}

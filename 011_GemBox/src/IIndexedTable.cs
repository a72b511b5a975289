/// <summary>
/// Table that exposes a count and returns Element4 items by index.
/// </summary>
internal interface IIndexedTable
{
    int GetCount();

    Element4 GetItem(int index);
}

/// <summary>
/// Exposes an index and returns FillSource items by integer index.
/// </summary>
internal interface IRecordCollection
{
    int Index();

    FillSource GetItem(int index);
}

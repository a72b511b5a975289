/// <summary>
/// A bit cursor that adds a Flush step to the operations of its base cursor.
/// </summary>
internal interface IBitSource : IBitCursor
{
    void Flush();
}

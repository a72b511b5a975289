/// <summary>
/// Holds data of type T with get, set and create, plus a read-only parent sync index.
/// </summary>
internal interface ISyncedData<T>
{
    int ParentSyncIndex
    {
        get;
    }
    T GetData();
    void SetData(T data);
    T CreateData();
}

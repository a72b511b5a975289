/// <summary>
/// Indexed page collection: get one page or a range, remove by index, count, and add chains.
/// </summary>
internal interface IChunkLookup
{
    void RemovePage(int index);
    ChunkNode GetPage(int index);
    ChunkNode[] GetPages(int start, int count);
    void AddChain(ChunkChain chain);
    int GetCount();
}

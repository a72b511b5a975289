
internal interface IIndexedEntry : External.NPOI.POIFS.FileSystem.Entry
{
    int EntryIndex();
}


internal interface IIndexedItemProvider
{
    int GetCount();

    GlyphBlob GetItem(int index);
}

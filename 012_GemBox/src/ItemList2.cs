/// <summary>
/// Pairs a settable integer index with a list of ItemRecord, sized by the constructor's capacity,
/// to which AddItem appends.
/// </summary>
internal sealed class ItemList2 {
    private int index;
    private readonly List<ItemRecord> items;

    public ItemList2(int a) {
        items = new(a);
    }

    public int GetIndex() {
        return index;
    }

    public void SetIndex(int a) {
        index = a;
    }

    public List<ItemRecord> GetItems() {
        return items;
    }

    public void AddItem(ItemRecord a) {
        GetItems().Add(a);
    }
}

/// <summary>
/// Owns one ManifestBase list created with the instance. GetItems returns that same mutable list,
/// not a copy.
/// </summary>
internal sealed class ItemListHolder {
    private readonly System.Collections.Generic.IList<ManifestBase> items = new System.Collections.Generic.List<ManifestBase>();
    public ItemListHolder() {
    }
    public System.Collections.Generic.IList<ManifestBase> GetItems() {
        return items;
    }
}

/*
 * Stores a typed item for a resolver and serves it back as the base item.
 */
#nullable disable
internal abstract partial class TypedWrapper<TItem> : ResolverBase where TItem : Item
{
  protected TypedWrapper(TItem item, ItemContext context) : base((Item) item, context) => this.SetItem(item);

  public TItem GetItem() => this.afrl;

  private void SetItem(TItem item) => this.afrl = item;

  /// <summary>
  /// Upcasts the typed item stored at construction.
  /// </summary>
  protected override Item GetBaseItem() => (Item) this.GetItem();
}

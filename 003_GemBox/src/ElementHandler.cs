
/// <summary>
/// Called once per item with the item to handle.
/// </summary>
internal delegate void ElementHandler(SortableItem item);

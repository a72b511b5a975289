/// <summary>
/// Holds one format item and its child style descriptor; T must derive from EquatableBase of
/// itself.
/// </summary>
internal interface IFormatHolder<T>
where T : EquatableBase<T>
{
	T GetItem();

	void SetItem(T item);

	StyleDescriptor<T> Children { get; }
}

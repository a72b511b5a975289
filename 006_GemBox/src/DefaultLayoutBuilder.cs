// Default layout builder
internal sealed class DefaultLayoutBuilder : ElementBuilder<ElementSettings, ElementGroup, BuildOptions> {

	public DefaultLayoutBuilder() { }

	// Create the default item list.
	public override ItemList CreateDefaultItems() {
		ItemList result = new ItemList();
		result.Add(GetOwner().IsPrimary() ? ItemKind.Primary : ItemKind.Secondary);
		return result;
	}

	// Populate a new group from the source item.
	public override void PopulateItems(Item source, BuildOptions options) {

		var inner = new ElementGroup(GetOwner());

		inner.GetItems().Add(GetOwner().IsPrimary() ? ItemKind.Primary : ItemKind.Secondary);
		inner.GetItems().Add((Item)new SpanItem(source.ReadValue(), source.ReadValue(), SpanAlignment.None, SpanAlignment.None));

		Emit(inner);
	}

	public override void OnReset()
	{
	}
}

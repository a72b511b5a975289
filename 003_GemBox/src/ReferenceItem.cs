/// <summary>
/// Node of a circular doubly linked list; a new node points to itself both ways, forming a ring of
/// one.
/// </summary>
internal sealed class ReferenceItem {
	public ElementId Value;
	public ReferenceItem Next;
	public ReferenceItem Previous;
	public LabelLayoutNode Owner;
	public DualReference Tag;
	public ReferenceItem(ElementId value, LabelLayoutNode owner) {
		Value = value;
		Owner = owner;
		Next = this;
		Previous = this;
		Tag = null;
	}
}

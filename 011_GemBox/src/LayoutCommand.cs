/// <summary>
/// Builds one layout node per item. Each node gets a mode flag chosen from the owner's orientation,
/// plus a point whose two coordinates are the builder's next two values. Write emits nothing.
/// </summary>
internal sealed class LayoutCommand : CollectionLayoutBase<ItemSet, LayoutNode, ItemBase> {
    public LayoutCommand() {
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override ElementList CreateElements() {
        ElementList elements = new ElementList();
        elements.Add(Owner().IsHorizontal() ? ModeFlag.Primary : ModeFlag.Secondary);
        return elements;
    }

    public override void Build(Builder builder, ItemBase item) {
        LayoutNode node = new LayoutNode(Owner());
        node.Elements().Add(Owner().IsHorizontal() ? ModeFlag.Primary : ModeFlag.Secondary);
        node.Elements().Add((Builder)new Point(builder.Next(), builder.Next(), 0, 0));
        AddNode(node);
    }

    public override void Write(Writer writer) {
    }
}

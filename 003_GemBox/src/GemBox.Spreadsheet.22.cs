/// <summary>
/// Two cursor builders turn a cursor position into layout nodes and hand each one to qqe(), and a
/// snapshot class copies a cell range's items into its own array. ElementGroupBuilder and
/// GridLayoutBuilder both read their source through qqb() and start a node's BoundsRecord from the
/// cursor's mse() and msf(). GridLayoutBuilder's Arrange works on the node returned by qqd(). It
/// lays out the source's items once, caches them on that node, sizes the node's bounds from them,
/// and then places each child inside those bounds.
/// </summary>
internal sealed class ElementGroupBuilder : CursorBase<BuilderKey, ElementNode, BuildContext> {
    public ElementGroupBuilder() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override CursorOptions CreateProperties() {
        CursorOptions options;
        options = new CursorOptions();
        options.euk(qqb().dxj() ? ToggleState.True : ToggleState.False);
        return options;
    }
    public override void BuildElement(CursorContext cursor, BuildContext context) {
        ElementNode node;
        node = new ElementNode(qqb());
        node.imm().euk(qqb().dxj() ? ToggleState.True : ToggleState.False);
        // Only the cursor's mse() and msf() carry over; both remaining fields of the record start
        // at zero.
        node.imm().euk((CursorContext)new BoundsRecord(cursor.mse(), cursor.msf(), (OptionFlag)0, (OptionFlag)0));
        qqe(node);
    }
    public override void Reset() {
    }
}
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal abstract partial class CellRange : System.Collections.Generic.IEnumerable<ItemValue>, System.Collections.IEnumerable {
    private sealed class ItemSnapshot : CellRange {
        public ItemSnapshot(CellRange source) : base(source.fsm(), source.fsn()) {
            // The snapshot holds its own array sized by source.fso(), filled with the values the
            // source indexer returns at construction.
            fsw = new ItemValue[source.fso()];
            for (int index = 0; index < fsw.Length; index++) {
                fsw[index] = source[index];
            }
        }
    }
}
internal sealed class GridLayoutBuilder : CursorBase<ColumnKey, GridNode, GridBuildContext> {
    public GridLayoutBuilder() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override CursorOptions CreateProperties() {
        CursorOptions options;
        options = new CursorOptions();
        options.eul(false);
        options.euk(false);
        options.eup((OptionFlag)0);
        options.euo((OptionFlag)0);
        return options;
    }
    public override void BuildElement(CursorContext cursor, GridBuildContext context) {
        GridNode node;
        node = new GridNode(qqb());
        // Unlike ElementGroupBuilder, the cursor's msi() is kept, because Arrange divides it by
        // the scale to get the width handed to the layout engine.
        node.imm().euk((CursorContext)new BoundsRecord(cursor.mse(), cursor.msf(), cursor.msi(), (OptionFlag)0));
        qqe(node);
    }
    public override void Arrange() {
        CursorContext bounds;
        LayoutItem[] items;
        GridNode node;
        double maxHeight;
        PageLayoutEngine layoutEngine = new PageLayoutEngine(ozc(), ozb(), oyz());
        node = qqd();
        bounds = node.imm().euq();
        bool scaled = qqb().eyp();
        items = node.mdz();
        double scale;
        CursorContext itemBounds;
        CursorContext childBounds;
        // Layout runs only while the node has no cached items; later calls reuse the array stored
        // by node.mdz(items) and leave the bounds as they are.
        if ((items == default(LayoutItem[]))) {
            // When eyp() is false the scale is 1, so values pass through unchanged.
            scale = (scaled ? qqb().qlh().hxe().kcd() : 1d);
            double availableWidth = ((double)(bounds.msi()) / scale);
            items = layoutEngine.dud(qqb().dan(), availableWidth);
            node.mdz(items);
            maxHeight = 0d;
            foreach (LayoutItem item in items) {
                itemBounds = item.imm().euq();
                // Each item's msf is reset to zero before its msh counts toward the maximum.
                itemBounds.msf((OptionFlag)0);
                maxHeight = System.Math.Max(maxHeight, (double)(itemBounds.msh()));
            }
            // Example: msi 200 with scale 2 gives an available width of 100; if the tallest item's
            // msh is 30, the bounds' msh becomes 60.
            bounds.msh(((OptionFlag)((maxHeight * scale))));
            // When eyo() holds, msf moves back by the new msh, so msf 500 with msh 60 becomes 440;
            // the same flag selects LayoutMode.Reversed below.
            if (qqb().eyo()) {
                bounds.msf((OptionFlag)(((double)(bounds.msf()) - (double)(bounds.msh()))));
            }
        }
        LayoutRect area = new LayoutRect(((double)(bounds.mse())), ((double)(bounds.msf())), ((double)(bounds.msi())), ((double)(bounds.msh())));
        // Each child is placed on its own, sized by its own msi and msh, within the same area
        // built from the node's bounds.
        foreach (LayoutItem child in items) {
            childBounds = child.imm().euq();
            LayoutSize size = new LayoutSize(((double)(childBounds.msi())), ((double)(childBounds.msh())));
            layoutEngine.dud(new LayoutItem[] {
                    child}, size, area, default(System.Nullable<LayoutOptions>), (qqb().eyo() ? LayoutMode.Reversed : LayoutMode.Normal), AlignmentMode.Default, scaled, false);
        }
    }
}

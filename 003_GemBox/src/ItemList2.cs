/*
 * Holds GraphicsState3 items for a Row. Reading any index first grows the list with new default
 * items up to that index. Each item gets this list as its owner when added and loses it when
 * removed, so grown items are owned too.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ItemList2 : dvj<GraphicsState3> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Row source;
    internal ItemList2(Row source) { this.source = source; }
    public Row GetSource() { return this.source; }
    [SpecialName]
    private protected override StyleBase2 GetSourceItem() { return this.GetSource(); }
    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public new GraphicsState3 this[int index] {
        get { this.EnsureCount(index); return base[index]; }
    }
    private void EnsureCount(int index) {
        for (int i = base.Count; i <= index; i++) {
            base.Add(new GraphicsState3());
        }
    }
    private protected override void OnItemAdded(GraphicsState3 item) {
        item.SetOwner(this);
    }
    private protected override void OnItemRemoved(GraphicsState3 item) {
        item.SetOwner(null);
    }
}

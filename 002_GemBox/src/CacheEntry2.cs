/*
 * Immutable pair of an item and the converter it came from, which also stores that converter's
 * root at construction so later readers need not call GetRoot again.
 */
using System.Diagnostics;

internal readonly struct CacheEntry2<TItem> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly TItem item;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PixelConverter2 parent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PixelConverter2 parentRoot;

    public CacheEntry2(TItem value, PixelConverter2 converter) {
        item = value;
        parent = converter;
        // A null converter leaves both parent and parentRoot null.
        parentRoot = converter?.GetRoot();
    }

    public override string ToString() {
        var result = item.ToString();
        if (parent != null) result += ResourceStrings.ResolveString(1898296043) + parent.ToString();
        return result;
    }
}

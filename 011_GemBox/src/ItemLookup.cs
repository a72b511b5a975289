/// <summary>
/// Holds a source descriptor and whether its unwrapped TextStyle uses a FontFamily2 family, plus
/// candidate descriptors searched for a character code.
/// </summary>
internal sealed class ItemLookup {
    private readonly FontDescriptor2 source;
    private readonly bool isSpecial;
    internal System.Collections.Generic.Dictionary<int, IndexedEntry> itemsById;
    internal FontDescriptor2[] items;

    public ItemLookup(FontDescriptor2 a) {
        source = a;
        TextStyle b = EqualityHelper.Unwrap(a) as TextStyle;
        isSpecial = b != null && b.GetFont().GetFamily() is FontFamily2;
    }

    public FontDescriptor2 GetSource() {
        return source;
    }

    public bool IsSpecial() {
        return isSpecial;
    }

    internal bool TryFindItem(int a, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out FontDescriptor2 b) {
        // items must be assigned before this is called. The first descriptor in array order whose
        // HasCharacter accepts a wins, and no match gives false and null.
        for (int c = 0; c < items.Length; c++) {
            b = items[c];
            if (b.HasCharacter(a)) {
                return true;
            }
        }
        b = null;
        return false;
    }
}

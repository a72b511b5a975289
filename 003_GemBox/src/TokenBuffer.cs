/*
 * Collects PtgItem entries in a list alongside an integer cursor that callers set and read; the
 * cursor is never checked against the list.
 */
using System.Collections.Generic;

internal sealed class TokenBuffer {
    private int index;

    private readonly List<PtgItem> items;

    public TokenBuffer(int capacity) {
        items = new List<PtgItem>(capacity);
    }

    public int GetIndex() {
        return index;
    }

    public void SetIndex(int value) {
        index = value;
    }

    public List<PtgItem> GetItems() {
        return items;
    }

    public void AddItem(PtgItem item) {
        GetItems().Add(item);
    }
}

/*
 * Holds a static table of fifteen label pairs, built once, and a resolver that maps a function
 * name, a key and an optional value to one of those labels. ResolveKeyName matches the function
 * against three string-table labels and then the key against a fixed set of labels. Every non-null
 * result is the first entry of one of the fifteen pairs, and each of those entries can be returned
 * by some branch. Any combination the branches don't cover returns null.
 */
using GemBox.Spreadsheet.Charts;

internal static class KeyBindingTable {

    /// <summary>
    /// Filled by the static constructor before first use of the class.
    /// </summary>
    public static readonly LookupBuilder KeyBindings;

    /// <summary>
    /// bylh is called once per pair, and bylj then produces the finished table stored in
    /// KeyBindings.
    /// </summary>
    static KeyBindingTable() {
        LookupBuilder builder = new LookupBuilder();
        builder.bylh(StringTable.GetLabel(-535783370), StringTable.GetLabel(-535782336));
        builder.bylh(StringTable.GetLabel(-535783333), StringTable.GetLabel(-535782281));
        builder.bylh(StringTable.GetLabel(-535781488), StringTable.GetLabel(-535781445));
        builder.bylh(StringTable.GetLabel(-535782029), StringTable.GetLabel(-535781459));
        builder.bylh(StringTable.GetLabel(-535781410), StringTable.GetLabel(-535781382));
        builder.bylh(StringTable.GetLabel(-535781394), StringTable.GetLabel(-535781622));
        builder.bylh(StringTable.GetLabel(-535781570), StringTable.GetLabel(-535781542));
        builder.bylh(StringTable.GetLabel(-535781554), StringTable.GetLabel(-535781514));
        builder.bylh(StringTable.GetLabel(-535781734), StringTable.GetLabel(-535781756));
        builder.bylh(StringTable.GetLabel(-535781718), StringTable.GetLabel(-535781676));
        builder.bylh(StringTable.GetLabel(-535781638), StringTable.GetLabel(-535781660));
        builder.bylh(StringTable.GetLabel(-535781878), StringTable.GetLabel(-535781838));
        builder.bylh(StringTable.GetLabel(-535781852), StringTable.GetLabel(-535781823));
        builder.bylh(StringTable.GetLabel(-535781771), StringTable.GetLabel(-535780974));
        builder.bylh(StringTable.GetLabel(-535780986), StringTable.GetLabel(-535780957));
        KeyBindings = builder.bylj();
    }

    /// <summary>
    /// All comparisons use string ==, which is ordinal and case-sensitive. Only the first function
    /// branch looks at value.
    /// </summary>
    public static string ResolveKeyName(string function, string key, object value) {
        if (function == StringTable.GetLabel(-535784074)) {
            // A null value gives null text, which passes the check below, so a null value is
            // treated like the second accepted text and falls through to key matching.
            string text = value?.ToString();
            // This one value text returns a fixed label without looking at key.
            if (text == StringTable.GetLabel(-535784416)) {
                return StringTable.GetLabel(-535782029);
            }
            // Any other non-null text returns null before key is checked.
            if (text != StringTable.GetLabel(-535780905) && text != null) {
                return null;
            }
            // The first function accepts five keys.
            if (key == StringTable.GetLabel(-535782943)) {
                return StringTable.GetLabel(-535783370);
            }
            if (key == StringTable.GetLabel(-535783148)) {
                return StringTable.GetLabel(-535781488);
            }
            if (key == StringTable.GetLabel(-535783112)) {
                return StringTable.GetLabel(-535781410);
            }
            if (key == StringTable.GetLabel(-535783131)) {
                return StringTable.GetLabel(-535781394);
            }
            if (key == StringTable.GetLabel(-535783102)) {
                return StringTable.GetLabel(-535781570);
            }
            return null;
        }
        // The second function accepts four keys. The key that the other two branches check first
        // gets no match here and returns null.
        if (function == StringTable.GetLabel(-535784303)) {
            if (key == StringTable.GetLabel(-535783148)) {
                return StringTable.GetLabel(-535781878);
            }
            if (key == StringTable.GetLabel(-535783112)) {
                return StringTable.GetLabel(-535781852);
            }
            if (key == StringTable.GetLabel(-535783131)) {
                return StringTable.GetLabel(-535781771);
            }
            if (key == StringTable.GetLabel(-535783102)) {
                return StringTable.GetLabel(-535780986);
            }
            return null;
        }
        // The third function accepts the same five keys as the first but returns different labels.
        if (function == StringTable.GetLabel(-535784269)) {
            if (key == StringTable.GetLabel(-535782943)) {
                return StringTable.GetLabel(-535783333);
            }
            if (key == StringTable.GetLabel(-535783148)) {
                return StringTable.GetLabel(-535781554);
            }
            if (key == StringTable.GetLabel(-535783112)) {
                return StringTable.GetLabel(-535781734);
            }
            if (key == StringTable.GetLabel(-535783131)) {
                return StringTable.GetLabel(-535781718);
            }
            if (key == StringTable.GetLabel(-535783102)) {
                return StringTable.GetLabel(-535781638);
            }
            return null;
        }
        return null;
    }

}

/*
 * Reads a table from a byte stream at the given offset: a 16-bit entry count followed by one
 * 6-byte record per entry, each split into three values taken at byte offsets 0, 2 and 4. Entries
 * are stored by their first value, so later lookups by key are direct, while Resolve searches by
 * the third value. ToString lists the count and every entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

#nullable disable
internal sealed class LookupTable : ijj {
    static LookupTable() {
        // Runs once before the first instance is built and sets the base's shared btxl value.
        ijj.btxl = 1667523942;
    }

    private int entryCount = 0;
    /// <summary>
    /// Keyed by each entry's first value; a later record with the same first value replaces the
    /// earlier one, so the dictionary can hold fewer entries than entryCount.
    /// </summary>
    private Dictionary<int, int[]> entries = new Dictionary<int, int[]>();

    public LookupTable(IByteStream stream, int offset) : base(stream, offset) {
        ReadEntries();
    }

    public int GetEntryCount() {
        return entryCount;
    }

    private void ReadEntries() {
        byte[] buffer = new byte[8];

        btxn.SetPosition(btxq);
        btxn.WriteBytes(buffer, 0, 2);
        // Masking keeps the low 16 bits, so the count is always between 0 and 65535; a raw value
        // of -1 becomes 65535.
        entryCount = ByteReader.tbc(buffer, 0) & 65535;
        // The records start directly after the two count bytes.
        int position = btxq + 2;
        btxn.SetPosition(position);

        for (int i = 0; i < entryCount; i++) {
            btxn.WriteBytes(buffer, 0, 6);
            ByteReader.tbc(buffer, 0);
            int[] entry = new int[3];
            entry[0] = ReadFirst(buffer);
            entry[1] = ReadSecond(buffer);
            entry[2] = ReadThird(buffer);
            entries[entry[0]] = entry;
        }
    }

    public int Resolve(int value) {
        // Resolve maps a third value back to its first value by a linear scan. If several entries
        // share the third value, the first one met in dictionary order wins; with no match, the
        // input comes back unchanged.
        var keys = entries.Keys.GetEnumerator();

        while (keys.MoveNext()) {
            int[] entry = entries[keys.Current];
            if (value == GetThird(entry)) {
                return GetFirst(entry);
            }
        }

        return value;
    }

    public int GetSecondByKey(int key) {
        // A key that was never read throws KeyNotFoundException from the dictionary indexer;
        // GetThirdByKey behaves the same way.
        int[] entry = entries[key];
        return GetSecond(entry);
    }

    public int GetThirdByKey(int key) {
        int[] entry = entries[key];
        return GetThird(entry);
    }

    public override string ToString() {
        var builder = new StringBuilder(
            StringTable.bvwc(-1060752600)
        ).Append(
            ijj.btxk
        ).Append(
            StringTable.bvwc(-1060752627)
        );

        builder.Append(
            StringTable.bvwc(-1060752634)
        ).Append(Convert.ToString(entryCount));

        var keys = entries.Keys.GetEnumerator();

        while (keys.MoveNext()) {
            int[] entry = entries[keys.Current];
            builder.Append(ijj.btxk).Append(
                StringTable.bvwc(-1060752627)
            ).Append(
                StringTable.bvwc(-1060752620)
            ).Append(Convert.ToString(GetFirst(entry))).Append(
                StringTable.bvwc(-1060706604)
            ).Append(
                StringTable.bvwc(-1060752529)
            ).Append(Convert.ToString(GetSecond(entry))).Append(
                StringTable.bvwc(-1060706604)
            ).Append(
                StringTable.bvwc(-1060752541)
            ).Append(Convert.ToString(GetThird(entry)));
        }

        // Closes the bracketed listing that the header opened.
        builder.Append(']');
        return builder.ToString();
    }

    private int ReadFirst(byte[] buffer) {
        return ByteReader.tbc(buffer, 0);
    }

    private int ReadSecond(byte[] buffer) {
        return ByteReader.tbc(buffer, 2);
    }

    private int ReadThird(byte[] buffer) {
        return ByteReader.tbc(buffer, 4);
    }

    private int GetFirst(int[] entry) {
        return entry[0];
    }

    private int GetSecond(int[] entry) {
        return entry[1];
    }

    private int GetThird(int[] entry) {
        return entry[2];
    }
}

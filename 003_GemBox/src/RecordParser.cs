/*
 * Splits raw data into fixed 128-byte records and turns each into an entry object chosen by the
 * type byte at offset 66 of the record.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Parses 128-byte directory entries out of raw sector data.
/// </summary>
internal sealed class RecordParser {

    private RecordParser() {
    }

    public static List<Element4> ParseRecords(ChunkNode[] chunks) {
        var list = new List<Element4>();

        for (int i = 0; i < chunks.Length; i++) {
            ParseRecords(chunks[i].GetData(), list);
        }

        return list;
    }

    public static void ParseRecords(byte[] data, List<Element4> entries) {
        // Trailing bytes that don't fill a whole record are ignored; for example 300 bytes give 2
        // records and 44 leftover bytes.
        int count = data.Length / 128;
        int offset = 0;

        for (int i = 0; i < count; i++, offset += 128) {
            switch (data[offset + 66]) {
                case 1:
                    entries.Add(new ElementA(entries.Count, data, offset));
                    continue;
                case 2:
                    entries.Add(new DocumentProperty(entries.Count, data, offset));
                    continue;
                case 5:
                    entries.Add(new DefaultMessage(entries.Count, data, offset));
                    continue;
            }

            // Unknown types add null so each entry's list index, which is also the index passed to
            // its constructor and keeps counting across chunks, matches its record position.
            entries.Add(null);
        }
    }
}

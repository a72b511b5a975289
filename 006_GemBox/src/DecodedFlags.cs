/*
 * Decodes an integer position into three bit fields, stores them under resource-string keys in the
 * inherited values map, and prints the map when SegmentReader2.DebugLog is set.
 */
using System;

internal sealed class DecodedFlags : NamedIndexBase {
    public DecodedFlags() {
    }
    public override void SetPosition(int value) {
        position = value;
        // Fields are bit 0, bits 1–2 and bit 3, so 13 (binary 1101) stores 1, 2 and 1; bits above
        // 3 are ignored.
        values[ResourceStrings.GetString(-1865160736)] = value & 1;
        values[ResourceStrings.GetString(-1865160746)] = (value >> 1) & 3;
        values[ResourceStrings.GetString(-1865160764)] = (value >> 3) & 1;
        if (SegmentReader2.DebugLog) {
            System.Console.WriteLine(values);
        }
    }
}

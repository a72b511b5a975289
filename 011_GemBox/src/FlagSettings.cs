/*
 * Stores the value and splits it into three named fields: bit 0, bits 1–2 and bit 3. For 13
 * (binary 1101) these are 1, 2 and 1.
 */
using System;

internal sealed class FlagSettings : CounterTableBase {
#nullable enable
    public FlagSettings() {

    }

    public override void ApplyValue(int a) {
        Value = a;
        NameIndex[StringTable.GetString(-1060750600)] = a & 1;
        NameIndex[StringTable.GetString(-1060750606)] = a >> 1 & 3;
        NameIndex[StringTable.GetString(-1060750628)] = a >> 3 & 1;
        if (DebugSettings.Enabled)
            Console.WriteLine(NameIndex);
    }
#nullable restore
}

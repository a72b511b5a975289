/*
 * Stores a symbol and splits it into two fields under two keys, bit 2 and bits 3–4, so symbol 28
 * gives 1 and 3.
 */
using System;
internal sealed class BitFieldModule : CounterTableBase
{
    public override void ApplyValue(int symbol) { this.Value = symbol; this.NameIndex[BitFieldModule.FirstBitKey] = (symbol >> 2) & 1; this.NameIndex[BitFieldModule.SecondBitKey] = (symbol >> 3) & 0b11; if (DebugSettings.Enabled) Console.WriteLine(this.NameIndex); }
    public static string FirstBitKey = StringTable.bvwc(-1060750016);
    public static string SecondBitKey = StringTable.bvwc(-1060749654);
}

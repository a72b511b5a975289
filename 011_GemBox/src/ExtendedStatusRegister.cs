/*
 * Unpacks an integer into five named bit fields in NameIndex and keeps the raw integer in Value.
 */
using System;

internal sealed class ExtendedStatusRegister : CounterTableBase
{
    public override void ApplyValue(int value)
    {
        Value = value;
        // In C# the shift binds tighter than &, so the fields are bits 0, 1–2, 3, 4–6 and 7, and
        // higher bits are ignored. For example, 0xB5 gives 1, 2, 0, 3 and 1.
        NameIndex[StringTable.GetString(-1060750728)] = value & 1;
        NameIndex[StringTable.GetString(-1060750772)] = value >> 1 & 3;
        NameIndex[StringTable.GetString(-1060750755)] = value >> 3 & 1;
        NameIndex[StringTable.GetString(-1060750423)] = value >> 4 & 7;
        NameIndex[StringTable.GetString(-1060750407)] = value >> 7 & 1;

        if (DebugSettings.Enabled)
        {
            Console.WriteLine(NameIndex);
        }
    }
}

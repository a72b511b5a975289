/// <summary>
/// Splits an integer into two one-bit fields, bit 0 and bit 1, stores each in NameIndex under a
/// name from StringTable, and keeps the raw integer in Value.
/// </summary>
internal sealed class BasicStatusRegister : CounterTableBase
{
    public override void ApplyValue(int value)
    {
        Value = value;
        NameIndex[StringTable.GetString(-1060749418)] = value & 1;
        NameIndex[StringTable.GetString(-1060750628)] = (value >> 1) & 1;

        if (DebugSettings.Enabled)
        {
            System.Console.WriteLine(NameIndex);
        }
    }
}

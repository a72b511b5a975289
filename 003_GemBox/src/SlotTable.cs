/// <summary>
/// Holds eleven zero-initialized uint slots; GetSlots returns the array itself.
/// </summary>
internal sealed class SlotTable
{
    private readonly uint[] slots;

    public SlotTable()
    {
        this.slots = new uint[11];
    }

    public uint[] GetSlots()
    {
        return this.slots;
    }
}

/// <summary>
/// Holds a fixed array of three BufferSlot objects created up front. GetSlots returns the array
/// itself, so callers can replace slots.
/// </summary>
internal sealed class ThreeSlotBuffer
{
    private readonly BufferSlot[] slots;

    public ThreeSlotBuffer()
    {
        slots = new BufferSlot[3];

        for (int i = 0; i < 3; i++)
        {
            GetSlots()[i] = new BufferSlot();
        }
    }

    public BufferSlot[] GetSlots()
    {
        return slots;
    }
}

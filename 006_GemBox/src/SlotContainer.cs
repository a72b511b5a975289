/// <summary>
/// Holds three CostTable instances, all created at construction, and returns the array that holds
/// them.
/// </summary>
internal sealed class SlotContainer
{
	private readonly CostTable[] slots;

	public SlotContainer()
	{
		slots = new CostTable[3];
		for (int index = 0; index < 3; index++)
		{
			// GetSlots returns this same array, so each slot gets filled here.
			GetSlots()[index] = new CostTable();
		}
	}

	public CostTable[] GetSlots()
	{
		return slots;
	}
}

/// <summary>
/// Holds a fixed array of three ItemSlot instances, each created by the constructor.
/// </summary>
internal sealed class ItemTriple
{
	private readonly ItemSlot[] items;

	public ItemTriple()
	{
		items = new ItemSlot[3];
		for (int i = 0; i < 3; i++)
			GetItems()[i] = new ItemSlot();
	}

	public ItemSlot[] GetItems() => items;
}

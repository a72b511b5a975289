/// <summary>
/// Holds a fixed array of three dak instances, all created in the constructor, so no slot starts
/// out null.
/// </summary>
internal sealed class ItemArray
{
	private readonly dak[] items;

	public ItemArray()
	{
		items = new dak[3];
		for (int i = 0; i < 3; i++)
		{
			GetItems()[i] = new dak();
		}
	}

	public dak[] GetItems()
	{
		return items;
	}
}

/// <summary>
/// Reads length kzy entries back to back from the stream and passes the same two ValueFormat
/// settings to each one. GetItems returns the stored array itself.
/// </summary>
internal sealed class ItemCollection
{
	private readonly kzy[] items;
	private ItemCollection(kzy[] exponentRows)
	{
		items = exponentRows;
	}
	public kzy[] GetItems()
	{
		return items;
	}
	public static ItemCollection Create(ByteReader stream, int length, ValueFormat undercoeffXRatio, ValueFormat undercoeffYRatio)
	{
		kzy[] array = new kzy[length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = new kzy(stream, undercoeffXRatio, undercoeffYRatio);
		}
		return new ItemCollection(array);
	}
}

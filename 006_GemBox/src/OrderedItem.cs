/// <summary>
/// Base for table items built from a Bounds via bmgb and ordered by FloatCompare.yxx on the baij()
/// value of __n6bd29240b28e685670d75ea6(), then on baii() when that ties.
/// </summary>
internal abstract class OrderedItem : ITableItem, System.IComparable<OrderedItem>
{
	internal OrderedItem(Bounds bounds)
	{
		bmgb(bounds);
	}

	public int CompareTo(OrderedItem other)
	{
		var result = FloatCompare.yxx(__n6bd29240b28e685670d75ea6().baij(), other.__n6bd29240b28e685670d75ea6().baij());
		if(result == 0)
		{
			result = FloatCompare.yxx(__n6bd29240b28e685670d75ea6().baii(), other.__n6bd29240b28e685670d75ea6().baii());
		}

		return result;
	}
}

/*
 * Base for converters that turn a ValuePair into a value by looking it up in a pivot item
 * collection. Each result is remembered per key, including null for keys that match nothing.
 */
using System.Collections.Generic;

internal abstract class CachedValueReader : IValueConverter
{
	private readonly IPivotItemCollection items;

	private readonly Dictionary<ValuePair, object> cache = new Dictionary<ValuePair, object>();

	public abstract object ConvertValue(ValuePair key);

	public CachedValueReader(IPivotItemCollection items)
	{
		this.items = items;
	}

	protected object GetCachedValue(ValuePair key)
	{
		object value;
		// TryGetValue also finds stored nulls, so a key that matched nothing is not searched
		// again.
		if (cache.TryGetValue(key, out value))
		{
			return value;
		}
		PivotFieldSelection selection = key.Combine();
		INodeLink link = items.Find(selection, null);
		object obj;
		// An empty match yields null instead of calling Variance.
		if (link.Count() != 0u)
		{
			obj = link.Variance();
		}
		else
		{
			obj = null;
		}
		cache[key] = obj;
		return obj;
	}
}

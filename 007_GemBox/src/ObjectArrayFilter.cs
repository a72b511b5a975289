/*
 * Queries an object array by runtime type; null elements never match, and GetFirstOfType returns
 * default(T) when nothing matches.
 */
using System.Linq;

internal sealed class ObjectArrayFilter
{
	public ObjectArrayFilter(object[] items)
	{
		this.items = items;
	}

	public T GetFirstOfType<T>()
	{
		return this.items.OfType<T>().FirstOrDefault<T>();
	}

	public bool HasOfType<T>()
	{
		return this.items.OfType<T>().Any<T>();
	}

	private object[] items;
}

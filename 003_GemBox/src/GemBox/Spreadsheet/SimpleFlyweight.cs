/*
 * Interns values: the first item stored for an equal key is returned for every later equal item.
 */
using System.Collections.Generic;


namespace GemBox.Spreadsheet
{
	internal sealed class SimpleFlyweight<T>
	{
		readonly Dictionary<T, T> flyweights = new Dictionary<T, T>();

		public T Add(T item)
		{
			T value;
			if (!flyweights.TryGetValue(item, out value))

				flyweights.Add(item, value = item);

			return value;
		}
	}
}

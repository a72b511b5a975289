/*
 * Returns the first added instance among equal items, using T's default equality.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Rendering
{
	sealed class SimpleFlyweight<T>
	{
		public T Add(T item)
		{
			if (!this.dictionary.TryGetValue(item, out T cachedItem))
				this.dictionary.Add(item, cachedItem = item);

			return cachedItem;
		}

		private readonly Dictionary<T, T> dictionary = new Dictionary<T, T>();
	}
}

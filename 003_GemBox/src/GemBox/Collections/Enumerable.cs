/*
 * Small iterator helpers that lazily yield no items, a single item, or a slice of an array.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Collections
{
	internal static class Enumerable
	{
		internal static IEnumerable<T> Yield<T>()
		{
			yield break;
		}

		internal static IEnumerable<T> Yield<T>(T[] array, int offset, int count)
		{
			// Indices are not checked up front, so a slice past the array's end throws only during
			// enumeration.
			for (int i = 0; i < count; i++)
				yield return array[offset + i];
		}

		internal static IEnumerable<T> Yield<T>(T item)
		{
			yield return item;
		}
	}
}

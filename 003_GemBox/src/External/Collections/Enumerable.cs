using System.Collections.Generic;

namespace External.Collections
{
	internal static class Enumerable
	{
		/// <summary>
		/// Returns enumerable that enumerates only one element.
		/// </summary>
		public static IEnumerable<T> Single<T>(T item)
		{
			// Iterator methods run lazily, so nothing executes until the result is enumerated.
			yield return item;
		}

		/// <summary>
		/// Returns enumerable that enumerates <paramref name="count"/> elements form array <paramref name="array"/>
		/// starting at index <paramref name="from"/>.
		/// </summary>
		public static IEnumerable<T> From<T>(T[] array, int from, int count)
		{
			// Enumeration is deferred, and a zero or negative count yields nothing. Indexes are
			// not checked, so an out-of-range element fails only when it is reached.
			for (int i = 0; i < count; i++)
				yield return array[from + i];
		}

		/// <summary>
		/// Returns enumerable that enumerates no element.
		/// </summary>
		public static IEnumerable<T> Empty<T>()
		{
			yield break;
		}
	}
}

/*
 * Lazily yields each element of a non-generic sequence, cast to T.
 */
using System.Collections;
using System.Collections.Generic;


namespace External
{
	static class Util
	{
		//-------------------------------------------------------------------------
		// IEnumerable utilities

		public static IEnumerable<T> Flatten<T>(IEnumerable source)
		{
			// A non-T element throws InvalidCastException only when enumeration reaches it.
			foreach (T element in source)
				yield return element;
		}
	}
}

using System;

using JetBrains.Annotations;

namespace External
{
	/// <summary>
	/// Lets callers build tuples with inferred type arguments rather than writing them out.
	/// </summary>
	internal static class Tuple
	{
		/// <summary>
		/// Creates a new 2-tuple, or pair.
		/// </summary>
		/// <returns>A 2-tuple whose value is (item1, item2).</returns>
		[Pure]
		public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
		{
			// The type arguments are inferred from item1 and item2.
			return new Tuple<T1, T2>(item1, item2);
		}

		/// <summary>
		/// Creates a new 3-tuple, or triple.
		/// </summary>
		/// <returns>A 3-tuple whose value is (item1, item2, item3).</returns>
		[Pure]
		public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
		{
			// The type arguments are inferred from the three items.
			return new Tuple<T1, T2, T3>(item1, item2, item3);
		}
	}
}

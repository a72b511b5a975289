/*
 * Keeps one shared ComparableCache instance for each comparable type T0, created by the static
 * constructor, and its Identity returns its argument unchanged.
 */
using System;

internal static partial class Comparison
{
	[Serializable]
	private sealed partial class ComparableCache<T0> where T0 : IComparable<T0>
	{
		static ComparableCache()
		{
			Comparison.ComparableCache<T0>.Instance = new Comparison.ComparableCache<T0>();
		}

		public ComparableCache()
		{
		}

		internal T0 Identity(T0 value)
		{
			return value;
		}
	}
}

/*
 * Compares reference-type values by identity alone, ignoring any Equals or GetHashCode overrides,
 * through the single shared Default instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using JetBrains.Annotations;

namespace External.Collections
{
	internal sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T>
		where T : class
	{
		private ReferenceEqualityComparer()
		{
		}

		public static readonly ReferenceEqualityComparer<T> Default = new ReferenceEqualityComparer<T>();

		[Pure]
		public bool Equals(T x, T y) { return ReferenceEquals(x, y); }

		/// <summary>
		/// RuntimeHelpers.GetHashCode gives the identity hash even when T overrides GetHashCode,
		/// which keeps it consistent with ReferenceEquals.
		/// </summary>
		[Pure]
		public int GetHashCode(T obj) { return RuntimeHelpers.GetHashCode(obj); }
	}
}

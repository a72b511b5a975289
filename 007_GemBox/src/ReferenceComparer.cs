/*
 * Equality comparer that treats two references as equal only when they are the same object. It
 * ignores any Equals or GetHashCode overrides.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ReferenceComparer<T> : IEqualityComparer<T> where T : class
{
	private ReferenceComparer()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ReferenceComparer<T> Instance = new ReferenceComparer<T>();

	public bool Equals(T x, T y) => ReferenceEquals(x, y);

	/// <summary>
	/// The runtime identity hash matches the reference-equality test above, even for types that
	/// override GetHashCode.
	/// </summary>
	public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
}

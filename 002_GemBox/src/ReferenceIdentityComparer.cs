/*
 * Compares class instances by identity only; RuntimeHelpers.GetHashCode ignores any overridden
 * GetHashCode, so equal but distinct objects stay separate keys.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#nullable enable

internal sealed class ReferenceIdentityComparer<T> : IEqualityComparer<T>
	where T : class
{
	private ReferenceIdentityComparer()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ReferenceIdentityComparer<T> Instance = new ReferenceIdentityComparer<T>();

	public bool Equals(T? x, T? y)
	{
		return ReferenceEquals(x, y);
	}

	public int GetHashCode(T obj)
	{
		return RuntimeHelpers.GetHashCode(obj);
	}
}

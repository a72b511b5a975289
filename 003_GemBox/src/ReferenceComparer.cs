/*
 * Compares objects by identity only. With the class constraint, == is reference equality, and
 * RuntimeHelpers.GetHashCode ignores any overridden GetHashCode. The shared Instance is the only
 * way to get one.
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
    public bool Equals(T x, T y)
    {
        return (x == y);
    }
    public int GetHashCode(T obj)
    {
        return RuntimeHelpers.GetHashCode(obj);
    }
}

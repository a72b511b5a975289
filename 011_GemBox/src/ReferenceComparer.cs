/*
 * An equality comparer that compares objects by identity, shared through the single Instance.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ReferenceComparer<T> : IEqualityComparer<T>
    where T : class
{
    private ReferenceComparer()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly static ReferenceComparer<T> Instance = new ReferenceComparer<T>();

    public bool Equals(T x, T y)
    {
        // Because T is only constrained to class, == here compares references even if T overloads
        // the operator.
        return x == y;
    }

    public int GetHashCode(T obj)
    {
        // Uses the identity hash, ignoring any GetHashCode override, so it agrees with Equals.
        return RuntimeHelpers.GetHashCode(obj);
    }
}

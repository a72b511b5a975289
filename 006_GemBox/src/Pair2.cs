/*
 * Immutable pair compared by content. Two pairs are equal when they are the same instance or when
 * both parts match under the default equality comparers; the hash agrees with that equality, and
 * ToString passes null for a null part.
 */
using System;
internal sealed class Pair2<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [System.Diagnostics.DebuggerHidden]
    public Pair2(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        Pair2<T0, T1> other = obj as Pair2<T0, T1>;
        return this == other || other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Combines both part hashes with fixed multiply-and-add constants, so equal pairs get
        // equal hashes and swapping the parts usually changes the hash.
        return (149525067 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        return string.Format(ResourceStrings.GetString(-1865221276), first != null ? first.ToString() : null, second != null ? second.ToString() : null);
    }
}

/*
 * Immutable pair of two values with value equality. Equals accepts only another Pair3 with the
 * same type arguments whose two components match under each type's default EqualityComparer.
 * GetHashCode combines the same two component hashes, so equal pairs hash alike and can serve as
 * dictionary keys. ToString fills a resource-held format string with both components.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair3<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair3(T0 first, T1 second)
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

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        Pair3<T0, T1> other = obj as Pair3<T0, T1>;
        // The same reference gives true at once; a null obj or one of another type makes other
        // null, so the result is false.
        return this == other || (other != null && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second));
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        return (1808605744 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        string format = ResourceStrings.GetString(-1865221518);
        object[] args = new object[2];
        T0 firstValue = first;
        // A null component becomes a null argument, which string.Format renders as empty text.
        args[0] = firstValue != null ? firstValue.ToString() : null;
        T1 secondValue = second;
        args[1] = secondValue != null ? secondValue.ToString() : null;
        return string.Format(null, format, args);
    }
}

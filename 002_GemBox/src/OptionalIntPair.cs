/*
 * Holds two optional integers. Each setter checks a non-null value against zero through Guard2
 * before storing it: the first uses RequireLessThan and the second RequireLessThanOrEqual. Null is
 * stored without any check.
 */
using System.Diagnostics;

internal struct OptionalIntPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? second;

    public int? GetFirst()
    {
        return first;
    }

    public void SetFirst(int? value)
    {
        if (value.HasValue)
            Guard2.RequireLessThan(value.Value, 0, ResourceStrings.ResolveString(1898410802));
        first = value;
    }

    public readonly int? GetSecond()
    {
        return second;
    }

    public void SetSecond(int? value)
    {
        if (value.HasValue)
            Guard2.RequireLessThanOrEqual(value.Value, 0, ResourceStrings.ResolveString(1898410833));
        second = value;
    }
}

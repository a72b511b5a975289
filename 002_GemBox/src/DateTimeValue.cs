/*
 * Wraps a DateTime as an element tagged IccTagType.DateTime, with value equality. Two instances
 * are equal only when the base element equality holds and the DateTime values match; the hash
 * combines the tag type and the value.
 */
using System;
using System.Diagnostics;

internal sealed class DateTimeValue : ElementBase, IEquatable<DateTimeValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DateTime _value;

    /// <summary>
    /// Uses CurveKind.Unknown when no kind is given.
    /// </summary>
    public DateTimeValue(DateTime value) : this(value, CurveKind.Unknown)
    {
    }

    public DateTimeValue(DateTime value, CurveKind kind) : base(IccTagType.DateTime, kind)
    {
        _value = value;
    }

    public DateTime GetValue()
    {
        return _value;
    }

    public override bool Equals(ElementBase other)
    {
        return other is DateTimeValue value && Equals(value);
    }

    public bool Equals(DateTimeValue other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (base.Equals((ElementBase)other))
        {
            // DateTime.Equals compares ticks only, so values that differ only in DateTimeKind
            // count as equal.
            return GetValue().Equals(other.GetValue());
        }

        return false;
    }

    public override bool Equals(object obj)
    {
        return obj is DateTimeValue value && Equals(value);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(GetTagType(), GetValue());
    }
}

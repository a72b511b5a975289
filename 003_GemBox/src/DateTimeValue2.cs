/// <summary>
/// Wraps one DateTime in a ColorSpaceBase created with ArrayKind.DateTime and a profile kind that
/// defaults to Unknown. Equals(object), Equals(ColorSpaceBase) and the typed Equals all end in the
/// typed one, which requires the same type, a passing base comparison and equal dates.
/// </summary>
internal sealed class DateTimeValue2 : ColorSpaceBase, System.IEquatable<DateTimeValue2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.DateTime date;

    public DateTimeValue2(System.DateTime date) : this(date, ColorProfileKind.Unknown)
    {
    }

    public DateTimeValue2(System.DateTime date, ColorProfileKind profileKind) : base(ArrayKind.DateTime, profileKind)
    {
        this.date = date;
    }

    public System.DateTime GetDate()
    {
        return date;
    }

    public override bool Equals(ColorSpaceBase other)
    {
        DateTimeValue2 value = other as DateTimeValue2;
        return value != null && Equals(value);
    }

    public bool Equals(DateTimeValue2 other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        if (base.Equals(other))
        {
            // DateTime.Equals compares ticks only, so two dates with equal ticks but different
            // Kind count as equal here.
            return GetDate().Equals(other.GetDate());
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        DateTimeValue2 value = obj as DateTimeValue2;
        return value != null && Equals(value);
    }

    public override int GetHashCode()
    {
        return HashBuilder.Combine(zym(), GetDate());
    }
}

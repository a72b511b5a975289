/// <summary>
/// Wraps a DateTime as a BaseKey of kind DateTime with a source and gives it value equality: every
/// Equals overload ends in the typed one, and the hash combines amcu() with the timestamp.
/// </summary>
internal sealed class DateTimeValue : BaseKey, System.IEquatable<DateTimeValue> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.DateTime timestamp;
    /// <summary>
    /// The source defaults to Unknown.
    /// </summary>
    public DateTimeValue(System.DateTime timestamp) : this(timestamp, DateTimeSource.Unknown) {
    }
    public DateTimeValue(System.DateTime timestamp, DateTimeSource source) : base(ValueKind.DateTime, source) {
        this.timestamp = timestamp;
    }
    public System.DateTime GetTimestamp() {
        return timestamp;
    }
    public override bool Equals(BaseKey other) {
        DateTimeValue value = (object)other as DateTimeValue;
        return value != null && Equals(value);
    }
    public bool Equals(DateTimeValue other) {
        if (other == null) {
            return false;
        }
        if ((object)this == (object)other) {
            return true;
        }
        // The timestamp is compared only once the BaseKey-level check agrees; DateTime.Equals
        // compares ticks alone, so a Local and a Utc value with equal ticks match.
        if (base.Equals((BaseKey)other)) {
            return GetTimestamp().Equals(other.GetTimestamp());
        }
        return false;
    }
    public override bool Equals(object obj) {
        DateTimeValue value = obj as DateTimeValue;
        return value != null && Equals(value);
    }
    public override int GetHashCode() {
        return System.HashCode.Combine<ValueKind, System.DateTime>(amcu(), GetTimestamp());
    }
}

/*
 * Wraps a non-null array of ProfileSequenceItem values with value equality. Two sets are equal
 * when the base comparison agrees and both arrays hold equal items in the same order. The hash
 * combines the value kind with every item in order, so equal sets hash alike.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Represents a profile sequence description.
/// </summary>
internal sealed class ProfileSequenceSet : BaseKey, IEquatable<ProfileSequenceSet>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ProfileSequenceItem[] _value;

    public ProfileSequenceSet(ProfileSequenceItem[] value)
        : this(value, DateTimeSource.Unknown)
    {
    }

    public ProfileSequenceSet(ProfileSequenceItem[] value, DateTimeSource typeSignature)
        : base(ValueKind.ProfileSequenceDesc, typeSignature)
    {
        // A null array throws at construction, so _value is never null in Equals or GetHashCode.
        this._value = value ?? throw new ArgumentNullException(StringResources.GetString(1104303868));
    }

    public ProfileSequenceItem[] GetItems() => _value;

    public override bool Equals(BaseKey? other) => other is ProfileSequenceSet v && Equals(v);

    public bool Equals(ProfileSequenceSet? other)
    {
        if (other is null)
            return false;

        if (object.ReferenceEquals(this, other))
            return true;

        return base.Equals(other) && _value.AsSpan().SequenceEqual(other._value);
    }

    public override bool Equals(object? other) => other is ProfileSequenceSet v && Equals(v);

    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(GetValueKind());
        foreach (var item in _value)
            hash.Add(item);
        return hash.ToHashCode();
    }
}

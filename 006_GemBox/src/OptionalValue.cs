/*
 * Wraps an optional name in which null means not specified. Text, equality and hashing all go
 * through GetValueOrEmpty, so a missing name behaves like an empty one.
 */
using System;
using System.Diagnostics;

#pragma warning disable 1591

internal readonly struct OptionalValue(Utf8Sequence? name) : IEquatable<OptionalValue>
{
    /// <summary>
    /// Builds the name from a CMapEncoding via EnumConverter.aqzf, or from a string via
    /// Utf8Sequence.FromString.
    /// </summary>
    public OptionalValue(CMapEncoding title) : this(EnumConverter.aqzf(title)) { }
    public OptionalValue(string title) : this(Utf8Sequence.FromString(title)) { }

    // Null indicates "not specified".
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Utf8Sequence? name = name;

    internal Utf8Sequence GetValueOrEmpty() => name ?? Utf8Sequence.GetEmpty();

    /// <summary>Name should be used only if not null and not empty.</summary>
    /// <returns>Null if name is not specified.</returns>
    internal Utf8Sequence? GetValueOrNull() => name != null && name.GetSegment().GetLength() > 0 ?
        name : default;

    public override string ToString() => GetValueOrEmpty().ToString();
    /// <summary>
    /// Because both sides go through GetValueOrEmpty, a default instance equals one built from an
    /// empty string. GetValueOrNull returns null for both.
    /// </summary>
    public bool Equals(OptionalValue other) => GetValueOrEmpty().Equals(other.GetValueOrEmpty());
    public override bool Equals(object other) =>
        other is OptionalValue value && Equals(value);
    public override int GetHashCode() => GetValueOrEmpty().GetHashCode();
    public static bool operator ==(OptionalValue x, OptionalValue y) => x.Equals(y);
    public static bool operator !=(OptionalValue x, OptionalValue y) => !(x == y);
}
#pragma warning restore 1591

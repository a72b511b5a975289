/*
 * Wraps a bool as a NumberBase that reports PdfObjectType.Boolean. The constructor is private and
 * called only for the two static fields, so every factory returns one of those two instances or
 * null. Equals and GetHashCode still compare by value.
 */
using System;

/// <summary>
/// Represents a boolean value.
/// </summary>
internal sealed class BoolFlag : NumberBase
{
    private readonly bool value;

    private BoolFlag(bool value)
    {
        this.value = value;
    }

    /// <summary>
    /// Shared instances built once; the private constructor is called only here.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BoolFlag falseValue = new BoolFlag(false);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BoolFlag trueValue = new BoolFlag(true);

    /// <summary>
    /// Represents the "off" bool value.
    /// </summary>
    public static BoolFlag GetFalse()
    {
        return falseValue;
    }

    /// <summary>
    /// Represents the "on" (checked) bool value.
    /// </summary>
    public static BoolFlag GetTrue()
    {
        return trueValue;
    }

    /// <summary>
    /// Gets a <see langword="bool"/> value that represents bool value.
    /// </summary>
    public bool GetFlagValue()
    {
        return this.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PdfObjectType GetObjectType()
    {
        return PdfObjectType.Boolean;
    }

    internal static BoolFlag FromBool(bool value)
    {
        return value ? GetTrue() : GetFalse();
    }

    internal static BoolFlag FromNullableBool(bool? value)
    {
        // A null input gives null rather than the false instance.
        return value.HasValue ? FromBool(value.Value) : null;
    }

    internal static BoolFlag FromBoolOrNull(bool value)
    {
        // false maps to null, so only true produces an instance.
        return value ? GetTrue() : null;
    }

    public override bool Equals(object obj)
    {
        return obj is BoolFlag value && this.EqualsCore(value);
    }

    private bool EqualsCore(BoolFlag other)
    {
        if (other == null)
            return false;

        return this.GetFlagValue() == other.GetFlagValue();
    }

    public override int GetHashCode()
    {
        // Hashes the bool itself, consistent with Equals comparing flag values.
        return this.GetFlagValue().GetHashCode();
    }

    public override string ToString()
    {
        // Chooses between two resource strings by the flag value.
        return this.GetFlagValue() ? ResourceStrings.GetString(-1865187463) : ResourceStrings.GetString(-1865187501);
    }
}

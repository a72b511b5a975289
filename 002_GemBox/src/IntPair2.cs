/*
 * A mutable pair of ints with value equality and text output built from resource strings.
 */
using System;

internal struct IntPair2 : IEquatable<IntPair2>, IFormattable
{
    int renderCount;
    int controlCount;

    public IntPair2(int renderCount, int controlCount)
    {
        this.renderCount = renderCount;
        this.controlCount = controlCount;
    }

    public int GetFirstValue() => renderCount;

    /// <summary>
    /// Setters change only this instance; calling them on a copy, such as a struct read from a
    /// property or a collection, leaves the stored value unchanged.
    /// </summary>
    public void SetFirstValue(int value)
    {
        renderCount = value;
    }

    public int GetSecondValue() => controlCount;

    public void SetSecondValue(int value)
    {
        controlCount = value;
    }

    public override int GetHashCode() => HashCode.Combine(renderCount, controlCount);

    public bool Equals(IntPair2 other) => renderCount == other.renderCount && controlCount == other.controlCount;

    public override bool Equals(object obj) => 
        obj is IntPair2 other ? Equals(other) : false;

    public override string ToString() => ToString(null, null);

    /// <summary>
    /// Each int is formatted with the given format and provider and placed between three resource
    /// strings; the parameterless ToString passes null for both, which gives the current culture's
    /// default format.
    /// </summary>
    public string ToString(string format, IFormatProvider provider) =>
        ResourceStrings.ResolveString(1898294925) + renderCount.ToString(format, provider) + ResourceStrings.ResolveString(1898420737) + controlCount.ToString(format, provider) + ResourceStrings.ResolveString(1898379879);

    /// <summary>
    /// Compares the fields directly, which matches Equals.
    /// </summary>
    public static bool operator ==(IntPair2 left, IntPair2 right) =>
        left.renderCount == right.renderCount && left.controlCount == right.controlCount;

    public static bool operator !=(IntPair2 left, IntPair2 right) => !(left == right);
}

/*
 * An immutable key made of a color mode, an index and a threshold. Mode and index are compared
 * exactly, and the threshold is compared after rounding to six decimals. Default is the
 * zero-initialized value, and AutoDefault has Auto mode with a zero index and threshold.
 */
using System;
using System.Diagnostics;

internal struct ThresholdKey : IEquatable<ThresholdKey>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorKind mode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double threshold;

    public ThresholdKey(ColorKind mode, int index, double threshold)
    {
        this.mode = mode;
        this.index = index;
        this.threshold = threshold;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ThresholdKey Default = default(ThresholdKey);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ThresholdKey AutoDefault = new ThresholdKey(ColorKind.Auto, 0, 0.0);

    public ColorKind GetMode()
    {
        return mode;
    }

    public int GetIndex()
    {
        return index;
    }

    public double GetThreshold()
    {
        return threshold;
    }

    public bool IsEmpty()
    {
        // Depends only on mode; index and threshold are ignored.
        return mode == ColorKind.Empty;
    }

    public bool Equals(ThresholdKey rhs)
    {
        if (mode == rhs.mode && index == rhs.index)
        {
            // 0.5000001 and 0.4999999 both round to 0.5 and compare equal. By contrast, 0.1234564
            // and 0.1234566 round to 0.123456 and 0.123457 and differ, even though they are only
            // 0.0000002 apart.
            return Math.Round(threshold, 6) == Math.Round(rhs.threshold, 6);
        }

        return false;
    }

    public override bool Equals(object obj)
    {
        // Boxed values of any other type, and null, are never equal.
        if (!(obj is ThresholdKey))
        {
            return false;
        }

        ThresholdKey rhs = (ThresholdKey)obj;
        return Equals(rhs);
    }

    /// <summary>
    /// Hashes the threshold rounded to 6 decimals, so keys that Equals treats as equal
    /// hash the same.
    /// </summary>
    public override int GetHashCode()
    {
        return HashBuilder.Combine((int)mode, index.GetHashCode(), Math.Round(threshold, 6).GetHashCode());
    }

    public override string ToString()
    {
        return EqualityHelpers.FormatPairs(new object[] { StringTable.GetLabel(-535163027), mode, StringTable.GetLabel(-535404161), index, StringTable.GetLabel(-535163235), threshold });
    }

    public static bool operator ==(ThresholdKey a, ThresholdKey b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(ThresholdKey a, ThresholdKey b)
    {
        return !(a == b);
    }
}

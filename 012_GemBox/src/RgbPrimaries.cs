/*
 * Describes a set of color primaries as rows of chromaticity values, either looked up from a named
 * standard or supplied directly. Every constructor leads to the private one, which checks the rows
 * and passes the chromaticity kind and the extra value to the base key. Equality compares the base
 * key, the standard and every value exactly. The hash uses only the kind, standard and row count,
 * so equal instances always hash alike.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal sealed class RgbPrimaries : BaseKey, IEquatable<RgbPrimaries>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorPrimaries colorStandard;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double[][] standardValue;

    public RgbPrimaries(ColorPrimaries colorStandard)
        : this(colorStandard, GetStandardChromaticities(colorStandard), DateTimeSource.Unknown) { }

    /// <summary>
    /// Arrays supplied directly record the default ColorPrimaries value as their standard.
    /// </summary>
    public RgbPrimaries(double[][] standardValue)
        : this(default, standardValue, DateTimeSource.Unknown) { }

    public RgbPrimaries(ColorPrimaries colorStandard, DateTimeSource colorWorkingSpace)
        : this(colorStandard, GetStandardChromaticities(colorStandard), colorWorkingSpace) { }

    public RgbPrimaries(double[][] standardValue, DateTimeSource colorWorkingSpace)
        : this(default, standardValue, colorWorkingSpace) { }

    private RgbPrimaries(ColorPrimaries colorStandard, double[][] standardValue, DateTimeSource colorWorkingSpace)
        : base(ValueKind.Chromaticity, colorWorkingSpace)
    {
        Guard.ArgumentNotNull(standardValue, StringResources.GetString(1104298394));
        // Between 1 and 15 rows are allowed, and every row must be non-null and as long as the
        // first, so { {0.64, 0.33}, {0.3} } is rejected.
        Guard.ArgumentRange(standardValue.Length, 1, 15, StringResources.GetString(1104298394));

        this.colorStandard = colorStandard;
        this.standardValue = standardValue;

        int expectedLength = standardValue[0].Length;
        Guard.ArgumentInvalidIf(standardValue.Any(v => v == null || v.Length != expectedLength),
            StringResources.GetString(1104298394), StringResources.GetString(1104298422));
    }

    public int GetCount()
    {
        return GetChromaticities().Length;
    }

    public ColorPrimaries GetStandard()
    {
        return colorStandard;
    }

    /// <summary>
    /// Returns the stored arrays themselves, so changes to them show up in this instance and in its
    /// equality.
    /// </summary>
    public double[][] GetChromaticities()
    {
        return standardValue;
    }

    public override bool Equals(BaseKey otherInfo)
    {
        var info = otherInfo as RgbPrimaries;
        return info is not null && Equals(info);
    }

    public bool Equals(RgbPrimaries otherInfo)
    {
        if (otherInfo is null)
            return false;
        if (ReferenceEquals(this, otherInfo))
            return true;
        return base.Equals(otherInfo)
            && GetStandard() == otherInfo.GetStandard()
            && IsEqualStandardValue(otherInfo);
    }

    public override bool Equals(object obj)
    {
        var info = obj as RgbPrimaries;
        return info is not null && Equals(info);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(GetKind(), GetStandard(), GetChromaticities().Length);
    }

    private static double[][] GetStandardChromaticities(ColorPrimaries colorStandard)
    {
        switch (colorStandard)
        {
            // Each standard gives three rows, one x, y pair each for the red, green and blue
            // primaries. New arrays are built on every call, so no two instances share them.
            case ColorPrimaries.EbuTech3213E: return new double[][]
            {
                new double[] { 0.64, 0.33 },
                new double[] { 0.29, 0.60 },
                new double[] { 0.15, 0.06 }
            };
            case ColorPrimaries.ItuRBt709_2: return new double[][]
            {
                new double[] { 0.64, 0.33 },
                new double[] { 0.30, 0.60 },
                new double[] { 0.15, 0.06 }
            };
            case ColorPrimaries.P22: return new double[][]
            {
                new double[] { 0.625, 0.34 },
                new double[] { 0.28, 0.605 },
                new double[] { 0.155, 0.07 }
            };
            case ColorPrimaries.SmpteRp145: return new double[][]
            {
                new double[] { 0.63, 0.34 },
                new double[] { 0.31, 0.595 },
                new double[] { 0.155, 0.07 }
            };
            default:
                throw new ArgumentException(StringResources.GetString(1104298494));
        }
    }

    private bool IsEqualStandardValue(RgbPrimaries other)
    {
        if (GetChromaticities().Length != other.GetChromaticities().Length)
            return false;

        for (int i = 0; i < GetChromaticities().Length; ++i)
        {
            // Values are compared exactly, so 0.3 and 0.30000000000000004 count as different.
            if (!GetChromaticities()[i].AsSpan().SequenceEqual(other.GetChromaticities()[i]))
                return false;
        }
        return true;
    }
}

/*
 * Converts values between units using two tables indexed by unit number: emus per unit and points
 * per unit, plus a suffix per unit for formatting. Entries 8 to 10 depend on a process-wide dpi,
 * 96 by default. UpdateDpiFactors recomputes them whenever SetDpi changes it. Each conversion
 * multiplies or divides by one table entry, so a unit index outside 0 to 11 throws
 * IndexOutOfRangeException.
 */
using System;

internal static class UnitConverter2
{
private static double dpi;

private static readonly double[] emusPerUnit;
private static readonly double[] pointsPerUnit;
private static readonly string[] unitSuffixes;

static UnitConverter2()
		{
			UnitConverter2.dpi = GetDefaultDpi();

			// Each emus entry equals 12700 times the points entry at the same index; for example,
			// index 3 gives 0.75 * 12700 = 9525. Entries 8 to 10 stay zero until UpdateDpiFactors
			// fills them at the end of this constructor. Entry 11 is NaN, so conversions with it
			// yield NaN.
			emusPerUnit = new double[12]{
	1d, 635d, 12700d, 9525d, 36000d, 152400d, 360000d, 914400d, 0d, 0d, 0d, double.NaN
			};

			pointsPerUnit = new double[12]{
	7.874015748031496e-05, 0.05, 1d, 0.75, 2.834645669291339, 12d, 28.346456692913385, 72d, 0d, 0d, 0d, double.NaN
			};
			
			unitSuffixes = new string[12]{
			ResourceStrings.GetString(-1865030104),
			ResourceStrings.GetString(-1865030115),
			ResourceStrings.GetString(-1865030142),
			ResourceStrings.GetString(-1865030136),
			ResourceStrings.GetString(-1865030018),
			ResourceStrings.GetString(-1865030044),
			ResourceStrings.GetString(-1865030038),
			ResourceStrings.GetString(-1865169557),
			ResourceStrings.GetString(-1865030064),
			ResourceStrings.GetString(-1865030075),
			ResourceStrings.GetString(-1865030071),
			ResourceStrings.GetString(-1865029954),
			};

			UpdateDpiFactors();
		}

    /// <summary>
    /// Gets the default resolution in dpi.
    /// </summary>
    /// <returns>The default resolution in dpi.</returns>
    private static double GetDefaultDpi()
		{
			return 96;
		}

    /// <summary>
    /// Gets the resolution in dpi.
    /// </summary>
    public static double GetDpi()
		{
			return dpi;
		}

public static void SetDpi(double value)
	{
		// !(value >= 0) also rejects NaN. A value of 0 resets dpi to the default 96.
		if (!(value >= 0))
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865029981), ResourceStrings.GetString(-1864961970));

		dpi = value > 0 ? value : GetDefaultDpi();

		UnitConverter2.UpdateDpiFactors();
	}

    /// <summary>
    /// Called to update of values when the resolution is changed.
    /// </summary>
    private static void UpdateDpiFactors()
	{
		// At 96 dpi the factor is 0.75. Index 8 becomes 0.75 points and 9525 emus, and index 10
		// becomes 5.25 points and 66675 emus. Index 9 becomes 5.25 / 256 = 0.0205078125 points and
		// 260.44921875 emus, so index 10 must be set before index 9.
		var factor = 72d / dpi;

		pointsPerUnit[8] = factor;
		emusPerUnit[8] = 12700d * factor;

		pointsPerUnit[10] = 7d * factor;
		pointsPerUnit[9] = pointsPerUnit[10] / 256d;

		emusPerUnit[10] = 12700d * pointsPerUnit[10];
		emusPerUnit[9] = 12700d * pointsPerUnit[9];
	}

    public static long ToEmu(double value, int units)
	{
		value *= emusPerUnit[units];
		// Math.Round uses its default round-half-to-even, so 2.5 becomes 2. The unchecked cast
		// leaves NaN or out-of-range results unspecified.
		return unchecked((long)Math.Round(value));
	}

    public static double FromEmu(long value, int units)
	{
		// Divide by the number of emus per unit.
		return value / emusPerUnit[units];
	}

    public static double ToPoints(double value, int units)
	{
		return value * pointsPerUnit[units];
	}

    public static double FromPoints(double value, int units)
	{
		// Inverse of ToPoints; entry 11 gives NaN for any value.
		return value / pointsPerUnit[units];
	}

	public static string FormatWithUnit(double value, int units, string format, IFormatProvider provider)
	{
		var temp = value.ToString(format, provider);
		// The suffix is appended directly after the formatted number, with no separator.
		return temp + unitSuffixes[units];
	}
}

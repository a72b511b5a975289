/// <summary>
///   Provides static helpers methods to measure parts of a PDF document.</summary>
internal static class UnitConverter
{
	private static System.Double dpi;

	/// <summary>
	///   The supported units, in EMU (English Metric Units).</summary>
	private static readonly System.Double[] emuPerUnit;

	/// <summary>
	///   The supported units, in points.</summary>
	private static readonly System.Double[] pointsPerUnit;

	private static readonly System.String[] unitSuffixes;

	static UnitConverter()
	{
		dpi = GetDefaultDpi();
		// Each index names the same unit in both tables, and EMU equals points times 12700. For
		// example, index 7 is 72 × 12700 = 914400 and index 3 is 0.75 × 12700 = 9525.
		emuPerUnit = new System.Double[]
		{
			1d,
			635d,
			12700d,
			9525d,
			36000d,
			152400d,
			360000d,
			914400d,
			// custom units
			0d,
			0d,
			0d,
			System.Double.NaN,
		};
		// Index 0 is one EMU, which is 1/12700 of a point.
		pointsPerUnit = new System.Double[]
		{
			7.874015748031496e-05,
			0.05,
			1d,
			0.75,
			2.834645669291339,
			12d,
			28.346456692913385,
			72d,
			// custom units
			0d,
			0d,
			0d,
			System.Double.NaN,
		};
		// The suffix order matches the indexes of both tables.
		unitSuffixes = new System.String[]
		{
			ResourceStrings.ResolveString(1898172388),
			ResourceStrings.ResolveString(1898171423),
			ResourceStrings.ResolveString(1898171410),
			ResourceStrings.ResolveString(1898171396),
			ResourceStrings.ResolveString(1898171454),
			ResourceStrings.ResolveString(1898171440),
			ResourceStrings.ResolveString(1898171434),
			ResourceStrings.ResolveString(1898397023),
			ResourceStrings.ResolveString(1898171484),
			ResourceStrings.ResolveString(1898171479),
			ResourceStrings.ResolveString(1898171467),
			ResourceStrings.ResolveString(1898171518),
		};

		// This must run after both tables exist, because it writes entries 8 to 10 into them.
		// Entry 11 stays NaN.
		UpdateCustomUnits();
	}

	/// <summary>
	///   Gets the default resolution, in dots per inch (DPI).</summary>
	private static System.Double GetDefaultDpi()
	{
		var dpi = 96;
		return dpi > 0 ? dpi : 96.0d;
	}

	/// <summary>
	///   Gets the resolution used by a display device, in dots per inch (DPI).
	///   This is used to measure the screen in pixels instead of points.</summary>
	/// <value>The resolution used by a display device.</value>
	public static System.Double GetDpi()
	{
		return dpi;
	}

	public static void SetDpi(System.Double value)
	{
		// The negated test rejects both negatives and NaN; zero restores the default resolution.
		if (!(value >= 0))
			throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898171505), ResourceStrings.ResolveString(1898171492));

		// The resolution is static, so a change here affects every later conversion.
		dpi = value > 0 ? value : GetDefaultDpi();
		UpdateCustomUnits();
	}

	private static void UpdateCustomUnits()
	{
		// At 96 dpi, index 8 is 0.75 points (9525 EMU), index 10 is 5.25 points, and index 9 is
		// 5.25 / 256 ≈ 0.0205 points.
		var fC = 72.0 / dpi;
		pointsPerUnit[8] = fC;
		emuPerUnit[8] = 12700.0 * fC;
		pointsPerUnit[10] = 7.0 * fC;
		// Index 9 is derived from index 10, so index 10 has to be set first.
		pointsPerUnit[9] = pointsPerUnit[10] / 256.0;
		emuPerUnit[10] = 12700.0 * pointsPerUnit[10];
		emuPerUnit[9] = 12700.0 * pointsPerUnit[9];
	}

	/// <summary>
	///   Converts a value in a specific unit to EMU (English Metric Units).</summary>
	/// <param name="value">The value in the unit that is being converted.</param>
	/// <param name="fromIndex">The index of the unit of the value that is being converted.</param>
	/// <returns>The value in EMU units that is converted.</returns>
	public static System.Int64 ToEmu(System.Double value, System.Int32 fromIndex)
	{
		value *= emuPerUnit[fromIndex];
		// Math.Round rounds halves to even, so 2.5 EMU becomes 2 and 3.5 becomes 4.
		return (System.Int64)System.Math.Round(value);
	}

	/// <summary>
	///   Converts an EMU (English Metric Units) value to another value in the given unit.</summary>
	/// <param name="emu">The EMU units value to convert.</param>
	/// <param name="toIndex">The index of the unit that the value is being converted to.</param>
	/// <returns>The value in the new unit that is converted.</returns>
	public static System.Double FromEmu(System.Int64 emu, System.Int32 toIndex)
	{
		// Index 11 holds NaN, so converting to it yields NaN.
		return emu / emuPerUnit[toIndex];
	}

	/// <summary>
	///   Converts a value in a specific unit to points.</summary>
	/// <param name="value">The value in the unit that is being converted.</param>
	/// <param name="fromIndex">The index of the unit of the value that is being converted.</param>
	/// <returns>The value in points.</returns>
	public static System.Double ToPoints(System.Double value, System.Int32 fromIndex)
	{
		return value * pointsPerUnit[fromIndex];
	}

	/// <summary>
	///   Converts a value in points to the given unit.</summary>
	/// <param name="value">The value in points.</param>
	/// <param name="toIndex">The index of the unit that the value is being converted to.</param>
	/// <returns>The value in the given unit.</returns>
	public static System.Double FromPoints(System.Double value, System.Int32 toIndex)
	{
		return value / pointsPerUnit[toIndex];
	}

	/// <summary>
	///   Returns a string representation containing the given value and the selected unit.</summary>
	/// <param name="value">The value to convert.</param>
	/// <param name="index">The unit to convert to.</param>
	/// <param name="format">A numeric format string.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information.</param>
	/// <returns>A string representation.</returns>
	public static System.String Format(System.Double value, System.Int32 index, System.String format, System.IFormatProvider provider)
	{
		return value.ToString(format, provider) + unitSuffixes[index];
	}
}

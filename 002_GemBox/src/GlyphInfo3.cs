/*
 * Holds seven numbers read from and written as comma-separated invariant-culture text. The first
 * two must be present and non-negative, and values above 100 are clamped. The other five are
 * optional, default to 0 and go through CidFont.ValidateOffset. Every construction or parse ends
 * with CheckSums, which rejects negative x or y sums. Instances from the seven-number constructor
 * or marked read-only refuse Parse, and FormatValues writes text that Parse reads back.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

internal sealed class GlyphInfo3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double xFirst;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double yFirst;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double weight;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double xSecond;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double xThird;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double ySecond;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double yThird;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isReadOnly;

	public GlyphInfo3()
	{
	}

	public GlyphInfo3(string value) => Parse(value);

	/// <summary>
	/// The chained constructor runs Parse before isReadOnly is assigned, so this first parse
	/// succeeds and only later Parse calls are refused.
	/// </summary>
	internal GlyphInfo3(string value, bool readOnly) : this(value) => isReadOnly = readOnly;

	internal GlyphInfo3(double xFirst, double yFirst, double weight, double xSecond,
		double xThird, double ySecond, double yThird)
	{
		SetXFirst(xFirst);
		SetYFirst(yFirst);
		SetWeight(weight);
		SetXSecond(xSecond);
		SetXThird(xThird);
		SetYSecond(ySecond);
		SetYThird(yThird);

		isReadOnly = true;
		CheckSums();
	}

	public string FormatValues()
	{
		var sb = new StringBuilder();
		sb.Append(xFirst.ToString(CultureInfo.InvariantCulture));
		sb.Append(',');
		sb.Append(yFirst.ToString(CultureInfo.InvariantCulture));

		// lastAdded holds the index of the last value written, so AppendCoordinate emits one comma
		// per skipped slot: 10, 20, 0, 5, 0, 0, 0 gives "10,20,,5", and zeros after the last
		// non-zero value are left out.
		var lastAdded = 1;
		AppendCoordinate(weight, 2, ref lastAdded, sb);
		AppendCoordinate(xSecond, 3, ref lastAdded, sb);
		AppendCoordinate(xThird, 4, ref lastAdded, sb);
		AppendCoordinate(ySecond, 5, ref lastAdded, sb);
		AppendCoordinate(yThird, 6, ref lastAdded, sb);

		return sb.ToString();
	}

	public void Parse(string value)
	{
		if (isReadOnly)
			throw new NotSupportedException(ResourceStrings.ResolveString(1898192675));

		Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

		var pos = 0;
		SetXFirst(ReadNumber(value, ref pos));
		SetYFirst(ReadNumber(value, ref pos));
		SetWeight(ReadOptionalNumber(value, ref pos));
		SetXSecond(ReadOptionalNumber(value, ref pos));
		SetXThird(ReadOptionalNumber(value, ref pos));
		SetYSecond(ReadOptionalNumber(value, ref pos));
		SetYThird(ReadOptionalNumber(value, ref pos));

		CheckSums();
	}

	public double GetXFirst() => xFirst;

	private void SetXFirst(double value)
	{
		xFirst = value;
		ValidatePercent(ref xFirst, ResourceStrings.ResolveString(1898192331));
	}

	public double GetYFirst() => yFirst;

	private void SetYFirst(double value)
	{
		yFirst = value;
		ValidatePercent(ref yFirst, ResourceStrings.ResolveString(1898192375));
	}

	public double GetWeight() => weight;

	private void SetWeight(double value)
	{
		weight = value;
		CidFont.ValidateOffset(ref weight, ResourceStrings.ResolveString(1898192494));
	}

	public double GetXSecond() => xSecond;

	private void SetXSecond(double value)
	{
		xSecond = value;
		CidFont.ValidateOffset(ref xSecond, ResourceStrings.ResolveString(1898189340));
	}

	public double GetXThird() => xThird;

	private void SetXThird(double value)
	{
		xThird = value;
		CidFont.ValidateOffset(ref xThird, ResourceStrings.ResolveString(1898189322));
	}

	public double GetYSecond() => ySecond;

	private void SetYSecond(double value)
	{
		ySecond = value;
		CidFont.ValidateOffset(ref ySecond, ResourceStrings.ResolveString(1898189361));
	}

	public double GetYThird() => yThird;

	private void SetYThird(double value)
	{
		yThird = value;
		CidFont.ValidateOffset(ref yThird, ResourceStrings.ResolveString(1898189406));
	}

	internal double SumX() => xFirst + xSecond + xThird;

	internal double SumY() => yFirst + ySecond + yThird;

	public override bool Equals(object? obj) =>
		obj is GlyphInfo3 other && EqualsCore(other);

	private bool EqualsCore(GlyphInfo3? other) =>
		other != null
		&& other.xFirst == xFirst && other.yFirst == yFirst
		&& other.weight == weight
		&& other.xSecond == xSecond && other.xThird == xThird && other.ySecond == ySecond &&
		other.yThird == yThird;

	/// <summary>
	/// Each value is scaled by 300, truncated to int and folded with multiplier 101, so instances
	/// equal under EqualsCore get equal hashes.
	/// </summary>
	public override int GetHashCode() =>
		((((((int)(xFirst * 300) * 101 + (int)(yFirst * 300)) * 101 +
				   (int)(weight * 300)) * 101 + (int)(xSecond * 300)) * 101 +
			(int)(xThird * 300)) * 101 + (int)(ySecond * 300)) * 101 +
		(int)(yThird * 300);

	public override string ToString() => FormatValues();

	/// <summary>
	/// The shallow copy keeps isReadOnly, so a clone of a read-only instance also refuses Parse.
	/// </summary>
	internal GlyphInfo3 Clone() => (GlyphInfo3)MemberwiseClone();

	/// <summary>
	/// With xFirst 10 and xSecond -15, for example, SumX is -5 and an ArgumentException is thrown.
	/// </summary>
	private void CheckSums()
	{
		if (SumX() < 0)
			throw new ArgumentException(ResourceStrings.ResolveString(1898189382));
		if (SumY() < 0)
			throw new ArgumentException(ResourceStrings.ResolveString(1898189547));
	}

	private static void AppendCoordinate(double coordinate, int order, ref int order2,
		StringBuilder sb)
	{
		if (coordinate == 0)
			return;

		sb.Append(',', order - order2);
		order2 = order;
		sb.Append(coordinate.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Skips leading spaces, takes text up to the next comma, trims trailing spaces and parses it
	/// allowing only a sign and a decimal point, so an exponent makes double.Parse throw. An empty
	/// field returns NaN. In both cases pos moves past the comma.
	/// </summary>
	private static double ReadNumber(string text, ref int pos)
	{
		while (pos < text.Length && text[pos] == ' ')
			pos++;

		int end;
		for (end = pos;
			 end < text.Length && text[end] != ','; end++) { }

		var endNumber = end;
		for (;
			endNumber > pos && text[endNumber - 1] == ' ';
			endNumber--) { }

		if (endNumber > pos)
		{
			var wordSim = text.Substring(pos, endNumber - pos);

			pos = end + 1;
			return double.Parse(wordSim,
				NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
				CultureInfo.InvariantCulture);
		}

		pos = end + 1;
		return double.NaN;
	}

	/// <summary>
	/// Past the end of the text, or for an empty field such as the third in "10,20,,5", the result
	/// is 0, which matches FormatValues leaving zeros out.
	/// </summary>
	private static double ReadOptionalNumber(string text, ref int pos)
	{
		if (pos < text.Length)
		{
			var number = ReadNumber(text, ref pos);
			return double.IsNaN(number) ? 0 : number;
		}

		return 0;
	}

	/// <summary>
	/// NaN, which an empty required field produces, throws, and so do negative values. 150 becomes
	/// 100.
	/// </summary>
	internal static void ValidatePercent(ref double value, string paramName)
	{
		if (double.IsNaN(value))
			throw new ArgumentException(FormatHelpers.FormatMessage(paramName));

		if (value > 100)
		{
			value = 100;
			return;
		}

		if (value < 0)
			throw new ArgumentException(FormatHelpers.FormatKey(paramName));
	}
}

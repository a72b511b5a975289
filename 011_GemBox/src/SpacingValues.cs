/*
 * Holds seven spacing values that round-trip through a comma-separated invariant-culture string.
 * ParseValues reads them in order through the private setters, which validate each one, and
 * FormatValues writes them back, dropping trailing zeros. The first two values are required, and
 * the last five become zero when missing. After each full assignment, ThrowIfInvalid checks that
 * neither three-value sum is negative. An instance built as immutable rejects later parsing, and
 * equality and hashing use all seven values.
 */
using System;
using Globalization = System.Globalization;
using System.Diagnostics;
using Text = System.Text;

#nullable enable

internal sealed class SpacingValues
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double firstValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double secondValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double thirdValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double fourthValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double fifthValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double sixthValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double seventhValue;

	/// <summary>
	/// Set only by constructors; when true, ParseValues throws, so the values cannot change after
	/// construction.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool isImmutable;

	public SpacingValues() { }

	public SpacingValues(string paddingCssString)
	{
		ParseValues(paddingCssString);
	}

	/// <summary>
	/// The chained constructor parses while the flag is still false and only then sets it, so the
	/// parse is not blocked by the flag.
	/// </summary>
	internal SpacingValues(string paddingCssString, bool isImmutable)
		: this(paddingCssString)
	{
		this.isImmutable = isImmutable;
	}

	/// <summary>
	/// Assigns through the setters directly, which skips ParseValues and its immutability check,
	/// then marks the instance immutable and checks the sums.
	/// </summary>
	internal SpacingValues(double first, double second, double third, double fourth, double fifth, double sixth, double seventh)
	{
		SetFirstValue(first);
		SetSecondValue(second);
		SetThirdValue(third);
		SetFourthValue(fourth);
		SetFifthValue(fifth);
		SetSixthValue(sixth);
		SetSeventhValue(seventh);
		isImmutable = true;

		ThrowIfInvalid();
	}

	/// <summary>
	/// Returns a comma-separated string of the values that can be parsed with <see cref="ParseValues(string)"/>.
	/// </summary>
	public string FormatValues()
	{
		Text::StringBuilder output = new Text::StringBuilder();

		output.Append(firstValue.ToString(Globalization::CultureInfo.InvariantCulture));
		output.Append(',');

		output.Append(secondValue.ToString(Globalization::CultureInfo.InvariantCulture));

		// Tracks the slot of the last value written, with the second value at slot 1. A non-zero
		// value at a later slot gets one comma per slot moved, so 10,20,0,5,0,0,0 formats as
		// "10,20,,5" and trailing zeros are dropped.
		int previousIndex = 1;
		AppendAndSetPrevious(thirdValue, 2, ref previousIndex, output);
		AppendAndSetPrevious(fourthValue, 3, ref previousIndex, output);
		AppendAndSetPrevious(fifthValue, 4, ref previousIndex, output);
		AppendAndSetPrevious(sixthValue, 5, ref previousIndex, output);
		AppendAndSetPrevious(seventhValue, 6, ref previousIndex, output);

		return output.ToString();
	}

	/// <summary>
	/// Parse a comma-separated string of values that can be received from <see cref="FormatValues()"/>.
	/// </summary>
	/// <param name="paddingCssString">Input text to parse.</param>
	public void ParseValues(string paddingCssString)
	{
		if (isImmutable)
			throw new NotSupportedException(Texts.PaddingInfoIsImmutable);

		ArgumentChecker.NotNull(paddingCssString, nameof(paddingCssString));

		// One index is shared by all seven reads and moves past each comma. "10,20,,5" gives 10
		// and 20, then an empty field read as 0, then 5, and the last three lie past the end and
		// become 0.
		int index = 0;

		// The first two use the plain parser, so an empty field yields NaN, which ClampPercent
		// rejects; the later fields turn empty or missing text into zero.
		SetFirstValue(ParseStringAndMoveIndex(paddingCssString, ref index));
		SetSecondValue(ParseStringAndMoveIndex(paddingCssString, ref index));
		SetThirdValue(ParseNaNThenZeroStringAndMoveIndex(paddingCssString, ref index));
		SetFourthValue(ParseNaNThenZeroStringAndMoveIndex(paddingCssString, ref index));
		SetFifthValue(ParseNaNThenZeroStringAndMoveIndex(paddingCssString, ref index));
		SetSixthValue(ParseNaNThenZeroStringAndMoveIndex(paddingCssString, ref index));
		SetSeventhValue(ParseNaNThenZeroStringAndMoveIndex(paddingCssString, ref index));

		// Runs only after all seven values are set, because each sum mixes values from different
		// positions.
		ThrowIfInvalid();
	}

	public double GetFirstValue()
	{
		return firstValue;
	}

	void SetFirstValue(double value)
	{
		firstValue = value;
		ClampPercent(ref firstValue, Texts.ValueOnTheTop);
	}

	public double GetSecondValue()
	{
		return secondValue;
	}

	void SetSecondValue(double value)
	{
		secondValue = value;
		ClampPercent(ref secondValue, Texts.ValueOnTheLeft);
	}

	public double GetThirdValue()
	{
		return thirdValue;
	}

	void SetThirdValue(double value)
	{
		thirdValue = value;
		DoubleValidator.ValueInRange(ref thirdValue, Texts.ValueOnTheRight);
	}

	public double GetFourthValue()
	{
		return fourthValue;
	}

	void SetFourthValue(double value)
	{
		fourthValue = value;
		DoubleValidator.ValueInRange(ref fourthValue, Texts.ValueOnTheRightLeft);
	}

	public double GetFifthValue()
	{
		return fifthValue;
	}

	void SetFifthValue(double value)
	{
		fifthValue = value;
		DoubleValidator.ValueInRange(ref fifthValue, Texts.ValueOnTheRightRight);
	}

	public double GetSixthValue()
	{
		return sixthValue;
	}

	void SetSixthValue(double value)
	{
		sixthValue = value;
		DoubleValidator.ValueInRange(ref sixthValue, Texts.ValueOnTheBottom);
	}

	public double GetSeventhValue()
	{
		return seventhValue;
	}

	void SetSeventhValue(double value)
	{
		seventhValue = value;
		DoubleValidator.ValueInRange(ref seventhValue, Texts.ValueOnTheBottomLeft);
	}

	/// <summary>
	/// Sums the first, fourth and fifth values; ThrowIfInvalid requires this sum not to be
	/// negative.
	/// </summary>
	internal double GetHorizontalSum()
		=> firstValue + fourthValue + fifthValue;

	internal double GetVerticalSum()
		=> secondValue + sixthValue + seventhValue;

	public override bool Equals(object? obj)
	{
		SpacingValues? spacingValues = obj as SpacingValues;

		return
			(spacingValues is not null) &&
			AreEqual(spacingValues);
	}

	bool AreEqual(SpacingValues? spacingValues)
	{
		return
			(spacingValues is not null) &&
			(spacingValues.firstValue == firstValue) &&
			(spacingValues.secondValue == secondValue) &&
			(spacingValues.thirdValue == thirdValue) &&
			(spacingValues.fourthValue == fourthValue) &&
			(spacingValues.fifthValue == fifthValue) &&
			(spacingValues.sixthValue == sixthValue) &&
			(spacingValues.seventhValue == seventhValue);
	}

	/// <summary>
	/// Each value is scaled by 300 and truncated to int before mixing with factor 101. Values that
	/// are equal under Equals therefore always give the same hash, while values less than 1/300
	/// apart can share one.
	/// </summary>
	public override int GetHashCode()
	{
		return
			((((((int)(firstValue * 300d) * 101 +
			(int)(secondValue * 300d)) * 101 +
			(int)(thirdValue * 300d)) * 101 +
			(int)(fourthValue * 300d)) * 101 +
			(int)(fifthValue * 300d)) * 101 +
			(int)(sixthValue * 300d)) * 101 +
			(int)(seventhValue * 300d);
	}

	public override string ToString()
	{
		return FormatValues();
	}

	internal SpacingValues Copy()
	{
		// All fields are value types, so the clone is independent of the original and keeps its
		// immutability flag.
		return (SpacingValues)MemberwiseClone();
	}

	void ThrowIfInvalid()
	{
		// When both sums are negative, only the horizontal one is reported.
		if (GetHorizontalSum() < 0d)
			throw new ArgumentException(Texts.TopBottomSumIsNegative);
		else if (GetVerticalSum() < 0d)
			throw new ArgumentException(Texts.LeftRightSumIsNegative);
	}

	static void AppendAndSetPrevious(double value, int currentIndex, ref int previousIndex, Text::StringBuilder output)
	{
		if (value != 0d)
		{
			// Adds one comma per slot moved since the last written value; going from slot 1 to
			// slot 3 gives two commas.
			output.Append(',', repeatCount: currentIndex - previousIndex);
			previousIndex = currentIndex;

			output.Append(value.ToString(Globalization::CultureInfo.InvariantCulture));
		}
	}

	static double ParseStringAndMoveIndex(string paddingCssString, ref int index)
	{
		while (index < paddingCssString.Length && paddingCssString[index] == ' ') index++;

		int commaIndex = index;

		// Find the next ','.
		for (; commaIndex < paddingCssString.Length && paddingCssString[commaIndex] != ','; commaIndex++) { }

		// Trim whitespace characters from the end.
		int areaEndIndex = commaIndex;
		for (; areaEndIndex > index && paddingCssString[areaEndIndex - 1] == ' '; areaEndIndex--) { }

		double value;
		// Only a sign and a decimal point are allowed, so exponents, thousands separators or tabs
		// make double.Parse throw.
		const Globalization::NumberStyles formatStyle = Globalization::NumberStyles.AllowLeadingSign | Globalization::NumberStyles.AllowDecimalPoint;

		if (areaEndIndex > index)
		{
			string stringValue = paddingCssString.Substring(index, length: areaEndIndex - index);
			// The index moves past the comma before parsing; at the end of the string it ends one
			// beyond the length, which later reads treat as no more fields.
			index = commaIndex + 1;

			value = double.Parse(stringValue, formatStyle, Globalization::CultureInfo.InvariantCulture);
		}
		else
		{
			index = commaIndex + 1;
			// An empty or all-space field gives NaN, so callers can tell it apart from a written
			// zero.
			value = double.NaN;
		}

		return value;
	}

	static double ParseNaNThenZeroStringAndMoveIndex(string paddingCssString, ref int index)
	{
		double value;
		// Once the index has passed the end, the field is absent and counts as zero without
		// parsing.
		if (index < paddingCssString.Length)
		{
			value = ParseStringAndMoveIndex(paddingCssString, ref index);
			if (double.IsNaN(value))
				value = 0d;
		}
		else
		{
			value = 0d;
		}

		return value;
	}

	internal static void ClampPercent(ref double paddingPercentage, string exceptionMessage)
	{
		// NaN, including an empty required field, throws. Values above 100 are cut to 100 (150
		// becomes 100), and negatives throw, so the result lies between 0 and 100.
		if (double.IsNaN(paddingPercentage))
			throw new ArgumentException(ErrorMessages.NotANumber(exceptionMessage));

		if (paddingPercentage > 100d)
			paddingPercentage = 100d;
		else if (paddingPercentage < 0d)
			throw new ArgumentException(ErrorMessages.Negative(exceptionMessage));
	}
}

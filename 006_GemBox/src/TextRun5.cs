/*
 * Represents one positioned text run, with its font name, simulation flags, width, baseline,
 * transform and scale metrics. Start and end offsets come from the metrics scaled by width when
 * they are available, and otherwise from the run's bounds. CompareTo orders runs by baseline or by
 * bounds. AppendSpaces and AppendSpace lengthen the text, and RoundWidth rounds the stored width.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class TextRun5: OrderedItem, IComparable<TextRun5>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private String text;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly String fontName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontSimulation simulation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Double width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorValue2 font;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Double baselineOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DimensionSet metrics;

	/// <summary>
	/// Parameters land by position, not by name: textAdjusted becomes the font name, secondEmSize
	/// the width, tabStopType the value GetFont returns, and advanceWidth the baseline.
	/// </summary>
	public TextRun5(String text, String textAdjusted, FontSimulation fontStyle, Double secondEmSize, ColorValue2 tabStopType, Bounds baseline, Double advanceWidth, DimensionSet calculatedScaleProperties, Matrix3x2 matrix)
		: base(baseline)
	{
		this.SetText(text);

		this.fontName = textAdjusted;

		this.simulation = fontStyle;

		this.SetWidth(secondEmSize);

		this.font = tabStopType;
		this.baselineOffset = advanceWidth;

		this.transform = matrix;

		this.metrics = calculatedScaleProperties;
	}

	public String GetText()
	{
		return text;
	}

	private void SetText(String value)
	{
		text = value;
	}

	public String GetFontName()
	{
		return fontName;
	}

	public Double GetWidth()
	{
		return width;
	}

	private void SetWidth(Double value)
	{
		width = value;
	}

	public ColorValue2 GetFont()
	{
		return font;
	}

	public Double GetBaseline()
	{
		return baselineOffset;
	}

	public Matrix3x2 GetTransform()
	{
		return transform;
	}

	public Double GetMetricScale()
	{
		return metrics.GetBaseValue();
	}

	[SpecialName]
	public override MarkerKind GetKind()
	{
		return MarkerKind.Text;
	}

	public Boolean IsBoldSimulated()
	{
		return (simulation & FontSimulation.BoldSimulation) != 0;
	}

	public Boolean IsItalicSimulated()
	{
		return (simulation & FontSimulation.ItalicSimulation) != 0;
	}

	public Double GetStartOffset()
	{
		// When GetMinValue yields a value, the result is that value times the width, for example
		// 0.8 × 12 = 9.6. A null makes the product null, and the result falls back to the baseline
		// minus baij(). GetEndOffset mirrors this with GetMaxValue and bail().
		return metrics.GetMinValue() * this.GetWidth() ?? (this.GetBaseline() - this.__n6bd29240b28e685670d75ea6().baij());
	}

	public Double GetEndOffset()
	{
		return metrics.GetMaxValue() * this.GetWidth() ?? (this.__n6bd29240b28e685670d75ea6().bail() - this.GetBaseline());
	}

	public override String ToString()
	{
		return GetText();
	}

	public void AppendSpaces(Double space, Int32 maxCount)
	{
		// One space is metric scale × width wide. A gap of 25 with scale 0.25 and width 40 gives
		// 25 / 10 = 2.5, truncated to 2 spaces.
		Int32 count = (Int32)(space / (this.GetMetricScale() * this.GetWidth()));

		// A positive gap narrower than one space still gets a single space.
		if (count == 0 && FloatCompare.yxx(space, 0d) > 0)
			count = 1;

		if (count > 0)
		{
			// maxCount caps the spaces; it must not be negative, since the String constructor
			// rejects a negative count.
			SetText(GetText() + new String(' ', Math.Min(count, maxCount)));
		}
	}

	public void AppendSpace()
	{
		SetText(GetText() + ResourceStrings.GetString(-1865220374));
	}

	public Int32 CompareTo(TextRun5 other)
	{
		// Runs with equal transforms are ordered by baseline, and the rest by baij(); ties fall to
		// baii().
		Int32 result = (this.GetTransform() == other.GetTransform()) ? FloatCompare.yxx(this.GetBaseline(), other.GetBaseline()) : FloatCompare.yxx(this.__n6bd29240b28e685670d75ea6().baij(), other.__n6bd29240b28e685670d75ea6().baij());

		if (result == 0)
			result = FloatCompare.yxx(this.__n6bd29240b28e685670d75ea6().baii(), other.__n6bd29240b28e685670d75ea6().baii());

		return result;
	}

	public override void RoundWidth()
	{
		// Math.Round with no mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
		SetWidth(Math.Round(this.GetWidth()));
	}
}

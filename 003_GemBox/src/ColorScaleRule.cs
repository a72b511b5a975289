/*
 * Computes a color-scale fill for cells of conditional-format ranges. Prepare gathers and sorts
 * the ranges' numbers and turns each defined minimum, midpoint and maximum into a numeric
 * threshold. It must run before GetColor, which maps a numeric or date cell onto those thresholds
 * and blends the matching end colors channel by channel. The chosen color is returned as a solid
 * pattern fill inside a style override.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.ConditionalFormatting;

internal sealed class ColorScaleRule : RangeCellMatcher
{
	readonly ColorScaleCondition colorScale;
	double? minimumAsConvertedNumeric;
	double? middle;
	double? maximum;

	public ColorScaleRule(IList<CellRange> ranges, ColorScaleCondition colorScale)
		: base(ranges)
	{
		this.colorScale = colorScale;
	}

	internal override void Prepare()
	{
		var rangeValues = ConditionalFormatEvaluator.CollectNumbers(GetRanges());
		rangeValues.Sort();

		if (colorScale.Minimum != null)
		{
			// Each threshold is resolved against the sorted values, with the first cell of the
			// first range passed in as well.
			minimumAsConvertedNumeric = ConditionalFormatEvaluator.GetThreshold(rangeValues, colorScale.Minimum.Value, GetRanges().First()[0]);
		}
		if (colorScale.Midpoint != null)
		{
			middle = ConditionalFormatEvaluator.GetThreshold(rangeValues, colorScale.Midpoint.Value, GetRanges().First()[0]);
		}
		if (colorScale.Maximum != null)
		{
			maximum = ConditionalFormatEvaluator.GetThreshold(rangeValues, colorScale.Maximum.Value, GetRanges().First()[0]);
		}
	}

	protected override bool MatchesCell(ExcelCell cell)
	{
		return ConditionalFormatEvaluator.IsNumeric(cell.Value)
			|| cell.Value is DateTime;
	}

	public StyleOverrides GetColor(ExcelCell cell)
	{
		// Without both a minimum and a maximum threshold, no color is applied and an empty
		// override is returned.
		if (!minimumAsConvertedNumeric.HasValue || !maximum.HasValue)
			return new StyleOverrides();

		double convertedValue;

		if (ConditionalFormatEvaluator.IsNumeric(cell.Value))
		{
			convertedValue = System.Convert.ToDouble(cell.Value, CultureInfo.InvariantCulture);
		}
		else if (cell.Value is DateTime)
		{
			DateTime date = (DateTime)cell.Value;
			// Dates are compared as OLE Automation serial numbers, the same numeric scale used for
			// thresholds.
			convertedValue = date.ToOADate();
		}
		else
		{
			return new StyleOverrides();
		}

		if (convertedValue <= minimumAsConvertedNumeric)
			return EvaluateByColor(colorScale.Minimum.Color);

		if (convertedValue >= maximum)
			return EvaluateByColor(colorScale.Maximum.Color);

		if (middle == null)
			return EvaluateWithInterpolation(minimumAsConvertedNumeric.Value, maximum.Value, colorScale.Minimum.Color, colorScale.Maximum.Color, convertedValue);

		// With a midpoint, values above it blend midpoint to maximum colors and the rest blend
		// minimum to midpoint; a value equal to the midpoint gets exactly the midpoint color.
		if (convertedValue > middle)
			return EvaluateWithInterpolation(middle.Value, maximum.Value, colorScale.Midpoint.Color, colorScale.Maximum.Color, convertedValue);

		return EvaluateWithInterpolation(minimumAsConvertedNumeric.Value, middle.Value, colorScale.Minimum.Color, colorScale.Midpoint.Color, convertedValue);
	}

	private static StyleOverrides EvaluateWithInterpolation(double minimum, double maximum, SpreadsheetColor minimumColor, SpreadsheetColor maximumColor, double interpolationPoint)
	{
		// Example: thresholds 0 and 100, value 25, colors (255,0,0) to (255,255,255) give
		// coefficient 0.25 and green and blue of 63.75, rounded to 64.
		var interpolationCoefficient = (interpolationPoint - minimum) / (maximum - minimum);

		return EvaluateByColor(SpreadsheetColor.FromArgb(
				(int)Math.Round(minimumColor.R + (maximumColor.R - minimumColor.R) * interpolationCoefficient),
				(int)Math.Round(minimumColor.G + (maximumColor.G - minimumColor.G) * interpolationCoefficient),
				(int)Math.Round(minimumColor.B + (maximumColor.B - minimumColor.B) * interpolationCoefficient)
			));
	}

	private static StyleOverrides EvaluateByColor(SpreadsheetColor color)
	{
		var result = new StyleOverrides();
		var protection = new ProtectionFormat();
		var fill = new PatternFill();
		// Background and foreground are both set to the color so the solid fill shows it either
		// way.
		fill.SetPatternStyle(FillPatternStyle.Solid);
		fill.SetBackgroundColor(color.ToSaveColor());
		fill.SetForegroundColor(color.ToSaveColor());
		protection.SetFill(fill);
		result.SetProtection(protection);
		return result;
	}
}

/*
 * Pattern-fill description holding an optional pattern style plus foreground and background
 * colors. All three are nullable, so "unset" stays distinct from every value. The single-field
 * setters go through the base SetField. SetSolid and Set send only the style through it and assign
 * the colors directly. Copy2 copies all three fields, and equality and hashing both take every
 * field, including whether it is set, into account.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

using GemBox.Spreadsheet;

internal sealed class PatternFill : RecordBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FillPatternStyle? patternStyle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ThresholdKey? foregroundColor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ThresholdKey? backgroundColor;

	public PatternFill()
	{
	}

	private PatternFill(PatternFill other)
	{
		patternStyle = other.patternStyle;
		foregroundColor = other.foregroundColor;
		backgroundColor = other.backgroundColor;
	}

	[SpecialName]
	public override FillType2 CreateRecord()
	{
		// Reports this fill's kind as a pattern fill.
		return FillType2.Pattern;
	}

	public FillPatternStyle? GetPatternStyle()
	{
		return patternStyle;
	}

	public void SetPatternStyle(FillPatternStyle? value)
	{
		SetField(ref patternStyle, value);
	}

	public ThresholdKey? GetForegroundColor()
	{
		return foregroundColor;
	}

	public void SetForegroundColor(ThresholdKey? value)
	{
		SetField(ref foregroundColor, value);
	}

	public ThresholdKey? GetBackgroundColor()
	{
		return backgroundColor;
	}

	public void SetBackgroundColor(ThresholdKey? value)
	{
		SetField(ref backgroundColor, value);
	}

	public void SetSolid(ThresholdKey? color)
	{
		SetPatternStyle(FillPatternStyle.Solid);
		// The background color is left as it was.
		foregroundColor = color;
	}

	public void Set(FillPatternStyle? style, ThresholdKey? foreground, ThresholdKey? background)
	{
		SetPatternStyle(style);
		foregroundColor = foreground;
		backgroundColor = background;
	}

	public override RecordBase Copy2()
	{
		return new PatternFill(this);
	}

	protected override bool EqualsCore(RecordBase other)
	{
		// A RecordBase of another type becomes null through the cast and so compares unequal.
		return EqualsCore(other as PatternFill);
	}

	/// <summary>
	/// Two nullable fields match when both are unset, or when both are set with equal values. For
	/// example, a fill without a foreground color differs from an otherwise identical one that has
	/// it.
	/// </summary>
	private bool EqualsCore(PatternFill other)
	{
		if(other == null)
		{
			return false;
		}

		var fillPattern = patternStyle;
		var fillPattern2 = other.patternStyle;
		if(fillPattern.GetValueOrDefault() == fillPattern2.GetValueOrDefault() & fillPattern.HasValue == fillPattern2.HasValue)
		{
			var fillColor = foregroundColor;
			var fillColor2 = other.foregroundColor;
			if(fillColor.HasValue == fillColor2.HasValue ? fillColor.HasValue ? fillColor.GetValueOrDefault() == fillColor2.GetValueOrDefault() : true : false)
			{
				fillColor2 = backgroundColor;
				fillColor = other.backgroundColor;
				if(fillColor2.HasValue != fillColor.HasValue)
				{
					return false;
				}

				if(!fillColor2.HasValue)
				{
					return true;
				}

				return fillColor2.GetValueOrDefault() == fillColor.GetValueOrDefault();
			}
		}

		return false;
	}

	protected override void PopulateHashState(ref HashBuilder hash)
	{
		// An unset nullable hashes to 0, so equal fills, which have matching set/unset states,
		// also produce equal hashes.
		hash.Add(patternStyle.GetHashCode());
		hash.Add(foregroundColor.GetHashCode());
		hash.Add(backgroundColor.GetHashCode());
	}

	public override string ToString()
	{
		// Formats label/value pairs, with the labels taken from StringTable.
		return EqualityHelpers.FormatPairs(new object[] { StringTable.GetLabel(-535377814), patternStyle, StringTable.GetLabel(-535376996), foregroundColor, StringTable.GetLabel(-535377022), backgroundColor });
	}
}

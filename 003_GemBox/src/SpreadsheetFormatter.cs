/// <summary>
/// Converts form-control settings to and from strings. Enum values and control types map to
/// StringTable labels, lengths with an optional two-character unit suffix parse into points, and
/// four margins parse from and format to one separated string. Unmapped values throw, except
/// horizontal alignment, which yields null.
/// </summary>
internal static class SpreadsheetFormatter
{
	/// <summary>
	/// Margin text is split on commas and spaces.
	/// </summary>
	private static readonly char[] SplitSeparators = new char[]
	{
		',',
		' '
	};

	public static string FormatSelectionType(GemBox.Spreadsheet.Drawing.FormControlSelectionType selectionType)
	{
		switch (selectionType)
		{
		case GemBox.Spreadsheet.Drawing.FormControlSelectionType.Single:
			return StringTable.GetLabel(-535074329);
		case GemBox.Spreadsheet.Drawing.FormControlSelectionType.Multi:
			return StringTable.GetLabel(-535074540);
		case GemBox.Spreadsheet.Drawing.FormControlSelectionType.Extend:
			return StringTable.GetLabel(-535451594);
		default:
			throw EnumMappings.CreateEnumError(selectionType);
		}
	}

	public static string GetControlTypeName(GemBox.Spreadsheet.Drawing.ExcelFormControl control)
	{
		// Tests run in this order and the first matching type wins, so a control deriving from
		// more than one listed type gets the earliest name. Any other type throws
		// NotSupportedException.
		if (control is GemBox.Spreadsheet.Drawing.Button)
		{
			return StringTable.GetLabel(-535437554);
		}
		if (control is GemBox.Spreadsheet.Drawing.ComboBox)
		{
			return StringTable.GetLabel(-535074560);
		}
		if (control is GemBox.Spreadsheet.Drawing.CheckBox)
		{
			return StringTable.GetLabel(-535074501);
		}
		if (control is GemBox.Spreadsheet.Drawing.SpinButton)
		{
			return StringTable.GetLabel(-535074518);
		}
		if (control is GemBox.Spreadsheet.Drawing.ListBox)
		{
			return StringTable.GetLabel(-535074523);
		}
		if (control is GemBox.Spreadsheet.Drawing.OptionButton)
		{
			return StringTable.GetLabel(-535074480);
		}
		if (control is GemBox.Spreadsheet.Drawing.GroupBox)
		{
			return StringTable.GetLabel(-535074484);
		}
		if (control is GemBox.Spreadsheet.Drawing.Label)
		{
			return StringTable.GetLabel(-535481359);
		}
		if (control is GemBox.Spreadsheet.Drawing.ScrollBar)
		{
			return StringTable.GetLabel(-535074489);
		}
		throw new System.NotSupportedException();
	}
	public static string FormatHorizontalAlignment(GemBox.Spreadsheet.Drawing.HorizontalAlignment alignment)
	{
		switch (alignment)
		{
		case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Left:
			return StringTable.GetLabel(-535546534);
		case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Right:
			return StringTable.GetLabel(-535546558);
		case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Center:
			// Center shares its label with vertical Middle. Distributed and Justify share labels
			// with their vertical counterparts.
			return StringTable.GetLabel(-535362475);
		case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Distributed:
			return StringTable.GetLabel(-535074444);
		case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Justify:
			return StringTable.GetLabel(-535074458);
		default:
			// Unmapped values return null here, while the vertical version throws.
			return null;
		}
	}
	public static string FormatVerticalAlignment(GemBox.Spreadsheet.Drawing.VerticalAlignment alignment)
	{
		switch (alignment)
		{
		case GemBox.Spreadsheet.Drawing.VerticalAlignment.Top:
			return StringTable.GetLabel(-535546498);
		case GemBox.Spreadsheet.Drawing.VerticalAlignment.Bottom:
			return StringTable.GetLabel(-535546539);
		case GemBox.Spreadsheet.Drawing.VerticalAlignment.Middle:
			return StringTable.GetLabel(-535362475);
		case GemBox.Spreadsheet.Drawing.VerticalAlignment.Distributed:
			return StringTable.GetLabel(-535074444);
		case GemBox.Spreadsheet.Drawing.VerticalAlignment.Justify:
			return StringTable.GetLabel(-535074458);
		default:
			throw new System.NotSupportedException();
		}
	}

	public static double ParseLength(string text, GemBox.Spreadsheet.LengthUnit defaultUnit, double defaultValue)
	{
		// Only text longer than two characters is tried for a suffix, so "12" is parsed as a plain
		// number. Null text throws NullReferenceException.
		if (2 < text.Length)
		{
			GemBox.Spreadsheet.LengthUnit? unit = ParseUnit(text.Substring(text.Length - 2));
			// A suffix counts only if ParseUnit knows it and the rest parses as an
			// invariant-culture number; the value is then converted to points.
			if (unit != null && double.TryParse(text.Substring(0, text.Length - 2), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number))
			{
				return GemBox.Spreadsheet.LengthUnitConverter.Convert(number, unit.GetValueOrDefault(), GemBox.Spreadsheet.LengthUnit.Point);
			}
		}
		// Otherwise the whole text must be a number in defaultUnit. For example, "100", whose last
		// two characters are not a unit, becomes 100 of that unit converted to points.
		if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var plainNumber))
		{
			return GemBox.Spreadsheet.LengthUnitConverter.Convert(plainNumber, defaultUnit, GemBox.Spreadsheet.LengthUnit.Point);
		}
		// defaultValue is returned as given, without conversion.
		return defaultValue;
	}

	private static GemBox.Spreadsheet.LengthUnit? ParseUnit(string suffix)
	{
		// Matching ignores case through invariant upper-casing. The first label maps to
		// centimetres, and an unknown suffix gives null.
		string text = suffix.ToUpperInvariant();
		if (!(text == StringTable.GetLabel(-535693065)))
		{
			if (text == StringTable.GetLabel(-535099068))
			{
				return GemBox.Spreadsheet.LengthUnit.Millimeter;
			}
			if (text == StringTable.GetLabel(-535365571))
			{
				return GemBox.Spreadsheet.LengthUnit.Inch;
			}
			if (text == StringTable.GetLabel(-535360685))
			{
				return GemBox.Spreadsheet.LengthUnit.Point;
			}
			if (text == StringTable.GetLabel(-535074668))
			{
				return GemBox.Spreadsheet.LengthUnit.Pixel;
			}
			return null;
		}
		return GemBox.Spreadsheet.LengthUnit.Centimeter;
	}

	public static void ParseMargins(string text, out GemBox.Spreadsheet.Drawing.Length left, out GemBox.Spreadsheet.Drawing.Length top, out GemBox.Spreadsheet.Drawing.Length right, out GemBox.Spreadsheet.Drawing.Length bottom)
	{
		// Turns one label into the separator label that FormatMargins writes between values.
		text = text.Replace(StringTable.GetLabel(-535621664), StringTable.GetLabel(-535625524));
		// At most four parts are produced. Text after the third separator stays in the fourth
		// part, which then holds a separator, fails to parse and leaves the default bottom. Empty
		// parts from doubled separators also keep their defaults.
		string[] parts = text.Split(SpreadsheetFormatter.SplitSeparators, 4);
		// Defaults in inches are 0.05 for left and right and 0.1 for top and bottom. Each default
		// is kept when its part is missing or unparsable, and bare numbers are read as points.
		left = GemBox.Spreadsheet.Drawing.Length.From(0.05, GemBox.Spreadsheet.LengthUnit.Inch);
		top = GemBox.Spreadsheet.Drawing.Length.From(0.1, GemBox.Spreadsheet.LengthUnit.Inch);
		right = GemBox.Spreadsheet.Drawing.Length.From(0.05, GemBox.Spreadsheet.LengthUnit.Inch);
		bottom = GemBox.Spreadsheet.Drawing.Length.From(0.1, GemBox.Spreadsheet.LengthUnit.Inch);
		if (parts.Length != 0)
		{
			left = (GemBox.Spreadsheet.Drawing.Length)SpreadsheetFormatter.ParseLength(parts[0], GemBox.Spreadsheet.LengthUnit.Point, (double)left);
		}
		if (1 < parts.Length)
		{
			top = (GemBox.Spreadsheet.Drawing.Length)SpreadsheetFormatter.ParseLength(parts[1], GemBox.Spreadsheet.LengthUnit.Point, (double)top);
		}
		if (2 < parts.Length)
		{
			right = (GemBox.Spreadsheet.Drawing.Length)SpreadsheetFormatter.ParseLength(parts[2], GemBox.Spreadsheet.LengthUnit.Point, (double)right);
		}
		if (3 < parts.Length)
		{
			bottom = (GemBox.Spreadsheet.Drawing.Length)SpreadsheetFormatter.ParseLength(parts[3], GemBox.Spreadsheet.LengthUnit.Point, (double)bottom);
		}
	}

	public static string FormatMargins(GemBox.Spreadsheet.Drawing.Length left, GemBox.Spreadsheet.Drawing.Length top, GemBox.Spreadsheet.Drawing.Length right, GemBox.Spreadsheet.Drawing.Length bottom)
	{
		// Each length is written in points with invariant culture, in the order left, top, right,
		// bottom.
		return left.cqnq(GemBox.Spreadsheet.LengthUnit.Point, System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetLabel(-535625524) + top.cqnq(GemBox.Spreadsheet.LengthUnit.Point, System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetLabel(-535625524) + right.cqnq(GemBox.Spreadsheet.LengthUnit.Point, System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetLabel(-535625524) + bottom.cqnq(GemBox.Spreadsheet.LengthUnit.Point, System.Globalization.CultureInfo.InvariantCulture);
	}
}

/*
 * Converts drawing and layout values between the document model and a textual attribute form made
 * of CSS-like declarations, unit-suffixed lengths, hex or named colors, fractions and short
 * keywords. Most Parse methods turn bad or unknown input into a default value, while several
 * Format methods throw a NotSupportedException for enum values they have no keyword for, using the
 * three helpers at the end. Lengths are normalised to points on the way in, and the Format methods
 * mostly write keywords their matching Parse methods read back. BuildPathString turns path
 * geometry into a command string. The only shared state is static read-only lookup data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using GemBox.Document;
using GemBox.Document.Drawing;

internal static class DocumentValueCodec
{
	public static readonly object LockObject = new object();

	/// <summary>
	/// Both groups are greedy and Singleline lets them span newlines. The pattern matches the exact
	/// text that FormatDrawingMetadata writes when both a title and a description are present.
	/// </summary>
	static readonly Regex metaRegex = new Regex(@"<gembox-drawing-meta title=""(?<Title>.*)"" description=""(?<Description>.*)"" />", RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.Singleline | RegexOptions.Compiled);

	/// <summary>
	/// The comparer ignores case, so the mixed casing of the keys has no effect. Each value is a
	/// packed 0xRRGGBB integer, for example "Red" gives 0xFF0000.
	/// </summary>
	static readonly Dictionary<string, Color> namedColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
	{
		{ "black", new Color(0) },
		{ "Silver", new Color(0xC0C0C0) },
		{ "gray", new Color(0x808080) },
		{ "White", new Color(0xFFFFFF) },
		{ "Maroon", new Color(0x800000) },
		{ "Red", new Color(0xFF0000) },
		{ "purple", new Color(0x800080) },
		{ "Fuchsia", new Color(0xFF00FF) },
		{ "green", new Color(0x008000) },
		{ "Lime", new Color(0x00FF00) },
		{ "Olive", new Color(0x808000) },
		{ "Yellow", new Color(0xFFFF00) },
		{ "Navy", new Color(0x000080) },
		{ "Blue", new Color(0x0000FF) },
		{ "Teal", new Color(0x008080) },
		{ "Aqua", new Color(0x00FFFF) }
	};

	static readonly char[] styleDeclarationSeparators = { ';' };
	static readonly char[] keyValueSeparators = { ':' };
	/// <summary>
	/// ParsePadding and the named-colour lookup both split on either a comma or a space.
	/// </summary>
	static readonly char[] valueSeparators = { ',', ' ' };
	static readonly char[] pointSeparator = { ',' };

	/// <summary>
	/// Splits on ';' and skips empty pieces, then splits each piece at its first ':' only, so a
	/// value may itself contain colons. Keys and values are trimmed and lower-cased. A piece with
	/// no colon is appended to error followed by ';' and is not yielded, for example "a: B; c"
	/// yields ("a","b") and error gets "c;". The method is a lazy iterator, so error fills only as
	/// the result is enumerated.
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> ParseDeclarations(string styles, StringBuilder error)
	{
		var declArray = styles.Split(styleDeclarationSeparators, StringSplitOptions.RemoveEmptyEntries);

		for (var i = 0; i < declArray.Length; i++)
		{
			var decl = declArray[i];
			var keyValueStr = decl.Split(keyValueSeparators, 2);

			if (keyValueStr.Length != 2)
			{
				error.Append(decl).Append(';');
				continue;
			}

			yield return new KeyValuePair<string, string>(
				keyValueStr[0].Trim().ToLowerInvariant(),
				keyValueStr[1].Trim().ToLowerInvariant());
		}
	}

	#region Length

	/// <summary>
	/// Writes "x,y " with a trailing space, so consecutive pairs stay separated.
	/// </summary>
	public static StringBuilder AppendPair(StringBuilder builder, string x, string y)
		=> builder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1} ", x, y);

	/// <summary>
	/// Bare numbers are read as pixels. The result is in points, rounded to two decimals.
	/// </summary>
	public static double ParseLengthPoints(string value, double defaultValue)
		=> Math.Round(ParseLength(value, defaultValue), 2);

	public static double ParseLengthPoints(string value, LengthUnit toUnit, double defaultValue)
		=> Math.Round(ParseLength(value, toUnit, defaultValue), 2);

	/// <summary>
	/// The number format comes from the string table and the text always carries a "pt" suffix.
	/// </summary>
	public static string FormatLength(double length)
		=> Math.Round(length, 2).ToString(StringTable.GetString(1684649633), CultureInfo.InvariantCulture) + "pt";

	public static string FormatLength(double length, bool toPixels)
	{
		if (!toPixels)
			return FormatLength(length);

		// In pixel mode the value is converted from points and written with no unit suffix.
		return Math.Round(LengthUnitConverter.Convert(length, LengthUnit.Point, LengthUnit.Pixel), 2).ToString(CultureInfo.InvariantCulture);
	}

	static double ParseLength(string value, double defaultValue)
		=> ParseLength(value, LengthUnit.Pixel, defaultValue);

	/// <summary>
	/// Tries the last two characters as a unit, ignoring case, and parses the rest as a float, for
	/// example "1in" gives 72 points. If the suffix is unknown or the number part fails, the whole
	/// string is parsed as a number in defaultUnit. If both fail, defaultValue is returned
	/// unconverted, so it must already be in points. A null value throws on Length.
	/// </summary>
	public static double ParseLength(string value, LengthUnit defaultUnit, double defaultValue)
	{
		double length;

		// The length must be over two so that a bare unit such as "pt" is never split into an
		// empty number.
		if (value.Length > 2)
		{
			var unit = ToLengthUnit(value.Substring(value.Length - 2));

			if (unit.HasValue && double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out length))
				return LengthUnitConverter.Convert(length, unit.Value, LengthUnit.Point);
		}

		if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out length))
			return LengthUnitConverter.Convert(length, defaultUnit, LengthUnit.Point);

		return defaultValue;
	}

	/// <summary>
	/// Returns null when the text is not a plain invariant-culture integer, which includes null
	/// input.
	/// </summary>
	public static int? ParseNullableInt(string value)
	{
		if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var length))
			return null;

		return length;
	}

	#endregion

	#region LengthUnit

	/// <summary>
	/// Returns null for any suffix outside the six listed units, which sends ParseLength to its
	/// unitless fallback.
	/// </summary>
	static LengthUnit? ToLengthUnit(string unit)
	{
		switch (unit.ToUpperInvariant())
		{
			case "CM":
				return LengthUnit.Centimeter;
			case "MM":
				return LengthUnit.Millimeter;
			case "IN":
				return LengthUnit.Inch;
			case "PT":
				return LengthUnit.Point;
			case "PC":
				return LengthUnit.Pica;
			case "PX":
				return LengthUnit.Pixel;
			default:
				return null;
		}
	}

	#endregion

	#region ShapeType

	/// <summary>
	/// Matching is case-sensitive. Null and any unlisted name give ShapeType.Custom.
	/// </summary>
	public static ShapeType ParseShapeType(string value)
	{
		switch (value)
		{
			case null:
				break;

			case "rect":
				return ShapeType.Rectangle;

			case "line":
				return ShapeType.Line;

			case "oval":
				return ShapeType.Oval;

			case "roundrect":
				return ShapeType.RoundedRectangle;

			case "rightArrow":
				return ShapeType.RightArrow;

			case "downArrow":
				return ShapeType.DownArrow;

			case "leftArrow":
				return ShapeType.LeftArrow;

			case "upArrow":
				return ShapeType.UpArrow;

			case "leftRightArrow":
				return ShapeType.LeftRightArrow;

			case "upDownArrow":
				return ShapeType.UpDownArrow;

			case "wedgeRectCallout":
				return ShapeType.RectangularCallout;

			case "wedgeRoundRectCallout":
				return ShapeType.RoundedRectangularCallout;

			case "wedgeEllipseCallout":
				return ShapeType.OvalCallout;

			case "homePlate":
				return ShapeType.PentagonArrow;

			case "trapezoid":
				return ShapeType.Trapezoid;

			case "parallelogram":
				return ShapeType.Parallelogram;

			case "diamond":
				return ShapeType.Diamond;

			case "rtTriangle":
				return ShapeType.RightTriangle;

			case "triangle":
				return ShapeType.IsoscelesTriangle;

			case "snipSingleRect":
				return ShapeType.SnipSingleCornerRectangle;

			case "snip2SameRect":
				return ShapeType.SnipSameSideCornerRectangle;

			case "snip2DiagRect":
				return ShapeType.SnipDiagonalCornerRectangle;

			case "pentagon":
				return ShapeType.Pentagon;

			case "hexagon":
				return ShapeType.Hexagon;

			case "octagon":
				return ShapeType.Octagon;

			case "flowChartInputOutput":
				return ShapeType.FlowchartManualInput;

			case "flowChartProcess":
				return ShapeType.FlowchartProcess;

			case "flowChartDecision":
				return ShapeType.FlowchartDecision;

			case "flowChartConnector":
				return ShapeType.FlowchartConnector;
		}

		return ShapeType.Custom;
	}

	/// <summary>
	/// Every keyword here is one ParseShapeType reads back. Custom and any other unlisted type give
	/// "custom", which ParseShapeType also turns into Custom.
	/// </summary>
	public static string FormatShapeType(ShapeType type)
	{
		switch (type)
		{
			case ShapeType.Rectangle:
				return "rect";

			case ShapeType.Line:
				return "line";

			case ShapeType.Oval:
				return "oval";

			case ShapeType.RoundedRectangle:
				return "roundrect";

			case ShapeType.RightArrow:
				return "rightArrow";

			case ShapeType.DownArrow:
				return "downArrow";

			case ShapeType.LeftArrow:
				return "leftArrow";

			case ShapeType.UpArrow:
				return "upArrow";

			case ShapeType.LeftRightArrow:
				return "leftRightArrow";

			case ShapeType.UpDownArrow:
				return "upDownArrow";

			case ShapeType.RectangularCallout:
				return "wedgeRectCallout";

			case ShapeType.RoundedRectangularCallout:
				return "wedgeRoundRectCallout";

			case ShapeType.OvalCallout:
				return "wedgeEllipseCallout";

			case ShapeType.PentagonArrow:
				return "homePlate";

			case ShapeType.Trapezoid:
				return "trapezoid";

			case ShapeType.Parallelogram:
				return "parallelogram";

			case ShapeType.Diamond:
				return "diamond";

			case ShapeType.RightTriangle:
				return "rtTriangle";

			case ShapeType.IsoscelesTriangle:
				return "triangle";

			case ShapeType.SnipSingleCornerRectangle:
				return "snipSingleRect";

			case ShapeType.SnipSameSideCornerRectangle:
				return "snip2SameRect";

			case ShapeType.SnipDiagonalCornerRectangle:
				return "snip2DiagRect";

			case ShapeType.Pentagon:
				return "pentagon";

			case ShapeType.Hexagon:
				return "hexagon";

			case ShapeType.Octagon:
				return "octagon";

			case ShapeType.FlowchartManualInput:
				return "flowChartInputOutput";

			case ShapeType.FlowchartProcess:
				return "flowChartProcess";

			case ShapeType.FlowchartDecision:
				return "flowChartDecision";

			case ShapeType.FlowchartConnector:
				return "flowChartConnector";
		}

		return "custom";
	}

	#endregion

	#region Position

	/// <summary>
	/// Returns -1 whenever no index can be found. The value is trimmed, and if it contains '#'
	/// anywhere, its first character is dropped.
	/// </summary>
	public static int ParseShapeIndex(string value, ShapeIndexProvider provider)
	{
		if (string.IsNullOrEmpty(value))
			return -1;

		value = value.Trim();

		if (StringHelper.Contains(value, '#'))
			value = value.Substring(1);

		if (value.StartsWith("schemeColor(", StringComparison.Ordinal))
		{
			// Both prefixes are 12 characters long. For example "schemeIndex(3)" leaves "3)",
			// trailing parentheses are trimmed, and 3 is returned.
			value = value.Substring(12).TrimEnd(')');

			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
				return -1;

			return index;
		}
		else if (value.StartsWith("currentColor", StringComparison.Ordinal))
		{
			// The provider supplies the index for "currentColor". When it has none, the result is
			// -1.
			return provider.GetShapeIndex().GetValueOrDefault(-1);
		}
		else if (value.StartsWith("schemeIndex(", StringComparison.Ordinal))
		{
			value = value.Substring(12).TrimEnd(')');

			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
				return -1;

			return index;
		}

		return -1;
	}

	/// <summary>
	/// Null and unknown keywords both return defaultValue.
	/// </summary>
	public static HorizontalPositionAnchor ParseHorizontalAnchor(string value, HorizontalPositionAnchor defaultValue)
	{
		switch (value)
		{
			case null:
				break;

			case "margin":
				return HorizontalPositionAnchor.Margin;

			case "page":
				return HorizontalPositionAnchor.Page;

			case "character":
				return HorizontalPositionAnchor.Character;

			case "left-margin-area":
				return HorizontalPositionAnchor.LeftMargin;

			case "right-margin-area":
				return HorizontalPositionAnchor.RightMargin;

			case "inside-margin-area":
				return HorizontalPositionAnchor.OutsideMargin;

			case "outside-margin-area":
				return HorizontalPositionAnchor.InsideMargin;

			default:
				return defaultValue;
		}

		return defaultValue;
	}

	/// <summary>
	/// "paragraph" is not listed above, so it reaches this Column default. That lets
	/// FormatHorizontalAnchor's "paragraph" read back as Column.
	/// </summary>
	public static HorizontalPositionAnchor ParseHorizontalAnchor(string value)
		=> ParseHorizontalAnchor(value, HorizontalPositionAnchor.Column);

	/// <summary>
	/// TopLeftCorner is written as "left-margin-area", so it reads back as LeftMargin. Any anchor
	/// not listed throws.
	/// </summary>
	public static string FormatHorizontalAnchor(HorizontalPositionAnchor anchor)
	{
		switch (anchor)
		{
			case HorizontalPositionAnchor.Margin:
				return "margin";

			case HorizontalPositionAnchor.Page:
				return "page";

			case HorizontalPositionAnchor.Character:
				return "character";

			case HorizontalPositionAnchor.LeftMargin:
			case HorizontalPositionAnchor.TopLeftCorner:
				return "left-margin-area";

			case HorizontalPositionAnchor.RightMargin:
				return "right-margin-area";

			case HorizontalPositionAnchor.OutsideMargin:
				return "inside-margin-area";

			case HorizontalPositionAnchor.InsideMargin:
				return "outside-margin-area";

			case HorizontalPositionAnchor.Column:
				return "paragraph";

			default:
				throw ToNotSupportedException(anchor);
		}
	}

	/// <summary>
	/// Null and unknown text give Absolute, which is also how "absolute" is read back.
	/// </summary>
	public static HorizontalPositionType ParseHorizontalPositionType(string value)
	{
		switch (value)
		{
			case "left":
				return HorizontalPositionType.Left;

			case "center":
				return HorizontalPositionType.Center;

			case "right":
				return HorizontalPositionType.Right;

			case "inside":
				return HorizontalPositionType.Inside;

			case "outside":
				return HorizontalPositionType.Outside;

			default:
				return HorizontalPositionType.Absolute;
		}
	}

	public static string FormatHorizontalPositionType(HorizontalPositionType type)
	{
		switch (type)
		{
			case HorizontalPositionType.Left:
				return "left";

			case HorizontalPositionType.Center:
				return "center";

			case HorizontalPositionType.Right:
				return "right";

			case HorizontalPositionType.Inside:
				return "inside";

			case HorizontalPositionType.Outside:
				return "outside";

			case HorizontalPositionType.Absolute:
				return "absolute";

			default:
				throw ToNotSupportedException(type);
		}
	}

	public static VerticalPositionAnchor ParseVerticalAnchor(string value, VerticalPositionAnchor defaultValue)
	{
		switch (value)
		{
			case null:
				break;

			case "margin":
				return VerticalPositionAnchor.Margin;

			case "page":
				return VerticalPositionAnchor.Page;

			case "line":
				return VerticalPositionAnchor.Line;

			case "top-margin-area":
				return VerticalPositionAnchor.TopMargin;

			case "bottom-margin-area":
				return VerticalPositionAnchor.BottomMargin;

			case "inside-margin-area":
				return VerticalPositionAnchor.InsideMargin;

			case "outside-margin-area":
				return VerticalPositionAnchor.OutsideMargin;

			default:
				return defaultValue;
		}

		return defaultValue;
	}

	/// <summary>
	/// "paragraph" reaches this default, which matches what FormatVerticalAnchor writes for
	/// Paragraph.
	/// </summary>
	public static VerticalPositionAnchor ParseVerticalAnchor(string value)
		=> ParseVerticalAnchor(value, VerticalPositionAnchor.Paragraph);

	/// <summary>
	/// TopLeftCorner shares "top-margin-area" with TopMargin, so it reads back as TopMargin.
	/// </summary>
	public static string FormatVerticalAnchor(VerticalPositionAnchor anchor)
	{
		switch (anchor)
		{
			case VerticalPositionAnchor.Margin:
				return "margin";

			case VerticalPositionAnchor.Page:
				return "page";

			case VerticalPositionAnchor.Line:
				return "line";

			case VerticalPositionAnchor.TopMargin:
			case VerticalPositionAnchor.TopLeftCorner:
				return "top-margin-area";

			case VerticalPositionAnchor.BottomMargin:
				return "bottom-margin-area";

			case VerticalPositionAnchor.InsideMargin:
				return "inside-margin-area";

			case VerticalPositionAnchor.OutsideMargin:
				return "outside-margin-area";

			case VerticalPositionAnchor.Paragraph:
				return "paragraph";

			default:
				throw ToNotSupportedException(anchor);
		}
	}

	public static VerticalPositionType ParseVerticalPositionType(string value)
	{
		switch (value)
		{
			case "top":
				return VerticalPositionType.Top;

			case "center":
				return VerticalPositionType.Center;

			case "bottom":
				return VerticalPositionType.Bottom;

			case "inside":
				return VerticalPositionType.Inside;

			case "outside":
				return VerticalPositionType.Outside;

			default:
				return VerticalPositionType.Absolute;
		}
	}

	public static string FormatVerticalPositionType(VerticalPositionType type)
	{
		switch (type)
		{
			case VerticalPositionType.Top:
				return "top";

			case VerticalPositionType.Center:
				return "center";

			case VerticalPositionType.Bottom:
				return "bottom";

			case VerticalPositionType.Inside:
				return "inside";

			case VerticalPositionType.Outside:
				return "outside";

			case VerticalPositionType.Absolute:
				return "absolute";

			default:
				throw ToNotSupportedException(type);
		}
	}

	/// <summary>
	/// There is no keyword for "none", so it returns defaultValue, and the caller's default decides
	/// between the two styles that format as "none".
	/// </summary>
	public static TextWrappingStyle ParseTextWrapping(string value, TextWrappingStyle defaultValue)
	{
		switch (value)
		{
			case "square":
				return TextWrappingStyle.Square;

			case "through":
				return TextWrappingStyle.Through;

			case "tight":
				return TextWrappingStyle.Tight;

			case "top-and-bottom":
				return TextWrappingStyle.TopAndBottom;

			default:
				return defaultValue;
		}
	}

	/// <summary>
	/// BehindText and InFrontOfText both give "none", so the written text alone cannot tell them
	/// apart.
	/// </summary>
	public static string FormatTextWrapping(TextWrappingStyle type)
	{
		switch (type)
		{
			case TextWrappingStyle.Square:
				return "square";

			case TextWrappingStyle.Through:
				return "through";

			case TextWrappingStyle.Tight:
				return "tight";

			case TextWrappingStyle.TopAndBottom:
				return "top-and-bottom";

			case TextWrappingStyle.BehindText:
			case TextWrappingStyle.InFrontOfText:
				return "none";

			default:
				throw ToNotSupportedException(type);
		}
	}

	/// <summary>
	/// "both", null and unknown text all give Both.
	/// </summary>
	public static WrapTextType ParseWrapTextType(string value)
	{
		switch (value)
		{
			case "largest":
				return WrapTextType.Largest;

			case "left":
				return WrapTextType.Left;

			case "right":
				return WrapTextType.Right;

			default:
				return WrapTextType.Both;
		}
	}

	public static string FormatWrapTextType(WrapTextType type)
	{
		switch (type)
		{
			case WrapTextType.Largest:
				return "largest";

			case WrapTextType.Left:
				return "left";

			case WrapTextType.Right:
				return "right";

			case WrapTextType.Both:
				return "both";

			default:
				throw ToNotSupportedException(type);
		}
	}

	/// <summary>
	/// "middle" or one alternative from the table gives Center, "bottom" or three table
	/// alternatives give Bottom, and anything else, including null, gives Top.
	/// </summary>
	public static VerticalAlignment ParseVerticalAlignment(string value)
	{
		if (value == "middle" || value == StringTable.GetString(1684755425))
			return VerticalAlignment.Center;

		if (value == "bottom" || value == StringTable.GetString(1684755413) || value == StringTable.GetString(1684755260) || value == StringTable.GetString(1684755212))
			return VerticalAlignment.Bottom;

		return VerticalAlignment.Top;
	}

	public static string FormatVerticalAlignment(VerticalAlignment type)
	{
		switch (type)
		{
			case VerticalAlignment.Center:
				return "middle";

			case VerticalAlignment.Bottom:
				return "bottom";

			default:
				return "top";
		}
	}

	#endregion

	#region Padding & Size

	/// <summary>
	/// Semicolons are treated as commas, and the text is split on commas and spaces into at most
	/// four pieces, in the order left, top, right, bottom, with the fourth piece holding any
	/// remainder. Bare numbers count as pixels. For example "0.1in,5pt" gives left 7.2, top 5, and
	/// the default right and bottom. A missing or unparsable piece keeps its
	/// TextBoxFormat.DefaultPadding side.
	/// </summary>
	public static Padding ParsePadding(string value)
	{
		value = value.Replace(';', ',');
		var values = value.Split(valueSeparators, 4);

		var defaultPadding = TextBoxFormat.DefaultPadding;

		if (values == null || values.Length == 0)
			return defaultPadding;

		return new Padding(
			(values.Length != 0) ? ParseLength(values[0], defaultPadding.Left) : defaultPadding.Left,
			(values.Length > 1) ? ParseLength(values[1], defaultPadding.Top) : defaultPadding.Top,
			(values.Length > 2) ? ParseLength(values[2], defaultPadding.Right) : defaultPadding.Right,
			(values.Length > 3) ? ParseLength(values[3], defaultPadding.Bottom) : defaultPadding.Bottom);
	}

	/// <summary>
	/// Writes the four sides in the same left, top, right, bottom order ParsePadding reads, each
	/// with a "pt" suffix.
	/// </summary>
	public static string FormatPadding(Padding value)
		=> FormatLength(value.Left) + "," + FormatLength(value.Top) + "," + FormatLength(value.Right) + "," + FormatLength(value.Bottom);

	#endregion

	#region Color

	/// <summary>
	/// Null or empty returns defaultColor. Hex input may be short, so "#abc" becomes "aabbcc". Hex
	/// under six digits returns defaultColor, while longer hex goes to FromHex.
	/// </summary>
	public static Color ParseColor(string value, Color defaultColor)
	{
		if (string.IsNullOrEmpty(value))
			return defaultColor;

		if ((value.Length > 1) && (value[0] == '#'))
		{
			value = value.Substring(1);

			if (value.Length == 3)
				value = new string(value[0], 2) + new string(value[1], 2) + new string(value[2], 2);

			if (value.Length < 6)
				return defaultColor;

			return ColorAndErrorHelpers.FromHex(value, false);
		}
		else if (value == "none")
		{
			// "none" maps to Color.Empty, which FormatColor writes back as "none".
			return Color.Empty;
		}
		else if (namedColors.TryGetValue(value.Split(valueSeparators)[0], out var color))
		{
			return color;
		}

		return defaultColor;
	}

	public static string FormatColor(Color color)
	{
		if (color.IsEmpty)
			return "none";
		else
			return "#" + ColorAndErrorHelpers.ToHex(color, false);
	}

	/// <summary>
	/// Three forms are read: a percentage ("50%" gives 0.5), 65536ths with an 'f' or 'F' suffix
	/// ("32768f" gives 0.5), and a plain number ("0.25"). Any parse failure returns defaultValue.
	/// </summary>
	public static double ParseScaledDouble(string value, double defaultValue)
	{
		if (string.IsNullOrEmpty(value))
			return defaultValue;

		if (StringHelper.EndsWith(value, '%'))
		{
			if (!double.TryParse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var alpha))
				return defaultValue;

			return alpha / 100;
		}
		else if (StringHelper.EndsWith(value, 'f') || StringHelper.EndsWith(value, 'F'))
		{
			if (!double.TryParse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var alpha))
				return defaultValue;

			return alpha / 65536;
		}
		else
		{
			if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var alpha))
				return defaultValue;

			return alpha;
		}
	}

	/// <summary>
	/// A value with at most two decimals is written plainly. Any finer value is written as rounded
	/// 65536ths with "f", so 1/3 becomes "21845f".
	/// </summary>
	public static string FormatScaledDouble(double alpha)
	{
		var roundedAlpha = Math.Round(alpha, 2);

		if (roundedAlpha == alpha)
			return roundedAlpha.ToString(CultureInfo.InvariantCulture);

		return ((int)Math.Round(alpha * 65536)).ToString(CultureInfo.InvariantCulture) + "f";
	}

	/// <summary>
	/// The default is scaled into a fraction so it passes through the same multiply. The cast
	/// truncates, so "50%" gives 127.
	/// </summary>
	public static byte ParseByteFraction(string value, byte defaultValue)
		=> (byte)(ParseScaledDouble(value, defaultValue / 255.0) * 255);

	public static byte ParseByteFraction(string value)
		=> ParseByteFraction(value, 255);

	/// <summary>
	/// A byte of 255 gives "1". A byte of 128 gives 128/255, which is about 0.50196, so it is
	/// written as "32897f", and ParseByteFraction reads that back as 128.
	/// </summary>
	public static string FormatByteFraction(byte alpha)
		=> FormatScaledDouble(alpha / 255.0);

	#endregion

	/// <summary>
	/// Null or empty returns null. The tag form fills both fields, text with the 12-character
	/// "Graphic for " prefix fills only Title, and any other text becomes the Description.
	/// </summary>
	public static DrawingMetadata ParseDrawingMetadata(string value)
	{
		if (string.IsNullOrEmpty(value))
			return null;

		var metaMatch = metaRegex.Match(value);

		if (metaMatch.Success)
		{
			return new DrawingMetadata
			{
				Title = metaMatch.Groups["Title"].Value,
				Description = metaMatch.Groups["Description"].Value
			};
		}

		if (value.StartsWith("Graphic for ", StringComparison.Ordinal))
		{
			return new DrawingMetadata
			{
				Title = value.Substring(12)
			};
		}

		return new DrawingMetadata
		{
			Description = value
		};
	}

	/// <summary>
	/// This is the reverse of ParseDrawingMetadata. Both fields empty gives null, a title alone
	/// uses the "Graphic for " prefix, a description alone is written bare, and both together
	/// produce the tag that metaRegex matches.
	/// </summary>
	public static string FormatDrawingMetadata(DrawingMetadata value)
	{
		if (string.IsNullOrEmpty(value.Title) && string.IsNullOrEmpty(value.Description))
			return null;

		if (string.IsNullOrEmpty(value.Description))
			return string.Format(CultureInfo.InvariantCulture, @"Graphic for {0}", value.Title);
		else if (string.IsNullOrEmpty(value.Title))
			return value.Description;
		else
			return string.Format(CultureInfo.InvariantCulture, @"<gembox-drawing-meta title=""{0}"" description=""{1}"" />", value.Title, value.Description);
	}

	/// <summary>
	/// Whole degrees are read as they are, and an "fd" suffix, in any case, means 65536ths of a
	/// degree, so "5898240fd" gives 90. Empty or non-integer text, such as "45.5", gives 0.
	/// </summary>
	public static double ParseAngle(string value)
	{
		if (string.IsNullOrEmpty(value))
			return 0.0;

		var isFixed = false;

		if (value.EndsWith("fd", StringComparison.OrdinalIgnoreCase))
		{
			isFixed = true;
			value = value.Substring(0, value.Length - 2);
		}

		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var angle))
			return AngleHelper.WrapDegrees(isFixed ? angle / 65536.0 : angle);

		return 0.0;
	}

	/// <summary>
	/// Zero gives null, which means no attribute. After wrapping, an angle above 180 is shifted
	/// down by 360, so 270 is written as -90. A fractional angle is written in 65536ths with "fd",
	/// so 22.5 becomes "1474560fd", truncated and not rounded.
	/// </summary>
	public static string FormatAngle(double angle)
	{
		if (angle == 0.0)
			return null;

		angle = AngleHelper.WrapDegrees(angle);

		if (angle > 180.0)
			angle -= 360.0;

		var angleValue = (int)angle;
		var angleUnit = string.Empty;

		if (angleValue != angle)
		{
			angleValue = (int)(angle * 65536);
			angleUnit = "fd";
		}

		return angleValue.ToString(CultureInfo.InvariantCulture) + angleUnit;
	}

	/// <summary>
	/// No flags give null. The three other combinations each map to their own keyword.
	/// </summary>
	public static string FormatFlips(bool isVerticalOrMirrored, bool isFlippedDirection)
	{
		if (isVerticalOrMirrored && isFlippedDirection)
			return "left-up";

		if (isVerticalOrMirrored)
			return "left-down";

		if (isFlippedDirection)
			return "right-up";

		return null;
	}

	/// <summary>
	/// Null returns the default. The text is split on commas with empty pieces dropped, and each
	/// part is read as a length (pixels when unitless), rounded to two decimals. A missing second
	/// part keeps the default height.
	/// </summary>
	public static Dimensions ParseVector(string point, Dimensions defaultValue)
	{
		if (point == null)
			return defaultValue;

		var pointArray = point.Split(pointSeparator, StringSplitOptions.RemoveEmptyEntries);

		var width = pointArray != null && pointArray.Length != 0 ? ParseLengthPoints(pointArray[0], defaultValue.GetWidth()) : defaultValue.GetWidth();
		var height = pointArray != null && pointArray.Length > 1 ? ParseLengthPoints(pointArray[1], defaultValue.GetHeight()) : defaultValue.GetHeight();

		return new Dimensions(width, height);
	}

	public static string FormatVector(Dimensions point, bool toPixels)
		=> FormatLength(point.GetWidth(), toPixels) + "," + FormatLength(point.GetHeight(), toPixels);

	/// <summary>
	/// Returns false only for "line" and two table keywords. Anything else, including null, is
	/// fillable.
	/// </summary>
	public static bool IsFillable(string value)
	{
		if (value == "line" || value == StringTable.GetString(1684893715) || value == StringTable.GetString(1684893698))
			return false;

		return true;
	}

	/// <summary>
	/// The scaled value is doubled and rounded away from zero to two decimals, so "0.75" gives 1.5.
	/// FormatLineWidth halves it again.
	/// </summary>
	public static float ParseLineWidth(string value)
		=> (float)Math.Round(ParseScaledDouble(value, 0.0) * 2.0, 2, MidpointRounding.AwayFromZero);

	public static string FormatLineWidth(float width)
		=> FormatScaledDouble(width / 2f);

	/// <summary>
	/// A value b under 1 maps to b - 1, and any other value maps to 1 - 1/b, so 0.5 gives -0.5, 1
	/// gives 0 and 2 gives 0.5. Missing or unparsable text uses 0, which gives -1.
	/// </summary>
	public static float ParseBrightness(string value)
	{
		var brightness = ParseScaledDouble(value, 0.0);

		return (float)Math.Round((brightness < 1.0 ? 0.5 * brightness : 1.0 - 0.5 / brightness) * 2.0 - 1.0, 2, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// This is the inverse of ParseBrightness. -0.5 shifts to 0.5 and is written as "0.5", while
	/// 0.5 shifts to 1.5 and becomes 1/(2-1.5) = 2.
	/// </summary>
	public static string FormatBrightness(float brightness)
	{
		var shifted = brightness + 1f;

		return FormatScaledDouble(shifted < 1f ? shifted : 1f / (2f - shifted));
	}

	/// <summary>
	/// Only the three table keywords are accepted. Anything else, including null, throws.
	/// </summary>
	public static PenJoinType ParsePenJoin(string value)
	{
		if (value == StringTable.GetString(1684865757))
			return PenJoinType.Round;

		if (value == StringTable.GetString(1684865737))
			return PenJoinType.Bevel;

		if (value == StringTable.GetString(1684920200))
			return PenJoinType.Miter;

		throw new NotSupportedException();
	}

	public static string FormatPenJoin(PenJoinType type)
	{
		switch (type)
		{
			case PenJoinType.Round:
				return StringTable.GetString(1684865757);

			case PenJoinType.Bevel:
				return StringTable.GetString(1684865737);

			case PenJoinType.Miter:
				return StringTable.GetString(1684920200);

			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Two table keywords pick Small or Large, and anything else gives Medium.
	/// </summary>
	public static ArrowLength2 ParseArrowLength(string value)
	{
		if (value == StringTable.GetString(1684754729))
			return ArrowLength2.Small;

		if (value == StringTable.GetString(1684754709))
			return ArrowLength2.Large;

		return ArrowLength2.Medium;
	}

	/// <summary>
	/// This works like ParseArrowLength but with its own table keywords, and anything unmatched
	/// gives Medium.
	/// </summary>
	public static ArrowLength ParseArrowWidth(string value)
	{
		if (value == StringTable.GetString(1684754884))
			return ArrowLength.Small;

		if (value == StringTable.GetString(1684754722))
			return ArrowLength.Large;

		return ArrowLength.Medium;
	}

	/// <summary>
	/// Unknown text and null give None.
	/// </summary>
	public static ArrowHeadType ParseLineEndType(string value)
	{
		if (value == StringTable.GetString(1684754812))
			return ArrowHeadType.Arrow;

		if (value == "diamond")
			return ArrowHeadType.Diamond;

		if (value == "oval")
			return ArrowHeadType.Oval;

		if (value == StringTable.GetString(1684754688))
			return ArrowHeadType.Stealth;

		if (value == StringTable.GetString(1684632344))
			return ArrowHeadType.Triangle;

		return ArrowHeadType.None;
	}

	/// <summary>
	/// Each figure may start with a no-fill marker and a no-stroke marker, then lists its segment
	/// commands, and is closed with 'x'. The whole string ends with 'e'. Any exception during the
	/// walk returns null.
	/// </summary>
	public static string BuildPathString(PathGeometry geometry)
	{
		string result;

		try
		{
			var builder = new StringBuilder();

			foreach (PathFigure figure in geometry.GetFigures())
			{
				PathFillKind? fillKind = figure.GetFillKind();

				// A fill kind that is null compares unequal to None, so it adds no marker.
				if (fillKind == PathFillKind.None)
					builder.Append(StringTable.GetString(1684893710));

				if (!figure.IsStroked())
					builder.Append(StringTable.GetString(1684681279));

				// Tracks the pen position at the end of each segment. The arc case needs it to
				// work out the ellipse centre.
				long currentX = 0;
				long currentY = 0;

				using (PathFigure.PathFigureEnumerator segments = figure.GetSegments())
				{
					while (segments.MoveNext())
					{
						PathFigure.PathSegment segment = segments.Current;

						switch (segment.GetKind())
						{
							case PathFigure.PathSegmentKind.Figure:
							{
								PathPoint point = segment.GetPoint(0);
								builder.Append(CultureInfo.InvariantCulture, $"{StringTable.GetString(1684647423)}{point.GetX()},{point.GetY()}");
								currentX = point.GetX().GetValue();
								currentY = point.GetY().GetValue();
								break;
							}

							case PathFigure.PathSegmentKind.Line:
							{
								PathPoint point = segment.GetPoint(0);
								builder.Append(CultureInfo.InvariantCulture, $"{StringTable.GetString(1684647320)}{point.GetX()},{point.GetY()}");
								currentX = point.GetX().GetValue();
								currentY = point.GetY().GetValue();
								break;
							}

							case PathFigure.PathSegmentKind.Bezier:
							{
								PathPoint control1 = segment.GetPoint(0);
								PathPoint control2 = segment.GetPoint(1);
								PathPoint end = segment.GetPoint(2);
								builder.Append(CultureInfo.InvariantCulture, $"{StringTable.GetString(1684648797)}{control1.GetX()},{control1.GetY()},{control2.GetX()},{control2.GetY()},{end.GetX()},{end.GetY()}");
								currentX = end.GetX().GetValue();
								currentY = end.GetY().GetValue();
								break;
							}

							case PathFigure.PathSegmentKind.QuadraticBezier:
							{
								PathPoint control = segment.GetPoint(0);
								PathPoint end = segment.GetPoint(1);
								builder.Append(CultureInfo.InvariantCulture, $"{StringTable.GetString(1684893815)}{control.GetX()},{control.GetY()},{end.GetX()},{end.GetY()}");
								currentX = end.GetX().GetValue();
								currentY = end.GetY().GetValue();
								break;
							}

							case PathFigure.PathSegmentKind.Arc:
							{
								PathPoint radii = segment.GetPoint(0);
								PathPoint angles = segment.GetPoint(1);

								long radiusX = radii.GetX().GetValue();
								long radiusY = radii.GetY().GetValue();
								// The angles arrive in 60000ths of a degree. For example, a start
								// of 5400000 and a sweep of 5400000 give 90 and 90.
								double startAngle = angles.GetX().GetValue() / 60000.0;
								double sweepAngle = angles.GetY().GetValue() / 60000.0;
								double startRadians = startAngle * Math.PI / 180.0;

								// The start is mirrored to 360 minus the start and the sweep is
								// negated, both in 65536ths of a degree. With start 90 and sweep
								// 90 this writes 17694720 and -5898240.
								long arcStart = (long)((360.0 - startAngle) * 65536.0);
								long arcSweep = (long)(-sweepAngle * 65536.0);
								// The pen sits on the ellipse at the start angle, so the centre is
								// the pen position minus the radius vector. With radii 100,100 and
								// the pen at (100,0) at 90 degrees, the centre is (100,-100).
								long centerX = currentX - (long)(radiusX * Math.Cos(startRadians));
								long centerY = currentY - (long)(radiusY * Math.Sin(startRadians));

								builder.Append(CultureInfo.InvariantCulture, $"{StringTable.GetString(1684606969)}{centerX},{centerY},{radiusX},{radiusY},{arcStart},{arcSweep}");

								// The pen moves to the point at start plus sweep. In the example
								// that is 180 degrees, so the pen ends at (0,-100).
								double endRadians = (startAngle + sweepAngle) * Math.PI / 180.0;
								currentX = centerX + (long)(radiusX * Math.Cos(endRadians));
								currentY = centerY + (long)(radiusY * Math.Sin(endRadians));
								break;
							}
						}
					}
				}

				builder.Append('x');
			}

			builder.Append('e');
			result = builder.ToString();
		}
		catch
		{
			result = null;
		}

		return result;
	}

	/// <summary>
	/// Builds the exception from the value's invariant-culture text and the enum's type name. The
	/// exception is returned, not thrown, so callers write "throw ToNotSupportedException(x)".
	/// </summary>
	static NotSupportedException ToNotSupportedException<T>(T type)
		=> ToNotSupportedException<T>(Convert.ToString(type, CultureInfo.InvariantCulture));

	static NotSupportedException ToNotSupportedException<T>(string str)
		=> ToNotSupportedException(typeof(T).Name, str);

	static NotSupportedException ToNotSupportedException(string name, string str)
		=> ColorAndErrorHelpers.NotSupportedValue(name, str);
}

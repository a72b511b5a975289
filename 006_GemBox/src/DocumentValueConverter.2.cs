/*
 * Converts between the string tokens of a markup-style drawing format and GemBox.Document values:
 * lengths, colors, fractions, angles, anchors, wrapping modes, shape and arrow types, metadata and
 * key/value style lists. Most Parse methods fall back to a default or sentinel on input they do
 * not recognize, while most Format methods throw NotSupportedException for enum values they do not
 * handle. Lengths are read in any of six units and converted to points, and fractional values may
 * be written as percentages or as integers in 1/65536 units with an 'f' suffix. All number parsing
 * and formatting uses the invariant culture, so output does not depend on the thread culture.
 * Apart from a few static tables and a shared lock object the class holds no state, and its
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using GemBox.Document;
using GemBox.Document.Drawing;

internal static class DocumentValueConverter
{
	/// <summary>
	/// Shared lock object exposed for callers; none of the methods in this class lock on it.
	/// </summary>
	public static readonly object SyncRoot = new object();
	
	/// <summary>
	/// ExplicitCapture keeps only the named Title and Description groups, and Singleline lets '.'
	/// span line breaks in multi-line metadata.
	/// </summary>
	private static readonly Regex MetadataRegex = new Regex(StringTable.bmyr(1684895704), RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
	
	/// <summary>
	/// Sixteen named colors keyed case-insensitively; ParseColor looks names up here after cutting
	/// the value at the first comma or space.
	/// </summary>
	private static readonly Dictionary<string, Color> NamedColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
	{
		{ StringTable.bmyr(1684653780), new Color(0) },
		{ StringTable.bmyr(1684618905), new Color(12632256) },
		{ StringTable.bmyr(1684653027), new Color(8421504) },
		{ StringTable.bmyr(1684617660), new Color(16777215) },
		{ StringTable.bmyr(1684618715), new Color(8388608) },
		{ StringTable.bmyr(1684619028), new Color(16711680) },
		{ StringTable.bmyr(1684619063), new Color(8388736) },
		{ StringTable.bmyr(1684652981), new Color(16711935) },
		{ StringTable.bmyr(1684653038), new Color(32768) },
		{ StringTable.bmyr(1684618630), new Color(65280) },
		{ StringTable.bmyr(1684618258), new Color(8421376) },
		{ StringTable.bmyr(1684617625), new Color(16776960) },
		{ StringTable.bmyr(1684618293), new Color(128) },
		{ StringTable.bmyr(1684653621), new Color(255) },
		{ StringTable.bmyr(1684618783), new Color(32896) },
		{ StringTable.bmyr(1684653719), new Color(65535) }
	};
	
	private static readonly char[] EntrySeparators = new char[] { ';' };
	
	private static readonly char[] PairSeparators = new char[] { ':' };
	
	/// <summary>
	/// Comma and space both split list items; used by ParsePadding and by ParseColor to isolate a
	/// color name.
	/// </summary>
	private static readonly char[] ListSeparators = new char[] { ',', ' ' };
	
	private static readonly char[] CommaSeparators = new char[] { ',' };
	
	/// <summary>
	/// Lazily yields "key:value" entries split on ';', with key and value trimmed and lowercased.
	/// Entries without a colon are copied, with a ';' restored, into output, but only while the
	/// caller enumerates, so output is incomplete until enumeration finishes. Example:
	/// "A:B;junk;c:d:e" yields (a,b), appends "junk;", then yields (c,"d:e").
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> ParseKeyValuePairs(string source, StringBuilder output)
	{
		foreach (string item in source.Split(EntrySeparators, StringSplitOptions.RemoveEmptyEntries))
		{
			// Splitting into at most two parts keeps any later colons inside the value.
			string[] parts = item.Split(PairSeparators, 2);
			if (parts.Length == 2)
			{
				yield return new KeyValuePair<string, string>(parts[0].Trim().ToLowerInvariant(), parts[1].Trim().ToLowerInvariant());
			}
			else
			{
				output.Append(item).Append(';');
			}
		}
	}
	
	/// <summary>
	/// Writes "key:value;", the entry form ParseKeyValuePairs reads back, and returns the builder
	/// so calls can be chained.
	/// </summary>
	public static StringBuilder AppendPair(StringBuilder builder, string key, string value)
	{
		return builder.AppendFormat(CultureInfo.InvariantCulture, "{0}:{1};", new object[2] { key, value });
	}
	
	/// <summary>
	/// Parses a length with pixels as the unit for bare numbers, converts it to points and rounds
	/// to two decimals.
	/// </summary>
	public static double ParseRoundedPoints(string value, double defaultValue)
	{
		double points = ParseLength(value, defaultValue);
		return Math.Round(points, 2);
	}
	
	/// <summary>
	/// Rounds to two decimals and drops trailing zeros: 3.14159 gives "3.14pt", 2.0 gives "2pt".
	/// </summary>
	public static string FormatPoints(double points)
	{
		double value = Math.Round(points, 2);
		return value.ToString("0.##", CultureInfo.InvariantCulture) + "pt";
	}
	
	/// <summary>
	/// With omitUnit the rounded value is written with full invariant formatting and no "pt", e.g.
	/// 2.5 gives "2.5".
	/// </summary>
	public static string FormatPoints(double points, bool omitUnit)
	{
		if (!omitUnit)
		{
			return FormatPoints(points);
		}
		double value = Math.Round(points, 2);
		return value.ToString(CultureInfo.InvariantCulture);
	}
	
	private static double ParseLength(string value, double defaultValue)
	{
		return ParseLength(value, LengthUnit.Pixel, defaultValue);
	}
	
	/// <summary>
	/// Returns points; value must not be null. A value longer than two characters whose last two
	/// characters name a unit is converted from that unit, e.g. "12pt" gives 12. Otherwise the
	/// whole string is parsed as a number in defaultUnit. Values such as "pt" or "abc" return
	/// defaultValue unchanged, without conversion.
	/// </summary>
	public static double ParseLength(string value, LengthUnit defaultUnit, double defaultValue)
	{
		double number;
		if (value.Length > 2)
		{
			LengthUnit? lengthUnit = ParseLengthUnit(value.Substring(value.Length - 2));
			if (lengthUnit.HasValue && double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				double length = number;
				LengthUnit? sourceUnit = lengthUnit;
				double points = LengthUnitConverter.Convert(length, sourceUnit.GetValueOrDefault(), LengthUnit.Point);
				return points;
			}
		}
		if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			double length = number;
			double points = LengthUnitConverter.Convert(length, defaultUnit, LengthUnit.Point);
			return points;
		}
		return defaultValue;
	}
	
	/// <summary>
	/// Returns null instead of throwing when the text is not an invariant-culture integer.
	/// </summary>
	public static int? ParseNullableInt(string value)
	{
		if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
		{
			return null;
		}
		return result;
	}
	
	/// <summary>
	/// Matches the two-letter unit case-insensitively, so "PT", "pt" and "Pt" are the same; unknown
	/// suffixes return null so the caller can try a bare number.
	/// </summary>
	private static LengthUnit? ParseLengthUnit(string unit)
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
	
	/// <summary>
	/// Case-sensitive match of shape tokens; unknown tokens become ShapeType.Custom, which
	/// FormatShapeType writes as "custom", so such shapes read back as Custom.
	/// </summary>
	public static ShapeType ParseShapeType(string value)
	{
		switch (value)
		{
		case "rectangle":
			return ShapeType.Rectangle;
		case "line":
			return ShapeType.Line;
		case "oval":
			return ShapeType.Oval;
		case "roundRect":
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
		case "rightTriangle":
			return ShapeType.RightTriangle;
		case "triangle":
			return ShapeType.IsoscelesTriangle;
		case "snipRoundRect":
			return ShapeType.SnipSingleCornerRectangle;
		case "snipSameRect":
			return ShapeType.SnipSameSideCornerRectangle;
		case "snipDiagRect":
			return ShapeType.SnipDiagonalCornerRectangle;
		case "pentagon":
			return ShapeType.Pentagon;
		case "hexagon":
			return ShapeType.Hexagon;
		case "octagon":
			return ShapeType.Octagon;
		case "flowChartManualInput":
			return ShapeType.FlowchartManualInput;
		case "flowChartProcess":
			return ShapeType.FlowchartProcess;
		case "flowChartDecision":
			return ShapeType.FlowchartDecision;
		case "flowChartConnector":
			return ShapeType.FlowchartConnector;
		default:
			return ShapeType.Custom;
		}
	}
	
	/// <summary>
	/// Inverse of ParseShapeType for every listed type; anything else is written as "custom".
	/// </summary>
	public static string FormatShapeType(ShapeType shapeType)
	{
		switch (shapeType)
		{
		case ShapeType.Rectangle:
			return "rectangle";
		case ShapeType.Line:
			return "line";
		case ShapeType.Oval:
			return "oval";
		case ShapeType.RoundedRectangle:
			return "roundRect";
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
			return "rightTriangle";
		case ShapeType.IsoscelesTriangle:
			return "triangle";
		case ShapeType.SnipSingleCornerRectangle:
			return "snipRoundRect";
		case ShapeType.SnipSameSideCornerRectangle:
			return "snipSameRect";
		case ShapeType.SnipDiagonalCornerRectangle:
			return "snipDiagRect";
		case ShapeType.Pentagon:
			return "pentagon";
		case ShapeType.Hexagon:
			return "hexagon";
		case ShapeType.Octagon:
			return "octagon";
		case ShapeType.FlowchartManualInput:
			return "flowChartManualInput";
		case ShapeType.FlowchartProcess:
			return "flowChartProcess";
		case ShapeType.FlowchartDecision:
			return "flowChartDecision";
		case ShapeType.FlowchartConnector:
			return "flowChartConnector";
		default:
			return "custom";
		}
	}
	
	/// <summary>
	/// Returns -1 for empty input, unknown prefixes or non-numeric suffixes. A leading '#' is
	/// removed when StringHelper.cwas reports it, then one of three prefixes is matched by ordinal
	/// comparison: two carry an integer after the prefix, and the third takes its index from
	/// indexSource.bocz(), using -1 when that returns null.
	/// </summary>
	public static int ParseIndexReference(string value, IIndexSource indexSource)
	{
		if (string.IsNullOrEmpty(value))
		{
			return -1;
		}
		value = value.Trim();
		if (StringHelper.cwas(value, '#'))
		{
			value = value.Substring(1);
		}
		if (value.StartsWith("9548f39d#", StringComparison.Ordinal))
		{
			// Skips the nine characters of the matched prefix so only the number remains.
			value = value.Substring(9);
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
			{
				return -1;
			}
			return index;
		}
		if (value.StartsWith("ix7bdw#", StringComparison.Ordinal))
		{
			return indexSource.bocz() ?? (-1);
		}
		if (value.StartsWith("46837dce-ff3b#", StringComparison.Ordinal))
		{
			// Skips the fourteen characters of this prefix before parsing the number.
			value = value.Substring(14);
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
			{
				return -1;
			}
			return index;
		}
		return -1;
	}
	
	/// <summary>
	/// Unknown tokens return the caller's defaultValue.
	/// </summary>
	public static HorizontalPositionAnchor ParseHorizontalAnchor(string value, HorizontalPositionAnchor defaultValue)
	{
		switch (value)
		{
		case "margin":
			return HorizontalPositionAnchor.Margin;
		case "page":
			return HorizontalPositionAnchor.Page;
		case "char":
			return HorizontalPositionAnchor.Character;
		case "leftMargin":
			return HorizontalPositionAnchor.LeftMargin;
		case "rightMargin":
			return HorizontalPositionAnchor.RightMargin;
		case "insideMargin":
			return HorizontalPositionAnchor.OutsideMargin;
		case "outsideMargin":
			return HorizontalPositionAnchor.InsideMargin;
		default:
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Column is the default, matching the "column" token that FormatHorizontalAnchor writes and
	/// this parser does not list.
	/// </summary>
	public static HorizontalPositionAnchor ParseHorizontalAnchor(string value)
	{
		return ParseHorizontalAnchor(value, HorizontalPositionAnchor.Column);
	}
	
	/// <summary>
	/// TopLeftCorner shares the "leftMargin" token, so it reads back as LeftMargin. Values not
	/// listed throw NotSupportedException.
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
			return "char";
		case HorizontalPositionAnchor.LeftMargin:
		case HorizontalPositionAnchor.TopLeftCorner:
			return "leftMargin";
		case HorizontalPositionAnchor.RightMargin:
			return "rightMargin";
		case HorizontalPositionAnchor.OutsideMargin:
			return "insideMargin";
		case HorizontalPositionAnchor.InsideMargin:
			return "outsideMargin";
		case HorizontalPositionAnchor.Column:
			return "column";
		default:
			throw CreateNotSupportedException(anchor);
		}
	}
	
	/// <summary>
	/// Any unknown token, including "posOffset", means an absolute offset.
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
	
	/// <summary>
	/// Absolute is written as "posOffset", which ParseHorizontalPositionType maps back to Absolute
	/// through its default case.
	/// </summary>
	public static string FormatHorizontalPositionType(HorizontalPositionType positionType)
	{
		switch (positionType)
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
			return "posOffset";
		default:
			throw CreateNotSupportedException(positionType);
		}
	}
	
	/// <summary>
	/// Unknown tokens return the caller's defaultValue.
	/// </summary>
	public static VerticalPositionAnchor ParseVerticalAnchor(string value, VerticalPositionAnchor defaultValue)
	{
		switch (value)
		{
		case "margin":
			return VerticalPositionAnchor.Margin;
		case "page":
			return VerticalPositionAnchor.Page;
		case "line":
			return VerticalPositionAnchor.Line;
		case "topMargin":
			return VerticalPositionAnchor.TopMargin;
		case "bottomMargin":
			return VerticalPositionAnchor.BottomMargin;
		case "insideMargin":
			return VerticalPositionAnchor.InsideMargin;
		case "outsideMargin":
			return VerticalPositionAnchor.OutsideMargin;
		default:
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Paragraph is the default, matching the "column" token FormatVerticalAnchor writes for
	/// Paragraph.
	/// </summary>
	public static VerticalPositionAnchor ParseVerticalAnchor(string value)
	{
		return ParseVerticalAnchor(value, VerticalPositionAnchor.Paragraph);
	}
	
	/// <summary>
	/// TopLeftCorner shares the "topMargin" token and reads back as TopMargin; Paragraph is written
	/// as "column". Unlisted values throw.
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
			return "topMargin";
		case VerticalPositionAnchor.BottomMargin:
			return "bottomMargin";
		case VerticalPositionAnchor.InsideMargin:
			return "insideMargin";
		case VerticalPositionAnchor.OutsideMargin:
			return "outsideMargin";
		case VerticalPositionAnchor.Paragraph:
			return "column";
		default:
			throw CreateNotSupportedException(anchor);
		}
	}
	
	/// <summary>
	/// Any unknown token, including "posOffset", means an absolute offset.
	/// </summary>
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
	
	/// <summary>
	/// Absolute is written as "posOffset", which the parser returns to Absolute through its default
	/// case.
	/// </summary>
	public static string FormatVerticalPositionType(VerticalPositionType positionType)
	{
		switch (positionType)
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
			return "posOffset";
		default:
			throw CreateNotSupportedException(positionType);
		}
	}
	
	/// <summary>
	/// There is no case for "none", so that token and any other unknown one return defaultValue,
	/// and the caller must tell the behind-text and in-front cases apart itself.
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
		case "topAndBottom":
			return TextWrappingStyle.TopAndBottom;
		default:
			return defaultValue;
		}
	}
	
	/// <summary>
	/// BehindText and InFrontOfText both become "none"; this token alone does not tell them apart.
	/// </summary>
	public static string FormatTextWrapping(TextWrappingStyle wrappingStyle)
	{
		switch (wrappingStyle)
		{
		case TextWrappingStyle.Square:
			return "square";
		case TextWrappingStyle.Through:
			return "through";
		case TextWrappingStyle.Tight:
			return "tight";
		case TextWrappingStyle.TopAndBottom:
			return "topAndBottom";
		case TextWrappingStyle.BehindText:
		case TextWrappingStyle.InFrontOfText:
			return "none";
		default:
			throw CreateNotSupportedException(wrappingStyle);
		}
	}
	
	/// <summary>
	/// Unknown tokens, including "both", yield WrapTextType.Both.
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
	
	public static string FormatWrapTextType(WrapTextType wrapTextType)
	{
		switch (wrapTextType)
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
			throw CreateNotSupportedException(wrapTextType);
		}
	}
	
	/// <summary>
	/// "middle" and "ctr" mean center; four tokens mean bottom; anything else, null included, is
	/// Top.
	/// </summary>
	public static VerticalAlignment ParseVerticalAlignment(string value)
	{
		if (value == "middle" || value == "ctr")
		{
			return VerticalAlignment.Center;
		}
		if (value == "bottom" || value == "b" || value == StringTable.bmyr(1684755260) || value == StringTable.bmyr(1684755212))
		{
			return VerticalAlignment.Bottom;
		}
		return VerticalAlignment.Top;
	}
	
	/// <summary>
	/// Writes only "middle", "bottom" or "top", each of which ParseVerticalAlignment reads back to
	/// the same value.
	/// </summary>
	public static string FormatVerticalAlignment(VerticalAlignment alignment)
	{
		return alignment switch
		{
			VerticalAlignment.Center => "middle", 
			VerticalAlignment.Bottom => "bottom", 
			_ => "top", 
		};
	}
	
	/// <summary>
	/// Reads up to four lengths in left, top, right, bottom order; missing or unparsable entries
	/// keep the matching side of TextBoxFormat.cjvg. Example: "4pt,2pt" sets left 4 and top 2 and
	/// keeps the defaults for right and bottom.
	/// </summary>
	public static Padding ParsePadding(string value)
	{
		// Collapsing ", " first stops "1pt, 2pt" from producing an empty item between the comma
		// and the space.
		value = value.Replace(", ", ",");
		Padding defaultPadding = TextBoxFormat.cjvg;
		// The limit of four means extra items stay joined in the fourth, so "1 2 3 4 5" leaves "4
		// 5" for bottom, which fails to parse and keeps the default.
		string[] parts = value.Split(ListSeparators, 4);
		if (parts != null && parts.Length != 0)
		{
			return new Padding((parts.Length != 0) ? ParseLength(parts[0], defaultPadding.Left) : defaultPadding.Left, (parts.Length > 1) ? ParseLength(parts[1], defaultPadding.Top) : defaultPadding.Top, (parts.Length > 2) ? ParseLength(parts[2], defaultPadding.Right) : defaultPadding.Right, (parts.Length > 3) ? ParseLength(parts[3], defaultPadding.Bottom) : defaultPadding.Bottom);
		}
		return defaultPadding;
	}
	
	/// <summary>
	/// Writes all four sides in points, comma-separated, in the order ParsePadding reads them.
	/// </summary>
	public static string FormatPadding(Padding padding)
	{
		return FormatPoints(padding.Left) + "," + FormatPoints(padding.Top) + "," + FormatPoints(padding.Right) + "," + FormatPoints(padding.Bottom);
	}
	
	/// <summary>
	/// Accepts "#rrggbb", three-digit shorthand or a named color; empty input, hex shorter than six
	/// digits and unknown names return defaultColor.
	/// </summary>
	public static Color ParseColor(string value, Color defaultColor)
	{
		if (string.IsNullOrEmpty(value))
		{
			return defaultColor;
		}
		if (value.Length > 1 && value[0] == '#')
		{
			value = value.Substring(1);
			if (value.Length == 3)
			{
				// Shorthand doubles each digit: "abc" becomes "aabbcc".
				value = new string(value[0], 2) + new string(value[1], 2) + new string(value[2], 2);
			}
			if (value.Length < 6)
			{
				return defaultColor;
			}
			return GemBoxHelper.bhez(value, false);
		}
		// Only the text before the first comma or space is looked up, so "name extra" matches
		// "name"; a lone "#" also ends up here.
		if (!NamedColors.TryGetValue(value.Split(ListSeparators)[0], out var color))
		{
			return defaultColor;
		}
		return color;
	}
	
	/// <summary>
	/// Empty colors produce null, which callers can treat as "no attribute"; others become "#" plus
	/// the GemBoxHelper.bhfb text.
	/// </summary>
	public static string FormatColor(Color color)
	{
		if (color.IsEmpty)
		{
			return null;
		}
		return "#" + GemBoxHelper.bhfb(color, false);
	}
	
	/// <summary>
	/// Returns a plain fraction. "50%" gives 0.5, "32768f" gives 32768/65536 = 0.5, and "0.25"
	/// gives 0.25. Empty or unparsable input returns defaultValue.
	/// </summary>
	public static double ParseScaledValue(string value, double defaultValue)
	{
		if (string.IsNullOrEmpty(value))
		{
			return defaultValue;
		}
		double number;
		// StringHelper.cwaq decides whether the value carries this marker; the marker character is
		// then removed before parsing.
		if (StringHelper.cwaq(value, '%'))
		{
			if (!double.TryParse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return defaultValue;
			}
			return number / 100.0;
		}
		if (StringHelper.cwaq(value, 'f') || StringHelper.cwaq(value, 'F'))
		{
			if (!double.TryParse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return defaultValue;
			}
			return number / 65536.0;
		}
		if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			return defaultValue;
		}
		return number;
	}
	
	/// <summary>
	/// Values exact to two decimals are written plainly, 0.5 as "0.5"; others use 1/65536 units, so
	/// 1/3 gives Math.Round(21845.33) = 21845 and "21845f".
	/// </summary>
	public static string FormatScaledValue(double value)
	{
		double rounded = Math.Round(value, 2);
		if (rounded == value)
		{
			return rounded.ToString(CultureInfo.InvariantCulture);
		}
		int fixedValue = (int)Math.Round(value * 65536.0);
		return fixedValue.ToString(CultureInfo.InvariantCulture) + "f";
	}
	
	/// <summary>
	/// The byte's default is passed as a fraction of 255 and the result scaled back, then
	/// truncated: "50%" gives 127.5, cast to 127; the default 255 becomes 1.0 and returns 255.
	/// </summary>
	public static byte ParseByte(string value, byte defaultValue)
	{
		return (byte)(ParseScaledValue(value, (double)(int)defaultValue / 255.0) * 255.0);
	}
	
	public static byte ParseByte(string value)
	{
		return ParseByte(value, byte.MaxValue);
	}
	
	/// <summary>
	/// 0 gives "0" and 255 gives "1"; 128 gives 0.50196, not exact to two decimals, so it is
	/// written as "32897f".
	/// </summary>
	public static string FormatByte(byte value)
	{
		return FormatScaledValue((double)(int)value / 255.0);
	}
	
	/// <summary>
	/// Null or empty input returns null. A MetadataRegex match fills Title and Description from its
	/// named groups; otherwise an "hlink:" prefix makes the rest the title, and any other text
	/// becomes the description.
	/// </summary>
	public static DrawingMetadata ParseDrawingMetadata(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		Match match;
		if ((match = MetadataRegex.Match(value)).Success)
		{
			return new DrawingMetadata
			{
				Title = match.Groups["Title"].Value,
				Description = match.Groups["Description"].Value
			};
		}
		if (value.StartsWith("hlink:", StringComparison.Ordinal))
		{
			return new DrawingMetadata
			{
				Title = value.Substring(6)
			};
		}
		return new DrawingMetadata
		{
			Description = value
		};
	}
	
	/// <summary>
	/// Returns null when both parts are empty. A title alone is written as "hlink:Title" and a
	/// description alone as the bare text; both together become "hlink:Title;Description", and
	/// reading that back depends on MetadataRegex.
	/// </summary>
	public static string FormatDrawingMetadata(DrawingMetadata metadata)
	{
		if (string.IsNullOrEmpty(metadata.Title) && string.IsNullOrEmpty(metadata.Description))
		{
			return null;
		}
		if (string.IsNullOrEmpty(metadata.Description))
		{
			return string.Format(CultureInfo.InvariantCulture, "hlink:{0}", metadata.Title);
		}
		if (string.IsNullOrEmpty(metadata.Title))
		{
			return metadata.Description;
		}
		return string.Format(CultureInfo.InvariantCulture, "hlink:{0};{1}", metadata.Title, metadata.Description);
	}
	
	/// <summary>
	/// A "kp" suffix (any case) marks sixtieths of a thousandth of a degree: "5400000kp" gives 90
	/// before AngleHelper.ysk. Plain values are whole degrees, and non-integer text such as "45.5"
	/// returns 0.
	/// </summary>
	public static double ParseRotation(string value)
	{
		bool isFixed = false;
		if (value.EndsWith("kp", StringComparison.OrdinalIgnoreCase))
		{
			isFixed = true;
			value = value.Substring(0, value.Length - 2);
		}
		if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var angle))
		{
			return 0.0;
		}
		return AngleHelper.ysk(isFixed ? ((double)angle / 60000.0) : ((double)angle));
	}
	
	/// <summary>
	/// Zero returns null so no attribute is written. After AngleHelper.ysk, values above 180 are
	/// moved into the negative range, so 270 becomes "-90". Whole degrees are written as is, and
	/// fractional ones in "kp" units: 30.5 becomes "1830000kp".
	/// </summary>
	public static string FormatRotation(double rotation)
	{
		if (rotation == 0.0)
		{
			return null;
		}
		rotation = AngleHelper.ysk(rotation);
		if (rotation > 180.0)
		{
			rotation -= 360.0;
		}
		int angle = (int)rotation;
		string suffix = string.Empty;
		if ((double)angle != rotation)
		{
			angle = (int)(rotation * 60000.0);
			suffix = "kp";
		}
		return angle.ToString(CultureInfo.InvariantCulture) + suffix;
	}
	
	/// <summary>
	/// Both flips give "both", vertical alone "vert", horizontal alone a table token; no flip
	/// returns null.
	/// </summary>
	public static string FormatFlips(bool flipHorizontal, bool flipVertical)
	{
		if (flipHorizontal && flipVertical)
		{
			return "both";
		}
		if (flipHorizontal)
		{
			return StringTable.bmyr(1684647036);
		}
		if (flipVertical)
		{
			return "vert";
		}
		return null;
	}
	
	/// <summary>
	/// Null returns defaultValue. The text is split on commas with empty items dropped, and each
	/// part is read as rounded points with pixels as the bare unit. Missing parts keep
	/// defaultValue.caws() or defaultValue.cawu(): "10pt" sets the first to 10 and keeps the
	/// default second.
	/// </summary>
	public static Dimensions ParseOffset(string value, Dimensions defaultValue)
	{
		if (value == null)
		{
			return defaultValue;
		}
		string[] parts = value.Split(CommaSeparators, StringSplitOptions.RemoveEmptyEntries);
		double first = (parts != null && parts.Length != 0) ? ParseRoundedPoints(parts[0], defaultValue.caws()) : defaultValue.caws();
		double second = (parts != null && parts.Length > 1) ? ParseRoundedPoints(parts[1], defaultValue.cawu()) : defaultValue.cawu();
		return new Dimensions(first, second);
	}
	
	/// <summary>
	/// Writes both components in points, in the order ParseOffset reads them.
	/// </summary>
	public static string FormatOffset(Dimensions offset)
	{
		return FormatPoints(offset.caws()) + "," + FormatPoints(offset.cawu());
	}
	
	/// <summary>
	/// Only the three listed tokens count as not fillable; any other value, null included, returns
	/// true.
	/// </summary>
	public static bool IsFillableShape(string value)
	{
		if (value == "line" || value == "rounded" || value == "beveled")
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Doubles the parsed fraction and rounds half away from zero: "1.5" gives 3. Bad input gives
	/// 0.
	/// </summary>
	public static float ParseLineWidth(string value)
	{
		double width = ParseScaledValue(value, 0.0) * 2.0;
		return (float)Math.Round(width, 2, MidpointRounding.AwayFromZero);
	}
	
	/// <summary>
	/// Halves the width before formatting, the inverse of ParseLineWidth: 3 gives "1.5".
	/// </summary>
	public static string FormatLineWidth(float width)
	{
		return FormatScaledValue((double)width / 2.0);
	}
	
	/// <summary>
	/// Stores the offset from 1: "1.25" gives 0.25, and empty or bad input gives -1.
	/// </summary>
	public static float ParseScaleOffset(string value)
	{
		double scale = ParseScaledValue(value, 0.0) - 1.0;
		return (float)Math.Round(scale, 2, MidpointRounding.AwayFromZero);
	}
	
	/// <summary>
	/// Adds the 1 back before formatting, so 0.25 gives "1.25".
	/// </summary>
	public static string FormatScaleOffset(float scale)
	{
		return FormatScaledValue((float)((double)scale + 1.0));
	}
	
	/// <summary>
	/// Unknown tokens fall back to the medium size.
	/// </summary>
	public static ArrowLength2 ParseArrowWidth(string value)
	{
		switch (value)
		{
		case "sm":
			return ArrowLength2.Small;
		case "med":
			return ArrowLength2.Medium;
		case "lg":
			return ArrowLength2.Large;
		default:
			return ArrowLength2.Medium;
		}
	}
	
	/// <summary>
	/// Unknown tokens fall back to ArrowLength.Medium.
	/// </summary>
	public static ArrowLength ParseArrowLength(string value)
	{
		switch (value)
		{
		case "sm":
			return ArrowLength.Small;
		case "med":
			return ArrowLength.Medium;
		case "lg":
			return ArrowLength.Large;
		default:
			return ArrowLength.Medium;
		}
	}
	
	/// <summary>
	/// Unknown tokens, including "none", give ArrowHeadType.None.
	/// </summary>
	public static ArrowHeadType ParseArrowHeadType(string value)
	{
		switch (value)
		{
		case "arrow":
			return ArrowHeadType.Arrow;
		case "diamond":
			return ArrowHeadType.Diamond;
		case "oval":
			return ArrowHeadType.Oval;
		case "stealth":
			return ArrowHeadType.Stealth;
		case "triangle":
			return ArrowHeadType.Triangle;
		default:
			return ArrowHeadType.None;
		}
	}
	
	/// <summary>
	/// Turns the unsupported value into invariant text and passes it on with T's name; the Format
	/// methods call this for any enum value they do not handle.
	/// </summary>
	private static NotSupportedException CreateNotSupportedException<T>(T value)
	{
		return CreateNotSupportedException<T>(System.Convert.ToString((object)value, CultureInfo.InvariantCulture));
	}
	
	private static NotSupportedException CreateNotSupportedException<T>(string value)
	{
		return CreateNotSupportedException(typeof(T).Name, value);
	}
	
	/// <summary>
	/// GemBoxHelper.bhgx builds the exception from the type name and value text; the Format methods
	/// throw it.
	/// </summary>
	private static NotSupportedException CreateNotSupportedException(string typeName, string value)
	{
		return GemBoxHelper.bhgx(typeName, value);
	}
}

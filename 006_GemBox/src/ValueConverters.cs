/*
 * Converts between the string values stored in document markup and the enum, length and number
 * values of the document model, in both directions. Each Parse method looks up an incoming string,
 * and its Format partner writes the matching string back. The two directions share the same
 * ResourceStrings keys, so a formatted value parses back to the same member, apart from the few
 * members that share a string or fall to a default. Custom properties are read and written as a
 * named list of numbers, and unreadable values become NaN. Lookups that find no match either fall
 * back to a default member or throw a NotSupportedException built by the shared factory at the
 * bottom.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Xml;

internal static class ValueConverters
{
	public static readonly object Sentinel;

	/// <summary>
	/// Lookup behind GetColor and TryGetColor; its keys are the only names those two methods
	/// accept.
	/// </summary>
	private static readonly IDictionary<string, Color> colors;

	public static readonly IDictionary<string, Color> NamedColors;

	/// <summary>
	/// Per-element lookups read by the GetElement… methods; an ElementType with no entry makes the
	/// indexer throw KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<ElementType, string> elementTagNames;

	/// <summary>
	/// Searched with List.Contains, a linear scan using the default string equality, which is
	/// case-sensitive.
	/// </summary>
	private static readonly List<string> ignoredNames;

	private static readonly Dictionary<ElementType, string> elementNames;

	private static readonly List<string> specialNames;

	private static readonly Dictionary<ElementType, string> otherElementNames;

	private static readonly List<string> otherSpecialNames;

	private static readonly Dictionary<ElementType, string> elementClassNames;

	/// <summary>
	/// Paired lookups for shapes: shapeTypeNames drives FormatShapeType and shapeTypesByName drives
	/// ParseShapeType.
	/// </summary>
	private static readonly Dictionary<ShapeType, string> shapeTypeNames;

	private static readonly Dictionary<string, ShapeType> shapeTypesByName;

	public static Color GetColor(string name)
	{
		// The indexer throws KeyNotFoundException for an unknown name; callers that may see
		// unknown names should use TryGetColor.
		return colors[name];
	}

	public static bool TryGetColor(string name, out Color color)
	{
		return colors.TryGetValue(name, out color);
	}

	public static bool ContainsIgnoredName(string name)
	{
		return ignoredNames.Contains(name);
	}

	public static bool IsSpecialName(string name)
	{
		// A name counts as special if either list holds it; the second list is checked only when
		// the first does not match.
		if (!specialNames.Contains(name))
		{
			return otherSpecialNames.Contains(name);
		}
		return true;
	}

	public static string GetElementTagName(ElementType elementType)
	{
		return elementTagNames[elementType];
	}

	public static string GetElementName(ElementType elementType)
	{
		return elementNames[elementType];
	}

	public static string GetElementClassName(ElementType elementType)
	{
		return elementClassNames[elementType];
	}

	public static double EmuToPoints(long emu)
	{
		// EMU is the OOXML unit with 12700 per point, so 12700 returns 1.0 and 6350 returns 0.5.
		return LengthUnitConverter.Convert(emu, LengthUnit.Emu, LengthUnit.Point);
	}

	public static long PointsToEmu(double points)
	{
		// The converted value is rounded to the nearest whole EMU before the cast, so 1.5 points
		// gives 19050. Math.Round uses banker's rounding, so an exact .5 goes to the even
		// neighbour.
		return (long)Math.Round(LengthUnitConverter.Convert(points, LengthUnit.Point, LengthUnit.Emu));
	}

	/// <summary>
	/// Collects every child element whose name matches the expected tag into a name-to-number map.
	/// Children with another name are skipped. A child with a null or empty name is dropped, while
	/// a child whose value cannot be parsed is still stored as NaN.
	/// </summary>
	public static IDictionary<string, double> ReadCustomProperties(ElementReader2 reader)
	{
		Dictionary<string, double> dictionary = new Dictionary<string, double>();
		// The enumerator walks the subtree of the next element and is disposed in the finally
		// block, so the reader is released even if parsing throws.
		SubtreeEnumerator enumerator = reader.ReadNext().usb();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementReader2 item = enumerator.Current;
				if (item.GetName() == ResourceStrings.GetString(-1865318302))
				{
					ReadCustomProperty(item, out var name, out var value);
					if (!string.IsNullOrEmpty(name))
					{
						// Dictionary.Add throws ArgumentException when two children carry the same
						// name.
						dictionary.Add(name, ParseCustomValue(value));
					}
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return dictionary;
	}

	/// <summary>
	/// Writes one wrapper element holding a child per entry. NaN entries are left out, so values
	/// that came back as NaN from ReadCustomProperties disappear when the document is saved.
	/// </summary>
	public static void WriteCustomProperties(XmlContentWriter writer, IDictionary<string, double> properties)
	{
		writer.StartElement(ResourceStrings.GetString(-1865003994));
		foreach (KeyValuePair<string, double> item in properties)
		{
			if (!double.IsNaN(item.Value))
			{
				WriteCustomProperty(writer, item.Key, FormatCustomValue(item.Value));
			}
		}
		writer.EndElement();
	}

	private static void ReadCustomProperty(ElementReader2 reader, out string name, out string value)
	{
		// Both attributes may be absent; ParseCustomValue maps a null value to NaN.
		name = reader[ResourceStrings.GetString(-1865257806)];
		value = reader[ResourceStrings.GetString(-1865003992)];
	}

	private static void WriteCustomProperty(XmlContentWriter writer, string name, string value)
	{
		// Attribute keys match the ones ReadCustomProperty reads, which lets a written property be
		// read back.
		writer.StartElement(ResourceStrings.GetString(-1865004003));
		writer.WriteAttribute(ResourceStrings.GetString(-1865257806), name);
		writer.WriteAttribute(ResourceStrings.GetString(-1865003992), value);
		writer.EndElement();
	}

	/// <summary>
	/// Returns NaN for a null value, a value without the expected prefix, or a remainder that fails
	/// to parse. Only a successful parse produces a real number.
	/// </summary>
	private static double ParseCustomValue(string value)
	{
		if (value == null)
		{
			return double.NaN;
		}
		if (!value.StartsWith(ResourceStrings.GetString(-1865397158), StringComparison.Ordinal))
		{
			return double.NaN;
		}
		// Drops the first three characters and parses the rest as a floating-point number in
		// invariant culture, so the decimal separator is always a period.
		if (!double.TryParse(value.Substring(3), NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			return double.NaN;
		}
		return result;
	}

	private static string FormatCustomValue(double value)
	{
		// Formats with invariant culture so the output does not depend on the machine's locale and
		// can be parsed back by ParseCustomValue.
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865004030), value);
	}

	/// <summary>
	/// Throws NotSupportedException for null or any unmatched string, because there is no fallback
	/// member.
	/// </summary>
	public static HorizontalPositionAnchor ParseHorizontalPositionAnchor(string value)
	{
		if (value != null)
		{
			// Switching first on length, and for length 6 on the first character, narrows each
			// input to one candidate string before the full comparison runs.
			switch (value.Length)
			{
			case 6:
				switch (value[0])
				{
				case 'c':
					if (value == ResourceStrings.GetString(-1865398437))
					{
						return HorizontalPositionAnchor.Column;
					}
					break;
				case 'm':
					if (value == ResourceStrings.GetString(-1865411092))
					{
						return HorizontalPositionAnchor.Margin;
					}
					break;
				}
				break;
			case 4:
				if (value == ResourceStrings.GetString(-1865398442))
				{
					return HorizontalPositionAnchor.Page;
				}
				break;
			case 9:
				if (value == ResourceStrings.GetString(-1865003916))
				{
					return HorizontalPositionAnchor.Character;
				}
				break;
			case 10:
				if (value == ResourceStrings.GetString(-1865003932))
				{
					return HorizontalPositionAnchor.LeftMargin;
				}
				break;
			case 11:
				if (value == ResourceStrings.GetString(-1865003949))
				{
					return HorizontalPositionAnchor.RightMargin;
				}
				break;
			case 12:
				if (value == ResourceStrings.GetString(-1865003967))
				{
					return HorizontalPositionAnchor.InsideMargin;
				}
				break;
			case 13:
				if (value == ResourceStrings.GetString(-1865003842))
				{
					return HorizontalPositionAnchor.OutsideMargin;
				}
				break;
			}
		}
		// The type argument is explicit and value is a string, so the string overload is used and
		// the raw input, null included, goes into the error.
		throw CreateNotSupportedException<HorizontalPositionAnchor>(value);
	}

	public static string FormatHorizontalPositionAnchor(HorizontalPositionAnchor value)
	{
		switch (value)
		{
		case HorizontalPositionAnchor.Margin:
			return ResourceStrings.GetString(-1865411092);
		case HorizontalPositionAnchor.Page:
			return ResourceStrings.GetString(-1865398442);
		case HorizontalPositionAnchor.Column:
			return ResourceStrings.GetString(-1865398437);
		case HorizontalPositionAnchor.Character:
			return ResourceStrings.GetString(-1865003916);
		case HorizontalPositionAnchor.LeftMargin:
		// TopLeftCorner is written with the LeftMargin string, so parsing the output returns
		// LeftMargin rather than TopLeftCorner.
		case HorizontalPositionAnchor.TopLeftCorner:
			return ResourceStrings.GetString(-1865003932);
		case HorizontalPositionAnchor.RightMargin:
			return ResourceStrings.GetString(-1865003949);
		case HorizontalPositionAnchor.InsideMargin:
			return ResourceStrings.GetString(-1865003967);
		case HorizontalPositionAnchor.OutsideMargin:
			return ResourceStrings.GetString(-1865003842);
		default:
			throw CreateNotSupportedException<HorizontalPositionAnchor>(value);
		}
	}

	/// <summary>
	/// Any unmatched input, null included, becomes Absolute. Absolute has no string of its own, and
	/// formatting it throws, so callers must handle absolute positions separately.
	/// </summary>
	public static HorizontalPositionType ParseHorizontalPositionType(string value)
	{
		if (value == ResourceStrings.GetString(-1865404513))
		{
			return HorizontalPositionType.Center;
		}
		if (value == ResourceStrings.GetString(-1865409240))
		{
			return HorizontalPositionType.Inside;
		}
		if (value == ResourceStrings.GetString(-1865406415))
		{
			return HorizontalPositionType.Left;
		}
		if (value == ResourceStrings.GetString(-1865409253))
		{
			return HorizontalPositionType.Outside;
		}
		if (value == ResourceStrings.GetString(-1865406365))
		{
			return HorizontalPositionType.Right;
		}
		return HorizontalPositionType.Absolute;
	}

	public static string FormatHorizontalPositionType(HorizontalPositionType value)
	{
		switch (value)
		{
		case HorizontalPositionType.Center:
			return ResourceStrings.GetString(-1865404513);
		case HorizontalPositionType.Inside:
			return ResourceStrings.GetString(-1865409240);
		case HorizontalPositionType.Left:
			return ResourceStrings.GetString(-1865406415);
		case HorizontalPositionType.Outside:
			return ResourceStrings.GetString(-1865409253);
		case HorizontalPositionType.Right:
			return ResourceStrings.GetString(-1865406365);
		default:
			throw CreateNotSupportedException<HorizontalPositionType>(value);
		}
	}

	/// <summary>
	/// Works like ParseHorizontalPositionAnchor: the length and then the first character select one
	/// candidate, and any miss throws.
	/// </summary>
	public static VerticalPositionAnchor ParseVerticalPositionAnchor(string value)
	{
		if (value != null)
		{
			switch (value.Length)
			{
			case 4:
				// Two four-character strings start with different letters, so the first character
				// picks which one to compare.
				switch (value[0])
				{
				case 'p':
					if (value == ResourceStrings.GetString(-1865398442))
					{
						return VerticalPositionAnchor.Page;
					}
					break;
				case 'l':
					if (value == ResourceStrings.GetString(-1865406322))
					{
						return VerticalPositionAnchor.Line;
					}
					break;
				}
				break;
			case 9:
				switch (value[0])
				{
				case 'p':
					if (value == ResourceStrings.GetString(-1865266258))
					{
						return VerticalPositionAnchor.Paragraph;
					}
					break;
				case 't':
					if (value == ResourceStrings.GetString(-1865003862))
					{
						return VerticalPositionAnchor.TopMargin;
					}
					break;
				}
				break;
			case 12:
				switch (value[0])
				{
				case 'b':
					if (value == ResourceStrings.GetString(-1865003878))
					{
						return VerticalPositionAnchor.BottomMargin;
					}
					break;
				case 'i':
					if (value == ResourceStrings.GetString(-1865003967))
					{
						return VerticalPositionAnchor.InsideMargin;
					}
					break;
				}
				break;
			case 6:
				if (value == ResourceStrings.GetString(-1865411092))
				{
					return VerticalPositionAnchor.Margin;
				}
				break;
			case 13:
				if (value == ResourceStrings.GetString(-1865003842))
				{
					return VerticalPositionAnchor.OutsideMargin;
				}
				break;
			}
		}
		throw CreateNotSupportedException<VerticalPositionAnchor>(value);
	}

	public static string FormatVerticalPositionAnchor(VerticalPositionAnchor value)
	{
		switch (value)
		{
		case VerticalPositionAnchor.Margin:
			return ResourceStrings.GetString(-1865411092);
		case VerticalPositionAnchor.Page:
			return ResourceStrings.GetString(-1865398442);
		case VerticalPositionAnchor.Paragraph:
			return ResourceStrings.GetString(-1865266258);
		case VerticalPositionAnchor.Line:
			return ResourceStrings.GetString(-1865406322);
		case VerticalPositionAnchor.TopMargin:
		// TopLeftCorner shares the TopMargin string, so a parsed round trip returns TopMargin.
		case VerticalPositionAnchor.TopLeftCorner:
			return ResourceStrings.GetString(-1865003862);
		case VerticalPositionAnchor.BottomMargin:
			return ResourceStrings.GetString(-1865003878);
		case VerticalPositionAnchor.InsideMargin:
			return ResourceStrings.GetString(-1865003967);
		case VerticalPositionAnchor.OutsideMargin:
			return ResourceStrings.GetString(-1865003842);
		default:
			throw CreateNotSupportedException<VerticalPositionAnchor>(value);
		}
	}

	/// <summary>
	/// Unmatched input falls back to Absolute, which FormatVerticalPositionType cannot write.
	/// </summary>
	public static VerticalPositionType ParseVerticalPositionType(string value)
	{
		if (value == ResourceStrings.GetString(-1865404617))
		{
			return VerticalPositionType.Bottom;
		}
		if (value == ResourceStrings.GetString(-1865404513))
		{
			return VerticalPositionType.Center;
		}
		if (value == ResourceStrings.GetString(-1865409240))
		{
			return VerticalPositionType.Inside;
		}
		if (value == ResourceStrings.GetString(-1865409253))
		{
			return VerticalPositionType.Outside;
		}
		if (value == ResourceStrings.GetString(-1865406271))
		{
			return VerticalPositionType.Top;
		}
		return VerticalPositionType.Absolute;
	}

	public static string FormatVerticalPositionType(VerticalPositionType value)
	{
		switch (value)
		{
		case VerticalPositionType.Bottom:
			return ResourceStrings.GetString(-1865404617);
		case VerticalPositionType.Center:
			return ResourceStrings.GetString(-1865404513);
		case VerticalPositionType.Inside:
			return ResourceStrings.GetString(-1865409240);
		case VerticalPositionType.Outside:
			return ResourceStrings.GetString(-1865409253);
		case VerticalPositionType.Top:
			return ResourceStrings.GetString(-1865406271);
		default:
			throw CreateNotSupportedException<VerticalPositionType>(value);
		}
	}

	/// <summary>
	/// Any unmatched string, null included, maps to Both.
	/// </summary>
	public static WrapTextType ParseWrapTextType(string value)
	{
		if (value == ResourceStrings.GetString(-1864960387))
		{
			return WrapTextType.Largest;
		}
		if (value == ResourceStrings.GetString(-1865406415))
		{
			return WrapTextType.Left;
		}
		if (value == ResourceStrings.GetString(-1865406365))
		{
			return WrapTextType.Right;
		}
		return WrapTextType.Both;
	}

	public static string FormatWrapTextType(WrapTextType value)
	{
		switch (value)
		{
		case WrapTextType.Largest:
			return ResourceStrings.GetString(-1864960387);
		case WrapTextType.Left:
			return ResourceStrings.GetString(-1865406415);
		case WrapTextType.Right:
			return ResourceStrings.GetString(-1865406365);
		default:
			// Both, and any other value not listed, is written with this one string. It is not
			// among the strings ParseWrapTextType checks, and it parses back to Both through the
			// fallback.
			return ResourceStrings.GetString(-1865003785);
		}
	}

	/// <summary>
	/// Unknown names map to Custom. A null value throws ArgumentNullException, because
	/// Dictionary.TryGetValue rejects null keys.
	/// </summary>
	public static ShapeType ParseShapeType(string value)
	{
		if (shapeTypesByName.TryGetValue(value, out var shapeType))
		{
			return shapeType;
		}
		return ShapeType.Custom;
	}

	public static string FormatShapeType(ShapeType value)
	{
		if (shapeTypeNames.TryGetValue(value, out var name))
		{
			return name;
		}
		// Only shape types with an entry in shapeTypeNames can be written; any other type throws.
		throw CreateNotSupportedException<ShapeType>(value);
	}

	public static TextDirection ParseTextDirection(string value)
	{
		// Three different strings are all read as Rotate90, but formatting writes only the first
		// of them.
		if (value == ResourceStrings.GetString(-1865260012) || value == ResourceStrings.GetString(-1865003801) || value == ResourceStrings.GetString(-1865003798))
		{
			return TextDirection.Rotate90;
		}
		if (value == ResourceStrings.GetString(-1865003834))
		{
			return TextDirection.Rotate270;
		}
		return TextDirection.Horizontal;
	}

	public static string FormatTextDirection(TextDirection value)
	{
		switch (value)
		{
		case TextDirection.Rotate90:
			return ResourceStrings.GetString(-1865260012);
		case TextDirection.Rotate270:
			return ResourceStrings.GetString(-1865003834);
		default:
			// Horizontal and any other value get this string. ParseTextDirection does not list it
			// and maps it back to Horizontal through its fallback.
			return ResourceStrings.GetString(-1865003832);
		}
	}

	/// <summary>
	/// Anything other than the two listed strings, null included, is read as Top.
	/// </summary>
	public static VerticalAlignment ParseVerticalAlignment(string value)
	{
		if (value == ResourceStrings.GetString(-1865222661))
		{
			return VerticalAlignment.Bottom;
		}
		if (value == ResourceStrings.GetString(-1865006275))
		{
			return VerticalAlignment.Center;
		}
		return VerticalAlignment.Top;
	}

	public static string FormatVerticalAlignment(VerticalAlignment value)
	{
		if (value != VerticalAlignment.Center)
		{
			if (value == VerticalAlignment.Bottom)
			{
				return ResourceStrings.GetString(-1865222661);
			}
		}
		else
		{
			return ResourceStrings.GetString(-1865006275);
		}
		// Reached for Top and any value that is neither Center nor Bottom.
		return ResourceStrings.GetString(-1865225611);
	}

	public static PenCompoundType ParsePenCompoundType(string value)
	{
		if (value == ResourceStrings.GetString(-1865006301))
		{
			return PenCompoundType.Double;
		}
		if (value == ResourceStrings.GetString(-1865412402))
		{
			return PenCompoundType.ThickThin;
		}
		if (value == ResourceStrings.GetString(-1865412386))
		{
			return PenCompoundType.ThinThick;
		}
		if (value == ResourceStrings.GetString(-1865006295))
		{
			return PenCompoundType.Triple;
		}
		// Unmatched input, null included, falls back to Simple, which is also written by the
		// default branch below.
		return PenCompoundType.Simple;
	}

	public static string FormatPenCompoundType(PenCompoundType value)
	{
		switch (value)
		{
		case PenCompoundType.Double:
			return ResourceStrings.GetString(-1865006301);
		case PenCompoundType.ThickThin:
			return ResourceStrings.GetString(-1865412402);
		case PenCompoundType.ThinThick:
			return ResourceStrings.GetString(-1865412386);
		case PenCompoundType.Triple:
			return ResourceStrings.GetString(-1865006295);
		default:
			return ResourceStrings.GetString(-1865006305);
		}
	}

	/// <summary>
	/// Reads the same three strings as ParseLineEndLength, but returns ArrowWidth members. Unknown
	/// input defaults to Medium, the same as an exact match on the middle string.
	/// </summary>
	public static ArrowWidth ParseArrowLength(string value)
	{
		if (value == ResourceStrings.GetString(-1865326215))
		{
			return ArrowWidth.Small;
		}
		if (value == ResourceStrings.GetString(-1865006331))
		{
			return ArrowWidth.Medium;
		}
		if (value == ResourceStrings.GetString(-1865319178))
		{
			return ArrowWidth.Large;
		}
		return ArrowWidth.Medium;
	}

	public static string FormatArrowLength(ArrowWidth value)
	{
		switch (value)
		{
		case ArrowWidth.Small:
			return ResourceStrings.GetString(-1865326215);
		case ArrowWidth.Medium:
			return ResourceStrings.GetString(-1865006331);
		case ArrowWidth.Large:
			return ResourceStrings.GetString(-1865319178);
		default:
			// The type argument is inferred from value, so the generic overload turns the enum
			// into its invariant string for the message.
			throw CreateNotSupportedException(value);
		}
	}

	/// <summary>
	/// Uses the same three strings and the same Medium fallback as ParseArrowLength, mapped to
	/// SizeCategory.
	/// </summary>
	public static SizeCategory ParseLineEndLength(string value)
	{
		if (value == ResourceStrings.GetString(-1865326215))
		{
			return SizeCategory.Small;
		}
		if (value == ResourceStrings.GetString(-1865006331))
		{
			return SizeCategory.Medium;
		}
		if (value == ResourceStrings.GetString(-1865319178))
		{
			return SizeCategory.Large;
		}
		return SizeCategory.Medium;
	}

	public static string FormatLineEndLength(SizeCategory value)
	{
		switch (value)
		{
		case SizeCategory.Small:
			return ResourceStrings.GetString(-1865326215);
		case SizeCategory.Medium:
			return ResourceStrings.GetString(-1865006331);
		case SizeCategory.Large:
			return ResourceStrings.GetString(-1865319178);
		default:
			throw CreateNotSupportedException(value);
		}
	}

	/// <summary>
	/// Unknown input, null included, returns None, which also has its own string in
	/// FormatLineEndShape.
	/// </summary>
	public static ArrowHead ParseLineEndShape(string value)
	{
		if (value == ResourceStrings.GetString(-1865006325))
		{
			return ArrowHead.Arrow;
		}
		if (value == ResourceStrings.GetString(-1865410569))
		{
			return ArrowHead.Diamond;
		}
		if (value == ResourceStrings.GetString(-1865412495))
		{
			return ArrowHead.Oval;
		}
		if (value == ResourceStrings.GetString(-1865006209))
		{
			return ArrowHead.Stealth;
		}
		if (value == ResourceStrings.GetString(-1865006239))
		{
			return ArrowHead.Triangle;
		}
		return ArrowHead.None;
	}

	public static string FormatLineEndShape(ArrowHead value)
	{
		switch (value)
		{
		case ArrowHead.Arrow:
			return ResourceStrings.GetString(-1865006325);
		case ArrowHead.Diamond:
			return ResourceStrings.GetString(-1865410569);
		case ArrowHead.Oval:
			return ResourceStrings.GetString(-1865412495);
		case ArrowHead.Stealth:
			return ResourceStrings.GetString(-1865006209);
		case ArrowHead.Triangle:
			return ResourceStrings.GetString(-1865006239);
		case ArrowHead.None:
			return ResourceStrings.GetString(-1865193199);
		default:
			throw CreateNotSupportedException(value);
		}
	}

	/// <summary>
	/// Accepts two forms. A trailing percent sign means whole percent, so "50%" gives 50 / 100 =
	/// 0.5. Otherwise the value is an integer in thousandths of a percent, so "50000" gives 50000 /
	/// 100000 = 0.5.
	/// </summary>
	public static double ParsePercentage(string value)
	{
		if (!string.IsNullOrEmpty(value) && value[value.Length - 1] == '%')
		{
			return XmlConvert.ToDouble(value.Substring(0, value.Length - 1)) / 100.0;
		}
		// XmlConvert.ToInt32 throws for null, an empty string, or a non-integer such as "0.5".
		return (double)XmlConvert.ToInt32(value) / 100000.0;
	}

	/// <summary>
	/// Always writes the integer form, so 0.5 becomes "50000" and 0.123456 becomes "12346" after
	/// rounding. The percent-sign form is never produced.
	/// </summary>
	public static string FormatPercentage(double value)
	{
		// In a checked context the double-to-int cast throws OverflowException when the result
		// falls outside the int range or is NaN. For example, 30000.0 × 100000 = 3e9 exceeds
		// int.MaxValue and throws.
		checked
		{
			return XmlConvert.ToString((int)Math.Round(value * 100000.0));
		}
	}

	/// <summary>
	/// Turns the value into an invariant-culture string, then passes it to the string overload
	/// together with T's type name.
	/// </summary>
	private static NotSupportedException CreateNotSupportedException<T>(T value)
	{
		return CreateNotSupportedException<T>(Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	private static NotSupportedException CreateNotSupportedException<T>(string value)
	{
		return CreateNotSupportedException(typeof(T).Name, value);
	}

	/// <summary>
	/// Every converter error in this class ends here, and DocumentEnumMapper builds the exception
	/// from the type name and the offending value.
	/// </summary>
	private static NotSupportedException CreateNotSupportedException(string typeName, string value)
	{
		return DocumentEnumMapper.CreateNotSupportedException(typeName, value);
	}
}

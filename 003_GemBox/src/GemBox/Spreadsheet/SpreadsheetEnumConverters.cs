/*
 * Static two-way translations between the numeric codes stored in records and the spreadsheet
 * enums, plus conversions between worksheet cell ranges and CellRangeBounds. Most pairs are exact
 * inverses over their accepted codes, but they treat unknown input differently. View type and pane
 * position fall back to a default, while the filter, grouping, icon and format-kind converters
 * throw. The icon pair also rewrites the id of the None style, so reading and then writing does
 * not always reproduce the original numbers.
 */
using System;

namespace GemBox.Spreadsheet;

internal sealed class SpreadsheetEnumConverters
{
	/// <summary>
	/// Codes other than 1 and 2 read as Normal, so an unknown code such as 7 is written back as 0
	/// by ToViewTypeCode.
	/// </summary>
	public static ViewType ToViewType(int code)
	{
		return code switch
		{
			1 => ViewType.PageBreakPreview, 
			2 => ViewType.PageLayout, 
			_ => ViewType.Normal, 
		};
	}

	/// <summary>
	/// Normal, and any value not listed, is written as 0.
	/// </summary>
	public static int ToViewTypeCode(ViewType viewType)
	{
		return viewType switch
		{
			ViewType.PageBreakPreview => 1, 
			ViewType.PageLayout => 2, 
			_ => 0, 
		};
	}

	/// <summary>
	/// Codes run in the reverse order of the names listed: 3 is TopLeft and 0 is BottomRight. An
	/// unrecognised code such as 9 becomes BottomRight and is written back as 0.
	/// </summary>
	public static PanePosition ToPanePosition(int code)
	{
		return code switch
		{
			3 => PanePosition.TopLeft, 
			2 => PanePosition.BottomLeft, 
			1 => PanePosition.TopRight, 
			_ => PanePosition.BottomRight, 
		};
	}

	/// <summary>
	/// BottomRight, together with any unlisted value, is written as 0.
	/// </summary>
	public static int ToPanePositionCode(PanePosition position)
	{
		return position switch
		{
			PanePosition.TopLeft => 3, 
			PanePosition.BottomLeft => 2, 
			PanePosition.TopRight => 1, 
			_ => 0, 
		};
	}

	/// <summary>
	/// Only ids 0, 7, 15, 23, 29, 36, 42 and 43 have their own format string. Every other id,
	/// including those between them, gets the same default label.
	/// </summary>
	public static string GetBuiltinFormatString(byte formatId)
	{
		string result;
		switch (formatId)
		{
		case 0:
			result = StringTable.GetLabel(-535718336);
			break;
		case 7:
			result = StringTable.GetLabel(-535718275);
			break;
		case 15:
			result = StringTable.GetLabel(-535718293);
			break;
		case 23:
			result = StringTable.GetLabel(-535717479);
			break;
		case 29:
			result = StringTable.GetLabel(-535717483);
			break;
		case 36:
			result = StringTable.GetLabel(-535717502);
			break;
		case 42:
			result = StringTable.GetLabel(-535717442);
			break;
		case 43:
			result = StringTable.GetLabel(-535160599);
			break;
		default:
			result = StringTable.GetLabel(-535157047);
			break;
		}
		return result;
	}

	/// <summary>
	/// Passes the first row, first column, last row and last column, in that order, to get a range
	/// addressed in absolute worksheet coordinates.
	/// </summary>
	public static CellRange GetWorksheetRange(ExcelWorksheet worksheet, CellRangeBounds bounds)
	{
		return worksheet.Cells.GetSubrangeAbsolute(bounds.GetFirstRowIndex(), bounds.GetFirstColumnIndex(), bounds.GetLastRowIndex(), bounds.GetLastColumnIndex());
	}

	/// <summary>
	/// Inverse of GetWorksheetRange: copies the four corner indexes into a new bounds object.
	/// </summary>
	public static CellRangeBounds ToRangeBounds(CellRange range)
	{
		CellRangeBounds bounds = new CellRangeBounds();
		bounds.SetFirstRowIndex(range.FirstRowIndex);
		bounds.SetFirstColumnIndex(range.FirstColumnIndex);
		bounds.SetLastRowIndex(range.LastRowIndex);
		bounds.SetLastColumnIndex(range.LastColumnIndex);
		return bounds;
	}

	/// <summary>
	/// Accepts only 0 to 5. Any other code throws NotSupportedException rather than falling back to
	/// a default.
	/// </summary>
	public static DateTimeGroupLevel ToDateTimeGroupLevel(uint code)
	{
		return code switch
		{
			0u => DateTimeGroupLevel.Year, 
			1u => DateTimeGroupLevel.Month, 
			2u => DateTimeGroupLevel.Day, 
			3u => DateTimeGroupLevel.Hour, 
			4u => DateTimeGroupLevel.Minute, 
			5u => DateTimeGroupLevel.Second, 
			_ => throw new NotSupportedException(), 
		};
	}

	/// <summary>
	/// Exact inverse of ToDateTimeGroupLevel; an enum value outside the six listed throws.
	/// </summary>
	public static uint ToDateTimeGroupLevelCode(DateTimeGroupLevel level)
	{
		return level switch
		{
			DateTimeGroupLevel.Year => 0u, 
			DateTimeGroupLevel.Month => 1u, 
			DateTimeGroupLevel.Day => 2u, 
			DateTimeGroupLevel.Hour => 3u, 
			DateTimeGroupLevel.Minute => 4u, 
			DateTimeGroupLevel.Second => 5u, 
			_ => throw new NotSupportedException(), 
		};
	}

	/// <summary>
	/// Accepts codes 1 to 6 only. Both 0 and anything above 6 throw NotSupportedException.
	/// </summary>
	public static FilterOperator ToFilterOperator(byte code)
	{
		FilterOperator result = code switch
		{
			1 => FilterOperator.LessThan, 
			2 => FilterOperator.Equal, 
			3 => FilterOperator.LessThanOrEqual, 
			4 => FilterOperator.GreaterThan, 
			5 => FilterOperator.NotEqual, 
			6 => FilterOperator.GreaterThanOrEqual, 
			_ => throw new NotSupportedException(), 
		};
		return result;
	}

	/// <summary>
	/// The switch yields an int that is narrowed to byte, and every result fits because all lie
	/// between 1 and 6.
	/// </summary>
	public static byte ToFilterOperatorCode(FilterOperator filterOperator)
	{
		return (byte)(filterOperator switch
		{
			FilterOperator.LessThan => 1, 
			FilterOperator.Equal => 2, 
			FilterOperator.LessThanOrEqual => 3, 
			FilterOperator.GreaterThan => 4, 
			FilterOperator.NotEqual => 5, 
			FilterOperator.GreaterThanOrEqual => 6, 
			_ => throw new NotSupportedException(), 
		});
	}

	/// <summary>
	/// Codes 3 to 7 have no mapping and throw, as do codes above 39. From 24 on the codes follow
	/// the name: QuarterN is 23 + N and MonthN is 27 + N, so Month5 is 32. The exception message
	/// appends the code, formatted with a label-supplied format string.
	/// </summary>
	public static DynamicFilterType ToDynamicFilterType(int code)
	{
		DynamicFilterType result = code switch
		{
			0 => DynamicFilterType.Null, 
			1 => DynamicFilterType.AboveAverage, 
			2 => DynamicFilterType.BelowAverage, 
			8 => DynamicFilterType.Tomorrow, 
			9 => DynamicFilterType.Today, 
			10 => DynamicFilterType.Yesterday, 
			11 => DynamicFilterType.NextWeek, 
			12 => DynamicFilterType.ThisWeek, 
			13 => DynamicFilterType.LastWeek, 
			14 => DynamicFilterType.NextMonth, 
			15 => DynamicFilterType.ThisMonth, 
			16 => DynamicFilterType.LastMonth, 
			17 => DynamicFilterType.NextQuarter, 
			18 => DynamicFilterType.ThisQuarter, 
			19 => DynamicFilterType.LastQuarter, 
			20 => DynamicFilterType.NextYear, 
			21 => DynamicFilterType.ThisYear, 
			22 => DynamicFilterType.LastYear, 
			23 => DynamicFilterType.YearToDate, 
			24 => DynamicFilterType.Quarter1, 
			25 => DynamicFilterType.Quarter2, 
			26 => DynamicFilterType.Quarter3, 
			27 => DynamicFilterType.Quarter4, 
			28 => DynamicFilterType.Month1, 
			29 => DynamicFilterType.Month2, 
			30 => DynamicFilterType.Month3, 
			31 => DynamicFilterType.Month4, 
			32 => DynamicFilterType.Month5, 
			33 => DynamicFilterType.Month6, 
			34 => DynamicFilterType.Month7, 
			35 => DynamicFilterType.Month8, 
			36 => DynamicFilterType.Month9, 
			37 => DynamicFilterType.Month10, 
			38 => DynamicFilterType.Month11, 
			39 => DynamicFilterType.Month12, 
			_ => throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535157049), StringTable.GetLabel(-535157006) + code.ToString(StringTable.GetLabel(-535573521))), 
		};
		return result;
	}

	/// <summary>
	/// Inverse of ToDynamicFilterType; an enum value outside the listed names throws with that
	/// value in the message.
	/// </summary>
	public static int ToDynamicFilterTypeCode(DynamicFilterType filterType)
	{
		return filterType switch
		{
			DynamicFilterType.Null => 0, 
			DynamicFilterType.AboveAverage => 1, 
			DynamicFilterType.BelowAverage => 2, 
			DynamicFilterType.Tomorrow => 8, 
			DynamicFilterType.Today => 9, 
			DynamicFilterType.Yesterday => 10, 
			DynamicFilterType.NextWeek => 11, 
			DynamicFilterType.ThisWeek => 12, 
			DynamicFilterType.LastWeek => 13, 
			DynamicFilterType.NextMonth => 14, 
			DynamicFilterType.ThisMonth => 15, 
			DynamicFilterType.LastMonth => 16, 
			DynamicFilterType.NextQuarter => 17, 
			DynamicFilterType.ThisQuarter => 18, 
			DynamicFilterType.LastQuarter => 19, 
			DynamicFilterType.NextYear => 20, 
			DynamicFilterType.ThisYear => 21, 
			DynamicFilterType.LastYear => 22, 
			DynamicFilterType.YearToDate => 23, 
			DynamicFilterType.Quarter1 => 24, 
			DynamicFilterType.Quarter2 => 25, 
			DynamicFilterType.Quarter3 => 26, 
			DynamicFilterType.Quarter4 => 27, 
			DynamicFilterType.Month1 => 28, 
			DynamicFilterType.Month2 => 29, 
			DynamicFilterType.Month3 => 30, 
			DynamicFilterType.Month4 => 31, 
			DynamicFilterType.Month5 => 32, 
			DynamicFilterType.Month6 => 33, 
			DynamicFilterType.Month7 => 34, 
			DynamicFilterType.Month8 => 35, 
			DynamicFilterType.Month9 => 36, 
			DynamicFilterType.Month10 => 37, 
			DynamicFilterType.Month11 => 38, 
			DynamicFilterType.Month12 => 39, 
			_ => throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535157236), StringTable.GetLabel(-535157241) + filterType), 
		};
	}

	/// <summary>
	/// A style code of uint.MaxValue maps to None, and the id is then forced to 0 whatever was
	/// stored. Any other unknown style code throws from ToSpreadsheetIconStyle before an icon is
	/// built.
	/// </summary>
	public static SpreadsheetIcon CreateSpreadsheetIcon(uint styleCode, int id)
	{
		SpreadsheetIconStyle iconStyle = ToSpreadsheetIconStyle(styleCode);
		if (iconStyle == SpreadsheetIconStyle.None)
		{
			id = 0;
		}
		return new SpreadsheetIcon(iconStyle, id);
	}

	/// <summary>
	/// Codes 0 to 16 are contiguous, and None uses uint.MaxValue, which has the same bits as -1 in
	/// a signed 32-bit value. A code such as 17 throws ArgumentOutOfRangeException.
	/// </summary>
	public static SpreadsheetIconStyle ToSpreadsheetIconStyle(uint code)
	{
		switch (code)
		{
		case 0u:
			return SpreadsheetIconStyle.ThreeArrows;
		case 1u:
			return SpreadsheetIconStyle.ThreeArrowsGray;
		case 2u:
			return SpreadsheetIconStyle.ThreeFlags;
		case 3u:
			return SpreadsheetIconStyle.ThreeTrafficLights;
		case 4u:
			return SpreadsheetIconStyle.ThreeTrafficLightsRimmed;
		case 5u:
			return SpreadsheetIconStyle.ThreeSigns;
		case 6u:
			return SpreadsheetIconStyle.ThreeSymbolsCircled;
		case 7u:
			return SpreadsheetIconStyle.ThreeSymbols;
		case 8u:
			return SpreadsheetIconStyle.FourArrows;
		case 9u:
			return SpreadsheetIconStyle.FourArrowsGray;
		case 10u:
			return SpreadsheetIconStyle.FourRedToBlack;
		case 11u:
			return SpreadsheetIconStyle.FourRatings;
		case 12u:
			return SpreadsheetIconStyle.FourTrafficLights;
		case 13u:
			return SpreadsheetIconStyle.FiveArrows;
		case 14u:
			return SpreadsheetIconStyle.FiveArrowsGray;
		case 15u:
			return SpreadsheetIconStyle.FiveRatings;
		case 16u:
			return SpreadsheetIconStyle.FiveQuarters;
		case uint.MaxValue:
			return SpreadsheetIconStyle.None;
		default:
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535157159), StringTable.GetLabel(-535157164) + code.ToString(StringTable.GetLabel(-535573521)));
		}
	}

	/// <summary>
	/// Reverses CreateSpreadsheetIcon, except that None is written with id -1. Reading
	/// (uint.MaxValue, 5) therefore gives (None, 0), and writing that icon gives (uint.MaxValue,
	/// -1).
	/// </summary>
	public static void SplitSpreadsheetIcon(SpreadsheetIcon icon, out uint styleCode, out int id)
	{
		styleCode = ToSpreadsheetIconStyleCode(icon.IconStyle);
		id = icon.Id;
		if (icon.IconStyle == SpreadsheetIconStyle.None)
		{
			id = -1;
		}
	}

	/// <summary>
	/// None maps to uint.MaxValue, and any enum value outside these cases throws.
	/// </summary>
	public static uint ToSpreadsheetIconStyleCode(SpreadsheetIconStyle iconStyle)
	{
		switch (iconStyle)
		{
		case SpreadsheetIconStyle.ThreeArrows:
			return 0u;
		case SpreadsheetIconStyle.ThreeArrowsGray:
			return 1u;
		case SpreadsheetIconStyle.ThreeFlags:
			return 2u;
		case SpreadsheetIconStyle.ThreeTrafficLights:
			return 3u;
		case SpreadsheetIconStyle.ThreeTrafficLightsRimmed:
			return 4u;
		case SpreadsheetIconStyle.ThreeSigns:
			return 5u;
		case SpreadsheetIconStyle.ThreeSymbolsCircled:
			return 6u;
		case SpreadsheetIconStyle.ThreeSymbols:
			return 7u;
		case SpreadsheetIconStyle.FourArrows:
			return 8u;
		case SpreadsheetIconStyle.FourArrowsGray:
			return 9u;
		case SpreadsheetIconStyle.FourRedToBlack:
			return 10u;
		case SpreadsheetIconStyle.FourRatings:
			return 11u;
		case SpreadsheetIconStyle.FourTrafficLights:
			return 12u;
		case SpreadsheetIconStyle.FiveArrows:
			return 13u;
		case SpreadsheetIconStyle.FiveArrowsGray:
			return 14u;
		case SpreadsheetIconStyle.FiveRatings:
			return 15u;
		case SpreadsheetIconStyle.FiveQuarters:
			return 16u;
		case SpreadsheetIconStyle.None:
			return uint.MaxValue;
		default:
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535157144), StringTable.GetLabel(-535157149) + iconStyle);
		}
	}

	/// <summary>
	/// Accepts 0 to 3 only. Any other code throws ArgumentOutOfRangeException with the formatted
	/// code in the message.
	/// </summary>
	public static ConditionalFormatKind ToConditionalFormatKind(int code)
	{
		return code switch
		{
			0 => ConditionalFormatKind.Values, 
			1 => ConditionalFormatKind.CellColor, 
			2 => ConditionalFormatKind.FontColor, 
			3 => ConditionalFormatKind.CellIcon, 
			_ => throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535156296), StringTable.GetLabel(-535156301) + code.ToString(StringTable.GetLabel(-535600606))), 
		};
	}

	/// <summary>
	/// Inverse of ToConditionalFormatKind; an unlisted kind throws with its value in the message.
	/// </summary>
	public static int ToConditionalFormatKindCode(ConditionalFormatKind kind)
	{
		return kind switch
		{
			ConditionalFormatKind.Values => 0, 
			ConditionalFormatKind.CellColor => 1, 
			ConditionalFormatKind.FontColor => 2, 
			ConditionalFormatKind.CellIcon => 3, 
			_ => throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535156266), StringTable.GetLabel(-535156287) + kind), 
		};
	}
}

/*
 * Reads a worksheet's autoFilter and sortState XML into AutoFilter and SortState objects.
 * ReadAutoFilter resolves the "ref" range, falling back to an optional default range. It then
 * walks the child elements. Each filterColumn is dispatched by its child element name to a reader
 * that fills the object returned by the column's matching Set...Filter call. A nested sortState is
 * read through ReadSortState and kept only when its range matches the filter's own sort range.
 * Color filters and sort levels look up differential formats in the supplied InputStyleSheet by
 * dxfId. Unknown element names are ignored, while an unrecognized date grouping or dynamic filter
 * type throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Styles;

namespace GemBox.Spreadsheet.OpenXml
{
	internal static class AutoFilterReadUtility
	{
		/// <summary>
		/// colId picks the column by index in filter.Columns. When the attributes are absent,
		/// hiddenButton defaults to false and showButton to true, matching what the writer omits.
		/// Each recognized child calls the column's matching Set...Filter and fills the returned
		/// object, and extLst is kept as raw XML.
		/// </summary>
		private static void ReadFilterColumn(XElement filterColumn, AutoFilter filter, InputStyleSheet styleSheet)
		{
			FilterColumn filterColumn2 = filter.Columns[filterColumn.AttributeAsInt("colId")];
			filterColumn2.HiddenAutoButton = filterColumn.AttributeAsBoolean("hiddenButton", defaultValue: false);
			filterColumn2.ShowButton = filterColumn.AttributeAsBoolean("showButton", defaultValue: true);
			foreach (XElement element in filterColumn.Elements)
			{
				switch (element.Name)
				{
				case "filters":
					ReadValuesFilter(element, filterColumn2.SetValuesFilter());
					break;
				case "top10":
					ReadTop10Filter(element, filterColumn2.SetTop10Filter());
					break;
				case "customFilters":
					// The workbook's 1904 date-system flag is reached through the column's parent
					// chain, so that date strings in custom filter values become serial numbers on
					// the workbook's own epoch.
					ReadCustomFilter(element, filterColumn2.SetCustomFilter(), filterColumn2.Parent.Filter.Range.Parent.Parent.Use1904DateSystem);
					break;
				case "dynamicFilter":
					ReadDynamicFilter(element, filterColumn2.SetDynamicFilter());
					break;
				case "colorFilter":
					ReadColorFilter(element, filterColumn2.SetColorFilter(), styleSheet);
					break;
				case "iconFilter":
					ReadIconFilter(element, filterColumn2.SetIconFilter());
					break;
				case "extLst":
					filterColumn2.ExtLst = element.Xml;
					break;
				}
			}
		}

		/// <summary>
		/// A blank="1" attribute is stored as a null entry added before any listed value. After it,
		/// filter elements add decoded strings and dateGroupItem elements add DateTimeGroup
		/// objects, in document order.
		/// </summary>
		private static void ReadValuesFilter(XElement filters, ValuesFilter valuesFilter)
		{
			IList values = valuesFilter.Values;
			if (filters.AttributeAsBoolean("blank", defaultValue: false))
			{
				values.Add(null);
			}
			valuesFilter.CalendarType = filters["calendarType"];
			foreach (XElement element in filters.Elements)
			{
				switch (element.Name)
				{
				case "filter":
					values.Add(XlsxStringConvert.Decode(element["val"]));
					break;
				case "dateGroupItem":
					values.Add(ReadDateTimeGroup(element));
					break;
				}
			}
		}

		private static void ReadTop10Filter(XElement top10, Top10Filter top10Filter)
		{
			// top defaults to true and percent to false, the same defaults the writer relies on
			// when it omits them.
			top10Filter.Top = top10.AttributeAsBoolean("top", defaultValue: true);
			top10Filter.Percent = top10.AttributeAsBoolean("percent", defaultValue: false);
			top10Filter.Value = top10.AttributeAsDouble("val");
		}

		/// <summary>
		/// Only the first two customFilter elements are used, and a third one ends the method
		/// early. And is assigned only when a second condition is present, so a single-condition
		/// filter leaves it unset, which is how the writer tells one condition from two.
		/// </summary>
		private static void ReadCustomFilter(XElement customFilters, CustomFilter customFilter, bool use1904DateSystem)
		{
			bool andValue = customFilters.AttributeAsBoolean("and", defaultValue: false);
			int num = 0;
			foreach (XElement element in customFilters.Elements)
			{
				if (element.Name != "customFilter")
				{
					continue;
				}
				// num counts only customFilter children, because other element names skip the loop
				// body before the increment.
				switch (num)
				{
				case 0:
				{
					customFilter.Operator = ConvertToFilterOperator(element["operator"]);
					string value2 = XlsxStringConvert.Decode(element["val"]);
					// Equal keeps the decoded text as a string, while other operators get a typed
					// value. For example, greaterThan with val "10" stores the double 10.0, but an
					// Equal condition with "10" keeps the string "10".
					customFilter.Value = customFilter.Operator == FilterOperator.Equal ? value2 : ConvertToFilterValue(value2, use1904DateSystem);
					break;
				}
				case 1:
				{
					customFilter.And = andValue;
					customFilter.Operator2 = ConvertToFilterOperator(element["operator"]);
					string value = XlsxStringConvert.Decode(element["val"]);
					customFilter.Value2 = customFilter.Operator2 == FilterOperator.Equal ? value : ConvertToFilterValue(value, use1904DateSystem);
					break;
				}
				default:
					return;
				}
				num++;
			}
		}

		private static void ReadDynamicFilter(XElement dynamicFilterItem, DynamicFilter dynamicFilter)
		{
			dynamicFilter.DynamicFilterType = ConvertToDynamicFilterType(dynamicFilterItem["type"]);
		}

		private static void ReadColorFilter(XElement colorFilterItem, ColorFilter colorFilter, InputStyleSheet styleSheet)
		{
			// cellColor defaults to true, so Font becomes true only when cellColor is explicitly
			// "0". A dxfId of -1 means absent and leaves CellFormat untouched.
			colorFilter.Font = !colorFilterItem.AttributeAsBoolean("cellColor", defaultValue: true);
			int num = colorFilterItem.AttributeAsInt("dxfId", -1);
			if (num >= 0)
			{
				colorFilter.CellFormat = styleSheet.GetDifferentialFormat(num);
			}
		}

		private static void ReadIconFilter(XElement iconFilterItem, IconFilter iconFilter)
		{
			// An icon is assigned only when iconId is present. Unlike ReadSortLevel, no default
			// icon set is substituted when iconSet is missing.
			int num = iconFilterItem.AttributeAsInt("iconId", -1);
			if (num >= 0)
			{
				iconFilter.Icon = new SpreadsheetIcon(ConditionalFormattingReader.ToIconStyle(iconFilterItem["iconSet"]), num);
			}
		}

		/// <summary>
		/// The order of tests matters. Exact, case-sensitive "TRUE"/"FALSE" come first, then an
		/// invariant-culture double, then an invariant-culture date turned into a serial number,
		/// and otherwise the string is returned unchanged. Because numbers are tried before dates,
		/// "2020" becomes the double 2020.0 and not a date, and "1e3" becomes 1000.0.
		/// </summary>
		private static object ConvertToFilterValue(string value, bool use1904DateSystem)
		{
			if (value == "TRUE")
			{
				return true;
			}
			if (value == "FALSE")
			{
				return false;
			}
			double result;
			if (double.TryParse(value, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			DateTime result2;
			if (DateTime.TryParse(value, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None, out result2))
			{
				return Utilities.GetEncodedDateTime(result2, use1904DateSystem);
			}
			return value;
		}

		/// <summary>
		/// Only the components up to the grouping level are read, and missing finer ones default to
		/// month 1, day 1 and hour, minute and second 0. For example, grouping "day" with a year
		/// and month but no day attribute yields a group on day 1 of that month. The writer omits
		/// exactly these default values.
		/// </summary>
		private static DateTimeGroup ReadDateTimeGroup(XElement dateGroupItem)
		{
			int year = dateGroupItem.AttributeAsInt("year");
			switch (ConvertToDateTimeGroupLevel(dateGroupItem["dateTimeGrouping"]))
			{
			case DateTimeGroupLevel.Year:
				return new DateTimeGroup(year);
			case DateTimeGroupLevel.Month:
				return new DateTimeGroup(year, dateGroupItem.AttributeAsInt("month", 1));
			case DateTimeGroupLevel.Day:
				return new DateTimeGroup(year, dateGroupItem.AttributeAsInt("month", 1), dateGroupItem.AttributeAsInt("day", 1));
			case DateTimeGroupLevel.Hour:
				return new DateTimeGroup(year, dateGroupItem.AttributeAsInt("month", 1), dateGroupItem.AttributeAsInt("day", 1), dateGroupItem.AttributeAsInt("hour", 0));
			case DateTimeGroupLevel.Minute:
				return new DateTimeGroup(year, dateGroupItem.AttributeAsInt("month", 1), dateGroupItem.AttributeAsInt("day", 1), dateGroupItem.AttributeAsInt("hour", 0), dateGroupItem.AttributeAsInt("minute", 0));
			case DateTimeGroupLevel.Second:
				return new DateTimeGroup(year, dateGroupItem.AttributeAsInt("month", 1), dateGroupItem.AttributeAsInt("day", 1), dateGroupItem.AttributeAsInt("hour", 0), dateGroupItem.AttributeAsInt("minute", 0), dateGroupItem.AttributeAsInt("second", 0));
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and a missing or unknown grouping throws instead
		/// of guessing a level.
		/// </summary>
		private static DateTimeGroupLevel ConvertToDateTimeGroupLevel(string value)
		{
			if (value == "year")
			{
				return DateTimeGroupLevel.Year;
			}
			if (value == "month")
			{
				return DateTimeGroupLevel.Month;
			}
			if (value == "day")
			{
				return DateTimeGroupLevel.Day;
			}
			if (value == "hour")
			{
				return DateTimeGroupLevel.Hour;
			}
			if (value == "minute")
			{
				return DateTimeGroupLevel.Minute;
			}
			if (value == "second")
			{
				return DateTimeGroupLevel.Second;
			}
			throw new NotSupportedException("Date-time group level not supported or not specified.");
		}

		/// <summary>
		/// Anything unrecognized, including an absent operator attribute or "equal", maps to Equal.
		/// This is required because the writer omits the operator for Equal.
		/// </summary>
		private static FilterOperator ConvertToFilterOperator(string value)
		{
			if (value == "greaterThan")
			{
				return FilterOperator.GreaterThan;
			}
			if (value == "greaterThanOrEqual")
			{
				return FilterOperator.GreaterThanOrEqual;
			}
			if (value == "lessThan")
			{
				return FilterOperator.LessThan;
			}
			if (value == "lessThanOrEqual")
			{
				return FilterOperator.LessThanOrEqual;
			}
			if (value == "notEqual")
			{
				return FilterOperator.NotEqual;
			}
			return FilterOperator.Equal;
		}

		/// <summary>
		/// Unlike the operator conversion, there is no fallback here, so a missing or unknown type
		/// throws NotSupportedException.
		/// </summary>
		private static DynamicFilterType ConvertToDynamicFilterType(string value)
		{
			if (value == "aboveAverage")
			{
				return DynamicFilterType.AboveAverage;
			}
			if (value == "belowAverage")
			{
				return DynamicFilterType.BelowAverage;
			}
			if (value == "lastMonth")
			{
				return DynamicFilterType.LastMonth;
			}
			if (value == "lastQuarter")
			{
				return DynamicFilterType.LastQuarter;
			}
			if (value == "lastWeek")
			{
				return DynamicFilterType.LastWeek;
			}
			if (value == "lastYear")
			{
				return DynamicFilterType.LastYear;
			}
			if (value == "M1")
			{
				return DynamicFilterType.Month1;
			}
			if (value == "M2")
			{
				return DynamicFilterType.Month2;
			}
			if (value == "M3")
			{
				return DynamicFilterType.Month3;
			}
			if (value == "M4")
			{
				return DynamicFilterType.Month4;
			}
			if (value == "M5")
			{
				return DynamicFilterType.Month5;
			}
			if (value == "M6")
			{
				return DynamicFilterType.Month6;
			}
			if (value == "M7")
			{
				return DynamicFilterType.Month7;
			}
			if (value == "M8")
			{
				return DynamicFilterType.Month8;
			}
			if (value == "M9")
			{
				return DynamicFilterType.Month9;
			}
			if (value == "M10")
			{
				return DynamicFilterType.Month10;
			}
			if (value == "M11")
			{
				return DynamicFilterType.Month11;
			}
			if (value == "M12")
			{
				return DynamicFilterType.Month12;
			}
			if (value == "nextMonth")
			{
				return DynamicFilterType.NextMonth;
			}
			if (value == "nextQuarter")
			{
				return DynamicFilterType.NextQuarter;
			}
			if (value == "nextWeek")
			{
				return DynamicFilterType.NextWeek;
			}
			if (value == "nextYear")
			{
				return DynamicFilterType.NextYear;
			}
			if (value == "null")
			{
				return DynamicFilterType.Null;
			}
			if (value == "Q1")
			{
				return DynamicFilterType.Quarter1;
			}
			if (value == "Q2")
			{
				return DynamicFilterType.Quarter2;
			}
			if (value == "Q3")
			{
				return DynamicFilterType.Quarter3;
			}
			if (value == "Q4")
			{
				return DynamicFilterType.Quarter4;
			}
			if (value == "thisMonth")
			{
				return DynamicFilterType.ThisMonth;
			}
			if (value == "thisQuarter")
			{
				return DynamicFilterType.ThisQuarter;
			}
			if (value == "thisWeek")
			{
				return DynamicFilterType.ThisWeek;
			}
			if (value == "thisYear")
			{
				return DynamicFilterType.ThisYear;
			}
			if (value == "today")
			{
				return DynamicFilterType.Today;
			}
			if (value == "tomorrow")
			{
				return DynamicFilterType.Tomorrow;
			}
			if (value == "yearToDate")
			{
				return DynamicFilterType.YearToDate;
			}
			if (value == "yesterday")
			{
				return DynamicFilterType.Yesterday;
			}
			throw new NotSupportedException("Dynamic filter type not supported or not specified.");
		}

		private static void ReadSortLevel(XElement sortCondition, SortState sort, InputStyleSheet styleSheet)
		{
			// The condition's ref is resolved on the sort range's worksheet, and a ref that cannot
			// be resolved silently drops this level.
			AbstractRange range = sort.Range.Parent.GetRange(sortCondition["ref"]);
			if (range == null)
			{
				return;
			}
			CellRange cellRange = range.ToRange();
			// The level index is the offset of the condition's first row (row-wise sort) or first
			// column from the start of the sort range. For example, with a top-to-bottom sort on
			// B2:D10 and a condition ref of C2:C10, the index is 1.
			int columnRowIndex = (sort.LeftToRight ? (cellRange.FirstRowIndex - sort.Range.FirstRowIndex) : (cellRange.FirstColumnIndex - sort.Range.FirstColumnIndex));
			SortLevel sortLevel = sort.Levels.Add(columnRowIndex, ToSortOn(sortCondition["sortBy"]));
			sortLevel.Descending = sortCondition.AttributeAsBoolean("descending", defaultValue: false);
			// An absent or empty customList passes null to SetCustomList.
			sortLevel.SetCustomList(ReadSortCustomList(XlsxStringConvert.Decode(sortCondition["customList"])));
			int num = sortCondition.AttributeAsInt("dxfId", -1);
			if (num >= 0)
			{
				sortLevel.CellFormat = styleSheet.GetDifferentialFormat(num);
			}
			int num2 = sortCondition.AttributeAsInt("iconId", -1);
			if (num2 >= 0)
			{
				// When iconId is given without iconSet, the "3Arrows" set is assumed.
				sortLevel.Icon = new SpreadsheetIcon(ConditionalFormattingReader.ToIconStyle(sortCondition["iconSet"] ?? "3Arrows"), num2);
			}
		}

		/// <summary>
		/// The list is split on commas with empty entries removed, so "Low,,High" gives two items.
		/// </summary>
		private static IEnumerable<string> ReadSortCustomList(string customList)
		{
			if (!string.IsNullOrEmpty(customList))
			{
				return customList.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			}
			return null;
		}

		/// <summary>
		/// A missing or unknown sortBy falls back to sorting on values, which is also the case the
		/// writer omits.
		/// </summary>
		private static SortOn ToSortOn(string value)
		{
			if (value == "cellColor")
			{
				return SortOn.CellColor;
			}
			if (value == "fontColor")
			{
				return SortOn.FontColor;
			}
			if (value == "icon")
			{
				return SortOn.CellIcon;
			}
			return SortOn.Values;
		}

		/// <summary>
		/// Returns null only when ref does not resolve and no default range is supplied. isApplied
		/// comes from the caller, not from this element.
		/// </summary>
		public static AutoFilter ReadAutoFilter(XElement autoFilter, ExcelWorksheet worksheet, bool isApplied, InputStyleSheet styleSheet, CellRange defaultRange = null)
		{
			AbstractRange range = worksheet.GetRange(autoFilter["ref"]);
			if (range == null)
			{
				if (defaultRange == null)
				{
					return null;
				}
				range = defaultRange;
			}
			AutoFilter retVal = new AutoFilter(range.ToRange())
			{
				IsApplied = isApplied
			};
			foreach (XElement element in autoFilter.Elements)
			{
				switch (element.Name)
				{
				case "filterColumn":
					ReadFilterColumn(element, retVal, styleSheet);
					break;
				case "sortState":
				{
					// Left-to-right sorting is not allowed for a sort nested in an autofilter. A
					// nested sort whose range differs from the filter's existing sort range is
					// discarded.
					SortState sortState = ReadSortState(element, worksheet, allowLeftToRight: false, styleSheet);
					if (sortState != null && sortState.Range.Equals(retVal.Sort.Range))
					{
						retVal.Sort = sortState;
					}
					break;
				}
				case "extLst":
					retVal.ExtLst = element.Xml;
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns null when ref does not resolve. columnSort maps to LeftToRight, sortMethod is
		/// stored as raw text, and sort levels are added in document order.
		/// </summary>
		public static SortState ReadSortState(XElement sortState, ExcelWorksheet worksheet, bool allowLeftToRight, InputStyleSheet styleSheet)
		{
			AbstractRange range = worksheet.GetRange(sortState["ref"]);
			if (range == null)
			{
				return null;
			}
			SortState retVal = new SortState(range.ToRange(), allowLeftToRight)
			{
				LeftToRight = sortState.AttributeAsBoolean("columnSort", defaultValue: false),
				CaseSensitive = sortState.AttributeAsBoolean("caseSensitive", defaultValue: false),
				SortMethod = sortState["sortMethod"]
			};
			foreach (XElement element in sortState.Elements)
			{
				switch (element.Name)
				{
				case "sortCondition":
					ReadSortLevel(element, retVal, styleSheet);
					break;
				case "extLst":
					retVal.ExtLst = element.Xml;
					break;
				}
			}
			return retVal;
		}
	}
}

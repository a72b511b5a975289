/*
 * Reads auto-filter and sort-state XML elements into GemBox AutoFilter and SortState objects.
 * ReadAutoFilter and ReadSortState are the entry points. Each resolves the element's range against
 * the worksheet, builds the object, then walks the child elements by local name and hands each one
 * to a reader that fills a filter column or a sort level. Children whose names match no branch are
 * passed over, and extension children are stored as raw text. Style and icon indexes are turned
 * into cell formats through the CellFormatTable passed down each call.
 */
using System;
using System.Collections;
using System.Globalization;
using GemBox.Spreadsheet;

internal static class FilterExporter
{
	/// <summary>
	/// Picks the target column by an integer attribute used as an index into autoFilter.Columns,
	/// then sets the hidden-button flag (default false) and show-button flag (default true). Each
	/// recognised child calls the matching Set*Filter on the column and fills the object it
	/// returns.
	/// </summary>
	private static void ReadFilterColumn(XElementHandle element, AutoFilter autoFilter, CellFormatTable styleIndexes)
	{
		FilterColumn val = autoFilter.Columns[element.ReadInt32(StringTable.GetLabel(-535091048))];
		val.HiddenAutoButton = element.ReadBoolean(StringTable.GetLabel(-535091052), false);
		val.ShowButton = element.ReadBoolean(StringTable.GetLabel(-535091065), true);
		foreach (XElementHandle filterElement in element.TakeNodes())
		{
			string name = filterElement.GetLocalName();
			if (name == StringTable.GetLabel(-535091032))
			{
				ReadValuesFilter(filterElement, val.SetValuesFilter());
			}
			else if (name == StringTable.GetLabel(-535091034))
			{
				ReadTop10Filter(filterElement, val.SetTop10Filter());
			}
			else if (name == StringTable.GetLabel(-535090990))
			{
				// Custom filters need the workbook's 1904 date flag, reached from the column's
				// owner through its sort range and two Parent steps.
				ReadCustomFilter(filterElement, val.SetCustomFilter(), val.GetOwner().GetSortState().Range.Parent.Parent.Use1904DateSystem);
			}
			else if (name == StringTable.GetLabel(-535091002))
			{
				ReadDynamicFilter(filterElement, val.SetDynamicFilter());
			}
			else if (name == StringTable.GetLabel(-535090966))
			{
				ReadColorFilter(filterElement, val.SetColorFilter(), styleIndexes);
			}
			else if (name == StringTable.GetLabel(-535091172))
			{
				ReadIconFilter(filterElement, val.SetIconFilter());
			}
			else if (name == StringTable.GetLabel(-535091187))
			{
				// The extension child is not parsed; its text is kept so it can be carried through
				// as is.
				val.SetExtensionXml(filterElement.TakeText());
			}
		}
	}

	/// <summary>
	/// When the boolean attribute (default false) is set, a null entry is added first as the blank
	/// marker. Then each child adds, in document order, either an unescaped string or a
	/// DateTimeGroup. Plain values stay strings and are never parsed to numbers here.
	/// </summary>
	private static void ReadValuesFilter(XElementHandle element, ValuesFilter valuesFilter)
	{
		IList values = valuesFilter.Values;
		if (element.ReadBoolean(StringTable.GetLabel(-535718975), false))
		{
			values.Add((object)null);
		}
		valuesFilter.CalendarType = element[StringTable.GetLabel(-535091142)];
		foreach (XElementHandle filterElement in element.TakeNodes())
		{
			string name = filterElement.GetLocalName();
			if (name == StringTable.GetLabel(-535794989))
			{
				values.Add((object)UnicodeEscaper.UnescapeUnicode(filterElement[StringTable.GetLabel(-535384733)]));
			}
			else if (name == StringTable.GetLabel(-535091155))
			{
				values.Add((object)ReadDateTimeGroup(filterElement));
			}
		}
	}

	/// <summary>
	/// Top defaults to true and Percent to false when absent. Value is read with no default, so the
	/// double attribute is required.
	/// </summary>
	private static void ReadTop10Filter(XElementHandle element, Top10Filter top10Filter)
	{
		top10Filter.Top = element.ReadBoolean(StringTable.GetLabel(-535371736), true);
		top10Filter.Percent = element.ReadBoolean(StringTable.GetLabel(-535601105), false);
		top10Filter.Value = element.ReadDouble(StringTable.GetLabel(-535384733));
	}

	/// <summary>
	/// Only children whose local name matches the condition label are counted. The first one sets
	/// Operator and Value. The second sets And, Operator2 and Value2. A third or later one only
	/// advances the counter. So the And flag takes effect only when a second condition exists.
	/// </summary>
	private static void ReadCustomFilter(XElementHandle element, CustomFilter customFilter, bool use1904DateSystem)
	{
		bool flag = element.ReadBoolean(StringTable.GetLabel(-535373657), false);
		int num = 0;
		foreach (XElementHandle filterElement in element.TakeNodes())
		{
			if (filterElement.GetLocalName() == StringTable.GetLabel(-535091119))
			{
				switch (num)
				{
				case 0:
				{
					customFilter.Operator = ParseFilterOperator(filterElement[StringTable.GetLabel(-535799110)]);
					string text2 = UnicodeEscaper.UnescapeUnicode(filterElement[StringTable.GetLabel(-535384733)]);
					// Equal keeps the raw text, while other operators go through ParseFilterValue.
					// For example, GreaterThan with "5" stores the double 5.0, but Equal with "5"
					// stores the string "5".
					customFilter.Value = ((customFilter.Operator == GemBox.Spreadsheet.FilterOperator.Equal) ? text2 : ParseFilterValue(text2, use1904DateSystem));
					break;
				}
				case 1:
				{
					customFilter.And = flag;
					customFilter.Operator2 = ParseFilterOperator(filterElement[StringTable.GetLabel(-535799110)]);
					string text = UnicodeEscaper.UnescapeUnicode(filterElement[StringTable.GetLabel(-535384733)]);
					customFilter.Value2 = ((customFilter.Operator2 == GemBox.Spreadsheet.FilterOperator.Equal) ? text : ParseFilterValue(text, use1904DateSystem));
					break;
				}
				}
				num++;
			}
		}
	}

	private static void ReadDynamicFilter(XElementHandle element, DynamicFilter dynamicFilter)
	{
		// ParseDynamicFilterType throws when the type attribute is missing or unknown, so a bad
		// dynamic filter stops the read.
		dynamicFilter.DynamicFilterType = ParseDynamicFilterType(element[StringTable.GetLabel(-535819296)]);
	}

	private static void ReadColorFilter(XElementHandle element, ColorFilter colorFilter, CellFormatTable styleIndexes)
	{
		// The attribute defaults to true, so when it is absent the filter is not negated.
		colorFilter.SetNegated(!element.ReadBoolean(StringTable.GetLabel(-535091132), true));
		// -1 marks an absent format index; the source is then left unset instead of looked up.
		int num = element.ReadInt32(StringTable.GetLabel(-535091084), -1);
		if (num >= 0)
		{
			colorFilter.SetSource(styleIndexes.GetCellFormat(num));
		}
	}

	private static void ReadIconFilter(XElementHandle element, IconFilter iconFilter)
	{
		// With no icon id (-1), no icon is set. Otherwise the style comes from a separate
		// attribute via ConditionalFormatReader.ParseIconStyle.
		int num = element.ReadInt32(StringTable.GetLabel(-535091104), -1);
		if (num >= 0)
		{
			iconFilter.SetIcon(new GemBox.Spreadsheet.SpreadsheetIcon(ConditionalFormatReader.ParseIconStyle(element[StringTable.GetLabel(-535090275)]), num));
		}
	}

	/// <summary>
	/// Tries the conversions in a fixed order: the two boolean labels, then an invariant-culture
	/// double, then an invariant-culture DateTime encoded as a serial value using the 1904 flag,
	/// and finally the text itself. Because numbers are tried first, "3.5" becomes the double 3.5
	/// and never reaches date parsing. Text that fits none of these comes back unchanged as a
	/// string.
	/// </summary>
	private static object ParseFilterValue(string dateStr, bool use1904DateSystem)
	{
		if (dateStr == StringTable.GetLabel(-535675958))
		{
			return (object)true;
		}
		if (dateStr == StringTable.GetLabel(-535726731))
		{
			return (object)false;
		}
		if (double.TryParse(dateStr, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture, out var result))
		{
			return result;
		}
		if (System.DateTime.TryParse(dateStr, (IFormatProvider)CultureInfo.InvariantCulture, DateTimeStyles.None, out var result2))
		{
			return (object)GemBox.Spreadsheet.Utilities.GetEncodedDateTime(result2, use1904DateSystem);
		}
		return (object)dateStr;
	}

	private static DateTimeGroup ReadDateTimeGroup(XElementHandle element)
	{
		// The year attribute is read with no default, so it is required at every grouping level.
		int val = element.ReadInt32(StringTable.GetLabel(-535816949));
		// Each finer level reads one more component. Month and day default to 1, and hour, minute
		// and second default to 0. For example, a Day group with only year and month present gets
		// day 1.
		switch (ParseDateTimeGroupLevel(element[StringTable.GetLabel(-535090293)]))
		{
		case GemBox.Spreadsheet.DateTimeGroupLevel.Year:
			return new DateTimeGroup(val);
		case GemBox.Spreadsheet.DateTimeGroupLevel.Month:
			return new DateTimeGroup(val, element.ReadInt32(StringTable.GetLabel(-535816954), 1));
		case GemBox.Spreadsheet.DateTimeGroupLevel.Day:
			return new DateTimeGroup(val, element.ReadInt32(StringTable.GetLabel(-535816954), 1), element.ReadInt32(StringTable.GetLabel(-535816910), 1));
		case GemBox.Spreadsheet.DateTimeGroupLevel.Hour:
			return new DateTimeGroup(val, element.ReadInt32(StringTable.GetLabel(-535816954), 1), element.ReadInt32(StringTable.GetLabel(-535816910), 1), element.ReadInt32(StringTable.GetLabel(-535816832), 0));
		case GemBox.Spreadsheet.DateTimeGroupLevel.Minute:
			return new DateTimeGroup(val, element.ReadInt32(StringTable.GetLabel(-535816954), 1), element.ReadInt32(StringTable.GetLabel(-535816910), 1), element.ReadInt32(StringTable.GetLabel(-535816832), 0), element.ReadInt32(StringTable.GetLabel(-535816773), 0));
		case GemBox.Spreadsheet.DateTimeGroupLevel.Second:
			return new DateTimeGroup(val, element.ReadInt32(StringTable.GetLabel(-535816954), 1), element.ReadInt32(StringTable.GetLabel(-535816910), 1), element.ReadInt32(StringTable.GetLabel(-535816832), 0), element.ReadInt32(StringTable.GetLabel(-535816773), 0), element.ReadInt32(StringTable.GetLabel(-535816792), 0));
		default:
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Maps the grouping token to a level. A null or unrecognised token throws
	/// NotSupportedException rather than falling back to a level.
	/// </summary>
	private static GemBox.Spreadsheet.DateTimeGroupLevel ParseDateTimeGroupLevel(string timeGroupingStr)
	{
		if (timeGroupingStr == StringTable.GetLabel(-535816949))
		{
			return GemBox.Spreadsheet.DateTimeGroupLevel.Year;
		}
		if (timeGroupingStr == StringTable.GetLabel(-535816954))
		{
			return GemBox.Spreadsheet.DateTimeGroupLevel.Month;
		}
		if (timeGroupingStr == StringTable.GetLabel(-535816910))
		{
			return GemBox.Spreadsheet.DateTimeGroupLevel.Day;
		}
		if (timeGroupingStr == StringTable.GetLabel(-535816832))
		{
			return GemBox.Spreadsheet.DateTimeGroupLevel.Hour;
		}
		if (timeGroupingStr == StringTable.GetLabel(-535816773))
		{
			return GemBox.Spreadsheet.DateTimeGroupLevel.Minute;
		}
		if (timeGroupingStr == StringTable.GetLabel(-535816792))
		{
			return GemBox.Spreadsheet.DateTimeGroupLevel.Second;
		}
		throw new System.NotSupportedException(StringTable.GetLabel(-535090254));
	}

	/// <summary>
	/// Any unrecognised or missing operator, null included, maps to Equal. ReadCustomFilter then
	/// keeps that condition's value as unparsed text.
	/// </summary>
	private static GemBox.Spreadsheet.FilterOperator ParseFilterOperator(string operatorStr)
	{
		if (operatorStr == StringTable.GetLabel(-535514711))
		{
			return GemBox.Spreadsheet.FilterOperator.GreaterThan;
		}
		if (operatorStr == StringTable.GetLabel(-535514661))
		{
			return GemBox.Spreadsheet.FilterOperator.GreaterThanOrEqual;
		}
		if (operatorStr == StringTable.GetLabel(-535514732))
		{
			return GemBox.Spreadsheet.FilterOperator.LessThan;
		}
		if (operatorStr == StringTable.GetLabel(-535514749))
		{
			return GemBox.Spreadsheet.FilterOperator.LessThanOrEqual;
		}
		if (operatorStr == StringTable.GetLabel(-535515547))
		{
			return GemBox.Spreadsheet.FilterOperator.NotEqual;
		}
		return GemBox.Spreadsheet.FilterOperator.Equal;
	}

	/// <summary>
	/// A null or unrecognised string throws NotSupportedException. One label maps to
	/// DynamicFilterType.Null, which is distinct from a null argument; a null argument throws.
	/// </summary>
	private static GemBox.Spreadsheet.DynamicFilterType ParseDynamicFilterType(string dynamicFilterStr)
	{
		if (dynamicFilterStr != null)
		{
			if (dynamicFilterStr == StringTable.GetLabel(-535090178))
			{
				return GemBox.Spreadsheet.DynamicFilterType.AboveAverage;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090207))
			{
				return GemBox.Spreadsheet.DynamicFilterType.BelowAverage;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090412))
			{
				return GemBox.Spreadsheet.DynamicFilterType.LastMonth;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090348))
			{
				return GemBox.Spreadsheet.DynamicFilterType.LastQuarter;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090534))
			{
				return GemBox.Spreadsheet.DynamicFilterType.LastWeek;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090551))
			{
				return GemBox.Spreadsheet.DynamicFilterType.LastYear;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090445))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month1;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090459))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month2;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090665))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month3;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090631))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month4;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090645))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month5;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090652))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month6;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090595))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month7;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090602))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month8;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090609))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month9;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090568))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month10;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090574))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month11;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090580))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Month12;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090428))
			{
				return GemBox.Spreadsheet.DynamicFilterType.NextMonth;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090362))
			{
				return GemBox.Spreadsheet.DynamicFilterType.NextQuarter;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090504))
			{
				return GemBox.Spreadsheet.DynamicFilterType.NextWeek;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090505))
			{
				return GemBox.Spreadsheet.DynamicFilterType.NextYear;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535649525))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Null;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090452))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Quarter1;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090658))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Quarter2;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090688))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Quarter3;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090638))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Quarter4;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090380))
			{
				return GemBox.Spreadsheet.DynamicFilterType.ThisMonth;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090328))
			{
				return GemBox.Spreadsheet.DynamicFilterType.ThisQuarter;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090522))
			{
				return GemBox.Spreadsheet.DynamicFilterType.ThisWeek;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090475))
			{
				return GemBox.Spreadsheet.DynamicFilterType.ThisYear;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090586))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Today;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090492))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Tomorrow;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535089774))
			{
				return GemBox.Spreadsheet.DynamicFilterType.YearToDate;
			}
			if (dynamicFilterStr == StringTable.GetLabel(-535090396))
			{
				return GemBox.Spreadsheet.DynamicFilterType.Yesterday;
			}
		}
		throw new System.NotSupportedException(StringTable.GetLabel(-535089789));
	}

	/// <summary>
	/// Adds one sort level to sortState. A reference that does not parse on the sort range's sheet
	/// drops the condition silently.
	/// </summary>
	private static void ReadSortCondition(XElementHandle element, SortState sortState, CellFormatTable styleIndexes)
	{
		AbstractRange reference = sortState.Range.Parent.ParseRange(element[StringTable.GetLabel(-535688132)]);
		if (reference == null)
		{
			return;
		}
		GemBox.Spreadsheet.CellRange range = reference.ToCellRange();
		// The level index is the condition's offset inside the sort range: rows when sorting left
		// to right, columns otherwise. For example, a range starting at column index 2 with a
		// condition at column index 4 gives level 2.
		int num = sortState.LeftToRight ? (range.FirstRowIndex - sortState.Range.FirstRowIndex) : (range.FirstColumnIndex - sortState.Range.FirstColumnIndex);
		// The sort-by attribute picks the level kind; an absent or unknown value means sorting by
		// cell values.
		SortLevel val = sortState.Levels.AddLevel(num, ParseSortBy(element[StringTable.GetLabel(-535089715)]));
		val.Descending = element.ReadBoolean(StringTable.GetLabel(-535089670), false);
		// The custom list is unescaped before splitting; an empty or missing list leaves null.
		val.SetCustomList(ParseCustomList(UnicodeEscaper.UnescapeUnicode(element[StringTable.GetLabel(-535089685)])));
		// As with filters, -1 marks an absent format or icon index, and that property is then left
		// unset.
		int num2 = element.ReadInt32(StringTable.GetLabel(-535091084), -1);
		if (num2 >= 0)
		{
			val.CellFormat = styleIndexes.GetCellFormat(num2);
		}
		int num3 = element.ReadInt32(StringTable.GetLabel(-535091104), -1);
		if (num3 >= 0)
		{
			// When the icon style attribute is absent, a fixed default style label is parsed
			// instead.
			val.SetIcon(new GemBox.Spreadsheet.SpreadsheetIcon(ConditionalFormatReader.ParseIconStyle(element[StringTable.GetLabel(-535090275)] ?? StringTable.GetLabel(-535089892)), num3));
		}
	}

	/// <summary>
	/// Splits on Delimiters.CommaChars and drops empty entries. A null or empty input gives null,
	/// not an empty array.
	/// </summary>
	private static string[] ParseCustomList(string sortListStr)
	{
		if (!string.IsNullOrEmpty(sortListStr))
		{
			return sortListStr.Split(Delimiters.CommaChars, System.StringSplitOptions.RemoveEmptyEntries);
		}
		return null;
	}

	/// <summary>
	/// Three labels select the colour and icon kinds; anything else, null included, falls back to
	/// Values.
	/// </summary>
	private static ConditionalFormatKind ParseSortBy(string sortByStr)
	{
		if (sortByStr == StringTable.GetLabel(-535091132))
		{
			return ConditionalFormatKind.CellColor;
		}
		if (sortByStr == StringTable.GetLabel(-535089910))
		{
			return ConditionalFormatKind.FontColor;
		}
		if (sortByStr == StringTable.GetLabel(-535369858))
		{
			return ConditionalFormatKind.CellIcon;
		}
		return ConditionalFormatKind.Values;
	}

	/// <summary>
	/// Uses the element's reference, or defaultRange when that does not parse. It returns null only
	/// when both are missing.
	/// </summary>
	public static GemBox.Spreadsheet.AutoFilter ReadAutoFilter(XElementHandle element, ExcelWorksheet worksheet, bool configureSort, CellFormatTable styleIndexes, GemBox.Spreadsheet.CellRange defaultRange)
	{
		GemBox.Spreadsheet.AbstractRange val = worksheet.ParseRange(element[StringTable.GetLabel(-535688132)]);
		if (val == null)
		{
			if (defaultRange == (GemBox.Spreadsheet.CellRange)null)
			{
				return null;
			}
			val = defaultRange;
		}
		AutoFilter val2 = new AutoFilter(val.ToCellRange());
		// configureSort is applied before the children are read, so it is already in place when a
		// sort-state child is matched.
		val2.SetConfigureSort(configureSort);
		AutoFilter val3 = val2;
		foreach (XElementHandle element2 in element.TakeNodes())
		{
			string text = element2.GetLocalName();
			if (text == StringTable.GetLabel(-535089862))
			{
				ReadFilterColumn(element2, val3, styleIndexes);
			}
			else if (text == StringTable.GetLabel(-535089875))
			{
				// The nested sort state is always read with sortFormattingRangeOnly false,
				// whatever the caller wants for standalone sort states.
				SortState val4 = ReadSortState(element2, worksheet, false, styleIndexes);
				// The sort state is adopted only when its range equals the filter's current
				// Sort.Range. A sort over any other range is discarded.
				if (val4 != null && val4.Range.Equals((object)val3.Sort.Range))
				{
					val3.SetSort(val4);
				}
			}
			else if (text == StringTable.GetLabel(-535091187))
			{
				val3.SetExtensionXml(element2.TakeText());
			}
		}
		return val3;
	}

	/// <summary>
	/// Returns null when the reference does not parse. LeftToRight and CaseSensitive default to
	/// false, and SortMethod is stored as the raw attribute text. Sort conditions are appended in
	/// document order, so level order follows the XML.
	/// </summary>
	public static GemBox.Spreadsheet.SortState ReadSortState(XElementHandle element, GemBox.Spreadsheet.ExcelWorksheet worksheet, bool sortFormattingRangeOnly, CellFormatTable styleIndexes)
	{
		GemBox.Spreadsheet.AbstractRange val = worksheet.ParseRange(element[StringTable.GetLabel(-535688132)]);
		if (val == null)
		{
			return null;
		}
		SortState val2 = new SortState(val.ToCellRange(), sortFormattingRangeOnly);
		// LeftToRight must be set before the conditions are read, because ReadSortCondition uses
		// it to choose between row and column offsets.
		val2.LeftToRight = element.ReadBoolean(StringTable.GetLabel(-535089827), false);
		val2.CaseSensitive = element.ReadBoolean(StringTable.GetLabel(-535089842), false);
		val2.SortMethod = element[StringTable.GetLabel(-535089806)];
		foreach (XElementHandle element2 in element.TakeNodes())
		{
			string text = element2.GetLocalName();
			if (text == StringTable.GetLabel(-535089821))
			{
				ReadSortCondition(element2, val2, styleIndexes);
			}
			else if (text == StringTable.GetLabel(-535091187))
			{
				val2.SetExtensionXml(element2.TakeText());
			}
		}
		return val2;
	}
}

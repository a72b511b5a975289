/*
 * Writes AutoFilter and SortState objects back to autoFilter and sortState XML, mirroring the
 * reader. An attribute equal to the default the reader assumes is left out. WriteAutoFilter emits
 * the range, then one filterColumn for each allocated, non-default column, then the sort state
 * unless it is default, then any raw extLst. Each filterColumn is dispatched on FilterType to a
 * dedicated writer. Differential formats become dxfId indexes through the OutputStyleSheet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Styles;

namespace GemBox.Spreadsheet.OpenXml
{
	internal static class AutoFilterWriteUtility
	{
		/// <summary>
		/// A default column writes nothing at all. hiddenButton is written only when true and
		/// showButton only when false, the opposite of the reader's defaults. The filter element is
		/// written before the raw extLst.
		/// </summary>
		private static void WriterFilterColumn(XWriter writer, FilterColumn column, OutputStyleSheet styleSheet)
		{
			if (column.IsDefault)
			{
				return;
			}
			writer.WriteStartElement("filterColumn");
			writer.WriteAttribute("colId", column.Index);
			if (column.HiddenAutoButton)
			{
				writer.WriteAttribute("hiddenButton", true);
			}
			if (!column.ShowButton)
			{
				writer.WriteAttribute("showButton", false);
			}
			if (column.Filter != null)
			{
				switch (column.Filter.FilterType)
				{
				case FilterType.Values:
					WriteValuesFilter(writer, (ValuesFilter)column.Filter);
					break;
				case FilterType.Top10:
					WriteTop10Filter(writer, (Top10Filter)column.Filter);
					break;
				case FilterType.Custom:
					WriteCustomFilter(writer, (CustomFilter)column.Filter, column.Parent.Filter.Range.Parent.Parent.Use1904DateSystem);
					break;
				case FilterType.Dynamic:
					WriteDynamicFilter(writer, (DynamicFilter)column.Filter);
					break;
				case FilterType.Color:
					WriteColorFilter(writer, (ColorFilter)column.Filter, styleSheet);
					break;
				case FilterType.Icon:
					WriteIconFilter(writer, (IconFilter)column.Filter);
					break;
				}
			}
			if (!string.IsNullOrEmpty(column.ExtLst))
			{
				writer.WriteRaw(column.ExtLst);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Two passes are needed because the blank attribute must be written before any child
		/// element. The first pass finds nulls or whitespace-only strings and collects date groups.
		/// The second pass writes child elements in the values' original order.
		/// </summary>
		private static void WriteValuesFilter(XWriter writer, ValuesFilter valuesFilter)
		{
			writer.WriteStartElement("filters");
			bool flag = false;
			string text = null;
			DateTimeGroupCollection dateTimeGroupCollection = new DateTimeGroupCollection();
			foreach (object value in valuesFilter.Values)
			{
				if (value == null)
				{
					flag = true;
					continue;
				}
				if (value is DateTimeGroup)
				{
					dateTimeGroupCollection.Add((DateTimeGroup)value);
					continue;
				}
				text = value as string;
				if (text != null && Utilities.IsNullOrWhiteSpace(text))
				{
					flag = true;
				}
			}
			if (flag)
			{
				writer.WriteAttribute("blank", true);
			}
			if (!string.IsNullOrEmpty(valuesFilter.CalendarType))
			{
				writer.WriteAttribute("calendarType", valuesFilter.CalendarType);
			}
			// Strings are de-duplicated with the set's default comparer, and whitespace-only
			// strings are left to the blank attribute. For example, the values "A", "A", " "
			// produce one filter "A" plus blank="1".
			HashSet<string> hashSet = new HashSet<string>();
			foreach (object value2 in valuesFilter.Values)
			{
				if (value2 == null)
				{
					continue;
				}
				if ((text = value2 as string) != null)
				{
					if (!Utilities.IsNullOrWhiteSpace(text) && !hashSet.Contains(text))
					{
						writer.WriteElementValueAttribute("filter", XlsxStringConvert.Encode(text));
						hashSet.Add(text);
					}
				}
				else
				{
					DateTimeGroup dateTimeGroup = (DateTimeGroup)value2;
					if (dateTimeGroupCollection.Contains(dateTimeGroup))
					{
						WriteDateTimeGroup(writer, dateTimeGroup);
					}
				}
			}
			writer.WriteEndElement();
		}

		private static void WriteTop10Filter(XWriter writer, Top10Filter top10Filter)
		{
			writer.WriteStartElement("top10");
			// top is written only when false and percent only when true. val is always written.
			if (!top10Filter.Top)
			{
				writer.WriteAttribute("top", false);
			}
			if (top10Filter.Percent)
			{
				writer.WriteAttribute("percent", true);
			}
			writer.WriteAttribute("val", top10Filter.Value);
			writer.WriteEndElement();
		}

		private static void WriteCustomFilter(XWriter writer, CustomFilter customFilter, bool use1904DateSystem)
		{
			writer.WriteStartElement("customFilters");
			// The "and" attribute is written only when And is exactly true. A second customFilter
			// is written whenever And has any value, so a null And means a single condition, which
			// matches how the reader sets And.
			bool? and = customFilter.And;
			bool? flag = true;
			if (and.GetValueOrDefault() == flag.GetValueOrDefault() && and.HasValue)
			{
				writer.WriteAttribute("and", true);
			}
			writer.WriteStartElement("customFilter");
			// The operator is omitted for Equal because the reader maps a missing operator back to
			// Equal.
			if (customFilter.Operator != FilterOperator.Equal)
			{
				writer.WriteAttribute("operator", ConvertFromFilterOperator(customFilter.Operator));
			}
			writer.WriteAttribute("val", XlsxStringConvert.Encode(ConvertFromFilterValue(customFilter.Value, use1904DateSystem)));
			writer.WriteEndElement();
			and = customFilter.And;
			if (and.HasValue)
			{
				writer.WriteStartElement("customFilter");
				if (customFilter.Operator2 != FilterOperator.Equal)
				{
					writer.WriteAttribute("operator", ConvertFromFilterOperator(customFilter.Operator2));
				}
				writer.WriteAttribute("val", XlsxStringConvert.Encode(ConvertFromFilterValue(customFilter.Value2, use1904DateSystem)));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static void WriteDynamicFilter(XWriter writer, DynamicFilter dynamicFilter)
		{
			writer.WriteStartElement("dynamicFilter");
			writer.WriteAttribute("type", ConvertFromDynamicFilterType(dynamicFilter.DynamicFilterType));
			writer.WriteEndElement();
		}

		private static void WriteColorFilter(XWriter writer, ColorFilter colorFilter, OutputStyleSheet styleSheet)
		{
			writer.WriteStartElement("colorFilter");
			// cellColor="0" is written only for font-color filters, because the reader treats a
			// missing cellColor as a cell-color filter.
			if (colorFilter.Font)
			{
				writer.WriteAttribute("cellColor", false);
			}
			if (colorFilter.CellFormat != null)
			{
				writer.WriteAttribute("dxfId", styleSheet.GetDifferentialFormat(colorFilter.CellFormat));
			}
			writer.WriteEndElement();
		}

		private static void WriteIconFilter(XWriter writer, IconFilter iconFilter)
		{
			writer.WriteStartElement("iconFilter");
			// When the icon style is the enum's zero value, only a 3Arrows iconSet is written,
			// with no iconId. The reader then leaves Icon unset, because it requires iconId.
			if (iconFilter.Icon.IconStyle != 0)
			{
				writer.WriteAttribute("iconSet", ConditionalFormattingWriter.FromIconStyle(iconFilter.Icon.IconStyle));
				writer.WriteAttribute("iconId", iconFilter.Icon.Id);
			}
			else
			{
				writer.WriteAttribute("iconSet", ConditionalFormattingWriter.FromIconStyle(SpreadsheetIconStyle.ThreeArrows));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The output is shaped so that ConvertToFilterValue reads it back. Null and DBNull become
		/// empty. Numeric types are widened to double and written as invariant G17 so they parse
		/// back exactly, for example 0.1f becomes "0.10000000149011612". Dates become serial
		/// numbers, and booleans become "TRUE"/"FALSE". Any other value uses its invariant string,
		/// with whitespace-only collapsed to empty.
		/// </summary>
		private static string ConvertFromFilterValue(object value, bool use1904DateSystem)
		{
			switch (Convert.GetTypeCode(value))
			{
			case TypeCode.Empty:
			case TypeCode.DBNull:
				return string.Empty;
			case TypeCode.Double:
				return ((double)value).ToString("G17", global::System.Globalization.CultureInfo.InvariantCulture);
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Decimal:
				return Convert.ToDouble(value, global::System.Globalization.CultureInfo.InvariantCulture).ToString("G17", global::System.Globalization.CultureInfo.InvariantCulture);
			case TypeCode.DateTime:
				return Utilities.GetEncodedDateTime((DateTime)value, use1904DateSystem).ToString("G17", global::System.Globalization.CultureInfo.InvariantCulture);
			case TypeCode.Boolean:
				if (!(bool)value)
				{
					return "FALSE";
				}
				return "TRUE";
			default:
			{
				string result = Convert.ToString(value, global::System.Globalization.CultureInfo.InvariantCulture);
				if (!Utilities.IsNullOrWhiteSpace(result))
				{
					return result;
				}
				return string.Empty;
			}
			}
		}

		/// <summary>
		/// year is always written. A finer component is written only when the level check passes
		/// and its value differs from the default the reader substitutes (month and day 1, time
		/// parts 0). The checks rely on the declared ordering of DateTimeGroupLevel.
		/// </summary>
		private static void WriteDateTimeGroup(XWriter writer, DateTimeGroup value)
		{
			writer.WriteStartElement("dateGroupItem");
			DateTimeGroupLevel level = value.Level;
			writer.WriteAttribute("dateTimeGrouping", ConvertFromDateTimeGroupLevel(level));
			DateTime dateTime = value.DateTime;
			writer.WriteAttribute("year", dateTime.Year);
			if (level <= DateTimeGroupLevel.Month && dateTime.Month != 1)
			{
				writer.WriteAttribute("month", dateTime.Month);
			}
			if (level <= DateTimeGroupLevel.Day && dateTime.Day != 1)
			{
				writer.WriteAttribute("day", dateTime.Day);
			}
			if (level <= DateTimeGroupLevel.Hour && dateTime.Hour != 0)
			{
				writer.WriteAttribute("hour", dateTime.Hour);
			}
			if (level <= DateTimeGroupLevel.Minute && dateTime.Minute != 0)
			{
				writer.WriteAttribute("minute", dateTime.Minute);
			}
			if (level <= DateTimeGroupLevel.Second && dateTime.Second != 0)
			{
				writer.WriteAttribute("second", dateTime.Second);
			}
			writer.WriteEndElement();
		}

		private static string ConvertFromDateTimeGroupLevel(DateTimeGroupLevel value)
		{
			switch (value)
			{
			case DateTimeGroupLevel.Year:
				return "year";
			case DateTimeGroupLevel.Month:
				return "month";
			case DateTimeGroupLevel.Day:
				return "day";
			case DateTimeGroupLevel.Hour:
				return "hour";
			case DateTimeGroupLevel.Minute:
				return "minute";
			case DateTimeGroupLevel.Second:
				return "second";
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// This is the inverse of ConvertToFilterOperator. WriteCustomFilter never calls it for
		/// Equal, and an unmapped value throws.
		/// </summary>
		private static string ConvertFromFilterOperator(FilterOperator value)
		{
			switch (value)
			{
			case FilterOperator.Equal:
				return "equal";
			case FilterOperator.GreaterThan:
				return "greaterThan";
			case FilterOperator.GreaterThanOrEqual:
				return "greaterThanOrEqual";
			case FilterOperator.LessThan:
				return "lessThan";
			case FilterOperator.LessThanOrEqual:
				return "lessThanOrEqual";
			case FilterOperator.NotEqual:
				return "notEqual";
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// This is the exact inverse of ConvertToDynamicFilterType, so every type the reader
		/// accepts round-trips, and an unmapped value throws.
		/// </summary>
		private static string ConvertFromDynamicFilterType(DynamicFilterType value)
		{
			switch (value)
			{
			case DynamicFilterType.AboveAverage:
				return "aboveAverage";
			case DynamicFilterType.BelowAverage:
				return "belowAverage";
			case DynamicFilterType.LastMonth:
				return "lastMonth";
			case DynamicFilterType.LastQuarter:
				return "lastQuarter";
			case DynamicFilterType.LastWeek:
				return "lastWeek";
			case DynamicFilterType.LastYear:
				return "lastYear";
			case DynamicFilterType.Month1:
				return "M1";
			case DynamicFilterType.Month2:
				return "M2";
			case DynamicFilterType.Month3:
				return "M3";
			case DynamicFilterType.Month4:
				return "M4";
			case DynamicFilterType.Month5:
				return "M5";
			case DynamicFilterType.Month6:
				return "M6";
			case DynamicFilterType.Month7:
				return "M7";
			case DynamicFilterType.Month8:
				return "M8";
			case DynamicFilterType.Month9:
				return "M9";
			case DynamicFilterType.Month10:
				return "M10";
			case DynamicFilterType.Month11:
				return "M11";
			case DynamicFilterType.Month12:
				return "M12";
			case DynamicFilterType.NextMonth:
				return "nextMonth";
			case DynamicFilterType.NextQuarter:
				return "nextQuarter";
			case DynamicFilterType.NextWeek:
				return "nextWeek";
			case DynamicFilterType.NextYear:
				return "nextYear";
			case DynamicFilterType.Null:
				return "null";
			case DynamicFilterType.Quarter1:
				return "Q1";
			case DynamicFilterType.Quarter2:
				return "Q2";
			case DynamicFilterType.Quarter3:
				return "Q3";
			case DynamicFilterType.Quarter4:
				return "Q4";
			case DynamicFilterType.ThisMonth:
				return "thisMonth";
			case DynamicFilterType.ThisQuarter:
				return "thisQuarter";
			case DynamicFilterType.ThisWeek:
				return "thisWeek";
			case DynamicFilterType.ThisYear:
				return "thisYear";
			case DynamicFilterType.Today:
				return "today";
			case DynamicFilterType.Tomorrow:
				return "tomorrow";
			case DynamicFilterType.YearToDate:
				return "yearToDate";
			case DynamicFilterType.Yesterday:
				return "yesterday";
			default:
				throw new NotSupportedException();
			}
		}

		private static void WriteSortLevel(XWriter writer, SortLevel level, OutputStyleSheet styleSheet)
		{
			writer.WriteStartElement("sortCondition");
			SortState sort = level.Parent.Sort;
			// The cell reference is rebuilt from ColumnRowIndex as the inverse of ReadSortLevel. A
			// row-wise sort gives a one-row strip spanning the sort width, and otherwise a
			// one-column strip spanning the height. For example, B2:D10 sorted top-to-bottom with
			// index 1 gives C2:C10.
			CellRange subrangeRelative = (sort.LeftToRight ? sort.Range.GetSubrangeRelative(level.ColumnRowIndex, 0, sort.Range.Width, 1) : sort.Range.GetSubrangeRelative(0, level.ColumnRowIndex, 1, sort.Range.Height));
			writer.WriteAttribute("ref", subrangeRelative.GetName(false));
			if (level.Descending)
			{
				writer.WriteAttribute("descending", true);
			}
			if (level.CustomList.Count > 0)
			{
				writer.WriteAttribute("customList", XlsxStringConvert.Encode(WriteSortCustomList(level.CustomList)));
			}
			// sortBy is omitted for Values because the reader's fallback for a missing sortBy is
			// Values.
			if (level.SortOn != SortOn.Values)
			{
				writer.WriteAttribute("sortBy", FromSortOn(level.SortOn));
			}
			if (level.CellFormat != null)
			{
				writer.WriteAttribute("dxfId", styleSheet.GetDifferentialFormat(level.CellFormat));
			}
			// iconSet and iconId are written only together, and only when the icon style is not
			// the enum's zero value.
			if (level.Icon.IconStyle != 0)
			{
				writer.WriteAttribute("iconSet", ConditionalFormattingWriter.FromIconStyle(level.Icon.IconStyle));
				writer.WriteAttribute("iconId", level.Icon.Id);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Whitespace-only items are skipped and the rest are joined with commas, with the trailing
		/// comma trimmed. For example, "Low", " ", "High" gives "Low,High".
		/// </summary>
		private static string WriteSortCustomList(IEnumerable<string> customList)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string item in customList)
			{
				if (!Utilities.IsNullOrWhiteSpace(item))
				{
					stringBuilder.Append(item).Append(',');
				}
			}
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Length--;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Values maps to "value", although WriteSortLevel never writes sortBy for Values. Any
		/// other unmapped value throws through OpenXmlConvert.NotSupported.
		/// </summary>
		private static string FromSortOn(SortOn value)
		{
			switch (value)
			{
			case SortOn.CellColor:
				return "cellColor";
			case SortOn.FontColor:
				return "fontColor";
			case SortOn.CellIcon:
				return "icon";
			case SortOn.Values:
				return "value";
			default:
				throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// A null filter writes nothing. Only allocated columns are visited, and the child order is
		/// filterColumn elements, then sortState, then extLst.
		/// </summary>
		public static void WriteAutoFilter(XWriter writer, AutoFilter filter, OutputStyleSheet styleSheet)
		{
			if (filter == null)
			{
				return;
			}
			writer.WriteStartElement("autoFilter");
			writer.WriteAttribute("ref", filter.Range.GetName(false));
			FilterColumn[] allocated = filter.Columns.GetAllocated();
			foreach (FilterColumn filterColumn in allocated)
			{
				WriterFilterColumn(writer, filterColumn, styleSheet);
			}
			if (!filter.Sort.IsDefault)
			{
				WriteSortState(writer, filter.Sort, styleSheet);
			}
			if (!string.IsNullOrEmpty(filter.ExtLst))
			{
				writer.WriteRaw(filter.ExtLst);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null sort writes nothing. Levels are written in collection order, and each level
		/// derives its ref from this sort's range and direction.
		/// </summary>
		public static void WriteSortState(XWriter writer, SortState sort, OutputStyleSheet styleSheet)
		{
			if (sort == null)
			{
				return;
			}
			writer.WriteStartElement("sortState");
			writer.WriteAttribute("ref", sort.Range.GetName(false));
			if (sort.LeftToRight)
			{
				writer.WriteAttribute("columnSort", true);
			}
			if (sort.CaseSensitive)
			{
				writer.WriteAttribute("caseSensitive", true);
			}
			if (!string.IsNullOrEmpty(sort.SortMethod))
			{
				writer.WriteAttribute("sortMethod", sort.SortMethod);
			}
			foreach (SortLevel level in sort.Levels)
			{
				WriteSortLevel(writer, level, styleSheet);
			}
			if (!string.IsNullOrEmpty(sort.ExtLst))
			{
				writer.WriteRaw(sort.ExtLst);
			}
			writer.WriteEndElement();
		}
	}
}

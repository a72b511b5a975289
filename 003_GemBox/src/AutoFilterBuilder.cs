/*
 * Rebuilds an AutoFilter, with its filter columns and sort state, from records read off a
 * ContentReader. BuildAutoFilter walks the reader and hands filter-column and sort-state records
 * to helpers. Those helpers get the same reader instance and loop over it with their own foreach
 * until they reach their own closing record. At each level, records that no branch recognizes are
 * gathered and attached to the object being built as extension items. If the reader runs out
 * before the closing AutoFilterEndRecord or FixedRecord, an InvalidOperationException is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using GemBox.Spreadsheet;

internal static class AutoFilterBuilder
{
	public static AutoFilter BuildAutoFilter(RecordWrapper record, ContentReader reader, ExcelWorksheet worksheet, bool showDropDown, CellFormatTable formats)
	{
		// The filter range is resolved against the worksheet from the record's inner reference,
		// and then converted with ToRange.
		var autoFilter = new AutoFilter(SpreadsheetEnumConverters.GetWorksheetRange(worksheet, record.GetInner()).ToRange());
		autoFilter.SetShowDropDown(showDropDown);
		var autoFilter2 = autoFilter;
		var records = new List<RecordBase4>();
		foreach(RecordBase4 current in reader)
		{
			var columnRecord = current as FilterColumnRecord;
			if(columnRecord != null)
			{
				ReadFilterColumn(columnRecord, reader, autoFilter2, formats);
				continue;
			}

			var sortRecord = current as SortStateRecord;
			if(sortRecord != null)
			{
				var sortState = BuildSortState(sortRecord, reader, worksheet, false, formats);
				// A nested sort state is attached only when its range equals the range of the
				// filter's own Sort. Otherwise it is dropped, although its records have already
				// been consumed from the reader.
				if(sortState != null && sortState.Range.Equals(autoFilter2.Sort.Range))
				{
					autoFilter2.SetExtendsSort(sortState);
				}

				continue;
			}

			if(current is AutoFilterEndRecord)
			{
				// The end record closes the filter. Unrecognized records collected so far become
				// the filter's extension items.
				autoFilter2.SetExtendsItems(records);
				return autoFilter2;
			}

			records.Add(current);
		}

		// This is reached only when the reader is exhausted before an AutoFilterEndRecord appears.
		throw new InvalidOperationException(StringTable.GetLabel(-535156868));
	}

	/// <summary>
	/// The flag is passed straight to the SortState constructor. BuildAutoFilter always passes
	/// false.
	/// </summary>
	public static SortState BuildSortState(SortStateRecord record, ContentReader reader, ExcelWorksheet worksheet, bool flag, CellFormatTable formats)
	{
		var sortState = new SortState(SpreadsheetEnumConverters.GetWorksheetRange(worksheet, record.GetRangeReference()), flag)
		{
			LeftToRight = record.IsLeftToRight(),
			CaseSensitive = record.IsCaseSensitive()
		};

		sortState.SetCellRange(record.GetCellRange());
		var builder = sortState;
		var records = new List<RecordBase4>();
		foreach(RecordBase4 current in reader)
		{
			var conditionRecord = current as SortConditionRecord;
			if(conditionRecord != null)
			{
				ReadSortCondition(conditionRecord, builder, formats);
				// After each condition record the reader is advanced one extra step, so the record
				// that follows a condition is never seen by this loop.
				reader.MoveNext();
				continue;
			}

			if(current is FixedRecord)
			{
				builder.SetExtendsSortState(records);
				return builder;
			}

			records.Add(current);
		}

		// This is reached only when the reader ends before a FixedRecord closes the sort state.
		throw new InvalidOperationException(StringTable.GetLabel(-535157102));
	}

	private static void ReadSortCondition(SortConditionRecord record, SortState sortState, CellFormatTable formats)
	{
		var range = SpreadsheetEnumConverters.GetWorksheetRange(sortState.Range.Parent, record.GetRangeReference());
		// The level key is the condition's offset from the start of the sort range: rows when
		// LeftToRight, columns otherwise. For example, a sort range starting at column 2 and a
		// condition at column 4 give 2.
		var num = sortState.LeftToRight ? (range.FirstRowIndex - sortState.Range.FirstRowIndex) : (range.FirstColumnIndex - sortState.Range.FirstColumnIndex);
		var sortLevel = sortState.Levels.CreateLevel(num, SpreadsheetEnumConverters.ToConditionalFormatKind(record.GetSortBy()));
		sortLevel.Descending = record.IsDescending();
		sortLevel.SetCustomList(SplitCustomList(record.GetCustomList()));
		var sortValue = record.GetSortValue();
		// A long sort value is a cell-format index and a FrameRecord is an icon. Any other value
		// leaves the level with neither set.
		if(sortValue is long)
		{
			sortLevel.CellFormat = formats.GetCellFormat((int)(long)sortValue);
			return;
		}

		var frame = sortValue as FrameRecord;
		if(frame != null)
		{
			sortLevel.SetIcon(SpreadsheetEnumConverters.CreateSpreadsheetIcon(frame.GetSequenceNumber(), frame.GetCount()));
		}
	}

	/// <summary>
	/// Returns null for a null or empty list. Otherwise it splits on Delimiters.CommaChars and
	/// drops empty pieces.
	/// </summary>
	private static string[] SplitCustomList(string value)
	{
		if(!string.IsNullOrEmpty(value))
		{
			return value.Split(Delimiters.CommaChars, StringSplitOptions.RemoveEmptyEntries);
		}

		return null;
	}

	private static void ReadFilterColumn(FilterColumnRecord record, ContentReader reader, AutoFilter autoFilter, CellFormatTable formats)
	{
		// The record's GetWidth value is used as the index of the column within the filter.
		var filterColumn = autoFilter.Columns[record.GetWidth()];
		filterColumn.HiddenAutoButton = record.IsEnabled();
		// ShowButton is the inverse of the record's hidden flag.
		filterColumn.ShowButton = !record.IsHidden();
		var records = new List<RecordBase4>();
		foreach(RecordBase4 current in reader)
		{
			var valuesRecord = current as ValuesFilterRecord;
			if(valuesRecord != null)
			{
				ReadValuesFilter(valuesRecord, reader, filterColumn.SetValuesFilter());
				continue;
			}

			var top10Record = current as Top10Record;
			if(top10Record != null)
			{
				ReadTop10Filter(top10Record, filterColumn.SetTop10Filter());
				continue;
			}

			var customRecord = current as FlagRecord;
			if(customRecord != null)
			{
				// The custom filter needs the workbook's 1904 date-system setting. It is reached
				// by walking up from the column through its collection, the filter, the range and
				// that range's parents.
				ReadCustomFilter(customRecord, reader, filterColumn.SetCustomFilter(), filterColumn.GetParentCollection().GetAutoFilter().Range.Parent.Parent.Use1904DateSystem);
				continue;
			}

			var dynamicRecord = current as DynamicFilterRecord;
			if(dynamicRecord != null)
			{
				ReadDynamicFilter(dynamicRecord, filterColumn.SetDynamicFilter());
				continue;
			}

			var colorRecord = current as SelectionRecord;
			if(colorRecord != null)
			{
				ReadColorFilter(colorRecord, filterColumn.SetColorFilter(), formats);
				continue;
			}

			var iconRecord = current as IconFilterRecord;
			if(iconRecord != null)
			{
				ReadIconFilter(iconRecord, filterColumn.SetIconFilter());
				continue;
			}

			// The placeholder closes the column and attaches the unrecognized records. If the
			// reader ends first, the method returns without attaching them and without throwing.
			if(current is PlaceholderRecord4)
			{
				filterColumn.SetExtendsItems(records);
				return;
			}

			records.Add(current);
		}
	}

	private static void ReadIconFilter(IconFilterRecord record, IconFilter filter)
	{
		filter.SetIcon(SpreadsheetEnumConverters.CreateSpreadsheetIcon(record.GetIconSet(), record.GetIconId()));
	}

	private static void ReadColorFilter(SelectionRecord record, ColorFilter filter, CellFormatTable formats)
	{
		// The filter is negated when the record is not marked as selected. Its source is the cell
		// format at the record's index.
		filter.SetNegated(!record.IsSelected());
		filter.SetSource(formats.GetCellFormat((int)record.GetIndex()));
	}

	private static void ReadDynamicFilter(DynamicFilterRecord record, DynamicFilter filter)
	{
		filter.DynamicFilterType = SpreadsheetEnumConverters.ToDynamicFilterType(record.GetFilterType());
	}

	/// <summary>
	/// The first VariantValue sets Operator and Value. The second also sets Operator2 and Value2,
	/// and sets And from the FlagRecord, so And stays unset for a single condition. Other records
	/// are skipped until a NoOpNode ends the loop.
	/// </summary>
	private static void ReadCustomFilter(FlagRecord record, ContentReader reader, CustomFilter filter, bool use1904DateSystem)
	{
		int num = 0;
		foreach(RecordBase4 current in reader)
		{
			var value = current as VariantValue;
			if(value == null)
			{
				if(current is NoOpNode)
				{
					break;
				}

				continue;
			}

			switch(num)
			{
			// A third VariantValue returns immediately, before any terminating NoOpNode is
			// consumed.
			default:
				return;
			case 0:
				filter.Operator = SpreadsheetEnumConverters.ToFilterOperator(value.GetFlags());
				filter.Value = GetFilterValue(value, use1904DateSystem);
				break;
			case 1:
				filter.And = new bool?(record.GetFlag());
				filter.Operator2 = SpreadsheetEnumConverters.ToFilterOperator(value.GetFlags());
				filter.Value2 = GetFilterValue(value, use1904DateSystem);
				break;
			}

			num++;
		}
	}

	/// <summary>
	/// A typed value is returned as is. Text is tried first as an invariant-culture double (for
	/// example "2.5" gives 2.5), then as an invariant-culture date encoded as a serial under the
	/// workbook's date system. Text that passes neither test is returned unchanged.
	/// </summary>
	private static object GetFilterValue(VariantValue value, bool use1904DateSystem)
	{
		if(value.GetValue() != null)
		{
			return value.GetValue();
		}

		string text = value.GetText();
		if(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			return result;
		}

		if(DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result2))
		{
			return Utilities.GetEncodedDateTime(result2, use1904DateSystem);
		}

		return text;
	}

	private static void ReadTop10Filter(Top10Record record, Top10Filter filter)
	{
		filter.Top = record.IsTop();
		filter.Percent = record.IsPercent();
		filter.Value = record.GetValue();
	}

	private static void ReadValuesFilter(ValuesFilterRecord record, ContentReader reader, ValuesFilter filter)
	{
		IList values = filter.Values;
		// When the record's flag is set, a null entry is placed first in the value list.
		if(record.GetFlag())
		{
			values.Add(null);
		}

		foreach(RecordBase4 current in reader)
		{
			var textRecord = current as TextRecord3;
			if(textRecord != null)
			{
				values.Add(textRecord.GetText());
				continue;
			}

			var groupRecord = current as RecordHeader2;
			if(groupRecord != null)
			{
				values.Add(CreateDateTimeGroup(groupRecord));
				continue;
			}

			// The placeholder ends the list. Records that are neither text nor date groups are
			// skipped and are not kept.
			if(current is RecordPlaceholder)
			{
				break;
			}
		}
	}

	private static DateTimeGroup CreateDateTimeGroup(RecordHeader2 record)
	{
		// The group level decides how many date parts are copied. For example, Month keeps only
		// year and month. Any other level throws NotSupportedException.
		return SpreadsheetEnumConverters.ToDateTimeGroupLevel(record.GetGroupLevel()) switch
		{
			DateTimeGroupLevel.Year => new DateTimeGroup((int)record.GetYear()),
			DateTimeGroupLevel.Month => new DateTimeGroup((int)record.GetYear(), (int)record.GetMonth()),
			DateTimeGroupLevel.Day => new DateTimeGroup((int)record.GetYear(), (int)record.GetMonth(), (int)record.GetDay()),
			DateTimeGroupLevel.Hour => new DateTimeGroup((int)record.GetYear(), (int)record.GetMonth(), (int)record.GetDay(), (int)record.GetHour()),
			DateTimeGroupLevel.Minute => new DateTimeGroup((int)record.GetYear(), (int)record.GetMonth(), (int)record.GetDay(), (int)record.GetHour(), (int)record.GetMinute()),
			DateTimeGroupLevel.Second => new DateTimeGroup((int)record.GetYear(), (int)record.GetMonth(), (int)record.GetDay(), (int)record.GetHour(), (int)record.GetMinute(), (int)record.GetSecond()),
			_ => throw new NotSupportedException(),
		};
	}
}

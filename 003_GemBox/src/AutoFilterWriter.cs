/*
 * Turns an AutoFilter model into a flat list of records, appended to the caller's list in order.
 * WriteAutoFilter writes the range, then one group per filter column, then the sort state, then
 * any preserved unrecognised records. Every group is followed by a trailing record, so grouping is
 * expressed only by position in the list. Each filter column dispatches on its FilterType to one
 * writer per filter kind, and the sort state expands into one condition group per sort level. The
 * StyleSheetBuilder2 passed down turns colour and style sources into style indexes, and the
 * workbook's 1904 date flag reaches custom filter dates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Spreadsheet;

internal static class AutoFilterWriter
{
	/// <summary>
	/// Appends in a fixed order: range bounds, the column groups, the sort state when b.Sort.ctmt()
	/// is false, preserved records, and an ami record last. Moving a call changes where its records
	/// land relative to the others.
	/// </summary>
	public static void WriteAutoFilter(IList<RecordBase4> a, AutoFilter b, StyleSheetBuilder2 c) {
		IList<RecordBase4> children = a;

		RecordWrapper filterRangeElmt = new RecordWrapper();
		filterRangeElmt.SetInner(SpreadsheetEnumConverters.ToRangeBounds(b.Range));
		children.Add(filterRangeElmt);

		foreach (FilterColumn filterColumn in b.Columns.cslm())
			WriteFilterColumn(a, filterColumn, c);

		if (!b.Sort.ctmt())
			WriteSortState(a, b.Sort, c);

		// Only a List<RecordBase4> result is copied, so null or any other collection type adds
		// nothing here.
		var unknown = b.coex() as List<RecordBase4>;
		if (unknown != null)
			CollectionExtensions.AddAll(a, unknown);

		a.Add(new ami());
	}

	private static void WriteFilterColumn(IList<RecordBase4> a, FilterColumn b, StyleSheetBuilder2 c) {
		// When cskr() is true the column contributes no records at all, not even its trailing
		// record.
		if (b.cskr())
			return;

		IList<RecordBase4> children = a;

		ibq filterColumn = new ibq();
		filterColumn.SetWidth(b.Index);
		filterColumn.SetEnabled(b.HiddenAutoButton);
		// The hidden flag is the inverse of ShowButton, while SetEnabled receives HiddenAutoButton
		// unchanged.
		filterColumn.SetHidden(!b.ShowButton);

		children.Add(filterColumn);

		if (b.Filter != null) {
			// A null Filter, or a FilterType not listed here, leaves the column record followed
			// directly by the preserved records and the trailer.
			switch (b.Filter.FilterType) {
			case FilterType.Values:
				WriteValuesFilter(a, (ValuesFilter)b.Filter);
				break;
			case FilterType.Top10:
				WriteTop10Filter(a, (Top10Filter)b.Filter);
				break;
			case FilterType.Custom:
				// The 1904 date flag comes from the workbook reached through the column's parent
				// chain. Only custom filters need it, because their DateTime operands are encoded
				// against it.
				WriteCustomFilter(a, (CustomFilter)b.Filter, b.cskk().csle().Range.Parent.Parent.Use1904DateSystem);
				break;
			case FilterType.Dynamic:
				WriteDynamicFilter(a, (DynamicFilter)b.Filter);
				break;
			case FilterType.Color:
				WriteColorFilter(a, (ColorFilter)b.Filter, c);
				break;
			case FilterType.Icon:
				WriteIconFilter(a, (IconFilter)b.Filter);
				break;
			}
		}

		var unknown = b.cskm() as List<RecordBase4>;
		if (unknown != null)
			CollectionExtensions.AddAll(a, unknown);

		a.Add(new PlaceholderRecord4());
	}

	/// <summary>
	/// Makes two passes over b.Values. The first decides the blank flag, which has to be set on the
	/// filters record before any item records follow it. The second writes one record per distinct
	/// non-blank string and per date group that passes the Contains check.
	/// </summary>
	private static void WriteValuesFilter(IList<RecordBase4> a, ValuesFilter b) {
		string textualValue;
		bool blank = false;
		textualValue = null;

		var dateFilter = new DateTimeGroupSet();
		foreach (var value in b.Values) {
			// A null value and a whitespace-only string both count as the blank entry, and neither
			// produces an item record.
			if (value == null) {
				blank = true;
			}
			else if (value is DateTimeGroup) {
				dateFilter.Remove((DateTimeGroup)value);
			}
			else if ((textualValue = value as string) != null && Utilities.IsNullOrWhiteSpace(textualValue)) {
				blank = true;
			}
		}

		IList<RecordBase4> children = a;

		iuf filters = new iuf();
		filters.SetFlag(blank);
		children.Add(filters);

		{
			// Duplicates are skipped using the default ordinal string comparer, so the values "A",
			// "A", " " and "a" give records "A" and "a", plus the blank flag.
			var added = new HashSet<string>();
			foreach (var value in b.Values) {
				if (value == null) {
					continue;
				}
				else if ((textualValue = value as string) != null) {
					if (!Utilities.IsNullOrWhiteSpace(textualValue) && !added.Contains(textualValue)) {
						TextRecord3 filter = new TextRecord3();
						filter.SetText(textualValue);
						a.Add(filter);
						added.Add(textualValue);
					}
				}
				else {
					// Every value that is neither null nor a string is cast here, so any other
					// type throws InvalidCastException.
					var dateTimeGroup = (DateTimeGroup)value;

					if (dateFilter.Contains(dateTimeGroup))
						WriteDateGroupItem(a, dateTimeGroup);
				}
			}

			// Written even when no items were added, closing the filters group.
			a.Add(new RecordPlaceholder());
		}
	}

	/// <summary>
	/// All six components are copied from DateTime whatever b.Level is, so a month-level group
	/// still carries its day and time fields.
	/// </summary>
	private static void WriteDateGroupItem(IList<RecordBase4> a, DateTimeGroup b) {
		var dateTime = b.DateTime;

		IList<RecordBase4> children = a;

		RecordHeader2 dateGroupItem = new RecordHeader2();
		dateGroupItem.bnat(SpreadsheetEnumConverters.ToDateTimeGroupLevelCode(b.Level));
		dateGroupItem.bnah((ushort) dateTime.Year);
		dateGroupItem.bnaj((ushort) dateTime.Month);
		dateGroupItem.bnal((uint) dateTime.Day);
		dateGroupItem.bnan((ushort) dateTime.Hour);
		dateGroupItem.bnap((ushort) dateTime.Minute);
		dateGroupItem.bnar((ushort) dateTime.Second);

		children.Add(dateGroupItem);
	}


	private static void WriteTop10Filter(IList<RecordBase4> a, Top10Filter b) {
		IList<RecordBase4> children = a;

		jly top10Filter = new jly();
		top10Filter.cawb(b.Top);
		top10Filter.cawd(b.Percent);
		top10Filter.cawh(b.Value);

		children.Add(top10Filter);
	}

	/// <summary>
	/// The first record's flag is And, with null read as false. A second condition is written only
	/// when And has a value, so true or false gives two conditions and null gives one.
	/// </summary>
	private static void WriteCustomFilter(IList<RecordBase4> a, CustomFilter b, bool c) {
		IList<RecordBase4> children = a;

		FlagRecord customFilters = new FlagRecord();
		customFilters.SetFlag(b.And.GetValueOrDefault());
		children.Add(customFilters);

		VariantValue customFilter = new VariantValue();
		customFilter.SetFlags(SpreadsheetEnumConverters.ToFilterOperatorCode(b.Operator));
		WriteCustomFilterValue(customFilter, b.Value, c);
		a.Add(customFilter);

		if (b.And.HasValue) {
			var customFilter2 = new VariantValue();
			customFilter2.SetFlags(SpreadsheetEnumConverters.ToFilterOperatorCode(b.Operator2));
			WriteCustomFilterValue(customFilter2, b.Value2, c);
			a.Add(customFilter2);
		}

		a.Add(new NoOpNode());
	}

	/// <summary>
	/// Picks a kind code from the runtime type: 12 for null or DBNull, 4 for any numeric type
	/// stored as a double, 8 for Boolean, and 6 for text. Text covers dates, strings, chars and
	/// every other type. For example, the int 5 becomes 5.0 with kind 4, and 'x' becomes "x" with
	/// kind 6.
	/// </summary>
	private static void WriteCustomFilterValue(VariantValue a, object b, bool c) {
		switch (Convert.GetTypeCode(b)) {
		case TypeCode.Empty:
		case TypeCode.DBNull:
			a.SetKind(12);
			break;

		case TypeCode.SByte:
		case TypeCode.Byte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Int64:
		case TypeCode.UInt64:
		case TypeCode.Single:
		case TypeCode.Double:
		case TypeCode.Decimal:
			// Decimal and 64-bit integer values pass through double here, so digits beyond double
			// precision are lost.
			a.SetValue(Convert.ToDouble(b, CultureInfo.InvariantCulture));
			a.SetKind(4);
			break;

		case TypeCode.DateTime:
			// The date goes through Utilities.GetEncodedDateTime with the 1904 flag, then is
			// formatted as invariant text, so date operands are stored as strings.
			var dateTime = Utilities.GetEncodedDateTime((DateTime)b, c);

			a.SetText(dateTime.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));
			a.SetKind(6);
			break;

		case TypeCode.Boolean:
			a.SetValue((bool)b);
			a.SetKind(8);
			break;

		default:
			a.SetText(Convert.ToString(b, CultureInfo.InvariantCulture));
			a.SetKind(6);
			break;
		}
	}

	private static void WriteDynamicFilter(IList<RecordBase4> a, DynamicFilter b) {
		IList<RecordBase4> children = a;

		ccq dynamicFilter = new ccq();
		dynamicFilter.afsn(SpreadsheetEnumConverters.ToDynamicFilterTypeCode(b.DynamicFilterType));

		children.Add(dynamicFilter);
	}

	private static void WriteColorFilter(IList<RecordBase4> a, ColorFilter b, StyleSheetBuilder2 c) {
		IList<RecordBase4> children = a;

		SelectionRecord colorFilter = new SelectionRecord();
		colorFilter.SetSelected(!b.IsNegated());
		// With no source the index is 0; otherwise the builder's style index for the source is
		// cast to uint.
		colorFilter.SetIndex((uint)(b.GetSource() != null ? c.FindStyleIndex(b.GetSource()) : 0));

		children.Add(colorFilter);
	}

	private static void WriteIconFilter(IList<RecordBase4> a, IconFilter b) {
		uint iconSet;
		int iconIndex;
		SpreadsheetEnumConverters.SplitSpreadsheetIcon(b.GetIcon(), out iconSet, out iconIndex);

		IList<RecordBase4> children = a;

		bqj iconFilter = new bqj();
		iconFilter.acsf(iconSet);
		iconFilter.acsh(iconIndex);

		children.Add(iconFilter);
	}

	/// <summary>
	/// A null b writes nothing. Otherwise the state record, one group per level in Levels order,
	/// the preserved records and a FixedRecord trailer follow one another.
	/// </summary>
	public static void WriteSortState(IList<RecordBase4> a, SortState b, StyleSheetBuilder2 c) {
		if (b == null)
			return;

		IList<RecordBase4> children = a;

		eus sortState = new eus();
		sortState.aydk(SpreadsheetEnumConverters.ToRangeBounds(b.Range));
		sortState.ayde(b.LeftToRight);
		sortState.aydg(b.CaseSensitive);
		sortState.aydi(b.ctmr());

		children.Add(sortState);

		foreach (SortLevel sortLevel in b.Levels)
			WriteSortLevel(a, sortLevel, c);

		var unknown = b.ctmp() as List<RecordBase4>;
		if (unknown != null)
			CollectionExtensions.AddAll(a, unknown);

		a.Add(new FixedRecord());
	}

	/// <summary>
	/// The key range is a strip of the sort range at offset ColumnRowIndex: one row spanning the
	/// full width when LeftToRight, otherwise one column spanning the full height. For a range 5
	/// wide and 10 tall, sorted top to bottom with index 2, the strip is 1 wide and 10 tall at
	/// offset 2.
	/// </summary>
	private static void WriteSortLevel(IList<RecordBase4> a, SortLevel b, StyleSheetBuilder2 c) {
		SortState sortState = b.ctku().ctli();

		var sortRange = sortState.LeftToRight
			? sortState.Range.GetSubrangeRelative(b.ColumnRowIndex, 0, sortState.Range.Width, 1)
			: sortState.Range.GetSubrangeRelative(0, b.ColumnRowIndex, 1, sortState.Range.Height);

		jbg sortCondition = new jbg();
		sortCondition.byow(SpreadsheetEnumConverters.ToRangeBounds(sortRange));
		sortCondition.byos(b.Descending);
		sortCondition.byou(SpreadsheetEnumConverters.ToConditionalFormatKindCode(b.ctkl()));
		// An empty custom list leaves the field unset rather than writing an empty string.
		if (b.CustomList.Count > 0)
			sortCondition.bypa(ConvertCustomList(b.CustomList));

		// Branches on sortCondition.byot() as it stands after the setters above. Values 1 and 2
		// store the style index of b.derz, 3 stores an icon record, and any other value adds
		// nothing.
		switch (sortCondition.byot()) {
		case 1:
		case 2:
			sortCondition.byoy((long)c.FindStyleIndex(b.derz));
			break;

		case 3:
			uint iconSet;
			int iconIndex;
			SpreadsheetEnumConverters.SplitSpreadsheetIcon(b.ctkp(), out iconSet, out iconIndex);

			FrameRecord icon = new FrameRecord();
			icon.SetSequenceNumber(iconSet);
			icon.SetCount(iconIndex);
			sortCondition.byoy(icon);
			break;
		}

		a.Add(sortCondition);

		a.Add(new UnknownRecord3());
	}

	/// <summary>
	/// Joins the non-blank items with commas and drops the final comma. "Low", " ", "High" gives
	/// "Low,High", and an empty or all-blank list gives an empty string.
	/// </summary>
	private static string ConvertCustomList(IEnumerable<string> a) {
		var builder = new StringBuilder();
		foreach (var item in a) {
			if (!Utilities.IsNullOrWhiteSpace(item))
				builder.Append(item).Append(',');
		}

		if (builder.Length > 0) {
			--builder.Length;
		}

		return builder.ToString();
	}
}

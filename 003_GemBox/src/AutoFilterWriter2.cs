using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal static class AutoFilterWriter2
{
    /// <summary>
    /// Writes one filter column element. An empty column produces no output at all, not even an
    /// empty element.
    /// </summary>
    private static void WriteFilterColumn(XmlWriter2 writer, FilterColumn column, StyleSheetBuilder2 styles)
    {
        if (column.IsEmpty())
        {
            return;
        }

        writer.WriteStartElement(StringTable.GetLabel(-535089862));
        writer.WriteAttribute(StringTable.GetLabel(-535091048), column.Index);
        // Boolean attributes here are written only when they differ from the default. Hidden is
        // written only as true, the button flag only as false.
        if (column.HiddenAutoButton)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535091052), true);
        }

        if (!column.ShowButton)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535091065), false);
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
                    // Custom filter values need the owning workbook's date system, because
                    // DateTime operands are encoded as serial numbers that depend on it.
                    WriteCustomFilter(writer, (CustomFilter)column.Filter, column.GetCollection().GetAutoFilter().Range.Parent.Parent.Use1904DateSystem);
                    break;
                case FilterType.Dynamic:
                    WriteDynamicFilter(writer, (DynamicFilter)column.Filter);
                    break;
                case FilterType.Color:
                    WriteColorFilter(writer, (ColorFilter)column.Filter, styles);
                    break;
                case FilterType.Icon:
                    WriteIconFilter(writer, (IconFilter)column.Filter);
                    break;
            }
        }

        // The extension list is stored as ready-made XML and copied verbatim. It must already be
        // well formed and go last inside the column.
        if (column.GetExtensionList() is string extensionList)
        {
            writer.WriteRaw(extensionList);
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a values filter. Null entries and whitespace-only strings are not written as items.
    /// Either one only switches on the blank flag attribute, which must be written before any child
    /// element.
    /// </summary>
    private static void WriteValuesFilter(XmlWriter2 writer, ValuesFilter filter)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535091032));

        string text;
        var hasBlank = false;
        text = null;

        var dateGroups = new DateTimeGroupSet();
        foreach (var value in filter.Values)
        {
            if (value == null)
            {
                hasBlank = true;
            }
            else if (value is DateTimeGroup group)
            {
                dateGroups.Remove(group);
            }
            else if ((text = value as string) != null && Utilities.IsNullOrWhiteSpace(text))
            {
                hasBlank = true;
            }
        }

        if (hasBlank)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535718975), true);
        }

        if (!string.IsNullOrEmpty(filter.calendarType))
        {
            writer.WriteAttribute(StringTable.GetLabel(-535091142), filter.calendarType);
        }

        // Identical strings are written once. The check uses the default HashSet comparer, which
        // is ordinal and case-sensitive, so "A" and "a" both appear.
        var written = new HashSet<string>();
        foreach (var value in filter.Values)
        {
            if (value == null)
            {
                continue;
            }

            if ((text = value as string) != null)
            {
                if (!Utilities.IsNullOrWhiteSpace(text) && !written.Contains(text))
                {
                    // Duplicates are detected on the raw text, but the stored value is the escaped
                    // form.
                    writer.WriteElementValue(StringTable.GetLabel(-535794989), UnicodeEscaper.Capitalize(text, false));

                    written.Add(text);
                }
            }
            else
            {
                var group = (DateTimeGroup)value;
                if (dateGroups.Contains(group))
                {
                    WriteDateGroupItem(writer, group);
                }
            }
        }

        writer.WriteEndElement();
    }
    private static void WriteTop10Filter(XmlWriter2 writer, Top10Filter filter)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535091034));
        if (!filter.Top)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535371736), false);
        }

        if (filter.Percent)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535601105), true);
        }

        writer.WriteAttribute(StringTable.GetLabel(-535384733), filter.Value);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a custom filter with one or two conditions. And == null means a single condition. And
    /// == true adds the "and" attribute. And == false omits the attribute but still writes the
    /// second condition.
    /// </summary>
    private static void WriteCustomFilter(XmlWriter2 writer, CustomFilter filter, bool use1904DateSystem)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535090990));
        if (filter.And ?? false)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535373657), true);
        }

        writer.WriteStartElement(StringTable.GetLabel(-535091119));
        // Equal is the default operator, so it is left out. The same rule applies to the second
        // condition below.
        if (filter.Operator != FilterOperator.Equal)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535799110), GetOperatorName(filter.Operator));
        }

        // The operand is formatted with the invariant culture before escaping, so the output does
        // not depend on the machine's locale.
        writer.WriteAttribute(StringTable.GetLabel(-535384733), UnicodeEscaper.Capitalize(FormatFilterValue(filter.Value, use1904DateSystem), false));
        writer.WriteEndElement();
        if (filter.And != null)
        {
            writer.WriteStartElement(StringTable.GetLabel(-535091119));
            if (filter.Operator2 != FilterOperator.Equal)
            {
                writer.WriteAttribute(StringTable.GetLabel(-535799110), GetOperatorName(filter.Operator2));
            }

            writer.WriteAttribute(StringTable.GetLabel(-535384733), UnicodeEscaper.Capitalize(FormatFilterValue(filter.Value2, use1904DateSystem), false));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
    private static void WriteDynamicFilter(XmlWriter2 writer, DynamicFilter filter)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535091002));
        writer.WriteAttribute(StringTable.GetLabel(-535819296), GetDynamicFilterTypeName(filter.DynamicFilterType));
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a color filter. A negated filter is written as the cell-color flag set to false. The
    /// style index is written only when a source style exists, and it must already be registered in
    /// the style builder.
    /// </summary>
    private static void WriteColorFilter(XmlWriter2 writer, ColorFilter filter, StyleSheetBuilder2 styles)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535090966));
        if (filter.IsNegated())
        {
            writer.WriteAttribute(StringTable.GetLabel(-535091132), false);
        }

        if (filter.GetSource() != null)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535091084), styles.FindStyleIndex(filter.GetSource()));
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an icon filter. With NoIcon the icon set falls back to ThreeArrows and no icon id is
    /// written. With any other style both the set name and the id are written.
    /// </summary>
    private static void WriteIconFilter(XmlWriter2 writer, IconFilter filter)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535091172));
        if (filter.GetIcon().IconStyle != SpreadsheetIconStyle.NoIcon)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535090275), ConditionalFormatSerializer.GetIconSetName(filter.GetIcon().IconStyle));
            writer.WriteAttribute(StringTable.GetLabel(-535091104), filter.GetIcon().Id);
        }
        else
        {
            writer.WriteAttribute(StringTable.GetLabel(-535090275), ConditionalFormatSerializer.GetIconSetName(SpreadsheetIconStyle.ThreeArrows));
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Converts a filter operand to its XML text. Null and DBNull become "". Every numeric type is
    /// widened to double and uses the same number format, so 5 (int) and 5.0 (double) give the same
    /// text. A DateTime becomes its serial number in the given date system. Booleans map to fixed
    /// labels. Anything else uses invariant ToString, and whitespace-only text collapses to "".
    /// </summary>
    private static string FormatFilterValue(object value, bool use1904DateSystem)
    {
        switch (Convert.GetTypeCode(value))
        {
            case TypeCode.Empty:
            case TypeCode.DBNull:
            {
                return string.Empty;
            }
            case TypeCode.Double:
            {
                return ((double)value).ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
            }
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
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
            }
            case TypeCode.DateTime:
            {
                return Utilities.GetEncodedDateTime((DateTime)value, use1904DateSystem).ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
            }
            case TypeCode.Boolean:
            {
                return (bool)value ? StringTable.GetLabel(-535675958) : StringTable.GetLabel(-535726731);
            }
            default:
            {
                var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                return Utilities.IsNullOrWhiteSpace(text) ? string.Empty : text;
            }
        }
    }
    /// <summary>
    /// Writes one date group item. The year is always written. Each smaller component is written
    /// only when the level test passes and the value differs from its default: month 1, day 1, hour
    /// 0, minute 0, second 0. For example, 2021-03-01 at a level that passes the day test gives
    /// year 2021 and month 3, and no day, because the day is 1. Which components pass depends on
    /// the declared order of DateTimeGroupLevel.
    /// </summary>
    private static void WriteDateGroupItem(XmlWriter2 writer, DateTimeGroup group)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535091155));

        var level = group.Level;
        writer.WriteAttribute(StringTable.GetLabel(-535090293), GetDateTimeGroupingName(level));

        var dateTime = group.DateTime;
        writer.WriteAttribute(StringTable.GetLabel(-535816949), dateTime.Year);
        if (level <= DateTimeGroupLevel.Month && dateTime.Month != 1)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535816954), dateTime.Month);
        }

        if (level <= DateTimeGroupLevel.Day && dateTime.Day != 1)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535816910), dateTime.Day);
        }

        if (level <= DateTimeGroupLevel.Hour && dateTime.Hour != 0)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535816832), dateTime.Hour);
        }

        if (level <= DateTimeGroupLevel.Minute && dateTime.Minute != 0)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535816773), dateTime.Minute);
        }

        if (level <= DateTimeGroupLevel.Second && dateTime.Second != 0)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535816792), dateTime.Second);
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Maps a grouping level to its attribute name. Levels outside Year through Second throw
    /// NotSupportedException.
    /// </summary>
    private static string GetDateTimeGroupingName(DateTimeGroupLevel level)
    {
        switch (level)
        {
            case DateTimeGroupLevel.Year:
            {
                return StringTable.GetLabel(-535816949);
            }
            case DateTimeGroupLevel.Month:
            {
                return StringTable.GetLabel(-535816954);
            }
            case DateTimeGroupLevel.Day:
            {
                return StringTable.GetLabel(-535816910);
            }
            case DateTimeGroupLevel.Hour:
            {
                return StringTable.GetLabel(-535816832);
            }
            case DateTimeGroupLevel.Minute:
            {
                return StringTable.GetLabel(-535816773);
            }
            case DateTimeGroupLevel.Second:
            {
                return StringTable.GetLabel(-535816792);
            }
            default:
            {
                throw new NotSupportedException();
            }
        }
    }
    /// <summary>
    /// Maps an operator to its XML name. Any value not listed throws. A new FilterOperator member
    /// must be added here before it can be saved.
    /// </summary>
    private static string GetOperatorName(FilterOperator filterOperator)
    {
        switch (filterOperator)
        {
            case FilterOperator.Equal:
            {
                return StringTable.GetLabel(-535600272);
            }
            case FilterOperator.GreaterThan:
            {
                return StringTable.GetLabel(-535514711);
            }
            case FilterOperator.GreaterThanOrEqual:
            {
                return StringTable.GetLabel(-535514661);
            }
            case FilterOperator.LessThan:
            {
                return StringTable.GetLabel(-535514732);
            }
            case FilterOperator.LessThanOrEqual:
            {
                return StringTable.GetLabel(-535514749);
            }
            case FilterOperator.NotEqual:
            {
                return StringTable.GetLabel(-535515547);
            }
            default:
            {
                throw new NotSupportedException();
            }
        }
    }
    /// <summary>
    /// Maps each dynamic filter type to its XML name. Unlisted values throw NotSupportedException,
    /// so new enum members need a case here.
    /// </summary>
    private static string GetDynamicFilterTypeName(DynamicFilterType type)
    {
        switch (type)
        {
            case DynamicFilterType.AboveAverage:
            {
                return StringTable.GetLabel(-535090178);
            }
            case DynamicFilterType.BelowAverage:
            {
                return StringTable.GetLabel(-535090207);
            }
            case DynamicFilterType.LastMonth:
            {
                return StringTable.GetLabel(-535090412);
            }
            case DynamicFilterType.LastQuarter:
            {
                return StringTable.GetLabel(-535090348);
            }
            case DynamicFilterType.LastWeek:
            {
                return StringTable.GetLabel(-535090534);
            }
            case DynamicFilterType.LastYear:
            {
                return StringTable.GetLabel(-535090551);
            }
            case DynamicFilterType.Month1:
            {
                return StringTable.GetLabel(-535090445);
            }
            case DynamicFilterType.Month2:
            {
                return StringTable.GetLabel(-535090459);
            }
            case DynamicFilterType.Month3:
            {
                return StringTable.GetLabel(-535090665);
            }
            case DynamicFilterType.Month4:
            {
                return StringTable.GetLabel(-535090631);
            }
            case DynamicFilterType.Month5:
            {
                return StringTable.GetLabel(-535090645);
            }
            case DynamicFilterType.Month6:
            {
                return StringTable.GetLabel(-535090652);
            }
            case DynamicFilterType.Month7:
            {
                return StringTable.GetLabel(-535090595);
            }
            case DynamicFilterType.Month8:
            {
                return StringTable.GetLabel(-535090602);
            }
            case DynamicFilterType.Month9:
            {
                return StringTable.GetLabel(-535090609);
            }
            case DynamicFilterType.Month10:
            {
                return StringTable.GetLabel(-535090568);
            }
            case DynamicFilterType.Month11:
            {
                return StringTable.GetLabel(-535090574);
            }
            case DynamicFilterType.Month12:
            {
                return StringTable.GetLabel(-535090580);
            }
            case DynamicFilterType.NextMonth:
            {
                return StringTable.GetLabel(-535090428);
            }
            case DynamicFilterType.NextQuarter:
            {
                return StringTable.GetLabel(-535090362);
            }
            case DynamicFilterType.NextWeek:
            {
                return StringTable.GetLabel(-535090504);
            }
            case DynamicFilterType.NextYear:
            {
                return StringTable.GetLabel(-535090505);
            }
            case DynamicFilterType.Null:
            {
                return StringTable.GetLabel(-535649525);
            }
            case DynamicFilterType.Quarter1:
            {
                return StringTable.GetLabel(-535090452);
            }
            case DynamicFilterType.Quarter2:
            {
                return StringTable.GetLabel(-535090658);
            }
            case DynamicFilterType.Quarter3:
            {
                return StringTable.GetLabel(-535090688);
            }
            case DynamicFilterType.Quarter4:
            {
                return StringTable.GetLabel(-535090638);
            }
            case DynamicFilterType.ThisMonth:
            {
                return StringTable.GetLabel(-535090380);
            }
            case DynamicFilterType.ThisQuarter:
            {
                return StringTable.GetLabel(-535090328);
            }
            case DynamicFilterType.ThisWeek:
            {
                return StringTable.GetLabel(-535090522);
            }
            case DynamicFilterType.ThisYear:
            {
                return StringTable.GetLabel(-535090475);
            }
            case DynamicFilterType.Today:
            {
                return StringTable.GetLabel(-535090586);
            }
            case DynamicFilterType.Tomorrow:
            {
                return StringTable.GetLabel(-535090492);
            }
            case DynamicFilterType.YearToDate:
            {
                return StringTable.GetLabel(-535089774);
            }
            case DynamicFilterType.Yesterday:
            {
                return StringTable.GetLabel(-535090396);
            }
            default:
            {
                throw new NotSupportedException();
            }
        }
    }
    /// <summary>
    /// Writes one sort condition. Its reference is a single row or column slice of the sort range
    /// at ColumnRowIndex. With LeftToRight it is the full-width row; otherwise it is the
    /// full-height column. For example, a 3-wide, 10-high range with index 2 sorted top to bottom
    /// gives the third column, 1 wide and 10 high.
    /// </summary>
    private static void WriteSortCondition(XmlWriter2 writer, SortLevel level, StyleSheetBuilder2 styles)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535089821));

        var sortState = level.GetCollection().GetSortState();
        var range = sortState.LeftToRight ? sortState.Range.GetSubrangeRelative(level.ColumnRowIndex, 0, sortState.Range.Width, 1) : sortState.Range.GetSubrangeRelative(0, level.ColumnRowIndex, 1, sortState.Range.Height);
        writer.WriteAttribute(StringTable.GetLabel(-535688132), range.ToReferenceString(false));
        if (level.Descending)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535089670), true);
        }

        // The attribute is written whenever the list has entries, even if they are all blank. In
        // that case the joined text is "".
        if (level.CustomList.Count > 0)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535089685), UnicodeEscaper.Capitalize(JoinCustomList(level.CustomList), false));
        }

        // CellHasHiddenAttributes is treated as the default sort-by kind, so nothing is written
        // for it. The other kinds must be supported by GetSortByName, or it throws.
        if (level.GetSortBy() != ConditionalFormatKind.CellHasHiddenAttributes)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535089715), GetSortByName(level.GetSortBy()));
        }

        // The style must already be registered with the style builder so that FindStyleIndex can
        // resolve it.
        if (level.style != null)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535091084), styles.FindStyleIndex(level.style));
        }

        if (level.GetIcon().IconStyle != SpreadsheetIconStyle.NoIcon)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535090275), ConditionalFormatSerializer.GetIconSetName(level.GetIcon().IconStyle));
            writer.WriteAttribute(StringTable.GetLabel(-535091104), level.GetIcon().Id);
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Joins the non-blank entries with commas and trims the final comma. For example, ["a", " ",
    /// "b"] gives "a,b", and a list of only blanks gives "".
    /// </summary>
    private static string JoinCustomList(IEnumerable<string> items)
    {
        var builder = new StringBuilder();
        foreach (var item in items)
        {
            if (!Utilities.IsNullOrWhiteSpace(item))
            {
                builder.Append(item).Append(',');
            }
        }

        if (builder.Length > 0)
        {
            var target = builder;
            var length = target.Length - 1;
            target.Length = length;
        }

        return builder.ToString();
    }
    /// <summary>
    /// Only the four listed kinds have names. Any other kind throws the shared enum error.
    /// </summary>
    private static string GetSortByName(ConditionalFormatKind kind)
    {
        switch (kind)
        {
            case ConditionalFormatKind.CellColor:
            {
                return StringTable.GetLabel(-535091132);
            }
            case ConditionalFormatKind.FontColor:
            {
                return StringTable.GetLabel(-535089910);
            }
            case ConditionalFormatKind.CellIcon:
            {
                return StringTable.GetLabel(-535369858);
            }
            case ConditionalFormatKind.Values:
            {
                return StringTable.GetLabel(-535592758);
            }
            default:
            {
                throw EnumMappings.CreateEnumError(kind);
            }
        }
    }
    /// <summary>
    /// Writes the auto-filter element. It does nothing for a null filter. Children go in a fixed
    /// order: filter columns, then the sort state, then any raw extension list. Reordering them
    /// changes the produced XML.
    /// </summary>
    public static void WriteAutoFilter(XmlWriter2 writer, AutoFilter autoFilter, StyleSheetBuilder2 styles)
    {
        if (autoFilter == null)
        {
            return;
        }

        writer.WriteStartElement(StringTable.GetLabel(-535090025));
        writer.WriteAttribute(StringTable.GetLabel(-535688132), autoFilter.Range.ToReferenceString(false));

        // Only used columns are visited, and WriteFilterColumn still skips any column that reports
        // itself empty.
        foreach (var column in autoFilter.Columns.GetUsedColumns())
        {
            WriteFilterColumn(writer, column, styles);
        }

        // The sort state is nested inside the auto-filter only when it has content, so an empty
        // sort leaves no element.
        if (!autoFilter.Sort.IsEmpty())
        {
            WriteSortState(writer, autoFilter.Sort, styles);
        }

        if (autoFilter.GetExtensionList() is string extensionList)
        {
            writer.WriteRaw(extensionList);
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a sort state, and does nothing for null. It is called both on its own and nested
    /// inside an auto-filter. The range, flags and method must come before the condition children,
    /// and the extension list comes last.
    /// </summary>
    public static void WriteSortState(XmlWriter2 writer, SortState sortState, StyleSheetBuilder2 styles)
    {
        if (sortState == null)
        {
            return;
        }

        writer.WriteStartElement(StringTable.GetLabel(-535089875));
        writer.WriteAttribute(StringTable.GetLabel(-535688132), sortState.Range.ToReferenceString(false));
        if (sortState.LeftToRight)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535089827), true);
        }

        if (sortState.CaseSensitive)
        {
            writer.WriteAttribute(StringTable.GetLabel(-535089842), true);
        }

        if (!string.IsNullOrEmpty(sortState.sortMethod))
        {
            writer.WriteAttribute(StringTable.GetLabel(-535089806), sortState.sortMethod);
        }

        // Conditions are written in collection order, which is the sort priority order.
        foreach (var level in sortState.Levels)
        {
            WriteSortCondition(writer, level, styles);
        }

        if (sortState.GetExtensionList() is string extensionList)
        {
            writer.WriteRaw(extensionList);
        }

        writer.WriteEndElement();
    }
}

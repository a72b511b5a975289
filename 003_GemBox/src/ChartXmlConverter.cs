/*
 * Converts chart settings between enum values and the text tokens used in chart XML, and reads and
 * writes the cached data behind chart series and labels. Each Parse method compares its input with
 * labels from StringTable.GetLabel and usually falls back to a fixed default when nothing matches.
 * The matching Format method maps back and throws the error from EnumMappings.CreateEnumError for
 * unlisted values. The Read methods walk child nodes from XElementHandle.TakeNodes into
 * ReportTable caches and pad the point lists to the declared count, while the Write methods emit
 * nested elements through XmlWriter2, choosing between a formula-backed reference with a cache and
 * literal values. Reference text is rebuilt through CellRow.Parse only when both a package context
 * and a worksheet are supplied; otherwise it passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;

internal static partial class ChartXmlConverter
{
    /// <summary>
    /// Only two labels are recognised, and any other input returns the caller's default. The
    /// Standard and Clustered labels that FormatGrouping writes therefore come back as
    /// defaultValue, not as their own groupings.
    /// </summary>
    public static ChartGrouping ParseGrouping(string value, ChartGrouping defaultValue)
    {
        if (value == StringTable.GetLabel(-535086960))
            return ChartGrouping.PercentStacked;
        else if (value == StringTable.GetLabel(-535086971))
            return ChartGrouping.Stacked;
        else
            return defaultValue;
    }

    /// <summary>
    /// Covers all four groupings. Any other enum value throws instead of falling back.
    /// </summary>
    public static string FormatGrouping(ChartGrouping value)
    {
        switch (value)
        {
            case ChartGrouping.Standard:
                return StringTable.GetLabel(-535504865);
            case ChartGrouping.Clustered:
                return StringTable.GetLabel(-535086925);
            case ChartGrouping.Stacked:
                return StringTable.GetLabel(-535086971);
            case ChartGrouping.PercentStacked:
                return StringTable.GetLabel(-535086960);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// Right is the fallback, so Right's own label (written by FormatLegendPosition) and any
    /// unknown text both give Right without a comparison of their own.
    /// </summary>
    public static ChartLegendPosition ParseLegendPosition(string value)
    {
        if (value == StringTable.GetLabel(-535599854))
            return ChartLegendPosition.Left;
        else if (value == StringTable.GetLabel(-535599838))
            return ChartLegendPosition.Top;
        else if (value == StringTable.GetLabel(-535599654))
            return ChartLegendPosition.Bottom;
        else if (value == StringTable.GetLabel(-535819655))
            return ChartLegendPosition.TopRight;
        else
            return ChartLegendPosition.Right;
    }

    public static string FormatLegendPosition(ChartLegendPosition value)
    {
        switch (value)
        {
            case ChartLegendPosition.Left:
                return StringTable.GetLabel(-535599854);
            case ChartLegendPosition.Top:
                return StringTable.GetLabel(-535599838);
            case ChartLegendPosition.Bottom:
                return StringTable.GetLabel(-535599654);
            case ChartLegendPosition.TopRight:
                return StringTable.GetLabel(-535819655);
            case ChartLegendPosition.Right:
                return StringTable.GetLabel(-535606900);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// Zero is the fallback, so its own label and any unrecognised text both resolve to Zero.
    /// </summary>
    public static EmptyCellDisplayMode ParseEmptyCellMode(string value)
    {
        if (value == StringTable.GetLabel(-535086941))
            return EmptyCellDisplayMode.Gaps;
        else if (value == StringTable.GetLabel(-535366014))
            return EmptyCellDisplayMode.ConnectDataPointsWithLine;
        else
            return EmptyCellDisplayMode.Zero;
    }

    public static string FormatEmptyCellMode(EmptyCellDisplayMode value)
    {
        switch (value)
        {
            case EmptyCellDisplayMode.Zero:
                return StringTable.GetLabel(-535600181);
            case EmptyCellDisplayMode.Gaps:
                return StringTable.GetLabel(-535086941);
            case EmptyCellDisplayMode.ConnectDataPointsWithLine:
                return StringTable.GetLabel(-535366014);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// vert takes precedence, and rot is checked only when vert matches none of the six labels:
    /// three labels give Rotate90, one gives Rotate270 and two give Stacked. For example, an
    /// unmatched vert with rot 5400000 gives Rotate90, and rot 0 gives Horizontal.
    /// </summary>
    public static ChartTitleDirection ParseTitleDirection(string vert, int rot)
    {
        if (vert == StringTable.GetLabel(-535604559) || vert == StringTable.GetLabel(-535086883) || vert == StringTable.GetLabel(-535086902))
            return ChartTitleDirection.Rotate90;
        else if (vert == StringTable.GetLabel(-535086850))
            return ChartTitleDirection.Rotate270;
        else if (vert == StringTable.GetLabel(-535086868) || vert == StringTable.GetLabel(-535087074))
            return ChartTitleDirection.Stacked;

        // Only exact matches count. A rot of 5399999, or any value other than plus or minus
        // 5400000, falls through to Horizontal.
        if (rot == 5400000)
            return ChartTitleDirection.Rotate90;
        else if (rot == -5400000)
            return ChartTitleDirection.Rotate270;
        
        return ChartTitleDirection.Horizontal;
    }

    /// <summary>
    /// A null direction writes nothing. The three non-stacked directions share one label, which
    /// ParseTitleDirection does not match, so on reading they are told apart only by the pending
    /// index set after it: none, 5400000 or -5400000, which are the rot values ParseTitleDirection
    /// checks. Stacked writes a label that the parser maps straight back to Stacked.
    /// </summary>
    public static void WriteTitleDirection(ChartTitleDirection? value, StyleTextBuilder writer)
    {
        if (value != null)
        {
            switch (value.Value)
            {
                case ChartTitleDirection.Horizontal:
                    writer.SetLabel(StringTable.GetLabel(-535087101));
                    break;
                case ChartTitleDirection.Rotate90:
                    writer.SetLabel(StringTable.GetLabel(-535087101));
                    writer.SetPendingIndex(5400000);
                    break;
                case ChartTitleDirection.Rotate270:
                    writer.SetLabel(StringTable.GetLabel(-535087101));
                    writer.SetPendingIndex(-5400000);
                    break;
                case ChartTitleDirection.Stacked:
                    writer.SetLabel(StringTable.GetLabel(-535086868));
                    break;
                default:
                    throw EnumMappings.CreateEnumError(value);
            }
        }
    }

    /// <summary>
    /// Unlike most parsers here, unknown text throws an error built from the type name and the
    /// offending value instead of returning a default. It uses the same four labels as the legend
    /// positions Left, Top, Bottom and Right.
    /// </summary>
    public static BorderSide3 ParseElementSide(string position)
    {
        if (position == StringTable.GetLabel(-535599654))
            return BorderSide3.Bottom;
        else if (position == StringTable.GetLabel(-535599854))
            return BorderSide3.Left;
        else if (position == StringTable.GetLabel(-535599838))
            return BorderSide3.Top;
        else if (position == StringTable.GetLabel(-535606900))
            return BorderSide3.Right;
        else
            throw EnumMappings.CreateError(typeof(BorderSide3).Name, position);
    }

    public static string FormatElementSide(BorderSide3 value)
    {
        switch (value)
        {
            case BorderSide3.Bottom:
                return StringTable.GetLabel(-535599654);
            case BorderSide3.Left:
                return StringTable.GetLabel(-535599854);
            case BorderSide3.Top:
                return StringTable.GetLabel(-535599838);
            case BorderSide3.Right:
                return StringTable.GetLabel(-535606900);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// Cross is the fallback, so the Cross label written by FormatTickMarkType is read back only
    /// through the final else.
    /// </summary>
    public static TickMarkType ParseTickMarkType(string value)
    {
        if (value == StringTable.GetLabel(-535672395))
            return TickMarkType.None;
        else if (value == StringTable.GetLabel(-535810334))
            return TickMarkType.Inside;
        else if (value == StringTable.GetLabel(-535087042))
            return TickMarkType.Outside;
        else
            return TickMarkType.Cross;
    }

    /// <summary>
    /// This is the inverse of ParseTickMarkType. Values outside the four cases throw.
    /// </summary>
    public static string FormatTickMarkType(TickMarkType value)
    {
        switch (value)
        {
            case TickMarkType.None:
                return StringTable.GetLabel(-535672395);
            case TickMarkType.Inside:
                return StringTable.GetLabel(-535810334);
            case TickMarkType.Outside:
                return StringTable.GetLabel(-535087042);
            case TickMarkType.Cross:
                return StringTable.GetLabel(-535087064);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// NextToAxis is the fallback, covering both its own label and any unrecognised text.
    /// </summary>
    public static AxisLabelsPosition ParseAxisLabelsPosition(string value)
    {
        if (value == StringTable.GetLabel(-535672395))
            return AxisLabelsPosition.None;
        else if (value == StringTable.GetLabel(-535087068))
            return AxisLabelsPosition.Low;
        else if (value == StringTable.GetLabel(-535087010))
            return AxisLabelsPosition.High;
        else
            return AxisLabelsPosition.NextToAxis;
    }

    public static string FormatAxisLabelsPosition(AxisLabelsPosition value)
    {
        switch (value)
        {
            case AxisLabelsPosition.None:
                return StringTable.GetLabel(-535672395);
            case AxisLabelsPosition.Low:
                return StringTable.GetLabel(-535087068);
            case AxisLabelsPosition.High:
                return StringTable.GetLabel(-535087010);
            case AxisLabelsPosition.NextToAxis:
                return StringTable.GetLabel(-535087031);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// Days is the fallback, covering both its own label and unknown text.
    /// </summary>
    public static TimeUnit ParseTimeUnit(string value)
    {
        if (value == StringTable.GetLabel(-535087034))
            return TimeUnit.Months;
        else if (value == StringTable.GetLabel(-535086989))
            return TimeUnit.Years;
        else
            return TimeUnit.Days;
    }

    public static string FormatTimeUnit(TimeUnit value)
    {
        switch (value)
        {
            case TimeUnit.Months:
                return StringTable.GetLabel(-535087034);
            case TimeUnit.Years:
                return StringTable.GetLabel(-535086989);
            case TimeUnit.Days:
                return StringTable.GetLabel(-535086993);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// Labels are tried in order and the first match wins. Auto has no label of its own and is
    /// returned only when nothing matches.
    /// </summary>
    public static MarkerType ParseMarkerType(string value)
    {
        if (value == StringTable.GetLabel(-535367626)) return MarkerType.Circle;
        if (value == StringTable.GetLabel(-535086182)) return MarkerType.Dash;
        if (value == StringTable.GetLabel(-535086208)) return MarkerType.Diamond;
        if (value == StringTable.GetLabel(-535086164)) return MarkerType.Dot;
        if (value == StringTable.GetLabel(-535672395)) return MarkerType.None;
        if (value == StringTable.GetLabel(-535086146)) return MarkerType.Picture;
        if (value == StringTable.GetLabel(-535600242)) return MarkerType.Plus;
        if (value == StringTable.GetLabel(-535367645)) return MarkerType.Square;
        if (value == StringTable.GetLabel(-535086187)) return MarkerType.Star;
        if (value == StringTable.GetLabel(-535086170)) return MarkerType.Triangle;
        if (value == StringTable.GetLabel(-535606028)) return MarkerType.X;

        return MarkerType.Auto;
    }

    public static string FormatMarkerType(MarkerType value)
    {
        switch (value)
        {
            case MarkerType.Circle: return StringTable.GetLabel(-535367626);
            case MarkerType.Dash: return StringTable.GetLabel(-535086182);
            case MarkerType.Diamond: return StringTable.GetLabel(-535086208);
            case MarkerType.Dot: return StringTable.GetLabel(-535086164);
            case MarkerType.None: return StringTable.GetLabel(-535672395);
            case MarkerType.Picture: return StringTable.GetLabel(-535086146);
            case MarkerType.Plus: return StringTable.GetLabel(-535600242);
            case MarkerType.Square: return StringTable.GetLabel(-535367645);
            case MarkerType.Star: return StringTable.GetLabel(-535086187);
            case MarkerType.Triangle: return StringTable.GetLabel(-535086170);
            case MarkerType.X: return StringTable.GetLabel(-535606028);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// The input is compared against a mix of StringTable labels and the one-letter literals "b",
    /// "l", "r" and "t", and unmatched input throws NotSupportedException rather than defaulting.
    /// FormatDataLabelPosition writes Bottom, Left, Right and Top through the StringTable labels
    /// shared with legend positions, not these literals.
    /// </summary>
    public static DataLabelPosition ParseDataLabelPosition(string value)
    {
        if (value == StringTable.GetLabel(-535086123))
            return DataLabelPosition.BestFit;
        else if (value == "b")
            return DataLabelPosition.Bottom;
        else if (value == StringTable.GetLabel(-535086141))
            return DataLabelPosition.Center;
        else if (value == StringTable.GetLabel(-535086083))
            return DataLabelPosition.InsideBase;
        else if (value == StringTable.GetLabel(-535086105))
            return DataLabelPosition.InsideEnd;
        else if (value == "l")
            return DataLabelPosition.Left;
        else if (value == StringTable.GetLabel(-535086102))
            return DataLabelPosition.OutsideEnd;
        else if (value == "r")
            return DataLabelPosition.Right;
        else if (value == "t")
            return DataLabelPosition.Top;

        throw new NotSupportedException();
    }

    /// <summary>
    /// Unlisted enum values throw the error from EnumMappings.CreateEnumError.
    /// </summary>
    public static string FormatDataLabelPosition(DataLabelPosition value)
    {
        switch (value)
        {
            case DataLabelPosition.BestFit:
                return StringTable.GetLabel(-535086123);
            case DataLabelPosition.Bottom:
                return StringTable.GetLabel(-535599654);
            case DataLabelPosition.Center:
                return StringTable.GetLabel(-535086141);
            case DataLabelPosition.InsideBase:
                return StringTable.GetLabel(-535086083);
            case DataLabelPosition.InsideEnd:
                return StringTable.GetLabel(-535086105);
            case DataLabelPosition.Left:
                return StringTable.GetLabel(-535599854);
            case DataLabelPosition.OutsideEnd:
                return StringTable.GetLabel(-535086102);
            case DataLabelPosition.Right:
                return StringTable.GetLabel(-535606900);
            case DataLabelPosition.Top:
                return StringTable.GetLabel(-535599838);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// When every series agrees on AreMarkersDisplayed (all true or all false, which also holds for
    /// an empty series list because All returns true on an empty sequence), ShowMarkers decides:
    /// without markers the SeriesFormatting token is used, and with markers the Marker token. When
    /// the series disagree, SmoothLines and ShowMarkers choose among the Smooth, SmoothMarker, Line
    /// and LineMarker tokens that FormatScatterStyle uses.
    /// </summary>
    public static string GetScatterStyleName(ScatterChart chart)
    {
        if (chart.Series.All(series => series.SeriesBaseExtended.AreMarkersDisplayed == true) || chart.Series.All(series => series.SeriesBaseExtended.AreMarkersDisplayed == false))
        {
            if (!chart.ShowMarkers)
                return FormatScatterStyle(chart.SeriesFormatting);
            else
                return StringTable.GetLabel(-535794121);
        }
        else if (chart.SmoothLines)
        {
            if (!chart.ShowMarkers)
                return StringTable.GetLabel(-535086317);
            else
                return StringTable.GetLabel(-535086336);
        }
        else
        {
            if (!chart.ShowMarkers)
                return StringTable.GetLabel(-535086285);
            else
                return StringTable.GetLabel(-535086290);
        }
    }

    /// <summary>
    /// Unlisted values fall back to the None token instead of throwing, unlike most Format methods
    /// here.
    /// </summary>
    public static string FormatScatterStyle(ScatterStyle value)
    {
        switch (value)
        {
            case ScatterStyle.None:
                return StringTable.GetLabel(-535672395);
            case ScatterStyle.Marker:
                return StringTable.GetLabel(-535794121);
            case ScatterStyle.Line:
                return StringTable.GetLabel(-535086285);
            case ScatterStyle.Smooth:
                return StringTable.GetLabel(-535086317);
            case ScatterStyle.SmoothMarker:
                return StringTable.GetLabel(-535086336);
            case ScatterStyle.LineMarker:
                return StringTable.GetLabel(-535086290);
            default:
                return StringTable.GetLabel(-535672395);
        }
    }

    /// <summary>
    /// Unknown text gives None, the same result as the None label itself.
    /// </summary>
    public static ScatterStyle ParseScatterStyle(string value)
    {
        if (value == StringTable.GetLabel(-535672395))
            return ScatterStyle.None;
        else if (value == StringTable.GetLabel(-535794121))
            return ScatterStyle.Marker;
        else if (value == StringTable.GetLabel(-535086285))
            return ScatterStyle.Line;
        else if (value == StringTable.GetLabel(-535086317))
            return ScatterStyle.Smooth;
        else if (value == StringTable.GetLabel(-535086336))
            return ScatterStyle.SmoothMarker;
        else if (value == StringTable.GetLabel(-535086290))
            return ScatterStyle.LineMarker;
        else
            return ScatterStyle.None;
    }

    /// <summary>
    /// Unlisted values fall back to the Standard token instead of throwing.
    /// </summary>
    public static string FormatRadarStyle(RadarStyleType value)
    {
        switch (value)
        {
            case RadarStyleType.Standard:
                return StringTable.GetLabel(-535504865);
            case RadarStyleType.Marker:
                return StringTable.GetLabel(-535794121);
            case RadarStyleType.Filled:
                return StringTable.GetLabel(-535086241);
            default:
                return StringTable.GetLabel(-535504865);
        }
    }

    /// <summary>
    /// Unknown text gives Standard, matching the fallback in FormatRadarStyle.
    /// </summary>
    public static RadarStyleType ParseRadarStyle(string value)
    {
        if (value == StringTable.GetLabel(-535504865))
            return RadarStyleType.Standard;
        else if (value == StringTable.GetLabel(-535794121))
            return RadarStyleType.Marker;
        else if (value == StringTable.GetLabel(-535086241))
            return RadarStyleType.Filled;
        else
            return RadarStyleType.Standard;
    }

    /// <summary>
    /// Only Category, Date and Value have tokens, and any other AxisType throws.
    /// </summary>
    public static string FormatAxisType(AxisType value)
    {
        switch (value)
        {
            case AxisType.Category:
                return StringTable.GetLabel(-535086260);
            case AxisType.Date:
                return StringTable.GetLabel(-535086216);
            case AxisType.Value:
                return StringTable.GetLabel(-535086219);
            default:
                throw EnumMappings.CreateEnumError(value);
        }
    }

    /// <summary>
    /// The element is written only when there is a format code or sourceLinked is explicitly false.
    /// A null or empty code with sourceLinked null or true writes nothing.
    /// </summary>
    public static void WriteTextWithFlag(XmlWriter2 writer, string formatCode, bool? sourceLinked)
    {
        if (!string.IsNullOrEmpty(formatCode) || sourceLinked == false)
        {
            writer.WriteStartElement(StringTable.GetLabel(-535086239));
            // An empty code is replaced by a fixed label, so an element written only because
            // sourceLinked is false still carries a code attribute.
            writer.WriteAttribute(StringTable.GetLabel(-535086448), UnicodeEscaper.Capitalize(string.IsNullOrEmpty(formatCode) == true ? StringTable.GetLabel(-535630928) : formatCode, false));
            // The link attribute appears only when sourceLinked has a value; null omits it rather
            // than writing false.
            if (sourceLinked != null)
                writer.WriteAttribute(StringTable.GetLabel(-535086463), sourceLinked.Value);

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Null or empty text is returned as is, so null stays null. Any other text gets a fixed label
    /// prepended.
    /// </summary>
    public static string PrefixText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
 
        return StringTable.GetLabel(-535704661) + text;
    }

    /// <summary>
    /// Only text that starts with '=' is changed. Every occurrence of the trailing label inside it
    /// is first replaced by another label, and the result is then wrapped between a leading label
    /// and that trailing label. Null, empty and non-'=' text are returned unchanged.
    /// </summary>
    public static string QuoteFormulaText(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        if (!StringHelper.StartsWith(value, '='))
            return value;

        return StringTable.GetLabel(-535371962) + value.Replace(StringTable.GetLabel(-535720286), StringTable.GetLabel(-535822045)) + StringTable.GetLabel(-535720286);
    }

    /// <summary>
    /// All point and literal text written below passes through this single escaping step.
    /// </summary>
    private static string EncodeText(string formula)
    {
        return UnicodeEscaper.Capitalize(formula, false);
    }

    /// <summary>
    /// Only direct children are inspected. A reference child fills LabelContainsValueFromCells
    /// through ParseReference, and a cache child fills CachedLabelValues. If either kind repeats,
    /// the last one wins, and other children are ignored.
    /// </summary>
    public static void ApplyDataLabelSettings(XElementHandle parentXElement, PackageLoadContext chartRefSys, ExcelWorksheet chartSheet, ChartDataLabels dataLabels)
    {
        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535599622))
                dataLabels.LabelContainsValueFromCells = ParseReference(current, chartRefSys, chartSheet);
            else if (name == StringTable.GetLabel(-535086412))
                dataLabels.CachedLabelValues = ReadCachedStrings(current);
        }
    }

    /// <summary>
    /// Returns null when there is neither a count child nor a point. A count child allocates a
    /// fixed-size array; otherwise the first point creates a List that is padded with empty strings
    /// up to its index. For example, count 3 with points at 0 and 2 gives {v0, null, v2}, because
    /// unfilled array slots stay null.
    /// </summary>
    private static ICollection<string> ReadCachedStrings(XElementHandle parentXElement)
    {
        IList<string> values = null;

        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535086375))
            {
                values = new string[current.GetInt32Attribute(StringTable.GetLabel(-535384733))];
            }
            else if (name == StringTable.GetLabel(-535810400))
            {
                var idx = current.GetInt32Attribute(StringTable.GetLabel(-535086377));
                // Negative point indexes are skipped entirely.
                if (idx >= 0)
                {
                    if (values == null)
                        values = new List<string>();

                    while (idx >= values.Count)
                        values.Add(String.Empty);

                    foreach (XElementHandle item in current.TakeNodes())
                    {
                        if (item.GetLocalName() == StringTable.GetLabel(-535599790))
                        {
                            // Only the first value child of a point is used, because the loop
                            // stops at the first match.
                            values[idx] = item.TakeValue();
                            break;
                        }
                    }
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Returns the parsed text of the first reference child, or null when there is none.
    /// </summary>
    public static string ReadLabelFormula(XElementHandle parentXElement, PackageLoadContext chartRefSys, ExcelWorksheet chartSheet)
    {
        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            if (current.GetLocalName() == StringTable.GetLabel(-535599622))
                return ParseReference(current, chartRefSys, chartSheet);
        }
        return null;
    }

    /// <summary>
    /// Without both a package context and a sheet, the raw element text is returned. Otherwise the
    /// text is parsed against the sheet's parent workbook using the context's content type map, and
    /// the parts are joined with ';'.
    /// </summary>
    private static string ParseReference(XElementHandle parentXElement, PackageLoadContext chartRefSys, ExcelWorksheet chartSheet)
    {
        if (chartRefSys == null || chartSheet == null)
            return parentXElement.TakeValue();

        var rangeReference = CellRow.Parse(chartSheet.Parent, parentXElement.TakeValue(), null, chartRefSys.GetContentTypeMap());
        return rangeReference.Join(';');
    }

    /// <summary>
    /// Builds one ReportTable from a data element. Reference children set the format text, the two
    /// cache kinds fill the point list, and a multi-level child fills sections. The fourth branch
    /// looks three levels down for a nested reference, and because every reference goes through
    /// SetReferenceFormat, whichever reference comes last in document order sets the format.
    /// </summary>
    public static ReportTable<T> ReadCategoryData<T>(XElementHandle parentXElement, PackageLoadContext chartRefSys, 
        ExcelWorksheet chartSheet, Converter<string, T> valueConverter, bool sparklineGroupCompatible, int? existingSparklineCount)
    {
        var sparklineCache = new ReportTable<T>();

        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535599622))
            {
                SetReferenceFormat(chartRefSys, chartSheet, sparklineCache, current.TakeValue());
            }
            else if (name == StringTable.GetLabel(-535086399) || name == StringTable.GetLabel(-535086352))
            {
                // The label checked here is the cache name that WriteSeriesReference uses for
                // non-numeric data. Merged is never cleared in this method, so once it is set, a
                // later cache of the other kind also gets wrapped set to false.
                if (name == StringTable.GetLabel(-535086399))
                    sparklineCache.SetMerged(true);

                sparklineCache.SetWrapped(!sparklineCache.IsMerged());
                ReadCategoryPoints(current, sparklineCache, valueConverter, sparklineGroupCompatible, existingSparklineCount);
            }
            else if (name == StringTable.GetLabel(-535086353))
            {
                ReadCategoryGroups(current, sparklineCache, valueConverter);
            }
            else if (name == StringTable.GetLabel(-535091187))
            {
                foreach (XElementHandle child in current.TakeNodes())
                {
                    foreach (XElementHandle item in child.TakeNodes())
                    {
                        if (item.GetLocalName() == StringTable.GetLabel(-535086570))
                        {
                            foreach (XElementHandle item2 in item.TakeNodes())
                            {
                                if (item2.GetLocalName() == StringTable.GetLabel(-535090125))
                                    SetReferenceFormat(chartRefSys, chartSheet, sparklineCache, item2.TakeValue());
                            }
                        }
                    }
                }
            }
        }

        return sparklineCache;
    }

    /// <summary>
    /// This is the same pass-through-or-parse rule as ParseReference, but the result is stored as
    /// the cache's format instead of being returned.
    /// </summary>
    private static void SetReferenceFormat<T>(PackageLoadContext chartRefSys, ExcelWorksheet chartSheet, ReportTable<T> sparklineCache, string referenceValue)
    {
        if (chartRefSys == null || chartSheet == null)
        {
            sparklineCache.SetFormat(referenceValue);
            return;
        }

        var rangeReference = CellRow.Parse(chartSheet.Parent, referenceValue, null, chartRefSys.GetContentTypeMap());
        sparklineCache.SetFormat(rangeReference.Join(';'));
    }

    /// <summary>
    /// Replaces Cells with a new list, then reads the declared count into the index, the format
    /// code into the number format, and each point with its own index and converted value. For a
    /// point, the last value child wins. Points are appended in document order; afterwards the
    /// declared count is reconciled with the number of cells read.
    /// </summary>
    public static void ReadCategoryPoints<T>(XElementHandle parentXElement, ReportTable<T> sparklineCache, Converter<string, T> valueConverter, bool sparklineGroupCompatible, int? existingSparklineCount)
    {
        sparklineCache.Cells = new List<ReportTable<T>.ReportCell>();
        int count;

        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535086375))
            {
                sparklineCache.SetIndex(current.GetInt32Attribute(StringTable.GetLabel(-535384733)));
            }
            else if (name == StringTable.GetLabel(-535086448))
            {
                sparklineCache.SetNumberFormat(current.TakeValue());
            }
            else if (name == StringTable.GetLabel(-535810400))
            {
                var point = new ReportTable<T>.ReportCell();
                point.SetIndex(current.GetInt32Attribute(StringTable.GetLabel(-535086377)));

                foreach (XElementHandle item in current.TakeNodes())
                {
                    if (item.GetLocalName() == StringTable.GetLabel(-535599790))
                        point.SetValue(valueConverter(item.TakeValue()));
                }

                sparklineCache.Cells.Add(point);
            }
        }

        // If fewer points are declared than were read, the count is raised. For example, count 2
        // with three points becomes 3.
        if (sparklineCache.GetIndex() < sparklineCache.Cells.Count)
        {
            sparklineCache.SetIndex(sparklineCache.Cells.Count);
        }
        else if (sparklineCache.GetIndex() > sparklineCache.Cells.Count)
        {
            // When more points are declared than were read, a merged cache in sparkline-compatible
            // mode trims the count to the highest point index plus one, or to 0 when there are no
            // points. For example, count 10 with points at 0 and 4 becomes 5. Otherwise, a smaller
            // existingSparklineCount caps the count.
            if (sparklineCache.IsMerged() && sparklineGroupCompatible)
                sparklineCache.SetIndex(sparklineCache.Cells.Count > 0 ? sparklineCache.Cells.Max(sc => sc.GetIndex()) + 1 : 0);
            else if (existingSparklineCount.HasValue && existingSparklineCount.Value < sparklineCache.GetIndex())
                sparklineCache.SetIndex(existingSparklineCount.Value);
            
            // Empty cells fill the remaining gap so that positions 0 to count-1 hold matching
            // indexes. For example, count 5 with cells indexed [0,4] inserts 1, 2 and 3 before the
            // cell for 4 and gives [0,1,2,3,4].
            if (sparklineCache.GetIndex() > sparklineCache.Cells.Count)
            {
                for (count = 0; count < sparklineCache.GetIndex(); count++)
                {
                    if (count > sparklineCache.Cells.Count - 1)
                    {
                        var cell = new ReportTable<T>.ReportCell();
                        cell.SetIndex(count);
                        sparklineCache.Cells.Add(cell);
                    }
                    else if (sparklineCache.Cells[count].GetIndex() != count)
                    {
                        var cell = new ReportTable<T>.ReportCell();
                        cell.SetIndex(count);
                        sparklineCache.Cells.Insert(count, cell);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each level child becomes a ReportSection holding its own points, and the count and format
    /// code are read as in ReadCategoryPoints.
    /// </summary>
    public static void ReadCategoryGroups<T>(XElementHandle parentXElement, ReportTable<T> sparklineCache, Converter<string, T> valueConverter)
    {
        sparklineCache.Sections = new List<ReportTable<T>.ReportSection>();
        int maxPoints;

        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535086375))
            {
                sparklineCache.SetIndex(current.GetInt32Attribute(StringTable.GetLabel(-535384733)));
            }
            else if (name == StringTable.GetLabel(-535086448))
            {
                sparklineCache.SetNumberFormat(current.TakeValue());
            }
            else if (name == StringTable.GetLabel(-535086585))
            {
                var pointGroup = new ReportTable<T>.ReportSection { Cells = new List<ReportTable<T>.ReportCell>() };
                sparklineCache.Sections.Add(pointGroup);

                foreach (XElementHandle item in current.TakeNodes())
                {
                    if (item.GetLocalName() == StringTable.GetLabel(-535810400))
                    {
                        var point = new ReportTable<T>.ReportCell();
                        point.SetIndex(item.GetInt32Attribute(StringTable.GetLabel(-535086377)));

                        foreach (XElementHandle item2 in item.TakeNodes())
                        {
                            if (item2.GetLocalName() == StringTable.GetLabel(-535599790))
                                point.SetValue(valueConverter(item2.TakeValue()));
                        }

                        pointGroup.Cells.Add(point);
                    }
                }
            }
        }

        // Counts the points across all sections, not the longest section. Two levels of 3 points
        // give 6.
        maxPoints = sparklineCache.Sections.SelectMany(q => q.Cells).Count();

        // A declared count lower than the total is raised to the total.
        if (sparklineCache.GetIndex() < maxPoints)
        {
            sparklineCache.SetIndex(maxPoints);
        }
        else if (sparklineCache.GetIndex() > maxPoints)
        {
            // A higher declared count adds one extra section of empty cells indexed 0 to
            // maxPoints-1. For example, declared 4 with sections of 2 and 1 points appends a
            // section with cells 0, 1 and 2.
            sparklineCache.Sections.Add(new ReportTable<T>.ReportSection
            {
                Cells = new List<ReportTable<T>.ReportCell>(Enumerable.Range(0, maxPoints).Select(r =>
                {
                    var cell = new ReportTable<T>.ReportCell();
                    cell.SetIndex(r);
                    return cell;
                }))
            });
        }
    }

    /// <summary>
    /// Writes the reference wrapper, whose name is a shared prefix plus a numeric or string suffix,
    /// then the formula, then a cache element whose name also depends on isNumeric. The cache holds
    /// the count, and a leading format value for non-numeric data when refValue is set, followed by
    /// the points.
    /// </summary>
    private static void WriteSeriesReference<T>(XmlWriter2 writer, string formula, bool isNumeric, IEnumerable<TaggedValue3<T>> data, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet, string refValue)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535086543) + (isNumeric ? StringTable.GetLabel(-535086553) : StringTable.GetLabel(-535086550)));
        WriteFormula(writer, formula, chartRefSys, chartSheet);
        writer.WriteStartElement(StringTable.GetLabel(-535086543) + (isNumeric ? StringTable.GetLabel(-535086352) : StringTable.GetLabel(-535086399)));

        if (!isNumeric && !String.IsNullOrEmpty(refValue))
            writer.WriteElementValue(StringTable.GetLabel(-535086508), refValue);

        var sheet = FormulaReference.Create(chartSheet.Parent, formula, null, null, null, false, false)?.Range();
        // If the formula resolves to a range other than the whole Cells range of its parent, the
        // count is width times height, so a 1-by-5 range declares 5 even when data has 3 items.
        // Otherwise the items in data are counted.
        int count = (sheet != null && sheet != sheet.Parent.Cells) ? sheet.Width * sheet.Height : data.Count();

        writer.WriteElementValue(StringTable.GetLabel(-535086521), StringTable.GetLabel(-535384733), count);

        WritePoints(writer, data, refValue);

        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// With both a WorkbookWriter and a sheet, the formula is parsed against the workbook and
    /// rejoined with ';' through the writer's formula writer. Otherwise the raw formula is written.
    /// </summary>
    private static void WriteFormula(XmlWriter2 writer, string formula, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet)
    {
        if (chartRefSys == null || chartSheet == null)
        {
            writer.WriteElementValue(StringTable.GetLabel(-535086473), formula);
            return;
        }

        var rangeReference = CellRow.Parse(chartSheet.Parent, formula, null);
        writer.WriteElementValue(StringTable.GetLabel(-535086473), rangeReference.Join(';', chartRefSys.GetFormulaWriter()));
    }

    /// <summary>
    /// Null-valued points are skipped but still advance the index, so values [a, null, c] are
    /// written with idx 0 and 2. Values are converted with the invariant culture and then escaped.
    /// </summary>
    private static void WritePoints<T>(XmlWriter2 writer, IEnumerable<TaggedValue3<T>> data, string refValue)
    {
        int count = 0;
        foreach (var point in data)
        {
            if (point.GetValue() != null)
            {
                writer.WriteStartElement(StringTable.GetLabel(-535086495));
                writer.WriteAttribute(StringTable.GetLabel(-535086377), count);
                // A per-point format is written only when the point's tag differs from the
                // series-level refValue, which the caller has already written once.
                if (point.Tag != null && point.Tag != refValue)
                    writer.WriteAttribute(StringTable.GetLabel(-535086448), point.Tag);
                
                writer.WriteElementValue(StringTable.GetLabel(-535085668), EncodeText(Convert.ToString(point.GetValue(), CultureInfo.InvariantCulture)));
                writer.WriteEndElement();
            }
            count++;
        }
    }

    /// <summary>
    /// data is enumerated by Any, Max and the foreach, so it must yield the same sequence each
    /// time. The count attribute is the length of the longest level, and each level gets its own
    /// element of untagged points.
    /// </summary>
    public static void WriteMultiLevelSeries(XmlWriter2 writer, string formula, IEnumerable<IEnumerable<string>> data, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535085674));
        WriteFormula(writer, formula, chartRefSys, chartSheet);
        writer.WriteStartElement(StringTable.GetLabel(-535085635));

        // With no levels, only the formula and an empty cache element are written, without a
        // count.
        if (data.Any())
        {
            writer.WriteElementValue(StringTable.GetLabel(-535086521), StringTable.GetLabel(-535384733), data.Max(p => p.Count()));
            foreach (var item in data)
            {
                writer.WriteStartElement(StringTable.GetLabel(-535085658));
                WritePoints(writer, item.Select(i => new TaggedValue3<string>(i, null)), null);
                writer.WriteEndElement();
            }
        }

        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the formula followed by a cache element. When data is null, the cache stays empty;
    /// otherwise it holds count 1 and a single point at idx 0.
    /// </summary>
    public static void WriteSingleLabel(XmlWriter2 writer, string formula, string data, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535085614));
        WriteFormula(writer, formula, chartRefSys, chartSheet);
        writer.WriteStartElement(StringTable.GetLabel(-535085631));

        if (data != null)
        {
            writer.WriteElementValue(StringTable.GetLabel(-535086521), StringTable.GetLabel(-535384733), 1);
            writer.WriteStartElement(StringTable.GetLabel(-535086495));
            writer.WriteAttribute(StringTable.GetLabel(-535086377), 0);
            writer.WriteElementValue(StringTable.GetLabel(-535085668), EncodeText(Convert.ToString(data, CultureInfo.InvariantCulture)));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    /// <summary>
    /// An empty formula writes nothing, not even the wrapper element.
    /// </summary>
    public static void WriteReferenceOrValue(XmlWriter2 writer, string formula, string data, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet)
    {
        if (string.IsNullOrEmpty(formula))
            return;

        writer.WriteStartElement(StringTable.GetLabel(-535085582));

        String textValue;
        String reference;

        // Utilities.GetValueOrReference sets either a literal text or a reference. Literal text is
        // written directly and data is ignored; otherwise the reference and cached data go through
        // WriteSingleLabel.
        Utilities.GetValueOrReference(formula, out textValue, out reference);
        if (textValue != null)
            writer.WriteElementValue(StringTable.GetLabel(-535085668), EncodeText(textValue));
        else
            WriteSingleLabel(writer, reference, data, chartRefSys, chartSheet);

        writer.WriteEndElement();
    }

    /// <summary>
    /// A non-empty formula produces a reference with a cache; without a formula, the values are
    /// written as a literal series.
    /// </summary>
    public static void WriteStringSeries(XmlWriter2 writer, string formula, bool isNumeric, IEnumerable<TaggedValue3<string>> xy, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet, string refValue)
    {
        if (!String.IsNullOrEmpty(formula))
            WriteSeriesReference(writer, formula, isNumeric, xy, chartRefSys, chartSheet, refValue);
        else
            WriteLiteralSeries(writer, isNumeric, xy);
    }

    /// <summary>
    /// Always passes false as isNumeric, so the element names are the ones WriteStringSeries
    /// produces with false. Only the value type differs.
    /// </summary>
    public static void WriteNumericSeries(XmlWriter2 writer, string formula, IEnumerable<TaggedValue3<double?>> xy, WorkbookWriter chartRefSys, ExcelWorksheet chartSheet, string refValue)
    {
        if (!String.IsNullOrEmpty(formula))
            WriteSeriesReference(writer, formula, false, xy, chartRefSys, chartSheet, refValue);
        else
            WriteLiteralSeries(writer, false, xy);
    }

    /// <summary>
    /// A count child appends that many placeholders, each made by calling the converter with null.
    /// Each point converts its last value child, unescaped by UnicodeEscaper.UnescapeUnicode, or
    /// null when it has none.
    /// </summary>
    private static List<T> ReadCachedValues<T>(XElementHandle parentXElement, Converter<string, T> valueConverter)
    {
        var results = new List<T>();

        foreach (XElementHandle current in parentXElement.TakeNodes())
        {
            string name = current.GetLocalName();
            if (name == StringTable.GetLabel(-535086375))
            {
                var count = current.GetInt32Attribute(StringTable.GetLabel(-535384733));
                
                for (int i = 0; i < count; i++)
                    results.Add(valueConverter(null));
            }
            else if (name == StringTable.GetLabel(-535810400))
            {
                var idx = current.GetInt32Attribute(StringTable.GetLabel(-535086377));

                string value = null;

                foreach (XElementHandle item in current.TakeNodes())
                {
                    if (item.GetLocalName() == StringTable.GetLabel(-535599790))
                        value = UnicodeEscaper.UnescapeUnicode(item.TakeValue());
                }

                // An index inside the list overwrites its slot. For example, count 3 followed by
                // point idx 1 replaces only slot 1; an index at or past the end is inserted at
                // that position.
                if (idx >= results.Count)
                    results.Insert(idx, valueConverter(value));
                else
                    results[idx] = valueConverter(value);
            }
        }

        return results;
    }

    /// <summary>
    /// The count attribute includes null items, but null points are skipped while the index still
    /// advances, as in WritePoints. No per-point format is written.
    /// </summary>
    private static void WriteLiteralSeries<T>(XmlWriter2 writer, bool isNumeric, IEnumerable<TaggedValue3<T>> data)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535086543) + (isNumeric ? StringTable.GetLabel(-535085809) : StringTable.GetLabel(-535085806)));
        writer.WriteElementValue(StringTable.GetLabel(-535086521), StringTable.GetLabel(-535384733), data.Count());

        int count = 0;
        foreach (var point in data)
        {
            if (point.GetValue() != null)
            {
                writer.WriteStartElement(StringTable.GetLabel(-535086495));
                writer.WriteAttribute(StringTable.GetLabel(-535086377), count);
                writer.WriteElementValue(StringTable.GetLabel(-535085668), EncodeText(Convert.ToString(point.GetValue(), CultureInfo.InvariantCulture)));
                writer.WriteEndElement();
            }
            count++;
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Walks the children of the text element. Run-property children go to ReadRunProperties, one
    /// child kind has its converted text stored in the bag under a fixed key, and each text child
    /// is appended to a builder and also passed to XElementHandle.Load, whose callback hands each
    /// item to ReadTextRun.
    /// </summary>
    public static void ReadRichText(XElementHandle chartElement, ChartWriteOptions conversionContext, StyleTextBuilder defaultValues, PropertyBag attributesDictionary, Converter<String, String> converter, bool keepUnknownProperties)
    {
        string t;
        var textBuilder = new StringBuilder();

        foreach (XElementHandle item in chartElement.TakeNodes())
        {
            string name = item.GetLocalName();
            if (name == StringTable.GetLabel(-535085764))
            {
                ReadRunProperties(item, defaultValues, attributesDictionary, converter);
            }
            else if (name == StringTable.GetLabel(-535085783))
            {
                attributesDictionary[StringTable.GetLabel(-535085736)] = converter(item.TakeText());
            }
            else if (name == StringTable.GetLabel(-535599822))
            {
                t = item.TakeText();
                textBuilder.Append(t);

                XElementHandle.Load(t, true, run => ReadTextRun(run, conversionContext, defaultValues, keepUnknownProperties, converter));
            }
        }

        // The combined text of all text children is stored last under its own key and replaces any
        // earlier value for that key.
        attributesDictionary[StringTable.GetLabel(-535085748)] = textBuilder.ToString();
    }

    /// <summary>
    /// The body properties come from the text box's Format when it has one; otherwise raw markup
    /// stored in the bag, or a fixed fallback, is used. Next comes raw markup from the key that
    /// ReadRichText fills, or a fallback. Stored values are written unescaped, so they must already
    /// be well-formed.
    /// </summary>
    private static void WriteTextProperties(XmlWriter2 writer, GemBox.Spreadsheet.Drawing.TextBox chartTextBox, PropertyBag attributesDictionary)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535085703));

        if (chartTextBox.Format != null)
        {
            DrawingMlWriter.WriteTextBox(writer, chartTextBox.Format.FormatData);
        }
        else
        {
            writer.WriteRaw(attributesDictionary[StringTable.GetLabel(-535521784)] ?? StringTable.GetLabel(-535085858));
        }

        writer.WriteRaw(attributesDictionary[StringTable.GetLabel(-535085736)] ?? StringTable.GetLabel(-535085887));

        // With no paragraphs, a single default paragraph is still written inside its own element,
        // so the text body is never left without one.
        if (chartTextBox.Paragraphs.Count > 0)
        {
            foreach (GemBox.Spreadsheet.Drawing.TextParagraph p in chartTextBox.Paragraphs)
                DrawingPartWriter.WriteParagraph(writer, p, null);
        }
        else
        {
            writer.WriteStartElement(StringTable.GetLabel(-535085895));
            DrawingMlWriter.WriteParagraph(writer, GemBox.Spreadsheet.Drawing.TextParagraph.DefaultFormatData, null, null, null, false);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// nameElement holds alternating attribute names and values, with names at even indexes, so its
    /// length must be even.
    /// </summary>
    private static void WriteDefaultRunProperties(XmlWriter2 writer, string refType, string name, string[] nameElement, IEnumerable<KeyValuePair<string, string>> customAttributes)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535086002));

        for (int i = 0; i < nameElement.Length; i += 2)
            writer.WriteAttribute(nameElement[i], nameElement[i + 1]);

        if (!string.IsNullOrEmpty(name))
            writer.WriteAttribute(StringTable.GetLabel(-535085834), name);

        // refType is omitted when it equals the label that WriteTitleDirection writes for the
        // non-stacked directions, as well as when it is empty.
        if (!string.IsNullOrEmpty(refType) && refType != StringTable.GetLabel(-535087101))
            writer.WriteAttribute(StringTable.GetLabel(-535604559), refType);

        // Only the values of customAttributes are used, written as raw markup; the keys are
        // ignored.
        foreach (var customAttribute in customAttributes)
            writer.WriteRaw(customAttribute.Value);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Automatic and Maximum are matched, and any other text gives Specific.
    /// </summary>
    public static AxisCrossType ParseAxisCrossType(string value)
    {
        if (value == StringTable.GetLabel(-535085149))
            return AxisCrossType.Automatic;
        else if (value == StringTable.GetLabel(-535384795))
            return AxisCrossType.Maximum;
        else
            return AxisCrossType.Specific;
    }

    /// <summary>
    /// Returns null for Specific and any other value, so callers must handle a missing token
    /// instead of expecting an exception.
    /// </summary>
    public static string FormatAxisCrossType(AxisCrossType value)
    {
        switch (value)
        {
            case AxisCrossType.Automatic:
                return StringTable.GetLabel(-535085149);
            case AxisCrossType.Maximum:
                return StringTable.GetLabel(-535384795);
            default:
                return null;
        }
    }

    /// <summary>
    /// Column, Bar and Combo share one name, and any chart type not listed returns null.
    /// </summary>
    public static string GetChartTypeName(ExcelChart chart)
    {
        switch (chart.ChartType)
        {
            case ChartType.Column:
            case ChartType.Bar:
            case ChartType.Combo:
                return StringTable.GetLabel(-535085102);
            case ChartType.Line:
                return StringTable.GetLabel(-535085062);
            case ChartType.Area:
                return StringTable.GetLabel(-535085085);
            case ChartType.Doughnut:
                return StringTable.GetLabel(-535085300);
            case ChartType.Pie:
                return StringTable.GetLabel(-535085271);
            case ChartType.Scatter:
                return StringTable.GetLabel(-535085231);
            default:
                return null;
        }
    }

    /// <summary>
    /// Only an exact match gives Edge, and everything else, including null, gives Factor.
    /// </summary>
    public static ChartElementLayoutMode ParseLayoutMode(string value)
    {
        if (value == StringTable.GetLabel(-535085187))
            return ChartElementLayoutMode.Edge;
        return ChartElementLayoutMode.Factor;
    }

    /// <summary>
    /// Returns null for a null mode or an unlisted value.
    /// </summary>
    public static string FormatLayoutMode(ChartElementLayoutMode? value)
    {
        if (value != null)
        {
            switch (value.Value)
            {
                case ChartElementLayoutMode.Edge: return StringTable.GetLabel(-535085187);
                case ChartElementLayoutMode.Factor: return StringTable.GetLabel(-535085208);
            }
        }

        return null;
    }

    /// <summary>
    /// Although the return type is nullable, the result is never null: Inner on a match and Outer
    /// otherwise.
    /// </summary>
    public static ChartElementLayoutTarget? ParseLayoutTarget(string value)
    {
        if (value == StringTable.GetLabel(-535372105))
            return ChartElementLayoutTarget.Inner;
        return ChartElementLayoutTarget.Outer;
    }

    /// <summary>
    /// Returns null for a null target or an unlisted value.
    /// </summary>
    public static string FormatLayoutTarget(ChartElementLayoutTarget? value)
    {
        if (value != null)
        {
            switch (value.Value)
            {
                case ChartElementLayoutTarget.Inner: return StringTable.GetLabel(-535372105);
                case ChartElementLayoutTarget.Outer: return StringTable.GetLabel(-535085211);
            }
        }

        return null;
    }
}

using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.Charts
{
    public sealed class ExcelChartCollection :
        ExcelDrawingCollection<ExcelChart>, IExcelChartList, IDrawingItems, System.Collections.IEnumerable
    {
        internal ExcelChartCollection(DrawingOwner owner,
            System.Collections.Generic.IList<ExcelChart> list = null)
            : base(owner, list)
        {
        }

        internal ExcelChartCollection(DrawingOwner owner, ExcelChartCollection other,
            System.Collections.Generic.IList<ExcelChart> list = null)
            : base(owner, other, list)
        {
        }

        /// <summary>
        /// Explicit interface member so that MoveChart can replace a slot through IExcelChartList
        /// without the caller holding the concrete collection.
        /// </summary>
        void IExcelChartList.SetItem(int index,
            ExcelChart item)
        {
            this[index] = item;
        }

        #region Add methods

        /// <summary>
        ///     Adds a chart with default colors at the specified top-left position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="left">The left position in units.</param>
        /// <param name="top">The top position in units.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the left, top, width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType,
            double left, double top, double width, double height, LengthUnit unit)
        {
            return Add(CreateChart(chartType), left, top, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified top-left position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="left">The left position in units.</param>
        /// <param name="top">The top position in units.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the left, top, width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, ChartGrouping chartGrouping,
            double left, double top, double width, double height, LengthUnit unit)
        {
            // Grouping is applied after the chart is placed. Add returns the chart that
            // InternalSetChartGrouping returns, which may not be the instance first created.
            var result = Add(chartType, left, top, width, height, unit);
            return result.InternalSetChartGrouping(chartGrouping);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified top-left position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="left">The left position in units.</param>
        /// <param name="top">The top position in units.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the left, top, width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(double left, double top, double width, double height, LengthUnit unit)
            where T : ExcelChart
        {
            // The cast cannot fail for supported types, because GetChartType and CreateChart map
            // each chart class to the same type. It relies on the grouping call not returning a
            // chart of another class.
            return (T) Add(GetChartType(typeof(T)), left, top, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified top-left position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="left">The left position in units.</param>
        /// <param name="top">The top position in units.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the left, top, width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(ChartGrouping chartGrouping, double left, double top, double width, double height,
            LengthUnit unit)
            where T : ExcelChart
        {
            // The grouping is set on the chart after it has been added, as in the non-generic
            // overload. The cast to T therefore depends on the grouping call keeping the chart
            // class.
            return (T) Add(GetChartType(typeof(T)), chartGrouping, left, top, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, AnchorCell positionFrom, double width, double height,
            LengthUnit unit)
        {
            return Add(CreateChart(chartType), positionFrom, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, ChartGrouping chartGrouping, AnchorCell positionFrom, double width,
            double height, LengthUnit unit)
        {
            var result = Add(chartType, positionFrom, width, height, unit);
            return result.InternalSetChartGrouping(chartGrouping);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(AnchorCell positionFrom, double width, double height, LengthUnit unit)
            where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), positionFrom, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(ChartGrouping chartGrouping, AnchorCell positionFrom, double width, double height,
            LengthUnit unit)
            where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), chartGrouping, positionFrom, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, string positionFromCell, double width, double height, LengthUnit unit)
        {
            return Add(CreateChart(chartType), positionFromCell, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, ChartGrouping chartGrouping, string positionFromCell, double width,
            double height, LengthUnit unit)
        {
            var result = Add(chartType, positionFromCell, width, height, unit);
            return result.InternalSetChartGrouping(chartGrouping);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(string positionFromCell, double width, double height, LengthUnit unit)
            where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), positionFromCell, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="width">The width in units.</param>
        /// <param name="height">The height in units.</param>
        /// <param name="unit">The unit of the width and height parameters.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(ChartGrouping chartGrouping, string positionFromCell, double width, double height,
            LengthUnit unit)
            where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), chartGrouping, positionFromCell, width, height, unit);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="positionTo">The position in the spreadsheet until where the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, AnchorCell positionFrom, AnchorCell positionTo)
        {
            return Add(CreateChart(chartType), positionFrom, positionTo);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="positionTo">The position in the spreadsheet until where the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, ChartGrouping chartGrouping, AnchorCell positionFrom,
            AnchorCell positionTo)
        {
            var result = Add(chartType, positionFrom, positionTo);
            return result.InternalSetChartGrouping(chartGrouping);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="positionTo">The position in the spreadsheet until where the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(AnchorCell positionFrom, AnchorCell positionTo)
            where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), positionFrom, positionTo);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFrom">The position in the spreadsheet from where the chart anchors.</param>
        /// <param name="positionTo">The position in the spreadsheet until where the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(ChartGrouping chartGrouping, AnchorCell positionFrom, AnchorCell positionTo)
            where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), chartGrouping, positionFrom, positionTo);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="positionToCell">The cell in the spreadsheet until which the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, string positionFromCell, string positionToCell)
        {
            return Add(CreateChart(chartType), positionFromCell, positionToCell);
        }

        /// <summary>
        ///     Adds a chart with default colors at the specified position and size.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="positionToCell">The cell in the spreadsheet until which the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public ExcelChart Add(ChartType chartType, ChartGrouping chartGrouping, string positionFromCell,
            string positionToCell)
        {
            var result = Add(chartType, positionFromCell, positionToCell);
            return result.InternalSetChartGrouping(chartGrouping);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="positionToCell">The cell in the spreadsheet until which the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(string positionFromCell, string positionToCell) where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), positionFromCell, positionToCell);
        }

        /// <summary>
        ///     Adds a chart of the specified type with default colors at the specified position and size.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="chartGrouping">The chart grouping type.</param>
        /// <param name="positionFromCell">The cell in the spreadsheet from which the chart anchors.</param>
        /// <param name="positionToCell">The cell in the spreadsheet until which the chart anchors.</param>
        /// <returns>The newly added chart.</returns>
        public T Add<T>(ChartGrouping chartGrouping, string positionFromCell, string positionToCell) where T : ExcelChart
        {
            return (T) Add(GetChartType(typeof(T)), chartGrouping, positionFromCell, positionToCell);
        }

        #endregion

        /// <summary>
        ///     Gets the chart of the specified type at the specified index.
        /// </summary>
        /// <typeparam name="T">The chart type.</typeparam>
        /// <param name="index">The index.</param>
        /// <returns>The chart at the specified index.</returns>
        public T Get<T>(int index) where T : ExcelChart
        {
            // Throws InvalidCastException when the chart at this index is not of type T. The index
            // is checked by the indexer.
            return (T) this[index];
        }

        /// <summary>
        /// Maps a chart type to a new, empty chart instance. Any value not listed here throws
        /// NotSupportedException, so a new chart kind needs a case here and in GetChartType.
        /// </summary>
        internal static ExcelChart CreateChart(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Area:
                    return new AreaChart();
                case ChartType.Bar:
                    return new BarChart();
                case ChartType.Column:
                    return new ColumnChart();
                case ChartType.Doughnut:
                    return new DoughnutChart();
                case ChartType.Line:
                    return new LineChart();
                case ChartType.Pie:
                    return new PieChart();
                case ChartType.Scatter:
                    return new ScatterChart();
                case ChartType.Radar:
                    return new RadarChart();
                case ChartType.Combo:
                    return new ComboChart();
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Inverse of CreateChart, keyed on the exact runtime type. Subclasses and the ExcelChart
        /// base type are not matched and throw NotSupportedException, so Add&lt;ExcelChart&gt;
        /// fails.
        /// </summary>
        internal static ChartType GetChartType(System.Type type)
        {
            if (type == typeof(AreaChart)) return ChartType.Area;
            if (type == typeof(BarChart)) return ChartType.Bar;
            if (type == typeof(ColumnChart)) return ChartType.Column;
            if (type == typeof(DoughnutChart)) return ChartType.Doughnut;
            if (type == typeof(LineChart)) return ChartType.Line;
            if (type == typeof(PieChart)) return ChartType.Pie;
            if (type == typeof(ScatterChart)) return ChartType.Scatter;
            if (type == typeof(RadarChart)) return ChartType.Radar;
            if (type == typeof(ComboChart)) return ChartType.Combo;
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Replaces one chart with another in the same list slot, moving the old chart's position
        /// and hyperlink across. If the old chart is not in the list, nothing changes and the new
        /// chart is not added.
        /// </summary>
        internal static void MoveChart(IExcelChartList items, ExcelChart item, ExcelChart newItem)
        {
            int index = items.IndexOf(item);
            if (index < 0) return;

            // Move drawing position and hyperlink to new chart.
            var position = item.Position;
            // The hyperlink is captured before the old chart is cleared, and only when it exists,
            // so an empty hyperlink is never copied onto the new chart.
            var hyperlink = item.Hyperlink.Exists ? item.Hyperlink : null;
            
            // The old chart is cleared before the new one takes the captured position, so both
            // never hold the same position at once. The position and hyperlink are read into
            // locals first because clearing may reset them on the old chart.
            InternalClearItem(item);
            // The new chart is placed at the old chart's position, so the replacement keeps the
            // same anchor and size on the sheet.
            InternalSetItem(items, newItem, position, false);
            if (hyperlink != null) newItem.Hyperlink = hyperlink;

            // The new chart goes into the same index the old chart had, so the order of charts in
            // the collection is kept. This write happens last, after the new chart already has its
            // position and hyperlink.
            items.SetItem(index, newItem);
        }
    }
}

namespace GemBox.Spreadsheet.Charts
{
    /// <summary>Represents a chart series that applies to a radar chart.</summary>
    public sealed class RadarChartSeries : MarkerChartSeries
    {
        internal RadarChartSeries()
        {
        }

        /// <summary>
        /// Hidden from the debugger view, since it only reinterprets the base ChartSeries value.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal RadarChartSeriesCollection SeriesCollection
        {
            // The cast assumes radar series are only held by a RadarChartSeriesCollection. Any
            // other collection type throws here, while a null ChartSeries yields null.
            get => (RadarChartSeriesCollection)base.ChartSeries;
        }

        protected override Marker CreateDefaultMarker()
        {
            // Either link in the chain may be missing. When the series has no collection or the
            // collection has no owner chart, the null result becomes false through
            // GetValueOrDefault, so markers default to hidden.
            var areMarkersVisible = (this.SeriesCollection?.OwnerChart()?.ShowMarkers).GetValueOrDefault();

            var result = new Marker { ChartSeries = this };
            // Markers follow the owner chart's ShowMarkers setting. Automatic lets the marker type
            // be chosen per series, and None hides it.
            result.MarkerType = areMarkersVisible ? MarkerType.Automatic : MarkerType.None;
            // Fixed default marker size of 5, independent of the owner chart's settings.
            result.Size = 5;
            // The color index falls back to the series Index when none is set. Series with no
            // explicit color then get distinct colors by position, for example the third series
            // (Index 2) uses color index 2.
            FormatApplier.Apply<Drawing.ShapeFormatData>(result,
                ChartFillFactory.CreateMarkerFormat(this.GetColorIndex().GetValueOrDefault(this.Index), true));

            return result;
        }

        internal override Drawing.ShapeFormatData InternalGetDefaultLineFormat()
        {
            // Filled radar charts draw each series as an area, so the default format is an area
            // fill instead of a line. If the series has no collection, the condition is false and
            // a line format is used.
            if (this.SeriesCollection?.OwnerChart()?.RadarStyleType == RadarStyleType.Filled)
                return ChartFillFactory.CreateAreaFormat(this.GetColorIndex().GetValueOrDefault(this.Index));

            // This uses the same color index fallback as the marker, so a series' line and its
            // markers share one color.
            return ChartFillFactory.CreateLineFormat(this.GetColorIndex().GetValueOrDefault(this.Index));
        }
    }
}

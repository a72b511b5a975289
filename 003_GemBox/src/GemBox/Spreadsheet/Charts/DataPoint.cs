/*
 * Models one point of a chart series. It holds point-level overrides (marker, explosion, invert
 * flag, shape and picture formatting, legend visibility) and reaches everything else through the
 * owning series via its collection. Value, NumericValue and label text are read from the series by
 * the point's position, so a point outside any collection reports index -1 and null values. Data
 * label settings live in a per-point slot of the series' data point node list; GetOrCreateData
 * creates that slot on first use, and while it is empty the point falls back to the series. Format
 * lookups return chains that start at this point and continue into the series.
 */
namespace GemBox.Spreadsheet.Charts
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Text;
	using GemBox.DrawingML;
	using GemBox.Spreadsheet;
	using GemBox.Spreadsheet.Drawing;
	using GemBox.Spreadsheet.NumberFormatParser;

	#endregion

	/// <summary>
	/// Represents a single point in a <see cref="ChartSeries"/> of an <see cref="ExcelChart"/>.
	/// </summary>
	public sealed partial class DataPoint : ITreeNode, IChartNode, IFormatSource, IFormatDataHolder<ShapeFormatData>, IFormatDataHolder<TextFormatData>, IFieldBound, FormatDataStore<PictureOptionsData>, IFormatDataHolder<PictureOptionsData>
	{
		/// <summary>
		/// Parent collection, assigned through ITreeNode.AddChild. The series, the index and every
		/// value lookup are reached through it, so while it is null the point behaves as detached.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal DataPointCollection Collection;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Marker marker;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? explosion;

		/// <summary>
		/// Starts true, as does isLegendEntryVisible, so a new point has both behaviours until a
		/// setter changes them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool invertIfNegative = true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ShapeFormatData shapeFormatData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PictureOptionsData pictureOptionsData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object dataLabel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isLegendEntryVisible = true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ChartDataLabels dataLabels;

		/// <summary>
		/// Starts true and is read only through GetEnabled. The setters for marker, explosion, raw
		/// value, invert flag, outline, and shape and picture data each call EnableShape(false)
		/// before storing their value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isShapeEnabled = true;

		internal DataPoint()
		{
		}

		/// <summary>
		/// The picture options chain reads this: while it returns true the series' options are
		/// yielded, otherwise this point's own field.
		/// </summary>
		internal bool GetEnabled()
		{
			return this.isShapeEnabled;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Marker DataMarker
		{
			get { return this.marker; }
			set
			{
				// A non-null marker is back-linked to this point through DataPointOwner; a null
				// marker only clears the field.
				this.EnableShape(false);
				this.marker = value;
				if (this.marker != null)
					this.marker.DataPointOwner = this;
			}
		}

		internal int? GetExplosion()
		{
			return this.explosion;
		}

		internal void SetExplosion(int? value)
		{
			this.EnableShape(false);
			this.explosion = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object RawValue
		{
			get { return this.dataLabel; }
			set
			{
				this.EnableShape(false);
				this.dataLabel = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ChartSeries OwnerSeries
		{
			// Null-conditional, so a detached point yields a null series rather than throwing.
			get { return this.Collection?.GetSeries(); }
		}

		/// <summary>
		/// Gets the index of a point within the data point collection.
		/// </summary>
		public int Index
		{
			// -1 marks a point with no collection; Value, NumericValue and UsesSeriesSettings all
			// test for it.
			get { return this.Collection?.IndexOfPoint(this) ?? -1; }
		}

		public bool InvertIfNegative
		{
			get { return this.invertIfNegative; }
			set
			{
				this.EnableShape(false);
				this.invertIfNegative = value;
			}
		}

		/// <summary>
		/// Gets the fill which provides fill properties for the <see cref="DataPoint"/>.
		/// </summary>
		public FillFormat Fill =>
			FillFormat.Create(this.GetFormatAccessor().GetFillFormat());

		/// <summary>
		/// Gets or sets the outline of the <see cref="DataPoint"/>.
		/// </summary>
		public LineFormat Outline
		{
			get { return new LineFormat(this.GetFormatAccessor().GetParagraphFormat()); }
			[param: AllowNull]
			set
			{
				this.EnableShape(false);

				var formatAccessor = this.GetFormatAccessor();
				var lineFormatData = value?.Data;

				((FormatDataStore<LineFormatData>)formatAccessor.GetParagraphFormat()).SetData(lineFormatData);
				// Assigning null clears the line data and also sets the shape store's TagSet entry
				// to null.
				if (lineFormatData == null)
					((FormatDataStore<ShapeFormatData>)formatAccessor).SetData<object>(ShapeFormatData.TagSet, null);
			}
		}

		/// <summary>
		/// Gets data labels for the data point, which show details about data markers.
		/// </summary>
		public ChartDataLabels DataLabel =>
			this.dataLabels ?? (this.dataLabels = new ChartDataLabels(this));

		/// <summary>
		/// Gets the value of the point.
		/// </summary>
		public object Value
		{
			get
			{
				var index = this.Index;
				if (index == -1)
					return null;

				var series = this.OwnerSeries;

				// ElementAt picks the value at this point's position, e.g. index 2 returns the
				// third series value; it throws if the series has fewer values.
				return series?.Values?.ElementAt(index);
			}
		}

		/// <summary>
		/// Gets the numeric value of the point.
		/// </summary>
		public double? NumericValue
		{
			get
			{
				var index = this.Index;
				if (index == -1)
					return null;

				var series = this.OwnerSeries;

				// Same lookup as Value, but over the series' numeric values.
				return series?.GetNumericValues()?.ElementAt(index);
			}
		}

		/// <summary>
		/// Gets the text of the point that is based on its data label and data label options.
		/// </summary>
		public string Text =>
			this.GetText();

		/// <summary>
		/// Determines whether the <see cref="DataPoint"/> is visible in the <see cref="ExcelChart.Legend"/>.
		/// </summary>
		public bool IsLegendEntryVisible
		{
			get { return this.isLegendEntryVisible; }
			set { this.isLegendEntryVisible = value; }
		}

		/// <summary>
		/// Deletes this point from its data point collection.
		/// </summary>
		public void Delete()
		{
			((ITreeNode)this.Collection)?.RemoveChild(this);
		}

		private static void AppendSeparatorIfNeeded(StringBuilder sb, string separator)
		{
			// Adds the separator only between parts: with an empty builder nothing is added, so
			// "A" then "B" with ", " gives "A, B".
			if (sb.Length > 0)
				sb.Append(separator);
		}

		private static void AppendCellValue(StringBuilder sb, int labelIndex, ChartDataLabels chartDataLabels, ExcelChart chart)
		{
			var worksheet = chart.Worksheet;
			// Without a worksheet there are no cells to read, so nothing is appended.
			if (worksheet == null)
				return;

			// The label range is resolved on the chart's worksheet without registering it, and the
			// cell at labelIndex in enumeration order supplies the text.
			var labelCell = worksheet.CreateUnregisteredCellRange(chartDataLabels.LabelContainsValueFromCells)
					.EnumerateCells()[labelIndex];
			sb.Append(labelCell.Value);
		}

		private void AppendSeriesName(StringBuilder sb)
		{
			// Appends nothing for a detached point, since StringBuilder.Append of null adds
			// nothing.
			sb.Append(this.OwnerSeries?.DisplayName);
		}

		private static void AppendCategory(StringBuilder sb, int pointIndex, ExcelChart chart)
		{
			// Category labels come from the chart rather than the series, looked up by the same
			// position.
			var categoryLabel = chart.CategoryLabels.ElementAt(pointIndex);
			sb.Append(categoryLabel);
		}

		private void AppendValue(StringBuilder sb, int i, ChartDataLabels chartDataLabels, ExcelChart chart)
		{
			// Requires an attached point, because OwnerSeries is used here without a null check.
			var values = this.OwnerSeries.container;
			if (values == null)
				return;

			var value = values.ElementAt(i);
			if (value.GetValue() == null)
				return;

			// DateTime values are flagged so the formatter applies the label's number format as a
			// date; both out results are discarded.
			var valueIsDate = value.GetValue() is DateTime;
			var formatFactory = NumberFormatFactory.GetNumberFormatFactory(chart.GetNumberFormatProvider(), false);
			sb.Append(formatFactory.GetOrCreateFormattedValue(value.GetValue(), chartDataLabels.NumberFormat, valueIsDate,
				out _, out _));
		}

		private ShapeFormatData GetShapeFormatData()
		{
			return this.shapeFormatData;
		}

		private void SetShapeFormatData(ShapeFormatData value)
		{
			this.EnableShape(false);
			// When the series has no fill for chart colors, the data is stored with its fill
			// removed via ShapeFormatData.WithoutFill. The explicit interface setter below stores
			// its value unchanged.
			this.shapeFormatData = this.OwnerSeries?.HasNoFillForChartColors() ?? false
				? ShapeFormatData.WithoutFill(value)
				: value;
		}

		ShapeFormatData IFormatDataHolder<ShapeFormatData>.Field
		{
			get { return this.shapeFormatData; }
			set
			{
				this.EnableShape(false);
				this.shapeFormatData = value;
			}
		}

		private IEnumerable<ShapeFormatData> GetAllShapeFormatData()
		{
			// A point with its own shape or picture data yields its shape data (possibly null) and
			// then only the series' direct shape data. Otherwise it defers entirely to the series'
			// full chain.
			if (this.shapeFormatData != null || this.pictureOptionsData != null)
			{
				yield return this.shapeFormatData;

				var seriesData = this.OwnerSeries?.GetShapeFormatData();
				if (seriesData != null)
					yield return seriesData;
			}
			else
			{
				var allSeriesData = this.OwnerSeries?.GetAllShapeFormatData();
				if (allSeriesData != null)
					foreach (var data in allSeriesData)
						yield return data;
			}
		}

		internal IFormatAccessor GetFormatAccessor()
		{
			// Returns a new proxy around this point on every call.
			return new DataPointShapeFormatProxy(this);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IChartNode DataLabelChangeable =>
			this.OwnerSeries;

		private ShapeFormatData GetDataLabelData()
		{
			// Null when the point has no own label settings, so callers fall through to the series
			// entry in GetAllDataLabelData.
			return this.UsesSeriesSettings()
				? null
				: this.GetOrCreateData().GetShapeFormat();
		}

		private void SetDataLabelData(ShapeFormatData value)
		{
			this.GetOrCreateData().SetShapeFormat(value);
		}

		private IEnumerable<ShapeFormatData> GetAllDataLabelData()
		{
			// Two entries: first the point's own data (null when using series settings), then
			// either the series' label data or, for a point with its own settings, the same
			// point-level data again.
			yield return this.GetDataLabelData();

			yield return this.UsesSeriesSettings()
				? this.OwnerSeries.GetDataLabelData()
				: this.GetOrCreateData().GetShapeFormat();
		}

		private TextFormatData GetStaticTextFormat()
		{
			return this.UsesSeriesSettings()
				? null
				: this.GetOrCreateData().GetTextFormat();
		}

		private void SetStaticTextFormat(TextFormatData value)
		{
			this.GetOrCreateData().SetTextFormat(value);
		}

		TextFormatData IFormatDataHolder<TextFormatData>.Field
		{
			get { return this.GetStaticTextFormat(); }
			set { this.SetStaticTextFormat(value); }
		}

		private IEnumerable<TextFormatData> GetAllStaticTextFormat()
		{
			yield return this.GetStaticTextFormat();

			yield return this.UsesSeriesSettings()
				? this.OwnerSeries.GetDataLabelTextFormatData()
				: this.GetOrCreateData().GetTextFormat();
		}

		private TSeriesProperty GetPropertyOrDefault<TSeriesProperty>(Func<ChartElementSettings, TSeriesProperty> func)
		{
			// Returns default when the series has no node list or this point has no own settings;
			// otherwise it applies func to the point's settings. Needs an attached point, since
			// OwnerSeries is used directly.
			var dataPoints = this.OwnerSeries.DataPoints;
			if (dataPoints?.GetNodes() == null || this.UsesSeriesSettings())
				return default(TSeriesProperty);

			return func(dataPoints.GetNodes()[this.Index].GetSettings());
		}

		private bool UsesSeriesSettings()
		{
			var dataPoints = this.OwnerSeries?.DataPoints;
			// True when detached, when Index is at or beyond the node count (e.g. Index 3 with 3
			// nodes), or when the slot or its settings is null. If the node list is null, the
			// lifted comparison is false and the last clause yields true.
			return this.Index == -1 ||
					this.Index >= dataPoints?.GetNodes()?.Count ||
					dataPoints?.GetNodes()?[this.Index]?.GetSettings() == null;
		}

		private ChartElementSettings GetOrCreateData()
		{
			// Creates the series' data point collection if needed. Requires an attached point with
			// Index inside the list; with Index -1 the list indexer throws.
			var dataPoints = this.OwnerSeries.GetOrCreateDataPoints();

			// The node list is sized to the series' point count and filled with nulls, e.g. 5
			// points give five empty slots, so each point's settings can be stored by index.
			if (dataPoints.GetNodes() == null)
				dataPoints.SetNodes(Enumerable.Range(0, this.OwnerSeries.GetPointsCount())
					.Select(_ => (SeriesNode)null).ToList());

			if (dataPoints.GetNodes()[this.Index] == null)
			{
				// A fresh node with empty settings fills this point's slot. The tracker is passed
				// false for newly created settings and true for settings that already existed.
				var node = new SeriesNode();
				node.SetSettings(new ChartElementSettings());
				dataPoints.GetNodes()[this.Index] = node;
				dataPoints.GetTracker().Track(dataPoints.GetNodes()[this.Index].GetSettings(), false);
			}
			else
				dataPoints.GetTracker().Track(dataPoints.GetNodes()[this.Index].GetSettings(), true);

			return dataPoints.GetNodes()[this.Index].GetSettings();
		}

		ITreeNode ITreeNode.GetParent()
		{
			return this.Collection;
		}

		void ITreeNode.AddChild(ITreeNode node)
		{
			// The node passed in is this point's parent collection, kept as the back-reference; a
			// node of any other type makes the cast throw.
			this.Collection = (DataPointCollection)node;
		}

		/// <summary>
		/// A point has no children to remove, so this does nothing.
		/// </summary>
		void ITreeNode.RemoveChild(ITreeNode node) { }

		bool IChartNode.IsShowValue()
		{
			// True when the point has no own settings and therefore follows the series.
			return this.UsesSeriesSettings() || this.OwnerSeries?.DataPoints?.GetNodes()[this.Index].GetSettings() == null;
		}

		void IChartNode.SetShowValue(bool atomic)
		{
			// With atomic set, a point holding its own settings has them cleared to null, after
			// which UsesSeriesSettings is true again.
			if (atomic && !this.UsesSeriesSettings() && this.OwnerSeries?.DataPoints != null)
				this.OwnerSeries.DataPoints.GetNodes()[this.Index].SetSettings(null);
		}

		string IChartNode.Text
		{
			set
			{
				// Storing a label text also turns the shown value off, both on the same settings
				// from GetOrCreateData.
				this.GetOrCreateData().SetLabelText(value);
				this.GetOrCreateData().SetShowValue(false);
			}
		}

		void IChartNode.SetShowCategory(bool showCategory)
		{
			this.GetOrCreateData().SetShowValue(showCategory);
		}

		IFormatAccessor IChartNode.Font =>
			new DataPointFillProxy(this);

		ITextFormatHolder IChartNode.Fill =>
			new DataPointTextFormatProxy(this);

		void IChartNode.SetPosition(DataLabelPosition position)
		{
			// Like the other label setters here, this creates the point's own settings on first
			// use, so afterwards UsesSeriesSettings is false for this point.
			this.GetOrCreateData().SetPosition(position);
		}

		void IChartNode.SetShowSeriesName(bool showSeriesName)
		{
			this.GetOrCreateData().SetShowCategory(showSeriesName);
		}

		void IChartNode.SetShowLegendKey(bool showLegendKey)
		{
			this.GetOrCreateData().SetShowSeries(showLegendKey);
		}

		void IChartNode.SetShowPercentage(bool showPercentage)
		{
			this.GetOrCreateData().SetShowPercentage(showPercentage);
		}

		void IChartNode.SetShowBubbleSize(bool showBubbleSize)
		{
			this.GetOrCreateData().SetShowBubble(showBubbleSize);
		}

		void IChartNode.SetShowLeaderLines(bool showLeaderLines)
		{
			this.GetOrCreateData().SetShowLegendKey(showLeaderLines);
		}

		void IChartNode.SetSeparator(string separator)
		{
			this.GetOrCreateData().CustomText = separator;
		}

		void IChartNode.SetNumberFormat(string formatCode)
		{
			this.GetOrCreateData().CustomName = formatCode;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ICollection<string> IChartNode.Categories
		{
			set
			{
				this.GetOrCreateData().CustomItems = value;
			}
		}

		bool IChartNode.IsAutoText()
		{
			// Auto-text queries and range display are delegated to the series; a detached point
			// reports false and ignores the range setting.
			return this.DataLabelChangeable?.IsAutoText() ?? false;
		}

		void IChartNode.SetShowDataLabelsRange(bool showRange)
		{
			var parent = this.DataLabelChangeable;
			parent?.SetShowDataLabelsRange(showRange);
		}

		void IChartNode.SetLayout(ChartElementLayout layout)
		{
			this.GetOrCreateData().Layout = layout;
		}

		IFormatValue IFormatSource.PictureFormat(FormatPropertyKey options) =>
			ChartFillFactory.PictureFormat((ITreeNode)this, options);

		IFormatValue IFormatSource.RemovePictureFormat() =>
			ChartFillFactory.GetEmptyFill(this);

		/// <summary>
		/// true removes point-level picture options; false replaces them with a new default
		/// instance.
		/// </summary>
		internal void ResetPictureOptionsField(bool resetToNull)
		{
			this.EnableShape(false);
			this.pictureOptionsData = resetToNull ? null : new PictureOptionsData();
		}

		/// <summary>
		/// True only when the owning series supports picture options; a detached point reports
		/// false.
		/// </summary>
		bool IFieldBound.IsDefaultOptions() =>
			this.OwnerSeries?.SupportsPictureOptions() ?? false;

		PictureOptionsData IFormatDataHolder<PictureOptionsData>.Field
		{
			get { return this.pictureOptionsData; }
			set
			{
				this.EnableShape(false);
				this.pictureOptionsData = value;
			}
		}

		IEnumerable<PictureOptionsData> FormatDataStore<PictureOptionsData>.Data
		{
			get
			{
				// While the enabled flag is true, the series' picture options are yielded, or
				// nothing if it has none. Otherwise only this point's own field is yielded, which
				// may be null.
				if (this.GetEnabled())
				{
					var seriesData = this.OwnerSeries?.GetPictureOptionsDataOrDefault();
					if (seriesData != null)
						foreach (var data in seriesData)
							yield return data;
				}
				else
					yield return this.pictureOptionsData;
			}
		}

		/// <summary>
		/// The holder reports itself atomic with a null queue, and both SetData overloads below
		/// hand the holder and value to FormatApplier.
		/// </summary>
		bool FormatDataStore<PictureOptionsData>.IsDataAtomic =>
			true;

		IDataSink<PictureOptionsData> FormatDataStore<PictureOptionsData>.Queue =>
			null;

		void FormatDataStore<PictureOptionsData>.SetData(PictureOptionsData value) => FormatApplier.SetData<PictureOptionsData>((FormatDataStore<PictureOptionsData>)this, value);

		void FormatDataStore<PictureOptionsData>.SetData<TValue>(Action<PictureOptionsData, TValue> setter, TValue value) => FormatApplier.SetData<PictureOptionsData, TValue>((FormatDataStore<PictureOptionsData>)this, setter, value);
	}
}

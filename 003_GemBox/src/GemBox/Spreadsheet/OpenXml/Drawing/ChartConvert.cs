/*
 * Translates between the chart model (enums, cached series data, chart text) and the XML of
 * DrawingML chart parts, in both directions. Enum pairs map attribute strings to model values.
 * Reader methods walk XElement children by name, and writer methods emit c: and a: elements
 * through XWriter. Text bodies share state through a PreservedOpenXmlFragment: ReadTextBody stores
 * raw XML under keys such as "txPr/lstStyle", "txPr/p" and "txPr/bodyPr/…", and WriteTextBody
 * writes them back, so a chart's text must be read before writing it can round-trip those parts.
 * Formula references are re-parsed through ExcelReferenceCollection only when both a context and a
 * worksheet are given; otherwise they are copied verbatim.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Caching;
using GemBox.DrawingML;
using GemBox.OpenXml;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;



namespace GemBox.Spreadsheet.OpenXml.Drawing
{
	/// <summary>
	/// Stateless helpers; every method works only on its arguments, so calls from any reader or
	/// writer can interleave freely.
	/// </summary>
	internal static class ChartConvert
	{
		/// <summary>
		/// Only the two stacked forms are recognised on read; "standard", "clustered", null and any
		/// other string all yield the caller's default, although FromChartGrouping writes
		/// "standard" and "clustered".
		/// </summary>
		public static ChartGrouping ToChartGrouping(string value, ChartGrouping @default)
		{
			switch (value)
			{
				case "percentStacked":
					return ChartGrouping.PercentStacked;
				case "stacked":
					return ChartGrouping.Stacked;
				default:
					return @default;
			}
		}

		public static string FromChartGrouping(ChartGrouping value)
		{
			switch (value)
			{
				case ChartGrouping.Standard:
					return "standard";
				case ChartGrouping.Clustered:
					return "clustered";
				case ChartGrouping.Stacked:
					return "stacked";
				case ChartGrouping.PercentStacked:
					return "percentStacked";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// Anything other than the four listed codes, including "r" and null, falls through to
		/// Right.
		/// </summary>
		public static ChartLegendPosition ToChartLegendPosition(string value)
		{
			switch (value)
			{
				case "l":
					return ChartLegendPosition.Left;
				case "t":
					return ChartLegendPosition.Top;
				case "b":
					return ChartLegendPosition.Bottom;
				case "tr":
					return ChartLegendPosition.TopRight;
			}

			return ChartLegendPosition.Right;
		}

		public static string FromChartLegendPosition(ChartLegendPosition value)
		{
			switch (value)
			{
				case ChartLegendPosition.Left:
					return "l";
				case ChartLegendPosition.Top:
					return "t";
				case ChartLegendPosition.Bottom:
					return "b";
				case ChartLegendPosition.TopRight:
					return "tr";
				case ChartLegendPosition.Right:
					return "r";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// "zero", null and unknown strings all map to Zero.
		/// </summary>
		public static EmptyCellDisplayMode ToEmptyCellDisplayMode(string value)
		{
			switch (value)
			{
				case "gap":
					return EmptyCellDisplayMode.Gaps;
				case "span":
					return EmptyCellDisplayMode.ConnectDataPointsWithLine;
			}

			return EmptyCellDisplayMode.Zero;
		}

		public static string FromEmptyCellDisplayMode(EmptyCellDisplayMode value)
		{
			switch (value)
			{
				case EmptyCellDisplayMode.Zero:
					return "zero";
				case EmptyCellDisplayMode.Gaps:
					return "gap";
				case EmptyCellDisplayMode.ConnectDataPointsWithLine:
					return "span";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// The vert attribute takes priority over rotation. Rotation is in DrawingML angle units of
		/// 1/60000 degree, so 5400000 is 90°. Example: vertical "horz" with rotation -5400000
		/// matches no case, skips the 5400000 test and returns Rotate270. Other angles, such as
		/// 2700000, give Horizontal.
		/// </summary>
		public static ChartTitleDirection ToChartTitleDirection(string vertical, int rotation)
		{
			switch (vertical)
			{
				case "vert":
				case "eaVert":
				case "mongolianVert":
					return ChartTitleDirection.Rotate90;
				case "vert270":
					return ChartTitleDirection.Rotate270;
				case "wordArtVert":
				case "wordArtVertRtl":
					return ChartTitleDirection.Stacked;
			}

			if (rotation == 5400000)
			{
				return ChartTitleDirection.Rotate90;
			}
			if (rotation == -5400000)
			{
				return ChartTitleDirection.Rotate270;
			}
			return ChartTitleDirection.Horizontal;
		}

		/// <summary>
		/// Every direction except Stacked is written as "horz" plus a rotation. Horizontal and
		/// Stacked leave chartText.Rotation unchanged, so a rotation already on the object stays
		/// there.
		/// </summary>
		public static void FromChartTitleDirection(ChartTitleDirection value, ChartText chartText)
		{
			switch (value)
			{
				case ChartTitleDirection.Horizontal:
					chartText.Vertical = "horz";
					break;
				case ChartTitleDirection.Rotate90:
					chartText.Vertical = "horz";
					chartText.Rotation = 5400000;
					break;
				case ChartTitleDirection.Rotate270:
					chartText.Vertical = "horz";
					chartText.Rotation = -5400000;
					break;
				case ChartTitleDirection.Stacked:
					chartText.Vertical = "wordArtVert";
					break;
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}
		
		/// <summary>
		/// Unlike most readers here, this one has no fallback: null or an unrecognised code throws,
		/// with the enum name in the error.
		/// </summary>
		public static AxisPosition ToAxisPosition(string value)
		{
			switch (value)
			{
				case "b":
					return AxisPosition.Bottom;
				case "l":
					return AxisPosition.Left;
				case "t":
					return AxisPosition.Top;
				case "r":
					return AxisPosition.Right;
				default:
					throw OpenXmlConvert.NotSupported(typeof(AxisPosition).Name, value);
			}
		}

		public static string FromAxisPosition(AxisPosition value)
		{
			switch (value)
			{
				case AxisPosition.Bottom:
					return "b";
				case AxisPosition.Left:
					return "l";
				case AxisPosition.Top:
					return "t";
				case AxisPosition.Right:
					return "r";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// "cross", null and unknown strings map to Cross.
		/// </summary>
		public static TickMarkType ToTickMarkType(string value)
		{
			switch (value)
			{
				case "none":
					return TickMarkType.None;
				case "in":
					return TickMarkType.Inside;
				case "out":
					return TickMarkType.Outside;
			}

			return TickMarkType.Cross;
		}



		public static string FromTickMarkType(TickMarkType value)
		{
			switch (value)
			{
				case TickMarkType.None:
					return "none";
				case TickMarkType.Inside:
					return "in";
				case TickMarkType.Outside:
					return "out";
				case TickMarkType.Cross:
					return "cross";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// "nextTo", null and unknown strings map to NextToAxis.
		/// </summary>
		public static AxisLabelsPosition ToAxisLabelsPosition(string value)
		{
			switch (value)
			{
				case "none":
					return AxisLabelsPosition.None;
				case "low":
					return AxisLabelsPosition.Low;
				case "high":
					return AxisLabelsPosition.High;
			}

			return AxisLabelsPosition.NextToAxis;
		}



		public static string FromAxisLabelsPosition(AxisLabelsPosition value)
		{
			switch (value)
			{
				case AxisLabelsPosition.None:
					return "none";
				case AxisLabelsPosition.Low:
					return "low";
				case AxisLabelsPosition.High:
					return "high";
				case AxisLabelsPosition.NextToAxis:
					return "nextTo";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// "days", null and unknown strings map to Days.
		/// </summary>
		public static TimeUnit ToTimeUnit(string value)
		{
			switch (value)
			{
				case "months":
					return TimeUnit.Months;
				case "years":
					return TimeUnit.Years;
			}

			return TimeUnit.Days;
		}

		public static string FromTimeUnit(TimeUnit value)
		{
			switch (value)
			{
				case TimeUnit.Months:
					return "months";
				case TimeUnit.Years:
					return "years";
				case TimeUnit.Days:
					return "days";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// "auto", null and unknown strings map to Auto. FromMarkerType has no Auto case, so Auto
		/// hits its throwing default.
		/// </summary>
		public static MarkerType ToMarkerType(string value)
		{
			switch (value)
			{
				case "circle":
					return MarkerType.Circle;
				case "dash":
					return MarkerType.Dash;
				case "diamond":
					return MarkerType.Diamond;
				case "dot":
					return MarkerType.Dot;
				case "none":
					return MarkerType.None;
				case "picture":
					return MarkerType.Picture;
				case "plus":
					return MarkerType.Plus;
				case "square":
					return MarkerType.Square;
				case "star":
					return MarkerType.Star;
				case "triangle":
					return MarkerType.Triangle;
				case "x":
					return MarkerType.X;
			}

			return MarkerType.Auto;
		}

		public static string FromMarkerType(MarkerType value)
		{
			switch (value)
			{
				case MarkerType.Circle:
					return "circle";
				case MarkerType.Dash:
					return "dash";
				case MarkerType.Diamond:
					return "diamond";
				case MarkerType.Dot:
					return "dot";
				case MarkerType.None:
					return "none";
				case MarkerType.Picture:
					return "picture";
				case MarkerType.Plus:
					return "plus";
				case MarkerType.Square:
					return "square";
				case MarkerType.Star:
					return "star";
				case MarkerType.Triangle:
					return "triangle";
				case MarkerType.X:
					return "x";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}
		
		/// <summary>
		/// Throws a plain NotSupportedException for null or unknown codes rather than going through
		/// OpenXmlConvert.NotSupported.
		/// </summary>
		public static DataLabelPosition ToDataLabelPosition(string value)
		{
			switch (value)
			{
				case "bestFit":
					return DataLabelPosition.BestFit;
				case "b":
					return DataLabelPosition.Bottom;
				case "ctr":
					return DataLabelPosition.Center;
				case "inBase":
					return DataLabelPosition.InsideBase;
				case "inEnd":
					return DataLabelPosition.InsideEnd;
				case "l":
					return DataLabelPosition.Left;
				case "outEnd":
					return DataLabelPosition.OutsideEnd;
				case "r":
					return DataLabelPosition.Right;
				case "t":
					return DataLabelPosition.Top;
				default:
					throw new NotSupportedException();
			}
		}

		public static string FromDataLabelPosition(DataLabelPosition value)
		{
			switch (value)
			{
				case DataLabelPosition.BestFit:
					return "bestFit";
				case DataLabelPosition.Bottom:
					return "b";
				case DataLabelPosition.Center:
					return "ctr";
				case DataLabelPosition.InsideBase:
					return "inBase";
				case DataLabelPosition.InsideEnd:
					return "inEnd";
				case DataLabelPosition.Left:
					return "l";
				case DataLabelPosition.OutsideEnd:
					return "outEnd";
				case DataLabelPosition.Right:
					return "r";
				case DataLabelPosition.Top:
					return "t";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}
		
		/// <summary>
		/// Computes the scatterStyle attribute from the chart's current state. If every series has
		/// an outline fill of None or an outline width of 0, no lines are drawn, and the style is
		/// "marker" or the stored scatterStyleType. All is true on an empty Series collection, so a
		/// chart with no series also takes that branch. Example: two series with visible outlines,
		/// SmoothLines true and ShowMarkers false give "smooth".
		/// </summary>
		public static string ToScatterStyle(ScatterChart chart)
		{
			// The null-conditional chain yields null, not None or 0, for a series without outline
			// data, so any such series makes its All test false.
			if (chart.Series.All(s => s.ShapeFormatProvider.Data?.Outline?.Fill?.FillDataType == FillFormatDataType.None) ||
				chart.Series.All(s => s.ShapeFormatProvider.Data?.Outline?.Width == 0))
			{
				// With hidden lines and hidden markers, the style read from the file is written
				// back unchanged.
				if (!chart.ShowMarkers)
					return FromScatterStyleType(chart.scatterStyleType);

				return "marker";
			}

			if (chart.SmoothLines)
			{
				if (!chart.ShowMarkers)
					return "smooth";

				return "smoothMarker";
			}

			if (!chart.ShowMarkers)
				return "line";

			return "lineMarker";
		}

		/// <summary>
		/// Unknown values, including None, become "none" rather than throwing, matching
		/// ToScatterStyleType's fallback.
		/// </summary>
		public static string FromScatterStyleType(ScatterStyleType value)
		{
			switch (value)
			{
				case ScatterStyleType.Marker:
					return "marker";
				case ScatterStyleType.Line:
					return "line";
				case ScatterStyleType.Smooth:
					return "smooth";
				case ScatterStyleType.SmoothMarker:
					return "smoothMarker";
				case ScatterStyleType.LineMarker:
					return "lineMarker";
				default:
					return "none";
			}
		}

		public static ScatterStyleType ToScatterStyleType(string value)
		{
			switch (value)
			{
				case "marker":
					return ScatterStyleType.Marker;
				case "line":
					return ScatterStyleType.Line;
				case "smooth":
					return ScatterStyleType.Smooth;
				case "smoothMarker":
					return ScatterStyleType.SmoothMarker;
				case "lineMarker":
					return ScatterStyleType.LineMarker;
				default:
					return ScatterStyleType.None;
			}
		}

		/// <summary>
		/// Series axes are not handled; any other AxisType throws.
		/// </summary>
		public static string FromAxisType(AxisType value)
		{
			switch (value)
			{
				case AxisType.Category:
					return "catAx";
				case AxisType.Date:
					return "dateAx";
				case AxisType.Value:
					return "valAx";
				default:
					throw OpenXmlConvert.NotSupported(value);
			}
		}

		/// <summary>
		/// Writes c:numFmt only when there is a format code or the link flag is null or true.
		/// Example: (null, false) writes nothing. (null, null) writes formatCode "General" with no
		/// sourceLinked attribute. ("0.00", true) writes both attributes.
		/// </summary>
		public static void WriteNumberFormat(XWriter writer, string numberFormatCode, bool? numberFormatLinkedToSource)
		{
			if (!string.IsNullOrEmpty(numberFormatCode) || numberFormatLinkedToSource != false)
			{
				writer.WriteStartElement("c:numFmt");
				writer.WriteAttribute("formatCode", XlsxStringConvert.Encode(string.IsNullOrEmpty(numberFormatCode) ? "General" : numberFormatCode));
				if (numberFormatLinkedToSource.HasValue)
				{
					writer.WriteAttribute("sourceLinked", numberFormatLinkedToSource.Value);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Adds the leading "=" used in the model to mark a value as a reference. Example:
		/// "Sheet1!$A$1" becomes "=Sheet1!$A$1". Null and empty strings are returned as they are.
		/// </summary>
		public static string EscapeReference(string value)
		{
			return string.IsNullOrEmpty(value) ? value : "=" + value;
		}

		/// <summary>
		/// Stops literal text that begins with "=" from being taken as a reference. Such text is
		/// wrapped as a quoted string formula with inner quotes doubled. Example: =a"b becomes
		/// ="=a""b". Text without a leading "=" is returned unchanged.
		/// </summary>
		public static string EscapeLiteral(string value)
		{
			if (string.IsNullOrEmpty(value) || !value.StartsWith("=", StringComparison.Ordinal))
				return value;

			return "=\"" + value.Replace("\"", "\"\"") + "\"";
		}

		static string EncodeLiteral(string value)
		{
			return XlsxStringConvert.Encode(value);
		}
		
		/// <summary>
		/// Returns the first f child only. When a context and worksheet are present, the formula is
		/// re-parsed against the workbook and re-joined with ';' between areas. Returns null when
		/// there is no f child.
		/// </summary>
		public static string ReadReference(XElement strOrNumRef, ReadContext packageContext, ExcelWorksheet worksheet)
		{
			foreach (XElement element in strOrNumRef.Elements)
			{
				if (element.Name == "f")
				{
					if (packageContext == null || worksheet == null)
					{
						return element.Content;
					}
					else
					{
						var referenceCollection = ExcelReferenceCollection.Parse(worksheet.Parent, element.Content, excelReferenceReadContext: packageContext.ExcelReferenceReadContext);
						return referenceCollection.ToString(';');
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Collects the reference and its cached points into one object. Children are handled in
		/// document order, and an unknown child is skipped. A second cache child replaces the
		/// Points or Levels set by the first.
		/// </summary>
		public static CachedReferenceValue<T> ReadCachedReference<T>(XElement element, ReadContext packageContext, ExcelWorksheet worksheet, Converter<string, T> converter)
		{
			var cachedReference = new CachedReferenceValue<T>();

			foreach (XElement cache in element.Elements)
			{
				switch (cache.Name)
				{
					case "f":
						if (packageContext == null || worksheet == null)
						{
							cachedReference.Reference = cache.Content;
						}
						else
						{
							var referenceCollection = ExcelReferenceCollection.Parse(worksheet.Parent, cache.Content, excelReferenceReadContext: packageContext.ExcelReferenceReadContext);
							cachedReference.Reference = referenceCollection.ToString(';');
						}
						break;
					case "numCache":
					case "strCache":
						ReadCache(cache, cachedReference, converter);
						break;
					case "multiLvlStrCache":
						ReadMultiLeveledCache(cache, cachedReference, converter);
						break;
				}
			}
			
			return cachedReference;
		}
		
		/// <summary>
		/// Points is replaced, not appended to, on every call. ptCount and the real pt entries are
		/// then reconciled so that Count always ends up at least as large as the number of points.
		/// </summary>
		public static void ReadCache<T>(XElement element, CachedReferenceValue<T> cachedReference, Converter<string, T> converter)
		{
			cachedReference.Points = new List<CachedReferenceValue<T>.Point<T>>();

			foreach (XElement xElement in element.Elements)
			{
				switch (xElement.Name)
				{
					case "ptCount":
						cachedReference.Count = xElement.AttributeAsInt("val");
						break;
					case "formatCode":
						cachedReference.FormatCode = xElement.Content;
						break;
					case "pt":
						var point = new CachedReferenceValue<T>.Point<T> {Index = xElement.AttributeAsInt("idx")};

						foreach (XElement vElement in xElement.Elements)
						{
							if (vElement.Name == "v")
								point.Value = converter(vElement.Content);
						}

						cachedReference.Points.Add(point);
						break;
				}
			}
			
			// Add remaining points if stated count is bigger.
			if (cachedReference.Count < cachedReference.Points.Count)
			{
				// A ptCount smaller than the number of points read, or a missing one
				// (AttributeAsInt presumably 0), is raised to the real count.
				cachedReference.Count = cachedReference.Points.Count;
			}
			else if (cachedReference.Count > cachedReference.Points.Count)
			{
				cachedReference.Points.AddRange(Enumerable.Range(cachedReference.Points.Count, cachedReference.Count - cachedReference.Points.Count)
					.Select(i => new CachedReferenceValue<T>.Point<T> {Index = i}));
			}
		}
		
		/// <summary>
		/// Same reconciliation as ReadCache, but the point count is summed over all levels, and
		/// padding points go into one extra level appended after the levels that were read.
		/// </summary>
		public static void ReadMultiLeveledCache<T>(XElement element, CachedReferenceValue<T> cachedReference, Converter<string, T> converter)
		{
			cachedReference.Levels = new List<CachedReferenceValue<T>.Level<T>>();
			
			foreach (XElement xElement in element.Elements)
			{
				switch (xElement.Name)
				{
					case "ptCount":
						cachedReference.Count = xElement.AttributeAsInt("val");
						break;
					case "formatCode":
						cachedReference.FormatCode = xElement.Content;
						break;
					case "lvl":
						var level = new CachedReferenceValue<T>.Level<T> { Points = new List<CachedReferenceValue<T>.Point<T>>() };
						cachedReference.Levels.Add(level);
						
						foreach (XElement pElement in xElement.Elements)
						{
							if (pElement.Name == "pt")
							{
								var point = new CachedReferenceValue<T>.Point<T> {Index = pElement.AttributeAsInt("idx")};
								
								foreach (XElement vElement in pElement.Elements)
								{
									if (vElement.Name == "v")
										point.Value = converter(vElement.Content);
								}

								level.Points.Add(point);
							}
						}
						break;
				}
			}
			
			// Example: two levels of 3 and 2 points give pointsCount 5. With ptCount 7, a third
			// level is added holding indices 5 and 6.
			var pointsCount = cachedReference.Levels.SelectMany(l => l.Points).Count();

			if (cachedReference.Count < pointsCount)
			{
				cachedReference.Count = pointsCount;
			}
			else if (cachedReference.Count > pointsCount)
			{
				cachedReference.Levels.Add(new CachedReferenceValue<T>.Level<T>
				{
					Points = new List<CachedReferenceValue<T>.Point<T>>(Enumerable.Range(pointsCount, cachedReference.Count - pointsCount)
						.Select(i => new CachedReferenceValue<T>.Point<T> {Index = i}))
				});
			}
		}

		/// <summary>
		/// isStringOrNumber true writes the string form (strRef/strCache), false the numeric form.
		/// ptCount counts every value including nulls, while only non-null values get a pt, so
		/// values is enumerated twice and must give the same sequence both times.
		/// </summary>
		static void WriteReference<T>(XWriter writer, string reference, bool isStringOrNumber, IEnumerable<T> values, WriteContext packageContext, ExcelWorksheet worksheet, string numberFormat = null)
		{
			writer.WriteStartElement($"c:{(isStringOrNumber ? "strRef" : "numRef")}");
			WriteF(writer, reference, packageContext, worksheet);

			writer.WriteStartElement($"c:{(isStringOrNumber ? "strCache" : "numCache")}");
			
			// formatCode is only emitted inside numCache; a string cache never carries one.
			if (!isStringOrNumber && !string.IsNullOrEmpty(numberFormat))
			{
				writer.WriteElement("c:formatCode", numberFormat);
			}

			writer.WriteElement("c:ptCount", "val", values.Count());
			WriteReferenceValues(writer, values);

			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the c:f formula. With a context and worksheet, the reference is parsed against
		/// the workbook and re-serialised with the write context's reference rules and ';'
		/// separators; otherwise the text is written as given.
		/// </summary>
		static void WriteF(XWriter writer, string reference, WriteContext packageContext, ExcelWorksheet worksheet)
		{
			if (packageContext == null || worksheet == null)
			{
				writer.WriteElement("c:f", reference);
			}
			else
			{
				var referenceCollection = ExcelReferenceCollection.Parse(worksheet.Parent, reference);
				writer.WriteElement("c:f", referenceCollection.ToString(';', packageContext.ExcelReferenceWriteContext));
			}
		}

		/// <summary>
		/// Null values produce no pt, but the index still advances, so positions stay sparse.
		/// Example: [1, null, 3] writes pt idx 0 and idx 2. Values are formatted with the invariant
		/// culture, so 1.5 is written as "1.5" regardless of locale.
		/// </summary>
		static void WriteReferenceValues<T>(XWriter writer, IEnumerable<T> values)
		{
			var index = 0;
			
			foreach (var value in values)
			{
				if (value != null)
				{
					writer.WriteStartElement("c:pt");
					writer.WriteAttribute("idx", index);
					writer.WriteElement("c:v", EncodeLiteral(Convert.ToString(value, CultureInfo.InvariantCulture)));
					writer.WriteEndElement();
				}
				
				index++;
			}
		}
		
		/// <summary>
		/// ptCount is the length of the longest level. Example: levels of 4 and 2 labels give
		/// ptCount 4. With no levels, the cache is written empty with no ptCount.
		/// </summary>
		public static void WriteMultiLevelStringReference(XWriter writer, string reference, IEnumerable<IEnumerable<string>> levels, WriteContext packageContext, ExcelWorksheet worksheet)
		{
			writer.WriteStartElement("c:multiLvlStrRef");
			WriteF(writer, reference, packageContext, worksheet);

			writer.WriteStartElement("c:multiLvlStrCache");

			if (levels.Any())
			{
				writer.WriteElement("c:ptCount", "val", levels.Max(level => level.Count()));

				foreach (var level in levels)
				{
					writer.WriteStartElement("c:lvl");
					WriteReferenceValues(writer, level);
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();

			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes a one-point string cache at idx 0 holding value. A null value leaves an empty
		/// strCache after the formula.
		/// </summary>
		public static void WriteStringReference(XWriter writer, string reference, string value, WriteContext packageContext, ExcelWorksheet worksheet)
		{
			writer.WriteStartElement("c:strRef");
			WriteF(writer, reference, packageContext, worksheet);
			writer.WriteStartElement("c:strCache");
			
			if (value != null)
			{
				writer.WriteElement("c:ptCount", "val", 1);
				writer.WriteStartElement("c:pt");
				writer.WriteAttribute("idx", 0);
				writer.WriteElement("c:v", EncodeLiteral(Convert.ToString(value, CultureInfo.InvariantCulture)));
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Fills cachedSeries.Name and returns the model form of the series name: a reference
		/// prefixed with "=" for strRef, or the decoded literal passed through EscapeLiteral for v.
		/// The first matching child decides the result; null is returned when neither is present.
		/// </summary>
		public static string ReadSeriesText(XElement tx, ReadContext packageContext, ExcelWorksheet worksheet, CachedSeries cachedSeries)
		{
			foreach (XElement element in tx.Elements)
			{
				switch (element.Name)
				{
					case "strRef":
						var nameCache = ReadCachedReference(element, packageContext, worksheet, txt => txt);
						nameCache.Reference = nameCache.Reference;
						cachedSeries.Name = nameCache;
						return EscapeReference(cachedSeries.Name.Reference);
					case "v":
						cachedSeries.Name = new CachedReferenceValue<string> {Value = EscapeLiteral(XlsxStringConvert.Decode(element.Content))};
						return cachedSeries.Name.Value;
				}
			}

			return null;
		}
		
		/// <summary>
		/// A null or empty series name writes no c:tx at all. Otherwise, a value form is written
		/// directly as c:v, and a reference form is written as a strRef whose one-point cache holds
		/// displayName.
		/// </summary>
		public static void WriteSeriesText(XWriter writer, string seriesName, string displayName, WriteContext packageContext, ExcelWorksheet worksheet)
		{
			if (string.IsNullOrEmpty(seriesName))
			{
				return;
			}
			
			writer.WriteStartElement("c:tx");
			Utilities.GetValueOrReference(seriesName, out var value, out var reference);

			if (value != null)
			{
				writer.WriteElement("c:v", EncodeLiteral(value));
			}
			else
			{
				WriteStringReference(writer, reference, displayName, packageContext, worksheet);
			}
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Always assigns the out parameter: a reference cache for the *Ref children, a Points list
		/// for the *Lit children, or null when neither is present. Only the first matching child is
		/// used.
		/// </summary>
		public static void ReadReferenceOrLiteral<T>(XElement catOrVal, Converter<string, T> converter, ReadContext packageContext, ExcelWorksheet worksheet, out CachedReferenceValue<T> cachedReference)
		{
			foreach (XElement element in catOrVal.Elements)
			{
				switch (element.Name)
				{
					case "multiLvlStrRef":
					case "numRef":
					case "strRef":
						cachedReference = ReadCachedReference(element, packageContext, worksheet, converter);
						return;
					case "numLit":
					case "strLit":
						var literals = ReadLiteral(element, converter);
						// Starts at -1 so that the pre-increment numbers literal points 0, 1, 2
						// and so on in list order.
						int count = -1;

						cachedReference = new CachedReferenceValue<T>
						{
							Count = literals.Count(),
							Points = literals.Select(literal => new CachedReferenceValue<T>.Point<T> {Index = ++count, Value = literal}).ToList()
						};
						
						return;
				}
			}

			cachedReference = null;
		}

		/// <summary>
		/// A non-empty reference writes strRef with a cache; null or empty writes the values inline
		/// as strLit.
		/// </summary>
		public static void WriteStringReferenceOrLiteral(XWriter writer, string reference, IEnumerable<string> values, WriteContext packageContext, ExcelWorksheet worksheet)
		{
			if (!string.IsNullOrEmpty(reference))
			{
				WriteReference(writer, reference, true, values, packageContext, worksheet);
			}
			else
			{
				WriteLiteral(writer, true, values);
			}
		}
		
		/// <summary>
		/// Same choice as the string variant; numberFormat only reaches the reference path, because
		/// a numLit here is written without formatCode.
		/// </summary>
		public static void WriteNumberReferenceOrLiteral(XWriter writer, string reference, IEnumerable<double?> values, WriteContext packageContext, ExcelWorksheet worksheet, string numberFormat = null)
		{
			if (!string.IsNullOrEmpty(reference))
			{
				WriteReference(writer, reference, false, values, packageContext, worksheet, numberFormat);
			}
			else
			{
				WriteLiteral(writer, false, values);
			}
		}

		/// <summary>
		/// A ptCount child pre-fills the list with converter(null) placeholders, and each pt then
		/// overwrites its idx slot. Example: ptCount 3 with pt idx 1 "5" gives [c(null), c("5"),
		/// c(null)]. Without a ptCount first, an idx equal to the current length appends. The
		/// converter must therefore accept null.
		/// </summary>
		static IEnumerable<T> ReadLiteral<T>(XElement lit, Converter<string, T> converter)
		{
			var literals = new List<T>();

			foreach (XElement element in lit.Elements)
			{
				switch (element.Name)
				{
					case "ptCount":
						int count = element.AttributeAsInt("val");
						for (int i = 0; i < count; i++)
						{
							literals.Add(converter(null));
						}
						break;
					case "pt":
						int index = element.AttributeAsInt("idx");
						string value = null;
						foreach(XElement vElement in element.Elements)
						{
							if (vElement.Name == "v")
								value = XlsxStringConvert.Decode(vElement.Content);
						}

						if (index >= literals.Count)
						{
							literals.Insert(index, converter(value));
						}
						else
						{
							literals[index] = converter(value);
						}

						break;
				}
			}
			
			return literals;
		}

		/// <summary>
		/// Counts nulls in ptCount but writes no pt for them, keeping their positions as gaps,
		/// exactly as WriteReferenceValues does.
		/// </summary>
		static void WriteLiteral<T>(XWriter writer, bool isStringOrNumber, IEnumerable<T> literals)
		{
			writer.WriteStartElement($"c:{(isStringOrNumber ? "strLit" : "numLit")}");
			writer.WriteElement("c:ptCount", "val", literals.Count());
			var index = 0;
			
			foreach (var literal in literals)
			{
				if (literal != null)
				{
					writer.WriteStartElement("c:pt");
					writer.WriteAttribute("idx", index);
					writer.WriteElement("c:v", EncodeLiteral(Convert.ToString(literal, CultureInfo.InvariantCulture)));
					writer.WriteEndElement();
				}
				
				index++;
			}
			
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Splits a text body between the model and the preserved fragment. bodyPr goes to
		/// ReadTextBodyProperties, and lstStyle is kept as raw XML with relationships remapped.
		/// Each paragraph is both kept raw and parsed into chartText.RichText.
		/// </summary>
		public static void ReadTextBody(XElement txPr, ChartText chartText, PreservedOpenXmlFragment preservedObject, Converter<string, string> preserveRelationships, bool preserveUnsupportedFeatures)
		{
			var text = new System.Text.StringBuilder();
			
			foreach (XElement element in txPr.Elements)
			{
				switch (element.Name)
				{
					case "bodyPr":
						ReadTextBodyProperties(element, chartText, preservedObject, preserveRelationships);
						break;
					case "lstStyle":
						preservedObject["txPr/lstStyle"] = preserveRelationships(element.Xml);
						break;
					case "p":
						var pLine = element.Xml;
						text.Append(pLine);
						// Paragraph XML is parsed again from its own string so ReadTextParagraph
						// works on a standalone root element.
						XElement.Root(pLine, true, p => ReadTextParagraph(p, chartText, preserveUnsupportedFeatures));
						break;
				}
			}

			// Always set, even to an empty string when there were no paragraphs, so
			// WriteTextBody's null check distinguishes "read but empty" from "never read".
			preservedObject["txPr/p"] = text.ToString();
		}
		
		/// <summary>
		/// Chooses between three outputs. Rich text that is not auto and has a RichText model is
		/// written from the model. Otherwise, c:rich or c:txPr is built from the preserved body
		/// properties and list style, and its paragraphs are either replayed from preserved XML or
		/// regenerated.
		/// </summary>
		public static void WriteTextBody(XWriter writer, ChartText chartText, bool isAuto, PreservedOpenXmlFragment preservedObject)
		{
			if (chartText.IsRich && !isAuto && chartText.RichText != null)
			{
				WriteChartRichText(writer, chartText.RichText, preservedObject);
				return;
			}

			writer.WriteStartElement(chartText.IsRich ? "c:rich" : "c:txPr");
			WriteTextBodyProperties(writer, chartText, preservedObject);
			writer.WriteRaw(preservedObject["txPr/lstStyle"]);
			
			if (chartText.IsRich)
			{
				// Checks object identity, not equality: only when Text is still the very object
				// stored as originalText are the read paragraphs replayed as raw XML. Any assigned
				// text, even if equal, is regenerated.
				if (ReferenceEquals(chartText.Text, preservedObject["originalText"]))
				{
					writer.WriteRaw(preservedObject["txPr/p"]);
				}
				else
				{
					// Each CRLF-separated segment becomes its own a:p. Example: "A\r\nB" gives two
					// paragraphs.
					foreach (var pLine in chartText.Text.ToString().Split(new[]{ "\r\n" }, StringSplitOptions.None))
					{
						WriteTextParagraph(writer, chartText, pLine);
					}
				}
			}
			else
			{
				// The preserved paragraphs are replayed when (auto with no original text) or (no
				// original rich text), and only if paragraphs were read. Otherwise, a single empty
				// paragraph carries the current run format as default run properties.
				if ((isAuto && string.IsNullOrEmpty(preservedObject["originalText"]) || preservedObject["originalRich"] == null) && preservedObject["txPr/p"] != null)
				{
					writer.WriteRaw(preservedObject["txPr/p"]);
				}
				else
				{
					writer.WriteStartElement("a:p");
					writer.WriteStartElement("a:pPr");
					ShapeWriterUtility.WriteTextFormat(writer, "a:defRPr", chartText.RunFormatProvider.GetField());
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes the rich text model. Missing body properties and list styles fall back to
		/// preserved XML and then to empty elements. A model with no paragraphs still gets one a:p
		/// with default paragraph properties.
		/// </summary>
		static void WriteChartRichText(XWriter writer, TextBox richText, PreservedOpenXmlFragment preservedObject)
		{
			writer.WriteStartElement("c:rich");

			if (richText.Format != null)
			{
				ShapeWriterUtility.WriteBodyProperties(writer, richText.Format.Data);
			}
			else
			{
				writer.WriteRaw(preservedObject["txPr/bodyPr"] ?? "<a:bodyPr />");
			}
			writer.WriteRaw(preservedObject["txPr/lstStyle"] ?? "<a:lstStyle />");
			
			if (richText.Paragraphs.Count > 0)
			{
				foreach (var paragraph in richText.Paragraphs)
				{
					DrawingWriter.WriteTextParagraphs(writer, paragraph);
				}
			}
			else
			{
				writer.WriteStartElement("a:p");
				ShapeWriterUtility.WriteTextParagraphProperties(writer, TextParagraph.DefaultParagraphFormatData());
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Pulls rot and vert into the model and flattens every other attribute into one
		/// "name|value|name|value" string. Example: anchor="ctr" wrap="square" is stored as
		/// "anchor|ctr|wrap|square". Each child element is stored raw under "txPr/bodyPr/" plus its
		/// name, so a repeated name keeps only the last element.
		/// </summary>
		static void ReadTextBodyProperties(XElement bodyPr, ChartText chartText, PreservedOpenXmlFragment preservedObject, Converter<string, string> preserveRelationships)
		{
			// A missing rot reads as 0, which ToChartTitleDirection treats as horizontal unless
			// vert says otherwise.
			chartText.Rotation = bodyPr.AttributeAsInt("rot", 0);
			chartText.Vertical = bodyPr["vert"];

			var attributes = new System.Text.StringBuilder();
			
			foreach (var att in bodyPr.Attributes)
			{
				if (att.Key == "rot" || att.Key == "vert")
					continue;

				if (attributes.Length > 0)
					attributes.Append('|');

				attributes.Append(att.Key);
				attributes.Append('|');
				attributes.Append(att.Value);
			}

			if (attributes.Length > 0)
			{
				preservedObject["txPr/bodyPr/attributes"] = attributes.ToString();
			}

			foreach (var element in bodyPr.Elements)
			{
				preservedObject["txPr/bodyPr/" + element.Name] = preserveRelationships(element.Xml);
			}
		}
		
		/// <summary>
		/// Rebuilds a:bodyPr. All attributes, including preserved ones, must be written before the
		/// raw child elements are appended.
		/// </summary>
		static void WriteTextBodyProperties(XWriter writer, ChartText chartText, PreservedOpenXmlFragment preservedObject)
		{
			writer.WriteStartElement("a:bodyPr");

			var attributes = (preservedObject["txPr/bodyPr/attributes"] ?? string.Empty).Split(new[]{ '|' }, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < attributes.Length; i += 2)
			{
				writer.WriteAttribute(attributes[i], attributes[i + 1]);
			}

			var rotText = preservedObject["originalRotation"];
			
			int rot = string.IsNullOrEmpty(rotText) ? 0 : ValueConvert.Parse<int>(rotText);
			// The original and current attributes are compared only by the direction they produce.
			// If that is unchanged, the original strings are written back verbatim. Example:
			// original vert="eaVert" and current "horz" with rotation 5400000 both map to
			// Rotate90, so "eaVert" and the original rotation are kept.
			bool hasValueChanged = ToChartTitleDirection(preservedObject["originalVertical"], rot) != ToChartTitleDirection(chartText.Vertical, chartText.Rotation);

			var vert = hasValueChanged ? chartText.Vertical : preservedObject["originalVertical"];
			// When the direction has changed, a rotation of 0 is omitted rather than written as
			// rot="0".
			var rotation = hasValueChanged ? (chartText.Rotation != 0 ? chartText.Rotation.ToString(CultureInfo.InvariantCulture) : null) : preservedObject["originalRotation"];

			if (!string.IsNullOrEmpty(rotation))
			{
				writer.WriteAttribute("rot", rotation);
			}
			// "horz" is the default orientation, so it is never written explicitly.
			if (!string.IsNullOrEmpty(vert) && vert != "horz")
			{
				writer.WriteAttribute("vert", vert);
			}

			foreach (var element in preservedObject.GetWithPrefix("txPr/bodyPr/"))
			{
				// The flattened attribute entry lives under the same prefix but was already
				// written above as attributes, so it is skipped here.
				if (element.Key != "attributes")
				{
					writer.WriteRaw(element.Value);
				}
			}

			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Appends one paragraph to chartText.RichText. Runs and fields are both read as plain
		/// runs, and a:br becomes a line break. A defRPr sets the paragraph's character format and
		/// also the chart-text-wide paragraph format, so the last paragraph read determines the
		/// latter.
		/// </summary>
		static void ReadTextParagraph(XElement p, ChartText chartText, bool preserveUnsupportedFeatures)
		{
			var paragraph = chartText.RichText.Paragraphs.Add();
			
			foreach (XElement element in p.Elements)
			{
				switch (element.Name)
				{
					case "r":
						ReadTextRun(element, chartText, paragraph, preserveUnsupportedFeatures);
						break;
					case "br":
						paragraph.Elements.AddLineBreak();
						break;
					case "fld":
						ReadTextRun(element, chartText, paragraph, preserveUnsupportedFeatures);
						break;
					case "pPr":
						foreach (XElement pr in element.Elements)
						{
							if (pr.Name == "defRPr")
							{
								var data = ShapeReaderUtility.ReadTextFormat(pr, preserveUnsupportedFeatures);

								chartText.ParagraphFormatProvider.SetField(data);
								paragraph.CharacterFormatProvider.SetField(data);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Writes one paragraph with the chart-wide default run properties. Lone '\r' characters
		/// inside pLine become a:br between runs. Example: "B\rC" writes run B, br, run C.
		/// </summary>
		static void WriteTextParagraph(XWriter writer, ChartText chartText, string pLine)
		{
			writer.WriteStartElement("a:p");
			writer.WriteStartElement("a:pPr");
			ShapeWriterUtility.WriteTextFormat(writer, "a:defRPr", chartText.ParagraphFormatProvider.GetField());
			writer.WriteEndElement();

			var isFirstLine = true;
			
			foreach (var line in pLine.Split('\r'))
			{
				if (isFirstLine)
					isFirstLine = false;
				else
					writer.WriteElement("a:br");
					
				WriteTextRun(writer, chartText, line);
			}

			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Keeps the last t child as the run text. Each rPr also replaces
		/// chartText.RunFormatProvider, so the format of the last formatted run read becomes the
		/// chart-wide run format used by WriteTextRun. An empty or missing t adds no run, and its
		/// format is still applied chart-wide.
		/// </summary>
		static void ReadTextRun(XElement r, ChartText chartText, TextParagraph paragraph, bool preserveUnsupportedFeatures)
		{
			string text = null;
			TextFormatData textFormat = null;

			foreach (XElement element in r.Elements)
			{
				switch (element.Name)
				{
					case "t":
						text = element.Content;
						break;
					case "rPr":
						textFormat = ShapeReaderUtility.ReadTextFormat(element, preserveUnsupportedFeatures);
						chartText.RunFormatProvider.SetField(textFormat);
						break;
				}
			}

			if (!string.IsNullOrEmpty(text))
			{
				var textRun = paragraph.Elements.AddRun(text);
				
				if (textFormat != null)
				{
					textRun.RunFormatProvider.SetField(textFormat);
				}
			}
		}
		
		/// <summary>
		/// Every run uses the same chart-wide run format, so formatting that differed per run is
		/// lost on this path.
		/// </summary>
		static void WriteTextRun(XWriter writer, ChartText chartText, string line)
		{
			writer.WriteStartElement("a:r");
			
			if (chartText.RunFormatProvider != null)
			{
				ShapeWriterUtility.WriteTextFormat(writer, "a:rPr", chartText.RunFormatProvider.GetField());
			}
			
			writer.WriteElement("a:t", line);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Any code other than "autoZero" or "max", including null, is treated as Specific.
		/// </summary>
		public static AxisCrossType ToAxisCrossType(string text)
		{
			switch (text)
			{
				case "autoZero":
					return AxisCrossType.Automatic;
				case "max":
					return AxisCrossType.Maximum;
				default:
					return AxisCrossType.Specific;
			}
		}

		/// <summary>
		/// Specific and any other value have no string form here and return null, so callers must
		/// handle the null case separately.
		/// </summary>
		public static string FromAxisCrossesType(AxisCrossType value)
		{
			switch (value)
			{
				case AxisCrossType.Automatic:
					return "autoZero";
				case AxisCrossType.Maximum:
					return "max";
				default:
					return null;
			}
		}
	}
}

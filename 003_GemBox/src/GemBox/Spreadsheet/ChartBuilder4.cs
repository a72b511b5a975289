/*
 * Reads a chart's XML element tree into a chart object model and returns the finished chart
 * through Build. Build creates one builder per call; ParseChartSpace walks the root element,
 * ParseChart handles the chart element, and ParsePlotArea sends each chart-group element through
 * ParseChartGroup to a type-specific parser, then parses and reconciles the axes. Several fields
 * are shared state across these steps: the current chart, the per-group series and axis ids, all
 * axes, the cross-axis map, and the reader state that records every series. Children that are not
 * recognised are kept as raw XML text in PropertyBag or ChartDefaults buckets, and TrackReferences
 * scans each kept fragment so that matching attribute values reach the caller's references
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GemBox.Spreadsheet
{
	internal sealed partial class ChartBuilder4
	{
		/// <summary>
		/// When true, raw text of unrecognised children and the collected defaults are attached to
		/// the built objects; when false they are gathered but dropped.
		/// </summary>
		private readonly bool preserveData;
		/// <summary>
		/// Series created for the chart group being parsed; ParseChartGroup clears the list before
		/// each later group and attaches its contents after the group's parser returns.
		/// </summary>
		private readonly List<Charts.ChartSeries> parsedSeries;
		/// <summary>
		/// Every axis parsed anywhere in the plot area, in document order, across all chart groups;
		/// ParsePlotArea relies on that order when it picks primary and secondary axes.
		/// </summary>
		private readonly ChartAxisSet axes;
		/// <summary>
		/// Maps an axis to the raw text of its cross-axis id attribute. ParsePlotArea compares that
		/// text with other axes' ids formatted with the invariant culture to pair secondary axes.
		/// </summary>
		private readonly Dictionary<Charts.ChartAxis, string> crossAxisIds;
		/// <summary>
		/// Axis ids referenced by the current chart group only; cleared at the start of every group
		/// and read by ParseSeriesAxis to decide whether the chart can be kept.
		/// </summary>
		private readonly List<long> axisIds;
		/// <summary>
		/// Caller-owned sink that receives attribute values found by CollectReferences; nothing
		/// here removes from it or de-duplicates it.
		/// </summary>
		private readonly ICollection<string> references;
		private readonly ChartWriteOptions options;
		/// <summary>
		/// Set while the chart-space children are read and then used by ParseChart and DecodeDate.
		/// A date axis only sees the correct value if the element that sets this flag appears
		/// before the chart element.
		/// </summary>
		private bool use1904Dates;
		/// <summary>
		/// False until the first category table has been read; after that, readerState.Names is
		/// replaced only by a table with a higher index.
		/// </summary>
		private bool categoriesAssigned;
		/// <summary>
		/// The chart being built. It is replaced by each group parser, wrapped in a ComboChart once
		/// a second group appears, and set to null when an unsupported element is met, which makes
		/// every caller up the chain stop.
		/// </summary>
		private Charts.ExcelChart chart;
		/// <summary>
		/// Raw-text buckets for the chart space, chart, plot area and current group.
		/// ParseChartGroup swaps in a fresh instance for each later group, so each group keeps its
		/// own data.
		/// </summary>
		private ChartDefaults defaults;
		private readonly PackageLoadContext loadContext;
		private readonly ExcelWorksheet worksheet;
		private string styleValue;
		/// <summary>
		/// Series bookkeeping shared with the caller through Build's out parameter: every series
		/// goes into the completed list, and each one also goes into either the pending list or the
		/// items list.
		/// </summary>
		private ReaderState readerState;
		
		/// <summary>
		/// Only Build creates instances, so each parse starts with empty lists, a fresh axis set
		/// and new defaults.
		/// </summary>
		private ChartBuilder4(bool preserveData, ICollection<string> references, PackageLoadContext loadContext, ExcelWorksheet worksheet, ChartWriteOptions options)
		{
			parsedSeries = new List<Charts.ChartSeries>();
			axes = new ChartAxisSet();
			// The initial capacity is 2; the list grows if a group lists more ids.
			axisIds = new List<long>(2);
			defaults = new ChartDefaults();
			readerState = new ReaderState();
			crossAxisIds = new Dictionary<Charts.ChartAxis, string>();
			
			this.preserveData = preserveData;
			this.references = references;
			this.loadContext = loadContext;
			this.worksheet = worksheet;
			this.options = options;
		}
		
		/// <summary>
		/// ParseSeries uses this to decide whether category values must be cached because there is
		/// no context to resolve them later.
		/// </summary>
		private bool HasNoLoadContext()
		{
			return loadContext == null;
		}
		
		/// <summary>
		/// Runs the whole parse and returns the chart, or null when the root holds an unsupported
		/// chart kind. The style value and reader state are returned through out parameters even
		/// when the chart is null.
		/// </summary>
		public static Charts.ExcelChart Build(XElementHandle element, bool preserveData, ICollection<string> references, PackageLoadContext loadContext, ExcelWorksheet worksheet, ChartWriteOptions options, out string styleValue, out ReaderState readerState)
		{
			ChartBuilder4 builder = new ChartBuilder4(preserveData, references, loadContext, worksheet, options);
			builder.ParseChartSpace(element);
			// The defaults are attached only when data is preserved and a chart was actually
			// built. The last group's defaults, or the combo's defaults restored by
			// ParseChartGroup, end up here.
			if (preserveData && builder.chart != null)
			{
				builder.chart.DefaultsData = builder.defaults;
			}
			styleValue = builder.styleValue;
			readerState = builder.readerState;
			return builder.chart;
		}
		
		/// <summary>
		/// Walks an element and all of its descendants depth first, adding the value of every
		/// attribute whose key starts with either of two fixed prefixes.
		/// </summary>
		private void CollectReferences(XElementHandle element)
		{
			XmlReaderWrapper.AttributeEnumerator attributes = element.Attributes2().GetAttributeEnumerator();
			try
			{
				while (attributes.MoveNext())
				{
					var attribute = attributes.Current;
					// The prefix test is ordinal and case-sensitive, and it runs on the attribute
					// key as it appears, prefix included.
					if (attribute.Key.StartsWith(StringTable.GetLabel(-535084608), StringComparison.Ordinal) || attribute.Key.StartsWith(StringTable.GetLabel(-535084551), StringComparison.Ordinal))
					{
						// Empty or null values are skipped. The same value found twice is added
						// twice unless the collection itself rejects duplicates.
						if (!string.IsNullOrEmpty(attribute.Value))
						{
							references.Add(attribute.Value);
						}
					}
				}
			}
			finally
			{
				// The enumerator is disposed in finally so it is released even when references.Add
				// throws.
				attributes.Dispose();
			}
			
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						// Each child is handled by a recursive call, so nesting depth is bounded
						// only by the call stack.
						CollectReferences(child);
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Loads the fragment only to collect references and returns the same string, so callers
		/// can wrap any stored raw-text assignment with it.
		/// </summary>
		private string TrackReferences(string xml)
		{
			XElementHandle.Load(xml, CollectReferences);
			return xml;
		}
		
		/// <summary>
		/// Reads the root element. It collects formatting, the date system and the style into
		/// locals or fields, parses the chart element, and applies rounded corners and formats only
		/// after all children are read, so the order of the children does not matter for those.
		/// </summary>
		private void ParseChartSpace(XElementHandle element)
		{
			// A root element whose local name differs from the expected one throws
			// SpreadsheetException before anything is read.
			if (element.GetLocalName() != StringTable.GetLabel(-535468541))
			{
				throw new SpreadsheetException(StringTable.GetLabel(-535084553));
			}
			
			// If the corresponding element is absent, the chart keeps rounded corners set to true.
			bool roundedCorners = true;
			Drawing.ShapeFormatData shapeFormat = null;
			DrawingML.TextFormatData textFormat = null;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							// Switching on the name length first means each name is compared with
							// at most one or two labels.
							switch (name.Length)
							{
								case 4:
									// The first character separates the two four-letter names
									// handled in this case.
									if (name[0] == 's')
									{
										if (name == StringTable.GetLabel(-535084755))
										{
											shapeFormat = DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null);
											continue;
										}
										break;
									}
									else
									{
										if (name == StringTable.GetLabel(-535084712))
										{
											// Text properties are parsed with the chart-space
											// bucket as the sink for their own raw children. Only
											// the default text run is kept, and the text-box
											// format output is not used.
											var paragraphFormat = ParseTextProperties(child, defaults.GetChartSpaceData(), out var textBoxFormat, null);
											textFormat = paragraphFormat?.DefaultTextRun;
											continue;
										}
									}
									break;
								case 8:
									if (name == StringTable.GetLabel(-535084738))
									{
										// GetBoolAttribute's default of true means an element with
										// no value attribute turns the 1904 date system on.
										use1904Dates = child.GetBoolAttribute(StringTable.GetLabel(-535384733), true);
										continue;
									}
									break;
								case 5:
									if (name == StringTable.GetLabel(-535626196))
									{
										// A null chart after ParseChart means an unsupported chart
										// kind was found, so the method returns at once and skips
										// the final property assignments.
										ParseChart(child);
										if (chart != null)
										{
											continue;
										}
										return;
									}
									break;
								case 10:
									if (name == StringTable.GetLabel(-535465328))
									{
										// The style value is read from an attribute and is only
										// passed back to the caller through Build.
										styleValue = child[StringTable.GetLabel(-535811653)];
										continue;
									}
									break;
								case 14:
									if (name == StringTable.GetLabel(-535084717))
									{
										roundedCorners = child.GetBoolAttribute(StringTable.GetLabel(-535384733), true);
										continue;
									}
									break;
								case 12:
									if (name == StringTable.GetLabel(-535084680))
									{
										// This element is dropped entirely, without being stored
										// as raw text.
										continue;
									}
									break;
							}
						}
						// Fallthrough for anything not handled above, with the raw text stored by
						// local name. A repeated name overwrites the earlier entry.
						defaults.GetChartSpaceData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			if (chart != null)
			{
				chart.RoundedCorners = roundedCorners;
				// FormatApplier receives null formats when the elements were missing.
				FormatApplier.Apply<Drawing.ShapeFormatData>(chart, shapeFormat);
				FormatApplier.Apply<DrawingML.TextFormatData>(chart, textFormat);
			}
		}
		
		/// <summary>
		/// Reads the chart element: title, automatic-title deletion, plot area, legend, extensions,
		/// empty-cell mode and visible-only flag. Chart-level settings are applied after the loop,
		/// because the chart object exists only once the plot area has been parsed.
		/// </summary>
		private void ParseChart(XElementHandle element)
		{
			Charts.ChartTitle title = null;
			bool hasLegend = false;
			bool plotVisibleOnly = true;
			bool autoTitleFlag = false;
			// Zero is the default mode when the element is absent; it is compared with the chart's
			// own value before being assigned.
			Charts.EmptyCellDisplayMode emptyCellMode = Charts.EmptyCellDisplayMode.Zero;
			
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							switch (name.Length)
							{
								case 5:
									if (name == StringTable.GetLabel(-535819669))
									{
										title = ParseTitle(child);
										continue;
									}
									break;
								case 16:
									if (name == StringTable.GetLabel(-535084693))
									{
										// If no title has been seen yet, an empty title is created
										// to carry the deleted flag. A title element that appears
										// later replaces it through ParseTitle, and that flag is
										// lost.
										var autoTitle = title;
										if (title == null)
										{
											autoTitle = new Charts.ChartTitle();
											title = autoTitle;
										}
										
										autoTitle.SetDeleted(child.GetBoolAttribute(StringTable.GetLabel(-535384733), true));
										continue;
									}
									break;
								case 8:
									if (name == StringTable.GetLabel(-535084910))
									{
										// ParsePlotArea sets chart to null for unsupported chart
										// kinds, and this method then returns without applying any
										// settings.
										ParsePlotArea(child);
										if (chart != null)
										{
											continue;
										}
										return;
									}
									break;
								case 6:
									// The first character separates the legend name from the
									// extension-list name, which is also six characters long.
									if (name[0] == 'l')
									{
										if (name == StringTable.GetLabel(-535365711))
										{
											hasLegend = true;
											
											// This reads chart.ChartType, so it relies on the
											// plot-area element coming before the legend element.
											var chartType = chart.ChartType;
											bool isPieLike;
											// For pie and doughnut charts, ParseLegendEntry
											// applies legend-entry visibility to data points of
											// the first series instead of to whole series.
											if (chartType == Charts.ChartType.Pie || chartType == Charts.ChartType.Doughnut)
											{
												isPieLike = true;
											}
											else
											{
												isPieLike = false;
											}
											
											ParseLegend(child, isPieLike);
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535091187))
										{
											// The extension reader reports the automatic-title
											// flag through its out parameter. The collection it
											// returns is kept as an object under the chart label
											// so it can be written back.
											var extensions = ReadChartExtensions(child, out autoTitleFlag);
											if (extensions is object)
											{
												defaults.GetChartData().GetObjects()[StringTable.GetLabel(-535626196)] = extensions;
											}
											
											continue;
										}
									}
									break;
								case 12:
									if (name == StringTable.GetLabel(-535084927))
									{
										// The attribute text is converted by ChartXmlConverter;
										// the default Zero is replaced only if this element is
										// present.
										emptyCellMode = ChartXmlConverter.ParseEmptyCellMode(child[StringTable.GetLabel(-535384733)]);
										continue;
									}
									break;
								case 11:
									if (name == StringTable.GetLabel(-535084876))
									{
										// A missing attribute counts as true, and the inverse of
										// this value becomes ShowDataInHiddenCells.
										plotVisibleOnly = child.GetBoolAttribute(StringTable.GetLabel(-535384733), true);
										continue;
									}
									break;
							}
						}
						defaults.GetChartData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			if (chart != null)
			{
				// The date system read earlier from the chart-space children is pushed onto the
				// chart here.
				chart.SetUse1904Dates(use1904Dates);
				
				if (title is object)
				{
					chart.SetTitle(title);
				}
				
				// A chart element without a legend child ends up with a hidden legend, even if the
				// chart type shows one by default.
				if (!hasLegend)
				{
					chart.Legend.IsVisible = false;
				}
				
				if (chart.ShowEmptyCellsAs != emptyCellMode)
				{
					chart.ShowEmptyCellsAs = emptyCellMode;
				}
				
				// Example: when the element says true (plot visible cells only),
				// ShowDataInHiddenCells becomes false.
				chart.ShowDataInHiddenCells = !plotVisibleOnly;
				chart.SetAutoTitleFlag(autoTitleFlag);
			}
		}
		
		/// <summary>
		/// Reads the chart-level extension list through ChartDrawingHelper.ReadExtensionList and
		/// also extracts one boolean flag from a specific nested extension.
		/// </summary>
		private static ItemCollection3 ReadChartExtensions(XElementHandle element, out bool autoTitleFlag)
		{
			bool flag = false;
			
			// The callback always returns false after scanning, and it sets the captured flag when
			// it meets the matching child. If several such children exist, the last one wins.
			var extensions = ChartDrawingHelper.ReadExtensionList(element, extension =>
			{
				if (extension.GetLocalName() == StringTable.GetLabel(-535085401))
				{
					var children = extension.TakeNodes().GetNodeEnumerator();
					try
					{
						while (children.MoveNext())
						{
							var child = children.Current;
							if (child.GetLocalName() == StringTable.GetLabel(-535085374))
							{
								// GetBoolAttribute here has no default argument.
								flag = child.GetBoolAttribute(StringTable.GetLabel(-535384733));
							}
						}
					}
					finally
					{
						children.Dispose();
					}
				}
				return false;
			});
			
			autoTitleFlag = flag;
			return extensions;
		}
		
		/// <summary>
		/// Builds a title from its element. Formula text and rich text are both collected in a
		/// StyleTextBuilder, whose flag marks rich-text mode. After all children are read, the flag
		/// decides whether the title gets rich text or a quoted formula text. Unhandled children
		/// and derived values are kept in a property bag that is attached only when data is
		/// preserved.
		/// </summary>
		private Charts.ChartTitle ParseTitle(XElementHandle element)
		{
			Charts.ChartTitle title = new Charts.ChartTitle
			{
				IsVisible = true
			};
			
			// The builder starts with no owner, the title's minimum and maximum text sizes, and an
			// empty text box that collects rich text.
			StyleTextBuilder textBuilder = new StyleTextBuilder(null, title.GetMinTextSize(), title.GetMaxTextSize(), new Drawing.TextBox());
			PropertyBag properties = new PropertyBag();
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084890))
						{
							// The text child may switch the builder into formula mode or rich
							// mode; see ParseTitleText.
							ParseTitleText(child, textBuilder, properties);
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535084833))
							{
								title.AllowOverlap = child.GetBoolAttribute(StringTable.GetLabel(-535384733), true);
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535084712))
								{
									// Once rich text has been read, the flag is true and later
									// text-property elements are skipped entirely.
									if (textBuilder.GetFlag())
									{
										continue;
									}
									
									// Keeps any formula text already collected, because
									// ReadRichText writes into the same string builder.
									var savedText = textBuilder.GetTextBuilder().Length > 0 ? textBuilder.GetTextBuilder().ToString() : null;
									if (textBuilder.GetTextBuilder().Length == 0)
									{
										// With no formula text yet, the title switches to rich
										// mode so that these properties become its rich-text
										// formatting.
										textBuilder.SetFlag(true);
									}
									
									// When formula text was saved, this call is made only for the
									// formatting it applies; its text output is discarded just
									// below.
									ChartXmlConverter.ReadRichText(child, options, textBuilder, properties, TrackReferences, preserveData);
									if (savedText is null)
									{
										continue;
									}
									
									if (textBuilder.GetTextBuilder().Length > 0)
									{
										// Example: the builder holds "X" and ReadRichText appends
										// "Y", giving "XY". It is cleared and "X" is appended
										// again, so the formula text is unchanged.
										textBuilder.GetTextBuilder().Remove(0, textBuilder.GetTextBuilder().Length);
									}
									
									textBuilder.GetTextBuilder().Append(savedText);
									continue;
								}
								else
								{
									if (name == StringTable.GetLabel(-535084755))
									{
										FormatApplier.Apply<Drawing.ShapeFormatData>(title, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
										continue;
									}
									else
									{
										if (name == StringTable.GetLabel(-535084851))
										{
											title.CustomLayout = ParseLayout(child);
											continue;
										}
									}
								}
							}
						}
						// Children not handled above are stored as raw text, with their references
						// tracked.
						properties[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			// Rich text accumulated in the text box, rendered as a string only to test whether it
			// is empty.
			var richText = textBuilder.GetTextBox().ToString();
			// The title's text is assigned only if either source produced something; otherwise the
			// title keeps no text.
			if (textBuilder.GetTextBuilder().Length > 0 || richText.Length > 0)
			{
				if (textBuilder.GetFlag())
				{
					title.SetRichText(textBuilder.GetTextBox());
				}
				else
				{
					// In formula mode the collected text is passed through QuoteFormulaText before
					// being set as the title's Text.
					title.Text = ChartXmlConverter.QuoteFormulaText(textBuilder.GetTextBuilder().ToString());
				}
			}
			
			if (textBuilder.GetFlag())
			{
				// A fixed marker entry records that the title used rich text.
				properties[StringTable.GetLabel(-535085927)] = StringTable.GetLabel(-535675937);
			}
			
			// The final Text is stored in the bag as well.
			properties[StringTable.GetLabel(-535085706)] = title.Text;
			if (textBuilder.GetLabel() is object || textBuilder.GetPendingIndex() is object)
			{
				// A missing pending index is passed as 0 through GetValueOrDefault whenever only
				// the label is present.
				title.Direction = ChartXmlConverter.ParseTitleDirection(textBuilder.GetLabel(), textBuilder.GetPendingIndex().GetValueOrDefault());
			}
			properties[StringTable.GetLabel(-535086041)] = textBuilder.GetLabel();
			// The index is stored as invariant-culture text, or as null when there is none.
			properties[StringTable.GetLabel(-535086032)] = textBuilder.GetPendingIndex()?.ToString(CultureInfo.InvariantCulture);
			if (preserveData)
			{
				title.PreservedData = properties;
			}
			return title;
		}
		
		/// <summary>
		/// Reads the title's text element. A formula child appends formula text and clears the rich
		/// flag; a rich-text child sets the flag and reads the rich runs. If both appear, the flag
		/// follows the last one read, while the appended formula text remains.
		/// </summary>
		private void ParseTitleText(XElementHandle element, StyleTextBuilder textBuilder, PropertyBag properties)
		{
			var children = element.TakeNodes().GetNodeEnumerator();
			try
			{
				while (children.MoveNext())
				{
					var child = children.Current;
					var name = child.GetLocalName();
					if (name == StringTable.GetLabel(-535086553))
					{
						textBuilder.SetFlag(false);
						// Repeated formula children append one after another into the same
						// builder.
						textBuilder.GetTextBuilder().Append(ChartXmlConverter.ReadLabelFormula(child, loadContext, worksheet));
					}
					else if (name == StringTable.GetLabel(-535084806))
					{
						textBuilder.SetFlag(true);
						ChartXmlConverter.ReadRichText(child, options, textBuilder, properties, TrackReferences, preserveData);
					}
				}
			}
			finally
			{
				children.Dispose();
			}
		}
		
		/// <summary>
		/// Parses one chart-group element through the given parser. The first group becomes the
		/// chart directly. Before any later group, the existing chart is wrapped in a ComboChart,
		/// and the per-group series list and defaults are reset. After the group is parsed, its
		/// axis ids and series are attached, the group's chart is added to the combo, and the combo
		/// again becomes the current chart.
		/// </summary>
		private void ParseChartGroup(Action<XElementHandle> parse, XElementHandle element)
		{
			Charts.ComboChart comboChart = null;
			// Example: with an area group followed by a line group, the first call finds chart
			// null and leaves the area chart as the chart. The second call wraps the area chart in
			// a new combo, and the line chart is then added to that combo.
			if (chart is object)
			{
				Charts.ComboChart combo = chart as Charts.ComboChart;
				if (combo is null)
				{
					// A combo is created only once. From the third group onward chart is already a
					// ComboChart and is reused.
					combo = new Charts.ComboChart(chart);
					combo.SetLoading(true);
					
					// The combo takes over the defaults gathered so far, and the next group starts
					// with a fresh ChartDefaults.
					combo.DefaultsData = preserveData ? defaults : null;
				}
				
				comboChart = combo;
				
				parsedSeries.Clear();
				defaults = new ChartDefaults();
			}
			
			// Cleared before each group so that SetAxisIds and ParseSeriesAxis see only this
			// group's ids.
			axisIds.Clear();
			// The parser must assign a new chart object; everything below works on that object.
			parse(element);
			
			if (axisIds.Count > 0)
			{
				// Axis ids are set only when the group listed at least one.
				chart.SetAxisIds(axisIds);
			}
			
			{
				var enumerator = parsedSeries.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						var series = enumerator.Current;
						// A series whose SeriesData sits in the pending list was parsed from an
						// extension and goes to the extension series collection; all others go to
						// Series. This is a linear scan of the pending list for each series.
						if (System.Linq.Enumerable.Any(readerState.GetPending(), data => data.GetSeries() == series))
						{
							chart.GetExtensionSeries().AttachSeries(series);
						}
						else
						{
							chart.Series.AttachSeries(series);
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			
			if (preserveData)
			{
				// The group's own defaults are stored on the group's chart when data is preserved.
				chart.DefaultsData = defaults;
			}
			
			if (comboChart is object)
			{
				comboChart.AddChart(chart);
				
				chart = comboChart;
				// The combo's defaults become current again so that later plot-area children are
				// stored there; if the combo has none, a new instance is used.
				defaults = (ChartDefaults) comboChart.DefaultsData ?? new ChartDefaults();
			}
		}
		
		/// <summary>
		/// Reads the plot-area element. Supported chart groups go through ParseChartGroup; each
		/// axis kind goes to its own parser; several element kinds mark the chart unsupported by
		/// setting chart to null and returning. After all children are read, the axes are assigned,
		/// primary and secondary axes are chosen, hidden duplicates are removed, sides and
		/// crossings are normalised, and the plot area's shape format and layout are applied.
		/// </summary>
		private void ParsePlotArea(XElementHandle element)
		{
			Drawing.ShapeFormatData shapeFormat = null;
			Charts.ChartElementLayout layout = null;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						string name = child.GetLocalName();
						if (name is object)
						{
							switch (name.Length)
							{
								case 9:
									// For names of equal length, a single character (the first, or
									// the second in the twelve-letter case) picks which label to
									// compare.
									if (name[0] == 'a')
									{
										if (name == StringTable.GetLabel(-535084811))
										{
											ParseChartGroup(ParseAreaChart, child);
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535084827))
										{
											ParseChartGroup(ParseLineChart, child);
											continue;
										}
									}
									break;
								case 8:
									if (name[0] == 'b')
									{
										if (name == StringTable.GetLabel(-535085052))
										{
											ParseChartGroup(ParseBarChart, child);
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535085035))
										{
											ParseChartGroup(ParsePieChart, child);
											continue;
										}
									}
									break;
								case 12:
									if (name[1] == 'c')
									{
										if (name == StringTable.GetLabel(-535085005))
										{
											ParseChartGroup(ParseScatterChart, child);
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535085018))
										{
											// Setting chart to null makes ParseChart and
											// ParseChartSpace return at once, so Build returns
											// null for this element kind. Each return below has
											// the same effect.
											chart = null;
											return;
										}
									}
									break;
								case 10:
									switch (name[0])
									{
										case 'b':
											if (name == StringTable.GetLabel(-535084946))
											{
												chart = null;
												return;
											}
											break;
										case 'o':
											if (name == StringTable.GetLabel(-535084129))
											{
												chart = null;
												return;
											}
											break;
										case 'p':
											if (name == StringTable.GetLabel(-535084160))
											{
												chart = null;
												return;
											}
											break;
										case 'r':
											if (name == StringTable.GetLabel(-535084931))
											{
												ParseChartGroup(ParseRadarChart, child);
												continue;
											}
											break;
										case 's':
											if (name == StringTable.GetLabel(-535084111))
											{
												chart = null;
												return;
											}
											break;
									}
									break;
								case 11:
									switch (name[0])
									{
										case 'a':
											if (name == StringTable.GetLabel(-535084126))
											{
												chart = null;
												return;
											}
											break;
										case 'b':
											if (name == StringTable.GetLabel(-535084076))
											{
												chart = null;
												return;
											}
											break;
										case 'l':
											if (name == StringTable.GetLabel(-535084090))
											{
												chart = null;
												return;
											}
											break;
									}
									break;
								case 5:
									switch (name[0])
									{
										case 'c':
											if (name == StringTable.GetLabel(-535086260))
											{
												ParseCategoryAxis(child);
												continue;
											}
											break;
										case 's':
											if (name == StringTable.GetLabel(-535084259))
											{
												// ParseSeriesAxis does not add an axis; it can only
												// discard the chart.
												ParseSeriesAxis(child);
												continue;
											}
											break;
										case 'v':
											if (name == StringTable.GetLabel(-535086219))
											{
												ParseValueAxis(child);
												continue;
											}
											break;
									}
									break;
								case 6:
									if (name[0] == 'd')
									{
										if (name == StringTable.GetLabel(-535086216))
										{
											ParseDateAxis(child);
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535084851))
										{
											layout = ParseLayout(child);
											continue;
										}
									}
									break;
								case 13:
									if (name == StringTable.GetLabel(-535084983))
									{
										ParseChartGroup(ParseDoughnutChart, child);
										continue;
									}
									break;
								case 14:
									if (name == StringTable.GetLabel(-535084056))
									{
										chart = null;
										return;
									}
									break;
								case 4:
									if (name == StringTable.GetLabel(-535084755))
									{
										shapeFormat = DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null);
										continue;
									}
									break;
							}
						}
						// Children not handled here are kept as raw text in the plot-area bucket.
						defaults.GetPlotAreaData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			if (chart is object)
			{
				// All axes collected across groups are assigned first; the primary and secondary
				// choices below read from the same set.
				chart.AssignAxes(axes);
				var valueAxes = axes.Where(axis => axis is Charts.ValueAxis);
				// A single chart supplies its own primary axes. A combo uses the first visible
				// category or date axis and the first visible value axis in document order.
				Charts.ChartAxis categoryAxis = !(chart is Charts.ComboChart) ? chart.PrimaryCategoryAxis : axes.FirstOrDefault(axis => axis.IsVisible && (axis is Charts.CategoryAxis || axis is Charts.DateAxis));
				Charts.ChartAxis valueAxis = !(chart is Charts.ComboChart) ? chart.PrimaryValueAxis : valueAxes.FirstOrDefault(axis => axis.IsVisible && axis is Charts.ValueAxis);
				if (categoryAxis is object || valueAxis is object)
				{
					// Secondary axes are looked for only in a combo: another visible axis of the
					// same kind that is not the primary one.
					Charts.ChartAxis secondaryCategoryAxis = categoryAxis is null ? null : !(chart is Charts.ComboChart) ? null : axes.FirstOrDefault(axis => axis.IsVisible && (axis is Charts.CategoryAxis || axis is Charts.DateAxis) && axis != categoryAxis);
					Charts.ChartAxis secondaryValueAxis = valueAxis is null ? null : !(chart is Charts.ComboChart) ? null : valueAxes.FirstOrDefault(axis => axis.IsVisible && axis is Charts.ValueAxis && axis != valueAxis);
					if (secondaryCategoryAxis is object && secondaryValueAxis is object)
					{
						// When both secondaries exist, they are re-paired through the cross-axis
						// map. The secondary value axis becomes the value axis whose invariant id
						// text equals the secondary category axis's cross id, and the next
						// statement does the same in the other direction.
						secondaryValueAxis = valueAxes.FirstOrDefault(axis => axis.GetId().ToString(CultureInfo.InvariantCulture) == crossAxisIds[secondaryCategoryAxis]);
					}
					if (secondaryValueAxis is object && secondaryCategoryAxis is object)
					{
						secondaryCategoryAxis = axes.FirstOrDefault(axis => axis.GetId().ToString(CultureInfo.InvariantCulture) == crossAxisIds[secondaryValueAxis]);
					}
					
					// A snapshot copy is iterated so that RemoveAxis can change the set during the
					// loop.
					foreach (var axis in axes.ToList())
					{
						if (!axis.IsVisible && axis != secondaryValueAxis && axis != secondaryCategoryAxis)
						{
							// A hidden axis that is not secondary is replaced by the last visible
							// axis of the same type and side. It is removed only if the chart
							// actually redirected that axis id to the replacement.
							var replacement = axes.LastOrDefault(other => other != secondaryCategoryAxis && other != secondaryValueAxis && other.AxisType == axis.AxisType && other.GetSide() == axis.GetSide() && other.IsVisible);
							if (replacement is object && chart.ReplaceAxisId(axis.GetId(), replacement.GetId()))
							{
								chart.GetAxisSet().RemoveAxis(axis);
							}
						}
					}
					
					if (categoryAxis is object)
					{
						// A primary axis on the top or right side whose cross type is Maximum is
						// moved to the opposite side. Example: a category axis on Top crossing at
						// Maximum ends up on the opposite side, and its cross type stays Maximum.
						if (categoryAxis.GetSide() == BorderSide3.Top || categoryAxis.GetSide() == BorderSide3.Right)
						{
							if (categoryAxis.CrossType == Charts.AxisCrossType.Maximum)
							{
								categoryAxis.SetSide(BorderSideExtensions.Opposite(categoryAxis.GetSide()));
							}
						}
					}
					
					if (valueAxis is object)
					{
						if (valueAxis.GetSide() == BorderSide3.Top || valueAxis.GetSide() == BorderSide3.Right)
						{
							if (valueAxis.CrossType == Charts.AxisCrossType.Maximum)
							{
								valueAxis.SetSide(BorderSideExtensions.Opposite(valueAxis.GetSide()));
							}
						}
					}
					
					if (secondaryCategoryAxis is object)
					{
						// Secondary axes are flagged and their crossing reset to Automatic.
						secondaryCategoryAxis.SetIsSecondary(true);
						
						secondaryCategoryAxis.CrossType = Charts.AxisCrossType.Automatic;
					}
					
					if (secondaryValueAxis is object)
					{
						secondaryValueAxis.SetIsSecondary(true);
						
						secondaryValueAxis.CrossType = Charts.AxisCrossType.Automatic;
						
						if (chart is Charts.ComboChart combo)
						{
							// Every group chart in the combo whose primary value axis is the
							// secondary value axis is marked as using the secondary axis.
							foreach (var groupChart in combo.Where(item => item.PrimaryValueAxis == secondaryValueAxis))
							{
								groupChart.UsesSecondaryAxis = true;
							}
						}
					}
					else if (categoryAxis is object && valueAxis is object)
					{
						// Without a secondary value axis, the crossing settings of the primary
						// category and value axes are swapped. Example: category Specific at 5 and
						// value Automatic with no value become category Automatic with no value
						// and value Specific at 5.
						var crossesAt = categoryAxis.CrossesAt;
						var crossesType = categoryAxis.CrossType;
						
						categoryAxis.CrossesAt = valueAxis.CrossesAt;
						categoryAxis.CrossType = valueAxis.CrossType;
						
						valueAxis.CrossesAt = crossesAt;
						valueAxis.CrossType = crossesType;
					}
				}
				
				// Formats and layout are applied last, after the axes have been sorted out; both
				// may be null.
				FormatApplier.Apply<Drawing.ShapeFormatData>(chart.PlotArea, shapeFormat);
				chart.PlotArea.CustomLayout = layout;
			}
		}
		
		/// <summary>
		/// Parses an area-chart group. The new chart is stored in the field before the loop,
		/// because ParseSeries and ParseDataLabels read it. SetLoading(true) is called on each new
		/// chart before any properties are set.
		/// </summary>
		private void ParseAreaChart(XElementHandle element)
		{
			var areaChart = new Charts.AreaChart();
			areaChart.SetLoading(true);
			chart = areaChart;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						string name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084279))
						{
							// When the attribute is missing or not recognised, ParseGrouping is
							// given Standard as its fallback.
							chart.SetGrouping(ChartXmlConverter.ParseGrouping(child[StringTable.GetLabel(-535384733)], Charts.ChartGrouping.Standard));
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535084232))
							{
								// Plain series are parsed with fromExtension false and land in
								// Series when the group is attached.
								ParseSeries(child, false);
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535084238))
								{
									chart.DataLabelsData = ParseDataLabels(child, false);
									continue;
								}
								else
								{
									if (name == StringTable.GetLabel(-535084242))
									{
										// Each axis-id child adds one id; ParseChartGroup hands
										// the list to the chart.
										axisIds.Add(child.GetLongAttribute(StringTable.GetLabel(-535384733)));
										continue;
									}
									else
									{
										if (name == StringTable.GetLabel(-535091187))
										{
											// Extension series found inside are parsed as a side
											// effect. Only the raw text of other extensions is
											// returned; when that text is empty, nothing is
											// stored.
											var extensionText = ReadChartTypeExtensions(child);
											if (string.IsNullOrEmpty(extensionText))
											{
												continue;
											}
											
											defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(extensionText);
											continue;
										}
									}
								}
							}
						}
						// All other children are kept as raw text in the group bucket.
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a line-chart group; its structure matches ParseAreaChart, with a
		/// length-and-first-character switch in front of the label comparisons.
		/// </summary>
		private void ParseLineChart(XElementHandle element)
		{
			var lineChart = new Charts.LineChart();
			lineChart.SetLoading(true);
			chart = lineChart;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							switch (name.Length)
							{
								case 6:
									if (name[0] == 'e')
									{
										if (name == StringTable.GetLabel(-535091187))
										{
											var extensionText = ReadChartTypeExtensions(child);
											if (string.IsNullOrEmpty(extensionText))
											{
												continue;
											}
											
											defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(extensionText);
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535794121))
										{
											// This element is skipped entirely and is not kept in
											// the group bucket.
											continue;
										}
									}
									break;
								case 8:
									if (name == StringTable.GetLabel(-535084279))
									{
										chart.SetGrouping(ChartXmlConverter.ParseGrouping(child[StringTable.GetLabel(-535384733)], Charts.ChartGrouping.Standard));
										continue;
									}
									break;
								case 10:
									if (name == StringTable.GetLabel(-535084199))
									{
										// Stored as raw text explicitly, exactly as the
										// fallthrough would store it.
										defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
										continue;
									}
									break;
								case 3:
									if (name == StringTable.GetLabel(-535084232))
									{
										ParseSeries(child, false);
										continue;
									}
									break;
								case 5:
									if (name == StringTable.GetLabel(-535084238))
									{
										chart.DataLabelsData = ParseDataLabels(child, false);
										continue;
									}
									break;
								case 4:
									if (name == StringTable.GetLabel(-535084242))
									{
										axisIds.Add(child.GetLongAttribute(StringTable.GetLabel(-535384733)));
										continue;
									}
									break;
							}
						}
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a pie-chart group. Pie groups read no axis ids, so ParseChartGroup leaves the
		/// chart's axis ids unset.
		/// </summary>
		private void ParsePieChart(XElementHandle element)
		{
			var pieChart = new Charts.PieChart();
			pieChart.SetLoading(true);
			chart = pieChart;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084232))
						{
							ParseSeries(child, false);
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535084214))
							{
								// The first-slice angle is taken from the integer attribute as is.
								pieChart.FirstSliceAngle = child.GetIntAttribute(StringTable.GetLabel(-535384733));
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535084238))
								{
									chart.DataLabelsData = ParseDataLabels(child, false);
									continue;
								}
								else
								{
									if (name == StringTable.GetLabel(-535091187))
									{
										var extensionText = ReadChartTypeExtensions(child);
										if (string.IsNullOrEmpty(extensionText))
										{
											continue;
										}
										
										defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(extensionText);
										continue;
									}
								}
							}
						}
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a doughnut-chart group. There is no extension branch, so an extension list here
		/// is kept whole as raw text by the fallthrough.
		/// </summary>
		private void ParseDoughnutChart(XElementHandle element)
		{
			var doughnutChart = new Charts.DoughnutChart();
			doughnutChart.SetLoading(true);
			chart = doughnutChart;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084232))
						{
							ParseSeries(child, false);
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535084162))
							{
								// The cast keeps only the low 8 bits. Example: 60 stays 60, while
								// 300 becomes 44.
								doughnutChart.HoleSize = (byte) child.GetIntAttribute(StringTable.GetLabel(-535384733));
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535084214))
								{
									doughnutChart.FirstSliceAngle = child.GetIntAttribute(StringTable.GetLabel(-535384733));
									continue;
								}
								else
								{
									if (name == StringTable.GetLabel(-535084238))
									{
										chart.DataLabelsData = ParseDataLabels(child, false);
										continue;
									}
								}
							}
						}
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a bar-or-column group. No chart exists until the direction element is read, so
		/// that element must come before grouping, series and data labels. Gap width and overlap
		/// are held in locals and applied after the loop, whatever their position.
		/// </summary>
		private void ParseBarChart(XElementHandle element)
		{
			// Default gap width of 1.5 matches the 150 used below when the attribute is missing,
			// divided by 100.
			double gapWidth = 1.5;
			double overlap = 0.0;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							switch (name.Length)
							{
								case 6:
									if (name[0] == 'b')
									{
										if (name == StringTable.GetLabel(-535084179))
										{
											Charts.ExcelChart barChart;
											// Any direction value other than one fixed label
											// produces a ColumnChart; only that label produces a
											// BarChart.
											if (child[StringTable.GetLabel(-535384733)] != StringTable.GetLabel(-535599774))
											{
												barChart = new Charts.ColumnChart();
												barChart.SetLoading(true);
											}
											else
											{
												barChart = new Charts.BarChart();
												barChart.SetLoading(true);
											}
											chart = barChart;
											continue;
										}
										
										break;
									}
									else
									{
										if (name == StringTable.GetLabel(-535091187))
										{
											var extensionText = ReadChartTypeExtensions(child);
											if (string.IsNullOrEmpty(extensionText))
											{
												continue;
											}
											
											defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(extensionText);
											continue;
										}
										
										break;
									}
								case 8:
									if (name[1] == 'a')
									{
										if (name == StringTable.GetLabel(-535084390))
										{
											// Percent attribute converted to a ratio. Example: 150
											// becomes 1.5, and a missing attribute gives the same
											// 1.5.
											gapWidth = child.GetIntAttribute(StringTable.GetLabel(-535384733), 150) / 100d;
											continue;
										}
									}
									else
									{
										if (name == StringTable.GetLabel(-535084279))
										{
											// Bar groups fall back to Clustered, unlike the
											// Standard fallback used by area and line groups.
											chart.SetGrouping(ChartXmlConverter.ParseGrouping(child[StringTable.GetLabel(-535384733)], Charts.ChartGrouping.Clustered));
											continue;
										}
									}
									
									break;
								case 3:
									if (name == StringTable.GetLabel(-535084232))
									{
										ParseSeries(child, false);
										continue;
									}
									
									break;
								case 5:
									if (name == StringTable.GetLabel(-535084238))
									{
										chart.DataLabelsData = ParseDataLabels(child, false);
										continue;
									}
									
									break;
								case 4:
									if (name == StringTable.GetLabel(-535084242))
									{
										axisIds.Add(child.GetLongAttribute(StringTable.GetLabel(-535384733)));
										continue;
									}
									
									break;
								case 7:
									if (name == StringTable.GetLabel(-535084407))
									{
										// Example: -20 becomes -0.2; a missing attribute gives 0.
										overlap = child.GetIntAttribute(StringTable.GetLabel(-535384733), 0) / 100d;
										continue;
									}
									
									break;
							}
						}
						
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			// The chart type decides the cast, because the two classes expose the same two
			// properties separately.
			if (chart.ChartType == Charts.ChartType.Bar)
			{
				var barChart = (Charts.BarChart) chart;
				barChart.SeriesGapWidth = gapWidth;
				barChart.SeriesOverlap = overlap;
				return;
			}
			
			var columnChart = (Charts.ColumnChart) chart;
			columnChart.SeriesGapWidth = gapWidth;
			columnChart.SeriesOverlap = overlap;
		}
		
		/// <summary>
		/// Parses a scatter-chart group. SmoothLines starts as true and is not changed here, while
		/// each series' SmoothLine comes from its own element in ParseSeries.
		/// </summary>
		private void ParseScatterChart(XElementHandle element)
		{
			var scatterChart = new Charts.ScatterChart();
			scatterChart.SetLoading(true);
			scatterChart.SmoothLines = true;
			chart = scatterChart;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084199))
						{
							defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535084232))
							{
								ParseSeries(child, false);
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535084238))
								{
									chart.DataLabelsData = ParseDataLabels(child, false);
									continue;
								}
								else
								{
									if (name == StringTable.GetLabel(-535084242))
									{
										axisIds.Add(child.GetLongAttribute(StringTable.GetLabel(-535384733)));
										continue;
									}
									else
									{
										if (name == StringTable.GetLabel(-535084409))
										{
											(chart as Charts.ScatterChart).ScatterStyleValue = ChartXmlConverter.ParseScatterStyle(child[StringTable.GetLabel(-535384733)]);
											continue;
										}
										else
										{
											if (name == StringTable.GetLabel(-535091187))
											{
												var extensionText = ReadChartTypeExtensions(child);
												if (string.IsNullOrEmpty(extensionText))
												{
													continue;
												}
												
												defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(extensionText);
												continue;
											}
										}
									}
								}
							}
						}
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a radar-chart group, using the same dispatch shape as ParseLineChart, including
		/// one skipped element.
		/// </summary>
		private void ParseRadarChart(XElementHandle element)
		{
			var radarChart = new Charts.RadarChart();
			radarChart.SetLoading(true);
			chart = radarChart;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							switch (name.Length)
							{
								case 10:
									if (name[0] == 'r')
									{
										if (name == StringTable.GetLabel(-535084374))
										{
											(chart as Charts.RadarChart).RadarStyleValue = ChartXmlConverter.ParseRadarStyle(child[StringTable.GetLabel(-535384733)]);
											continue;
										}
										
										break;
									}
									else
									{
										if (name == StringTable.GetLabel(-535084199))
										{
											defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
											continue;
										}
										
										break;
									}
								case 6:
									if (name[0] == 'e')
									{
										if (name == StringTable.GetLabel(-535091187))
										{
											var extensionText = ReadChartTypeExtensions(child);
											if (string.IsNullOrEmpty(extensionText))
											{
												continue;
											}
											
											defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(extensionText);
											continue;
										}
										
										break;
									}
									else
									{
										if (name == StringTable.GetLabel(-535794121))
										{
											continue;
										}
										
										break;
									}
								case 3:
									if (name == StringTable.GetLabel(-535084232))
									{
										ParseSeries(child, false);
										continue;
									}
									
									break;
								case 5:
									if (name == StringTable.GetLabel(-535084238))
									{
										chart.DataLabelsData = ParseDataLabels(child, false);
										continue;
									}
									
									break;
								case 4:
									if (name == StringTable.GetLabel(-535084242))
									{
										axisIds.Add(child.GetLongAttribute(StringTable.GetLabel(-535384733)));
										continue;
									}
									
									break;
							}
						}
						
						defaults.GetChartGroupData()[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Reads a group's extension list. Inside the extension with a fixed name, it finds the
		/// child groups whose names match one of six labels and parses their series as extension
		/// series. The raw text of every other extension is concatenated and returned, so an empty
		/// result means nothing is left to keep.
		/// </summary>
		private string ReadChartTypeExtensions(XElementHandle element)
		{
			string text = string.Empty;
			ChildCollection nodes = element.TakeNodes();
			{
				var extensions = nodes.GetNodeEnumerator();
				try
				{
					while (extensions.MoveNext())
					{
						var extension = extensions.Current;
						if (extension.GetLocalName() == StringTable.GetLabel(-535771239))
						{
							// The nodes variable is reassigned to the matched extension's
							// children; the outer enumerator was taken beforehand and keeps
							// walking the original list.
							nodes = extension.TakeNodes();
							{
								var groups = nodes.GetNodeEnumerator();
								try
								{
									while (groups.MoveNext())
									{
										var group = groups.Current;
										var name = group.GetLocalName();
										if (name == StringTable.GetLabel(-535085085) || name == StringTable.GetLabel(-535085102) || name == StringTable.GetLabel(-535085062) || name == StringTable.GetLabel(-535085271) || name == StringTable.GetLabel(-535084325) || name == StringTable.GetLabel(-535085231))
										{
											var seriesNodes = group.TakeNodes().GetNodeEnumerator();
											try
											{
												while (seriesNodes.MoveNext())
												{
													var seriesNode = seriesNodes.Current;
													if (seriesNode.GetLocalName() == StringTable.GetLabel(-535084232))
													{
														// Extension series go through the same ParseSeries,
														// with fromExtension true, so they are recorded as
														// pending.
														ParseSeries(seriesNode, true);
													}
												}
											}
											finally
											{
												seriesNodes.Dispose();
											}
										}
									}
								}
								finally
								{
									groups.Dispose();
								}
							}
						}
						else
						{
							// Text from several other extensions is joined in document order with
							// no separator.
							text += extension.TakeText();
						}
					}
				}
				finally
				{
					extensions.Dispose();
				}
			}
			return text;
		}
		
		/// <summary>
		/// Creates a series in either the extension collection or the regular collection of the
		/// current chart, records it in parsedSeries and readerState, and fills it from the
		/// children. Unhandled children are kept in a property bag, and a line series without a
		/// marker gets an automatic marker.
		/// </summary>
		private void ParseSeries(XElementHandle element, bool fromExtension)
		{
			var series = fromExtension ? chart.GetExtensionSeries().CreateSeries() : chart.Series.CreateSeries();
			parsedSeries.Add(series);
			var data = new SeriesData();
			data.SetSeries(series);
			// Every series is listed in the completed list; ParseLegendEntry indexes into it by
			// position, counting extension series too.
			readerState.GetCompleted().Add(data);
			if (fromExtension)
			{
				readerState.GetPending().Add(data);
			}
			else
			{
				readerState.GetItems().Add(data);
			}
			
			var properties = new PropertyBag();
			bool hasMarker = false;
			// Reset to false here and set to true only if a shape-properties child is found.
			series.SetHasShapeFormat(false);
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							switch (name.Length)
							{
								case 3:
									switch (name[0])
									{
										case 'c':
											if (name == StringTable.GetLabel(-535084347))
											{
												// Reads the category table as strings, using an
												// identity converter.
												ChartXmlConverter.ReadReportTable<string>(child, value => value, loadContext, worksheet, true, null, out var categories);
												// readerState.Names ends up holding the category
												// table with the highest index seen across all
												// series; the first one is always taken. An
												// extension series stops here once it has updated
												// Names.
												if (!categoriesAssigned || readerState.Names.GetIndex() < categories.GetIndex())
												{
													categoriesAssigned = true;
													readerState.Names = categories;
													if (fromExtension)
													{
														continue;
													}
												}
												
												// Chart-level categories are set only once: the
												// first series that brings a reference or values
												// wins, and later series leave them untouched.
												if (chart.CategoriesReference != null || chart.CategoryValues != null)
												{
													continue;
												}
												
												if (!string.IsNullOrEmpty(categories.GetFormat()))
												{
													chart.CategoriesReference = categories.GetFormat();
												}
												
												if (categories.Cells != null)
												{
													// Cached category values are copied when the
													// categories are merged, have no reference text, or
													// are wrapped while no load context is available.
													if (categories.IsMerged() || string.IsNullOrEmpty(categories.GetFormat()) || categories.IsWrapped() && HasNoLoadContext())
													{
														chart.CategoryValues = new ReadOnlyCollection<string>(categories.Cells.Select(cell => cell.GetValue()).ToArray());
													}
												}
												
												// Merged flag and number format are taken from the
												// same table that set the reference.
												chart.SetCategoriesMerged(categories.IsMerged());
												chart.CategoriesNumberFormat = categories.GetNumberFormat();
												continue;
											}
											break;
										case 'd':
											if (name == StringTable.GetLabel(-535084289))
											{
												ParseDataPoint(child, series.DataPoints);
												continue;
											}
											break;
										case 'i':
											if (name == StringTable.GetLabel(-535086377))
											{
												int index = child.GetIntAttribute(StringTable.GetLabel(-535384733));
												// The same index is stored on both the reader data
												// and the series.
												data.SetStartIndex(index);
												series.SetIndex(index);
												continue;
											}
											break;
										case 'v':
											if (name == StringTable.GetLabel(-535384733))
											{
												// Plain values and the y-values child below share
												// ParseSeriesValues.
												ParseSeriesValues(child, series, data);
												continue;
											}
											break;
									}
									break;
								case 5:
									switch (name[0])
									{
										case 'd':
											if (name == StringTable.GetLabel(-535084238))
											{
												series.DataLabelsData = ParseDataLabels(child, true);
												continue;
											}
											break;
										case 'o':
											if (name == StringTable.GetLabel(-535799091))
											{
												// The end index is recorded only on the reader data.
												data.SetEndIndex(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
												continue;
											}
											break;
									}
									break;
								case 6:
									switch (name[0])
									{
										case 'e':
											if (name == StringTable.GetLabel(-535091187))
											{
												var extensions = ReadSeriesExtensions(series, child);
												if (extensions is object)
												{
													// Collection returned by the extension reader,
													// stored as an object under a fixed label.
													properties.GetObjects()[StringTable.GetLabel(-535084492)] = extensions;
												}
												continue;
											}
											break;
										case 'm':
											if (name == StringTable.GetLabel(-535794121))
											{
												hasMarker = true;
												if (series is Charts.MarkerChartSeries markerSeries)
												{
													// Only marker-capable series keep a parsed marker;
													// other series keep the element's raw text.
													markerSeries.SetMarker(ParseMarker(child));
												}
												else
												{
													// Unlike the group buckets, series raw text here is
													// stored without TrackReferences.
													properties[child.GetLocalName()] = child.TakeText();
												}
												
												continue;
											}
											break;
										case 's':
											if (name == StringTable.GetLabel(-535086317))
											{
												// Only scatter and line series take the smooth flag;
												// other series keep the raw text.
												var smooth = child.GetBoolAttribute(StringTable.GetLabel(-535384733));
												if (series is Charts.ScatterChartSeries scatterSeries)
												{
													scatterSeries.SmoothLine = smooth;
												}
												else if (series is Charts.LineChartSeries lineSeries)
												{
													lineSeries.SmoothLine = smooth;
												}
												else
												{
													properties[child.GetLocalName()] = child.TakeText();
												}
												continue;
											}
											break;
									}
									break;
								case 4:
									switch (name[0])
									{
										case 's':
											if (name == StringTable.GetLabel(-535084755))
											{
												FormatApplier.Apply<Drawing.ShapeFormatData>(series, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
												series.SetHasShapeFormat(true);
												continue;
											}
											break;
										case 'x':
											if (name == StringTable.GetLabel(-535084524))
											{
												ParseSeriesXValues(child, series, data);
												continue;
											}
											break;
										case 'y':
											if (name == StringTable.GetLabel(-535084519))
											{
												ParseSeriesValues(child, series, data);
												continue;
											}
											break;
									}
									break;
								case 2:
									if (name == StringTable.GetLabel(-535084890))
									{
										series.Name = ChartXmlConverter.ReadSeriesName(child, loadContext, worksheet, data);
										continue;
									}
									break;
								case 9:
									if (name == StringTable.GetLabel(-535084311))
									{
										if (series is PointIndexedSeries pointIndexedSeries)
										{
											// The integer attribute goes to whichever of the two
											// series kinds the series is; any other series ignores
											// the element and does not keep its text.
											pointIndexedSeries.SetHighlightIndex(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
										}
										else if (series is SeriesWithCachedIndex cachedIndexSeries)
										{
											cachedIndexSeries.SetCachedIndex(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
										}
										continue;
									}
									break;
								case 14:
									if (name == StringTable.GetLabel(-535084529))
									{
										// Picture options are parsed and applied to the series
										// through FormatApplier.
										FormatApplier.Apply<Charts.PictureOptionsData>(series, ParsePictureOptions(child));
										continue;
									}
									break;
							}
						}
						
						properties[child.GetLocalName()] = child.TakeText();
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			if (preserveData)
			{
				series.PreservedData = properties;
			}
			// A line-chart series with no marker element gets a marker of type Auto.
			if (!hasMarker && chart.ChartType == Charts.ChartType.Line)
			{
				((Charts.LineChartSeries) series).SetMarker(new Charts.Marker { MarkerType = Charts.MarkerType.Auto });
			}
		}
		
		/// <summary>
		/// Reads a value table, converting cached cells with ParseNumber. When the chart shares
		/// categories, the index of the current category table is passed as a hint; otherwise null
		/// is passed.
		/// </summary>
		private void ParseSeriesValues(XElementHandle element, Charts.ChartSeries series, SeriesData data)
		{
			var nameIndex = chart.HasSharedCategories() ? readerState.Names?.GetIndex() : null;
			ChartXmlConverter.ReadReportTable<object>(element, ParseNumber, loadContext, worksheet, false, nameIndex, out var values);
			data.SetValues(values);
			if (values.Cells != null)
			{
				// Cached values are copied into a read-only array in cell order.
				series.CachedValues = new ReadOnlyCollection<object>(values.Cells.Select(cell => cell.GetValue()).ToArray());
			}
			
			if (!string.IsNullOrEmpty(values.GetFormat()))
			{
				series.ValuesReference = values.GetFormat();
			}
			
			series.SetValuesMerged(values.IsMerged());
		}
		
		private void ParseSeriesXValues(XElementHandle element, Charts.ChartSeries series, SeriesData data)
		{
			var nameIndex = chart.HasSharedCategories() ? readerState.Names?.GetIndex() : null;
			ChartXmlConverter.ReadReportTable<object>(element, ParseNumber, loadContext, worksheet, false, nameIndex, out var xValues);
			data.SetExtraValues(xValues);
			// Assumes a scatter series, since only scatter series carry x values.
			var scatterSeries = (Charts.ScatterChartSeries) series;
			if (!string.IsNullOrEmpty(xValues.GetFormat()))
			{
				scatterSeries.XValuesReference = xValues.GetFormat();
			}
			
			if (xValues.Cells != null)
			{
				scatterSeries.CachedXValues = new ReadOnlyCollection<object>(xValues.Cells.Select(cell => cell.GetValue()).ToArray());
			}
			
			scatterSeries.SetXValuesMerged(xValues.IsMerged());
		}
		
		/// <summary>
		/// Converts cached cell text to the narrowest type available. Example: "3" becomes int 3,
		/// "2.5" becomes double 2.5, "1,000" becomes int 1000 because NumberStyles.Any allows
		/// thousands separators, "abc" stays a string, and null or empty text is returned as it is.
		/// </summary>
		private static object ParseNumber(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			
			double number;
			if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
			{
				return text;
			}
			
			// Values with a fraction, or outside the int range, stay double. Example: 1e10 does
			// not equal its int cast, so it is returned as a double.
			if (number != (int) number || !(number >= int.MinValue) || !(number <= int.MaxValue))
			{
				return number;
			}
			
			return (int) number;
		}
		
		/// <summary>
		/// Reads a series' extension list. The extension with a fixed name is applied to the
		/// series' data labels and the callback returns true for it; every other extension gets
		/// false.
		/// </summary>
		private ItemCollection3 ReadSeriesExtensions(Charts.ChartSeries series, XElementHandle element)
		{
			return ChartDrawingHelper.ReadExtensionList(element, extension =>
			{
				if (extension.GetLocalName() == StringTable.GetLabel(-535085322))
				{
					ChartXmlConverter.ApplyDataLabelSettings(extension, loadContext, worksheet, series.DataLabels);
					return true;
				}
				return false;
			});
		}
		
		/// <summary>
		/// Parses one data point and stores it at its index in the collection. A missing index
		/// element means index 0, and a later point with the same index replaces the earlier one.
		/// </summary>
		private void ParseDataPoint(XElementHandle element, Charts.DataPointCollection dataPoints)
		{
			Charts.DataPoint dataPoint;
			int index = 0;
			dataPoint = new Charts.DataPoint();
			var properties = new PropertyBag();
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535086377))
						{
							index = child.GetIntAttribute(StringTable.GetLabel(-535384733));
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535084311))
							{
								// The explosion amount is an integer attribute set on the data
								// point.
								dataPoint.SetExplosion(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535083592))
								{
									dataPoint.InvertIfNegative = child.GetBoolAttribute(StringTable.GetLabel(-535384733));
									continue;
								}
								else
								{
									if (name == StringTable.GetLabel(-535794121))
									{
										// The same marker parser as for series is used, and the
										// result is stored as the point's marker data.
										dataPoint.MarkerData = ParseMarker(child);
										continue;
									}
									else
									{
										if (name == StringTable.GetLabel(-535084755))
										{
											FormatApplier.Apply<Drawing.ShapeFormatData>(dataPoint, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
											continue;
										}
										else
										{
											if (name == StringTable.GetLabel(-535084529))
											{
												FormatApplier.Apply<Charts.PictureOptionsData>(dataPoint, ParsePictureOptions(child));
												continue;
											}
										}
									}
								}
							}
						}
						// Other children are kept as raw text without reference tracking.
						properties[child.GetLocalName()] = child.TakeText();
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			if (preserveData)
			{
				dataPoint.PreservedData = properties;
			}
			dataPoints[index] = dataPoint;
		}
		
		/// <summary>
		/// Parses one individual data label into a SeriesNode and places it at its index in the
		/// list. Labels without an index element are parsed and then discarded.
		/// </summary>
		private void ParseDataLabel(XElementHandle element, IList<SeriesNode> labels)
		{
			var label = new SeriesNode();
			label.SetSettings(new ChartElementSettings());
			PropertyBag properties = null;
			int index = -1;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535086377))
						{
							index = child.GetIntAttribute(StringTable.GetLabel(-535384733));
							continue;
						}
						else if (name == StringTable.GetLabel(-535083601))
						{
							// The delete element drops the settings; later layout children are
							// then ignored.
							label.SetSettings(null);
							continue;
						}
						else if (name == StringTable.GetLabel(-535084851))
						{
							if (label.GetSettings() is object)
							{
								label.GetSettings().Layout = ParseLayout(child);
							}
							continue;
						}
						else if (name == StringTable.GetLabel(-535084890))
						{
							if (properties is null)
							{
								properties = new PropertyBag();
							}
							// Text size comes from the chart, as both the minimum and the maximum;
							// the builder becomes the owner of the label's settings.
							var textBuilder = new StyleTextBuilder(null, chart.GetTextSize(), chart.GetTextSize(), new Drawing.TextBox());
							label.GetSettings().SetOwner(textBuilder);
							ParseTitleText(child, textBuilder, properties);
							continue;
						}
						else if (name == StringTable.GetLabel(-535091187))
						{
							// Extension text is kept on the label whole, without reference
							// tracking.
							label.SetExtensionText(child.TakeText());
							continue;
						}
						
						// Every other child is handed to the shared label-setting parser.
						ParseLabelSetting(child, label.GetSettings());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			if (index >= 0)
			{
				// The list is padded with nulls up to the index. Example: with Count 1 and index
				// 3, nulls fill positions 1 to 3, and position 3 is then set to this label.
				while (labels.Count <= index)
				{
					labels.Add(null);
				}
				
				labels[index] = label;
				if (preserveData)
				{
					// The bag exists only if a text child was seen, so this may store null.
					label.SetPreservedData(properties);
				}
			}
		}
		
		/// <summary>
		/// Parses a data-labels element for a chart group or for a series. Series labels start with
		/// a default text format. Individual labels are collected into a lazily created list, and
		/// other children feed the shared settings.
		/// </summary>
		private DataLabelsHolder ParseDataLabels(XElementHandle element, bool forSeries)
		{
			var labelSettings = new ChartLayoutHolder();
			var labels = new DataLabelsHolder();
			labels.SetLabelSettings(labelSettings);
			if (forSeries)
			{
				labelSettings.SetTextFormat(ChartFillFactory.CreateDefault());
			}
			
			var properties = new PropertyBag();
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535083556))
						{
							if (labels.GetNodes() == null)
							{
								labels.SetNodes(new List<SeriesNode>());
							}
							ParseDataLabel(child, labels.GetNodes());
							continue;
						}
						else if (name == StringTable.GetLabel(-535083601))
						{
							// Delete drops the shared settings; later generic children then skip
							// ParseLabelSetting.
							labels.SetLabelSettings(null);
							continue;
						}
						else if (name == StringTable.GetLabel(-535083561))
						{
							// The show flag defaults to true when its attribute is missing.
							labels.GetLabelSettings().SetShowFlag(new bool?(child.GetBoolAttribute(StringTable.GetLabel(-535384733), true)));
							continue;
						}
						else if (name == StringTable.GetLabel(-535083523))
						{
							// Separator text is the element's raw text.
							labels.GetLabelSettings().SetSeparator(child.TakeText());
							continue;
						}
						else if (name == StringTable.GetLabel(-535091187))
						{
							var extensions = ReadDataLabelsExtensions(labels, child);
							if (extensions is object)
							{
								properties.GetObjects()[StringTable.GetLabel(-535522284)] = extensions;
							}
							
							continue;
						}
						
						if (labels.GetLabelSettings() is object)
						{
							ParseLabelSetting(child, labels.GetLabelSettings());
						}
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			if (preserveData)
			{
				labels.SetPreservedData(properties);
			}
			return labels;
		}
		
		/// <summary>
		/// The callback returns true only for extensions whose local name matches one fixed label.
		/// </summary>
		private static ItemCollection3 ReadDataLabelsExtensions(DataLabelsHolder labels, XElementHandle element)
		{
			return ChartDrawingHelper.ReadExtensionList(element, extension => extension.GetLocalName() == StringTable.GetLabel(-535085379));
		}
		
		/// <summary>
		/// Parses the children that all axis kinds share and passes every other child to
		/// parseOther. The axis is always added to the shared set, even when no id was found, and
		/// the method always returns true.
		/// </summary>
		private bool ParseAxis(XElementHandle element, Charts.ChartAxis axis, PropertyBag properties, Action<XElementHandle> parseOther)
		{
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name != null)
						{
							switch (name.Length)
							{
								case 4:
									switch (name[0])
									{
										case 'a':
											if (name == StringTable.GetLabel(-535084242))
											{
												// The id set here is what the cross-axis lookups and
												// ReplaceAxisId in ParsePlotArea compare against.
												axis.SetId(child.GetLongAttribute(StringTable.GetLabel(-535384733)));
												continue;
											}
											break;
										case 's':
											if (name == StringTable.GetLabel(-535084755))
											{
												FormatApplier.Apply<Drawing.ShapeFormatData>(axis, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
												continue;
											}
											break;
										case 't':
											if (name == StringTable.GetLabel(-535084712))
											{
												Drawing.TextBoxFormatData textBoxFormat;
												// Text properties store their raw leftovers into the
												// axis's bag; the default run and the text-box
												// format are applied separately, and either may be
												// null.
												FormatApplier.Apply<DrawingML.TextFormatData>(axis, ParseTextProperties(child, properties, out textBoxFormat, null)?.DefaultTextRun);
												FormatApplier.Apply<Drawing.TextBoxFormatData>(axis, textBoxFormat);
												continue;
											}
											break;
									}
									break;
								case 6:
									switch (name[0])
									{
										case 'd':
											if (name == StringTable.GetLabel(-535083601))
											{
												// Visibility is the inverse of the delete flag, and
												// a missing attribute means deleted. Example: an
												// element with no attribute hides the axis.
												axis.IsVisible = !child.GetBoolAttribute(StringTable.GetLabel(-535384733), true);
												continue;
											}
											break;
										case 'n':
											if (name == StringTable.GetLabel(-535083537))
											{
												// Unicode escapes in the format code are removed
												// before it is stored; the linked-to-source flag
												// defaults to false.
												axis.SetNumberFormat(UnicodeEscaper.UnescapeUnicode(child[StringTable.GetLabel(-535086448)]));
												axis.NumberFormatLinkedToSource = child.GetBoolAttribute(StringTable.GetLabel(-535086463), false);
												continue;
											}
											break;
									}
									break;
								case 5:
									switch (name[0])
									{
										case 'a':
											if (name == StringTable.GetLabel(-535083673))
											{
												// ParseElementSide turns the attribute into the side
												// that ParsePlotArea later tests and may flip.
												axis.SetSide(ChartXmlConverter.ParseElementSide(child[StringTable.GetLabel(-535384733)]));
												continue;
											}
											break;
										case 't':
											if (name == StringTable.GetLabel(-535819669))
											{
												axis.SetTitle(ParseTitle(child));
												continue;
											}
											break;
									}
									break;
								case 14:
									switch (name[1])
									{
										case 'a':
											if (name == StringTable.GetLabel(-535083885))
											{
												axis.SetMajorGridlines(ParseGridlines(child));
												continue;
											}
											break;
										case 'i':
											if (name == StringTable.GetLabel(-535083848))
											{
												axis.SetMinorGridlines(ParseGridlines(child));
												continue;
											}
											break;
									}
									break;
								case 13:
									switch (name[1])
									{
										case 'a':
											if (name == StringTable.GetLabel(-535083859))
											{
												axis.MajorTickMarkType = ChartXmlConverter.ParseTickMarkType(child[StringTable.GetLabel(-535384733)]);
												continue;
											}
											break;
										case 'i':
											if (name == StringTable.GetLabel(-535083823))
											{
												axis.MinorTickMarkType = ChartXmlConverter.ParseTickMarkType(child[StringTable.GetLabel(-535384733)]);
												continue;
											}
											break;
									}
									break;
								case 7:
									// The sixth character separates the two seven-letter names.
									switch (name[5])
									{
										case 'A':
											if (name == StringTable.GetLabel(-535083786))
											{
												// Dictionary.Add throws ArgumentException if one
												// axis element has two cross-axis children.
												crossAxisIds.Add(axis, child[StringTable.GetLabel(-535384733)]);
												continue;
											}
											break;
										case 'e':
											if (name == StringTable.GetLabel(-535083804))
											{
												axis.CrossType = ChartXmlConverter.ParseAxisCrossType(child[StringTable.GetLabel(-535384733)]);
												continue;
											}
											break;
									}
									break;
								case 9:
									if (name == StringTable.GetLabel(-535084014))
									{
										// A specific crossing value forces CrossType to Specific;
										// a missing attribute gives 0.
										axis.CrossType = Charts.AxisCrossType.Specific;
										axis.CrossesAt = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733), 0d));
										continue;
									}
									break;
								case 10:
									if (name == StringTable.GetLabel(-535083835))
									{
										axis.LabelsPosition = ChartXmlConverter.ParseAxisLabelsPosition(child[StringTable.GetLabel(-535384733)]);
										continue;
									}
									break;
							}
						}
						
						// parseOther also receives children of known lengths that matched no
						// label.
						parseOther(child);
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			// Axes are added in document order, which the primary-axis selection in ParsePlotArea
			// relies on.
			axes.AddAxis(axis);
			return true;
		}
		
		/// <summary>
		/// Parses a value axis. Scaling, cross-between and the major and minor units are handled in
		/// the callback, and anything else goes to the property bag.
		/// </summary>
		private void ParseValueAxis(XElementHandle element)
		{
			Charts.ValueAxis valueAxis = new Charts.ValueAxis();
			var properties = new PropertyBag();
			bool parsed = ParseAxis(element, valueAxis, properties, child =>
			{
				var name = child.GetLocalName();
				if (name == StringTable.GetLabel(-535085540))
				{
					ParseValueScaling(child, valueAxis, properties);
				}
				else if (name == StringTable.GetLabel(-535085558))
				{
					// True only when the attribute equals one fixed label; any other value,
					// including a missing one, gives false rather than null.
					valueAxis.SetCrossBetween(new bool?(child[StringTable.GetLabel(-535384733)] == StringTable.GetLabel(-535085475)));
				}
				else if (name == StringTable.GetLabel(-535085507))
				{
					valueAxis.MajorUnit = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
				}
				else if (name == StringTable.GetLabel(-535085523))
				{
					valueAxis.MinorUnit = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
				}
				else
				{
					properties[child.GetLocalName()] = child.TakeText();
				}
			});
			
			// The bitwise and evaluates both sides; parsed is always true, so only preserveData
			// matters.
			if (preserveData & parsed)
			{
				valueAxis.PreservedData = properties;
			}
		}
		
		/// <summary>
		/// Reads an axis scaling element into the value axis: orientation, maximum, minimum and log
		/// base. Other children are stored under the local name with a fixed prefix, so they cannot
		/// collide with axis-level names in the same bag.
		/// </summary>
		private static void ParseValueScaling(XElementHandle element, Charts.ValueAxis valueAxis, PropertyBag properties)
		{
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084030))
						{
							// Order is reversed only when the attribute equals one fixed label.
							valueAxis.ReverseOrder = child[StringTable.GetLabel(-535384733)] == StringTable.GetLabel(-535083998);
							continue;
						}
						else if (name == StringTable.GetLabel(-535384795))
						{
							valueAxis.Maximum = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
							continue;
						}
						else if (name == StringTable.GetLabel(-535578389))
						{
							valueAxis.Minimum = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
							continue;
						}
						else if (name == StringTable.GetLabel(-535083980))
						{
							valueAxis.LogBase = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
							continue;
						}
						
						properties[string.Concat(StringTable.GetLabel(-535083937), child.GetLocalName())] = child.TakeText();
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a category axis. Scaling, label interval, tick-mark interval and multi-level
		/// labels are handled in the callback.
		/// </summary>
		private void ParseCategoryAxis(XElementHandle element)
		{
			var categoryAxis = new Charts.CategoryAxis();
			var properties = new PropertyBag();
			var parsed = ParseAxis(element, categoryAxis, properties, child =>
			{
				var name = child.GetLocalName();
				if (name == StringTable.GetLabel(-535085540))
				{
					ParseCategoryScaling(child, categoryAxis, properties);
				}
				else if (name == StringTable.GetLabel(-535085494))
				{
					categoryAxis.LabelsInterval = new int?(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
				}
				else if (name == StringTable.GetLabel(-535085444))
				{
					categoryAxis.TickMarksInterval = child.GetIntAttribute(StringTable.GetLabel(-535384733));
				}
				else if (name == StringTable.GetLabel(-535085457))
				{
					// The stored flag is the inverse of the attribute.
					categoryAxis.MultiLevelLabels = !child.GetBoolAttribute(StringTable.GetLabel(-535384733));
				}
				else
				{
					properties[child.GetLocalName()] = child.TakeText();
				}
			});
			
			if (preserveData & parsed)
			{
				categoryAxis.PreservedData = properties;
			}
		}
		
		/// <summary>
		/// Reads a category axis's scaling element. Only orientation is taken; everything else is
		/// kept under the prefixed key.
		/// </summary>
		private static void ParseCategoryScaling(XElementHandle element, Charts.CategoryAxis categoryAxis, PropertyBag properties)
		{
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						if (child.GetLocalName() == StringTable.GetLabel(-535084030))
						{
							categoryAxis.ReverseOrder = child[StringTable.GetLabel(-535384733)] == StringTable.GetLabel(-535083998);
							continue;
						}
						
						properties[string.Concat(StringTable.GetLabel(-535083937), child.GetLocalName())] = child.TakeText();
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Parses a date axis. Major and minor time units are collected in locals and resolved
		/// after the loop, because they fall back to the base unit, which may appear later in the
		/// document.
		/// </summary>
		private void ParseDateAxis(XElementHandle element)
		{
			var dateAxis = new Charts.DateAxis();
			var properties = new PropertyBag();
			Charts.TimeUnit? majorTimeUnit = null;
			Charts.TimeUnit? minorTimeUnit = null;
			bool parsed = ParseAxis(element, dateAxis, properties, child =>
			{
				var name = child.GetLocalName();
				if (name == StringTable.GetLabel(-535085540))
				{
					ParseDateScaling(child, dateAxis, properties);
				}
				else if (name == StringTable.GetLabel(-535084653))
				{
					dateAxis.BaseUnit = new Charts.TimeUnit?(ChartXmlConverter.ParseTimeUnit(child[StringTable.GetLabel(-535384733)]));
				}
				else if (name == StringTable.GetLabel(-535085507))
				{
					dateAxis.MajorUnit = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
				}
				else if (name == StringTable.GetLabel(-535084666))
				{
					majorTimeUnit = new Charts.TimeUnit?(ChartXmlConverter.ParseTimeUnit(child[StringTable.GetLabel(-535384733)]));
				}
				else if (name == StringTable.GetLabel(-535085523))
				{
					dateAxis.MinorUnit = new double?(child.GetDoubleAttribute(StringTable.GetLabel(-535384733)));
				}
				else if (name == StringTable.GetLabel(-535084630))
				{
					minorTimeUnit = new Charts.TimeUnit?(ChartXmlConverter.ParseTimeUnit(child[StringTable.GetLabel(-535384733)]));
				}
				else if (name == StringTable.GetLabel(-535804490))
				{
					dateAxis.AutoUnit = new bool?(child.GetBoolAttribute(StringTable.GetLabel(-535384733), true));
				}
				else
				{
					properties[child.GetLocalName()] = child.TakeText();
				}
			});
			
			// An explicit unit wins, then the base unit, then the axis's current value. Example:
			// base Months and no major unit element gives Major Months.
			dateAxis.MajorTimeUnit = majorTimeUnit.GetValueOrDefault(dateAxis.BaseUnit ?? dateAxis.MajorTimeUnit);
			dateAxis.MinorTimeUnit = minorTimeUnit.GetValueOrDefault(dateAxis.BaseUnit ?? dateAxis.MinorTimeUnit);
			
			if (preserveData & parsed)
			{
				dateAxis.PreservedData = properties;
			}
		}
		
		/// <summary>
		/// Reads a date axis's scaling element. Maximum and minimum serial numbers are turned into
		/// dates with the date system read from the chart space.
		/// </summary>
		private void ParseDateScaling(XElementHandle element, Charts.DateAxis dateAxis, PropertyBag properties)
		{
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535084030))
						{
							dateAxis.ReverseOrder = child[StringTable.GetLabel(-535384733)] == StringTable.GetLabel(-535083998);
							continue;
						}
						else if (name == StringTable.GetLabel(-535384795))
						{
							// DecodeDate uses use1904Dates, so the same serial gives different
							// dates under the two date systems.
							dateAxis.Maximum = new DateTime?(DecodeDate(child.GetDoubleAttribute(StringTable.GetLabel(-535384733))));
							continue;
						}
						else if (name == StringTable.GetLabel(-535578389))
						{
							dateAxis.Minimum = new DateTime?(DecodeDate(child.GetDoubleAttribute(StringTable.GetLabel(-535384733))));
							continue;
						}
						
						properties[string.Concat(StringTable.GetLabel(-535083937), child.GetLocalName())] = child.TakeText();
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Looks only at the first axis-id child of a series axis. If that id is one of the current
		/// group's axis ids, the chart is discarded. The series axis itself is never added to the
		/// axis set.
		/// </summary>
		private void ParseSeriesAxis(XElementHandle element)
		{
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						if (child.GetLocalName() == StringTable.GetLabel(-535084242))
						{
							if (axisIds.Contains(child.GetLongAttribute(StringTable.GetLabel(-535384733))))
							{
								chart = null;
							}
							
							return;
						}
					}
				}
				finally
				{
					children.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Builds visible gridlines. Only the shape-format child is read; every other child is
		/// dropped.
		/// </summary>
		private Charts.AxisGridlines ParseGridlines(XElementHandle element)
		{
			var gridlines = new Charts.AxisGridlines
			{
				IsVisible = true
			};
			
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						if (child.GetLocalName() == StringTable.GetLabel(-535084755))
						{
							FormatApplier.Apply<Drawing.ShapeFormatData>(gridlines, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
						}
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			
			return gridlines;
		}
		
		/// <summary>
		/// Parses the legend. Each legend-entry child is reloaded from its raw text and passed to
		/// ParseLegendEntry, and the entry's raw text is kept only if that call returns false. The
		/// legend is set on the chart only when a chart exists.
		/// </summary>
		private void ParseLegend(XElementHandle element, bool isPieLike)
		{
			var legend = new Charts.ChartLegend
			{
				IsVisible = true
			};
			var legendProperties = new PropertyBag();
			var children = element.TakeNodes().GetNodeEnumerator();
			try
			{
				while (children.MoveNext())
				{
					var child = children.Current;
					var name = child.GetLocalName();
					if (name == StringTable.GetLabel(-535083954))
					{
						legend.Position = ChartXmlConverter.ParseLegendPosition(child[StringTable.GetLabel(-535384733)]);
						continue;
					}
					else if (name == StringTable.GetLabel(-535084578))
					{
						var entryText = child.TakeText();
						XElementHandle.Load(entryText, entry =>
						{
							if (!ParseLegendEntry(entry, legend, isPieLike))
							{
								// All entries share one key, so when several entries fail, only
								// the last failing one is kept.
								legendProperties[StringTable.GetLabel(-535084578)] = entryText;
							}
						});
						continue;
					}
					else if (name == StringTable.GetLabel(-535084833))
					{
						legend.AllowOverlap = child.GetBoolAttribute(StringTable.GetLabel(-535384733), true);
						continue;
					}
					else if (name == StringTable.GetLabel(-535084755))
					{
						FormatApplier.Apply<Drawing.ShapeFormatData>(legend, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
						continue;
					}
					else if (name == StringTable.GetLabel(-535084712))
					{
						// Text properties apply only their default run to the legend; the text-box
						// format is discarded.
						FormatApplier.Apply<DrawingML.TextFormatData>(legend, ParseTextProperties(child, legendProperties, out _, null)?.DefaultTextRun);
						continue;
					}
					else if (name == StringTable.GetLabel(-535084851))
					{
						legend.CustomLayout = ParseLayout(child);
						continue;
					}
					
					legendProperties[child.GetLocalName()] = TrackReferences(child.TakeText());
				}
			}
			finally
			{
				children.Dispose();
			}
			if (preserveData)
			{
				legend.PreservedData = legendProperties;
			}
			if (chart is object)
			{
				chart.SetLegend(legend);
			}
		}
		
		/// <summary>
		/// Applies one legend entry. It returns false when the entry has no index, has a negative
		/// index, or points outside the series or points it would hide; it returns true otherwise.
		/// </summary>
		private bool ParseLegendEntry(XElementHandle element, Charts.ChartLegend legend, bool isPieLike)
		{
			var entryIndex = (int?) null;
			StringBuilder extraText = null;
			var isVisible = (bool?) null;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535086377))
						{
							entryIndex = new int?(child.GetIntAttribute(StringTable.GetLabel(-535384733)));
							continue;
						}
						else if (name == StringTable.GetLabel(-535083601))
						{
							// Visibility is the inverse of the delete flag, with a missing
							// attribute counting as deleted.
							isVisible = new bool?(!child.GetBoolAttribute(StringTable.GetLabel(-535384733), true));
							continue;
						}
						
						var builder = extraText;
						if (extraText == null)
						{
							builder = new StringBuilder();
							extraText = builder;
						}
						
						// Text of all other children is concatenated in order into one builder.
						builder.Append(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			if (!entryIndex.HasValue)
			{
				return false;
			}
			var index = entryIndex.Value;
			if (index < 0)
			{
				return false;
			}
			
			var visibleValue = isVisible.GetValueOrDefault();
			// Only an explicit delete hides anything; an entry without a delete element returns
			// true and leaves all visibility unchanged.
			if (!visibleValue && isVisible.HasValue)
			{
				if (isPieLike)
				{
					// In pie-like charts the index counts data points of the first completed
					// series. It must be below both the series' point count and the number of
					// stored data points.
					if (readerState.GetCompleted().Count == 0)
					{
						return false;
					}
					
					var firstData = readerState.GetCompleted()[0];
					var dataPoints = firstData.GetSeries().DataPoints;
					if (index >= firstData.GetSeries().GetPointCount() || index >= dataPoints.Count)
					{
						return false;
					}
					
					dataPoints[index].IsLegendEntryVisible = false;
				}
				else
				{
					// Otherwise the index counts series in the order ParseSeries saw them,
					// including extension series.
					if (index >= readerState.GetCompleted().Count)
					{
						return false;
					}
					
					readerState.GetCompleted()[index].GetSeries().IsLegendEntryVisible = false;
				}
			}
			
			// Extra entry text replaces any earlier value under the same key in the legend's
			// preserved bag, which is created if needed.
			if (preserveData && extraText?.Length > 0)
			{
				if (legend.PreservedData is null)
				{
					legend.PreservedData = new PropertyBag();
				}
				
				((PropertyBag) legend.PreservedData)[StringTable.GetLabel(-535084578)] = extraText.ToString();
			}
			
			return true;
		}
		
		/// <summary>
		/// Parses a marker: type, size and shape format. Other children are kept as raw text, and
		/// that bag is attached only if it is not empty.
		/// </summary>
		private Charts.Marker ParseMarker(XElementHandle element)
		{
			var marker = new Charts.Marker();
			var properties = new PropertyBag();
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535083906))
						{
							marker.MarkerType = ChartXmlConverter.ParseMarkerType(child[StringTable.GetLabel(-535384733)]);
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535573419))
							{
								// A size element without its attribute gives 5.
								marker.Size = new double?(child.GetIntAttribute(StringTable.GetLabel(-535384733), 5));
								continue;
							}
							else
							{
								if (name == StringTable.GetLabel(-535084755))
								{
									FormatApplier.Apply<Drawing.ShapeFormatData>(marker, DrawingFormatParser.ParseShapeFormat(child, options, preserveData, null));
									continue;
								}
							}
						}
						properties[child.GetLocalName()] = TrackReferences(child.TakeText());
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			if (preserveData && !properties.IsEmpty())
			{
				marker.PreservedData = properties;
			}
			
			return marker;
		}
		
		/// <summary>
		/// Converts a serial date value using the chart's date system.
		/// </summary>
		private DateTime DecodeDate(double value)
		{
			return Utilities.GetDecodedDateTime(value, use1904Dates);
		}
		
		/// <summary>
		/// Parses a text-properties element. Body properties are kept as raw text and also parsed
		/// into a TextBoxFormatData, which is returned through the out parameter. The paragraph
		/// format comes from a matching paragraph child, with the last one winning, and is null
		/// when none exists. Other children are stored under prefixed keys.
		/// </summary>
		private Drawing.TextParagraphFormatData ParseTextProperties(XElementHandle element, PropertyBag properties, out Drawing.TextBoxFormatData textBoxFormat, DrawingML.TextFormatData defaultFormat)
		{
			Drawing.TextParagraphFormatData paragraphFormat = null;
			textBoxFormat = null;
			{
				var children = element.TakeNodes().GetNodeEnumerator();
				try
				{
					while (children.MoveNext())
					{
						var child = children.Current;
						var name = child.GetLocalName();
						if (name == StringTable.GetLabel(-535085764))
						{
							var bodyText = child.TakeText();
							// The body text is stored under a fixed key, then reloaded so the
							// text-box format can be read from the same string.
							properties[StringTable.GetLabel(-535521784)] = bodyText;
							var bodyFormat = new Drawing.TextBoxFormatData();
							XElementHandle.Load(bodyText, node =>
							{
								DrawingFormatParser.ParseTextBoxFormat(node, bodyFormat);
							});
							textBoxFormat = bodyFormat;
							continue;
						}
						else
						{
							if (name == StringTable.GetLabel(-535599822))
							{
								var paragraphNodes = child.TakeNodes().GetNodeEnumerator();
								try
								{
									while (paragraphNodes.MoveNext())
									{
										var paragraphNode = paragraphNodes.Current;
										if (paragraphNode.GetLocalName() == StringTable.GetLabel(-535085961))
										{
											// The default format and TrackReferences are passed
											// along, so references inside the paragraph properties
											// are collected too.
											paragraphFormat = DrawingFormatParser.ParseParagraphFormat(paragraphNode, options, preserveData, TrackReferences, defaultFormat);
										}
										else
										{
											// Two different prefixes keep paragraph-level
											// leftovers separate from top-level ones in the same
											// bag.
											properties[StringTable.GetLabel(-535083055) + paragraphNode.GetLocalName()] = paragraphNode.TakeText();
										}
									}
								}
								finally
								{
									paragraphNodes.Dispose();
								}
								continue;
							}
						}
						
						properties[StringTable.GetLabel(-535083057) + child.GetLocalName()] = child.TakeText();
					}
				}
				finally
				{
					children.Dispose();
				}
			}
			return paragraphFormat;
		}
	}
}

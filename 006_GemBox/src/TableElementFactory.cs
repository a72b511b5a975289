/*
 * Turns XML elements into table, row, column and cell formatting and registers each result with a
 * StyleResolver2. Each Apply method looks for a marker among the element's child contents and,
 * when it finds one, reads the element's attributes into a properties object; without the marker
 * the definition wraps null. The result is stored in one of the resolver's named maps when a name
 * is given, otherwise as the resolver's current entry, and the stored object is returned.
 * Attribute keys that are not recognized are passed to DocumentExtensions6.Touch.
 */
using System.Collections.Generic;

internal static class TableElementFactory
{
	/// <summary>
	/// Cell attributes are first collected into per-side locals and combined after the loop, so the
	/// final borders and padding do not depend on attribute order.
	/// </summary>
	private static CellStyleProperties ReadCellProperties(XmlElementReader element)
	{
		CellStyleProperties cellProperties = new CellStyleProperties();
		GemBox.Document.Tables.TableCellFormat tableCellFormat = new GemBox.Document.Tables.TableCellFormat(cellProperties);
		double? padding = null;
		double? bottomPadding = null;
		double? leftPadding = null;
		double? rightPadding = null;
		double? topPadding = null;
		BorderSpec outsideBorder = null;
		BorderSpec bottomBorder = null;
		BorderSpec leftBorder = null;
		BorderSpec rightBorder = null;
		BorderSpec topBorder = null;
		BorderSpec2 outsideBorderSpec = null;
		BorderSpec2 bottomBorderSpec = null;
		BorderSpec2 leftBorderSpec = null;
		BorderSpec2 rightBorderSpec = null;
		BorderSpec2 topBorderSpec = null;
		string directionText = null;
		string modeText = null;
		foreach (KeyValuePair<string, string> item in element.GetAttributes())
		{
			string key = item.Key;
			if (key != null)
			{
				// Keys are bucketed by length and, where lengths collide, by the fourth character,
				// so a single string comparison decides each key; a miss breaks out to Touch,
				// while each match continues past it.
				switch (key.Length)
				{
				case 16:
					switch (key[3])
					{
					case 'b':
						if (key == ResourceStrings.GetString(-1864975625))
						{
							bottomBorder = BorderSpec.Parse(item.Value, GemBox.Document.MultipleBorderTypes.Bottom);
							continue;
						}
						break;
					case 'p':
						if (key == ResourceStrings.GetString(-1864976078))
						{
							rightPadding = DocumentConverters.ParseMeasure(item.Value);
							continue;
						}
						break;
					}
					break;
				case 14:
					switch (key[3])
					{
					case 'b':
						if (key == ResourceStrings.GetString(-1864976085))
						{
							leftBorder = BorderSpec.Parse(item.Value, GemBox.Document.MultipleBorderTypes.Left);
							continue;
						}
						break;
					case 'p':
						if (key == ResourceStrings.GetString(-1864976020))
						{
							topPadding = DocumentConverters.ParseMeasure(item.Value);
							continue;
						}
						break;
					case 'w':
						if (key == ResourceStrings.GetString(-1864986004))
						{
							bool? wrap = null;
							// One value means wrap, another means no wrap, and any other value
							// stores null.
							if (item.Value == ResourceStrings.GetString(-1865404590))
							{
								wrap = true;
							}
							else if (item.Value == ResourceStrings.GetString(-1864990122))
							{
								wrap = false;
							}
							cellProperties.acga(wrap);
							continue;
						}
						break;
					}
					break;
				case 15:
					switch (key[3])
					{
					case 'b':
						if (key == ResourceStrings.GetString(-1864975950))
						{
							rightBorder = BorderSpec.Parse(item.Value, GemBox.Document.MultipleBorderTypes.Right);
							continue;
						}
						break;
					case 'p':
						if (key == ResourceStrings.GetString(-1864975888))
						{
							leftPadding = DocumentConverters.ParseMeasure(item.Value);
							continue;
						}
						break;
					}
					break;
				case 19:
					if (key == ResourceStrings.GetString(-1864975711))
					{
						// A colour that fails to parse stores Color.Empty.
						tableCellFormat.BackgroundColor = DocumentConverters.ParseColor(item.Value, default(GemBox.Document.Color?)) ?? GemBox.Document.Color.Empty;
						continue;
					}
					break;
				case 9:
					if (key == ResourceStrings.GetString(-1864975737))
					{
						outsideBorder = BorderSpec.Parse(item.Value, GemBox.Document.MultipleBorderTypes.Outside);
						continue;
					}
					break;
				case 13:
					if (key == ResourceStrings.GetString(-1864975894))
					{
						topBorder = BorderSpec.Parse(item.Value, GemBox.Document.MultipleBorderTypes.Top);
						continue;
					}
					break;
				case 23:
					if (key == ResourceStrings.GetString(-1864976252))
					{
						outsideBorderSpec = BorderSpec2.Parse(item.Value);
						continue;
					}
					break;
				case 30:
					if (key == ResourceStrings.GetString(-1864976154))
					{
						bottomBorderSpec = BorderSpec2.Parse(item.Value);
						continue;
					}
					break;
				case 28:
					if (key == ResourceStrings.GetString(-1864976191))
					{
						leftBorderSpec = BorderSpec2.Parse(item.Value);
						continue;
					}
					break;
				case 29:
					if (key == ResourceStrings.GetString(-1864974546))
					{
						rightBorderSpec = BorderSpec2.Parse(item.Value);
						continue;
					}
					break;
				case 27:
					if (key == ResourceStrings.GetString(-1864974582))
					{
						topBorderSpec = BorderSpec2.Parse(item.Value);
						continue;
					}
					break;
				case 32:
					if (key == ResourceStrings.GetString(-1864990168))
					{
						// Text direction needs two attributes, so both raw strings are kept and
						// parsed together after the loop.
						modeText = item.Value;
						continue;
					}
					break;
				case 20:
					if (key == ResourceStrings.GetString(-1864990095))
					{
						cellProperties.acfs(DocumentConverters.ParseVerticalAlignment(item.Value));
						continue;
					}
					break;
				case 10:
					if (key == ResourceStrings.GetString(-1864976218))
					{
						padding = DocumentConverters.ParseMeasure(item.Value);
						continue;
					}
					break;
				case 17:
					if (key == ResourceStrings.GetString(-1864976378))
					{
						bottomPadding = DocumentConverters.ParseMeasure(item.Value);
						continue;
					}
					break;
				case 18:
					if (key == ResourceStrings.GetString(-1864974424))
					{
						directionText = item.Value;
						continue;
					}
					break;
				}
			}
			DocumentExtensions6.Touch(item.Key);
		}
		// This is set only if at least one of the two attributes was present; the other may be
		// passed as null.
		if (directionText != null || modeText != null)
		{
			cellProperties.acgi(new GemBox.Document.Tables.TableCellTextDirection?(DocumentConverters.ParseTableCellTextDirection(directionText, modeText)));
		}
		// Each side's border call receives its own border, the outside border, both BorderSpec2
		// values, and the side and general padding converted by ToNullableInt32.
		int? roundedPadding = DocumentConverters.ToNullableInt32(padding);
		DocumentLayoutHelpers.ApplyBorders(tableCellFormat.Borders, GemBox.Document.MultipleBorderTypes.Bottom, bottomBorder, outsideBorder, bottomBorderSpec, outsideBorderSpec, DocumentConverters.ToNullableInt32(bottomPadding), roundedPadding);
		DocumentLayoutHelpers.ApplyBorders(tableCellFormat.Borders, GemBox.Document.MultipleBorderTypes.Left, leftBorder, outsideBorder, leftBorderSpec, outsideBorderSpec, DocumentConverters.ToNullableInt32(leftPadding), roundedPadding);
		DocumentLayoutHelpers.ApplyBorders(tableCellFormat.Borders, GemBox.Document.MultipleBorderTypes.Right, rightBorder, outsideBorder, rightBorderSpec, outsideBorderSpec, DocumentConverters.ToNullableInt32(rightPadding), roundedPadding);
		DocumentLayoutHelpers.ApplyBorders(tableCellFormat.Borders, GemBox.Document.MultipleBorderTypes.Top, topBorder, outsideBorder, topBorderSpec, outsideBorderSpec, DocumentConverters.ToNullableInt32(topPadding), roundedPadding);
		// Each side's padding falls back from its own attribute to the general padding, then to
		// the existing padding, then to 0; e.g. padding 5 with left 2 gives 2 on the left and 5 on
		// the other three sides.
		cellProperties.acfu(new GemBox.Document.Padding?(new GemBox.Document.Padding(leftPadding ?? padding ?? cellProperties.acft()?.Left ?? 0.0, topPadding ?? padding ?? cellProperties.acft()?.Top ?? 0.0, rightPadding ?? padding ?? cellProperties.acft()?.Right ?? 0.0, bottomPadding ?? padding ?? cellProperties.acft()?.Bottom ?? 0.0)));
		return cellProperties;
	}

	private static GemBox.Document.Tables.TableColumn ReadColumn(XmlElementReader element)
	{
		GemBox.Document.Tables.TableColumn tableColumn = new GemBox.Document.Tables.TableColumn();
		foreach (KeyValuePair<string, string> item in element.GetAttributes())
		{
			// Only this key sets a column property, PreferredWidth, from the measure parser.
			if (item.Key == ResourceStrings.GetString(-1864990120))
			{
				tableColumn.PreferredWidth = DocumentConverters.ParseMeasure(item.Value);
			}
			else
			{
				DocumentExtensions6.Touch(item.Key);
			}
		}
		return tableColumn;
	}

	private static ShapeProperties ReadRowProperties(XmlElementReader element)
	{
		ShapeProperties properties = new ShapeProperties();
		foreach (KeyValuePair<string, string> item in element.GetAttributes())
		{
			string key = item.Key;
			// The first key is tested in negated form, so its handler sits in the else branch
			// below; keys matching none of the three fall through to Touch.
			if (!(key == ResourceStrings.GetString(-1864975648)))
			{
				if (key == ResourceStrings.GetString(-1864990017))
				{
					// The two height keys differ only in rule, AtLeast or Exact; if both appear,
					// the later attribute wins.
					properties.axna(new GemBox.Document.Tables.TableRowHeight?(new GemBox.Document.Tables.TableRowHeight(DocumentConverters.ParseMeasure(item.Value), GemBox.Document.Tables.TableRowHeightRule.AtLeast)));
					continue;
				}
				if (key == ResourceStrings.GetString(-1864990060))
				{
					properties.axna(new GemBox.Document.Tables.TableRowHeight?(new GemBox.Document.Tables.TableRowHeight(DocumentConverters.ParseMeasure(item.Value), GemBox.Document.Tables.TableRowHeightRule.Exact)));
					continue;
				}
			}
			else
			{
				// axnc is true for any value other than the one compared string.
				properties.axnc(new bool?(item.Value != ResourceStrings.GetString(-1865341043)));
				continue;
			}
			DocumentExtensions6.Touch(item.Key);
		}
		return properties;
	}

	private static TableProperties ReadTableProperties(XmlElementReader element)
	{
		TableProperties properties = new TableProperties();
		properties.awmf(false);
		bool hasPercentageWidth = false;
		foreach (KeyValuePair<string, string> item in element.GetAttributes())
		{
			string key = item.Key;
			if (key == ResourceStrings.GetString(-1864975711))
			{
				GemBox.Document.Color? color = DocumentConverters.ParseColor(item.Value, default(GemBox.Document.Color?));
				// A colour that fails to parse is ignored; a valid one either replaces the colour
				// of the existing brush through WithColor or starts a brush that holds only that
				// colour.
				if (color.HasValue)
				{
					PatternBrush2? brush = properties.awlq();
					properties.awlr(new PatternBrush2?(brush?.WithColor(color.Value) ?? new PatternBrush2(null, null, new GemBox.Document.Color?(color.Value))));
				}
				continue;
			}
			// Each negated comparison nests the test for the next key; a key matching none of them
			// reaches Touch at the bottom.
			if (key != ResourceStrings.GetString(-1864990067))
			{
				if (key != ResourceStrings.GetString(-1864989957))
				{
					if (key != ResourceStrings.GetString(-1864989995))
					{
						if (key != ResourceStrings.GetString(-1864976015))
						{
							if (key == ResourceStrings.GetString(-1864974424))
							{
								// This key id is also the cell text-direction key; here it sets
								// awmh to the result of ContainsTabToken.
								properties.awmh(new bool?(DocumentConverters.ContainsTabToken(item.Value)));
								continue;
							}
						}
						else
						{
							properties.awlp(new double?(DocumentConverters.ParseMeasure(item.Value)));
							continue;
						}
					}
					else
					{
						properties.awln(new GemBox.Document.HorizontalAlignment?(DocumentConverters.ParseHorizontalAlignment(item.Value)));
						continue;
					}
				}
				else
				{
					// Percentage width is given as a fraction, so 0.5 becomes 50 percent. The flag
					// stops a later point width from overwriting it, and an earlier point width is
					// overwritten here, so the percentage wins in either order.
					hasPercentageWidth = true;
					properties.awll(new GemBox.Document.Tables.TableWidth?(new GemBox.Document.Tables.TableWidth(DocumentConverters.ParseMeasure(item.Value) * 100.0, GemBox.Document.Tables.TableWidthUnit.Percentage)));
					continue;
				}
			}
			else
			{
				if (!hasPercentageWidth)
				{
					properties.awll(new GemBox.Document.Tables.TableWidth?(new GemBox.Document.Tables.TableWidth(DocumentConverters.ParseMeasure(item.Value), GemBox.Document.Tables.TableWidthUnit.Point)));
				}
				continue;
			}
			DocumentExtensions6.Touch(item.Key);
		}
		return properties;
	}

	public static IElementResult ApplyCellFormat(XmlElementReader element, StyleResolver2 resolver, string name)
	{
		CellStyleProperties cellProperties = null;
		// Every child content is checked, and each match re-reads the same element's attributes,
		// so repeated markers just rebuild the same properties.
		foreach (string item in element.GetChildContents())
		{
			if (item == ResourceStrings.GetString(-1864990013))
			{
				cellProperties = ReadCellProperties(element);
			}
		}
		CellDefinition cellDefinition = new CellDefinition(cellProperties);
		if (name != null)
		{
			// The assignment's value is returned, so the caller gets the same definition that was
			// stored.
			return resolver.GetHyperlinks()[name] = cellDefinition;
		}
		return resolver.CurrentHyperlink = cellDefinition;
	}

	public static IElementResult ApplyColumnFormat(XmlElementReader element, StyleResolver2 resolver, string name)
	{
		GemBox.Document.Tables.TableColumn tableColumn = null;
		foreach (string item in element.GetChildContents())
		{
			if (item == ResourceStrings.GetString(-1864990431))
			{
				// Without the marker, the ColumnDefinition wraps a null column.
				tableColumn = ReadColumn(element);
			}
		}
		ColumnDefinition columnDefinition = new ColumnDefinition(tableColumn);
		if (name != null)
		{
			return resolver.GetFrames()[name] = columnDefinition;
		}
		return resolver.CurrentFrame = columnDefinition;
	}

	public static IElementResult ApplyRowFormat(XmlElementReader element, StyleResolver2 resolver, string name)
	{
		ShapeProperties rowProperties = null;
		foreach (string item in element.GetChildContents())
		{
			if (item == ResourceStrings.GetString(-1864990451))
			{
				// Row properties are wrapped in a NumberingSet and stored among the resolver's
				// paragraph formats or as its current paragraph style.
				rowProperties = ReadRowProperties(element);
			}
		}
		NumberingSet numberingSet = new NumberingSet(rowProperties);
		if (name != null)
		{
			return resolver.GetParagraphFormats()[name] = numberingSet;
		}
		return resolver.CurrentParagraphStyle = numberingSet;
	}

	public static IElementResult ApplyTableFormat(XmlElementReader element, StyleResolver2 resolver, string name)
	{
		TableProperties tableProperties = null;
		foreach (string item in element.GetChildContents())
		{
			if (item == ResourceStrings.GetString(-1864990356))
			{
				tableProperties = ReadTableProperties(element);
			}
		}
		// Table properties go into a FrameStyleSet that is kept in the headers map or as the
		// current header.
		FrameStyleSet frameStyleSet = new FrameStyleSet(tableProperties);
		if (name != null)
		{
			return resolver.GetHeaders()[name] = frameStyleSet;
		}
		return resolver.CurrentHeader = frameStyleSet;
	}
}

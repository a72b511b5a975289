/*
 * Writes the property elements of a document export to an XmlContentWriter: paragraph, run, table,
 * row and cell properties, page setup, columns, text runs, special characters, table grids,
 * relationships and hyperlink field arguments. Every element and attribute name comes from a
 * ResourceStrings lookup. The public writers open an element, call small private helpers in a
 * fixed order, and close it; that order is the child order in the output. Most helpers emit
 * nothing when their value is null, empty, zero or default. Pending changes for tables, rows and
 * cells are written by calling the same writer again with an isChange flag or null arguments,
 * which stops further nesting. Point lengths become whole twips or scaled integers through Round,
 * which rounds halves to even.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.StyleImplementation;
using GemBox.Document.Tables;

/// <summary>
/// Holds no state: every member is static and writes straight to the writer passed in. Callers must
/// have the writer positioned inside the parent element, because each helper appends its output at
/// the current position.
/// </summary>
internal static class MarkupHelpers
{
	/// <summary>
	/// Writes one paragraph-properties element. Its children come in a fixed order: tagged markup
	/// or frame settings, style, numbering, flags, borders, shading, tabs, spacing, indentation,
	/// justification, outline level, conditional formatting, marker, mark run properties, the
	/// caller's extras, and then a nested pending change. lineSpacingRule is only the fallback rule
	/// that WriteSpacing uses when the properties carry none.
	/// </summary>
	public static void WriteParagraphProperties(XmlContentWriter writer, ParagraphProperties properties, LineSpacingRule lineSpacingRule, ListFormatState listFormat, Action<XmlContentWriter> writeExtra, DocxWriteContext context, TextStyle markStyle, TextStyle baseMarkStyle, bool forceHidden, string conditionalFormatting, FloatingTableProperties floating)
	{
		writer.StartElement(ResourceStrings.GetString(-1865018247));
		// A non-null tag takes precedence over the frame. If the tag is not a string, or lacks the
		// expected prefix, neither the tag nor the frame settings are written.
		if (properties.GetTag() != null)
		{
			string markup = properties.GetTag() as string;
			// Only tag strings that begin with the resource prefix are copied verbatim. The
			// ordinal comparison keeps this check independent of the current culture.
			if (markup != null && markup.StartsWith(ResourceStrings.GetString(-1865018259), StringComparison.Ordinal))
			{
				writer.WriteRawContent(markup);
			}
		}
		else if (floating != null)
		{
			WriteFloatingTableProperties(writer, floating);
		}
		// A default paragraph style is left out. The id comes from the shared formatting state,
		// which must already know this style.
		if (properties.GetParagraphStyle() != null && !properties.GetParagraphStyle().IsDefault())
		{
			writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865013809), ResourceStrings.GetString(-1864992661), context.GetFormattingState().GetStyleId(properties.GetParagraphStyle()));
		}
		WriteNumbering(writer, listFormat, context.GetStyleSheet());
		WriteProperty(writer, ResourceStrings.GetString(-1865018276), properties.GetKeepTogether());
		WriteProperty(writer, ResourceStrings.GetString(-1865018293), properties.GetPageBreakBefore());
		WriteProperty(writer, ResourceStrings.GetString(-1865018183), properties.GetWidowControl());
		WriteProperty(writer, ResourceStrings.GetString(-1865018223), properties.GetHyphenation());
		WriteProperty(writer, ResourceStrings.GetString(-1865001681), properties.GetSuppressAutoHyphens());
		if (properties.GetAutoSpaceDE().HasValue)
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865018228), properties.GetAutoSpaceDE());
		}
		// The frame border replaces the paragraph borders only when the frame has a border and the
		// set from GetTabs is empty. Otherwise the paragraph's own set is passed on, and
		// WriteBorders writes nothing if that set is empty.
		if (floating != null && floating.GetBorder().HasValue && !properties.GetTabs().HasAnyBorder())
		{
			WriteBorders(writer, new BorderSet2(6, floating.GetBorder()));
		}
		else
		{
			WriteBorders(writer, properties.GetTabs());
		}
		// Merges the brush from GetTextDirection with the frame fill. With no frame or no fill,
		// the brush is used as is, possibly null. With both a brush and a fill, the brush keeps
		// its pattern and takes the fill color. With a fill alone, a new brush is built that
		// carries only that color.
		PatternBrush2? shading;
		if (floating == null || !floating.GetFillColor().HasValue)
		{
			shading = properties.GetTextDirection();
		}
		else if (properties.GetTextDirection().HasValue)
		{
			shading = properties.GetTextDirection().Value.WithColor(floating.GetFillColor().Value);
		}
		else
		{
			shading = new PatternBrush2(null, null, floating.GetFillColor());
		}
		WriteShading(writer, shading);
		// The collection from GetBorders is handed to WriteTabs. A null or empty collection writes
		// no element.
		if (properties.GetBorders() != null && properties.GetBorders().Count > 0)
		{
			WriteTabs(writer, properties.GetBorders());
		}
		WriteProperty(writer, ResourceStrings.GetString(-1865018119), properties.GetKeepLines());
		WriteProperty(writer, ResourceStrings.GetString(-1865018147), properties.GetAutoSpaceDN());
		WriteProperty(writer, ResourceStrings.GetString(-1865018164), properties.GetFlag15());
		WriteProperty(writer, ResourceStrings.GetString(-1865020616), properties.GetExtraFlags());
		WriteProperty(writer, ResourceStrings.GetString(-1865020652), properties.GetSnapToGrid());
		// WriteSpacing and WriteIndentation each return without output when none of their values
		// is set.
		WriteSpacing(writer, properties, lineSpacingRule);
		WriteIndentation(writer, properties);
		WriteProperty(writer, ResourceStrings.GetString(-1865020664), properties.GetKeepWithNext());
		WriteProperty(writer, ResourceStrings.GetString(-1865020562), properties.GetContextualSpacing());
		WriteJustification(writer, properties.GetAlignment());
		// The outline level is written as an integer mapped by DocumentEnumMapper, and only when
		// set.
		if (properties.GetOutlineLevel().HasValue)
		{
			writer.StartElement(ResourceStrings.GetString(-1865020584));
			writer.WriteAttribute(ResourceStrings.GetString(-1864992661), DocumentEnumMapper.OutlineLevelToInt(properties.GetOutlineLevel().Value));
			writer.EndElement();
		}
		if (!string.IsNullOrEmpty(conditionalFormatting))
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865020491), conditionalFormatting);
		}
		if (properties.HasMarker)
		{
			writer.WriteEmptyElement(ResourceStrings.GetString(-1865020508));
		}
		// Run properties for the paragraph mark need a mark style. If baseMarkStyle is that same
		// object and hiding is not forced, WriteRunProperties skips the element.
		if (markStyle != null)
		{
			WriteRunProperties(writer, markStyle, baseMarkStyle, context.GetFormattingState().GetStyleIds(), forceHidden);
		}
		// The callback runs after all standard children and before the change record, so whatever
		// it writes lands exactly there.
		writeExtra?.Invoke(writer);
		// A pending change becomes a nested element holding the earlier paragraph properties. The
		// recursive call passes null for mark style, callback, frame and conditional formatting,
		// so the nested copy has no run properties or frame. Its fallback line-spacing rule is its
		// own rule, or the enum default.
		AlternateContent change = properties.GetListDefinition();
		if (change != null)
		{
			writer.StartElement(ResourceStrings.GetString(-1865020528));
			WriteRevisionAttributes(writer, change);
			WriteParagraphProperties(writer, change.GetParagraphProperties(), change.GetParagraphProperties().GetLineSpacingRule().GetValueOrDefault(), change.GetListFormat(), null, context, null, null, false, null, null);
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes a run-properties element for style. Nothing is written when style and baseStyle are
	/// the same object and hiding is not forced; a different object with equal values is still
	/// written in full. The WriteProperty calls skip unset values, so only set properties appear,
	/// in the order below. styleIds must hold every character style referenced here, including
	/// those of nested previous styles.
	/// </summary>
	public static void WriteRunProperties(XmlContentWriter writer, TextStyle style, TextStyle baseStyle, IDictionary<Style, string> styleIds, bool forceHidden)
	{
		if (ReferenceEquals(style, baseStyle) && !forceHidden)
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1864993793));
		// A non-null GetShading result is written as a revision element. Its name is a resource
		// prefix followed by the formatted revision type.
		if (style.GetShading() != null)
		{
			WriteRevisionElement(writer, ResourceStrings.GetString(-1864991509) + DocumentEnumMapper.FormatRevisionType(style.GetShading().GetRevisionType()), style.GetShading());
		}
		if (style.GetCharacterStyle() != null && !style.GetCharacterStyle().IsDefault())
		{
			// The dictionary indexer throws KeyNotFoundException if the character style has no
			// entry in styleIds.
			WriteProperty(writer, ResourceStrings.GetString(-1864993821), styleIds[style.GetCharacterStyle()]);
		}
		if (style.GetFontSet().HasValue)
		{
			WriteFonts(writer, style.GetFontSet().Value);
		}
		WriteProperty(writer, ResourceStrings.GetString(-1865020530), style.GetShadow());
		WriteProperty(writer, ResourceStrings.GetString(-1865020428), style.GetShadow());
		WriteProperty(writer, ResourceStrings.GetString(-1865020424), style.GetContour());
		WriteProperty(writer, ResourceStrings.GetString(-1865020434), style.GetAllCaps());
		WriteProperty(writer, ResourceStrings.GetString(-1865020463), style.GetSmallCaps());
		WriteProperty(writer, ResourceStrings.GetString(-1865020465), style.GetBold());
		WriteProperty(writer, ResourceStrings.GetString(-1865020880), style.GetItalic());
		// forceHidden overrides the style, so hidden is written as true even when the style leaves
		// it unset or false.
		WriteProperty(writer, ResourceStrings.GetString(-1865020896), forceHidden ? new bool?(true) : style.GetHidden());
		WriteProperty(writer, ResourceStrings.GetString(-1864995673), (!style.GetFontColor().HasValue) ? null : DocumentEnumMapper.FormatColor(style.GetFontColor().Value));
		// Spacing is scaled by 20 before rounding, so 1.5 writes 30. Kerning, position and size
		// below are scaled by 2, so a size of 10.5 writes 21.
		WriteProperty(writer, ResourceStrings.GetString(-1865020911), style.GetSpacing(), 20);
		WriteProperty(writer, ResourceStrings.GetString(-1865017975), style.GetScaling());
		WriteProperty(writer, ResourceStrings.GetString(-1865020927), style.GetKerning(), 2);
		WriteProperty(writer, ResourceStrings.GetString(-1865020812), style.GetPosition(), 2);
		WriteProperty(writer, ResourceStrings.GetString(-1865020829), style.GetFontSize(), 2);
		// This element appears when expansion is set, or when imprint or emboss is true. Without
		// an expansion it falls back to the font size, so emboss with size 12 writes 24. If both
		// expansion and size are null, nothing is written.
		if (style.GetExpansion().HasValue || (style.GetImprint() ?? false) || (style.GetEmboss() ?? false))
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865020824), style.GetExpansion() ?? style.GetFontSize(), 2);
		}
		if (style.GetHighlightColor().HasValue)
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865020837), DocumentEnumMapper.FormatNamedColor(style.GetHighlightColor().Value));
		}
		// The underline element is written if either the type or the color is set. WriteUnderline
		// then adds only the attributes that are present.
		if (style.GetUnderline().HasValue || style.GetUnderlineColor().HasValue)
		{
			WriteUnderline(writer, style);
		}
		if (style.GetBorder().HasValue)
		{
			WriteBorder(writer, ResourceStrings.GetString(-1865020855), style.GetBorder().Value);
		}
		WriteShading(writer, style.GetTextDirection());
		// GetStrikeValue folds the two strike flags into one value. A null result is skipped by
		// WriteProperty.
		WriteProperty(writer, ResourceStrings.GetString(-1865020739), GetStrikeValue(style.GetDoubleStrikethrough(), style.GetStrikethrough()));
		WriteProperty(writer, ResourceStrings.GetString(-1865020757), style.GetEmboss());
		WriteProperty(writer, ResourceStrings.GetString(-1865020769), style.GetImprint());
		// The language element appears when there is a non-invariant language or a non-empty
		// category or comments string. Each attribute is then added under its own condition, so
		// the element can carry any subset of the three.
		if ((style.GetLanguage() != null && style.GetLanguage() != CultureInfo.InvariantCulture) || !string.IsNullOrEmpty(style.GetCategory()) || !string.IsNullOrEmpty(style.GetComments()))
		{
			writer.StartElement(ResourceStrings.GetString(-1865020796));
			if (style.GetLanguage() != null && style.GetLanguage() != CultureInfo.InvariantCulture)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1864992661), style.GetLanguage().Name);
			}
			if (!string.IsNullOrEmpty(style.GetCategory()))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865001681), style.GetCategory());
			}
			if (!string.IsNullOrEmpty(style.GetComments()))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020681), style.GetComments());
			}
			writer.EndElement();
		}
		// These six values are raw fragments, copied into the output unchanged and in this order.
		writer.WriteRawContent(style.GetCaption());
		writer.WriteRawContent(style.GetHyperlink());
		writer.WriteRawContent(style.GetKeywords());
		writer.WriteRawContent(style.GetTitle());
		writer.WriteRawContent(style.GetAuthor());
		writer.WriteRawContent(style.GetSubject());
		WriteProperty(writer, ResourceStrings.GetString(-1865020698), style.GetNoProof());
		WriteProperty(writer, ResourceStrings.GetString(-1865020714), style.GetSnapToGrid());
		// A null or default number spacing writes nothing. Proportional and Tabular map to their
		// own resource values, and any other value maps to a third.
		if (style.GetNumberSpacing().GetValueOrDefault() != default(NumberSpacing))
		{
			writer.StartElement(ResourceStrings.GetString(-1865020733));
			writer.WriteAttribute(ResourceStrings.GetString(-1864991434), style.GetNumberSpacing() switch
			{
				NumberSpacing.Proportional => ResourceStrings.GetString(-1865019222), 
				NumberSpacing.Tabular => ResourceStrings.GetString(-1865019208), 
				_ => ResourceStrings.GetString(-1865399657), 
			});
			writer.EndElement();
		}
		// BorderStyle is a recorded change. Its revision attributes are written first, then the
		// previous style is written recursively against the same baseStyle. If that previous style
		// is the base object and hiding is not forced, the nested element is left empty.
		if (style.BorderStyle != null)
		{
			writer.StartElement(ResourceStrings.GetString(-1865021122));
			WriteRevisionAttributes(writer, style.BorderStyle);
			WriteRunProperties(writer, style.BorderStyle.GetPreviousStyle(), baseStyle, styleIds, forceHidden);
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes a table-properties element. writeBandSizes decides whether band sizes are included.
	/// isChange marks the nested copy written for a pending change and stops any further change
	/// from nesting. table is dereferenced for a pending change, and for borders when tableFormat
	/// is null.
	/// </summary>
	public static void WriteTableProperties(XmlContentWriter writer, GemBox.Document.Tables.Table table, TableFormat tableFormat, TableProperties properties, IDictionary<Style, string> styleIds, bool writeBandSizes, bool isChange)
	{
		writer.StartElement(ResourceStrings.GetString(-1865021140));
		if (properties.GetTableStyle() != null && !properties.GetTableStyle().IsDefault())
		{
			// The indexer throws if the table style has no id in styleIds.
			WriteProperty(writer, ResourceStrings.GetString(-1865021154), styleIds[properties.GetTableStyle()]);
		}
		WriteProperty(writer, ResourceStrings.GetString(-1865021171), properties.GetRightToLeft());
		if (writeBandSizes)
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865021062), properties.GetRowBandSize());
			WriteProperty(writer, ResourceStrings.GetString(-1865021090), properties.GetColumnBandSize());
		}
		// Floating position, preferred width, cell spacing and indent are written only when set.
		// Spacing and indent go through WritePointWidth as point widths.
		if (properties.GetFloatingPosition().HasValue)
		{
			WriteFloatingPosition(writer, properties.GetFloatingPosition().Value);
		}
		if (properties.GetPreferredWidth().HasValue)
		{
			WriteTableWidth(writer, ResourceStrings.GetString(-1865021006), properties.GetPreferredWidth().Value);
		}
		WriteJustification(writer, properties.GetAlignment());
		if (properties.GetCellSpacing().HasValue)
		{
			WritePointWidth(writer, ResourceStrings.GetString(-1865021019), properties.GetCellSpacing().Value);
		}
		if (properties.GetIndent().HasValue)
		{
			WritePointWidth(writer, ResourceStrings.GetString(-1865021026), properties.GetIndent().Value);
		}
		// Borders are checked against the supported border layout of tableFormat, or of the
		// table's own format when tableFormat is null.
		WriteTableBorders(writer, properties, table, tableFormat);
		WriteShading(writer, properties.GetShading());
		if (properties.GetFixedLayout().HasValue)
		{
			// Fixed layout is written as one of two resource values. An unset value writes
			// nothing.
			writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865021041), ResourceStrings.GetString(-1864994388), properties.GetFixedLayout().Value ? ResourceStrings.GetString(-1865408630) : ResourceStrings.GetString(-1865399180));
		}
		WriteMargins(writer, ResourceStrings.GetString(-1865020931), properties.GetCellMargins());
		if (table != null && table.HasMetadata())
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865020950), table.Metadata.Title);
			WriteProperty(writer, ResourceStrings.GetString(-1865020985), table.Metadata.Description);
		}
		// The pending change is written once. The recursive call passes isChange true and
		// writeBandSizes false and uses the format from the table's revision, so table must not be
		// null here.
		if (properties.GetFormatChange() != null && !isChange)
		{
			NestedTable change = properties.GetFormatChange();
			writer.StartElement(ResourceStrings.GetString(-1865021392));
			WriteRevisionAttributes(writer, change);
			WriteTableProperties(writer, table, table.TableFormatRevision.TableFormat, change.GetTableProperties(), styleIds, false, true);
			writer.EndElement();
		}
		// The look element depends only on whether a table style exists, even a default one that
		// was not referenced above.
		if (properties.GetTableStyle() != null)
		{
			WriteTableLook(writer, properties.GetStyleOptions());
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes a property-exceptions element that holds only borders and cell margins from state.
	/// borders supplies the supported border layout.
	/// </summary>
	public static void WriteTablePropertyExceptions(XmlContentWriter writer, TableBordersFormat borders, TableState state)
	{
		writer.StartElement(ResourceStrings.GetString(-1865021396));
		WriteTableBorders(writer, state, borders);
		WriteMargins(writer, ResourceStrings.GetString(-1865020931), state.GetCellMargins());
		writer.EndElement();
	}

	/// <summary>
	/// Writes a row-properties element. It returns early only when properties is the same object as
	/// baseProperties and there is no conditional formatting. With conditional formatting, even the
	/// base object is written in full.
	/// </summary>
	public static void WriteRowProperties(XmlContentWriter writer, ShapeProperties properties, ShapeProperties baseProperties, string conditionalFormatting, bool isChange)
	{
		if (ReferenceEquals(properties, baseProperties) && string.IsNullOrEmpty(conditionalFormatting))
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865021412));
		if (!string.IsNullOrEmpty(conditionalFormatting))
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865020491), conditionalFormatting);
		}
		WriteProperty(writer, ResourceStrings.GetString(-1865021425), properties.GetGridBefore());
		WriteProperty(writer, ResourceStrings.GetString(-1865021316), properties.GetGridAfter());
		if (properties.GetWidthBefore().HasValue)
		{
			WriteTableWidth(writer, ResourceStrings.GetString(-1865021334), properties.GetWidthBefore().Value);
		}
		if (properties.GetWidthAfter().HasValue)
		{
			WriteTableWidth(writer, ResourceStrings.GetString(-1865021350), properties.GetWidthAfter().Value);
		}
		if (properties.GetAllowBreakAcrossPages().HasValue)
		{
			// The allow-break flag is inverted before writing. Stored true writes the element with
			// a false value, and stored false writes a bare element.
			WriteProperty(writer, ResourceStrings.GetString(-1865021365), !properties.GetAllowBreakAcrossPages().Value);
		}
		if (properties.GetHeight().HasValue)
		{
			WriteRowHeight(writer, properties.GetHeight().Value);
		}
		if (properties.GetRepeatHeader().HasValue)
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865021255), properties.GetRepeatHeader().Value);
		}
		WriteProperty(writer, ResourceStrings.GetString(-1865021270), properties.GetHidden());
		if (properties.GetRevision() != null)
		{
			// The element name depends on whether the revision type equals the enum default; any
			// other type selects the second name.
			WriteRevisionElement(writer, (properties.GetRevision().GetRevisionType() == default(RevisionType)) ? ResourceStrings.GetString(-1865021300) : ResourceStrings.GetString(-1865021288), properties.GetRevision());
		}
		// The nested change passes isChange true and no conditional formatting, so only one level
		// is written. baseProperties is kept, so an earlier state that is the base object produces
		// no output.
		if (properties.GetFormatChange() != null && !isChange)
		{
			NestedShapeProperties change = properties.GetFormatChange();
			writer.StartElement(ResourceStrings.GetString(-1865021200));
			WriteRevisionAttributes(writer, change);
			WriteRowProperties(writer, change.GetProperties(), baseProperties, null, true);
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes a cell-properties element. The early return requires a merge info with no merge and a
	/// span of at most one, the base object, and no conditional formatting. A null mergeInfo never
	/// returns early. cell is dereferenced when cellFormat is null and borders exist, and when a
	/// change is pending.
	/// </summary>
	public static void WriteCellProperties(XmlContentWriter writer, GemBox.Document.Tables.TableCell cell, TableCellFormat cellFormat, CellStyleProperties properties, CellMergeInfo? mergeInfo, CellStyleProperties baseProperties, string conditionalFormatting, bool isChange)
	{
		if (ReferenceEquals(properties, baseProperties) && mergeInfo.HasValue && mergeInfo.Value.GetMergeState() == MergeState.None && mergeInfo.Value.GetColumnSpan() <= 1 && string.IsNullOrEmpty(conditionalFormatting))
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865021203));
		if (!string.IsNullOrEmpty(conditionalFormatting))
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865020491), conditionalFormatting);
		}
		// A cell that continues a vertical merge writes only its span, merge marker and borders.
		// Width, shading, margins, direction, alignment and the other cell settings are not
		// written for it.
		if (mergeInfo.HasValue && mergeInfo.Value.GetMergeState() == MergeState.Continue)
		{
			if (mergeInfo.Value.GetColumnSpan() > 1)
			{
				WriteProperty(writer, ResourceStrings.GetString(-1865021232), mergeInfo.Value.GetColumnSpan());
			}
			WriteVerticalMerge(writer, mergeInfo.Value.GetMergeState());
			if (properties.GetBorders().HasAnyBorder())
			{
				WriteBorders(writer, ResourceStrings.GetString(-1865021233), (cellFormat ?? cell.CellFormat).Borders, properties.GetBorders(), false);
			}
		}
		else
		{
			// In this branch width is written before span and merge, so the two branches differ in
			// element order as well as content.
			if (properties.GetPreferredWidth().HasValue)
			{
				WriteTableWidth(writer, ResourceStrings.GetString(-1865019587), properties.GetPreferredWidth().Value);
			}
			if (mergeInfo.HasValue)
			{
				if (mergeInfo.Value.GetColumnSpan() > 1)
				{
					WriteProperty(writer, ResourceStrings.GetString(-1865021232), mergeInfo.Value.GetColumnSpan());
				}
				WriteVerticalMerge(writer, mergeInfo.Value.GetMergeState());
			}
			if (properties.GetBorders().HasAnyBorder())
			{
				WriteBorders(writer, ResourceStrings.GetString(-1865021233), (cellFormat ?? cell.CellFormat).Borders, properties.GetBorders(), false);
			}
			WriteShading(writer, properties.GetShading());
			if (properties.GetWrapText().HasValue)
			{
				// Wrap text is inverted like the row break flag: false writes a bare element, and
				// true writes a false value.
				WriteProperty(writer, ResourceStrings.GetString(-1865019615), !properties.GetWrapText().Value);
			}
			WriteMargins(writer, ResourceStrings.GetString(-1865019630), properties.GetMargins());
			if (properties.GetTextDirection().HasValue)
			{
				WriteProperty(writer, ResourceStrings.GetString(-1865019644), DocumentEnumMapper.FormatTableCellTextDirection(properties.GetTextDirection().Value));
			}
			WriteProperty(writer, ResourceStrings.GetString(-1865019522), properties.GetFitText());
			if (properties.GetVerticalAlignment().HasValue)
			{
				WriteProperty(writer, ResourceStrings.GetString(-1865001266), DocumentEnumMapper.FormatVerticalAlignment(properties.GetVerticalAlignment().Value));
			}
			WriteProperty(writer, ResourceStrings.GetString(-1865019540), properties.GetHideMark());
		}
		if (properties.GetRevision() != null)
		{
			WriteRevisionElement(writer, (properties.GetRevision().GetRevisionType() == default(RevisionType)) ? ResourceStrings.GetString(-1865019573) : ResourceStrings.GetString(-1865019557), properties.GetRevision());
		}
		// The pending change passes a null mergeInfo and no conditional formatting, and takes
		// borders from the cell's revision format. isChange true prevents deeper nesting.
		if (properties.GetFormatChange() != null && !isChange)
		{
			FormatChangeRevision2 change = properties.GetFormatChange();
			writer.StartElement(ResourceStrings.GetString(-1865019461));
			WriteRevisionAttributes(writer, change);
			WriteCellProperties(writer, cell, cell.CellFormatRevision.CellFormat, change.GetPendingChange(), null, baseProperties, null, true);
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes an empty element whose only content is the revision's attributes.
	/// </summary>
	private static void WriteRevisionElement(XmlContentWriter writer, string elementName, Revision2 revision)
	{
		writer.StartElement(elementName);
		WriteRevisionAttributes(writer, revision);
		writer.EndElement();
	}

	/// <summary>
	/// Writes the id, then author, date and tag when present. A date equal to default(DateTime) is
	/// skipped. Any other date goes through ToUniversalTime, which treats an Unspecified kind as
	/// local time, and is formatted with a resource pattern under the invariant culture.
	/// </summary>
	public static void WriteRevisionAttributes(XmlContentWriter writer, Revision2 revision)
	{
		writer.WriteAttribute(ResourceStrings.GetString(-1864992701), revision.GetId());
		if (revision.Author != null)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1864991534), revision.Author);
		}
		DateTime date = revision.GetDate();
		DateTime emptyDate = default(DateTime);
		if (date != emptyDate)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1864990741), revision.GetDate().ToUniversalTime().ToString(ResourceStrings.GetString(-1865308185), CultureInfo.InvariantCulture));
		}
		if (revision.GetTag() != null)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019480), revision.GetTag());
		}
	}

	/// <summary>
	/// Width and height are written in whole twips. Portrait orientation and an unset paper code
	/// are omitted.
	/// </summary>
	public static void WritePageSize(XmlContentWriter writer, GemBox.Document.PageSetup pageSetup)
	{
		writer.StartElement(ResourceStrings.GetString(-1865019516));
		writer.WriteAttribute(ResourceStrings.GetString(-1865017975), PointsToTwips(pageSetup.PageWidth));
		writer.WriteAttribute(ResourceStrings.GetString(-1865017981), PointsToTwips(pageSetup.PageHeight));
		if (pageSetup.Orientation != Orientation.Portrait)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019401), DocumentEnumMapper.FormatOrientation(pageSetup.Orientation));
		}
		if (pageSetup.PaperCode.HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019400), pageSetup.PaperCode.Value);
		}
		writer.EndElement();
	}

	/// <summary>
	/// All seven margins are written, including zero ones, each rounded to whole twips; a top
	/// margin of 72 points writes 1440.
	/// </summary>
	public static void WritePageMargins(XmlContentWriter writer, PageMargins margins)
	{
		writer.StartElement(ResourceStrings.GetString(-1865019413));
		writer.WriteAttribute(ResourceStrings.GetString(-1865016784), PointsToTwips(margins.Top));
		writer.WriteAttribute(ResourceStrings.GetString(-1865016808), PointsToTwips(margins.Right));
		writer.WriteAttribute(ResourceStrings.GetString(-1865016809), PointsToTwips(margins.Bottom));
		writer.WriteAttribute(ResourceStrings.GetString(-1865016796), PointsToTwips(margins.Left));
		writer.WriteAttribute(ResourceStrings.GetString(-1865019427), PointsToTwips(margins.Header));
		writer.WriteAttribute(ResourceStrings.GetString(-1865019442), PointsToTwips(margins.Footer));
		writer.WriteAttribute(ResourceStrings.GetString(-1865019841), PointsToTwips(margins.Gutter));
		writer.EndElement();
	}

	/// <summary>
	/// Returns without output when the border set is empty. The first two attributes need a
	/// PageBorders object. The third is written when there is none or when it measures from the
	/// page edge. The sides are then written straight into this element in
	/// ParagraphFormat.BorderTypes order.
	/// </summary>
	public static void WritePageBorders(XmlContentWriter writer, GemBox.Document.PageSetup pageSetup)
	{
		if (!pageSetup.BorderSet.HasAnyBorder())
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865019872));
		if (pageSetup.HasPageBorders() && !pageSetup.PageBorders.AlwaysDisplayInFront)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019874), ResourceStrings.GetString(-1865017400));
		}
		if (pageSetup.HasPageBorders() && pageSetup.PageBorders.DisplayOnFirstPage.HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019889), pageSetup.PageBorders.DisplayOnFirstPage.GetValueOrDefault() ? ResourceStrings.GetString(-1865017795) : ResourceStrings.GetString(-1865017811));
		}
		if (!pageSetup.HasPageBorders() || pageSetup.PageBorders.MeasureFromEdgeOfPage)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019777), ResourceStrings.GetString(-1865398442));
		}
		WriteBorders(writer, pageSetup.BorderSet, ParagraphFormat.BorderTypes, false);
		writer.EndElement();
	}

	/// <summary>
	/// Nothing is written when the restart setting is None. Count-by is always written. The
	/// starting number is stored one lower, so start 1 is omitted and start 5 writes 4. A zero
	/// distance and the NewPage restart are omitted.
	/// </summary>
	public static void WriteLineNumbering(XmlContentWriter writer, GemBox.Document.PageSetup pageSetup)
	{
		if (pageSetup.LineNumberRestartSetting == LineNumberRestartSetting.None)
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865019796));
		writer.WriteAttribute(ResourceStrings.GetString(-1865019814), pageSetup.LineNumberCountBy);
		if (pageSetup.LineStartingNumber != 1)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865013792), pageSetup.LineStartingNumber - 1);
		}
		if (pageSetup.LineNumberDistanceFromText != 0.0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019830), PointsToTwips(pageSetup.LineNumberDistanceFromText));
		}
		if (pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.NewPage)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019719), DocumentEnumMapper.FormatLineNumberRestart(pageSetup.LineNumberRestartSetting));
		}
		writer.EndElement();
	}

	/// <summary>
	/// The element exists only when the style is not Decimal or a start number is set. Chapter
	/// settings are written only inside it, so chapter numbering with a decimal style and no start
	/// number produces no output.
	/// </summary>
	public static void WritePageNumbering(XmlContentWriter writer, GemBox.Document.PageSetup pageSetup)
	{
		if (pageSetup.PageNumberStyle != NumberStyle.Decimal || pageSetup.PageStartingNumber.HasValue)
		{
			writer.StartElement(ResourceStrings.GetString(-1865019735));
			if (pageSetup.PageNumberStyle != NumberStyle.Decimal)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865019769), NumberingWriter.GetNumberFormatName(pageSetup.PageNumberStyle));
			}
			if (pageSetup.PageStartingNumber.HasValue)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865013792), pageSetup.PageStartingNumber.Value);
			}
			if (pageSetup.HasChapterNumbering())
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865019765), pageSetup.GetChapterStyle());
				if (pageSetup.GetChapterSeparator() != ChapterSeparator.Hyphen)
				{
					writer.WriteAttribute(ResourceStrings.GetString(-1865019655), DocumentEnumMapper.FormatNumberingSeparator(pageSetup.GetChapterSeparator()));
				}
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// The column count appears only when above one. Evenly spaced columns need only the shared
	/// spacing. Otherwise an explicit false flag is followed by one child per column, with width
	/// written only when positive and spacing always written.
	/// </summary>
	public static void WriteColumns(XmlContentWriter writer, TextColumnCollection columns)
	{
		writer.StartElement(ResourceStrings.GetString(-1865019671));
		if (columns.Count > 1)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865014189), columns.Count);
		}
		if (columns.LineBetween)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019684), columns.LineBetween);
		}
		if (columns.EvenlySpaced)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865019712), PointsToTwips(columns.SpaceAfter));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865020110), false);
			foreach (GemBox.Document.TextColumn column in columns)
			{
				writer.StartElement(ResourceStrings.GetString(-1865020113));
				if (column.Width > 0.0)
				{
					writer.WriteAttribute(ResourceStrings.GetString(-1865017975), PointsToTwips(column.Width));
				}
				writer.WriteAttribute(ResourceStrings.GetString(-1865019712), PointsToTwips(column.SpaceAfter));
				writer.EndElement();
			}
		}
		writer.EndElement();
	}

	/// <summary>
	/// isHeader chooses between the header and footer element names. type and relationshipId are
	/// written exactly as given.
	/// </summary>
	public static void WriteHeaderFooterReference(XmlContentWriter writer, bool isHeader, string type, string relationshipId)
	{
		writer.StartElement(isHeader ? ResourceStrings.GetString(-1865020149) : ResourceStrings.GetString(-1865020141));
		writer.WriteAttribute(ResourceStrings.GetString(-1864994388), type);
		writer.WriteAttribute(ResourceStrings.GetString(-1864994192), relationshipId);
		writer.EndElement();
	}

	/// <summary>
	/// Splits attributeText on Separators.SecondaryNames and reads the parts in pairs: a name, then
	/// a quoted value. The first and last character of each value are removed, so a part written as
	/// "12" becomes 12. Parts must therefore alternate, and each value must have at least two
	/// characters.
	/// </summary>
	public static void WriteAttributes(XmlContentWriter writer, string attributeText)
	{
		using IEnumerator<string> enumerator = ((IEnumerable<string>)attributeText.Split(Separators.SecondaryNames, StringSplitOptions.None)).GetEnumerator();
		while (enumerator.MoveNext())
		{
			string name = enumerator.Current;
			enumerator.MoveNext();
			string quotedValue = enumerator.Current;
			writer.WriteAttribute(name, quotedValue.Substring(1, quotedValue.Length - 2));
		}
	}

	/// <summary>
	/// Writes one relationship element with id, type and target. The target-mode attribute is added
	/// only for external targets.
	/// </summary>
	public static void WriteRelationship(XmlContentWriter writer, string id, string target, string type, bool isExternal)
	{
		writer.StartElement(ResourceStrings.GetString(-1865389445));
		writer.WriteAttribute(ResourceStrings.GetString(-1865392058), id);
		writer.WriteAttribute(ResourceStrings.GetString(-1865392051), type);
		writer.WriteAttribute(ResourceStrings.GetString(-1865389440), target);
		if (isExternal)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865391965), ResourceStrings.GetString(-1865391982));
		}
		writer.EndElement();
	}

	public static void WriteText(XmlContentWriter writer, string text, bool isDeleted, bool isInstruction)
	{
		int start = 0;
		int index;
		while (start < text.Length && (index = text.IndexOfAny(LengthUnitHelpers.HyphenCharacters, start)) >= 0)
		{
			WriteTextElement(writer, text.Substring(start, index - start), isDeleted, isInstruction);
			switch (text[index])
			{
			case '\u00ad':
				writer.WriteEmptyElement(ResourceStrings.GetString(-1865020061));
				break;
			case '‑':
				writer.WriteEmptyElement(ResourceStrings.GetString(-1865020080));
				break;
			}
			start = index + 1;
		}
		// Writes the text after the last match. When text ends in a match, start equals the length
		// and nothing more is written.
		if (start < text.Length)
		{
			WriteTextElement(writer, text.Substring(start, text.Length - start), isDeleted, isInstruction);
		}
	}

	/// <summary>
	/// Picks one of four element names from the deleted and instruction flags. An extra attribute
	/// with a resource value is added when the text starts or ends with whitespace; empty text
	/// never gets it.
	/// </summary>
	private static void WriteTextElement(XmlContentWriter writer, string text, bool isDeleted, bool isInstruction)
	{
		if (isDeleted)
		{
			writer.StartElement(isInstruction ? ResourceStrings.GetString(-1865019976) : ResourceStrings.GetString(-1865020086));
		}
		else if (isInstruction)
		{
			writer.StartElement(ResourceStrings.GetString(-1865020013));
		}
		else
		{
			writer.StartElement(ResourceStrings.GetString(-1864999763));
		}
		if (text.Length > 0 && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1])))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865020029), ResourceStrings.GetString(-1865398656));
		}
		writer.WriteValue(text);
		writer.EndElement();
	}

	/// <summary>
	/// A null note writes nothing. A non-empty custom mark is written as text through WriteText.
	/// Otherwise footnotes get one empty reference element and every other note type gets the
	/// other.
	/// </summary>
	private static void WriteNoteMark(XmlContentWriter writer, GemBox.Document.Note note)
	{
		if (note != null)
		{
			if (!string.IsNullOrEmpty(note.CustomMark))
			{
				WriteText(writer, note.CustomMark, false, false);
			}
			else if (note.NoteType == NoteType.Footnote)
			{
				writer.WriteEmptyElement(ResourceStrings.GetString(-1865019917));
			}
			else
			{
				writer.WriteEmptyElement(ResourceStrings.GetString(-1865019921));
			}
		}
	}

	/// <summary>
	/// Maps a special character to its element. The four break kinds share one element: plain and
	/// cleared line breaks carry no type attribute, and page and column breaks carry their
	/// formatted type. A cleared line break adds an attribute formatted from BreakKind.All. Note
	/// marks use the nearest Note ancestor, and unlisted types produce nothing.
	/// </summary>
	public static void WriteSpecialCharacter(XmlContentWriter writer, GemBox.Document.SpecialCharacter character)
	{
		switch (character.CharacterType)
		{
		case SpecialCharacterType.Tab:
			writer.WriteEmptyElement(ResourceStrings.GetString(-1865019940));
			break;
		case SpecialCharacterType.LineBreak:
		case SpecialCharacterType.PageBreak:
		case SpecialCharacterType.ColumnBreak:
		case SpecialCharacterType.ClearedLineBreak:
			writer.StartElement(ResourceStrings.GetString(-1865019968));
			if (character.CharacterType != SpecialCharacterType.LineBreak && character.CharacterType != SpecialCharacterType.ClearedLineBreak)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1864994388), DocumentEnumMapper.FormatSpecialCharacterType(character.CharacterType));
			}
			if (character.CharacterType == SpecialCharacterType.ClearedLineBreak)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020363), DocumentEnumMapper.FormatTableSides(BreakKind.All));
			}
			writer.EndElement();
			break;
		case SpecialCharacterType.Separator:
			writer.WriteEmptyElement(ResourceStrings.GetString(-1865020377));
			break;
		case SpecialCharacterType.ContinuationSeparator:
			writer.WriteEmptyElement(ResourceStrings.GetString(-1865020395));
			break;
		case SpecialCharacterType.NoteMark:
			WriteNoteMark(writer, ElementExtensions.FindAncestor(character, ElementType.Note) as GemBox.Document.Note);
			break;
		case SpecialCharacterType.CarriageReturn:
			writer.WriteEmptyElement(ResourceStrings.GetString(-1865020297));
			break;
		}
	}

	/// <summary>
	/// An empty column collection writes no grid and no change. Otherwise each column gets one
	/// child in order, followed by the change record inside the grid.
	/// </summary>
	public static void WriteGrid(XmlContentWriter writer, TableColumnCollection columns, ColumnFormatChange change)
	{
		if (columns.Count != 0)
		{
			writer.StartElement(ResourceStrings.GetString(-1865020292));
			foreach (GemBox.Document.Tables.TableColumn column in columns)
			{
				WriteGridColumn(writer, column);
			}
			WriteGridChange(writer, change);
			writer.EndElement();
		}
	}

	/// <summary>
	/// Writes a change record with its id and the earlier grid. WriteGrid receives null, so nesting
	/// stops there. A null change, or one with no columns, writes nothing.
	/// </summary>
	public static void WriteGridChange(XmlContentWriter writer, ColumnFormatChange change)
	{
		if (change != null && change.GetColumns().Count != 0)
		{
			writer.StartElement(ResourceStrings.GetString(-1865020308));
			writer.WriteAttribute(ResourceStrings.GetString(-1864992701), change.GetId());
			WriteGrid(writer, change.GetColumns(), null);
			writer.EndElement();
		}
	}

	/// <summary>
	/// Returns a resource prefix followed by a subtype for the format. Formats other than the seven
	/// listed throw InvalidOperationException.
	/// </summary>
	public static string GetImageContentType(PictureFormat format)
	{
		string subtype = format switch
		{
			PictureFormat.Jpeg => ResourceStrings.GetString(-1865273974), 
			PictureFormat.Gif => ResourceStrings.GetString(-1865275238), 
			PictureFormat.Png => ResourceStrings.GetString(-1865276059), 
			PictureFormat.Tiff => ResourceStrings.GetString(-1865277961), 
			PictureFormat.Emf => ResourceStrings.GetString(-1865020346), 
			PictureFormat.Wmf => ResourceStrings.GetString(-1865020342), 
			PictureFormat.Svg => ResourceStrings.GetString(-1865020226), 
			_ => throw new InvalidOperationException(ResourceStrings.GetString(-1865020256)), 
		};
		return ResourceStrings.GetString(-1865294764) + subtype;
	}

	/// <summary>
	/// Returns true when no section before this one in its parent collection has a header or footer
	/// of the given type. The loop stops at the section itself, so later sections are ignored. If
	/// the section is not found, every section is checked.
	/// </summary>
	public static bool IsFirstWithHeaderFooter(Section section, HeaderFooterType type)
	{
		foreach (Section item in section.ParentCollection)
		{
			if (item == section)
			{
				break;
			}
			if (item.HeadersFooters[type] != null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Null writes nothing, true writes a bare element, and false writes the element with a false
	/// value attribute.
	/// </summary>
	public static void WriteProperty(XmlContentWriter writer, string elementName, bool? value)
	{
		if (value.HasValue)
		{
			writer.StartElement(elementName);
			if (!value.Value)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1864992661), false);
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// Null writes nothing, but zero is written, unlike in WriteTwips.
	/// </summary>
	public static void WriteProperty(XmlContentWriter writer, string elementName, int? value)
	{
		if (value.HasValue)
		{
			writer.WriteElementWithAttribute(elementName, ResourceStrings.GetString(-1864992661), value.Value);
		}
	}

	/// <summary>
	/// Null and empty strings both write nothing.
	/// </summary>
	public static void WriteProperty(XmlContentWriter writer, string elementName, string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			writer.WriteElementWithAttribute(elementName, ResourceStrings.GetString(-1864992661), value);
		}
	}

	/// <summary>
	/// Scales before rounding: value 10.5 with factor 2 writes 21, and 0.3 with factor 20 writes 6.
	/// </summary>
	private static void WriteProperty(XmlContentWriter writer, string elementName, double? value, int factor)
	{
		if (value.HasValue)
		{
			writer.WriteElementWithAttribute(elementName, ResourceStrings.GetString(-1864992661), Round(value.Value * (double)factor));
		}
	}

	/// <summary>
	/// Null writes nothing. An empty pattern name falls back to a resource value, and each color is
	/// added only when set.
	/// </summary>
	private static void WriteShading(XmlContentWriter writer, PatternBrush2? shading)
	{
		if (!shading.HasValue)
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865020262));
		writer.WriteAttribute(ResourceStrings.GetString(-1864992661), string.IsNullOrEmpty(shading.Value.GetPatternName()) ? ResourceStrings.GetString(-1865404655) : shading.Value.GetPatternName());
		if (shading.Value.GetForegroundColor().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1864995673), DocumentEnumMapper.FormatColor(shading.Value.GetForegroundColor().Value));
		}
		if (shading.Value.GetBackgroundColor().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865020274), DocumentEnumMapper.FormatColor(shading.Value.GetBackgroundColor().Value));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Empty font data writes nothing. Otherwise the hint and each script's font name are added
	/// only when set.
	/// </summary>
	private static void WriteFonts(XmlContentWriter writer, FontsData fonts)
	{
		if (!fonts.IsEmpty)
		{
			writer.StartElement(ResourceStrings.GetString(-1865020175));
			if (fonts.Hint.HasValue)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020190), DocumentEnumMapper.FormatFontScript(fonts.Hint.Value));
			}
			if (!string.IsNullOrEmpty(fonts.ASCII))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020203), fonts.ASCII);
			}
			if (!string.IsNullOrEmpty(fonts.EastAsian))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020681), fonts.EastAsian);
			}
			if (!string.IsNullOrEmpty(fonts.HighANSI))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020217), fonts.HighANSI);
			}
			if (!string.IsNullOrEmpty(fonts.CS))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865020769), fonts.CS);
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// Writes one child per tab stop, in collection order.
	/// </summary>
	private static void WriteTabs(XmlContentWriter writer, TabStopCollection2 tabs)
	{
		writer.StartElement(ResourceStrings.GetString(-1865020215));
		foreach (TabStop tab in tabs)
		{
			WriteTab(writer, tab);
		}
		writer.EndElement();
	}

	/// <summary>
	/// The position is scaled by 20 and rounded, so 36 points writes 720. A leader of None is
	/// omitted.
	/// </summary>
	private static void WriteTab(XmlContentWriter writer, TabStop tab)
	{
		writer.StartElement(ResourceStrings.GetString(-1865019940));
		writer.WriteAttribute(ResourceStrings.GetString(-1865002463), Round(tab.Position * 20.0));
		writer.WriteAttribute(ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatTabStopAlignment(tab.Alignment));
		if (tab.Leader != TabStopLeader.None)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1864991559), DocumentEnumMapper.FormatTabStopLeader(tab.Leader));
		}
		writer.EndElement();
	}

	/// <summary>
	/// A null list format writes nothing. The level is always written. The list id is looked up
	/// through resources only when a list style is set, so resources must know that style.
	/// </summary>
	private static void WriteNumbering(XmlContentWriter writer, ListFormatState listFormat, ExportResources resources)
	{
		if (listFormat != null)
		{
			writer.StartElement(ResourceStrings.GetString(-1865022660));
			writer.WriteTypedAttribute(ResourceStrings.GetString(-1865013860), listFormat.GetLevel());
			if (listFormat.GetListStyle() != null)
			{
				writer.WriteTypedAttribute(ResourceStrings.GetString(-1865014201), resources.GetListId(listFormat.GetListStyle()));
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// Paragraph borders are skipped when empty. Otherwise they are written under one element, with
	/// ParagraphFormat.BorderTypes giving the position order and isParagraph true selecting the
	/// names.
	/// </summary>
	private static void WriteBorders(XmlContentWriter writer, BorderSet2 borders)
	{
		if (borders.HasAnyBorder())
		{
			WriteBorders(writer, ResourceStrings.GetString(-1865022674), borders, ParagraphFormat.BorderTypes, true);
		}
	}

	/// <summary>
	/// Walks the border types that supportedBorders lists and fetches each one at the index
	/// supportedBorders gives, so the set must follow that layout. Unset sides are skipped.
	/// </summary>
	private static void WriteBorders(XmlContentWriter writer, string elementName, MultipleBorders supportedBorders, BorderSet2 borders, bool isParagraph)
	{
		if (!borders.HasAnyBorder())
		{
			return;
		}
		writer.StartElement(elementName);
		foreach (GemBox.Document.SingleBorderType borderType in supportedBorders.SupportedBorderTypes)
		{
			GemBox.Document.SingleBorder? border = borders[supportedBorders.GetIndex(borderType, false)];
			if (border.HasValue)
			{
				WriteBorder(writer, DocumentEnumMapper.FormatSingleBorderType(borderType, isParagraph), border.Value);
			}
		}
		writer.EndElement();
	}

	/// <summary>
	/// Wraps the positional writer in a named element, and skips it when the set has no borders.
	/// </summary>
	private static void WriteBorders(XmlContentWriter writer, string elementName, BorderSet2 borders, IList<GemBox.Document.SingleBorderType> borderTypes, bool isParagraph)
	{
		if (borders.HasAnyBorder())
		{
			writer.StartElement(elementName);
			WriteBorders(writer, borders, borderTypes, isParagraph);
			writer.EndElement();
		}
	}

	/// <summary>
	/// Pairs the i-th entry of the set with borderTypes[i], so both must share one order. Only
	/// borderTypes.Count entries are read.
	/// </summary>
	private static void WriteBorders(XmlContentWriter writer, BorderSet2 borders, IList<GemBox.Document.SingleBorderType> borderTypes, bool isParagraph)
	{
		for (int i = 0; i < borderTypes.Count; i++)
		{
			GemBox.Document.SingleBorder? border = borders[i];
			if (border.HasValue)
			{
				WriteBorder(writer, DocumentEnumMapper.FormatSingleBorderType(borderTypes[i], isParagraph), border.Value);
			}
		}
	}

	/// <summary>
	/// Writes the style, using its stored name when there is one. A style other than None adds the
	/// width scaled by 8 and rounded (0.75 writes 6), the space unscaled when positive, the color,
	/// and the shadow flag. A None border carries only the style.
	/// </summary>
	private static void WriteBorder(XmlContentWriter writer, string elementName, GemBox.Document.SingleBorder border)
	{
		writer.StartElement(elementName);
		writer.WriteAttribute(ResourceStrings.GetString(-1864992661), border.StyleName ?? DocumentEnumMapper.FormatBorderStyle(border.GetStyle()));
		if (border.GetStyle() != BorderStyle.None)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865020829), Round(border.Width * 8.0));
			if (border.Space > 0.0)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865019712), border.Space);
			}
			writer.WriteAttribute(ResourceStrings.GetString(-1864995673), DocumentEnumMapper.FormatColor(border.Color));
			if (border.HasShadow())
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865022703), ResourceStrings.GetString(-1865220809));
			}
		}
		writer.EndElement();
	}

	/// <summary>
	/// Skips when no spacing value is set. The argument rule is only a fallback, replaced by the
	/// paragraph's own rule when present. The rule attribute is written when a rule or a spacing
	/// value exists. For Multiple, spacing is scaled by 240 (1.15 writes 276); for any other rule
	/// it becomes twips (12 writes 240).
	/// </summary>
	private static void WriteSpacing(XmlContentWriter writer, ParagraphProperties properties, LineSpacingRule lineSpacingRule)
	{
		if (!properties.HasSpacingValues())
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865020911));
		if (properties.GetSpaceBefore().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022718), PointsToTwips(properties.GetSpaceBefore().Value));
		}
		// Line-based spacing uses ToHundredths, so 1.5 lines writes 150.
		if (properties.GetSpaceBeforeLines().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022605), ToHundredths(properties.GetSpaceBeforeLines().Value));
		}
		if (properties.GetSuppressOverlap().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022609), properties.GetSuppressOverlap().Value);
		}
		if (properties.GetSpaceAfter().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022651), PointsToTwips(properties.GetSpaceAfter().Value));
		}
		if (properties.GetSpaceAfterLines().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022537), ToHundredths(properties.GetSpaceAfterLines().Value));
		}
		if (properties.GetSuppressLineNumbers().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022556), properties.GetSuppressLineNumbers().Value);
		}
		if (properties.GetLineSpacingRule().HasValue)
		{
			lineSpacingRule = properties.GetLineSpacingRule().Value;
		}
		if (properties.GetLineSpacingRule().HasValue || properties.GetLineSpacing().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022565), DocumentEnumMapper.FormatLineSpacingRule(lineSpacingRule));
		}
		if (properties.GetLineSpacing().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022582), (lineSpacingRule == LineSpacingRule.Multiple) ? Round(properties.GetLineSpacing().Value * 240.0) : PointsToTwips(properties.GetLineSpacing().Value));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Skips when no indent value is set. Point values go through PointsToTwips, and character
	/// counts go through ToHundredths.
	/// </summary>
	private static void WriteIndentation(XmlContentWriter writer, ParagraphProperties properties)
	{
		if (!properties.HasIndentValues())
		{
			return;
		}
		writer.StartElement(ResourceStrings.GetString(-1865022467));
		if (properties.GetLeftIndent().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865016796), PointsToTwips(properties.GetLeftIndent().Value));
		}
		if (properties.GetLeftIndentChars().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022495), ToHundredths(properties.GetLeftIndentChars().Value));
		}
		if (properties.GetRightIndent().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865016808), PointsToTwips(properties.GetRightIndent().Value));
		}
		if (properties.GetRightIndentChars().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022497), ToHundredths(properties.GetRightIndentChars().Value));
		}
		// The sign chooses which attribute is written, and only the magnitude is stored. -18
		// points writes 360 under the first name, and +18 writes 360 under the second.
		if (properties.GetSpecialIndent().HasValue)
		{
			writer.WriteAttribute((properties.GetSpecialIndent().Value < 0.0) ? ResourceStrings.GetString(-1865022916) : ResourceStrings.GetString(-1865022516), PointsToTwips(Math.Abs(properties.GetSpecialIndent().Value)));
		}
		if (properties.GetSpecialIndentChars().HasValue)
		{
			writer.WriteAttribute((properties.GetSpecialIndentChars().Value < 0.0) ? ResourceStrings.GetString(-1865022971) : ResourceStrings.GetString(-1865022934), ToHundredths(Math.Abs(properties.GetSpecialIndentChars().Value)));
		}
		writer.EndElement();
	}

	/// <summary>
	/// A null alignment writes nothing.
	/// </summary>
	private static void WriteJustification(XmlContentWriter writer, HorizontalAlignment? alignment)
	{
		if (alignment.HasValue)
		{
			WriteProperty(writer, ResourceStrings.GetString(-1865022850), DocumentEnumMapper.FormatHorizontalAlignment(alignment.Value));
		}
	}

	/// <summary>
	/// The color attribute is written before the type, and each only when set.
	/// </summary>
	private static void WriteUnderline(XmlContentWriter writer, TextStyle style)
	{
		writer.StartElement(ResourceStrings.GetString(-1865022877));
		if (style.GetUnderlineColor().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1864995673), DocumentEnumMapper.FormatColor(style.GetUnderlineColor().Value));
		}
		if (style.GetUnderline().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatUnderlineType(style.GetUnderline().Value));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Double strike wins over single strike, and both explicitly false yields a third resource
	/// value. Any other mix of false and null returns null, which WriteProperty skips.
	/// </summary>
	private static string GetStrikeValue(bool? doubleStrikethrough, bool? strikethrough)
	{
		if (doubleStrikethrough == true)
		{
			return ResourceStrings.GetString(-1865017656);
		}
		if (strikethrough == true)
		{
			return ResourceStrings.GetString(-1865018056);
		}
		if (doubleStrikethrough == false && strikethrough == false)
		{
			return ResourceStrings.GetString(-1865295331);
		}
		return null;
	}

	/// <summary>
	/// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
	/// </summary>
	private static int Round(double value)
	{
		return (int)Math.Round(value);
	}

	/// <summary>
	/// Converts through LengthUnitConverter and rounds, so 12.5 points becomes 250.
	/// </summary>
	public static int PointsToTwips(double points)
	{
		return Round(LengthUnitConverter.Convert(points, LengthUnit.Point, LengthUnit.Twip));
	}

	/// <summary>
	/// 0.5 becomes 50; an exact half of a hundredth rounds to even.
	/// </summary>
	public static int ToHundredths(double value)
	{
		return Round(value * 100.0);
	}

	/// <summary>
	/// Builds field arguments: the quoted address, then the screen tip and target frame, each with
	/// its own resource prefix and only when non-empty.
	/// </summary>
	public static string FormatHyperlink(Hyperlink hyperlink)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(QuoteArgument(hyperlink.Address));
		if (!string.IsNullOrEmpty(hyperlink.ScreenTip))
		{
			stringBuilder.Append(ResourceStrings.GetString(-1865022871) + QuoteArgument(hyperlink.ScreenTip));
		}
		if (!string.IsNullOrEmpty(hyperlink.TargetFrame))
		{
			stringBuilder.Append(ResourceStrings.GetString(-1865022882) + QuoteArgument(hyperlink.TargetFrame));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Escapes every quote and backslash with a backslash. At the first whitespace, a quote is
	/// inserted at position 0 of the text built so far and a closing quote is appended at the end.
	/// So a b becomes "a b", x"y becomes x\"y, and an empty argument stays empty.
	/// </summary>
	private static string QuoteArgument(string argument)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		bool quoted = false;
		foreach (char c in argument)
		{
			if (char.IsWhiteSpace(c) && !quoted)
			{
				quoted = true;
				stringBuilder.Insert(0, '"');
			}
			if (c == '"' || c == '\\')
			{
				stringBuilder.Append('\\');
			}
			stringBuilder.Append(c);
		}
		if (quoted)
		{
			stringBuilder.Append('"');
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Width is written only when positive, scaled by 20 and rounded.
	/// </summary>
	private static void WriteGridColumn(XmlContentWriter writer, GemBox.Document.Tables.TableColumn column)
	{
		writer.StartElement(ResourceStrings.GetString(-1865022909));
		if (column.PreferredWidth > 0.0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017975), Round(column.PreferredWidth * 20.0));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes one attribute per option, using one of two resource values, and builds a mask for the
	/// value attribute. First and last row and column set 0x20, 0x40, 0x80 and 0x100 when on. 0x200
	/// and 0x400 are set when banded rows or columns are off, and those attributes take the first
	/// value then. First row with banded rows and no banded columns gives 0x420.
	/// </summary>
	private static void WriteTableLook(XmlContentWriter writer, TableStyleOptions options)
	{
		writer.StartElement(ResourceStrings.GetString(-1865022797));
		short flags = 0;
		if (HasOption(options, TableStyleOptions.FirstRow))
		{
			// Convert.ToInt16 narrows the int produced by the OR; every mask used here fits in a
			// short.
			flags = Convert.ToInt16(flags | 0x20);
			writer.WriteAttribute(ResourceStrings.GetString(-1865022813), ResourceStrings.GetString(-1865220809));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022813), ResourceStrings.GetString(-1865221961));
		}
		if (HasOption(options, TableStyleOptions.LastRow))
		{
			flags = Convert.ToInt16(flags | 0x40);
			writer.WriteAttribute(ResourceStrings.GetString(-1865022830), ResourceStrings.GetString(-1865220809));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022830), ResourceStrings.GetString(-1865221961));
		}
		if (HasOption(options, TableStyleOptions.FirstColumn))
		{
			flags = Convert.ToInt16(flags | 0x80);
			writer.WriteAttribute(ResourceStrings.GetString(-1865022846), ResourceStrings.GetString(-1865220809));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022846), ResourceStrings.GetString(-1865221961));
		}
		if (HasOption(options, TableStyleOptions.LastColumn))
		{
			flags = Convert.ToInt16(flags | 0x100);
			writer.WriteAttribute(ResourceStrings.GetString(-1865022722), ResourceStrings.GetString(-1865220809));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022722), ResourceStrings.GetString(-1865221961));
		}
		if (!HasOption(options, TableStyleOptions.BandedRows))
		{
			flags = Convert.ToInt16(flags | 0x200);
			writer.WriteAttribute(ResourceStrings.GetString(-1865022741), ResourceStrings.GetString(-1865220809));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022741), ResourceStrings.GetString(-1865221961));
		}
		if (!HasOption(options, TableStyleOptions.BandedColumns))
		{
			flags = Convert.ToInt16(flags | 0x400);
			writer.WriteAttribute(ResourceStrings.GetString(-1865022757), ResourceStrings.GetString(-1865220809));
		}
		else
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022757), ResourceStrings.GetString(-1865221961));
		}
		// The mask is formatted with a resource format string under the invariant culture.
		writer.WriteAttribute(ResourceStrings.GetString(-1864992661), flags.ToString(ResourceStrings.GetString(-1865214304), CultureInfo.InvariantCulture));
		writer.EndElement();
	}

	/// <summary>
	/// Falls back to the table's own format when tableFormat is null, and writes nothing without
	/// borders.
	/// </summary>
	private static void WriteTableBorders(XmlContentWriter writer, TableProperties properties, GemBox.Document.Tables.Table table, TableFormat tableFormat)
	{
		if (properties.GetBorders().HasAnyBorder())
		{
			WriteBorders(writer, ResourceStrings.GetString(-1865022773), (tableFormat ?? table.TableFormat).Borders, properties.GetBorders(), false);
		}
	}

	/// <summary>
	/// Takes the supported layout from the borders format and the values from state; an empty set
	/// writes nothing.
	/// </summary>
	private static void WriteTableBorders(XmlContentWriter writer, TableState state, TableBordersFormat borders)
	{
		if (state.GetBorders().HasAnyBorder())
		{
			WriteBorders(writer, ResourceStrings.GetString(-1865022773), borders.GetMultipleBorders(), state.GetBorders(), false);
		}
	}

	/// <summary>
	/// Null or fully unset padding writes nothing. Otherwise only the sides that are set are
	/// written, in top, left, bottom, right order, each as a point width.
	/// </summary>
	private static void WriteMargins(XmlContentWriter writer, string elementName, Padding? margins)
	{
		if (!margins.HasValue)
		{
			return;
		}
		Padding value = margins.Value;
		if (!value.IsUnset())
		{
			writer.StartElement(elementName);
			if (value.HasTop())
			{
				WritePointWidth(writer, ResourceStrings.GetString(-1865016784), value.Top);
			}
			if (value.HasLeft())
			{
				WritePointWidth(writer, ResourceStrings.GetString(-1865016796), value.Left);
			}
			if (value.HasBottom())
			{
				WritePointWidth(writer, ResourceStrings.GetString(-1865016809), value.Bottom);
			}
			if (value.HasRight())
			{
				WritePointWidth(writer, ResourceStrings.GetString(-1865016808), value.Right);
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// Wraps a point value as a TableWidth so it gets the same twip conversion and unit attribute
	/// as other widths.
	/// </summary>
	private static void WritePointWidth(XmlContentWriter writer, string elementName, double points)
	{
		WriteTableWidth(writer, elementName, new GemBox.Document.Tables.TableWidth(points, TableWidthUnit.Point));
	}

	/// <summary>
	/// Writes the non-zero distances, and each anchor only when it differs from its default: Column
	/// horizontally, the enum default vertically. The offsets and position types follow. After the
	/// element is closed, an overlap attribute is written through WriteTypedAttribute only when
	/// overlap is explicitly false.
	/// </summary>
	private static void WriteFloatingPosition(XmlContentWriter writer, FloatingPositionProperties position)
	{
		writer.StartElement(ResourceStrings.GetString(-1865023176));
		WriteDistances(writer, position.GetDistance());
		if (position.GetHorizontalPosition().RelativeTo != HorizontalPositionAnchor.Column)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865023191), DocumentEnumMapper.FormatHorizontalPositionAnchor(position.GetHorizontalPosition().RelativeTo));
		}
		WriteHorizontalPosition(writer, position.GetHorizontalPosition());
		if (position.GetVerticalPosition().RelativeTo != default(VerticalPositionAnchor))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865023226), DocumentEnumMapper.FormatVerticalPositionAnchor(position.GetVerticalPosition().RelativeTo));
		}
		WriteVerticalPosition(writer, position.GetVerticalPosition());
		writer.EndElement();
		if (position.GetAllowOverlap() == false)
		{
			writer.WriteTypedAttribute(ResourceStrings.GetString(-1865023117), ResourceStrings.GetString(-1865409003));
		}
	}

	/// <summary>
	/// Each side is written in twips, and only when non-zero.
	/// </summary>
	private static void WriteDistances(XmlContentWriter writer, Padding distance)
	{
		WriteTwips(writer, ResourceStrings.GetString(-1865023136), distance.Left);
		WriteTwips(writer, ResourceStrings.GetString(-1865023141), distance.Right);
		WriteTwips(writer, ResourceStrings.GetString(-1865023051), distance.Top);
		WriteTwips(writer, ResourceStrings.GetString(-1865023071), distance.Bottom);
	}

	/// <summary>
	/// Zero is omitted. Other values are scaled by 20 and rounded, so 7.2 points writes 144.
	/// </summary>
	private static void WriteTwips(XmlContentWriter writer, string attributeName, double points)
	{
		if (points != 0.0)
		{
			writer.WriteAttribute(attributeName, Round(points * 20.0));
		}
	}

	/// <summary>
	/// The offset is written only when non-zero, and the type only when it is not Coordinate.
	/// </summary>
	private static void WriteHorizontalPosition(XmlContentWriter writer, HorizontalPosition position)
	{
		WriteTwips(writer, ResourceStrings.GetString(-1865023078), position.Value);
		if (position.PositionType != HorizontalPositionType.Coordinate)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865023092), DocumentEnumMapper.FormatHorizontalPositionType(position.PositionType));
		}
	}

	private static void WriteVerticalPosition(XmlContentWriter writer, VerticalPosition position)
	{
		WriteTwips(writer, ResourceStrings.GetString(-1865022982), position.Value);
		if (position.PositionType != VerticalPositionType.Coordinate)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865022996), DocumentEnumMapper.FormatVerticalPositionType(position.PositionType));
		}
	}

	/// <summary>
	/// Multiplies by the unit's twips-per-unit factor before rounding, then writes the unit's name.
	/// </summary>
	private static void WriteTableWidth(XmlContentWriter writer, string elementName, GemBox.Document.Tables.TableWidth width)
	{
		writer.StartElement(elementName);
		writer.WriteAttribute(ResourceStrings.GetString(-1865017975), Round(width.Value * LengthUnitHelpers.GetTwipsPerUnit(width.Unit)));
		writer.WriteAttribute(ResourceStrings.GetString(-1864994388), DocumentEnumMapper.FormatTableWidthUnit(width.Unit));
		writer.EndElement();
	}

	/// <summary>
	/// Writes the rule, then the height scaled by 20, so 15 points writes 300.
	/// </summary>
	private static void WriteRowHeight(XmlContentWriter writer, TableRowHeight height)
	{
		writer.StartElement(ResourceStrings.GetString(-1865023014));
		writer.WriteAttribute(ResourceStrings.GetString(-1865017877), DocumentEnumMapper.FormatTableRowHeightRule(height.Rule));
		writer.WriteAttribute(ResourceStrings.GetString(-1864992661), Round(height.Value * 20.0));
		writer.EndElement();
	}

	/// <summary>
	/// None writes nothing, Continue writes a bare element, and any other state adds a value
	/// attribute.
	/// </summary>
	private static void WriteVerticalMerge(XmlContentWriter writer, MergeState mergeState)
	{
		if (mergeState != MergeState.None)
		{
			writer.StartElement(ResourceStrings.GetString(-1865023031));
			if (mergeState != MergeState.Continue)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1864992661), ResourceStrings.GetString(-1865407991));
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// Returns a 12-digit binary string marking the conditional formats the row matches under its
	/// table's style and options. Null comes back when the row, its parent or the style is missing.
	/// A row matching FirstRow and OddBandedRows gets 0x800 | 0x20, which gives 100000100000. A row
	/// matching none gives twelve zeros.
	/// </summary>
	internal static string GetConditionalFormatting(TableRow row)
	{
		if (row == null || row.Parent == null)
		{
			return null;
		}
		TableFormat tableFormat = row.Parent.TableFormat;
		if (tableFormat.Style == null)
		{
			return null;
		}
		short flags = 0;
		foreach (TableStyleFormat item in tableFormat.Style.GetConditionalFormats(tableFormat.StyleOptions, row))
		{
			flags = AddFormatFlag(item.FormatType, flags);
		}
		return Convert.ToString(flags, 2).PadLeft(12, '0');
	}

	/// <summary>
	/// Reaches the table through the cell's row; a null at any step, or no style, returns null.
	/// Otherwise it builds the same 12-digit string as the row overload.
	/// </summary>
	internal static string GetConditionalFormatting(GemBox.Document.Tables.TableCell cell)
	{
		GemBox.Document.Tables.Table table = cell?.Parent?.Parent;
		if (table == null)
		{
			return null;
		}
		TableFormat tableFormat = table.TableFormat;
		if (tableFormat.Style == null)
		{
			return null;
		}
		short flags = 0;
		foreach (TableStyleFormat item in tableFormat.Style.GetConditionalFormats(tableFormat.StyleOptions, cell))
		{
			flags = AddFormatFlag(item.FormatType, flags);
		}
		return Convert.ToString(flags, 2).PadLeft(12, '0');
	}

	/// <summary>
	/// Maps each format type to one bit. Unlisted types leave flags unchanged, and repeating a type
	/// has no further effect. The highest bit is 0x800, so the result fits the 12 digits the
	/// callers pad to.
	/// </summary>
	private static short AddFormatFlag(TableStyleFormatType formatType, short flags)
	{
		switch (formatType)
		{
		case TableStyleFormatType.OddBandedRows:
			return Convert.ToInt16(flags | 0x20);
		case TableStyleFormatType.EvenBandedRows:
			return Convert.ToInt16(flags | 0x10);
		case TableStyleFormatType.OddBandedColumns:
			return Convert.ToInt16(flags | 0x80);
		case TableStyleFormatType.EvenBandedColumns:
			return Convert.ToInt16(flags | 0x40);
		case TableStyleFormatType.FirstRow:
			return Convert.ToInt16(flags | 0x800);
		case TableStyleFormatType.LastRow:
			return Convert.ToInt16(flags | 0x400);
		case TableStyleFormatType.FirstColumn:
			return Convert.ToInt16(flags | 0x200);
		case TableStyleFormatType.LastColumn:
			return Convert.ToInt16(flags | 0x100);
		case TableStyleFormatType.TopLeftCell:
			return Convert.ToInt16(flags | 8);
		case TableStyleFormatType.TopRightCell:
			return Convert.ToInt16(flags | 4);
		case TableStyleFormatType.BottomLeftCell:
			return Convert.ToInt16(flags | 2);
		case TableStyleFormatType.BottomRightCell:
			return Convert.ToInt16(flags | 1);
		default:
			return flags;
		}
	}

	/// <summary>
	/// True only when every bit of option is set in options; an option of zero is always true.
	/// </summary>
	private static bool HasOption(TableStyleOptions options, TableStyleOptions option)
	{
		return (options & option) == option;
	}

	/// <summary>
	/// Writes the frame element with only non-default settings: overlap when true, a non-empty
	/// title, non-zero distances and offsets, anchors and position types when set, and a height
	/// rule other than the enum default. It also writes a column span other than 1 and a
	/// description that differs from a resource value. Numeric values are written as stored,
	/// without conversion here.
	/// </summary>
	private static void WriteFloatingTableProperties(XmlContentWriter writer, FloatingTableProperties floating)
	{
		writer.StartElement(ResourceStrings.GetString(-1865023430));
		if (floating.GetAllowOverlap() == true)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865018042), ResourceStrings.GetString(-1865220809));
		}
		if (!string.IsNullOrEmpty(floating.GetTitle()))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017933), floating.GetTitle());
		}
		if (floating.GetHorizontalOffset() != 0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017981), floating.GetHorizontalOffset());
		}
		if (floating.GetHorizontalAnchor().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017949), DocumentEnumMapper.FormatHorizontalPositionAnchor(floating.GetHorizontalAnchor().GetValueOrDefault()));
		}
		if (floating.GetHeightRule() != default(TableRowHeightRule))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017877), DocumentEnumMapper.FormatTableRowHeightRule(floating.GetHeightRule()));
		}
		if (floating.GetTopDistance() != 0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017905), floating.GetTopDistance());
		}
		if (floating.GetColumnSpan() != 1)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017891), floating.GetColumnSpan());
		}
		if (floating.GetVerticalAnchor().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017965), DocumentEnumMapper.FormatVerticalPositionAnchor(floating.GetVerticalAnchor().GetValueOrDefault()));
		}
		if (floating.GetBottomDistance() != 0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865018320), floating.GetBottomDistance());
		}
		if (floating.GetVerticalOffset() != 0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017975), floating.GetVerticalOffset());
		}
		if (floating.GetDescription() != ResourceStrings.GetString(-1865018250))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865018365), floating.GetDescription());
		}
		if (floating.GetLeftDistance() != 0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017857), floating.GetLeftDistance());
		}
		if (floating.GetHorizontalPosition().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865018335), DocumentEnumMapper.FormatHorizontalPositionType(floating.GetHorizontalPosition().Value));
		}
		if (floating.GetRightDistance() != 0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865017883), floating.GetRightDistance());
		}
		if (floating.GetVerticalPosition().HasValue)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865018350), DocumentEnumMapper.FormatVerticalPositionType(floating.GetVerticalPosition().Value));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Tries to express a floating text box as frame settings by filling the object from
	/// GetFrameProperties. It returns false without changes when the box has adjust values, set
	/// metadata, a non-floating layout or a non-zero internal margin. Twip conversions here
	/// truncate with an int cast instead of rounding, so 10.03 points gives 200.
	/// </summary>
	public static bool TryConvertToFrame(TextBox textBox)
	{
		FloatingTableProperties frame = textBox.GetFrameProperties();
		if ((textBox.AdjustValues != null && textBox.AdjustValues.Count > 0) || (textBox.HasMetadata() && !textBox.Metadata.IsUnset()) || !textBox.Layout.IsFloating || textBox.TextBoxFormat.InternalMargin != new GemBox.Document.Padding(0.0, 0.0))
		{
			return false;
		}
		FloatingLayout floatingLayout = (FloatingLayout)textBox.Layout;
		// A coordinate position is stored in twips through SetLeftDistance, with the position type
		// cleared. Any other type stores zero there and keeps the type.
		if (floatingLayout.HorizontalPosition.PositionType == HorizontalPositionType.Coordinate)
		{
			frame.SetLeftDistance((int)LengthUnitConverter.Convert(floatingLayout.HorizontalPosition.Value, LengthUnit.Point, LengthUnit.Twip));
			frame.SetHorizontalPosition(null);
		}
		else
		{
			frame.SetLeftDistance(0);
			frame.SetHorizontalPosition(floatingLayout.HorizontalPosition.PositionType);
		}
		// The anchor is updated only when it differs from the current one, counting an unset
		// anchor as Margin.
		if (frame.GetHorizontalAnchor().GetValueOrDefault(HorizontalPositionAnchor.Margin) != floatingLayout.HorizontalPosition.RelativeTo)
		{
			frame.SetHorizontalAnchor(floatingLayout.HorizontalPosition.RelativeTo);
		}
		// The vertical position follows the same pattern, but through SetRightDistance.
		if (floatingLayout.VerticalPosition.PositionType == VerticalPositionType.Coordinate)
		{
			frame.SetRightDistance((int)LengthUnitConverter.Convert(floatingLayout.VerticalPosition.Value, LengthUnit.Point, LengthUnit.Twip));
			frame.SetVerticalPosition(null);
		}
		else
		{
			frame.SetRightDistance(0);
			frame.SetVerticalPosition(floatingLayout.VerticalPosition.PositionType);
		}
		if (frame.GetVerticalAnchor().GetValueOrDefault(VerticalPositionAnchor.Margin) != floatingLayout.VerticalPosition.RelativeTo)
		{
			frame.SetVerticalAnchor(floatingLayout.VerticalPosition.RelativeTo);
		}
		// The width goes to SetVerticalOffset and the height to SetHorizontalOffset, as written
		// here; a NaN size becomes 0.
		frame.SetVerticalOffset(double.IsNaN(floatingLayout.Size.Width) ? 0 : (int)LengthUnitConverter.Convert(floatingLayout.Size.Width, LengthUnit.Point, LengthUnit.Twip));
		frame.SetHorizontalOffset(double.IsNaN(floatingLayout.Size.Height) ? 0 : (int)LengthUnitConverter.Convert(floatingLayout.Size.Height, LengthUnit.Point, LengthUnit.Twip));
		// An empty fill clears the frame color. A border is set only when the outline has positive
		// width and a non-empty fill, and it keeps the space of any existing frame border;
		// otherwise the border is cleared.
		frame.SetFillColor(textBox.Fill.IsEmpty ? ((Color?)null) : new Color?(textBox.Fill.GetColor()));
		frame.SetBorder((textBox.Outline.Width > 0.0 && !textBox.Outline.Fill.IsEmpty) ? new GemBox.Document.SingleBorder(BorderStyle.Single, textBox.Outline.Fill.GetColor(), textBox.Outline.Width, frame.GetBorder()?.Space ?? 0.0) : ((GemBox.Document.SingleBorder?)null));
		return true;
	}
}

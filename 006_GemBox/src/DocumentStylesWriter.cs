/*
 * Writes a GemBox.Document's fonts, styles, per-element formatting, page layouts and master pages
 * as markup through a MarkupWriter and a shared ExportContext. ExportDocument opens a root element
 * and then writes, in order, the font table, the styles block (defaults, named styles, pictures),
 * the automatic styles for header and footer content, and the master pages. WriteDocumentBody runs
 * the same automatic-style routine over the elements returned by GetChildElements(true). That
 * routine numbers the styles it generates per kind, with counters that restart at 1 and mostly
 * advance only when a writer reports that it wrote something. State flows through the context:
 * WriteNamedStyles fills the style-name maps, the body pass records split paragraphs and
 * placeholder paragraphs for empty sections, and the section-style and master-page writers record
 * names keyed by section or page setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Drawing;

internal static class DocumentStylesWriter
{
	/// <summary>
	/// Adds each non-null font name from the fonts object to the set; the HashSet drops repeats, so
	/// a font used by many runs or many slots is kept once.
	/// </summary>
	private static void AddFontNames(HashSet<string> fontNames, CharacterFonts fonts)
	{
		foreach (var fontName in GetFontNames(fonts))
			fontNames.Add(fontName);
	}

	/// <summary>
	/// Yields pairs of a style-family key and the action that writes that family's defaults;
	/// WriteDefaultStyles wraps each action in its own element, in this yield order. Because this
	/// is an iterator, no action runs until the caller enumerates it.
	/// </summary>
	private static IEnumerable<KeyValuePair<string, Action<MarkupWriter, ExportContext>>> GetDefaultStyleWriters()
	{
		yield return new KeyValuePair<string, Action<MarkupWriter, ExportContext>>(ResourceStrings.GetString(-1865410443), TableFormatWriter.EmitTableFormatDefaults);
		yield return new KeyValuePair<string, Action<MarkupWriter, ExportContext>>(ResourceStrings.GetString(-1864976985), TableFormatWriter.EmitTableWidthDefaults);
		yield return new KeyValuePair<string, Action<MarkupWriter, ExportContext>>(ResourceStrings.GetString(-1864977018), TableFormatWriter.EmitRowFormatDefaults);
		yield return new KeyValuePair<string, Action<MarkupWriter, ExportContext>>(ResourceStrings.GetString(-1864976901), TableFormatWriter.EmitCellFormatDefaults);

		// The last pair writes paragraph defaults taken from the document and then the default
		// style, both inside the same element.
		yield return new KeyValuePair<string, Action<MarkupWriter, ExportContext>>(ResourceStrings.GetString(-1865266258),
			(writer, context) =>
			{
				ParagraphWriter.WriteDefaultParagraphProperties(writer, context, context.GetDocument(), null, false, null, default(int?), null);
				StyleWriter.ApplyDefaultStyle(writer, context);
			});
	}

	/// <summary>
	/// Yields the ASCII, complex-script, high-ANSI and East Asian names in that order, skipping
	/// nulls; a fonts object with all four null yields nothing.
	/// </summary>
	private static IEnumerable<string> GetFontNames(CharacterFonts fonts)
	{
		string value;
		if ((value = fonts.FontNameAscii) != null)
			yield return value;
		if ((value = fonts.FontNameComplexScript) != null)
			yield return value;
		if ((value = fonts.FontNameHighAnsi) != null)
			yield return value;
		if ((value = fonts.FontNameEastAsian) != null)
			yield return value;
	}

	/// <summary>
	/// Returns true only when both elements implement IFormatSource&lt;TextStyle&gt; and their
	/// styles are Equal. A null other, or either side without the interface, gives false, so
	/// callers then treat the run as needing its own character style.
	/// </summary>
	private static bool HasSameStyle(Element element, Element other)
	{
		var source = element as IFormatSource<TextStyle>;
		if (source != null)
		{
			var otherSource = other as IFormatSource<TextStyle>;
			if (otherSource != null)
				return source.GetStyle().Equals(otherSource.GetStyle());
		}
		return false;
	}

	/// <summary>
	/// Writes one container element of generated styles for the given elements. isBody selects the
	/// body-only passes (continuous-section styles, the empty-document paragraph, placeholders for
	/// empty sections), while the non-body path also writes page layouts. prefix is put before
	/// every generated name so header and footer names stay apart from body names; the body passes
	/// null, which string concatenation treats as empty.
	/// </summary>
	private static void WriteAutomaticStyles(MarkupWriter writer, ExportContext context, IEnumerable<Element> elements, bool isBody, string prefix)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864975317));
		// List paragraphs whose list style fails HasAllOutlineLevels get their list definition
		// here; the first one that passes is written once in WriteNamedStyles instead.
		foreach (var listParagraph in elements.Where(element => element.ElementType == ElementType.Paragraph).Cast<Paragraph>())
		{
			if (listParagraph.ListFormat.IsList)
			{
				var listStyle = listParagraph.ListFormat.Style;
				if (!DocumentExtensions6.HasAllOutlineLevels(listStyle.ListLevelFormats))
					ListWriter.WriteListDefinition(writer, context, listStyle, prefix);
			}
		}
		var index = 1;
		if (isBody)
		{
			// Skip(1) leaves out the first section, so only later sections that start continuously
			// get a section style. index advances only when TryWriteSectionStyle writes, and it
			// writes nothing for a section the context already names.
			var continuousSections = context.GetDocument().Sections.Skip(1).Where(section => section.PageSetup.SectionStart == SectionStart.Continuous);
			foreach (var section in continuousSections)
			{
				if (TryWriteSectionStyle(writer, context, prefix + ResourceStrings.GetString(-1865222272) + index, section))
					index++;
			}
		}
		// In the branch below, paragraph styles and character styles draw from this single
		// counter, so their numbers interleave: a paragraph written as 1 and then a run written as
		// 2 means the next paragraph gets 3.
		index = 1;
		// A document with one section and no blocks still gets a paragraph style, built from the
		// context's EmptyParagraph; the per-section placeholders further down are not created in
		// that case.
		if (isBody && context.GetDocument().Sections.Count == 1 && context.GetDocument().Sections[0].Blocks.Count == 0)
			ParagraphWriter.TryWriteAutomaticParagraphStyle(writer, context, prefix + ResourceStrings.GetString(-1865222279) + index, context.EmptyParagraph, null);
		else
		{
			foreach (var paragraph in elements.Where(element => element.ElementType == ElementType.Paragraph).Cast<Paragraph>())
			{
				// Skip(1) means a column or page break in the first position does not by itself
				// cause a split; only breaks after the first inline do.
				if (!paragraph.Inlines.Skip(1).Where(inline => inline.ElementType == ElementType.SpecialCharacter).Cast<SpecialCharacter>().Any(character => character.CharacterType == SpecialCharacterType.ColumnBreak || character.CharacterType == SpecialCharacterType.PageBreak))
				{
					if (ParagraphWriter.TryWriteAutomaticParagraphStyle(writer, context, prefix + ResourceStrings.GetString(-1865222279) + index, paragraph, null))
						index++;
				}
				else
				{
					// Splits the paragraph into parts: the first part starts at the first inline,
					// and each column or page break starts a new part and becomes that part's
					// first inline. Example: [Run A, PageBreak, Run B] gives parts [A] and
					// [PageBreak, B].
					var parts = new List<Paragraph>();
					Paragraph part = null;
					var enumerator = paragraph.Inlines.GetEnumerator();
					while (enumerator.MoveNext())
					{
						var specialCharacter = enumerator.Current as SpecialCharacter;
						if (part == null || (specialCharacter != null && (specialCharacter.CharacterType == SpecialCharacterType.ColumnBreak || specialCharacter.CharacterType == SpecialCharacterType.PageBreak)))
						{
							if (part != null)
								parts.Add(part);
							// Each part is a Clone(false) of the paragraph that is filled with
							// clones of the inlines one by one, and it is given the original's
							// block collection as its parent collection, so it reports the same
							// container as the paragraph it came from.
							part = paragraph.Clone(false);
							((Element)part).ParentCollection = paragraph.GetBlockContainer().Blocks;
						}
						part.Inlines.Add(enumerator.Current.Clone(false));
					}
					if (part.Inlines.Any())
						parts.Add(part);
					// Stores the parts in the context, keyed by the original paragraph, where they
					// can be looked up after this pass.
					context.GetSplitParagraphs()[paragraph] = parts;
					// Only the first part is passed the original paragraph as the last argument;
					// each later part passes null.
					if (ParagraphWriter.TryWriteAutomaticParagraphStyle(writer, context, prefix + ResourceStrings.GetString(-1865222279) + index, parts[0], paragraph))
						index++;
					foreach (var nextPart in parts.Skip(1))
					{
						if (ParagraphWriter.TryWriteAutomaticParagraphStyle(writer, context, prefix + ResourceStrings.GetString(-1865222279) + index, nextPart, null))
							index++;
					}
				}
				// Runs directly in the paragraph get a character style only when their style
				// differs from both the paragraph's and the document's; the paragraph's format is
				// passed along with the run's.
				foreach (var run in paragraph.Inlines.Where(inline => inline.ElementType == ElementType.Run).Cast<Run>())
				{
					if (!HasSameStyle(run, paragraph) && !HasSameStyle(run, context.GetDocument()))
					{
						if (StyleWriter.ApplyCharacterFormat(writer, context, prefix + ResourceStrings.GetString(-1865222163) + index, run.CharacterFormat, paragraph.ParagraphFormat, false))
							index++;
					}
				}

				// Runs in paragraphs that sit directly in a text box of this paragraph get the
				// same check, made against their own text-box paragraph and using its format.
				foreach (var textBox in paragraph.Inlines.Where(inline => inline.ElementType == ElementType.TextBox))
				{
					foreach (var textBoxParagraph in ((TextBox)textBox).Blocks.Where(block => block.ElementType == ElementType.Paragraph).Cast<Paragraph>())
					{
						foreach (var textBoxRun in textBoxParagraph.Inlines.Where(inline => inline.ElementType == ElementType.Run).Cast<Run>())
						{
							if (!HasSameStyle(textBoxRun, textBoxParagraph) && !HasSameStyle(textBoxRun, context.GetDocument()))
							{
								if (StyleWriter.ApplyCharacterFormat(writer, context, prefix + ResourceStrings.GetString(-1865222163) + index, textBoxRun.CharacterFormat, textBoxParagraph.ParagraphFormat, false))
									index++;
							}
						}
					}
				}

				// Runs in field results are compared with the field rather than the paragraph, but
				// they use the outer paragraph's format.
				foreach (var field in paragraph.Inlines.Where(inline => inline.ElementType == ElementType.Field).Cast<Field>())
				{
					foreach (var resultRun in ElementTraversal.GetInlines(field.ResultElements).Where(inline => inline.ElementType == ElementType.Run).Cast<Run>())
					{
						if (!HasSameStyle(resultRun, field) && !HasSameStyle(resultRun, context.GetDocument()))
						{
							if (StyleWriter.ApplyCharacterFormat(writer, context, prefix + ResourceStrings.GetString(-1865222163) + index, resultRun.CharacterFormat, paragraph.ParagraphFormat, false))
								index++;
						}
					}
				}
			}
			// Runs in the element list whose parent is not a paragraph are styled only if their
			// character-format store is not the same object as the document default's store and
			// their style differs from the grandparent's and the document's. No paragraph format
			// is passed for them.
			foreach (var run in elements.Where(element => element.ElementType == ElementType.Run).Cast<Run>())
			{
				if (run.Parent.ElementType != ElementType.Paragraph && !ReferenceEquals(run.CharacterFormat.GetStore(), context.GetDocument().DefaultCharacterFormat.GetStore()))
				{
					if (!HasSameStyle(run, run.Parent?.Parent) && !HasSameStyle(run, context.GetDocument()))
					{
						if (StyleWriter.ApplyCharacterFormat(writer, context, prefix + ResourceStrings.GetString(-1865222163) + index, run.CharacterFormat, null, false))
							index++;
					}
				}
			}
			if (isBody)
			{
				// Each section with no blocks gets a placeholder paragraph stored by section
				// index. When the section does not start continuously, the placeholder gets
				// PageBreakBefore so that the section still begins on a new page.
				for (var sectionIndex = 0; sectionIndex < context.GetDocument().Sections.Count; sectionIndex++)
				{
					var section = context.GetDocument().Sections[sectionIndex];
					if (section.Blocks.Count == 0)
					{
						var emptyParagraph = new Paragraph(context.GetDocument());
						((Element)emptyParagraph).ParentCollection = section.Blocks;
						if (section.PageSetup.SectionStart != SectionStart.Continuous)
							emptyParagraph.ParagraphFormat.PageBreakBefore = true;
						context.GetEmptySectionParagraphs()[sectionIndex] = emptyParagraph;
						if (ParagraphWriter.TryWriteAutomaticParagraphStyle(writer, context, prefix + ResourceStrings.GetString(-1865222279) + index, emptyParagraph, null))
							index++;
					}
				}
			}
		}
		// Table styles restart numbering at 1; every kind below keeps its own sequence under its
		// own name string.
		index = 1;
		foreach (var table in elements.Where(element => element.ElementType == ElementType.Table).Cast<GemBox.Document.Tables.Table>())
		{
			if (TableFormatWriter.TryEmitTableFormat(writer, context, prefix + ResourceStrings.GetString(-1864980089) + index, table))
				index++;
		}
		index = 1;
		foreach (var row in elements.Where(element => element.ElementType == ElementType.TableRow).Cast<GemBox.Document.Tables.TableRow>())
		{
			if (TableFormatWriter.TryEmitRowFormat(writer, context, prefix + ResourceStrings.GetString(-1864980085) + index, row.RowFormat))
				index++;
		}
		index = 1;
		// For every column index below GetColumnCount, the width comes from the Columns collection
		// when it has that many entries, and otherwise from the first cell whose column index
		// matches. At least one cell must report that index, because First throws when none does.
		foreach (var table in elements.Where(element => element.ElementType == ElementType.Table).Cast<GemBox.Document.Tables.Table>())
		{
			for (var column = 0; column < table.GetColumnCount(); column++)
			{
				if (table.Columns.Count <= column)
				{
					var cell = table.Rows.SelectMany(row => row.Cells).First(tableCell => tableCell.GetColumnIndex() == column);
					if (TableFormatWriter.TryEmitCellWidth(writer, context, prefix + ResourceStrings.GetString(-1864979972) + index, cell))
						index++;
				}
				else
				{
					if (TableFormatWriter.TryEmitColumnWidth(writer, context, prefix + ResourceStrings.GetString(-1864979972) + index, table.Columns[column], table))
						index++;
				}
			}
		}
		index = 1;
		foreach (var cell in elements.Where(element => element.ElementType == ElementType.TableCell).Cast<GemBox.Document.Tables.TableCell>())
		{
			// cell.Parent.Parent is the cell's table (cell to row to table); its TableFormat and
			// the borders computed for the cell are passed with the cell format.
			if (TableFormatWriter.TryEmitCellFormat(writer, context, prefix + ResourceStrings.GetString(-1864979990) + index, cell.CellFormat, cell.Parent.Parent.TableFormat, DocumentConverters.GetCellBorders(cell)))
				index++;
		}
		index = 1;
		// Groups and shapes advance their counter on every element, whether or not the Try call
		// writes, so an element that is skipped leaves a gap in the numbering.
		foreach (var group in elements.Where(element => element.ElementType == ElementType.Group).Cast<Group>())
		{
			DrawingElementWriter.TryAddGroup(writer, context, prefix + ResourceStrings.GetString(-1865223092) + index++, group);
		}
		index = 1;
		// Pictures, shapes and text boxes are all cast to Shape and share one sequence of names.
		foreach (var shape in elements.Where(element => element.ElementType == ElementType.Picture || element.ElementType == ElementType.Shape || element.ElementType == ElementType.TextBox).Cast<Shape>())
		{
			DrawingElementWriter.TryAddShape(writer, context, prefix + ResourceStrings.GetString(-1865297386) + index++, shape);
		}
		index = 1;
		foreach (var field in elements.Where(element => element.ElementType == ElementType.Field).Cast<Field>())
		{
			if (FieldWriter.TryWriteField(writer, context, prefix + ResourceStrings.GetString(-1865222337) + index, field))
				index++;
		}
		// Only the header and footer pass writes page layouts: one for the first section and one
		// for each later section that does not start continuously. Example: sections [new page,
		// continuous, new page] give layouts 1 and 2. WriteMasterStyles applies the same rule and
		// numbering, so master page i points to page layout i.
		if (!isBody)
		{
			index = 1;
			foreach (var section in context.GetDocument().Sections)
			{
				if (index == 1 || section.PageSetup.SectionStart != SectionStart.Continuous)
					WritePageLayout(writer, context, ResourceStrings.GetString(-1864980006) + index++, section);
			}
		}
		writer.WriteEndElement();
	}

	private static void WriteAutomaticStyles(MarkupWriter writer, ExportContext context, IList<Section> sections)
	{
		// Collects the elements of every header and footer of the given sections through
		// EnumerateElements, which is given the true flag.
		var elements = sections.SelectMany(section => section.HeadersFooters.SelectMany(headerFooter => ElementTraversal.EnumerateElements(headerFooter, true, (IList<ElementType>)null)));
		WriteAutomaticStyles(writer, context, elements, false, ResourceStrings.GetString(-1865222804));
	}

	private static void WriteDefaultStyles(MarkupWriter writer, ExportContext context)
	{
		// Each default writer runs inside its own element, whose family attribute is the pair's
		// key.
		foreach (var styleWriter in GetDefaultStyleWriters())
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1864979908)).
				WriteAttribute(ResourceStrings.GetString(-1864977047), styleWriter.Key);
			styleWriter.Value(writer, context);
			writer.WriteEndElement();
		}
	}
	/// <summary>
	/// A null genericFamily or pitch falls back to a resource default, while a null charset is
	/// written as it is; WriteFontTable passes null for all three.
	/// </summary>
	private static void WriteFontFace(MarkupWriter writer, string name, string fontFamily, string genericFamily, string pitch, string charset)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864980124)).
			WriteAttribute(ResourceStrings.GetString(-1864974593), name).
			WriteAttribute(ResourceStrings.GetString(-1864976654), fontFamily).
			WriteAttribute(ResourceStrings.GetString(-1864976660), genericFamily ?? ResourceStrings.GetString(-1864980031)).
			WriteAttribute(ResourceStrings.GetString(-1864976692), pitch ?? ResourceStrings.GetString(-1865399176)).
			WriteAttribute(ResourceStrings.GetString(-1864980427), charset);

		writer.WriteEndElement();
	}
	/// <summary>
	/// The margin attribute is the margin minus the border's space, minus three times the inner
	/// line width when one is set or else the border width. No border leaves the margin as it is.
	/// Example: margin 72, space 4, width 2 gives 66 pt; with an inner width of 1.5 it gives 72 - 4
	/// - 4.5 = 63.5 pt.
	/// </summary>
	private static void WritePageMargin(MarkupWriter writer, SingleBorder? border, double margin, string marginAttribute, string lineWidthAttribute)
	{
		var spacing = margin - (border?.Space ?? 0);
		double? lineWidths = border?.InnerLineWidth != null ? 3 * border?.InnerLineWidth : null;
		var width = spacing - (lineWidths ?? border?.Width ?? 0);
		writer.WriteAttribute(marginAttribute, DocumentConverters.FormatInches(width, LengthUnit.Point));

		// With an inner line width, a second attribute repeats that formatted width three times,
		// joined by a resource separator.
		if (border?.InnerLineWidth != null)
		{
			var lineWidth = DocumentConverters.FormatInches((double)border?.InnerLineWidth, LengthUnit.Point);
			writer.WriteAttribute(lineWidthAttribute, $"{lineWidth}{ResourceStrings.GetString(-1865220374)}{lineWidth}{ResourceStrings.GetString(-1865220374)}{lineWidth}");
		}
	}

	/// <summary>
	/// Records the master-page name under the section's PageSetup before writing, then writes every
	/// header and footer of the section inside the master-page element.
	/// </summary>
	private static void WriteMasterPage(MarkupWriter writer, ExportContext context, string name, string pageLayoutName, Section section)
	{
		context.GetMasterPageNames()[section.PageSetup] = name;

		writer.WriteStartElement(ResourceStrings.GetString(-1864980212)).
			WriteAttribute(ResourceStrings.GetString(-1864974593), name).
			WriteAttribute(ResourceStrings.GetString(-1864979807), pageLayoutName);

		foreach (var headerFooter in section.HeadersFooters)
			HeaderFooterWriter.WriteHeaderFooter(writer, context, headerFooter);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Uses the same section rule and counter as the page layouts, so master page 1 names page
	/// layout 1, and so on; the counter advances only when a page is written.
	/// </summary>
	private static void WriteMasterStyles(MarkupWriter writer, ExportContext context)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864980062));
		var index = 1;
		foreach (var section in context.GetDocument().Sections)
		{
			if (index == 1 || section.PageSetup.SectionStart != SectionStart.Continuous)
				WriteMasterPage(writer, context, ResourceStrings.GetString(-1864980446) + index, ResourceStrings.GetString(-1864980006) + index++, section);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Defaults come before named styles, and named pictures are written last in the same block.
	/// </summary>
	private static void WriteStyles(MarkupWriter writer, ExportContext context)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864980042));
		WriteDefaultStyles(writer, context);
		WriteNamedStyles(writer, context);
		DrawingXmlExporter.WriteNamedPictures(writer, context);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes the page-layout properties first, then the header margin and footer margin from the
	/// same PageMargins.
	/// </summary>
	private static void WritePageLayout(MarkupWriter writer, ExportContext context, string name, Section section)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864980130)).
			WriteAttribute(ResourceStrings.GetString(-1864974593), name);
		WritePageLayoutProperties(writer, context, section.PageSetup);
		DocumentMarginWriter.WriteHeaderMargin(writer, context, section.PageSetup.PageMargins);
		DocumentMarginWriter.WriteFooterMargin(writer, context, section.PageSetup.PageMargins);
		writer.WriteEndElement();
	}
	private static void WritePageLayoutProperties(MarkupWriter writer, ExportContext context, PageSetup pageSetup)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864979612)).
			WriteAttribute(ResourceStrings.GetString(-1864979690), DocumentConverters.FormatInches(pageSetup.PageWidth, LengthUnit.Point)).
			WriteAttribute(ResourceStrings.GetString(-1864979653), DocumentConverters.FormatInches(pageSetup.PageHeight, LengthUnit.Point)).
			WriteAttribute(ResourceStrings.GetString(-1864975711), DocumentConverters.FormatColor(pageSetup.PageColor)).
			WriteAttribute(ResourceStrings.GetString(-1864979710), DocumentConverters.FormatOrientation(pageSetup.Orientation)).
			WriteAttribute(ResourceStrings.GetString(-1864977224), DocumentConverters.FormatNumberStyle(pageSetup.PageNumberStyle)).
			WriteAttribute(ResourceStrings.GetString(-1864974424), pageSetup.RightToLeft ? ResourceStrings.GetString(-1864960845) : ResourceStrings.GetString(-1864960945));

		var borders = pageSetup.PageBorders;
		var margins = pageSetup.PageMargins;
		// When the footer distance is exactly 36, the bottom margin is used; otherwise the footer
		// distance is. Top works the same way with the header distance. Example: Footer 36 and
		// Bottom 72 give 72, while Footer 30 gives 30.
		var bottom = margins.Footer == 36 ? margins.Bottom : margins.Footer;
		var top = margins.Header == 36 ? margins.Top : margins.Header;
		// Each side passes its own border, which is null when PageBorders is null, so that side
		// then gets its plain margin and no line-width attribute.
		WritePageMargin(writer, borders?.GetBorder(SingleBorderType.Bottom), bottom, ResourceStrings.GetString(-1864975655), ResourceStrings.GetString(-1864976154));
		WritePageMargin(writer, borders?.GetBorder(SingleBorderType.Left), margins.Left, ResourceStrings.GetString(-1864976015), ResourceStrings.GetString(-1864976191));
		WritePageMargin(writer, borders?.GetBorder(SingleBorderType.Right), margins.Right, ResourceStrings.GetString(-1864975994), ResourceStrings.GetString(-1864974546));
		WritePageMargin(writer, borders?.GetBorder(SingleBorderType.Top), top, ResourceStrings.GetString(-1864975930), ResourceStrings.GetString(-1864974582));
		ParagraphWriter.WriteBorders(writer, context, (MultipleBorders)borders);
		ParagraphWriter.WriteBorderSpaces(writer, context, (MultipleBorders)borders);
		WriteColumns(writer, pageSetup.TextColumns);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes fixed resource values for two margin attributes and the direction, then the section's
	/// own text columns.
	/// </summary>
	private static void WriteSectionProperties(MarkupWriter writer, Section section)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864977144)).
			WriteAttribute(ResourceStrings.GetString(-1864976015), ResourceStrings.GetString(-1864980439)).
			WriteAttribute(ResourceStrings.GetString(-1864975994), ResourceStrings.GetString(-1864980439)).
			WriteAttribute(ResourceStrings.GetString(-1864974424), ResourceStrings.GetString(-1864960945));
		WriteColumns(writer, section.PageSetup.TextColumns);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Gives each style a unique name: when the name is taken, suffixes 0, 1, 2 and so on are
	/// tried. Example: with "Heading" and "Heading0" already used, the style becomes "Heading1".
	/// The display name is RemoveMarkers applied to that unique name, and both maps are keyed by
	/// the original style name.
	/// </summary>
	private static void WriteNamedStyles(MarkupWriter writer, ExportContext context)
	{
		foreach (var style in context.GetDocument().Styles.OfType<Style>())
		{
			var uniqueName = style.Name;
			var suffix = 0;
			while (context.GetUsedStyleNames().Contains(uniqueName))
				uniqueName = style.Name + suffix++.ToString();
			var displayName = DocumentExtensions6.RemoveMarkers(uniqueName);
			context.GetUsedStyleNames().Add(uniqueName);
			context.GetStyleDisplayNames()[style.Name] = displayName;
			context.GetStyleNames()[style.Name] = uniqueName;
		}

		// The line-numbering element is written only when every section has a restart setting
		// other than None. It uses the first section's settings, and the restart attribute is true
		// for anything except Continuous.
		if (context.GetDocument().Sections.All(section => section.PageSetup.LineNumberRestartSetting != LineNumberRestartSetting.None))
		{
			var pageSetup = context.GetDocument().Sections[0].PageSetup;
			writer.WriteStartElement(ResourceStrings.GetString(-1864979865)).
				WriteAttribute(ResourceStrings.GetString(-1864976918), pageSetup.LineNumberCountBy).
				WriteAttribute(ResourceStrings.GetString(-1864976955), DocumentConverters.FormatInches(pageSetup.LineNumberDistanceFromText, LengthUnit.Point)).
				WriteAttribute(ResourceStrings.GetString(-1864977357), pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.Continuous).
				WriteEndElement();
		}

		foreach (var paragraphStyle in context.GetDocument().Styles.OfType<ParagraphStyle>())
		{
			ParagraphWriter.WriteParagraphStyle(writer, context, paragraphStyle);
		}

		foreach (var characterStyle in context.GetDocument().Styles.OfType<CharacterStyle>())
		{
			StyleWriter.ApplyCharacterStyle(writer, context, characterStyle);
		}

		foreach (var tableStyle in context.GetDocument().Styles.OfType<GemBox.Document.Tables.TableStyle>())
		{
			TableFormatWriter.EmitTableStyle(writer, context, tableStyle);
		}

		foreach (var listStyle in context.GetDocument().Styles.OfType<ListStyle>())
		{
			ListWriter.WriteListDefinition(writer, context, listStyle, null);
		}

		// Writes at most one more list definition, for the first list paragraph whose levels pass
		// HasAllOutlineLevels; break stops the search there. The paragraphs that fail this check
		// are handled in the automatic-style pass.
		foreach (var paragraph in context.GetDocument().GetChildElements(true, ElementType.Paragraph).Cast<Paragraph>())
		{
			if (paragraph.ListFormat.IsList)
			{
				var listStyle = paragraph.ListFormat.Style;
				if (DocumentExtensions6.HasAllOutlineLevels(listStyle.ListLevelFormats))
				{
					ListWriter.WriteListDefinition(writer, context, listStyle, null);
					break;
				}
			}
		}

		// Closes the named styles with one fixed style element built only from resource values.
		writer.WriteStartElement(ResourceStrings.GetString(-1864979950)).
			WriteAttribute(ResourceStrings.GetString(-1864977047), ResourceStrings.GetString(-1864977004)).
			WriteAttribute(ResourceStrings.GetString(-1864974593), ResourceStrings.GetString(-1864980449)).
			WriteEndElement();
	}
	/// <summary>
	/// Writes a section style at most once per section, storing the encoded name in the context
	/// under the section. It returns false for a section that is already stored, so the caller does
	/// not advance its counter.
	/// </summary>
	private static bool TryWriteSectionStyle(MarkupWriter writer, ExportContext context, string name, Section section)
	{
		if (context.GetSectionStyleNames().ContainsKey(section))
			return false;
		context.GetSectionStyleNames()[section] = context.EncodeStyleName(name);
		WriteElementWithActions(writer, context, name, null, ResourceStrings.GetString(-1865263874), () => WriteSectionProperties(writer, section), null);
		return true;
	}

	/// <summary>
	/// Writes the column count, and writes the spacing only when the columns are evenly spaced.
	/// </summary>
	private static void WriteColumns(MarkupWriter writer, TextColumnCollection columns)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864977124)).
			WriteAttribute(ResourceStrings.GetString(-1864977195), columns.Count);
		if (columns.EvenlySpaced)
			writer.WriteAttribute(ResourceStrings.GetString(-1864977201), DocumentConverters.FormatInches(columns.SpaceAfter, LengthUnit.Point));

		writer.WriteEndElement();
	}

	/// <summary>
	/// Body pass over the elements returned by GetChildElements(true), with a null prefix and the
	/// body-only steps switched on.
	/// </summary>
	public static void WriteDocumentBody(MarkupWriter writer, ExportContext context)
	{
		WriteAutomaticStyles(writer, context, context.GetDocument().GetChildElements(true), true, null);
	}

	/// <summary>
	/// Opens the root element with a fixed list of attribute pairs from resources, writes its four
	/// blocks in order, and closes it.
	/// </summary>
	public static void ExportDocument(MarkupWriter writer, ExportContext context)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864972600)).
			WriteAttribute(ResourceStrings.GetString(-1864975296), ResourceStrings.GetString(-1864975169)).
			WriteAttribute(ResourceStrings.GetString(-1864975115), ResourceStrings.GetString(-1864975133)).
			WriteAttribute(ResourceStrings.GetString(-1864977603), ResourceStrings.GetString(-1864977622)).
			WriteAttribute(ResourceStrings.GetString(-1864977565), ResourceStrings.GetString(-1864977580)).
			WriteAttribute(ResourceStrings.GetString(-1864977493), ResourceStrings.GetString(-1865215965)).
			WriteAttribute(ResourceStrings.GetString(-1864977508), ResourceStrings.GetString(-1864977525)).
			WriteAttribute(ResourceStrings.GetString(-1864977466), ResourceStrings.GetString(-1864977867)).
			WriteAttribute(ResourceStrings.GetString(-1864977907), ResourceStrings.GetString(-1864977794)).
			WriteAttribute(ResourceStrings.GetString(-1864977732), ResourceStrings.GetString(-1864977749)).
			WriteAttribute(ResourceStrings.GetString(-1864977690), ResourceStrings.GetString(-1864977708)).
			WriteAttribute(ResourceStrings.GetString(-1864978118), ResourceStrings.GetString(-1864978135)).
			WriteAttribute(ResourceStrings.GetString(-1864978064), ResourceStrings.GetString(-1864978065)).
			WriteAttribute(ResourceStrings.GetString(-1864977990), ResourceStrings.GetString(-1864978025)).
			WriteAttribute(ResourceStrings.GetString(-1864977939), ResourceStrings.GetString(-1864977958)).
			WriteAttribute(ResourceStrings.GetString(-1864978413), ResourceStrings.GetString(-1864978422)).
			WriteAttribute(ResourceStrings.GetString(-1864978355), ResourceStrings.GetString(-1864978246)).
			WriteAttribute(ResourceStrings.GetString(-1864978189), ResourceStrings.GetString(-1864978206)).
			WriteAttribute(ResourceStrings.GetString(-1864976606), ResourceStrings.GetString(-1864976624)).
			WriteAttribute(ResourceStrings.GetString(-1864976534), ResourceStrings.GetString(-1864976550)).
			WriteAttribute(ResourceStrings.GetString(-1864976485), ResourceStrings.GetString(-1864976503)).
			WriteAttribute(ResourceStrings.GetString(-1864976445), ResourceStrings.GetString(-1864976846)).
			WriteAttribute(ResourceStrings.GetString(-1864976883), ResourceStrings.GetString(-1864976774)).
			WriteAttribute(ResourceStrings.GetString(-1864976826), ResourceStrings.GetString(-1864976716)).
			WriteAttribute(ResourceStrings.GetString(-1865294039), ResourceStrings.GetString(-1865291894)).
			WriteAttribute(ResourceStrings.GetString(-1864976751), ResourceStrings.GetString(-1864976756));

		WriteFontTable(writer, context);
		WriteStyles(writer, context);
		// Picks the sections whose headers and footers are scanned. The first section is always
		// picked; a later one is added when it does not start continuously, or when it and the
		// section before it each have at most one text column. Example: a continuous two-column
		// section after a one-column section is left out.
		var sections = new List<Section> { context.GetDocument().Sections.First() };
		for (var sectionIndex = 1; sectionIndex < context.GetDocument().Sections.Count; sectionIndex++)
		{
			var pageSetup = context.GetDocument().Sections[sectionIndex].PageSetup;
			var previousPageSetup = context.GetDocument().Sections[sectionIndex - 1].PageSetup;

			if (pageSetup.SectionStart != SectionStart.Continuous || (pageSetup.TextColumns.Count <= 1 && previousPageSetup.TextColumns.Count <= 1))
				sections.Add(context.GetDocument().Sections[sectionIndex]);
		}

		WriteAutomaticStyles(writer, context, sections);
		WriteMasterStyles(writer, context);

		writer.WriteEndElement();
	}
	/// <summary>
	/// Gathers font names from paragraph marks, from the current list level and every level of the
	/// list style of list paragraphs, and from runs. Each distinct name is written once, as both
	/// its name and its family. HashSet enumeration order is not defined, so the order of the font
	/// faces does not follow document order.
	/// </summary>
	public static void WriteFontTable(MarkupWriter writer, ExportContext context)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864974904));
		var fontNames = new HashSet<string>();
		foreach (var element in context.GetDocument().GetChildElements(true, ElementType.Run, ElementType.Paragraph))
		{
			switch (element.ElementType)
			{
				case ElementType.Paragraph:
					{
						var paragraph = (Paragraph)element;
						AddFontNames(fontNames, paragraph.CharacterFormatForParagraphMark.Fonts);
						if (paragraph.ListFormat.IsList)
						{
							AddFontNames(fontNames, paragraph.ListFormat.ListLevelFormat.CharacterFormat.Fonts);
							foreach (var levelFormat in paragraph.ListFormat.Style.ListLevelFormats)
								AddFontNames(fontNames, levelFormat.CharacterFormat.Fonts);
						}
						break;
					}
				case ElementType.Run:
					{
						var run = (Run)element;
						AddFontNames(fontNames, run.CharacterFormat.Fonts);
						break;
					}
			}
		}

		foreach (var fontName in fontNames)
			WriteFontFace(writer, fontName, fontName, null, null, null);

		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes a style element with the encoded name, the display name, the encoded parent name and
	/// the family. It then runs the optional writeBeforeContent followed by writeContent, which
	/// must not be null, before closing the element.
	/// </summary>
	public static void WriteElementWithActions(MarkupWriter writer, ExportContext context, string name, string parentName, string family, Action writeContent, Action writeBeforeContent)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864979950));
		writer.WriteAttribute(ResourceStrings.GetString(-1864974593), context.EncodeStyleName(name)).
			WriteAttribute(ResourceStrings.GetString(-1864979553), context.GetStyleDisplayName(name)).
			WriteAttribute(ResourceStrings.GetString(-1864979466), context.EncodeStyleName(parentName)).
			WriteAttribute(ResourceStrings.GetString(-1864977047), family);

		writeBeforeContent?.Invoke();
		writeContent();

		writer.WriteEndElement();
	}
}

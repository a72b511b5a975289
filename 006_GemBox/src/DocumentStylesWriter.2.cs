/*
 * Writes the style parts of a document export through a MarkupWriter, using paired aegi and aegg
 * calls to bracket each element. The parts are a font table built from runs and paragraphs,
 * default and named styles, automatic styles for each element, page layouts and master pages.
 * ExportDocument runs WriteAutomaticStyles over every element in the document. ExportStyles writes
 * the font table, the styles, the automatic styles of the kept sections' headers and footers, then
 * the master styles, all inside one outer element. Generated names are a prefix, a kind string and
 * a counter that rises only when the called writer returns true. The ExportContext carries maps
 * from sections, paragraphs, page setups and style names to generated names or split parts, which
 * later writers read.
 */
using System.Linq;

internal static partial class DocumentStylesWriter
{
    /// <summary>
    /// Adds each non-null font name from fonts to the set. The HashSet drops repeats, so a font
    /// used by many runs or paragraphs reaches WriteFontTable once.
    /// </summary>
    private static void AddFontNames(global::System.Collections.Generic.HashSet<string> fontNames, global::GemBox.Document.CharacterFonts fonts)
    {
        foreach (global::System.String fontName in DocumentStylesWriter.GetFontNames(fonts))
        {
            fontNames.Add(fontName);
        }
    }
    /// <summary>
    /// Yields five pairs, each a key and a callback that writes one default style.
    /// WriteDefaultStyles puts each callback's output in its own element, with the key as an
    /// attribute, in the order yielded here. The first four callbacks come from TableWriter and the
    /// last is ElementPredicateCache.ApplyDocumentSettings.
    /// </summary>
    private static global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>>> GetDefaultStyleWriters()
    {
        yield return new global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>>(StringTable.bmyr(1684758256), new global::System.Action<global::MarkupWriter, global::ExportContext>(global::TableWriter.bbzd));
        yield return new global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>>(StringTable.bmyr(1684927463), new global::System.Action<global::MarkupWriter, global::ExportContext>(global::TableWriter.bbzh));
        yield return new global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>>(StringTable.bmyr(1684927428), new global::System.Action<global::MarkupWriter, global::ExportContext>(global::TableWriter.bbzf));
        yield return new global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>>(StringTable.bmyr(1684927267), new global::System.Action<global::MarkupWriter, global::ExportContext>(global::TableWriter.bbzj));
        yield return new global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>>(StringTable.bmyr(1684606251), new global::System.Action<global::MarkupWriter, global::ExportContext>(DocumentStylesWriter.ElementPredicateCache.Instance.ApplyDocumentSettings));
    }
    /// <summary>
    /// Lazily yields the ASCII, complex-script, high-ANSI and East Asian font names, in that fixed
    /// order, skipping nulls only. If several of the four hold the same name it is yielded each
    /// time, and the caller's set removes the repeats.
    /// </summary>
    private static global::System.Collections.Generic.IEnumerable<global::System.String> GetFontNames(global::GemBox.Document.CharacterFonts fonts)
    {
        global::System.String fontName;
        if ((fontName = fonts.FontNameAscii) != null)
        {
            yield return fontName;
        }
        if ((fontName = fonts.FontNameComplexScript) != null)
        {
            yield return fontName;
        }
        if ((fontName = fonts.FontNameHighAnsi) != null)
        {
            yield return fontName;
        }
        if ((fontName = fonts.FontNameEastAsian) != null)
        {
            yield return fontName;
        }
    }
    /// <summary>
    /// Returns true only when both elements are ElementHolder&lt;CharacterFormatView&gt; and the
    /// values from __nbed379f693d6aa1f6657b2b9 are Equal. A null or any other element type fails
    /// the pattern and gives false, so callers treat that run as different and may write a style
    /// for it.
    /// </summary>
    private static global::System.Boolean HaveSameCharacterFormat(global::GemBox.Document.Element first, global::GemBox.Document.Element second)
    {
        if (first is global::ElementHolder<global::CharacterFormatView> firstHolder && second is global::ElementHolder<global::CharacterFormatView> secondHolder)
        {
            return firstHolder.__nbed379f693d6aa1f6657b2b9().Equals(secondHolder.__nbed379f693d6aa1f6657b2b9());
        }
        return false;
    }
    /// <summary>
    /// Writes one container of automatic styles for the given elements. Each kind of style has its
    /// own counter starting at 1, and it rises only when the writer returns true. For example, if
    /// the writer for the first table returns false and the second returns true, the second table's
    /// style still gets number 1. Paragraph styles and character styles share one counter, so with
    /// prefix P a paragraph style ending in 1 can be followed by a run style ending in 2. With
    /// isMainDocument false, page layouts are also written.
    /// </summary>
    private static void WriteAutomaticStyles(global::MarkupWriter writer, global::ExportContext context, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element> elements, global::System.Boolean isMainDocument, global::System.String namePrefix)
    {
        // Opens the container that the aegg at the end of the method closes. There is no early
        // return, so every path reaches that close.
        writer.aegi(StringTable.bmyr(1684929363));
        // List styles come first. A list style whose level formats fail the bkue check is written
        // here with namePrefix. A list style that passes the check is left to WriteNamedStyles.
        foreach (global::GemBox.Document.Paragraph listParagraph in elements.Where(on => on.ElementType == global::GemBox.Document.ElementType.Paragraph))
        {
            if (listParagraph.ListFormat.IsList)
            {
                global::GemBox.Document.ListStyle listStyle = listParagraph.ListFormat.Style;
                if (!global::ListLevelUtility.bkue(listStyle.ListLevelFormats))
                {
                    global::ListStyleWriter.bwqb(writer, context, listStyle, namePrefix);
                }
            }
        }
        int index;
        // Continuous-section styles are numbered from 1 over the sections after the first.
        // WriteContinuousSectionStyle returns false for a section already in yqx, so a repeated
        // section does not use up a number.
        if (isMainDocument)
        {
            index = 1;
            foreach (global::GemBox.Document.Section section in context.ypv().Sections.Skip(1))
            {
                if (section.PageSetup.SectionStart == global::GemBox.Document.SectionStart.Continuous)
                {
                    if (DocumentStylesWriter.WriteContinuousSectionStyle(writer, context, $"{namePrefix}{StringTable.bmyr(1684648197)}{index}", section))
                    {
                        index++;
                    }
                }
            }
        }
        // This counter is shared by paragraph, split-part, run, text-box run, field-result run,
        // loose run and placeholder styles up to the table section.
        index = 1;
        // A main document whose only section has no blocks gets one paragraph style built from
        // context.cxkr. The whole else branch is then skipped, so no run styles and no section
        // placeholders are written.
        if (isMainDocument && context.ypv().Sections.Count == 1 && context.ypv().Sections[0].Blocks.Count == 0)
        {
            if (global::ParagraphWriter.baxx(writer, context, $"{namePrefix}{StringTable.bmyr(1684648444)}{index}", context.cxkr, null))
            {
                index++;
            }
        }
        else
        {
            // The explicit Paragraph cast in the foreach depends on the filter passing only
            // elements whose ElementType is Paragraph.
            foreach (global::GemBox.Document.Paragraph paragraph in elements.Where(DocumentStylesWriter.ElementPredicateCache.ParagraphElementFilter ?? (DocumentStylesWriter.ElementPredicateCache.ParagraphElementFilter = new global::System.Func<global::GemBox.Document.Element, global::System.Boolean>(DocumentStylesWriter.ElementPredicateCache.Instance.IsParagraphElement))))
            {
                // Looks for a page or column break among the inlines after the first one. A break
                // in first position does not split the paragraph. With no later break, the
                // paragraph gets one style.
                if (!paragraph.Inlines.Skip(1).Where(DocumentStylesWriter.ElementPredicateCache.SpecialCharacterInlineFilter ?? (DocumentStylesWriter.ElementPredicateCache.SpecialCharacterInlineFilter = (global::System.Func<global::GemBox.Document.Inline, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsSpecialCharacterInline)).Cast<global::GemBox.Document.SpecialCharacter>().Where(DocumentStylesWriter.ElementPredicateCache.PageOrColumnBreakFilter ?? (DocumentStylesWriter.ElementPredicateCache.PageOrColumnBreakFilter = (global::System.Func<global::GemBox.Document.SpecialCharacter, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsPageOrColumnBreak)).Any())
                {
                    if (global::ParagraphWriter.baxx(writer, context, $"{namePrefix}{StringTable.bmyr(1684648444)}{index}", paragraph, null))
                    {
                        index++;
                    }
                }
                else
                {
                    // Splits the paragraph into clones at each later break, and the break itself
                    // opens the new part. Trace [A, PageBreak, B]: A starts part 1. PageBreak
                    // closes part 1 and starts part 2 with itself. B joins part 2. Result: [[A],
                    // [PageBreak, B]]. For [Break, A, Break2] the result is [[Break, A],
                    // [Break2]].
                    global::System.Collections.Generic.List<global::GemBox.Document.Paragraph> parts = new global::System.Collections.Generic.List<global::GemBox.Document.Paragraph>();
                    global::System.Collections.Generic.IEnumerator<global::GemBox.Document.Inline> inlines = paragraph.Inlines.GetEnumerator();
                    global::GemBox.Document.Paragraph part = null;
                    while (inlines.MoveNext())
                    {
                        if (part != null && inlines.Current is global::GemBox.Document.SpecialCharacter specialCharacter && (specialCharacter.CharacterType == global::GemBox.Document.SpecialCharacterType.ColumnBreak || specialCharacter.CharacterType == global::GemBox.Document.SpecialCharacterType.PageBreak))
                        {
                            parts.Add(part);
                            part = null;
                        }
                        if (part == null)
                        {
                            // Clone(false) copies the paragraph without its children, so each part
                            // holds only the inlines added below. ParentCollection is set from
                            // paragraph.cjwt().Blocks before any inline is added.
                            part = paragraph.Clone(false);
                            part.ParentCollection = paragraph.cjwt().Blocks;
                        }
                        // Each inline is cloned into the current part, including the break that
                        // started it.
                        part.Inlines.Add(inlines.Current.Clone(false));
                    }
                    // part cannot be null here. This branch runs only when some inline after the
                    // first is a break, so there were at least two inlines and parts[0] exists
                    // below.
                    if (part.Inlines.Any())
                    {
                        parts.Add(part);
                    }
                    // yqb maps the source paragraph to its parts, so later writing can use the
                    // same split. Only the first part's writer receives the original paragraph as
                    // its last argument; the rest get null.
                    context.yqb()[paragraph] = parts;
                    if (global::ParagraphWriter.baxx(writer, context, $"{namePrefix}{StringTable.bmyr(1684648444)}{index}", parts[0], paragraph))
                    {
                        index++;
                    }
                    foreach (global::GemBox.Document.Paragraph extraPart in parts.Skip(1))
                    {
                        if (global::ParagraphWriter.baxx(writer, context, $"{namePrefix}{StringTable.bmyr(1684648444)}{index}", extraPart, null))
                        {
                            index++;
                        }
                    }
                }
                // A run directly inside the paragraph gets a character style only if its format
                // differs from both the paragraph's and the document's (context.ypv()). The
                // paragraph's ParagraphFormat is passed along with it.
                foreach (global::GemBox.Document.Run run in paragraph.Inlines.Where(DocumentStylesWriter.ElementPredicateCache.RunInlineFilter ?? (DocumentStylesWriter.ElementPredicateCache.RunInlineFilter = (global::System.Func<global::GemBox.Document.Inline, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsRunInline)))
                {
                    if (!DocumentStylesWriter.HaveSameCharacterFormat(run, paragraph) && !DocumentStylesWriter.HaveSameCharacterFormat(run, context.ypv()))
                    {
                        if (global::CharacterFormatWriter.axda(writer, context, $"{namePrefix}{StringTable.bmyr(1684648296)}{index}", run.CharacterFormat, paragraph.ParagraphFormat, false))
                        {
                            index++;
                        }
                    }
                }
                // Runs in paragraphs one level inside text boxes are compared with their own
                // text-box paragraph, not the outer one.
                foreach (global::GemBox.Document.Inline textBoxInline in paragraph.Inlines.Where(DocumentStylesWriter.ElementPredicateCache.TextBoxInlineFilter ?? (DocumentStylesWriter.ElementPredicateCache.TextBoxInlineFilter = (global::System.Func<global::GemBox.Document.Inline, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsTextBoxInline)))
                {
                    foreach (global::GemBox.Document.Paragraph textBoxParagraph in ((global::GemBox.Document.TextBox)textBoxInline).Blocks.Where(DocumentStylesWriter.ElementPredicateCache.ParagraphBlockFilter ?? (DocumentStylesWriter.ElementPredicateCache.ParagraphBlockFilter = (global::System.Func<global::GemBox.Document.Block, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsParagraphBlock)))
                    {
                        foreach (global::GemBox.Document.Run textBoxRun in textBoxParagraph.Inlines.Where(DocumentStylesWriter.ElementPredicateCache.TextBoxRunInlineFilter ?? (DocumentStylesWriter.ElementPredicateCache.TextBoxRunInlineFilter = (global::System.Func<global::GemBox.Document.Inline, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsRunInlineAlt)))
                        {
                            if (!DocumentStylesWriter.HaveSameCharacterFormat(textBoxRun, textBoxParagraph) && !DocumentStylesWriter.HaveSameCharacterFormat(textBoxRun, context.ypv()))
                            {
                                if (global::CharacterFormatWriter.axda(writer, context, $"{namePrefix}{StringTable.bmyr(1684648296)}{index}", textBoxRun.CharacterFormat, textBoxParagraph.ParagraphFormat, false))
                                {
                                    index++;
                                }
                            }
                        }
                    }
                }
                // Field result runs are found through ElementHelpers.cnwe and compared with the
                // field itself. They are still written with the outer paragraph's ParagraphFormat.
                foreach (global::GemBox.Document.Field field in paragraph.Inlines.Where(op => op.ElementType == global::GemBox.Document.ElementType.Field))
                {
                    foreach (global::GemBox.Document.Run resultRun in global::ElementHelpers.cnwe(field.ResultElements).Where(DocumentStylesWriter.ElementPredicateCache.FieldResultRunFilter ?? (DocumentStylesWriter.ElementPredicateCache.FieldResultRunFilter = (global::System.Func<global::GemBox.Document.Inline, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsRunInlineSecond)))
                    {
                        if (!DocumentStylesWriter.HaveSameCharacterFormat(resultRun, field) && !DocumentStylesWriter.HaveSameCharacterFormat(resultRun, context.ypv()))
                        {
                            if (global::CharacterFormatWriter.axda(writer, context, $"{namePrefix}{StringTable.bmyr(1684648296)}{index}", resultRun.CharacterFormat, paragraph.ParagraphFormat, false))
                            {
                                index++;
                            }
                        }
                    }
                }
            }
            // Runs whose parent is not a paragraph are skipped when their ciqj() value equals that
            // of the document default character format. The next test uses the grandparent, which
            // may be null and then counts as different. These runs are written with no paragraph
            // format.
            foreach (global::GemBox.Document.Run looseRun in elements.Where(DocumentStylesWriter.ElementPredicateCache.RunElementFilter ?? (DocumentStylesWriter.ElementPredicateCache.RunElementFilter = (global::System.Func<global::GemBox.Document.Element, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsRunElement)))
            {
                if (looseRun.Parent.ElementType != global::GemBox.Document.ElementType.Paragraph)
                {
                    if (looseRun.CharacterFormat.ciqj() != context.ypv().DefaultCharacterFormat.ciqj())
                    {
                        if (!DocumentStylesWriter.HaveSameCharacterFormat(looseRun, looseRun.Parent?.Parent) && !DocumentStylesWriter.HaveSameCharacterFormat(looseRun, context.ypv()))
                        {
                            if (global::CharacterFormatWriter.axda(writer, context, $"{namePrefix}{StringTable.bmyr(1684648296)}{index}", looseRun.CharacterFormat, null, false))
                            {
                                index++;
                            }
                        }
                    }
                }
            }
            // Every main-document section with no blocks gets a new placeholder paragraph.
            // PageBreakBefore is set unless the section starts continuous. yqc stores the
            // placeholder by section index so later writing can find it.
            if (isMainDocument)
            {
                for (int sectionIndex = 0; sectionIndex < context.ypv().Sections.Count; sectionIndex++)
                {
                    global::GemBox.Document.Section emptySection = context.ypv().Sections[sectionIndex];
                    if (emptySection.Blocks.Count == 0)
                    {
                        global::GemBox.Document.Paragraph placeholder = new global::GemBox.Document.Paragraph(context.ypv());
                        placeholder.ParentCollection = emptySection.Blocks;
                        if (emptySection.PageSetup.SectionStart != global::GemBox.Document.SectionStart.Continuous)
                        {
                            placeholder.ParagraphFormat.PageBreakBefore = true;
                        }
                        context.yqc()[sectionIndex] = placeholder;
                        if (global::ParagraphWriter.baxx(writer, context, $"{namePrefix}{StringTable.bmyr(1684648444)}{index}", placeholder, null))
                        {
                            index++;
                        }
                    }
                }
            }
        }
        // Table styles start again from 1; the paragraph and character counter does not carry
        // over.
        index = 1;
        foreach (global::GemBox.Document.Tables.Table table in elements.Where(DocumentStylesWriter.ElementPredicateCache.TableElementFilter ?? (DocumentStylesWriter.ElementPredicateCache.TableElementFilter = new global::System.Func<global::GemBox.Document.Element, global::System.Boolean>(DocumentStylesWriter.ElementPredicateCache.Instance.IsTableElement))))
        {
            if (global::TableWriter.bbzc(writer, context, $"{namePrefix}{StringTable.bmyr(1684926407)}{index}", table))
            {
                index++;
            }
        }
        index = 1;
        // Row styles are built from RowFormat alone, with their own counter.
        foreach (global::GemBox.Document.Tables.TableRow row in elements.Where(DocumentStylesWriter.ElementPredicateCache.TableRowElementFilter ?? (DocumentStylesWriter.ElementPredicateCache.TableRowElementFilter = new global::System.Func<global::GemBox.Document.Element, global::System.Boolean>(DocumentStylesWriter.ElementPredicateCache.Instance.IsTableRowElement))))
        {
            if (global::TableWriter.bbze(writer, context, $"{namePrefix}{StringTable.bmyr(1684926259)}{index}", row.RowFormat))
            {
                index++;
            }
        }
        index = 1;
        foreach (global::GemBox.Document.Tables.Table table in elements.Where(sb => sb.ElementType == global::GemBox.Document.ElementType.Table))
        {
            // A table can span more grid columns than it has Column objects. For a column with no
            // Column object, the style comes from the first cell whose grid column index equals
            // it, and no style is written if no such cell exists.
            for (int columnIndex = 0; columnIndex < table.clxv(); columnIndex++)
            {
                if (table.Columns.Count <= columnIndex)
                {
                    global::GemBox.Document.Tables.TableCell columnCell = table.Rows.SelectMany(DocumentStylesWriter.ElementPredicateCache.RowCellsSelector ?? (DocumentStylesWriter.ElementPredicateCache.RowCellsSelector = new global::System.Func<global::GemBox.Document.Tables.TableRow, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Tables.TableCell>>(DocumentStylesWriter.ElementPredicateCache.Instance.GetRowCells))).FirstOrDefault(sc => sc.clys() == columnIndex);
                    if (columnCell != null && global::TableWriter.bbzg(writer, context, $"{namePrefix}{StringTable.bmyr(1684926242)}{index}", columnCell))
                    {
                        index++;
                    }
                }
                else
                {
                    // When a Column object exists, it is written together with its table.
                    if (global::TableWriter.bbzg(writer, context, $"{namePrefix}{StringTable.bmyr(1684926242)}{index}", table.Columns[columnIndex], table))
                    {
                        index++;
                    }
                }
            }
        }
        index = 1;
        // The cell's TableFormat comes from cell.Parent.Parent, and UnitConverter.sbk(cell) is
        // passed as well.
        foreach (global::GemBox.Document.Tables.TableCell cell in elements.Where(sh => sh.ElementType == global::GemBox.Document.ElementType.TableCell))
        {
            if (global::TableWriter.bbzi(writer, context, $"{namePrefix}{StringTable.bmyr(1684926224)}{index}", cell.CellFormat, cell.Parent.Parent.TableFormat, global::UnitConverter.sbk(cell)))
            {
                index++;
            }
        }
        index = 1;
        // ccak returns nothing, so the group counter rises for every group whether or not anything
        // was written.
        foreach (global::GemBox.Document.Drawing.Group group in elements.Where(sl => sl.ElementType == global::GemBox.Document.ElementType.Group))
        {
            global::DrawingWriter.ccak(writer, context, $"{namePrefix}{StringTable.bmyr(1684648649)}{index++}", group);
        }
        index = 1;
        // Pictures, shapes and text boxes share one unconditional counter.
        foreach (global::GemBox.Document.Drawing.Shape shape in elements.Where(sx => sx.ElementType == global::GemBox.Document.ElementType.Picture || sx.ElementType == global::GemBox.Document.ElementType.Shape || sx.ElementType == global::GemBox.Document.ElementType.TextBox))
        {
            global::DrawingWriter.ccak(writer, context, $"{namePrefix}{StringTable.bmyr(1684706451)}{index++}", shape);
        }
        index = 1;
        // Field styles use their own counter, which rises only when FieldWriter.aghm returns true.
        foreach (global::GemBox.Document.Field field in elements.Where(DocumentStylesWriter.ElementPredicateCache.FieldElementFilter ?? (DocumentStylesWriter.ElementPredicateCache.FieldElementFilter = (global::System.Func<global::GemBox.Document.Element, global::System.Boolean>)DocumentStylesWriter.ElementPredicateCache.Instance.IsFieldElement)))
        {
            if (global::FieldWriter.aghm(writer, context, $"{namePrefix}{StringTable.bmyr(1684648378)}{index}", field))
            {
                index++;
            }
        }
        // Page layouts are written only in the header and footer pass: one for the first section
        // and one for each section that does not start continuous. Their names have no namePrefix,
        // so they match the page layout names in WriteMasterStyles. Sections [new page,
        // continuous, new page] give layouts 1 and 2.
        if (!isMainDocument)
        {
            index = 1;
            foreach (global::GemBox.Document.Section section in context.ypv().Sections)
            {
                if (index == 1 || section.PageSetup.SectionStart != global::GemBox.Document.SectionStart.Continuous)
                {
                    DocumentStylesWriter.WritePageLayout(writer, context, $"{StringTable.bmyr(1684926208)}{index++}", section);
                }
            }
        }
        writer.aegg();
    }
    /// <summary>
    /// Collects every element from all headers and footers of the given sections and writes their
    /// automatic styles as non-main content under a fixed prefix.
    /// </summary>
    private static void WriteHeaderFooterStyles(global::MarkupWriter writer, global::ExportContext context, global::System.Collections.Generic.IList<global::GemBox.Document.Section> sections)
    {
        global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element> elements = sections.SelectMany(DocumentStylesWriter.ElementPredicateCache.SectionElementsSelector ?? (DocumentStylesWriter.ElementPredicateCache.SectionElementsSelector = new global::System.Func<global::GemBox.Document.Section, global::System.Collections.Generic.IEnumerable<global::GemBox.Document.Element>>(DocumentStylesWriter.ElementPredicateCache.Instance.GetSectionElements)));
        DocumentStylesWriter.WriteAutomaticStyles(writer, context, elements, false, StringTable.bmyr(1684648937));
    }
    /// <summary>
    /// Each default style gets an element carrying its key, then its callback output, then a close.
    /// </summary>
    private static void WriteDefaultStyles(global::MarkupWriter writer, global::ExportContext context)
    {
        foreach (global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Action<global::MarkupWriter, global::ExportContext>> defaultStyle in DocumentStylesWriter.GetDefaultStyleWriters())
        {
            writer.aegi(StringTable.bmyr(1684925794)).aegj(StringTable.bmyr(1684927377), defaultStyle.Key);
            defaultStyle.Value.Invoke(writer, context);
            writer.aegg();
        }
    }
    /// <summary>
    /// Writes one font face element. A null genericFamily or pitch is replaced by a fixed string,
    /// while characterSet is written as given.
    /// </summary>
    private static void WriteFontFace(global::MarkupWriter writer, global::System.String name, global::System.String familyName, global::System.String genericFamily, global::System.String pitch, global::System.String characterSet)
    {
        writer.aegi(StringTable.bmyr(1684926378)).aegj(StringTable.bmyr(1684928575), name).aegj(StringTable.bmyr(1684926520), familyName).aegj(StringTable.bmyr(1684926482), genericFamily ?? StringTable.bmyr(1684926217)).aegj(StringTable.bmyr(1684926578), pitch ?? StringTable.bmyr(1684734717)).aegj(StringTable.bmyr(1684926325), characterSet).aegg();
    }
    /// <summary>
    /// padding = margin − border Space − (cltn × 3, or the border Width if cltn is null, or 0 with
    /// no border). Example: margin 72, Space 4, cltn 1 gives spacing 68 and padding 65. The
    /// line-widths attribute gets three copies of cltn with a separator between them, and only when
    /// cltn has a value.
    /// </summary>
    private static void WriteBorderSpacing(global::MarkupWriter writer, global::System.Nullable<global::GemBox.Document.SingleBorder> border, global::System.Double margin, global::System.String paddingAttributeName, global::System.String lineWidthsAttributeName)
    {
        global::System.Double spacing = margin - (border?.Space ?? 0);
        global::System.Double padding = spacing - (border?.cltn * 3 ?? border?.Width ?? default(global::System.Double));
        writer.aegj(paddingAttributeName, global::UnitConverter.sbo(padding, global::GemBox.Document.LengthUnit.Point));
        if (border?.cltn != null)
        {
            global::System.String lineWidth = global::UnitConverter.sbo(border.Value.cltn.Value, global::GemBox.Document.LengthUnit.Point);
            writer.aegj(lineWidthsAttributeName, $"{lineWidth}{StringTable.bmyr(1684650095)}{lineWidth}{StringTable.bmyr(1684650095)}{lineWidth}");
        }
    }
    /// <summary>
    /// Stores name in yqv under the page setup before writing, then writes the element with every
    /// header and footer of the section inside it.
    /// </summary>
    private static void WriteMasterPage(global::MarkupWriter writer, global::ExportContext context, global::System.String name, global::System.String pageLayoutName, global::GemBox.Document.Section section)
    {
        context.yqv()[section.PageSetup] = name;
        writer.aegi(StringTable.bmyr(1684926386)).aegj(StringTable.bmyr(1684928575), name).aegj(StringTable.bmyr(1684925673), pageLayoutName);
        foreach (global::GemBox.Document.HeaderFooter headerFooter in section.HeadersFooters)
        {
            global::HeaderFooterWriter.cbjr(writer, context, headerFooter);
        }
        writer.aegg();
    }
    /// <summary>
    /// Uses the same first-or-not-continuous rule as the page layout loop, so master page n points
    /// at page layout n.
    /// </summary>
    private static void WriteMasterStyles(global::MarkupWriter writer, global::ExportContext context)
    {
        writer.aegi(StringTable.bmyr(1684926440));
        int index = 1;
        foreach (global::GemBox.Document.Section section in context.ypv().Sections)
        {
            if (index == 1 || section.PageSetup.SectionStart != global::GemBox.Document.SectionStart.Continuous)
            {
                DocumentStylesWriter.WriteMasterPage(writer, context, $"{StringTable.bmyr(1684926312)}{index}", $"{StringTable.bmyr(1684926208)}{index++}", section);
            }
        }
        writer.aegg();
    }
    /// <summary>
    /// Order is default styles, then named styles, then the SettingsWriter output, all inside one
    /// element.
    /// </summary>
    private static void WriteStyles(global::MarkupWriter writer, global::ExportContext context)
    {
        writer.aegi(StringTable.bmyr(1684926452));
        DocumentStylesWriter.WriteDefaultStyles(writer, context);
        DocumentStylesWriter.WriteNamedStyles(writer, context);
        global::SettingsWriter.bbth(writer, context);
        writer.aegg();
    }
    /// <summary>
    /// Writes the layout properties, then the two PageMarginWriter outputs for the section's
    /// margins.
    /// </summary>
    private static void WritePageLayout(global::MarkupWriter writer, global::ExportContext context, global::System.String name, global::GemBox.Document.Section section)
    {
        writer.aegi(StringTable.bmyr(1684926364)).aegj(StringTable.bmyr(1684928575), name);
        DocumentStylesWriter.WritePageLayoutProperties(writer, context, section.PageSetup);
        global::PageMarginWriter.ccos(writer, context, section.PageSetup.PageMargins);
        global::PageMarginWriter.ccor(writer, context, section.PageSetup.PageMargins);
        writer.aegg();
    }
    private static void WritePageLayoutProperties(global::MarkupWriter writer, global::ExportContext context, global::GemBox.Document.PageSetup pageSetup)
    {
        // Writes page size, color, orientation, numbering style and direction as attributes on the
        // properties element.
        writer.aegi(StringTable.bmyr(1684925866)).aegj(StringTable.bmyr(1684927060), global::UnitConverter.sbo(pageSetup.PageWidth, global::GemBox.Document.LengthUnit.Point)).aegj(StringTable.bmyr(1684927075), global::UnitConverter.sbo(pageSetup.PageHeight, global::GemBox.Document.LengthUnit.Point)).aegj(StringTable.bmyr(1684929769), global::UnitConverter.sbd(pageSetup.PageColor)).aegj(StringTable.bmyr(1684927048), global::UnitConverter.sal(pageSetup.Orientation)).aegj(StringTable.bmyr(1684927206), global::UnitConverter.rzr(pageSetup.PageNumberStyle)).aegj(StringTable.bmyr(1684929022), pageSetup.RightToLeft ? StringTable.bmyr(1684910843) : StringTable.bmyr(1684910735));
        global::GemBox.Document.PageBorders borders = pageSetup.PageBorders;
        global::GemBox.Document.PageMargins margins = pageSetup.PageMargins;
        // A footer or header margin of exactly 36 is replaced by the bottom or top margin before
        // border spacing is worked out.
        global::System.Double footer = margins.Footer == 36 ? margins.Bottom : margins.Footer;
        global::System.Double header = margins.Header == 36 ? margins.Top : margins.Header;
        // Bottom and top spacing use the header and footer values from above; left and right use
        // the plain margins.
        DocumentStylesWriter.WriteBorderSpacing(writer, borders?.ckyj(global::GemBox.Document.SingleBorderType.Bottom), footer, StringTable.bmyr(1684929537), StringTable.bmyr(1684930252));
        DocumentStylesWriter.WriteBorderSpacing(writer, borders?.ckyj(global::GemBox.Document.SingleBorderType.Left), margins.Left, StringTable.bmyr(1684930489), StringTable.bmyr(1684930065));
        DocumentStylesWriter.WriteBorderSpacing(writer, borders?.ckyj(global::GemBox.Document.SingleBorderType.Right), margins.Right, StringTable.bmyr(1684930500), StringTable.bmyr(1684930164));
        DocumentStylesWriter.WriteBorderSpacing(writer, borders?.ckyj(global::GemBox.Document.SingleBorderType.Top), header, StringTable.bmyr(1684930308), StringTable.bmyr(1684930136));
        global::ParagraphWriter.baxs(writer, context, (global::GemBox.Document.MultipleBorders)borders);
        global::ParagraphWriter.baxv(writer, context, (global::GemBox.Document.MultipleBorders)borders);
        DocumentStylesWriter.WriteColumns(writer, pageSetup.TextColumns);
        writer.aegg();
    }
    /// <summary>
    /// Writes fixed left, right and direction attributes, then the section's text columns.
    /// </summary>
    private static void WriteSectionProperties(global::MarkupWriter writer, global::GemBox.Document.Section section)
    {
        writer.aegi(StringTable.bmyr(1684927414)).aegj(StringTable.bmyr(1684930489), StringTable.bmyr(1684926289)).aegj(StringTable.bmyr(1684930500), StringTable.bmyr(1684926289)).aegj(StringTable.bmyr(1684929022), StringTable.bmyr(1684910735));
        DocumentStylesWriter.WriteColumns(writer, section.PageSetup.TextColumns);
        writer.aegg();
    }
    /// <summary>
    /// Gives each style a name not yet in yqp by appending 0, 1, … to style.Name. If "Normal" and
    /// "Normal0" are taken, "Normal1" is used. yqq maps the original name to the bkud-encoded
    /// unique name, and yqr maps it to the unique name itself.
    /// </summary>
    private static void WriteNamedStyles(global::MarkupWriter writer, global::ExportContext context)
    {
        foreach (global::GemBox.Document.Style style in context.ypv().Styles.OfType<global::GemBox.Document.Style>())
        {
            global::System.String uniqueName = style.Name;
            int suffix = 0;
            while (context.yqp().Contains(uniqueName))
            {
                uniqueName = style.Name + suffix++;
            }
            global::System.String encodedName = global::ListLevelUtility.bkud(uniqueName);
            context.yqp().Add(uniqueName);
            context.yqq()[style.Name] = encodedName;
            context.yqr()[style.Name] = uniqueName;
        }
        // Line numbering is written only when every section's restart setting is something other
        // than NoRestart. Its values come from the first section, and the boolean attribute is
        // true unless the setting is Continuous.
        if (context.ypv().Sections.All(v => v.PageSetup.LineNumberRestartSetting != global::GemBox.Document.LineNumberRestartSetting.NoRestart))
        {
            global::GemBox.Document.PageSetup pageSetup = context.ypv().Sections[0].PageSetup;
            writer.aegi(StringTable.bmyr(1684925607)).aegj(StringTable.bmyr(1684927248), pageSetup.LineNumberCountBy).aegj(StringTable.bmyr(1684927237), global::UnitConverter.sbo(pageSetup.LineNumberDistanceFromText, global::GemBox.Document.LengthUnit.Point)).aegj(StringTable.bmyr(1684927355), pageSetup.LineNumberRestartSetting != global::GemBox.Document.LineNumberRestartSetting.Continuous).aegg();
        }
        foreach (global::GemBox.Document.ParagraphStyle paragraphStyle in context.ypv().Styles.OfType<global::GemBox.Document.ParagraphStyle>())
        {
            global::ParagraphWriter.baxx(writer, context, paragraphStyle);
        }
        foreach (global::GemBox.Document.CharacterStyle characterStyle in context.ypv().Styles.OfType<global::GemBox.Document.CharacterStyle>())
        {
            global::CharacterFormatWriter.axda(writer, context, characterStyle);
        }
        foreach (global::GemBox.Document.Tables.TableStyle tableStyle in context.ypv().Styles.OfType<global::GemBox.Document.Tables.TableStyle>())
        {
            global::TableWriter.bbzc(writer, context, tableStyle);
        }
        foreach (global::GemBox.Document.ListStyle listStyle in context.ypv().Styles.OfType<global::GemBox.Document.ListStyle>())
        {
            global::ListStyleWriter.bwqb(writer, context, listStyle, null);
        }
        // Writes the list style of the first list paragraph whose level formats pass bkue, then
        // stops. Those that fail were written per element in WriteAutomaticStyles.
        foreach (global::GemBox.Document.Paragraph paragraph in context.ypv().GetChildElements(true, global::GemBox.Document.ElementType.Paragraph))
        {
            if (paragraph.ListFormat.IsList)
            {
                global::GemBox.Document.ListStyle paragraphListStyle = paragraph.ListFormat.Style;
                if (global::ListLevelUtility.bkue(paragraphListStyle.ListLevelFormats))
                {
                    global::ListStyleWriter.bwqb(writer, context, paragraphListStyle, null);
                    break;
                }
            }
        }
        writer.aegi(StringTable.bmyr(1684925784)).aegj(StringTable.bmyr(1684927377), StringTable.bmyr(1684927450)).aegj(StringTable.bmyr(1684928575), StringTable.bmyr(1684926303)).aegg();
    }
    /// <summary>
    /// Returns false, writing nothing, when the section already has an entry in yqx. Otherwise it
    /// records context.yrf(name) for the section, writes a named element whose properties come from
    /// WriteSectionProperties, and returns true.
    /// </summary>
    private static global::System.Boolean WriteContinuousSectionStyle(global::MarkupWriter writer, global::ExportContext context, global::System.String name, global::GemBox.Document.Section section)
    {
        if (context.yqx().ContainsKey(section))
        {
            return false;
        }
        context.yqx()[section] = context.yrf(name);
        DocumentStylesWriter.WriteNamedElement(writer, context, name, null, StringTable.bmyr(1684607611), () => DocumentStylesWriter.WriteSectionProperties(writer, section), null);
        return true;
    }
    /// <summary>
    /// The column count is always written; the spacing only when the columns are evenly spaced.
    /// </summary>
    private static void WriteColumns(global::MarkupWriter writer, global::GemBox.Document.TextColumnCollection columns)
    {
        writer.aegi(StringTable.bmyr(1684926530)).aegj(StringTable.bmyr(1684926997), columns.Count);
        if (columns.EvenlySpaced)
        {
            writer.aegj(StringTable.bmyr(1684926991), global::UnitConverter.sbo(columns.SpaceAfter, global::GemBox.Document.LengthUnit.Point));
        }
        writer.aegg();
    }
    /// <summary>
    /// Covers every element in the document, with no name prefix and with the main-document
    /// branches on.
    /// </summary>
    public static void ExportDocument(global::MarkupWriter writer, global::ExportContext context)
    {
        DocumentStylesWriter.WriteAutomaticStyles(writer, context, context.ypv().GetChildElements(true), true, null);
    }
    public static void ExportStyles(global::MarkupWriter writer, global::ExportContext context)
    {
        // Opens the outer element with a fixed set of attribute pairs; the aegg at the end of the
        // method closes it.
        writer.aegi(StringTable.bmyr(1684897910)).aegj(StringTable.bmyr(1684929166), StringTable.bmyr(1684929279)).aegj(StringTable.bmyr(1684929077), StringTable.bmyr(1684929067)).aegj(StringTable.bmyr(1684929149), StringTable.bmyr(1684929104)).aegj(StringTable.bmyr(1684927915), StringTable.bmyr(1684927898)).aegj(StringTable.bmyr(1684927955), StringTable.bmyr(1684559526)).aegj(StringTable.bmyr(1684927938), StringTable.bmyr(1684927795)).aegj(StringTable.bmyr(1684927748), StringTable.bmyr(1684927861)).aegj(StringTable.bmyr(1684927821), StringTable.bmyr(1684927676)).aegj(StringTable.bmyr(1684927714), StringTable.bmyr(1684927699)).aegj(StringTable.bmyr(1684927524), StringTable.bmyr(1684927514)).aegj(StringTable.bmyr(1684927584), StringTable.bmyr(1684927569)).aegj(StringTable.bmyr(1684928446), StringTable.bmyr(1684928431)).aegj(StringTable.bmyr(1684928480), StringTable.bmyr(1684928471)).aegj(StringTable.bmyr(1684928301), StringTable.bmyr(1684928256)).aegj(StringTable.bmyr(1684928347), StringTable.bmyr(1684928176)).aegj(StringTable.bmyr(1684928141), StringTable.bmyr(1684928224)).aegj(StringTable.bmyr(1684928059), StringTable.bmyr(1684928040)).aegj(StringTable.bmyr(1684928104), StringTable.bmyr(1684928094)).aegj(StringTable.bmyr(1684926864), StringTable.bmyr(1684926848)).aegj(StringTable.bmyr(1684926915), StringTable.bmyr(1684926769)).aegj(StringTable.bmyr(1684926731), StringTable.bmyr(1684926840)).aegj(StringTable.bmyr(1684926797), StringTable.bmyr(1684926624)).aegj(StringTable.bmyr(1684926596), StringTable.bmyr(1684926714)).aegj(StringTable.bmyr(1684707756), StringTable.bmyr(1684709647)).aegj(StringTable.bmyr(1684926681), StringTable.bmyr(1684926514));
        DocumentStylesWriter.WriteFontTable(writer, context);
        DocumentStylesWriter.WriteStyles(writer, context);
        // The first section is always kept. A later section is kept when it does not start
        // continuous, or when neither it nor the previous section has more than one text column. A
        // continuous section with two columns is left out, so its header and footer styles are not
        // written here.
        global::System.Collections.Generic.List<global::GemBox.Document.Section> sections = new global::System.Collections.Generic.List<global::GemBox.Document.Section> { context.ypv().Sections.First() };
        for (int index = 1; index < context.ypv().Sections.Count; index++)
        {
            global::GemBox.Document.PageSetup pageSetup = context.ypv().Sections[index].PageSetup;
            global::GemBox.Document.PageSetup previousPageSetup = context.ypv().Sections[index - 1].PageSetup;
            if (pageSetup.SectionStart != global::GemBox.Document.SectionStart.Continuous || (pageSetup.TextColumns.Count <= 1 && previousPageSetup.TextColumns.Count <= 1))
            {
                sections.Add(context.ypv().Sections[index]);
            }
        }
        DocumentStylesWriter.WriteHeaderFooterStyles(writer, context, sections);
        DocumentStylesWriter.WriteMasterStyles(writer, context);
        writer.aegg();
    }
    /// <summary>
    /// Walks every run and paragraph in the document, collecting fonts from paragraph marks, runs,
    /// the paragraph's list level and every level of its list style. It then writes one font face
    /// per name, using the name as both name and family. The order follows the HashSet's
    /// enumeration, not the document's.
    /// </summary>
    public static void WriteFontTable(global::MarkupWriter writer, global::ExportContext context)
    {
        writer.aegi(StringTable.bmyr(1684929398));
        global::System.Collections.Generic.HashSet<global::System.String> fontNames = new global::System.Collections.Generic.HashSet<global::System.String>();
        foreach (global::GemBox.Document.Element element in context.ypv().GetChildElements(true, global::GemBox.Document.ElementType.Run, global::GemBox.Document.ElementType.Paragraph))
        {
            switch (element.ElementType)
            {
                case global::GemBox.Document.ElementType.Paragraph:

                    global::GemBox.Document.Paragraph paragraph = (global::GemBox.Document.Paragraph)element;
                    DocumentStylesWriter.AddFontNames(fontNames, paragraph.CharacterFormatForParagraphMark.Fonts);
                    if (paragraph.ListFormat.IsList)
                    {
                        DocumentStylesWriter.AddFontNames(fontNames, paragraph.ListFormat.ListLevelFormat.CharacterFormat.Fonts);
                        foreach (global::GemBox.Document.ListLevelFormat levelFormat in paragraph.ListFormat.Style.ListLevelFormats)
                        {
                            DocumentStylesWriter.AddFontNames(fontNames, levelFormat.CharacterFormat.Fonts);
                        }
                    }

                    break;

                case global::GemBox.Document.ElementType.Run:

                    global::GemBox.Document.Run run = (global::GemBox.Document.Run)element;
                    DocumentStylesWriter.AddFontNames(fontNames, run.CharacterFormat.Fonts);

                    break;
            }
        }
        foreach (global::System.String fontName in fontNames)
        {
            DocumentStylesWriter.WriteFontFace(writer, fontName, fontName, null, null, null);
        }
        writer.aegg();
    }
    /// <summary>
    /// Writes the name and parentName through context.yrf and a second attribute from
    /// context.yrg(name). writeAdditional runs only when it is not null, and always before
    /// writeProperties, which is called without a null check.
    /// </summary>
    public static void WriteNamedElement(global::MarkupWriter writer, global::ExportContext context, global::System.String name, global::System.String parentName, global::System.String family, global::System.Action writeProperties, global::System.Action writeAdditional)
    {
        writer.aegi(StringTable.bmyr(1684925784));
        writer.aegj(StringTable.bmyr(1684928575), context.yrf(name)).aegj(StringTable.bmyr(1684925919), context.yrg(name)).aegj(StringTable.bmyr(1684925748), context.yrf(parentName)).aegj(StringTable.bmyr(1684927377), family);
        if (writeAdditional != null)
        {
            writeAdditional();
        }
        writeProperties();
        writer.aegg();
    }
}

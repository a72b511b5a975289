/*
 * Streams a document model's blocks and inlines as XML through an XmlContentWriter. It also
 * registers the relationship entries (hyperlink targets, images, charts, OLE objects, part
 * relationships) that the written markup refers to. WriteBody and WriteBlocks walk blocks, and
 * paragraphs reach WriteInlines, which sends each inline to a specific writer and wraps it in
 * revision, smart tag and mark elements. Instance state is shared across that recursion: a
 * paragraph budget for the free limit, a table-of-entries field split across paragraphs, a
 * per-call stack of open revisions, a field depth and a relationship id cache. Start and end
 * writers come in pairs that must open and close the same number of elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;using System.Linq;
using GemBox.Document.CustomMarkups;

internal abstract partial class DocumentWriterBase : ExportContext2
{
    /// <summary>
    /// Source of package, model, formatting, bookmark and paragraph state. Every Get accessor below
    /// forwards to it, so anything kept there is shared with other users of the same context.
    /// </summary>
    protected readonly DocxWriteContext writeContext;
    /// <summary>
    /// The relationship list this writer extends. Relationships() returns this same list, and the
    /// external and bookmark id methods append to it. It is also passed to the context when charts,
    /// images and OLE objects are added.
    /// </summary>
    readonly IList<FontKey4> loadedParts;
    /// <summary>
    /// Paragraph budget. WriteBlocks decrements it once per paragraph, and reaching 0 triggers the
    /// free-limit action. A value of -1 makes every WriteBlocks loop stop, and values below -1 mean
    /// output continues in trial mode.
    /// </summary>
    int remainingParagraphs;
    /// <summary>
    /// Cache from link key to generated relationship id. The key is a trimmed address or a prefixed
    /// bookmark name. Its size sets the number in the next id, and it is also handed to the context
    /// for images, OLE objects and object references.
    /// </summary>
    readonly Dictionary<string, string> relationshipIds = new Dictionary<string, string>();
    /// <summary>
    /// Set by WriteTableOfEntries and consumed by WritePendingTableOfEntries at the start of the
    /// next inline list. The begin, instruction and separator characters of the table's field
    /// therefore land inside the first entry paragraph rather than before it.
    /// </summary>
    string pendingTocInstruction;
    /// <summary>
    /// Dirty and locked flags of the deferred table-of-entries field, written on its begin
    /// character and reset after use.
    /// </summary>
    bool pendingTocIsDirty;
    bool pendingTocIsLocked;
    /// <summary>
    /// True after a table of entries' blocks are written and its field end has not been emitted
    /// yet. Cleared by WritePendingTableOfEntries or FlushTableOfEntriesEnd, whichever runs first.
    /// </summary>
    bool tocEndPending;
    /// <summary>
    /// Passed through to run property writing. While true, WriteHiddenRunProperties emits a
    /// hidden-text run style.
    /// </summary>
    bool hideContent;
    /// <summary>
    /// Text boxes whose inner blocks WriteParagraphBlock already wrote at block level. WriteInlines
    /// skips drawing these, so their content is not output twice. The list is cleared when the
    /// paragraph in textBoxParagraph finishes.
    /// </summary>
    readonly List<GemBox.Document.TextBox> anchoredTextBoxes = new List<GemBox.Document.TextBox>();

    /// <summary>
    /// One entry per active WriteInlines call, holding the revision wrapper open at that nesting
    /// level. Nested inline lists such as hyperlinks, content controls and field parts therefore
    /// track their own revision elements.
    /// </summary>
    readonly Stack<FieldState> fieldStateStack = new Stack<FieldState>();

    /// <summary>
    /// Field nesting count. Each begin character raises it, and each separator lowers it. An end
    /// character lowers it only when it reports IsChecked().
    /// </summary>
    int fieldDepth;

    /// <summary>
    /// Returns the relationship entries tied to an element collection, or null. The Element
    /// overload, and through it charts, images and OLE objects, route through this method.
    /// </summary>
    protected abstract System.Collections.ObjectModel.ReadOnlyCollection<FontKey4> CollectItems(GemBox.Document.ElementCollection p0);

    /// <summary>
    /// draftPageCount becomes the remainingParagraphs budget, so it is counted in paragraphs as
    /// WriteBlocks meets them.
    /// </summary>
    protected DocumentWriterBase(DocxWriteContext context, IList<FontKey4> loadedParts, int draftPageCount)
    {
        writeContext = context;
        this.loadedParts = loadedParts;
        remainingParagraphs = draftPageCount;
    }

    bool IsInsideField()
    {
        return fieldDepth > 0;
    }

    protected EntryContainerBase GetExportContext()
    {
        return writeContext.GetDocumentPackage();
    }

    protected GemBox.Document.DocumentModel GetDocumentModel()
    {
        return writeContext.GetDocumentModel();
    }

    protected IDictionary<GemBox.Document.Style, string> GetStyleNames()
    {
        return writeContext.GetFormattingState().GetStyleNames();
    }

    /// <summary>
    /// Returns the context's map from relationship target to id; nothing else is read here.
    /// </summary>
    public IDictionary<string, string> DocumentProperties()
    {
        return writeContext.GetRelationshipIdsByTarget();
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers that add to it change what
    /// WriteRemainingRelationships writes.
    /// </summary>
    public IList<FontKey4> Relationships()
    {
        return loadedParts;
    }

    /// <summary>
    /// Bookmark name mapped to an (id, end written) pair, shared through the context;
    /// WriteBookmarkStart and WriteBookmarkEnd maintain it.
    /// </summary>
    protected IDictionary<string, Tuple<int, bool>> GetBookmarkTable()
    {
        return writeContext.GetBookmarkInfo();
    }

    protected ExportSettings GetSettings()
    {
        return writeContext.GetDocumentState();
    }

    /// <summary>
    /// The context's current paragraph; WriteBlocks and FlushTableOfEntriesEnd write it in place of
    /// skipped or deferred content.
    /// </summary>
    protected GemBox.Document.Paragraph GetCurrentParagraph()
    {
        return writeContext.GetCurrentParagraph();
    }

    protected GemBox.Document.Tables.TableRow GetCurrentRow()
    {
        return writeContext.GetCurrentRow();
    }

    protected GemBox.Document.Tables.TableRow GetPreviousRow()
    {
        return writeContext.GetPreviousRow();
    }

    protected GemBox.Document.Tables.TableCell GetCurrentCell()
    {
        return writeContext.GetCurrentCell();
    }

    protected int GetRemainingParagraphs()
    {
        return remainingParagraphs;
    }

    /// <summary>
    /// Returns the context's main document part; WriteBlockPart checks part paths against its
    /// items.
    /// </summary>
    protected ResourceRegistry GetProtectionSettings()
    {
        return writeContext.GetMainDocumentPart();
    }

    /// <summary>
    /// Chart relationships are scoped to the outermost block that contains the chart, through
    /// CollectItems(Element).
    /// </summary>
    string ExportContext2.GetChartReference(GemBox.Document.Chart p)
    {
        return writeContext.AddChartPart(p, loadedParts, CollectItems(p));
    }

    /// <summary>
    /// Writes a relationship part whose name is built around key. No part is created when there are
    /// no loaded relationships and the blocks collect none. Otherwise the part gets the matching
    /// collected relationships first, then the remaining loaded ones.
    /// </summary>
    protected void WriteBlockPart(string key, GemBox.Document.BlockCollection blocks)
    {
        System.Collections.ObjectModel.ReadOnlyCollection<FontKey4> blockParts = CollectItems(blocks);
        // A null collection counts as empty for this check, and WriteMatchingRelationships also
        // returns early on null.
        if (loadedParts.Count == 0 && (blockParts == null || blockParts.Count == 0)) {
            return;
        }

        // The lambda receives the new entry's stream. Disposing the writer at the end of the using
        // block finishes the XML.
        GetExportContext().CreateObject(
            ResourceStrings.GetString(-1864992312) + key + ResourceStrings.GetString(-1865392107),
            ResourceStrings.GetString(-1865388751),
            stream =>
            {
                using (XmlContentWriter writer = new XmlContentWriter(stream)) {
                    writer.StartElement(ResourceStrings.GetString(-1865389553));
                    writer.WriteAttribute(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865392103));
                    Dictionary<string, object> newParts;
                    // The predicate keeps collected items whose path lies under the key-based
                    // prefix and whose variant no loaded relationship shares. Items sharing a
                    // variant with a loaded one are left to WriteRemainingRelationships, so that
                    // target is written once.
                    Dictionary<string, object> existingRelIds = WriteMatchingRelationships(
                        writer,
                        blocks,
                        out newParts,
                        item => GetExportContext().ContainsPath(item, ResourceStrings.GetString(-1864990614) + key, GetProtectionSettings()?.GetItems()) && !Relationships().Any(r => r.GetVariant() == item.GetVariant()));
                    // When CollectItems returned null, both dictionaries are null;
                    // WriteRemainingRelationships tolerates both.
                    WriteRemainingRelationships(writer, existingRelIds, newParts);
                    writer.EndElement();
                }
            },
            true);
    }

    /// <summary>
    /// Never returns null. An element with no Block ancestor, or a collection lookup that yields
    /// null, gives the empty collection.
    /// </summary>
    System.Collections.ObjectModel.ReadOnlyCollection<FontKey4> CollectItems(GemBox.Document.Element value)
    {
        GemBox.Document.Block block = GetTopLevelBlock(value);
        if (block == null) {
            return Collections2<FontKey4>.Empty;
        }
        return CollectItems(ElementHelpers.GetParentCollection(block)) ?? Collections2<FontKey4>.Empty;
    }

    /// <summary>
    /// Walks from the element's parent up to the root and keeps the last Block seen, so the
    /// outermost Block ancestor wins. The element itself is never returned. A null input, or a
    /// chain without a Block, yields null.
    /// </summary>
    static GemBox.Document.Block GetTopLevelBlock(GemBox.Document.Element element)
    {
        if (element == null) {
            return null;
        }
        GemBox.Document.Block block = null;
        while (element.Parent != null) {
            element = element.Parent;
            GemBox.Document.Block candidate = element as GemBox.Document.Block;
            if (candidate != null) {
                block = candidate;
            }
        }
        return block;
    }

    /// <summary>
    /// Writes one relationship for each collected item the condition accepts. newParts gets every
    /// written base name, and the returned map gets the variants of items whose IsVertical() is
    /// false. Both are null when CollectItems gives null. Dictionary.Add throws if two accepted
    /// items repeat a base name, or repeat a variant among the non-vertical ones.
    /// </summary>
    Dictionary<string, object> WriteMatchingRelationships(XmlContentWriter writer, GemBox.Document.BlockCollection blocks, out Dictionary<string, object> newParts, Predicate<FontKey4> condition)
    {
        System.Collections.ObjectModel.ReadOnlyCollection<FontKey4> headerAndFooterParts = CollectItems(blocks);
        if (headerAndFooterParts == null) {
            newParts = null;
            return null;
        }
        newParts = new Dictionary<string, object>();
        Dictionary<string, object> existingRelIds = new Dictionary<string, object>();
        foreach (FontKey4 item in headerAndFooterParts) {
            if (!condition(item)) {
                continue;
            }
            newParts.Add(item.GetBaseName(), null);
            if (!item.IsVertical()) {
                existingRelIds.Add(item.GetVariant(), null);
            }
            MarkupHelpers.WriteRelationship(writer, item.GetBaseName(), item.GetVariant(), item.GetFamilyName(), item.IsVertical());
        }
        return existingRelIds;
    }

    /// <summary>
    /// Writes each loaded relationship whose variant WriteMatchingRelationships did not record. A
    /// null base name gets a generated key: the resource prefix plus a counter starting at 1,
    /// skipping keys already in newParts. Example: if newParts holds prefix+1, two unnamed items
    /// get prefix+2 and prefix+3. The counter is shared across the loop, so generated keys do not
    /// repeat.
    /// </summary>
    void WriteRemainingRelationships(XmlContentWriter writer, Dictionary<string, object> existingRelIds, Dictionary<string, object> newParts)
    {
        int freePartIndex = 0;
        foreach (FontKey4 item in Relationships()) {
            if (existingRelIds != null && existingRelIds.ContainsKey(item.GetVariant())) {
                continue;
            }
            string newKey = item.GetBaseName();
            if (newKey == null) {
                while (newKey == null || (newParts != null && newParts.ContainsKey(newKey))) {
                    newKey = ResourceStrings.GetString(-1865388873) + (++freePartIndex).ToString();
                }
            }
            MarkupHelpers.WriteRelationship(writer, newKey, item.GetVariant(), item.GetFamilyName(), item.IsVertical());
        }
    }

    /// <summary>
    /// Writes each block in order, wrapped in any mark start or end it owns. finallyExec reaches
    /// only the last block's paragraph writer. Tables and tables of entries first flush a pending
    /// table-of-entries end. The flush after the loop closes one that ended the list.
    /// </summary>
    protected void WriteBlocks(XmlContentWriter writer, GemBox.Document.BlockCollection blocks, Action<XmlContentWriter> finallyExec)
    {
        int i = 0;
        foreach (GemBox.Document.Block block in blocks) {
            // -1 means the free limit stopped output, possibly in an outer or earlier call, so
            // every later WriteBlocks loop ends here too.
            if (remainingParagraphs == -1) {
                break;
            }
            ElementMarker marker = block.GetMarker();
            // Only the block that owns the marker emits its start, so a mark spanning several
            // blocks opens once.
            if (marker != null && (marker.GetBoundary() & BoundaryFlags.Start) != 0 && block.IsMarkerOwner()) {
                WriteMarkStart(writer, marker.GetMark());
            }
            switch (block.ElementType) {
                case GemBox.Document.ElementType.Paragraph:
                    // Post-decrement: with a budget of 2, the first two paragraphs see 2 and 1.
                    // The third sees 0 and takes the limit action, leaving the counter at -1.
                    if (remainingParagraphs-- == 0) {
                        switch (GemBox.Document.ComponentInfo.GetFreeLimitReachedAction(GetDocumentModel())) {
                            case GemBox.Document.FreeLimitReachedAction.Stop:
                                // With Stop, the skipped paragraph is replaced by the context's
                                // current paragraph only in two cases. One is when it is the first
                                // block in a table cell; the other is when it is the last block
                                // and finallyExec must still run. The continue skips the mark end
                                // and index increment, and the -1 check then ends the loop.
                                if (block.Parent is GemBox.Document.Tables.TableCell && ElementHelpers.GetParentCollection(block).Count > 0 && ElementHelpers.GetParentCollection(block)[0] == block) {
                                    WriteParagraph(writer, GetCurrentParagraph(), null);
                                } else if (i == blocks.Count - 1 && finallyExec != null) {
                                    WriteParagraph(writer, GetCurrentParagraph(), finallyExec);
                                }
                                continue;
                            case GemBox.Document.FreeLimitReachedAction.ContinueAsTrial:
                                // A second decrement moves the counter from -1 to -2. It then
                                // never equals 0 or -1 again, so all later paragraphs are written.
                                remainingParagraphs--;
                                break;
                            default:
                                // Any other action throws, aborting the whole write.
                                throw new GemBox.Document.FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
                        }
                    }
                    WriteParagraphBlock(writer, (GemBox.Document.Paragraph) block, i == blocks.Count - 1 ? finallyExec : null);
                    break;
                case GemBox.Document.ElementType.Table:
                    // A deferred table-of-entries end is written as its own paragraph before the
                    // table starts.
                    FlushTableOfEntriesEnd(writer);
                    WriteTable(writer, (GemBox.Document.Tables.Table) block);
                    break;
                case GemBox.Document.ElementType.TableOfEntries:
                    FlushTableOfEntriesEnd(writer);
                    WriteTableOfEntries(writer, (GemBox.Document.TableOfEntries) block);
                    break;
                case GemBox.Document.ElementType.BlockContentControl:
                    WriteBlockContentControl(writer, (GemBox.Document.CustomMarkups.BlockContentControl) block);
                    break;
            }
            marker = block.GetMarker();
            // Start and end boundaries are tested separately, so one block may own both and emit a
            // complete mark around itself.
            if (marker != null && (marker.GetBoundary() & BoundaryFlags.End) != 0 && block.IsMarkerOwner()) {
                WriteMarkEnd(writer, marker.GetMark().Kind());
            }
            i++;
        }
        // Closes a table of entries that was the last block of this list.
        FlushTableOfEntriesEnd(writer);
    }

    /// <summary>
    /// A table with entries is written as its entry blocks. Its field begin, instruction and
    /// separator are deferred into the first entry paragraph, and the end into the next paragraph
    /// or flush. Without entries it becomes one new paragraph holding a Field with the same type,
    /// instruction, dirty and locked flags and no result.
    /// </summary>
    void WriteTableOfEntries(XmlContentWriter writer, GemBox.Document.TableOfEntries tableOfEntries)
    {
        if (tableOfEntries.Entries.Count > 0) {
            // Instruction is the field name followed by the separator string and instruction text,
            // the latter two only when the text is non-empty.
            pendingTocInstruction = FieldUtilities.GetFieldName(tableOfEntries.FieldType) + (!string.IsNullOrEmpty(tableOfEntries.InstructionText) ? ResourceStrings.GetString(-1865220374) + tableOfEntries.InstructionText : string.Empty);
            pendingTocIsDirty = tableOfEntries.IsDirty;
            pendingTocIsLocked = tableOfEntries.IsLocked;
            // finallyExec is null here. This nested call's own final flush runs while
            // tocEndPending is still false, so the end stays with the caller.
            WriteBlocks(writer, tableOfEntries.Entries, null);
            // Set only after the entries are written, so the end character follows the last entry.
            tocEndPending = true;
        } else {
            WriteParagraph(
                writer,
                new GemBox.Document.Paragraph(
                    GetDocumentModel(),
                    new GemBox.Document.Field(GetDocumentModel(), tableOfEntries.FieldType, tableOfEntries.InstructionText, Array.Empty<GemBox.Document.Element>()) {
                        IsDirty = tableOfEntries.IsDirty,
                        IsLocked = tableOfEntries.IsLocked
                    }),
                null
            );
        }
    }

    /// <summary>
    /// Writes the context's current paragraph to carry the deferred field end, then clears the flag
    /// whether or not that write consumed it.
    /// </summary>
    void FlushTableOfEntriesEnd(XmlContentWriter writer)
    {
        if (tocEndPending) {
            WriteParagraph(writer, GetCurrentParagraph(), null);
            tocEndPending = false;
        }
    }

    /// <summary>
    /// A control that continues the previous section's control is skipped, because that earlier
    /// control's write already covers it. The first control of a chain writes every linked
    /// control's blocks inside one content control element. OnSectionStarted is invoked through the
    /// finallyExec of each non-final part.
    /// </summary>
    void WriteBlockContentControl(XmlContentWriter writer, GemBox.Document.CustomMarkups.BlockContentControl blockContentControl)
    {
        if (IsLinkedToPrevious(blockContentControl)) {
            return;
        }
        this.WriteContentControl(writer, blockContentControl, () =>
        {
            GemBox.Document.CustomMarkups.BlockContentControl currentControl = blockContentControl;
            while (HasLinkedNext(currentControl)) {
                WriteBlocks(writer, currentControl.Blocks, c => OnSectionStarted(c, currentControl.GetSection()));
                currentControl = GetLinkedNext(currentControl);
            }
            WriteBlocks(writer, currentControl.Blocks, null);
        });
    }

    /// <summary>
    /// True when the section's last block is a block content control that the next section
    /// continues.
    /// </summary>
    private protected static bool HasLinkedContentControl(GemBox.Document.Section section)
    {
        GemBox.Document.CustomMarkups.BlockContentControl contentControl;

        if (section.Blocks.Count > 0 && (contentControl = section.Blocks[section.Blocks.Count - 1] as GemBox.Document.CustomMarkups.BlockContentControl) != null) {
            return HasLinkedNext(contentControl);
        }

        return false;
    }

    static bool HasLinkedNext(GemBox.Document.CustomMarkups.BlockContentControl blockContentControl)
    {
        return GetLinkedNext(blockContentControl) != null;
    }

    /// <summary>
    /// Returns the next section's first block only when all of these hold. The control is a direct
    /// and last child of its section, and that section is not the last. The next section starts
    /// with a block content control, and both Properties.Id values pass the != test as equal. Any
    /// failed test gives null.
    /// </summary>
    static GemBox.Document.CustomMarkups.BlockContentControl GetLinkedNext(GemBox.Document.CustomMarkups.BlockContentControl blockContentControl)
    {
        GemBox.Document.Section section = blockContentControl.Parent as GemBox.Document.Section;
        if (section == null || !ElementHelpers.IsLastChild(blockContentControl)) {
            return null;
        }

        if (ElementHelpers.IsLastChild(section)) {
            return null;
        }

        // The IsLastChild check above guarantees that this index plus one is still in range.
        GemBox.Document.Section nextSection = section.Document.Sections[section.ParentCollection.IndexOf(section) + 1];
        GemBox.Document.CustomMarkups.BlockContentControl nextContentControl;
        if (nextSection.Blocks.Count == 0 || (nextContentControl = nextSection.Blocks[0] as GemBox.Document.CustomMarkups.BlockContentControl) == null) {
            return null;
        }

        if (blockContentControl.Properties.Id != nextContentControl.Properties.Id) {
            return null;
        }

        return nextContentControl;
    }

    /// <summary>
    /// Opens the content control element and writes preserved raw start XML from the tag, then the
    /// properties. It then opens the content element, runs contentWriterAction and closes both. The
    /// action must leave the writer balanced, since exactly two EndElement calls follow it.
    /// </summary>
    void WriteContentControl(XmlContentWriter writer, IMarkupContentControl xmlBasedObject, Action contentWriterAction)
    {
        writer.StartElement(ResourceStrings.GetString(-1864992731));

        // A tag that is not QueryParameters, including null, is replaced by empty parameters so
        // the lookups below still work.
        QueryParameters coreProperties = xmlBasedObject.GetTag() as QueryParameters ?? new QueryParameters();
        if (!string.IsNullOrEmpty(coreProperties[ResourceStrings.GetString(-1864992727)])) {
            writer.WriteRawContent(coreProperties[ResourceStrings.GetString(-1864992727)]);
        }

        WriteContentControlProperties(writer, xmlBasedObject.Properties, xmlBasedObject.ContentControlType, coreProperties);

        writer.StartElement(ResourceStrings.GetString(-1864992742));

        contentWriterAction();

        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Writes the property children in a fixed sequence, omitting optional ones that are empty,
    /// null, false or default. Preserved raw XML entries whose keys start with the resource prefix
    /// are appended last, in the order EnumerateWithPrefix yields them.
    /// </summary>
    void WriteContentControlProperties(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties, GemBox.Document.CustomMarkups.ContentControlType contentControlType, QueryParameters coreProperties)
    {
        writer.StartElement(ResourceStrings.GetString(-1864992649));

        if (properties.CharacterFormat != null) {
            // Run properties are written relative to the document's default text style, with
            // hideContent passed through.
            MarkupHelpers.WriteRunProperties(
                writer,
                properties.CharacterFormat.GetTextStyle(),
                GetDocumentModel().GetStyles().GetDefaultTextStyle(),
                GetStyleNames(),
                hideContent
            );
        }

        if (!string.IsNullOrEmpty(properties.Title)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864992647), ResourceStrings.GetString(-1864992661), properties.Title);
        }

        if (!string.IsNullOrEmpty(properties.Tag)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864992673), ResourceStrings.GetString(-1864992661), properties.Tag);
        }

        if (properties.Id != null) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864992701), ResourceStrings.GetString(-1864992661), properties.Id);
        }

        WriteLock(writer, properties);

        if (properties.RemoveWhenEdited) {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864992696));
        }

        if (!properties.Color.IsEmpty) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864992602), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatColor(properties.Color, false));
        }

        // Default writes nothing. StartEndTag maps to one value and every other non-default mode
        // to the other.
        if (properties.DisplayMode != GemBox.Document.CustomMarkups.ContentControlDisplayMode.Default) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864992618), ResourceStrings.GetString(-1864992639), properties.DisplayMode == GemBox.Document.CustomMarkups.ContentControlDisplayMode.StartEndTag ? ResourceStrings.GetString(-1864988956) : ResourceStrings.GetString(-1865410171));
        }

        if (properties.XmlMapping != null) {
            // The block flag is true only for RichText controls, and it selects the prefix of the
            // mapping element's name.
            WriteXmlMapping(writer, properties.XmlMapping, contentControlType == GemBox.Document.CustomMarkups.ContentControlType.RichText);
        }

        if (properties.IsShowingPlaceholderText) {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864992525));
        }

        WritePlaceholder(writer, properties.Placeholder);

        // The type element is always written, even when WriteTypeSpecificProperties adds nothing
        // to it.
        writer.StartElement(GetContentControlTypeElement(contentControlType));
        WriteTypeSpecificProperties(writer, properties, contentControlType, coreProperties);
        writer.EndElement();

        foreach (KeyValuePair<string, string> partRelationshipIdAndXml in coreProperties.EnumerateWithPrefix(ResourceStrings.GetString(-1864989437))) {
            writer.WriteRawContent(partRelationshipIdAndXml.Value);
        }

        writer.EndElement();
    }

    /// <summary>
    /// The element name is one of two prefixes joined to a shared suffix; all three attributes are
    /// written unconditionally.
    /// </summary>
    public static void WriteXmlMapping(XmlContentWriter writer, GemBox.Document.CustomMarkups.XmlMapping xmlMapping, bool containerIsBlock)
    {
        writer.StartElement((containerIsBlock ? ResourceStrings.GetString(-1864992531) : ResourceStrings.GetString(-1865225572)) + ResourceStrings.GetString(-1864992557));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992576), xmlMapping.PrefixMappings);
        writer.WriteAttribute(ResourceStrings.GetString(-1864990919), xmlMapping.XPath);
        writer.WriteAttribute(ResourceStrings.GetString(-1864990933), xmlMapping.GetStoreItemId());
        writer.EndElement();
    }

    /// <summary>
    /// Writes nothing when neither lock is set. Otherwise it writes one of three values: both
    /// locks, editing only, or deleting only.
    /// </summary>
    static void WriteLock(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties)
    {
        if (!properties.LockEditing && !properties.LockDeleting) {
            return;
        }
        writer.StartElement(ResourceStrings.GetString(-1864990969));
        string lockValue = properties.LockEditing && properties.LockDeleting ? ResourceStrings.GetString(-1864989045) : properties.LockEditing ? ResourceStrings.GetString(-1864989025) : ResourceStrings.GetString(-1864989009);
        writer.WriteAttribute(ResourceStrings.GetString(-1864992661), lockValue);
        writer.EndElement();
    }

    /// <summary>
    /// Only the placeholder's GetFontName() value is written, as the attribute of the inner
    /// element.
    /// </summary>
    static void WritePlaceholder(XmlContentWriter writer, SettingsSnapshot placeholder)
    {
        if (placeholder == null) {
            return;
        }

        writer.StartElement(ResourceStrings.GetString(-1864990966));
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864990874), ResourceStrings.GetString(-1864992661), placeholder.GetFontName());
        writer.EndElement();
    }

    /// <summary>
    /// Maps each listed type to its element name. Any other value throws
    /// ArgumentOutOfRangeException while the properties element is still open.
    /// </summary>
    static string GetContentControlTypeElement(GemBox.Document.CustomMarkups.ContentControlType type)
    {
        switch (type) {
            case GemBox.Document.CustomMarkups.ContentControlType.RichText:
                return ResourceStrings.GetString(-1864990890);
            case GemBox.Document.CustomMarkups.ContentControlType.PlainText:
                return ResourceStrings.GetString(-1864990907);
            case GemBox.Document.CustomMarkups.ContentControlType.Picture:
                return ResourceStrings.GetString(-1864990904);
            case GemBox.Document.CustomMarkups.ContentControlType.BuildingBlockGallery:
                return ResourceStrings.GetString(-1864990792);
            case GemBox.Document.CustomMarkups.ContentControlType.CheckBox:
                return ResourceStrings.GetString(-1864990828);
            case GemBox.Document.CustomMarkups.ContentControlType.ComboBox:
                return ResourceStrings.GetString(-1864990847);
            case GemBox.Document.CustomMarkups.ContentControlType.DropDownList:
                return ResourceStrings.GetString(-1864990736);
            case GemBox.Document.CustomMarkups.ContentControlType.Date:
                return ResourceStrings.GetString(-1864990741);
            case GemBox.Document.CustomMarkups.ContentControlType.RepeatingSection:
                return ResourceStrings.GetString(-1864990754);
            case GemBox.Document.CustomMarkups.ContentControlType.RepeatingSectionItem:
                return ResourceStrings.GetString(-1864991181);
            case GemBox.Document.CustomMarkups.ContentControlType.Equation:
                return ResourceStrings.GetString(-1864991212);
            case GemBox.Document.CustomMarkups.ContentControlType.Citation:
                return ResourceStrings.GetString(-1864991229);
            case GemBox.Document.CustomMarkups.ContentControlType.Bibliography:
                return ResourceStrings.GetString(-1864991118);
            case GemBox.Document.CustomMarkups.ContentControlType.DocPartObj:
                return ResourceStrings.GetString(-1864991123);
            case GemBox.Document.CustomMarkups.ContentControlType.Group:
                return ResourceStrings.GetString(-1864991142);
            default:
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864991156), type, null);
        }
    }

    /// <summary>
    /// Writes attributes and children onto the type element the caller has already opened, so
    /// attributes must come before any child. Types not listed, such as RichText and Picture, add
    /// nothing. ComboBox and DropDownList read their preserved value from different parameter keys
    /// but write it under the same attribute name.
    /// </summary>
    static void WriteTypeSpecificProperties(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties, GemBox.Document.CustomMarkups.ContentControlType contentControlType, QueryParameters coreProperties)
    {
        switch (contentControlType) {
            case GemBox.Document.CustomMarkups.ContentControlType.PlainText:
                if (properties.Multiline) {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864991055), true);
                }
                break;
            case GemBox.Document.CustomMarkups.ContentControlType.BuildingBlockGallery:
            case GemBox.Document.CustomMarkups.ContentControlType.DocPartObj:
                WriteDocPartProperties(writer, properties);
                break;
            case GemBox.Document.CustomMarkups.ContentControlType.CheckBox:
                WriteCheckBoxProperties(writer, properties);
                break;
            case GemBox.Document.CustomMarkups.ContentControlType.ComboBox:
                if (coreProperties[ResourceStrings.GetString(-1864988951)] != null) {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864991057), coreProperties[ResourceStrings.GetString(-1864988951)]);
                }
                WriteListItems(writer, properties.ListItems);
                break;
            case GemBox.Document.CustomMarkups.ContentControlType.DropDownList:
                if (coreProperties[ResourceStrings.GetString(-1864989392)] != null) {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864991057), coreProperties[ResourceStrings.GetString(-1864989392)]);
                }
                WriteListItems(writer, properties.ListItems);
                break;
            case GemBox.Document.CustomMarkups.ContentControlType.Date:
                WriteDateProperties(writer, properties);
                break;
            case GemBox.Document.CustomMarkups.ContentControlType.RepeatingSection:
                WriteRepeatingSectionProperties(writer, properties);
                break;
        }
    }

    static void WriteDocPartProperties(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties)
    {
        if (!string.IsNullOrEmpty(properties.Gallery)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991075), ResourceStrings.GetString(-1864992661), properties.Gallery);
        }
        if (!string.IsNullOrEmpty(properties.Category)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864990986), ResourceStrings.GetString(-1864992661), properties.Category);
        }
        if (properties.Unique) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864990994), ResourceStrings.GetString(-1864992661), properties.Unique);
        }
    }

    static void WriteCheckBoxProperties(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties)
    {
        // The checked state comes first, then the checked symbol, then the unchecked symbol.
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991016), ResourceStrings.GetString(-1864991434), properties.Checked ? ResourceStrings.GetString(-1865220809) : ResourceStrings.GetString(-1865221961));
        WriteCheckBoxSymbol(writer, properties.CheckedSymbol, ResourceStrings.GetString(-1864991432));
        WriteCheckBoxSymbol(writer, properties.UncheckedSymbol, ResourceStrings.GetString(-1864991471));
    }

    /// <summary>
    /// Character is formatted with an invariant-culture numeric format from the resources. The font
    /// attribute is written only when a font name is set.
    /// </summary>
    static void WriteCheckBoxSymbol(XmlContentWriter writer, GemBox.Document.CustomMarkups.CheckBoxSymbol symbol, string type)
    {
        writer.StartElement(type);
        int character = symbol.Character;
        writer.WriteAttribute(ResourceStrings.GetString(-1864991434), character.ToString(ResourceStrings.GetString(-1865222575), CultureInfo.InvariantCulture));
        if (!string.IsNullOrEmpty(symbol.FontName)) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864991480), symbol.FontName);
        }
        writer.EndElement();
    }

    /// <summary>
    /// Each item gets its display name and value attributes, in enumeration order; an empty
    /// sequence writes nothing.
    /// </summary>
    static void WriteListItems(XmlContentWriter writer, IEnumerable<GemBox.Document.CustomMarkups.ContentControlListItem> listItems)
    {
        foreach (GemBox.Document.CustomMarkups.ContentControlListItem listItem in listItems) {
            writer.StartElement(ResourceStrings.GetString(-1864991367));
            writer.WriteAttribute(ResourceStrings.GetString(-1864991384), listItem.DisplayName);
            writer.WriteAttribute(ResourceStrings.GetString(-1864991420), listItem.Value);
            writer.EndElement();
        }
    }

    static void WriteDateProperties(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties)
    {
        // default(DateTime) means no date. Other dates pass through ToUniversalTime, so Local or
        // Unspecified kind values shift by the machine's offset while Utc values stay as they are.
        if (properties.Date != default(DateTime)) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864991306), properties.Date.ToUniversalTime().ToString(ResourceStrings.GetString(-1865338715), CultureInfo.InvariantCulture));
        }
        if (!string.IsNullOrEmpty(properties.DateDisplayFormat)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991323), ResourceStrings.GetString(-1864992661), properties.DateDisplayFormat);
        }
        if (properties.DateLocale != null) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991342), ResourceStrings.GetString(-1864992661), properties.DateLocale.Name);
        }
        // Storage format and calendar type are always written, mapped through DocumentEnumMapper.
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991354), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatDateStorageFormat(properties.DateStorageFormat));
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991236), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatCalendarType(properties.DateCalendarType));
    }

    /// <summary>
    /// These two children use a different attribute name from the common property elements.
    /// </summary>
    static void WriteRepeatingSectionProperties(XmlContentWriter writer, GemBox.Document.CustomMarkups.ContentControlProperties properties)
    {
        if (!string.IsNullOrEmpty(properties.SectionTitle)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991253), ResourceStrings.GetString(-1864992639), properties.SectionTitle);
        }
        if (properties.LockAddDeleteSection) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864991292), ResourceStrings.GetString(-1864992639), properties.LockAddDeleteSection);
        }
    }

    /// <summary>
    /// Decides whether the paragraph is written as a paragraph. Scanning inlines in order, each
    /// text box with floating-table properties that is a floating-table container has its inner
    /// blocks written at block level. That box is also recorded in anchoredTextBoxes. The first
    /// other inline sets exportAsParagraph and ends the scan, and an empty paragraph is always
    /// exported.
    /// </summary>
    void WriteParagraphBlock(XmlContentWriter writer, GemBox.Document.Paragraph paragraph, Action<XmlContentWriter> finallyExec)
    {
        bool exportAsParagraph = paragraph.Inlines.Count == 0;
        foreach (GemBox.Document.Inline inline in paragraph.Inlines) {
            GemBox.Document.TextBox textBox;
            // The cast runs only for text boxes; any other inline short-circuits to
            // exportAsParagraph.
            if (inline.ElementType != GemBox.Document.ElementType.TextBox || (textBox = (GemBox.Document.TextBox) inline).GetFloatingTableProperties() == null) {
                exportAsParagraph = true;
                break;
            }
            // A floating text box that is not a container is neither recorded nor expanded here.
            if (MarkupHelpers.IsFloatingTableContainer(textBox)) {
                anchoredTextBoxes.Add(textBox);
                textBoxParagraph = paragraph;
                foreach (GemBox.Document.Block innerBlock in textBox.Blocks) {
                    switch (innerBlock.ElementType) {
                        case GemBox.Document.ElementType.Paragraph:
                            WriteParagraph(writer, (GemBox.Document.Paragraph) innerBlock, null);
                            break;
                        case GemBox.Document.ElementType.BlockContentControl:
                            WriteBlockContentControl(writer, (GemBox.Document.CustomMarkups.BlockContentControl) innerBlock);
                            break;
                        case GemBox.Document.ElementType.Table:
                            WriteTable(writer, (GemBox.Document.Tables.Table) innerBlock);
                            break;
                        default:
                            // Only paragraphs, block content controls and tables are handled
                            // inside such a text box; anything else throws
                            // InvalidOperationException.
                            throw new InvalidOperationException(ResourceStrings.GetString(-1864991700));
                    }
                }
            }
        }
        // A paragraph made only of expanded text boxes is skipped unless finallyExec has to run
        // through it. Example: for a paragraph holding an expanded box then a run, the box's
        // blocks come first. The paragraph is then written, and WriteInlines omits that box.
        if (exportAsParagraph || finallyExec != null) {
            WriteParagraph(writer, paragraph, finallyExec);
        }
        // Resets the list only for the paragraph that filled it, so the skip in WriteInlines
        // applies exactly while that paragraph is written.
        if (paragraph == textBoxParagraph) {
            anchoredTextBoxes.Clear();
            textBoxParagraph = null;
        }
    }

    /// <summary>
    /// Paragraph whose expanded text boxes are held in anchoredTextBoxes, or null when there are
    /// none.
    /// </summary>
    GemBox.Document.Paragraph textBoxParagraph;

    /// <summary>
    /// Finds floating-table properties in three placements: a paragraph directly in a text box, one
    /// in a content control inside a text box, or one in a table cell whose table chain leads to a
    /// text box. It returns null otherwise.
    /// </summary>
    static FloatingTableProperties GetFloatingTableProperties(GemBox.Document.Paragraph paragraph)
    {
        GemBox.Document.TextBox textBox = paragraph.Parent as GemBox.Document.TextBox;
        if (textBox != null) {
            return textBox.GetFloatingTableProperties();
        }

        GemBox.Document.CustomMarkups.BlockContentControl blockContentControl = paragraph.Parent as GemBox.Document.CustomMarkups.BlockContentControl;
        if (blockContentControl != null && (textBox = blockContentControl.Parent as GemBox.Document.TextBox) != null) {
            return textBox.GetFloatingTableProperties();
        }

        GemBox.Document.Tables.TableCell tableCell = paragraph.Parent as GemBox.Document.Tables.TableCell;
        if (tableCell != null && TryGetInnermostTextBox(tableCell, out textBox)) {
            return textBox.GetFloatingTableProperties();
        }

        return null;
    }

    /// <summary>
    /// Climbs three parent levels from the cell to the table's container. If that container is
    /// another cell it repeats from there, so nested tables climb outward. It succeeds only when
    /// the chain ends at a TextBox, and a null parent ends the climb with false.
    /// </summary>
    static bool TryGetInnermostTextBox(GemBox.Document.Tables.TableCell cell, out GemBox.Document.TextBox innermostTextBox)
    {
        GemBox.Document.Element tableElement = cell.Parent?.Parent?.Parent;

        GemBox.Document.Tables.TableCell parentCell = tableElement as GemBox.Document.Tables.TableCell;
        if (parentCell != null) {
            return TryGetInnermostTextBox(parentCell, out innermostTextBox);
        }

        GemBox.Document.TextBox textBox = tableElement as GemBox.Document.TextBox;
        if (textBox != null) {
            innermostTextBox = textBox;
            return true;
        }

        innermostTextBox = null;
        return false;
    }

    /// <summary>
    /// Collects consecutive block-owned preserved inlines from one end of the collection. When
    /// fromStart is false it reads from the end, so the list is in reverse order. It stops at the
    /// first inline that is not such an element, and an empty collection yields an empty list.
    /// </summary>
    static List<GemBox.Document.PreservedInline> GetBlockLevelPreservedInlines(GemBox.Document.InlineCollection inlines, bool fromStart)
    {
        List<GemBox.Document.PreservedInline> inlinesToExport = new List<GemBox.Document.PreservedInline>();

        foreach (GemBox.Document.Inline inline in (fromStart ? inlines : inlines.Reverse())) {
            GemBox.Document.PreservedInline preservedInline = inline as GemBox.Document.PreservedInline;
            if (preservedInline == null) {
                return inlinesToExport;
            }
            TypedName schemeElement = preservedInline.GetExtraData() as TypedName;
            if (schemeElement == null || schemeElement.GetOwner() != InlineKind.Block) {
                return inlinesToExport;
            }
            inlinesToExport.Add(preservedInline);
        }

        return inlinesToExport;
    }

    protected virtual void OnSectionStarted(XmlContentWriter writer, GemBox.Document.Section section)
    {
    }

    /// <summary>
    /// Pushes a fresh FieldState and emits any deferred table-of-entries field characters. Each
    /// inline is then written in this order: mark start, revision change, smart tag start, content,
    /// smart tag end, mark end. A revision element stays open across consecutive inlines with equal
    /// revisions. After the loop, a null update closes whatever wrapper is still open, and the
    /// state is popped.
    /// </summary>
    void WriteInlines(XmlContentWriter writer, IList<GemBox.Document.Inline> inlines)
    {
        fieldStateStack.Push(new FieldState());
        WritePendingTableOfEntries(writer);

        foreach (GemBox.Document.Inline inline in inlines) {
            ElementMarker marker = inline.GetMarker();
            if (marker != null && (marker.GetBoundary() & BoundaryFlags.Start) != 0 && inline.IsMarkerOwner()) {
                WriteMarkStart(writer, marker.GetMark());
            }

            UpdateRevision(writer, inline, inline.GetTrackedRevision());
            WriteSmartTagStart(writer, inline);

            switch (inline.ElementType) {
                case GemBox.Document.ElementType.Run:
                    WriteRun(writer, (GemBox.Document.Run) inline);
                    break;
                case GemBox.Document.ElementType.SpecialCharacter:
                    WriteSpecialCharacter(writer, (GemBox.Document.SpecialCharacter) inline);
                    break;
                case GemBox.Document.ElementType.TextBox:
                    GemBox.Document.TextBox textBox = (GemBox.Document.TextBox) inline;
                    // A text box already expanded by WriteParagraphBlock is omitted; every other
                    // text box, floating or not, is drawn.
                    if (textBox.GetFloatingTableProperties() == null || !anchoredTextBoxes.Contains(textBox)) {
                        WriteDrawing(writer, textBox, null);
                    }
                    break;
                case GemBox.Document.ElementType.Shape:
                case GemBox.Document.ElementType.Group:
                case GemBox.Document.ElementType.Picture:
                case GemBox.Document.ElementType.Canvas:
                case GemBox.Document.ElementType.Chart:
                    WriteDrawing(writer, (GemBox.Document.Drawing.DrawingElement) inline, null);
                    break;
                case GemBox.Document.ElementType.BookmarkStart:
                    WriteBookmarkStart(writer, (GemBox.Document.BookmarkStart) inline);
                    break;
                case GemBox.Document.ElementType.BookmarkEnd:
                    GemBox.Document.BookmarkEnd bookmarkEnd = (GemBox.Document.BookmarkEnd) inline;
                    // A bookmark end that is the last inline of a paragraph and reports
                    // IsParagraphEnd is not written by this loop. Bookmark ends anywhere else are
                    // written here.
                    if (inline.Parent.ElementType != GemBox.Document.ElementType.Paragraph || inline != inlines[inlines.Count - 1] || !bookmarkEnd.IsParagraphEnd()) {
                        WriteBookmarkEnd(writer, bookmarkEnd);
                    }
                    break;
                case GemBox.Document.ElementType.Field:
                    WriteField(writer, (GemBox.Document.Field) inline);
                    break;
                case GemBox.Document.ElementType.Hyperlink:
                    WriteHyperlink(writer, (GemBox.Document.Hyperlink) inline);
                    break;
                case GemBox.Document.ElementType.Note:
                    WriteNote(writer, (GemBox.Document.Note) inline);
                    break;
                case GemBox.Document.ElementType.PreservedInline:
                    GemBox.Document.PreservedInline preservedInline;
                    TypedName schemeElement;

                    // Field element.
                    PreservedFormField fieldElement = inline as PreservedFormField;
                    if (fieldElement != null) {
                        WriteFieldCharacter(writer, fieldElement);
                        break;
                    }

                    // Other scheme element.
                    preservedInline = (GemBox.Document.PreservedInline) inline;
                    schemeElement = preservedInline.GetExtraData() as TypedName;
                    // Block-owned preserved inlines are not written here;
                    // GetBlockLevelPreservedInlines gathers those. Extra data that is not a
                    // TypedName writes nothing.
                    if (schemeElement != null && schemeElement.GetOwner() != InlineKind.Block) {
                        WritePreservedInline(writer, preservedInline);
                    }
                    break;
                case GemBox.Document.ElementType.InlineContentControl:
                    WriteInlineContentControl(writer, (GemBox.Document.CustomMarkups.InlineContentControl) inline);
                    break;
                case GemBox.Document.ElementType.CommentStart:
                    WriteCommentStart(writer, (GemBox.Document.CommentStart) inline);
                    break;
                case GemBox.Document.ElementType.CommentEnd:
                    WriteCommentEnd(writer, (GemBox.Document.CommentEnd) inline);
                    break;
                case GemBox.Document.ElementType.MoveRangeSeparator:
                    WriteMoveRangeSeparator(writer, (GemBox.Document.Tracking.MoveRangeSeparator) inline);
                    break;
                case GemBox.Document.ElementType.EditableRangeStart:
                    WriteEditableRangeStart(writer, (GemBox.Document.EditableRangeStart) inline);
                    break;
                case GemBox.Document.ElementType.EditableRangeEnd:
                    WriteEditableRangeEnd(writer, (GemBox.Document.EditableRangeEnd) inline);
                    break;
                case GemBox.Document.ElementType.AlignmentTab:
                    WriteAlignmentTab(writer, (GemBox.Document.AlignmentTab) inline);
                    break;
                case GemBox.Document.ElementType.OleObject:
                    WriteOleObject(writer, (GemBox.Document.OleObject) inline);
                    break;
            }

            WriteSmartTagEnd(writer, inline);

            marker = inline.GetMarker();
            if (marker != null && (marker.GetBoundary() & BoundaryFlags.End) != 0 && inline.IsMarkerOwner()) {
                WriteMarkEnd(writer, marker.GetMark().Kind());
            }
        }

        // Passing no inline and no revision closes the open wrapper of this level, if there is
        // one.
        UpdateRevision(writer, null, null);

        fieldStateStack.Pop();
    }

    /// <summary>
    /// Emits the deferred begin character with the table's dirty and locked flags, its instruction
    /// inside a wrapper element, and a separator. It then clears those fields so they are emitted
    /// once. A pending end is checked afterwards in the same call, so both can appear here.
    /// </summary>
    void WritePendingTableOfEntries(XmlContentWriter writer)
    {
        if (pendingTocInstruction != null) {
            WriteFieldCharElement(writer, ResourceStrings.GetString(-1865398618), pendingTocIsDirty, pendingTocIsLocked, null, null, null);

            writer.StartElement(ResourceStrings.GetString(-1864991662));
            MarkupHelpers.WriteInstructionText(writer, pendingTocInstruction, true, false);
            writer.EndElement();

            WriteFieldCharElement(writer, ResourceStrings.GetString(-1865398320), false, false, null, null, null);

            pendingTocInstruction = null;
            pendingTocIsDirty = false;
            pendingTocIsLocked = false;
        }

        if (tocEndPending) {
            WriteFieldCharElement(writer, ResourceStrings.GetString(-1865398335), false, false, null, null, null);
            tocEndPending = false;
        }
    }

    /// <summary>
    /// The OLE object goes inside the same wrapper element used for instruction text, drawn by
    /// DrawingElementWriter2 with this writer as its context.
    /// </summary>
    void WriteOleObject(XmlContentWriter writer, GemBox.Document.OleObject oleObject)
    {
        writer.StartElement(ResourceStrings.GetString(-1864991662));
        DrawingElementWriter2.Write(writer, oleObject, this);
        writer.EndElement();
    }

    /// <summary>
    /// Emits a smart tag only when the inline's extra data is QueryParameters with a non-null
    /// encoder. It writes an outer element with the replacement pairs as attributes and the raw
    /// keyword XML, then opens an inner element. Both stay open for WriteSmartTagEnd.
    /// </summary>
    void WriteSmartTagStart(XmlContentWriter writer, GemBox.Document.Inline inline)
    {
        QueryParameters coreProperties = inline.GetExtraData() as QueryParameters;
        if (coreProperties == null) {
            return;
        }

        ExportOptions smartTagProperties = coreProperties.GetEncoder();
        if (smartTagProperties == null) {
            return;
        }

        writer.StartElement(ResourceStrings.GetString(-1864991609));

        foreach (KeyValuePair<string, string> attribute in smartTagProperties.GetReplacements()) {
            writer.WriteAttribute(attribute.Key, attribute.Value);
        }

        foreach (string partRelationshipIdAndXml in smartTagProperties.GetKeywords()) {
            writer.WriteRawContent(partRelationshipIdAndXml);
        }

        writer.StartElement(ResourceStrings.GetString(-1864991491));
    }

    /// <summary>
    /// Repeats the start's test, so exactly the two elements WriteSmartTagStart opened are closed.
    /// </summary>
    void WriteSmartTagEnd(XmlContentWriter writer, GemBox.Document.Inline inline)
    {
        QueryParameters coreProperties = inline.GetExtraData() as QueryParameters;
        if (coreProperties == null || coreProperties.GetEncoder() == null) {
            return;
        }

        writer.EndElement();

        writer.EndElement();
    }

    /// <summary>
    /// Keeps one revision wrapper open per inline level. Nothing happens when neither side has a
    /// revision, or when the inline's parent field has its own revision. An open wrapper closes
    /// when the inline has none, and is swapped when the revision or its child chain differs. With
    /// none open, the inline's revision is opened.
    /// </summary>
    void UpdateRevision(XmlContentWriter writer, GemBox.Document.Inline inline, Revision2 currentRevision)
    {
        FieldState stackItem = fieldStateStack.Peek();

        if (currentRevision == null && stackItem.GetFieldRevision() == null) {
            return;
        }

        GemBox.Document.Field parentField = inline?.Parent as GemBox.Document.Field;
        if (parentField != null && parentField.Revision != null) {
            return;
        }

        if (stackItem.GetFieldRevision() != null) {
            if (currentRevision == null) {
                CloseRevision(writer, stackItem.GetFieldRevision());
                stackItem.SetFieldRevision(null);
            } else if (!RevisionsEqual(currentRevision, stackItem.GetFieldRevision()) || !RevisionsEqual(currentRevision.GetChildren(), stackItem.GetFieldRevision().GetChildren())) {
                CloseRevision(writer, stackItem.GetFieldRevision());
                OpenRevision(writer, currentRevision);
                stackItem.SetFieldRevision(currentRevision);
            }
        } else if (currentRevision != null) {
            OpenRevision(writer, currentRevision);
            stackItem.SetFieldRevision(currentRevision);
        }
    }

    /// <summary>
    /// Equal only with the same count and pairwise equal entries in the same order; two empty lists
    /// are equal.
    /// </summary>
    static bool RevisionsEqual(IList<Revision2> revisionPath1, IList<Revision2> revisionPath2)
    {
        if (revisionPath1.Count != revisionPath2.Count) {
            return false;
        }

        for (int i = 0; i < revisionPath1.Count; i++) {
            if (!RevisionsEqual(revisionPath1[i], revisionPath2[i])) {
                return false;
            }
        }

        return true;
    }

    static bool RevisionsEqual(Revision2 revision1, Revision2 revision2)
    {
        // Only type, date, tag and author take part in the comparison.
        return revision1.GetRevisionType() == revision2.GetRevisionType() && revision1.GetDate() == revision2.GetDate() && revision1.GetTag() == revision2.GetTag() && revision1.Author == revision2.Author;
    }

    /// <summary>
    /// Opens the children in reverse order and then the revision itself, so the revision is
    /// innermost. Example: two children give three open elements, which CloseRevision later ends.
    /// </summary>
    static void OpenRevision(XmlContentWriter writer, Revision2 revision)
    {
        foreach (Revision2 parentRevision in Enumerable.Reverse(revision.GetChildren())) {
            OpenRevisionElement(writer, parentRevision);
        }

        OpenRevisionElement(writer, revision);
    }

    static void OpenRevisionElement(XmlContentWriter writer, Revision2 revision)
    {
        writer.StartElement(ResourceStrings.GetString(-1864991509) + DocumentEnumMapper.FormatRevisionType(revision.GetRevisionType()));
        MarkupHelpers.WriteRevisionAttributes(writer, revision);
    }

    /// <summary>
    /// Ends GetChildren().Count + 1 elements to match OpenRevision, so the child list must be the
    /// same size at close as at open.
    /// </summary>
    static void CloseRevision(XmlContentWriter writer, Revision2 revision)
    {
        for (int i = 0; i < revision.GetChildren().Count + 1; i++) {
            writer.EndElement();
        }
    }

    /// <summary>
    /// The element name combines a prefix with the start and from flags. Author and date are
    /// optional, and the name attribute is written only on a start separator.
    /// </summary>
    static void WriteMoveRangeSeparator(XmlContentWriter writer, GemBox.Document.Tracking.MoveRangeSeparator moveRangeSeparator)
    {
        writer.StartElement(ResourceStrings.GetString(-1864991509) + DocumentEnumMapper.FormatTrackingFlags(moveRangeSeparator.IsStart, moveRangeSeparator.IsFrom));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992701), moveRangeSeparator.Id);
        if (moveRangeSeparator.Author != null) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864991534), moveRangeSeparator.Author);
        }
        if (moveRangeSeparator.Date != default(DateTime)) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864990741), moveRangeSeparator.Date.ToString(ResourceStrings.GetString(-1864991549), CultureInfo.InvariantCulture));
        }
        if (moveRangeSeparator.IsStart) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864994009), moveRangeSeparator.Name);
        }
        writer.EndElement();
    }

    /// <summary>
    /// Editor and both revision values are always written; the group only when it is specified.
    /// </summary>
    static void WriteEditableRangeStart(XmlContentWriter writer, GemBox.Document.EditableRangeStart editableRangeStart)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994006));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992701), editableRangeStart.Id);
        writer.WriteAttribute(ResourceStrings.GetString(-1864994024), editableRangeStart.Editor);
        if (editableRangeStart.EditorGroup != GemBox.Document.Tracking.EditableRangeGroup.NotSpecified) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864994035), DocumentEnumMapper.FormatEditingGroup(editableRangeStart.EditorGroup));
        }
        writer.WriteAttribute(ResourceStrings.GetString(-1864993921), editableRangeStart.GetRevisionStart());
        writer.WriteAttribute(ResourceStrings.GetString(-1864993938), editableRangeStart.GetRevisionEnd());
        writer.EndElement();
    }

    static void WriteEditableRangeEnd(XmlContentWriter writer, GemBox.Document.EditableRangeEnd editableRangeEnd)
    {
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864993954), ResourceStrings.GetString(-1864992701), editableRangeEnd.Id);
    }

    static void WriteCommentStart(XmlContentWriter writer, GemBox.Document.CommentStart commentStart)
    {
        writer.StartElement(ResourceStrings.GetString(-1864993970));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992701), commentStart.Comment.GetId());
        writer.EndElement();
    }

    /// <summary>
    /// Writes the range end with its id and optional label. It then writes a run holding run
    /// properties with a fixed value and a reference element that carries the same comment id.
    /// </summary>
    static void WriteCommentEnd(XmlContentWriter writer, GemBox.Document.CommentEnd commentEnd)
    {
        writer.StartElement(ResourceStrings.GetString(-1864993884));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992701), commentEnd.Comment.GetId());

        if (commentEnd.GetLabel() != null) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864993892), commentEnd.GetLabel());
        }

        writer.EndElement();

        writer.StartElement(ResourceStrings.GetString(-1864991662));
        writer.StartElement(ResourceStrings.GetString(-1864993793));
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864993821), ResourceStrings.GetString(-1864992661), ResourceStrings.GetString(-1865399033));
        writer.EndElement();
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864993836), ResourceStrings.GetString(-1864992701), commentEnd.Comment.GetId());
        writer.EndElement();
    }

    /// <summary>
    /// An empty inline control gets an empty Run, so its content element is not left empty.
    /// </summary>
    void WriteInlineContentControl(XmlContentWriter writer, GemBox.Document.CustomMarkups.InlineContentControl contentControl)
    {
        this.WriteContentControl(writer, contentControl, () =>
        {
            if (contentControl.Inlines.Count > 0) {
                WriteInlines(writer, contentControl.Inlines);
            } else {
                WriteRun(writer, new GemBox.Document.Run(GetDocumentModel()));
            }
        });
    }

    /// <summary>
    /// True when the run's own revision is a delete, or when any Field ancestor up to the root has
    /// a delete revision. Other kinds of ancestor are not checked.
    /// </summary>
    static bool IsDeleted(GemBox.Document.Run run)
    {
        if (run.Revision?.RevisionType == GemBox.Document.Tracking.RevisionType.Delete) {
            return true;
        }

        for (GemBox.Document.Element ancestor = run.Parent; ancestor != null; ancestor = ancestor.Parent) {
            GemBox.Document.Field field = ancestor as GemBox.Document.Field;
            if (field != null) {
                if (field.Revision?.RevisionType == GemBox.Document.Tracking.RevisionType.Delete) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Writes run properties that mark text hidden, only while hideContent is set, and with no base
    /// style.
    /// </summary>
    void WriteHiddenRunProperties(XmlContentWriter writer)
    {
        if (hideContent) {
            TextStyle style = new TextStyle();
            style.SetHidden(true);
            MarkupHelpers.WriteRunProperties(writer, style, null, GetStyleNames(), hideContent);
        }
    }

    /// <summary>
    /// Ids are given in first-seen order, using the table's count before the add. Example: with two
    /// bookmarks recorded, a new name gets id 2. A name already present, including a repeated
    /// start, writes nothing.
    /// </summary>
    void WriteBookmarkStart(XmlContentWriter writer, GemBox.Document.BookmarkStart bookmarkStart)
    {
        Tuple<int, bool> bookmarkIdAndEndWritten;
        if (GetBookmarkTable().TryGetValue(bookmarkStart.Name, out bookmarkIdAndEndWritten)) {
            return;
        }
        // Item2 records whether this bookmark's end has been written yet.
        bookmarkIdAndEndWritten = Tuple.Create(GetBookmarkTable().Count, false);
        GetBookmarkTable().Add(bookmarkStart.Name, bookmarkIdAndEndWritten);

        writer.StartElement(ResourceStrings.GetString(-1864993845));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992701), bookmarkIdAndEndWritten.Item1);
        writer.WriteAttribute(ResourceStrings.GetString(-1864994009), bookmarkStart.Name);
        writer.EndElement();
    }

    /// <summary>
    /// Writes the end only when the start was recorded and no end has been written for it. Later
    /// ends with the same name, or an end met before its start, write nothing.
    /// </summary>
    void WriteBookmarkEnd(XmlContentWriter writer, GemBox.Document.BookmarkEnd bookmarkEnd)
    {
        Tuple<int, bool> bookmarkIdAndEndWritten;
        if (GetBookmarkTable().TryGetValue(bookmarkEnd.Name, out bookmarkIdAndEndWritten) && !bookmarkIdAndEndWritten.Item2) {
            GetBookmarkTable()[bookmarkEnd.Name] = Tuple.Create(bookmarkIdAndEndWritten.Item1, true);
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994267), ResourceStrings.GetString(-1864992701), bookmarkIdAndEndWritten.Item1);
        }
    }

    /// <summary>
    /// Chooses among three forms. A single Shape as display content is written as a drawing
    /// carrying the link. Links that require field export become a field, and the rest become a
    /// link element with their display inlines inside.
    /// </summary>
    void WriteHyperlink(XmlContentWriter writer, GemBox.Document.Hyperlink hyperlink)
    {
        if (hyperlink.DisplayInlines.Count == 1 && hyperlink.DisplayInlines[0] is GemBox.Document.Drawing.Shape) {
            WriteDrawing(writer, (GemBox.Document.Drawing.Shape) hyperlink.DisplayInlines[0], hyperlink);
        } else if (hyperlink.RequiresFieldExport()) {
            WriteHyperlinkAsField(writer, hyperlink);
        } else {
            writer.StartElement(ResourceStrings.GetString(-1864994287));
            // Bookmark links put the address in directly; external ones store a relationship id
            // from the shared cache.
            if (hyperlink.IsBookmarkLink) {
                writer.WriteAttribute(ResourceStrings.GetString(-1864994289), hyperlink.Address);
            } else {
                writer.WriteAttribute(ResourceStrings.GetString(-1864994192), GetExternalRelationshipId(hyperlink.Address));
            }
            if (!string.IsNullOrEmpty(hyperlink.ScreenTip)) {
                writer.WriteAttribute(ResourceStrings.GetString(-1864994203), hyperlink.ScreenTip);
            }
            if (!string.IsNullOrEmpty(hyperlink.TargetFrame)) {
                writer.WriteAttribute(ResourceStrings.GetString(-1864994219), hyperlink.TargetFrame);
            }
            WriteInlines(writer, hyperlink.DisplayInlines);
            writer.EndElement();
        }
    }

    /// <summary>
    /// External addresses share GetExternalRelationshipId's cache. Bookmark links are cached under
    /// a prefixed, trimmed key and added as non-external entries.
    /// </summary>
    string GetHyperlinkRelationshipId(GemBox.Document.Hyperlink hyperlink)
    {
        if (!hyperlink.IsBookmarkLink) {
            return GetExternalRelationshipId(hyperlink.Address);
        }

        string currentLinkKey = ResourceStrings.GetString(-1865220759) + hyperlink.Address.Trim();
        string relationshipId;
        if (relationshipIds.TryGetValue(currentLinkKey, out relationshipId)) {
            return relationshipId;
        }

        // The id number is the cache size plus one. The cache is also handed to the context, so
        // entries it adds move this numbering.
        relationshipId = ResourceStrings.GetString(-1864994236) + (relationshipIds.Count + 1).ToString();
        relationshipIds.Add(currentLinkKey, relationshipId);
        Relationships().Add(FontKey4.Create(ResourceStrings.GetString(-1864994124), currentLinkKey, false, relationshipId));
        return relationshipId;
    }

    /// <summary>
    /// Trims the address before lookup, so an address with and without surrounding spaces shares
    /// one id. A new address gets the prefix plus cache size plus one, so with two cached keys it
    /// gets 3. An entry flagged as external is added to the loaded list.
    /// </summary>
    string GetExternalRelationshipId(string address)
    {
        address = address.Trim();

        string relationshipId;
        if (relationshipIds.TryGetValue(address, out relationshipId)) {
            return relationshipId;
        }

        relationshipId = ResourceStrings.GetString(-1864994236) + (relationshipIds.Count + 1).ToString();
        relationshipIds.Add(address, relationshipId);
        Relationships().Add(FontKey4.Create(ResourceStrings.GetString(-1864994124), address, true, relationshipId));
        return relationshipId;
    }

    /// <summary>
    /// A field of type None with no instruction elements writes nothing. Otherwise the order is
    /// begin, instruction, and instruction elements. A separator follows only when results exist,
    /// then the results unless the type is DisplayBarcode, then the end.
    /// </summary>
    void WriteField(XmlContentWriter writer, GemBox.Document.Field field)
    {
        if (field.FieldType != GemBox.Document.FieldType.None || field.InstructionElements.Count > 0) {
            // These markers are PreservedFormField objects, so fieldDepth changes exactly as for
            // preserved field characters.
            WriteFieldCharacter(writer, FieldUtilities.CreateBeginMarker(field));
            WriteFieldInstruction(writer, field);
            WriteFieldElements(writer, field.InstructionElements);
            if (field.ResultElements.Count > 0) {
                WriteFieldCharacter(writer, FieldUtilities.CreateSeparatorMarker(field));
            }

            if (field.ResultElements.Count > 0 && field.FieldType != GemBox.Document.FieldType.DisplayBarcode) {
                WriteFieldElements(writer, field.ResultElements);
            }
            WriteFieldCharacter(writer, FieldUtilities.CreateEndMarker(field));
        }
    }

    /// <summary>
    /// Each inline is written as a one-item inline list. Paragraphs and tables first end the
    /// element open around the field content. After a table, the next inline or the end of the list
    /// starts a new element through ReopenRun.
    /// </summary>
    void WriteFieldElements(XmlContentWriter writer, GemBox.Document.ElementCollection fieldElements)
    {
        bool runOpened = true;
        for (int i = 0; i < fieldElements.Count; i++) {
            GemBox.Document.Element fieldElement = fieldElements[i];
            GemBox.Document.Inline inline = fieldElement as GemBox.Document.Inline;
            if (inline != null) {
                if (!runOpened) {
                    ReopenRun(writer);
                    runOpened = true;
                }
                WriteInlines(writer, new List<GemBox.Document.Inline>(1) {
                    inline
                });
                continue;
            }
            GemBox.Document.Paragraph paragraph = fieldElement as GemBox.Document.Paragraph;
            if (paragraph != null) {
                if (runOpened) {
                    writer.EndElement();
                }
                WriteParagraph(writer, paragraph, null);
                runOpened = true;
                continue;
            }

            GemBox.Document.Tables.Table table = fieldElement as GemBox.Document.Tables.Table;
            if (table != null) {
                if (runOpened) {
                    writer.EndElement();
                }
                WriteTable(writer, table);
                runOpened = false;
                continue;
            }
            throw new NotSupportedException(ResourceStrings.GetString(-1864994080) + fieldElements[i].ElementType);
        }

        // If the list ended with a table, an element is started again, so the element open on
        // entry is open again on return.
        if (!runOpened) {
            ReopenRun(writer);
        }
    }

    void ReopenRun(XmlContentWriter writer)
    {
        writer.StartElement(ResourceStrings.GetString(-1864991619));
    }

    /// <summary>
    /// Rewrites the hyperlink as a list of inlines. The list holds a begin character, a run with
    /// the field name and separator string, and a run with the instruction. Then come a separator
    /// character, the display inlines and an end character. WriteInlines routes each character
    /// through the PreservedFormField case, which also updates fieldDepth.
    /// </summary>
    void WriteHyperlinkAsField(XmlContentWriter writer, GemBox.Document.Hyperlink hyperlink)
    {
        List<GemBox.Document.Inline> inlinesReplacement = new List<GemBox.Document.Inline>();
        PreservedFormField beginCharacter = new PreservedFormField(hyperlink.Document);
        beginCharacter.SetAnchor(FieldCharType.Begin);
        inlinesReplacement.Add(beginCharacter);
        inlinesReplacement.Add(new GemBox.Document.Run(hyperlink.Document, FieldUtilities.GetFieldName(GemBox.Document.FieldType.Hyperlink) + ResourceStrings.GetString(-1865220374)));
        inlinesReplacement.Add(new GemBox.Document.Run(hyperlink.Document, MarkupHelpers.GetHyperlinkInstruction(hyperlink)));
        PreservedFormField separatorCharacter = new PreservedFormField(hyperlink.Document);
        separatorCharacter.SetAnchor(FieldCharType.Separator);
        inlinesReplacement.Add(separatorCharacter);
        inlinesReplacement.AddRange(hyperlink.DisplayInlines);
        PreservedFormField endCharacter = new PreservedFormField(hyperlink.Document);
        endCharacter.SetAnchor(FieldCharType.End);
        inlinesReplacement.Add(endCharacter);

        WriteInlines(writer, inlinesReplacement);
    }

    void WriteFieldCharacter(XmlContentWriter writer, PreservedFormField fieldElement)
    {
        WriteFieldCharElement(
            writer,
            GetFieldCharType(fieldElement.Anchor()),
            fieldElement.IsHidden(),
            fieldElement.IsReadOnly(),
            fieldElement.FormField(),
            fieldElement.FieldName(),
            fieldElement.CharFormat()?.Format
        );

        // Example: begin, separator and an unchecked end give +1, -1 and no change, so the depth
        // returns to where it started.
        switch (fieldElement.Anchor()) {
            case FieldCharType.Begin:
                fieldDepth++;
                break;
            case FieldCharType.Separator:
                fieldDepth--;
                break;
            case FieldCharType.End:
                if (fieldElement.IsChecked()) {
                    fieldDepth--;
                }
                break;
        }
    }

    /// <summary>
    /// Begin, separator and end map to their type strings; any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    static string GetFieldCharType(FieldCharType position)
    {
        switch (position) {
            case FieldCharType.Begin:
                return ResourceStrings.GetString(-1865398618);
            case FieldCharType.Separator:
                return ResourceStrings.GetString(-1865398320);
            case FieldCharType.End:
                return ResourceStrings.GetString(-1865398335);
            default:
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864994112), position, null);
        }
    }

    /// <summary>
    /// Always writes the name (empty string when null), enabled and calculate-on-exit. Macros and
    /// texts are written only when non-empty. It ends with the block for text, check box or
    /// drop-down fields, and other field types get only the common children.
    /// </summary>
    static void WriteFormFieldData(XmlContentWriter writer, GemBox.Document.FormFieldData formFieldData)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994445));
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994009), ResourceStrings.GetString(-1864992661), formFieldData.Name ?? string.Empty);
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994460), ResourceStrings.GetString(-1864992661), formFieldData.Enabled);
        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994476), ResourceStrings.GetString(-1864992661), formFieldData.CalculateOnExit);

        if (!string.IsNullOrEmpty(formFieldData.EntryMacro)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994495), ResourceStrings.GetString(-1864992661), formFieldData.EntryMacro);
        }

        if (!string.IsNullOrEmpty(formFieldData.ExitMacro)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994370), ResourceStrings.GetString(-1864992661), formFieldData.ExitMacro);
        }

        if (!string.IsNullOrEmpty(formFieldData.HelpText)) {
            WriteFormFieldText(writer, true, formFieldData.HelpText, formFieldData.IsHelpTextAutoEntry);
        }

        if (!string.IsNullOrEmpty(formFieldData.StatusText)) {
            WriteFormFieldText(writer, false, formFieldData.StatusText, formFieldData.IsStatusTextAutoEntry);
        }

        switch (formFieldData.GetFieldType()) {
            case GemBox.Document.FieldType.FormText:
                WriteTextInput(writer, (GemBox.Document.FormTextData) formFieldData);
                break;
            case GemBox.Document.FieldType.FormCheckBox:
                WriteCheckBox(writer, (GemBox.Document.FormCheckBoxData) formFieldData);
                break;
            case GemBox.Document.FieldType.FormDropDown:
                WriteDropDownList(writer, (GemBox.Document.FormDropDownData) formFieldData);
                break;
        }

        writer.EndElement();
    }

    /// <summary>
    /// The element name is the shared prefix plus a help or status suffix. The type attribute tells
    /// automatic entry apart from literal text.
    /// </summary>
    static void WriteFormFieldText(XmlContentWriter writer, bool isHelpText, string helpText, bool isHelpTextAutoEntry)
    {
        writer.StartElement(ResourceStrings.GetString(-1864991509) + (isHelpText ? ResourceStrings.GetString(-1865399053) : ResourceStrings.GetString(-1865399083)));
        writer.WriteAttribute(ResourceStrings.GetString(-1864994388), isHelpTextAutoEntry ? ResourceStrings.GetString(-1865399068) : ResourceStrings.GetString(-1865258864));
        writer.WriteAttribute(ResourceStrings.GetString(-1864992661), helpText);
        writer.EndElement();
    }

    /// <summary>
    /// Each child is left out at its default: Regular type, an empty default value, int.MaxValue
    /// length, or an empty format.
    /// </summary>
    static void WriteTextInput(XmlContentWriter writer, GemBox.Document.FormTextData formTextData)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994401));
        if (formTextData.TextType != GemBox.Document.FormTextType.Regular) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994388), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatFormTextType(formTextData.TextType));
        }
        if (!string.IsNullOrEmpty(formTextData.DefaultValue)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994419), ResourceStrings.GetString(-1864992661), formTextData.DefaultValue);
        }
        if (formTextData.MaximumLength != int.MaxValue) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994307), ResourceStrings.GetString(-1864992661), formTextData.MaximumLength);
        }
        if (!string.IsNullOrEmpty(formTextData.ValueFormat)) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994325), ResourceStrings.GetString(-1864992661), formTextData.ValueFormat);
        }
        writer.EndElement();
    }

    static void WriteCheckBox(XmlContentWriter writer, GemBox.Document.FormCheckBoxData formCheckBoxData)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994340));
        if (formCheckBoxData.Size.HasValue) {
            // Size is doubled and rounded with Math.Round's default to-even rule. So 10.5 gives
            // 21, while 10.25 gives 20.5, which rounds to 20. With no size, an empty element is
            // written instead.
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994357), ResourceStrings.GetString(-1864992661), (int) Math.Round(formCheckBoxData.Size.Value * 2.0));
        } else {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864994754));
        }
        if (formCheckBoxData.DefaultValue) {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864994419));
        }
        if (formCheckBoxData.Value.HasValue) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994771), ResourceStrings.GetString(-1864992661), formCheckBoxData.Value.Value);
        }
        writer.EndElement();
    }

    static void WriteDropDownList(XmlContentWriter writer, GemBox.Document.FormDropDownData formDropDownData)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994787));
        if (formDropDownData.SelectedItemIndex.HasValue) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994802), ResourceStrings.GetString(-1864992661), formDropDownData.SelectedItemIndex.Value);
        }
        // Default index 0 is omitted, and items are written in list order.
        if (formDropDownData.DefaultItemIndex != 0) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994419), ResourceStrings.GetString(-1864992661), formDropDownData.DefaultItemIndex);
        }
        foreach (string item in formDropDownData.Items) {
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994689), ResourceStrings.GetString(-1864992661), item);
        }
        writer.EndElement();
    }

    /// <summary>
    /// Returns one more than the largest key, and 0 for an empty sequence. Example: {3, 7, 1} gives
    /// 8.
    /// </summary>
    static int GetNextKey(IEnumerable<int> keys)
    {
        int maxKey = -1;
        foreach (int key in keys) {
            if (key > maxKey) {
                maxKey = key;
            }
        }
        return maxKey + 1;
    }

    /// <summary>
    /// Builds a paragraph holding only the given special character, with no space after and single
    /// line spacing under the Multiple rule.
    /// </summary>
    GemBox.Document.Paragraph CreateNoteSeparatorParagraph(GemBox.Document.SpecialCharacterType specialCharacterType)
    {
        return new GemBox.Document.Paragraph(GetDocumentModel(), new GemBox.Document.SpecialCharacter(GetDocumentModel(), specialCharacterType)) {
            ParagraphFormat = {
                SpaceAfter = 0,
                LineSpacing = 1,
                LineSpacingRule = GemBox.Document.LineSpacingRule.Multiple
            }
        };
    }

    /// <summary>
    /// Uses the footnote or endnote settings' notes when present, keeping only each tuple's note.
    /// Otherwise it returns two new notes keyed -1 for the separator and 0 for the continuation
    /// separator.
    /// </summary>
    Dictionary<int, GemBox.Document.Note> GetNotes(GemBox.Document.NoteType type)
    {
        Dictionary<int, Tuple<GemBox.Document.Note, bool>> notesDictionary = type == GemBox.Document.NoteType.Footnote ? GetDocumentModel().Settings.Footnote.Notes : GetDocumentModel().Settings.Endnote.Notes;
        if (notesDictionary != null) {
            return notesDictionary.ToDictionary(d => d.Key, d => d.Value.Item1);
        }

        return new Dictionary<int, GemBox.Document.Note> {
            { -1, new GemBox.Document.Note(GetDocumentModel(), type, CreateNoteSeparatorParagraph(GemBox.Document.SpecialCharacterType.Separator)) },
            { 0, new GemBox.Document.Note(GetDocumentModel(), type, CreateNoteSeparatorParagraph(GemBox.Document.SpecialCharacterType.ContinuationSeparator)) }
        };
    }

    /// <summary>
    /// False when the cell ends in a paragraph that is a single floating-table text box ending in
    /// a table, or in a content control whose last block is not a paragraph.
    /// </summary>
    static bool HasValidCellEnding(GemBox.Document.Tables.TableCell tableCell)
    {
        // A cell with no blocks is accepted as a valid ending.
        if (tableCell.Blocks.Count == 0) {
            return true;
        }

        GemBox.Document.TextBox textBox;

        GemBox.Document.Block lastBlock = tableCell.Blocks[tableCell.Blocks.Count - 1];
        GemBox.Document.Paragraph paragraph = lastBlock as GemBox.Document.Paragraph;
        if (paragraph != null) {
            return !(paragraph.Inlines.Count == 1 && (textBox = paragraph.Inlines[0] as GemBox.Document.TextBox) != null && textBox.GetFloatingTableProperties() != null && textBox.Blocks.LastOrDefault() is GemBox.Document.Tables.Table);
        }
        GemBox.Document.CustomMarkups.BlockContentControl blockContentControl = lastBlock as GemBox.Document.CustomMarkups.BlockContentControl;
        if (blockContentControl != null) {
            return blockContentControl.Blocks[blockContentControl.Blocks.Count - 1] is GemBox.Document.Paragraph;
        }

        return true;
    }

    /// <summary>
    /// Builds a detached copy of the cell holding deep clones of the control's blocks, so writing
    /// does not move the original blocks. Markers whose IsLocked() is false go outside the content
    /// control, and locked ones go inside around the cell. In both groups, start markers come
    /// before the content and end markers after it.
    /// </summary>
    void WriteCellContentControl(XmlContentWriter writer, GemBox.Document.Tables.TableCell parentCell, CellMergeInfo childTableLook, GemBox.Document.CustomMarkups.BlockContentControl blockContentControl)
    {
        GemBox.Document.Tables.TableCell tempCell = parentCell.Clone(false);
        foreach (GemBox.Document.Block block in blockContentControl.Blocks) {
            tempCell.Blocks.Add(block.Clone(true));
        }

        CellFormat coreTableCellProperties = (parentCell.FormatData as CellFormat) ?? new CellFormat();

        foreach (RangeMarker cnfStyle in coreTableCellProperties.GetMarkers().GetStartMarkers().Where(k => !k.IsLocked())) {
            writer.WriteRawContent(cnfStyle.GetXml());
        }

        this.WriteContentControl(writer, blockContentControl, () =>
        {
            foreach (RangeMarker cnfStyle in coreTableCellProperties.GetMarkers().GetStartMarkers().Where(k => k.IsLocked())) {
                writer.WriteRawContent(cnfStyle.GetXml());
            }

            WriteCell(writer, tempCell, childTableLook, true);

            foreach (RangeMarker cnfStyle in coreTableCellProperties.GetMarkers().GetEndMarkers().Where(k => k.IsLocked())) {
                writer.WriteRawContent(cnfStyle.GetXml());
            }
        });

        foreach (RangeMarker cnfStyle in coreTableCellProperties.GetMarkers().GetEndMarkers().Where(k => !k.IsLocked())) {
            writer.WriteRawContent(cnfStyle.GetXml());
        }
    }

    /// <summary>
    /// Custom XML and smart tag starts open one element each, and a structured document tag opens
    /// two; WriteMarkEnd closes by kind to match.
    /// </summary>
    static void WriteMarkStart(XmlContentWriter writer, ElementMark element)
    {
        switch (element.Kind()) {
            case MarkupKind.CustomXml:
                WriteCustomXmlStart(writer, (CustomXmlPartInfo) element);
                break;
            case MarkupKind.StructuredDocumentTag:
                WriteContentControl(writer, (StructuredTag) element);
                break;
            case MarkupKind.SmartTag:
                WriteSmartTagMarkStart(writer, (SmartTagInfo) element);
                break;
        }
    }

    /// <summary>
    /// Schema, store id and raw part XML are each written only when non-empty, and the element is
    /// left open.
    /// </summary>
    static void WriteCustomXmlStart(XmlContentWriter writer, CustomXmlPartInfo element)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994655));

        if (!string.IsNullOrEmpty(element.GetSchemaName())) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864994657), element.GetSchemaName());
        }

        if (!string.IsNullOrEmpty(element.GetStoreId())) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864994685), element.GetStoreId());
        }

        if (!string.IsNullOrEmpty(element.GetPartName())) {
            writer.WriteRawContent(element.GetPartName());
        }
    }

    /// <summary>
    /// Opens the outer element and then its content element, with any raw start and properties XML
    /// between them. Both stay open until WriteMarkEnd.
    /// </summary>
    static void WriteContentControl(XmlContentWriter writer, StructuredTag element)
    {
        writer.StartElement(ResourceStrings.GetString(-1864992731));

        if (!string.IsNullOrEmpty(element.GetStartXml())) {
            writer.WriteRawContent(element.GetStartXml());
        }

        if (!string.IsNullOrEmpty(element.GetPropertiesXml())) {
            writer.WriteRawContent(element.GetPropertiesXml());
        }

        writer.StartElement(ResourceStrings.GetString(-1864992742));
    }

    /// <summary>
    /// Uri and element name reuse the attribute names of the custom XML start, and the element is
    /// left open.
    /// </summary>
    static void WriteSmartTagMarkStart(XmlContentWriter writer, SmartTagInfo element)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994573));

        if (!string.IsNullOrEmpty(element.GetUri())) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864994657), element.GetUri());
        }

        if (!string.IsNullOrEmpty(element.GetElementName())) {
            writer.WriteAttribute(ResourceStrings.GetString(-1864994685), element.GetElementName());
        }

        if (!string.IsNullOrEmpty(element.GetPropertiesXml())) {
            writer.WriteRawContent(element.GetPropertiesXml());
        }
    }

    /// <summary>
    /// Ends two elements for a structured document tag and one for every other kind.
    /// </summary>
    static void WriteMarkEnd(XmlContentWriter writer, MarkupKind elementType)
    {
        if (elementType == MarkupKind.StructuredDocumentTag) {
            writer.EndElement();
        }

        writer.EndElement();
    }

    public int GetSectionCount()
    {
        return GetSettings().GetSectionCount();
    }

    /// <summary>
    /// Relationships are scoped through CollectItems(element). The element is passed as
    /// CachedResource only when it has a parent and is of that type; otherwise null is passed.
    /// </summary>
    public string GetContentLink(GemBox.Document.Content value, GemBox.Document.Element element = null)
    {
        return writeContext.AddImageRelationship(value, relationshipIds, loadedParts, CollectItems(element), element?.Parent == null ? null : element as CachedResource);
    }

    public string GetOleObjectLink(GemBox.Document.OleObject oleObject)
    {
        return writeContext.AddOleObjectRelationship(oleObject, relationshipIds, loadedParts, CollectItems(oleObject));
    }

    /// <summary>
    /// An empty collection still gets one empty child element, so the body is never empty.
    /// Otherwise the blocks go through WriteBlocks with no finallyExec.
    /// </summary>
    public void WriteBody(XmlContentWriter writer, GemBox.Document.BlockCollection blocks)
    {
        writer.StartElement(ResourceStrings.GetString(-1864994590));

        if (blocks.Count > 0) {
            WriteBlocks(writer, blocks, null);
        } else {
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864991619));
        }

        writer.EndElement();
    }

    /// <summary>
    /// Forwards to the context with the shared id cache and loaded list, so ids stay unique across
    /// all relationship kinds.
    /// </summary>
    public string GetObjectReference(object value)
    {
        return writeContext.GetObjectRelationId(value, relationshipIds, loadedParts);
    }

    /// <summary>
    /// Mutable holder for the revision wrapper open in one WriteInlines call; UpdateRevision reads
    /// and replaces it on the stack top.
    /// </summary>
    sealed class FieldState
    {
        Revision2 fieldRevision;

        public Revision2 GetFieldRevision()
        {
            return fieldRevision;
        }

        public void SetFieldRevision(Revision2 revision)
        {
            fieldRevision = revision;
        }
    }
}

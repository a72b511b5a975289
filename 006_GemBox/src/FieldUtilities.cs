/*
 * Converts fields between two forms: live Field and TableOfEntries objects, and a flat run of
 * PreservedFormField markers (begin, optional separator, end) with the instruction and result
 * content placed between them. FlattenFields goes from objects to markers, working deepest first.
 * UpdateFieldRanges goes back the other way: it reads each marker-delimited FieldRange, takes the
 * field type from the leading name in the instruction, and swaps the markers for a new Field or
 * TableOfEntries. The two directions share the name tables, InsertContent and the
 * instruction-prefix parser. The begin marker carries the field's flags, form data, name and
 * format, which CreateField reads back.
 */
using System.Linq;

internal static class FieldUtilities {
    /// <summary>
    /// Keys are compared with OrdinalIgnoreCase, so GetFieldType matches a name in any letter case.
    /// FieldType.Unknown has no entry here. Each FieldType may appear only once as a value, because
    /// FieldNamesByType is built from this table with ToDictionary, which throws on a duplicate
    /// key.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, GemBox.Document.FieldType> FieldTypesByName = new System.Collections.Generic.Dictionary<string, GemBox.Document.FieldType>((System.Collections.Generic.IEqualityComparer<string>)System.StringComparer.OrdinalIgnoreCase){
            { ResourceStrings.GetString(-1865336307), GemBox.Document.FieldType.CreateDate },
            { ResourceStrings.GetString(-1865336196), GemBox.Document.FieldType.Date },
            { ResourceStrings.GetString(-1865336223), GemBox.Document.FieldType.EditTime },
            { ResourceStrings.GetString(-1865336238), GemBox.Document.FieldType.PrintDate },
            { ResourceStrings.GetString(-1865336254), GemBox.Document.FieldType.SaveDate },
            { ResourceStrings.GetString(-1865336141), GemBox.Document.FieldType.Time },
            { ResourceStrings.GetString(-1865336136), GemBox.Document.FieldType.Compare },
            { ResourceStrings.GetString(-1865336150), GemBox.Document.FieldType.DocVariable },
            { ResourceStrings.GetString(-1865336168), GemBox.Document.FieldType.GoToButton },
            { ResourceStrings.GetString(-1865336073), GemBox.Document.FieldType.If },
            { ResourceStrings.GetString(-1865336066), GemBox.Document.FieldType.MacroButton },
            { ResourceStrings.GetString(-1865336084), GemBox.Document.FieldType.Print },
            { ResourceStrings.GetString(-1865336112), GemBox.Document.FieldType.Author },
            { ResourceStrings.GetString(-1865336125), GemBox.Document.FieldType.Comments },
            { ResourceStrings.GetString(-1865336524), GemBox.Document.FieldType.DocProperty },
            { ResourceStrings.GetString(-1865336542), GemBox.Document.FieldType.FileName },
            { ResourceStrings.GetString(-1865336557), GemBox.Document.FieldType.FileSize },
            { ResourceStrings.GetString(-1865336572), GemBox.Document.FieldType.Info },
            { ResourceStrings.GetString(-1865336567), GemBox.Document.FieldType.Keywords },
            { ResourceStrings.GetString(-1865336454), GemBox.Document.FieldType.LastSavedBy },
            { ResourceStrings.GetString(-1865336472), GemBox.Document.FieldType.NumChars },
            { ResourceStrings.GetString(-1865336487), GemBox.Document.FieldType.NumPages },
            { ResourceStrings.GetString(-1865336502), GemBox.Document.FieldType.NumWords },
            { ResourceStrings.GetString(-1865336389), GemBox.Document.FieldType.Subject },
            { ResourceStrings.GetString(-1865336403), GemBox.Document.FieldType.Template },
            { ResourceStrings.GetString(-1865336418), GemBox.Document.FieldType.Title },
            { ResourceStrings.GetString(-1865223430), GemBox.Document.FieldType.Formula },
            { ResourceStrings.GetString(-1865336446), GemBox.Document.FieldType.Advance },
            { ResourceStrings.GetString(-1865336332), GemBox.Document.FieldType.Eq },
            { ResourceStrings.GetString(-1865414601), GemBox.Document.FieldType.Symbol },
            { ResourceStrings.GetString(-1865336325), GemBox.Document.FieldType.Index },
            { ResourceStrings.GetString(-1865336337), GemBox.Document.FieldType.RD },
            { ResourceStrings.GetString(-1865336362), GemBox.Document.FieldType.TA },
            { ResourceStrings.GetString(-1865336355), GemBox.Document.FieldType.TC },
            { ResourceStrings.GetString(-1865336380), GemBox.Document.FieldType.TOA },
            { ResourceStrings.GetString(-1865336374), GemBox.Document.FieldType.TOC },
            { ResourceStrings.GetString(-1865336784), GemBox.Document.FieldType.XE },
            { ResourceStrings.GetString(-1865336793), GemBox.Document.FieldType.AutoText },
            { ResourceStrings.GetString(-1865336792), GemBox.Document.FieldType.AutoTextList },
            { ResourceStrings.GetString(-1865336827), GemBox.Document.FieldType.Bibliography },
            { ResourceStrings.GetString(-1865336718), GemBox.Document.FieldType.Citation },
            { ResourceStrings.GetString(-1865336733), GemBox.Document.FieldType.Hyperlink },
            { ResourceStrings.GetString(-1865336749), GemBox.Document.FieldType.IncludePicture },
            { ResourceStrings.GetString(-1865336754), GemBox.Document.FieldType.IncludeText },
            { ResourceStrings.GetString(-1865336644), GemBox.Document.FieldType.Link },
            { ResourceStrings.GetString(-1865336671), GemBox.Document.FieldType.NoteRef },
            { ResourceStrings.GetString(-1865336685), GemBox.Document.FieldType.PageRef },
            { ResourceStrings.GetString(-1865336699), GemBox.Document.FieldType.Quote },
            { ResourceStrings.GetString(-1865336695), GemBox.Document.FieldType.Ref },
            { ResourceStrings.GetString(-1865336577), GemBox.Document.FieldType.StyleRef },
            { ResourceStrings.GetString(-1865336608), GemBox.Document.FieldType.AddressBlock },
            { ResourceStrings.GetString(-1865336611), GemBox.Document.FieldType.Ask },
            { ResourceStrings.GetString(-1865336637), GemBox.Document.FieldType.Database },
            { ResourceStrings.GetString(-1865334988), GemBox.Document.FieldType.FillIn },
            { ResourceStrings.GetString(-1865335001), GemBox.Document.FieldType.GreetingLine },
            { ResourceStrings.GetString(-1865335020), GemBox.Document.FieldType.MergeField },
            { ResourceStrings.GetString(-1865335037), GemBox.Document.FieldType.MergeRec },
            { ResourceStrings.GetString(-1865334924), GemBox.Document.FieldType.MergeSeq },
            { ResourceStrings.GetString(-1865334939), GemBox.Document.FieldType.Next },
            { ResourceStrings.GetString(-1865334934), GemBox.Document.FieldType.NextIf },
            { ResourceStrings.GetString(-1865334947), GemBox.Document.FieldType.Set },
            { ResourceStrings.GetString(-1865334973), GemBox.Document.FieldType.SkipIf },
            { ResourceStrings.GetString(-1865334858), GemBox.Document.FieldType.AutoNum },
            { ResourceStrings.GetString(-1865334856), GemBox.Document.FieldType.AutoNumLgl },
            { ResourceStrings.GetString(-1865334889), GemBox.Document.FieldType.AutoNumOut },
            { ResourceStrings.GetString(-1865334906), GemBox.Document.FieldType.BarCode },
            { ResourceStrings.GetString(-1865334904), GemBox.Document.FieldType.ListNum },
            { ResourceStrings.GetString(-1865334790), GemBox.Document.FieldType.Page },
            { ResourceStrings.GetString(-1865334801), GemBox.Document.FieldType.RevNum },
            { ResourceStrings.GetString(-1865334830), GemBox.Document.FieldType.Section },
            { ResourceStrings.GetString(-1865334844), GemBox.Document.FieldType.SectionPages },
            { ResourceStrings.GetString(-1865335247), GemBox.Document.FieldType.Seq },
            { ResourceStrings.GetString(-1865335257), GemBox.Document.FieldType.UserAddress },
            { ResourceStrings.GetString(-1865335275), GemBox.Document.FieldType.UserInitials },
            { ResourceStrings.GetString(-1865335294), GemBox.Document.FieldType.UserName },
            { ResourceStrings.GetString(-1865335181), GemBox.Document.FieldType.FormCheckBox },
            { ResourceStrings.GetString(-1865335200), GemBox.Document.FieldType.FormDropDown },
            { ResourceStrings.GetString(-1865335203), GemBox.Document.FieldType.FormText },
            { ResourceStrings.GetString(-1865335218), GemBox.Document.FieldType.DisplayBarcode },
            { ResourceStrings.GetString(-1865335111), GemBox.Document.FieldType.MergeBarcode }
        };

    /// <summary>
    /// Reverse of FieldTypesByName, used by GetFieldName to write a field's name back into a run
    /// when a field is flattened.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<GemBox.Document.FieldType, string> FieldNamesByType =
        FieldTypesByName.ToDictionary(pair => pair.Value, pair => pair.Key);

    /// <summary>
    /// A name that is not in the table gives FieldType.Unknown rather than an error. A null name
    /// makes the dictionary lookup throw ArgumentNullException.
    /// </summary>
    public static GemBox.Document.FieldType GetFieldType(string name) {
        return FieldTypesByName.TryGetValue(name, out GemBox.Document.FieldType fieldType) ? fieldType : GemBox.Document.FieldType.Unknown;
    }

    /// <summary>
    /// Throws NotSupportedException for any type with no name in the table, FieldType.Unknown
    /// included. FlattenField checks for Unknown before calling this, while FlattenTableOfEntries
    /// calls it without that check.
    /// </summary>
    public static string GetFieldName(GemBox.Document.FieldType fieldType) {
        return FieldNamesByType.TryGetValue(fieldType, out string name) ? name : throw new System.NotSupportedException(ResourceStrings.GetString(-1865335146) + fieldType);
    }

    /// <summary>
    /// Fields are sorted by depth, deepest first, so a nested field becomes markers before the
    /// field that contains it is flattened. The list is copied first because each flatten step
    /// changes the tree being walked. Tables of entries are handled only after all plain fields,
    /// from their own snapshot.
    /// </summary>
    public static void FlattenFields(GemBox.Document.DocumentModel document) {
        System.Collections.Generic.IEnumerable<GemBox.Document.Field> fields = ElementTreeHelper.EnumerateElements(document, true, true, new System.Collections.Generic.List<GemBox.Document.ElementType>(1) { GemBox.Document.ElementType.Field }).Cast<GemBox.Document.Field>();
        foreach (GemBox.Document.Field field in fields.OrderByDescending(item => ElementTreeHelper.GetDepth(item)).ToList()) {
            FlattenField(field);
        }
        foreach (GemBox.Document.Element element in document.GetChildElements(true, new[] { GemBox.Document.ElementType.TableOfEntries }).ToList()) {
            FlattenTableOfEntries((GemBox.Document.TableOfEntries)element);
        }
    }

    /// <summary>
    /// Writes, in document order at the field's start, the begin marker, a name run when the type
    /// is known, the instruction elements, the separator and results when there are results, and
    /// the end marker, then removes the now empty field.
    /// </summary>
    private static void FlattenField(GemBox.Document.Field field) {
        GemBox.Document.ContentPosition position = field.Content.Start;
        // All three markers are built before any content is moved. CreateEndMarker reads
        // ResultElements.Count, which would be zero once the results were detached further down.
        PreservedFormField beginMarker = CreateBeginMarker(field);
        PreservedFormField separatorMarker = CreateSeparatorMarker(field);
        PreservedFormField endMarker = CreateEndMarker(field);
        position.InsertElement(beginMarker, null);
        if (field.FieldType != GemBox.Document.FieldType.Unknown) {
            // The name run takes a clone of the field's character format and a copy of its change
            // info, so the written name keeps the field's look and revision state.
            GemBox.Document.Run nameRun = new GemBox.Document.Run(
                field.Document,
                GetFieldName(field.FieldType) + ResourceStrings.GetString(-1865220374)) {
                CharacterFormat = field.CharacterFormat.Clone(true)
            };
            nameRun.SetChangeInfo(field.GetChangeInfo()?.Copy());
            position.InsertElement(nameRun, null);
        }

        // The instruction list is copied, then each element is removed from the field before it is
        // reinserted at the position.
        InsertContent(position, field.InstructionElements.ToList().Select(DetachElement).ToList());

        // A field with no results gets no separator marker. The end marker's checked flag records
        // the same fact.
        if (field.ResultElements.Count > 0) {
            position.InsertElement(separatorMarker, null);
            InsertContent(position, field.ResultElements.ToList().Select(DetachElement).ToList());
        }

        position.InsertElement(endMarker, null);

        ElementTreeHelper.GetParentCollection(field).RemoveElement(field);
    }

    /// <summary>
    /// The begin marker stores IsDirty as hidden, IsLocked as read-only, plus the form data,
    /// original name, character format and change info. CreateField reads these back in the same
    /// pairs when the markers are turned into a field again.
    /// </summary>
    public static PreservedFormField CreateBeginMarker(GemBox.Document.Field field) {
        PreservedFormField marker = new PreservedFormField(field.Document);
        marker.SetAnchor(FieldCharType.Begin);
        marker.SetHidden(field.IsDirty);
        marker.SetReadOnly(field.IsLocked);
        marker.SetFormField(field.FormData);
        marker.SetFieldName(field.GetOriginalName());
        marker.SetCharFormat(field.CharacterFormat);
        marker.SetChangeInfo(field.GetChangeInfo()?.Copy());
        return marker;
    }

    /// <summary>
    /// The separator marker holds only its anchor kind and a copy of the field's change info.
    /// </summary>
    public static PreservedFormField CreateSeparatorMarker(GemBox.Document.Field field) {
        PreservedFormField marker = new PreservedFormField(field.Document);
        marker.SetAnchor(FieldCharType.Separator);
        marker.SetChangeInfo(field.GetChangeInfo()?.Copy());
        return marker;
    }

    /// <summary>
    /// The checked flag is true only when the field had no result elements.
    /// </summary>
    public static PreservedFormField CreateEndMarker(GemBox.Document.Field field) {
        PreservedFormField marker = new PreservedFormField(field.Document);
        marker.SetAnchor(FieldCharType.End);
        marker.SetChecked(field.ResultElements.Count == 0);
        marker.SetChangeInfo(field.GetChangeInfo()?.Copy());
        return marker;
    }

    /// <summary>
    /// Inserts elements at the position without keeping formatting and returns the inserted span.
    /// When a trailing paragraph or section has split the target paragraph, it merges the pieces
    /// back together.
    /// </summary>
    private static ContentSpan InsertContent(GemBox.Document.ContentPosition position,
        System.Collections.Generic.IList<GemBox.Document.Element> elements) {
        bool insertsBlocksAtStart;
        // Worked out before inserting, because the position changes afterwards. It is true when
        // the position is at offset 0 of the first inline of a paragraph and every element is a
        // block; the blocks then sit before that paragraph and nothing needs merging.
        if (position.GetOffset() == 0
         && position.Parent is GemBox.Document.Inline startInline
         && position.Parent.Parent is GemBox.Document.Paragraph startParagraph
         && startParagraph.Inlines.IndexOf(startInline) == 0) {
            insertsBlocksAtStart = elements.All(element => element is GemBox.Document.Block);
        } else {
            insertsBlocksAtStart = false;
        }

        CloneOptions options = new CloneOptions();
        options.SetKeepFormatting(false);
        ContentSpan span = position.InsertElements(elements, null, options);

        // The span is returned unmerged when there is nothing to merge: no elements, a last
        // element that is neither a paragraph nor a section, a position that is not inside an
        // inline within a paragraph, or an inline that is not the paragraph's first.
        if (insertsBlocksAtStart
         || elements.Count == 0
         || !(elements[elements.Count - 1] is GemBox.Document.Paragraph) && !(elements[elements.Count - 1] is GemBox.Document.Section)
         || !(position.Parent is GemBox.Document.Inline parentInline)
         || !(parentInline.Parent is GemBox.Document.Paragraph parentParagraph)
         || parentParagraph.Inlines.IndexOf(parentInline) > 0) {
            return span;
        }

        // When the last inserted element is a section, the section holding the paragraph is first
        // merged into its previous sibling section, so the paragraph merge below happens inside
        // one section.
        if (elements[elements.Count - 1] is GemBox.Document.Section) {
            GemBox.Document.Element section = parentParagraph.GetParentElements(new[] { GemBox.Document.ElementType.Section }).FirstOrDefault();
            if (section == null) {
                return span;
            }

            ElementTreeHelper.MergeInto(ElementTreeHelper.GetPreviousSibling(section), section);
        }

        // The paragraph that now holds the position is merged into the block just before it.
        GemBox.Document.Element previous = ElementTreeHelper.GetPreviousSibling(parentParagraph);

        GemBox.Document.ContentPosition mergePosition;
        // The returned span ends at the seam of the merge. That is the end of the previous
        // paragraph's last inline when it has inlines, else the start of this paragraph's first
        // inline, else the end of the inserted span.
        if (previous is GemBox.Document.Paragraph previousParagraph && previousParagraph.Inlines.Count > 0) {
            mergePosition = previousParagraph.Inlines[previousParagraph.Inlines.Count - 1].Content.End;
        } else if (parentParagraph.Inlines.Count > 0) {
            mergePosition = parentParagraph.Inlines[0].Content.Start;
        } else {
            mergePosition = span.End();
        }

        ElementTreeHelper.MergeInto(previous, parentParagraph);

        return new ContentSpan(span.Start(), mergePosition, mergePosition);
    }

    /// <summary>
    /// Replaces a table of entries with its entry blocks, puts begin marker, name run, instruction
    /// run and separator at the start of the first entry, and the end marker at the end of the last
    /// entry.
    /// </summary>
    private static void FlattenTableOfEntries(GemBox.Document.TableOfEntries table) {
        GemBox.Document.ContentPosition position = table.Content.Start;
        // The index is taken before the entries go in. For example, with the table at index 3 and
        // two entries, the entries take 3 and 4 and the table moves to 5. Index 3 then gets the
        // begin group and IndexOf(table) - 1, that is 4, gets the end marker.
        int index = ElementTreeHelper.GetParentCollection(table).IndexOf(table);

        PreservedFormField beginMarker = new PreservedFormField(table.Document);
        beginMarker.SetAnchor(FieldCharType.Begin);
        beginMarker.SetHidden(table.IsDirty);
        beginMarker.SetReadOnly(table.IsLocked);

        PreservedFormField separatorMarker = new PreservedFormField(table.Document);
        separatorMarker.SetAnchor(FieldCharType.Separator);

        PreservedFormField endMarker = new PreservedFormField(table.Document);
        endMarker.SetAnchor(FieldCharType.End);

        GemBox.Document.Run nameRun = new GemBox.Document.Run(
            table.Document,
            GetFieldName(table.FieldType) + (!string.IsNullOrEmpty(table.InstructionText) ? ResourceStrings.GetString(-1865220374) : string.Empty)
        );

        System.Collections.Generic.IEnumerable<GemBox.Document.Element> entries;
        // A table with no entries still gets one empty paragraph, so there is a block to carry the
        // markers.
        if (table.Entries.Count > 0) {
            entries = table.Entries.ToList().Select<GemBox.Document.Block, GemBox.Document.Element>(DetachElement);
        } else {
            entries = new ElementList<GemBox.Document.Element>(new GemBox.Document.Paragraph(table.Document));
        }

        position.InsertElements(entries, null, null);

        ElementTreeHelper.GetParentCollection(table)[index].Content.Start.InsertElements(new ItemSequence<GemBox.Document.Element>(new GemBox.Document.Element[] { beginMarker, nameRun, new GemBox.Document.Run(table.Document, table.InstructionText), separatorMarker }), null, null);
        ElementTreeHelper.GetParentCollection(table)[ElementTreeHelper.GetParentCollection(table).IndexOf(table) - 1].Content.End.InsertElement(endMarker, null);

        ElementTreeHelper.GetParentCollection(table).RemoveElement(table);
    }

    /// <summary>
    /// Returns the same element after removing it from its parent collection, if it has one, so it
    /// can be used inside Select.
    /// </summary>
    private static GemBox.Document.Element DetachElement(GemBox.Document.Element element) {
        ElementTreeHelper.GetParentCollection(element)?.RemoveElement(element);
        return element;
    }

    /// <summary>
    /// Ranges are converted deepest nesting level first, so inner ranges are already Field objects
    /// when an outer range's content is read.
    /// </summary>
    public static void UpdateFieldRanges(System.Collections.Generic.IList<FieldRange> ranges) {
        foreach (FieldRange range in ranges.OrderByDescending(item => item.GetNestingLevel())) {
            ConvertFieldRange(range);
        }
    }

    /// <summary>
    /// Field types listed in TableOfEntries.TableFieldTypes become a block-level TableOfEntries.
    /// All other types become an inline Field.
    /// </summary>
    private static void ConvertFieldRange(FieldRange range) {
        GemBox.Document.Field field = CreateField(range, out GemBox.Document.BookmarkStart bookmark);

        if (GemBox.Document.TableOfEntries.TableFieldTypes.Contains(field.FieldType)) {
            ReplaceWithTableOfEntries(range, field, bookmark);
        } else {
            ReplaceWithField(range, field, bookmark);
        }
    }

    /// <summary>
    /// Deletes everything from just after the begin marker through the end marker. It then inserts
    /// the leading bookmark, if any, and the field at the begin marker, and finally removes the
    /// begin marker itself.
    /// </summary>
    private static void ReplaceWithField(FieldRange range, GemBox.Document.Field field, GemBox.Document.BookmarkStart bookmark) {
        new GemBox.Document.ContentRange(range.GetBeginMarker().Content.End, range.GetEndMarker().Content.End).Delete();

        if (bookmark != null) {
            range.GetBeginMarker().Content.Start.InsertElement(bookmark, null);
        }

        range.GetBeginMarker().Content.Start.InsertElement(field, null);

        ElementTreeHelper.GetParentCollection(range.GetBeginMarker())?.RemoveElement(range.GetBeginMarker());
    }

    /// <summary>
    /// The start may be moved back to the start of the marker's paragraph, and the end forward to
    /// the paragraph's end. The new table is inserted at the start, and the content between start
    /// and end is deleted.
    /// </summary>
    private static void ReplaceWithTableOfEntries(FieldRange range, GemBox.Document.Field field, GemBox.Document.BookmarkStart bookmark) {
        GemBox.Document.TableOfEntries table = CreateTableOfEntries(range, field);

        GemBox.Document.ContentPosition start = GetTableInsertionPosition(range, out System.Collections.Generic.IList<GemBox.Document.Inline> comments);

        GemBox.Document.ContentPosition end = range.GetEndMarker().Content.End;

        // The end grows to the paragraph's end only when the end marker is the last item up to
        // that block and the paragraph holds something besides markers.
        if (end.Parent is GemBox.Document.Inline endInline) {
            GemBox.Document.Paragraph paragraph = endInline.GetAncestors(element => element is GemBox.Document.Block).FirstOrDefault() as GemBox.Document.Paragraph;
            if (paragraph != null && paragraph.Inlines.Any(inline => !(inline is PreservedFormField))) {
                if (ElementTreeHelper.IsLastChainUpTo(endInline, paragraph)) {
                    end = paragraph.Content.End;
                }
            }
        }

        // Each comment is inserted at the very start of the entries. Going through them in reverse
        // leaves them in their original order, and the bookmark, inserted after them, ends up
        // before them.
        foreach (GemBox.Document.Inline comment in comments.Reverse()) {
            table.Entries.Content.Start.InsertElement(comment, null);
        }

        if (bookmark != null) {
            table.Entries.Content.Start.InsertElement(bookmark, null);
        }

        start.InsertElement(table, null);

        new GemBox.Document.ContentRange(start, end).Delete();
    }

    /// <summary>
    /// When no other marker comes before the begin marker in its paragraph, the table goes at the
    /// paragraph's start. Any comment start or end before the marker is taken out and returned so
    /// it can move into the table. Otherwise the begin marker's own position is used and the list
    /// stays empty.
    /// </summary>
    private static GemBox.Document.ContentPosition GetTableInsertionPosition(
        FieldRange range, out System.Collections.Generic.IList<GemBox.Document.Inline> comments) {
        comments = new System.Collections.Generic.List<GemBox.Document.Inline>();

        GemBox.Document.ContentPosition position = range.GetBeginMarker().Content.Start;

        if (position.Parent is GemBox.Document.Inline beginInline
         && beginInline.Parent is GemBox.Document.Paragraph paragraph
         && paragraph.Inlines.IndexOf(beginInline) is var index
         && paragraph.Inlines.Take(index).All(inline => !(inline is PreservedFormField))) {
            foreach (GemBox.Document.Inline inline in paragraph.Inlines.Take(index).ToList()) {
                bool isComment = inline is GemBox.Document.CommentStart || inline is GemBox.Document.CommentEnd;
                if (isComment) {
                    paragraph.Inlines.Remove(inline);
                    comments.Add(inline);
                }
            }

            position = paragraph.Content.Start;
        }

        return position;
    }

    /// <summary>
    /// The paragraph holding the separator marker is used as the template for the first entry. It
    /// is null when the range has no separator.
    /// </summary>
    private static GemBox.Document.TableOfEntries CreateTableOfEntries(FieldRange range, GemBox.Document.Field field) {
        GemBox.Document.Paragraph paragraph = range.GetSeparatorMarker()?.GetParentElements(new[] { GemBox.Document.ElementType.Paragraph }).FirstOrDefault() as GemBox.Document.Paragraph;
        return CreateTableOfEntries(field, paragraph);
    }

    /// <summary>
    /// Builds a table with the field's type, instruction text and flags. Its entries are cloned
    /// from the field's results, with no paragraph given, a new empty one is used as the template.
    /// </summary>
    public static GemBox.Document.TableOfEntries CreateTableOfEntries(
        GemBox.Document.Field field, GemBox.Document.Paragraph paragraph) {
        if (paragraph == null) {
            paragraph = new GemBox.Document.Paragraph(field.Document);
        }

        GemBox.Document.TableOfEntries table = new GemBox.Document.TableOfEntries(
            field.Document, field.FieldType, field.GetInstructionText(), System.Array.Empty<GemBox.Document.Block>()) {
            IsDirty = field.IsDirty,
            IsLocked = field.IsLocked
        };

        System.Collections.Generic.List<GemBox.Document.Block> blocks = new System.Collections.Generic.List<GemBox.Document.Block>();

        // Inline results before the first non-inline element are cloned into a shallow copy of the
        // template paragraph. The switch below skips inline elements, so they are placed only
        // here.
        System.Collections.Generic.List<GemBox.Document.Inline> leadingInlines =
            field.ResultElements.TakeWhile(element => element is GemBox.Document.Inline).Cast<GemBox.Document.Inline>().Select((GemBox.Document.Inline inline) => inline.Clone(true)).ToList();

        GemBox.Document.Paragraph firstParagraph = paragraph.Clone(false);
        CollectionHelper.AddRange(firstParagraph.Inlines, leadingInlines);
        blocks.Add(firstParagraph);

        foreach (GemBox.Document.Element element in field.ResultElements.ToList()) {
            // Nested tables are matched first so that only their entries are copied. Sections give
            // up their blocks, and other blocks are cloned whole.
            switch (element) {
                case GemBox.Document.TableOfEntries nestedTable:
                    blocks.AddRange(nestedTable.Entries.Select(block => block.Clone(true)));
                    break;
                case GemBox.Document.Block block:
                    blocks.Add(block.Clone(true));
                    break;
                case GemBox.Document.Section section:
                    blocks.AddRange(section.Blocks.Select((GemBox.Document.Block sectionBlock) => sectionBlock.Clone(true)));
                    break;
            }
        }

        // A last paragraph holding nothing but markers, or nothing at all, is dropped. With only
        // inline results that are all markers, this leaves the table empty.
        GemBox.Document.Paragraph lastParagraph = blocks.LastOrDefault() as GemBox.Document.Paragraph;
        if (lastParagraph != null) {
            if (!lastParagraph.Inlines.Any(inline => !(inline is PreservedFormField))) {
                blocks.Remove(lastParagraph);
            }
        }

        CollectionHelper.AddRange(table.Entries, blocks);

        return table;
    }

    /// <summary>
    /// Builds a Field from a marker range. Instruction and result content are read and imported
    /// into the begin marker's document, and the leading bookmark is taken out of the instruction
    /// and returned separately.
    /// </summary>
    private static GemBox.Document.Field CreateField(
        FieldRange range, out GemBox.Document.BookmarkStart bookmark) {
        GemBox.Document.ContentRange instructionRange = range.GetInstructionRange();
        GemBox.Document.ContentRange resultRange = range.GetResultRange();

        System.Collections.Generic.List<GemBox.Document.Element> instructionElements =
            ReadRangeElements(instructionRange, out GemBox.Document.ImportMapping mapping).Select(element => range.GetBeginMarker().Document.Import<GemBox.Document.Element>(element, true)).ToList();
        System.Collections.Generic.List<GemBox.Document.Element> resultElements =
            ReadRangeElements(resultRange, out mapping).Select(element => range.GetBeginMarker().Document.Import<GemBox.Document.Element>(element, true)).ToList();

        bookmark = FindLeadingBookmark(instructionElements);

        PreservedFormField beginMarker = range.GetBeginMarker();

        GemBox.Document.CharacterFormat format = null;

        // The format is taken, in order of preference, from a first instruction run that starts
        // with the string FlattenField writes after a name, then from the begin marker's stored
        // format, then from any first run.
        if (instructionElements.Count > 0
         && instructionElements[0] is GemBox.Document.Run nameRun
         && nameRun.Text.StartsWith(ResourceStrings.GetString(-1865220374))) {
            format = nameRun.CharacterFormat;
        } else if (beginMarker.CharFormat() != null) {
            format = beginMarker.CharFormat();
        } else if (instructionElements.Count > 0 && instructionElements[0] is GemBox.Document.Run firstRun) {
            format = firstRun.CharacterFormat;
        }

        // The name prefix is stripped only when it gives a known type, so an Unknown field keeps
        // its whole instruction text.
        GemBox.Document.FieldType fieldType = GetFieldTypeFromInstruction(instructionElements);
        if (fieldType != GemBox.Document.FieldType.Unknown) {
            StripInstructionPrefix(instructionElements);
        }

        GemBox.Document.Field field = new GemBox.Document.Field(range.GetBeginMarker().Document, fieldType) {
            IsDirty = beginMarker.IsHidden(),
            IsLocked = beginMarker.IsReadOnly()
        };
        field.SetFormData(beginMarker.FormField());
        field.SetOriginalName(beginMarker.FieldName());

        if (format != null) {
            field.CharacterFormat = format.Clone();
        }

        CollectionHelper.AddRange(field.InstructionElements, instructionElements);
        CollectionHelper.AddRange(field.ResultElements, resultElements);

        field.SetChangeInfo(range.GetBeginMarker().GetChangeInfo()?.Copy());

        return field;
    }

    /// <summary>
    /// Reads the type without stripping. Even so, the first run's leading whitespace is trimmed in
    /// place by ProcessPrefixElement.
    /// </summary>
    public static GemBox.Document.FieldType GetFieldTypeFromInstruction(System.Collections.Generic.IList<GemBox.Document.Element> elements) {
        return GetFieldType(GetInstructionName(elements));
    }

    private static string GetInstructionName(System.Collections.Generic.IList<GemBox.Document.Element> elements) {
        return ProcessInstructionPrefix(elements, false);
    }

    public static void StripInstructionPrefix(System.Collections.Generic.IList<GemBox.Document.Element> elements) {
        ProcessInstructionPrefix(elements, true);
    }

    /// <summary>
    /// Joins the name from the elements in order until one reports that the name is complete. When
    /// stripping, each element fully used by the name is removed. For example, if one run holds the
    /// start of a name and the next holds the rest followed by a separator, the first run is
    /// consumed and the name joins both parts.
    /// </summary>
    private static string ProcessInstructionPrefix(
        System.Collections.Generic.IList<GemBox.Document.Element> elements, bool strip) {
        string name = string.Empty;
        bool isFirst = true;
        foreach (GemBox.Document.Element element in elements.ToList()) {
            name += ProcessPrefixElement(element, strip, isFirst, out bool isComplete, out bool isConsumed);

            if (strip && isConsumed)
                elements.Remove(element);

            if (isComplete)
                return name;

            isFirst = false;
        }

        return name;
    }

    /// <summary>
    /// Only the first run of the instruction is trimmed and checked for the formula string. A match
    /// completes the name at once, and stripping removes the first character.
    /// </summary>
    private static string ProcessPrefixElement(
        GemBox.Document.Element element,
        bool strip,
        bool isFirst,
        out bool isComplete,
        out bool isConsumed) {
        isComplete = false;
        isConsumed = false;
        if (element is GemBox.Document.Run run) {
            if (isFirst) {
                run.Text = run.Text.TrimStart();

                if (run.Text.StartsWith(ResourceStrings.GetString(-1865223430))) {
                    if (strip) {
                        run.Text = run.Text.Substring(1);
                    }

                    isComplete = true;

                    return ResourceStrings.GetString(-1865223430);
                }
            }

            // The text before the first separator is the name. The spaces after it are skipped,
            // and when stripping, only the rest is kept. The run counts as consumed only when
            // nothing but whitespace is left.
            int separatorIndex = run.Text.IndexOfAny(Separators.QuoteSeparators);

            if (separatorIndex >= 0) {
                string name = run.Text.Substring(0, separatorIndex);

                for (; separatorIndex < run.Text.Length && run.Text[separatorIndex] == ' '; separatorIndex++) {
                }

                if (strip) {
                    run.Text = run.Text.Substring(separatorIndex);
                }

                isComplete = true;

                if (run.Text.Trim().Length == 0) {
                    isConsumed = true;
                }

                return name;
            }

            // A run with no separator is wholly part of the name, and the next element continues
            // it.
            isConsumed = true;

            return run.Text;
        }

        // A nested field ends the name and is never removed.
        if (element is GemBox.Document.Field) {
            isComplete = true;
            isConsumed = false;

            return string.Empty;
        }

        // Paragraph inlines are processed the same way. An inline counts as first only when it is
        // the first inline of the first element, and the paragraph counts as consumed once it has
        // no inlines left.
        if (element is GemBox.Document.Paragraph paragraph) {
            string name = string.Empty;

            bool isFirstInline = true;
            foreach (GemBox.Document.Inline inline in paragraph.Inlines.ToList()) {
                name += ProcessPrefixElement(inline, strip, isFirst && isFirstInline, out isComplete, out isConsumed);

                if (strip && isConsumed)
                    paragraph.Inlines.Remove(inline);

                if (isComplete)
                    return name;

                isFirstInline = false;
            }

            if (paragraph.Inlines.Count == 0) {
                isConsumed = true;
            }

            return name;
        }

        isConsumed = true;
        return string.Empty;
    }

    /// <summary>
    /// The mapping comes from the reader before its elements are read. The elements are copied into
    /// a list.
    /// </summary>
    private static System.Collections.Generic.IList<GemBox.Document.Element> ReadRangeElements(
        GemBox.Document.ContentRange range, out GemBox.Document.ImportMapping mapping) {
        RangeElementReader reader = new RangeElementReader(range, range.Start.Parent.Document, true);
        mapping = reader.GetImportMapping();
        System.Collections.Generic.IEnumerable<GemBox.Document.Element> elements = reader.ReadElements();
        return elements.ToList();
    }

    /// <summary>
    /// Returns the first BookmarkStart, and removes it from the list, only when nothing but
    /// whitespace-only runs comes before it. Any other element first gives null.
    /// </summary>
    public static GemBox.Document.BookmarkStart FindLeadingBookmark(System.Collections.Generic.IList<GemBox.Document.Element> elements) {
        for (int i = 0; i < elements.Count; i++) {
            GemBox.Document.Element element = elements[i];

            switch (element.ElementType) {
                case GemBox.Document.ElementType.BookmarkStart:
                    elements.RemoveAt(i);
                    return (GemBox.Document.BookmarkStart)element;
                case GemBox.Document.ElementType.Run:
                    if (!string.IsNullOrEmpty(((GemBox.Document.Run)element).Text.Trim())) {
                        return null;
                    }

                    break;
                default:
                    return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces a field with clones of the given elements, so the caller's list is not changed, and
    /// returns the span they take up.
    /// </summary>
    public static ContentSpan ReplaceFieldWithElements(
        GemBox.Document.Field field,
        System.Collections.Generic.IList<GemBox.Document.Element> newElements) {
        System.Collections.Generic.List<GemBox.Document.Element> elements = newElements.Select((GemBox.Document.Element element) => element.Clone(true)).ToList();

        // A field referenced by a comparison condition is wrapped in a run at each end.
        if (ComparisonFieldExpander.IsReferencedByCondition(field)) {
            ElementTreeHelper.InsertInline(elements, 0, new GemBox.Document.Run(field.Document, ResourceStrings.GetString(-1865220860)));
            ElementTreeHelper.InsertInline(elements, elements.Count, new GemBox.Document.Run(field.Document, ResourceStrings.GetString(-1865220860)));
        }

        ContentSpan span;

        // Inside a parent's instruction, the clones are spliced into the list at the field's
        // index. When there are none, the span falls to an empty point after the element just
        // before the gap, or before the element just after it.
        if (field.Parent is GemBox.Document.Field parentField && parentField.InstructionElements.Contains(field)) {
            int index = parentField.InstructionElements.IndexOf(field);
            parentField.InstructionElements.RemoveAt(index);
            foreach (GemBox.Document.Element element in elements) {
                parentField.InstructionElements.Insert(index++, element);
            }

            if (elements.Count > 0) {
                span = new ContentSpan(elements[0].Content.Start, elements[elements.Count - 1].Content.End, elements[elements.Count - 1].Content.End);
            } else if (parentField.InstructionElements.Count == 0) {
                span = new ContentSpan(parentField.Content.Start, parentField.Content.Start, parentField.Content.Start);
            } else {
                GemBox.Document.ContentPosition position = index > 0
                    ? parentField.InstructionElements[index - 1].Content.End
                    : parentField.InstructionElements[index].Content.Start;
                span = new ContentSpan(position, position, position);
            }
        } else {
            span = InsertContent(field.Content.Start, elements);
        }

        // If either end of the span is still inside the field, which is about to be removed, the
        // span falls back to the helper's insertion point for the field.
        if (span.Start().Parent == field || span.End().Parent == field) {
            GemBox.Document.ContentPosition position = ElementTreeHelper.GetInsertionPosition(field);
            span = new ContentSpan(position, position, position);
        }

        ElementTreeHelper.GetParentCollection(field)?.RemoveElement(field);

        return span;
    }

    /// <summary>
    /// Returns true as soon as any field anywhere in the document, nested fields included, passes
    /// IsUpdatable.
    /// </summary>
    public static bool HasUpdatableFields(GemBox.Document.DocumentModel document) {
        foreach (GemBox.Document.Element element in document.GetChildElements(true, new[] { GemBox.Document.ElementType.Field })) {
            if (IsUpdatable((GemBox.Document.Field)element)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks at result and instruction elements together. Under another inline, a field counts only
    /// if it contains a non-inline. Under a parent that is neither a paragraph nor an inline, it
    /// always counts.
    /// </summary>
    private static bool IsUpdatable(GemBox.Document.Field field) {
        System.Collections.Generic.List<GemBox.Document.Element> elements = field.ResultElements.Concat(field.InstructionElements).ToList();

        switch (field.Parent) {
            case GemBox.Document.Paragraph _:
                // Under a paragraph, any element that is not an inline, paragraph or table makes
                // the field count.
                if (elements.Any(element => !(element is GemBox.Document.Inline) && !(element is GemBox.Document.Paragraph) && !(element is GemBox.Document.Tables.Table))) {
                    return true;
                }

                // Paragraphs or tables inside the field make it count only when it has a revision,
                // a format revision, or query parameters with an encoder. Inline-only content
                // never counts here.
                if (elements.Any(element => !(element is GemBox.Document.Inline))) {
                    if (field.Revision == null && field.GetFormatRevision() == null) {
                        QueryParameters parameters = field.GetExtensionData() as QueryParameters;
                        if (parameters == null || parameters.GetEncoder() == null) {
                            return false;
                        }
                    }

                    return true;
                }

                return false;
            case GemBox.Document.Inline _:
                return elements.Any(element => !(element is GemBox.Document.Inline));
            default:
                return true;
        }
    }
}

/*
 * Fills merge fields in a document model from a data source, and can also strip those fields out
 * or list their names. ExecuteInternal first finds the range marker fields for the requested range
 * name and narrows the template to their common parent collection. Merge then clones that template
 * once per record, and ProcessCollection walks each copy to fill merge, record, sequence, barcode,
 * picture and conditional fields. Nested ranges are tracked as groups on a MailMergeContext and
 * merged recursively. Fields and tables marked for removal are collected in the two obsolete sets
 * during the merge and deleted only after it finishes, deepest first.
 */
namespace GemBox.Document.MailMerging
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using GemBox.Document.Tables;

    /// <summary>
    /// Implements mail merging operation on document.
    /// </summary>
    public sealed partial class MailMerge
    {
        /// <summary>
        /// The single event-argument instance. SetResultElements and ProcessIfMergeField refill it
        /// before every FieldMerging raise, so handlers see it overwritten on each call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FieldMergingEventArgs args;
        /// <summary>
        /// Maps names found in field instructions to the names used for lookups; every range name,
        /// picture name and plain field name passes through this indexer before use.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FieldMappingDictionary fieldMappings = new FieldMappingDictionary();

        /// <summary>
        /// Conditional fields whose FieldMerging handler cancelled while RemoveUnusedFields was
        /// set; they are removed only after the whole merge, so the enumerators walking the
        /// document are not disturbed.
        /// </summary>
        private readonly HashSet<Field> obsoleteFields = new HashSet<Field>();
        /// <summary>
        /// Tables first seen at the start of a template range, mapped to whether they should be
        /// removed. A true entry is only added when the table is absent, and a later successful
        /// merge overwrites it with false, so one filled merge keeps the table.
        /// </summary>
        private readonly Dictionary<Table, bool> obsoleteTables = new Dictionary<Table, bool>();

        /// <summary>
        /// Default prefixes come from resource strings; the setters below reject null or empty
        /// replacements.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rangeStartPrefix = ResourceStrings.GetString(-1865349661);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rangeEndPrefix = ResourceStrings.GetString(-1865349679);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string picturePrefix = ResourceStrings.GetString(-1865349695);

        /// <summary>
        /// When null, the PictureBasePath getter falls back to the document's directory.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? pictureBasePath;

        /// <summary>
        /// Backing delegate for FieldMerging, updated only through the compare-exchange loops in
        /// the event accessors.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler<FieldMergingEventArgs>? fieldMergingEventHandler;

        /// <summary>
        /// Bit flags read through HasClearOption; None disables every removal step.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MailMergeClearOptions clearOptions;

        internal MailMerge(DocumentModel document)
        {
            // Fails fast on a null document; every other member dereferences Document.
            Document = document ?? throw new ArgumentNullException(nameof(document));
            // The argument object is bound to the same document so inlines built for results
            // belong to it.
            args = new FieldMergingEventArgs(document);
        }

        /// <summary>
        /// Occurs when merge field is merged.
        /// </summary>
        public event EventHandler<FieldMergingEventArgs>? FieldMerging
        {
            add
            {
                // Lock-free subscribe: read the current delegate, build the combined one, and
                // publish it only if no other thread replaced the delegate in between.
                var originalEventHandler = fieldMergingEventHandler;
                EventHandler<FieldMergingEventArgs>? assumedEventHandler;

                do
                {
                    assumedEventHandler = originalEventHandler;
                    var newEventHandler = (EventHandler<FieldMergingEventArgs>)
                        Delegate.Combine(assumedEventHandler, value);

                    // CompareExchange returns the value actually found; if it differs from the
                    // snapshot, another thread won and the loop retries from that newer value.
                    originalEventHandler = System.Threading.Interlocked
                        .CompareExchange(ref fieldMergingEventHandler, newEventHandler, assumedEventHandler);
                }
                while (originalEventHandler != assumedEventHandler);
            }
            remove
            {
                // Unsubscribe uses the same retry loop as add, with Delegate.Remove instead of
                // Combine.
                var originalEventHandler = fieldMergingEventHandler;
                EventHandler<FieldMergingEventArgs>? assumedEventHandler;

                do
                {
                    assumedEventHandler = originalEventHandler;
                    var newEventHandler = (EventHandler<FieldMergingEventArgs>)
                        Delegate.Remove(assumedEventHandler, value);

                    originalEventHandler = System.Threading.Interlocked
                        .CompareExchange(ref fieldMergingEventHandler, newEventHandler, assumedEventHandler);
                }
                while (originalEventHandler != assumedEventHandler);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines which elements will be removed during the mail merge.
        /// </summary>
        public MailMergeClearOptions ClearOptions
        {
            get => clearOptions;
            set => clearOptions = value;
        }

        /// <summary>
        /// Gets the owner <see cref="DocumentModel"/> of this <see cref="MailMerge"/> object.
        /// </summary>
        public DocumentModel Document { get; }

        /// <summary>
        /// Gets or sets the prefix used to identify the beginning of a merge range.
        /// </summary>
        public string RangeStartPrefix
        {
            get => rangeStartPrefix;
            set
            {
                // An empty prefix would match every field, because any string starts with the
                // empty string, so every merge field would be read as a range start.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(MessageFormatter.FormatMessage12(ResourceStrings.GetString(-1865273197)));
                }

                rangeStartPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the prefix used to identify the ending of a merge range.
        /// </summary>
        public string RangeEndPrefix
        {
            get => rangeEndPrefix;
            set
            {
                // Same check as RangeStartPrefix; an empty end prefix would turn every field into
                // a range end.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(MessageFormatter.FormatMessage12(ResourceStrings.GetString(-1865273197)));
                }

                rangeEndPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the prefix used to identify the inclusion of a picture path.
        /// </summary>
        public string PicturePrefix
        {
            get => picturePrefix;
            set
            {
                // An empty picture prefix would make every merge field be treated as a picture
                // path.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(MessageFormatter.FormatMessage12(ResourceStrings.GetString(-1865273197)));
                }

                picturePrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the base directory path with which the values of <see cref="FieldType.IncludePicture"/> 
        /// are joined to form an absolute path.
        /// </summary>
        public string PictureBasePath
        {
            // Path.GetDirectoryName returns null for a null path, so a document with no file path
            // and no explicit base path yields null here.
            get => pictureBasePath ?? System.IO.Path.GetDirectoryName(Document.GetFilePath());
            set => pictureBasePath = value;
        }

        /// <summary>
        /// Gets the field mapping dictionary.
        /// </summary>
        public FieldMappingDictionary FieldMappings => fieldMappings;

        /// <exclude />
        [Obsolete("Use 'GemBox.Document.DocumentModel.DefaultCharacterFormat.Language' or 'GemBox.Document.Field.CharacterFormat.Language' instead.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public System.Globalization.CultureInfo DefaultFormattingCulture
        {
            // Reading still works by returning the document's default character language; only
            // assignment is refused.
            get => Document.DefaultCharacterFormat.Language;
            set => throw new NotSupportedException(ResourceStrings.GetString(-1865350105));
        }

        /// <summary>
        /// Removes all merge fields from the document.
        /// </summary>
        public void RemoveMergeFields()
        {
            // Defaults to also removing MERGEREC, MERGESEQ and NEXT fields.
            RemoveMergeFields(true);
        }

        /// <summary>
        /// Removes merge fields from the document.
        /// </summary>
        /// <param name="allRelatedMergeFields">if set to <c>true</c>, removes all related fields from the document. Related fields are <see cref="FieldType.MergeRec"/>, <see cref="FieldType.MergeSeq"/> and <see cref="FieldType.Next"/></param>
        public void RemoveMergeFields(bool allRelatedMergeFields)
        {
            // Starts from the section collection so headers, bodies and nested content are all
            // reached through IContentElement.
            RemoveMergeFieldsInternal(Document.Sections, allRelatedMergeFields);
        }

        /// <summary>
        /// Removes matching fields in place, descending into the instruction and result of every
        /// other field and into all content collections.
        /// </summary>
        private static void RemoveMergeFieldsInternal(ElementCollection collection, bool allRelatedMergeFields)
        {
            int index = 0;
            // An index loop rather than foreach because the collection shrinks while it is
            // scanned.
            while (index < collection.Count)
            {
                var element = collection[index];

                if (element.ElementType == ElementType.Field)
                {
                    var field = (Field)element;

                    // MERGEFIELD and MERGEBARCODE are always removed; the record, sequence and
                    // NEXT fields only when allRelatedMergeFields is true.
                    if (field.FieldType == FieldType.MergeField ||
                        field.FieldType == FieldType.MergeBarcode ||
                        allRelatedMergeFields && (field.FieldType == FieldType.MergeRec ||
                                                  field.FieldType == FieldType.MergeSeq ||
                                                  field.FieldType == FieldType.Next))
                    {
                        // The index is not advanced, because RemoveAt shifts the next element into
                        // the current slot.
                        collection.RemoveAt(index);
                        continue;
                    }

                    // A field that is kept may still hold merge fields in its instruction or
                    // result, such as an IF that compares a merge field.
                    RemoveMergeFieldsInternal(field.InstructionElements, allRelatedMergeFields);
                    RemoveMergeFieldsInternal(field.ResultElements, allRelatedMergeFields);
                }
                else if (element is IContentElement contentElement)
                {
                    // Paragraphs, tables and other containers expose one or more child
                    // collections, and each is scanned in turn.
                    foreach (var collectionEnumerator in contentElement.Content)
                    {
                        RemoveMergeFieldsInternal(collectionEnumerator, allRelatedMergeFields);
                    }
                }

                ++index;
            }
        }

        /// <summary>
        /// Searches the collection and all nested elements, including field instructions and results.
        /// </summary>
        private static IEnumerable<Field> FindMergeFields(ElementCollection collection)
        {
            // A lazy iterator, so the document is walked only as far as the caller enumerates.
            foreach (Element element in collection)
            {
                // A merge field's own instruction and result are not searched; only other field
                // types are descended into.
                if (element.ElementType == ElementType.Field && ((Field)element).FieldType == FieldType.MergeField)
                {
                    yield return (Field)element;
                }
                else if (element.ElementType == ElementType.Field)
                {
                    foreach (var nested in FindMergeFields(((Field)element).InstructionElements))
                        yield return nested;
                    foreach (var nested in FindMergeFields(((Field)element).ResultElements))
                        yield return nested;
                }
                else if (element is IContentElement contentElement)
                {
                    foreach (var nestedCollection in contentElement.Content)
                        foreach (var nested in FindMergeFields(nestedCollection))
                            yield return nested;
                }
            }
        }

        /// <summary>
        /// Retrieves all merge field names.
        /// </summary>
        /// <returns>An enumerable collection of merge field names.</returns>
        public IEnumerable<string> GetMergeFieldNames()
        {
            // Range marker fields are included, so their names come back with the start or end
            // prefix still on them. Duplicate names are returned once per occurrence.
            foreach (var field in FindMergeFields(Document.Sections))
            {
                // The instruction is parsed just long enough to read the name and then cleared
                // before the next field is visited.
                field.ParseInstructionText();

                yield return field.GetParsedInstruction().GetText();

                field.ClearParsedInstruction();
            }
        }

        /// <summary>
        /// Executes a merge by filling mail merge fields of the ranges in the current document.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        [ComVisible(true)]
        public void Execute(object dataSource)
        {
            // With no range name, the data source's own name selects the range, and a missing
            // range falls back to the whole document.
            ExecuteInternal(dataSource, null, false);
        }

        /// <summary>
        /// Executes a merge by filling mail merge fields of the specified range in the current document.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        /// <param name="rangeName">The name of the range in the current document in which mail merge fields will be filled.</param>
        /// <exception cref="InvalidOperationException">'<paramref name="rangeName"/>' cannot be found in the current document. Use '<see cref="RangeStartPrefix"/>' and '<see cref="RangeEndPrefix"/>' to define ranges for mail merge.</exception>
        /// <remarks>Range name is case insensitive.</remarks>
        [ComVisible(false)]
        public void Execute(object dataSource, string rangeName)
        {
            // Unlike the single-argument overload, a non-empty name that has no matching markers
            // throws instead of merging the whole document.
            ExecuteInternal(dataSource, rangeName, true);
        }

        private void ExecuteInternal(object dataSource, string? rangeName, bool isRangeNameSpecified)
        {
            // Validated before the empty-document check, so a null source throws even for a
            // document with no sections.
            ArgumentValidator.ThrowIfNull(dataSource, nameof(dataSource));

            // No sections means there is no template to copy, so the merge does nothing.
            if (Document.Sections.Count == 0)
                return;

            // Wraps whatever object was passed into the common IMailMergeDataSource used by every
            // later step.
            var mailMergeDataSource = MailMergeDataSource.Create(dataSource);

            // For example, Execute(source) with a source named Orders looks for the Orders range,
            // while Execute(source, "") forces the unnamed, whole-document case.
            var sourceRangeName = isRangeNameSpecified ? rangeName : mailMergeDataSource.Name;

            if (sourceRangeName == null)
                sourceRangeName = string.Empty;

            // From here the resolved name is never null.
            rangeName = sourceRangeName;

            // Default template: every section from the first to the last, used when no markers are
            // found.
            var templateRange = new ElementRange(Document.Sections, 0, Document.Sections.Count - 1, null);
            Field? startField = null;
            Field? endField = null;

            // Also parses the instruction of each merge field it visits; ProcessCollection later
            // skips merge fields whose parsed instruction is null.
            if (FindMergeFields(rangeName, mailMergeDataSource, null, ref startField, ref endField))
            {
                // FindCommonParent also deletes the two marker fields, so they never appear in the
                // merged output.
                templateRange = FindCommonParent(startField!, endField!);
            }
            else if (!string.IsNullOrEmpty(rangeName))
            {
                // Only reached when markers were not found and a non-empty name was requested.
                throw new InvalidOperationException(
                    MessageFormatter.FormatMessage18(rangeName, RangeStartPrefix, RangeEndPrefix));
            }

            // Both removal sets are cleared before each run, so marks from an earlier Execute call
            // are not carried over.
            obsoleteFields.Clear();
            obsoleteTables.Clear();

            // The top-level merge has no parent context; nested ranges get this call's context as
            // their parent.
            Merge(mailMergeDataSource, templateRange, rangeName, startField, endField, null);

            // Remove obsolete fields, deepest first.
            foreach (var field in obsoleteFields.OrderByDescending(field => field.GetDepth()))
            {
                // Removing deeper fields first keeps their ancestors attached while the
                // descendants are detached.
                field.RemoveFromParent();
            }

            // Tables are handled deepest first as well, so a nested table is removed before the
            // table that contains it.
            foreach (var tableAndDefaultValue in obsoleteTables.OrderByDescending(item => item.Key.GetDepth()))
            {
                // A false value means some merge of that table produced content, so it stays.
                if (tableAndDefaultValue.Value)
                    tableAndDefaultValue.Key.RemoveFromParent();
            }

            // Frees the cached parsed instructions left on the merge fields that remain after the
            // merge.
            foreach (var field in FindMergeFields(Document.Sections))
            {
                field.ClearParsedInstruction();
            }

            // Lets the shared argument object drop state it holds for fields deleted during the
            // merge.
            args.RemoveDeletedFieldAdapters();
        }

        /// <summary>
        /// True when any bit of option is set; each call here passes a single flag.
        /// </summary>
        private bool HasClearOption(MailMergeClearOptions option)
        {
            return (ClearOptions & option) != 0;
        }

        /// <summary>
        /// Each search starts with a fresh context for the target range name, chained to the
        /// caller's context.
        /// </summary>
        private bool FindMergeFields(string rangeName, IMailMergeDataSource dataSource, MailMergeContext? context, ref Field? startField, ref Field? endField)
        {
            // The search always covers the whole document, not just the current template.
            var newContext = new MailMergeContext(rangeName, dataSource, context);

            return FindMergeFields(Document.Sections, newContext, ref startField, ref endField);
        }

        /// <summary>
        /// Walks the tree looking for the start and end markers of context.RangeName. Markers of
        /// other ranges are pushed and popped as groups, so a same-named marker inside another open
        /// range is not taken as the target.
        /// </summary>
        private bool FindMergeFields(ElementCollection collection, MailMergeContext context, ref Field? startField, ref Field? endField)
        {
            foreach (Element element in collection)
            {
                // The element is either a field, which may hold nested collections, or a content
                // element, which is descended into below.
                if (element.ElementType == ElementType.Field)
                {
                    Field field = (Field)element;

                    // Only MERGEFIELD instructions can carry range prefixes; other field types are
                    // searched inside instead.
                    if (field.FieldType == FieldType.MergeField)
                    {
                        // Parsing is done here once, and later passes read the cached result.
                        field.ParseInstructionText();

                        bool isRangeStart;
                        // GetRange strips the prefix and trims the rest; a field without a range
                        // prefix gives a null name and is skipped by the next check.
                        string? rangeName = fieldMappings[GetRange(field.GetParsedInstruction().GetText(), out isRangeStart)];

                        // An ordinary data field, not a range marker.
                        if (rangeName == null)
                            continue;

                        // A start marker at nesting depth zero whose name equals the target,
                        // ignoring case, becomes the range start.
                        if (isRangeStart)
                        {
                            // HasOpenGroup is checked first, so a same-named range nested inside
                            // another range does not qualify.
                            if (!context.HasOpenGroup() && String.Equals(rangeName, context.RangeName,
                                StringComparison.OrdinalIgnoreCase))
                            {
                                startField = field;
                                context.SetRangeStartField(field);
                                continue;
                            }

                            // Any other start marker opens a group that a matching end marker must
                            // later close.
                            context.PushGroup(rangeName, field);
                            continue;
                        }

                        // End markers follow the same rule as start markers: a match only counts
                        // outside any open group.
                        if (!context.HasOpenGroup() && String.Equals(rangeName, context.RangeName,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            endField = field;
                            context.SetRangeEndField(field);
                            continue;
                        }

                        // Closes the group opened by the matching start marker.
                        context.PopGroup(rangeName, field);
                        continue;
                    }

                    // A nested search returns true once both markers are known, and that result
                    // stops the scan all the way up.
                    if (FindMergeFields(field.InstructionElements, context, ref startField, ref endField) ||
                        FindMergeFields(field.ResultElements, context, ref startField, ref endField))
                    {
                        return true;
                    }
                }
                else if (element is IContentElement contentElement)
                {
                    // Each child collection is searched in order; the first one that completes the
                    // pair ends the search.
                    foreach (var collectionEnumerator in contentElement.Content)
                    {
                        if (FindMergeFields(collectionEnumerator, context, ref startField, ref endField))
                        {
                            return true;
                        }
                    }
                }
            }

            // At the outermost level this reports whether both markers were seen, including when
            // both sit directly in this collection.
            return startField != null && endField != null;
        }

        /// <summary>
        /// Returns the range name after a start or end prefix, matched without regard to case, or
        /// null when neither prefix matches. For example, with a start prefix of "Begin", "begin
        /// Orders " gives "Orders" and isRangeStart is true.
        /// </summary>
        private string? GetRange(string text, out bool isRangeStart)
        {
            // The start prefix is tested first, so a name matching both prefixes counts as a
            // start.
            if (text.StartsWith(RangeStartPrefix, StringComparison.OrdinalIgnoreCase))
            {
                isRangeStart = true;
                return text.Substring(RangeStartPrefix.Length).Trim();
            }
            else if (text.StartsWith(RangeEndPrefix, StringComparison.OrdinalIgnoreCase))
            {
                isRangeStart = false;
                return text.Substring(RangeEndPrefix.Length).Trim();
            }

            // For a plain field the out value is false, but the null return is what callers check.
            isRangeStart = false;
            return null;
        }

        /// <summary>
        /// Same prefix rule as GetRange; non-picture names give null so the caller falls back to
        /// the plain field name.
        /// </summary>
        private string? GetPictureName(string text)
        {
            if (text.StartsWith(PicturePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return text.Substring(PicturePrefix.Length).Trim();
            }
            return null;
        }

        /// <summary>
        /// Finds the nearest collection containing both markers by walking up from each side in
        /// turn. Every ancestor collection is recorded with the index of the child the walk came
        /// through, and the first collection reached by both sides supplies the range's first and
        /// last indexes.
        /// </summary>
        private ElementRange FindCommonParent(Field startField, Field endField)
        {
            // Key is an ancestor collection, value is the index of the child the walk came up
            // through.
            var parents = new Dictionary<ElementCollection, int>();
            Element? first = startField;
            Element? second = endField;
            int firstIndex = -1;
            int secondIndex = -1;
            ElementCollection? parent = null;

            // The two walks alternate one level at a time, so they meet at the nearest shared
            // collection.
            while (first != null || second != null)
            {
                // For the start side the found index is firstIndex and the stored one, recorded by
                // the end side, is secondIndex.
                if (FillParent(parents, ref first, out parent, out firstIndex, out secondIndex))
                    break;

                // The out arguments are swapped here so that firstIndex always belongs to the
                // start marker.
                if (FillParent(parents, ref second, out parent, out secondIndex, out firstIndex))
                    break;
            }

            // Parent stays null when both walks reach the top without meeting; each FillParent
            // call that does not break resets it.
            if (parent != null)
            {
                // The range spans from the start marker's branch to the end marker's branch inside
                // the common collection.
                var range = new ElementRange(parent, firstIndex, secondIndex, null);

                // If the markers are the first and last non-bookmark content all the way up to a
                // single-cell collection, the range is widened through GetRowRange so whole rows
                // repeat.
                if (range.GetFirstElement().ElementType == ElementType.TableCell && range.GetFirstElement().ParentCollection.Count == 1 &&
                    CheckIfEmptyParagraphAndExactFieldMatch(startField, parent, true) &&
                    CheckIfEmptyParagraphAndExactFieldMatch(endField, parent, false))
                {
                    range = range.GetRowRange();
                }
                // Applied a second time for ranges that already start at a table row, under the
                // same first-and-last marker test.
                if (range.GetFirstElement().ElementType == ElementType.TableRow &&
                    CheckIfEmptyParagraphAndExactFieldMatch(startField, parent, true) &&
                    CheckIfEmptyParagraphAndExactFieldMatch(endField, parent, false))
                {
                    range = range.GetRowRange();
                }

                // Clean markers.
                if (startField.GetParentCollection() == endField.GetParentCollection())
                {
                    // Markers that share a collection are removed as elements only; no paragraph
                    // is deleted.
                    startField.GetParentCollection().Remove(startField);
                    endField.GetParentCollection().Remove(endField);
                }
                else
                {
                    // Markers in different collections each go through RemoveIfEmptyParagraph.
                    RemoveIfEmptyParagraph(startField);
                    RemoveIfEmptyParagraph(endField);
                }

                return range;
            }

            // Thrown when the markers have no common ancestor collection.
            throw new InvalidOperationException(
                MessageFormatter.FormatMessage13(RangeStartPrefix, RangeEndPrefix, startField.GetParsedInstruction().GetText()));
        }

        /// <summary>
        /// True when element, and each ancestor above it, is the first non-bookmark element of its
        /// collection (or the last, when areParentsFirst is false) up to and including the given
        /// collection.
        /// </summary>
        private static bool CheckIfEmptyParagraphAndExactFieldMatch(Element element, ElementCollection collection, bool areParentsFirst)
        {
            // Each pass moves one level up until collection is reached or a test fails.
            while (true)
            {
                var parentCollection = element.ParentCollection;
                if (parentCollection == null)
                    return false;

                // Any other content before the marker, or after it when testing the end, means the
                // marker does not bound its container exactly.
                if (parentCollection.Count == 0 || GetNonBookmarkElement(parentCollection, areParentsFirst) != element)
                    return false;

                // Reaching the target collection with every level matched means an exact match.
                if (parentCollection == collection)
                    return true;

                // Continues the check one level up.
                element = element.Parent!;
            }
        }

        /// <summary>
        /// Bookmark starts and ends are skipped because they carry no visible content. Returns null
        /// for an empty or all-bookmark collection.
        /// </summary>
        private static Element? GetNonBookmarkElement(ElementCollection collection, bool isFirst)
        {
            const ElementType bookmarkStart = ElementType.BookmarkStart;
            const ElementType bookmarkEnd = ElementType.BookmarkEnd;

            // isFirst scans from the front; otherwise the scan runs from the back.
            if (isFirst)
            {
                for (var i = 0; i < collection.Count; i++)
                {
                    var element = collection[i];

                    switch (element.ElementType)
                    {
                        case bookmarkStart:
                        case bookmarkEnd:
                            break;
                        default:
                            return element;
                    }
                }
            }
            else
            {
                // Backward scan to find the last non-bookmark element.
                for (var i = collection.Count - 1; i >= 0; i--)
                {
                    var element = collection[i];

                    switch (element.ElementType)
                    {
                        case bookmarkStart:
                        case bookmarkEnd:
                            break;
                        default:
                            return element;
                    }
                }
            }

            // Nothing but bookmarks, or an empty collection.
            return null;
        }

        /// <summary>
        /// Climbs one level from element. It returns true with both indexes set when the parent
        /// collection was already recorded by the other side; otherwise it records the collection,
        /// moves element to its parent and returns false with the outputs reset.
        /// </summary>
        private static bool FillParent(Dictionary<ElementCollection, int> parents, ref Element? element, out ElementCollection? collection, out int index, out int secondIndex)
        {
            if (element != null)
            {
                // A detached element has no parent collection, and the walk on that side stops by
                // nulling element.
                collection = element.ParentCollection;

                if (collection == null)
                {
                    element = null;
                }
                else if (parents.TryGetValue(collection, out secondIndex))
                {
                    // The meeting collection: index is this side's branch, and secondIndex was
                    // filled by TryGetValue with the other side's branch.
                    index = collection.IndexOf(element);

                    return true;
                }
                else
                {
                    // Records this level so the other side can find it later.
                    parents.Add(collection, collection.IndexOf(element));

                    element = element.Parent;
                }
            }

            // Every non-meeting path reports no collection and both indexes as -1.
            collection = null;
            index = secondIndex = -1;
            return false;
        }

        /// <summary>
        /// Deletes a marker field. When its parent collection holds exactly one element and that
        /// element is a paragraph, that element is removed from its own collection instead of just
        /// the field.
        /// </summary>
        private static void RemoveIfEmptyParagraph(Field field)
        {
            // Only this one-element, paragraph case takes the wider removal.
            if (field.GetParentCollection().Count == 1 && field.GetParentCollection().First().ElementType == ElementType.Paragraph)
            {
                field.GetParentCollection().First().ParentCollection.Remove(field.GetParentCollection().First());
                return;
            }

            // Otherwise only the field itself is removed.
            field.GetParentCollection().Remove(field);
        }

        /// <summary>
        /// Repeats templateRange once per record. It returns true when at least one record produced
        /// inserted content, and in that case the group index is advanced and the leading table is
        /// protected from removal.
        /// </summary>
        private bool Merge(IMailMergeDataSource dataSource, ElementRange templateRange, string rangeName, Field? startField, Field? endField, MailMergeContext? parentContext)
        {
            // The context carries the record index, group state and nested groups for this range
            // and points to the parent range's context.
            var range = new MailMergeContext(rangeName, dataSource, parentContext);
            range.SetRangeStartField(startField);
            range.SetRangeEndField(endField);

            MergeResult mergedElements = default;

            // The unmerged template is cloned before the first record fills it, so later copies
            // start clean.
            var elements = templateRange.CloneElements();

            // For example, with three records the original elements take record one, and two
            // clones are inserted for records two and three. An empty source skips the loop
            // entirely.
            while (dataSource.MoveNext())
            {
                // templateRange is moved to the freshly inserted copy so the next pass fills that
                // copy.
                if (range.RecordIndex > 0)
                    templateRange = templateRange.InsertElements(elements);

                // A NEXT field inside the copy can consume further records within the same pass.
                ProcessCollection(dataSource,
                    new ElementEnumerator2(templateRange, null), range, ref mergedElements);

                // Set when a NEXT field ran out of records; no further copy is made.
                if (range.IsDataExhausted())
                {
                    // If the last pass inserted nothing, the range is left without a group start.
                    if (!range.IsLastRecord())
                        break;

                    range.SetIsGroupStart(true);
                    break;
                }

                // A start marker without its end inside this copy leaves a group open, which is
                // reported as an unbalanced range.
                if (range.HasOpenGroup())
                {
                    throw new InvalidOperationException(
                        MessageFormatter.FormatMessage17(RangeStartPrefix, RangeEndPrefix, range.GetOpenGroupName()));
                }

                // Nested ranges closed during this pass are handled now that the copy is filled.
                foreach (var pair in range.GetCompletedGroups())
                {
                    // Without a required flag and a default value there is nothing to merge into
                    // the nested range, so it is only cleared when RemoveEmptyRanges is set.
                    if (!pair.GetIsRequired() || pair.GetDefaultValue() == null)
                    {
                        if (HasClearOption(MailMergeClearOptions.RemoveEmptyRanges))
                        {
                            GetIgnoredRange(pair, templateRange, rangeName).ClearRange();
                        }
                    }
                    else if (Merge(
                        MailMergeDataSource.Create(pair.GetDefaultValue()),
                        GetIgnoredRange(pair, templateRange, rangeName),
                        pair.GetName(), pair.GetFirst(), pair.GetSecond(), range))
                    {
                        // A nested range that inserted content counts as content for this record
                        // as well.
                        range.SetIsLastRecord(true);
                    }
                }

                // IsLastRecord is set by SetResultElements when a field was replaced by at least
                // one inline, so it marks this record as having produced content.
                if (range.IsLastRecord())
                {
                    range.SetIsGroupStart(true);
                    range.SetGroupIndex(range.GetGroupIndex() + 1);
                }
                else if (HasClearOption(MailMergeClearOptions.RemoveEmptyRanges))
                {
                    // A record that produced nothing has its copy cleared when RemoveEmptyRanges
                    // is set.
                    templateRange.ClearRange();
                }

                // Per-record flags are reset so the next record starts fresh.
                range.SetIsLastRecord(false);

                // Also read by MERGEREC fields, which show it one-based.
                range.SetRecordIndex(range.RecordIndex + 1);

                // Completed groups belong to this copy only and must not be processed again for
                // the next one.
                range.ClearCompletedGroups();
            }

            // Some record produced content, so a table starting this range is marked to keep even
            // if another merge had marked it for removal.
            if (range.IsGroupStart())
            {
                // Only matters when RemoveEmptyTables is on and the range begins with a table.
                if (HasClearOption(MailMergeClearOptions.RemoveEmptyTables) &&
                    templateRange.GetFirstElement().ElementType == ElementType.Table)
                {
                    obsoleteTables[(Table)templateRange.GetFirstElement()] = false;
                }

                return true;
            }

            // Nothing was inserted for any record: the table is marked for removal unless another
            // merge already recorded it.
            if (HasClearOption(MailMergeClearOptions.RemoveEmptyTables))
            {
                var table = templateRange.GetFirstElement() as Table;

                // An existing false entry from a successful merge is not overwritten.
                if (table != null && !obsoleteTables.ContainsKey(table))
                {
                    obsoleteTables[table] = true;
                }
            }

            // An unfilled range is cleared only when RemoveEmptyRanges is set; otherwise the
            // template stays as it was.
            if (HasClearOption(MailMergeClearOptions.RemoveEmptyRanges))
            {
                templateRange.ClearRange();
            }

            return false;
        }

        /// <summary>
        /// Locates the nested range bounded by a completed group's markers, requiring it to contain
        /// the current template copy; otherwise the nesting is invalid and an exception names both
        /// ranges.
        /// </summary>
        private ElementRange GetIgnoredRange(FieldMapping range, ElementRange templateRange, string rangeName)
        {
            // FindCommonParent also deletes the nested markers as it builds the range.
            var currentRange = FindCommonParent(range.GetFirst(), range.GetSecond());

            // The nested range must lie within the template copy of the enclosing range.
            if (!currentRange.Contains(templateRange))
            {
                throw new InvalidOperationException(
                    MessageFormatter.FormatMessage16(range.GetName(), rangeName));
            }

            return currentRange;
        }

        /// <summary>
        /// Walks one template copy and fills its fields in document order. It returns true only
        /// when a NEXT field runs out of records with ClearOptions set to None, which stops
        /// processing of the whole copy.
        /// </summary>
        private bool ProcessCollection(IMailMergeDataSource dataSource, ElementEnumerator2 range, MailMergeContext context, ref MergeResult merged)
        {
            // The enumerator supports removing or replacing the current element while the walk
            // continues.
            while (range.MoveNext())
            {
                var element = range.Current;

                // Fields are dispatched by type; any other element falls through to the container
                // handling below.
                if (element.ElementType == ElementType.Field)
                {
                    Field field = (Field)element;

                    switch (field.FieldType)
                    {
                        case FieldType.MergeField:
                            {
                                // Merge fields with no cached parse are left untouched.
                                if (field.GetParsedInstruction() == null)
                                {
                                    continue;
                                }

                                var fieldName = field.GetParsedInstruction().GetText();

                                bool isRangeStart;
                                // Range markers become groups; every other merge field is looked
                                // up in the data source.
                                string? mappedRangeName = fieldMappings[GetRange(fieldName, out isRangeStart)];

                                // An ordinary data field, possibly with a picture prefix.
                                if (mappedRangeName == null)
                                {
                                    // A picture-prefixed name is mapped without its prefix;
                                    // otherwise the whole name is mapped.
                                    string? mappedFieldName = fieldMappings[GetPictureName(fieldName)];

                                    // For example, a field written as picture prefix plus "Logo"
                                    // looks up "Logo" after mapping.
                                    fieldName = mappedFieldName ?? fieldMappings[fieldName];

                                    // A missing key still produces a result, marked as having no
                                    // value.
                                    var foundValue = dataSource.TryGetValue(fieldName, out var value);

                                    // A picture inline replaces the field only when the prefix
                                    // matched and a value was found.
                                    SetResultElements(field, foundValue, value, range, context, ref merged,
                                        mappedFieldName != null & foundValue ? field.CreatePicture(value, PictureBasePath, true) : null);
                                    continue;
                                }

                                // Range markers inside a container prevent that container from
                                // being removed as empty.
                                merged.HasMergeFields = true;

                                if (isRangeStart)
                                {
                                    context.PushGroup(mappedRangeName, field);
                                    continue;
                                }

                                // Passing the data source lets the context attach the nested
                                // range's data to the completed group.
                                context.PopGroup(mappedRangeName, field, dataSource);
                            }
                            continue;

                        case FieldType.MergeRec:
                            // Shows the one-based record number of the current range.
                            SetResultElements(field, true, context.RecordIndex + 1, range, context, ref merged, null);
                            continue;

                        case FieldType.MergeSeq:
                            // Shows the one-based group index, which Merge advances only after a
                            // record that produced content.
                            SetResultElements(field, true, context.GetGroupIndex() + 1, range, context, ref merged, null);
                            continue;

                        case FieldType.MergeBarcode:
                            {
                                // Barcode fields are parsed here rather than relying on a cached
                                // parse.
                                field.ParseInstructionText();
                                var fieldName = field.GetParsedInstruction().GetText();
                                fieldName = fieldMappings[fieldName];

                                var foundValue = dataSource.TryGetValue(fieldName, out var value);

                                // The barcode inline is built from the value only when it is a
                                // string; the field counts as filled only when both the value and
                                // the inline exist.
                                Inline? inline = field.CreateBarcodeField(value as string);

                                SetResultElements(field, foundValue && inline != null, value, range, context, ref merged, inline);
                            }
                            continue;

                        case FieldType.Next:
                            {
                                // NEXT inside an unfinished nested range is left for that range's
                                // own merge.
                                if (context.HasOpenGroup())
                                    continue;

                                // The NEXT field itself is removed so it does not appear in the
                                // output.
                                range.RemoveCurrent();

                                // Advances the shared data source, so the following fields in the
                                // same copy read the next record.
                                if (!dataSource.MoveNext())
                                {
                                    context.SetIsDataExhausted(true);

                                    // With any clear option the walk continues so the remaining
                                    // fields can still be cleared; with None it stops at once.
                                    if (ClearOptions != MailMergeClearOptions.None)
                                        continue;

                                    return true;
                                }

                                // The record counter follows the data source so MERGEREC stays
                                // correct.
                                context.SetRecordIndex(context.RecordIndex + 1);
                            }
                            continue;

                        case FieldType.Compare:
                        case FieldType.If:
                        case FieldType.Formula:
                            {
                                // Nested results are tracked separately so the conditional field
                                // can decide from its own contents.
                                MergeResult subMerged = default;

                                // Fills any merge fields inside the condition's instruction and
                                // result first.
                                if (ProcessField(dataSource, context, ref subMerged, field, range))
                                    return true;

                                // A condition with no filled merge fields inside is left as it is.
                                if (!subMerged.Touched)
                                    continue;

                                // Evaluates the conditional field and raises FieldMerging for it.
                                bool actionPerformed = ProcessIfMergeField(field, context, dataSource, subMerged, range);

                                merged.Touched = merged.Touched || subMerged.Touched;
                                merged.HasInserted = merged.HasInserted | actionPerformed;
                            }
                            continue;

                        case FieldType.IncludePicture:
                            {
                                if (ProcessField(dataSource, context, ref merged, field, range))
                                    return true;

                                // Processed after its nested fields so a path built from merge
                                // fields is already filled in.
                                var picture = field.TryGetPicture(PictureBasePath, out var filePath);

                                // Nothing is changed when no picture can be loaded.
                                if (picture == null)
                                    continue;

                                SetResultElements(field, filePath != null, filePath, range, context, ref merged, picture);
                            }
                            continue;

                        default:
                            // Fields of other types can still hold merge fields in their
                            // instruction or result.
                            if (ProcessField(dataSource, context, ref merged, field, range))
                                return true;
                            continue;
                    }
                }

                // Containers are descended into; a paragraph, row or table may also be removed
                // when its clear option is set.
                if (element is IContentElement contentElement)
                {
                    // Only these container types are checked for emptiness, each under its own
                    // option.
                    if (HasClearOption(MailMergeClearOptions.RemoveEmptyParagraphs) && element.ElementType == ElementType.Paragraph
                        || HasClearOption(MailMergeClearOptions.RemoveEmptyTableRows) && element.ElementType == ElementType.TableRow
                        || HasClearOption(MailMergeClearOptions.RemoveEmptyTables) && element.ElementType == ElementType.Table)
                    {
                        MergeResult sub = default;
                        bool merge = false;

                        foreach (var collection in contentElement.Content)
                        {
                            if (ProcessCollection(dataSource, range.EnterCollection(collection), context, ref sub))
                            {
                                merge = true;
                                break;
                            }
                        }

                        if (sub.Touched)
                            merged.Touched = true;
                        if (sub.HasMergeFields)
                            merged.HasMergeFields = true;
                        if (sub.HasInserted)
                            merged.HasInserted = true;

                        // True when every direct child is an IF field whose content is empty, and
                        // also when there are no children at all.
                        var isEmpty = element.GetChildElements(false).All(child =>
                            child is Field childField && childField.FieldType == FieldType.If && String.IsNullOrEmpty(childField.Content.ToString()));

                        // For example, a paragraph holding only a merge field cancelled by its
                        // handler is touched but got nothing inserted, so it is removed.
                        // Containers holding range markers always stay.
                        if (sub.Touched && !sub.HasMergeFields && (!sub.HasInserted || isEmpty))
                        {
                            range.RemoveCurrent();

                            // A stop signal from a nested NEXT is passed on after removal.
                            if (merge)
                                return true;
                        }
                        else if (merge)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Other containers are walked with the caller's result, so their contents
                        // count toward the enclosing element.
                        foreach (var collection in contentElement.Content)
                        {
                            if (ProcessCollection(dataSource, range.EnterCollection(collection), context, ref merged))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fills merge fields inside a field's instruction first and then inside its result, and
        /// passes on any stop signal from either.
        /// </summary>
        private bool ProcessField(IMailMergeDataSource dataSource, MailMergeContext context, ref MergeResult sub, Field field, ElementEnumerator2 elements)
        {
            if (ProcessCollection(dataSource, elements.EnterCollection(field.InstructionElements), context, ref sub))
                return true;

            if (ProcessCollection(dataSource, elements.EnterCollection(field.ResultElements), context, ref sub))
                return true;

            return false;
        }

        /// <summary>
        /// Formats the value and raises FieldMerging, then applies the outcome: a cancelled field
        /// is left or removed, otherwise it is replaced by the handler's inlines. The return value
        /// is not used by any caller shown here.
        /// </summary>
        private bool SetResultElements(Field field, bool resultElementsHaveValue, object? value, ElementEnumerator2 elements, MailMergeContext context, ref MergeResult merged, Inline? replace)
        {
            // Inside an open nested group the field belongs to the nested range and is filled by
            // that merge instead.
            if (context.HasOpenGroup())
                return false;

            // Without a prepared inline, the value is formatted into text runs that use the
            // field's result formatting.
            if (replace == null)
            {
                CharacterFormat characterFormat = field.GetResultCharacterFormat();
                // Formatting uses the parsed switches and the language of the field result, and a
                // missing value gives null text.
                string? valueAsString = resultElementsHaveValue ? FieldFormatter.Format(value, field.GetParsedInstruction(), characterFormat.Language, null) : null;

                // A value read by a comparison is wrapped when it is empty, contains whitespace or
                // feeds an empty branch reference.
                if (ComparisonFieldExpander.IsReferencedByCondition(field) && valueAsString != null)
                {
                    // Whitespace is tested with Separators.WhitespaceChars, so a value like "New
                    // York" is wrapped.
                    if (valueAsString == String.Empty || valueAsString.IndexOfAny(Separators.WhitespaceChars) > -1 || ComparisonFieldExpander.IsEmptyBranchReference(field))
                    {
                        // The same resource string is placed before and after the value.
                        valueAsString = String.Concat(ResourceStrings.GetString(-1865220860), valueAsString, ResourceStrings.GetString(-1865220860));
                    }
                }

                // The shared argument object is refilled for this field before the handler runs.
                args.FillForField(field, resultElementsHaveValue, value, context,
                    Run.CreateInlines(Document, valueAsString, characterFormat, null));
            }
            else
            {
                // A prepared picture or barcode inline is added after the argument is filled with
                // no text inlines.
                args.FillForField(field, resultElementsHaveValue, value, context, (IEnumerable<Inline>?)null);
                args.Inlines.Add(replace);
            }

            // The handler may change Inlines or set Cancel.
            fieldMergingEventHandler?.Invoke(this, args);

            // Set even when the handler cancels, so the enclosing container can still be judged
            // empty.
            merged.Touched = true;

            // Without RemoveUnusedFields a cancelled field stays in the document unchanged.
            if (args.Cancel)
            {
                if (HasClearOption(MailMergeClearOptions.RemoveUnusedFields))
                    elements.RemoveCurrent();
            }
            else
            {
                // The field is replaced by whatever inlines remain, possibly none.
                elements.ReplaceCurrent(args.Inlines);

                // At least one inline marks the record as having produced content.
                if (args.Inlines.Count > 0)
                {
                    context.SetIsLastRecord(true);
                    merged.HasInserted = true;
                    return true;
                }

                // Replaced by nothing; ProcessIfMergeField uses this to decide whether to evaluate
                // the condition.
                merged.ResultEmpty = true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates a conditional field whose nested merge fields were filled and raises
        /// FieldMerging with its result. Unless cancelled, the result replaces the field and range
        /// markers inside it are registered again.
        /// </summary>
        private bool ProcessIfMergeField(Field field, MailMergeContext context, IMailMergeDataSource dataSource, MergeResult subMerged, ElementEnumerator2 elements)
        {
            // Evaluated only when a nested field inserted content or was replaced by nothing;
            // otherwise the handler gets no value.
            if (subMerged.HasInserted || subMerged.ResultEmpty)
            {
                var resultElements = field.ResultElements;

                // Snapshot of the current result, taken before Update overwrites it.
                var list = resultElements.ToList();

                // Update recomputes the result elements from the filled instruction.
                field.Update();

                var actualElements = resultElements.ToList();

                var actualValue = String.Concat(actualElements.Select(element => element.Content.ToString()));

                // The computed result is only reported through the arguments; the field keeps its
                // old result until the handler accepts.
                resultElements.Clear();

                // Restore the original result elements.
                list.ForEach(resultElements.Add);

                // The handler receives the computed text and elements as the value and the
                // proposed result.
                args.FillForField(field, true, actualValue, context, actualElements);
            }
            else
            {
                // No nested content was filled, so the field is reported with no value.
                args.FillForField(field, false, null, context, (IEnumerable<Inline>?)null);
            }

            fieldMergingEventHandler?.Invoke(this, args);

            // A cancelled conditional field is only marked, and removed after the whole merge
            // finishes.
            if (args.Cancel)
            {
                if (HasClearOption(MailMergeClearOptions.RemoveUnusedFields))
                {
                    obsoleteFields.Add(field);
                }

                return false;
            }

            // Groups whose markers lie inside this field are dropped, because the field is about
            // to be replaced.
            ClearRangeReferences(field, context);

            // The handler's result elements go to the enumerator's WrapInField, which returns the
            // span they occupy.
            var content = elements.WrapInField(args.GetResultElements());

            // Markers in the new content are registered as groups again by walking that span.
            MergeConditionalFields(content, context, dataSource);

            return true;
        }

        /// <summary>
        /// Removes every completed group whose start or end marker is inside the field, including
        /// its instruction and result.
        /// </summary>
        private void ClearRangeReferences(Field field, MailMergeContext context)
        {
            foreach (var element in field.EnumerateElements(true, true, null))
            {
                // Iterates a copy because groups are removed from the context inside the loop.
                foreach (var data in new List<FieldMapping>(context.GetCompletedGroups()))
                {
                    if (element == data.GetFirst() || element == data.GetSecond())
                    {
                        context.RemoveCompletedGroup(data);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes and pops groups for the range markers found in the given span.
        /// </summary>
        private void MergeConditionalFields(ContentSpan span, MailMergeContext context, IMailMergeDataSource dataSource)
        {
            new MergeFieldWalker(new ContentRange(span.Start(), span.End()), this, context, dataSource).Walk();
        }

        /// <exclude />
        [Obsolete("Use 'GemBox.Document.MailMerging.MailMerge.ClearOptions' property with 'GemBox.Document.MailMerging.MailMergeClearOptions.RemoveEmptyRanges' value instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool RemoveEmptyRanges
        {
            // Reads the RemoveEmptyRanges bit of ClearOptions.
            get => HasClearOption(MailMergeClearOptions.RemoveEmptyRanges);
            // Sets or clears only that bit and leaves the other options unchanged.
            set => ClearOptions = value
                ? ClearOptions | MailMergeClearOptions.RemoveEmptyRanges
                : ClearOptions & ~MailMergeClearOptions.RemoveEmptyRanges;
        }

        /// <exclude />
        [Obsolete("Use 'GemBox.Document.MailMerging.MailMerge.Execute(System.Object)' method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ExecuteRange(object dataSource)
        {
            // Same as Execute with the data source's own name.
            Execute(dataSource);
        }

        /// <exclude />
        [Obsolete("Use 'GemBox.Document.MailMerging.MailMerge.Execute(System.Object, System.String)' method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ExecuteRange(string rangeName, object dataSource)
        {
            Execute(dataSource, rangeName);
        }

        /// <summary>
        /// Visits the elements of a content range and pushes or pops groups on the given context
        /// for each range marker field, using the owner's prefixes and field mappings.
        /// </summary>
        internal sealed class MergeFieldWalker : ContentRangeVisitor
        {
            private readonly MailMerge owner;
            private readonly MailMergeContext context;
            private readonly IMailMergeDataSource dataSource;

            public MergeFieldWalker(ContentRange range, MailMerge owner, MailMergeContext context, IMailMergeDataSource dataSource)
                : base(range, true)
            {
                this.owner = owner;
                this.context = context;
                this.dataSource = dataSource;
            }

            protected override void VisitElement(Element element)
            {
                // Elements that EnterElement declines and elements that are not fields are
                // skipped.
                if (!EnterElement(element) || !(element is Field field))
                    return;

                if (field.FieldType == FieldType.MergeField)
                {
                    bool isRangeStart;
                    // Reads the cached parsed instruction, then strips the range prefix and maps
                    // the name as during the merge.
                    string? rangeName = owner.fieldMappings[owner.GetRange(field.GetParsedInstruction().GetText(), out isRangeStart)];

                    if (rangeName != null)
                    {
                        if (isRangeStart)
                        {
                            context.PushGroup(rangeName, field);
                            return;
                        }

                        // The data source lets a closed group pick up its nested data.
                        context.PopGroup(rangeName, field, dataSource);
                    }
                }
            }
        }

        /// <summary>
        /// Flags gathered while walking a collection; ProcessCollection uses them to decide whether
        /// a container is empty and ProcessIfMergeField whether to evaluate a condition.
        /// </summary>
        internal struct MergeResult
        {
            /// <summary>
            /// Some field in the walked content was given a result or was passed to FieldMerging.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool Touched;
            /// <summary>
            /// A range marker was met, which keeps the containing element from being removed.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool HasMergeFields;
            /// <summary>
            /// At least one field was replaced by one or more inlines.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool HasInserted;
            /// <summary>
            /// At least one field was replaced by no inlines at all.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool ResultEmpty;
        }
    }
}

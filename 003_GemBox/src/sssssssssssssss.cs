/*
 * Writes a worksheet metadata part as XML and models a bookmark stored in a PDF dictionary.
 * WorksheetMetadataWriter builds the part from the workbook's print options: it writes sections,
 * rows, defined names and cell positions as nested elements, then appends plain labels.
 * PdfBookmark wraps a dictionary whose entries are named by ten static descriptors. It moves
 * between bookmarks through Parent, PreviousSibling and NextSibling. It reaches the owning
 * document's outline root and named-item registry through the dictionary's owner.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Spreadsheet;

    /// <summary>
    /// Part writer whose only state is the print options taken from the workbook. WriteWorksheet
    /// creates and saves it in one step.
    /// </summary>
    internal sealed class WorksheetMetadataWriter : ImagePartWriter
    {
        private readonly ReferenceShifter metadata;

        private WorksheetMetadataWriter(WorkbookWriter writer, ExcelFile workbook) : base(writer)
        {
            // metadata is null when DocumentModel is not a SheetModel or has no print options, and
            // ShouldWrite then reports false.
            metadata = (workbook.DocumentModel as SheetModel)?.GetPrintOptions();
        }

        public static void WriteWorksheet(WorkbookWriter writer, ExcelFile workbook)
        {
            new WorksheetMetadataWriter(writer, workbook).Save();
        }

        protected override bool ShouldWrite()
        {
            return metadata != null;
        }

        protected override UniqueItemSet GetParts()
        {
            return metadata;
        }

        protected override string GetBaseName()
        {
            return FunctionDescriptors.ElementNames.GetMetadataPartName();
        }

        protected override string GetContentType()
        {
            return FunctionDescriptors.ElementNames.GetMetadataContentType();
        }

        protected override void WriteContent(XmlWriter2 writer)
        {
            // Sections are written first and labels after them, all inside one root element that
            // declares the metadata namespace prefix.
            writer.WriteStartElement(StringTable.GetLabel(-535052292));
            writer.WriteNamespace(FunctionDescriptors.ElementNames.GetMetadataPrefix(), FunctionDescriptors.ElementNames.GetMetadataNamespace());
            foreach (NamedItemGroup group in metadata.GetSections())
            {
                WriteGroup(writer, group);
            }

            foreach (string label in metadata.GetLabels())
            {
                writer.WriteElement(label);
            }

            writer.WriteEndElement();
        }

        private static void WriteGroup(XmlWriter2 writer, NamedItemGroup group)
        {
            writer.WriteStartElement(StringTable.GetLabel(-535050663));
            // Nesting per section: a group element carrying the section's name, holding one child
            // per row, which holds one per defined name, which holds one per cell position.
            writer.WriteAttribute<string>(StringTable.GetLabel(-535819296), group.GetName());
            foreach (RowModel row in group.GetItems())
            {
                WriteRow(writer, row);
            }

            writer.WriteEndElement();
        }

        private static void WriteRow(XmlWriter2 writer, RowModel row)
        {
            writer.WriteStartElement(StringTable.GetLabel(-535680095));
            writer.WriteAttribute<string>(StringTable.GetLabel(-535050665), row.GetName());
            foreach (DefinedNameInfo name in row.GetEntries())
            {
                WriteName(writer, name);
            }

            writer.WriteEndElement();
        }

        private static void WriteName(XmlWriter2 writer, DefinedNameInfo name)
        {
            writer.WriteStartElement(StringTable.GetLabel(-535050685));
            writer.WriteAttribute<string>(StringTable.GetLabel(-535599838), name.GetName());
            // Reference and comment are child elements of the name, written after its name
            // attribute and before its positions.
            writer.WriteElement<string>(StringTable.GetLabel(-535599790), name.GetReference());
            writer.WriteElement<string>(StringTable.GetLabel(-535050628), name.GetComment());
            foreach (CellPosition2 position in name.GetEntries())
            {
                WritePosition(writer, position);
            }

            writer.WriteEndElement();
        }

        private static void WritePosition(XmlWriter2 writer, CellPosition2 position)
        {
            writer.WriteStartElement(StringTable.GetLabel(-535819655));
            // The position attribute is built from row and column by CellRange.RowColumnToPosition
            // and is followed by the position's index as an int attribute.
            writer.WriteAttribute<string>(StringTable.GetLabel(-535606900), CellRange.RowColumnToPosition(position.GetRow(), position.GetColumn()));
            writer.WriteAttribute<int>(StringTable.GetLabel(-535622568), position.GetIndex());
            writer.WriteEndElement();
        }
    }

    internal sealed partial class PdfBookmark : EncodingBase
    {
        /// <summary>
        /// Each descriptor, filled once in the static constructor, pairs a dictionary entry label
        /// with its object type and requirement.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor LevelEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor TitleEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor ParentEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor PreviousSiblingEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor NextSiblingEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor DestinationEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor CreatedEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor ModifiedEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor ContentsEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ValueDescriptor FreeIndexRangesEntry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NamedValueCollection bookmarkList;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBookmarkActions bookmarkActions;

        /// <summary>
        /// Runs once before first use. It builds the descriptors, then registers with
        /// ObjectCollectionBase a factory that wraps a PdfDictionary2 in a new PdfBookmark.
        /// </summary>
        static PdfBookmark()
        {
            LevelEntry = new ValueDescriptor(StringTable.GetLabel(-535692425), ObjectType.Number, 0, PdfVersion.PDF_2_0, PdfRequirement.Required, default(PdfRequirement?));
            TitleEntry = new ValueDescriptor(StringTable.GetLabel(-535363481), ObjectType.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Required, default(PdfRequirement?));
            ParentEntry = new ValueDescriptor(StringTable.GetLabel(-535437317), ObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfRequirement.Indirect, default(PdfRequirement?));
            PreviousSiblingEntry = new ValueDescriptor(StringTable.GetLabel(-535542741), ObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfRequirement.Indirect, default(PdfRequirement?));
            NextSiblingEntry = new ValueDescriptor(StringTable.GetLabel(-535458510), ObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfRequirement.Indirect, default(PdfRequirement?));
            DestinationEntry = new ValueDescriptor(StringTable.GetLabel(-535544388), ObjectType.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(PdfRequirement?));
            CreatedEntry = new ValueDescriptor(StringTable.GetLabel(-535459660), ObjectType.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(PdfRequirement?));
            ModifiedEntry = new ValueDescriptor(StringTable.GetLabel(-535546699), ObjectType.String, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(PdfRequirement?));
            ContentsEntry = new ValueDescriptor(StringTable.GetLabel(-535544393), ObjectType.Stream, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(PdfRequirement?));
            FreeIndexRangesEntry = new ValueDescriptor(StringTable.GetLabel(-535542745), ObjectType.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(PdfRequirement?));
            ObjectCollectionBase.RegisterHelper(ControlFactories.Create<PdfBookmark>(entry => new PdfBookmark(entry)));
        }

        private PdfBookmark(PdfDictionary2 entry)
        {
            dictionary = entry;
            dictionary.Parent = this;
        }

        internal override ObjectCollectionBase Source
        {
            get { return dictionary; }
        }

        internal override PdfDictionary2 GetContext()
        {
            return dictionary;
        }

        internal static PdfBookmark CreateNamed(int level, string title)
        {
            // Starts from an empty dictionary. SetTitle throws for a null or empty title, so this
            // path never yields an untitled bookmark.
            PdfBookmark bookmark = new PdfBookmark(PdfDictionary2.Create(0));
            bookmark.SetLevel(level);
            bookmark.SetTitle(title);
            return bookmark;
        }

        internal static PdfBookmark CreateRoot()
        {
            PdfBookmark bookmark = new PdfBookmark(PdfDictionary2.Create(0));
            bookmark.SetLevel(0);
            // The title is set directly because SetTitle rejects the empty title that the root
            // carries.
            bookmark.dictionary.SetValue(TitleEntry, GlyphKey.Empty);
            return bookmark;
        }

        internal PdfDocumentModel GetOwnerDocument()
        {
            // Null when the dictionary has no owner. Otherwise the owner's Parent is cast to
            // PdfDocumentModel.
            return (PdfDocumentModel)dictionary.Owner?.Parent;
        }

        internal PdfOutlineRoot GetOutlineRoot()
        {
            return GetOwnerDocument()?.OutlineRoot;
        }

        internal bool IsTopLevel()
        {
            // Climbs Parent links to the topmost bookmark and compares it by reference with the
            // outline root's root bookmark. Without an owner document the result is false, since
            // the topmost bookmark is never null.
            PdfBookmark current = this;
            PdfBookmark parent = current.Parent;
            while (parent != null)
            {
                current = parent;
                parent = current.Parent;
            }

            return current == GetOutlineRoot()?.GetRootBookmark();
        }

        internal void EnsureTopLevel()
        {
            if (!IsTopLevel())
            {
                // A bookmark that is not top-level is rejected with its title in the message;
                // otherwise the outline root is invalidated.
                throw new NotSupportedException(FormatHelper.FormatText(StringTable.GetLabel(-535542702), new object[] { GetTitle() }));
            }

            GetOutlineRoot().Invalidate();
        }

        internal bool IsOutlineRoot()
        {
            return GetOutlineRoot()?.GetRootBookmark() == this;
        }

        internal int GetLevel()
        {
            return ((CachedNumber)dictionary.GetValue(LevelEntry)).GetInt();
        }

        private void SetLevel(int level)
        {
            dictionary.SetValue(LevelEntry, CachedNumber.ValueOf(level));
        }

        public string GetTitle()
        {
            return dictionary.GetValue(TitleEntry).ToString();
        }

        public void SetTitle(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(StringTable.GetLabel(-535541870), StringTable.GetLabel(-535786074));
            }

            dictionary.SetValue(TitleEntry, GlyphKey.Create(title));
        }

        public PdfBookmark VisibleParent
        {
            get
            {
                PdfBookmark parent = Parent;
                // The outline root is hidden, so top-level bookmarks report no visible parent.
                if (parent != null && parent.IsOutlineRoot())
                {
                    parent = null;
                }

                return parent;
            }
        }

        internal PdfBookmark FindPreviousSibling()
        {
            PdfBookmark parent = Parent;
            if (parent == null)
            {
                return null;
            }

            // The chain is entered through the parent's PreviousSibling and followed through
            // NextSibling. The result is null with no parent, when this bookmark starts the chain,
            // or when it is not found.
            PdfBookmark current = parent.PreviousSibling;
            if (current == this)
            {
                return null;
            }

            while (current != null)
            {
                PdfBookmark next = current.NextSibling;
                if (next == this)
                {
                    return current;
                }

                current = next;
            }

            return null;
        }

        public PdfDictionary GetSettings()
        {
            // GetSettings, GetBookmarkList and GetBookmarkActions each create their wrapper on the
            // first call and return the same one afterwards.
            return settings ?? (settings = new PdfDictionary(dictionary));
        }

        public string Destination
        {
            get { return dictionary.GetValue(DestinationEntry)?.ToString(); }
            set { dictionary.SetValue(DestinationEntry, GlyphKey.CreateOrNull(value)); }
        }

        public DateTimeOffset? GetCreated()
        {
            // The stored entry is cast to GlyphKey and converted back to a date by
            // PdfDateConverter.
            return PdfDateConverter.ToDateTimeOffset((GlyphKey)dictionary.GetValue(CreatedEntry));
        }

        public void SetCreated(DateTimeOffset? value)
        {
            dictionary.SetValue(CreatedEntry, PdfDateConverter.ToDateKey(value));
        }

        public DateTimeOffset? GetModified()
        {
            return PdfDateConverter.ToDateTimeOffset((GlyphKey)dictionary.GetValue(ModifiedEntry));
        }

        public void SetModified(DateTimeOffset? value)
        {
            dictionary.SetValue(ModifiedEntry, PdfDateConverter.ToDateKey(value));
        }

        public ColorKeyName Contents
        {
            // A null value stores null; otherwise the content stream of the value's context is
            // stored.
            set { dictionary.SetValue(ContentsEntry, value != null ? value.GetContext().ContentStream : null); }
        }

        public NamedValueCollection GetBookmarkList()
        {
            return bookmarkList ?? (bookmarkList = new NamedValueCollection(this));
        }

        public PdfBookmarkActions GetBookmarkActions()
        {
            return bookmarkActions ?? (bookmarkActions = new PdfBookmarkActions(this));
        }

        public override string ToString()
        {
            return GetTitle() + StringTable.GetLabel(-535541875) + GetLevel().ToString() + StringTable.GetLabel(-535621368);
        }

        internal PdfBookmark FindByLevel(int level)
        {
            // Breadth-first search: each dequeued bookmark's NextSibling chain is scanned in
            // order, and each member's PreviousSibling is queued for later. Bookmarks reached
            // earlier are therefore tested first, and the result is null if no level matches.
            Queue<PdfBookmark> queue = new Queue<PdfBookmark>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                for (PdfBookmark current = queue.Dequeue(); current != null; current = current.NextSibling)
                {
                    if (current.GetLevel() == level)
                    {
                        return current;
                    }

                    PdfBookmark next = current.PreviousSibling;
                    if (next != null)
                    {
                        queue.Enqueue(next);
                    }
                }
            }

            return null;
        }

        internal void PruneOutlineLevels(bool includeSelf)
        {
            List<int> levels = new List<int>();
            PdfBookmark current;
            Queue<PdfBookmark> queue = new Queue<PdfBookmark>();
            // Own level goes in at index 0, so RemoveAt(0) below drops it when includeSelf is
            // false. The walk is the one FindByLevel uses, but it starts from PreviousSibling.
            levels.Add(GetLevel());
            if (PreviousSibling != null)
            {
                queue.Enqueue(PreviousSibling);
            }
            while (queue.Count > 0)
            {
                for (current = queue.Dequeue(); current != null; current = current.NextSibling)
                {
                    levels.Add(current.GetLevel());
                    PdfBookmark next = current.PreviousSibling;
                    if (next != null)
                    {
                        queue.Enqueue(next);
                    }
                }
            }

            if (!includeSelf)
            {
                levels.RemoveAt(0);
            }

            // Sorting makes BinarySearch valid. Duplicate levels do no harm because only
            // membership is tested.
            levels.Sort();
            List<GlyphKey> keys = new List<GlyphKey>();
            NamedItemRegistry registry = GetOwnerDocument().GetNamedItems();
            // Matching keys are collected during enumeration and removed afterwards, so the
            // registry is not changed while it is being enumerated.
            using (NodeBackedDictionary<GlyphKey, PdfEntry>.NodeEnumerator enumerator = registry.GetNodeEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GlyphKey key = enumerator.Current.Key;
                    if (levels.BinarySearch(NamedItemRegistry.GetIndex(key)) >= 0)
                    {
                        keys.Add(key);
                    }
                }
            }

            for (int i = 0; i < keys.Count; i++)
            {
                registry.Remove(keys[i]);
            }

            PdfOutlineRoot root = GetOutlineRoot();
            GlyphKey activeKey = root.ActiveKey;
            // The outline root's active key is also cleared when its index falls in a pruned
            // level.
            if (activeKey != null && levels.BinarySearch(NamedItemRegistry.GetIndex(activeKey)) >= 0)
            {
                root.ActiveKey = null;
            }
        }

        internal int AllocateChildIndex()
        {
            int index;
            // FreeIndexRanges holds start and end pairs, and the first pair's start is handed out.
            // [3,5] returns 3 and leaves [4,5]. [3,3] returns 3, drops the pair and, if nothing
            // remains, adds [4,2147483646].
            IntegerList ranges = FreeIndexRanges;
            if (ranges != null && ranges.Count > 0)
            {
                int start = ranges[0];
                int end = ranges[1];
                index = start;
                start++;
                if (start <= end)
                {
                    ranges[0] = start;
                }
                else
                {
                    ranges.RemoveAt(1);
                    ranges.RemoveAt(0);
                    if (ranges.Count == 0)
                    {
                        ranges.Add(start);
                        ranges.Add(2147483646);
                    }
                }
            }
            else
            {
                // With no ranges, index 1 is returned and the list becomes [2,2147483646], which
                // is created and stored if it does not exist.
                index = 1;
                if (ranges == null)
                {
                    ranges = new IntegerList(PdfArray2.Create(2), (ClassDescriptor)null);
                }

                ranges.Add(2);
                ranges.Add(2147483646);
                FreeIndexRanges = ranges;
            }

            return index;
        }
    }

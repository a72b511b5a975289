/*
 * Describes one PDF cross-reference stream: the stream object whose binary data lists where every
 * numbered object in a file section is stored, while its dictionary also carries the trailer
 * entries such as Root, Encrypt, Info and ID. When a file is read, Read takes the W, Size and
 * Index entries, builds the subsection layout and loads the decoded stream into a byte buffer.
 * TryGetEntry then decodes single entries from that buffer on demand. When a file is written,
 * SetCrossReferenceInformation must supply the section first. Write then recomputes W, Size and
 * Index, packs every entry into the buffer and stores it Flate-compressed with a PNG predictor.
 * Seal finally locks the dictionary.
 */
namespace GemBox.Pdf.IO
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using GemBox.IO;
    using GemBox.Pdf.Filters;
    using GemBox.Pdf.Objects;
    using Pdf.Objects.IO;

    /// <summary>
    /// Represents a PDF cross-reference stream.
    /// </summary>
    internal sealed partial class PdfCrossReferenceStream : PdfFileObject, IPdfFileTrailer
    {
        /// <summary>
        /// Schema descriptors for the stream's own dictionary keys. Size and W are required, and
        /// all four must be direct values rather than indirect references.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly PdfDictionaryEntryInfo SizeEntryInfo = new PdfDictionaryEntryInfo("Size", PdfValueTypes.Number, 58, PdfVersion.PDF_1_0, PdfValueOptions.Required | PdfValueOptions.Direct, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly PdfDictionaryEntryInfo IndexEntryInfo = new PdfDictionaryEntryInfo("Index", PdfValueTypes.Array, 58, PdfVersion.PDF_1_0, PdfValueOptions.Direct, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly PdfDictionaryEntryInfo PrevEntryInfo = new PdfDictionaryEntryInfo("Prev", PdfValueTypes.Number, 58, PdfVersion.PDF_1_0, PdfValueOptions.Direct, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly PdfDictionaryEntryInfo WEntryInfo = new PdfDictionaryEntryInfo("W", PdfValueTypes.Array, 58, PdfVersion.PDF_1_0, PdfValueOptions.Required | PdfValueOptions.Direct, null);

        /// <summary>
        /// Item descriptors for reading and writing the Index and W arrays through
        /// PdfIntegerCollection, which require every item to be a direct number.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly PdfArrayItemInfo IndexItemInfo = new PdfArrayItemInfo(PdfValueTypes.Number, 58, PdfValueOptions.Required | PdfValueOptions.Direct, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly PdfArrayItemInfo WItemInfo = new PdfArrayItemInfo(PdfValueTypes.Number, 58, PdfValueOptions.Required | PdfValueOptions.Direct, null);

        /// <summary>
        /// Keys that Seal makes read-only on a root or trailer stream. Static field initializers
        /// run in textual order, so this must stay below SizeEntryInfo through WEntryInfo, or the
        /// set would be built from null descriptors.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly ICollection<PdfName> FileRelatedKeys =
            new HashSet<PdfName>(FileRelatedEntryInfos.Select(i => i.Key));

        /// <summary>
        /// Lists the trailer-related keys (Type, Size, Index, Prev, W, Encrypt, ID) followed by
        /// every generic stream key such as Length and Filter. These are the keys the file
        /// structure owns.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static IEnumerable<PdfDictionaryEntryInfo> FileRelatedEntryInfos
        {
            get
            {
                yield return PdfDictionary.TypeEntryInfo;
                yield return SizeEntryInfo;
                yield return IndexEntryInfo;
                yield return PrevEntryInfo;
                yield return WEntryInfo;
                yield return PdfFileTrailer.EncryptEntryInfo;
                yield return PdfFileTrailer.IDEntryInfo;

                foreach (var info in PdfStream.AllEntryInfos)
                    yield return info;
            }
        }

        /// <summary>
        /// The stream's dictionary. Its AttachedObject points back here, so code that reaches the
        /// dictionary can find this wrapper.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly PdfDictionary dictionary;
        /// <summary>
        /// Null when the stream was created inside another collection by the third constructor.
        /// IsRoot and both FileObjects getters branch on this.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly PdfFileObjectCollection fileObjects;
        /// <summary>
        /// Subsection layout plus entry cache. Read fills it when parsing, and
        /// SetCrossReferenceInformation fills it before Write.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] PdfCrossReferenceSection crossReferenceSection;

        /// <summary>
        /// Packed entry bytes. They are kept only while entries remain undecoded after Read, or
        /// during Write, and are dropped afterwards to free the buffer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] PdfCrossReferenceStreamData data;
        /// <summary>
        /// Sentinel -1 until Read or SetCrossReferenceInformation supplies the real Size value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] int size = -1;
        /// <summary>
        /// Byte width of one entry, the sum of all W values. It is -1 until Read or Write computes
        /// it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] int entryLength = -1;

        /// <summary>
        /// Wraps a parsed dictionary. When a collection is given, this stream becomes that
        /// collection's root; otherwise it behaves as a non-root object.
        /// </summary>
        internal PdfCrossReferenceStream(PdfDictionary dictionary, PdfFileObjectCollection? fileObjects)
        {
            this.dictionary = dictionary;
            this.dictionary.AttachedObject = this;

            this.fileObjects = fileObjects!;
            if (this.fileObjects != null)
                this.fileObjects.SetRoot(this.dictionary);
        }

        /// <summary>
        /// Creates a new empty stream that owns a fresh object collection for the given file
        /// section. It is both the collection's root and an object registered in it.
        /// </summary>
        internal PdfCrossReferenceStream(PdfFileSection fileSection)
        {
            this.dictionary = PdfStream.Create().Dictionary;
            this.dictionary.AttachedObject = this;

            this.fileObjects = new PdfFileObjectCollection(fileSection);
            this.fileObjects.SetRoot(this.dictionary);
            this.fileObjects.Create(this.dictionary.ParentStream);
        }

        /// <summary>
        /// Creates a new stream registered in an existing trailer collection, without a collection
        /// of its own, so IsRoot is false and FileObjects falls back to the base lookup.
        /// </summary>
        internal PdfCrossReferenceStream(PdfFileObjectCollection trailerFileObjects)
        {
            this.dictionary = PdfStream.Create().Dictionary;
            this.dictionary.AttachedObject = this;
            trailerFileObjects.Create(this.dictionary.ParentStream);
        }

        internal override PdfBasicCollection Source { get { return this.dictionary; } }

        internal override PdfDictionary Dictionary { get { return this.dictionary; } }

        private protected override bool IsRoot { get { return this.fileObjects != null; } }

        /// <summary>
        /// A root stream answers with its own collection; otherwise the inherited lookup is used.
        /// </summary>
        internal override PdfFileObjectCollection FileObjects
        {
            get
            {
                return this.fileObjects ?? base.FileObjects;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfCrossReferenceSection? CrossReferenceSection { get { return this.crossReferenceSection; } }

        /// <summary>
        /// When Type is absent, it is treated as XRef, and setting it writes the XRef name.
        /// </summary>
        internal override PdfObjectType Type
        {
            get
            {
                return this.GetTypeValue(true, PdfObjectType.XRef);
            }
            set
            {
                this.SetTypeValue(value, true, PdfObjectType.XRef);
            }
        }

        /// <summary>
        /// Gets the number greater than the highest object number used in the file.
        /// </summary>
        public int Size
        {
            get
            {
                return this.dictionary.GetValue<PdfInteger>(SizeEntryInfo)!.Value;
            }
            internal set
            {
                // Negative sizes are rejected before anything is stored in the dictionary.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

                this.dictionary[SizeEntryInfo] = PdfInteger.Create(value);
            }
        }

        /// <summary>
        /// Gets an array containing a pair of integers for each subsection in this section.
        /// </summary>
        public PdfArray? Index
        {
            get
            {
                return ValidateIndexEntry((PdfArray?)this.dictionary[IndexEntryInfo], this.dictionary);
            }
            internal set
            {
                this.dictionary[IndexEntryInfo] = ValidateIndexEntry(value, this.dictionary);
            }
        }

        /// <summary>
        /// Gets the byte offset from the beginning of the PDF file to the beginning of the previous cross-reference section.
        /// </summary>
        public long? Prev
        {
            get
            {
                // Null when the stream has no Prev entry, which means it is the first section in
                // the chain. LongValue allows offsets beyond the int range.
                return this.dictionary.GetValue<PdfInteger>(PrevEntryInfo)?.LongValue;
            }
            internal set
            {
                if (value < 0L)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

                this.dictionary[PrevEntryInfo] = value != null ? PdfInteger.Create(value.Value) : null;
            }
        }

        /// <summary>
        /// Gets an array of integers representing the size of the fields in a single cross-reference entry.
        /// </summary>
        public PdfArray? W
        {
            get
            {
                return ValidateWEntry((PdfArray?)this.dictionary[WEntryInfo], this.dictionary);
            }
            internal set
            {
                this.dictionary[WEntryInfo] = ValidateWEntry(value, this.dictionary);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfDictionary? Root
        {
            get
            {
                return (PdfDictionary?)this.dictionary[PdfFileTrailer.RootEntryInfo];
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfDictionary? Encrypt
        {
            get
            {
                return PdfFileTrailer.GetEncryptEntry(this.dictionary);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfDictionary? Info
        {
            get
            {
                return (PdfDictionary?)this.dictionary[PdfFileTrailer.InfoEntryInfo];
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfArray? ID
        {
            get
            {
                return PdfFileTrailer.GetIDEntry(this, this.dictionary);
            }
        }

        /// <summary>
        /// Parses the layout and loads the decoded data. Individual entries are decoded lazily
        /// later by TryGetEntry. allowOverlap is passed to the section and controls whether
        /// subsections may cover the same object numbers.
        /// </summary>
        internal void Read(bool allowOverlap)
        {
            int[] wIntegers = new PdfIntegerCollection(W!, WItemInfo).ToArray();
            // Only the first three widths are read per entry, but extra widths still add to
            // entryLength. Extra fields are therefore skipped, because every entry position is
            // computed from the full width.
            if (wIntegers.Length < 3 || wIntegers.Any(w => w < 0))
                throw new InvalidDataException("Cross-reference stream 'W' entry is invalid.");

            // Example: W = [1 2 1] gives entries 4 bytes wide.
            this.entryLength = wIntegers.Sum();

            this.size = this.Size;
            if (this.size < 0)
                throw new InvalidDataException("Cross-reference stream 'Size' entry is invalid.");

            int entryCount = 0;
            PdfArray? index = Index;
            var subsections = new List<PdfCrossReferenceSubsection>();

            // Each Index pair (first object, count) becomes a subsection whose bytes start right
            // after the previous one. Example with entryLength 4 and Index [0 3 10 2]: subsection
            // (0, 3) starts at byte 0, subsection (10, 2) starts at byte 12, and there are 5
            // entries in total.
            if (index != null)
            {
                var indexIntegers = new PdfIntegerCollection(index, IndexItemInfo);
                long entryPosition = 0L;

                if (indexIntegers.Count % 2 != 0)
                    throw new InvalidDataException("Cross-reference stream 'Index' entry is invalid.");

                for (int i = 0, count = indexIntegers.Count; i < count; i += 2)
                {
                    int firstObjectNumber = indexIntegers[i];
                    int entryCountInSubsection = indexIntegers[i + 1];

                    if (firstObjectNumber < 0 || entryCountInSubsection < 0)
                        throw new InvalidDataException("Cross-reference stream 'Index' entry is invalid.");

                    // Checked arithmetic makes an overflowing total entry count throw instead of
                    // wrapping to a small buffer size.
                    entryCount = checked(entryCount + entryCountInSubsection);
                    subsections.Add(new PdfCrossReferenceSubsection(firstObjectNumber, entryCountInSubsection, entryPosition));
                    entryPosition += (long)this.entryLength * entryCountInSubsection;
                }
            }
            else
            {
                // Without an Index, one subsection covers objects 0 through Size-1 starting at
                // byte 0.
                entryCount = this.size;
                subsections.Add(new PdfCrossReferenceSubsection(0, this.size, 0L));
            }

            this.crossReferenceSection = new PdfCrossReferenceSection(subsections, allowOverlap, this.entryLength);
            this.data = new PdfCrossReferenceStreamData(wIntegers, this.entryLength, entryCount);

            // Reads the filtered data back in decoded form. The buffer expects exactly entryLength
            // times entryCount bytes.
            using (Stream stream = this.dictionary.ParentStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            {
                this.data.Read(stream);
            }
        }

        /// <summary>
        /// Precondition: SetCrossReferenceInformation must already have set the section and size.
        /// The W, Size, Index and stream data are all rebuilt from that section.
        /// </summary>
        internal void Write()
        {
            this.Type = PdfObjectType.XRef;

            // The section computes the minimal byte widths for the three fields from the entries
            // it holds.
            var wIntegers = this.crossReferenceSection.CalculateFieldSizes();
            this.entryLength = wIntegers.Sum();

            this.W = new PdfIntegerCollection(PdfArray.Create(3), WItemInfo) { wIntegers[0], wIntegers[1], wIntegers[2] }.Items;
            // Writes the size captured by SetCrossReferenceInformation, not the section's own
            // Size, which lets a caller declare a larger object number range.
            this.Size = this.size;

            int entryCount = 0;

            // Index is written only when the default layout [0 Size] would be wrong: when there
            // are several subsections, or when the single one does not start at object 0.
            if (this.crossReferenceSection.Count > 1 || this.crossReferenceSection[0].FirstObjectNumber != 0)
            {
                var indexIntegers = new PdfIntegerCollection(PdfArray.Create(this.crossReferenceSection.Count * 2), IndexItemInfo);
                long entryPosition = 0L;

                foreach (var subsection in this.crossReferenceSection)
                {
                    indexIntegers.Add(subsection.FirstObjectNumber);

                    int entryCountInSubsection = subsection.Count;
                    entryCount += entryCountInSubsection;

                    indexIntegers.Add(entryCountInSubsection);
                    // Each subsection's byte start is recomputed to match the new entry width,
                    // just as Read derives it.
                    subsection.FirstEntryPosition = entryPosition;
                    entryPosition += (long)this.entryLength * entryCountInSubsection;
                }

                this.Index = indexIntegers.Items;
            }
            else
            {
                // The single subsection starts at 0, so its entry count equals the section size.
                entryCount = this.crossReferenceSection.Size;
            }

            this.data = new PdfCrossReferenceStreamData(wIntegers, this.entryLength, entryCount);

            // Entries are packed in the same subsection order that Index lists, so positions line
            // up when the stream is read back.
            foreach (var subsection in this.crossReferenceSection)
            {
                for (int v = 0; v < subsection.Count; ++v)
                {
                    this.data.WriteEntry(subsection[v]);
                }
            }

            var dataStream = this.dictionary.ParentStream;
            // Predictor 12 is the PNG Up filter. With Columns set to the entry width, each entry
            // becomes one row, so each byte is differenced against the same field of the previous
            // entry before compression.
            var flateDecode = (PdfFlateDecodeFilter)dataStream.Filters.AddFilter(PdfFilterType.FlateDecode);
            flateDecode.Predictor = 12;
            flateDecode.Columns = this.entryLength;

            using (var stream = dataStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            {
                this.data.Write(stream);
            }

            // Resets the stream's DecodedLength after writing, and then releases the packed
            // buffer.
            dataStream.DecodedLength = null;
            this.data = null!;
        }

        /// <summary>
        /// A negative size (the default) means the section's own Size is used.
        /// </summary>
        internal void SetCrossReferenceInformation(PdfCrossReferenceSection crossReferenceSection, int size = -1)
        {
            this.crossReferenceSection = crossReferenceSection;

            this.size = size < 0 ? this.crossReferenceSection.Size : size;
        }

        /// <summary>
        /// Finds the subsection holding objectNumber. On first access, the entry's bytes are
        /// decoded from the buffer and cached in the subsection. It returns false when no
        /// subsection covers the number.
        /// </summary>
        internal bool TryGetEntry(int objectNumber, out PdfCrossReferenceEntry entry)
        {
            if (this.crossReferenceSection!.TryGetEntry(objectNumber, out var subsection, out int index))
            {
                entry = subsection[index];

                if (!entry.IsDefined)
                {
                    // Byte position = subsection start + index × entry width. Example: the third
                    // entry (index 2) of a subsection starting at 12, with width 4, is at 20.
                    subsection.SetEntry(index, entry = this.data.ReadEntry(subsection.FirstEntryPosition + index * this.entryLength));

                    // Once every entry has been decoded, the raw buffer is no longer needed and is
                    // released.
                    if (this.data.IsAllUsed)
                        this.data = null!;
                }

                return true;
            }

            entry = default(PdfCrossReferenceEntry);
            return false;
        }

        /// <summary>
        /// Root or trailer streams keep their other dictionary keys editable: the object itself is
        /// made shallow read-only and only the file-related keys are locked. Any other
        /// cross-reference stream is frozen completely.
        /// </summary>
        internal override void Seal()
        {
            if (this.fileObjects != null || this.dictionary.ContainsKey(PdfFileTrailer.RootEntryInfo.Key))
            {
                this.dictionary.ParentStream.IndirectParent.SetShallowReadOnly();
                this.dictionary.SetReadOnly(FileRelatedKeys);
            }
            else
            {
                this.dictionary.ParentStream.IndirectParent.SetDeepReadOnly();
            }
        }

        public override string ToString()
        {
            return Messages.Format("<< Type={0} Size={1} >>", this.Type, this.Size);
        }

        private static PdfArray? ValidateIndexEntry(PdfArray? value, PdfDictionary dictionary)
        {
            return value;
        }

        private static PdfArray? ValidateWEntry(PdfArray? value, PdfDictionary dictionary)
        {
            return value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDictionary? IPdfFileTrailer.Root { get { return this.Root; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDictionary? IPdfFileTrailer.Encrypt { get { return this.Encrypt; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDictionary? IPdfFileTrailer.Info { get { return this.Info; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfArray? IPdfFileTrailer.ID { get { return this.ID; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDictionary IPdfFileTrailer.Source { get { return this.dictionary; } }

        /// <summary>
        /// Prefers the owned collection and otherwise uses the FileObjects property, which resolves
        /// to the inherited collection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFileObjectCollection IPdfFileTrailer.FileObjects { get { return this.fileObjects ?? this.FileObjects; } }

        void IPdfFileTrailer.Seal() { this.Seal(); }

        private sealed partial class PdfCrossReferenceStreamData
        {
            /// <summary>
            /// One flat buffer holding entryCount packed entries. It is filled all at once by Read,
            /// or entry by entry by WriteEntry.
            /// </summary>
            readonly byte[] data;
            readonly int[] w;

            readonly int entryCount;
            /// <summary>
            /// Counts entries decoded or written. IsAllUsed compares it with entryCount so the
            /// owner knows when the buffer can be dropped.
            /// </summary>
            int currentEntryCount;

            /// <summary>
            /// Cursor shared by the field helpers. ReadEntry sets it explicitly, while WriteEntry
            /// continues from wherever the previous entry ended.
            /// </summary>
            long position;

            public PdfCrossReferenceStreamData(int[] w, int entryLength, int entryCount)
            {
                this.w = w;
                this.entryCount = entryCount;
                // Checked multiplication makes an oversized width-times-count product throw
                // instead of allocating a wrong-sized buffer.
                this.data = new byte[checked(entryLength * this.entryCount)];
            }

            public bool IsAllUsed { get { return this.currentEntryCount == this.entryCount; } }

            public void Read(Stream stream)
            {
                stream.ReadByteArray(this.data);
            }

            public PdfCrossReferenceEntry ReadEntry(long position)
            {
                this.position = position;
                // The enum is offset by one from the stored type byte: a stored 0 becomes enum
                // value 1, a stored 1 becomes 2, and so on. WriteEntry subtracts the one again.
                var entry = new PdfCrossReferenceEntry((PdfCrossReferenceEntryType)(this.ReadByte(this.w[0]) + 1), this.ReadInt64(this.w[1]), this.ReadUInt16(this.w[2]));
                ++this.currentEntryCount;
                return entry;
            }

            private byte ReadByte(int length)
            {
                // A zero-width type field yields 1, the default type the PDF format assigns when
                // W[0] is 0.
                return length <= 0 ? (byte)1 : this.data[this.position++];
            }

            private ushort ReadUInt16(int length)
            {
                // Big-endian: the first byte is most significant. Example: length 2 with bytes 01
                // 02 gives 0x0102 = 258. A zero length yields 0.
                int result = 0;
                while (length > 0)
                    result |= this.data[this.position++] << ((--length) * 8);
                return (ushort)result;
            }

            public void Write(Stream stream)
            {
                stream.Write(this.data, 0, this.data.Length);
            }

            public void WriteEntry(PdfCrossReferenceEntry entry)
            {
                // Reverses ReadEntry's offset: the enum value minus one is stored as the type
                // byte.
                this.WriteByte((byte)((byte)entry.EntryType - 1), this.w[0]);
                this.WriteInt64(entry.ByteOffsetOrObjectNumber, this.w[1]);
                this.WriteUInt16(entry.generationNumberOrObjectIndex, this.w[2]);
                ++this.currentEntryCount;
            }

            private void WriteByte(byte value, int length)
            {
                // A zero-width field writes nothing and does not advance the cursor.
                if (length > 0)
                    this.data[this.position++] = value;
            }

            private void WriteInt64(long value, int length)
            {
                // Stores the value's low length bytes, most significant first. Example: 258 with
                // length 2 writes 01 02.
                while (length > 0)
                    this.data[this.position++] = (byte)(value >> ((--length) * 8));
            }

            private void WriteUInt16(ushort value, int length)
            {
                while (length > 0)
                    this.data[this.position++] = (byte)(value >> ((--length) * 8));
            }
        }
    }
}

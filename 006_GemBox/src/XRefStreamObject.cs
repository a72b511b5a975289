/*
 * Wraps a cross-reference stream dictionary: it reads and writes the size, index, previous and
 * widths keys and converts between the stream's fixed-width binary rows and ObjectEntry values. On
 * load, LoadEntries turns the width and index arrays into ObjectTable sections with byte offsets
 * and reads the whole decoded stream into an EntryEncoder buffer. TryGetEntry then decodes single
 * rows only when they are first asked for. On save, SetEntries supplies the sections and
 * WriteEntries derives the widths, rewrites the keys, encodes every row in section order and
 * writes them through a Flate filter. LoadEntries must run before TryGetEntry, and SetEntries
 * before WriteEntries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class XRefStreamObject : ComponentBase, IXRefHost
{
    /// <summary>
    /// Sets the dictionary's Owner to this object, and registers the dictionary only when a
    /// document is given.
    /// </summary>
    internal XRefStreamObject(PdfDictionary streamDictionary, PdfDocument document)
    {
        dictionary = streamDictionary;
        dictionary.Owner = this;
        owner = document;
        owner?.Register(dictionary);
    }

    /// <summary>
    /// Builds a new document from the handle and makes the new dictionary's stream that document's
    /// cross-reference stream.
    /// </summary>
    internal XRefStreamObject(DocumentHandle handle) : this(DecodeContext2.CreateDefault().CreateDictionary(), new PdfDocument(handle))
    {
        owner.SetXRefStream(dictionary.GetRawStream());
    }

    /// <summary>
    /// Passes no owner, so HasParent is false and GetParent falls back to base.OwnerDocument, while
    /// the given document still gets the stream as its cross-reference stream.
    /// </summary>
    internal XRefStreamObject(PdfDocument document) : this(DecodeContext2.CreateDefault().CreateDictionary(), null)
    {
        document.SetXRefStream(dictionary.GetRawStream());
    }

    internal XRefRangeTable GetEntries() => ranges;

    internal sealed override AccessFlags GetXRefState() => AnnotationExtensions.GetFlagValue(this, true, AccessFlags.XRef);

    internal sealed override void SetXRefState(AccessFlags state) => AnnotationExtensions.SetFlagValue(this, state, true, AccessFlags.XRef);

    /// <summary>
    /// Zero is allowed and negative values throw; WriteEntries relies on this when it stores the
    /// computed size.
    /// </summary>
    internal void SetSize(int value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864724294), value, ResourceStrings.GetString(-1864961970));
        }

        dictionary.SetInheritableValue(SizeKey, CachedNumber.FromInt32(value));
    }

    public PdfArray GetIndex() => CheckIndex((PdfArray)dictionary.GetInheritableValue(IndexKey), dictionary);

    internal void SetIndex(PdfArray value) => dictionary.SetInheritableValue(IndexKey, CheckIndex(value, dictionary));

    /// <summary>
    /// A null value stores null for the key, and because the lifted comparison is false for null it
    /// does not throw.
    /// </summary>
    internal void SetPrevious(long? value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864724305), value, ResourceStrings.GetString(-1864961970));
        }

        dictionary.SetInheritableValue(PrevKey, value.HasValue ? CachedNumber.FromInt64(value.Value) : null);
    }

    public PdfArray GetWidths() => CheckWidths((PdfArray)dictionary.GetInheritableValue(WidthsKey), dictionary);

    internal void SetWidths(PdfArray value) => dictionary.SetInheritableValue(WidthsKey, CheckWidths(value, dictionary));

    internal PdfDictionary GetRootObject() => (PdfDictionary)dictionary.GetInheritableValue(PageNode.Resources);

    internal PdfDictionary GetDocumentInfo() => PageNode.ResolveAttributes(dictionary);

    internal PdfDictionary GetEncryptObject() => (PdfDictionary)dictionary.GetInheritableValue(PageNode.Metadata);

    internal PdfArray GetIdArray() => PageNode.ResolveDimensions(this, dictionary);

    /// <summary>
    /// Each row is entryWidth bytes, the sum of the field widths. For widths [1,2,1] and index
    /// [0,3,10,2], entryWidth is 4 and two sections are built: objects 0 to 2 at byte 0 and objects
    /// 10 to 11 at byte 12, giving a 20-byte buffer.
    /// </summary>
    internal void LoadEntries(bool flag)
    {
        int[] widths = new PdfArrayBuilder(GetWidths(), WidthItemRequirement).ToArray();
        // At least three widths are required because the encoder reads widths[0] to widths[2], and
        // negative widths are rejected.
        if (widths.Length < 3 || widths.Any(w => w < 0))
        {
            throw new InvalidDataException();
        }
        // The checked sum turns width overflow into an exception instead of a wrong row size.
        entryWidth = checked(widths.Sum());
        size = GetSize();
        int entryCount = 0;
        PdfArray index = GetIndex();
        List<ObjectTable> tables = new List<ObjectTable>();
        if (index != null)
        {
            PdfArrayBuilder indexBuilder = new PdfArrayBuilder(index, IndexItemRequirement);
            ulong offset = 0uL;
            // The index holds pairs of first object number and count, so an odd length is invalid.
            if (indexBuilder.Count % 2 != 0)
            {
                throw new InvalidDataException();
            }
            for (int i = 0; i < indexBuilder.Count; i += 2)
            {
                int count = indexBuilder[i + 1];
                if (count < 0)
                {
                    throw new InvalidDataException();
                }
                entryCount = checked(entryCount + count);
                tables.Add(new ObjectTable(indexBuilder[i], count, (long)offset));
                // Uses ulong so that a large width times count does not wrap before it is stored
                // as a section's start.
                offset += (ulong)entryWidth * (ulong)count;
            }
        }
        else
        {
            // With no index array, a single section starting at object 0 covers size entries, so
            // the size must be non-negative.
            if (size < 0)
            {
                throw new InvalidDataException();
            }
            entryCount = size;
            tables.Add(new ObjectTable(0, size, 0L));
        }
        ranges = new XRefRangeTable(tables, flag, entryWidth);
        encoder = new EntryEncoder(widths, entryWidth, entryCount);
        using (Stream stream = dictionary.GetRawStream().OpenStream(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default))
        {
            encoder.FillFrom(stream);
        }
    }

    /// <summary>
    /// Field widths come from the current sections, so they fit the largest values being written.
    /// </summary>
    internal void WriteEntries()
    {
        SetXRefState(AccessFlags.XRef);
        int[] widths = ranges.ComputeStatistics();
        entryWidth = widths.Sum();
        PdfArrayBuilder widthsBuilder = new PdfArrayBuilder(PdfArray.Create(3), WidthItemRequirement)
        {
            widths[0],
            widths[1],
            widths[2]
        };
        SetWidths(widthsBuilder.Build());
        SetSize(size);
        int entryCount = 0;
        // The index array is only written when there are several sections or the first one does
        // not start at object 0, and each section's stream offset is assigned here. A single
        // section starting at 0 gets no index.
        if (ranges.Count > 1 || ranges[0].FirstObjectNumber != 0)
        {
            PdfArrayBuilder indexBuilder = new PdfArrayBuilder(PdfArray.Create(ranges.Count * 2), IndexItemRequirement);
            ulong offset = 0uL;
            foreach (ObjectTable item in ranges)
            {
                indexBuilder.Add(item.FirstObjectNumber);
                int count = item.Count;
                entryCount += count;
                indexBuilder.Add(count);
                item.SetStreamOffset((long)offset);
                offset += (ulong)entryWidth * (ulong)count;
            }
            SetIndex(indexBuilder.Build());
        }
        else
        {
            entryCount = ranges.GetTotalCount();
        }
        encoder = new EntryEncoder(widths, entryWidth, entryCount);
        // Rows are written one after another in section order, which must match the offsets
        // assigned above.
        foreach (ObjectTable table in ranges)
        {
            for (int j = 0; j < table.Count; j++)
            {
                encoder.WriteEntry(table[j]);
            }
        }
        DecodeContext2 rawStream = dictionary.GetRawStream();
        PredictorFilter filter = (PredictorFilter)rawStream.GetFilters().Add(FilterName.FlateDecode);
        filter.SetColors(12);
        // The column count equals one row's byte width, so each predictor row holds exactly one
        // entry.
        filter.SetColumns(entryWidth);
        using (Stream stream = rawStream.OpenStream(FileAccessMode.Write, DataKind.Decoded, StreamOptions.Default))
        {
            encoder.WriteTo(stream);
        }
        rawStream.Commit(null);
        // The buffer is dropped after writing, so TryGetEntry cannot decode rows afterwards.
        encoder = null;
    }

    /// <summary>
    /// A non-negative count is replaced by the table's total entry count, while a negative count is
    /// stored unchanged, and WriteEntries' SetSize then throws on it.
    /// </summary>
    internal void SetEntries(XRefRangeTable table, int count)
    {
        ranges = table;
        size = ((count >= 0) ? ranges.GetTotalCount() : count);
    }

    /// <summary>
    /// A row is decoded from section offset plus position times entryWidth. With entryWidth 4,
    /// object 11 at position 1 of a section starting at byte 12 reads bytes 16 to 19. The decoded
    /// entry is stored back into the section, so each row is decoded at most once.
    /// </summary>
    internal bool TryGetEntry(int objectNumber, out ObjectEntry entry)
    {
        if (ranges.TryFindSection(objectNumber, out var table, out var position))
        {
            entry = table[position];
            if (!entry.IsLoaded())
            {
                table.SetObject(position, entry = encoder.ReadEntry(table.GetStreamOffset() + position * entryWidth));
                // Every row is cached once read, so after capacity reads no lookup needs the
                // buffer and it can be released.
                if (encoder.IsFull())
                {
                    encoder = null;
                }
            }
            return true;
        }
        entry = default(ObjectEntry);
        return false;
    }

    internal sealed override void Execute()
    {
        // The stream's writer is marked modified and the reserved key names are loaded only when
        // there is an owning document or the dictionary holds the PageNode.Resources key.
        if (owner != null || dictionary.ContainsKey(PageNode.Resources.GetName()))
        {
            dictionary.GetRawStream().GetWriter().MarkModified();
            dictionary.LoadKeys(ReservedNames);
        }
        else
        {
            dictionary.GetRawStream().GetWriter().MarkUnmodified();
        }
    }

    public sealed override string ToString() => StringFormatter.Format(ResourceStrings.GetString(-1864724332), new object[] { GetXRefState(), GetSize() });

    private static PdfArray CheckIndex(PdfArray array, PdfDictionary source) => array;

    private static PdfArray CheckWidths(PdfArray array, PdfDictionary source) => array;

    PdfDictionary IXRefHost.GetResources() => GetRootObject();

    PdfDictionary IXRefHost.GetAttributes() => GetDocumentInfo();

    PdfDictionary IXRefHost.GetMetadata() => GetEncryptObject();

    PdfArray IXRefHost.GetDimensions() => GetIdArray();

    PdfDictionary IXRefHost.GetSourceDictionary() => dictionary;

    PdfDocument IXRefHost.GetDocument() => owner ?? base.OwnerDocument;

    void IXRefHost.Execute()
        => Execute();

    internal override DataSource2 Source => dictionary;

    internal sealed override PdfDictionary GetDictionary() => dictionary;

    private protected sealed override bool HasParent() => owner != null;

    internal sealed override PdfDocument GetParent() => owner ?? base.OwnerDocument;

    private sealed partial class EntryEncoder
    {
        private readonly byte[] buffer;

        private readonly int[] widths;

        private readonly int capacity;

        private int processed;

        private long position;

        public EntryEncoder(int[] fieldWidths, int entryWidth, int entryCount)
        {
            widths = fieldWidths;
            capacity = entryCount;
            buffer = new byte[checked(entryWidth * capacity)];
        }

        /// <summary>
        /// processed counts rows read or written; TryGetEntry uses a full count to release the
        /// encoder.
        /// </summary>
        public bool IsFull() => processed == capacity;

        public ObjectEntry ReadEntry(long offset)
        {
            position = offset;
            // The stored type byte is the kind value minus one, so the +1 undoes that. With a
            // zero-width type field, ReadType returns 1 and the kind value becomes 2.
            ObjectEntry result = new ObjectEntry((EntryKind2)(byte)(ReadType(widths[0]) + 1), ReadOffset(widths[1]), ReadGeneration(widths[2]));
            processed++;
            return result;
        }

        private byte ReadType(int width)
        {
            if (width > 0)
            {
                return buffer[position++];
            }
            return 1;
        }

        private ushort ReadGeneration(int width)
        {
            int value = 0;
            while (width > 0)
            {
                // Bytes are read big-endian, so width 2 with bytes 0x01 0x02 gives 258, and the
                // result is cut to 16 bits.
                value |= buffer[position++] << --width * 8;
            }
            return (ushort)value;
        }

        public void WriteEntry(ObjectEntry entry)
        {
            WriteType((byte)((byte)entry.GetKind() - 1), widths[0]);
            WriteOffset(entry.GetOffset(), widths[1]);
            WriteGeneration(entry.Generation, widths[2]);
            processed++;
        }

        /// <summary>
        /// A zero-width type field writes nothing, matching the default that ReadType supplies.
        /// </summary>
        private void WriteType(byte value, int width)
        {
            if (width > 0)
            {
                buffer[position++] = value;
            }
        }

        private void WriteOffset(long value, int width)
        {
            while (width > 0)
            {
                // Only the low width bytes are written, most significant first, so 0x1234 with
                // width 2 gives 0x12 then 0x34 and any higher bytes are dropped.
                buffer[position++] = (byte)(value >> --width * 8);
            }
        }

        private void WriteGeneration(ushort value, int width)
        {
            while (width > 0)
            {
                buffer[position++] = (byte)(value >> --width * 8);
            }
        }

        public void FillFrom(Stream stream) => BigEndianReader2.ReadFully(stream, buffer);

        public void WriteTo(Stream stream) => stream.Write(buffer, 0, buffer.Length);
    }

    private readonly PdfDocument owner;

    private XRefRangeTable ranges;

    private EntryEncoder encoder;

    /// <summary>
    /// The value -1 means neither LoadEntries nor SetEntries has set a size yet.
    /// </summary>
    private int size = -1;

    /// <summary>
    /// The value -1 means the row width has not been computed by LoadEntries or WriteEntries.
    /// </summary>
    private int entryWidth = -1;

    private static readonly PdfKeyDescriptor SizeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922898), PdfObjectType2.Number, 58, PdfVersion.PDF_1_0, PdfRequirement.RequiredDirect, null);

    private static readonly PdfKeyDescriptor IndexKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865349901), PdfObjectType2.Array, 58, PdfVersion.PDF_1_0, PdfRequirement.Direct, null);

    private static readonly PdfKeyDescriptor PrevKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724299), PdfObjectType2.Number, 58, PdfVersion.PDF_1_0, PdfRequirement.Direct, null);

    private static readonly PdfKeyDescriptor WidthsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222540), PdfObjectType2.Array, 58, PdfVersion.PDF_1_0, PdfRequirement.RequiredDirect, null);

    private static readonly RequirementWrapper IndexItemRequirement = new RequirementWrapper(PdfObjectType2.Number, 58, PdfRequirement.RequiredDirect, null);

    private static readonly RequirementWrapper WidthItemRequirement = new RequirementWrapper(PdfObjectType2.Number, 58, PdfRequirement.RequiredDirect, null);

    /// <summary>
    /// Collects the names of every key this dictionary owns, including the stream keys from
    /// DecodeContext2, for Execute to pass to LoadKeys.
    /// </summary>
    internal static readonly ICollection<Utf8Sequence> ReservedNames = new HashSet<Utf8Sequence>(GetKnownKeys().Select(key => key.GetName()));

    private static IEnumerable<PdfKeyDescriptor> GetKnownKeys()
    {
        yield return PdfDictionary.TypeKey;
        yield return SizeKey;
        yield return IndexKey;
        yield return PrevKey;
        yield return WidthsKey;
        yield return PageNode.Attributes;
        yield return PageNode.OptionalDimensions;
        foreach (PdfKeyDescriptor key in DecodeContext2.GetKeyDescriptors())
        {
            yield return key;
        }
    }
}

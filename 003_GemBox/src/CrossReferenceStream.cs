/*
 * Reads and writes a PDF cross-reference stream: the stream dictionary's Size, Index, Prev and
 * Widths entries plus a packed binary table of fixed-width entries. Load checks the widths and
 * Index, builds the section table, and reads the whole decoded stream into an XRefEntryWriter
 * buffer. TryGetEntry then decodes entries one at a time as they are first asked for. Save goes
 * the other way: it derives widths, Size and Index from the table, packs every entry into the
 * buffer and writes it through a Flate filter. Load or SetTable must run before Save or
 * TryGetEntry, because both set the table and size they rely on.
 */
using System.Linq;

internal sealed partial class CrossReferenceStream : FontSourceBase, IReferenceProvider
{
    private static readonly ValueDescriptor SizeKey = new ValueDescriptor(StringTable.GetLabel(-535362227), ObjectType.Number, 58, PdfVersion.PDF_1_0, PdfRequirement.Required);

    private static readonly ValueDescriptor IndexKey = new ValueDescriptor(StringTable.GetLabel(-535454255), ObjectType.Array, 58, PdfVersion.PDF_1_0, PdfRequirement.Direct);

    private static readonly ValueDescriptor PrevKey = new ValueDescriptor(StringTable.GetLabel(-535560162), ObjectType.Number, 58, PdfVersion.PDF_1_0, PdfRequirement.Direct);

    private static readonly ValueDescriptor WidthsKey = new ValueDescriptor(StringTable.GetLabel(-535600598), ObjectType.Array, 58, PdfVersion.PDF_1_0, PdfRequirement.Required);

    private static readonly ClassDescriptor IndexElementType = new ClassDescriptor(ObjectType.Number, 58, PdfRequirement.Required);

    private static readonly ClassDescriptor WidthElementType = new ClassDescriptor(ObjectType.Number, 58, PdfRequirement.Required);

    /// <summary>
    /// Holds the names of every key yielded by GetKeys; Apply passes this set to the dictionary
    /// when the stream is written in object-stream or root-bearing form.
    /// </summary>
    internal static readonly System.Collections.Generic.ICollection<PdfName> ObjectIdSet = new System.Collections.Generic.HashSet<PdfName>(GetKeys().Select((ValueDescriptor descriptor) => descriptor.aapn()));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd objectStream;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ResultCollection table;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private XRefEntryWriter entryWriter;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int size = -1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int entryWidth = -1;

    internal override ObjectCollectionBase Source => cymr;

    /// <summary>
    /// Wraps an existing dictionary, attaching the given object stream to it when one is supplied.
    /// </summary>
    internal CrossReferenceStream(PdfDictionary2 dictionary, dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd stream)
    {
        cymr = dictionary;
        cymr.Parent = this;
        objectStream = stream;
        if (objectStream != null)
        {
            objectStream.dcxf(cymr);
        }
    }

    /// <summary>
    /// Builds an empty dictionary and a new object stream over the part, and links the stream to
    /// both the dictionary and its content.
    /// </summary>
    internal CrossReferenceStream(EmfStreamPartBase part)
    {
        cymr = ExpressionBase.ddab().ddad();
        cymr.Parent = this;
        objectStream = new dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd(part);
        objectStream.dcxf(cymr);
        objectStream.dcxh(cymr.arad());
    }

    /// <summary>
    /// Builds an empty dictionary and hands its content to the given stream, but does not keep the
    /// stream in objectStream, so HasObjectStream reports false.
    /// </summary>
    internal CrossReferenceStream(dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd stream)
    {
        cymr = ExpressionBase.ddab().ddad();
        cymr.Parent = this;
        stream.dcxh(cymr.arad());
    }

    private static System.Collections.Generic.IEnumerable<ValueDescriptor> GetKeys()
    {
        yield return PdfDictionary2.aqzo;
        yield return SizeKey;
        yield return IndexKey;
        yield return PrevKey;
        yield return WidthsKey;
        yield return PropertyKeyCatalog.dcvx;
        yield return PropertyKeyCatalog.dcvz;
        foreach (ValueDescriptor descriptor in ExpressionBase.ddaa())
        {
            yield return descriptor;
        }
    }

    internal override PdfDictionary2 GetDocument()
    {
        return cymr;
    }

    internal override dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd GetObjectStreamOrBase()
    {
        // Falls back to the base class's stream when this instance holds none.
        return objectStream ?? base.debn;
    }

    private protected override bool HasObjectStream()
    {
        return objectStream != null;
    }

    internal override CryptParams GetCrossRefFlags()
    {
        return PdfObjectExtensions.ReadFlag(this, true, CryptParams.XRef);
    }

    internal override void SetCrossRefFlags(CryptParams flags)
    {
        PdfObjectExtensions.WriteFlag(this, flags, true, CryptParams.XRef);
    }

    internal ResultCollection GetTable()
    {
        return table;
    }

    internal void WriteSize(int value)
    {
        // Rejects negative sizes; the -1 left by an unset size field ends up here during Save.
        if (value < 0)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535560183), value, StringTable.GetLabel(-535383723));
        }
        cymr.araz(SizeKey, CachedNumber.ValueOf(value));
    }

    public PdfArray2 ReadIndex()
    {
        return NormalizeIndex((PdfArray2)cymr.aray(IndexKey), cymr);
    }

    internal void WriteIndex(PdfArray2 value)
    {
        cymr.araz(IndexKey, NormalizeIndex(value, cymr));
    }

    internal void WritePrev(long? value)
    {
        // A null value compares false against 0, so null passes this check and is stored as null.
        if (value < 0)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535560188), value, StringTable.GetLabel(-535383723));
        }
        cymr.araz(PrevKey, value.HasValue ? CachedNumber.ValueOfLong(value.Value) : null);
    }

    public PdfArray2 ReadWidths()
    {
        return NormalizeWidths((PdfArray2)cymr.aray(WidthsKey), cymr);
    }

    internal void WriteWidths(PdfArray2 value)
    {
        cymr.araz(WidthsKey, NormalizeWidths(value, cymr));
    }

    internal PdfDictionary2 ReadRootReference()
    {
        return (PdfDictionary2)cymr.aray(PropertyKeyCatalog.dcvw);
    }

    internal PdfDictionary2 GetTrailerDictionary()
    {
        return PropertyKeyCatalog.dcwj(cymr);
    }

    internal PdfDictionary2 ReadInfoReference()
    {
        return (PdfDictionary2)cymr.aray(PropertyKeyCatalog.dcvy);
    }

    internal PdfArray2 ReadIdentifier()
    {
        return PropertyKeyCatalog.dcwk(this, cymr);
    }

    private static PdfArray2 NormalizeIndex(PdfArray2 value, PdfDictionary2 owner)
    {
        // Returns the array unchanged; the owner argument is not consulted.
        return value;
    }

    private static PdfArray2 NormalizeWidths(PdfArray2 value, PdfDictionary2 owner)
    {
        return value;
    }

    internal void Load(bool flag)
    {
        int[] widths = new IntegerList(ReadWidths(), WidthElementType).ToArray();
        // At least three widths are needed because entries are read and written as type, offset
        // and generation fields at indexes 0, 1 and 2; extra widths are still added into
        // entryWidth.
        if (widths.Length < 3 || widths.Any((int w) => w < 0))
        {
            throw new System.IO.InvalidDataException("Invalid cross-reference stream field widths.");
        }
        long totalWidth = widths.Sum((int w) => (long)w);
        // The widths are summed as long so that large values cannot overflow before the check
        // against int.MaxValue.
        if (totalWidth > int.MaxValue)
        {
            throw new System.IO.InvalidDataException("Invalid cross-reference stream field widths.");
        }
        entryWidth = (int)totalWidth;
        size = __nd7d57639a29264d22e2aadb4();
        long entryCount = 0L;
        PdfArray2 index = ReadIndex();
        System.Collections.Generic.List<XRefSection> list = new System.Collections.Generic.List<XRefSection>();
        if (index != null)
        {
            IntegerList indexList = new IntegerList(index, IndexElementType);
            long offset = 0L;
            int count = indexList.Count;
            // Index is a flat list of (first object, count) pairs, so an odd length cannot be
            // split into sections.
            if (count % 2 != 0)
            {
                throw new System.IO.InvalidDataException("Invalid cross-reference stream index.");
            }
            for (int i = 0; i < count; i += 2)
            {
                int firstObject = indexList[i];
                int sectionCount = indexList[i + 1];
                if (firstObject < 0 || sectionCount < 0)
                {
                    throw new System.IO.InvalidDataException("Invalid cross-reference stream index.");
                }
                entryCount += sectionCount;
                // The running total times the entry width must fit in an int, because
                // XRefEntryWriter allocates a byte buffer of exactly that size.
                if (entryCount * entryWidth > int.MaxValue)
                {
                    throw new System.IO.InvalidDataException("Invalid cross-reference stream index.");
                }
                // Each section records its starting byte offset in the buffer; for example, widths
                // summing to 4 and Index [0 3 10 2] give sections (0, 3, offset 0) and (10, 2,
                // offset 12), with 5 entries in a 20-byte buffer.
                list.Add(new XRefSection(firstObject, sectionCount, offset));
                offset += (long)entryWidth * sectionCount;
            }
        }
        else
        {
            // Without Index, the table is one section starting at object 0 and covering Size
            // entries.
            if (size < 0 || (long)size * entryWidth > int.MaxValue)
            {
                throw new System.IO.InvalidDataException("Invalid cross-reference stream size.");
            }
            entryCount = size;
            list.Add(new XRefSection(0, size, 0L));
        }
        table = new ResultCollection(list, flag, entryWidth);
        entryWriter = new XRefEntryWriter(widths, entryWidth, (int)entryCount);
        using System.IO.Stream stream = cymr.arad().ddbc(FileAccessMode.Read, ContentEncoding.Decoded, StreamOptions.Default);
        // The whole decoded stream is read into the buffer here; individual entries are decoded
        // later, in TryGetEntry.
        entryWriter.ReadFrom(stream);
    }

    internal void Save()
    {
        SetCrossRefFlags(CryptParams.XRef);
        int[] widths = table.aofm();
        // Unlike Load, this sum is not checked for overflow.
        entryWidth = widths.Sum();
        IntegerList widthList = new IntegerList(PdfArray2.bxjh(3), WidthElementType);
        widthList.Add(widths[0]);
        widthList.Add(widths[1]);
        widthList.Add(widths[2]);
        WriteWidths(widthList.GetStorage());
        WriteSize(size);
        int entryCount = 0;
        // Index is written only when the table cannot be described by Size alone, that is, when it
        // has several sections or its single section does not start at object 0; table[0] requires
        // a non-empty table.
        if (table.Count > 1 || table[0].FirstObjectNumber != 0)
        {
            IntegerList indexList = new IntegerList(PdfArray2.bxjh(table.Count * 2), IndexElementType);
            long offset = 0L;
            foreach (XRefSection section in table)
            {
                indexList.Add(section.FirstObjectNumber);
                int count = section.Count;
                entryCount += count;
                indexList.Add(count);
                // Stores each section's byte offset so that it matches the layout the entries are
                // packed into below.
                section.aupt(offset);
                offset += entryWidth * count;
            }
            WriteIndex(indexList.GetStorage());
        }
        else
        {
            // With a single section starting at 0, the entry count is taken from the table rather
            // than summed.
            entryCount = table.aofh();
        }
        entryWriter = new XRefEntryWriter(widths, entryWidth, entryCount);
        foreach (XRefSection entrySection in table)
        {
            for (int i = 0; i < entrySection.Count; i++)
            {
                // Entries are packed in section order, each one advancing the writer's position by
                // entryWidth bytes.
                entryWriter.WriteEntry(entrySection[i]);
            }
        }
        ExpressionBase content = cymr.arad();
        FlateFilter filter = (FlateFilter)content.ddba().bcic(FilterKind.FlateDecode);
        filter.atzk(12);
        // The filter is given 12 and the entry width before the encoded stream is opened for
        // writing.
        filter.atzs(entryWidth);
        using (System.IO.Stream stream = content.ddbc(FileAccessMode.Write, ContentEncoding.Decoded, StreamOptions.Default))
        {
            entryWriter.WriteTo(stream);
        }
        content.ddaw();
        // The buffer is dropped once it has been written.
        entryWriter = null;
    }

    internal void SetTable(ResultCollection value, int count)
    {
        table = value;
        // A non-negative count is stored as given. A negative count means the size is taken from
        // the table.
        size = ((count >= 0) ? count : table.aofh());
    }

    internal bool TryGetEntry(int objectNumber, out XRefEntry entry)
    {
        if (table.aofj(objectNumber, out var section, out var index))
        {
            entry = section[index];
            // An entry whose flag is not yet set is decoded from the buffer at the section's
            // stored offset plus index times entryWidth, and then cached back into the section.
            if (!entry.advp())
            {
                section.aupv(index, entry = entryWriter.ReadEntry(section.aups() + index * entryWidth));
                // The buffer is released once every entry has been decoded once.
                if (entryWriter.IsFull())
                {
                    entryWriter = null;
                }
            }
            return true;
        }
        entry = default(XRefEntry);
        return false;
    }

    internal override void Apply()
    {
        // The stream is handled one way when it belongs to an object stream or its dictionary has
        // the key behind dcvw, and the other way otherwise.
        if (objectStream != null || cymr.ContainsKey(PropertyKeyCatalog.dcvw.aapn()))
        {
            cymr.arad().czez().czfo();
            cymr.arbb(ObjectIdSet);
        }
        else
        {
            cymr.arad().czez().czfm();
        }
    }

    public override string ToString()
    {
        return FormatHelper.FormatText(StringTable.GetLabel(-535560129), GetCrossRefFlags(), __nd7d57639a29264d22e2aadb4());
    }

    PdfDictionary2 IReferenceProvider.__n1a4d98ffdbedf1cb0b0bcd41()
    {
        return ReadRootReference();
    }

    PdfDictionary2 IReferenceProvider.__n70e3802544eab6e5cce00bf6()
    {
        return GetTrailerDictionary();
    }

    PdfDictionary2 IReferenceProvider.__nc3daf97b2a47a578805988c7()
    {
        return ReadInfoReference();
    }

    PdfArray2 IReferenceProvider.__n5db14b1e4abd5a85dbf5d047()
    {
        return ReadIdentifier();
    }

    PdfDictionary2 IReferenceProvider.__n60003d831e33fa8982405c17()
    {
        return cymr;
    }

    dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd IReferenceProvider.__nc550e6a354fc93cf123133e7()
    {
        return objectStream ?? base.debn;
    }

    void IReferenceProvider.__n29121a106289fdd4eee1b857()
    {
        Apply();
    }

    private sealed partial class XRefEntryWriter
    {
        /// <summary>
        /// Holds every packed entry back to back, entryCount times entryWidth bytes.
        /// </summary>
        private readonly byte[] buffer;

        private readonly int[] widths;

        private readonly int entryCount;

        /// <summary>
        /// Counts entries read or written; IsFull compares it with entryCount.
        /// </summary>
        private int processedCount;

        /// <summary>
        /// Cursor into the buffer; ReadEntry resets it to the requested offset, while writes only
        /// advance it from 0.
        /// </summary>
        private long position;

        public XRefEntryWriter(int[] widths, int entryWidth, int entryCount)
        {
            this.widths = widths;
            this.entryCount = entryCount;
            buffer = new byte[entryWidth * this.entryCount];
        }

        public bool IsFull()
        {
            return processedCount == entryCount;
        }

        public XRefEntry ReadEntry(long offset)
        {
            position = offset;
            // The stored type byte is one less than the XRefEntryType value, so one is added back
            // here; WriteEntry subtracts it again.
            XRefEntry entry = new XRefEntry((XRefEntryType)(byte)(ReadType(widths[0]) + 1), cynz(widths[1]), ReadGeneration(widths[2]));
            processedCount++;
            return entry;
        }

        private byte ReadType(int width)
        {
            if (width <= 0)
            {
                // When the type field has zero width, a raw value of 1 is assumed, which becomes
                // type value 2 after the +1 in ReadEntry.
                return 1;
            }
            return buffer[position++];
        }

        private ushort ReadGeneration(int width)
        {
            int value = 0;
            while (width > 0)
            {
                width--;
                // Builds the value big-endian; for example, two bytes 0x01 0x02 give 0x0102 = 258,
                // and the result is cast to ushort.
                value |= buffer[position++] << width * 8;
            }
            return (ushort)value;
        }

        public void WriteEntry(XRefEntry entry)
        {
            WriteType((byte)((byte)entry.advq() - 1), widths[0]);
            WriteOffset(entry.advr(), widths[1]);
            WriteGeneration(entry.advo, widths[2]);
            processedCount++;
        }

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
                width--;
                // Stores the value big-endian in exactly width bytes; for example, 1000 with width
                // 2 is written as 0x03 0xE8, and higher bytes are dropped when the width is too
                // small.
                buffer[position++] = (byte)(value >> width * 8);
            }
        }

        private void WriteGeneration(ushort value, int width)
        {
            while (width > 0)
            {
                width--;
                buffer[position++] = (byte)(value >> width * 8);
            }
        }

        public void ReadFrom(System.IO.Stream stream)
        {
            // Fills the whole buffer from the decoded stream.
            StreamHelper2.bgjt(stream, buffer);
        }

        public void WriteTo(System.IO.Stream stream)
        {
            stream.Write(buffer, 0, buffer.Length);
        }
    }
}

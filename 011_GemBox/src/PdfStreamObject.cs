/*
 * Wraps the dictionary of a PDF object stream trailer and moves its index between memory and the
 * stream body. The index is a list of object-number and offset pairs that precedes the serialized
 * objects. Loading decodes it and keeps a reader over the data, so objects are filled in later by
 * offset. Writing serializes the objects, builds the index in front of them, stores the result
 * under FlateDecode and records the entry count and index length back into the dictionary. Both
 * paths lock the dictionary deeply when done.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PdfStreamObject : PendingOperation2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private XrefTable table;

    internal PdfStreamObject(PdfDictionary dictionary)
    {
        this.stream = dictionary;
        this.stream.Owner = this;
        this.stream.GetStream().GetParentObject().UpdateLengthState(false);
    }

    /// <summary>
    /// A new trailer gets a fresh stream dictionary that is registered with the document before
    /// wrapping.
    /// </summary>
    internal PdfStreamObject(Document4 document) : this(CreateDictionary(document))
    {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName keyEntry1 = new VersionedName(PredefinedKeys.W, PdfObjectType.Number, 54, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName keyEntry2 = new VersionedName(PredefinedKeys.Size, PdfObjectType.Number, 54, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName keyEntry3 = new VersionedName(PredefinedKeys.Length, PdfObjectType.Stream, 54, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    private static PdfDictionary CreateDictionary(Document4 document)
    {
        var dictionary = PdfStream.Create().GetDictionary();
        document.AddObject(dictionary.GetStream());
        return dictionary;
    }

    internal override ObjectSource Source
    {
        get { return this.stream; }
    }

    internal override PdfDictionary GetDocumentRef()
    {
        return this.stream;
    }

    internal override PdfObjectType2 GetStorageMode()
    {
        return PdfObjectHelper.GetStorage(this, true, PdfObjectType2.ObjStm);
    }

    internal override void SetStorageMode(PdfObjectType2 value)
    {
        PdfObjectHelper.SetStorage(this, value, true, PdfObjectType2.ObjStm);
    }

    /// <summary>
    /// The entry count goes under the W key and must not be negative.
    /// </summary>
    internal void SetCount(int value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException("value", value, Strings.Constraint_NonNegative);

        this.stream.SetValue(keyEntry1, PdfInteger.Create(value));
    }

    /// <summary>
    /// The index length goes under the Size key, and negative values are rejected.
    /// </summary>
    internal void SetLength(long value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException("value", value, Strings.Constraint_NonNegative);

        this.stream.SetValue(keyEntry2, PdfInteger.Create(value));
    }

    public void SetStreamData(PdfStream value)
    {
        this.stream.SetValue(keyEntry3, value);
    }

    /// <summary>
    /// Follows the chain of streams linked through the Length key to the last one and reports the
    /// container size of that final object.
    /// </summary>
    public int GetXrefSize()
    {
        var trailer = this.stream;
        while (true)
        {
            var prevStream = ((PdfStream)trailer.GetValue(keyEntry3))?.GetDictionary();
            if (prevStream == null)
                break;

            trailer = prevStream;
        }

        return trailer.GetStream().GetParentObject().Container.GetSize();
    }

    internal bool HasXrefTable()
    {
        return this.table == null;
    }

    internal void LoadXrefTable(ResourceOwner owner)
    {
        // The table is sized from GetCount and GetLength before any data is read.
        this.table = new XrefTable(GetCount(), GetLength());

        MemoryStream buffer;
        // The decoded body is copied fully into memory, so the reader outlives the underlying
        // stream.
        using (var input = this.stream.GetStream().OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
            buffer = StreamHelper.ToMemoryStream(input, true);

        this.table.Initialize(buffer, owner);
        // Freezing after load locks the dictionary against further edits.
        Freeze();
    }

    internal void WriteXrefStream(IList<IndirectObject> objects, IList<RowColumn> references, WriterSettings settings, ResourceOwner owner)
    {
        // Read before writing, this size is the same for every reference created in the loop, and
        // each reference is distinguished by its index i.
        int size = this.stream.GetStream().GetParentObject().Container.GetSize();
        SetStorageMode(PdfObjectType2.ObjStm);
        this.table = new XrefTable(objects.Count);

        using (var buffer = new MemoryStream())
        using (var writer = new PdfObjectWriter(buffer, settings))
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i];
                // Each object is serialized into the body buffer, and its start offset is recorded
                // as entry i.
                this.table.SetEntry(i, obj, writer);
                if (obj.Document != null)
                    references.Add(obj.Document.CreateReference(obj, size, i));
            }

            writer.Flush();
            var pdfStream = this.stream.GetStream();
            // FlateDecode is chosen before the decoded data is written through the stream.
            pdfStream.GetPrimaryAccessor().SetFilter(FilterName.FlateDecode);
            buffer.Position = 0L;
            var data = this.table.BuildStream(buffer, settings, owner);
            using (var output = pdfStream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
                data.CopyTo(output);

            pdfStream.SetDecodedLength(null);
        }

        // Count and length are stored only after BuildStream has fixed the final index length.
        SetCount(this.table.GetEntryCount());
        SetLength(this.table.GetStreamLength());
        Freeze();
    }

    internal void AddEntry(IndirectObject obj)
    {
        this.table.WriteObjectAt(obj);
    }

    internal override void Freeze()
    {
        this.stream.GetStream().GetParentObject().LockDeep();
    }

    public override string ToString() => RangeFormatter.Format("XREF STREAM TRAILER [ObjStm={0}, FirstEntryOffet={1}]", new object[] { GetStorageMode(), GetCount(), GetLength() });

    private sealed class XrefTable
    {
        private readonly XrefEntry[] entries;
        private PdfObjectReader reader;
        private long streamLength;

        public XrefTable(int count, long streamLength) : this(count)
        {
            SetStreamLength(streamLength);
        }

        public XrefTable(int count)
        {
            this.entries = new XrefEntry[count];
        }

        public int GetEntryCount() => this.entries.Length;

        public long GetStreamLength() => this.streamLength;

        private void SetStreamLength(long value) => this.streamLength = value;

        public void Initialize(Stream stream, ResourceOwner owner)
        {
            this.reader = new PdfObjectReader(stream, owner);
            for (int i = 0; i < this.entries.Length; i++)
                this.entries[i] = ReadEntry();
        }

        public MemoryStream BuildStream(Stream body, WriterSettings settings, ResourceOwner owner)
        {
            var result = new MemoryStream();
            var writer = new PdfObjectWriter(result, settings);

            // entries[0] is read unconditionally, so an empty table throws. first is a struct copy
            // and keeps its original offset through the rebasing below.
            var first = this.entries[0];
            // Offsets are rebased to the first object, so 10, 25 and 40 become 0, 15 and 30.
            if (first.GetOffset() != 0L)
                for (int i = 0; i < this.entries.Length; i++)
                    this.entries[i] = new XrefEntry(this.entries[i].GetObjectNumber(), this.entries[i].GetOffset() - first.GetOffset());

            for (int i = 0; i < this.entries.Length; i++)
                WriteEntry(this.entries[i], writer);

            writer.Flush();
            // Index bytes plus the original first offset mark where offsets are counted from, so
            // with a first offset of 10 a rebased 15 is found at index length plus 10 plus 15 in
            // the result.
            SetStreamLength(writer.GetPosition() + first.GetOffset());
            body.CopyTo(result);
            // The reader over the finished buffer lets WriteObjectAt read objects back without
            // decoding again.
            this.reader = new PdfObjectReader(result, owner);
            result.Position = 0L;
            return result;
        }

        private XrefEntry ReadEntry()
        {
            // Entries are whitespace-separated pairs: an Int32 object number followed by an Int64
            // offset.
            this.reader.SkipWhitespace();
            int objectNumber = this.reader.ReadInt32("object number", "object stream entry", 54);
            this.reader.SkipWhitespace();
            long offset = this.reader.ReadInt64("offset", "object stream entry", 54);
            return new XrefEntry(objectNumber, offset);
        }

        private static void WriteEntry(XrefEntry entry, PdfWriterBase writer)
        {
            writer.WriteInt32(entry.GetObjectNumber());
            writer.WriteInt64(entry.GetOffset());
        }

        public void WriteObjectAt(IndirectObject obj)
        {
            // The object's container index chooses the entry, and its offset is taken relative to
            // the stored index length.
            var entry = this.entries[obj.Container.GetIndex()];
            this.reader.ReadObjectAt(GetStreamLength() + entry.GetOffset(), obj);
        }

        public void SetEntry(int index, IndirectObject obj, PdfObjectWriter writer)
        {
            // The offset comes from where the writer placed the object in the body buffer.
            this.entries[index] = new XrefEntry(obj.GetFlags().GetObjectNumber(), writer.WriteObject(obj));
        }

        internal struct XrefEntry
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly int objectNumber;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly long offset;

            public XrefEntry(int objectNumber, long offset)
            {
                this.objectNumber = objectNumber;
                this.offset = offset;
            }

            public readonly int GetObjectNumber() => this.objectNumber;

            public readonly long GetOffset() => this.offset;

            public override string ToString() => RangeFormatter.Format("{0} {1}", new object[] { GetObjectNumber(), GetOffset() });
        }
    }
}

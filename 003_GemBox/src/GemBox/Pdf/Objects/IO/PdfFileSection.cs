/*
 * Models one cross-reference section, with its trailer, in a PDF file and links it to older
 * sections through the trailer's Prev offset. The static CreateReadingSection picks a table or
 * stream subclass from the first byte at the section start. Read then fills in the section's
 * position, length and size, and Write does the same after emitting the section. The previous
 * section is read lazily on the first PreviousSection access, and object lookups, end-position
 * calculation and depth numbering all walk that chain from newest to oldest. Subclasses supply the
 * parsing, writing and per-section lookup.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.IO;
using GemBox.Pdf.IO.FileBuilders;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Objects.IO;

internal abstract class PdfFileSection
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfFileDocumentCollection? documents;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfFileObjectStreamCollection? objectStreams;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfFileSection? previousSection;

    public abstract PdfCrossReferenceType CrossReferenceType { get; }

    internal abstract PdfFileIncrementalWriteBuilder CreateIncrementalWriterBuilder(PdfDocument document, PdfFile file);

    public abstract PdfCrossReferenceSection? CrossReferenceSection { get; }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected abstract IPdfFileTrailer? TrailerCore { get; }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal abstract ICollection<PdfName> TrailerFileRelatedKeys { get; }

    protected abstract PdfFileSection CreateReadingSection();

    protected abstract void ReadCrossReferenceSectionAndTrailer();

    protected abstract long WriteCrossReferenceSectionAndTrailer(PdfFileWriter writer);

    protected abstract PdfFileObjectIdentifier? GetFileObjectIdCore(int objectNumber);

    internal static PdfFileSection CreateReadingSection(long crossReferenceSectionStart, PdfFile file)
    {
        PdfFileReader reader = file.Reader;
        reader.SetPosition(crossReferenceSectionStart);

        // Leading whitespace and comments are skipped only in lenient mode.
        if (reader.Settings.isNotStrict)
        {
            reader.SkipWhiteSpacesAndComments();
        }

        while (true)
        {
            // A digit starts the object number of a cross-reference stream object; 'x' starts the
            // xref keyword of a table.
            switch (reader.PeekByte())
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    return new PdfFileStreamReferenceSection(file, PdfFileSectionState.Reading);
                case 'x':
                    return new PdfFileTableReferenceSection(file, PdfFileSectionState.Reading, PdfCrossReferenceType.Table);
            }

            // The loop peeks again afterwards and exits through a return once the next byte is a
            // digit or 'x'; the fallback '0' is one of the expected characters.
            reader.ReplaceNextCharacter("PDF cross-reference section must either start with 'xref' keyword or an object number of a cross-reference stream.", reader.PeekByte(), "x0123456789", '0');
        }
    }

    public PdfFile File { get; }

    public PdfFileSectionState State { get; private set; }

    public PdfFileDocumentCollection Documents =>
        documents ??= new PdfFileDocumentCollection(this);

    public PdfFileObjectStreamCollection ObjectStreams =>
        objectStreams ??= new PdfFileObjectStreamCollection(this);

    public IPdfFileTrailer? Trailer => TrailerCore;

    public long CrossReferenceSectionStart { get; protected set; }

    internal PdfString? TrailerCreationID => Trailer!.ID.GetValue<PdfString>(0, PdfFileTrailer.IDItemInfo);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int Depth { get; private set; }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal virtual PdfFileSection? PreviousDocumentSection
    {
        // Returns the nearest earlier section lying at or before this one in the file, skipping
        // previous sections positioned after it.
        get
        {
            var previous = PreviousSection;
            return previous!.Position <= Position ? previous : previous.PreviousDocumentSection;
        }
    }

    /// <summary>
    /// Position, length and size stay -1 until the section is read, written or sized, and
    /// IsCrossReferenceAvailable tests size against this.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long position = -1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long length = -1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int size = -1;

    internal PdfFileSection(PdfFile file, PdfFileSectionState state)
    {
        File = file;
        State = state;
    }

    public bool IsCrossReferenceAvailable => size >= 0;

    public int Size => size;

    public bool PreviousSectionInitialized { get; private set; }

    public PdfFileSection? PreviousSection
    {
        get
        {
            // The flag is set before reading, so a nested access during ReadPreviousSection sees
            // null instead of recursing. A section without a trailer returns null without setting
            // the flag.
            if (Trailer is not null && !PreviousSectionInitialized)
            {
                PreviousSectionInitialized = true;
                previousSection = ReadPreviousSection();
            }

            return previousSection;
        }
    }

    public long Position
    {
        get => position;
        protected set => position = value;
    }

    public long Length
    {
        get => length;
        protected set => length = value;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal long EndPosition
    {
        get
        {
            // Largest Position + Length over the whole chain; e.g. sections at 1000 with length
            // 200 and at 500 with length 300 give 1200.
            var endPosition = 0L;
            var section = this;

            do
            {
                endPosition = Math.Max(endPosition, section.Position + section.Length);
                section = section.PreviousSection;
            }
            while (section is not null);

            return endPosition;
        }
    }

    internal void GetEndPositionRange(out long endPositionWithoutTrailingWhitespaces, out long endPositionWithTrailingWhitespaces)
    {
        var endPosition = EndPosition;
        var stream = File.Stream;
        var streamPosition = stream.Position;

        try
        {
            var count = 0;
            // Scans backwards: each ReadByte advances one byte, so stepping back two reaches the
            // byte before the one just read. E.g. with end 100 and whitespace at 98 and 99, the
            // scan reads 99, 98 and then 97, and yields 98.
            stream.Position = endPosition - 1;

            while (PdfCharInfo.IsWhiteSpace(stream.ReadByte()))
            {
                count++;
                stream.Position -= 2;
            }

            endPositionWithoutTrailingWhitespaces = endPosition - count;

            count = 0;
            stream.Position = endPosition;

            // The forward scan stops at the first non-whitespace byte or at the -1 that ReadByte
            // returns at end of stream.
            while (PdfCharInfo.IsWhiteSpace(stream.ReadByte()))
            {
                count++;
            }

            endPositionWithTrailingWhitespaces = endPosition + count;
        }
        finally
        {
            stream.Position = streamPosition;
        }
    }

    protected virtual PdfDictionary? XRefStmDictionary => null;

    public void Read()
    {
        PdfFileReader reader = File.Reader;
        Position = reader.Position;

        ReadCrossReferenceSectionAndTrailer();
        // The footer gives the start offset of the cross-reference section; a missing value
        // becomes 0.
        CrossReferenceSectionStart = reader.ReadFileFooter().GetValueOrDefault();

        Length = reader.Position - Position;
        // Size covers both the object numbers listed in the section and the trailer's Size,
        // whichever is larger.
        SetSize(Math.Max(CrossReferenceSection!.Size, Trailer!.Size));

        UpdateAndRemoveUndefinedObjects();

        // The trailer is sealed with decryption off and the current object id reset; both settings
        // last only for these using blocks.
        using (File.Reader.SetDoNotDecrypt())
        using (File.Reader.ResetCurrentObjectId())
        {
            Trailer!.Seal();
        }

        State = PdfFileSectionState.Initialized;
    }

    public void Write(PdfFileWriter writer)
    {
        Position = WriteCrossReferenceSectionAndTrailer(writer);
        // The footer stores the offset relative to the file header; e.g. a header at 10 and a
        // section at 5000 give 4990.
        writer.WriteFileFooter(CrossReferenceSectionStart = Position - File.Header.Position);
        Length = writer.Position - Position;

        State = PdfFileSectionState.Initialized;
    }

    internal PdfFileObjectIdentifier? GetFileObjectId(int objectNumber)
    {
        // Walks from newest to oldest and stops at the first section that defines the object, so
        // newer sections override older ones; any section whose size is not above objectNumber is
        // skipped.
        for (var section = this; section is not null; section = section.PreviousSection)
        {
            if (objectNumber < section.size)
            {
                var entry = section.GetFileObjectIdCore(objectNumber);

                if (entry is not null)
                {
                    return entry;
                }
            }
        }

        return null;
    }

    internal IEnumerable<PdfFileObjectIdentifier> GetFreeReusableFileObjectIds()
    {
        // Follows the free list that starts at object 0 through NextFreeObjectNumber, stopping at
        // 0 or at an undefined entry. Entries whose generation has reached MaxGenerationNumber
        // stay in the walk but are not yielded, since their generation cannot be raised again.
        var entry = GetFileObjectId(0);

        if (entry is not null)
        {
            int objectNumber = entry.NextFreeObjectNumber;

            while (objectNumber > 0)
            {
                entry = GetFileObjectId(objectNumber);

                if (entry is not null)
                {
                    objectNumber = entry.NextFreeObjectNumber;

                    if (entry.GenerationNumber < PdfCrossReferenceEntry.MaxGenerationNumber)
                    {
                        yield return entry;
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }

    internal IEnumerable<int> GetUndefinedObjectNumbers()
    {
        // Starts at 1 because object 0 heads the free list.
        for (int objectNumber = 1; objectNumber < size; objectNumber++)
        {
            if (GetFileObjectId(objectNumber) is null)
            {
                yield return objectNumber;
            }
        }
    }

    internal void SetPreviousSection(PdfFileSection? value)
    {
        // Setting the flag keeps the lazy getter from replacing this value with one read from the
        // trailer.
        PreviousSectionInitialized = true;
        previousSection = value;

        UpdateAllPreviousDepth();
    }

    private void UpdateAllPreviousDepth()
    {
        var section = this;
        // The first step reads the field and later steps read the property, which may load older
        // sections from the file; each section gets one more than the depth of the newer section
        // before it.
        var previousSection = section.previousSection;

        while (previousSection is not null)
        {
            previousSection.Depth = section.Depth + 1;

            section = previousSection;
            previousSection = section.PreviousSection;
        }
    }

    private PdfFileSection? ReadPreviousSection()
    {
        // Prev is relative to the file header, and the using block restores the reader position
        // once the older section is read.
        if (Trailer!.Prev is { } prev)
        {
            using (File.Reader.SetPosition(File.Header.Position + prev))
            {
                // Lenient mode detects the section kind again from the bytes, while strict mode
                // asks this subclass through CreateReadingSection().
                var result = File.Reader.Settings.isNotStrict
                    ? CreateReadingSection(File.Reader.Position, File)
                    : CreateReadingSection();

                result.Depth = Depth + 1;
                result.Read();

                return result;
            }
        }

        return null;
    }

    protected void SetSize(int value) => size = value;

    protected PdfCrossReferenceStream? ReadCrossReferenceStream(long byteOffset, PdfFileObjectCollection trailerFileObjects, bool isRoot = true)
    {
        var objectId = File.Reader.ReadIndirectObjectId(byteOffset);
        var indirectObject = trailerFileObjects[objectId];

        // While the stream object is read, trailerFileObjects holds a temporary table entry for it
        // at its header-relative offset; that entry lasts only for the using block.
        using (trailerFileObjects.SetTemporaryTableEntry(indirectObject, byteOffset - File.Header.Position))
        {
            File.Reader.ReadRootIndirectObject(byteOffset, indirectObject, isRoot);

            var xRefStm = new PdfCrossReferenceStream(((PdfStream) indirectObject.Value).Dictionary, isRoot ? trailerFileObjects : null);
            xRefStm.Read(File.Reader.Settings.isNotStrict);

            return xRefStm;
        }
    }

    internal void ReadIndirectObject(PdfIndirectObject obj)
    {
        var objectId = obj.FileObjectId;

        if (objectId is null)
        {
            throw new InvalidOperationException(Messages.CannotReadObjectFileClosed(nameof(PdfDocument), nameof(PdfDocument.Load)));
        }

        // Table entries are read straight from their offset after the header. Stream entries first
        // load the containing object stream, only when ShouldRead says so, and then take the
        // object from it. Any other entry type throws.
        switch (objectId.EntryType)
        {
            case PdfCrossReferenceEntryType.Table:
                File.Reader.ReadIndirectObject(File.Header.Position + objectId.ByteOffset, obj);
                break;
            case PdfCrossReferenceEntryType.Stream:
                PdfObjectStream objectStream = ObjectStreams[objectId.ObjectStreamObjectNumber];
                if (objectStream.ShouldRead) objectStream.Read(File.Reader.Settings);
                objectStream.ReadIndirectObject(obj);
                break;
            default: throw new InvalidOperationException();
        }
    }

    internal PdfFileSection Truncate()
    {
        var endPosition = EndPosition;

        // Sections starting at or after this chain's end belong to later updates, so their
        // documents are cleared and their Depth set to -1. This section then becomes depth 0 and
        // the file is cut at that end.
        for (var section = File.LastSection; section is not null; section = section.PreviousSection)
        {
            if (section.Position >= endPosition)
            {
                section.Documents.Clear();
                section.Depth = -1;
            }
        }

        Depth = 0;
        UpdateAllPreviousDepth();

        File.Stream.SetLength(endPosition);

        return this;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Predicate<PdfBasicObject> UndefinedObjectPredicate = o => o.IsIndirect && ((PdfIndirectObject) o).IsNew;

    private void UpdateAndRemoveUndefinedObjects()
    {
        // When UpdateNew reports a positive count, references matching the predicate are removed
        // from the trailer source, and also from XRefStmDictionary when a subclass supplies one.
        if (Trailer!.FileObjects.UpdateNew() > 0)
        {
            Trailer!.Source.RemoveAllTransparent(UndefinedObjectPredicate);
            XRefStmDictionary?.RemoveAllTransparent(UndefinedObjectPredicate);
        }
    }
}

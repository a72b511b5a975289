/// <summary>
/// Reads the segments of a JBIG2 stream.
/// </summary>
internal sealed class Jbig2SegmentReader
{
    /// <summary>
    /// Tells if we should print debug messages.
    /// </summary>
    public static bool DebugEnabled;

    /// <summary>
    /// The reader.
    /// </summary>
    private fdq reader;

    /// <summary>
    /// The length of the data being read.
    /// </summary>
    private int inputLength;

    /// <summary>
    /// The reader handed out as the MMR reader.
    /// </summary>
    private fov mmrReader;

    /// <summary>
    /// The reader handed out as the Huffman reader.
    /// </summary>
    private aqu huffmanReader;

    /// <summary>
    /// The reader handed out as the arithmetic reader.
    /// </summary>
    private eee arithmeticReader;

    /// <summary>
    /// Tells whether the page count is stored in the file header.
    /// </summary>
    private bool sequential;

    /// <summary>
    /// Tells whether the file uses the random-access organization.
    /// </summary>
    private bool randomAccess;

    /// <summary>
    /// The page count read from the file header.
    /// </summary>
    private int declaredLength = -1;

    /// <summary>
    /// The segments in the order they were read.
    /// </summary>
    private System.Collections.Generic.List<GeneratorBase> segments = new System.Collections.Generic.List<GeneratorBase>();

    /// <summary>
    /// The decoded segments.
    /// </summary>
    private System.Collections.Generic.List<BlockDecoder> decodedSegments = new System.Collections.Generic.List<BlockDecoder>();

    /// <summary>
    /// An externally set global segment data.
    /// </summary>
    private byte[]? globals;

    /// <summary>
    /// Initializes a new instance of the <see cref="Jbig2SegmentReader"/> class.
    /// </summary>
    public Jbig2SegmentReader()
    {
    }

    /// <summary>
    /// Moves the reader to the given position.
    /// </summary>
    /// <param name="position">The position.</param>
    public void SeekTo(int position)
    {
        // Passes the value straight to awsp. DecodePage and ReadSegments also call awsp, with -8
        // and with a segment's data length.
        reader.awsp(position);
    }

    /// <summary>
    /// Sets the global segment data.
    /// </summary>
    /// <param name="data">The global segment data.</param>
    public void SetGlobals(byte[]? data)
    {
        // Read only by DecodePage, and only when the data has no file header. The array is kept as
        // given, not copied.
        globals = data;
    }

    /// <summary>
    /// Reads a JBIG2 stream.
    /// </summary>
    /// <param name="data">The encoded data.</param>
    /// <returns>The data of the first page.</returns>
    public byte[] DecodePage(byte[] data)
    {
        // SetInput replaces the reader. Reset then clears flags and both segment lists, so
        // segments from an earlier call do not mix into this one.
        SetInput(data);
        Reset();
        bool hasHeader = ReadFileHeader();
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898388981) + hasHeader);
        }
        // Without a file header, the data is treated as a single page in sequential organization.
        // Any global segments are parsed first into the same list, so later segments can find them
        // by number.
        if (!hasHeader)
        {
            sequential = true;
            randomAccess = false;
            declaredLength = 1;
            if (globals != null)
            {
                SetInput(globals);
                // These readers are built on the globals reader. They are rebuilt further down
                // after SetInput switches back to the page data.
                huffmanReader = new aqu(reader);
                arithmeticReader = new eee(reader);
                mmrReader = new fov(reader);
                ReadSegments();
                SetInput(data);
            }
            else
            {
                // Moves by -8, matching the eight values ReadFileHeader consumed, so parsing
                // starts at the first segment header.
                reader.awsp(-8);
            }
        }
        else
        {
            if (DebugEnabled)
            {
                System.Console.WriteLine(ResourceStrings.ResolveString(1898388960));
            }

            // With a header present, its flags decide the organization and whether a page count
            // follows.
            ReadFileFlags();
            if (DebugEnabled)
            {
                System.Console.WriteLine(ResourceStrings.ResolveString(1898385924) + randomAccess);
                System.Console.WriteLine(ResourceStrings.ResolveString(1898385958) + sequential);
            }
            if (sequential)
            {
                declaredLength = ReadPageCount();
                if (DebugEnabled)
                {
                    System.Console.WriteLine(ResourceStrings.ResolveString(1898385998) + declaredLength);
                }
            }
        }
        // Readers are created only now, on the current reader, after all file-header reading is
        // done.
        huffmanReader = new aqu(reader);
        arithmeticReader = new eee(reader);
        mmrReader = new fov(reader);
        ReadSegments();
        // Always decodes page 1. If no type 48 segment has page association 1, GetPageSegment
        // returns null and this line throws NullReferenceException.
        return GetPageSegment(1).Generator().aeti(true);
    }

    /// <summary>
    /// Starts reading the given data.
    /// </summary>
    /// <param name="input">The data.</param>
    private void SetInput(byte[] input)
    {
        // inputLength later bounds the referred-to segment count in ReadReferredSegmentCount.
        reader = new fdq(input);
        inputLength = input.Length;
    }

    /// <summary>
    /// Gets the Huffman reader.
    /// </summary>
    /// <returns>The reader.</returns>
    public aqu GetHuffmanReader()
    {
        // Segments obtain these readers while parsing. They are null until DecodePage has created
        // them.
        return huffmanReader;
    }

    /// <summary>
    /// Gets the arithmetic reader.
    /// </summary>
    /// <returns>The reader.</returns>
    public eee GetArithmeticReader()
    {
        return arithmeticReader;
    }

    /// <summary>
    /// Gets the MMR reader.
    /// </summary>
    /// <returns>The reader.</returns>
    public fov GetMmrReader()
    {
        return mmrReader;
    }

    /// <summary>
    /// Resets the state of the reader.
    /// </summary>
    private void Reset()
    {
        // Leaves the reader, inputLength and globals untouched and clears only the per-stream
        // state.
        sequential = false;
        randomAccess = false;
        declaredLength = -1;
        segments.Clear();
        decodedSegments.Clear();
    }

    /// <summary>
    /// Parses all segments in the data and fills up the segment list.
    /// </summary>
    private void ReadSegments()
    {
        // Runs while reader.awsr() is false and no type 51 header has been seen.
        bool finished = false;
        while (!reader.awsr() && !finished)
        {
            var header = new BlockState();
            ReadSegmentHeader(header);
            GeneratorBase? segment = null;
            int type = header.GetBlockType();
            // Read before the switch because the type 40, 42 and 43 segments take the referred-to
            // numbers and count in their constructors.
            int[] referredSegments = header.GetValues();
            int referredCount = header.GetOffset();

            // Each known type gets a segment object that receives its header through lkz. The
            // pairs 6 and 7, 22 and 23, 38 and 39, and 42 and 43 each build the same class with
            // the same flag.
            switch (type)
            {
                case 0:
                    segment = new csj(this);
                    segment.lkz(header);
                    break;
                case 4:
                    segment = new StreamProcessor(this, false);
                    segment.lkz(header);
                    break;
                case 6:
                    segment = new StreamProcessor(this, true);
                    segment.lkz(header);
                    break;
                case 7:
                    segment = new StreamProcessor(this, true);
                    segment.lkz(header);
                    break;
                case 16:
                    segment = new TileSetBuilder(this);
                    segment.lkz(header);
                    break;
                case 20:
                    segment = new aco(this, false);
                    segment.lkz(header);
                    break;
                case 22:
                    segment = new aco(this, true);
                    segment.lkz(header);
                    break;
                case 23:
                    segment = new aco(this, true);
                    segment.lkz(header);
                    break;
                case 36:
                    segment = new ScanDecoder(this, false);
                    segment.lkz(header);
                    break;
                case 38:
                    segment = new ScanDecoder(this, true);
                    segment.lkz(header);
                    break;
                case 39:
                    segment = new ScanDecoder(this, true);
                    segment.lkz(header);
                    break;
                case 40:
                    segment = new ImageOperation(this, false, referredSegments, referredCount);
                    segment.lkz(header);
                    break;
                case 42:
                    segment = new ImageOperation(this, true, referredSegments, referredCount);
                    segment.lkz(header);
                    break;
                case 43:
                    segment = new ImageOperation(this, true, referredSegments, referredCount);
                    segment.lkz(header);
                    break;
                case 48:
                    segment = new RandomDataGenerator(this);
                    segment.lkz(header);
                    break;
                // Type 49 creates no segment and is not added to the list.
                case 49:
                    continue;
                case 50:
                    segment = new bia(this);
                    segment.lkz(header);
                    break;
                // Type 51 ends parsing and is not added; ReadSegmentHeader read no data length for
                // it.
                case 51:
                    finished = true;
                    continue;
                case 62:
                    segment = new ItemRepeater(this);
                    segment.lkz(header);
                    break;
                default:
                    // Unknown types are dropped. In sequential organization the reader is moved by
                    // the header's data length so that the next header is reached.
                    if (!randomAccess)
                    {
                        reader.awsp(header.GetCount());
                    }
                    continue;
            }

            // In sequential organization the segment's __n4ad2d5ec5c9b050646fe6595 runs at once,
            // while the reader is still just past its header.
            if (!randomAccess)
            {
                segment!.__n4ad2d5ec5c9b050646fe6595();
            }
            segments.Add(segment!);
        }

        // In random-access organization the same call runs for every segment only after all
        // headers have been read, in header order.
        if (randomAccess)
        {
            foreach (var item in segments)
            {
                item.__n4ad2d5ec5c9b050646fe6595();
            }
        }
    }

    /// <summary>
    /// Gets the page information segment of a page.
    /// </summary>
    /// <param name="page">The page number.</param>
    /// <returns>The segment.</returns>
    public RandomDataGenerator? GetPageSegment(int page)
    {
        // Linear search that returns the first match. GetPosition holds the page association
        // stored by ReadPageAssociation, and type 48 is always built as RandomDataGenerator in
        // ReadSegments, which keeps the cast valid.
        foreach (var item in segments)
        {
            var header = item.lky();
            if (header.GetBlockType() == 48 && header.GetPosition() == page)
            {
                return (RandomDataGenerator)item;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets a segment given its segment number.
    /// </summary>
    /// <param name="number">The segment number.</param>
    /// <returns>The segment.</returns>
    public GeneratorBase? FindSegmentByNumber(int number)
    {
        // GetBlockSize holds the segment number, since ReadSegmentNumber stores it with
        // SetBlockSize. The first match wins, so a segment from the globals comes before a later
        // one with the same number.
        foreach (var item in segments)
        {
            if (item.lky().GetBlockSize() == number)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads a segment header.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadSegmentHeader(BlockState header)
    {
        // The order follows the stream layout and its dependencies. ReadReferredSegmentNumbers
        // needs the count from ReadReferredSegmentCount and the number from ReadSegmentNumber, and
        // the type check below needs the flags already read.
        ReadSegmentNumber(header);
        ReadSegmentFlags(header);
        ReadReferredSegmentCount(header);
        ReadReferredSegmentNumbers(header);
        ReadPageAssociation(header);
        if (header.GetBlockType() != 51)
        {
            ReadDataLength(header);
        }
    }

    /// <summary>
    /// Reads the page association.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadPageAssociation(BlockState header)
    {
        int page;
        // IsCompressed() selects the wide form: four values combined by IndexMath.nfm instead of a
        // single value.
        if (header.IsCompressed())
        {
            var buffer = new short[4];
            reader.awsm(buffer);
            page = IndexMath.nfm(buffer);
        }
        else
        {
            page = reader.awsm();
        }
        header.SetPosition(page);
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386041) + page);
        }
    }

    /// <summary>
    /// Reads the segment number.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadSegmentNumber(BlockState header)
    {
        var buffer = new short[4];
        // The segment number always takes four values, combined by IndexMath.nfm.
        reader.awsm(buffer);
        int number = IndexMath.nfm(buffer);
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386018) + number);
        }
        header.SetBlockSize(number);
    }

    /// <summary>
    /// Reads the segment flags.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadSegmentFlags(BlockState header)
    {
        short flags = reader.awsm();
        header.SetFlags(flags);
    }

    /// <summary>
    /// Reads the count of referred-to segments and their retain flags.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadReferredSegmentCount(BlockState header)
    {
        short first = reader.awsm();

        // The top three bits of the first value give the count, and its low five bits are the
        // retain flags. For example, 0x45 gives (0x45 & 0xe0) >> 5 = 2 with flags 0x05.
        int count = (first & 0xe0) >> 5;
        short[]? retainFlags = null;
        if (count <= 4)
        {
            retainFlags = new short[1];
            retainFlags[0] = (short)(first & 0x1f);
        }
        else if (count == 7)
        {
            // Count 7 selects the long form: the low five bits plus the next three values form the
            // real count, which must lie between 0 and the input length.
            var buffer = new short[4];
            buffer[0] = (short)(first & 0x1f);
            for (int i = 1; i < 4; i++)
            {
                buffer[i] = reader.awsm();
            }
            count = IndexMath.nfm(buffer);
            if (count < 0 || count > inputLength)
            {
                throw new System.IO.InvalidDataException("Invalid JBIG2 referred-to segment count.");
            }
            // Equals ceil((count + 1) / 8) values. For example, count 10 gives ceil(4 + 11 / 8.0)
            // - 4 = ceil(5.375) - 4 = 2.
            retainFlags = new short[(int)System.Math.Ceiling(4 + (count + 1) / 8.0) - 4];
            reader.awsm(retainFlags);
        }
        // Counts 5 and 6 match neither branch, so no further values are read and retainFlags stays
        // null.
        header.SetOffset(count);
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386057) + count);
        }
        header.SetSymbols(retainFlags);
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386089));
        }
        if (DebugEnabled)
        {
            for (int i = 0; i < retainFlags!.Length; i++)
            {
                System.Console.WriteLine(retainFlags[i] + ResourceStrings.ResolveString(1898437289));
            }
            System.Console.WriteLine(string.Empty);
        }
    }

    /// <summary>
    /// Reads the numbers of the referred-to segments.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadReferredSegmentNumbers(BlockState header)
    {
        int count = header.GetOffset();
        var numbers = new int[count];
        int segmentNumber = header.GetBlockSize();
        // The width of each referred-to number depends on this segment's own number: up to 256
        // takes one value, up to 65536 takes two joined by IndexMath.nfn, and anything larger
        // takes four joined by IndexMath.nfm. Segment 300, for example, reads two values per
        // number.
        if (segmentNumber <= 256)
        {
            for (int i = 0; i < count; i++)
            {
                numbers[i] = reader.awsm();
            }
        }
        else if (segmentNumber <= 65536)
        {
            var shortBuffer = new short[2];
            for (int i = 0; i < count; i++)
            {
                reader.awsm(shortBuffer);
                numbers[i] = IndexMath.nfn(shortBuffer);
            }
        }
        else
        {
            var longBuffer = new short[4];
            for (int i = 0; i < count; i++)
            {
                reader.awsm(longBuffer);
                numbers[i] = IndexMath.nfm(longBuffer);
            }
        }
        header.SetValues(numbers);
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386129));
            for (int i = 0; i < numbers.Length; i++)
            {
                System.Console.WriteLine(numbers[i] + ResourceStrings.ResolveString(1898437289));
            }
            System.Console.WriteLine(string.Empty);
        }
    }

    /// <summary>
    /// Reads the page count.
    /// </summary>
    /// <returns>The page count.</returns>
    private int ReadPageCount()
    {
        // Called only when the header flags say a page count follows. Uses four values, the same
        // form as the segment number.
        var buffer = new short[4];
        reader.awsm(buffer);
        return IndexMath.nfm(buffer);
    }

    /// <summary>
    /// Reads the segment data length.
    /// </summary>
    /// <param name="header">The header.</param>
    private void ReadDataLength(BlockState header)
    {
        // Stored with SetCount. ReadSegments uses it to move past the data of unknown types.
        var buffer = new short[4];
        reader.awsm(buffer);
        int length = IndexMath.nfm(buffer);
        header.SetCount(length);
        if (DebugEnabled)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386165) + length);
        }
    }

    /// <summary>
    /// Reads the file header flags.
    /// </summary>
    private void ReadFileFlags()
    {
        short flags = reader.awsm();
        // Any bit beyond the low two prints a console message even when DebugEnabled is false;
        // parsing still continues.
        if ((flags & 0xfc) != 0)
        {
            System.Console.WriteLine(ResourceStrings.ResolveString(1898386145) + flags);
        }
        int organization = flags & 1;
        // Bit 0 clear means random-access organization, and bit 1 clear means a page count
        // follows. Flags 0x01, for example, give sequential organization with a page count.
        randomAccess = organization == 0;
        int pageCountUnknown = flags & 2;
        sequential = pageCountUnknown == 0;
    }

    /// <summary>
    /// Reads the file identification header.
    /// </summary>
    /// <returns>true if succesfully read, false otherwise.</returns>
    private bool ReadFileHeader()
    {
        var buffer = new short[8];
        var expected = new short[]{ 0x97, 0x4A, 0x42, 0x32, 0x0D, 0x0A, 0x1A, 0x0A };
        // Reads eight values and compares them with the fixed signature above. On a mismatch the
        // eight values are still consumed, which DecodePage undoes.
        reader.awsm(buffer);
        return System.MemoryExtensions.SequenceEqual(new System.ReadOnlySpan<short>(expected), buffer);
    }

    /// <summary>
    /// Moves the read position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <returns>The result of the reader.</returns>
    public int ReadAt(long offset)
    {
        return reader.awso(offset);
    }

    /// <summary>
    /// Reads a value from the reader.
    /// </summary>
    /// <returns>The value.</returns>
    public int ReadInt()
    {
        return reader.awsn();
    }

    /// <summary>
    /// Reads a sequence of bytes from the stream.
    /// </summary>
    /// <param name="buffer">A buffer where read will be put.</param>
    public void ReadShorts(short[] buffer)
    {
        // Reads from the current reader, which DecodePage switches between the globals and the
        // page data.
        reader.awsm(buffer);
    }

    /// <summary>
    /// Aligns the reader.
    /// </summary>
    public void AlignReader()
    {
        reader.awsq();
    }

    /// <summary>
    /// Reads a byte from the stream.
    /// </summary>
    /// <returns>The byte</returns>
    public short ReadShort()
    {
        return reader.awsm();
    }

    /// <summary>
    /// Adds a segment to the list of decoded segments.
    /// </summary>
    /// <param name="segment">The segment.</param>
    public void RegisterDecodedSegment(BlockDecoder segment)
    {
        // Appended without a duplicate check, so FindDecodedSegment finds the earliest entry with
        // a given number.
        decodedSegments.Add(segment);
    }

    /// <summary>
    /// Gets a decoded segment given its segment number.
    /// </summary>
    /// <param name="number">The segment number.</param>
    /// <returns>The segment.</returns>
    public BlockDecoder? FindDecodedSegment(int number)
    {
        // Linear search comparing aeto() with the number; returns null when nothing matches.
        foreach (var item in decodedSegments)
        {
            if (item.aeto() == number)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the bitmap of the first page.
    /// </summary>
    /// <param name="page">The page number.</param>
    /// <returns>The bitmap.</returns>
    public BlockDecoder GetFirstPageBitmap(int page)
    {
        // Uses the page-information segment for page 1 and throws NullReferenceException if there
        // is none.
        return GetPageSegment(1)!.Generator();
    }

    /// <summary>
    /// Tells whether the page count is stored in the file header.
    /// </summary>
    public bool IsSequential()
    {
        return sequential;
    }

    /// <summary>
    /// Gets the page count from the file header.
    /// </summary>
    public int GetDeclaredLength()
    {
        // -1 after Reset until a header supplies a page count, and 1 for data without a file
        // header.
        return declaredLength;
    }

    /// <summary>
    /// Tells whether the file uses the random-access organization.
    /// </summary>
    public bool IsRandomAccess()
    {
        return randomAccess;
    }

    /// <summary>
    /// Gets a list of all parsed segments.
    /// </summary>
    /// <returns>The list.</returns>
    public System.Collections.Generic.List<GeneratorBase> GetSegments()
    {
        // Returns the live list, not a copy. Reset and ReadSegments change it in place.
        return segments;
    }
}

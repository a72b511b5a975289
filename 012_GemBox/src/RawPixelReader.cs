/// <summary>
/// Reads a single component of raw integer samples from a stream that starts with one text header
/// line, and returns blocks of them as ints. The constructor parses byte order, an optional
/// signedness token, bit depth, width and height, and notes where the sample bytes begin. Transform
/// then seeks straight to each requested row and decodes it. Signed samples are sign-extended from
/// bitDepth bits, and unsigned ones are lowered by half their range, so both end up centered on
/// zero. Reset disposes the stream, so Transform and ToString must be called before it.
/// </summary>
internal sealed class RawPixelReader : BaseRenderer, IBufferOwner {
    /// <summary>
    /// Byte position where sample data begins, taken as the header length plus one line-terminator
    /// byte.
    /// </summary>
    private int dataOffset;

    private System.IO.Stream stream;

    /// <summary>
    /// Significant bits per sample, limited by the constructor to 1 through 31.
    /// </summary>
    private int bitDepth;

    /// <summary>
    /// Set only when the header has six tokens, and false otherwise.
    /// </summary>
    private bool isSigned;

    /// <summary>
    /// Storage width of one sample, either 1, 2 or 4 bytes, derived from bitDepth.
    /// </summary>
    private int bytesPerSample;

    /// <summary>
    /// 0 reads a multi-byte sample with its first byte as the most significant, and 1 reads it with
    /// its first byte as the least significant.
    /// </summary>
    private int byteOrder;

    /// <summary>
    /// Scratch bytes for one row of a block. It grows when too small and is never shrunk.
    /// </summary>
    private byte[] rowBuffer;

    /// <summary>
    /// Kept between calls and handed back in place of any block whose data type is not 3.
    /// </summary>
    private IntGrid intBlock;

    public RawPixelReader(System.IO.Stream input) {
        stream = input;
        string header;
        try {
            // Only the first line is read as text. Any further bytes the StreamReader buffers do
            // no harm, because Transform seeks to absolute positions.
            header = new System.IO.StreamReader(stream).ReadLine();
        }
        catch (System.IO.IOException) {
            throw new System.IO.IOException(StringResources.GetString(1104381947));
        }

        if (header == null) {
            throw new System.IO.IOException(StringResources.GetString(1104381718));
        }

        // Assumes one byte per header character plus a single terminator byte, so a 20-character
        // header puts the data at offset 21.
        dataOffset = header.Length + 1;
        FileSystemHelper.HeaderTokenizer tokenizer = new FileSystemHelper.HeaderTokenizer(header);
        try {
            // The token count decides whether the signedness token exists. With six tokens the
            // third token is that marker, and otherwise samples are treated as unsigned.
            int tokenCount = tokenizer.CountTokens();
            // The first token must equal a fixed marker string, or the stream is rejected as
            // malformed.
            if (!tokenizer.NextToken().Equals(StringResources.GetString(1104293261))) {
                throw new System.IO.IOException(StringResources.GetString(1104381947));
            }

            string token = tokenizer.NextToken();
            if (token.Equals(StringResources.GetString(1104381697))) {
                byteOrder = 1;
            }
            else if (token.Equals(StringResources.GetString(1104381704))) {
                byteOrder = 0;
            }
            else {
                throw new System.IO.IOException(StringResources.GetString(1104381947));
            }

            if (tokenCount == 6) {
                token = tokenizer.NextToken();
                if (token.Equals(StringResources.GetString(1104337221))) {
                    isSigned = false;
                }
                else if (token.Equals(StringResources.GetString(1104305396))) {
                    isSigned = true;
                }
                else {
                    throw new System.IO.IOException(StringResources.GetString(1104381947));
                }
            }

            try {
                // Keeping the depth between 1 and 31 means Transform's shift of 32 - bitDepth
                // stays between 1 and 31, and 1 << (bitDepth - 1) fits in an int.
                bitDepth = int.Parse(tokenizer.NextToken());
                if (bitDepth <= 0 || bitDepth > 31) {
                    throw new System.IO.IOException(StringResources.GetString(1104381947));
                }

                BaseWidth = int.Parse(tokenizer.NextToken());
                BaseHeight = int.Parse(tokenizer.NextToken());
            }
            catch (System.FormatException) {
                throw new System.IO.IOException(StringResources.GetString(1104381947));
            }
        }
        catch (System.ArgumentOutOfRangeException) {
            throw new System.IO.IOException(StringResources.GetString(1104381947));
        }

        BaseDepth = 1;
        // Rounds bitDepth up to a whole storage size, so 12 bits use 2 bytes and 17 bits use 4.
        if (bitDepth <= 8) {
            bytesPerSample = 1;
        }
        else if (bitDepth <= 16) {
            bytesPerSample = 2;
        }
        else {
            bytesPerSample = 4;
        }
    }

    public RawPixelReader(FileHandle file) : this(FileSystemHelper.ResourceLoader.OpenStream(file, StringResources.GetString(1104335855))) {
    }

    public RawPixelReader(string path) : this(FileStreamFactory.OpenRead(path)) {
    }

    /// <summary>
    /// Once this runs, stream is null, and Transform or ToString would fail on it.
    /// </summary>
    public override void Reset() {
        stream.Dispose();
        stream = null;
        rowBuffer = null;
    }

    /// <summary>
    /// For component 0 this reports bitDepth, and any other component throws.
    /// </summary>
    public override int ComputeOffset(int component) {
        if (component != 0) {
            throw new System.ArgumentException();
        }

        return bitDepth;
    }

    public override int ComputeIndex(int component) {
        if (component != 0) {
            throw new System.ArgumentException();
        }

        return 0;
    }

    /// <summary>
    /// Fills block.TileSize rows, starting at row block.Height, each with block.Channels
    /// consecutive samples from column block.Width, into an int array row by row. Errors from
    /// seeking or reading, including running out of data, are passed to
    /// ExceptionThrower.ReportAndThrow.
    /// </summary>
    public override ImageInfo Transform(ImageInfo block, int component) {
        int byteIndex;
        int sampleIndex;
        int row;
        int shift;
        int[] samples;
        int rowEnd;
        // Subtraction binds tighter than <<, so this is 2^(bitDepth-1). At 8 bits it is 128, which
        // maps an unsigned byte 0 to -128 and 255 to 127.
        int midValue = 1 << bitDepth - 1;
        if (component != 0) {
            throw new System.ArgumentException();
        }

        // Blocks of any other data type are swapped for the shared intBlock, with the same
        // geometry copied over. The caller then gets intBlock back instead of its own object.
        if (block.GetDataType() != 3) {
            if (intBlock == null) {
                intBlock = new IntGrid(block.Width, block.Height, block.Channels, block.TileSize);
            }
            else {
                intBlock.Width = block.Width;
                intBlock.Height = block.Height;
                intBlock.Channels = block.Channels;
                intBlock.TileSize = block.TileSize;
            }

            block = intBlock;
        }

        // The existing payload is reused unless it is null or shorter than Channels * TileSize *
        // bytesPerSample. Otherwise a new array of Channels * TileSize ints is attached.
        samples = (int[])block.GetPayload();
        if (samples == null || samples.Length < block.Channels * block.TileSize * bytesPerSample) {
            samples = new int[block.Channels * block.TileSize];
            block.SetPayload(samples);
        }

        // A left shift by this amount followed by a right shift keeps only the low bitDepth bits,
        // and at 12 bits the shift is 20.
        shift = 32 - bitDepth;
        if (rowBuffer == null || rowBuffer.Length < bytesPerSample * block.Channels) {
            rowBuffer = new byte[bytesPerSample * block.Channels];
        }

        try {
            switch (bytesPerSample) {
                case 1:
                    rowEnd = block.Height + block.TileSize;
                    if (isSigned) {
                        row = block.Height;
                        while (row < rowEnd) {
                            // At one byte per sample, the row starts at dataOffset + row *
                            // BaseWidth, and block.Width is added as the column.
                            stream.Seek(dataOffset + row * BaseWidth + block.Width, System.IO.SeekOrigin.Begin);
                            ReadFully(rowBuffer, block.Channels);
                            // Block row r fills indices r * Channels through r * Channels +
                            // Channels - 1. The inner loop walks backwards in step with byteIndex,
                            // so sample k comes from byte k.
                            sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                            byteIndex = block.Channels - 1;
                            while (byteIndex >= 0) {
                                // The arithmetic right shift sign-extends. At 4 bits the byte 0x0F
                                // becomes -1 and 0x07 stays 7.
                                samples[sampleIndex] = ((int)(rowBuffer[byteIndex--] & 255) << shift) >> shift;
                                sampleIndex--;
                            }

                            row++;
                        }
                    }
                    else {
                        row = block.Height;
                        while (row < rowEnd) {
                            stream.Seek(dataOffset + row * BaseWidth + block.Width, System.IO.SeekOrigin.Begin);
                            ReadFully(rowBuffer, block.Channels);
                            sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                            byteIndex = block.Channels - 1;
                            while (byteIndex >= 0) {
                                // The unsigned right shift masks the value to bitDepth bits before
                                // midValue is subtracted, so at 8 bits the byte 200 becomes 72.
                                samples[sampleIndex] = FileSystemHelper.ShiftRightUnsigned((int)(rowBuffer[byteIndex--] & 255) << shift, shift) - midValue;
                                sampleIndex--;
                            }

                            row++;
                        }
                    }

                    break;
                case 2:
                    rowEnd = block.Height + block.TileSize;
                    if (isSigned) {
                        row = block.Height;
                        while (row < rowEnd) {
                            stream.Seek(dataOffset + 2 * (row * BaseWidth + block.Width), System.IO.SeekOrigin.Begin);
                            ReadFully(rowBuffer, block.Channels << 1);
                            switch (byteOrder) {
                                case 0:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 1) - 1;
                                    while (byteIndex >= 0) {
                                        // C# evaluates operands left to right, so the first read
                                        // is the later byte, which becomes the low byte. Bytes
                                        // 0x01, 0x02 therefore give 0x0102.
                                        samples[sampleIndex] = ((rowBuffer[byteIndex--] & 255) | ((rowBuffer[byteIndex--] & 255) << 8)) << shift >> shift;
                                        sampleIndex--;
                                    }

                                    break;
                                case 1:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 1) - 1;
                                    while (byteIndex >= 0) {
                                        // In this byte order the later byte is the high byte, so
                                        // bytes 0x01, 0x02 give 0x0201.
                                        samples[sampleIndex] = ((((rowBuffer[byteIndex--] & 255) << 8) | (rowBuffer[byteIndex--] & 255)) << shift) >> shift;
                                        sampleIndex--;
                                    }

                                    break;
                                default:
                                    throw new System.InvalidOperationException(StringResources.GetString(1104381747));
                            }

                            row++;
                        }
                    }
                    else {
                        row = block.Height;
                        while (row < rowEnd) {
                            stream.Seek(dataOffset + 2 * (row * BaseWidth + block.Width), System.IO.SeekOrigin.Begin);
                            ReadFully(rowBuffer, block.Channels << 1);
                            switch (byteOrder) {
                                case 0:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 1) - 1;
                                    while (byteIndex >= 0) {
                                        // Pairs the bytes as in the signed case, then masks and
                                        // recenters, so a 16-bit value of 0x8000 becomes 0.
                                        samples[sampleIndex] = FileSystemHelper.ShiftRightUnsigned(((rowBuffer[byteIndex--] & 255) | ((rowBuffer[byteIndex--] & 255) << 8)) << shift, shift) - midValue;
                                        sampleIndex--;
                                    }

                                    break;
                                case 1:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 1) - 1;
                                    while (byteIndex >= 0) {
                                        samples[sampleIndex] = FileSystemHelper.ShiftRightUnsigned((((rowBuffer[byteIndex--] & 255) << 8) | (rowBuffer[byteIndex--] & 255)) << shift, shift) - midValue;
                                        sampleIndex--;
                                    }

                                    break;
                                default:
                                    throw new System.InvalidOperationException(StringResources.GetString(1104381747));
                            }

                            row++;
                        }
                    }

                    break;
                case 4:
                    rowEnd = block.Height + block.TileSize;
                    if (isSigned) {
                        row = block.Height;
                        while (row < rowEnd) {
                            // Four bytes per sample, with the same rule for the first byte
                            // extended across all four bytes.
                            stream.Seek(dataOffset + 4 * (row * BaseWidth + block.Width), System.IO.SeekOrigin.Begin);
                            ReadFully(rowBuffer, block.Channels << 2);
                            switch (byteOrder) {
                                case 0:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 2) - 1;
                                    while (byteIndex >= 0) {
                                        // At 31 bits the shift is 1, so bit 30 becomes the sign.
                                        samples[sampleIndex] = ((rowBuffer[byteIndex--] & 255) | ((rowBuffer[byteIndex--] & 255) << 8) | ((rowBuffer[byteIndex--] & 255) << 16) | ((rowBuffer[byteIndex--] & 255) << 24)) << shift >> shift;
                                        sampleIndex--;
                                    }

                                    break;
                                case 1:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 2) - 1;
                                    while (byteIndex >= 0) {
                                        samples[sampleIndex] = ((((((rowBuffer[byteIndex--] & 255) << 24) | ((rowBuffer[byteIndex--] & 255) << 16)) | ((rowBuffer[byteIndex--] & 255) << 8)) | (rowBuffer[byteIndex--] & 255)) << shift) >> shift;
                                        sampleIndex--;
                                    }

                                    break;
                                default:
                                    throw new System.InvalidOperationException(StringResources.GetString(1104381747));
                            }

                            row++;
                        }
                    }
                    else {
                        row = block.Height;
                        while (row < rowEnd) {
                            stream.Seek(dataOffset + 4 * (row * BaseWidth + block.Width), System.IO.SeekOrigin.Begin);
                            ReadFully(rowBuffer, block.Channels << 2);
                            switch (byteOrder) {
                                case 0:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 2) - 1;
                                    while (byteIndex >= 0) {
                                        samples[sampleIndex] = FileSystemHelper.ShiftRightUnsigned(((rowBuffer[byteIndex--] & 255) | ((rowBuffer[byteIndex--] & 255) << 8) | ((rowBuffer[byteIndex--] & 255) << 16) | ((rowBuffer[byteIndex--] & 255) << 24)) << shift, shift) - midValue;
                                        sampleIndex--;
                                    }

                                    break;
                                case 1:
                                    sampleIndex = ((row - block.Height) * block.Channels) + block.Channels - 1;
                                    byteIndex = (block.Channels << 2) - 1;
                                    while (byteIndex >= 0) {
                                        samples[sampleIndex] = FileSystemHelper.ShiftRightUnsigned((((((rowBuffer[byteIndex--] & 255) << 24) | ((rowBuffer[byteIndex--] & 255) << 16)) | ((rowBuffer[byteIndex--] & 255) << 8)) | (rowBuffer[byteIndex--] & 255)) << shift, shift) - midValue;
                                        sampleIndex--;
                                    }

                                    break;
                                default:
                                    throw new System.InvalidOperationException(StringResources.GetString(1104381747));
                            }

                            row++;
                        }
                    }

                    break;
                default:
                    // The constructor assigns only 1, 2 or 4, so a parsed header never leads here.
                    throw new System.IO.IOException(StringResources.GetString(1104381781));
            }
        }
        catch (System.IO.IOException ex) {
            ExceptionThrower.ReportAndThrow(ex);
        }

        // These values are the same for every depth and signedness, and Offset equals Channels,
        // the number of ints written per row above.
        block.IsSigned = false;
        block.Samples = 0;
        block.Offset = block.Channels;

        return block;
    }

    public override ImageInfo TransformInverse(ImageInfo block, int component) {
        // Reading in either direction decodes the same bytes, so this simply delegates.
        return Transform(block, component);
    }

    public override bool IsSignedComponent(int component) {
        if (component != 0) {
            throw new System.ArgumentException();
        }

        return isSigned;
    }

    /// <summary>
    /// Stream.Read can return fewer bytes than requested, so this loops until count bytes arrive. A
    /// zero-byte read means the stream ended early and throws EndOfStreamException.
    /// </summary>
    private void ReadFully(byte[] buffer, int count) {
        int offset = 0;
        while (offset < count) {
            int read = stream.Read(buffer, offset, count - offset);
            if (read <= 0) {
                throw new System.IO.EndOfStreamException();
            }

            offset += read;
        }
    }

    public override string ToString() {
        return StringResources.GetString(1104381798) + BaseWidth.ToString() + StringResources.GetString(1104342040) + BaseHeight.ToString() + StringResources.GetString(1104381083) + bitDepth.ToString() + StringResources.GetString(1104381095) + isSigned.ToString() + StringResources.GetString(1104381137) + stream.ToString();
    }
}

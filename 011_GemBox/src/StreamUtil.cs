/*
 * Compresses and decompresses a chunked container: a leading byte 1, then chunks of at most 4096
 * decompressed bytes, each behind a 16-bit header holding a size, a fixed signature and a
 * compressed flag. The public Compress and Decompress methods set up one instance over two
 * buffers, run the container loop, and wrap the output array in a PooledMemoryStream that returns
 * the array to the shared pool on disposal. In a compressed chunk each flag byte governs eight
 * tokens, lowest bit first. A token is either a literal byte or a two-byte copy token pointing
 * back into the same chunk's output, and both sides derive the token's bit split from the distance
 * past the chunk start.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal sealed class StreamUtil
{
    /// <summary>
    /// Supplies the default 4096-byte work buffers, the stream copies made by ToSegment and every
    /// array a ChunkBuffer grows into.
    /// </summary>
    private static readonly ArrayPool<byte> Pool = ArrayPool<byte>.Shared;

    /// <summary>
    /// In both directions "source" is the compressed side and "destination" the decompressed side,
    /// so compression reads destination and writes source, and decompression does the reverse.
    /// </summary>
    private int sourceSize, // Size of the source buffer
        sourceIndex, // Position within the source buffer being read (source index)
        chunkStart, // Position of the current chunk header within the source buffer
        destinationIndex, // Position within the destination buffer where we are writing (decoded) data (destination index)
        destinationSize, // Size of the destination buffer
        bookmark; // Bookmark to the beginning of the result block we are compressing or decompressing

    private ChunkBuffer sourceBuffer, // Source buffer containing compressed data.
        destinationBuffer; // Destination buffer containing decompressed data.

    /// <summary>
    /// A default segment (null array) marks the side to be produced and is replaced by a rented
    /// array of at least 4096 bytes that ChunkBuffer grows on demand; each segment's Offset becomes
    /// the starting index and its Count the size limit.
    /// </summary>
    public StreamUtil(ArraySegment<byte> compressed, ArraySegment<byte> decompressed)
    {
        // set buffers
        if (compressed == default)
            compressed = new ArraySegment<byte>(Pool.Rent(4096));
        if (decompressed == default)
            decompressed = new ArraySegment<byte>(Pool.Rent(4096));

        SetSource(new ChunkBuffer(compressed.Array));
        SetSourceIndex(compressed.Offset);
        SetSourceSize(compressed.Count);

        SetDestination(new ChunkBuffer(decompressed.Array));
        SetDestinationIndex(decompressed.Offset);
        SetDestinationSize(decompressed.Count);
    }

    /// <summary>
    /// A null stream maps to a default segment, so Compress and Decompress pass null for the side
    /// they produce.
    /// </summary>
    public StreamUtil(Stream compressed, Stream decompressed) : this(ToSegment(compressed), ToSegment(decompressed))
    {
        // no other work
    }

    private int GetSourceSize() => sourceSize; // size of src

    private void SetSourceSize(int value) => sourceSize = value;

    private int GetSourceIndex() => sourceIndex; // src_index

    private void SetSourceIndex(int value) => sourceIndex = value;

    private int GetChunkStart() => chunkStart; // src_result_index

    private void SetChunkStart(int value) => chunkStart = value;

    private int GetDestinationIndex() => destinationIndex; // dst_index

    private void SetDestinationIndex(int value) => destinationIndex = value;

    private int GetDestinationSize() => destinationSize; // size of dst

    private void SetDestinationSize(int value) => destinationSize = value;

    private int GetBookmark() => bookmark; // bookmark

    private void SetBookmark(int value) => bookmark = value;

    private ChunkBuffer GetSource() => sourceBuffer; // src

    private void SetSource(ChunkBuffer value) => sourceBuffer = value;

    private ChunkBuffer GetDestination() => destinationBuffer; // dst

    private void SetDestination(ChunkBuffer value) => destinationBuffer = value;

    /// <summary>
    /// Null gives default, a PooledMemoryStream exposes its own array without copying, and any
    /// other stream is read from its current position to its end into a rented array.
    /// </summary>
    private static ArraySegment<byte> ToSegment(Stream stream)
    {
        switch (stream)
        {
            case null:
                return default; // no data
            case PooledMemoryStream pooled:
                return new ArraySegment<byte>(pooled.GetBufferData(), (int)pooled.Position, (int)pooled.Length); // legacy buffer
        }

        // Reads until the expected count is reached or Read returns 0; the segment's Count is what
        // was actually read, so a short stream yields a shorter segment rather than an error.
        var length = (int)(stream.Length - stream.Position);
        var buffer = Pool.Rent(length);
        var total = 0;
        int read;
        while (total < length && (read = stream.Read(buffer, total, length - total)) > 0)
            total += read;
        return new ArraySegment<byte>(buffer, 0, total);
    }

    /// <summary>
    /// Checks the signature byte, then decodes chunks back to back until the source size is used
    /// up, each recording its own start in chunkStart before DecompressChunk reads the header
    /// there.
    /// </summary>
    private void DecompressContainer()
    {
        if (GetSourceIndex() >= GetSourceSize())
            throw new InvalidDataException("Compressed container is empty");

        if (GetSource().ReadByte(GetSourceIndex()) != 1)
            throw new InvalidDataException("First byte is not 1");

        var index = GetSourceIndex();
        SetSourceIndex(index + 1); // skip the first byte.

        while (GetSourceIndex() < GetSourceSize())
        {
            SetChunkStart(GetSourceIndex()); // store current index for later use.
            DecompressChunk();
        }
    }

    private void DecompressChunk()
    {
        if (GetChunkStart() + 1 >= GetSourceSize())
            throw new InvalidDataException("Truncated chunk header");

        // Header bits 0–11 hold size minus 3, bits 12–14 the signature and bit 15 the compressed
        // flag; for example 0xB012 gives size 18 + 3 = 21, which is the header plus 19 data bytes,
        // and flag 1.
        var header = GetSource().ReadUShort(GetChunkStart());
        ExtractChunkSize(header, out var size); // this includes 3-byte offset

        ExtractChunkFlag(header, out var flag);

        // Copy tokens may reach back only as far as this bookmark, and the token bit split is
        // measured from it.
        SetBookmark(GetDestinationIndex()); // bookmark position

        // Check if we are near the end of the source buffer
        int end = Math.Min(GetSourceSize(), GetChunkStart() + (int)size);

        // The end computed above is clamped to the source size, so a header that claims more than
        // remains cannot push token reads past the data.
        SetSourceIndex(GetChunkStart() + 2); // skip the chunk header

        // If the chunk is compressed
        if (flag == 1)
        {
            // Decompress
            while (GetSourceIndex() < end)
                DecompressTokenSequence(end);
        }
        else
            // uncompressed chunk
            CopyRawChunk();
    }

    /// <summary>
    /// An uncompressed chunk always carries exactly 4096 data bytes, so the whole block must lie
    /// inside both the declared source size and the backing array before it is copied.
    /// </summary>
    private void CopyRawChunk()
    {
        if (GetSourceIndex() < 0 || GetSourceIndex() + 4096 > GetSourceSize() || GetSourceIndex() + 4096 > GetSource().GetArray().Length)
            throw new InvalidDataException("Truncated uncompressed chunk");

        GetSource().CopyTo(GetDestination(), GetSourceIndex(), GetDestinationIndex(), 4096);
        SetDestinationIndex(GetDestinationIndex() + 4096);
        SetSourceIndex(GetSourceIndex() + 4096);
    }

    // Start a new block
    private void DecompressTokenSequence(int end)
    {
        // One flag byte precedes up to eight tokens; the end check in the loop lets the last group
        // stop early when the chunk's data runs out partway through the byte.
        var flags = GetSource().ReadByte(GetSourceIndex()); // read flag byte from the source buffer
        var index = GetSourceIndex();
        SetSourceIndex(index + 1);

        for (var bit = 0; bit <= 7; bit++) // loop over all bits to check whether they are enabled
        {
            if (GetSourceIndex() < end)
                DecompressToken(bit, flags);
        }
    }

    // Decode a single token
    private void DecompressToken(int bit, byte flags)
    {
        // Check if the bit is set by shifting the flag to the appropriate position
        ExtractFlagBit(bit, flags, out var isCopy);
        // A clear bit means a literal: one source byte is copied to the output and both indices
        // advance by one.
        if (isCopy == 0)
        {
            // read a byte from the input buffer and write it directly to the output buffer.
            GetDestination().WriteByte(GetDestinationIndex(), GetSource().ReadByte(GetSourceIndex()));
            var index = GetDestinationIndex();
            SetDestinationIndex(index + 1);
            index = GetSourceIndex();
            SetSourceIndex(index + 1);
        }
        else
        {
            // A copy token needs two source bytes and at least one byte already decoded in this
            // chunk, because its offset is at least 1 and may not cross the bookmark.
            if (GetSourceIndex() + 1 >= GetSourceSize())
                throw new InvalidDataException("Truncated copy token");

            // read a 16-bit integer from the source buffer
            var token = GetSource().ReadUShort(GetSourceIndex());

            if (GetDestinationIndex() <= GetBookmark())
                throw new InvalidDataException("Copy token at start of chunk");

            // extract offset and length from the 16-bit integer
            UnpackCopyToken(token, out var offset, out var length);

            // calculate the source offset
            var copySource = GetDestinationIndex() - (int)offset;

            // The copy must start between the chunk's first output byte and the current position,
            // though the copied span itself may run past the current position.
            if (copySource < GetBookmark() || copySource >= GetDestinationIndex())
                throw new InvalidDataException("Copy token offset out of range");

            // perform a block copy from the destination buffer to itself
            CopyTokenBytes(GetDestination(), copySource, GetDestination(), GetDestinationIndex(), length);

            // update indices
            SetDestinationIndex(GetDestinationIndex() + (int)length);
            SetSourceIndex(GetSourceIndex() + 2);
        }
    }

    // Compressing block
    private void CompressContainer()
    {
        // Writes the signature byte, then one chunk per 4096-byte slice of the input, with the
        // bookmark at each slice start so that matches and token layouts stay within the chunk.
        GetSource().WriteByte(GetSourceIndex(), 1);
        var index = GetSourceIndex();
        SetSourceIndex(index + 1);

        // loop through the source buffer to process blocks of data
        while (GetDestinationIndex() < GetDestinationSize())
        {
            SetChunkStart(GetSourceIndex()); // store the current index for later use within the loop
            SetBookmark(GetDestinationIndex());
            CompressChunk();
        }
    }

    private void CompressChunk()
    {
        uint flag;
        // A compressed chunk may occupy at most 2 header bytes plus 4096 data bytes; end is that
        // absolute limit in source, and decompressedEnd is the slice end, which is shorter for the
        // last slice.
        var end = GetChunkStart() + 4098; // absolute position
        SetSourceIndex(GetChunkStart() + 2);

        var decompressedEnd = Math.Min(GetBookmark() + 4096, GetDestinationSize());

        while (GetDestinationIndex() < decompressedEnd && GetSourceIndex() < end)
            CompressTokenSequence(end, decompressedEnd);

        // If the limit was hit before the slice was consumed, compression did not pay off, so the
        // chunk is rewritten raw with flag 0.
        if (GetDestinationIndex() < decompressedEnd)
        {
            CompressRawChunk(decompressedEnd - 1);
            flag = 0;
        }
        else
            flag = 1;

        // The header goes last, into the two bytes skipped at chunkStart, once the size is known;
        // a raw chunk gives 4098, stored as 4095.
        var size = (ushort)(GetSourceIndex() - GetChunkStart());   // calculate the difference between src_index and src_result_index
        ushort header = 0;

        PackChunkSize(size, ref header);
        PackChunkFlag(flag, ref header);
        PackChunkSignature(ref header);

        GetSource().WriteUShort(GetChunkStart(), header);
    }

    //
    // Process compressed data block
    //
    private void CompressTokenSequence(int end, int decompressedEnd)
    {
        // The flag byte's slot is reserved first and filled after the tokens, because its bits are
        // known only once the tokens are chosen.
        var flagIndex = GetSourceIndex(); // flag byte absolute position
        byte flags = 0;

        // skip the flag byte in the output buffer
        var index = GetSourceIndex();
        SetSourceIndex(index + 1);

        // loop through each bit in the flag byte
        for (var bit = 0; bit <= 7; bit++)
            if (GetDestinationIndex() < decompressedEnd && GetSourceIndex() < end)
                CompressToken(end, decompressedEnd, bit, ref flags);

        GetSource().WriteByte(flagIndex, flags); // write flag byte to the output buffer
    }

    // Process a single token
    private void CompressToken(int end, int decompressedEnd, int bit, ref byte flags)
    {
        // Find a match in the source buffer
        FindMatch(decompressedEnd, out var offset, out var length);

        // If a match is found
        if (offset != 0)
        {
            // Check if the compressed data block has enough space in the output buffer
            if (GetSourceIndex() + 1 < end)
            {
                // Both token bytes fit before end here; when they do not, the else below forces
                // sourceIndex to end, which stops the chunk's loops and makes CompressChunk fall
                // back to a raw chunk.
                ushort token;
                PackCopyToken(offset, length, out token); // write the source offset and length to the output buffer
                GetSource().WriteUShort(GetSourceIndex(), token);

                SetFlagBit(bit, 1, ref flags); // set a bit in the flag byte to indicate compression
                SetSourceIndex(GetSourceIndex() + 2); // src_index += 2; // Update the source buffer index

                // The destination skips the whole matched run, which the decoder rebuilds from the
                // token.
                SetDestinationIndex(GetDestinationIndex() + length); // dst_index += length; // Update the destination buffer index
            }
            else
                SetSourceIndex(end); // src_index = res_index;
        }
        else
            // If no match is found
            if (GetSourceIndex() < end)
        {
            // No match of at least 3 bytes was found, so the next input byte is emitted as a
            // literal and its flag bit stays 0.
            GetSource().WriteByte(GetSourceIndex(), GetDestination().ReadByte(GetDestinationIndex())); // write copy the byte to the output buffer

            var position = GetSourceIndex();
            SetSourceIndex(position + 1);

            position = GetDestinationIndex();
            SetDestinationIndex(position + 1);
        }
        else
            SetSourceIndex(end);
    }

    /// <summary>
    /// Discards the partial compressed output by rewinding both indices to the chunk start, copies
    /// the slice from bookmark through lastIndex verbatim, and pads the data with zeros to 4096
    /// bytes, because the decoder always reads a raw chunk as 4096 bytes; a final 1000-byte slice
    /// gets 3096 zeros.
    /// </summary>
    private void CompressRawChunk(int lastIndex)
    {
        SetSourceIndex(GetChunkStart() + 2);
        SetDestinationIndex(GetBookmark());

        var remaining = 4096; // Bytes left in the raw chunk

        for (var index = GetBookmark(); index <= lastIndex; index++)
        {
            GetSource().WriteByte(GetSourceIndex(), GetDestination().ReadByte(index)); // Write each byte from the input buffer to the output buffer
            var position = GetSourceIndex();
            SetSourceIndex(position + 1);

            position = GetDestinationIndex();
            SetDestinationIndex(position + 1);

            remaining--;
        }

        for (var pad = 1; pad <= remaining; pad++) // fill the remainder of the output buffer with zeros
        {
            GetSource().WriteByte(GetSourceIndex(), 0); // write a zero byte to the destination buffer

            var position = GetSourceIndex();
            SetSourceIndex(position + 1);
        }
    }

    /// <summary>
    /// Copies forward one byte at a time, so when the ranges overlap (offset smaller than length)
    /// earlier output repeats; offset 2 with length 8 repeats the two preceding bytes four times.
    /// </summary>
    private static void CopyTokenBytes(ChunkBuffer from, int fromIndex, ChunkBuffer to, int toIndex, uint count)
    {
        var readIndex = fromIndex;
        var writeIndex = toIndex;
        for (long copied = 1; copied <= count; copied++)
        {
            to.WriteByte(writeIndex, from.ReadByte(readIndex));
            readIndex++;
            writeIndex++;
        }
    }

    // get header block size 
    private static void ExtractChunkSize(uint header, out uint size)
    {
        // this line extracts the lower 12 bits from the header.
        uint sizeBits = header & 4095;

        size = sizeBits + 3; // plus 3 is for the header
    }

    // set header length
    private static void PackChunkSize(ushort size, ref ushort header)
    {
        // Keeps the top four bits (flag and signature) and stores size minus 3 in the low 12 bits,
        // so sizes from 3 to 4098 fit.
        var rest = header & 61440; // [1111000000000000]

        var sizeBits = size - 3; // here plus 3 got removed from the length.

        header = (ushort)(rest | sizeBits);
    }

    // set the chunk signature bits to [011]
    private static void PackChunkSignature(ref ushort header)
    {
        var cleared = header & 36863; // [1000111111111111], clear the signature bits

        header = (ushort)(cleared | 12288); // [0011000000000000]
    }

    // Type block
    private static void ExtractChunkFlag(uint header, out uint flag)
    {
        // Bit 15 alone decides the chunk type: 1 means compressed and 0 means raw.
        var flagBit = header & 32768; // [1000000000000000]
        flag = flagBit >> 15;
    }

    // Changes the type of the block based on the value of "flag"
    private static void PackChunkFlag(uint flag, ref ushort header)
    {
        var rest = header & 32767;                  // [0111111111111111] or ~[1000000000000000]

        // Set the most significant bit based on the value of "flag"
        var flagBit = flag << 15;               // Type [00 or 01]

        header = (ushort)(rest | flagBit);
    }

    /// <summary>
    /// Precedence makes this (flags &gt;&gt; bit) &amp; 1, so bit 0, the lowest, belongs to the
    /// group's first token.
    /// </summary>
    private static void ExtractFlagBit(int bit, byte flags, out int value) => value = flags >> bit & 1;

    private static void SetFlagBit(int bit, byte value, ref byte flags)
    {
        // With value 0 the mask is zero and flags stay unchanged, so this can only set bits, which
        // is enough because each flag byte starts at 0.
        var mask = value << bit;
        var cleared = flags & ~mask;
        flags = (byte)(cleared | mask);
    }

    /// <summary>
    /// With d bytes of the chunk already decoded, the offset gets max(4, ceil(log2 d)) high bits
    /// and the length gets the rest. For d = 100 that is 7 offset bits, length mask 0x01FF and
    /// maximum length 514; any d up to 16 gives 4 bits, mask 0x0FFF and maximum 4098. Encoder and
    /// decoder call this at the same output position, so their splits agree.
    /// </summary>
    private void CopyTokenHelp(out uint lengthMask, out uint offsetMask, out uint bitCount, out uint maximumLength)
    {
        var difference = GetDestinationIndex() - GetBookmark();

        bitCount = (uint)Math.Ceiling(Math.Log(difference, 2));

        bitCount = Math.Max(4, bitCount);

        lengthMask = (uint)(65535 >> (int)bitCount);

        offsetMask = ~lengthMask;
        maximumLength = (uint)((65535 >> (int)bitCount) + 3);
    }

    // Offset
    private void UnpackCopyToken(uint token, out uint offset, out uint length)
    {
        uint offsetBits;
        int shift;

        CopyTokenHelp(out var lengthMask, out var offsetMask, out var bitCount, out _);

        // With 4 offset bits, token 0x1005 gives length 5 + 3 = 8 and offset (0x1000 >> 12) + 1 =
        // 2.
        length = (token & lengthMask) + 3;
        offsetBits = token & offsetMask;
        shift = 16 - (int)bitCount;
        offset = (offsetBits >> shift) + 1;
    }

    // Offset
    private void PackCopyToken(ushort offset, ushort length, out ushort token)
    {
        int offsetBits, shift, lengthBits;

        CopyTokenHelp(out _, out _, out var bitCount, out _);

        // Both fields are stored biased, offset minus 1 and length minus 3, so offset 2 and length
        // 8 with 4 offset bits pack to (1 << 12) | 5 = 0x1005.
        offsetBits = offset - 1;
        shift = 16 - (int)bitCount;
        lengthBits = length - 3;

        token = (ushort)((offsetBits << shift) | lengthBits);
    }

    //offset = offset
    //length = length
    private void FindMatch(int end, out ushort offset, out ushort length)
    {
        // Tries every earlier position in the chunk, nearest first, and extends each match while
        // input remains before end; a match may run into the bytes being matched, which the
        // forward copy reproduces on decoding.
        int candidate = GetDestinationIndex() - 1; // dst_index
        int bestLength = 0; // Length
        int current, matchLength, matchIndex;
        int bestCandidate = 0;

        var data = GetDestination().GetArray(); // dst

        for (int start = GetBookmark(); candidate >= start; candidate--)
        {
            matchIndex = candidate;
            current = GetDestinationIndex(); 
            matchLength = 0;

            // find maximum sequence length
            while (current < end && data[current] == data[matchIndex])
            {
                matchIndex++;
                current++;
                matchLength++;
            }
            // if the found sequence length is larger than the current best length
            if (matchLength > bestLength)
            {
                // Only a strictly longer match replaces the best one, so among equal lengths the
                // nearest candidate, with the smallest offset, wins.
                bestLength = matchLength; // Update best length
                bestCandidate = candidate; // Remember current index
            }
        }
        // if we found a long enough match, then we create an offset and length in dst buffer
        if (bestLength >= 3)
        {
            // Runs shorter than 3 bytes are left for the literal path, and longer ones are capped
            // at the length the current bit split can encode.
            CopyTokenHelp(out _, out _, out _, out var maximumLength);

            length = (ushort)Math.Min(bestLength, maximumLength);
            offset = (ushort)(GetDestinationIndex() - bestCandidate);
        }
        else
        {
            // CompressToken reads offset 0 as "no match".
            length = 0; // no match is found
            offset = 0;
        }
    }

    /// <summary>
    /// A PooledMemoryStream's array is decoded in place. The result covers output bytes from 0 to
    /// the final destination index, and disposing it returns the array to the pool.
    /// </summary>
    public static MemoryStream Decompress(Stream a)
    {
        var util = new StreamUtil(a, null);
        util.DecompressContainer(); // Start a decompression state
        return new PooledMemoryStream(util.GetDestination().GetArray(), util.GetDestinationIndex());
    }

    /// <summary>
    /// Only bytes from the segment's Offset up to Offset plus Count are decoded.
    /// </summary>
    public static MemoryStream Decompress(ArraySegment<byte> a)
    {
        var util = new StreamUtil(a, default);
        util.DecompressContainer(); // Start a decompression state
        return new PooledMemoryStream(util.GetDestination().GetArray(), util.GetDestinationIndex());
    }

    /// <summary>
    /// The stream's remaining bytes are copied into a rented array and encoded into another rented
    /// array, and the result covers the bytes written.
    /// </summary>
    public static MemoryStream Compress(Stream a)
    {
        var util = new StreamUtil(null, a);
        util.CompressContainer(); // Start a compression state
        return new PooledMemoryStream(util.GetSource().GetArray(), util.GetSourceIndex());
    }
    /// <summary>
    /// Chunk slices are counted from the segment's Offset, and the input ends at Offset plus Count.
    /// </summary>
    public static MemoryStream Compress(ArraySegment<byte> a)
    {
        var util = new StreamUtil(default, a);
        util.CompressContainer(); // Start a compression state
        return new PooledMemoryStream(util.GetSource().GetArray(), util.GetSourceIndex());
    }


    /// <summary>
    /// Wraps a byte array whose writes grow it through the pool; reads are never extended, so
    /// reading past the array throws the runtime's index exception.
    /// </summary>
    private sealed class ChunkBuffer
    {
        private byte[] array; // byte array buffer

        public ChunkBuffer(byte[] data) => SetArray(data);

        public byte[] GetArray() => array; // get original array buffer

        private void SetArray(byte[] data) => array = data;

        // check the size of buffer and resize if necessary
        private void EnsureCapacity(int index, int count)
        {
            if (index + count < GetArray().Length)
                return;

            // Growth at least doubles the length, so a long run of appending writes causes only
            // logarithmically many copies.
            var size = Math.Max(index + count, GetArray().Length * 2);
            var resized = Pool.Rent(size);

            // Copy existing data over to new buffer
            System.Buffer.BlockCopy(GetArray(), 0, resized, 0, Math.Min(index, GetArray().Length));
            Pool.Return(GetArray());

            // Update Array to reflect resize operation
            SetArray(resized);
        }

        // This function copies "count" bytes from this buffer into "target"
        public void CopyTo(ChunkBuffer target, int sourceIndex, int targetIndex, int count)
        {
            target.EnsureCapacity(targetIndex, count);
            if (count == 1)
            {
                target.GetArray()[targetIndex] = GetArray()[sourceIndex];
            }
            else if (count < 64)
            {
                for (int i = 0; i < count; i++)
                {
                    target.GetArray()[targetIndex + i] = GetArray()[sourceIndex + i];
                }
            }
            else
            {
                System.Array.Copy(GetArray(), sourceIndex, target.GetArray(), targetIndex, count);
            }
        }

        // Read a byte from the buffer at specified index
        public byte ReadByte(int index) => GetArray()[index];

        public ushort ReadUShort(int index)
        { // next 2 bytes
            // The byte at index is the low half and the next byte the high half, matching
            // WriteUShort.
            return (ushort)(GetArray()[index + 1] << 8 | GetArray()[index]);
        }

        public void WriteByte(int index, byte value)
        {
            EnsureCapacity(index, 1);
            GetArray()[index] = value;
        }

        public void WriteUShort(int index, ushort value)
        {
            EnsureCapacity(index, 2);
            GetArray()[index] = (byte)value;                  // Least Significant Byte first
            GetArray()[index + 1] = (byte)(value >> 8); // Most Significant Byte last
        }
    }

    /// <summary>
    /// Read-only MemoryStream over a pooled array; it keeps the array reference so that ToSegment
    /// can reuse it without copying and Dispose can return it to the pool.
    /// </summary>
    private sealed class PooledMemoryStream : MemoryStream
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte[] buffer;

        public PooledMemoryStream(byte[] data, int length) : base(data, 0, length, false) => buffer = data;

        internal byte[] GetBufferData() => buffer; // for internal use

        /// <summary>
        /// After disposal the array belongs to the pool again, so an array obtained earlier through
        /// GetBuffer must not be used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
                Pool.Return(GetBufferData());
        }

        /// <summary>
        /// Returns the whole pooled array, which may be longer than the stream's Length.
        /// </summary>
        public override byte[] GetBuffer() => GetBufferData();
    }
}

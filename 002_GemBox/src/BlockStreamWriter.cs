/*
 * Writes encoded blocks to a stream and keeps byte counts against the base class's bufferLength.
 * Encode can put a six-byte header in front of a block, with a 16-bit big-endian sequence number
 * in its last two bytes, and can add a two-byte trailer after it. Decode writes raw data clipped
 * to the room that is left. When trailing bits are requested, Decode also moves the pending count
 * into the completed count. SetOutputSink copies a sink's content into the stream and resets the
 * sequence, and Flush appends two closing bytes. The header and trailer buffers are built once, in
 * the constructor.
 */
using System.IO;

internal sealed class BlockStreamWriter : StreamCodec
{
    Stream output;
    /// <summary>
    /// Running count that GetFrameCount subtracts from bufferLength; it includes counted header,
    /// trailer, terminator and sink bytes.
    /// </summary>
    internal int bytesWritten;
    internal byte[] headerBuffer;
    internal byte[] trailerBuffer;
    /// <summary>
    /// Stamped into header bytes 4 (high) and 5 (low) by Encode; counts 0 to 65535 and is reset by
    /// SetOutputSink.
    /// </summary>
    internal int blockSequence = 0;
    /// <summary>
    /// pendingCount collects counts from Encode, Decode and SetOutputSink until a Decode with
    /// trailing bits adds them to completedCount, which GetCapacity reports.
    /// </summary>
    int completedCount = 0;
    int pendingCount = 0;

    public static int DefaultBufferSize = 1024;

    public BlockStreamWriter(Stream os, int progressive_mode)
        : base(progressive_mode)
    {
        output = os;
        BuildMarkers();
    }

    public override int GetFrameCount()
    {
        // Room left; negative once more than bufferLength bytes have been counted.
        return bufferLength - bytesWritten;
    }

    public override int GetBlockSize()
    {
        // Bytes counted so far while within bufferLength, otherwise bufferLength itself.
        return GetFrameCount() >= 0 ? bytesWritten : bufferLength;
    }

    public override int GetCapacity()
    {
        return completedCount;
    }

    public override int Encode(byte[] buffer, int length, bool is_ac, bool writeTags, bool isHuffmanTable)
    {
        // Example: length 100 with tags and trailer counts 100 + 6 + 2 = 108 bytes.
        int storeCount = length + (writeTags ? 6 : 0) + (isHuffmanTable ? 2 : 0);

        // When is_ac is set nothing is written and the uncapped count is returned.
        if (!is_ac)
        {
            // Caps the count at the room left; with zero or negative room the count is not
            // positive, so the block is skipped.
            if (GetFrameCount() < storeCount)
                storeCount = GetFrameCount();
            if (storeCount > 0)
            {
                if (writeTags)
                {
                    headerBuffer[4] = (byte)(blockSequence >> 8);
                    headerBuffer[5] = (byte)blockSequence;
                    output.Write(headerBuffer, 0, 6);

                    // wrap after 0xffff (maximal value of unsigned short) 
                    blockSequence++;
                    if (blockSequence > 65535) blockSequence = 0;
                }

                output.Write(buffer, 0, length);

                bytesWritten += storeCount;
                if (isHuffmanTable)
                    output.Write(trailerBuffer, 0, 2);
                pendingCount += storeCount;
            }
        }

        return storeCount;
    }

    public override int Decode(byte[] data, int size, bool is_ac, bool do_trailing_bits, int bits_in_ecrop)
    {
        int store_count = size;

        if (!is_ac)
        {
            store_count = size;
            // Example: with 10 bytes of room and size 25, 10 are written; with negative room, 0.
            if (GetFrameCount() < store_count) store_count = GetFrameCount() < 0 ? 0 : GetFrameCount();
            if (size > 0)
                output.Write(data, 0, store_count);

            bytesWritten += store_count;

            if (do_trailing_bits)
            {
                // Everything pending plus bits_in_ecrop becomes completed, and the new pending
                // count is this write minus bits_in_ecrop.
                completedCount += pendingCount + bits_in_ecrop;
                pendingCount = store_count - bits_in_ecrop;
            }
            else
                pendingCount += store_count;
        }
        return store_count;
    }

    public override void Flush()
    {
        // terminate output data
        output.WriteByte((byte)Parsing.zjy(-39, 8));
        output.WriteByte((byte)217);
        // The two closing bytes go into the same running count as block data.
        bytesWritten += 2;
    }

    public override void SetOutputSink(OutputSink buffer)
    {
        // The sink's count is added to both bytesWritten and pendingCount, around the write of the
        // sink into output.
        bytesWritten += buffer.__n3468a3b469c9716566808c56();
        buffer.__n53e7d23f311cb4432ee0fce6(output);
        // reset sequence counter
        blockSequence = 0;
        pendingCount += buffer.__n3468a3b469c9716566808c56();
    }

    private void BuildMarkers()
    {
        // build static markers 
        headerBuffer = new byte[6];

        headerBuffer[0] = 0xFF;
        headerBuffer[1] = (byte)Parsing.zjx(-111L);
        headerBuffer[2] = 0;
        // Bytes 2 and 3 stay fixed at 0 and 4; Encode fills bytes 4 and 5 for each block.
        headerBuffer[3] = 4;

        trailerBuffer = new byte[2];
        trailerBuffer[0] = 0xFF;
        trailerBuffer[1] = (byte)Parsing.zjx(-110L);
    }
}

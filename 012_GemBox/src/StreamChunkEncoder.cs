/*
 * Rewrites a tiled, marker-delimited codestream held in a seekable stream. It regroups each tile's
 * packets into parts of at most packetsPerPart packets and can move packet headers into separate
 * segments, either ahead of each part's data or in the main header. Encode runs four passes in a
 * fixed order. ReadLayout walks the markers, patches flag bytes in place and records offsets;
 * ReadSegments uses those offsets to copy the header, tile headers and packet pieces into arrays;
 * BuildParts assembles each tile part in memory; and WriteOutput writes everything back over the
 * stream from position 0. Each pass reads the fields the earlier ones filled.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class StreamChunkEncoder
{
    /// <summary>
    /// The packing flags choose where packet headers are written. The remove flags drop each
    /// packet's leading 6 bytes and the 2-byte marker after its header, and they clear matching
    /// bits in the flag bytes.
    /// </summary>
    private readonly bool usePackedMainHeaders, usePackedTileHeaders, removeStartOfPacket, removeEndOfPacketHeader;
    private readonly int tileCount;
    /// <summary>
    /// When packetsPerPart is 0, BuildParts makes one part per tile. WriteOutput uses this value as
    /// the size of every part except a tile's last.
    /// </summary>
    private int packetsPerPart;

    private readonly Stream baseStream;

    /// <summary>
    /// Set by BuildParts to the largest part count of any tile; WriteOutput loops over this many
    /// part indices and skips tiles that have fewer parts.
    /// </summary>
    private int maxTileParts;

    private int[] packetCounts;
    /// <summary>
    /// Recorded by ReadLayout in stream order: one at each tile's start, one just after each -111
    /// and each -110 marker in the tile data, and a final end position. ReadSegments turns the
    /// differences between consecutive offsets into lengths.
    /// </summary>
    private int[] offsets;
    /// <summary>
    /// Everything before the first tile, copied by ReadSegments and written first by WriteOutput.
    /// </summary>
    private byte[] header;

    /// <summary>
    /// Indexed by tile and then by part; each entry holds the finished bytes of one tile part.
    /// </summary>
    private byte[][][] tileParts;
    private byte[][] tileHeaders;
    /// <summary>
    /// Indexed by tile and then by packet, and filled by ReadSegments.
    /// </summary>
    private byte[][][] packetHeaders, packetBodies, packetMarkers;

    public StreamChunkEncoder(Stream stream, int tileCount, int packetsPerPart, bool usePackedMainHeaders, bool usePackedTileHeaders, bool removeStartOfPacket, bool removeEndOfPacketHeader)
    {
        InitializeCounts();
        this.baseStream = stream;
        this.tileCount = tileCount;
        this.packetsPerPart = packetsPerPart;
        this.usePackedMainHeaders = usePackedMainHeaders;
        this.usePackedTileHeaders = usePackedTileHeaders;
        this.removeStartOfPacket = removeStartOfPacket;
        this.removeEndOfPacketHeader = removeEndOfPacketHeader;
    }

    private void InitializeCounts()
    {
        packetCounts = new int[tileCount];
    }

    public int Encode()
    {
        BigEndianBinaryStream writer;
        int bytesConsumed = 0;
        // Every call starts from fresh arrays, so per-tile state from an earlier call does not
        // carry over.
        packetCounts = new int[tileCount];
        tileParts = new byte[tileCount][][];
        tileHeaders = new byte[tileCount][];
        packetHeaders = new byte[tileCount][][];
        packetBodies = new byte[tileCount][][];
        packetMarkers = new byte[tileCount][][];

        // With no header packing and packetsPerPart 0, the stream is left as it is and 0 is
        // returned, even when the remove flags are set.
        if (!usePackedMainHeaders && !usePackedTileHeaders && packetsPerPart == 0)
            return 0;

        writer = new BigEndianBinaryStream(baseStream, false);

        // The length before rewriting is subtracted here and the length after is added below, so
        // the result is the change in length: 10,000 bytes before and 9,400 after returns -600.
        bytesConsumed -= writer.GetLength();

        ReadLayout(writer);

        ReadSegments(writer);

        // WriteOutput overwrites the stream from its start, using the data the two read passes
        // copied out.
        writer.Seek(0);

        BuildParts();
        WriteOutput(writer);

        writer.Flush();

        bytesConsumed += writer.GetLength();

        writer.Close();

        return bytesConsumed;
    }

    private void ReadLayout(BufferedStreamAccessor reader)
    {
        short marker;
        int position, index;
        List<int> offsetList;
        int length, flags, tile;

        offsetList = new List<int>(10);
        // The first value read is discarded, and the walk starts from the second.
        marker = (short)reader.ReadInt32();
        marker = (short)reader.ReadInt32();
        for (; marker != -112; marker = (short)reader.ReadInt32())
        {
            position = reader.Position();
            length = ReadSegmentLength(reader, position);

            // For a -174 segment the byte read after the length is patched: &= 253 clears the bit
            // worth 2, &= 251 clears the bit worth 4, and the result is written at position + 2.
            if (marker == -174)
            {
                flags = reader.ReadNextByte();
                if (removeStartOfPacket)
                    flags &= 253;
                if (removeEndOfPacketHeader)
                    flags &= 251;

                reader.Seek(position + 2);
                reader.Write(flags);
            }

            // Each segment is skipped by its own length, measured from just after its marker, so
            // other segments pass through unchanged.
            reader.Seek(position + length);
        }

        position = reader.Position();
        // Steps back 2 bytes so the tile loop starts by reading the marker that ended the header
        // walk.
        reader.Seek(position - 2);

        for (tile = 0; tile < tileCount; tile++)
        {
            reader.ReadInt32();

            position = reader.Position();

            // ReadSegments copies from this offset up to the next one as the tile's header.
            offsetList.Add(reader.Position());

            reader.ReadEncodedInt32();
            // Only the second of these reads is kept, as the tile's length; the others just
            // advance the reader.
            length = reader.ReadEncodedInt32();
            reader.ReadInt32();

            int value;
            // Rejects a tile whose length runs past the stream's end; the long cast keeps the sum
            // from overflowing int.
            if ((long)position + length - 2 > baseStream.Length)
                throw new InvalidDataException();

            int end = position + length - 2;

            marker = (short)reader.ReadInt32();
            // Segments in the tile header, up to marker -109, get the same flag patch as the main
            // header.
            for (; marker != -109; marker = (short)reader.ReadInt32())
            {
                position = reader.Position();
                length = ReadSegmentLength(reader, position);

                if (marker == -174)
                {
                    flags = reader.ReadNextByte();
                    if (removeStartOfPacket)
                        flags &= 253;
                    if (removeEndOfPacketHeader)
                        flags &= 251;

                    reader.Seek(position + 2);
                    reader.Write(flags);
                }

                reader.Seek(position + length);
            }

            // index tracks the stream position by hand, so it is advanced for each extra byte
            // consumed, namely the marker's second byte and the 4 skipped bytes, to stay in step
            // with the reader.
            for (index = reader.Position(); index < end; index++)
            {
                value = reader.ReadNextByte();
                if (value == 255)
                {
                    marker = (short)((value << 8) + reader.ReadNextByte());
                    index++;

                    // Each -111 marker counts one packet and records its offset, and the 4 bytes
                    // after it are skipped so they are never read as marker bytes.
                    if (marker == -111)
                    {
                        offsetList.Add(reader.Position());
                        packetCounts[tile]++;
                        reader.Skip(4);

                        index += 4;
                    }

                    // This offset splits the packet in ReadSegments: the header runs up to it and
                    // the body starts from it.
                    if (marker == -110)
                    {
                        offsetList.Add(reader.Position());
                    }
                }
            }
        }

        // The final offset is 2 past the current position, which offsets the 2 bytes ReadSegments
        // subtracts from every body length, so the last body runs to the current position.
        offsetList.Add(reader.Position() + 2);
        offsets = new int[offsetList.Count];
        offsetList.CopyTo(offsets);
    }

    private int ReadSegmentLength(BufferedStreamAccessor reader, int position)
    {
        var length = reader.ReadInt32();
        // Lengths below 2, or lengths that reach past the end of the stream, throw
        // InvalidDataException; the sum is computed in long so a large length cannot wrap.
        if (length < 2 || (long)position + length > baseStream.Length)
            throw new InvalidDataException();

        return length;
    }

    private void ReadSegments(BufferedStreamAccessor reader)
    {
        reader.Seek(0);

        // The main header runs from 0 up to 2 bytes before the first recorded offset.
        var length = offsets[0] - 2;
        header = new byte[length];
        reader.ReadBytes(header, 0, length);

        // offsetIndex walks offsets in recorded order: the tile's start, then a header offset and
        // a body offset for each packet.
        int offsetIndex = 0;
        for (var tile = 0; tile < tileCount; tile++)
        {
            int packet;

            var count = packetCounts[tile];
            packetHeaders[tile] = new byte[count][];
            packetBodies[tile] = new byte[count][];
            packetMarkers[tile] = new byte[count][];
            // The tile header runs to the first packet's offset, or to the next tile's offset when
            // the tile has no packets.
            length = offsets[offsetIndex + 1] - offsets[offsetIndex];
            tileHeaders[tile] = new byte[length];
            reader.ReadBytes(tileHeaders[tile], 0, length);
            offsetIndex++;

            for (packet = 0; packet < count; packet++)
            {
                length = offsets[offsetIndex + 1] - offsets[offsetIndex];
                // The first 6 bytes of each packet span are either skipped or kept in
                // packetMarkers, and the header length loses 6 either way. For offsets 100 and 140
                // the header copy is 34 bytes, or 36 when the end marker is kept.
                if (removeStartOfPacket)
                {
                    length -= 6;
                    reader.Skip(6);
                }
                else
                {
                    length -= 6;
                    packetMarkers[tile][packet] = new byte[6];
                    reader.ReadBytes(packetMarkers[tile][packet], 0, 6);
                }

                // Keeping the end marker adds its 2 bytes to the header copy; otherwise those 2
                // bytes are skipped just before the body.
                if (!removeEndOfPacketHeader)
                {
                    length += 2;
                }

                packetHeaders[tile][packet] = new byte[length];
                reader.ReadBytes(packetHeaders[tile][packet], 0, length);
                offsetIndex++;

                length = offsets[offsetIndex + 1] - offsets[offsetIndex];
                // The body runs from after the end marker up to 2 bytes before the next offset,
                // which is the start of the next packet's or tile's marker.
                length -= 2;
                if (removeEndOfPacketHeader)
                {
                    reader.Skip(2);
                }

                packetBodies[tile][packet] = new byte[length];
                reader.ReadBytes(packetBodies[tile][packet], 0, length);
                offsetIndex++;
            }
        }
    }

    private void BuildParts()
    {
        MemoryStream os = new();

        tileParts = new byte[tileCount][][];

        maxTileParts = 0;

        for (int i = 0; i < tileCount; i++)
        {
            // Zero packets per part means one part per tile, sized from that tile's own count.
            int tilePackets = packetsPerPart;
            if (tilePackets == 0) tilePackets = Math.Max(1, packetCounts[i]);

            byte[] arr;
            int packet, combinedIndex, combinedBytes, segmentLength, k, remainingInPart;
            int toAdd = packetCounts[i];
            // The part count is the ceiling of packets divided by tilePackets, and at least 1: 10
            // packets at 4 per part give parts of 4, 4 and 2 packets, and a tile with no packets
            // still gets one part.
            int parts = Math.Max(1, (int)Math.Ceiling(toAdd / (double)tilePackets));

            maxTileParts = parts > maxTileParts ? parts : maxTileParts;
            tileParts[i] = new byte[parts][];
            int transpose;
            int transposeOut = 0;
            transpose = 0;
            packet = 0;
            for (k = 0; k < parts; k++)
            {
                int partCount;
                var count = tilePackets > toAdd ? toAdd : tilePackets;
                remainingInPart = count;

                // The first part starts with the tile's header minus its last 2 bytes. Later parts
                // start with 12 zero bytes that are filled in once the part's length is known.
                if (k == 0)
                    os.Write(tileHeaders[i], 0, tileHeaders[i].Length - 2);
                else
                    os.Write(new byte[12], 0, 12);

                // Each packed segment here is written as two marker bytes, a 2-byte length, an
                // index byte and then the headers it covers. The length counts from 3 (the length
                // field and the index byte) and grows with each header. Before a header would push
                // it past ushort.MaxValue, the segment so far is written, headers from transpose
                // up to packet follow it, and counting restarts at 3.
                if (usePackedTileHeaders)
                {
                    segmentLength = 3;

                    partCount = 0;

                    // transpose is where the current segment's packets begin; packet moves past
                    // each header as it is counted.
                    packet = transpose;

                    for (; remainingInPart > 0; remainingInPart--)
                    {
                        int headerLength = packetHeaders[i][packet].Length;

                        if (segmentLength + headerLength > ushort.MaxValue)
                        {
                            os.WriteByte((byte)FileSystemHelper.ShiftRight(-159, 8));
                            os.WriteByte((byte)97);
                            os.WriteByte((byte)FileSystemHelper.ShiftRight(segmentLength, 8));
                            os.WriteByte((byte)segmentLength);
                            os.WriteByte((byte)partCount++);

                            for (combinedIndex = transpose; combinedIndex < packet; combinedIndex++)
                            {
                                os.Write(packetHeaders[i][combinedIndex], 0, packetHeaders[i][combinedIndex].Length);
                            }

                            segmentLength = 3;
                            transpose = packet;
                        }

                        segmentLength += headerLength;
                        packet++;
                    }

                    os.WriteByte((byte)FileSystemHelper.ShiftRight(-159, 8));
                    os.WriteByte((byte)97);
                    os.WriteByte((byte)FileSystemHelper.ShiftRight(segmentLength, 8));
                    os.WriteByte((byte)segmentLength);
                    os.WriteByte((byte)partCount);

                    for (combinedIndex = transpose; combinedIndex < packet; combinedIndex++)
                    {
                        os.Write(packetHeaders[i][combinedIndex], 0, packetHeaders[i][combinedIndex].Length);
                    }
                }

                // transpose moves to the next part's first packet. transposeOut plays the same
                // role for the data loop below, which runs whether or not packed tile headers are
                // used.
                transpose = packet;
                remainingInPart = count;
                os.WriteByte((byte)FileSystemHelper.ShiftRight(-109, 8));
                os.WriteByte((byte)147);

                for (packet = transposeOut; packet < transposeOut + remainingInPart; packet++)
                {
                    if (!removeStartOfPacket)
                    {
                        os.Write(packetMarkers[i][packet], 0, 6);
                    }

                    // Headers go inline only when neither packing option is set. With packed tile
                    // headers they are already in the segments above; with packed main headers
                    // WriteOutput writes them into the main header.
                    if (!usePackedMainHeaders && !usePackedTileHeaders)
                    {
                        os.Write(packetHeaders[i][packet], 0, packetHeaders[i][packet].Length);
                    }

                    os.Write(packetBodies[i][packet], 0, packetBodies[i][packet].Length);
                }

                transposeOut += remainingInPart;

                arr = os.ToArray();
                tileParts[i][k] = arr;
                combinedBytes = (int)os.Length;

                // arr is the array stored in tileParts, so these patches land in the stored part.
                // The part's total length goes big-endian into bytes 6–9 and the part count into
                // byte 11. For a first part these bytes lie inside the copied tile header. Later
                // parts get marker bytes, the 2-byte value 10, the tile index, the length, the
                // part index k and the count, with k and the count each stored in one byte.
                if (k == 0)
                {
                    arr[6] = (byte)FileSystemHelper.ShiftRight(combinedBytes, 24);
                    arr[7] = (byte)FileSystemHelper.ShiftRight(combinedBytes, 16);
                    arr[8] = (byte)FileSystemHelper.ShiftRight(combinedBytes, 8);
                    arr[9] = (byte)combinedBytes;
                    arr[10] = (byte)FileSystemHelper.Truncate(0L);
                    arr[11] = (byte)parts;
                }
                else
                {
                    arr[0] = (byte)FileSystemHelper.ShiftRight(-112, 8);
                    arr[1] = 144;
                    arr[2] = (byte)FileSystemHelper.Truncate(0L);
                    arr[3] = (byte)FileSystemHelper.Truncate(10L);
                    arr[4] = (byte)FileSystemHelper.ShiftRight(i, 8);
                    arr[5] = (byte)i;
                    arr[6] = (byte)FileSystemHelper.ShiftRight(combinedBytes, 24);
                    arr[7] = (byte)FileSystemHelper.ShiftRight(combinedBytes, 16);
                    arr[8] = (byte)FileSystemHelper.ShiftRight(combinedBytes, 8);
                    arr[9] = (byte)combinedBytes;
                    arr[10] = (byte)k;
                    arr[11] = (byte)parts;
                }

                // The memory stream is reset and reused for the next part, and toAdd keeps the
                // number of packets still to be placed.
                os.SetLength(0);
                toAdd -= remainingInPart;
            }
        }

        os.Dispose();
    }

    private void WriteOutput(BufferedStreamAccessor writer)
    {
        int tile;
        MemoryStream segment;
        int length, part;
        byte[] data;
        int packet, segmentLength;
        int[] remaining;
        var tileTotal = tileParts.Length;
        int segmentNumber, packetsInPart, index;
        var headerSizes = new int[tileTotal][];

        // headerSizes holds the total packet-header bytes of each tile part, summed in the first
        // pass below and written ahead of each part's headers in the second.
        for (index = 0; index < tileTotal; index++) headerSizes[index] = new int[maxTileParts];

        writer.Write(header, 0, header.Length);

        // All packet headers go into the main header in segments that start with marker bytes, a
        // 2-byte length and a 1-byte segment index. They are grouped by part across tiles: part 0
        // of every tile, then part 1, and so on.
        if (usePackedMainHeaders)
        {
            segment = new MemoryStream();

            segmentNumber = 0;

            remaining = new int[tileTotal];

            for (tile = 0; tile < tileTotal; tile++)
            {
                remaining[tile] = packetHeaders[tile].Length;
            }

            int end;
            for (part = 0; part < maxTileParts; part++)
            {
                for (tile = 0; tile < tileTotal; tile++)
                {
                    if (tileParts[tile].Length > part)
                    {
                        var total = packetHeaders[tile].Length;

                        // Every part except a tile's last takes packetsPerPart packets, and the
                        // last takes the rest: 10 packets at 4 per part give 4, 4 and 2. When
                        // packetsPerPart is 0 each tile has one part, so that part always takes
                        // everything.
                        packetsInPart = part == tileParts[tile].Length - 1 ? remaining[tile] : packetsPerPart;

                        var start = total - remaining[tile];
                        end = start + packetsInPart;

                        for (packet = start; packet < end; packet++)
                        {
                            headerSizes[tile][part] += packetHeaders[tile][packet].Length;
                        }

                        remaining[tile] -= packetsInPart;
                    }
                }
            }

            // The first segment gets index 0 and a zero length that is patched when it is written;
            // the counter moves to 1 for the next segment.
            segment.WriteByte((byte)FileSystemHelper.ShiftRight(-160, 8));
            segment.WriteByte((byte)96);
            segment.WriteByte(0);
            segment.WriteByte(0);
            segment.WriteByte(0);

            segmentLength = 3;
            segmentNumber++;

            for (tile = 0; tile < tileTotal; tile++)
            {
                remaining[tile] = packetHeaders[tile].Length;
            }

            for (part = 0; part < maxTileParts; part++)
            {
                for (tile = 0; tile < tileTotal; tile++)
                {
                    if (tileParts[tile].Length > part)
                    {
                        var total = packetHeaders[tile].Length;

                        packetsInPart = part == tileParts[tile].Length - 1 ? remaining[tile] : packetsPerPart;

                        var start = total - remaining[tile];
                        end = start + packetsInPart;

                        // Each entry is a 4-byte big-endian header size followed by the headers. A
                        // new segment is started when the 4-byte size or any following header
                        // would push the segment past ushort.MaxValue.
                        if (segmentLength + 4 > ushort.MaxValue)
                        {
                            data = segment.ToArray();

                            // The patched length is the segment's size minus its 2 marker bytes,
                            // so a 1,000-byte segment gets 998 in bytes 2–3 and is written whole.
                            length = data.Length - 2;

                            data[2] = (byte)FileSystemHelper.ShiftRight(length, 8);
                            data[3] = (byte)length;

                            writer.Write(data, 0, length + 2);

                            segment.SetLength(0);

                            segment.WriteByte((byte)FileSystemHelper.ShiftRight(-160, 8));
                            segment.WriteByte((byte)96);
                            segment.WriteByte(0);
                            segment.WriteByte(0);
                            segment.WriteByte((byte)segmentNumber++);

                            segmentLength = 3;
                        }

                        length = headerSizes[tile][part];
                        segment.WriteByte((byte)FileSystemHelper.ShiftRight(length, 24));
                        segment.WriteByte((byte)FileSystemHelper.ShiftRight(length, 16));
                        segment.WriteByte((byte)FileSystemHelper.ShiftRight(length, 8));
                        segment.WriteByte((byte)length);
                        segmentLength += 4;

                        for (packet = start; packet < end; packet++)
                        {
                            length = packetHeaders[tile][packet].Length;

                            if (segmentLength + length > ushort.MaxValue)
                            {
                                data = segment.ToArray();

                                length = data.Length - 2;

                                data[2] = (byte)FileSystemHelper.ShiftRight(length, 8);
                                data[3] = (byte)length;

                                writer.Write(data, 0, length + 2);

                                segment.SetLength(0);

                                segment.WriteByte((byte)FileSystemHelper.ShiftRight(-160, 8));
                                segment.WriteByte((byte)96);
                                segment.WriteByte(0);
                                segment.WriteByte(0);
                                segment.WriteByte((byte)segmentNumber++);

                                segmentLength = 3;
                            }

                            segment.Write(packetHeaders[tile][packet], 0, packetHeaders[tile][packet].Length);
                            segmentLength += packetHeaders[tile][packet].Length;
                        }

                        remaining[tile] -= packetsInPart;
                    }
                }
            }

            // The last open segment is always written, even if it holds no entries.
            data = segment.ToArray();
            length = data.Length - 2;
            data[2] = (byte)FileSystemHelper.ShiftRight(length, 8);
            data[3] = (byte)length;

            writer.Write(data, 0, length + 2);
        }

        // Tile parts are interleaved by part index: part 0 of every tile, then part 1 of each tile
        // that has one, and so on.
        for (part = 0; part < maxTileParts; part++)
        {
            for (tile = 0; tile < tileCount; tile++)
            {
                if (tileParts[tile].Length > part)
                {
                    data = tileParts[tile][part];
                    length = data.Length;

                    writer.Write(data, 0, length);
                }
            }
        }

        // The output ends with the value -39.
        writer.WriteInt32(-39);
    }
}

/*
 * Rewrites a stream of 16-bit-id records, regrouping each sheet's records into one or more
 * fragments and optionally moving the record bodies out of line. Rewrite first scans once to patch
 * flag bytes and collect offsets. It then reads the prefix, the sheet headers and each record's
 * head, body and tail into arrays, and builds every fragment in memory. Finally it writes from
 * position 0: the prefix, optional index records holding the bodies, the fragments in round-robin
 * order and a closing id -39. The steps pass data through the offsets, recordCounts and byte-array
 * fields, so they only work in this order.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ChunkRewriter {
    private readonly Stream source;

    /// <summary>
    /// Largest fragment count of any sheet; it sets the number of rounds in WriteFragments.
    /// </summary>
    private int maxFragments;

    /// <summary>
    /// When set, bodies leave the fragments and are written into id -160 index records ahead of
    /// them.
    /// </summary>
    private readonly bool indexBodies;

    /// <summary>
    /// When set, bodies are packed into id -159 group records inside each fragment.
    /// </summary>
    private readonly bool groupBodies;

    /// <summary>
    /// Records per fragment; 0 means one fragment per sheet.
    /// </summary>
    private int blockSize;

    /// <summary>
    /// Clears the value-2 flag bit and omits each record's 6-byte head.
    /// </summary>
    private readonly bool dropHeads;

    /// <summary>
    /// Clears the value-4 flag bit and drops the two id bytes that follow each body.
    /// </summary>
    private readonly bool dropMarkers;

    private readonly int sheetCount;

    private int[] recordCounts;

    /// <summary>
    /// Stream positions, each just past an id: per sheet its header, then two per record, and one
    /// closing entry.
    /// </summary>
    private int[] offsets;

    private byte[] prefix;

    /// <summary>
    /// Built output, indexed by sheet and then by fragment.
    /// </summary>
    private byte[][][] fragments;

    /// <summary>
    /// Each sheet's bytes from its own id up to its first record's id.
    /// </summary>
    private byte[][] sheetHeaders;

    private byte[][][] bodies;

    private byte[][][] tails;

    private byte[][][] heads;

    public ChunkRewriter(Stream stream, int sheets, int blockSize, bool indexBodies, bool groupBodies, bool dropHeads, bool dropMarkers) {
        InitializeCounts();
        this.source = stream;
        this.sheetCount = sheets;
        this.blockSize = blockSize;
        this.indexBodies = indexBodies;
        this.groupBodies = groupBodies;
        this.dropHeads = dropHeads;
        this.dropMarkers = dropMarkers;
    }

    private void InitializeCounts() {
        recordCounts = new int[sheetCount];
    }

    /// <summary>
    /// Returns the new length minus the old one; for example, 10,000 bytes shrinking to 9,800
    /// returns -200. When none of indexBodies, groupBodies or a nonzero blockSize is set, it
    /// returns 0 without reading the stream.
    /// </summary>
    public int Rewrite() {
        int result = 0;
        recordCounts = new int[sheetCount];
        fragments = new byte[sheetCount][][];
        sheetHeaders = new byte[sheetCount][];
        bodies = new byte[sheetCount][][];
        tails = new byte[sheetCount][][];
        heads = new byte[sheetCount][][];
        if (!(indexBodies || groupBodies || blockSize != 0)) {
            return 0;
        }
        RecordStream stream = new RecordStream(source, false);
        result -= stream.GetLength();
        ScanRecords(stream);
        ReadRecords(stream);
        // ReadRecords leaves the cursor past the data, so WriteFragments must start again from 0.
        stream.Seek(0);
        BuildFragments();
        WriteFragments(stream);
        stream.Flush();
        result += stream.GetLength();
        stream.Close();
        return result;
    }

    private void ScanRecords(IStreamCursor stream) {
        int start;
        int length;
        int flags;
        List<int> list = new List<int>(10);
        // The first id is read and discarded. Records are then handled until id -112, which opens
        // the first sheet.
        short recordId = (short) stream.ReadInt16();
        recordId = (short) stream.ReadInt16();
        for (; recordId != -112; recordId = (short) stream.ReadInt16()) {
            // start sits just past the id. The 2-byte length counts from there, so Seek(start +
            // length) lands on the next id.
            start = stream.GetPosition();
            length = stream.ReadInt16();
            if (recordId == -174) {
                // In id -174 records the byte after the length holds flags. Masking with 253
                // clears the value-2 bit and 251 clears the value-4 bit; for example, 7 with both
                // options set becomes 1. The byte is written back in place.
                flags = stream.ReadByte();
                if (dropHeads) {
                    flags &= 253;
                }
                if (dropMarkers) {
                    flags &= 251;
                }
                stream.Seek(start + 2);
                stream.Write(flags);
            }
            stream.Seek(start + length);
        }
        start = stream.GetPosition();
        // Step back over the -112 id so the sheet loop rereads it as the first sheet's id.
        stream.Seek(start - 2);
        for (int sheet = 0; sheet < sheetCount; sheet++) {
            stream.ReadInt16();
            start = stream.GetPosition();
            list.Add(stream.GetPosition());
            stream.ReadInt32();
            // The second 4-byte field is the sheet's total length counted from its id, so end =
            // start + length - 2 is where the sheet's bytes stop.
            length = stream.ReadInt32();
            stream.ReadInt16();
            int value;
            int end = start + length - 2;
            recordId = (short) stream.ReadInt16();
            for (; recordId != -109; recordId = (short) stream.ReadInt16()) {
                start = stream.GetPosition();
                length = stream.ReadInt16();
                if (recordId == -174) {
                    flags = stream.ReadByte();
                    if (dropHeads) {
                        flags &= 253;
                    }
                    if (dropMarkers) {
                        flags &= 251;
                    }
                    stream.Seek(start + 2);
                    stream.Write(flags);
                }
                stream.Seek(start + length);
            }
            // After the id -109 record, the rest of the sheet is scanned byte by byte, and a 255
            // byte plus the next byte form an id. Id -111 starts a record: it is counted, its
            // offset is saved and its 4 following bytes are skipped. Id -110 saves the offset just
            // past it, where the record splits.
            for (int position = stream.GetPosition(); position < end; position++) {
                value = stream.ReadByte();
                if (value == 255) {
                    recordId = (short) ((value << 8) + stream.ReadByte());
                    position++;
                    if (recordId == -111) {
                        list.Add(stream.GetPosition());
                        recordCounts[sheet]++;
                        stream.Skip(4);
                        position += 4;
                    }
                    if (recordId == -110) {
                        list.Add(stream.GetPosition());
                    }
                }
            }
        }
        // The closing entry sits 2 past the end, so the last tail, measured as an offset
        // difference minus 2, reaches the sheet's end.
        list.Add(stream.GetPosition() + 2);
        offsets = new int[list.Count];
        list.CopyTo(offsets);
    }

    /// <summary>
    /// Cuts the stream at consecutive offsets. The prefix is everything before the first sheet's
    /// id, a sheet header runs from its id to its first record's id, and each record splits at its
    /// -111 and -110 ids. This needs every counted record to have both ids, one header offset plus
    /// two per record.
    /// </summary>
    private void ReadRecords(IStreamCursor stream) {
        stream.Seek(0);
        int length = offsets[0] - 2;
        prefix = new byte[length];
        stream.Read(prefix, 0, length);
        int offsetIndex = 0;
        for (int sheet = 0; sheet < sheetCount; sheet++) {
            int count = recordCounts[sheet];
            bodies[sheet] = new byte[count][];
            tails[sheet] = new byte[count][];
            heads[sheet] = new byte[count][];
            length = offsets[offsetIndex + 1] - offsets[offsetIndex];
            sheetHeaders[sheet] = new byte[length];
            stream.Read(sheetHeaders[sheet], 0, length);
            offsetIndex++;
            for (int record = 0; record < count; record++) {
                /// <summary>
                /// A record's first 6 bytes, its -111 id and the 4 bytes after it, are its head.
                /// For example, offsets 100 and 150 span 50 bytes: the body gets 44, or 46 when
                /// markers are kept, because it then also takes the -110 id.
                /// </summary>
                length = offsets[offsetIndex + 1] - offsets[offsetIndex];
                if (dropHeads) {
                    length -= 6;
                    stream.Skip(6);
                }
                else {
					length -= 6;
					heads[sheet][record] = new byte[6];
					stream.Read(heads[sheet][record], 0, 6);
				}
                if (!dropMarkers) {
                    length += 2;
                }
                bodies[sheet][record] = new byte[length];
                stream.Read(bodies[sheet][record], 0, length);
                offsetIndex++;
                /// <summary>
                /// The tail runs from the -110 id to the next id. Its 2 id bytes are skipped when
                /// markers are dropped; otherwise they already belong to the body.
                /// </summary>
                length = offsets[offsetIndex + 1] - offsets[offsetIndex];
                length -= 2;
                if (dropMarkers) {
                    stream.Skip(2);
                }
                tails[sheet][record] = new byte[length];
                stream.Read(tails[sheet][record], 0, length);
                offsetIndex++;
            }
        }
    }

    private void BuildFragments() {
        MemoryStream memoryStream = new MemoryStream();
        fragments = new byte[sheetCount][][];
        maxFragments = 0;
        int fragmentCount;
        for (int sheet = 0; sheet < sheetCount; sheet++) {
            // A block size of 0 means one fragment per sheet, sized from that sheet's own record
            // count.
            int sheetBlock = blockSize;
            if (sheetBlock == 0) {
                sheetBlock = Math.Max(1, recordCounts[sheet]);
            }
            int remaining = recordCounts[sheet];
            // For example, 10 records with blockSize 4 give 3 fragments of 4, 4 and 2 records. A
            // sheet with no records still gets one empty fragment.
            fragmentCount = Math.Max(1, (int) Math.Ceiling((double) remaining / (double) sheetBlock));
            if (fragmentCount > maxFragments) {
                maxFragments = fragmentCount;
            }
            fragments[sheet] = new byte[fragmentCount][];
            int record;
            int firstRecord = 0;
            int groupStart = 0;
            record = 0;
            for (int fragment = 0; fragment < fragmentCount; fragment++) {
                int blockLength = sheetBlock > remaining ? remaining : sheetBlock;
                int left = blockLength;
                // The first fragment reuses the sheet header minus its last two bytes, the -109
                // id, which is written again below. Later fragments start with 12 placeholder
                // bytes that are filled once the length is known.
                if (fragment == 0) {
                    memoryStream.Write(sheetHeaders[sheet], 0, sheetHeaders[sheet].Length - 2);
                }
                else {
                    memoryStream.Write(new byte[12], 0, 12);
                }
                if (groupBodies) {
                    // A group record holds id -159, a 2-byte length and an index byte, followed by
                    // the bodies. The length starts at 3 to count its own two bytes and the index
                    // byte, so bodies of 100 and 200 bytes give 303. A new group begins whenever
                    // the next body would push the length past 65535.
                    int groupLength = 3;
                    int groupIndex = 0;
                    record = groupStart;
                    while (left > 0) {
                        int bodyLength = bodies[sheet][record].Length;
                        if (groupLength + bodyLength > 65535) {
                            memoryStream.WriteByte((byte) FormatLexer.ShiftRight(-159, 8));
                            memoryStream.WriteByte((byte) 97);
                            memoryStream.WriteByte((byte) FormatLexer.ShiftRight(groupLength, 8));
                            memoryStream.WriteByte((byte) groupLength);
                            memoryStream.WriteByte((byte) groupIndex++);
                            int j = groupStart;
                            while (j < record) {
                                memoryStream.Write(bodies[sheet][j], 0, bodies[sheet][j].Length);
                                j++;
                            }
                            groupLength = 3;
                            groupStart = record;
                        }
                        groupLength += bodyLength;
                        record++;
                        left--;
                    }
                    memoryStream.WriteByte((byte) FormatLexer.ShiftRight(-159, 8));
                    memoryStream.WriteByte((byte) 97);
                    memoryStream.WriteByte((byte) FormatLexer.ShiftRight(groupLength, 8));
                    memoryStream.WriteByte((byte) groupLength);
                    memoryStream.WriteByte((byte) groupIndex);
                    int k = groupStart;
                    while (k < record) {
                        memoryStream.Write(bodies[sheet][k], 0, bodies[sheet][k].Length);
                        k++;
                    }
                }
                groupStart = record;
                left = blockLength;
                memoryStream.WriteByte((byte) FormatLexer.ShiftRight(-109, 8));
                memoryStream.WriteByte((byte) 147);
                // Each record adds its head unless heads are dropped, its body only if bodies are
                // neither indexed nor grouped, and always its tail.
                for (record = firstRecord; record < firstRecord + left; record++) {
                    if (!dropHeads) {
                        memoryStream.Write(heads[sheet][record], 0, 6);
                    }
                    if (!indexBodies && !groupBodies) {
                        memoryStream.Write(bodies[sheet][record], 0, bodies[sheet][record].Length);
                    }
                    memoryStream.Write(tails[sheet][record], 0, tails[sheet][record].Length);
                }
                firstRecord += left;
                byte[] array = memoryStream.ToArray();
                fragments[sheet][fragment] = array;
                int length = (int) memoryStream.Length;
                // Bytes 6 to 9 receive the fragment's total length through ShiftRight, byte 10 the
                // fragment number (0 here) and byte 11 the fragment count. The rest of the sheet
                // header is kept.
                if (fragment == 0) {
                    array[6] = (byte) FormatLexer.ShiftRight(length, 24);
                    array[7] = (byte) FormatLexer.ShiftRight(length, 16);
                    array[8] = (byte) FormatLexer.ShiftRight(length, 8);
                    array[9] = (byte) length;
                    array[10] = (byte) FormatLexer.ToInt(0L);
                    array[11] = (byte) fragmentCount;
                }
                else {
                    // Later fragments get a full header: id -112, the value 10 in bytes 2 and 3,
                    // the sheet index in bytes 4 and 5, then length, fragment number and count as
                    // for the first.
                    array[0] = (byte) FormatLexer.ShiftRight(-112, 8);
                    array[1] = 144;
                    array[2] = (byte) FormatLexer.ToInt(0L);
                    array[3] = (byte) FormatLexer.ToInt(10L);
                    array[4] = (byte) FormatLexer.ShiftRight(sheet, 8);
                    array[5] = (byte) sheet;
                    array[6] = (byte) FormatLexer.ShiftRight(length, 24);
                    array[7] = (byte) FormatLexer.ShiftRight(length, 16);
                    array[8] = (byte) FormatLexer.ShiftRight(length, 8);
                    array[9] = (byte) length;
                    array[10] = (byte) fragment;
                    array[11] = (byte) fragmentCount;
                }
                // ToArray has already copied the bytes, so the shared buffer can be emptied for
                // the next fragment.
                memoryStream.SetLength(0L);
                remaining -= left;
            }
        }
        memoryStream.Dispose();
    }

    private void WriteFragments(IStreamCursor stream) {
        int sheet;
        MemoryStream memoryStream;
        int length, fragment;
        byte[] buffer;
        int record, total;
        int[] remaining;
        int count = fragments.Length;
        int index, take, i;
        int[][] sizes = new int[count][];
        for (i = 0; i < count; i++) {
            sizes[i] = new int[maxFragments];
        }
        stream.Write(prefix, 0, prefix.Length);
        if (indexBodies) {
            memoryStream = new MemoryStream();
            index = 0;
            remaining = new int[count];
            for (sheet = 0; sheet < count; sheet++) {
                remaining[sheet] = bodies[sheet].Length;
            }
            fragment = 0;
            // First pass: sums body bytes per sheet and fragment, taking blockSize records per
            // fragment and the remainder for a sheet's last fragment, the same split
            // BuildFragments made.
            for (; fragment < maxFragments; fragment++) {
                for (sheet = 0; sheet < count; sheet++) {
                    if (fragments[sheet].Length > fragment) {
                        int all = bodies[sheet].Length;
                        take = ((fragment == fragments[sheet].Length - 1) ? remaining[sheet] : blockSize);
                        int first = all - remaining[sheet];
                        int last = first + take;
                        record = first;
                        while (record < last) {
                            sizes[sheet][fragment] += bodies[sheet][record].Length;
                            record++;
                        }
                        remaining[sheet] -= take;
                    }
                }
            }
            // An index record holds id -160, two length bytes patched on flush and an index byte.
            // The first gets index 0, and later ones count up from 1.
            memoryStream.WriteByte((byte) FormatLexer.ShiftRight(-160, 8));
            memoryStream.WriteByte((byte) 96);
            memoryStream.WriteByte(0);
            memoryStream.WriteByte(0);
            memoryStream.WriteByte(0);
            total = 3;
            index++;
            for (sheet = 0; sheet < count; sheet++) {
                remaining[sheet] = bodies[sheet].Length;
            }
            fragment = 0;
            // Visits fragment numbers in the same round-robin order used to write the fragments,
            // so each 4-byte size and its bodies line up with one fragment. When a size or body
            // would push the record past 65535, the record is flushed, its length is set to its
            // size minus the 2 id bytes, and a new one starts.
            while (fragment < maxFragments) {
                for (sheet = 0; sheet < count; sheet++) {
                    if (fragments[sheet].Length > fragment) {
                        int all = bodies[sheet].Length;
                        take = ((fragment == fragments[sheet].Length - 1) ? remaining[sheet] : blockSize);
                        int first = all - remaining[sheet];
                        int last = first + take;
                        if (total + 4 > 65535) {
                            buffer = memoryStream.ToArray();
                            length = buffer.Length - 2;
                            buffer[2] = (byte) FormatLexer.ShiftRight(length, 8);
                            buffer[3] = (byte) length;
                            stream.Write(buffer, 0, length + 2);
                            memoryStream.SetLength(0L);
                            memoryStream.WriteByte((byte) FormatLexer.ShiftRight(-160, 8));
                            memoryStream.WriteByte((byte) 96);
                            memoryStream.WriteByte(0);
                            memoryStream.WriteByte(0);
                            memoryStream.WriteByte((byte) index++);
                            total = 3;
                        }
                        length = sizes[sheet][fragment];
                        memoryStream.WriteByte((byte) FormatLexer.ShiftRight(length, 24));
                        memoryStream.WriteByte((byte) FormatLexer.ShiftRight(length, 16));
                        memoryStream.WriteByte((byte) FormatLexer.ShiftRight(length, 8));
                        memoryStream.WriteByte((byte) length);
                        total += 4;
                        record = first;
                        while (record < last) {
                            length = bodies[sheet][record].Length;
                            if (total + length > 65535) {
                                buffer = memoryStream.ToArray();
                                length = buffer.Length - 2; // Subtract 2 bytes
                                buffer[2] = (byte) FormatLexer.ShiftRight(length, 8);
                                buffer[3] = (byte) length;
                                stream.Write(buffer, 0, length + 2);
                                memoryStream.SetLength(0L);
                                memoryStream.WriteByte((byte) FormatLexer.ShiftRight(-160, 8));
                                memoryStream.WriteByte((byte) 96);
                                memoryStream.WriteByte(0);
                                memoryStream.WriteByte(0);
                                memoryStream.WriteByte((byte) index++);
                                total = 3;
                            }
                            memoryStream.Write(bodies[sheet][record], 0, bodies[sheet][record].Length);
                            total += bodies[sheet][record].Length;
                            record++;
                        }
                        remaining[sheet] -= take;
                    }
                }
                fragment++;
            }
            // Flushes the last, partly filled index record the same way.
            buffer = memoryStream.ToArray();
            length = buffer.Length - 2;
            buffer[2] = (byte) FormatLexer.ShiftRight(length, 8);
            buffer[3] = (byte) length;
            stream.Write(buffer, 0, length + 2);
        }
        fragment = 0;
        // Writes fragment 0 of every sheet, then fragment 1 of each sheet that has one, and so on
        // up to maxFragments.
        while (fragment < maxFragments) {
            for (sheet = 0; sheet < sheetCount; sheet++) {
                if (fragments[sheet].Length > fragment) {
                    buffer = fragments[sheet][fragment];
                    length = buffer.Length;
                    stream.Write(buffer, 0, length);
                }
            }
            fragment++;
        }
        stream.WriteInt16(-39);
    }
}

/*
 * Holds the state of an LZW encoder that writes codes of growing width, from 9 bits up to 12,
 * packed most significant bit first into a Stream. It owns three pooled int tables and releases
 * them in Dispose. Reset calls bzlu on each table and sets every counter to its starting value.
 * UpdateCodeSize widens the code once the next code no longer fits; at 12 bits it writes ClearCode
 * and calls cmck instead. Bits left over from WriteCode carry into the next call through bitBuffer
 * and bitCount.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal sealed partial class LzwEncoder : IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<int> hashTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<int> codeTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<int> prefixTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int prefix;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int codeSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int nextCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maxCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitBuffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int inputPosition;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int ClearCode = 256;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int EndOfInformation = 257;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int InitialCodeSize = 9;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int MaxCodeSize = 12;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int TableSize = 1 << MaxCodeSize;

    public void Dispose() {
        hashTable.Dispose();
        codeTable.Dispose();
        prefixTable.Dispose();
    }

    private void Reset() {
        MemoryOwnerExtensions.bzlu<int>(hashTable);
        MemoryOwnerExtensions.bzlu<int>(codeTable);
        MemoryOwnerExtensions.bzlu<int>(prefixTable);
        prefix = -1;
        codeSize = InitialCodeSize;
        // 258 is the first code free after ClearCode (256) and EndOfInformation (257). maxCode
        // starts at 511 for 9 bits.
        nextCode = EndOfInformation + 1;
        maxCode = (1 << codeSize) - 1;
        bitBuffer = 0;
        bitCount = 0;
        inputPosition = 0;
    }

    private byte NextByte(Span<byte> data) {
        // Reads the byte and advances. Reading past the span's end throws from the Span indexer.
        return data[inputPosition++];
    }

    private void UpdateCodeSize(Stream output) {
        // Example: once code 511 is used, nextCode is 512 and exceeds 511, so the width becomes 10
        // bits and maxCode becomes 1023.
        if (nextCode > maxCode) {
            if (codeSize == MaxCodeSize) {
                // ClearCode is written at the current 12-bit width before cmck runs.
                WriteCode(output, ClearCode);
                cmck();
                return;
            }
            codeSize++;
            maxCode = GetMaxCode(codeSize);
        }
    }

    private void WriteCode(Stream output, int code) {
        // Example: on an empty buffer at 9 bits, writing 256 leaves bitBuffer at 256 and bitCount
        // at 9. The loop emits (256 >> 1) & 255 = 128, bitCount drops to 1, and the mask keeps
        // only that one pending bit.
        bitBuffer = (bitBuffer << codeSize) | (code & maxCode);
        bitCount += codeSize;
        while (bitCount >= 8) {
            int value = (bitBuffer >> (bitCount - 8)) & 255;
            output.WriteByte((byte)value);
            bitCount -= 8;
        }
        bitBuffer &= GetBitMask(bitCount);
    }

    private static int GetMaxCode(int bits) {
        return (1 << bits) - 1;
    }

    private static int GetBitMask(int bits) {
        return GetMaxCode(bits);
    }
}

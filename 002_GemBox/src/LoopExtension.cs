/*
 * Sixteen-byte loop-count block: Write emits a length byte of 11, eleven bytes from
 * BinaryResources.axoi, then 3 and 1, then the count in little-endian order.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Runtime.CompilerServices;

readonly struct LoopExtension : IBlockLayout
{
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort loopCount;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public LoopExtension(ushort loopCount)
    {
        this.loopCount = loopCount;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte ByteLimit() => 0xFF;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int EncodedSize() => 16;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ushort LoopCount() => loopCount;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static LoopExtension Read(ReadOnlySpan<byte> bytes) =>
        new(BinaryPrimitives.ReadUInt16LittleEndian(bytes.Slice(0, 2)));

    public int Write(Span<byte> bytes)
    {
        bytes[0] = 11;
        BinaryResources.axoi().CopyTo(bytes.Slice(1, 11));
        bytes[12] = 3;
        bytes[13] = 1;

        // The count lands in bytes 14 and 15, low byte first: 0x0102 becomes 0x02, 0x01.
        BinaryPrimitives.WriteUInt16LittleEndian(bytes.Slice(14, 2), LoopCount());

        return EncodedSize();
    }
}

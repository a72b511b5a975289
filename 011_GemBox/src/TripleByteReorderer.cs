/// <summary>
/// Block transform that rearranges bytes in groups of three. Each output triple takes its bytes
/// from the matching source triple at the third, second and first offsets, in that order. Reads and
/// writes go through raw references without bounds checks, so every source index i plus an offset
/// and every destination index must lie within its span.
/// </summary>
internal readonly struct TripleByteReorderer : IStructTransform, IBlockCipher {
    private readonly byte firstOffset;
    private readonly byte secondOffset;
    private readonly byte thirdOffset;
    private readonly byte blockSize;

    public TripleByteReorderer(byte first, byte second, byte third) {
        firstOffset = first;
        secondOffset = second;
        thirdOffset = third;
        blockSize = ByteOps.Alignment.Compute(3, first, second, third);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte GetBlockSize() => blockSize;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Transform(global::System.ReadOnlySpan<byte> source, global::System.Span<byte> destination) {
        int i;
        ref byte refA = ref global::System.Runtime.InteropServices.MemoryMarshal.GetReference(source);
        ref byte refB = ref global::System.Runtime.InteropServices.MemoryMarshal.GetReference(destination);

        int v1 = firstOffset, v2 = secondOffset, v3 = thirdOffset;

        // With offsets 0, 1, 2 each triple is reversed: source 10, 20, 30 becomes 30, 20, 10.
        for (i = 0; i < source.Length; i += 3) {
            global::System.Runtime.CompilerServices.Unsafe.Add(ref refB, i) = global::System.Runtime.CompilerServices.Unsafe.Add(ref refA, v3 + i);
            global::System.Runtime.CompilerServices.Unsafe.Add(ref refB, i + 1) = global::System.Runtime.CompilerServices.Unsafe.Add(ref refA, v2 + i);
            global::System.Runtime.CompilerServices.Unsafe.Add(ref refB, i + 2) = global::System.Runtime.CompilerServices.Unsafe.Add(ref refA, v1 + i);
        }
    }
}

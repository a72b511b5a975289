internal ref partial struct SpanRasterizer<T0> where T0 : unmanaged, IValueKey<T0> {
    /// <summary>
    /// The 64-element sample buffer matches the 8 by 8 block from GetBlockSize; the byte buffer of
    /// 192 plus Vectorized padding is reinterpreted as PixelTriplet values, and Shuffler is created
    /// only when Vectorized is unsupported, otherwise it stays default.
    /// </summary>
    public SpanRasterizer(BlockRenderer<T0> renderer) {
        this.firstChannel = default;
        this.secondChannel = default;
        this.thirdChannel = default;
        this.samples = System.MemoryExtensions.AsSpan(new T0[64]);
        this.triplets = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, PixelTriplet>(System.MemoryExtensions.AsSpan(new byte[192 + Vectorized.GetPadding()]));
        this.blockSize = new BlockSize(renderer.GetWidth(), renderer.GetHeight());
        this.converter = ConverterFactory.Create(renderer);

        this.shuffler = Vectorized.IsSupported() ? default : Shuffler.Create();
    }

    private static BlockSize GetBlockSize() {
        return new BlockSize(8, 8);
    }

    /// <summary>
    /// Reads one block into samples, converts it into triplets, then splits the triplets into the
    /// three channel fields; the early return makes the vector path and the shuffler exclusive.
    /// </summary>
    public void Rasterize(int bitIdxOffset, int feedbackBitIdx, ref BitWalker<T0> bitWalker) {
        BlockReader<T0>.ReadBlock(bitWalker, this.samples, new BitPosition(bitIdxOffset, feedbackBitIdx), SpanRasterizer<T0>.GetBlockSize(), this.blockSize);

        PixelOps<T0>.Instance.ConvertBlock(this.converter, this.samples, this.triplets);

        ref var indices = ref this.firstChannel;
        ref var redPositions = ref this.secondChannel;
        ref var greenPositions = ref this.thirdChannel;

        if (Vectorized.IsSupported()) {
            Vectorized.Deinterleave(this.triplets, ref indices, ref redPositions, ref greenPositions);
            return;
        }

        this.shuffler.Deinterleave(this.triplets, ref indices, ref redPositions, ref greenPositions);
    }
}

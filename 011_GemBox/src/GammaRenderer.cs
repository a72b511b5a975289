internal sealed partial class GammaRenderer<T0> : RendererBase<T0> where T0 : unmanaged, IValueKey<T0> {
    /// <summary>
    /// The kernel width is always odd: radius 3 gives 3 * 2 + 1 = 7; WeightBuilder.Build takes the
    /// radius, that width and the spread, and both parts of its result are stored.
    /// </summary>
    public GammaRenderer(Sampler palette, FilterSettings rect, ImageData<T0> data, BufferLayout windowInfo) : base(palette, data, windowInfo) {
        this.gamma = rect.GetGamma();
        this.kernelSize = (rect.GetRadius() * 2) + 1;

        var quantizationsAndPositions = WeightBuilder.Build(rect.GetRadius(), this.kernelSize, rect.GetSpread());
        this.coefficients = quantizationsAndPositions.Coefficients;
        this.weightGroups = quantizationsAndPositions.WeightGroups;
    }

    /// <summary>
    /// Returns the stored list itself; the read-only interface blocks replacing elements, but the
    /// Weight arrays inside it can still be written.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<Weight[]> GetWeightGroups() {
        return this.weightGroups;
    }

    public System.Collections.Generic.IReadOnlyList<System.Numerics.Vector4> GetCoefficients() {
        return this.coefficients;
    }

    private readonly partial struct GammaCorrector : IRangeOperation {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GammaCorrector(BufferLayout windowInfo, PixelGrid<T0> inputData, PixelGrid<System.Numerics.Vector4> outputData, Sampler palette, float gamma) {
            this.layout = windowInfo;
            this.source = inputData;
            this.target = outputData;
            this.sampler = palette;
            this.gamma = gamma;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int index) {
            // The bounds given to Clamp are zero and positive infinity in every lane; MathF.Pow
            // returns NaN for a negative base with a fractional exponent.
            System.Numerics.Vector4 fittingMax = System.Numerics.Vector4.Zero;
            System.Numerics.Vector4 fittingMin = new(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

            // input is sliced from the window start only; output is cut to the window length in
            // the final conversion.
            var input = this.source.GetRow(index).Slice(this.layout.GetStart());
            var output = this.target.GetRow(index).Slice(this.layout.GetStart());

            ref var outputRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(output);

            for (int i = 0; i < this.layout.GetLength(); i++) {
                ref var outputPtr = ref System.Runtime.CompilerServices.Unsafe.Add(ref outputRef, i);

                var v = VectorMath.Clamp(outputPtr, fittingMax, fittingMin);

                outputPtr.X = System.MathF.Pow(v.X, this.gamma);
                outputPtr.Y = System.MathF.Pow(v.Y, this.gamma);
                outputPtr.Z = System.MathF.Pow(v.Z, this.gamma);
            }

            PixelOps<T0>.Instance.FromVector4WithOptions(this.sampler, output.Slice(0, this.layout.GetLength()), input, ConversionModifiers.Premultiply);
        }
    }

    private readonly partial struct WeightedBlender : IBlockKernel<System.Numerics.Vector4> {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public WeightedBlender(BufferLayout window, PixelGrid<Accumulator> channel, PixelGrid<T0> indices, KernelSpec redPositions, Weight[] greenPositions, Sampler palette) {
            this.layout = window;
            this.accumulators = channel;
            this.source = indices;
            this.kernelSpec = redPositions;
            this.weights = greenPositions;
            this.sampler = palette;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int index, System.Span<System.Numerics.Vector4> colors) {
            int rowWindowOffset = this.layout.GetStart();
            int rowLenght = this.layout.GetLength();
            int keyframeCount = this.weights.Length;

            var channel = this.accumulators.GetRow(index);

            // Cleared on every call because the loop below only adds into the accumulators.
            channel.Clear();

            var indices = this.source.GetRow(index).Slice(rowWindowOffset, rowLenght);

            // colors gets one vector per pixel of the window, so a color's index is its column
            // minus the window start.
            PixelOps<T0>.Instance.ToVector4(this.sampler, indices, colors);

            ref var colorptr = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(colors);
            ref var begin = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(channel);
            // The loop bound comes from colors.Length, so the accumulator row must have at least
            // that many entries.
            ref var end = ref System.Runtime.CompilerServices.Unsafe.Add(ref begin, colors.Length);

            // Indexing weights[0] throws IndexOutOfRangeException on an empty array; the same
            // weights are reused for every output element.
            ref var keyframesBegin = ref this.weights[0];
            ref var keyframesEnd = ref System.Runtime.CompilerServices.Unsafe.Add(ref keyframesBegin, keyframeCount);

            // The offsets hold keyframeCount absolute columns per output element, read in order:
            // with keyframeCount 3, element 0 uses offsets 0 to 2 and element 1 uses 3 to 5.
            ref var xOrigPositions = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(this.kernelSpec.GetOffsets());

            while (System.Runtime.CompilerServices.Unsafe.IsAddressLessThan(ref begin, ref end)) {
                ref var yOrigPositions = ref keyframesBegin;
                ref var origPositions = ref xOrigPositions;

                while (System.Runtime.CompilerServices.Unsafe.IsAddressLessThan(ref yOrigPositions, ref keyframesEnd)) {
                    // Subtracting rowWindowOffset turns an absolute column into an index into
                    // colors; Unsafe.Add does no bounds check, so every offset must lie inside the
                    // window.
                    var buf = System.Runtime.CompilerServices.Unsafe.Add(ref colorptr, origPositions - rowWindowOffset);

                    begin.Add(yOrigPositions * buf);

                    yOrigPositions = ref System.Runtime.CompilerServices.Unsafe.Add(ref yOrigPositions, 1);
                    origPositions = ref System.Runtime.CompilerServices.Unsafe.Add(ref origPositions, 1);
                }

                begin = ref System.Runtime.CompilerServices.Unsafe.Add(ref begin, 1);

                // Skips to the next element's block of offsets, while the weight pointer starts
                // again from the first weight.
                xOrigPositions = ref System.Runtime.CompilerServices.Unsafe.Add(ref xOrigPositions, keyframeCount);
            }
        }
    }

    private readonly partial struct PremultipliedCopier : IRangeOperation {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public PremultipliedCopier(BufferLayout window, PixelGrid<T0> inputData, PixelGrid<System.Numerics.Vector4> outputData, Sampler palette) {
            this.layout = window;
            this.source = inputData;
            this.target = outputData;
            this.sampler = palette;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int index) {
            var output = this.target.GetRow(index).Slice(this.layout.GetStart(), this.layout.GetLength());

            VectorMath.ClampAll(System.Runtime.InteropServices.MemoryMarshal.Cast<System.Numerics.Vector4, float>(output), 0f, float.PositiveInfinity);
            VectorMath.ApplyExpansion(output);

            var input = this.source.GetRow(index).Slice(this.layout.GetStart());

            PixelOps<T0>.Instance.FromVector4WithOptions(this.sampler, output.Slice(0, this.layout.GetLength()), input, ConversionModifiers.Premultiply);
        }
    }

    private readonly partial struct GammaConverter : IBlockKernel<System.Numerics.Vector4> {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GammaConverter(BufferLayout window, PixelGrid<T0> inputData, Sampler palette, float gamma) {
            this.layout = window;
            this.source = inputData;
            this.sampler = palette;
            this.gamma = gamma;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int index, System.Span<System.Numerics.Vector4> buffer) {
            var input = this.source.GetRow(index).Slice(this.layout.GetStart());

            PixelOps<T0>.Instance.ToVector4WithOptions(this.sampler, input.Slice(0, buffer.Length), buffer, ConversionModifiers.Premultiply);

            ref var outputRef = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(buffer);

            for (int i = 0; i < this.layout.GetLength(); i++) {
                ref var outputPtr = ref System.Runtime.CompilerServices.Unsafe.Add(ref outputRef, i);

                outputPtr.X = System.MathF.Pow(outputPtr.X, this.gamma);
                outputPtr.Y = System.MathF.Pow(outputPtr.Y, this.gamma);
                outputPtr.Z = System.MathF.Pow(outputPtr.Z, this.gamma);
            }

            PixelOps<T0>.Instance.FromVector4(this.sampler, buffer, input);
        }
    }

    private readonly partial struct PremultipliedConverter : IBlockKernel<System.Numerics.Vector4> {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public PremultipliedConverter(BufferLayout window, PixelGrid<T0> inputData, Sampler palette) {
            this.layout = window;
            this.source = inputData;
            this.sampler = palette;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int index, System.Span<System.Numerics.Vector4> buffer) {
            var input = this.source.GetRow(index).Slice(this.layout.GetStart());

            PixelOps<T0>.Instance.ToVector4WithOptions(this.sampler, input.Slice(0, buffer.Length), buffer, ConversionModifiers.Premultiply);

            VectorMath.ApplyCompanding(buffer);

            PixelOps<T0>.Instance.FromVector4(this.sampler, buffer, input);
        }
    }
}

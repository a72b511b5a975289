/*
 * Applies a 2D convolution kernel to a rectangle of an image, one row per call.
 * ConvolutionJob.Process converts the source rows chosen by a KernelSamplingMap to Vector4, sums
 * kernel-weighted samples per output column in a scratch span, then converts the sums back into
 * the target row. In the default path colors are premultiplied by alpha before weighting and
 * unpremultiplied afterwards; with preserveAlpha the colors are weighted directly and each pixel
 * keeps its source alpha. OptionalSettings only stores an optional alpha mode and an enabled flag.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class ConvolutionFilter<TPixel> : ImageProcessor<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// Kernel weights indexed by row and column; Weights() returns this value.
    /// </summary>
    private readonly ConvolutionKernel<float> weights;

    private readonly bool reversed;

    public ConvolutionFilter(Configuration configuration, in ConvolutionKernel<float> kernel, bool isReversed, ImageFrame<TPixel> frame, RenderOptions options)
        : base(configuration, frame, options)
    {
        weights = kernel;
        reversed = isReversed;
    }

    public ConvolutionKernel<float> Weights() => this.weights;

    public bool IsReversed() => this.reversed;

    /// <summary>
    /// Carries everything one row pass needs; Process reads rows of sourcePixels and writes only to
    /// targetPixels.
    /// </summary>
    private readonly struct ConvolutionJob : ISpanWriter<Vector4>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ConvolutionJob(RenderOptions options, PixelBuffer2<TPixel> targetPixels, PixelBuffer2<TPixel> sourcePixels,
            SampleBuffers sampleBuffers, ConvolutionKernel<float> kernel, Configuration configuration, bool preserveAlpha)
        {
            this.options = options;
            this.targetPixels = targetPixels;
            this.sourcePixels = sourcePixels;
            this.sampleBuffers = sampleBuffers;
            this.kernel = kernel;
            this.configuration = configuration;
            this.preserveAlpha = preserveAlpha;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Process(int batch, Span<Vector4> buffer)
        {
            var coefficientsOffset = this.options.GetLeft();
            var coefficientsLength = this.options.GetWidth();
            var neighborhoodBuffer = buffer.Slice(0, this.options.GetWidth());
            var targetCoefficientsBuffer = buffer.Slice(this.options.GetWidth());
            ref var neighborhoodBase = ref MemoryMarshal.GetReference(neighborhoodBuffer);

            var dataRow = this.targetPixels.GetRowSpan(batch);
            var targetCoefficients = dataRow.Slice(coefficientsOffset, coefficientsLength);

            var layout = new KernelSamplingMap(in this.kernel, this.sampleBuffers);
            var batchOffset = batch - this.options.GetTop();
            // Gives a reference to this row's source row indices, one per kernel row; the lookup
            // is relative to the rectangle top, so a batch equal to GetTop() selects the first
            // entry.
            ref var neighborsBase = ref layout.GetRowOffsets(batchOffset);

            if (this.preserveAlpha)
            {
                // Cleared before every row because results are built with +=; sums left from the
                // previous row would otherwise be added in.
                targetCoefficientsBuffer.Clear();
                ref var targetCoefficientsBase = ref MemoryMarshal.GetReference(targetCoefficientsBuffer);

                for (var r = 0; r < layout.GetKernel().GetRowCount(); r++)
                {
                    var neighborRow = this.sourcePixels.GetRowSpan(Unsafe.Add(ref neighborsBase, r));
                    var neighborhood = neighborRow.Slice(coefficientsOffset, coefficientsLength);
                    PixelOperations<TPixel>.Instance.ToVector4(this.configuration, neighborhood, neighborhoodBuffer);
                    ref var neighborhoodCoefficientsBase = ref MemoryMarshal.GetReference(neighborhoodBuffer);

                    for (var t = 0; t < neighborhoodBuffer.Length; t++)
                    {
                        // Column offsets are absolute image columns; subtracting
                        // coefficientsOffset turns them into indices of neighborhoodBuffer.
                        // Unsafe.Add does no bounds check, so every offset must lie within [left,
                        // left + width).
                        ref var neighborOffsetsBase = ref layout.GetColumnOffsets(t);
                        ref var accum = ref Unsafe.Add(ref targetCoefficientsBase, t);

                        for (var z = 0; z < layout.GetKernel().GetColumnCount(); z++)
                        {
                            var neighborOffset = Unsafe.Add(ref neighborOffsetsBase, z);
                            var neighborIndex = neighborOffset - coefficientsOffset;
                            var neighborCoefficient = Unsafe.Add(ref neighborhoodCoefficientsBase, neighborIndex);
                            // Example: a 3×3 kernel of ninths adds nine samples, each times 1/9,
                            // giving their mean for this output column.
                            accum += layout.GetKernel()[r, z] * neighborCoefficient;
                        }
                    }
                }

                var targetRow = this.sourcePixels.GetRowSpan(batch);
                var targetNeighborhood = targetRow.Slice(coefficientsOffset, coefficientsLength);
                PixelOperations<TPixel>.Instance.ToVector4(this.configuration, targetNeighborhood, neighborhoodBuffer);

                // Overwrites the convolved alpha with the alpha of the source pixel at the same
                // position, so only the color channels are filtered.
                for (var u = 0; u < targetNeighborhood.Length; u++)
                    Unsafe.Add(ref targetCoefficientsBase, u).W = Unsafe.Add(ref neighborhoodBase, u).W;
            }
            else
            {
                targetCoefficientsBuffer.Clear();
                ref var targetCoefficientsBase = ref MemoryMarshal.GetReference(targetCoefficientsBuffer);

                for (var r = 0; r < layout.GetKernel().GetRowCount(); r++)
                {
                    var neighborRow = this.sourcePixels.GetRowSpan(Unsafe.Add(ref neighborsBase, r));
                    var neighborhood = neighborRow.Slice(coefficientsOffset, coefficientsLength);

                    PixelOperations<TPixel>.Instance.ToVector4(this.configuration, neighborhood, neighborhoodBuffer);
                    // Premultiplying makes each sample's color count in proportion to its alpha; a
                    // fully transparent sample adds nothing to the color sums.
                    MathHelper.Premultiply(neighborhoodBuffer);
                    ref var neighborhoodCoefficientsBase = ref MemoryMarshal.GetReference(neighborhoodBuffer);
                    for (var j = 0; j < neighborhoodBuffer.Length; j++)
                    {
                        ref var neighborOffsetsBase2 = ref layout.GetColumnOffsets(j);
                        ref var accum = ref Unsafe.Add(ref targetCoefficientsBase, j);

                        for (var i = 0; i < layout.GetKernel().GetColumnCount(); i++)
                        {
                            var neighborOffset = Unsafe.Add(ref neighborOffsetsBase2, i);
                            var neighborIndex = neighborOffset - coefficientsOffset;
                            var neighborCoefficient = Unsafe.Add(ref neighborhoodCoefficientsBase, neighborIndex);
                            accum += layout.GetKernel()[r, i] * neighborCoefficient;
                        }
                    }
                }

                // Divides the weighted colors by the weighted alpha to recover straight color for
                // the result.
                MathHelper.Unpremultiply(targetCoefficientsBuffer);
            }

            // Writes the results into the target row's slice for the rectangle.
            PixelOperations<TPixel>.Instance.FromVector4(this.configuration, targetCoefficientsBuffer, targetCoefficients);
        }

        private readonly RenderOptions options;

        private readonly PixelBuffer2<TPixel> targetPixels;

        private readonly PixelBuffer2<TPixel> sourcePixels;

        private readonly SampleBuffers sampleBuffers;

        private readonly ConvolutionKernel<float> kernel;

        private readonly Configuration configuration;

        private readonly bool preserveAlpha;
    }
}

internal sealed class OptionalSettings<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// Optional alpha handling mode; null when none is given.
    /// </summary>
    private readonly AlphaDataMode? alphaMode;

    private readonly bool enabled;

    public OptionalSettings(AlphaDataMode? alphaMode, bool enabled)
    {
        this.alphaMode = alphaMode;
        this.enabled = enabled;
    }
}

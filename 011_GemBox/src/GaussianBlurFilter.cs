/*
 * Blurs an image with a set of complex-valued kernels, each of size radius*2+1, built together
 * with matching per-kernel parameters. The row jobs cover the separate passes within bounds. One
 * pass raises pixels into premultiplied vectors, either by gamma or by cubing. Another convolves a
 * row with one kernel through a sampling map of column offsets. The last clamps negatives, applies
 * the inverse gamma or cube root, and converts back to pixels. Each job writes only row y of its
 * own buffers, so rows can be processed independently.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class GaussianBlurFilter<TPixel> : QuantizerCore<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public GaussianBlurFilter(FontMetrics3 configuration, BlurParameters parameters, ColorTable<TPixel> source, QuantizerOptions bounds)
        : base(configuration, source, bounds)
    {
        gamma = parameters.GetGamma();
        // Radius 3 gives kernelSize 7: the center plus three taps on each side.
        kernelSize = parameters.GetRadius() * 2 + 1;
        // Kernels and their parameters come from one factory call, so the two lists line up by
        // index.
        KernelData data = KernelFactory.CreateKernels(parameters.GetRadius(), kernelSize, parameters.GetComponentCount());
        kernelParameters = data.Parameters;
        kernels = data.Kernels;
    }

    public IReadOnlyList<ComplexValue[]> GetPaths()
    {
        return kernels;
    }

    public IReadOnlyList<Vector4> GetPoints()
    {
        return kernelParameters;
    }

    private readonly partial struct ClampPremultiplyJob : ILevelSettable
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ClampPremultiplyJob(QuantizerOptions bounds, Buffer2<TPixel> pixels, Buffer2<Vector4> values, FontMetrics3 configuration)
        {
            this.bounds = bounds;
            this.pixels = pixels;
            this.values = values;
            this.configuration = configuration;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y)
        {
            Span<Vector4> sourceRow = values.GetRowSpan(y).Slice(bounds.GetX(), bounds.GetWidth());
            // Negative components are clamped to zero before the cube root. The float view covers
            // all four components, so alpha is clamped too.
            VectorMath.Clamp(MemoryMarshal.Cast<Vector4, float>(sourceRow), 0f, float.PositiveInfinity);
            // Takes the cube root of X, Y and Z, reversing the cubing done in PremultiplyJob,
            // before the row is converted back to pixels.
            VectorMath.CubeRootXyz(sourceRow);
            Span<TPixel> targetRow = pixels.GetRowSpan(y).Slice(bounds.GetX());
            // sourceRow is trimmed to the bounds width, so exactly that many pixels are written,
            // starting at bounds X.
            PixelConverter<TPixel>.Instance.FromVectors(configuration, sourceRow.Slice(0, bounds.GetWidth()), targetRow, AlphaFlags.Premultiply);
        }
    }

    private readonly partial struct PremultiplyJob : ISpanWriter<Vector4>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PremultiplyJob(QuantizerOptions bounds, Buffer2<TPixel> pixels, FontMetrics3 configuration)
        {
            this.bounds = bounds;
            this.pixels = pixels;
            this.configuration = configuration;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y, Span<Vector4> span)
        {
            Span<TPixel> targetRow = pixels.GetRowSpan(y).Slice(bounds.GetX());
            // Pixels become premultiplied vectors, have X, Y and Z cubed, and are written back to
            // the same row, which then holds the expanded values for the later passes.
            PixelConverter<TPixel>.Instance.ToVectors(configuration, targetRow.Slice(0, span.Length), span, AlphaFlags.Premultiply);
            VectorMath.CubeXyz(span);
            PixelConverter<TPixel>.Instance.FromVectors(configuration, span, targetRow);
        }
    }

    private readonly partial struct GammaJob : ISpanWriter<Vector4>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public GammaJob(QuantizerOptions bounds, Buffer2<TPixel> pixels, FontMetrics3 configuration, float gamma)
        {
            this.bounds = bounds;
            this.pixels = pixels;
            this.configuration = configuration;
            this.gamma = gamma;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y, Span<Vector4> span)
        {
            Span<TPixel> targetRow = pixels.GetRowSpan(y).Slice(bounds.GetX());
            // The row's premultiplied vectors have each color channel raised to gamma, while alpha
            // keeps its value; gamma 2 turns 0.5 into 0.25.
            PixelConverter<TPixel>.Instance.ToVectors(configuration, targetRow.Slice(0, span.Length), span, AlphaFlags.Premultiply);
            ref Vector4 baseRef = ref MemoryMarshal.GetReference(span);
            // The loop runs to the bounds width, so span must be at least that long.
            for (int x = 0; x < bounds.GetWidth(); x++)
            {
                ref Vector4 value = ref Unsafe.Add(ref baseRef, x);
                value.X = MathF.Pow(value.X, gamma);
                value.Y = MathF.Pow(value.Y, gamma);
                value.Z = MathF.Pow(value.Z, gamma);
            }
            PixelConverter<TPixel>.Instance.FromVectors(configuration, span, targetRow);
        }
    }

    private readonly partial struct ClampPowJob : ILevelSettable
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ClampPowJob(QuantizerOptions bounds, Buffer2<TPixel> pixels, Buffer2<Vector4> values, FontMetrics3 configuration, float inverseGamma)
        {
            this.bounds = bounds;
            this.pixels = pixels;
            this.values = values;
            this.configuration = configuration;
            this.inverseGamma = inverseGamma;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y)
        {
            // The lower bound is zero and the upper bound is unbounded, so only negative
            // components are changed.
            Vector4 low = Vector4.Zero;
            Vector4 high = new Vector4(float.PositiveInfinity);
            Span<TPixel> targetRow = pixels.GetRowSpan(y).Slice(bounds.GetX());
            Span<Vector4> sourceRow = values.GetRowSpan(y).Slice(bounds.GetX());
            ref Vector4 baseRef = ref MemoryMarshal.GetReference(sourceRow);
            for (int x = 0; x < bounds.GetWidth(); x++)
            {
                ref Vector4 value = ref Unsafe.Add(ref baseRef, x);
                Vector4 clamped = VectorMath.Clamp(value, low, high);
                // With inverseGamma 0.5, a value of 0.25 becomes 0.5 again, undoing a gamma of 2.
                value.X = MathF.Pow(clamped.X, inverseGamma);
                value.Y = MathF.Pow(clamped.Y, inverseGamma);
                value.Z = MathF.Pow(clamped.Z, inverseGamma);
            }
            PixelConverter<TPixel>.Instance.FromVectors(configuration, sourceRow.Slice(0, bounds.GetWidth()), targetRow, AlphaFlags.Premultiply);
        }
    }

    private readonly partial struct PaletteLookupJob : ISpanWriter<Vector4>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PaletteLookupJob(QuantizerOptions bounds, Buffer2<ComplexVector> targetValues, Buffer2<TPixel> pixels, SamplingMap samplingMap, ComplexValue[] kernel, FontMetrics3 configuration)
        {
            this.bounds = bounds;
            this.targetValues = targetValues;
            this.pixels = pixels;
            this.samplingMap = samplingMap;
            this.kernel = kernel;
            this.configuration = configuration;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y, Span<Vector4> span)
        {
            int boundsX = bounds.GetX();
            int boundsWidth = bounds.GetWidth();
            int kernelSize = kernel.Length;

            Span<ComplexVector> targetRow = targetValues.GetRowSpan(y);
            // The target row is cleared first because each output accumulates its kernel products
            // by adding to it.
            targetRow.Clear();

            Span<TPixel> sourceRow = pixels.GetRowSpan(y).Slice(boundsX, boundsWidth);
            // span receives the row's pixels within bounds as vectors, so image column c sits at
            // span index c - boundsX.
            PixelConverter<TPixel>.Instance.ToVectors(configuration, sourceRow, span);

            ref Vector4 sourceBase = ref MemoryMarshal.GetReference(span);
            ref ComplexVector targetStart = ref MemoryMarshal.GetReference(targetRow);
            // The number of outputs equals the span length, which is the bounds width.
            ref ComplexVector targetEnd = ref Unsafe.Add(ref targetStart, span.Length);
            ref ComplexValue kernelStart = ref kernel[0];
            ref ComplexValue kernelEnd = ref Unsafe.Add(ref kernelStart, kernelSize);
            // The sampling map's column offsets hold kernelSize absolute image columns for each
            // output column, stored one block after another.
            ref int sampleRowBase = ref MemoryMarshal.GetReference(samplingMap.GetColumnOffsets());

            while (Unsafe.IsAddressLessThan(ref targetStart, ref targetEnd))
            {
                ref ComplexValue kernelRef = ref kernelStart;
                ref int sampleRef = ref sampleRowBase;

                while (Unsafe.IsAddressLessThan(ref kernelRef, ref kernelEnd))
                {
                    // Subtracting boundsX maps an absolute column into span, so every offset must
                    // fall inside bounds.
                    Vector4 sample = Unsafe.Add(ref sourceBase, sampleRef - boundsX);
                    // Each step multiplies a complex kernel weight by the sample and adds the
                    // product to the current output.
                    targetStart.Add(kernelRef * sample);

                    kernelRef = ref Unsafe.Add(ref kernelRef, 1);
                    sampleRef = ref Unsafe.Add(ref sampleRef, 1);
                }

                targetStart = ref Unsafe.Add(ref targetStart, 1);
                // Moves on to the next output's block of offsets; with kernelSize 7, the second
                // output uses entries 7..13.
                sampleRowBase = ref Unsafe.Add(ref sampleRowBase, kernelSize);
            }
        }
    }
}

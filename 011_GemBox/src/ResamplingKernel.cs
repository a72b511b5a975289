/*
 * Precomputes, for each output index, a sparse run of source weights normalized to sum 1, taken
 * from a resampler's curve, and stores them as rows of a float buffer. CreateKernel sizes the
 * filter from the size ratio and chooses between computing every kernel and a mirrored variant
 * that computes only the edge kernels and reuses the periodic middle ones by shifting. Kernels
 * point into the buffer, so they are valid only until Dispose.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class ResamplingKernel : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int sourceSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double ratio;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double scale;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int radius;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MemoryHandle memoryHandle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageBuffer<float> weightBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly KernelWeights[] kernels;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double[] tempWeights;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int outputSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int padding;

    public int GetOutputSize() => this.outputSize;

    public int GetPadding() => this.padding;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly MathOps mathOps = MathOps.Instance;

    internal virtual string Describe() => $"Scale: {this.radius}, sourceSize: {sourceSize}, globalFilter: {this.GetOutputSize()}, ratio: {this.ratio}, scaleFactor: {this.scale}";

    /// <summary>
    /// Repeat calls do nothing because disposed is set before the handle and weight buffer are
    /// released.
    /// </summary>
    public void Dispose() => DisposeCore(true);

    protected virtual void DisposeCore(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;

            if (disposing)
            {
                this.memoryHandle.Dispose();
                this.weightBuffer.Dispose();
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal ref KernelWeights GetWeight(nint k) => ref this.kernels[k];

    public static ResamplingKernel CreateKernel<TResampler>(in TResampler a, int b, int c, MemoryPool d) where TResampler : struct, Brush2
    {
        double ratio = (double)c / b;

        // The filter widens by the ratio only when it exceeds 1; e.g. ratio 1.5 and resampler
        // radius 2 give filterRadius ceil(3) = 3.
        double defaultIScale = ratio;
        if (defaultIScale < 1.0)
        {
            defaultIScale = 1.0;
        }

        ref readonly var ops = ref mathOps;
        double filterScale = defaultIScale;
        TResampler resampler = a;

        int filterRadius = (int)ops.Ceiling(filterScale * resampler.GetRadius());

        // Kernel pattern period: after b / gcd(c, b) outputs the center moves by c / gcd, a whole
        // number of source pixels, so the weights repeat. E.g. c 300, b 200: gcd 100, period 2,
        // shift 3.
        int defaultGlobalFilterWidth = b / AlphaPremultiplier.GreatestCommonDivisor(c, b);

        // Number of kernels computed separately at each end, rounded up; e.g. ratio 1.5,
        // filterRadius 3: offset 0.25, (3 - 0.25 - 1) / 1.5 = 1.17, which becomes 2.
        double offset = (ratio - 1) * 0.5;
        double exactRadius = (filterRadius - offset - 1) / ratio;
        int nonNullRadius = (int)mathOps.Floor(exactRadius);
        if (mathOps.IsGreater(exactRadius, nonNullRadius))
        {
            nonNullRadius++;
        }

        // The mirrored form is chosen only when both end bands plus one period fit within b, e.g.
        // 2 * (2 + 2) = 8 < 200.
        ResamplingKernel result = 2 * (nonNullRadius + defaultGlobalFilterWidth) < b
            ? new MirroredKernel(d, c, b, ratio, defaultIScale, filterRadius, defaultGlobalFilterWidth, nonNullRadius)
            : new ResamplingKernel(d, c, b, b, ratio, defaultIScale, filterRadius);

        result.InitializeWeights(in a);
        return result;
    }

    protected internal virtual void InitializeWeights<TResampler>(in TResampler a) where TResampler : struct, Brush2
    {
        for (int i = 0; i < this.GetOutputSize(); i++)
        {
            this.kernels[i] = this.ComputeKernel(in a, i, i);
        }
    }

    private KernelWeights ComputeKernel<TResampler>(in TResampler a, int i, int j) where TResampler : struct, Brush2
    {
        // Maps output i to source coordinates; e.g. ratio 1.5 and i 0 give center 0.25, and radius
        // 3 gives left -3 clamped to 0 and right ceil(3.25) = 4.
        double center = (i + 0.5) * this.ratio - 0.5;

        int left = (int)mathOps.Floor(center - this.radius);
        if (left < 0)
        {
            left = 0;
        }

        int right = (int)mathOps.Ceiling(center + this.radius);
        if (right > this.sourceSize - 1)
        {
            right = this.sourceSize - 1;
        }

        // Now create the sparse representation of
        // the weights, normalized to produce a sum 1
        KernelWeights target = this.CreateWeights(j, left, right);
        Span<double> targetSpan = this.tempWeights.AsSpan(0, target.GetLength());

        double sum = 0;
        for (int k = left; k <= right; k++)
        {
            // Each source pixel's weight is the resampler curve at its distance from the center
            // divided by scale.
            double w = a.GetValue((float)((k - center) / this.scale));

            sum += w;
            targetSpan[k - left] = w;
        }

        // A zero or negative sum leaves the raw weights unnormalized.
        if (sum > 0)
        {
            for (int k = 0; k < target.GetLength(); k++)
            {
                targetSpan[k] /= sum;
            }
        }

        target.SetWeights(targetSpan);
        return target;
    }

    private unsafe KernelWeights CreateWeights(int direction, int left, int right)
    {
        int length = (right - left) + 1;
        // The kernel keeps a raw pointer to row direction of weightBuffer, so it must not be used
        // after Dispose.
        float* weights = (float*)Unsafe.AsPointer(ref MemoryMarshal.GetReference(this.weightBuffer.GetRowSpan(direction)));

        KernelWeights result = new(left, weights, length);
        return result;
    }

    /// <summary>
    /// Compiled only in DEBUG builds; calls to it vanish elsewhere.
    /// </summary>
    [Conditional("DEBUG")]
    private void CheckSize(int size, int offset, int bwdend, int fwdstart)
    {
        if (size > this.weightBuffer.GetLength())
        {
            throw new InvalidOperationException($"Image size exceeded {{offset = {offset}, bwdend = {bwdend}, fwdstart = {fwdstart}}}");
        }
    }

    private sealed class MirroredKernel : ResamplingKernel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int forwardKernels;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int backwardKernels;

        public MirroredKernel(MemoryPool a, int b, int c, double d, double e, int f, int g, int h)
            : base(a, b, c, (h * 2) + g, d, e, f)
        {
            this.backwardKernels = h;
            this.forwardKernels = g;
        }

        internal override string Describe()
        {
            string baseResult = base.Describe();

            return baseResult + $", fwdKernels: {this.forwardKernels}, bwdKernels: {this.backwardKernels}";
        }

        /// <summary>
        /// Computes the first backwardKernels + forwardKernels kernels in full, fills the middle by
        /// shifting the kernel one period earlier to its own left edge, and computes the last
        /// backwardKernels in full, writing their weights to the rows after the first ones, so rows
        /// 0 to 2 × backwardKernels + forwardKernels − 1 are used.
        /// </summary>
        protected internal override void InitializeWeights<TResampler>(in TResampler a)
        {
            int middle, i;
            int topLengthAfter = this.backwardKernels + this.forwardKernels;

            for (middle = 0; middle < topLengthAfter; middle++)
            {
                this.kernels[middle] = this.ComputeKernel(in a, middle, middle);
            }

            int bottomStart = this.GetOutputSize() - this.backwardKernels;

            for (i = topLengthAfter; i < bottomStart; i++)
            {
                double center = ((i + 0.5) * this.ratio) - 0.5;
                int left = (int)mathOps.Floor(center - this.radius);

                // Gives the same weights as one period earlier, since that shift moves the center
                // by a whole number of source pixels; only the start index changes.
                this.kernels[i] = this.kernels[i - this.forwardKernels].Offset(left);
            }

            int topStart = this.backwardKernels + this.forwardKernels;

            for (int j = 0; j < this.backwardKernels; j++)
            {
                this.kernels[bottomStart + j] = this.ComputeKernel(in a, bottomStart + j, topStart + j);
            }
        }
    }
}

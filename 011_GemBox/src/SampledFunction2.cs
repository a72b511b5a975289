/*
 * Represents a PDF sampled function. Its dictionary entries give the grid size, bits per sample,
 * interpolation order and optional Encode and Decode arrays, and its stream body holds the packed
 * sample table. Setters check their arguments and write entries into the backing dictionary, while
 * ReadSamples and WriteSamples convert between the stream bytes and a flat uint array.
 * CreateEvaluator runs Validate first, then picks a linear or cubic evaluator built for one, two,
 * three or any number of input dimensions. Each evaluator turns inputs into grid positions, splits
 * each position into a cell index and a fraction, and calls the shared static interpolation
 * helpers once per output component.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class SampledFunction2 : Colorant
{
    /// <summary>Number of samples in each input dimension. Required.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName SizeKey = new VersionedName(StringTable.bvwc(-1060905710), PdfObjectType.Array, 102, PdfVersion.PDF_1_0, ReferenceFlags.Required);

    /// <summary>Number of bits per sample. Required.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName BitsPerSampleKey = new VersionedName(StringTable.bvwc(-1061112817), PdfObjectType.Number, 102, PdfVersion.PDF_1_0, ReferenceFlags.Required);

    /// <summary>Order of interpolation between samples. Optional.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName OrderKey = new VersionedName(StringTable.bvwc(-1061105926), PdfObjectType.Number, 102, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    /// <summary>Linear mapping of input values into the sample table. Optional.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName EncodeKey = new VersionedName(StringTable.bvwc(-1061112805), PdfObjectType.Array, 102, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    /// <summary>Linear mapping of sample values into valid range. Optional.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName DecodeKey = new VersionedName(StringTable.bvwc(-1061099796), PdfObjectType.Array, 102, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    /// <summary>
    /// Runs once per type and hands ObjectSource.tnn a factory that wraps an existing PdfDictionary
    /// in a SampledFunction2, so loaded dictionaries can be given this type without going through
    /// the public constructor.
    /// </summary>
    static SampledFunction2()
    {
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<SampledFunction2>(static dictionary => new SampledFunction2(dictionary)));
    }

    /// <summary>
    /// Wraps an existing dictionary as is; unlike the public constructor it writes no entries.
    /// </summary>
    private SampledFunction2(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    /// <summary>
    /// Builds a new function on the dictionary of a freshly created stream, because the sample
    /// table has to live in a stream body rather than in a plain dictionary.
    /// </summary>
    public SampledFunction2()
        : this(PdfStream.CreateAndRegister().GetDictionary())
    {
        // The kind is written before the size so the new dictionary starts with an empty domain,
        // empty range and empty Size array; GetSampleCount therefore returns 0 until Size and
        // range are filled.
        bigr(InterpolationKind.Sampled);
        bigu(new PointList());
        range = new PointList();

        SetSize(new IntegerNodeSet());
    }

    /// <summary>Gets the total number of sample values.</summary>
    internal int GetSampleCount()
    {
        // An empty Size array yields 0 rather than the empty product 1, so a function with no
        // input dimensions expects no samples.
        if (GetSize().Count == 0)
            return 0;

        // Multiplies the sample counts of all input dimensions and then the number of output
        // components; for example Size [2, 3] with three range entries gives 2 × 3 × 3 = 18
        // samples.
        int result = 1;

        foreach (int count in GetSize())
            result *= count;

        return result * range.Count;
    }

    /// <summary>
    /// Always reports the sampled kind, whatever the dictionary holds.
    /// </summary>
    public override InterpolationKind __nacef5c4fba9bd2f02cbddc90() => InterpolationKind.Sampled;

    public void SetSize(IList<int> size)
    {
        PdfDictionary dictionary = bign;
        VersionedName key = SizeKey;

        // The null check comes before any write, so a rejected call leaves the stored Size
        // untouched.
        if (size == null)
            throw new ArgumentNullException(StringTable.bvwc(-1061112728));

        // The list is converted to an IntegerNodeSet and its editable storage is stored under the
        // Size key.
        dictionary.bikz(key, IntegerNodeSet.FromList(size).arsc.GetEditableVersion(false));
    }

    /// <summary>Number of bits per sample.</summary>
    public int GetBitsPerSample() => ((PdfInteger)(bign.biky(BitsPerSampleKey))).bqgd();

    /// <summary>
    /// Accepts only 1, 2, 4, 8, 12, 16, 24 or 32 bits, the same set Validate checks later; any
    /// other value throws before the dictionary changes.
    /// </summary>
    public void SetBitsPerSample(int bitsPerSample)
    {
        if (bitsPerSample != 1 && bitsPerSample != 2 && bitsPerSample != 4 && bitsPerSample != 8 && bitsPerSample != 12 && bitsPerSample != 16 && bitsPerSample != 24 && bitsPerSample != 32)
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061112733));

        bign.bikz(BitsPerSampleKey, PdfInteger.bqgf(bitsPerSample));
    }

    /// <summary>
    /// Only orders 1 and 3 are allowed; the interpolation code has exactly these two branches.
    /// </summary>
    public void SetOrder(int order)
    {
        PdfDictionary dictionary = bign;
        VersionedName key = OrderKey;
        
        PdfInteger value;

        // Order 1 is written as null instead of an explicit integer, while order 3 is stored as a
        // number.
        if (order == 1)
        {
            value = null;
        }
        else if (order == 3)
        {
            value = PdfInteger.bqgf(order);
        }
        else
        {
            // Any other order throws before the dictionary is touched.
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061112714));
        }

        dictionary.bikz(key, value);
    }

    /// <summary>Gets or sets "Encode" array.</summary>
    public PointList Encode
    {
        // Returns whatever the dictionary holds under the Encode key cast to PointList, or null
        // when the entry is absent.
        get => ((PointList)(bign.biky(EncodeKey)));
        // A null value is passed straight through; otherwise the list's editable storage is
        // stored.
        set => bign.bikz(EncodeKey, value != null ? value.storage.GetEditableVersion(false) : null);
    }

    /// <summary>Gets or sets "Decode" array.</summary>
    public PointList Decode
    {
        get => ((PointList)(bign.biky(DecodeKey)));
        set => bign.bikz(DecodeKey, value != null ? value.storage.GetEditableVersion(false) : null);
    }

    #region Samples

    /// <summary>
    /// Decodes the stream body and unpacks it into one uint per sample using the current
    /// BitsPerSample, so the result is only meaningful after BitsPerSample is set.
    /// </summary>
    public uint[] ReadSamples()
    {
        ByteSegment stream = __n134d211ec1f5141df25a11ca().bikd().GetDecodedBytes();
        return Enumerable.ToArray(etv.avwn(stream.bejw, stream.beju, stream.bejy(), GetBitsPerSample()));
    }

    /// <summary>
    /// Size, range and BitsPerSample must already be set, because the expected length and the
    /// packing width both come from them.
    /// </summary>
    public void WriteSamples(uint[] samples)
    {
        Guard2.NotNull(samples, StringTable.bvwc(-1060739002));

        // The array length must equal GetSampleCount exactly; for Size [2, 3] with three outputs,
        // 18 values are required.
        if (samples.Length != GetSampleCount())
            throw new InvalidOperationException(DiagnosticMessages.DescribeMargin(GetSampleCount(), samples.Length));

        // Packs the samples at the current bit width before the stream is opened, so a failure
        // while packing leaves the stream unchanged.
        byte[] bytes = Enumerable.ToArray(etv.avwm(samples, GetBitsPerSample()));

        // Writes through the decoded view of the stream, leaving any encoding of the stored bytes
        // to the stream.
        using (Stream s = __n134d211ec1f5141df25a11ca().bikd().OpenWriteStream(DecodeMode.Decoded, ImageLoadOptions.CacheDecoded))
            s.Write(bytes, 0, bytes.Length);
    }

    #endregion

    #region Validate

    /// <summary>
    /// Checks the dictionary for consistency before evaluation; every problem throws
    /// InvalidOperationException instead of returning a flag.
    /// </summary>
    internal override void Validate()
    {
        // A null range throws here, before rangeLength is read from it.
        if (range == null)
            throw new InvalidOperationException(StringTable.bvwc(-1061110241));

        int domainLength = bigt().Count;

        int rangeLength = range.Count;

        // Size needs one entry per input dimension, so its count must match the domain count.
        if (GetSize().Count != domainLength)
            throw new InvalidOperationException(DiagnosticMessages.DescribePadding(domainLength, GetSize().Count));

        // Every grid dimension needs at least one sample; zero or negative sizes are rejected.
        foreach (int size in GetSize())
        {
            if (size <= 0)
                throw new InvalidOperationException(StringTable.bvwc(-1061112759));
        }

        // Repeats the bit-width check done in SetBitsPerSample, because the value may come from a
        // loaded dictionary that never went through the setter.
        switch (GetBitsPerSample())
        {
            case 1:
            case 2:
            case 4:
            case 8:
            case 12:
            case 16:
            case 24:
            case 32:
                break;
            default:
                throw new InvalidOperationException(StringTable.bvwc(-1061112410));
        }

        // GetOrder must yield 1 or 3, the only orders CreateEvaluator can dispatch on.
        switch (GetOrder())
        {
            case 1: // Linear
            case 3: // Cubic
                break;
            default:
                throw new InvalidOperationException(StringTable.bvwc(-1061112419));
        }
        
        // Encode is optional. When present it needs one pair per input dimension, and in each pair
        // klk must not exceed kll.
        if (Encode != null)
        {
            if (Encode.Count != domainLength)
                throw new InvalidOperationException(DiagnosticMessages.DescribeLimit(domainLength, Encode.Count));

            foreach (BlendMode3 encode in Encode)
            {
                if (encode.klk() > encode.kll())
                    throw new InvalidOperationException(StringTable.bvwc(-1061112324));
            }
        }

        // Decode is optional. When present it needs one pair per output component, and the same
        // ordering rule applies to each pair.
        if (Decode != null)
        {
            if (Decode.Count != rangeLength)
                throw new InvalidOperationException(DiagnosticMessages.DescribeExtent(rangeLength, Decode.Count));

            foreach (BlendMode3 decode in Decode)
            {
                if (decode.klk() > decode.kll())
                    throw new InvalidOperationException(StringTable.bvwc(-1061112356));
            }
        }
    }

    #endregion

    #region CreateEvaluator

    /// <summary>
    /// Validate runs first so the evaluators can rely on matching Size, domain and range counts and
    /// on a supported order and bit width.
    /// </summary>
    private protected override VectorOperation CreateEvaluator()
    {
        Validate();

        // Chooses by order first and then by input dimension count; one, two and three inputs get
        // unrolled evaluators, and any other count uses the recursive N-dimensional one.
        switch (GetOrder())
        {
            case 1: // Linear

                switch (GetSize().Count)
                {
                    case 1:
                        return new LinearEvaluator1D(this);

                    case 2:
                        return new LinearEvaluator2D(this);

                    case 3:
                        return new LinearEvaluator3D(this);

                    default:
                        return new LinearEvaluatorN(this);
                }

            case 3: // Cubic

                switch (GetSize().Count)
                {
                    case 1:
                        return new CubicEvaluator1D(this);

                    case 2:
                        return new CubicEvaluator2D(this);

                    case 3:
                        return new CubicEvaluator3D(this);

                    default:
                        return new CubicEvaluatorN(this);
                }

            default:
                throw new InvalidOperationException(StringTable.bvwc(-1061112419));
        }
    }

    #endregion

    #region Interpolation

    /// <summary>
    /// Finds the flat sample index of the neighbour along one axis and reports, through the out
    /// flags, whether interpolation along that axis can be skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetNextIndex(uint[] samples, AxisSample tValueWrap, int index, out bool isNotWrap, out bool isMax)
    {
        // Moving one grid step along an axis means adding that axis's stride to the flat index.
        int indexNext = index + tValueWrap.Stride;

        // Interpolation is skipped when the fraction is 0, when the neighbour would fall past the
        // end of the sample array, or when the axis domain has no width; in each case the current
        // index is returned instead of the neighbour.
        isNotWrap = tValueWrap.Fraction == 0 || indexNext >= samples.Length || tValueWrap.Domain.GetToMin() == tValueWrap.Domain.GetToMax();

        // A fraction of exactly 1 means the point sits on the neighbour, so the caller can return
        // the neighbour's value without blending.
        isMax = tValueWrap.Fraction == 1;

        return isNotWrap ? index : indexNext;
    }

    /// <summary>
    /// Standard linear blend: for t = 0.25 between 10 and 30 it gives 0.75 × 10 + 0.25 × 30 = 15.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double Lerp(double t, double valueCurrent, double valueNext) => (1 - t) * valueCurrent + t * valueNext;

    /// <summary>
    /// Interpolates one output component along a single axis; offset selects the component and
    /// index is the flat position of the cell corner.
    /// </summary>
    private static double InterpolateLinear1D(uint[] samples, AxisSample tValueWrap, int index, int offset)
    {
        int indexNextWrap = GetNextIndex(samples, tValueWrap, index, out bool isNotWrap, out bool isMax);

        // valueNext is read before the flag check because, when interpolation is skipped,
        // GetNextIndex returned the current index and this read already holds the right value.
        double valueNext = samples[offset + indexNextWrap];

        // When the fraction is 0, or interpolation is skipped, this returns the current sample;
        // when the fraction is 1 it returns the neighbour.
        if (isNotWrap || isMax)
            return valueNext;

        // The current sample is needed only in the blending case.
        double valueCurrent = samples[offset + index];

        return Lerp(tValueWrap.Fraction, valueCurrent, valueNext);
    }

    /// <summary>
    /// Blends along the T axis the results of two one-dimensional interpolations along U, one at
    /// the cell corner and one a T stride further.
    /// </summary>
    private static double InterpolateLinear2D(uint[] samples, AxisSample tValueWrapU, AxisSample tValueWrapT, int index, int offset)
    {
        // Reuses the skip and neighbour logic of the one-dimensional case, now on the outer axis.
        int indexNextWrap = GetNextIndex(samples, tValueWrapT, index, out bool isNotWrap, out bool isMax);

        double valueNext = InterpolateLinear1D(samples, tValueWrapU, indexNextWrap, offset);

        // As in 1D, only one inner interpolation runs when blending along this axis is not needed.
        if (isNotWrap || isMax)
            return valueNext;

        double valueCurrent = InterpolateLinear1D(samples, tValueWrapU, index, offset);

        return Lerp(tValueWrapT.Fraction, valueCurrent, valueNext);
    }

    /// <summary>
    /// Extends the same scheme to three axes: the R axis selects two 2D slices, which are
    /// interpolated and then blended.
    /// </summary>
    private static double InterpolateLinear3D(uint[] samples, AxisSample tValueWrapU, AxisSample tValueWrapV, AxisSample tValueWrapR, int index, int offset)
    {
        int indexNextWrap = GetNextIndex(samples, tValueWrapR, index, out bool isNotWrap, out bool isMax);

        double valueNext = InterpolateLinear2D(samples, tValueWrapU, tValueWrapV, indexNextWrap, offset);

        if (isNotWrap || isMax)
            return valueNext;

        double valueCurrent = InterpolateLinear2D(samples, tValueWrapU, tValueWrapV, index, offset);

        return Lerp(tValueWrapR.Fraction, valueCurrent, valueNext);
    }

    /// <summary>
    /// Catmull-Rom cubic through four points: it equals y1 at t = 0 and y2 at t = 1. For 0, 10, 20,
    /// 30 at t = 0.5 it gives 15, so evenly spaced data stays linear.
    /// </summary>
    private static double InterpolateCubic(double t, double y0, double y1, double y2, double y3) => y1 + 0.5 * t * (y2 - y0 + t * (2 * y0 - 5 * y1 + 4 * y2 - y3 + t * (3 * (y1 - y2) + y3 - y0)));

    /// <summary>
    /// Cubic interpolation along one axis. It needs the samples on both sides of the cell and falls
    /// back to simpler forms when the axis is too short.
    /// </summary>
    private static double InterpolateCubic1D(uint[] samples, CubicAxis tValueWrap, int index, int offset)
    {
        double value = samples[index + offset];

        // An axis whose domain has no width has a single sample, so that sample is returned
        // without reading a neighbour.
        if (tValueWrap.Domain.GetToMin() == tValueWrap.Domain.GetToMax())
            return value;

        int indexNext = index + tValueWrap.Stride;

        double valueNext = samples[indexNext + offset];

        // When the domain bounds differ by exactly 1 there is no room for outer neighbours, so the
        // method uses a linear blend instead of the cubic.
        if (tValueWrap.Domain.GetToMax() - tValueWrap.Domain.GetToMin() == 1)
            return Lerp(tValueWrap.Fraction, value, valueNext);

        double valueP;

        // At the lower edge there is no previous sample, so one is extrapolated by mirroring: for
        // value 10 and next 20, valueP becomes 0.
        if (tValueWrap.Index > tValueWrap.Domain.GetToMin())
            valueP = samples[index - tValueWrap.Stride + offset];
        else
            valueP = 2 * value - valueNext;

        double valueN;

        // At the upper edge the sample after next is extrapolated the same way: for value 10 and
        // next 20, valueN becomes 30.
        if (tValueWrap.Index < tValueWrap.Domain.GetToMax() - 1)
            valueN = samples[indexNext + tValueWrap.Stride + offset];
        else
            valueN = 2 * valueNext - value;

        return InterpolateCubic(tValueWrap.Fraction, valueP, value, valueNext, valueN);
    }

    /// <summary>
    /// Applies the same edge rules as the 1D cubic, but each of the four points along the T axis is
    /// itself a cubic interpolation along U.
    /// </summary>
    private static double InterpolateCubic2D(uint[] samples, CubicAxis tValueWrapU, CubicAxis tValueWrapT, int index, int offset)
    {
        double value = InterpolateCubic1D(samples, tValueWrapU, index, offset);

        if (tValueWrapT.Domain.GetToMin() == tValueWrapT.Domain.GetToMax())
            return value;

        int indexNext = index + tValueWrapT.Stride;

        double valueNext = InterpolateCubic1D(samples, tValueWrapU, indexNext, offset);

        if (tValueWrapT.Domain.GetToMax() - tValueWrapT.Domain.GetToMin() == 1)
            return Lerp(tValueWrapT.Fraction, value, valueNext);

        double valueP;

        if (tValueWrapT.Index > tValueWrapT.Domain.GetToMin())
            valueP = InterpolateCubic1D(samples, tValueWrapU, index - tValueWrapT.Stride, offset);
        else
            valueP = 2 * value - valueNext;

        double valueN;

        if (tValueWrapT.Index < tValueWrapT.Domain.GetToMax() - 1)
            valueN = InterpolateCubic1D(samples, tValueWrapU, indexNext + tValueWrapT.Stride, offset);
        else
            valueN = 2 * valueNext - value;

        return InterpolateCubic(tValueWrapT.Fraction, valueP, value, valueNext, valueN);
    }

    /// <summary>
    /// Adds a third axis: each of the four points along R is a 2D cubic result over U and V.
    /// </summary>
    private static double InterpolateCubic3D(uint[] samples, CubicAxis tValueWrapU, CubicAxis tValueWrapV, CubicAxis tValueWrapR, int index, int offset)
    {
        double value = InterpolateCubic2D(samples, tValueWrapU, tValueWrapV, index, offset);

        if (tValueWrapR.Domain.GetToMin() == tValueWrapR.Domain.GetToMax())
            return value;

        int indexNext = index + tValueWrapR.Stride;

        double valueNext = InterpolateCubic2D(samples, tValueWrapU, tValueWrapV, indexNext, offset);

        if (tValueWrapR.Domain.GetToMax() - tValueWrapR.Domain.GetToMin() == 1)
            return Lerp(tValueWrapR.Fraction, value, valueNext);

        double valueP;

        if (tValueWrapR.Index > tValueWrapR.Domain.GetToMin())
            valueP = InterpolateCubic2D(samples, tValueWrapU, tValueWrapV, index - tValueWrapR.Stride, offset);
        else
            valueP = 2 * value - valueNext;

        double valueN;

        if (tValueWrapR.Index < tValueWrapR.Domain.GetToMax() - 1)
            valueN = InterpolateCubic2D(samples, tValueWrapU, tValueWrapV, indexNext + tValueWrapR.Stride, offset);
        else
            valueN = 2 * valueNext - value;

        return InterpolateCubic(tValueWrapR.Fraction, valueP, value, valueNext, valueN);
    }

    /// <summary>
    /// Truncates the grid position to a cell index with an upper bound of GetToMax minus 1. With a
    /// bound of 4, position 3.7 gives cell 3 and fraction 0.7, and position 4 also gives cell 3
    /// with fraction 1.
    /// </summary>
    private static int GetCellIndex(double t, LinearMapping domain) => (int)Math.Min(Math.Max(0, domain.GetToMax() - 1), t);

    #endregion

    #region CubicEvaluator2D

    /// <summary>
    /// Cubic evaluator for two inputs; the base class supplies the per-axis data and the flat
    /// offset.
    /// </summary>
    private sealed class CubicEvaluator2D : EvaluatorBase2D
    {
        public CubicEvaluator2D(SampledFunction2 function) : base(function)
        {
        }

        protected override double Evaluate(double t, double u, int index, int offset, int i, int j)
        {
            // The parameters are positional: index and offset carry the x and y cell indices used
            // as CubicAxis.Index, i is the flat corner offset, and j is the output component.
            return InterpolateCubic2D(Samples, new(DomainX, StrideX, t, index), new(DomainY, StrideY, u, offset), i, j);
        }
    }

    #endregion

    #region LinearEvaluator3D

    /// <summary>
    /// Linear evaluator for three inputs.
    /// </summary>
    private sealed class LinearEvaluator3D : EvaluatorBase3D
    {
        public LinearEvaluator3D(SampledFunction2 function) : base(function)
        {
        }

        protected override double Evaluate(double u, double v, double t, int index, int offset, int j, int k, int l)
        {
            // Of the cell values passed in, only k (the flat corner offset) and l (the component)
            // are used; linear interpolation does not need per-axis cell indices.
            return InterpolateLinear3D(Samples, new(DomainX, StrideX, u), new(DomainY, StrideY, v), new(DomainZ, StrideZ, t), k, l);
        }
    }

    #endregion

    #region LinearEvaluatorN

    /// <summary>
    /// Linear evaluator for any input count. It recurses over dimensions instead of using fixed
    /// axis structs.
    /// </summary>
    private sealed class LinearEvaluatorN : EvaluatorBaseN
    {
        public LinearEvaluatorN(SampledFunction2 function) : base(function)
        {
        }

        /// <summary>
        /// Each call handles one dimension, counting down from dimension to 0, and reuses fractions
        /// and strides from the shared spans for the axis it handles.
        /// </summary>
        protected override double Evaluate(Span<double> fractions, Span<int> indices, Span<int> strides, int offset, int dimension, int component)
        {
            // At depth 0 every axis has been resolved and offset is the flat index of a grid
            // point, so the component's sample is read directly.
            if (dimension == 0)
                return Samples[offset + component];

            // The dimension is decremented before indexing, so a call with dimension 3 works on
            // axis 2 and recurses with 2.
            int indexNext = strides[dimension -= 1] + offset;

            double fraction = fractions[dimension];

            LinearMapping domain = Domains[dimension];

            // Uses the same skip rules as GetNextIndex, written inline because this axis data
            // comes from spans rather than an AxisSample.
            bool isNotWrap = fraction == 0 || indexNext >= Samples.Length || domain.GetToMin() == domain.GetToMax();

            bool isMax = fraction == 1;

            // When interpolation is skipped, the current offset is followed instead of the
            // neighbour, so valueNext already holds the answer.
            double valueNext = Evaluate(fractions, indices, strides, isNotWrap ? offset : indexNext, dimension, component);

            if (isNotWrap || isMax)
                return valueNext;

            // The second recursion runs only when a real blend is needed, which halves the work
            // whenever an axis has a zero fraction.
            double valueCurrent = Evaluate(fractions, indices, strides, offset, dimension, component);

            return Lerp(fractions[dimension], valueCurrent, valueNext);
        }
    }

    #endregion

    #region EvaluatorBase2D

    private abstract partial class EvaluatorBase2D : Colorant.gpz
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] Samples;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3 RangeX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3 RangeY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping[] Domains;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping DomainX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping DomainY;

        /// <summary>
        /// Receives the fractions of both axes, then the x and y cell indices, the flat corner
        /// offset and the output component, in the order the caller below passes them.
        /// </summary>
        protected abstract double Evaluate(double t, double u, int index, int offset, int i, int j);

        /// <summary>
        /// Returns true on failure with error set, and false when evaluation may go ahead.
        /// </summary>
        private bool ValidateArguments(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (output.Length != Domains.Length)
            {
                error = new ArgumentException(StringTable.bvwc(-1061112998), StringTable.bvwc(-1060917981));
                return true;
            }

            return bihb(input, output, out error);
        }

        /// <summary>
        /// Returns true with an exception on failure, and false after filling output.
        /// </summary>
        internal sealed override bool __n12ceb52edef2ecdee23ddbc2(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (ValidateArguments(input, output, out error))
                return true;

            // Each input goes through bigz.klm, DomainX.Map and RangeX.klm in that order; the
            // result is treated as a position on the sample grid.
            double x0 = RangeX.klm(DomainX.Map(bigz.klm(input[0])));
            // i is the cell index and x0 - i the fraction passed below; i0 keeps the unscaled cell
            // index for the cubic edge checks.
            int i = SampledFunction2.GetCellIndex(x0, DomainX), i0 = i;

            double x1 = RangeY.klm(DomainY.Map(biha.klm(input[1])));
            int j = SampledFunction2.GetCellIndex(x1, DomainY), j0 = j;

            // Flat index of the cell's lower corner. Each stride is the distance in the sample
            // array between neighbours along that axis.
            int offset = i * StrideX + j * StrideY;

            // Interpolates each output component separately from the same corner and fractions.
            for (var k = 0; k < bihr.Length; k++)
                output[k] = Evaluate(x0 - i, x1 - j, i0, j0, offset, k);

            // After interpolation the outputs go through etv.avwl with Domains, and the result is
            // passed to etv.avwk along with bihr.
            etv.avwk(bihr, etv.avwl(Domains, output));
            
            error = null;
            return false;
        }
    }

    #endregion

    #region AxisSample

    /// <summary>
    /// Stack-only bundle of the per-axis data linear interpolation needs: the axis domain, its
    /// stride in the flat sample array, and the fraction within the cell.
    /// </summary>
    private ref struct AxisSample
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly LinearMapping Domain;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Stride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double Fraction;

        public AxisSample(LinearMapping domain, int stride, double fraction)
        {
            Domain = domain;
            Stride = stride;
            Fraction = fraction;
        }
    }

    #endregion

    #region EvaluatorBase1D

    private abstract partial class EvaluatorBase1D : Colorant.EvaluatorBase
    {
        /// <summary>
        /// Samples is the unpacked sample table, shared by every evaluation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] Samples;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int Stride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3 Range;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping[] Domains;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping Domain;

        /// <summary>
        /// Receives the fraction, the flat corner index and the output component.
        /// </summary>
        protected abstract double Evaluate(double t, int index, int offset);

        private bool ValidateArguments(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (output.Length != Domains.Length)
            {
                error = new ArgumentException(StringTable.bvwc(-1061112998), StringTable.bvwc(-1060917981));
                return true;
            }

            return bihg(input, output, out error);
        }

        /// <summary>
        /// Same flow as the 2D base, reduced to a single input.
        /// </summary>
        internal sealed override bool __n12ceb52edef2ecdee23ddbc2(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (ValidateArguments(input, output, out error))
                return true;

            // The input is mapped the same way as in the 2D base, through bihf.klm, Domain.Map and
            // Range.klm.
            double x = Range.klm(Domain.Map(bihf.klm(input[0])));
            // Unlike the 2D and 3D bases, i0 here is already scaled by Stride, so it is a flat
            // index rather than a cell index.
            int i = SampledFunction2.GetCellIndex(x, Domain), i0 = i * Stride;

            // One interpolation per output component, all sharing the fraction x - i.
            for (var j = 0; j < bihr.Length; j++)
                output[j] = Evaluate(x - i, i0, j);

            etv.avwk(bihr, etv.avwl(Domains, output));
            
            error = null;
            return false;
        }
    }

    #endregion

    #region CubicEvaluator3D

    /// <summary>
    /// Cubic evaluator for three inputs.
    /// </summary>
    private sealed class CubicEvaluator3D : EvaluatorBase3D
    {
        public CubicEvaluator3D(SampledFunction2 function) : base(function)
        {
        }

        protected override double Evaluate(double u, double v, double t, int index, int offset, int j, int k, int l)
        {
            // The three cell indices go into the CubicAxis structs for the edge checks, k is the
            // flat corner offset and l the output component.
            return InterpolateCubic3D(Samples, new(DomainX, StrideX, u, index), new(DomainY, StrideY, v, offset), new(DomainZ, StrideZ, t, j), k, l);
        }
    }

    #endregion

    #region CubicEvaluator1D

    /// <summary>
    /// Cubic evaluator for one input.
    /// </summary>
    private sealed class CubicEvaluator1D : EvaluatorBase1D
    {
        public CubicEvaluator1D(SampledFunction2 function) : base(function)
        {
        }

        protected override double Evaluate(double t, int index, int offset)
        {
            // The same flat index is used both as CubicAxis.Index, which the edge checks compare
            // with the domain bounds, and as the base sample index.
            return InterpolateCubic1D(Samples, new(Domain, Stride, t, index), index, offset);
        }
    }

    #endregion

    #region CubicEvaluatorN

    /// <summary>
    /// Cubic evaluator for any input count, following the same recursive scheme as
    /// LinearEvaluatorN.
    /// </summary>
    private sealed class CubicEvaluatorN : EvaluatorBaseN
    {
        public CubicEvaluatorN(SampledFunction2 function) : base(function)
        {
        }

        /// <summary>
        /// Like the linear N-dimensional version, each level resolves one axis, and depth 0 reads a
        /// sample directly.
        /// </summary>
        protected override double Evaluate(Span<double> fractions, Span<int> indices, Span<int> strides, int offset, int dimension, int component)
        {
            if (dimension == 0)
                return Samples[offset + component];

            // indexOffset is this axis's stride, and index is the flat position of the next grid
            // point along it.
            int indexOffset = strides[dimension -= 1], index = indexOffset + offset;

            double valueNext;

            int index2;

            double valueP, valueN;

            LinearMapping domain = Domains[dimension];

            // The current point is always evaluated first, because every branch below needs it.
            double value = Evaluate(fractions, indices, strides, offset, dimension, component);

            // A domain with no width returns the current point without visiting neighbours.
            if (domain.GetToMin() == domain.GetToMax())
                return value;

            index2 = index;

            valueNext = Evaluate(fractions, indices, strides, index2, dimension, component);

            // Bounds that differ by exactly 1 allow only a linear blend between the two points.
            if (domain.GetToMax() - domain.GetToMin() == 1)
                return Lerp(fractions[dimension], value, valueNext);

            // The previous neighbour is read one stride back when the cell is past the lower
            // bound; otherwise it is extrapolated as 2 × value − valueNext.
            if (indices[dimension] > domain.GetToMin())
                valueP = Evaluate(fractions, indices, strides, offset - indexOffset, dimension, component);
            else
                valueP = 2 * value - valueNext;

            // The neighbour after next is read only when the cell is below GetToMax − 1; otherwise
            // it is extrapolated as 2 × valueNext − value.
            if (indices[dimension] < domain.GetToMax() - 1)
                valueN = Evaluate(fractions, indices, strides, index2 + indexOffset, dimension, component);
            else
                valueN = 2 * valueNext - value;

            // Combines the four points with the Catmull-Rom helper, using this axis's fraction.
            return InterpolateCubic(fractions[dimension], valueP, value, valueNext, valueN);
        }
    }

    #endregion

    #region EvaluatorBaseN

    private abstract partial class EvaluatorBaseN : Colorant.gqe
    {
        /// <summary>
        /// Ranges and OutputDomains are stored as arrays, because the number of inputs is only
        /// known at run time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] Samples;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3[] Ranges;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping[] OutputDomains;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping[] Domains;

        /// <summary>
        /// fractions, indices and strides hold one entry per input axis. offset is the flat index
        /// reached so far, and dimension counts the axes still to resolve.
        /// </summary>
        protected abstract double Evaluate(Span<double> fractions, Span<int> indices, Span<int> strides, int offset, int dimension, int component);

        /// <summary>
        /// Checks the input length against the domain count before the output length.
        /// </summary>
        private bool ValidateArguments(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (input.Length != Domains.Length)
            {
                error = new ArgumentException(StringTable.bvwc(-1061112607), StringTable.bvwc(-1060714798));
                // Here the failure cases return true, as the other bases do on failure.
                return true;
            }

            // The output span must have one slot per output domain.
            if (output.Length != OutputDomains.Length)
            {
                error = new ArgumentException(StringTable.bvwc(-1061112998), StringTable.bvwc(-1060917981));
                return true;
            }

            return bihq(input, output, out error);
        }
    }

    #endregion

    #region LinearEvaluator2D

    /// <summary>
    /// Linear evaluator for two inputs.
    /// </summary>
    private sealed class LinearEvaluator2D : EvaluatorBase2D
    {
        public LinearEvaluator2D(SampledFunction2 function) : base(function)
        {
        }

        protected override double Evaluate(double t, double u, int index, int offset, int i, int j)
        {
            // The cell indices are not used; i is the flat corner offset and j the output
            // component.
            return InterpolateLinear2D(Samples, new(DomainX, StrideX, t), new(DomainY, StrideY, u), i, j);
        }
    }

    #endregion

    #region LinearEvaluator1D

    /// <summary>
    /// Linear evaluator for one input.
    /// </summary>
    private sealed class LinearEvaluator1D : EvaluatorBase1D
    {
        public LinearEvaluator1D(SampledFunction2 function) : base(function)
        {
        }

        protected override double Evaluate(double t, int index, int offset)
        {
            // index is the flat corner offset from the base class, and offset the output
            // component.
            return InterpolateLinear1D(Samples, new(Domain, Stride, t), index, offset);
        }
    }

    #endregion

    #region CubicAxis

    /// <summary>
    /// Extends the linear per-axis data with the cell index, which the cubic code compares with the
    /// domain bounds to decide whether outer neighbours exist.
    /// </summary>
    private ref struct CubicAxis
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly LinearMapping Domain;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Stride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double Fraction;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Index;

        public CubicAxis(LinearMapping domain, int stride, double fraction, int index)
        {
            Domain = domain;
            Stride = stride;
            Fraction = fraction;
            Index = index;
        }
    }

    #endregion

    #region EvaluatorBase3D

    private abstract partial class EvaluatorBase3D : Colorant.gqc
    {
        /// <summary>
        /// Samples is the unpacked sample table; the three strides step along the x, y and z axes
        /// of the flat array.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] Samples;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideZ;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3 RangeX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3 RangeY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3 RangeZ;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping[] OutputDomains;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping DomainX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping DomainY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly LinearMapping DomainZ;

        /// <summary>
        /// Receives the three fractions, then the three cell indices, the flat corner offset and
        /// the output component.
        /// </summary>
        protected abstract double Evaluate(double u, double v, double t, int index, int offset, int j, int k, int l);

        /// <summary>
        /// Only the output length is checked here; further argument checks are left to bihk.
        /// </summary>
        private bool ValidateArguments(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (output.Length != OutputDomains.Length)
            {
                error = new ArgumentException(StringTable.bvwc(-1061112998), StringTable.bvwc(-1060917981));
                return true;
            }

            return bihk(input, output, out error);
        }

        /// <summary>
        /// Same flow as the 2D base, with a third axis added.
        /// </summary>
        internal sealed override bool __n12ceb52edef2ecdee23ddbc2(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (ValidateArguments(input, output, out error))
                return true;

            // Each input is mapped through its own klm chain and its domain, then split into cell
            // index and fraction.
            double x0 = RangeX.klm(DomainX.Map(bihh.klm(input[0])));
            int i = SampledFunction2.GetCellIndex(x0, DomainX), i0 = i;

            double x1 = RangeY.klm(DomainY.Map(bihi.klm(input[1])));
            int j = SampledFunction2.GetCellIndex(x1, DomainY), j0 = j;

            double x2 = RangeZ.klm(DomainZ.Map(bihj.klm(input[2])));
            int k = SampledFunction2.GetCellIndex(x2, DomainZ), k0 = k;

            // Flat index of the cell's lower corner, summing one stride term per axis.
            int offset = i * StrideX + j * StrideY + k * StrideZ;

            // Each output component is interpolated independently from the same corner and
            // fractions.
            for (var l = 0; l < bihr.Length; l++)
                output[l] = Evaluate(x0 - i, x1 - j, x2 - k, i0, j0, k0, offset, l);

            etv.avwk(bihr, etv.avwl(OutputDomains, output));

            error = null;
            return false;
        }
    }

    #endregion
}

/*
 * Wraps a PDF type 0 (sampled) function dictionary and its stream. The properties read and write
 * Size, BitsPerSample, Order, Encode, Decode and the packed sample bytes, and CreateEvaluator
 * validates them and picks an evaluator by Order (1 linear, 3 cubic) and by input count (one, two,
 * three or more). Each evaluator clamps every input to its domain, maps it through Encode into
 * sample-grid coordinates, and splits the result into a cell index and a fraction. The cell
 * indexes, scaled by per-axis strides, give an offset into the flat sample array. Static helpers
 * then blend neighbouring samples per output channel, last axis outermost, and the results pass
 * through the decode mappings and are clamped to Range. Size, Range and BitsPerSample must be set
 * before Samples, because the Samples setter checks its length against them and packs the values
 * at that bit width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Functions;

/// <summary>
/// Represents the PDF sampled function, type 0.
/// </summary>
public sealed partial class PdfSampledFunction : PdfFunction
{
    /// <summary>
    /// Entry descriptors for the dictionary keys this class reads and writes. Size and
    /// BitsPerSample are marked required and the other three optional, all as of PDF 1.0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo Size_PropertyDefinition =
        new(PdfResourceStrings.ResolveString(1898285010), PdfObjectType.Array, 102, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo BitsPerSample_PropertyDefinition =
        new(PdfResourceStrings.ResolveString(1898121299), PdfObjectType.Number, 102, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo Order_PropertyDefinition =
        new(PdfResourceStrings.ResolveString(1898135612), PdfObjectType.Number, 102, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo Encode_PropertyDefinition =
        new(PdfResourceStrings.ResolveString(1898121343), PdfObjectType.Array, 102, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo Decode_PropertyDefinition =
        new(PdfResourceStrings.ResolveString(1898142675), PdfObjectType.Array, 102, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

    #region Construction

    static PdfSampledFunction()
    {
        // Registers a factory with PdfBasicCollection that wraps an existing dictionary in this
        // class through the private constructor below.
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSampledFunction>(dictionary => new PdfSampledFunction(dictionary)));
    }

    /// <summary>
    /// Wraps an existing dictionary without writing to it. Both the registered factory and the
    /// public constructor go through here.
    /// </summary>
    private PdfSampledFunction(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="PdfSampledFunction"/> class.</summary>
    public PdfSampledFunction()
        : this(PdfStream.Create().Dictionary)
    {
        // A fresh stream dictionary has no entries, so the function type and empty Domain, Range
        // and Size arrays are written here. BitsPerSample and the sample data are left for the
        // caller to set.
        SetFunctionType(PdfFunctionType.Sampled);
        Domain = new();
        Range = new();
        Size = new IntegerArray();
    }

    #endregion

    #region Properties

    /// <inheritdoc/>
    public override PdfFunctionType FunctionType => PdfFunctionType.Sampled;

    /// <summary>Gets or sets the point where function got sampled.</summary>
    public IList<int> Size
    {
        // Copies the list into an IntegerArray and stores its items as the Size entry, and a null
        // list throws. Each entry is the number of grid points along one input axis, and
        // ValidateArrays later requires one entry per Domain pair, each above zero.
        set
        {
            PdfDictionary dictionary = Dictionary;
            PdfPropertyInfo key = Size_PropertyDefinition;

            if (value == null)
                throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898121324));

            dictionary.SetEntry(key, IntegerArray.FromList(value).Items.GetWritable(false));
        }
    }

    /// <summary>Gets or sets a value indicating how many bits do the samples occupy.</summary>
    /// <exception cref="ArgumentOutOfRangeException">The <paramref name="value"/> is not <c>1</c>, <c>2</c>, <c>4</c>, <c>8</c>, <c>12</c>, <c>16</c>, <c>24</c> or <c>32</c>.</exception>
    public int BitsPerSample
    {
        // Reads the stored integer. The same width is used to unpack samples in the Samples getter
        // and to pack them in its setter.
        get => ((PdfInteger)Dictionary.GetEntry(BitsPerSample_PropertyDefinition)!).Value;
        set
        {
            // Only the widths 1, 2, 4, 8, 12, 16, 24 and 32 are written, and any other value
            // throws before the dictionary changes. ValidateArrays checks the stored value against
            // the same list, which also covers dictionaries wrapped through the factory.
            switch (value)
            {
                case 1:
                case 2:
                case 4:
                case 8:
                case 12:
                case 16:
                case 24:
                case 32:
                    Dictionary.SetEntry(BitsPerSample_PropertyDefinition, PdfInteger.Create(value));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898121319));
            }
        }
    }

    /// <summary>Gets or sets the order of interpolation between samples.</summary>
    /// <exception cref="ArgumentOutOfRangeException">The <paramref name="value"/> is not <c>1</c> or <c>3</c>.</exception>
    public int Order
    {
        set
        {
            PdfDictionary dictionary = Dictionary;
            PdfPropertyInfo key = Order_PropertyDefinition;

            // The value 1 is passed to SetEntry as null, and only 3 is written as an integer. Any
            // other value throws before SetEntry is reached.
            PdfInteger? pdfValue = value switch
            {
                1 => null,
                3 => PdfInteger.Create(value),
                _ => throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898121370)),
            };

            dictionary.SetEntry(key, pdfValue);
        }
    }

    /// <summary>Gets or sets the linear mapping of input values into the domain of function's sample table.</summary>
    public PdfNumberRangeCollection? Encode
    {
        // Stores the collection's underlying items, or null when the collection is null.
        // ValidateArrays requires one range per Domain pair, with First not above Last.
        set => Dictionary.SetEntry(Encode_PropertyDefinition, value?.items.GetWritable(false));
    }

    /// <summary>Gets or sets the linear mapping of sample values into the range appropriate for the function's output values.</summary>
    public PdfNumberRangeCollection? Decode
    {
        // Works like Encode, except that ValidateArrays requires one range per Range pair, that
        // is, per output channel.
        set => Dictionary.SetEntry(Decode_PropertyDefinition, value?.items.GetWritable(false));
    }

    /// <summary>Gets or sets a stream of fixed length consisting of a string of bytes, interpreted as one-dimensional array of unsigned integers with specified number of bits per sample.</summary>
    [CLSCompliant(false)]
    public uint[] Samples
    {
        get
        {
            // Takes the stream's decoded data and splits it into unsigned integers, each
            // BitsPerSample bits wide.
            ByteSegment data = GetDictionary().AsStream().GetDecodedData();
            return PdfArrayExtensions.UnpackBits(data.Array, data.Offset, data.GetCount(), BitsPerSample).ToArray();
        }

        set
        {
            // The length must equal GetSampleCount, so Size, Range and BitsPerSample must already
            // be set. For Size [2, 3] and two output ranges that is 2 * 3 * 2 = 12 values.
            PdfArgumentChecks.ThrowIfNull(value, PdfResourceStrings.ResolveString(1898425893));

            if (value.Length != GetSampleCount())
                throw new InvalidOperationException(ErrorMessages.FormatStart(GetSampleCount(), value.Length));

            // Packs the values at BitsPerSample bits each and writes them as the stream's decoded
            // content, opened with the CacheDecoded option.
            byte[] data = PdfArrayExtensions.ExpandToBytes(value, BitsPerSample).ToArray();

            using Stream stream = GetDictionary().AsStream().OpenStream(PdfStreamDataState.Decoded, PdfStreamDataOptions.CacheDecoded);
            stream.Write(data, 0, data.Length);
        }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Counts the grid points as the product of all Size entries, then multiplies by the number of
    /// output ranges, since every grid point holds one sample per output. An empty Size gives 0.
    /// For Size [4, 5] and three ranges the product is 4 * 5 = 20, giving 60.
    /// </summary>
    internal int GetSampleCount()
    {
        if (Size.Count == 0)
            return 0;

        // Starting at 1 makes a single Size entry produce itself.
        int count = 1;
        foreach (int size in Size)
            count *= size;

        return count * Range.Count;
    }

    /// <summary>
    /// Checks the stored arrays against each other and throws InvalidOperationException at the
    /// first inconsistency. CreateEvaluator calls this before building any evaluator, so the
    /// evaluators rely on these rules.
    /// </summary>
    internal override void ValidateArrays()
    {
        if (Range is null)
            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898124867));

        int domainCount = Domain.Count;
        int rangeCount = Range.Count;

        // Size gives one grid dimension per input, so its length has to match the number of Domain
        // pairs.
        if (Size.Count != domainCount)
            throw new InvalidOperationException(ErrorMessages.FormatEnd(domainCount, Size.Count));

        if (Size.Any(size => size <= 0))
            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121357));

        if (BitsPerSample switch { 1 or 2 or 4 or 8 or 12 or 16 or 24 or 32 => false, _ => true })
            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121386));

        if (Order is not (1 or 3))
            throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121409));

        // Encode and Decode are optional. When present, each needs one pair per input or per
        // output respectively, and a pair whose First exceeds Last is rejected.
        if (Encode is not null)
        {
            if (Encode.Count != domainCount)
                throw new InvalidOperationException(ErrorMessages.FormatCount(domainCount, Encode.Count));

            if (Encode.Any(range => range.First > range.Last))
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121440));
        }

        if (Decode is not null)
        {
            if (Decode.Count != rangeCount)
                throw new InvalidOperationException(ErrorMessages.FormatSize(rangeCount, Decode.Count));

            if (Decode.Any(range => range.First > range.Last))
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121472));
        }
    }

    #endregion

    #region Private/protected methods

    /// <summary>
    /// Validates first, then picks an evaluator by interpolation order and by Size.Count, the
    /// number of inputs. One to three inputs get classes with fixed argument lists, and four or
    /// more use the recursive multi-input classes. For example, Order 3 with Size [10, 10] gives a
    /// CubicTwoInputEvaluator.
    /// </summary>
    private protected override FunctionEvaluator CreateEvaluator()
    {
        ValidateArrays();

        return Order switch
        {
            1 when Size.Count is 1 => new LinearOneInputEvaluator(this),
            1 when Size.Count is 2 => new LinearTwoInputEvaluator(this),
            1 when Size.Count is 3 => new LinearThreeInputEvaluator(this),
            1 => new LinearMultiInputEvaluator(this),
            3 when Size.Count is 1 => new CubicOneInputEvaluator(this),
            3 when Size.Count is 2 => new CubicTwoInputEvaluator(this),
            3 when Size.Count is 3 => new CubicThreeInputEvaluator(this),
            3 => new CubicMultiInputEvaluator(this),
            _ => throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898121409)),
        };
    }

    /// <summary>
    /// Finds the next grid point along one axis by adding the axis stride to the base offset, and
    /// reports whether blending is needed. Blending is skipped when the fraction is 0, when that
    /// point would lie past the end of the samples, or when the axis mapping collapses to one
    /// value. It is already complete when the fraction is 1, so only the next point matters. When
    /// skipped, the base offset is returned, so the caller reads the base sample.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetSampleIndex(uint[] samples, AxisCoordinate axis, int baseIndex, out bool isInterpolationUnnecessary, out bool isInterpolationComplete)
    {
        int sampleIndex = baseIndex + axis.Stride;

        isInterpolationUnnecessary = axis.Fraction == 0d || sampleIndex >= samples.Length || axis.Mapping.GetTargetFirst() == axis.Mapping.GetTargetLast();
        isInterpolationComplete = axis.Fraction == 1d;

        return isInterpolationUnnecessary ? baseIndex : sampleIndex;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double InterpolateLinear(double progress, double start, double end) => ((1d - progress) * start) + (progress * end);

    /// <summary>
    /// One-axis linear step. It returns the base sample, the next sample when the fraction is 1, or
    /// the blend of the two, all at the same channel offset.
    /// </summary>
    private static double InterpolateLinear1D(uint[] samples, AxisCoordinate axis, int baseIndex, int channelIndex)
    {
        int sampleIndex = GetSampleIndex(samples, axis, baseIndex, out bool interpolationUnnecessary, out bool interpolationComplete);

        uint sample = samples[channelIndex + sampleIndex];

        if (interpolationUnnecessary | interpolationComplete)
            return sample;

        uint previousSample = samples[channelIndex + baseIndex];

        return InterpolateLinear(axis.Fraction, previousSample, sample);
    }

    /// <summary>
    /// Bilinear step with the second axis outermost. Each of its two rows is interpolated along the
    /// first axis by InterpolateLinear1D, and when the second axis needs no blending only one row
    /// is computed.
    /// </summary>
    private static double InterpolateLinear2D(uint[] samples, AxisCoordinate first, AxisCoordinate second, int baseIndex, int channelIndex)
    {
        int sampleIndex = GetSampleIndex(samples, second, baseIndex, out bool interpolationUnnecessary, out bool interpolationComplete);

        double sample = InterpolateLinear1D(samples, first, sampleIndex, channelIndex);

        if (interpolationUnnecessary | interpolationComplete)
            return sample;

        double previousSample = InterpolateLinear1D(samples, first, baseIndex, channelIndex);

        return InterpolateLinear(second.Fraction, previousSample, sample);
    }

    /// <summary>
    /// Trilinear step built the same way. Two planes along the third axis, each from
    /// InterpolateLinear2D, are blended by the third fraction.
    /// </summary>
    private static double InterpolateLinear3D(uint[] samples, AxisCoordinate first, AxisCoordinate second, AxisCoordinate third, int baseIndex, int channelIndex)
    {
        int sampleIndex = GetSampleIndex(samples, third, baseIndex, out bool interpolationUnnecessary, out bool interpolationComplete);

        double sample = InterpolateLinear2D(samples, first, second, sampleIndex, channelIndex);

        if (interpolationUnnecessary | interpolationComplete)
            return sample;

        double previousSample = InterpolateLinear2D(samples, first, second, baseIndex, channelIndex);

        return InterpolateLinear(third.Fraction, previousSample, sample);
    }

    /// <summary>
    /// Cubic spline through start and end, with prev1 and next as the outer neighbours (the
    /// Catmull-Rom form), so progress 0 yields start and progress 1 yields end. With prev1 0, start
    /// 10, end 20, next 30 and progress 0.5: 10 + 0.5 * 0.5 * (20 - 0 + 0.5 * (0 - 50 + 80 - 30 +
    /// 0)) = 10 + 0.25 * 20 = 15.
    /// </summary>
    private static double InterpolateCubic(double progress, double prev1, double start, double end, double next) => start + (0.5 * progress * (end - prev1 + (progress * ((2d * prev1) - (5d * start) + (4d * end) - next + (progress * ((3d * (start - end)) + next - prev1))))));

    /// <summary>
    /// One-axis cubic step. A collapsed axis mapping returns the base sample without reading the
    /// next one, so the stride is never applied on such an axis.
    /// </summary>
    private static double InterpolateCubic1D(uint[] samples, AxisSample axis, int baseIndex, int channelIndex)
    {
        double sample = samples[baseIndex + channelIndex];

        if (axis.Mapping.GetTargetFirst() == axis.Mapping.GetTargetLast())
            return sample;

        int nextIndex = baseIndex + axis.Stride;
        double nextSample = samples[nextIndex + channelIndex];

        // An axis spanning exactly one step has a single cell and no outer neighbours, so linear
        // blending is used instead.
        if (axis.Mapping.GetTargetLast() - axis.Mapping.GetTargetFirst() == 1d)
            return InterpolateLinear(axis.Fraction, sample, nextSample);

        // Outside the first cell the previous grid point is read. In the first cell it is
        // extrapolated linearly, so with sample 10 and next 14 prev1 becomes 2 * 10 - 14 = 6.
        double prev1Sample = axis.Index > axis.Mapping.GetTargetFirst() ? samples[baseIndex - axis.Stride + channelIndex] : (2d * sample) - nextSample;
        // The point after next exists only while the cell is at least two steps below the last
        // grid point. With a target last of 4 that holds for cells 0 to 2, and cell 3 extrapolates
        // 2 * next - sample.
        double nextNext = axis.Index < axis.Mapping.GetTargetLast() - 1d ? samples[nextIndex + axis.Stride + channelIndex] : (2d * nextSample) - sample;

        return InterpolateCubic(axis.Fraction, prev1Sample, sample, nextSample, nextNext);
    }

    /// <summary>
    /// Two-axis cubic step. Up to four rows along the second axis, each interpolated along the
    /// first axis by InterpolateCubic1D, are combined under the same collapse, single-step and edge
    /// rules.
    /// </summary>
    private static double InterpolateCubic2D(uint[] samples, AxisSample first, AxisSample second, int baseIndex, int channelIndex)
    {
        double sample = InterpolateCubic1D(samples, first, baseIndex, channelIndex);

        if (second.Mapping.GetTargetFirst() == second.Mapping.GetTargetLast())
            return sample;

        int nextIndex = baseIndex + second.Stride;
        double nextSample = InterpolateCubic1D(samples, first, nextIndex, channelIndex);

        if (second.Mapping.GetTargetLast() - second.Mapping.GetTargetFirst() == 1d)
            return InterpolateLinear(second.Fraction, sample, nextSample);

        double prev1Sample = second.Index > second.Mapping.GetTargetFirst() ? InterpolateCubic1D(samples, first, baseIndex - second.Stride, channelIndex) : (2d * sample) - nextSample;
        double nextNext = second.Index < second.Mapping.GetTargetLast() - 1d ? InterpolateCubic1D(samples, first, nextIndex + second.Stride, channelIndex) : (2d * nextSample) - sample;

        return InterpolateCubic(second.Fraction, prev1Sample, sample, nextSample, nextNext);
    }

    /// <summary>
    /// Three-axis cubic step. Up to four planes from InterpolateCubic2D are combined by the third
    /// fraction, so one channel can read up to 4 * 4 * 4 = 64 samples.
    /// </summary>
    private static double InterpolateCubic3D(uint[] samples, AxisSample first, AxisSample second, AxisSample third, int baseIndex, int channelIndex)
    {
        double sample = InterpolateCubic2D(samples, first, second, baseIndex, channelIndex);

        if (third.Mapping.GetTargetFirst() == third.Mapping.GetTargetLast())
            return sample;

        int nextIndex = baseIndex + third.Stride;
        double nextSample = InterpolateCubic2D(samples, first, second, nextIndex, channelIndex);

        if (third.Mapping.GetTargetLast() - third.Mapping.GetTargetFirst() == 1d)
            return InterpolateLinear(third.Fraction, sample, nextSample);

        double prev1Sample = third.Index > third.Mapping.GetTargetFirst() ? InterpolateCubic2D(samples, first, second, baseIndex - third.Stride, channelIndex) : (2d * sample) - nextSample;
        double nextNext = third.Index < third.Mapping.GetTargetLast() - 1d ? InterpolateCubic2D(samples, first, second, nextIndex + third.Stride, channelIndex) : (2d * nextSample) - sample;

        return InterpolateCubic(third.Fraction, prev1Sample, sample, nextSample, nextNext);
    }

    /// <summary>
    /// Turns a grid position into the index of the cell it falls in, capped at the last full cell
    /// so that index + 1 stays a valid grid point. With a target last of 4, position 2.7 gives cell
    /// 2 and fraction 0.7, and position 4.0 gives cell 3 and fraction 1.0. That is why a fraction
    /// of exactly 1 counts as complete interpolation.
    /// </summary>
    private static int GetCellIndex(double value, RangeMapping mapping) => (int)Math.Min(Math.Max(0d, mapping.GetTargetLast() - 1d), value);

    #endregion

    /// <summary>
    /// Per-axis input for the linear helpers: the axis encode mapping, its stride in the flat
    /// sample array and the position's fraction within the cell. As a ref struct it lives only on
    /// the stack for one call.
    /// </summary>
    private ref struct AxisCoordinate
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly RangeMapping Mapping;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Stride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double Fraction;

        public AxisCoordinate(RangeMapping mapping, int stride, double fraction)
        {
            Mapping = mapping;
            Stride = stride;
            Fraction = fraction;
        }
    }

    /// <summary>
    /// Cubic counterpart of AxisCoordinate, with the cell index added. The cubic helpers compare
    /// that index with the mapping ends to decide whether outer neighbours are read or
    /// extrapolated.
    /// </summary>
    private ref struct AxisSample
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly RangeMapping Mapping;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Stride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double Fraction;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Index;

        public AxisSample(RangeMapping mapping, int stride, double fraction, int index)
        {
            Mapping = mapping;
            Stride = stride;
            Fraction = fraction;
            Index = index;
        }
    }

    private abstract partial class OneInputEvaluator : SingleInputBase
    {
        /// <summary>
        /// State shared by the one-input evaluators: the unpacked samples, the offset between
        /// consecutive grid points, the range the encoded position is clamped to, one decode
        /// mapping per output and the input's encode mapping. Evaluation only reads these fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] SampleData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int Stride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange SampleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping[] DecodeMappings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping EncodeMapping;

        protected abstract double Evaluate(double fraction, int baseIndex, int channelIndex);

        /// <summary>
        /// Returns true on failure, with the exception set, matching the TryEvaluate convention.
        /// The output span must have one slot per decode mapping, and ValidateSingleInput performs
        /// the remaining checks.
        /// </summary>
        private bool ValidateArguments(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (values.Length != DecodeMappings.Length)
            {
                exception = new ArgumentException(PdfResourceStrings.ResolveString(1898122174), PdfResourceStrings.ResolveString(1898142754));
                return true;
            }

            return ValidateSingleInput(args, values, out exception);
        }

        /// <summary>
        /// Returns true with an exception when the arguments are rejected, and false after filling
        /// values.
        /// </summary>
        internal sealed override bool TryEvaluate(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (ValidateArguments(args, values, out exception))
                return true;

            // The input is clamped to the domain, mapped by Encode into grid coordinates, and
            // clamped to the sample range. With Domain [0, 1], Encode [0, 4] and input 0.6, the
            // position is 2.4, giving cell 2, fraction 0.4 and base offset 2 * Stride.
            double position = SampleRange.Clamp(EncodeMapping.Map(InputDomain.Clamp(args[0])));
            int index = GetCellIndex(position, EncodeMapping);
            double fraction = position - index;
            int baseIndex = index * Stride;

            // Each output channel is interpolated at the base offset plus its channel number. The
            // values then pass through Normalize with the decode mappings and through Clamp with
            // Ranges.
            for (int channel = 0; channel < Ranges.Length; channel++)
            {
                values[channel] = Evaluate(fraction, baseIndex, channel);
            }

            PdfArrayExtensions.Clamp(Ranges, PdfArrayExtensions.Normalize(DecodeMappings, values));

            exception = null;
            return false;
        }
    }

    private sealed class LinearOneInputEvaluator : OneInputEvaluator
    {
        public LinearOneInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Linear evaluation of one channel through InterpolateLinear1D.
        /// </summary>
        protected override double Evaluate(double fraction, int baseIndex, int channelIndex) =>
            InterpolateLinear1D(SampleData, new AxisCoordinate(EncodeMapping, Stride, fraction), baseIndex, channelIndex);
    }

    private sealed class CubicOneInputEvaluator : OneInputEvaluator
    {
        public CubicOneInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Dividing the base offset by Stride recovers the cell index that the cubic edge checks
        /// need.
        /// </summary>
        protected override double Evaluate(double fraction, int baseIndex, int channelIndex) =>
            InterpolateCubic1D(SampleData, new AxisSample(EncodeMapping, Stride, fraction, baseIndex / Stride), baseIndex, channelIndex);
    }

    private abstract partial class TwoInputEvaluator : DoubleInputBase
    {
        /// <summary>
        /// Two-input counterparts of the one-input state: one stride, sample range and encode
        /// mapping per axis, with Samples3 holding the unpacked samples.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] Samples3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange FirstSampleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange SecondSampleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping[] DecodeMappings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping FirstEncode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping SecondEncode;

        /// <summary>
        /// Receives each axis fraction and cell index plus the combined base offset. Only the cubic
        /// subclass uses the cell indexes.
        /// </summary>
        protected abstract double Evaluate(double fractionX, double fractionY, int indexX, int indexY, int baseIndex, int channelIndex);

        /// <summary>
        /// Uses the same failure-returns-true convention as the one-input version, with
        /// ValidateTwoInputs performing the input checks.
        /// </summary>
        private bool ValidateArguments(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (values.Length != DecodeMappings.Length)
            {
                exception = new ArgumentException(PdfResourceStrings.ResolveString(1898122174), PdfResourceStrings.ResolveString(1898142754));
                return true;
            }

            return ValidateTwoInputs(args, values, out exception);
        }

        internal sealed override bool TryEvaluate(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (ValidateArguments(args, values, out exception))
                return true;

            // Each input is located on its own axis exactly as in the one-input evaluator.
            double positionX = FirstSampleRange.Clamp(FirstEncode.Map(FirstDomain.Clamp(args[0])));
            int cellX = GetCellIndex(positionX, FirstEncode);
            double fractionX = positionX - cellX;
            int indexX = cellX;

            double positionY = SecondSampleRange.Clamp(SecondEncode.Map(SecondDomain.Clamp(args[1])));
            int cellY = GetCellIndex(positionY, SecondEncode);
            double fractionY = positionY - cellY;
            int indexY = cellY;

            // The two cells combine into one flat offset. For example, with StrideX 3 and StrideY
            // 15, cell (2, 1) starts at 2 * 3 + 1 * 15 = 21.
            int baseIndex = (cellX * StrideX) + (cellY * StrideY);

            for (int channel = 0; channel < Ranges.Length; channel++)
            {
                values[channel] = Evaluate(fractionX, fractionY, indexX, indexY, baseIndex, channel);
            }

            PdfArrayExtensions.Clamp(Ranges, PdfArrayExtensions.Normalize(DecodeMappings, values));

            exception = null;
            return false;
        }
    }

    private sealed class LinearTwoInputEvaluator : TwoInputEvaluator
    {
        public LinearTwoInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Bilinear evaluation, with the first axis inner and the second outer.
        /// </summary>
        protected override double Evaluate(double fractionX, double fractionY, int indexX, int indexY, int baseIndex, int channelIndex) =>
            InterpolateLinear2D(Samples3, new AxisCoordinate(FirstEncode, StrideX, fractionX), new AxisCoordinate(SecondEncode, StrideY, fractionY), baseIndex, channelIndex);
    }

    private sealed class CubicTwoInputEvaluator : TwoInputEvaluator
    {
        public CubicTwoInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Bicubic evaluation, which passes the cell indexes on for the edge checks.
        /// </summary>
        protected override double Evaluate(double fractionX, double fractionY, int indexX, int indexY, int baseIndex, int channelIndex) =>
            InterpolateCubic2D(Samples3, new AxisSample(FirstEncode, StrideX, fractionX, indexX), new AxisSample(SecondEncode, StrideY, fractionY, indexY), baseIndex, channelIndex);
    }

    private abstract partial class ThreeInputEvaluator : TripleInputBase
    {
        /// <summary>
        /// Three-input state: per-axis strides, sample ranges and encode mappings, with Samples2
        /// holding the unpacked samples.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] Samples2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly int StrideZ;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange FirstSampleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange SecondSampleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange ThirdSampleRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping[] DecodeMappings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping FirstEncode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping SecondEncode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping ThirdEncode;

        protected abstract double Evaluate(double fractionX, double fractionY, double fractionZ, int indexX, int indexY, int indexZ, int baseIndex, int channelIndex);

        /// <summary>
        /// Uses the same failure-returns-true convention, with ValidateThreeInputs performing the
        /// input checks.
        /// </summary>
        private bool ValidateArguments(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (values.Length != DecodeMappings.Length)
            {
                exception = new ArgumentException(PdfResourceStrings.ResolveString(1898122174), PdfResourceStrings.ResolveString(1898142754));
                return true;
            }

            return ValidateThreeInputs(args, values, out exception);
        }

        internal sealed override bool TryEvaluate(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (ValidateArguments(args, values, out exception))
                return true;

            // Each of the three inputs is located on its own axis as in the one-input evaluator.
            double positionX = FirstSampleRange.Clamp(FirstEncode.Map(FirstDomain.Clamp(args[0])));
            int cellX = GetCellIndex(positionX, FirstEncode);
            double fractionX = positionX - cellX;
            int indexX = cellX;

            double positionY = SecondSampleRange.Clamp(SecondEncode.Map(SecondDomain.Clamp(args[1])));
            int cellY = GetCellIndex(positionY, SecondEncode);
            double fractionY = positionY - cellY;
            int indexY = cellY;

            double positionZ = ThirdSampleRange.Clamp(ThirdEncode.Map(ThirdDomain.Clamp(args[2])));
            int cellZ = GetCellIndex(positionZ, ThirdEncode);
            double fractionZ = positionZ - cellZ;
            int indexZ = cellZ;

            // The third axis adds cellZ * StrideZ to the two-axis offset.
            int baseIndex = (cellX * StrideX) + (cellY * StrideY) + (cellZ * StrideZ);

            for (int channel = 0; channel < Ranges.Length; channel++)
            {
                values[channel] = Evaluate(fractionX, fractionY, fractionZ, indexX, indexY, indexZ, baseIndex, channel);
            }

            PdfArrayExtensions.Clamp(Ranges, PdfArrayExtensions.Normalize(DecodeMappings, values));

            exception = null;
            return false;
        }
    }

    private sealed class LinearThreeInputEvaluator : ThreeInputEvaluator
    {
        public LinearThreeInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Trilinear evaluation, with the third axis outermost.
        /// </summary>
        protected override double Evaluate(double fractionX, double fractionY, double fractionZ, int indexX, int indexY, int indexZ, int baseIndex, int channelIndex) =>
            InterpolateLinear3D(Samples2, new AxisCoordinate(FirstEncode, StrideX, fractionX), new AxisCoordinate(SecondEncode, StrideY, fractionY), new AxisCoordinate(ThirdEncode, StrideZ, fractionZ), baseIndex, channelIndex);
    }

    private sealed class CubicThreeInputEvaluator : ThreeInputEvaluator
    {
        public CubicThreeInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Tricubic evaluation, which passes all three cell indexes on for the edge checks.
        /// </summary>
        protected override double Evaluate(double fractionX, double fractionY, double fractionZ, int indexX, int indexY, int indexZ, int baseIndex, int channelIndex) =>
            InterpolateCubic3D(Samples2, new AxisSample(FirstEncode, StrideX, fractionX, indexX), new AxisSample(SecondEncode, StrideY, fractionY, indexY), new AxisSample(ThirdEncode, StrideZ, fractionZ, indexZ), baseIndex, channelIndex);
    }

    private abstract partial class MultiInputEvaluator : MultiOutputBase
    {
        /// <summary>
        /// Arrays indexed by axis or by output: per-axis sample ranges and input encode mappings,
        /// and per-output decode mappings held in OutputMappers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly uint[] SampleData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange[] SampleRanges;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping[] OutputMappers;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly RangeMapping[] InputMappings;

        /// <summary>
        /// Recursive evaluation in which dimension counts the axes still to process. Each call
        /// handles axis dimension - 1, so the last axis is outermost, and dimension 0 reads one
        /// sample at baseIndex plus the channel.
        /// </summary>
        protected abstract double Evaluate(Span<double> fractions, Span<int> indexes, Span<int> strides, int baseIndex, int dimension, int channelIndex);

        /// <summary>
        /// Requires one argument per input mapping and one output slot per output mapper before
        /// ValidateMultiInput runs, and returns true on failure.
        /// </summary>
        private bool ValidateArguments(Span<double> args, Span<double> values, [NotNullWhen(true)] out Exception? exception)
        {
            if (args.Length != InputMappings.Length)
            {
                exception = new ArgumentException(PdfResourceStrings.ResolveString(1898122213), PdfResourceStrings.ResolveString(1898445733));
                return true;
            }

            if (values.Length != OutputMappers.Length)
            {
                exception = new ArgumentException(PdfResourceStrings.ResolveString(1898122174), PdfResourceStrings.ResolveString(1898142754));
                return true;
            }

            return ValidateMultiInput(args, values, out exception);
        }
    }

    private sealed class LinearMultiInputEvaluator : MultiInputEvaluator
    {
        public LinearMultiInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Multilinear recursion. Each level blends at most two lower-level results, so n axes read
        /// at most 2^n samples per channel, and a level needing no blending makes one recursive
        /// call.
        /// </summary>
        protected override double Evaluate(Span<double> fractions, Span<int> indexes, Span<int> strides, int baseIndex, int dimension, int channelIndex)
        {
            if (dimension == 0)
                return SampleData[baseIndex + channelIndex];

            // Decrementing first turns the remaining-axis count into this axis's index, which then
            // selects the stride, the fraction and the mapping.
            int sampleIndex = strides[--dimension] + baseIndex;

            double progress = fractions[dimension];
            RangeMapping mapping = InputMappings[dimension];

            // Applies the same skip and completion rules as GetSampleIndex.
            bool isInterpolationUnnecessary = progress == 0d || sampleIndex >= SampleData.Length || mapping.GetTargetFirst() == mapping.GetTargetLast();
            bool isInterpolationComplete = progress == 1d;

            // When blending is skipped the recursion stays at baseIndex. Otherwise this first call
            // computes the far side of the cell.
            double sample = Evaluate(fractions, indexes, strides, isInterpolationUnnecessary ? baseIndex : sampleIndex, dimension, channelIndex);

            if (isInterpolationUnnecessary | isInterpolationComplete)
                return sample;

            double previousSample = Evaluate(fractions, indexes, strides, baseIndex, dimension, channelIndex);

            return InterpolateLinear(fractions[dimension], previousSample, sample);
        }
    }

    private sealed class CubicMultiInputEvaluator : MultiInputEvaluator
    {
        public CubicMultiInputEvaluator(PdfSampledFunction function)
            : base(function)
        {
        }

        /// <summary>
        /// Cubic recursion. Each level combines up to four lower-level results under the collapse,
        /// single-step and edge rules of InterpolateCubic1D, so n axes read at most 4^n samples per
        /// channel.
        /// </summary>
        protected override double Evaluate(Span<double> fractions, Span<int> indexes, Span<int> strides, int baseIndex, int dimension, int channelIndex)
        {
            if (dimension == 0)
                return SampleData[baseIndex + channelIndex];

            int stride = strides[--dimension];
            RangeMapping mapping = InputMappings[dimension];

            double sample = Evaluate(fractions, indexes, strides, baseIndex, dimension, channelIndex);

            if (mapping.GetTargetFirst() == mapping.GetTargetLast())
                return sample;

            int nextIndex = baseIndex + stride;
            double nextSample = Evaluate(fractions, indexes, strides, nextIndex, dimension, channelIndex);

            if (mapping.GetTargetLast() - mapping.GetTargetFirst() == 1d)
                return InterpolateLinear(fractions[dimension], sample, nextSample);

            // indexes[dimension] is the cell index along this axis. In the first or last cell the
            // missing neighbour is extrapolated linearly from the two inner results.
            double prev1Sample = indexes[dimension] > mapping.GetTargetFirst() ? Evaluate(fractions, indexes, strides, baseIndex - stride, dimension, channelIndex) : (2d * sample) - nextSample;
            double nextNext = indexes[dimension] < mapping.GetTargetLast() - 1d ? Evaluate(fractions, indexes, strides, nextIndex + stride, dimension, channelIndex) : (2d * nextSample) - sample;

            return InterpolateCubic(fractions[dimension], prev1Sample, sample, nextSample, nextNext);
        }
    }
}

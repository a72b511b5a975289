/*
 * Gathers small helpers used by rendering and image code: option objects kept in per-element and
 * per-context dictionaries keyed by typeof(BooleanOptions), span-based number parsing, builders
 * that wrap an Element3 in effect nodes, a GIF header probe, a row-difference histogram, an
 * integer lifting filter and a system color table. The option setters read before they write, so a
 * callback-style SetOptions starts from whatever GetOptions currently yields and stores the result
 * back under the same key. The color table picks one resolver when the type initializes and sends
 * every lookup through it, either live System.Drawing getters or a fixed palette.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

/// <summary>
/// Keeps BooleanOptions in the dictionaries returned by GetMetadata and GetProperties, keyed by the
/// options type, so each element or context has one slot for them.
/// </summary>
internal static class ElementBounds {
    /// <summary>
    /// Starts from GetOptions().GetValue(), lets the callback change it, stores it back and returns
    /// the same element so calls can be chained.
    /// </summary>
    public static Element3 SetOptions(this Element3 instance, Action<BooleanOptions> configAction) {
        var options = instance.GetOptions().GetValue();
        configAction.Invoke(options);
        instance.GetMetadata()[typeof(BooleanOptions)] = options;
        return instance;
    }
    /// <summary>
    /// Same read, modify and store sequence as the Element3 overload; because the context
    /// GetOptions creates and caches options when none exist, the callback always gets an object.
    /// </summary>
    public static void SetOptions(this RenderContext instance, Action<BooleanOptions> configAction) {
        var options = instance.GetOptions().GetValue();
        configAction.Invoke(options);
        instance.GetProperties()[typeof(BooleanOptions)] = options;
    }
    /// <summary>
    /// Replaces the stored options outright without reading the old value, and returns the element
    /// for chaining.
    /// </summary>
    public static Element3 SetOptions(this Element3 instance, BooleanOptions options) {
        instance.GetMetadata()[typeof(BooleanOptions)] = options;
        return instance;
    }
    public static void SetOptions(this RenderContext instance, BooleanOptions options) {
        instance.GetProperties()[typeof(BooleanOptions)] = options;
    }
    /// <summary>
    /// A stored entry counts only when it is a BooleanOptions; otherwise, including when the key is
    /// absent, the value comes from GetInfo().GetOptions() and nothing is written to the metadata.
    /// </summary>
    public static BooleanOptions GetOptions(this Element3 instance) {
        object cache;
        if (instance.GetMetadata().TryGetValue(typeof(BooleanOptions), out cache)) {
            if (cache is BooleanOptions cachedOptions)
                return cachedOptions;
        }

        return instance.GetInfo().GetOptions();
    }
    /// <summary>
    /// Unlike the element version, a miss or an entry of another type creates a new BooleanOptions
    /// and stores it, so later calls on the same context return that same object.
    /// </summary>
    public static BooleanOptions GetOptions(this RenderContext instance) {
        object cache;
        if (instance.GetProperties().TryGetValue(typeof(BooleanOptions), out cache)) {
            if (cache is BooleanOptions cachedOptions)
                return cachedOptions;
        }

        var createdOptions = new BooleanOptions();
        instance.GetProperties()[typeof(BooleanOptions)] = createdOptions;
        return createdOptions;
    }
}

/// <summary>
/// Thin wrappers over the framework parse methods for character spans; the overloads without style
/// and provider use the invariant culture, so '.' is the decimal separator whatever the thread
/// culture is.
/// </summary>
internal static class NumberSpanExtensions {
    /// <summary>
    /// Accepts Float plus AllowThousands, so "1,234.5" parses as 1234.5; malformed input throws
    /// FormatException from double.Parse.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static double ParseDouble(this ReadOnlySpan<char> span) {
        return double.Parse(span, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static double ParseDouble(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider) {
        return double.Parse(span, style, provider);
    }

    /// <summary>
    /// Integer style allows surrounding white space and a leading sign but no thousands separators;
    /// values outside the int range throw OverflowException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int ParseInt32(this ReadOnlySpan<char> span) {
        return int.Parse(span, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int ParseInt32(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider) {
        return int.Parse(span, style, provider);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int ParseInt32(this ReadOnlySpan<char> span, int radix) {
        return RadixParser.Parse(span, radix, 0);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float ParseSingle(this ReadOnlySpan<char> span) {
        return float.Parse(span, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float ParseSingle(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider) {
        return float.Parse(span, style, provider);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static long ParseInt64(this ReadOnlySpan<char> span) {
        return long.Parse(span, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static long ParseInt64(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider) {
        return long.Parse(span, style, provider);
    }

    /// <summary>
    /// Unlike the parse methods above, the Try overloads without style arguments use the framework
    /// defaults, which follow the current culture rather than the invariant one.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseDouble(this ReadOnlySpan<char> span, out double result) {
        return double.TryParse(span, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseDouble(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider, out double result) {
        return double.TryParse(span, style, provider, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseInt32(this ReadOnlySpan<char> span, out int result) {
        return int.TryParse(span, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseInt32(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider, out int result) {
        return int.TryParse(span, style, provider, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseSingle(this ReadOnlySpan<char> span, out float result) {
        return float.TryParse(span, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseSingle(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider, out float result) {
        return float.TryParse(span, style, provider, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseInt64(this ReadOnlySpan<char> span, out long result) {
        return long.TryParse(span, out result);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool TryParseInt64(this ReadOnlySpan<char> span, System.Globalization.NumberStyles style, IFormatProvider provider, out long result) {
        return long.TryParse(span, style, provider, out result);
    }
}

/// <summary>
/// Color rule that recolors an entry when its color index belongs to the index set held by the
/// rule.
/// </summary>
sealed class TokenMatchRule : ColorMapper {
    readonly PaletteColor color;
    readonly Record indexSet;

    TokenMatchRule(PaletteColor color, Record set, ColorMapperOptions options) : base(options) {
        this.color = color;
        indexSet = set;
    }

    /// <summary>
    /// Reads the color index of the entry at index; 0 is treated as no color and never matches. A
    /// non-negative result from indexSet.GetIndex means membership, and then
    /// RuleMatcher2.ApplyColor writes the rule color to that entry and a match is reported. The
    /// other context arguments and count are not consulted.
    /// </summary>
    public override bool TryMatch(ElementProcessor ownerData, Frame2 readContext, EntryListBase writeContext, MatchScope gridContext, int index, int count) {
        var idx = writeContext[index].GetColorIndex();
        if (idx == 0)
            return false;
        if (indexSet.GetIndex(idx) > -1) {
            var c = color;
            RuleMatcher2.ApplyColor(writeContext, index, c);
            return true;
        }
        return false;
    }
}

/// <summary>
/// Each overload wraps the matrix in a BaseNode and attaches it through With, or through WithOption
/// when a placement is given, returning what those calls return.
/// </summary>
static class EffectExtensions3 {
    public static Element3 AddFilter(this Element3 dest, AffineMatrix matrix) {
        return dest.With(
            new BaseNode(matrix)
        );
    }
    public static Element3 AddFilter(this Element3 dest, AffineMatrix matrix, Placement placement) {
        return dest.WithOption(
            new BaseNode(matrix), placement
        );
    }
}

sealed class ColorTripleBuilder {
    public ColorTripleBuilder() {}

    /// <summary>
    /// Transforms the three points of the presets by their Source and passes Source along as the
    /// fourth value, so the result carries the transform that produced it; the in modifier passes
    /// the argument by read-only reference.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.AggressiveInlining)]
    public TransformedPoint Build(in AlignmentPresets outParams) => new(outParams.Source.Transform(outParams.First), outParams.Source.Transform(outParams.Second), outParams.Source.Transform(outParams.Third), outParams.Source);
}

/// <summary>
/// Overloads funnel into the first one: a color becomes an ExtentMeasure, a value with an amount
/// becomes a MeasuredMargin, and a missing anchor is computed from dest before a StyledLayer is
/// attached with With.
/// </summary>
static class LayoutEngine {
    public static Element3 ApplyStyle(this Element3 dest, Anchor anchor, EffectBase effect, IArgumentSet first, IArgumentSet second) {
        return dest.With(
            new StyledLayer(anchor, effect, first, second)
        );
    }

    /// <summary>
    /// Computes the anchor from dest itself through MatrixExtensions.Capture before delegating to
    /// the anchored overload.
    /// </summary>
    public static Element3 ApplyStyle(this Element3 dest, EffectBase effect, IArgumentSet first, IArgumentSet second) {
        return dest.ApplyStyle(MatrixExtensions.Capture(dest), effect, first, second);
    }

    public static Element3 ApplyStyle(this Element3 dest, Anchor anchor, EquatableBase value, float amount, IArgumentSet first, IArgumentSet second) {
        return dest.ApplyStyle(anchor, new MeasuredMargin(value, amount), first, second);
    }

    public static Element3 ApplyStyle(this Element3 dest, EquatableBase value, float amount, IArgumentSet first, IArgumentSet second) {
        return dest.ApplyStyle(new MeasuredMargin(value, amount), first, second);
    }

    /// <summary>
    /// ExtentMeasure(color) becomes the value, then the MeasuredMargin overload applies the amount.
    /// </summary>
    public static Element3 ApplyStyle(this Element3 dest, Anchor anchor, Color3 color, float amount, IArgumentSet first, IArgumentSet second) {
        return dest.ApplyStyle(anchor, new ExtentMeasure(color), amount, first, second);
    }

    public static Element3 ApplyStyle(this Element3 dest, Color3 color, float amount, IArgumentSet first, IArgumentSet second) {
        return dest.ApplyStyle(new ExtentMeasure(color), amount, first, second);
    }
}

/// <summary>
/// Recognizes GIF data by its six-byte header.
/// </summary>
sealed class GifDecoder : IPixelDecoder {
    public GifDecoder() {}

    [System.Runtime.CompilerServices.SpecialName]
    public int SignatureLength() => 6;

    /// <summary>
    /// Returns the codec from CodecFactory2.GetInstance() when the header matches and null
    /// otherwise, including when fewer than six bytes are supplied.
    /// </summary>
    public FormatKey Decode(ReadOnlySpan<byte> buffer) {
        if (!IsGifSignature(buffer))
            return null;
        return CodecFactory2.GetInstance();
    }

    /// <summary>
    /// The length check runs first, so indexing never passes the end of a short buffer; byte 4
    /// accepts either version digit.
    /// </summary>
    bool IsGifSignature(ReadOnlySpan<byte> buffer) {
        // GIF signature: "GIF87a" or "GIF89a"
        if (buffer.Length >= SignatureLength() &&
            buffer[0] == 0x47 && // 'G'
            buffer[1] == 0x49 && // 'I'
            buffer[2] == 0x46 && // 'F'
            buffer[3] == 0x38 && // '8'
            (buffer[4] == 0x39 || buffer[4] == 0x37) && // '9' or '7'
            buffer[5] == 0x61)   // 'a'
        {
            return true;
        }
        return false;
    }
}

sealed class ScalarOperation : BaseNode {
    readonly float scalar;

    /// <summary>
    /// The base node receives Defaults.Saturate(tint) while the field keeps the raw tint, so
    /// GetScalar returns the value as passed, not the adjusted one.
    /// </summary>
    public ScalarOperation(float tint) : base(Defaults.Saturate(tint)) {
        scalar = tint;
    }

    public float GetScalar() => scalar;
}

/// <summary>
/// Throw methods marked NoInlining keep exception construction out of their callers so hot paths
/// stay small. InvalidState and InvalidArgument both raise ImageProcessingException, while
/// InvalidData raises RenderException.
/// </summary>
static class ThrowHelper4 {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowInvalidState(string message) => throw new ImageProcessingException(message);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowInvalidData(string message) => throw new RenderException(message);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string message) => throw new NotSupportedException(message);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowInvalidArgument(string message) => throw new ImageProcessingException(message);
}

/// <summary>
/// Builds a 32-bin histogram of absolute row differences and reduces it to two figures, the highest
/// bin count and the highest occupied bin, which GetEstimate combines.
/// </summary>
sealed class HistogramAccumulator {
    /// <summary>
    /// Largest count found in any bin by the last Accumulate; starts at 0.
    /// </summary>
    int peakCount;
    /// <summary>
    /// Index of the highest non-empty bin, 0 to 31; starts at 1, which is also the value left when
    /// no bin is filled.
    /// </summary>
    int topBin;
    /// <summary>
    /// Scratch buffers handed to DifferenceKernel.Compute; differences holds exactly 16 shorts, 256
    /// bits, one AVX2 vector.
    /// </summary>
    readonly int[] sums = new int[16];
    readonly short[] differences = new short[16];
    /// <summary>
    /// One counter per bin for the row range of the current call.
    /// </summary>
    readonly int[] histogram = new int[32];

    public HistogramAccumulator() { peakCount = 0; topBin = 1; }

    /// <summary>
    /// Highest bin index, used to clamp shifted differences in the vector path.
    /// </summary>
    static readonly Vector256<short> MaxBin = Vector256.Create((short)31);

    /// <summary>
    /// Returns 0 while the peak count is 0 or 1; otherwise 510 times the top bin divided by the
    /// peak count, in integer arithmetic. Example: topBin 10 and peakCount 40 give 5100 / 40 = 127.
    /// </summary>
    public int GetEstimate() {
        var minv = peakCount;
        var maxv = topBin;
        if (minv <= 1)
            return 0;
        return 255 * 2 * maxv / minv;
    }

    /// <summary>
    /// Clears the histogram, then for each row from x up to but excluding w computes 16 differences
    /// between prevRow and curRow at the offset BlockOffsets.RowOffsets gives for that row, and
    /// bins them. Results replace those of earlier calls, since the histogram is cleared here and
    /// UpdateExtents overwrites both fields.
    /// </summary>
    public void Accumulate(Span<byte> prevRow, Span<byte> curRow, int x, int w) {
        histogram.AsSpan().Clear();
        for (int row = x; row < w; row++) {
            // Fills the 16 differences for this row from the two row slices.
            DifferenceKernel.Compute(
                prevRow.Slice(BlockOffsets.RowOffsets[row]),
                curRow.Slice(BlockOffsets.RowOffsets[row]),
                differences, sums);

            // Both branches map each difference d to bin min(|d| >> 3, 31): a difference of -100
            // gives 100 >> 3 = 12, and 300 gives 37, clamped to 31.
            if (Avx2.IsSupported) {
                // Reads the 16-short array as one 256-bit vector, takes absolute values and treats
                // the result as signed shorts again for the arithmetic shift.
                var s = Vector256.AsInt16<ushort>(Avx2.Abs(
                    Vector256.AsInt16<byte>(
                        Unsafe.As<short, Vector256<byte>>(
                            ref MemoryMarshal.GetArrayDataReference(differences)))));
                var shifted = Avx2.ShiftRightArithmetic(s, 3);
                var clamped  = Avx2.Min(shifted, MaxBin);
                // Writes the clamped bins back into the same array so the counting loop below can
                // read them as plain shorts.
                Unsafe.As<short, Vector256<short>>(
                    ref MemoryMarshal.GetArrayDataReference(differences)) = clamped;

                for (int j = 0; j < 16; j++) {
                    int val = differences[j];
                    histogram[val]++;
                }
            }
            else {
                // Scalar path for processors without AVX2, with the same binning.
                for (int j = 0; j < 16; j++) {
                    int af = ClampTo(Math.Abs(differences[j]) >> 3, 31);
                    histogram[af]++;
                }
            }
        }

        UpdateExtents(histogram);
    }

    /// <summary>
    /// Raises the other accumulator's two figures to at least this one's values; this instance is
    /// left unchanged.
    /// </summary>
    public void MergeFrom(HistogramAccumulator other) {
        if (peakCount > other.peakCount) other.peakCount = peakCount;
        if (topBin > other.topBin) other.topBin = topBin;
    }

    /// <summary>
    /// Scans all 32 bins once: the peak count is the largest frequency and the top bin is the last
    /// index with a nonzero count. Example: counts 5 at bin 0, 9 at bin 3 and 2 at bin 7 give
    /// peakCount 9 and topBin 7. If every bin is empty, peakCount becomes 0 and topBin 1.
    /// </summary>
    void UpdateExtents(int[] histo) {
        int initMin = 0;
        int initMax = 1;
        for (int i = 0; i <= 31; i++) {
            int freq = histo[i];
            if (freq > 0 && freq > initMin)
                initMin = freq;
            if (freq > 0)
                initMax = i;
        }
        peakCount = initMin;
        topBin = initMax;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    static int ClampTo(int val, int max) => val <= max ? val : max;
}

/// <summary>
/// Integer lifting filter with two-tap lengths that rebuilds one interleaved sequence from two
/// input sequences, using adds and shifts so results stay exact integers.
/// </summary>
sealed class SimpleMappingEntry : PixelFilterBase {
    public SimpleMappingEntry() {}

    /// <summary>
    /// Lengths, offsets, anchors and spans are fixed at 2 or 1 for this filter.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int LowPassLength() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int HighPassLength() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int LowPassOffset() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int HighPassOffset() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int LowPassAnchor() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int HighPassAnchor() => 1;
    [System.Runtime.CompilerServices.SpecialName]
    public override int LowPassSpan() => 2;
    [System.Runtime.CompilerServices.SpecialName]
    public override int HighPassSpan() => 2;

    /// <summary>
    /// Reports the reversible kind, matching IsReversible below.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int Kind() => WaveletKinds.Reversible;
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReversible() => true;

    /// <summary>
    /// Writes data samples into the even output positions (outputStart, then every 2 * outputStep)
    /// and neighbor samples into the odd ones, in two passes: evens first, because each odd value
    /// needs the evens on both sides. length is the total number of output samples.
    /// </summary>
    public override void Filter(
        int[] data, int dataStart, int dataLength, int dataStep,
        int[] neighbors, int neighborStart, int neighborLength, int neighborStep,
        int[] output, int outputStart, int outputStep)
    {
        int outIdx, neighborIdx, dataIdx, i;
        int length = dataLength + neighborLength;
        int step2 = 2 * outputStep;

        dataIdx = dataStart;
        neighborIdx = neighborStart;
        outIdx = outputStart;
        // At the left edge the single neighbor counts twice: (n + 1) >> 1 equals (2n + 2) >> 2,
        // since + binds tighter than >>. With one sample in total the data value is copied
        // unchanged.
        if (length > 1) {
            output[outIdx] = data[dataIdx] - (neighbors[neighborIdx] + 1 >> 1);
        } else {
            output[outIdx] = data[dataIdx];
        }

        dataIdx += dataStep;
        neighborIdx += neighborStep;
        outIdx += step2;
        // Interior even samples subtract the rounded quarter of their two adjacent neighbors, (a +
        // b + 2) >> 2; the shift floors negative sums too.
        for (i = 2; i < length - 1; i += 2) {
            output[outIdx] = data[dataIdx] - (neighbors[neighborIdx - neighborStep] + neighbors[neighborIdx] + 2 >> 2);
            dataIdx += dataStep;
            neighborIdx += neighborStep;
            outIdx += step2;
        }

        // For odd totals the last even sample has only a left neighbor, which is doubled as at the
        // left edge.
        if (length % 2 == 1 && length > 2) {
            output[outIdx] = data[dataIdx] - (2 * neighbors[neighborIdx - neighborStep] + 2 >> 2);
        }

        // Second pass: each odd sample adds the floored mean of the even samples around it.
        // Example with data [10, 20] and neighbors [4], length 3: output[0] = 10 - 2 = 8,
        // output[2] = 20 - (10 >> 2) = 18, then output[1] = 4 + (26 >> 1) = 17, giving [8, 17,
        // 18].
        neighborIdx = neighborStart;
        outIdx = outputStart + outputStep;
        for (i = 1; i < length - 1; i += 2) {
            output[outIdx] = neighbors[neighborIdx] + (output[outIdx - outputStep] + output[outIdx + outputStep] >> 1);
            neighborIdx += neighborStep;
            outIdx += step2;
        }

        // For even totals the last odd sample has no even sample to its right and takes only the
        // left one.
        if (length % 2 == 0 && length > 1) {
            output[outIdx] = neighbors[neighborIdx] + output[outIdx - outputStep];
        }
    }

    /// <summary>
    /// Mirror of Filter with the parities swapped: data samples go to the odd positions and
    /// neighbor samples to the even ones, and the odd positions are computed first since the evens
    /// depend on them.
    /// </summary>
    public override void FilterInPlace(
        int[] data, int dataStart, int dataLength, int dataStep,
        int[] neighbors, int neighborStart, int neighborLength, int neighborStep,
        int[] output, int outputStart, int outputStep)
    {
        int outIdx, neighborIdx, dataIdx, i;
        int length = dataLength + neighborLength;
        int step2 = 2 * outputStep;

        dataIdx = dataStart;
        neighborIdx = neighborStart;
        outIdx = outputStart + outputStep;
        // Odd sample k subtracts the rounded quarter of neighbors k and k + 1, the even positions
        // on either side of it.
        for (i = 1; i < length - 1; i += 2) {
            output[outIdx] = data[dataIdx] - (neighbors[neighborIdx] + neighbors[neighborIdx + neighborStep] + 2 >> 2);
            dataIdx += dataStep;
            neighborIdx += neighborStep;
            outIdx += step2;
        }

        // For even totals the last odd sample has only the neighbor before it, counted twice.
        if (length > 1 && length % 2 == 0) {
            output[outIdx] = data[dataIdx] - (2 * neighbors[neighborIdx] + 2 >> 2);
        }

        neighborIdx = neighborStart;
        outIdx = outputStart;
        // The first even sample has only the odd sample to its right; with a single sample in
        // total it becomes half the neighbor value, floored.
        if (length > 1) {
            output[outIdx] = neighbors[neighborIdx] + output[outIdx + outputStep];
        } else {
            output[outIdx] = neighbors[neighborIdx] >> 1;
        }

        neighborIdx += neighborStep;
        outIdx += step2;
        // Remaining even samples add the floored mean of the odd samples on both sides; for odd
        // totals the last one takes only its left odd neighbor.
        for (i = 2; i < length - 1; i += 2) {
            output[outIdx] = neighbors[neighborIdx] + (output[outIdx - outputStep] + output[outIdx + outputStep] >> 1);
            neighborIdx += neighborStep;
            outIdx += step2;
        }

        if (length % 2 == 1 && length > 1) {
            output[outIdx] = neighbors[neighborIdx] + output[outIdx - outputStep];
        }
    }

    /// <summary>
    /// Accepts a region when v1 is at least 2 and v2 at least 1 for an even numResolution, or when
    /// both are at least 2 for an odd one.
    /// </summary>
    public override bool IsValidRegion(int v1, int v2, int numResolution) {
        if ((numResolution % 2) == 0) {
            if (v1 >= 2 && v2 >= 1) {
                return true;
            }
            return false;
        } else {
            if (v1 >= 2 && v2 >= 2) {
                return true;
            }
            return false;
        }
    }

    public override string ToString() => StringResources.GetString(1104389388);
}

/// <summary>
/// Single shared format descriptor whose names, description, MIME types and extensions come from
/// resources and FormatNameLists.
/// </summary>
sealed class NullFormat : ProviderBase<OptionalValueHolder>, FormatKey {
    /// <summary>
    /// Private constructor plus a static instance make every GetInstance call return the same
    /// object.
    /// </summary>
    NullFormat() {}
    static readonly NullFormat instance = new NullFormat();
    public static NullFormat GetInstance() => instance;

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDisplayName() => StringResources.GetString(1104301422);
    [System.Runtime.CompilerServices.SpecialName]
    public string GetDescription() => StringResources.GetString(1104326706);
    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<string> GetMimeTypes() => FormatNameLists.MimeTypes;
    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<string> GetFileExtensions() => FormatNameLists.Extensions;
    /// <summary>
    /// Returns a new OptionalValueHolder on each call; nothing is shared through the singleton.
    /// </summary>
    public OptionalValueHolder CreateInstance() => new();
}

/// <summary>
/// Cursor over a byte array exposed through IBitAccessor; being a struct, a copy keeps its own
/// position while sharing the array.
/// </summary>
struct ByteCursor : IBitAccessor {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly byte[] buffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    int position;

    internal ByteCursor(byte[] storage, int index = 0) {
        buffer = storage;
        position = index;
    }

    /// <summary>
    /// There are no bounds checks beyond the array's own, so reading at a position moved outside
    /// the array throws IndexOutOfRangeException.
    /// </summary>
    public byte GetCurrent() => buffer[position];
    public void SetCurrent(byte value) => buffer[position] = value;

    /// <summary>
    /// The interface capacity is the byte at the cursor; setting it keeps only the low 8 bits, so
    /// 300 is stored as 44.
    /// </summary>
    int IBitAccessor.Capacity() => GetCurrent();
    void IBitAccessor.SetCapacity(int value) => SetCurrent((byte)value);

    /// <summary>
    /// Reset moves the cursor one byte forward and Flush one byte back; neither touches the data.
    /// </summary>
    public void Reset() => position++;
    public void Flush() => position--;

    /// <summary>
    /// Formats the current byte with a resource pattern, passing the byte and its text from
    /// IndexHelper.ToRadixString with 8 as the radix, in the invariant culture.
    /// </summary>
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResources.GetString(1104353455), GetCurrent(), IndexHelper.ToRadixString(GetCurrent(), 8));
}

/// <summary>
/// Puts slots that have a secondary value first, ordered by primary.Key.Order; slots without one go
/// last and compare equal to each other, and a null slot compares equal to anything.
/// </summary>
struct SortKeyComparer : IComparer<PairSlot> {
    public readonly int Compare(PairSlot x, PairSlot y) {
        if (x == null || y == null)
            return 0;
        if (x.secondary == null)
            return y.secondary != null ? 1 : 0;
        if (y.secondary == null)
            return -1;

        return x.primary.Key.Order.CompareTo(y.primary.Key.Order);
    }
}

/// <summary>
/// Image factory that reports itself disabled and creates bitmap resources from raw data.
/// </summary>
sealed class CodecFactory : IImageFactory, IHasFlag {
    public CodecFactory() {}

    /// <summary>
    /// Shared instance used by RegisterDefault, so repeated registration passes the same object to
    /// the registry.
    /// </summary>
    static readonly IImageFactory instance = new CodecFactory();

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() => false;

    public static void RegisterDefault() => ImageFactoryRegistry.Register(instance);

    /// <summary>
    /// Wraps width, height and the byte array in a new BitmapResource; no size checks happen here.
    /// </summary>
    public ResolverBase CreateImage(int width, int height, byte[] data) => new BitmapResource(width, height, data);

    /// <summary>
    /// Conversion is left entirely to BitmapImage.TryWrap.
    /// </summary>
    public ChannelLayout Convert(object source) => BitmapImage.TryWrap(source);
}

/// <summary>
/// Resource backed by a file whose path is stored as given and resolved against the current
/// resource root on each access.
/// </summary>
sealed class FileSystemSource : ResourceSource {
    readonly string filePath;

    internal FileSystemSource(AssemblyResolver owner, ResourceFolder parent, string filePath) : base(owner, parent) {
        this.filePath = filePath;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string FilePath() => filePath;

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Extension() => Path.GetExtension(filePath);

    /// <summary>
    /// Combines the directory from ResourceRoot.GetCurrent() with the stored path at call time, so
    /// a different current root changes which file is examined.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override DateTime LastWriteTimeUtc() => File.GetLastWriteTimeUtc(Path.Combine(ResourceRoot.GetCurrent().GetDirectory(), filePath));

    /// <summary>
    /// Resolves the path as a URI relative to the root directory and opens the resulting local path
    /// read-only; the caller must dispose the returned stream.
    /// </summary>
    internal override Stream OpenStream() => File.OpenRead(new Uri(new Uri(ResourceRoot.GetCurrent().GetDirectory()), filePath).LocalPath);
}

/// <summary>
/// Looks up system colors by enum key or by name through a resolver chosen once when the class
/// initializes.
/// </summary>
static class SystemColorTable {
    /// <summary>
    /// Maps each static field name of the SystemColor type to its value, with names matched
    /// regardless of letter case.
    /// </summary>
    static readonly Dictionary<string, SystemColor> colorsByName
        = ReflectionHelpers.GetStaticFieldsOfType(typeof(SystemColor))
           .ToDictionary(
               f => f.Name,
               f => (SystemColor)f.GetValue(null),
               StringComparer.OrdinalIgnoreCase);

    static readonly IColorResolver resolver = CreateResolver();

    /// <summary>
    /// Uses live system colors only when GraphicsSupport.IsGdiAvailable holds; otherwise the fixed
    /// palette.
    /// </summary>
    static IColorResolver CreateResolver() {
        if (GraphicsSupport.IsGdiAvailable)
            return CreateSystemResolver();

        return new FallbackColorResolver();
    }

    /// <summary>
    /// An empty WindowText color is taken to mean that system colors cannot be read.
    /// </summary>
    static bool HasSystemColors()
    {
        return !System.Drawing.SystemColors.WindowText.IsEmpty;
    }

    /// <summary>
    /// Any exception while probing falls back to the fixed palette, so resolver creation does not
    /// throw here.
    /// </summary>
    static IColorResolver CreateSystemResolver() {
        try {
            if (HasSystemColors())
                return new SystemColorResolver();
            else
                return new FallbackColorResolver();
        } catch {
            return new FallbackColorResolver();
        }
    }

    public static bool TryGetColor(SystemColor key, out PaletteEntry argbColor) {
        return resolver.TryResolve(key, out argbColor);
    }

    /// <summary>
    /// Null or empty names and names not in the table give false with a default entry; known names
    /// are resolved like the enum overload.
    /// </summary>
    public static bool TryGetColor(string a, out PaletteEntry b) {
        SystemColor c;
        if (!string.IsNullOrEmpty(a) && colorsByName.TryGetValue(a, out c))
            return resolver.TryResolve(c, out b);
        else {
            b = default(PaletteEntry);
            return false;
        }
    }

    /// <summary>
    /// Holds one getter delegate per SystemColor value, indexed by the value's integer form.
    /// </summary>
    sealed class SystemColorResolver : IColorResolver {
        readonly Func<System.Drawing.Color>[] getters;

        /// <summary>
        /// Binds each public static System.Drawing.SystemColors property of type Color whose name
        /// matches a SystemColor name; the key's integer value indexes the array, so it must be
        /// below the number of names. Keys with no matching property keep a null slot.
        /// </summary>
        public SystemColorResolver() {
            getters = new Func<System.Drawing.Color>[colorsByName.Count];
            var properties
                = typeof(System.Drawing.SystemColors)
                  .GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (var propertyInfo in properties) {
                if (propertyInfo.PropertyType != typeof(System.Drawing.Color))
                    continue;
                if (!colorsByName.TryGetValue(propertyInfo.Name, out var colorKey))
                    continue;
                // A delegate over the getter means each lookup reads the current system color
                // rather than a value captured here.
                getters[(int)colorKey] = (Func<System.Drawing.Color>)Delegate.CreateDelegate(typeof(Func<System.Drawing.Color>), propertyInfo.GetGetMethod());
            }
        }

        /// <summary>
        /// Out-of-range keys and keys without a bound getter give false and a default entry;
        /// otherwise the getter's Color is converted to PaletteEntry.
        /// </summary>
        public bool TryResolve(SystemColor key, out PaletteEntry argbColor) {
            int index = (int)key;
            if (index < 0 || index >= getters.Length) {
                argbColor = default(PaletteEntry);
                return false;
            }

            var res = getters[index];
            if (res != null) {
                argbColor = (PaletteEntry)res.Invoke();
                return true;
            }

            argbColor = default(PaletteEntry);
            return false;
        }
    }

    /// <summary>
    /// Fixed palette of 33 entries indexed by the key's integer value, so keys 0 to 32 always
    /// resolve.
    /// </summary>
    sealed class FallbackColorResolver : IColorResolver {
        /// <summary>
        /// Each entry has 255 as its first argument; the order must follow the SystemColor
        /// numbering, since lookup is by position.
        /// </summary>
        readonly PaletteEntry[] colors = new PaletteEntry[]
        {
            new PaletteEntry(255, 180, 180, 180),
            new PaletteEntry(255, 153, 180, 209),
            new PaletteEntry(255, 0, 0, 0),
            new PaletteEntry(255, 171, 171, 171),
            new PaletteEntry(255, 240, 240, 240),
            new PaletteEntry(255, 255, 255, 255),
            new PaletteEntry(255, 160, 160, 160),
            new PaletteEntry(255, 240, 240, 240),
            new PaletteEntry(255, 160, 160, 160),
            new PaletteEntry(255, 105, 105, 105),
            new PaletteEntry(255, 227, 227, 227),
            new PaletteEntry(255, 255, 255, 255),
            new PaletteEntry(255, 0, 0, 0),
            new PaletteEntry(255, 0, 0, 0),
            new PaletteEntry(255, 185, 209, 234),
            new PaletteEntry(255, 215, 228, 242),
            new PaletteEntry(255, 109, 109, 109),
            new PaletteEntry(255, 51, 153, 255),
            new PaletteEntry(255, 255, 255, 255),
            new PaletteEntry(255, 0, 102, 204),
            new PaletteEntry(255, 244, 247, 252),
            new PaletteEntry(255, 191, 205, 219),
            new PaletteEntry(255, 67, 78, 84),
            new PaletteEntry(255, 255, 255, 225),
            new PaletteEntry(255, 0, 0, 0),
            new PaletteEntry(255, 240, 240, 240),
            new PaletteEntry(255, 240, 240, 240),
            new PaletteEntry(255, 51, 153, 255),
            new PaletteEntry(255, 0, 0, 0),
            new PaletteEntry(255, 200, 200, 200),
            new PaletteEntry(255, 255, 255, 255),
            new PaletteEntry(255, 100, 100, 100),
            new PaletteEntry(255, 0, 0, 0),
        };

        public FallbackColorResolver() { }

        /// <summary>
        /// Out-of-range keys give false and a default entry; no live system lookup happens here.
        /// </summary>
        public bool TryResolve(SystemColor key, out PaletteEntry argbColor) {
            int index = (int)key;
            if (index < 0 || index >= colors.Length) {
                argbColor = default(PaletteEntry);
                return false;
            }

            argbColor = colors[index];
            return true;
        }
    }

    /// <summary>
    /// Lookup contract shared by both resolvers.
    /// </summary>
    interface IColorResolver {
        bool TryResolve(SystemColor key, out PaletteEntry argbColor);
    }
}

using System;
using System.Runtime.CompilerServices;

internal static class Histogram {
    /// <summary>
    /// Rows start stride entries apart and only the first width entries of each row are read, so
    /// histogram needs at least (height - 1) * stride + width entries. Counts are only incremented,
    /// never cleared, so repeated calls accumulate. Every mapped index must lie inside counts.
    /// </summary>
    private static void CountBucketsCore(Span<uint> histogram, int stride, int width, int height, int inputDepth, int inputMax, Span<int> counts) {
        int num = 0;
        while (height-- > 0) {
            for (int i = 0; i < width; i++) {
                // Depth and maximum are narrowed to sbyte, so they must fit in -128..127.
                int num2 = MathUtil.clju((sbyte)inputDepth, (sbyte)inputMax, histogram[num + i]);
                ref int num3 = ref counts[num2];
                num3++;
            }
            num += stride;
        }
    }
    private static void CountBytesCore(Span<uint> histogram, int stride, int width, int height, int inputDepth, Span<int> counts) {
        int num = 0;
        while (height-- > 0) {
            for (int i = 0; i < width; i++) {
                int num2 = MathUtil.cljt((sbyte)inputDepth, histogram[num + i]);
                ref int num3 = ref counts[num2];
                num3++;
            }
            num += stride;
        }
    }

    /// <summary>
    /// Counts into the histogram buffer
    /// </summary>
    /// <param name="histogram">A buffer</param>
    /// <param name="stride">The stride.</param>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    /// <param name="inputDepth">Input depth.</param>
    /// <param name="inputMax">Input maximum.</param>
    /// <param name="counts">counts buffer</param>
    public static void CountBuckets(Span<uint> histogram, int stride, int width, int height, int inputDepth, int inputMax, Span<int> counts) {
        CountBucketsCore(histogram, stride, width, height, inputDepth, inputMax, counts);
    }

    /// <summary>
    /// Counts into the histogram buffer
    /// </summary>
    /// <param name="histogram">A buffer</param>
    /// <param name="stride">The stride.</param>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    /// <param name="inputDepth">Input depth.</param>
    /// <param name="counts">counts buffer</param>
    public static void CountBytes(Span<uint> histogram, int stride, int width, int height, int inputDepth, Span<int> counts) {
        CountBytesCore(histogram, stride, width, height, inputDepth, counts);
    }
}

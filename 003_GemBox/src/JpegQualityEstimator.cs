/*
 * Converts between a 0 to 100 quality setting and 64-entry quantization tables scaled from one of
 * two built-in base tables. CreateLumaTable and CreateChromaTable turn a quality into a percentage
 * scale and multiply each base entry by it. EstimateQuality goes the other way: it averages each
 * entry's ratio to its base entry and inverts the same scale formula.
 */
using System;
using System.Runtime.CompilerServices;

internal static class JpegQualityEstimator
{
    public static ReadOnlySpan<byte> LumaBaseTable()
    {
        return new byte[64]
        {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12,
            14, 19, 26, 58, 60, 55, 14, 13, 16, 24,
            40, 57, 69, 56, 14, 17, 22, 29, 51, 87,
            80, 62, 18, 22, 37, 56, 68, 109, 103, 77,
            24, 35, 55, 64, 81, 104, 113, 92, 49, 64,
            78, 87, 103, 121, 120, 101, 72, 92, 95, 98,
            112, 100, 103, 99
        };
    }

    public static ReadOnlySpan<byte> ChromaBaseTable()
    {
        return new byte[64]
        {
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21,
            26, 66, 99, 99, 99, 99, 24, 26, 56, 99,
            99, 99, 99, 99, 47, 66, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99
        };
    }

    public static int EstimateQuality(ref QuantTable a, ReadOnlySpan<byte> b)
    {
        double result;
        double num = 0.0;
        if (a.IsUniform(1))
        {
            return 100;
        }
        for (int i = 0; i < 64; i++)
        {
            // Each entry becomes a percentage of its base entry; a zero entry counts as 999.99.
            result = (((int)a[i] == 0) ? 999.99 : (100.0 * (a[i] / b[i])));
            num += result;
        }
        num /= 64.0;
        // Inverts QualityToScale: an average of 50 gives (200 - 50) / 2 = 75, and an average of
        // 200 gives 5000 / 200 = 25.
        int value = ((!(num <= 100.0)) ? ((int)Math.Round(5000.0 / num)) : ((int)Math.Round((200.0 - num) / 2.0)));
        return MathHelper.Clamp(value, 1, 100);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int EstimateLumaQuality(ref QuantTable a)
    {
        return EstimateQuality(ref a, LumaBaseTable());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int EstimateChromaQuality(ref QuantTable a)
    {
        return EstimateQuality(ref a, ChromaBaseTable());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int QualityToScale(int a)
    {
        // From 50 upward the scale falls linearly and reaches 0 at quality 100; below 50 it grows
        // as 5000 / quality, so 25 gives 200.
        if (a >= 50)
        {
            return 200 - a * 2;
        }
        return 5000 / a;
    }

    private static QuantTable ScaleTable(int a, ReadOnlySpan<byte> b)
    {
        QuantTable result = default(QuantTable);
        for (int i = 0; i < 64; i++)
        {
            // Adding 50 rounds to the nearest percent: base 16 at scale 50 gives (800 + 50) / 100
            // = 8. Clamping keeps entries within 1 to 255, so a scale of 0 still yields 1.
            int num = (b[i] * a + 50) / 100;
            result[i] = MathHelper.Clamp(num, 1, 255);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static QuantTable CreateLumaTable(int a)
    {
        return ScaleTable(QualityToScale(a), LumaBaseTable());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static QuantTable CreateChromaTable(int a)
    {
        return ScaleTable(QualityToScale(a), ChromaBaseTable());
    }
}

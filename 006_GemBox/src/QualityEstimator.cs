/*
 * Converts between a quality level and 64-entry quantization tables by comparing against, or
 * scaling, the luma and chroma reference tables defined here. EstimateQuality averages each
 * entry's percentage of the reference and then inverts the same two-branch rule that
 * GetScaleFactor and ScaleTable use when building tables. Because both directions share that
 * mapping, building a table for a quality and estimating it again lands near the starting value.
 */
using System;
using System.Runtime.CompilerServices;

internal static class QualityEstimator
{
    public static System.ReadOnlySpan<byte> StandardLumaTable()
    {
        return new byte[64] {
            16, 11, 10, 16, 24, 40, 51, 61,
            12, 12, 14, 19, 26, 58, 60, 55,
            14, 13, 16, 24, 40, 57, 69, 56,
            14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77,
            24, 35, 55, 64, 81, 104, 113, 92,
            49, 64, 78, 87, 103, 121, 120, 101,
            72, 92, 95, 98, 112, 100, 103, 99,
        };
    }

    public static System.ReadOnlySpan<byte> StandardChromaTable()
    {
        return new byte[64] {
            17, 18, 24, 47, 99, 99, 99, 99,
            18, 21, 26, 66, 99, 99, 99, 99,
            24, 26, 56, 99, 99, 99, 99, 99,
            47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99,
        };
    }

    public static int EstimateQuality(ref QuantTable quantTable, System.ReadOnlySpan<byte> standardQuantTable)
    {
        double hsf;
        double sum = 0;
        // When quantTable.cfxa(1) is true, the estimate is 100 and no entries are examined.
        if (quantTable.cfxa(1))
        {
            return 100;
        }

        for (int i = 0; i < 64; i++)
        {
            // The indexer yields float, so the ratio keeps its fraction. A zero entry counts as
            // 999.99, which raises the average and lowers the estimate.
            if ((int)quantTable[i] != 0)
            {
                hsf = 100 * (quantTable[i] / standardQuantTable[i]);
            }
            else
            {
                hsf = 999.99;
            }
            sum += hsf;
        }
        // An average of 100 (a table equal to the reference) gives 50, an average of 50 gives 75,
        // and 200 gives 5000 / 200 = 25. The result then goes to BitMath.oup with bounds 1 and
        // 100.
        sum = sum / 64;
        int quality;
        if (sum <= 100.0)
        {
            quality = (int)Math.Round((200.0 - sum) / 2.0);
        }
        else
        {
            quality = (int)Math.Round(5000.0 / sum);
        }
        return BitMath.oup(quality, 1, 100);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int EstimateLumaQuality(ref QuantTable quantTable)
    {
        return EstimateQuality(ref quantTable, StandardLumaTable());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int EstimateChromaQuality(ref QuantTable quantTable)
    {
        return EstimateQuality(ref quantTable, StandardChromaTable());
    }

    /// <summary>
    /// Quality 75 gives 200 − 150 = 50, and 25 gives 5000 / 25 = 200. Quality must be at least 1
    /// here, since 0 would divide by zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetScaleFactor(int quality)
    {
        if (quality >= 50)
        {
            return 200 - quality * 2;
        }
        else
        {
            return 5000 / quality;
        }
    }

    private static QuantTable ScaleTable(int hsf, System.ReadOnlySpan<byte> standardQuantTable)
    {
        var quantTable = new QuantTable();
        for (var i = 0; i < 64; i++)
        {
            // Adding 50 before the integer division rounds to the nearest whole value: reference
            // 16 at factor 50 gives (800 + 50) / 100 = 8. The value is then passed to BitMath.oup
            // with bounds 1 and 255 and stored as float.
            var scaled = ((standardQuantTable[i] * hsf) + 50) / 100;
            quantTable[i] = (float)BitMath.oup(scaled, 1, 255);
        }
        return quantTable;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static QuantTable GetLumaTable(int quality)
    {
        int hsf = GetScaleFactor(quality);
        return ScaleTable(hsf, StandardLumaTable());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static QuantTable GetChromaTable(int quality)
    {
        int hsf = GetScaleFactor(quality);
        return ScaleTable(hsf, StandardChromaTable());
    }
}

/*
 * Computes one level of a one-dimensional lifting wavelet transform on strided float arrays,
 * splitting a signal into low-pass and high-pass halves, and supplies fixed kernel parameters and
 * tap arrays to FloatKernelBase. ApplyForward and ApplyInverse run the same four lifting passes
 * (predict, update, predict, update) with the CDF 9/7 coefficients, then a scaling pass. The two
 * methods differ only in which sample parity goes to the high-pass output. Each pass reads the
 * outputs of the one before, so the passes must run in the order written. At the signal ends the
 * code mirrors the signal, which doubles the one neighbour that exists.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class Cdf97Wavelet : FloatKernelBase
{
    public Cdf97Wavelet()
    {
    }

    public override int __neacc9d87c637a4e61fabedad()
    {
        return 4;
    }

    public override int GetTopPadding()
    {
        return 4;
    }

    public override int GetChannelCount()
    {
        return 3;
    }

    public override int GetLeftPadding()
    {
        return 3;
    }

    public override int GetStrideOffset()
    {
        return 3;
    }

    public override int GetSampleCount()
    {
        return 3;
    }

    public override int __nbbdec7aefe5df7edbbd611c8()
    {
        return 4;
    }

    public override int __n59e2c2fea5c45130caef5c47()
    {
        return 4;
    }

    public override int GetBottomPadding()
    {
        return Defaults.ojm;
    }

    public override bool IsSeparable()
    {
        return false;
    }

    public override int GetKernelLength()
    {
        return 0;
    }

    /// <summary>
    /// Symmetric seven-tap array returned directly by HorizontalKernel, so one array is shared by
    /// every caller and instance, and any write into it is seen by all of them.
    /// </summary>
    private static readonly float[] horizontalTaps = new float[]
    {
        -0.091271766F,
        -0.057543527F,
        0.59127176F,
        1.115087F,
        0.59127176F,
        -0.057543527F,
        -0.091271766F
    };

    /// <summary>
    /// Source samples at odd positions become high-pass values and samples at even positions become
    /// low-pass values. For length n, low receives (n + 1) / 2 values and high receives n / 2.
    /// Example, length 5: high gets samples 1 and 3, and low gets samples 0, 2 and 4. Each output
    /// array uses its own offset and stride, independent of the source stride.
    /// </summary>
    public override void ApplyForward(float[] source, int sourceOffset, int length, int sourceStride, float[] low, int lowOffset, int lowStride, float[] high, int highOffset, int highStride)
    {
        int step = 2 * sourceStride;
        int sourceIndex = sourceOffset + sourceStride;
        int lowIndex = lowOffset;
        int highIndex = highOffset;
        // First predict pass: each odd sample plus -1.5861343 times the sum of its two even
        // neighbours. The loop stops before the last sample, so the right neighbour always exists.
        for (int pos = 1; pos < length - 1; pos += 2)
        {
            high[highIndex] = source[sourceIndex] + -1.5861343F * (source[sourceIndex - sourceStride] + source[sourceIndex + sourceStride]);
            sourceIndex += step;
            highIndex += highStride;
        }
        // With an even length the last odd sample has no right neighbour. Mirroring repeats the
        // left one, which doubles the coefficient to -3.1722686.
        if (length % 2 == 0)
        {
            high[highIndex] = source[sourceIndex] + -3.1722686F * source[sourceIndex - sourceStride];
        }
        sourceIndex = sourceOffset;
        lowIndex = lowOffset;
        highIndex = highOffset;
        // First update pass. The first even sample has only one high neighbour, so its coefficient
        // is doubled (-0.105960235 = 2 × -0.052980117). A single-sample signal has no high value
        // and is copied through unchanged.
        if (length > 1)
        {
            low[lowIndex] = source[sourceIndex] + -0.105960235F * high[highIndex];
        }
        else
        {
            low[lowIndex] = source[sourceIndex];
        }
        sourceIndex += step;
        lowIndex += lowStride;
        highIndex += highStride;
        for (int pos = 2; pos < length - 1; pos += 2)
        {
            low[lowIndex] = source[sourceIndex] + -0.052980117F * (high[highIndex - highStride] + high[highIndex]);
            sourceIndex += step;
            lowIndex += lowStride;
            highIndex += highStride;
        }
        // With an odd length above 2, the last even sample has only a left high neighbour and gets
        // the doubled coefficient.
        if (length % 2 == 1 && length > 2)
        {
            low[lowIndex] = source[sourceIndex] + -0.105960235F * high[highIndex - highStride];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        // Second predict pass, done in place on the high values: it adds 0.8829111 times the two
        // neighbouring low values and doubles to 1.7658222 at an even-length end.
        for (int pos = 1; pos < length - 1; pos += 2)
        {
            high[highIndex] += 0.8829111F * (low[lowIndex] + low[lowIndex + lowStride]);
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length % 2 == 0)
        {
            high[highIndex] += 1.7658222F * low[lowIndex];
        }
        // Second update pass, with the same boundary rule, coefficient 0.44350687 and its double
        // 0.88701373.
        lowIndex = lowOffset;
        highIndex = highOffset;
        if (length > 1)
        {
            low[lowIndex] += 0.88701373F * high[highIndex];
        }
        lowIndex += lowStride;
        highIndex += highStride;
        for (int pos = 2; pos < length - 1; pos += 2)
        {
            low[lowIndex] += 0.44350687F * (high[highIndex - highStride] + high[highIndex]);
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length % 2 == 1 && length > 2)
        {
            low[lowIndex] += 0.88701373F * high[highIndex - highStride];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        // The loop scales length / 2 low/high pairs. An odd length leaves one extra low value,
        // which is scaled after the loop. For length 1 that value stays unscaled, matching the
        // plain copy above.
        for (int pos = 0; pos < length >> 1; pos++)
        {
            low[lowIndex] *= 0.8128931F;
            high[highIndex] *= 1.2301741F;
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length % 2 == 1 && length != 1)
        {
            low[lowIndex] *= 0.8128931F;
        }
    }

    /// <summary>
    /// Runs the same passes and coefficients as ApplyForward with parity swapped: even-position
    /// samples become high values and odd-position samples become low values. High receives (n + 1)
    /// / 2 values and low receives n / 2. Example, length 4: high gets samples 0 and 2, and low
    /// gets samples 1 and 3. A single sample is doubled into high, and low is not written.
    /// </summary>
    public override void ApplyInverse(float[] source, int sourceOffset, int length, int sourceStride, float[] low, int lowOffset, int lowStride, float[] high, int highOffset, int highStride)
    {
        int step = 2 * sourceStride;
        int sourceIndex = sourceOffset;
        int lowIndex = lowOffset;
        int highIndex = highOffset;
        // Sample 0 has only a right neighbour, so mirroring doubles its predict coefficient.
        if (length > 1)
        {
            high[highIndex] = source[sourceIndex] + -3.1722686F * source[sourceIndex + sourceStride];
        }
        else
        {
            high[highIndex] = source[sourceIndex] * 2F;
        }
        sourceIndex += step;
        highIndex += highStride;
        for (int pos = 2; pos < length - 1; pos += 2)
        {
            high[highIndex] = source[sourceIndex] + -1.5861343F * (source[sourceIndex - sourceStride] + source[sourceIndex + sourceStride]);
            sourceIndex += step;
            highIndex += highStride;
        }
        if (length % 2 == 1 && length > 1)
        {
            high[highIndex] = source[sourceIndex] + -3.1722686F * source[sourceIndex - sourceStride];
        }
        sourceIndex = sourceOffset + sourceStride;
        lowIndex = lowOffset;
        highIndex = highOffset;
        for (int pos = 1; pos < length - 1; pos += 2)
        {
            low[lowIndex] = source[sourceIndex] + -0.052980117F * (high[highIndex] + high[highIndex + highStride]);
            sourceIndex += step;
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length > 1 && length % 2 == 0)
        {
            low[lowIndex] = source[sourceIndex] + -0.105960235F * high[highIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        if (length > 1)
        {
            high[highIndex] += 1.7658222F * low[lowIndex];
        }
        highIndex += highStride;
        for (int pos = 2; pos < length - 1; pos += 2)
        {
            high[highIndex] += 0.8829111F * (low[lowIndex] + low[lowIndex + lowStride]);
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length > 1 && length % 2 == 1)
        {
            high[highIndex] += 1.7658222F * low[lowIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        for (int pos = 1; pos < length - 1; pos += 2)
        {
            low[lowIndex] += 0.44350687F * (high[highIndex] + high[highIndex + highStride]);
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length > 1 && length % 2 == 0)
        {
            low[lowIndex] += 0.88701373F * high[highIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        // Scaling works as in ApplyForward, except that the extra value left by an odd length is a
        // high value here. Example, length 3: the loop scales low 0 and high 0, then high 1 is
        // scaled after it.
        for (int pos = 0; pos < length >> 1; pos++)
        {
            low[lowIndex] *= 0.8128931F;
            high[highIndex] *= 1.2301741F;
            lowIndex += lowStride;
            highIndex += highStride;
        }
        if (length % 2 == 1 && length != 1)
        {
            high[highIndex] *= 1.2301741F;
        }
    }

    /// <summary>
    /// Symmetric nine-tap array returned directly by VerticalKernel and shared the same way as the
    /// seven-tap one.
    /// </summary>
    private static readonly float[] verticalTaps = new float[]
    {
        0.026748758F,
        0.01686412F,
        -0.078223266F,
        -0.26686412F,
        0.602949F,
        -0.26686412F,
        -0.078223266F,
        0.01686412F,
        0.026748758F
    };

    public override float[] HorizontalKernel()
    {
        return horizontalTaps;
    }

    public override float[] VerticalKernel()
    {
        return verticalTaps;
    }

    /// <summary>
    /// A region passes only if it is at least 4 wide. It must be at least 3 high when origin is
    /// even and at least 4 high when origin is odd. Example: width 4 and height 3 pass with origin
    /// 0 but fail with origin 1.
    /// </summary>
    public override bool IsRegionValid(int width, int height, int origin)
    {
        if (origin % 2 == 0)
        {
            if (width < 4 || height < 3)
            {
                return false;
            }
        }
        else if (width < 4 || height < 4)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any two instances compare equal, since the type holds no per-instance fields.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj == this || obj is Cdf97Wavelet;
    }

    public override string ToString()
    {
        return ResourceStrings.ResolveString(1898336542);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

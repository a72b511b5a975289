/*
 * Splits a strided sequence of floats into two output sequences using four lifting passes. A
 * predict pass writes residuals to second, an update pass writes smoothed samples to first, and a
 * second update of second and then of first refines both. A final pass scales first by 0.8128931
 * and second by 1.2301741, its reciprocal. Multiply takes the even positions, counted from
 * sourceOffset, as smoothed samples and the odd ones as residuals; MultiplyAdd swaps these roles.
 * At either end, the missing neighbor is taken as equal to the one present, so edge terms use
 * doubled coefficients. The other overrides report fixed parameters and two symmetric kernels of 7
 * and 9 taps.
 */
#pragma warning disable

internal sealed class Wavelet97Filter : FloatKernel
{
    public Wavelet97Filter() : base()
    {
    }

    /// <summary>
    /// Seven taps, symmetric around the centre value 1.115087.
    /// </summary>
    private static readonly float[] leftKernel = new float[]
    {
        -0.091271766f, -0.057543527f, 0.59127176f, 1.115087f, 0.59127176f, -0.057543527f, -0.091271766f,
    };

    /// <summary>
    /// Nine taps, symmetric around the centre value 0.602949.
    /// </summary>
    private static readonly float[] rightKernel = new float[]
    {
        0.026748758f, 0.01686412f, -0.078223266f, -0.26686412f, 0.602949f,
        -0.26686412f, -0.078223266f, 0.01686412f, 0.026748758f,
    };

    /// <summary>
    /// These parameter getters return constants and never depend on the data.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int __neca58b1956ecff315a4f9bc3()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSampleCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetStride()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetInputLength()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetBlockSize()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetPadding()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRowCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetColumnCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetHalfWidth()
    {
        return FilterKinds.cmxt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSymmetric()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetDegree()
    {
        return 0;
    }

    public override void Multiply(
        float[] source, int sourceOffset, int count, int sourceStride, float[] first, int firstOffset, int firstStride, float[] second, int secondOffset, int secondStride)
    {
        int secondIndex, firstIndex, step, sourceIndex, limit;
        // Stepping by two source samples moves from one position of the same parity to the next.
        int doubleStride = 2 * sourceStride;
        // The first predict pass starts at the sample just after sourceOffset.
        sourceIndex = sourceOffset + sourceStride;
        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // Handles odd positions that have two neighbors; with count 4, only position 1 runs here.
        for (step = 1, limit = (count - 1); step < limit; step += 2)
        {
            second[secondIndex] = source[sourceIndex] + -1.5861343f * (source[sourceIndex - sourceStride] + source[sourceIndex + sourceStride]);
            sourceIndex += doubleStride;
            secondIndex += secondStride;
        }

        // With an even count, the last sample is odd and has only a left neighbor, so its
        // coefficient is doubled (-3.1722686 = 2 × -1.5861343). With count 4, this fills second[1]
        // from positions 3 and 2.
        if ((count % 2) == 0)
        {
            second[secondIndex] = source[sourceIndex] + -3.1722686f * source[sourceIndex - sourceStride];
        }

        sourceIndex = sourceOffset;
        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // Position 0 has only the residual to its right, so it uses the doubled coefficient. A
        // single sample has no residual and is copied as is.
        if (count > 1)
        {
            first[firstIndex] = source[sourceIndex] + -0.105960235f * second[secondIndex];
        }
        else
        {
            first[firstIndex] = source[sourceIndex];
        }

        sourceIndex += doubleStride;
        firstIndex += firstStride;
        secondIndex += secondStride;

        // Interior even positions use the residuals on both sides.
        for (step = 2, limit = (count - 1); step < limit; step += 2)
        {
            first[firstIndex] = source[sourceIndex] + -0.052980117f * (second[secondIndex - secondStride] + second[secondIndex]);
            sourceIndex += doubleStride;
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        // With an odd count above 2, the last sample is even and sees only the residual to its
        // left.
        if ((count % 2) == 1 && count > 2)
        {
            first[firstIndex] = source[sourceIndex] + -0.105960235f * second[secondIndex - secondStride];
        }

        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // The second pass adds the neighboring smoothed values to the residuals, again doubling at
        // the right end for even counts.
        for (step = 1, limit = (count - 1); step < limit; step += 2)
        {
            second[secondIndex] += 0.8829111f * (first[firstIndex] + first[firstIndex + firstStride]);
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        if ((count % 2) == 0)
        {
            second[secondIndex] += 1.7658222f * first[firstIndex];
        }

        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // Position 0 again doubles its single right-hand residual, as in the first update.
        if (count > 1)
        {
            first[firstIndex] += 0.88701373f * second[secondIndex];
        }

        firstIndex += firstStride;
        secondIndex += secondStride;

        for (step = 2, limit = (count - 1); step < limit; step += 2)
        {
            first[firstIndex] += 0.44350687f * (second[secondIndex - secondStride] + second[secondIndex]);
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        if ((count % 2) == 1 && count > 2)
        {
            first[firstIndex] += 0.88701373f * second[secondIndex - secondStride];
        }

        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // count >> 1 pairs are scaled. An odd count leaves one extra smoothed value, handled
        // below, and a single sample is left unscaled, so count 1 returns the input unchanged in
        // first.
        for (step = 0; step < (count >> 1); step++)
        {
            first[firstIndex] *= 0.8128931f;
            second[secondIndex] *= 1.2301741f;
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        if (((count % 2) == 1 && count != 1))
        {
            first[firstIndex] *= 0.8128931f;
        }
    }

    public override void MultiplyAdd(
        float[] source, int sourceOffset, int count, int sourceStride, float[] first, int firstOffset, int firstStride, float[] second, int secondOffset, int secondStride)
    {
        int secondIndex, firstIndex, step, sourceIndex;
        int doubleStride = 2 * sourceStride;
        // Here the predict pass starts at sourceOffset itself. So the even positions become
        // residuals in second and the odd ones become smoothed values in first.
        sourceIndex = sourceOffset;
        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // Position 0 has only a right neighbor; a lone sample is doubled instead.
        if (count > 1)
        {
            second[secondIndex] = source[sourceIndex] + -3.1722686f * source[sourceIndex + sourceStride];
        }
        else
        {
            second[secondIndex] = source[sourceIndex] * 2;
        }

        sourceIndex += doubleStride;
        secondIndex += secondStride;

        // Interior even positions with a neighbor on each side.
        for (step = 2; step < count - 1; step += 2)
        {
            second[secondIndex] = source[sourceIndex] + -1.5861343f * (source[sourceIndex - sourceStride] + source[sourceIndex + sourceStride]);
            sourceIndex += doubleStride;
            secondIndex += secondStride;
        }

        // An odd count puts the last sample at an even position with only a left neighbor.
        if ((count % 2) == 1 && count > 1)
        {
            second[secondIndex] = source[sourceIndex] + -3.1722686f * source[sourceIndex - sourceStride];
        }

        // Smoothed values come from the odd positions, starting one stride after sourceOffset.
        sourceIndex = sourceOffset + sourceStride;
        firstIndex = firstOffset;
        secondIndex = secondOffset;

        for (step = 1; step < count - 1; step += 2)
        {
            first[firstIndex] = source[sourceIndex] + -0.052980117f * (second[secondIndex] + second[secondIndex + secondStride]);
            sourceIndex += doubleStride;
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        // With an even count, the last odd sample has only the residual to its left; with count 4,
        // position 3 uses second[1], taken from position 2.
        if (count > 1 && (count % 2) == 0)
        {
            first[firstIndex] = source[sourceIndex] + -0.105960235f * second[secondIndex];
        }

        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // second[0] has only first[0] beside it, so the coefficient is doubled.
        if (count > 1)
        {
            second[secondIndex] += 1.7658222f * first[firstIndex];
        }

        secondIndex += secondStride;

        // Interior residual k takes first[k-1] and first[k].
        for (step = 2; step < count - 1; step += 2)
        {
            second[secondIndex] += 0.8829111f * (first[firstIndex] + first[firstIndex + firstStride]);
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        // With an odd count, the last residual has a smoothed value only on its left.
        if (count > 1 && (count % 2) == 1)
        {
            second[secondIndex] += 1.7658222f * first[firstIndex];
        }

        firstIndex = firstOffset;
        secondIndex = secondOffset;

        // Smoothed value k takes second[k] and second[k+1].
        for (step = 1; step < count - 1; step += 2)
        {
            first[firstIndex] += 0.44350687f * (second[secondIndex] + second[secondIndex + secondStride]);
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        // With an even count, the last smoothed value has a residual only on its left.
        if (count > 1 && (count % 2) == 0)
        {
            first[firstIndex] += 0.88701373f * second[secondIndex];
        }

        firstIndex = firstOffset;
        secondIndex = secondOffset;

        for (step = 0; step < (count >> 1); step++)
        {
            first[firstIndex] *= 0.8128931f;
            second[secondIndex] *= 1.2301741f;
            firstIndex += firstStride;
            secondIndex += secondStride;
        }

        // With an odd count the extra value is a residual, so second gets the last scale. A single
        // sample skips all later steps and ends as twice its input in second.
        if (((count % 2) == 1 && count != 1))
        {
            second[secondIndex] *= 1.2301741f;
        }
    }

    public override float[] GetLeftKernel()
    {
        return leftKernel;
    }

    public override float[] GetRightKernel()
    {
        return rightKernel;
    }

    /// <summary>
    /// An even origin needs first ≥ 4 and second ≥ 3; an odd origin needs both ≥ 4.
    /// </summary>
    public override bool IsValidIndex(int first, int second, int origin)
    {
        if ((origin % 2) == 0)
        {
            if (first >= 4 && second >= 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (first >= 4 && second >= 4)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public override bool Equals(object obj)
    {
        // Every Wavelet97Filter instance compares equal to every other.
        return obj == this || obj is Wavelet97Filter;
    }

    public override string ToString()
    {
        return StringTable.GetLabel(-535652738);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

// Irreversible 9/7 wavelet filter, applied by lifting steps.
internal sealed class Wavelet97Transform : FloatArrayConverter
{
    public Wavelet97Transform() { }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetLowPassNegSupport() => 4;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRight() => 4;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetOffset() => 3;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetLeft() => 3;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSize() => 3;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetMode() => 3;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSynthesisNegSupport() => 4;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSynthesisPosSupport() => 4;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetStride() => Defaults.Wavelet97Type;

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsEnabled() => false;

    /// <summary>
    /// Interleaves two inputs into arr2, with arr feeding the even output slots and arr1 the odd
    /// ones; output slots step by s3 and the total length is sa plus s1. Four passes follow, each
    /// reading values the previous pass wrote, so their order matters.
    /// </summary>
    public override void ProcessForward(float[] arr, int oa, int sa, int stridesA, float[] arr1, int o1, int s1, int s2, float[] arr2, int o2, int s3)
    {
        int n;
        int i = sa + s1;
        int p;
        int sumS = 2 * s3;
        p = oa;
        int ix = o1;
        int d = o2;
        // Pass one fills the even slots: arr scaled, minus 0.44350687 times the sum of the two
        // scaled arr1 neighbours. An edge slot has one neighbour, so the coefficient is doubled
        // (0.88701373). With a length of 1, the lone sample is copied unscaled.
        if (i > 1)
        {
            arr2[d] = arr[p] / 0.8128931f - 0.88701373f * arr1[ix] / 1.2301741f;
        }
        else
        {
            arr2[d] = arr[p];
        }
        p += stridesA;
        ix += s2;
        d += sumS;
        n = 2;
        while (n < i - 1)
        {
            arr2[d] = arr[p] / 0.8128931f - 0.44350687f * (arr1[ix - s2] + arr1[ix]) / 1.2301741f;
            n += 2;
            d += sumS;
            p += stridesA;
            ix += s2;
        }
        // An odd length ends on an even slot that has no right neighbour.
        if (i % 2 == 1 && i > 2)
        {
            arr2[d] = arr[p] / 0.8128931f - 0.88701373f * arr1[ix - s2] / 1.2301741f;
        }
        // Pass two fills the odd slots from scaled arr1 and the two even outputs just written.
        p = oa;
        ix = o1;
        d = o2 + s3;
        n = 1;
        while (n < i - 1)
        {
            arr2[d] = arr1[ix] / 1.2301741f - 0.8829111f * (arr2[d - s3] + arr2[d + s3]);
            n += 2;
            d += sumS;
            ix += s2;
            p += stridesA;
        }
        // An even length ends on an odd slot; 1.7658222 is twice 0.8829111, applied to the left
        // neighbour alone.
        if (i % 2 == 0)
        {
            arr2[d] = arr1[ix] / 1.2301741f - 1.7658222f * arr2[d - s3];
        }
        // Passes three and four update in place. Subtracting a negative coefficient adds
        // 0.052980117 times the odd neighbours to even slots, then 1.5861343 times the even
        // neighbours to odd slots, doubled at the ends.
        d = o2;
        if (i > 1)
        {
            arr2[d] -= -0.105960235f * arr2[d + s3];
        }
        d += sumS;
        n = 2;
        while (n < i - 1)
        {
            arr2[d] -= -0.052980117f * (arr2[d - s3] + arr2[d + s3]);
            n += 2;
            d += sumS;
        }
        if (i % 2 == 1 && i > 2)
        {
            arr2[d] -= -0.105960235f * arr2[d - s3];
        }
        d = o2 + s3;
        n = 1;
        while (n < i - 1)
        {
            arr2[d] -= -1.5861343f * (arr2[d - s3] + arr2[d + s3]);
            n += 2;
            d += sumS;
        }
        // For a length of 2, arr2[o2] comes from arr[oa] and arr1[o1], and arr2[o2+s3] from
        // arr1[o1] and that result. Each of the two slots is then corrected once from the other,
        // always with doubled coefficients.
        if (i % 2 == 0)
        {
            arr2[d] -= -3.1722686f * arr2[d - s3];
        }
    }

    /// <summary>
    /// Here the roles swap: arr1 feeds the even slots and arr the odd ones. The first step divides
    /// both inputs in place, so the caller's arrays are modified.
    /// </summary>
    public override void ProcessReverse(float[] arr, int oa, int sa, int stridesA, float[] arr1, int o1, int s1, int s2, float[] arr2, int o2, int s3)
    {
        int n;
        int i = sa + s1;
        int p;
        int sumS = 2 * s3;
        p = oa;
        int ix = o1;
        int d;
        // Since arr1 holds ceil(i/2) values, a length of 5 divides two arr entries and three arr1
        // entries. A single sample is halved instead.
        if (i != 1)
        {
            n = i >> 1;
            int num = 0;
            for (; num < n; num++)
            {
                arr[p] /= 0.8128931f;
                arr1[ix] /= 1.2301741f;
                p += stridesA;
                ix += s2;
            }
            if (i % 2 == 1)
            {
                arr1[ix] /= 1.2301741f;
            }
        }
        else
        {
            arr1[o1] /= 2f;
        }
        // Odd slots: arr minus 0.44350687 times its two arr1 neighbours, doubled for the final
        // slot of an even length.
        p = oa;
        ix = o1;
        d = o2 + s3;
        n = 1;
        while (n < i - 1)
        {
            arr2[d] = arr[p] - 0.44350687f * (arr1[ix] + arr1[ix + s2]);
            n += 2;
            d += sumS;
            p += stridesA;
            ix += s2;
        }
        if (i % 2 == 0 && i > 1)
        {
            arr2[d] = arr[p] - 0.88701373f * arr1[ix];
        }
        // The first even slot has only a right neighbour, hence 1.7658222.
        ix = o1;
        d = o2;
        if (i > 1)
        {
            arr2[d] = arr1[ix] - 1.7658222f * arr2[d + s3];
        }
        else
        {
            arr2[d] = arr1[ix];
        }
        d += sumS;
        ix += s2;
        n = 2;
        while (n < i - 1)
        {
            arr2[d] = arr1[ix] - 0.8829111f * (arr2[d - s3] + arr2[d + s3]);
            n += 2;
            d += sumS;
            ix += s2;
        }
        if (i % 2 == 1 && i > 1)
        {
            arr2[d] = arr1[ix] - 1.7658222f * arr2[d - s3];
        }
        // Odd slots gain 0.052980117 times their neighbours, then even slots gain 1.5861343 times
        // theirs, doubling wherever a neighbour is missing.
        d = o2 + s3;
        n = 1;
        while (n < i - 1)
        {
            arr2[d] -= -0.052980117f * (arr2[d - s3] + arr2[d + s3]);
            n += 2;
            d += sumS;
        }
        if (i % 2 == 0 && i > 1)
        {
            arr2[d] -= -0.105960235f * arr2[d - s3];
        }
        d = o2;
        if (i > 1)
        {
            arr2[d] -= -3.1722686f * arr2[d + s3];
        }
        d += sumS;
        n = 2;
        while (n < i - 1)
        {
            arr2[d] -= -1.5861343f * (arr2[d - s3] + arr2[d + s3]);
            n += 2;
            d += sumS;
        }
        if (i % 2 == 1 && i > 1)
        {
            arr2[d] -= -3.1722686f * arr2[d - s3];
        }
    }

    /// <summary>
    /// Even phase needs at least 3 samples on the second side, odd phase at least 4, and at least 4
    /// on the first side in both cases.
    /// </summary>
    public override bool TryMatch(int nOved, int i, int i1)
    {
        // With nOved 4 and i 3, the check passes when i1 is even but fails when it is odd.
        if (i1 % 2 == 0)
        {
            if (nOved >= 4 && i >= 3)
            {
                return true;
            }
            return false;
        }
        if (nOved >= 4 && i >= 4)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        // The name comes from the resource table by a numeric key, not from a literal.
        return ResourceStrings.ResolveString(1898334278);
    }
}

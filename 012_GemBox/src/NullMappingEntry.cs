/// <summary>
/// Reconstructs an interleaved signal from separate low and high sample bands with a four-step
/// lifting scheme using single-precision coefficients. Compose places low samples at even output
/// positions and high samples at odd ones; Blend does the reverse. Both first remove the band gains
/// and then undo the Delta, Gamma, Beta and Alpha steps in that order, each step reading neighbours
/// written by the step before it. The fixed getters report constant properties, and TryLocate
/// states how much overlap a segment needs.
/// </summary>
internal sealed class NullMappingEntry : ChannelBlender {
    /// <summary>
    /// Each band is divided by its gain before the lifting steps: LowGain applies to low samples
    /// and HighGain to high ones.
    /// </summary>
    private const float LowGain = 0.8128931f;
    private const float HighGain = 1.2301741f;
    private const float Alpha = -1.5861343f;
    /// <summary>
    /// Each Double constant is twice its base coefficient. It is used at a boundary where only one
    /// neighbour exists, which is the same as mirroring that neighbour so it counts twice.
    /// </summary>
    private const float DoubleAlpha = -3.1722686f;
    private const float Beta = -0.052980117f;
    private const float DoubleBeta = -0.105960235f;
    private const float Gamma = 0.8829111f;
    private const float DoubleGamma = 1.7658222f;
    private const float Delta = 0.44350687f;
    private const float DoubleDelta = 0.88701373f;
    public NullMappingEntry() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetOffsetY() {
        return 4;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetStride() {
        return 4;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetBottom() {
        return 3;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetExtent() {
        return 3;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetLayer() {
        return 3;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetOrder() {
        return 3;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTop() {
        return 4;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRight() {
        return 4;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetLeft() {
        return FilterKinds.FloatLifting;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsEnabled() {
        return false;
    }
    public override void Compose(float[] lowSignal, int lowOffset, int lowLength, int lowStep, float[] highSignal, int highOffset, int highLength, int highStep, float[] outSignal, int outOffset, int outStep) {
        int outIndex, i, highIndex;
        // total is the full output length. Low samples fill the ceil(total/2) even positions and
        // high samples fill the floor(total/2) odd positions, spaced outStep apart.
        int total = lowLength + highLength;
        int lowIndex;
        int doubleStep = 2 * outStep;
        lowIndex = lowOffset;
        highIndex = highOffset;
        outIndex = outOffset;
        if (total > 1) {
            // The gains are divided out inline here, so the input bands stay unchanged, unlike in
            // Blend.
            outSignal[outIndex] = lowSignal[lowIndex] / LowGain - DoubleDelta * highSignal[highIndex] / HighGain;
        } else {
            // A single sample is copied as it is, with no gain removed and no lifting step
            // applied; every later pass is skipped when total is 1.
            outSignal[outIndex] = lowSignal[lowIndex];
        }
        lowIndex += lowStep;
        highIndex += highStep;
        outIndex += doubleStep;
        i = 2;
        while (i < total - 1) {
            // Interior even positions use the two high samples on either side. For total 4 this
            // writes out[2] from H0 and H1, after out[0] used 2·Delta·H0.
            outSignal[outIndex] = lowSignal[lowIndex] / LowGain - Delta * (highSignal[highIndex - highStep] + highSignal[highIndex]) / HighGain;
            i += 2;
            outIndex += doubleStep;
            lowIndex += lowStep;
            highIndex += highStep;
        }
        // An odd total ends on an even position that has only a left high neighbour; for example,
        // total 5 writes out[4] from H1 alone.
        if (total % 2 == 1 && total > 2) {
            outSignal[outIndex] = lowSignal[lowIndex] / LowGain - DoubleDelta * highSignal[highIndex - highStep] / HighGain;
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        outIndex = outOffset + outStep;
        i = 1;
        while (i < total - 1) {
            // Odd positions read the already updated even neighbours on both sides, so this pass
            // must come after the even pass.
            outSignal[outIndex] = highSignal[highIndex] / HighGain - Gamma * (outSignal[outIndex - outStep] + outSignal[outIndex + outStep]);
            i += 2;
            outIndex += doubleStep;
            highIndex += highStep;
            lowIndex += lowStep;
        }
        // An even total ends on an odd position that has only a left neighbour.
        if (total % 2 == 0) {
            outSignal[outIndex] = highSignal[highIndex] / HighGain - DoubleGamma * outSignal[outIndex - outStep];
        }
        outIndex = outOffset;
        if (total > 1) {
            outSignal[outIndex] -= DoubleBeta * outSignal[outIndex + outStep];
        }
        outIndex += doubleStep;
        i = 2;
        while (i < total - 1) {
            outSignal[outIndex] -= Beta * (outSignal[outIndex - outStep] + outSignal[outIndex + outStep]);
            i += 2;
            outIndex += doubleStep;
        }
        if (total % 2 == 1 && total > 2) {
            outSignal[outIndex] -= DoubleBeta * outSignal[outIndex - outStep];
        }
        outIndex = outOffset + outStep;
        i = 1;
        while (i < total - 1) {
            outSignal[outIndex] -= Alpha * (outSignal[outIndex - outStep] + outSignal[outIndex + outStep]);
            i += 2;
            outIndex += doubleStep;
        }
        if (total % 2 == 0) {
            outSignal[outIndex] -= DoubleAlpha * outSignal[outIndex - outStep];
        }
    }
    /// <summary>
    /// This method divides lowSignal and highSignal in place before lifting, so callers get the
    /// bands back altered.
    /// </summary>
    public override void Blend(float[] lowSignal, int lowOffset, int lowLength, int lowStep, float[] highSignal, int highOffset, int highLength, int highStep, float[] outSignal, int outOffset, int outStep) {
        int outIndex, i, highIndex;
        int total = lowLength + highLength;
        int lowIndex;
        int doubleStep = 2 * outStep;
        lowIndex = lowOffset;
        highIndex = highOffset;
        if (total != 1) {
            // The first half iterations scale both bands. An odd total has one extra high sample,
            // which is scaled separately.
            int half = total >> 1;
            i = 0;
            for (; i < half; i++) {
                lowSignal[lowIndex] /= LowGain;
                highSignal[highIndex] /= HighGain;
                lowIndex += lowStep;
                highIndex += highStep;
            }
            if (total % 2 == 1) {
                highSignal[highIndex] /= HighGain;
            }
        } else {
            // With a single sample, the high value is halved rather than divided by HighGain. It
            // is written to out[outOffset], and no later pass changes it.
            highSignal[highOffset] /= 2f;
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        outIndex = outOffset + outStep;
        i = 1;
        for (; i < total - 1; i += 2) {
            // Here the low samples go to odd positions, each between two high samples. The even
            // positions are not written yet, so values are read only from the high band.
            outSignal[outIndex] = lowSignal[lowIndex] - Delta * (highSignal[highIndex] + highSignal[highIndex + highStep]);
            outIndex += doubleStep;
            lowIndex += lowStep;
            highIndex += highStep;
        }
        if (total % 2 == 0 && total > 1) {
            outSignal[outIndex] = lowSignal[lowIndex] - DoubleDelta * highSignal[highIndex];
        }
        highIndex = highOffset;
        outIndex = outOffset;
        if (total > 1) {
            // Position 0 has only a right neighbour, which is why DoubleGamma is used.
            outSignal[outIndex] = highSignal[highIndex] - DoubleGamma * outSignal[outIndex + outStep];
        } else {
            outSignal[outIndex] = highSignal[highIndex];
        }
        outIndex += doubleStep;
        highIndex += highStep;
        i = 2;
        for (; i < total - 1; i += 2) {
            outSignal[outIndex] = highSignal[highIndex] - Gamma * (outSignal[outIndex - outStep] + outSignal[outIndex + outStep]);
            outIndex += doubleStep;
            highIndex += highStep;
        }
        if (total % 2 == 1 && total > 1) {
            outSignal[outIndex] = highSignal[highIndex] - DoubleGamma * outSignal[outIndex - outStep];
        }
        outIndex = outOffset + outStep;
        i = 1;
        for (; i < total - 1; i += 2) {
            outSignal[outIndex] -= Beta * (outSignal[outIndex - outStep] + outSignal[outIndex + outStep]);
            outIndex += doubleStep;
        }
        if (total % 2 == 0 && total > 1) {
            outSignal[outIndex] -= DoubleBeta * outSignal[outIndex - outStep];
        }
        outIndex = outOffset;
        if (total > 1) {
            outSignal[outIndex] -= DoubleAlpha * outSignal[outIndex + outStep];
        }
        outIndex += doubleStep;
        i = 2;
        for (; i < total - 1; i += 2) {
            outSignal[outIndex] -= Alpha * (outSignal[outIndex - outStep] + outSignal[outIndex + outStep]);
            outIndex += doubleStep;
        }
        if (total % 2 == 1 && total > 1) {
            outSignal[outIndex] -= DoubleAlpha * outSignal[outIndex - outStep];
        }
    }
    /// <summary>
    /// Even lengths need a tail overlap of at least 4 and a head overlap of at least 3. Odd lengths
    /// need at least 4 of each.
    /// </summary>
    public override bool TryLocate(int tailOverlap, int headOverlap, int length) {
        if (length % 2 == 0) {
            if (tailOverlap >= 4 && headOverlap >= 3) {
                return true;
            }
            return false;
        }
        if (tailOverlap >= 4 && headOverlap >= 4) {
            return true;
        }
        return false;
    }
    public override string ToString() {
        return StringResources.GetString(1104389393);
    }
}

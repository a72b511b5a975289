/*
 * Abstract base whose subclasses supply geometry (paddings, source size, channels, bit depth), the
 * region copy and write routines, and horizontal and vertical coefficient arrays. The base class
 * convolves either array with an input spread out by a factor of two.
 */
using System;

internal abstract class KernelBase : Element3
{
    public abstract int GetKernelLength();

    public abstract int GetLeftPadding();

    public abstract int GetRightPadding();

    public abstract int GetTopPadding();

    public abstract bool IsSeparable();

    public abstract int GetBottomPadding();

    public abstract int GetSourceWidth();

    public abstract int GetSourceHeight();

    public abstract int GetChannelCount();

    public abstract int GetBitsPerSample();

    public abstract int GetStrideOffset();

    public abstract int GetSampleCount();

    public abstract void CopyRegion(object input, int inputOffset, int inputStride, int count, object output, int outputOffset, int outputStride, object scratch, int scratchOffset, int scratchStride);

    public abstract void WriteRegion(object input, int inputOffset, int inputStride, int count, object output, int outputOffset, int outputStride, object scratch, int scratchOffset, int scratchStride);

    public abstract float[] HorizontalKernel();

    public abstract float[] VerticalKernel();

    public abstract bool IsRegionValid(int start, int end, int length);

    /// <summary>
    /// A single row of three resolved strings and a trailing null; GetEntries hands out this same
    /// array instance.
    /// </summary>
    private static readonly string[][] entries = new string[][]
    {
        new string[] { ResourceStrings.ResolveString(1898337140), ResourceStrings.ResolveString(1898360211), ResourceStrings.ResolveString(1898337131), null },
    };

    public static string[][] GetEntries()
    {
        return entries;
    }

    public virtual float[] ConvolveHorizontal(float[] input, float[] output)
    {
        return UpsampleConvolve(input, HorizontalKernel(), output);
    }

    public virtual float[] ConvolveVertical(float[] input, float[] output)
    {
        return UpsampleConvolve(input, VerticalKernel(), output);
    }

    private static float[] UpsampleConvolve(float[] input, float[] kernel, float[] output)
    {
        // A null input acts as the single value 1, so the result is the kernel reversed: [a, b, c]
        // gives [c, b, a].
        input ??= new float[] { 1f };

        // A supplied output must hold at least this many entries, and only that many are written.
        int length = input.Length * 2 + kernel.Length - 2;
        output ??= new float[length];

        for (int i = 0; i < length; i++)
        {
            float sum = 0f;
            // The bounds keep k within 0 to kernel.Length - 1: j starts where k first reaches 0
            // and stops once 2j would pass i.
            int j = Math.Max((i - kernel.Length + 2) / 2, 0);
            int end = Math.Min(i / 2 + 1, input.Length);
            int k = 2 * j - i + kernel.Length - 1;

            for (; j < end; j++, k += 2)
                sum += input[j] * kernel[k];

            output[i] = sum;
        }

        return output;
    }
}

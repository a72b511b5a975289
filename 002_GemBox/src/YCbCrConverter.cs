/*
 * Converts colors between YCbCr with 0–255 channels and RGB on a 0–1 scale, using the full-range
 * BT.601 coefficients.
 */
using System;
using System.Runtime.CompilerServices;
using System.Numerics;

sealed class YCbCrConverter
{
    static readonly Vector3 MaxChannel = new(255F);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RenderModePresets Convert(in RgbColor a)
    {
        // X is luma, Y the blue difference and Z the red difference, each centred on 128. Results
        // are rounded half away from zero and then divided by 255, so (128, 128, 128) gives about
        // 0.502 in every channel.
        float g = a.X, y = a.Y - 128F, cb = a.Z - 128F;
        float r = MathF.Round(g + (1.402F * cb), MidpointRounding.AwayFromZero);
        float green = MathF.Round((g - (0.344136F * y)) - (0.714136F * cb), MidpointRounding.AwayFromZero);
        float blue = MathF.Round(g + (1.772F * y), MidpointRounding.AwayFromZero);
        return new RenderModePresets(new Vector3(r, green, blue) / MaxChannel);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RgbColor Convert(in RenderModePresets a)
    {
        // The inverse first scales back to 0–255 and returns luma, blue difference and red
        // difference without rounding.
        Vector3 g = a.ToVector3() * MaxChannel;
        float r = g.X, green = g.Y, blue = g.Z;
        float luminance = (0.299F * r) + (0.587F * green) + (0.114F * blue);
        float cb = 128F + ((-0.168736F * r) - (0.331264F * green) + (0.5F * blue));
        float cr = 128F + ((0.5F * r) - (0.418688F * green) - (0.081312F * blue));
        return new RgbColor(luminance, cb, cr);
    }
}

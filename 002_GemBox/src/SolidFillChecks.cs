/*
 * Reports whether drawing with these options and this brush is a plain opaque fill. That requires
 * no filter, a default or Src profile, opacity of exactly 1, and a brush alpha (W) of exactly 1.
 */
using System.Numerics;

internal static class SolidFillChecks
{
    public static bool IsOpaqueSolid(this EncoderOptions2 options, Brush2 brush)
    {
        if (options.GetFilter() != default)
        {
            return false;
        }

        if (options.GetProfile() != default && options.GetProfile() != ColorProfile.Src)
        {
            return false;
        }

        if (options.GetOpacity() != 1f)
        {
            return false;
        }

        if (((Vector4)brush).W != 1f)
        {
            return false;
        }

        return true;
    }
}

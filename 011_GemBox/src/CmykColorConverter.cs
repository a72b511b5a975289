using System;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Converts colors between the Cyan Magenta Yellow Key (CMYK) and RGB color models.
/// </summary>
internal sealed class CmykColorConverter
{
    #region Constructors

    public CmykColorConverter()
    {
    }

    #endregion

    #region Methods

    #region RGB-CMYK

    // Source: https://en.wikipedia.org/wiki/CMYK_color_model#Mathematical_conversion_between_RGB_and_CMYK

    /// <summary>
    /// Converts CMYK color to the equivalent RGB color.
    /// </summary>
    /// <param name="cmyk">The CMYK color to convert.</param>
    /// <returns>The equivalent RGB color of the specified CMYK color.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RgbColor CmykToRgb(in CmykColor2 cmyk)
    {
        // Each channel is (1 - ink) scaled by (1 - K); for example C=0.5, K=0.2 gives
        // R=0.5*0.8=0.4.
        var rgb = (Vector3.One - new Vector3(cmyk.C, cmyk.M, cmyk.Y)) * (Vector3.One - new Vector3(cmyk.K));

        return new RgbColor(rgb);
    }

    /// <summary>
    /// Converts RGB color to the equivalent CMYK color.
    /// </summary>
    /// <param name="rgb">The RGB color to convert.</param>
    /// <returns>The equivalent CMYK color of the specified RGB color.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public CmykColor2 RgbToCmyk(in RgbColor rgb)
    {
        var cmy = Vector3.One - rgb.AsVector3();
        // K is the smallest of the three CMY values, copied into all lanes for the vector math.
        var k = new Vector3(MathF.Min(cmy.X, MathF.Min(cmy.Y, cmy.Z)));

        // Pure black makes 1 - K zero, so it returns fixed CMYK (0,0,0,1) to avoid dividing by
        // zero below.
        if (MathF.Abs(k.X - 1) < NumericLimits.Tolerance)
            return new CmykColor2(0, 0, 0, 1);

        // Removes the shared black part and rescales; for example RGB (0.2,0.4,0.6) gives CMY
        // (0.8,0.6,0.4), K=0.4, so C=(0.8-0.4)/0.6≈0.667.
        cmy = (cmy - k) / (Vector3.One - k);

        return new CmykColor2(cmy.X, cmy.Y, cmy.Z, k.X);
    }

    #endregion

    #endregion
}

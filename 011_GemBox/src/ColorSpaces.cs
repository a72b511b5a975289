/// <summary>
/// Holds shared RGB color space instances, each built from a white point and three chromaticity
/// pairs for the primaries. Most are GammaRgbColorSpace with an exponent of 2.2 or 1.8, and four
/// use their own subclasses. Several differ in one input only: LinearRgb, Gamma22Rgb and HruRgb
/// share white point and primaries and differ by class, Gamma22AltRgb changes only Gamma22Rgb's
/// second pair to (0.21, 0.71), and NtscRgb and Gamma22NtscRgb share primaries but use different
/// white points. Because the fields are static readonly, every caller gets the same instance.
/// </summary>
internal static class ColorSpaces
{
    #region ColorSpace types

    public static readonly RgbColorSpace LinearRgb = new LinearRgbColorSpace(WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.64f, 0.33f), new Chromaticity(0.30f, 0.60f), new Chromaticity(0.15f, 0.06f)));

    public static readonly RgbColorSpace Gamma22Rgb = new GammaRgbColorSpace(2.2f, WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.64f, 0.33f), new Chromaticity(0.30f, 0.60f), new Chromaticity(0.15f, 0.06f)));

    public static readonly RgbColorSpace HruRgb = new HruColorSpace(WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.64f, 0.33f), new Chromaticity(0.30f, 0.60f), new Chromaticity(0.15f, 0.06f)));

    public static readonly RgbColorSpace DciP3 = new DciP3ColorSpace(WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.708f, 0.292f), new Chromaticity(0.170f, 0.797f), new Chromaticity(0.131f, 0.046f)));

    public static readonly RgbColorSpace NtscRgb = new NtscColorSpace(WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.670f, 0.330f), new Chromaticity(0.210f, 0.710f), new Chromaticity(0.140f, 0.080f)));

    public static readonly RgbColorSpace Gamma22AltRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.64f, 0.33f), new Chromaticity(0.21f, 0.71f), new Chromaticity(0.15f, 0.06f)));

    public static readonly RgbColorSpace Gamma18Rgb = new GammaRgbColorSpace(1.8f, WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.625f, 0.340f), new Chromaticity(0.280f, 0.595f), new Chromaticity(0.155f, 0.070f)));

    public static readonly RgbColorSpace AdobeRgbLike = new GammaRgbColorSpace(2.2f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.7347f, 0.2653f), new Chromaticity(0.2150f, 0.7750f), new Chromaticity(0.1300f, 0.0350f)));

    public static readonly RgbColorSpace AdobeRgbAlt = new GammaRgbColorSpace(2.2f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.6888f, 0.3112f), new Chromaticity(0.1986f, 0.7551f), new Chromaticity(0.1265f, 0.0352f)));

    public static readonly RgbColorSpace WideRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.640f, 0.330f), new Chromaticity(0.280f, 0.650f), new Chromaticity(0.150f, 0.060f)));

    public static readonly RgbColorSpace Rec2020Like = new GammaRgbColorSpace(2.2f, WhitePoints.Extended, new RgbPrimaries(new Chromaticity(0.735f, 0.265f), new Chromaticity(0.274f, 0.717f), new Chromaticity(0.167f, 0.009f)));

    public static readonly RgbColorSpace Gamma18NtscRgb = new GammaRgbColorSpace(1.8f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.630f, 0.340f), new Chromaticity(0.295f, 0.605f), new Chromaticity(0.150f, 0.075f)));

    public static readonly RgbColorSpace Gamma22WideRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.696f, 0.300f), new Chromaticity(0.215f, 0.765f), new Chromaticity(0.130f, 0.035f)));

    public static readonly RgbColorSpace Gamma22ProPhotoRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.695f, 0.305f), new Chromaticity(0.260f, 0.700f), new Chromaticity(0.110f, 0.005f)));

    public static readonly RgbColorSpace Gamma22NtscRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Cinema, new RgbPrimaries(new Chromaticity(0.670f, 0.330f), new Chromaticity(0.210f, 0.710f), new Chromaticity(0.140f, 0.080f)));

    public static readonly RgbColorSpace Gamma22SoftRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.640f, 0.330f), new Chromaticity(0.290f, 0.600f), new Chromaticity(0.150f, 0.060f)));

    public static readonly RgbColorSpace Gamma18Rec2020Rgb = new GammaRgbColorSpace(1.8f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.7347f, 0.2653f), new Chromaticity(0.1596f, 0.8404f), new Chromaticity(0.0366f, 0.0001f)));

    public static readonly RgbColorSpace Gamma22SmpteRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Standard, new RgbPrimaries(new Chromaticity(0.630f, 0.340f), new Chromaticity(0.310f, 0.595f), new Chromaticity(0.155f, 0.070f)));

    public static readonly RgbColorSpace Gamma22CoolRgb = new GammaRgbColorSpace(2.2f, WhitePoints.Reference, new RgbPrimaries(new Chromaticity(0.735f, 0.265f), new Chromaticity(0.115f, 0.826f), new Chromaticity(0.157f, 0.018f)));

    #endregion
}

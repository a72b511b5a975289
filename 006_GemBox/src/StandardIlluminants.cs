/// <summary>
/// Reference white points of the CIE standard illuminants, given as XYZ vectors scaled so that Y is
/// 1.0. They cover incandescent A, B and C, the daylight D series, equal-energy E, and fluorescent
/// F2, F7 and F11. Because Y is fixed at 1.0, each X and Z is relative to luminance, and E has all
/// three components equal to 1.0.
/// </summary>
internal static class StandardIlluminants
{

    public static readonly FloatVector3 IlluminantA = new FloatVector3(1.0985f, 1.0f, 0.35585f);

    public static readonly FloatVector3 IlluminantB = new FloatVector3(0.99072f, 1.0f, 0.85223f);

    public static readonly FloatVector3 IlluminantC = new FloatVector3(0.98074f, 1.0f, 1.18232f);

    public static readonly FloatVector3 IlluminantD50 = new FloatVector3(0.96422f, 1.0f, 0.82521f);

    public static readonly FloatVector3 IlluminantD55 = new FloatVector3(0.95682f, 1.0f, 0.92149f);
    public static readonly FloatVector3 IlluminantD65 = new FloatVector3(0.95047f, 1.0f, 1.08883f);

    public static readonly FloatVector3 IlluminantD75 = new FloatVector3(0.94972f, 1.0f, 1.22638f);
    public static readonly FloatVector3 IlluminantE = new FloatVector3(1.0f, 1.0f, 1.0f);

    public static readonly FloatVector3 IlluminantF2 = new FloatVector3(0.99186f, 1.0f, 0.67393f);
    public static readonly FloatVector3 IlluminantF7 = new FloatVector3(0.95041f, 1.0f, 1.08747f);
    public static readonly FloatVector3 IlluminantF11 = new FloatVector3(1.00962f, 1.0f, 0.6435f);
}

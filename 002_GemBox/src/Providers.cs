/// <summary>
/// Creates four AffineMatrix instances once, when the class is first used. Each getter hands every
/// caller the same shared instance.
/// </summary>
internal static class Providers
{
    private static readonly AffineMatrix primaryProvider = new ImageEncoderFactory();

    private static readonly AffineMatrix secondaryProvider = new fqv();

    private static readonly AffineMatrix tertiaryProvider = new DefaultContext2();

    private static readonly AffineMatrix quaternaryProvider = new fha();

    public static AffineMatrix GetPrimaryProvider() => primaryProvider;

    public static AffineMatrix GetSecondaryProvider() => secondaryProvider;

    public static AffineMatrix GetTertiaryProvider() => tertiaryProvider;

    public static AffineMatrix GetQuaternaryProvider() => quaternaryProvider;
}

/// <summary>
/// Builds an ETC1SBlockEncoder whose first two arguments are one shared ColorBlockEncoder, with
/// fixed flags and null last.
/// </summary>
internal sealed class DefaultConfig : ETC1SBlockEncoder
{
    internal DefaultConfig() : this(new ColorBlockEncoder())
    {
    }

    private DefaultConfig(ColorBlockEncoder colorEncoder) : base(colorEncoder, colorEncoder, true, true, true, false, false, null)
    {
    }
}

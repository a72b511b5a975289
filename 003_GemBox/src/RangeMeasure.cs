/// <summary>
/// Wraps a Series and reports a range read from it: Minimum and Span come straight from the series,
/// while Maximum is always Minimum plus 2.
/// </summary>
internal sealed class RangeMeasure
{
    private readonly Series source;

    public RangeMeasure(Series source)
    {
        this.source = source;
    }

    public Series Source()
    {
        return this.source;
    }

    public double Minimum()
    {
        return this.Source().__n8f46ca9a91c880aa6d72f76f();
    }

    public double Maximum()
    {
        return this.Minimum() + 2;
    }

    public double Span()
    {
        return this.Source().__nc0b8d37c6f2aec5ff772d7c5();
    }
}

// PageSize2: a width and height in single precision; no file of this part declares it. Written from its callers
// (DoubleSize's conversions, ImageStreamWriter, the shape and path builders) with only the members they call.
// Empty follows DoubleSize's rule, which maps Empty to each target's own Empty: negative infinity marks it, so a
// 0 by 0 size is not empty.
internal readonly struct PageSize2
{
    public static readonly PageSize2 Empty = new PageSize2(float.NegativeInfinity, float.NegativeInfinity);

    private readonly float width;

    private readonly float height;

    public PageSize2(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public float GetWidth() => width;

    public float GetHeight() => height;

    public bool IsEmpty() => width < 0f;
}

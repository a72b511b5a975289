/// <summary>
/// Pixel writer holding one boolean flag fixed at construction.
/// </summary>
internal sealed class BoolFlaggedPixelSet<T0> : PixelWriterBase<T0>
        where T0 : unmanaged, IPixel<T0>
{
    private readonly bool flag;

    public BoolFlaggedPixelSet(bool flag)
    {
        this.flag = flag;
    }
}

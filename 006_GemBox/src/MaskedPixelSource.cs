/// <summary>
/// Holds only an inversion flag for a VectorReaderBase pixel source, set once at construction.
/// </summary>
internal sealed class MaskedPixelSource<T0> : VectorReaderBase<T0> where T0 : unmanaged, IPixel<T0>
{
    private readonly bool isInverted;

    public MaskedPixelSource(bool isInverted)
    {
        this.isInverted = isInverted;
    }
}

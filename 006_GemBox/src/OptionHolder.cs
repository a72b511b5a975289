/// <summary>
/// Vector reader over unmanaged pixels that stores the constructor's TypeIsRadio value.
/// </summary>
internal sealed class OptionHolder<XsiT> : VectorReaderBase<XsiT>
    where XsiT : unmanaged, IPixel<XsiT>
{
    public OptionHolder(bool TypeIsRadio)
    {
        this.TypeIsRadio = TypeIsRadio;
    }
}

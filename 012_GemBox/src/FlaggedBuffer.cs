internal sealed partial class FlaggedBuffer<T> : RendererBase<T> where T : unmanaged, IElement<T>
{
    /// <summary>
    /// Stores the given flag in _flag; the constructor does nothing else.
    /// </summary>
    public FlaggedBuffer(bool flag) => _flag = flag;
}

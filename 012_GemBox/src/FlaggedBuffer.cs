internal sealed partial class FlaggedBuffer<IMapping> : RendererBase<IMapping> where IMapping : unmanaged, IElement<IMapping>
{
    /// <summary>
    /// The flag is fixed at construction and cannot be changed afterwards.
    /// </summary>
    public FlaggedBuffer(bool flag) => _flag = flag;
}

internal sealed partial class ResourceHolder<T> : IHolder<T> where T : unmanaged, IUnmanagedCopyable<T>
{
    public override int Order() => this.agir;

    /// <summary>
    /// Disposes both held objects, skipping whichever is null, regardless of the disposing
    /// argument.
    /// </summary>
    protected override void DisposeManaged(bool disposing)
    {
        this.agip?.Dispose();
        this.agiq?.Dispose();
    }
}

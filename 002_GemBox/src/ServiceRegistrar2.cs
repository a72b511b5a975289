/// <summary>
/// Visit registers three items in the cache's store: an ImageWriteOptions and a StreamLoader, each
/// under ja.kzz(), and then a new frf.
/// </summary>
internal sealed class ServiceRegistrar2 : IContentVisitor
{
    #region Constructors/Destructors

    public ServiceRegistrar2()
    {
    }

    #endregion
    #region Methods

    public void Visit(ImageCache cache)
    {
        cache.GetStore().aioi(ja.kzz(), new ImageWriteOptions());
        cache.GetStore().aioj(ja.kzz(), new StreamLoader());
        cache.GetStore().aiol(new frf());
    }

    #endregion
}

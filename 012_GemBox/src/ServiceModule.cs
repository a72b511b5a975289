/// <summary>
/// Registers an ImageEncoder, a StreamProcessor and a new cu with the object returned by
/// context.rok().
/// </summary>
internal sealed class ServiceModule : djd
{
    public void RegisterServices(RenderContext context)
    {
        context.rok().yxw(SharedProvider.GetInstance(), new ImageEncoder());
        context.rok().yxx(SharedProvider.GetInstance(), new StreamProcessor());
        context.rok().yxz(new cu());
    }
}

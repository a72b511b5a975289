/// <summary>
/// Accept registers three objects on the settings' registry in this order, the first two alongside
/// DefaultFactory's shared instance.
/// </summary>
internal sealed class ServiceRegistrar : IDocumentVisitor
{
    public void Accept(ExecutionSettings settings)
    {
        settings.GetRegistry().meh(DefaultFactory.GetInstance(), new bsk());
        settings.GetRegistry().mei(DefaultFactory.GetInstance(), new ipq());
        settings.GetRegistry().mek(new gfn());
    }
}

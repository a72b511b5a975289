/// <summary>
/// Visit registers a JpegEncoderOptions and a kcb with DefaultProvider2's instance, and then a jyf,
/// on the dataStorage.arjg() registry.
/// </summary>
internal sealed class ServiceModule : ComponentRegistrarBase
{
    public ServiceModule()
    {
    }

    public void Visit(Configuration dataStorage)
    {
        dataStorage.arjg().amux(DefaultProvider2.GetInstance(), new JpegEncoderOptions());
        dataStorage.arjg().amuy(DefaultProvider2.GetInstance(), new kcb());
        dataStorage.arjg().amva(new jyf());
    }
}

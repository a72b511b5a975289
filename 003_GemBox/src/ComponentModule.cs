/// <summary>
/// Registers, on the registry returned by configuration.arjg(), a ComponentSerializer and an
/// ImageEncoder3 under the same ServiceKeys.ahry() key, then a DefaultComponent.
/// </summary>
internal sealed class ComponentModule : ComponentRegistrarBase
{
    public ComponentModule()
    {
    }

    public void Register(Configuration configuration)
    {   
        configuration.arjg().amuy(ServiceKeys.ahry(), new ComponentSerializer());
        configuration.arjg().amux(ServiceKeys.ahry(), new ImageEncoder3());
        configuration.arjg().amva(new DefaultComponent());
    }
}

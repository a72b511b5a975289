/// <summary>
/// Channel that gives orientation, provider and render options to its base, then passes the
/// descriptor and its parameter name to BindingChecks.rcc before storing it in the inherited xwp.
/// </summary>
internal sealed class DescriptorBinding<T> : ChannelBase<T> where T : unmanaged, INumeric<T>
{
    public DescriptorBinding(Orientation configuration, Descriptor objectSynchronizer, Provider<T> parallelOptions, RenderOptions filterController) :
        base(configuration, parallelOptions, filterController)
    {
        BindingChecks.rcc<Descriptor>(objectSynchronizer, nameof(objectSynchronizer));
        xwp = objectSynchronizer;
    }
}

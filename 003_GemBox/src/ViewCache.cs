/*
 * Lazily creates and caches five views, each built from a ViewSpec pairing the context's client
 * handle with a different ViewSpec constant; after its first call, a getter returns the same
 * instance.
 */
using Gq = ViewSpec;

internal sealed partial class ViewCache : View
{
    internal ViewCache(ViewContext context) : base(context) { }

    /// <summary>
    /// The cast throws InvalidCastException unless the base-held context object is a ViewContext.
    /// </summary>
    ClientHandle GetClientHandle() => ((ViewContext)aitm).__nbc24ee16fa1146b322daa489();

    public View GetPrimaryView() => tms ??= new(new Gq(GetClientHandle(), Gq.bjns));
    public View GetSecondaryView() => tmt ??= new(new Gq(GetClientHandle(), Gq.bjnq));
    public View GetTertiaryView() => tmu ??= new(new Gq(GetClientHandle(), Gq.bjnr));
    public View GetQuaternaryView() => tmv ??= new(new Gq(GetClientHandle(), Gq.bjnu));
    public View GetQuinaryView() => tmw ??= new(new Gq(GetClientHandle(), Gq.bjnv));
}

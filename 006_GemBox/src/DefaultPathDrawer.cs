/// <summary>
/// PathDrawer specialised to the base shape type fnl, adding nothing.
/// </summary>
internal sealed class DefaultPathDrawer : PathDrawer<fnl>
{
    public DefaultPathDrawer(fnl shape)
      : base(shape)
    {
    }
}

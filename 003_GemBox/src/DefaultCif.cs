/// <summary>
/// A LayoutNode that passes null to its base constructor and adds nothing else.
/// </summary>
internal sealed class DefaultCif : LayoutNode
{
    public DefaultCif()
        : base(null)
    {
    }
}

/// <summary>
/// ConfigurableContainer that also owns a ChildCollection pointing back to itself, and lays out
/// through fut instead of ContainerLayout.
/// </summary>
internal sealed class ContainerNode : ConfigurableContainer, IParent
{
    private ChildCollection children;

    public ContainerNode()
    {
        children = new ChildCollection(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChildCollection GetChildren() { return children; }

    public override LayoutFactory CreateLayout()
    {
        return new fut(this);
    }
}

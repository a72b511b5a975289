internal sealed partial class ContainerElement : cxl, mu
{
    public ContainerElement()
    {
        // Each instance owns its element collection, created with itself as owner.
        elements = new ElementCollection(this);
    }
}

/// <summary>
/// Builds element specs and groups for its host, reading the host's orientation again on each call
/// instead of storing it, so a change in the host shows up in the next spec or group.
/// </summary>
internal sealed class ElementFactory : ElementFactoryBase<ElementHost, ElementGroup, RenderArgs> {
    public ElementFactory() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ElementSpec CreateDefaultSpec() {
        ElementSpec spec = new ElementSpec();
        spec.Add(GetHost().IsHorizontal() ? ElementOrientation.Horizontal : ElementOrientation.Vertical);
        return spec;
    }
    public override void BuildGroup(IElement element, RenderArgs args) {
        ElementGroup group = new ElementGroup(GetHost());
        group.GetSpec().Add(GetHost().IsHorizontal() ? ElementOrientation.Horizontal : ElementOrientation.Vertical);
        // The element's extent is passed as both of the first two placement arguments, with zero
        // for the last two.
        group.GetSpec().Add(new ElementPlacement(element.GetExtent(), element.GetExtent(), 0d, 0d));
        SetGroup(group);
    }
    public override void Initialize() {
    }
}

/// <summary>
/// Element that stores an owner, a template and a binding, plus an enabled flag that starts false.
/// It takes no room in text layout: the engine lays it out and draws it as a spacer box, its extent
/// is 0, and CanContain refuses every agp.
/// </summary>
internal sealed class LeafElement : ElementNode
{
    private hh owner;
    private aph template;
    private bxg binding;
    private bool enabled;

    public LeafElement(hh owner, aph template, bxg binding, apc a = null)
    {
        this.owner = owner;
        this.template = template;
        this.binding = binding;

        miv(a);
    }

    public hh GetOwner() { return owner; }
    public aph GetTemplate() { return template; }
    public bxg GetBinding() { return binding; }

    public bool IsEnabled() { return enabled; }
    public void SetEnabled(bool a) { enabled = a; }

    public override TextLayoutEngine.LayoutResult Accept(TextLayoutEngine a)
    {
        return a.LayoutSpacerBox(this);
    }
    public override void AcceptDraw(TextLayoutEngine a, akx b)
    {
        a.EmitSpacerBox(b, this);
    }
    public override double GetExtent(TextLayoutEngine a)
    {
        return 0;
    }
    public override bool CanContain(agp a)
    {
        return false;
    }
}

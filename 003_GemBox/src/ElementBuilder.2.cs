/// <summary>
/// Builds a header config and a bvb element that both carry a bud value of 1 when gjr().neb() is
/// true and 2 otherwise. Build also gives the element a bsb context derived from the incoming one,
/// then passes it to gju.
/// </summary>
internal sealed class ElementBuilder : StepperBase<bap, bvb, ban>
{
    public ElementBuilder()
        : base()
    {
    }

    public override StepConfig CreateHeader()
    {
        StepConfig config = new StepConfig();

        config.hmb((bud)(this.gjr().neb() ? 1 : 2));

        return config;
    }

    public override void Build(StepContext context, ban target)
    {
        bvb element = new bvb(this.gjr());

        element.lai().hmb((bud)(this.gjr().neb() ? 1 : 2));
        // Both of the first two bsb arguments come from the same call on the incoming context, and
        // both StepMode arguments are left at their default.
        element.lai().hmb((StepContext)new bsb(context.__n34acc514cc9552769e530a54(), context.__n34acc514cc9552769e530a54(), default(StepMode), default(StepMode)));

        this.gju(element);
    }

    public override void Cleanup()
    {
    }
}

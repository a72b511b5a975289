/// <summary>
/// A visual element that holds the source, resolver and context given at construction, plus an
/// enabled flag, and sends each visitor to its overload for this type; it reports zero weight and
/// turns down every filter.
/// </summary>
internal sealed class BoundElement : VisualElement
{
    public BoundElement(
		Source source,
		Resolver resolver,
		Context context,
		Options    options = null)
	{
		this.source = source;
		this.resolver = resolver;
		this.context = context;
		// Options runs after the three fields are set and gets null when the argument is left out.
		ApplyOptions(options);
	}

	public Source      GetSource()    { return source; }
	public Resolver GetResolver()	{ return resolver; }
	public Context GetContext()	{ return context; }

	public bool IsEnabled () { return enabled; }
	public void SetEnabled (bool Value) { enabled = Value; }

	public override IVisitor.VisitResult Accept(IVisitor from)
	{
		return from.Visit(this);
	}
	public override void AcceptWithContext(IVisitor from, VisitContext to)
	{
		from.Visit(to, this);
	}
	public override double GetWeight(IVisitor from) { return 0.0; }
	public override bool AcceptFilter(IFilter from)
	{
		return false;
	}
}

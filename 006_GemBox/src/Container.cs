/// <summary>
/// Defines an element that holds only a fixed name, a link that places a Container among LinkTarget
/// neighbours, and a caption formatter. NamedElement sends both Accept overloads to the visitor's
/// akiy, weighs zero and accepts every query. ScopeLink sets itself on a target when attached,
/// clears it on detach, and can walk past containers to the nearest element on either side.
/// </summary>
internal sealed class NamedElement : ElementBase
{
	private readonly string name;

	public NamedElement(string a, ElementOptions b = null)
	{
		name = a;
		afrg(b);
	}

	public string GetName()
	{
		return name;
	}

	public override IVisitor.eal Accept(IVisitor visitor)
	{
		return visitor.akiy(this);
	}

	public override void Accept(IVisitor visitor, IVisitorContext context)
	{
		visitor.akiy(context, this);
	}

	public override double Weight(IVisitor visitor)
	{
		return 0;
	}

	public override bool CanVisit(IQuery query)
	{
		return true;
	}
}

internal sealed class ScopeLink : LinkBase<LinkTarget>
{
	private readonly Container owner;

	internal ScopeLink(Container container)
	{
		owner = container;
	}

	public Container GetOwner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private protected override ContainerRef GetHost()
	{
		return (ContainerRef)(object)GetOwner();
	}

	private protected override void Attach(LinkTarget target)
	{
		target.azfh(this);
	}

	private protected override void Detach(LinkTarget target)
	{
		target.azfh((ScopeLink)null);
	}

	public ElementBase FindPreviousElement()
	{
		LinkTarget current = bzpj;
		ElementBase element = current as ElementBase;

		// A neighbour that is not an ElementBase is cast to Container, and the walk goes on from
		// the bzpj of the link its __nc3b685acc1b763351973a763 call returns; null comes back if
		// the chain ends first.
		for (; current != null && element == null; current = ((Container)(object)current).__nc3b685acc1b763351973a763().bzpj, element = current as ElementBase) ;
		return element;
	}

	public ElementBase FindNextElement()
	{
		LinkTarget current = bzpl;
		ElementBase element = current as ElementBase;

		// Same walk as FindPreviousElement, following bzpl instead.
		for (; current != null && element == null; current = ((Container)(object)current).__nc3b685acc1b763351973a763().bzpl, element = current as ElementBase) ;
		return element;
	}
}

internal sealed class CaptionFormatter : FormatterBase
{
	public CaptionFormatter()
	{
	}

	protected override string BuildCaption(bool flag, Request request, FormatOptions options, ref FormatState state, ref string before, ref string after, ref int count)
	{
		count = request.bado;

		// Any positive bado gives null; zero or less falls back to a fixed table string, and count
		// is set either way.
		if (count > 0)
			return null;

		return StringTable.bdhz(-292598241);
	}
}

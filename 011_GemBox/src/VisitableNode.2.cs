/// <summary>
/// Holds a document scope, type context and source file with an enabled flag; Accept and Visit pass
/// the node itself to the visitor's fon overloads, while Measure always yields zero and IsTerminal
/// always returns false.
/// </summary>
internal sealed class VisitableNode : VisitableBase
{
	public DocumentScope owner;

	public TypeContext context;

	public SourceFile source;

	/// <summary>
	/// Starts false, since the constructor never sets it.
	/// </summary>
	public bool enabled;

	public VisitableNode(DocumentScope scope, TypeContext typeContext, SourceFile sourceFile, LoadOptions options = null)
	{
		owner = scope;
		context = typeContext;
		source = sourceFile;
		// Runs after the three fields are assigned; options is null when the caller omits it.
		base.ajmb(options);
	}

	public DocumentScope GetOwner()
	{
		return owner;
	}

	public TypeContext GetContext()
	{
		return context;
	}

	public SourceFile GetSource()
	{
		return source;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public override Visitor.VisitResult Accept(Visitor visitor)
	{
		return visitor.fon(this);
	}

	public override void Visit(Visitor visitor, VisitContext visitContext)
	{
		visitor.fon(visitContext, this);
	}

	public override double Measure(Visitor visitor)
	{
		return 0.0;
	}

	public override bool IsTerminal(IValueNode node)
	{
		return false;
	}
}

/// <summary>
/// Holds a scope, binder and diagnostics fixed at construction plus a mutable flag, routes both
/// visitor forms to the visitor's waf overloads, reports zero weight and never matches a leaf.
/// </summary>
internal sealed class ExpressionNode : BaseNode
{
	public readonly SymbolScope scope;

	public readonly Binder binder;

	private Diagnostics diagnostics;

	/// <summary>
	/// Starts false and changes only through SetFlagged.
	/// </summary>
	private bool flagged;

	public ExpressionNode(SymbolScope scope, Binder binder, Diagnostics diagnostics, NodeOptions options = null)
	{
		this.scope = scope;
		this.binder = binder;
		this.diagnostics = diagnostics;
		// When options is omitted, abtv receives null.
		abtv(options);
	}

	public SymbolScope GetScope()
	{
		return scope;
	}

	public Binder GetBinder()
	{
		return binder;
	}

	public Diagnostics GetDiagnostics()
	{
		return diagnostics;
	}

	public bool IsFlagged()
	{
		return flagged;
	}

	public void SetFlagged(bool value)
	{
		flagged = value;
	}

	public override Visitor.VisitResult Accept(Visitor visitor)
	{
		return visitor.waf(this);
	}

	public override void Accept(Visitor visitor, VisitState state)
	{
		visitor.waf(state, this);
	}

	public override double Weight(Visitor visitor)
	{
		// The weight is zero whatever visitor is passed.
		return 0.0;
	}

	public override bool IsLeaf(Leaf leaf)
	{
		// Returns false for every leaf passed in.
		return false;
	}
}

internal abstract partial class ValueOption : VisitableNode
{
	/// <summary>
	/// Each Accept overload passes this node to a different visitor method, so the visitor decides
	/// the behavior.
	/// </summary>
	public sealed override bool AcceptFilter(IPredicateVisitor visitor)
	{
		return visitor.qgf(this);
	}

	public sealed override IVisitor.VisitResult Accept(IVisitor visitor)
	{
		return visitor.amuo(this);
	}

	public sealed override double AcceptValue(IVisitor visitor)
	{
		return visitor.amup(this);
	}

	public sealed override void AcceptWithContext(IVisitor visitor, VisitContext context)
	{
		visitor.amum(context, this);
	}

	public string GetMode()
	{
		return apff;
	}

	/// <summary>
	/// Only values listed in apfe are stored; anything else throws ArgumentException naming the
	/// value and leaves apff unchanged.
	/// </summary>
	public void SetMode(string value)
	{
		if (IsValidMode(value))
		{
			apff = value;
			return;
		}
		throw new System.ArgumentException(string.Format(StringResolver.atqe(997354332), value));
	}

	public string GetLabel()
	{
		return apfg;
	}

	public void SetLabel(string value)
	{
		apfg = value;
	}

	/// <summary>
	/// Array.IndexOf uses string equality, so a match must be exact and case-sensitive.
	/// </summary>
	private static bool IsValidMode(string value)
	{
		return System.Array.IndexOf(apfe, value) >= 0;
	}

	/// <summary>
	/// Fills the five accepted modes once, before any SetMode call; string.Empty is one of them.
	/// </summary>
	static ValueOption()
	{
		apfe = new string[5]
		{
			string.Empty,
			StringResolver.atqe(997354374),
			StringResolver.atqe(997354378),
			StringResolver.atqe(997354366),
			StringResolver.atqe(997354349)
		};
	}
}

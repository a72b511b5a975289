internal sealed partial class ContextBinding : TargetNode
{
	/// <summary>
	/// Stores the three references as given and hands options, which may be null, to xuk unchanged.
	/// </summary>
	public ContextBinding(SourceRef source, TargetRef target, ContextInfo context, BindingOptions options = null)
	{
		axdw = source;
		axdx = target;
		axdy = context;
		xuk(options);
	}
	public SourceRef GetSource()
	{
		return axdw;
	}
	public TargetRef GetTarget()
	{
		return axdx;
	}
	public ContextInfo GetContext()
	{
		return axdy;
	}
	/// <summary>
	/// The flag is false until SetFlagged changes it.
	/// </summary>
	public bool IsFlagged()
	{
		return axdz;
	}
	public void SetFlagged(bool flagged)
	{
		axdz = flagged;
	}
	/// <summary>
	/// Double dispatch: the visitor's ajcl overload receives this binding.
	/// </summary>
	public override IVisitor.VisitResult Accept(IVisitor visitor)
	{
		return visitor.ajcl(this);
	}
	public override void Accept(IVisitor visitor, VisitContext context)
	{
		visitor.ajcl(context, this);
	}
	/// <summary>
	/// Weight is always zero, whatever the visitor.
	/// </summary>
	public override double Weigh(IVisitor visitor)
	{
		return 0d;
	}
	/// <summary>
	/// Rejects every token.
	/// </summary>
	public override bool Accept(Token token)
	{
		return false;
	}
}

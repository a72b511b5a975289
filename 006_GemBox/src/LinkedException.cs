/// <summary>
/// Document exception carrying an ErrorContext and an Operand2. Its message comes from info.cghg()
/// with no inner exception. HelpLink reads info.cghi(), and setting HelpLink throws
/// NotSupportedException.
/// </summary>
internal sealed class LinkedException : DocumentException
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ErrorContext context;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Operand2 info;

	public LinkedException(ErrorContext context, Operand2 info)
		: base(info.cghg(), null)
	{
		this.context = context;
		this.info = info;
	}

	public ErrorContext GetContext()
	{
		return context;
	}

	public Operand2 GetInfo()
	{
		return info;
	}

	public override string HelpLink
	{
		get
		{
			return GetInfo().cghi();
		}
		set
		{
			throw new System.NotSupportedException();
		}
	}
}

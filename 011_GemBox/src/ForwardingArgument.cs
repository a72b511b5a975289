/// <summary>
/// Wraps a BaseArgument by passing it unchanged to the ForwardingBase constructor.
/// </summary>
internal sealed class ForwardingArgument : ForwardingBase<BaseArgument>
{
	public ForwardingArgument(BaseArgument argument) : base(argument)
	{
	}

	private sealed class EmptyMarker
	{
		public EmptyMarker()
		{
		}
	}
}

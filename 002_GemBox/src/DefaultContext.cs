/// <summary>
/// Font source context whose base receives one new BufferWriter for both of its first two
/// arguments.
/// </summary>
internal sealed class DefaultContext : FontSourceContext
{
	internal DefaultContext() : this(new BufferWriter())
	{
	}

	private DefaultContext(BufferWriter writer) : base(writer, writer, true, true, true, false, false, null)
	{
	}
}

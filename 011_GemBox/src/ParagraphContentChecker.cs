/// <summary>
/// A content block over an ejj source that reports fixed layout values: never optional or
/// collapsed, with zero height and zero top offset.
/// </summary>
internal sealed class ParagraphContentChecker : ContentBlock
{
	private readonly ejj source;

	public ParagraphContentChecker(ejj source)
	{
		this.source = source;
	}

	public override ejj Source
	{
		get { return source; }
	}

	public override bool IsOptional
	{
		get { return false; }
	}

	public override double Height
	{
		get { return 0d; }
	}

	public override double TopOffset
	{
		get { return 0d; }
	}

	public override bool IsCollapsed
	{
		get { return false; }
	}
}

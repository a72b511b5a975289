/// <summary>
/// Groups a root FontSet with four ElementGroup2 values, one each for the left, top, right and
/// bottom edges. All five are fixed at construction and read back through accessor methods.
/// </summary>
internal sealed class EdgeSet
{
	private readonly FontSet root;
	private readonly ElementGroup2 leftEdge;
	private readonly ElementGroup2 topEdge;
	private readonly ElementGroup2 rightEdge;
	private readonly ElementGroup2 bottomEdge;

	public EdgeSet(FontSet root, ElementGroup2 leftEdge, ElementGroup2 topEdge, ElementGroup2 rightEdge, ElementGroup2 bottomEdge)
	{
		this.root = root;
		this.leftEdge = leftEdge;
		this.topEdge = topEdge;
		this.rightEdge = rightEdge;
		this.bottomEdge = bottomEdge;
	}

	public FontSet Root() => root;

	public ElementGroup2 LeftEdge() => leftEdge;

	public ElementGroup2 TopEdge() => topEdge;

	public ElementGroup2 RightEdge() => rightEdge;

	public ElementGroup2 BottomEdge() => bottomEdge;
}

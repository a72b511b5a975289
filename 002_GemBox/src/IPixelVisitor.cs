/// <summary>
/// A visitor callback that gets an index range as an in parameter, so it cannot reassign the range.
/// </summary>
internal interface IPixelVisitor {
	void Visit(in IndexRange range);
}

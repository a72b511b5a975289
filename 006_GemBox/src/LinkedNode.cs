/// <summary>
/// Doubly linked node with a fixed contour point and mutable flags; construction sets only
/// Previous.
/// </summary>
internal sealed class LinkedNode
{
	public readonly ContourPoint3 Key;
	public LinkedNode Next;
	public LinkedNode Previous;
	public SegmentFlags Data;

	public LinkedNode(ContourPoint3 key, SegmentFlags data, LinkedNode previous)
	{
		this.Key = key;
		this.Data = data;
		this.Next = null;
		this.Previous = previous;
	}
}

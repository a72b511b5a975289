using System.Runtime.CompilerServices;

/// <summary>
/// Represents the base class for an object that forms a node in a linked sequence.
/// </summary>
/// <typeparam name="T">The type of object which inherits from <see cref="T:LinkedNode`1" />.</typeparam>
internal abstract partial class LinkedNode<T> : LinkableBase where T : LinkedNode<T>
{
	/// <summary>
	/// Gets the previous node. Returns null if there is none or if this node is the sentinel.
	/// </summary>
	public T GetPrevious()
	{
		// The sentinel test here is on this node itself, not on arsk, so a non-null arsk is
		// withheld only when this node is SentinelValues.bhbm.
		if (arsk != null && this != SentinelValues.bhbm)
		{
			return arsk;
		}
		return null;
	}

	/// <summary>
	/// Gets the next node. Returns null if there is none or if the next node is the sentinel.
	/// </summary>
	public T GetNext()
	{
		// A next link pointing at SentinelValues.bhbm counts as the end, so callers see null
		// rather than the shared marker.
		if (arsl != null && arsl != SentinelValues.bhbm)
		{
			return arsl;
		}
		return null;
	}
}

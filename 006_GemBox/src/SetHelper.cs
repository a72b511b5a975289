/*
 * Builds repeated graph sequences and offers small set operations on INode2 collections.
 * BuildSequence joins pieces left to right through Chain, which starts from null and wraps each
 * pair in a GraphBuilder. Union and AddAll merge hash sets, and AreEquivalent compares two
 * collections by count and membership.
 */
using System.Collections.Generic;
using System.Linq;

internal static class SetHelper
{
	#region public static Graph BuildSequence(...)

	/// <summary>
	/// Emits repeatCount plain copies of the list's parent. It then adds one labeled element when
	/// the maximum is infinite, or otherwise one labeled element for each remaining slot. For
	/// example, 2 and 4 give two parents followed by two labeled elements, while 0 and 0 give null.
	/// The parent is cast to Graph, so a parent of any other type throws InvalidCastException.
	/// </summary>
	public static Graph? BuildSequence(Graph list, int repeatCount, double repeatMaxCount)
	{
		// Verify.
		if (repeatCount < 0 || repeatCount > repeatMaxCount)
			throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1865160894), $"{ResourceStrings.GetString(-1865160777)}{repeatCount}{ResourceStrings.GetString(-1865220374)}{repeatMaxCount}");

		Graph? ret = null;

		// Append non-repeating.
		for (int i = 0; i < repeatCount; i++)
			ret = Chain(ret, (Graph)list.GetParent());

		// Append repeating.
		if (repeatMaxCount == double.PositiveInfinity)
			ret = Chain(ret, new LabeledElement((Graph)list.GetParent(), ResourceStrings.GetString(-1865220933)));
		else
			for (int i = repeatCount; i < repeatMaxCount; i++)
				ret = Chain(ret, new LabeledElement((Graph)list.GetParent(), ResourceStrings.GetString(-1865223900)));

		// Return.
		return ret;
	}

	public static Graph Chain(Graph? a, Graph b) => a == null ? b : new GraphBuilder(a, b);

	#endregion

	#region public static HashSet<INode2> Union(...), void AddAll(...), bool AreEquivalent(...)

	/// <summary>
	/// Neither input is modified: a is copied and b is only read.
	/// </summary>
	public static HashSet<INode2> Union(HashSet<INode2> a, HashSet<INode2> b)
	{
		var ret = new HashSet<INode2>(a);
		AddAll(ret, b);
		return ret;
	}

	public static void AddAll(HashSet<INode2> a, HashSet<INode2> b)
	{
		foreach (var v in b)
			a.Add(v);
	}

	/// <summary>
	/// Returns early for the same instance; otherwise it needs equal counts and every element of a
	/// to be found by b.Contains.
	/// </summary>
	public static bool AreEquivalent(ICollection<INode2> a, ICollection<INode2> b)
	{
		// Handle identical instance.
		if (a == b)
			return true;

		// Handle different count.
		if (a.Count != b.Count)
			return false;

		// Check that every element of the first is in the second.
		foreach (var v in a)
			if (!b.Contains(v))
				return false;

		// Return.
		return true;
	}

	#endregion
}

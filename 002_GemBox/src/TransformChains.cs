/*
 * Builds repetition chains from cloned regions and provides small helpers for sets of CopyResult.
 */
using System.Collections.Generic;

static class TransformChains
{
	/// <summary>
	/// Chains minCount required clones, then adds either one ZeroOrMore group when maxCount is
	/// infinite or one ZeroOrOne group per optional repeat. For example, min 2 and max 4 give
	/// clone, clone, ZeroOrOne, ZeroOrOne, nested leftward as pairs; min and max of 0 return null.
	/// </summary>
	public static IRegion RepeatWithinRange(IRegion region, int minCount, double maxCount)
	{
		if (minCount < 0 || minCount > maxCount)
		{
			throw new System.ArgumentOutOfRangeException(nameof(minCount), "MinRepetition (" + minCount + ") must be a non-negative number less than or equal to MaxRepetition (" + maxCount + ").");
		}

		IRegion result = null;

		for (int i = 0; i < minCount; i++)
		{
			result = ChainTransforms(result, (IRegion)region.Clone());
		}

		if (maxCount == double.PositiveInfinity)
		{
			result = ChainTransforms(result, new LabeledGroup((IRegion)region.Clone(), "ZeroOrMore"));
		}
		else
		{
			for (int i = minCount; i < maxCount; i++)
			{
				result = ChainTransforms(result, new LabeledGroup((IRegion)region.Clone(), "ZeroOrOne"));
			}
		}

		return result;
	}

	public static IRegion ChainTransforms(IRegion left, IRegion right)
	{
		// A null left returns right unchanged, so the first link is not wrapped in a pair.
		return left != null ? new PairNode(left, right) : right;
	}

	public static HashSet<CopyResult> UnionOf(HashSet<CopyResult> left, HashSet<CopyResult> right)
	{
		// Copies left first, so neither input set is changed.
		var set = new HashSet<CopyResult>(left);
		AddAll(set, right);

		return set;
	}

	public static void AddAll(HashSet<CopyResult> a, HashSet<CopyResult> b)
	{
		foreach (var item in b)
		{
			a.Add(item);
		}
	}

	public static bool SetsEqual(ICollection<CopyResult> a, ICollection<CopyResult> b)
	{
		if (a == b)
			return true;

		if (a.Count != b.Count)
			return false;

		foreach (var item in a)
		{
			if (!b.Contains(item))
				return false;
		}

		return true;
	}
}

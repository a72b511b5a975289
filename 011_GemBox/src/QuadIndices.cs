/*
 * Holds four indices into HitContext.Patches and merges the hits of those patches at one point
 * into a single low-high range.
 */
using System.Diagnostics;

internal readonly struct QuadIndices
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int second;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int third;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int fourth;

	public QuadIndices(int first, int second, int third, int fourth)
	{
		this.first = first;
		this.second = second;
		this.third = third;
		this.fourth = fourth;
	}

	public bool TryCombineHits(double x, double y, in BezierPatch patch, HitContext context, int depth, out double low, out double high)
	{
		// Only the local copy is incremented, so each patch evaluated here sees depth plus one.
		depth++;
		ref ShadingPatch reference = ref context.Patches[fourth];
		// The fourth patch supplies the first low and high; if nothing hits, these outputs come
		// back with false.
		bool result = reference.TryEvaluate(x, y, in patch, context, depth, out low, out high);
		double nextLow;
		double nextHigh;
		reference = ref context.Patches[third];
		if (reference.TryEvaluate(x, y, in patch, context, depth, out nextLow, out nextHigh))
		{
			if (result)
			{
				// Later hits widen the range through ShadingPatch.Extend, while the first hit just
				// copies its bounds.
				ShadingPatch.Extend(ref low, ref high, nextLow, nextHigh);
			}
			else
			{
				low = nextLow;
				high = nextHigh;
				result = true;
			}
		}
		// At this point reference is the third patch; the second and first patches are tried only
		// if nothing has hit yet or high equals that patch's GetMaxV.
		if (!result || high == reference.GetMaxV())
		{
			reference = ref context.Patches[second];
			if (reference.TryEvaluate(x, y, in patch, context, depth, out nextLow, out nextHigh))
			{
				if (result)
				{
					ShadingPatch.Extend(ref low, ref high, nextLow, nextHigh);
				}
				else
				{
					low = nextLow;
					high = nextHigh;
					result = true;
				}
			}
			reference = ref context.Patches[first];
			if (reference.TryEvaluate(x, y, in patch, context, depth, out nextLow, out nextHigh))
			{
				if (result)
				{
					ShadingPatch.Extend(ref low, ref high, nextLow, nextHigh);
				}
				else
				{
					low = nextLow;
					high = nextHigh;
					result = true;
				}
			}
		}
		return result;
	}
}

/*
 * Node of a four-way tree, split by two Bezier curves, whose arcLength is resolved leaf by leaf
 * when a node is built with coordinates. A negative arcLength marks a node as unresolved.
 * ComputeArcLength repeatedly lets CollectWeights descend to the first unresolved leaf and build
 * one weight array per curve on the way back up, then takes the product of the two arrays'
 * Euclidean norms and has AssignLength store it on that same leaf. Both walks check the children
 * in the same order (northWest, northEast, southWest, southEast), which is what makes them reach
 * the same leaf.
 */
using System;

internal sealed class LayoutAnchor : NodeInfo
{
	public LayoutAnchor parent;
	public LayoutAnchor northWest;
	public LayoutAnchor northEast;
	public LayoutAnchor southWest;
	public LayoutAnchor southEast;
	public BezierCurve leftCurve;
	public BezierCurve rightCurve;
	public float maxError;
	/// <summary>
	/// Set to -1 when unresolved, to the product of norms on a leaf, and to 0 on a split node once
	/// all four children are resolved.
	/// </summary>
	public float arcLength = -1f;

	public LayoutAnchor() { }

	public LayoutAnchor(
		int block,
		int hasAXIS,
		int hasDiscontinuity,
		int hasAnchor,
		int hasDelta,
		IDeviceContext[] referenceCoordinates,
		IDeviceContext[] currentCoordinates
	) : base(block, hasAXIS, hasDiscontinuity, hasAnchor, hasDelta, referenceCoordinates, currentCoordinates)
	{
		ComputeArcLength();
	}

	public override NodeInfo GetParent() => parent;

	public override NodeInfo GetNorthWest() => northWest;

	public override NodeInfo GetNorthEast() => northEast;

	public override NodeInfo GetSouthWest() => southWest;

	public override NodeInfo GetSouthEast() => southEast;

	public override IDeviceContext GetFirstCurve() => leftCurve;

	public override IDeviceContext GetFirstCurveAlias() => leftCurve;

	/// <summary>
	/// A node can be split only once. Both curves must be BezierCurve, or the casts throw. The four
	/// new children start unresolved, and the northWest child is returned.
	/// </summary>
	protected internal override NodeInfo Split(IDeviceContext a, IDeviceContext b)
	{
		if (IsSplit)
			throw new ArgumentException();

		IsSplit = true;
		leftCurve = (BezierCurve)a;
		rightCurve = (BezierCurve)b;
		northWest = new LayoutAnchor();
		southWest = new LayoutAnchor();
		northEast = new LayoutAnchor();
		southEast = new LayoutAnchor();

		northWest.parent = this;
		northEast.parent = this;
		southWest.parent = this;
		southEast.parent = this;

		OnSplit();
		return northWest;
	}

	/// <summary>
	/// Each leaf starts from weight arrays of [1]. On the way up, leftCurve picks the west/east
	/// half (Low or High) and rightCurve picks the north/south half. It throws when called on a
	/// resolved node, or on a split node whose children are all resolved but which is not itself
	/// resolved.
	/// </summary>
	private void CollectWeights(float[][] weights)
	{
		if (arcLength < 0f)
		{
			if (IsSplit)
			{
				if (northWest.arcLength < 0f)
				{
					northWest.CollectWeights(weights);
					weights[0] = leftCurve.SubdivideLow(weights[0], null);
					weights[1] = rightCurve.SubdivideLow(weights[1], null);
					return;
				}

				if (northEast.arcLength < 0f)
				{
					northEast.CollectWeights(weights);
					weights[0] = leftCurve.SubdivideHigh(weights[0], null);
					weights[1] = rightCurve.SubdivideLow(weights[1], null);
					return;
				}

				if (southWest.arcLength < 0f)
				{
					southWest.CollectWeights(weights);
					weights[0] = leftCurve.SubdivideLow(weights[0], null);
					weights[1] = rightCurve.SubdivideHigh(weights[1], null);
					return;
				}

				if (southEast.arcLength < 0f)
				{
					southEast.CollectWeights(weights);
					weights[0] = leftCurve.SubdivideHigh(weights[0], null);
					weights[1] = rightCurve.SubdivideHigh(weights[1], null);
					return;
				}

				throw new InvalidOperationException(StringTable.Get(-1060669944));
			}

			weights[0] = new float[1];
			weights[0][0] = 1f;
			weights[1] = new float[1];
			weights[1][0] = 1f;
			return;
		}

		throw new InvalidOperationException(StringTable.Get(-1060669944));
	}

	private void AssignLength(float length)
	{
		if (arcLength < 0f)
		{
			if (IsSplit)
			{
				if (northWest.arcLength < 0f)
				{
					northWest.AssignLength(length);
					return;
				}

				if (northEast.arcLength < 0f)
				{
					northEast.AssignLength(length);
					return;
				}

				if (southWest.arcLength < 0f)
				{
					southWest.AssignLength(length);
					return;
				}

				// southEast is checked last, so only once it resolves can the parent be marked as
				// resolved, with 0.
				if (southEast.arcLength < 0f)
				{
					southEast.AssignLength(length);
					if (southEast.arcLength >= 0f)
						arcLength = 0f;
				}
				else
					throw new InvalidOperationException(StringTable.Get(-1060669944));
			}
			else
				arcLength = length;
		}
		else
			throw new InvalidOperationException(StringTable.Get(-1060669944));
	}

	/// <summary>
	/// For an unsplit node, a single pass gives norms 1 and 1, so arcLength becomes 1. For a node
	/// with four unsplit children, four passes each fill one child, and the fourth pass sets the
	/// node to 0, ending the loop.
	/// </summary>
	private void ComputeArcLength()
	{
		var weights = new float[2][];
		while (arcLength < 0f)
		{
			CollectWeights(weights);

			var sum = 0d;
			for (var i = weights[0].Length - 1; i >= 0; i--)
				sum += weights[0][i] * weights[0][i];

			var length = (float)Math.Sqrt(sum);

			sum = 0d;
			for (var i = weights[1].Length - 1; i >= 0; i--)
				sum += weights[1][i] * weights[1][i];

			length *= (float)Math.Sqrt(sum);

			weights[0] = null;
			weights[1] = null;

			AssignLength(length);
		}
	}
}

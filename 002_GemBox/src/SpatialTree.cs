/*
 * Groups mesh elements under one bounding box and answers point hit tests by building a binary
 * space partition over them on demand. The constructor takes the combined element bounds as its
 * own box and creates a root Partition over the whole segment array. On each HitTest, Query walks
 * down from the root. A Partition decides once, on its first visit, whether to split at a
 * coordinate along x or along y. After that it either forwards through a SplitNode to one of two
 * child Partitions or returns its own slice of segments. Segments live in the shared _segmentPool,
 * child partitions in _preallocatedNodes and split records in _preallocatedSubdivisionNodes, all
 * addressed by index.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal sealed class SpatialTree : MeshElement
{
	/// <summary>
	/// Takes the smallest aocb and aocc and the largest aocd and aoce; later code treats aocb to
	/// aocd as the x extent and aocc to aoce as the y extent.
	/// </summary>
	public SpatialTree(MeshElement[] segments)
		: base(
			segments.Min(segment => segment.aocb),
			segments.Min(segment => segment.aocc),
			segments.Max(segment => segment.aocd),
			segments.Max(segment => segment.aoce))
	{
		_segmentPool = new ListBuffer<MeshElement>(segments, segments.Length);

		// The root starts at 0 with segments.Length as its count; TryChooseSplit reads _rightIndex
		// as the slice's element count.
		_rootTree = new Partition(
			range: new ColorConstants(aocb, aocd, true),
			range2: new ColorConstants(aocc, aoce, true),
			leftIndex: 0,
			rightIndex: segments.Length);
	}

	/// <inheritdoc />
	public override bool HitTest(double x, double y, Span<double> xBuffer)
	{
		if (aoch(x, y))
		{
			// The root is queried at depth 0 with index -1 because it lives in _rootTree, not in
			// _preallocatedNodes. Calling through that non-readonly struct field keeps its state
			// changes.
			Span<MeshElement> segments = _rootTree.Query(x, y, this, 0, -1);

			// Iterate from back.
			for (int i = segments.Length - 1; i >= 0; i--)
			{
				MeshElement segment = segments[i];

				// The loop stops at the first segment that reports a hit.
				if (segment.HitTest(x, y, xBuffer))
					return true;
			}
		}

		return false;
	}

	#region QuadTree

	/// <summary>
	/// A partition at depth 8 or more, or holding 8 or fewer segments, is never split.
	/// </summary>
	readonly int _maxQuadTreeCountPerNode = 8;
	readonly int _minPatchCountPerNode = 8;

	ListBuffer<MeshElement> _segmentPool;

	Partition _rootTree;

	ListBuffer<Partition> _preallocatedNodes = new ListBuffer<Partition>(ushort.MinValue);

	ListBuffer<SplitNode> _preallocatedSubdivisionNodes = new ListBuffer<SplitNode>(ushort.MinValue);

	readonly struct SplitNode
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int _index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly bool _isX;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double _xy;

		public SplitNode(int index, bool isX, double xy)
		{
			this._index = index;
			this._isX = isX;
			this._xy = xy;
		}

		public Span<MeshElement> Descend(double x, double y, SpatialTree tree, int depth)
		{
			// A coordinate equal to the split goes to the lower child at _index. The upper child
			// is always at _index + 1, since Subdivide allocates the two children as a pair.
			int nodeIndex = (this._isX ? x : y) <= this._xy ? this._index : this._index + 1;
			return tree._preallocatedNodes[nodeIndex].Query(x, y, tree, depth + 1, nodeIndex);
		}
	}

	struct Partition
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly ColorConstants _range;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly ColorConstants _range2;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int _leftIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int _rightIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PartitionState _state;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int _subdivisionIndex;

		public Partition(ColorConstants range, ColorConstants range2, int leftIndex, int rightIndex)
		{
			_state = PartitionState.Unknown;
			_subdivisionIndex = 0;

			this._range = range;
			this._range2 = range2;
			this._leftIndex = leftIndex;
			this._rightIndex = rightIndex;
		}

		public Span<MeshElement> Query(double x, double y, SpatialTree tree, int depth, int index)
		{
			// Partitioned and Sequential are final states, so each partition makes its split
			// decision only once.
			switch (_state)
			{
				case PartitionState.Partitioned:
					return tree._preallocatedSubdivisionNodes[_subdivisionIndex].Descend(x, y, tree, depth);

				case PartitionState.Sequential:
					return Segments(tree);
			}

			if (TryChooseSplit(tree, depth, out bool isLeft, out double xy, out int leftIndex, out int rightCount, out bool areCountsBalanced))
			{
				if (Subdivide(tree, isLeft, xy, leftIndex, rightCount, areCountsBalanced, out SplitNode subdividerValue, out bool updateSelf))
				{
					_state = PartitionState.Partitioned;

					ref SplitNode node = ref tree._preallocatedSubdivisionNodes.pzz(out _subdivisionIndex);
					node = subdividerValue;

					// Partition is a struct, so the new state must be copied back into
					// _preallocatedNodes when Subdivide reports updateSelf; the root, with index
					// -1, is skipped.
					if (updateSelf && index >= 0)
						tree._preallocatedNodes[index] = this;

					return node.Descend(x, y, tree, depth);
				}
			}

			// Reached when no split scores well enough or Subdivide declines; the node then keeps
			// answering with its own slice.
			_state = PartitionState.Sequential;
			return Segments(tree);
		}

		Span<MeshElement> Segments(SpatialTree tree) => tree._segmentPool.pzy(_leftIndex, _rightIndex);

		bool TryChooseSplit(SpatialTree parent, int depth, out bool isLeft, out double xy, out int leftIndex, out int rightCount, out bool areCountsBalanced)
		{
			bool shouldNotBePartitioned = depth >= parent._maxQuadTreeCountPerNode || this._rightIndex <= parent._minPatchCountPerNode;

			if (shouldNotBePartitioned)
			{
				isLeft = default;
				xy = default;
				leftIndex = default;
				rightCount = default;
				areCountsBalanced = default;
				return false;
			}

			int xLeftCount, xRightCount, yTopCount, yBottomCount;

			double middleX = _range.isg();
			double middleY = _range2.isg();

			xLeftCount = xRightCount = 0;
			yTopCount = yBottomCount = 0;

			Span<MeshElement> segments = Segments(parent);

			for (int i = 0; i < segments.Length; i++)
			{
				MeshElement segment = segments[i];

				// A segment that straddles the midpoint is counted on both sides, so the two
				// counts can add up to more than the total.
				if (segment.aocb <= middleX)
					xLeftCount++;

				if (segment.aocd > middleX)
					xRightCount++;

				if (segment.aocc <= middleY)
					yTopCount++;

				if (segment.aoce > middleY)
					yBottomCount++;
			}

			double splitFactor = _rightIndex / 2d;

			// Example: 20 segments give half 10. Left 10 and right 12 score (1 + 0.8) / 2 = 0.9,
			// which passes 0.8. If all 20 segments straddle the midpoint, both counts are 20 and
			// the score is 0.
			double x = Score(xLeftCount, xRightCount, splitFactor);
			double y = Score(yTopCount, yBottomCount, splitFactor);

			// On equal scores, x is chosen.
			if (x >= y)
			{
				isLeft = true;
				xy = middleX;
				leftIndex = xLeftCount;
				rightCount = xRightCount;
				areCountsBalanced = false;
				return IsBalanced(x, 0.8);
			}
			else
			{
				isLeft = false;
				xy = middleY;
				leftIndex = yTopCount;
				rightCount = yBottomCount;
				areCountsBalanced = false;
				return IsBalanced(y, 0.8);
			}
		}

		static double Score(int first, int second, double half) => (Evenness(first, half) + Evenness(second, half)) / 2d;

		// Values range from 0 to 1; a smaller threshold makes the tree deeper.
		static bool IsBalanced(double score, double threshold) => score >= threshold;

		bool Subdivide(
			SpatialTree parent,
			bool isLeft,
			double xy,
			int leftIndex,
			int rightCount,
			bool areCountsBalanced,
			out SplitNode subdivider,
			out bool updateSelf)
		{
			Span<MeshElement> segments = Segments(parent);

			int leftMax, rightMin;

			if (isLeft)
			{
				// qac gets each side's predicate and the counts by ref, and outputs where that
				// side's segments start; these starts become the children's slices.
				parent._segmentPool.qac(segments, xy, (segment, value) => segment.aocb <= value, ref leftIndex, out leftMax);
				parent._segmentPool.qac(segments, xy, (segment, value) => segment.aocd > value, ref rightCount, out rightMin);
			}
			else
			{
				parent._segmentPool.qac(segments, xy, (segment, value) => segment.aocc <= value, ref leftIndex, out leftMax);
				parent._segmentPool.qac(segments, xy, (segment, value) => segment.aoce > value, ref rightCount, out rightMin);
			}

			if (areCountsBalanced && !IsBalanced(Score(leftIndex, rightCount, _rightIndex / 2d), 0.8))
			{
				parent._segmentPool.qab(rightCount + leftIndex);
				subdivider = default;
				updateSelf = false;
				return false;
			}

			// CompactSegments moves the two child runs within _segmentPool according to where they
			// lie, and rewrites leftMax and rightMin to the children's final starts.
			CompactSegments(parent, ref leftMax, ref leftIndex, ref rightMin, ref rightCount);

			// From here on the parent owns no segments; they all belong to its two children.
			_rightIndex = 0;
			updateSelf = false;

			int leftNodeIndex;

			if (isLeft)
			{
				// The left child gets the range cut at xy and starts at leftMax with count
				// leftIndex; the right child, in the next slot, uses rightMin and rightCount.
				parent._preallocatedNodes.pzz(2, out leftNodeIndex, out updateSelf) = new Partition(_range.isl(xy), _range2, leftMax, leftIndex);
				parent._preallocatedNodes[leftNodeIndex + 1] = new Partition(_range.ism(xy), _range2, rightMin, rightCount);
			}
			else
			{
				parent._preallocatedNodes.pzz(2, out leftNodeIndex, out updateSelf) = new Partition(_range, _range2.isl(xy), leftMax, leftIndex);
				parent._preallocatedNodes[leftNodeIndex + 1] = new Partition(_range, _range2.ism(xy), rightMin, rightCount);
			}

			subdivider = new SplitNode(leftNodeIndex, isLeft, xy);
			return true;
		}

		void CompactSegments(SpatialTree tree, ref int leftMax, ref int leftIndex, ref int rightMin, ref int rightCount)
		{
			if (this._leftIndex + this._rightIndex == leftMax)
			{
				// Left is max.
				// Right start index bypasses max. Can resize.
				tree._segmentPool.qaa(this._leftIndex, this._rightIndex);
				leftMax = this._leftIndex;
				rightMin = leftMax + leftIndex;
			}
			else if (leftIndex + rightCount == this._rightIndex)
			{
				// Right is max.
				// Left start index max. Needs copy.
				tree._segmentPool
					.pzy(leftMax, this._rightIndex)
					.CopyTo(tree._segmentPool.pzy(this._leftIndex, this._rightIndex));

				leftMax = this._leftIndex;
				rightMin = leftMax + leftIndex;
			}
			else if (rightCount >= leftIndex)
			{
				// Right is longer; can resize.
				tree._segmentPool
					.pzy(rightMin, rightCount)
					.CopyTo(tree._segmentPool.pzy(this._leftIndex, rightCount));

				rightMin = this._leftIndex;
				tree._segmentPool.qab(rightCount);
			}
			else
			{
				// Left is longer; can resize.
				tree._segmentPool
					.pzy(leftMax, leftIndex)
					.CopyTo(tree._segmentPool.pzy(this._leftIndex, leftIndex));

				tree._segmentPool
					.pzy(rightMin, rightCount)
					.CopyTo(tree._segmentPool.pzy(leftMax, rightCount));

				rightMin = leftMax;
				leftMax = this._leftIndex;

				tree._segmentPool.qab(leftIndex);
			}
		}

		/// <summary>
		/// Example with half 10: a count of 10 gives 1, 0 or 20 gives 0, and 15 gives 0.5.
		/// </summary>
		internal static double Evenness(int count, double half) => 1d - Math.Abs(count - half) / half;
	}

	enum PartitionState
	{
		Unknown = 0,
		Partitioned = 1,
		Sequential = 2
	}

	#endregion
}

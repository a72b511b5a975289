/*
 * Runs a boolean operation on two GemBox paths through Clipper2 and rebuilds curves in the result.
 * ConvertContext flattens each figure into PathD polylines whose z value is an index into its
 * pointInfos table. Each entry marks a vertex as a plain line point, a point at parameter T along
 * a source cubic, or an intersection Clipper inserted through the Z callback. Combine converts
 * subject and clip with one context and runs ClipperD. ConvertBack then walks each result path
 * and, where adjacent vertices still come from one source cubic, emits the original cubic,
 * quadratic or arc, or a sliced cubic, instead of flattened lines.
 */
using System.Diagnostics;
using GemBox.Collections;
using GemBox.Drawing;

using static GemBox.Drawing.Path;

namespace External.Clipper2Lib;

using Internal;

internal sealed class PathCombiner
{
	/// <summary>
	/// Combine indexes this array with (int)mode, so its order pairs each CombineMode value with a
	/// Clipper clip type.
	/// </summary>
	static readonly ClipType[] clipTypes =
	{
		ClipType.Union,
		ClipType.Intersection,
		ClipType.Xor,
		ClipType.Difference,
	};

	/// <summary>
	/// Starts at 1, so a zero-valued PointType matches none of the kinds.
	/// </summary>
	enum PointType : byte
	{
		Line = 1,
		BezierSlice,
		Intersection
	}

	/// <summary>
	/// One entry per vertex handed to Clipper, and the vertex's z is this entry's index. The flags
	/// describe the segment that ends at this point.
	/// </summary>
	struct PointInfo
	{
		public PointType PointType;

		/// <summary>
		/// Holds the z of the neighbouring input vertex, set by LinkPoints. ConvertBack compares it
		/// to tell whether two result vertices were adjacent in the input.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int PreviousIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int NextIndex;

		/// <summary>
		/// Index into bezierSliceInfos for BezierSlice points or into intersectionInfos for
		/// Intersection points; -1 for Line points.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int InfoIndex;

		public Point Point;
		public bool IsStroked;
		public bool IsSmoothJoin;
	}

	/// <summary>
	/// One entry per cubic added by BezierTo. PreviousIndex and NextIndex chain consecutive cubics
	/// made from the same quadratic or arc segment, with -1 at either end.
	/// </summary>
	struct BezierSegmentInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int PreviousIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int NextIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int BezierSegmentIndex;

		/// <summary>
		/// Index into segmentInfos of the quadratic or arc this cubic came from, or -1 for a cubic
		/// added directly.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int SegmentInfoIndex;

		/// <summary>
		/// The current point when the cubic began. Slice needs it because the segment is built from
		/// only its control and end points.
		/// </summary>
		public Point StartPoint;
	}

	struct BezierSliceInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int BezierSegmentInfoIndex;
		/// <summary>
		/// Curve parameter of this flattened point along its cubic. ConvertBack treats 0 as the
		/// cubic's start and 1 as its end.
		/// </summary>
		public double T;
	}

	struct SegmentInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int SegmentIndex;
		public SegmentType SegmentType;
	}

	/// <summary>
	/// z values of the endpoints of the two edges Clipper reported crossing at an inserted point.
	/// </summary>
	struct IntersectionInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int bot1z;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int top1z;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int bot2z;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int top2z;
	}

	sealed class ConvertContext : LineFlattenContext
	{
		/// <summary>
		/// Never cleared between conversions, so z values from subject and clip stay unique within
		/// one context. The other tables are created on first use.
		/// </summary>
		readonly ArrayList<PointInfo> pointInfos = new();

		ArrayList<BezierSliceInfo>? bezierSliceInfos;
		ArrayList<BezierSegmentInfo>? bezierSegmentInfos;
		ArrayList<SegmentInfo>? segmentInfos;
		ArrayList<IntersectionInfo>? intersectionInfos;

		ArrayList<QuadraticBezierSegment>? quadraticBezierSegments;
		ArrayList<BezierSegment>? bezierSegments;
		ArrayList<ArcSegment>? arcSegments;

		PathsD? paths;
		/// <summary>
		/// True while converting strokes into open polylines, false while converting fills into
		/// closed polygons.
		/// </summary>
		bool isOpen;

		/// <summary>
		/// Set when the current figure was begun as closed. In open mode it makes the closing edge
		/// be appended when the next figure starts or conversion ends.
		/// </summary>
		bool isCurrentPathClosed;
		PathD? currentPath;
		/// <summary>
		/// Non-default while a quadratic, arc or cubic is being flattened, so LineTo records
		/// BezierSlice points and BezierTo links to the segment info.
		/// </summary>
		SegmentType currentSegmentType;

		public ConvertContext(double tolerance)
			: base(tolerance) { }

		/// <summary>
		/// Starts a fresh PathsD for one conversion; the point and segment tables are kept.
		/// </summary>
		Context BeginConvert(bool isOpen)
		{
			this.paths = new PathsD();
			this.isOpen = isOpen;

			this.currentPath = null;
			this.isCurrentPathClosed = false;
			this.currentSegmentType = default;

			return this;
		}

		PathsD EndConvert()
		{
			// Close the last opened figure (if it should include the closed segment and isn't already closed).
			if ((this.isCurrentPathClosed && this.isOpen))
			{
				var lastPathPoint = this.currentPath![0];
				// The repeated start point gets a new PointInfo, so each z keeps its own neighbour
				// links.
				ref var sharedPoint = ref this.GetPointInfo((int) lastPathPoint.z);
				lastPathPoint.z = this.AddPointInfo(PointType.Line, sharedPoint.Point, true, false, -1);
				this.currentPath.Add(lastPathPoint);
			}

			this.isCurrentPathClosed = false;
			this.currentPath = null;
			this.currentSegmentType = default;

			// Link all points.
			for (var index = 0; index < this.paths!.Count; index++)
				this.LinkPoints(this.paths[index]);

			return this.paths;
		}

		/// <summary>
		/// Sets neighbour indices along one path. In closed mode the last and first points are also
		/// linked, so z [5,6,7] gives 5→6→7→5 in both directions.
		/// </summary>
		void LinkPoints(PathD path)
		{
			var previousZ = (int) path[0].z;
			var currentZ = (int) path[^1].z;
			ref var currentPoint = ref this.GetPointInfo(previousZ);
			ref var nextPoint = ref this.GetPointInfo(currentZ);

			if (!this.isOpen)
			{
				nextPoint.NextIndex = previousZ;
				currentPoint.PreviousIndex = currentZ;
			}

			// The ref advances each step, so every point's PreviousIndex and the prior point's
			// NextIndex are set pairwise.
			for (var index = 1; index < path.Count; index++)
			{
				currentZ = (int) path[index].z;
				ref var previousPoint = ref this.GetPointInfo(currentZ);

				previousPoint.PreviousIndex = previousZ;
				currentPoint.NextIndex = currentZ;

				previousZ = currentZ;
				currentPoint = ref previousPoint;
			}
		}

		/// <summary>
		/// Fills become closed paths and strokes become open ones. An isFilled of true converts
		/// every figure, while null converts only the filled ones. Strokes work the same way,
		/// except that when isFilled is true they add no open paths.
		/// </summary>
		public void Convert(Path path, out PathsD? pathsClosed, out PathsD? pathsOpen)
		{
			// Get fill/stroke state.
			pathsClosed = null;
			pathsOpen = null;
			path.IsFilledOrStroked(out var isFilled, out var isStroked);

			if (isFilled == true)
			{
				this.BeginConvert(false).BeginTransform(path.Transform).AddFigures(path);
				pathsClosed = this.EndConvert();
			}
			else if (isFilled == null)
			{
				this.BeginConvert(false).BeginTransform(path.Transform).AddFilledFigures(path);
				pathsClosed = this.EndConvert();
			}

			if (isStroked == true)
			{
				if (isFilled != true)
				{
					this.BeginConvert(true).BeginTransform(path.Transform).AddFigures(path);
					pathsOpen = this.EndConvert();
				}
			}
			else if (isStroked == null)
			{
				this.BeginConvert(true).BeginTransform(path.Transform).AddStrokedSegments(path);
				pathsOpen = this.EndConvert();
			}
		}

		/// <summary>
		/// Closed results are rebuilt first, then open ones, into the same builder.
		/// </summary>
		public void ConvertBack(PathsD solutionClosed, PathsD solutionOpen, Path.Context builderContext)
		{
			this.ConvertBack(solutionClosed, false, builderContext);
			this.ConvertBack(solutionOpen, true, builderContext);
		}

		/// <summary>
		/// Closed results are rotated to start at their lowest z before rebuilding. Open results
		/// are used in the order Clipper returns them.
		/// </summary>
		void ConvertBack(PathsD solution, bool isOpen, Path.Context builderContext)
		{
			var pathBuffer = isOpen ? null : new PathD();

			var isReversed = false;

			for (var index = 0; index < solution.Count; index++)
			{
				if (isOpen)
				{
					this.ConvertBack(solution[index], true, builderContext);
					continue;
				}

				this.ReorderPath(solution[index], pathBuffer!, out isReversed);

				this.ConvertBack(pathBuffer!, false, builderContext);

				// ReorderPath walked backward, so the built figure is reversed to restore
				// Clipper's winding.
				if (isReversed)
					builderContext.ReverseFigure();
			}
		}

		/// <summary>
		/// Rotates the path to start at its lowest z and walks toward the nearer z. For example, z
		/// [9,3,4,8] gives [3,4,8,9], while [9,4,3,8] gives [3,4,9,8] with isReversed set.
		/// </summary>
		void ReorderPath(PathD path, PathD outPath, out bool isReversed)
		{
			var index = GetIndexZMin(path);
			outPath.Clear();
			if (outPath.Capacity < path.Count)
				outPath.Capacity = path.Count;

			outPath.Add(path[index]);
			var increment = GetIncrementFromIndexZMin(path, index);
			isReversed = increment < 0;

			// An increment of 0 occurs when both neighbours are equally far in z, as in a
			// one-point path. Only the minimum point is then output.
			if (increment != 0)
			{
				var originalIndex = index;

				while (true)
				{
					index += increment;

					if (index < 0)
						index = path.Count - 1;
					else if (index >= path.Count)
						index = 0;

					if (index == originalIndex)
						break;

					outPath.Add(path[index]);
				}
			}
		}

		/// <summary>
		/// The lowest z is the earliest created point; on ties the first one wins.
		/// </summary>
		static int GetIndexZMin(PathD path)
		{
			var minZ = path[0].z;

			var minZIndex = 0;

			for (var index = 1; index < path.Count; index++)
			{
				var currentZ = path[index].z;

				if (currentZ < minZ)
				{
					minZ = currentZ;
					minZIndex = index;
				}
			}

			return minZIndex;
		}

		/// <summary>
		/// Returns the direction whose neighbour has the closer z, which is the direction matching
		/// creation order.
		/// </summary>
		static int GetIncrementFromIndexZMin(PathD path, int indexZMin)
		{
			var currentZ = path[indexZMin].z;
			var previousZ = (indexZMin > 0 ? path[indexZMin - 1] : path[^1]).z - currentZ;
			var nextZ = (indexZMin < path.Count - 1 ? path[indexZMin + 1] : path[0]).z - currentZ;

			if (previousZ < nextZ)
				return -1;

			if (nextZ < previousZ)
				return 1;

			return 0;
		}

		/// <summary>
		/// Rebuilds one result path. Runs of BezierSlice points become curves and other points
		/// become lines, and index jumps to the end of each run.
		/// </summary>
		void ConvertBack(PathD path, bool isOpen, Path.Context builderContext)
		{
			this.InitializeIntersectionPoints(path);

			{
				ref var startPoint = ref this.GetPointInfo((int) path[0].z);
				// The start point's IsStroked is set by BeginFigure and CloseFigure below from the
				// figure's closed state, and it is passed here as the third argument.
				builderContext.BeginFigure(startPoint.Point, !isOpen, startPoint.IsStroked);
			}

			for (var index = 1; index < path.Count; index++)
			{
				ref var point = ref this.GetPointInfo((int) path[index].z);
				
				if (point.PointType == PointType.BezierSlice)
				{
					// Finds the run of consecutive result points on one cubic, with t0 and t1
					// bounding it and index0 and index1 giving its first and last positions.
					ref var bezierSegmentInfo = ref this.GetLongestBezierSlice(path, index, out var t0, out var t1, out var index0, out var index1);
					ref var bezierSegment = ref this.GetBezierSegment(bezierSegmentInfo.BezierSegmentIndex);

					// The run covers the whole cubic, so the source segment can be emitted
					// unchanged.
					if (t0 == 0 && t1 == 1)
					{
						if (bezierSegmentInfo.SegmentInfoIndex < 0)
						{
							builderContext.BezierTo(bezierSegment.ControlPoint1, bezierSegment.ControlPoint2, bezierSegment.EndPoint, bezierSegment.IsStroked, bezierSegment.IsSmoothJoin);
						}
						else
						{
							ref var segmentInfo = ref this.GetSegmentInfo(bezierSegmentInfo.SegmentInfoIndex);

							if (segmentInfo.SegmentType == SegmentType.QuadraticBezier)
							{
								ref var quadraticBezierSegment = ref this.GetQuadraticBezierSegment(segmentInfo.SegmentIndex);
								builderContext.QuadraticBezierTo(quadraticBezierSegment.ControlPoint, quadraticBezierSegment.EndPoint, quadraticBezierSegment.IsStroked, quadraticBezierSegment.IsSmoothJoin);
							}
							else if (bezierSegmentInfo.PreviousIndex < 0 && this.IsArcSegment(path, bezierSegmentInfo.NextIndex, ref index1))
							{
								ref var arcSegment = ref this.GetArcSegment(segmentInfo.SegmentIndex);
								builderContext.ArcTo(arcSegment.Radius, arcSegment.EndPoint, arcSegment.IsSweepDirectionClockwise, arcSegment.IsLargeArc, arcSegment.RotationAngle, arcSegment.IsStroked, arcSegment.IsSmoothJoin);
							}
							else
							{
								builderContext.BezierTo(bezierSegment.ControlPoint1, bezierSegment.ControlPoint2, bezierSegment.EndPoint, bezierSegment.IsStroked, bezierSegment.IsSmoothJoin);
							}
						}
					}
					else
					{
						// The previous vertex was not adjacent in the input. A line reaches this
						// point first, and the slice starts at this point's own T.
						if (index0 == index)
							builderContext.LineTo(point.Point, point.IsStroked, point.IsSmoothJoin);

						// For example, run indices 4..7 give 3 and a sliced cubic from t0 to t1,
						// 4..5 give 1 and a plain line, and 4..4 give 0 and nothing more.
						var segmentLength = index1 - index0;

						if (segmentLength > 1)
						{
							var bezierSlice = bezierSegment.Slice(bezierSegmentInfo.StartPoint, t0, t1, out _);
							builderContext.BezierTo(bezierSlice.ControlPoint1, bezierSlice.ControlPoint2, bezierSlice.EndPoint, bezierSlice.IsStroked, bezierSlice.IsSmoothJoin);
						}
						else if (segmentLength == 1)
						{
							point = ref this.GetPointInfo((int) path[index1].z);
							builderContext.LineTo(point.Point, point.IsStroked, point.IsSmoothJoin);
						}
					}

					// Skips the points covered by the run; the loop's increment then moves past
					// index1.
					index = index1;
				}
				else
				{
					builderContext.LineTo(point.Point, point.IsStroked, point.IsSmoothJoin);
				}
			}
		}

		/// <summary>
		/// Extends the run backward by at most one point and forward while points stay linked
		/// slices of the same cubic. Returns that cubic's BezierSegmentInfo.
		/// </summary>
		ref BezierSegmentInfo GetLongestBezierSlice(PathD path, int index, out double t0, out double t1, out int index0, out int index1)
		{
			var z = (int) path[index].z;
			ref var currentPoint = ref this.GetPointInfo(z);
			ref var currentSliceInfo = ref this.GetBezierSliceInfo(currentPoint.InfoIndex);
			var bezierSegmentInfoIndex = currentSliceInfo.BezierSegmentInfoIndex;

			t0 = currentSliceInfo.T;
			
			index0 = index;

			if (this.IsPreviousPointPartOfBezierSegment(path, index - 1, bezierSegmentInfoIndex, z, ref t0))
				--index0;

			t1 = currentSliceInfo.T;
			
			index1 = index;

			// Stops once t1 reaches 1, so a run never crosses into the next cubic.
			for (var nextPointIndex = index + 1; t1 < 1 && nextPointIndex < path.Count; nextPointIndex++)
			{
				if (!this.IsNextPointPartOfBezierSegment(path, nextPointIndex, bezierSegmentInfoIndex, ref z, ref t1))
					break;

				index1 = nextPointIndex;
			}

			return ref this.GetBezierSegmentInfo(bezierSegmentInfoIndex);
		}

		/// <summary>
		/// The previous result vertex joins the run only if it directly preceded this one in the
		/// input. Its T is used if it is a slice of the same cubic; otherwise it is where the cubic
		/// began, so t is 0.
		/// </summary>
		bool IsPreviousPointPartOfBezierSegment(PathD path, int index, int bezierSegmentInfoIndex, int zNext, ref double t)
		{
			if (index < 0)
				return false;

			ref var previousPoint = ref this.GetPointInfo((int) path[index].z);

			if (previousPoint.NextIndex != zNext)
				return false;

			if (previousPoint.PointType == PointType.BezierSlice)
			{
				ref var previousSliceInfo = ref this.GetBezierSliceInfo(previousPoint.InfoIndex);
				
				if (previousSliceInfo.BezierSegmentInfoIndex == bezierSegmentInfoIndex)
					t = previousSliceInfo.T;
				else
					t = 0;
			}
			else
				t = 0;

			return true;
		}

		/// <summary>
		/// Accepts only a slice of the same cubic whose input predecessor is zPrevious, then
		/// advances zPrevious and t.
		/// </summary>
		bool IsNextPointPartOfBezierSegment(PathD path, int index, int bezierSegmentInfoIndex, ref int zPrevious, ref double t)
		{
			var z = (int) path[index].z;
			ref var nextPoint = ref this.GetPointInfo(z);

			if (nextPoint.PreviousIndex != zPrevious || nextPoint.PointType != PointType.BezierSlice)
				return false;

			ref var nextSliceInfo = ref this.GetBezierSliceInfo(nextPoint.InfoIndex);

			if (nextSliceInfo.BezierSegmentInfoIndex != bezierSegmentInfoIndex)
				return false;
			
			zPrevious = z;
			t = nextSliceInfo.T;

			return true;
		}

		/// <summary>
		/// Walks the points after index through the remaining cubics of an arc's chain, starting at
		/// the given cubic. It returns true, and moves index to that point, only on reaching the t
		/// = 1 point of the chain's last cubic with every point linked and in order.
		/// </summary>
		bool IsArcSegment(PathD path, int bezierSegmentInfoIndex, ref int index)
		{
			var previousNextIndex = (int) path[index].z;

			for (var nextIndex = index + 1; nextIndex < path.Count; nextIndex++)
			{
				var nextZ = (int) path[nextIndex].z;
				ref var nextPointInfo = ref this.GetPointInfo(nextZ);

				if (nextPointInfo.PreviousIndex != previousNextIndex || nextPointInfo.PointType != PointType.BezierSlice)
					break;

				ref var nextSliceInfo = ref this.GetBezierSliceInfo(nextPointInfo.InfoIndex);

				if (nextSliceInfo.BezierSegmentInfoIndex != bezierSegmentInfoIndex)
					break;

				if (nextSliceInfo.T == 1)
				{
					ref var nextSegmentInfo = ref this.GetBezierSegmentInfo(nextSliceInfo.BezierSegmentInfoIndex);

					if (nextSegmentInfo.NextIndex < 0)
					{
						index = nextIndex;
						return true;
					}

					// The end of one chained cubic hands the walk on to the next one.
					bezierSegmentInfoIndex = nextSegmentInfo.NextIndex;
				}

				previousNextIndex = nextZ;
			}

			return false;
		}

		/// <summary>
		/// Intersection PointInfos are created without coordinates, so they are filled from
		/// Clipper's output before rebuilding.
		/// </summary>
		void InitializeIntersectionPoints(PathD path)
		{
			for (var index = 0; index < path.Count; index++)
			{
				var currentPoint = path[index];
				ref var pointInfo = ref this.GetPointInfo((int) currentPoint.z);

				if (pointInfo.PointType == PointType.Intersection)
				{
					pointInfo.Point = new Point(currentPoint.x, currentPoint.y);

					if (index > 0)
					{
						ref var previousPointInfoSource = ref this.GetPointInfo((int) path[index - 1].z);

						if (previousPointInfoSource.PointType != PointType.Intersection)
						{
							// The intersection lies on the input edge from the preceding vertex to
							// its input successor, whose flags describe that edge. After another
							// intersection or at index 0, the flags keep their earlier values.
							previousPointInfoSource = ref this.GetPointInfo(previousPointInfoSource.NextIndex);
							pointInfo.IsStroked = previousPointInfoSource.IsStroked;
							pointInfo.IsSmoothJoin = previousPointInfoSource.IsSmoothJoin;
						}
					}
				}
			}
		}

		/// <summary>
		/// Z callback from Clipper. Because DefaultZ is -1, a negative z marks a new point, which
		/// gets an Intersection PointInfo holding the four edge endpoints. An existing intersection
		/// has its endpoints replaced, and an input vertex is left alone.
		/// </summary>
		public void OnIntersectionPointInserted(PointD bot1, PointD top1, PointD bot2, PointD top2, ref PointD intersectPt)
		{
			if (intersectPt.z < 0)
			{
				intersectPt.z = this.AddPointInfo(PointType.Intersection, default, false, false,
					this.AddIntersectionInfo((int) bot1.z, (int) top1.z, (int) bot2.z, (int) top2.z));
			}
			else
			{
				ref var pointInfo = ref this.GetPointInfo((int) intersectPt.z);

				if (pointInfo.PointType == PointType.Intersection)
				{
					ref var info = ref this.GetIntersectionInfo(pointInfo.InfoIndex);
					info.bot1z = (int) bot1.z;
					info.top1z = (int) top1.z;
					info.bot2z = (int) bot2.z;
					info.top2z = (int) top2.z;
				}
			}
		}

		/// <summary>
		/// Each figure becomes its own PathD. The start point's IsStroked holds isClosed in closed
		/// mode and false in open mode.
		/// </summary>
		public override Context BeginFigure(Point startPoint, bool isFilled = true, bool isClosed = false)
		{
			this.currentPoint = startPoint;

			// Close the previously opened figure (if it should include the closed segment and isn't already closed).
			if ((this.isCurrentPathClosed && this.isOpen))
			{
				var lastPathPoint = this.currentPath![0];
				ref var sharedPoint = ref this.GetPointInfo((int) lastPathPoint.z);
				lastPathPoint.z = this.AddPointInfo(PointType.Line, sharedPoint.Point, true, false, -1);
				this.currentPath.Add(lastPathPoint);
			}

			this.isCurrentPathClosed = isClosed;
			this.paths!.Add(this.currentPath = new PathD
			{
				new PointD(startPoint.X, startPoint.Y, this.AddPointInfo(PointType.Line, startPoint, isClosed && !this.isOpen, false, -1))
			});

			this.currentSegmentType = default;

			return this;
		}

		/// <summary>
		/// In open mode, a new copy of the start point adds the closing edge. In closed mode the
		/// edge back to the start is implicit, so the start point is only marked stroked.
		/// </summary>
		public override Context CloseFigure()
		{
			var pathStart = this.currentPath![0];
			ref var startPoint = ref this.GetPointInfo((int) pathStart.z);
			this.currentPoint = startPoint.Point;

			// Close the figure (if it should include the closed segment).
			if (this.isOpen)
			{
				pathStart.z = this.AddPointInfo(PointType.Line, startPoint.Point, true, false, -1);
				this.currentPath.Add(pathStart);
			}
			else
			{
				startPoint.IsStroked = true;
			}

			this.isCurrentPathClosed = false;
			this.currentPath = null;
			this.currentSegmentType = default;

			return this;
		}

		/// <summary>
		/// Called for explicit lines and for the flattened points of curves. Inside a curve, the
		/// point becomes a BezierSlice tied to the latest cubic at the base context's current T.
		/// </summary>
		public override Context LineTo(Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			this.currentPoint = endPoint;

			this.currentPath!.Add(new PointD(endPoint.X, endPoint.Y, this.currentSegmentType == default ?
				this.AddPointInfo(PointType.Line, endPoint, isStroked, isSmoothJoin, -1) :
				this.AddPointInfo(PointType.BezierSlice, endPoint, isStroked, isSmoothJoin, this.AddBezierSliceInfo(this.bezierSegmentInfos!.Count - 1, this.T))));

			return this;
		}

		/// <summary>
		/// The segment info is recorded and the type is set before base flattening, so the cubics
		/// and points produced are tied to this quadratic. The type is reset afterwards.
		/// </summary>
		public override Context QuadraticBezierTo(Point controlPoint, Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			this.currentSegmentType = SegmentType.QuadraticBezier;
			this.AddSegmentInfo(this.currentSegmentType, this.AddSegment(ref this.quadraticBezierSegments, new QuadraticBezierSegment(controlPoint, endPoint, isStroked, isSmoothJoin)));
			base.QuadraticBezierTo(controlPoint, endPoint, isStroked, isSmoothJoin);
			this.currentSegmentType = default;

			return this;
		}

		/// <summary>
		/// A cubic reached from a quadratic or arc links to the latest segment info. A direct cubic
		/// gets -1 and sets the type to Bezier only for its own flattening, so an outer type is
		/// kept.
		/// </summary>
		public override Context BezierTo(Point controlPoint1, Point controlPoint2, Point endPoint, bool isStroked = true, bool isSmoothJoin = false)
		{
			this.AddBezierSegmentInfo(this.AddSegment(ref this.bezierSegments, new BezierSegment(controlPoint1, controlPoint2, endPoint, isStroked, isSmoothJoin)), this.currentSegmentType == default ? -1 : this.segmentInfos!.Count - 1, this.currentPoint);

			if (this.currentSegmentType == default)
				this.currentSegmentType = SegmentType.Bezier;

			base.BezierTo(controlPoint1, controlPoint2, endPoint, isStroked, isSmoothJoin);

			if (this.currentSegmentType == SegmentType.Bezier)
				this.currentSegmentType = default;

			return this;
		}

		/// <summary>
		/// Same pattern as QuadraticBezierTo, but the segment info records an arc, so ConvertBack
		/// can emit ArcTo.
		/// </summary>
		public override Context ArcTo(Size radius, Point endPoint, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0, bool isStroked = true, bool isSmoothJoin = false)
		{
			this.currentSegmentType = SegmentType.Arc;
			this.AddSegmentInfo(this.currentSegmentType, this.AddSegment(ref this.arcSegments, new ArcSegment(radius, endPoint, isSweepDirectionClockwise, isLargeArc, rotationAngle, isStroked, isSmoothJoin)));
			base.ArcTo(radius, endPoint, isSweepDirectionClockwise, isLargeArc, rotationAngle, isStroked, isSmoothJoin);
			this.currentSegmentType = default;

			return this;
		}

		int AddPointInfo(PointType pointType, Point point, bool isStroked, bool isSmoothJoin, int infoIndex)
		{
			ref var indexValue = ref this.pointInfos.Add(out var index);
			indexValue.PointType = pointType;
			indexValue.Point = point;
			indexValue.IsStroked = isStroked;
			indexValue.IsSmoothJoin = isSmoothJoin;
			indexValue.InfoIndex = infoIndex;
			return index;
		}

		int AddBezierSliceInfo(int bezierSegmentInfoIndex, double t)
		{
			ref var indexValue = ref (this.bezierSliceInfos ??= new ArrayList<BezierSliceInfo>()).Add(out var index);
			indexValue.BezierSegmentInfoIndex = bezierSegmentInfoIndex;
			indexValue.T = t;
			return index;
		}

		/// <summary>
		/// Chains the new cubic to the previous one when both share a segment info. For example, an
		/// arc split into cubics 3 and 4 gives 3.Next = 4 and 4.Previous = 3.
		/// </summary>
		void AddBezierSegmentInfo(int bezierSegmentIndex, int segmentInfoIndex, Point startPoint)
		{
			ref var indexValue = ref (this.bezierSegmentInfos ??= new ArrayList<BezierSegmentInfo>()).Add(out var index);
			indexValue.BezierSegmentIndex = bezierSegmentIndex;
			indexValue.SegmentInfoIndex = segmentInfoIndex;
			indexValue.StartPoint = this.currentPoint;

			if (segmentInfoIndex >= 0 && index > 0)
			{
				var previousIndex = index - 1;
				ref var previousIndexValue = ref this.GetBezierSegmentInfo(previousIndex);

				if (previousIndexValue.SegmentInfoIndex == indexValue.SegmentInfoIndex)
				{
					indexValue.PreviousIndex = previousIndex;
					previousIndexValue.NextIndex = index;
				}
				else
				{
					indexValue.PreviousIndex = -1;
				}
			}
			else
			{
				indexValue.PreviousIndex = -1;
			}

			indexValue.NextIndex = -1;
		}

		int AddSegmentInfo(SegmentType segmentType, int segmentIndex)
		{
			ref var indexValue = ref (this.segmentInfos ??= new ArrayList<SegmentInfo>()).Add(out var index);
			indexValue.SegmentType = segmentType;
			indexValue.SegmentIndex = segmentIndex;
			return index;
		}

		int AddIntersectionInfo(int bot1z, int top1z, int bot2z, int top2z)
		{
			ref var indexValue = ref (this.intersectionInfos ??= new ArrayList<IntersectionInfo>()).Add(out var index);
			indexValue.bot1z = bot1z;
			indexValue.top1z = top1z;
			indexValue.bot2z = bot2z;
			indexValue.top2z = top2z;
			return index;
		}

		/// <summary>
		/// Creates the list on first use and returns the new item's index.
		/// </summary>
		int AddSegment<T>(ref ArrayList<T>? list, T value)
		{
			list ??= new ArrayList<T>();
			list.Add(out var index) = value;

			return index;
		}

		/// <summary>
		/// These accessors return refs so entries are updated in place. The table behind each one
		/// must already have been created by an Add.
		/// </summary>
		internal ref PointInfo GetPointInfo(int z) => ref this.pointInfos.ItemsUnsafe[z];
		internal ref BezierSliceInfo GetBezierSliceInfo(int index) => ref this.bezierSliceInfos!.ItemsUnsafe[index];
		internal ref BezierSegmentInfo GetBezierSegmentInfo(int index) => ref this.bezierSegmentInfos!.ItemsUnsafe[index];
		internal ref SegmentInfo GetSegmentInfo(int index) => ref this.segmentInfos!.ItemsUnsafe[index];
		internal ref IntersectionInfo GetIntersectionInfo(int index) => ref this.intersectionInfos!.ItemsUnsafe[index];
		internal ref QuadraticBezierSegment GetQuadraticBezierSegment(int index) => ref this.quadraticBezierSegments!.ItemsUnsafe[index];
		internal ref BezierSegment GetBezierSegment(int index) => ref this.bezierSegments!.ItemsUnsafe[index];
		internal ref ArcSegment GetArcSegment(int index) => ref this.arcSegments!.ItemsUnsafe[index];
	}

	/// <summary>
	/// Subject and clip are converted with one context so their z values stay unique. The result is
	/// rebuilt from the same tables.
	/// </summary>
	public static Path Combine(Path subject, Path clip, CombineMode mode, Matrix transform, double tolerance, int roundingDecimalPrecision = 2)
	{
		// Convert subject to PathsD.
		var convertContext = new ConvertContext(tolerance);
		// PreserveCollinear keeps flattened points so slices can be matched, and DefaultZ of -1
		// marks new points for the callback. roundingDecimalPrecision sets ClipperD's decimal
		// precision.
		var clipper = new ClipperD(roundingDecimalPrecision)
		{
			PreserveCollinear = true,
			ReverseSolution = false,
			DefaultZ = -1,
			ZCallback = convertContext.OnIntersectionPointInserted
		};

		convertContext.Convert(subject, out var pathsClosed, out var pathsOpen);

		if (pathsClosed is not null)
			clipper.AddSubject(pathsClosed);

		if (pathsOpen is not null)
			clipper.AddOpenSubject(pathsOpen);

		// Convert clip to PathsD.
		convertContext.Convert(clip, out pathsClosed, out pathsOpen);

		// Note: Clip paths may only be closed.
		if (pathsClosed is not null)
			clipper.AddClip(pathsClosed);

		// Execute boolean operation with specified mode.
		pathsClosed = new PathsD();
		pathsOpen = new PathsD();

		// The subject's fill rule is applied to both subject and clip.
		clipper.Execute(clipTypes[(int) mode], (FillRule) subject.FillRule, pathsClosed, pathsOpen);

		var builderContext = new Path().Open()
			.SetTransform(transform)
			.SetFillRule(subject.FillRule);

		// Must use the same context, because result z values index its tables.
		convertContext.ConvertBack(pathsClosed, pathsOpen, builderContext);

		return builderContext.Close();
	}
}

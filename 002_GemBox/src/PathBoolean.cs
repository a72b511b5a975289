/*
 * Computes a boolean combination of two paths. Combine splits each input into lists of open and
 * closed subpaths with a BooleanPathBuilder. It then hands those lists to a PathTracer, whose
 * intersection callback is that same builder, and runs the tracer with a combine mode. The builder
 * records every point it receives as a Displacement whose Flags holds an index into its shared
 * node list, with side tables for curve slices and the stored quadratic, cubic and arc segments.
 * On output it reads those indices back, so a run of points that covers a whole recorded curve is
 * written as that curve rather than as line pieces. Splitting must come before emitting, because
 * emitting reads the nodes that both splits created.
 */
using System.Numerics;

internal static class PathBoolean
{
    /// <summary>
    /// Indexed by the integer value of ClipMode, so that enum's values 0 to 3 must stay in the
    /// order Union, Intersection, Xor, Difference; any other value throws IndexOutOfRangeException
    /// in Combine.
    /// </summary>
    static readonly ShapeCombineMode[] CombineModes = [ShapeCombineMode.Union, ShapeCombineMode.Intersection, ShapeCombineMode.Xor, ShapeCombineMode.Difference];

    /// <summary>
    /// Combines two paths using the combine mode selected by the specified clip mode.
    /// </summary>
    /// <param name="first">The first path; its transformation is applied to the result.</param>
    /// <param name="second">The second path.</param>
    /// <param name="mode">Selects the combine mode.</param>
    /// <param name="matrix">The matrix used by the resulting path builder.</param>
    /// <param name="flatness">The flatness used when curves are converted to lines.</param>
    /// <param name="fixedPointPrecision">The fixed point precision used in the calculation.</param>
    /// <returns>The combined path.</returns>
    public static PathGeometry4 Combine(PathGeometry4 first, PathGeometry4 second, PathGeometry4.ClipMode mode,
        Matrix3x2 matrix, double flatness, int fixedPointPrecision)
    {
        // One builder serves both paths and the output, so the node indices it hands out while
        // splitting stay valid when the tracer's results are emitted.
        BooleanPathBuilder builder = new(flatness);

        PathTracer tracer = new(fixedPointPrecision);
        tracer.nie(true);
        tracer.nig(false);
        tracer.nii(-1L);
        // The tracer reports each intersection through this callback, which attaches an
        // intersection node to the point passed by ref.
        tracer.bqtf = builder.OnIntersection;

        // The first path's open-subpath list goes to aotl and its closed-subpath list goes to
        // aotm; either list may be null and is then skipped.
        builder.SplitPath(first, out TextLineList? polylines, out TextLineList? polygons);

        if (polylines != null)
            tracer.aotl(polylines);

        if (polygons != null)
            tracer.aotm(polygons);

        // The out variables are reused; the polygons split from the second path are passed to the
        // tracer when it yields no polylines.
        builder.SplitPath(second, out polylines, out polygons);

        // A second path with only closed subpaths yields polygons instead of polylines.
        tracer.aotn((polylines ?? polygons)!);

        TextLineList result1 = new(0), result2 = new(0);

        // Results come back in two lists: result1 entries are reordered and may be closed on
        // output, while result2 entries are written in the order given.
        tracer.aoto(CombineModes[(int)mode], (PathGeometry6)first.afrz(), result1, result2);

        // The output builder gets the caller's matrix and the first path's afrz() value, which is
        // the same value handed to aoto.
        PathGeometry4.PathBuilder2 pathBuilder = new PathGeometry4().afsg().__n5c234f3d69895b9e52790158(matrix).__n43fbeb0b864d6b42c410ccdc(first.afrz());
        builder.EmitBoth(result1, result2, pathBuilder);

        return pathBuilder.__nf28eb370c7df9fabe4d34c9d();
    }

    /// <summary>
    /// Path builder that records each subpath as a polyline of Displacements, with one node per
    /// point, instead of drawing it. Overrides of the move, line, close, quadratic, cubic and arc
    /// calls feed it, and EmitBoth later replays the traced polylines into a real builder. Its
    /// tables are never cleared, so indices from every SplitPath call share one numbering.
    /// </summary>
    private sealed class BooleanPathBuilder(double flatness) : PathGeometry4.PathBuilderBase(flatness)
    {
        /// <summary>
        /// Indexed by Displacement.Flags; Reorder uses these indices to choose where a polyline
        /// starts and which way it is walked.
        /// </summary>
        readonly ValueList<PathNode> nodes = new();
        /// <summary>
        /// One entry per BezierSlice node, holding the slice the node lies on and the value afzo()
        /// returned when it was recorded.
        /// </summary>
        ValueList<CurveParam>? curveParams;
        /// <summary>
        /// One entry per CubicTo call; consecutive slices made for the same quadratic or arc are
        /// chained through PrevSlice and NextSlice.
        /// </summary>
        ValueList<SliceInfo>? slices;
        /// <summary>
        /// One entry per QuadTo or arc call, pointing into quadCurves or arcCurves.
        /// </summary>
        ValueList<CurveRef>? curveRefs;
        /// <summary>
        /// Edge node indices reported for each intersection node.
        /// </summary>
        ValueList<EdgeQuad>? edgeQuads;
        ValueList<PathGeometry4.QuadraticSegment>? quadCurves;
        ValueList<PathGeometry4.BezierSegment>? cubicCurves;
        ValueList<PathGeometry4.ArcSegment>? arcCurves;
        /// <summary>
        /// Polylines of the current SplitPath pass; Begin replaces the list.
        /// </summary>
        TextLineList subpaths = null!;
        /// <summary>
        /// closeSubpaths selects polygon mode, where a closed subpath ends with a repeated first
        /// point; currentClosed is set while the current subpath was started with isClosed and has
        /// not yet been closed explicitly.
        /// </summary>
        bool closeSubpaths, currentClosed;
        ColumnValueList? currentPolyline;
        /// <summary>
        /// Non-default while a quadratic, arc or cubic is passed to the base builder, so that
        /// LineTo records BezierSlice nodes instead of Line nodes.
        /// </summary>
        PathGeometry4.SegmentKind currentKind;

        /// <summary>
        /// Resets per-pass state and returns this builder, so the caller can chain path calls that
        /// land in the overrides below.
        /// </summary>
        PathGeometry4.PathBuilder2 Begin(bool closeSubpath)
        {
            subpaths = new TextLineList(0);
            closeSubpaths = closeSubpath;
            currentPolyline = null;
            currentClosed = false;
            currentKind = default;
            return this;
        }

        TextLineList Finish()
        {
            // A subpath begun with isClosed but never passed to Close is ended in polygon mode by
            // repeating its first point. The new entry is a copy of the first Displacement whose
            // Flags is replaced by a new Line node at the same position, so the first entry keeps
            // its own node.
            if (currentClosed && closeSubpaths)
            {
                Displacement first = currentPolyline![0];
                ref PathNode firstNode = ref NodeAt((int)first.Flags);
                first.Flags = AddNode(NodeKind.Line, firstNode.Position, true, false, -1);
                currentPolyline.Add(first);
            }

            currentClosed = false;
            currentPolyline = null;
            currentKind = default;

            // Nodes are linked only after every point of the pass has been recorded.
            for (int i = 0; i < subpaths.Count; i++)
                LinkNodes(subpaths[i]);

            return subpaths;
        }

        /// <summary>
        /// Sets PrevNode and NextNode along the polyline in entry order. In polyline mode the last
        /// node also links back to the first, so a one-point polyline links to itself. In polygon
        /// mode those two end links are left as they were.
        /// </summary>
        void LinkNodes(ColumnValueList polyline)
        {
            int previousIndex = (int)polyline[0].Flags;
            int lastIndex = (int)polyline[polyline.Count - 1].Flags;
            ref PathNode previous = ref NodeAt(previousIndex);
            ref PathNode last = ref NodeAt(lastIndex);

            if (!closeSubpaths)
            {
                last.NextNode = previousIndex;
                previous.PrevNode = lastIndex;
            }

            for (int j = 1; j < polyline.Count; j++)
            {
                int index = (int)polyline[j].Flags;
                ref PathNode current = ref NodeAt(index);

                current.PrevNode = previousIndex;
                previous.NextNode = index;

                previousIndex = index;
                // Ref reassignment moves the write target along, so each node is written once as
                // current and once as previous.
                previous = ref current;
            }
        }

        /// <summary>
        /// Splits the path according to what afsw reports. Open true: the path goes through afvk
        /// into polylines, plus afvp into polygons when closed is null. Open null: afvo fills
        /// polylines, then afvk fills polygons if closed is true, or afvp if closed is null. Open
        /// false: afvk fills polygons when closed is true, or afvp when closed is null. Both false
        /// yields two nulls.
        /// </summary>
        public void SplitPath(PathGeometry4 path, out TextLineList? polylines, out TextLineList? polygons)
        {
            polylines = null;
            polygons = null;

            path.afsw(out bool? hasOpen, out bool? hasClosed);

            if (hasOpen.GetValueOrDefault())
            {
                Begin(false).afva(path.afrx()).afvk(path);
                polylines = Finish();
            }
            else if (!hasOpen.HasValue)
            {
                Begin(false).afva(path.afrx()).afvo(path);
                polylines = Finish();
            }

            if (hasClosed.GetValueOrDefault())
            {
                // When open subpaths exist, the path has already gone through afvk in polyline
                // mode and polygons stays null.
                if (!hasOpen.GetValueOrDefault())
                {
                    Begin(true).afva(path.afrx()).afvk(path);
                    polygons = Finish();
                }
            }
            else if (!hasClosed.HasValue)
            {
                Begin(true).afva(path.afrx()).afvp(path);
                polygons = Finish();
            }
        }

        /// <summary>
        /// result1 entries are reordered before output; result2 entries are written as given, with
        /// the move's second argument cleared.
        /// </summary>
        public void EmitBoth(TextLineList intersections1, TextLineList intersections2, PathGeometry4.PathBuilder2 path)
        {
            EmitAll(intersections1, false, path);
            EmitAll(intersections2, true, path);
        }

        /// <summary>
        /// Reorder writes into one reused temporary list. closePath is set only by Reorder, so
        /// polylines written as given are never closed here.
        /// </summary>
        void EmitAll(TextLineList polylines, bool asIs, PathGeometry4.PathBuilder2 path)
        {
            ColumnValueList? tempPolyline = asIs ? null : new ColumnValueList(0);
            bool closePath = false;

            for (int i = 0; i < polylines.Count; i++)
            {
                if (asIs)
                    tempPolyline = polylines[i];
                else
                    Reorder(polylines[i], tempPolyline!, out closePath);

                EmitPolyline(tempPolyline!, asIs, path);

                if (closePath)
                    path.__n0a07417762e80cc31d05d26c();
            }
        }

        /// <summary>
        /// Copies a cyclic polyline into result, starting at the entry with the smallest node index
        /// and walking toward the neighbour with the nearer index. Example: Flags 7,3,4,9 start at
        /// 3; the next entry differs by 1 and the previous by 4, so the walk goes forward and gives
        /// 3,4,9,7 with closePath false. Flags 5,3,8,4 give trend -1 and produce 3,5,4,8 with
        /// closePath true.
        /// </summary>
        void Reorder(ColumnValueList polyline, ColumnValueList result, out bool closePath)
        {
            int minIndex = FindMinIndex(polyline);

            result.Clear();

            // Growing the capacity once up front avoids repeated growth while copying.
            if (result.Capacity < polyline.Count)
                result.Capacity = polyline.Count;

            result.Add(polyline[minIndex]);

            int trend = GetTrend(polyline, minIndex);
            closePath = trend < 0;

            // Trend 0 means both neighbours carry the same index, as with a one-entry polyline,
            // and then only the starting entry is copied.
            if (trend != 0)
            {
                for (int i = minIndex; ;)
                {
                    i += trend;

                    // Indices wrap at both ends, and the walk stops on returning to the start, so
                    // each entry is copied once.
                    if (i < 0)
                        i = polyline.Count - 1;
                    else if (i >= polyline.Count)
                        i = 0;

                    if (i == minIndex)
                        break;

                    result.Add(polyline[i]);
                }
            }
        }

        /// <summary>
        /// Returns the first entry holding the smallest node index; an empty polyline throws on the
        /// first read.
        /// </summary>
        static int FindMinIndex(ColumnValueList polyline)
        {
            long min = polyline[0].Flags;
            int minIndex = 0;

            for (int index = 1; index < polyline.Count; index++)
            {
                long value = polyline[index].Flags;

                if (value < min)
                {
                    min = value;
                    minIndex = index;
                }
            }

            return minIndex;
        }

        /// <summary>
        /// Returns -1 when the previous neighbour has the smaller index difference, 1 when the next
        /// one does, and 0 on a tie; neighbours wrap at both ends.
        /// </summary>
        static int GetTrend(ColumnValueList polyline, int index)
        {
            long current = polyline[index].Flags;

            Displacement previous = index <= 0 ? polyline[polyline.Count - 1] : polyline[index - 1];
            long prevDiff = previous.Flags - current;

            Displacement next = index >= polyline.Count - 1 ? polyline[0] : polyline[index + 1];
            long nextDiff = next.Flags - current;

            if (prevDiff < nextDiff)
                return -1;

            if (nextDiff < prevDiff)
                return 1;

            return 0;
        }

        /// <summary>
        /// Writes one polyline: a move to the first node, then one line per Line or Intersection
        /// node, while runs of BezierSlice nodes on one slice become curves. A run covering a whole
        /// slice (t from 0 to 1) writes the stored cubic or quadratic. It writes the stored arc
        /// instead if this is the arc's first slice and the linked slices that follow reach its
        /// last one; otherwise it writes the cubic.
        /// </summary>
        void EmitPolyline(ColumnValueList polyline, bool reverse, PathGeometry4.PathBuilder2 path)
        {
            // Intersection nodes need their positions and flags before any of them is read below.
            ResolveIntersections(polyline);

            ref PathNode startNode = ref NodeAt((int)polyline[0].Flags);

            // reverse clears the move's second argument, and the start node's IsStart is passed as
            // the third.
            path.__nb6828f4e9d8819b461cbab4f(startNode.Position, !reverse, startNode.IsStart);

            for (int i = 1; i < polyline.Count; i++)
            {
                ref PathNode node = ref NodeAt((int)polyline[i].Flags);

                if (node.Kind == NodeKind.BezierSlice)
                {
                    // firstIndex and lastIndex bound the run of entries on this slice, and t1 and
                    // t2 give the parameter range it covers.
                    ref SliceInfo slice = ref GetSlice(polyline, i, out double t1, out double t2, out int firstIndex, out int lastIndex);

                    ref PathGeometry4.BezierSegment cubic = ref CubicCurveAt(slice.CubicIndex);

                    if (t1 == 0 && t2 == 1)
                    {
                        if (slice.CurveRefIndex < 0)
                            path.CubicTo(cubic.afyy(), cubic.afyz(), cubic.afza(), cubic.afzb(), cubic.afzc());
                        else
                        {
                            ref CurveRef curve = ref CurveRefAt(slice.CurveRefIndex);

                            if (curve.Kind == PathGeometry4.SegmentKind.QuadraticBezier)
                            {
                                ref PathGeometry4.QuadraticSegment quad = ref QuadCurveAt(curve.Index);
                                path.QuadTo(quad.afzt(), quad.afzu(), quad.afzv(), quad.afzw());
                            }
                            else if (slice.PrevSlice < 0)
                            {
                                // FindArcEnd moves lastIndex to the entry that ends the arc's last
                                // slice, so the loop skips all of those entries. For an arc made
                                // of a single slice, NextSlice is -1, nothing matches and the
                                // cubic is written.
                                if (FindArcEnd(polyline, slice.NextSlice, ref lastIndex))
                                {
                                    ref PathGeometry4.ArcSegment arc = ref ArcCurveAt(curve.Index);

                                    path.__nfb2205eafab973e0ce48e793(arc.afwu(), arc.afwv(), arc.afww(),
                                        arc.afwx(), arc.afwy(), arc.afwz(), arc.afxa());
                                }
                                else
                                {
                                    path.CubicTo(cubic.afyy(), cubic.afyz(), cubic.afza(), cubic.afzb(), cubic.afzc());
                                }
                            }
                            else
                            {
                                path.CubicTo(cubic.afyy(), cubic.afyz(), cubic.afza(), cubic.afzb(), cubic.afzc());
                            }
                        }
                    }
                    else
                    {
                        // When the run could not extend to the entry before it, the run begins
                        // with a line to this entry's node.
                        if (firstIndex == i)
                            path.LineTo(node.Position, node.IsStart, node.IsEnd);

                        // remaining counts the steps the run spans. More than one writes the cubic
                        // cut to t1..t2 from the slice's recorded start point, exactly one writes
                        // a line to the last entry, and zero writes nothing further.
                        int remaining = lastIndex - firstIndex;

                        if (remaining > 1)
                        {
                            PathGeometry4.BezierSegment subSlice = cubic.afzf(slice.StartPoint, t1, t2, out _);
                            path.CubicTo(subSlice.afyy(), subSlice.afyz(), subSlice.afza(), subSlice.afzb(), subSlice.afzc());
                        }
                        else if (remaining == 1)
                        {
                            node = ref NodeAt((int)polyline[lastIndex].Flags);
                            path.LineTo(node.Position, node.IsStart, node.IsEnd);
                        }
                    }

                    // Skips the entries the run consumed; the loop's increment then moves past
                    // lastIndex.
                    i = lastIndex;
                }
                else
                {
                    path.LineTo(node.Position, node.IsStart, node.IsEnd);
                }
            }
        }

        /// <summary>
        /// Finds the run of consecutive, linked entries on the slice of the entry at index.
        /// Example: entries Line, then slice 2 at t 0.25, 0.5 and 1, linked in order, with index 1.
        /// The Line entry extends the run backward with t 0, giving firstIndex 0 and tStart 0. The
        /// forward walk stops once t reaches 1, giving lastIndex 3 and tEnd 1.
        /// </summary>
        ref SliceInfo GetSlice(ColumnValueList polyline, int index,
            out double tStart, out double tEnd, out int firstIndex, out int lastIndex)
        {
            int nodeIndex = (int)polyline[index].Flags;
            ref PathNode node = ref NodeAt(nodeIndex);
            ref CurveParam param = ref CurveParamAt(node.SliceIndex);
            int sliceIndex = param.SliceIndex;
            tStart = param.Parameter;

            firstIndex = index;

            if (ExtendBackward(polyline, index - 1, sliceIndex, nodeIndex, ref tStart))
                firstIndex--;

            tEnd = param.Parameter;
            lastIndex = index;

            // Stops at parameter 1, at the polyline's end, or at the first entry that is not the
            // next linked node on the same slice.
            for (int i = index + 1; tEnd < 1 && i < polyline.Count; i++)
            {
                if (!ExtendForward(polyline, i, sliceIndex, ref nodeIndex, ref tEnd))
                    break;

                lastIndex = i;
            }

            return ref SliceInfoAt(sliceIndex);
        }

        /// <summary>
        /// The entry before counts only if its node links forward to the current node. It supplies
        /// its own parameter when it lies on the same slice, otherwise 0, since the slice starts
        /// there.
        /// </summary>
        bool ExtendBackward(ColumnValueList polyline, int previousIndex, int sliceIndex, int currentNode, ref double tPrevious)
        {
            if (previousIndex < 0)
                return false;

            ref PathNode previous = ref NodeAt((int)polyline[previousIndex].Flags);
            if (previous.NextNode != currentNode)
                return false;

            if (previous.Kind == NodeKind.BezierSlice)
            {
                ref CurveParam previousParam = ref CurveParamAt(previous.SliceIndex);
                tPrevious = previousParam.SliceIndex == sliceIndex ? previousParam.Parameter : 0;
            }
            else
            {
                tPrevious = 0;
            }

            return true;
        }

        /// <summary>
        /// Accepts the entry only if its node links back to the current node and is a BezierSlice
        /// on the same slice; on success the walk advances to it.
        /// </summary>
        bool ExtendForward(ColumnValueList polyline, int index, int sliceIndex, ref int currentNode, ref double t)
        {
            int nodeIndex = (int)polyline[index].Flags;

            ref PathNode node = ref NodeAt(nodeIndex);
            if (node.PrevNode != currentNode || node.Kind != NodeKind.BezierSlice)
                return false;

            ref CurveParam param = ref CurveParamAt(node.SliceIndex);
            if (param.SliceIndex != sliceIndex)
                return false;

            currentNode = nodeIndex;
            t = param.Parameter;

            return true;
        }

        /// <summary>
        /// Walks forward from index through linked BezierSlice entries, following NextSlice each
        /// time a slice reaches parameter 1. It succeeds at the end of a slice whose NextSlice is
        /// -1 and leaves index on that entry. Any break in the links, or a node from another slice,
        /// fails and leaves index unchanged.
        /// </summary>
        bool FindArcEnd(ColumnValueList polyline, int sliceIndex, ref int index)
        {
            int previousNode = (int)polyline[index].Flags;

            for (int i = index + 1; i < polyline.Count; i++)
            {
                int nodeIndex = (int)polyline[i].Flags;

                ref PathNode node = ref NodeAt(nodeIndex);
                if (node.PrevNode != previousNode || node.Kind != NodeKind.BezierSlice)
                    return false;

                ref CurveParam param = ref CurveParamAt(node.SliceIndex);
                if (param.SliceIndex != sliceIndex)
                    return false;

                if (param.Parameter == 1)
                {
                    ref SliceInfo slice = ref SliceInfoAt(param.SliceIndex);

                    if (slice.NextSlice < 0)
                    {
                        index = i;
                        return true;
                    }

                    sliceIndex = slice.NextSlice;
                }

                previousNode = nodeIndex;
            }

            return false;
        }

        /// <summary>
        /// Gives each intersection node the coordinates held in its entry's aown and aowo. When the
        /// entry before it is not an intersection, the node also takes the IsStart and IsEnd of the
        /// node that entry links forward to.
        /// </summary>
        void ResolveIntersections(ColumnValueList polyline)
        {
            for (int i = 0; i < polyline.Count; i++)
            {
                Displacement point = polyline[i];
                ref PathNode node = ref NodeAt((int)point.Flags);

                if (node.Kind == NodeKind.Intersection)
                {
                    node.Position = GeometryHelpers.CreateVector(point.aown, point.aowo);

                    if (i > 0)
                    {
                        ref PathNode previous = ref NodeAt((int)polyline[i - 1].Flags);
                        if (previous.Kind != NodeKind.Intersection)
                        {
                            previous = ref NodeAt(previous.NextNode);
                            node.IsStart = previous.IsStart;
                            node.IsEnd = previous.IsEnd;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tracer callback. A point with negative Flags has no node yet and gets a new Intersection
        /// node, whose SliceIndex holds the index of a new EdgeQuad with the four edges' node
        /// indices. A point that already has an Intersection node gets its EdgeQuad overwritten;
        /// any other node is left alone.
        /// </summary>
        public void OnIntersection(Displacement edgeA, Displacement edgeB, Displacement edgeC,
            Displacement edgeD, ref Displacement current)
        {
            if (current.Flags < 0)
            {
                current.Flags = AddNode(NodeKind.Intersection, default, false, false,
                    AddEdgeQuad((int)edgeA.Flags, (int)edgeB.Flags, (int)edgeC.Flags, (int)edgeD.Flags));
                return;
            }

            ref PathNode node = ref NodeAt((int)current.Flags);
            if (node.Kind == NodeKind.Intersection)
            {
                ref EdgeQuad quad = ref EdgeQuadAt(node.SliceIndex);
                quad.EdgeA = (int)edgeA.Flags;
                quad.EdgeB = (int)edgeB.Flags;
                quad.EdgeC = (int)edgeC.Flags;
                quad.EdgeD = (int)edgeD.Flags;
            }
        }

        #region RewrittenMethodsWithPointStorage

        /// <summary>
        /// Move override: stores the point in afzz, which CubicTo later uses as a slice's start
        /// point. A subpath still open after being begun with isClosed is first ended as in Finish.
        /// In polyline mode the new node's IsStart records isClosed; in polygon mode it is false.
        /// </summary>
        public override PathGeometry4.PathBuilder2 __nb6828f4e9d8819b461cbab4f(Vector2 point, bool isStart = true, bool isClosed = false)
        {
            afzz = point;

            if (currentClosed && closeSubpaths)
            {
                Displacement first = currentPolyline![0];
                ref PathNode firstNode = ref NodeAt((int)first.Flags);
                first.Flags = AddNode(NodeKind.Line, firstNode.Position, true, false, -1);
                currentPolyline.Add(first);
            }

            currentClosed = isClosed;
            ColumnValueList polyline = new ColumnValueList(0)
            {
                new Displacement(point.X, point.Y, AddNode(NodeKind.Line, point, isClosed && !closeSubpaths, false, -1))
            };
            currentPolyline = polyline;
            subpaths.Add(polyline);
            currentKind = default;

            return this;
        }

        /// <summary>
        /// Requires a current subpath. In polygon mode the first point is repeated with a new Line
        /// node; in polyline mode the first node is marked IsStart instead. Clearing
        /// currentPolyline keeps Finish and the next move from closing it again.
        /// </summary>
        public override PathGeometry4.PathBuilder2 Close()
        {
            Displacement first = currentPolyline![0];

            ref PathNode firstNode = ref NodeAt((int)first.Flags);
            afzz = firstNode.Position;

            if (closeSubpaths)
            {
                first.Flags = AddNode(NodeKind.Line, firstNode.Position, true, false, -1);
                currentPolyline.Add(first);
            }
            else
            {
                firstNode.IsStart = true;
            }

            currentClosed = false;
            currentPolyline = null;
            currentKind = default;

            return this;
        }

        /// <summary>
        /// Records a Line node, or, while currentKind is set, a BezierSlice node whose parameter
        /// entry names the newest slice and the value afzo() returns; a preceding move is required.
        /// </summary>
        public override PathGeometry4.PathBuilder2 LineTo(Vector2 point, bool isStart = true, bool isEnd = false)
        {
            afzz = point;

            currentPolyline!.Add(new Displacement(point.X, point.Y,
                currentKind == default
                ? AddNode(NodeKind.Line, point, isStart, isEnd, -1)
                : AddNode(NodeKind.BezierSlice, point, isStart, isEnd,
                    AddCurveParam(slices!.Count - 1, afzo()))));

            return this;
        }

        /// <summary>
        /// Stores the quadratic and its curve ref before the base call, so slices made during that
        /// call point back to it; currentKind is reset afterwards.
        /// </summary>
        public override PathGeometry4.PathBuilder2 QuadTo(Vector2 control, Vector2 end, bool isStart = true, bool isEnd = false)
        {
            currentKind = PathGeometry4.SegmentKind.QuadraticBezier;
            AddCurveRef(currentKind, Store(ref quadCurves, new PathGeometry4.QuadraticSegment(control, end, isStart, isEnd)));
            base.QuadTo(control, end, isStart, isEnd);
            currentKind = default;
            return this;
        }

        /// <summary>
        /// Adds a slice for this cubic, starting at afzz, tied to the newest curve ref when called
        /// inside a quadratic or arc. currentKind becomes Bezier only if nothing had set it, and it
        /// is reset only in that case, so an outer quadratic or arc keeps its kind.
        /// </summary>
        public override PathGeometry4.PathBuilder2 CubicTo(Vector2 control1, Vector2 control2,
            Vector2 end, bool isStart = true, bool isEnd = false)
        {
            AddSlice(
                Store(ref cubicCurves, new PathGeometry4.BezierSegment(control1, control2, end, isStart, isEnd)),
                currentKind == default ? -1 : curveRefs!.Count - 1, afzz);

            if (currentKind == default)
                currentKind = PathGeometry4.SegmentKind.Bezier;

            base.CubicTo(control1, control2, end, isStart, isEnd);

            if (currentKind == PathGeometry4.SegmentKind.Bezier)
                currentKind = default;

            return this;
        }

        /// <summary>
        /// Arc counterpart of QuadTo: the arc and its curve ref are stored first, so slices made
        /// during the base call chain to it.
        /// </summary>
        public override PathGeometry4.PathBuilder2 __nfb2205eafab973e0ce48e793(DoubleSize radius, Vector2 end, bool largeArc = false,
            bool sweep = false, double rotation = 0, bool isStart = true, bool isEnd = false)
        {
            currentKind = PathGeometry4.SegmentKind.Arc;
            AddCurveRef(currentKind, Store(ref arcCurves, new PathGeometry4.ArcSegment(radius, end, largeArc, sweep, rotation, isStart, isEnd)));
            base.__nfb2205eafab973e0ce48e793(radius, end, largeArc, sweep, rotation, isStart, isEnd);
            currentKind = default;
            return this;
        }

        #endregion

        #region PointValueSetter

        /// <summary>
        /// Appends a node. sliceIndex is -1 for Line nodes, a curveParams index for BezierSlice
        /// nodes and an edgeQuads index for Intersection nodes.
        /// </summary>
        int AddNode(NodeKind kind, Vector2 position, bool isStart, bool isEnd, int sliceIndex)
        {
            ref PathNode node = ref nodes.bbqf(out int index);
            node.Kind = kind;
            node.Position = position;
            node.IsStart = isStart;
            node.IsEnd = isEnd;
            node.SliceIndex = sliceIndex;

            return index;
        }

        int AddCurveParam(int sliceIndex, double t)
        {
            ref CurveParam param = ref (curveParams ??= new()).bbqf(out int index);
            param.SliceIndex = sliceIndex;
            param.Parameter = t;
            return index;
        }

        /// <summary>
        /// Chains the new slice to the one before it when both belong to the same curve ref.
        /// Example: an arc with curve ref 4 producing slices 10, 11 and 12 gives slice 10 PrevSlice
        /// -1 and NextSlice 11, and so on up to slice 12 with NextSlice -1. A plain cubic's slice,
        /// with ref -1, is never chained.
        /// </summary>
        void AddSlice(int cubicIndex, int curveRefIndex, Vector2 start)
        {
            ref SliceInfo slice = ref (slices ??= new()).bbqf(out int sliceIndex);
            slice.CubicIndex = cubicIndex;
            slice.CurveRefIndex = curveRefIndex;
            slice.StartPoint = start;

            if (curveRefIndex >= 0 && sliceIndex > 0)
            {
                int previousIndex = sliceIndex - 1;
                ref SliceInfo previous = ref SliceInfoAt(previousIndex);

                if (previous.CurveRefIndex == slice.CurveRefIndex)
                {
                    slice.PrevSlice = previousIndex;
                    previous.NextSlice = sliceIndex;
                }
                else
                {
                    slice.PrevSlice = -1;
                }
            }
            else
            {
                slice.PrevSlice = -1;
            }

            slice.NextSlice = -1;
        }

        int AddCurveRef(PathGeometry4.SegmentKind kind, int curveIndex)
        {
            ref CurveRef curve = ref (curveRefs ??= new()).bbqf(out int index);
            curve.Kind = kind;
            curve.Index = curveIndex;
            return index;
        }

        int AddEdgeQuad(int edgeA, int edgeB, int edgeC, int edgeD)
        {
            ref EdgeQuad quad = ref (edgeQuads ??= new()).bbqf(out int index);
            quad.EdgeA = edgeA;
            quad.EdgeB = edgeB;
            quad.EdgeC = edgeC;
            quad.EdgeD = edgeD;
            return index;
        }

        /// <summary>
        /// Appends value to a list created on first use and returns the new entry's index.
        /// </summary>
        int Store<T>(ref ValueList<T>? list, T value)
        {
            list ??= new();
            list.bbqf(out int index) = value;
            return index;
        }

        #endregion

        internal ref PathNode NodeAt(int index) => ref nodes.bbpz()[index];

        /// <summary>
        /// The tables read with ! exist only after their first entry was added, so reading one
        /// earlier throws NullReferenceException.
        /// </summary>
        internal ref CurveParam CurveParamAt(int index) => ref curveParams!.bbpz()[index];

        internal ref SliceInfo SliceInfoAt(int index) => ref slices!.bbpz()[index];

        internal ref CurveRef CurveRefAt(int index) => ref curveRefs!.bbpz()[index];

        internal ref EdgeQuad EdgeQuadAt(int index) => ref edgeQuads!.bbpz()[index];

        internal ref PathGeometry4.QuadraticSegment QuadCurveAt(int index) => ref quadCurves!.bbpz()[index];

        internal ref PathGeometry4.BezierSegment CubicCurveAt(int index) => ref cubicCurves!.bbpz()[index];

        internal ref PathGeometry4.ArcSegment ArcCurveAt(int index) => ref arcCurves!.bbpz()[index];
    }

    /// <summary>
    /// Parameter position of a BezierSlice node; a value of 1 marks the end of its slice.
    /// </summary>
    private struct CurveParam
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int SliceIndex;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public double Parameter;
    }

    private enum NodeKind : byte
    {
        /// <summary>
        /// Values start at 1, so a zero-initialized node has none of these kinds.
        /// </summary>
        Line = 1,
        BezierSlice,
        Intersection,
    }

    /// <summary>
    /// Points at the stored quadratic or arc that a chain of slices came from.
    /// </summary>
    private struct CurveRef
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Index;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public PathGeometry4.SegmentKind Kind;
    }

    /// <summary>
    /// One cubic piece; PrevSlice and NextSlice are -1 at the ends of a chain.
    /// </summary>
    private struct SliceInfo
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int PrevSlice;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int NextSlice;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int CubicIndex;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int CurveRefIndex;

        /// <summary>
        /// Current point when the cubic began, used to cut sub-curves from it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Vector2 StartPoint;
    }

    private struct PathNode
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public NodeKind Kind;

        /// <summary>
        /// PrevNode and NextNode are node indices set by LinkNodes.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int PrevNode;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int NextNode;

        /// <summary>
        /// Its meaning depends on Kind, as set by AddNode.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int SliceIndex;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Vector2 Position;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsStart;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsEnd;
    }

    /// <summary>
    /// Node indices of the four Displacements the tracer passed with an intersection.
    /// </summary>
    private struct EdgeQuad
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int EdgeA;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int EdgeB;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int EdgeC;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int EdgeD;
    }
}

/*
 * Groups lines of positioned items into table candidates and builds each candidate's grid of
 * column segments, rows and cells. EnumerateLines first turns the input series into LineMarker
 * lines through BuildLines, then yields runs of consecutive lines as Layout2 objects. FillLayout
 * must then be called on each candidate with the same frame, edges and line list. It derives
 * segments from point positions, then rows from the blocks OwnerIterator produces, then cells and
 * borders. Each stage reads what the one before stored on the layout: rows need cdum(), cells need
 * cdum() and crsb(). CollinearLineGroup edges are preferred over computed midpoints when
 * boundaries are placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

internal static partial class LayoutEngine
{
    /// <summary>
    /// Deferred iterator: BuildLines fills columns only when enumeration starts, not at the call.
    /// columns should be empty on entry, because each line's index is taken from the list's Count
    /// as it is added.
    /// </summary>
    public static IEnumerable<Layout2> EnumerateLines(IEnumerable<ConfidenceBandSeries> source, PageSection frame, IEnumerable<CollinearLineGroup> edges, List<LineMarker> columns)
    {
        BuildLines(source, edges, columns);
        Layout2 layout = null;
        LineMarker line = null;
        // total is the running sum of gaps between consecutive lines of the open candidate. It is
        // reset to zero whenever the candidate is yielded or dropped.
        double distance = 0d;
        double total = 0d;
        for (int index = 0; index < columns.Count; index++)
        {
            line = columns[index];
            // When the candidate holds lines, columns[index - 1] is always its last line. A line
            // that is not added always resets the candidate to null.
            if (layout != null && layout.cduk().Count > 0)
            {
                Bounds previous = columns[index - 1].__n6bd29240b28e685670d75ea6();
                Bounds bounds = line.__n6bd29240b28e685670d75ea6();
                // The gap from previous.bail to bounds.baij is floored at 0, then half of each
                // line's baia is added. Example: previous bail 100, this baij 110, baia 8 and 12
                // gives 10 + 4 + 6 = 20.
                distance = Math.Max(bounds.baij() - previous.bail(), 0d) + previous.baia() / 2d + bounds.baia() / 2d;
                total += distance;
                if (layout.cduk().Count >= 2)
                {
                    // The average leaves out the gap just added: a candidate with n lines has n −
                    // 1 earlier gaps. Example: one earlier gap of 12 and a new gap of 30 give
                    // average 12 and ratio 2.5, which is above 1.75, so the break test runs.
                    double average = (total - distance) / (layout.cduk().Count - 1);
                    if (distance / average > 1.75)
                    {
                        // A wide gap is kept when the baii or baik of the two lines differ by less
                        // than one average gap. total is then padded by average: with gaps 12 and
                        // 30 it becomes 54, so the next average is 27 instead of 21.
                        if (Math.Abs(bounds.baii() - previous.baii()) / average < 1d || Math.Abs(bounds.baik() - previous.baik()) / average < 1d)
                        {
                            total += average;
                        }
                        else
                        {
                            // Otherwise the candidate ends before this line. The line is then
                            // handled below as the possible start of a new candidate.
                            yield return layout;
                            layout = null;
                            total = 0d;
                        }
                    }
                }
            }
            // On the last line, the open candidate is closed before the line is considered if any
            // of these holds: the line has no points, its first point's baii is within
            // 31.496062992125985 of the frame's baii, or its last point's baik is within that
            // distance of the frame's baik. The line may still start a new candidate below.
            if (index == columns.Count - 1)
            {
                NodeCollection<ChartPoint> items = line.crsb();
                if (items.Count == 0
                    || Math.Abs(items[0].__n6bd29240b28e685670d75ea6().baii() - frame.__n6bd29240b28e685670d75ea6().baii()) < 31.496062992125985
                    || Math.Abs(items[items.Count - 1].__n6bd29240b28e685670d75ea6().baik() - frame.__n6bd29240b28e685670d75ea6().baik()) < 31.496062992125985)
                {
                    if (layout != null && layout.cduk().Count > 0)
                    {
                        yield return layout;
                    }
                    layout = null;
                    total = 0d;
                }
            }
            // A line with two or more points always joins the open candidate or starts a new one.
            if (line.crsb().Count > 1)
            {
                if (layout == null)
                {
                    layout = new Layout2();
                }
                layout.cduk().Add(line);
                continue;
            }
            // A single point joins an open candidate only if its bahy is under a third of the
            // frame's bahy. Example: a frame bahy of 600 gives a limit of 200.
            if (line.crsb().Count == 1 && line.crsb()[0].__n6bd29240b28e685670d75ea6().bahy() < frame.__n6bd29240b28e685670d75ea6().bahy() / 3d)
            {
                if (layout != null && layout.cduk().Count > 0)
                {
                    layout.cduk().Add(line);
                    continue;
                }
                // With no open candidate, the single point starts one only if at least two more
                // lines follow and the next line's baij is within 5 of this line's baij.
                if (index < columns.Count - 2 && Math.Abs(columns[index + 1].__n6bd29240b28e685670d75ea6().baij() - line.__n6bd29240b28e685670d75ea6().baij()) < 5d)
                {
                    if (layout == null)
                    {
                        layout = new Layout2();
                    }
                    layout.cduk().Add(line);
                    continue;
                }
                // Reaching here means the candidate is null or empty, so dropping it loses no
                // lines.
                layout = null;
                total = 0d;
                continue;
            }
            // Any other line ends the open candidate: one with no points, or one whose single
            // point has a bahy of at least a third of the frame's.
            if (layout != null && layout.cduk().Count > 0)
            {
                yield return layout;
            }
            layout = null;
            total = 0d;
        }
        // Emits the candidate still open after the last line.
        if (layout != null && layout.cduk().Count > 0)
        {
            yield return layout;
        }
    }

    /// <summary>
    /// Fills one candidate from EnumerateLines and returns the same instance. edges and columns
    /// must be the same ones passed to EnumerateLines, because AdjustRowBounds uses each line's
    /// bmgc() as an index into columns.
    /// </summary>
    public static Layout2 FillLayout(Layout2 layout, PageSection frame, IEnumerable<CollinearLineGroup> edges, List<LineMarker> columns)
    {
        // These starting bounds matter: new segments take their baij..bail from them, and new rows
        // take their baii..baik from them.
        layout.bmgb(Bounds.bajc(GeometryHelpers.coqd<LineMarker>(layout.cduk())));
        // Segments must be added before rows. Each Row is sized by cdum().Count, and blocks are
        // mapped to segment indexes.
        foreach (Segment4 segment in EnumerateSegments(frame, layout, edges))
        {
            layout.cdum().Add(segment);
        }
        foreach (Row row in EnumerateRows(frame, layout, edges, columns))
        {
            layout.crsb().Add(row);
        }
        // BuildCells needs both segments and rows in place. AssignBorders then uses the layout
        // bounds as last rebuilt by AdjustRowBounds.
        BuildCells(layout, edges);
        AssignBorders(layout.cduu(), layout.__n6bd29240b28e685670d75ea6(), edges);
        return layout;
    }

    /// <summary>
    /// Each series becomes one LineMarker whose points come from ItemPairIterator. bmgd receives
    /// the marker's position in lines, and AdjustRowBounds later relies on that position through
    /// bmgc().
    /// </summary>
    private static void BuildLines(IEnumerable<ConfidenceBandSeries> series, IEnumerable<CollinearLineGroup> edges, List<LineMarker> lines)
    {
        LineMarker marker = null;
        foreach (ConfidenceBandSeries line in series)
        {
            List<ChartPoint> list = new List<ChartPoint>(EnumeratePoints(line.crsb(), edges));
            // Sorting by baii makes crsb()[0] the point with the smallest baii, which
            // EnumerateLines relies on when it reads the first and last points.
            list.Sort(SortComparers.ItemXComparison ?? (SortComparers.ItemXComparison = new Comparison<ChartPoint>(SortComparers.Instance.CompareItemX)));
            marker = new LineMarker();
            foreach (ChartPoint item in list)
            {
                marker.crsb().Add(item);
            }
            marker.bmgd(lines.Count);
            lines.Add(marker);
        }
        // Runs only after every marker exists; ApplyCluster passes each marker's cuhc() result to
        // its bmgb.
        lines.ForEach(SortComparers.ClusterApplier ?? (SortComparers.ClusterApplier = new Action<LineMarker>(SortComparers.Instance.ApplyCluster)));
    }

    private static IEnumerable<ChartPoint> EnumeratePoints(IEnumerable<OrderedItem> items, IEnumerable<CollinearLineGroup> edges)
    {
        // State −2 marks an iterator not yet enumerated, so the first GetEnumerator call on this
        // thread reuses this object.
        return new ItemPairIterator(-2) { OrderedItems = items, Edges = edges };
    }

    /// <summary>
    /// True when a vertical edge lies in the gap between the two items and reaches over their
    /// combined baij..bail. num3 is the smaller baik and num4 the larger baii. Example: a at 0..50
    /// and b at 70..120 need the edge's baii and baik within 50..70. Overlapping items give num3
    /// &gt; num4, so no edge qualifies.
    /// </summary>
    private static bool HasVerticalEdgeBetween(ITableItem a, ITableItem b, IEnumerable<CollinearLineGroup> c)
    {
        double num = Math.Min(a.__n6bd29240b28e685670d75ea6().baij(), b.__n6bd29240b28e685670d75ea6().baij());
        double num2 = Math.Max(a.__n6bd29240b28e685670d75ea6().bail(), b.__n6bd29240b28e685670d75ea6().bail());
        double num3 = Math.Min(a.__n6bd29240b28e685670d75ea6().baik(), b.__n6bd29240b28e685670d75ea6().baik());
        double num4 = Math.Max(a.__n6bd29240b28e685670d75ea6().baii(), b.__n6bd29240b28e685670d75ea6().baii());
        foreach (CollinearLineGroup edge in c)
        {
            if (edge.IsVertical() && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), num) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), num2) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), num3) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), num4) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), num3) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), num4) <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirror of HasVerticalEdgeBetween on the other axis. A non-vertical edge must have baij and
    /// bail between the smaller bail and the larger baij of the items, and must reach from their
    /// smaller baii to their larger baik.
    /// </summary>
    private static bool HasHorizontalEdgeBetween(ITableItem a, ITableItem b, IEnumerable<CollinearLineGroup> c)
    {
        double num = Math.Min(a.__n6bd29240b28e685670d75ea6().bail(), b.__n6bd29240b28e685670d75ea6().bail());
        double num2 = Math.Max(a.__n6bd29240b28e685670d75ea6().baij(), b.__n6bd29240b28e685670d75ea6().baij());
        double num3 = Math.Min(a.__n6bd29240b28e685670d75ea6().baii(), b.__n6bd29240b28e685670d75ea6().baii());
        double num4 = Math.Max(a.__n6bd29240b28e685670d75ea6().baik(), b.__n6bd29240b28e685670d75ea6().baik());
        foreach (CollinearLineGroup edge in c)
        {
            if (!edge.IsVertical() && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), num) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), num2) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), num) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), num2) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), num3) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), num4) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects every point of the candidate together with its line index, sorts the points, groups
    /// them into segments, orders and merges the segments, then widens them to meet. The result is
    /// buffered in a list, so all the work runs on the first MoveNext.
    /// </summary>
    private static IEnumerable<Segment4> EnumerateSegments(PageSection frame, Layout2 source, IEnumerable<CollinearLineGroup> edges)
    {
        List<ChartPoint> points = new List<ChartPoint>();
        // lineIndexes gives each point's line position in source.cduk(), which is also its slot
        // index in every segment.
        Dictionary<ChartPoint, int> lineIndexes = new Dictionary<ChartPoint, int>();
        LineMarker line = null;
        for (int i = 0; i < source.cduk().Count; i++)
        {
            line = source.cduk()[i];
            for (int j = 0; j < line.crsb().Count; j++)
            {
                ChartPoint point = line.crsb()[j];
                points.Add(point);
                // Dictionary.Add throws on a repeated key, so a ChartPoint may belong to only one
                // line of the candidate.
                lineIndexes.Add(point, i);
            }
        }
        // Points are handled in ascending bahy, then baii. Points with smaller bahy therefore seed
        // segments before larger ones try to join them.
        points.Sort(SortComparers.ItemGapComparison ?? (SortComparers.ItemGapComparison = new Comparison<ChartPoint>(SortComparers.Instance.CompareItemGap)));
        List<Segment4> segments = new List<Segment4>();
        AssignPointsToSegments(source, segments, points, lineIndexes);
        // MergeSegments and AdjustSegmentBounds compare neighbours by list position, so the
        // segments must be ordered by baii first.
        segments.Sort(SortComparers.SegmentComparison ?? (SortComparers.SegmentComparison = new Comparison<Segment4>(SortComparers.Instance.CompareSegmentX)));
        MergeSegments(source, segments);
        AdjustSegmentBounds(frame, source, segments, edges);
        foreach (Segment4 segment in segments)
        {
            yield return segment;
        }
    }

    /// <summary>
    /// For each point, finds the other points with positive coqe (the code's overlapping list). If
    /// two of those have non-positive coqe with each other, the point is deferred. Otherwise it
    /// seeds a segment when none matches, or extends the single matching segment. Deferred points
    /// are copied into every segment they touch, so one point may sit in several segments.
    /// </summary>
    private static void AssignPointsToSegments(Layout2 a, List<Segment4> b, IList<ChartPoint> c, IDictionary<ChartPoint, int> d)
    {
        ChartPoint point = null;
        Segment4 segment = null;
        Bounds bounds = a.__n6bd29240b28e685670d75ea6();
        double top = bounds.baij();
        double bottom = bounds.bail();
        List<ChartPoint> list = new List<ChartPoint>();
        for (int i = 0; i < c.Count; i++)
        {
            point = c[i];
            List<ChartPoint> list2 = new List<ChartPoint>();
            bool flag = false;
            for (int j = 0; j < c.Count; j++)
            {
                // Stops at the first conflict. list2 grows during the scan, so each other point is
                // compared only with those found before it.
                if (flag)
                {
                    break;
                }
                if (j != i)
                {
                    ChartPoint other = c[j];
                    if (GeometryHelpers.coqe(point.__n6bd29240b28e685670d75ea6(), other.__n6bd29240b28e685670d75ea6(), false) > 0d)
                    {
                        foreach (ChartPoint overlapping in list2)
                        {
                            if (GeometryHelpers.coqe(other.__n6bd29240b28e685670d75ea6(), overlapping.__n6bd29240b28e685670d75ea6(), false) <= 0d)
                            {
                                flag = true;
                                break;
                            }
                        }
                        list2.Add(other);
                    }
                }
            }
            if (flag)
            {
                list.Add(point);
            }
            else
            {
                int num = 0;
                foreach (Segment4 line in b)
                {
                    if (GeometryHelpers.coqe(line.__n6bd29240b28e685670d75ea6(), point.__n6bd29240b28e685670d75ea6(), false) > 0d)
                    {
                        num++;
                        segment = line;
                    }
                }
                // A point with positive coqe against two or more segments matches neither case and
                // is not placed here.
                switch (num)
                {
                case 0:
                    // A new segment spans the point's baii..baik and the candidate's top..bottom,
                    // with one slot per candidate line. Every slot gets an empty LineMarker so
                    // that slot d[point] can take the point.
                    b.Add(segment = new Segment4(new Bounds(PolygonGeometry2.CreateVector(point.__n6bd29240b28e685670d75ea6().baii(), top), PolygonGeometry2.CreateVector(point.__n6bd29240b28e685670d75ea6().baik(), bottom)), a.cduk().Count));
                    for (int k = 0; k < segment.bedm().Count; k++)
                    {
                        segment.bedm()[k] = new LineMarker();
                    }
                    segment.bedm()[d[point]].crsb().Add(point);
                    break;
                case 1:
                    // Widens the single matching segment to cover the point's baii and baik; its
                    // top and bottom stay unchanged.
                    segment.bmgb(new Bounds(PolygonGeometry2.CreateVector(Math.Min(segment.__n6bd29240b28e685670d75ea6().baii(), point.__n6bd29240b28e685670d75ea6().baii()), segment.__n6bd29240b28e685670d75ea6().baij()), PolygonGeometry2.CreateVector(Math.Max(segment.__n6bd29240b28e685670d75ea6().baik(), point.__n6bd29240b28e685670d75ea6().baik()), segment.__n6bd29240b28e685670d75ea6().bail())));
                    segment.bedm()[d[point]].crsb().Add(point);
                    break;
                }
            }
        }
        // A deferred point goes into its own line's slot in every segment with positive coqe
        // against it.
        foreach (ChartPoint pending in list)
        {
            foreach (Segment4 target in b)
            {
                if (GeometryHelpers.coqe(target.__n6bd29240b28e685670d75ea6(), pending.__n6bd29240b28e685670d75ea6(), false) > 0d)
                {
                    target.bedm()[d[pending]].crsb().Add(pending);
                }
            }
        }
    }

    /// <summary>
    /// Runs two passes, each repeated until no merge happens. Pass one visits segments in ascending
    /// CountNewLines and folds a sparse one into a neighbour. A side is chosen when only that side
    /// can merge, or when its new-line count is more than twice the other side's. Pass two folds a
    /// sparse segment that can merge both ways into both neighbours.
    /// </summary>
    private static void MergeSegments(Layout2 a, List<Segment4> b)
    {
        ColumnOrderComparer comparer = new ColumnOrderComparer();
        comparer.Segments = b;
        bool flag = true;
        List<Segment4> list = null;
        while (flag)
        {
            flag = false;
            // Each pass sorts a copy while merges edit comparer.Segments itself, so positions are
            // looked up again with IndexOf.
            list = new List<Segment4>(comparer.Segments);
            list.Sort(new Comparison<Segment4>(comparer.CompareByOwnerCount));
            for (int i = 0; i < list.Count; i++)
            {
                // Because the copy is sorted, the first segment over half the line count ends the
                // scan. Example: 6 new lines out of 10 gives 0.6.
                if ((double)CountNewLines(comparer.Segments, comparer.Segments.IndexOf(list[i])) / (double)a.cduk().Count > 0.5)
                {
                    break;
                }
                int num = comparer.Segments.IndexOf(list[i]);
                // A missing neighbour gets the full line count. CanMergeSegments already returns
                // false for an out-of-range index, so this value never decides a merge.
                int num2 = (num > 0) ? CountNewLines(comparer.Segments, num - 1) : a.cduk().Count;
                int num3 = (num < comparer.Segments.Count - 1) ? CountNewLines(comparer.Segments, num + 1) : a.cduk().Count;
                // Example: left 8 new lines and right 3 give 8/3 ≈ 2.67 > 2, so the segment merges
                // left even though the right also qualifies. Each merge restarts the pass with a
                // fresh sorted copy, since indexes shift.
                if (CanMergeSegments(a, comparer.Segments, num - 1, num) && (!CanMergeSegments(a, comparer.Segments, num + 1, num) || (double)num2 / (double)num3 > 2.0))
                {
                    MergeSegments(comparer.Segments, num - 1, num);
                    flag = true;
                    break;
                }
                if (CanMergeSegments(a, comparer.Segments, num + 1, num) && (!CanMergeSegments(a, comparer.Segments, num - 1, num) || (double)num3 / (double)num2 > 2.0))
                {
                    MergeSegments(comparer.Segments, num, num + 1);
                    flag = true;
                    break;
                }
            }
        }
        flag = true;
        while (flag)
        {
            flag = false;
            list = new List<Segment4>(comparer.Segments);
            list.Sort(new Comparison<Segment4>(comparer.CompareByOwnerCountForSort));
            for (int i = 0; i < list.Count; i++)
            {
                if ((double)CountNewLines(comparer.Segments, comparer.Segments.IndexOf(list[i])) / (double)a.cduk().Count > 0.5)
                {
                    break;
                }
                int num = comparer.Segments.IndexOf(list[i]);
                if (CanMergeSegments(a, comparer.Segments, num - 1, num) && CanMergeSegments(a, comparer.Segments, num + 1, num))
                {
                    // The middle segment's points go into both neighbours, then it is removed; the
                    // neighbours' bounds are not changed.
                    MergeSegments(comparer.Segments, num - 1, num, num + 1);
                    flag = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the boundary between each adjacent pair to the baim of a vertical edge inside their
    /// gap, or to the gap's midpoint. The outer sides go to an edge between the segment and the
    /// frame, or else to the segment's side clamped to the frame. With one segment the loop does
    /// not run and only the candidate bounds are rebuilt.
    /// </summary>
    private static void AdjustSegmentBounds(PageSection a, Layout2 b, IList<Segment4> c, IEnumerable<CollinearLineGroup> d)
    {
        double left = b.__n6bd29240b28e685670d75ea6().baii();
        double right = b.__n6bd29240b28e685670d75ea6().baik();
        for (int i = 0; i < c.Count - 1; i++)
        {
            Segment4 segment = c[i];
            Segment4 next = c[i + 1];
            double num = 0.0;
            if (CountVerticalEdges(b, segment.__n6bd29240b28e685670d75ea6().baik(), next.__n6bd29240b28e685670d75ea6().baii(), d, out num) <= 0)
            {
                // Example: a segment ending at baik 100 and a next one starting at baii 120, with
                // no edge between, share the boundary 110.
                num = (next.__n6bd29240b28e685670d75ea6().baii() + segment.__n6bd29240b28e685670d75ea6().baik()) / 2.0;
            }
            if (i == 0)
            {
                if (CountVerticalEdges(b, a.__n6bd29240b28e685670d75ea6().baii(), segment.__n6bd29240b28e685670d75ea6().baii(), d, out left) <= 0)
                {
                    left = Math.Max(segment.__n6bd29240b28e685670d75ea6().baii(), a.__n6bd29240b28e685670d75ea6().baii());
                }
            }
            if (i == c.Count - 2)
            {
                if (CountVerticalEdges(b, next.__n6bd29240b28e685670d75ea6().baik(), a.__n6bd29240b28e685670d75ea6().baik(), d, out right) <= 0)
                {
                    right = Math.Min(next.__n6bd29240b28e685670d75ea6().baik(), a.__n6bd29240b28e685670d75ea6().baik());
                }
            }
            // For i > 0 the segment's baii already holds the boundary written in the previous
            // iteration, so neighbours stay touching.
            double start = (i != 0) ? segment.__n6bd29240b28e685670d75ea6().baii() : left;
            segment.bmgb(new Bounds(PolygonGeometry2.CreateVector(start, segment.__n6bd29240b28e685670d75ea6().baij()), PolygonGeometry2.CreateVector(num, segment.__n6bd29240b28e685670d75ea6().bail())));
            double end = (i != c.Count - 2) ? next.__n6bd29240b28e685670d75ea6().baik() : right;
            next.bmgb(new Bounds(PolygonGeometry2.CreateVector(num, next.__n6bd29240b28e685670d75ea6().baij()), PolygonGeometry2.CreateVector(end, next.__n6bd29240b28e685670d75ea6().bail())));
        }
        // Rebuilt from the segments, because the outermost ones may have moved to edges or to the
        // frame.
        b.bmgb(Bounds.bajc(GeometryHelpers.coqd<Segment4>(c)));
    }

    /// <summary>
    /// Counts vertical edges that overlap the candidate's baij..bail and whose baii and baik both
    /// lie in b..c. e gets the baim of the edge with the largest baia. With a count of 0, e stays 0
    /// and callers fall back to their own value.
    /// </summary>
    private static int CountVerticalEdges(Layout2 a, double b, double c, IEnumerable<CollinearLineGroup> d, out double e)
    {
        e = 0.0;
        int num = 0;
        double num2 = double.MinValue;
        foreach (CollinearLineGroup edge in d)
        {
            if (edge.IsVertical() && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), a.__n6bd29240b28e685670d75ea6().bail()) < 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), a.__n6bd29240b28e685670d75ea6().baij()) > 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), b) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), c) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), b) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), c) <= 0)
            {
                if (edge.__n6bd29240b28e685670d75ea6().baia() > num2)
                {
                    num2 = edge.__n6bd29240b28e685670d75ea6().baia();
                    e = edge.__n6bd29240b28e685670d75ea6().baim();
                }
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Counts slots where segment b has points and the segment before it either has none in that
    /// slot or starts it with a different first point. For b = 0 every filled slot counts. A slot
    /// shared with the left neighbour through the same first point is not counted.
    /// </summary>
    private static int CountNewLines(IList<Segment4> a, int b)
    {
        Segment4 segment = a[b];
        int num = 0;
        for (int i = 0; i < segment.bedm().Count; i++)
        {
            LineMarker marker = segment.bedm()[i];
            LineMarker previous = (b > 0) ? a[b - 1].bedm()[i] : null;
            if (marker != null && marker.crsb().Count > 0)
            {
                if (previous == null || previous.crsb().Count == 0 || previous.crsb()[0] != marker.crsb()[0])
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Decides whether segment d may join neighbour c. Slot counts must match, and no line may hold
    /// different first points in the two segments. If d's last filled line comes before c's first,
    /// they merge at once; an empty c or d passes this test too, since num starts at the slot count
    /// and num2 at −1. Otherwise gap patterns are compared.
    /// </summary>
    private static bool CanMergeSegments(Layout2 a, IList<Segment4> b, int c, int d)
    {
        if (c < 0 || c >= b.Count)
        {
            return false;
        }
        if (d < 0 || d >= b.Count)
        {
            return false;
        }
        Segment4 segment = b[c];
        Segment4 segment2 = b[d];
        if (segment.bedm().Count != segment2.bedm().Count)
        {
            return false;
        }
        LineMarker line = null;
        LineMarker marker = null;
        LineMarker marker2 = null;
        LineMarker previousOwn = null;
        LineMarker previousAny = null;
        bool flag = false;
        bool flag2 = false;
        List<double> list = new List<double>();
        List<double> list2 = new List<double>();
        int num = segment.bedm().Count;
        int num2 = -1;
        for (int i = 0; i < segment.bedm().Count; i++)
        {
            line = a.cduk()[i];
            marker = segment.bedm()[i];
            flag = (marker != null && marker.crsb().Count > 0);
            marker2 = segment2.bedm()[i];
            flag2 = (marker2 != null && marker2.crsb().Count > 0);
            // Two different first points on one line mean the segments hold different content
            // there, which forbids merging.
            if (flag && flag2 && marker.crsb()[0] != marker2.crsb()[0])
            {
                return false;
            }
            if (flag || flag2)
            {
                if (flag)
                {
                    if (i < num)
                    {
                        num = i;
                    }
                    if (previousOwn != null)
                    {
                        List<double> list3 = list;
                        double num3;
                        // Gaps come from the candidate's own lines, not from the segments' points,
                        // and are floored at 0 when lines overlap.
                        if (line.__n6bd29240b28e685670d75ea6().baij() > previousOwn.__n6bd29240b28e685670d75ea6().bail())
                        {
                            num3 = line.__n6bd29240b28e685670d75ea6().baij() - previousOwn.__n6bd29240b28e685670d75ea6().bail();
                        }
                        else
                        {
                            num3 = 0.0;
                        }
                        list3.Add(num3);
                    }
                    previousOwn = line;
                }
                if (flag2 && i > num2)
                {
                    num2 = i;
                }
                if (previousAny != null)
                {
                    List<double> list4 = list2;
                    double num4;
                    if (line.__n6bd29240b28e685670d75ea6().baij() > previousAny.__n6bd29240b28e685670d75ea6().bail())
                    {
                        num4 = line.__n6bd29240b28e685670d75ea6().baij() - previousAny.__n6bd29240b28e685670d75ea6().bail();
                    }
                    else
                    {
                        num4 = 0.0;
                    }
                    list4.Add(num4);
                }
                previousAny = line;
            }
        }
        if (num2 < num)
        {
            return true;
        }
        double num5 = GetDeviation(list);
        double num6 = GetDeviation(list2);
        // Example: c's gap deviation 4 and combined deviation 5 give 1.25 < 1.5, so the merge is
        // allowed. If c's deviation is below 2.834645669291339, the combined deviation itself must
        // stay below it. With fewer than two lines in c its gap list is empty, GetDeviation gives
        // NaN, and the result is false.
        double num7 = 2.834645669291339;
        if (!(num5 < num7))
        {
            return num6 / num5 < 1.5;
        }
        return num6 < num7;
    }

    /// <summary>
    /// Appends c's points into b slot by slot, widens b to span both, and removes c, so later
    /// indexes shift down by one. Relies on equal slot counts, which CanMergeSegments checks.
    /// </summary>
    private static void MergeSegments(List<Segment4> a, int b, int c)
    {
        Segment4 segment = a[b];
        Segment4 segment2 = a[c];
        for (int i = 0; i < segment.bedm().Count; i++)
        {
            foreach (ChartPoint item in segment2.bedm()[i].crsb())
            {
                segment.bedm()[i].crsb().Add(item);
            }
        }
        // Only baii and baik widen; baij and bail stay b's, which every segment shares from
        // AssignPointsToSegments.
        segment.bmgb(new Bounds(PolygonGeometry2.CreateVector(Math.Min(segment.__n6bd29240b28e685670d75ea6().baii(), segment2.__n6bd29240b28e685670d75ea6().baii()), segment.__n6bd29240b28e685670d75ea6().baij()), PolygonGeometry2.CreateVector(Math.Max(segment.__n6bd29240b28e685670d75ea6().baik(), segment2.__n6bd29240b28e685670d75ea6().baik()), segment.__n6bd29240b28e685670d75ea6().bail())));
        a.RemoveAt(c);
    }

    private static void MergeSegments(List<Segment4> a, int b, int c, int d)
    {
        Segment4 segment = a[b];
        Segment4 segment2 = a[c];
        Segment4 segment3 = a[d];
        for (int i = 0; i < segment.bedm().Count; i++)
        {
            foreach (ChartPoint point in segment2.bedm()[i].crsb())
            {
                segment.bedm()[i].crsb().Add(point);
                segment3.bedm()[i].crsb().Add(point);
            }
        }
        a.RemoveAt(c);
    }

    /// <summary>
    /// Stores OwnerIterator's non-null blocks on the candidate and sorts them by baia, then baij.
    /// It then groups them into rows, orders the rows by baij, merges them and sets their bounds
    /// against edges and neighbouring lines. The rows are buffered, so all the work runs on the
    /// first MoveNext.
    /// </summary>
    private static IEnumerable<Row> EnumerateRows(PageSection frame, Layout2 layout, IEnumerable<CollinearLineGroup> edges, IList<LineMarker> columns)
    {
        foreach (BlockElement block in EnumerateBlocks(layout, edges))
        {
            if (block != null)
            {
                layout.cduo().Add(block);
            }
        }
        List<Row> rows = new List<Row>();
        List<BlockElement> blocks = new List<BlockElement>(layout.cduo());
        blocks.Sort(SortComparers.OwnerAreaComparison ?? (SortComparers.OwnerAreaComparison = new Comparison<BlockElement>(SortComparers.Instance.CompareOwnerArea)));
        AssignBlocksToRows(layout, rows, blocks);
        rows.Sort(SortComparers.RowComparison ?? (SortComparers.RowComparison = new Comparison<Row>(SortComparers.Instance.CompareRowY)));
        MergeRows(layout, rows);
        AdjustRowBounds(frame, layout, rows, edges, columns);
        foreach (Row row in rows)
        {
            yield return row;
        }
    }

    /// <summary>
    /// Row counterpart of AssignPointsToSegments. A block maps to segment j when coqe(block,
    /// segment, false) exceeds 0.2; blocks and rows relate when coqe(..., true) exceeds 0.1. A
    /// block whose related blocks include two unrelated ones is deferred and written into every
    /// related row. Otherwise it starts a row, extends the one related row, or is skipped when two
    /// or more rows relate. Writing a slot replaces the block already there.
    /// </summary>
    private static void AssignBlocksToRows(Layout2 a, List<Row> b, IList<BlockElement> c)
    {
        BlockElement block = null;
        Row row = null;
        Bounds bounds = a.__n6bd29240b28e685670d75ea6();
        double left = bounds.baii();
        double right = bounds.baik();
        Dictionary<BlockElement, List<int>> dictionary = new Dictionary<BlockElement, List<int>>();
        List<BlockElement> list = new List<BlockElement>();
        for (int i = 0; i < c.Count; i++)
        {
            block = c[i];
            dictionary.Add(block, new List<int>());
            for (int j = 0; j < a.cdum().Count; j++)
            {
                if (GeometryHelpers.coqe(block.__n6bd29240b28e685670d75ea6(), a.cdum()[j].__n6bd29240b28e685670d75ea6(), false) > 0.2)
                {
                    dictionary[block].Add(j);
                }
            }
            List<BlockElement> list2 = new List<BlockElement>();
            bool flag = false;
            for (int k = 0; k < c.Count; k++)
            {
                if (k != i)
                {
                    BlockElement other = c[k];
                    if (GeometryHelpers.coqe(block.__n6bd29240b28e685670d75ea6(), other.__n6bd29240b28e685670d75ea6(), true) > 0.1)
                    {
                        list2.Add(other);
                    }
                }
            }
            for (int l = 0; l < c.Count; l++)
            {
                if (flag)
                {
                    break;
                }
                if (l != i)
                {
                    BlockElement other = c[l];
                    if (GeometryHelpers.coqe(block.__n6bd29240b28e685670d75ea6(), other.__n6bd29240b28e685670d75ea6(), true) > 0.1)
                    {
                        foreach (BlockElement overlapping in list2)
                        {
                            if (GeometryHelpers.coqe(other.__n6bd29240b28e685670d75ea6(), overlapping.__n6bd29240b28e685670d75ea6(), true) <= 0.1)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (flag)
            {
                list.Add(block);
            }
            else
            {
                int num = 0;
                for (int m = 0; m < b.Count; m++)
                {
                    Row candidate = b[m];
                    if (GeometryHelpers.coqe(candidate.__n6bd29240b28e685670d75ea6(), block.__n6bd29240b28e685670d75ea6(), true) > 0.1)
                    {
                        num++;
                        row = candidate;
                    }
                }
                if (num == 0)
                {
                    // A new row spans the candidate's full left..right and the block's baij..bail.
                    // It has one slot per segment, so the block is written at each index in
                    // dictionary[block].
                    b.Add(row = new Row(new Bounds(PolygonGeometry2.CreateVector(left, block.__n6bd29240b28e685670d75ea6().baij()), PolygonGeometry2.CreateVector(right, block.__n6bd29240b28e685670d75ea6().bail())), a.cdum().Count));
                    foreach (int index in dictionary[block])
                    {
                        row.btgp()[index] = block;
                    }
                }
                else if (num == 1)
                {
                    row.bmgb(new Bounds(PolygonGeometry2.CreateVector(row.__n6bd29240b28e685670d75ea6().baii(), Math.Min(row.__n6bd29240b28e685670d75ea6().baij(), block.__n6bd29240b28e685670d75ea6().baij())), PolygonGeometry2.CreateVector(row.__n6bd29240b28e685670d75ea6().baik(), Math.Max(row.__n6bd29240b28e685670d75ea6().bail(), block.__n6bd29240b28e685670d75ea6().bail()))));
                    foreach (int index in dictionary[block])
                    {
                        row.btgp()[index] = block;
                    }
                }
            }
        }
        foreach (BlockElement pending in list)
        {
            foreach (Row target in b)
            {
                if (GeometryHelpers.coqe(target.__n6bd29240b28e685670d75ea6(), pending.__n6bd29240b28e685670d75ea6(), true) > 0.1)
                {
                    foreach (int index in dictionary[pending])
                    {
                        target.btgp()[index] = pending;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Folds a sparse row into both neighbours if all of these hold: under half of the segments are
    /// filled; both neighbours are compatible and at least half filled; and their filled and
    /// distinct-block counts differ by a ratio strictly between 0.75 and 4/3. The &amp;&amp; order
    /// checks that i − 1 and i + 1 exist before reading them.
    /// </summary>
    private static void MergeRows(Layout2 a, IList<Row> b)
    {
        int num = 0;
        int num2 = 0;
        for (int i = 0; i < b.Count; i++)
        {
            if ((double)CountFilledCells(b[i]) / (double)a.cdum().Count < 0.5 && CanMergeRows(b, i - 1, i) && CanMergeRows(b, i, i + 1))
            {
                num = CountFilledCells(b[i - 1]);
                num2 = CountFilledCells(b[i + 1]);
                if ((double)num / (double)a.cdum().Count >= 0.5 && (double)num2 / (double)a.cdum().Count >= 0.5)
                {
                    if ((double)num / (double)num2 > 0.75 && (double)num / (double)num2 < 1.3333333333333333)
                    {
                        // Example: with 6 segments, a middle row with 2 filled slots and
                        // neighbours with 5 and 4 (5/4 = 1.25), plus 5 and 4 distinct blocks,
                        // turns three rows into two.
                        double num3 = (double)CountDistinctBlocks(b[i - 1]) / (double)CountDistinctBlocks(b[i + 1]);
                        if (num3 > 0.75 && num3 < 1.3333333333333333)
                        {
                            MergeRows(b, i - 1, i, i + 1);
                            // The middle row was removed, so i-- makes the loop revisit this
                            // index, which now holds the former next row.
                            i--;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the boundary between adjacent rows at a horizontal edge in their gap, or at the gap's
    /// midpoint. The outer top and bottom go to an edge between the rows and the limits, or else to
    /// the row side clamped to the limit. The limits lie halfway to the lines outside the
    /// candidate, or at the frame's top and bottom when the candidate starts or ends the list.
    /// </summary>
    private static void AdjustRowBounds(PageSection a, Layout2 b, IList<Row> c, IEnumerable<CollinearLineGroup> d, IList<LineMarker> e)
    {
        Row row = null;
        Row next = null;
        double top = b.__n6bd29240b28e685670d75ea6().baij();
        double bottom = b.__n6bd29240b28e685670d75ea6().bail();
        // bmgc() of the first and last candidate lines indexes e, so e must be the full list
        // EnumerateLines filled.
        int first = b.cduk()[0].bmgc();
        int last = b.cduk()[b.cduk().Count - 1].bmgc();
        double upperLimit;
        if (first <= 0)
        {
            upperLimit = a.__n6bd29240b28e685670d75ea6().baij();
        }
        else
        {
            // Example: a previous line with bail 200 and a first line with baij 220 give an upper
            // limit of 210.
            upperLimit = (e[first].__n6bd29240b28e685670d75ea6().baij() + e[first - 1].__n6bd29240b28e685670d75ea6().bail()) / 2d;
        }
        double lowerLimit;
        if (last >= e.Count - 1)
        {
            lowerLimit = a.__n6bd29240b28e685670d75ea6().bail();
        }
        else
        {
            lowerLimit = (e[last].__n6bd29240b28e685670d75ea6().bail() + e[last + 1].__n6bd29240b28e685670d75ea6().baij()) / 2d;
        }
        for (int i = 0; i < c.Count - 1; i++)
        {
            row = c[i];
            next = c[i + 1];
            double middle = 0d;
            if (CountHorizontalEdges(b, row.__n6bd29240b28e685670d75ea6().bail(), next.__n6bd29240b28e685670d75ea6().baij(), d, out middle) <= 0)
            {
                middle = (next.__n6bd29240b28e685670d75ea6().baij() + row.__n6bd29240b28e685670d75ea6().bail()) / 2d;
            }
            if (i == 0)
            {
                if (CountHorizontalEdges(b, upperLimit, row.__n6bd29240b28e685670d75ea6().baij(), d, out top) <= 0)
                {
                    top = Math.Max(row.__n6bd29240b28e685670d75ea6().baij(), upperLimit);
                }
            }
            if (i == c.Count - 2)
            {
                if (CountHorizontalEdges(b, next.__n6bd29240b28e685670d75ea6().bail(), lowerLimit, d, out bottom) <= 0)
                {
                    bottom = Math.Min(next.__n6bd29240b28e685670d75ea6().bail(), lowerLimit);
                }
            }
            double start = (i != 0) ? row.__n6bd29240b28e685670d75ea6().baij() : top;
            // For i > 0 the row's baij already holds the boundary set in the previous iteration.
            row.bmgb(new Bounds(PolygonGeometry2.CreateVector(row.__n6bd29240b28e685670d75ea6().baii(), start), PolygonGeometry2.CreateVector(row.__n6bd29240b28e685670d75ea6().baik(), middle)));
            double end = (i != c.Count - 2) ? next.__n6bd29240b28e685670d75ea6().bail() : bottom;
            next.bmgb(new Bounds(PolygonGeometry2.CreateVector(next.__n6bd29240b28e685670d75ea6().baii(), middle), PolygonGeometry2.CreateVector(next.__n6bd29240b28e685670d75ea6().baik(), end)));
        }
        // With one row the loop does not run, so segments are stretched to the candidate's own
        // baij and bail.
        foreach (Segment4 segment in b.cdum())
        {
            segment.bmgb(new Bounds(PolygonGeometry2.CreateVector(segment.__n6bd29240b28e685670d75ea6().baii(), top), PolygonGeometry2.CreateVector(segment.__n6bd29240b28e685670d75ea6().baik(), bottom)));
        }
        b.bmgb(Bounds.bajc(GeometryHelpers.coqd<Segment4>(b.cdum())));
    }

    /// <summary>
    /// Horizontal counterpart of CountVerticalEdges. It counts non-vertical edges that overlap the
    /// candidate's baii..baik with baij and bail in b..c, and sets e from bain() of a matching
    /// edge. e stays 0 when nothing matches.
    /// </summary>
    private static int CountHorizontalEdges(Layout2 a, double b, double c, IEnumerable<CollinearLineGroup> d, out double e)
    {
        e = 0.0;
        int num = 0;
        double num2 = double.MinValue;
        foreach (CollinearLineGroup edge in d)
        {
            if (!edge.IsVertical() && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), a.__n6bd29240b28e685670d75ea6().baik()) < 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), a.__n6bd29240b28e685670d75ea6().baii()) > 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), b) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), c) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), b) >= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), c) <= 0)
            {
                if (edge.__n6bd29240b28e685670d75ea6().baia() > num2)
                {
                    num2 = edge.__n6bd29240b28e685670d75ea6().bahy();
                    e = edge.__n6bd29240b28e685670d75ea6().bain();
                }
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// A block written into several slots counts once per slot, unlike in CountDistinctBlocks.
    /// </summary>
    private static int CountFilledCells(Row a)
    {
        int num = 0;
        for (int i = 0; i < a.btgp().Count; i++)
        {
            if (a.btgp()[i] != null)
            {
                num++;
            }
        }
        return num;
    }

    private static int CountDistinctBlocks(Row a)
    {
        List<BlockElement> list = new List<BlockElement>();
        foreach (BlockElement block in a.btgp())
        {
            if (block != null && !list.Contains(block))
            {
                list.Add(block);
            }
        }
        return list.Count;
    }

    /// <summary>
    /// Rows are compatible when their slot counts match and no slot holds two different non-null
    /// blocks; an empty slot never blocks a merge. Out-of-range indexes give false, so callers may
    /// pass i − 1 and i + 1 freely.
    /// </summary>
    private static bool CanMergeRows(IList<Row> a, int b, int c)
    {
        if (b < 0 || b >= a.Count)
        {
            return false;
        }
        if (c < 0 || c >= a.Count)
        {
            return false;
        }
        Row row = a[b];
        Row row2 = a[c];
        if (row.btgp().Count != row2.btgp().Count)
        {
            return false;
        }
        for (int i = 0; i < row.btgp().Count; i++)
        {
            if (row.btgp()[i] != null && row2.btgp()[i] != null && row.btgp()[i] != row2.btgp()[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The middle row's non-null blocks overwrite the same slots in both neighbours; the
    /// neighbours' bounds are left to AdjustRowBounds.
    /// </summary>
    private static void MergeRows(IList<Row> a, int b, int c, int d)
    {
        Row row = a[b];
        Row row2 = a[c];
        Row row3 = a[d];
        BlockElement block = null;
        for (int i = 0; i < row.btgp().Count; i++)
        {
            block = row2.btgp()[i];
            if (block != null)
            {
                row.btgp()[i] = block;
                row3.btgp()[i] = block;
            }
        }
        a.RemoveAt(c);
    }

    /// <summary>
    /// Gives each block an inclusive row and column span and groups it under its start row. Each
    /// row is then filled left to right. Columns not covered by a block, or by a cell spanning down
    /// from an earlier row, get an empty one-by-one filler.
    /// </summary>
    private static void BuildCells(Layout2 a, IEnumerable<CollinearLineGroup> b)
    {
        List<BlockElement> list = new List<BlockElement>(a.cduo());
        list.Sort(SortComparers.OwnerTopLeftComparison ?? (SortComparers.OwnerTopLeftComparison = new Comparison<BlockElement>(SortComparers.Instance.CompareOwnerTopLeft)));
        List<List<BlockElement>> list2 = new List<List<BlockElement>>();
        for (int i = 0; i < a.crsb().Count; i++)
        {
            list2.Add(new List<BlockElement>());
        }
        Dictionary<BlockElement, CellSpan> dictionary = new Dictionary<BlockElement, CellSpan>();
        int num = -1;
        int num2 = -1;
        int num3 = -1;
        int num4 = -1;
        foreach (BlockElement block in list)
        {
            // FindRowRange and FindColumnRange return true in every case. With no overlap they
            // give start = count and end = −1, which Clamp turns into the last index for both.
            // Example: 4 rows give start 4 → 3 and end −1 → 3.
            if (FindRowRange(a, block, out num, out num2) && FindColumnRange(a, block, out num3, out num4))
            {
                num = Clamp(num, 0, a.crsb().Count - 1, ResourceStrings.GetString(-1865251982));
                num2 = Clamp(num2, num, a.crsb().Count - 1, ResourceStrings.GetString(-1865252027));
                num3 = Clamp(num3, 0, a.cdum().Count - 1, ResourceStrings.GetString(-1865251927));
                num4 = Clamp(num4, num3, a.cdum().Count - 1, ResourceStrings.GetString(-1865251847));
                list2[num].Add(block);
                dictionary.Add(block, new CellSpan(num, num2, num3, num4));
            }
        }
        // array holds, per column, how many rows a spanning cell still covers. Example: a block
        // spanning rows 0–2 in column 1 sets 3. Row 1 lowers it to 2 and row 2 to 1, both without
        // a filler. From row 3 on, a value of 1 lets fillers appear again.
        int[] array = new int[a.cdum().Count];
        Row row = null;
        int num5 = 0;
        for (int j = 0; j < list2.Count; j++)
        {
            list = list2[j];
            row = a.crsb()[j];
            // Blocks in a row are ordered by baii, then baij, so num5, the next uncovered column,
            // only moves right.
            list.Sort(SortComparers.OwnerLeftTopComparison ?? (SortComparers.OwnerLeftTopComparison = new Comparison<BlockElement>(SortComparers.Instance.CompareOwnerLeftTop)));
            num5 = 0;
            for (int k = 0; k < list.Count; k++)
            {
                BlockElement cellBlock = list[k];
                CellSpan span = dictionary[cellBlock];
                row = a.crsb()[span.StartRow()];
                int num6 = span.EndColumn() - span.StartColumn() + 1;
                int num7 = span.EndRow() - span.StartRow() + 1;
                // Columns between the last placed cell and this block get a filler, unless a cell
                // from an earlier row still spans into them.
                if (span.StartColumn() > num5)
                {
                    for (int l = num5; l < span.StartColumn(); l++)
                    {
                        if (array[l] <= 1)
                        {
                            NodeCollection<TableCellElement> cells = row.crsb();
                            Vector2 start = PolygonGeometry2.CreateVector(a.cdum()[l].__n6bd29240b28e685670d75ea6().baii(), row.__n6bd29240b28e685670d75ea6().baij());
                            cells.Add(CreateCell(new Bounds(start, PolygonGeometry2.CreateVector(a.cdum()[l].__n6bd29240b28e685670d75ea6().baik(), row.__n6bd29240b28e685670d75ea6().bail())), 1, 1, null, b));
                        }
                        else
                        {
                            array[l]--;
                        }
                    }
                }
                NodeCollection<TableCellElement> cells2 = row.crsb();
                // The cell runs from its start column's baii and start row's baij to its end
                // column's baik and end row's bail, covering the whole spanned rectangle.
                Vector2 start2 = PolygonGeometry2.CreateVector(a.cdum()[span.StartColumn()].__n6bd29240b28e685670d75ea6().baii(), a.crsb()[span.StartRow()].__n6bd29240b28e685670d75ea6().baij());
                cells2.Add(CreateCell(new Bounds(start2, PolygonGeometry2.CreateVector(a.cdum()[span.EndColumn()].__n6bd29240b28e685670d75ea6().baik(), a.crsb()[span.EndRow()].__n6bd29240b28e685670d75ea6().bail())), num6, num7, cellBlock, b));
                if (num7 > 1)
                {
                    for (int m = 0; m < num6; m++)
                    {
                        array[span.StartColumn() + m] = num7;
                    }
                }
                num5 = span.EndColumn() + 1;
            }
            if (num5 < a.cdum().Count)
            {
                for (int n = num5; n < a.cdum().Count; n++)
                {
                    if (array[n] <= 1)
                    {
                        // row is the current row, so each row gets its own filler cells.
                        if (row != null)
                        {
                            NodeCollection<TableCellElement> cells3 = row.crsb();
                            Vector2 start3 = PolygonGeometry2.CreateVector(a.cdum()[n].__n6bd29240b28e685670d75ea6().baii(), row.__n6bd29240b28e685670d75ea6().baij());
                            cells3.Add(CreateCell(new Bounds(start3, PolygonGeometry2.CreateVector(a.cdum()[n].__n6bd29240b28e685670d75ea6().baik(), row.__n6bd29240b28e685670d75ea6().bail())), 1, 1, null, b));
                        }
                    }
                    else
                    {
                        array[n]--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tests the lower bound first. BuildCells passes the clamped start as the lower bound for the
    /// end, so an end before its start becomes equal to it.
    /// </summary>
    private static int Clamp(int a, int b, int c, string d)
    {
        if (a < b)
        {
            return b;
        }
        if (a > c)
        {
            return c;
        }
        return a;
    }

    /// <summary>
    /// Creates a cell from the block's points, lays it out to get its real bounds, and attaches
    /// rulings on its edges as borders. b is passed to SetColumnSpan and c to SetRowSpan, as the
    /// caller passes the column count then the row count.
    /// </summary>
    private static TableCellElement CreateCell(Bounds a, int b, int c, BlockElement d, IEnumerable<CollinearLineGroup> e)
    {
        TableCellElement cell = new TableCellElement(a);
        if (d != null)
        {
            // Each ChartPoint of the block becomes one ConfidenceBandSeries holding its
            // OrderedItems. RefreshAndYield turns these into the cell's ItemSpan children.
            List<ConfidenceBandSeries> list = new List<ConfidenceBandSeries>();
            foreach (ChartPoint point in d.crsb())
            {
                ConfidenceBandSeries series = new ConfidenceBandSeries();
                foreach (OrderedItem item in point.crsb())
                {
                    series.crsb().Add(item);
                }
                list.Add(series);
            }
            foreach (ItemSpan span in FieldIterators.RefreshAndYield(list))
            {
                cell.AddChild(span);
            }
        }
        // The cell is laid out with a zero AnchorLayer, and the result goes to crsd before spans,
        // alignment and borders are set.
        Bounds bounds = cell.Layout(new AnchorLayer(0.0, 0.0, 0.0, 0.0));
        cell.crsd(bounds);
        cell.SetRowSpan(c);
        cell.SetColumnSpan(b);
        cell.UpdateAlignment();
        AssignBorders(cell.GetBorders(), cell.__n6bd29240b28e685670d75ea6(), e);
        return cell;
    }

    /// <summary>
    /// Gives each side listed by crlp() the first edge in enumeration order that lies on that side
    /// and covers it. Vertical edges are matched to left or right by GetStartX and must reach over
    /// baij..bail; others go to top or bottom and must reach over baii..baik. A side already set is
    /// kept, each edge fills at most one side, and the scan stops once as many edges as sides are
    /// assigned.
    /// </summary>
    private static void AssignBorders(dje_zEZ4UZ67KUSNDX4T54BMJ7SXWX9SXP37GT3ABNA2KYVMV72Z_ejd a, Bounds b, IEnumerable<CollinearLineGroup> c)
    {
        List<BorderEdge> list = new List<BorderEdge>(a.crlp());
        bool flag = list.Contains(BorderEdge.Left);
        bool flag2 = list.Contains(BorderEdge.Right);
        bool flag3 = list.Contains(BorderEdge.Top);
        bool flag4 = list.Contains(BorderEdge.Bottom);
        int num = 0;
        foreach (CollinearLineGroup edge in c)
        {
            if (num >= list.Count)
            {
                break;
            }
            if (edge.IsVertical())
            {
                if (flag && a[BorderEdge.Left] == null && FloatCompare.yxx(edge.GetStartX(), b.baii()) == 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), b.baij()) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), b.bail()) >= 0)
                {
                    a[BorderEdge.Left] = new AnchorItem(edge);
                    num++;
                }
                else if (flag2 && a[BorderEdge.Right] == null && FloatCompare.yxx(edge.GetStartX(), b.baik()) == 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baij(), b.baij()) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().bail(), b.bail()) >= 0)
                {
                    a[BorderEdge.Right] = new AnchorItem(edge);
                    num++;
                }
            }
            else if (flag3 && a[BorderEdge.Top] == null && FloatCompare.yxx(edge.GetStartX(), b.baij()) == 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), b.baii()) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), b.baik()) >= 0)
            {
                a[BorderEdge.Top] = new AnchorItem(edge);
                num++;
            }
            else if (flag4 && a[BorderEdge.Bottom] == null && FloatCompare.yxx(edge.GetStartX(), b.bail()) == 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baii(), b.baii()) <= 0 && FloatCompare.yxx(edge.__n6bd29240b28e685670d75ea6().baik(), b.baik()) >= 0)
            {
                a[BorderEdge.Bottom] = new AnchorItem(edge);
                num++;
            }
        }
    }

    /// <summary>
    /// c is the first and d the last row whose coqe(..., true) with the block exceeds 0.2. With no
    /// match, c stays at the row count and d at −1.
    /// </summary>
    private static bool FindRowRange(Layout2 a, BlockElement b, out int c, out int d)
    {
        c = a.crsb().Count;
        d = -1;
        for (int i = 0; i < a.crsb().Count; i++)
        {
            if (GeometryHelpers.coqe(a.crsb()[i].__n6bd29240b28e685670d75ea6(), b.__n6bd29240b28e685670d75ea6(), true) > 0.2)
            {
                if (i < c)
                {
                    c = i;
                }
                if (i > d)
                {
                    d = i;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same search over segments, using coqe with false as AssignBlocksToRows does for segments.
    /// </summary>
    private static bool FindColumnRange(Layout2 a, BlockElement b, out int c, out int d)
    {
        c = a.cdum().Count;
        d = -1;
        for (int i = 0; i < a.cdum().Count; i++)
        {
            if (GeometryHelpers.coqe(a.cdum()[i].__n6bd29240b28e685670d75ea6(), b.__n6bd29240b28e685670d75ea6(), false) > 0.2)
            {
                if (i < c)
                {
                    c = i;
                }
                if (i > d)
                {
                    d = i;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Deferred: Source and Edges are copied into the enumerator when GetEnumerator is called.
    /// </summary>
    private static IEnumerable<BlockElement> EnumerateBlocks(Layout2 layout, IEnumerable<CollinearLineGroup> edges)
    {
        return new OwnerIterator(-2) { Source = layout, Edges = edges };
    }

    /// <summary>
    /// Returns coqf for two points only if all of these hold: their coqe is positive, no horizontal
    /// edge separates them, and neither point's line holds another point with positive coqe against
    /// the other point. Otherwise the gap is infinite. c must map both points to their lines.
    /// </summary>
    private static double GetVerticalGap(ChartPoint a, ChartPoint b, Dictionary<ChartPoint, LineMarker> c, IEnumerable<CollinearLineGroup> d)
    {
        if (HasHorizontalEdgeBetween(a, b, d))
        {
            return double.PositiveInfinity;
        }
        if (GeometryHelpers.coqe(a.__n6bd29240b28e685670d75ea6(), b.__n6bd29240b28e685670d75ea6(), false) > 0.0)
        {
            foreach (ChartPoint point in c[a].crsb())
            {
                if (point != a && GeometryHelpers.coqe(point.__n6bd29240b28e685670d75ea6(), b.__n6bd29240b28e685670d75ea6(), false) > 0.0)
                {
                    return double.PositiveInfinity;
                }
            }
            foreach (ChartPoint point2 in c[b].crsb())
            {
                if (point2 != b && GeometryHelpers.coqe(a.__n6bd29240b28e685670d75ea6(), point2.__n6bd29240b28e685670d75ea6(), false) > 0.0)
                {
                    return double.PositiveInfinity;
                }
            }
            return GeometryHelpers.coqf(a.__n6bd29240b28e685670d75ea6(), b.__n6bd29240b28e685670d75ea6(), false);
        }
        return double.PositiveInfinity;
    }

    /// <summary>
    /// Sorts lines by baij and collects the gaps from each bail to the next baij (0 when they
    /// overlap). It takes the mean gap if the gaps vary by more than 0.3 of it, else half the mean,
    /// and caps the result at half the average baia. Example: gaps 10, 10, 16 have mean 12 and
    /// deviation ≈ 2.83 (0.24 of the mean), giving 6. An average baia of 20 caps at 10, so 6 is
    /// returned.
    /// </summary>
    private static double GetLineSpacing(IEnumerable<LineMarker> a)
    {
        WidthAccumulator accumulator = new WidthAccumulator();
        List<LineMarker> list = new List<LineMarker>(a);
        list.Sort(SortComparers.ClusterComparison ?? (SortComparers.ClusterComparison = new Comparison<LineMarker>(SortComparers.Instance.CompareClusterY)));
        List<double> list2 = new List<double>();
        for (int i = 0; i < list.Count - 1; i++)
        {
            List<double> list3 = list2;
            double num;
            if (!(list[i].__n6bd29240b28e685670d75ea6().bail() < list[i + 1].__n6bd29240b28e685670d75ea6().baij()))
            {
                num = 0.0;
            }
            else
            {
                num = list[i + 1].__n6bd29240b28e685670d75ea6().baij() - list[i].__n6bd29240b28e685670d75ea6().bail();
            }
            list3.Add(num);
        }
        double num2 = 0.0;
        double num5 = GetDeviation(list2, out num2) / num2 > 0.3 ? num2 : num2 / 2.0;
        accumulator.Total = 0.0;
        // Total is reset, summed and then divided by the line count, so it holds a sum only
        // between these two steps.
        list.ForEach(new Action<LineMarker>(accumulator.AddWidth));
        accumulator.Total = accumulator.Total / (double)list.Count;
        return Math.Min(num5, accumulator.Total / 2.0);
    }

    private static double GetDeviation(IEnumerable<double> a)
    {
        double num = 0.0;
        return GetDeviation(a, out num);
    }

    /// <summary>
    /// Population standard deviation: it divides by the count, not count − 1, and returns the mean
    /// through b. An empty sequence divides 0 by 0, so both results are NaN.
    /// </summary>
    private static double GetDeviation(IEnumerable<double> a, out double b)
    {
        DeviationCalculator calculator = new DeviationCalculator();
        List<double> list = new List<double>(a);
        calculator.Mean = 0.0;
        list.ForEach(new Action<double>(calculator.AddValue));
        calculator.Mean = calculator.Mean / (double)list.Count;
        calculator.Deviation = 0.0;
        // AddSquaredDeviation reads Mean, so Mean must already be divided by the count before this
        // pass runs.
        list.ForEach(new Action<double>(calculator.AddSquaredDeviation));
        calculator.Deviation = Math.Sqrt(calculator.Deviation / (double)list.Count);
        b = calculator.Mean;
        return calculator.Deviation;
    }

    private sealed partial class OwnerIterator : IEnumerable<BlockElement>, IEnumerable, IEnumerator<BlockElement>, IEnumerator, IDisposable
    {
        /// <summary>
        /// −2 means created but not being enumerated. GetEnumerator claims the object by setting 0,
        /// and Dispose returns it to −2.
        /// </summary>
        private int state;

        private BlockElement current;

        /// <summary>
        /// Only the creating thread may reuse this object as its own enumerator; any other thread
        /// gets a fresh copy.
        /// </summary>
        private int initialThreadId;

        private Layout2 source;

        /// <summary>
        /// Public inputs set by the creator. GetEnumerator copies them into source and edges, so an
        /// enumerator keeps the values it was created with.
        /// </summary>
        public Layout2 Source;

        private IEnumerable<CollinearLineGroup> edges;

        public IEnumerable<CollinearLineGroup> Edges;

        private double total;

        private Queue<WeightedItem> pending;

        public OwnerIterator(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        void IDisposable.Dispose()
        {
            // Dispose drops the queue reference and makes the object reusable by a later
            // GetEnumerator call on the same thread.
            this.pending = null;
            this.state = -2;
        }

        BlockElement IEnumerator<BlockElement>.Current
        {
            get
            {
                return this.current;
            }
        }

        /// <summary>
        /// Enumeration cannot restart; call GetEnumerator again to get a new enumerator.
        /// </summary>
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get
            {
                return this.current;
            }
        }

        IEnumerator<BlockElement> IEnumerable<BlockElement>.GetEnumerator()
        {
            OwnerIterator iterator;
            // Example: a second foreach over the same object while the first is running finds
            // state ≠ −2. It gets a new OwnerIterator(0), so the two enumerations share no state.
            if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
            {
                this.state = 0;
                iterator = this;
            }
            else
            {
                iterator = new OwnerIterator(0);
            }
            iterator.source = this.Source;
            iterator.edges = this.Edges;
            return iterator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<BlockElement>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Inclusive row and column range of one cell. BuildCells computes each span as End − Start +
    /// 1, so a one-by-one cell has equal start and end.
    /// </summary>
    private struct CellSpan
    {
        private int startRow;

        private int endRow;

        private int startColumn;

        private int endColumn;

        public CellSpan(int a, int b, int c, int d)
        {
            // Assigning default first makes every field definitely assigned, which C# requires
            // before a struct constructor calls methods on this.
            this = default(CellSpan);
            this.SetStartRow(a);
            this.SetEndRow(b);
            this.SetStartColumn(c);
            this.SetEndColumn(d);
        }

        public int StartRow()
        {
            return this.startRow;
        }

        private void SetStartRow(int a)
        {
            this.startRow = a;
        }

        public int EndRow()
        {
            return this.endRow;
        }

        private void SetEndRow(int a)
        {
            this.endRow = a;
        }

        public int StartColumn()
        {
            return this.startColumn;
        }

        private void SetStartColumn(int a)
        {
            this.startColumn = a;
        }

        public int EndColumn()
        {
            return this.endColumn;
        }

        private void SetEndColumn(int a)
        {
            this.endColumn = a;
        }
    }

    private sealed class DistanceLookup
    {
        public DistanceMatrix Distances;

        internal double LookupDistance(ChartPoint a, ChartPoint b)
        {
            // Uses both points' bmgc() values as row and column, so the matrix must cover every
            // index these points carry.
            return this.Distances[a.bmgc(), b.bmgc()];
        }
    }

    /// <summary>
    /// Holds the comparison delegates for the sorts in LayoutEngine. Each static field is filled on
    /// first use with a delegate bound to Instance and reused afterwards through the ?? at the call
    /// sites.
    /// </summary>
    private sealed class SortComparers
    {
        public static Comparison<ChartPoint> ItemXComparison;

        public static Action<LineMarker> ClusterApplier;

        public static Comparison<ChartPoint> ItemGapComparison;

        public static Comparison<Segment4> SegmentComparison;

        public static Comparison<BlockElement> OwnerAreaComparison;

        public static Comparison<Row> RowComparison;

        public static Comparison<BlockElement> OwnerTopLeftComparison;

        public static Comparison<BlockElement> OwnerLeftTopComparison;

        public static Comparison<LineMarker> ClusterComparison;

        public static readonly SortComparers Instance = new SortComparers();

        internal int CompareItemX(ChartPoint aa, ChartPoint bb)
        {
            return FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().baii(), bb.__n6bd29240b28e685670d75ea6().baii());
        }

        internal void ApplyCluster(LineMarker aa)
        {
            aa.bmgb(aa.cuhc());
        }

        /// <summary>
        /// Orders by bahy; on a tie as judged by FloatCompare.yxx, orders by baii.
        /// </summary>
        internal int CompareItemGap(ChartPoint aa, ChartPoint bb)
        {
            int num = 0;
            if ((num = FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().bahy(), bb.__n6bd29240b28e685670d75ea6().bahy())) == 0)
            {
                return FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().baii(), bb.__n6bd29240b28e685670d75ea6().baii());
            }
            return num;
        }

        internal int CompareSegmentX(Segment4 aa, Segment4 bb)
        {
            return FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().baii(), bb.__n6bd29240b28e685670d75ea6().baii());
        }

        /// <summary>
        /// Orders blocks by baia, then baij. AssignBlocksToRows therefore meets blocks with smaller
        /// baia first.
        /// </summary>
        internal int CompareOwnerArea(BlockElement aa, BlockElement bb)
        {
            int num = 0;
            if ((num = FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().baia(), bb.__n6bd29240b28e685670d75ea6().baia())) == 0)
            {
                return FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().baij(), bb.__n6bd29240b28e685670d75ea6().baij());
            }
            return num;
        }

        internal int CompareRowY(Row aw, Row bwm)
        {
            return FloatCompare.yxx(aw.__n6bd29240b28e685670d75ea6().baij(), bwm.__n6bd29240b28e685670d75ea6().baij());
        }

        /// <summary>
        /// Top-first order (baij, then baii), used to group blocks by start row.
        /// </summary>
        internal int CompareOwnerTopLeft(BlockElement bbsa, BlockElement aabb)
        {
            int num = 0;
            if ((num = FloatCompare.yxx(bbsa.__n6bd29240b28e685670d75ea6().baij(), aabb.__n6bd29240b28e685670d75ea6().baij())) == 0)
            {
                return FloatCompare.yxx(bbsa.__n6bd29240b28e685670d75ea6().baii(), aabb.__n6bd29240b28e685670d75ea6().baii());
            }
            return num;
        }

        /// <summary>
        /// Left-first order (baii, then baij), used inside each row so cells are added from left to
        /// right.
        /// </summary>
        internal int CompareOwnerLeftTop(BlockElement aba, BlockElement abb)
        {
            int num = 0;
            if ((num = FloatCompare.yxx(aba.__n6bd29240b28e685670d75ea6().baii(), abb.__n6bd29240b28e685670d75ea6().baii())) == 0)
            {
                return FloatCompare.yxx(aba.__n6bd29240b28e685670d75ea6().baij(), abb.__n6bd29240b28e685670d75ea6().baij());
            }
            return num;
        }

        internal int CompareClusterY(LineMarker aa, LineMarker bb)
        {
            return FloatCompare.yxx(aa.__n6bd29240b28e685670d75ea6().baij(), bb.__n6bd29240b28e685670d75ea6().baij());
        }
    }

    private sealed partial class ItemPairIterator : IEnumerable<ChartPoint>, IEnumerable, IEnumerator<ChartPoint>, IEnumerator, IDisposable
    {
        private int state;

        private ChartPoint current;

        private int initialThreadId;

        private IEnumerable<OrderedItem> items;

        public IEnumerable<OrderedItem> OrderedItems;

        private IEnumerable<CollinearLineGroup> edges;

        public IEnumerable<CollinearLineGroup> Edges;

        private double limit;

        private Queue<WeightedItem> pending;

        private double spacing;

        private int position;

        /// <summary>
        /// Same state convention as OwnerIterator: −2 before enumeration, 0 once an enumerator has
        /// been claimed.
        /// </summary>
        public ItemPairIterator(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        void IDisposable.Dispose()
        {
            this.pending = null;
            this.state = -2;
        }

        ChartPoint IEnumerator<ChartPoint>.Current
        {
            get
            {
                return this.current;
            }
        }

        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get
            {
                return this.current;
            }
        }

        IEnumerator<ChartPoint> IEnumerable<ChartPoint>.GetEnumerator()
        {
            ItemPairIterator iterator;
            // Reuses this object only when it is unclaimed and on the creating thread; otherwise a
            // fresh ItemPairIterator(0) receives the inputs.
            if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
            {
                this.state = 0;
                iterator = this;
            }
            else
            {
                iterator = new ItemPairIterator(0);
            }
            iterator.items = this.OrderedItems;
            iterator.edges = this.Edges;
            return iterator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<ChartPoint>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// GetLineSpacing resets Total, lets AddWidth sum each line's baia, then divides by the line
    /// count.
    /// </summary>
    private sealed class WidthAccumulator
    {
        public double Total;

        internal void AddWidth(LineMarker a)
        {
            this.Total += a.__n6bd29240b28e685670d75ea6().baia();
        }
    }

    /// <summary>
    /// Mean holds the running sum until GetDeviation divides it. Deviation holds the sum of squares
    /// until the square root is taken.
    /// </summary>
    private sealed class DeviationCalculator
    {
        public double Mean;

        public double Deviation;

        internal void AddValue(double aw)
        {
            this.Mean += aw;
        }

        internal void AddSquaredDeviation(double aw)
        {
            this.Deviation += Math.Pow(aw - this.Mean, 2.0);
        }
    }

    /// <summary>
    /// Both comparisons rank segments by CountNewLines at their current position in Segments.
    /// Counts are recomputed on every call, so Segments must be the live list being merged.
    /// </summary>
    private sealed class ColumnOrderComparer
    {
        public List<Segment4> Segments;

        internal int CompareByOwnerCount(Segment4 aw, Segment4 cb)
        {
            return CountNewLines(this.Segments, this.Segments.IndexOf(aw)).CompareTo(CountNewLines(this.Segments, this.Segments.IndexOf(cb)));
        }

        internal int CompareByOwnerCountForSort(Segment4 bd, Segment4 ca)
        {
            return CountNewLines(this.Segments, this.Segments.IndexOf(bd)).CompareTo(CountNewLines(this.Segments, this.Segments.IndexOf(ca)));
        }
    }

    /// <summary>
    /// AssignIndex numbers items consecutively from NextIndex through bmgd. LookupDistance reads
    /// DistanceTable at two items' bmgc() values.
    /// </summary>
    private sealed class OrderAssigner
    {
        public int NextIndex;

        public DistanceMatrix DistanceTable;

        internal void AssignIndex(OrderedItem cb)
        {
            OrderedItem item = cb;
            int num = this.NextIndex;
            // Example: NextIndex 0 and three calls give the items 0, 1 and 2 and leave NextIndex
            // at 3.
            this.NextIndex = num + 1;
            item.bmgd(num);
        }

        internal double LookupDistance(OrderedItem aw, OrderedItem cb)
        {
            return this.DistanceTable[aw.bmgc(), cb.bmgc()];
        }
    }
}

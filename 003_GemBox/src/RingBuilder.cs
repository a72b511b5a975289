/*
 * Clips polygon paths against the Bounds rectangle and returns the resulting outlines as point
 * lists. CollectRings runs TracePath on each qualifying path, which fills the shared Rings list
 * through AddPoint. BuildRing then converts each ring of linked nodes. Rings and the eight
 * EdgeBuckets are cleared after each path so that nothing carries over to the next one.
 */
using System;
using System.Linq;

internal sealed class RingBuilder : RingProcessorBase
    {
        internal RingBuilder(RingContext context)
            : base(context)
        { }

        public PolygonSet CollectRings(PolygonSet paths)
        {
            var result = new PolygonSet(0);
            if (Bounds.IsEmpty()) return result;

            foreach (var path in paths)
            {
                // Paths with fewer than two points, or whose bounds miss Bounds, are skipped.
                if (path.Count >= 2)
                {
                    PathBounds = RingHasher.ComputeBounds(path);
                    if (Bounds.Intersects(PathBounds))
                    {
                        TracePath(path);

                        foreach (var quad in Rings)
                        {
                            var points = BuildRing(quad);
                            if (points.Count > 0)
                                result.Add(points);
                        }

                        Rings.Clear();

                        for (var i = 0; i < 8; i++)
                            EdgeBuckets[i].Clear();
                    }
                }
            }
            return result;
        }

        private ElementList2 BuildRing(RingNode node)
        {
            var result = new ElementList2(0);
            // A null node or a self-linked node gives an empty list. Output starts after the given
            // node, so the ring A to B to C to A, entered at A, gives B, C, A.
            if (node == null || node == node.Next) return result;

            node = node.Next;
            result.Add(node.Point);
            for (var it = node.Next; it != node; it = it.Next)
                result.Add(it.Point);

            return result;
        }

        private void TracePath(ElementList2 path)
        {
            Rings.Clear();
            if (path.Count < 2 || Bounds.IsEmpty()) return;

            var loc = PointLocation.inside;
            var queue = 1;
            var pathLast = path.Count - 1;

            // If GetLocation fails for the first point, the first point it succeeds on decides
            // instead. If there is no such point, every point is added as is.
            if (!GetLocation(Bounds, path[0], out var locPrev))
            {
                for (; queue <= pathLast && !GetLocation(Bounds, path[queue], out loc); queue++) { }

                if (queue > pathLast)
                {
                    foreach (var pathPoint in path)
                        AddPoint(pathPoint, false);
                    return;
                }

                if (loc == PointLocation.inside)
                    locPrev = PointLocation.inside;

                // Reset so the main loop still walks the path from its second point.
                queue = 1;
            }

            if (locPrev == PointLocation.inside)
                AddPoint(path[0], false);

            while (queue <= pathLast)
            {
                // loc keeps the location from before AdvanceToLocationChange, which may move queue
                // and locPrev through ref; the two are compared below.
                loc = locPrev;
                AdvanceToLocationChange(path, ref locPrev, ref queue, pathLast);
                if (queue > pathLast)
                    break;

                var pathPrev = path[queue - 1];
                var locCurr = locPrev;

                // An inside locPrev adds the crossing with flag true. If loc and locPrev are both
                // outside, both crossings are added, the one from pathPrev first. Otherwise one
                // crossing is added. queue is not advanced, so the same index is checked again.
                if (TryGetIntersection(ClipBounds, path[queue], pathPrev, ref locCurr, out var quadCurr))
                {
                    if (locPrev == PointLocation.inside)
                        AddPoint(quadCurr, true);

                    else if (loc != PointLocation.inside)
                    {
                        locCurr = loc;
                        TryGetIntersection(ClipBounds, pathPrev, path[queue], ref locCurr, out var quadPrev);

                        AddPoint(quadPrev, false);
                        AddPoint(quadCurr, false);
                    }
                    else
                    {
                        AddPoint(quadCurr, false);
                    }
                    continue;
                }
                queue++;
            }
        }
    }

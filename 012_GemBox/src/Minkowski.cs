/// <summary>
/// Builds Minkowski sums and differences of a pattern polygon along a path. Combine places a copy
/// of the pattern at each path point, adding or subtracting its offsets, and joins matching edges
/// of neighbouring copies into four-point quads. The public methods merge those quads with a
/// non-zero union. The overloads that take a decimals count scale both inputs by 10 to that power
/// before combining, then scale the resulting figure back down.
/// </summary>
internal sealed class Minkowski {
    public Minkowski() {
    }
    private static CollectorSource Combine(ExecutionContext pattern, ExecutionContext path, bool isSum, bool isClosed) {
        int i, j;
        CollectorSource translated;
        int patternCount, pathCount;
        CollectorSource quads;
        int previous, previousPoint;
        ExecutionContext shifted, quad;
        // Open paths start their quads at the second point. Closed paths start at the first point,
        // paired with the last one, so the closing edge is covered.
        int start = !isClosed ? 1 : 0;
        patternCount = pattern.Count;
        pathCount = path.Count;
        translated = new CollectorSource(pathCount);
        foreach (NodeValue point in path) {
            shifted = new ExecutionContext(patternCount);
            if (isSum) {
                foreach (NodeValue offset in pattern) {
                    shifted.Add(point + offset);
                }
            } else {
                foreach (NodeValue offset in pattern) {
                    shifted.Add(point - offset);
                }
            }
            translated.Add(shifted);
        }
        // There is one quad per path step and pattern edge, so a closed 4-point path with a
        // 3-point pattern gives 4 × 3 = 12 quads.
        quads = new CollectorSource((pathCount - start) * patternCount);
        previous = isClosed ? pathCount - 1 : 0;
        // previousPoint starts at the last pattern vertex, so each row's first quad spans the edge
        // from the last vertex to the first. The inner loop leaves it there again for the next
        // row.
        previousPoint = patternCount - 1;
        for (i = start; i < pathCount; i++) {
            for (j = 0; j < patternCount; j++) {
                quad = new ExecutionContext(4){translated[previous][previousPoint], translated[i][previousPoint], translated[i][j], translated[previous][j]};
                // Quads whose orientation test fails are reversed, so that all of them enter the
                // union with the same winding.
                if (!MathHelper.Orientation(quad)) {
                    quads.Add(MathHelper.ReversePath(quad));
                } else {
                    quads.Add(quad);
                }
                previousPoint = j;
            }
            previous = i;
        }
        return quads;
    }
    public static CollectorSource MinkowskiSum(ExecutionContext pattern, ExecutionContext path, bool isClosed) {
        return MathHelper.Union(Combine(pattern, path, true, isClosed), FillRule2.NonZero);
    }
    public static Figure MinkowskiSum(ShareValue pattern, ShareValue path, bool isClosed, int decimals) {
        // With decimals 2 the scale is 100: coordinates are multiplied by 100 before combining,
        // and the result is multiplied by 0.01.
        double scale = System.Math.Pow(10d, decimals);
        return MathHelper.ToFigure(MathHelper.Union(Combine(MathHelper.ToScaledPath(pattern, scale), MathHelper.ToScaledPath(path, scale), true, isClosed), FillRule2.NonZero), 1d / scale);
    }
    public static CollectorSource MinkowskiDiff(ExecutionContext pattern, ExecutionContext path, bool isClosed) {
        return MathHelper.Union(Combine(pattern, path, false, isClosed), FillRule2.NonZero);
    }
    public static Figure MinkowskiDiff(ShareValue pattern, ShareValue path, bool isClosed, int decimals) {
        double scale = System.Math.Pow(10d, decimals);
        return MathHelper.ToFigure(MathHelper.Union(Combine(MathHelper.ToScaledPath(pattern, scale), MathHelper.ToScaledPath(path, scale), false, isClosed), FillRule2.NonZero), 1d / scale);
    }
}

/*
 * Draws one glyph from its stored outline into a DrawingContext2. DrawOutline scales the position
 * and computes bounds, which are skewed or inflated when the seed asks, and lets the context
 * reject the glyph. Otherwise it takes a copy of the outline scaled to the font size from a
 * per-size cache, applies the direction transform and walks each contour. Points are mirrored
 * vertically and, for oblique text, sheared around the glyph position.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

internal sealed class GlyphOutlineShape : DrawableBase
{
    private readonly PathShape outline;
    /// <summary>
    /// Keyed by computed font size, these paths are scaled and adjusted by cgkq but not yet
    /// direction-transformed, so one entry serves every direction.
    /// </summary>
    private readonly ConcurrentDictionary<float, PathShape> scaledOutlines = new ConcurrentDictionary<float, PathShape>();

    internal GlyphOutlineShape(Canvas4 canvas, ushort glyphId, FontMetrics2 metrics, PathShape path, ushort advanceWidth, ushort advanceHeight, short leftSideBearing, short topSideBearing, ushort unitsPerEm, GuideBounds guides, FillMode4 fillMode, ColorFontMode colorMode = ColorFontMode.Standard, ColorEntry? color = null) : base(canvas, glyphId, metrics, path.GetBounds(), advanceWidth, advanceHeight, leftSideBearing, topSideBearing, unitsPerEm, guides, fillMode, colorMode, color)
    {
        outline = path;
    }

    internal GlyphOutlineShape(Canvas4 canvas, ushort glyphId, FontMetrics2 metrics, PathShape path, ushort advanceWidth, ushort advanceHeight, short leftSideBearing, short topSideBearing, ushort unitsPerEm, System.Numerics.Vector2 offset, System.Numerics.Vector2 extent, Brush5 brush, ColorFontMode colorMode = ColorFontMode.Standard, ColorEntry? color = null) : base(canvas, glyphId, metrics, path.GetBounds(), advanceWidth, advanceHeight, leftSideBearing, topSideBearing, unitsPerEm, offset, extent, brush, colorMode, color)
    {
        outline = path;
    }

    private static readonly System.Numerics.Vector2 flipY = new System.Numerics.Vector2(1, -1);
    // tan(-20°)
    private static readonly float obliqueSkew = -MathF.Tan(0.34906587f);

    /// <summary>
    /// The outline is cloned so the copy never shares a path with this shape. ztt() and zts() fill
    /// the offset and extent parameters of the brush constructor.
    /// </summary>
    internal override DrawableBase CloneWithStyle(Brush5 brush) => new GlyphOutlineShape(ztb(), ztr(), ztc(), PathShape.ClonePath(outline), ztd(), ztf(), zth(), ztj(), ztq(), ztt(), zts(), brush, zto(), ztp());

    internal PathShape GetSource()
    {
        return outline;
    }

    internal override void DrawOutline(DrawingContext2 context, System.Numerics.Vector2 origin, System.Numerics.Vector2 offset, TextDirection2 direction, ItemNodeBase node)
    {
        if (zue(ztc()))
            return;

        var seed = ztv().btbm() ?? node.bhyo();
        float baseSize = seed.bgov();
        float scale;
        scale = node.bhys();
        origin *= scale;
        offset *= scale;

        var position = origin + offset;
        float fontSize = zug(baseSize, scale);
        var transform = zuh(direction);
        var bounds = zuc(direction, position, fontSize);
        if (seed.bgpb())
            bounds = Skew(bounds, position);
        if (seed.bgpa())
            bounds = RectF.Inflate(in bounds, fontSize / 72f * 0.01f, fontSize / 72f * 0.01f);
        var pathState = new PathState(this, ztv(), baseSize, scale, direction);
        // When the context rejects the bounds, it still gets the same closing call that ends the
        // normal path.
        if (!context.__n5799e7024262d12c5cb02a50(in bounds, in pathState))
        {
            context.__ncc8714200396174f2ca4552a();
            return;
        }

        if (!zuf(ztc()))
        {
            var color = ztp();
            if (color.HasValue)
            {
                if (context is jim colorContext)
                    colorContext.__n2be05acf5396dbf0984fac60(color.Value);
            }

            // Two threads can both miss and build a path; GetOrAdd returns whichever was stored
            // first.
            if (!scaledOutlines.TryGetValue(fontSize, out var scaledPath))
            {
                var path = PathShape.ClonePath(outline);
                // For example, if zts() were (1000, 1000) and fontSize 12, pathScale is 0.012 on
                // both axes and the translation is ztt() × 0.012.
                var pathScale = new System.Numerics.Vector2(fontSize) / zts();
                var pathTransform = System.Numerics.Matrix3x2.CreateScale(pathScale);
                pathTransform.Translation = ztt() * pathScale;
                PathShape.TransformInPlace(ref path, in pathTransform);
                var emScale = fontSize / 72f;
                ztb().cgkq(node.bhyw(), this, ref path, pathScale, emScale);
                scaledPath = scaledOutlines.GetOrAdd(fontSize, path);
            }

            // TransformInPlace changes the path it receives, so the cached path is cloned to keep
            // the cached form untransformed.
            scaledPath = PathShape.ClonePath(scaledPath);
            PathShape.TransformInPlace(ref scaledPath, in transform);

            var points = scaledPath.GetPoints();
            var indices = scaledPath.GetIndices();
            // indices holds each contour's last point index. With contourEnd starting at -1 and
            // indices [3, 7], the contours are points 0–3 and 4–7.
            int contourCount = indices.Count;
            bool oblique = seed.bgpb();
            int contourEnd = -1;
            for (int contour = 0; contour < contourCount; contour++)
            {
                context.__n009f3fd79748a6457983b780();

                int contourStart = contourEnd + 1;
                contourEnd = indices[contour];
                var current = SkewIf(flipY * points[contourEnd].zuw + position, position, oblique);
                var next = SkewIf(flipY * points[contourStart].zuw + position, position, oblique);
                // The start is the last point if zux is set on it, else the first point if it has
                // zux, else the midpoint between the two.
                if (points[contourEnd].zux)
                    context.__ne7099cedcba0fe113dc23079(current);
                else if (points[contourStart].zux)
                    context.__ne7099cedcba0fe113dc23079(next);
                else
                {
                    var start = (current + next) * 0.5f;
                    context.__ne7099cedcba0fe113dc23079(start);
                }

                int pointCount = contourEnd - contourStart + 1;
                // For points A (zux), B, C (zux), this loop emits A, then A again with the pair B,
                // C, then C.
                for (int i = 0; i < pointCount; i++)
                {
                    var previous = current;
                    current = next;
                    int index = contourStart + i;
                    int nextIndex = index == contourEnd ? contourStart : index + 1;
                    int previousIndex = index == contourStart ? contourEnd : index - 1;
                    next = SkewIf(flipY * points[nextIndex].zuw + position, position, oblique);
                    // A point with zux set gets the single-point call. A point without it goes
                    // with the segment end to the two-point call. Where a neighbour also lacks
                    // zux, their midpoint stands in as the start or end, following the
                    // implied-point rule of TrueType quadratic outlines.
                    if (points[index].zux)
                    {
                        context.__nb0c926a6880f740b9459881e(current);
                        continue;
                    }

                    var segmentStart = previous;
                    var segmentEnd = next;
                    if (!points[previousIndex].zux)
                    {
                        segmentStart = (current + SkewIf(flipY * points[previousIndex].zuw + position, position, oblique)) * 0.5f;
                        context.__nb0c926a6880f740b9459881e(segmentStart);
                    }

                    if (!points[nextIndex].zux)
                        segmentEnd = (current + next) * 0.5f;

                    context.__nb0c926a6880f740b9459881e(segmentStart);
                    context.__n6104e4e458f30cec63d2181f(current, segmentEnd);
                    current = segmentEnd;
                }

                context.__ne428604df476d61d89a18196();
            }
        }

        zud(context, origin, direction, transform, fontSize);
        context.__ncc8714200396174f2ca4552a();
    }

    private static System.Numerics.Vector2 SkewIf(System.Numerics.Vector2 point, System.Numerics.Vector2 origin, bool oblique)
    {
        if (!oblique) return point;

        return Skew(point, origin);
    }

    private static System.Numerics.Vector2 Skew(System.Numerics.Vector2 point, System.Numerics.Vector2 origin)
    {
        point.X += (point.Y - origin.Y) * obliqueSkew;
        return point;
    }

    private static RectF Skew(RectF rect, System.Numerics.Vector2 origin)
    {
        // A sheared rectangle is no longer axis-aligned, so all four corners are skewed and their
        // bounding box is returned.
        var topLeft = Skew(rect.GetTopLeft(), origin);
        var topRight = Skew(new System.Numerics.Vector2(rect.GetRight(), rect.GetY()), origin);
        var bottomLeft = Skew(new System.Numerics.Vector2(rect.GetX(), rect.GetBottom()), origin);
        var bottomRight = Skew(new System.Numerics.Vector2(rect.GetRight(), rect.GetBottom()), origin);

        float left = global::System.Math.Min(global::System.Math.Min(topLeft.X, topRight.X), global::System.Math.Min(bottomLeft.X, bottomRight.X));
        float top = global::System.Math.Min(global::System.Math.Min(topLeft.Y, topRight.Y), global::System.Math.Min(bottomLeft.Y, bottomRight.Y));

        float right = global::System.Math.Max(global::System.Math.Max(topLeft.X, topRight.X), global::System.Math.Max(bottomLeft.X, bottomRight.X));
        float bottom = global::System.Math.Max(global::System.Math.Max(topLeft.Y, topRight.Y), global::System.Math.Max(bottomLeft.Y, bottomRight.Y));

        return RectF.FromLTRB(left, top, right, bottom);
    }
}
